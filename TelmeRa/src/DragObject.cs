using System;
using System.Windows;

namespace TelmeRa
{
    /// <summary>
    /// Drag处理对象
    /// </summary>
    public class DragObject
    {
        /// <summary>
        /// xaml数据
        /// </summary>
        public string Xaml { get; set; }
        /// <summary>
        /// 期望控件大小
        /// </summary>
        public Nullable<Size> DesiredSize { get; set; }
    }
}
