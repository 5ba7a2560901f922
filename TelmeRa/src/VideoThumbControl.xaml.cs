/*
 * A horizontal strip of video thumbnails: each bitmap is kept in ThumbPhotos and shown as an
 * Image, and every image is sized to one twelfth of the control's width. AddThumb can be called
 * from another thread because it marshals the UI work to the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace TelmeRa
{
    /// <summary>
    /// VideoThumbControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoThumbControl : UserControl
    {
        public List<System.Drawing.Bitmap> ThumbPhotos = new List<System.Drawing.Bitmap>();
        public VideoThumbControl()
        {
            InitializeComponent();
            
        }


        /// <summary>
        /// add缩略图
        /// </summary>
        /// <param name="bmp"></param>
        public void AddThumb(System.Drawing.Bitmap bmp)
        {
            // Added to the list on the caller's thread, before the dispatcher call.
            ThumbPhotos.Add(bmp);
            // Invoke runs the block on the UI thread and waits for it, since the Image and
            // staThumb belong to that thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                var img = new Image();
                img.Source = Common.ToBitmapSource(bmp);
                img.Stretch = Stretch.Uniform;
                staThumb.Children.Add(img);
                UpdataUI();
            }));
        }
        /// <summary>     
        /// 窗口视图发生改变事件
        /// </summary>
        /// <param name="drawingContext"></param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Re-running the sizing on every render keeps thumbnail widths tracking the control's
            // width.
            UpdataUI();
        }

        

        private void UpdataUI() 
        {
            // Twelve thumbnails fill the width: a 960-pixel control gives 80 pixels each.
            var w = this.ActualWidth / 12;
            foreach (var item in staThumb.Children)
            {

                // Every child is an Image added by AddThumb, so the cast holds.
                var img =item as Image;
                img.Width = w;
            }
        }
    }
}
