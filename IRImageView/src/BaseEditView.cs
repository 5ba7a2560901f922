/*
 * Holds the display and marker-drawing settings for a thermal picture control and works out where
 * the thermal image sits on screen. Most public setters store a value and call Invalidate. Setters
 * that change layout (display mode, zooms, user offsets, thermal size) rerun getZoomScale.
 * getZoomScale fits the shown Image to the control and sets IrImageRect; in modes 2 and 3 it also
 * rebuilds the semi-transparent thermal overlay through PossMerge, and mode 3 replaces Image with
 * a crop of the visible photo. Layout does nothing until setIRImageSize has been called and both
 * bitmaps and Image are set. The protected on... methods raise the marker events for derived
 * controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using IRImageView.DrawIRObj;
using System.Drawing.Imaging;

namespace IRImageView
{
    /// <summary>
    /// Derives from PictureBox, so assigning Image uses the built-in image display. The protected
    /// fields are state that derived controls read.
    /// </summary>
    public class BaseEditView : PictureBox
    {
        /// <summary>
        /// 用于Golbal的 回调事件
        /// </summary>
        /// <param name="sendr"></param>
        /// <param name="obj"></param>
        public delegate void IrOverDrawObjCallbackEventHandler(object sendr,IRDrawBaseObj obj);

        public delegate void IrTempUnitEventHandler(object sendr, TempType type);

        /// <summary>
        /// 温度单位改变
        /// </summary>
        public event IrTempUnitEventHandler onTempUnitEvent;
      
        /// <summary>
        /// 绘制完成
        /// </summary>
        public event IrOverDrawObjCallbackEventHandler ondrawOverObj;
        /// <summary>
        /// 用于移动完成
        /// </summary>
        public event IrOverDrawObjCallbackEventHandler onDrawMoveObj;
        /// <summary>
        /// 点击了某个区域 
        /// </summary>
        public event IrOverDrawObjCallbackEventHandler onDrawClickObj;
        /// <summary>
        /// 删除
        /// </summary>
        public event IrOverDrawObjCallbackEventHandler onDrawDeleteObj;

        /// <summary>
        /// Raised by setters whose change affects drawn objects: offsets, temperature unit, object
        /// visibility and the max/min/mid markers.
        /// </summary>
        protected bool updataObj = false;
        protected int lineWith = 1;//画线深度
        /// <summary>
        /// 点击绘制后的颜色
        /// </summary>
        protected Color drawIRobjColor = Color.FromArgb(255, 255, 255, 255);
        /// <summary>
        /// 点击绘制后的颜色
        /// </summary>
        protected Color drawIRobjSelectColor = Color.FromArgb(208, 190, 66);
        /// <summary>
        /// 热图区域的颜色
        /// </summary>
        protected Color drawIRRecCOlor = Color.FromArgb(0, 0, 255);
        /// <summary>
        /// 点的大小
        /// </summary>
        protected int drawPointSize = 5;
        /// <summary>
        /// 点的加号线长度
        /// </summary>
        protected int drawPointLineLength = 5;
        /// <summary>
        /// 设置绘制热图空间
        /// </summary>
        protected bool drawIRimageRect = true;
        /// <summary>
        /// //红外AD宽 
        /// </summary>
        protected int iRImageWith = 0;
        /// <summary>
        ///红外AD高 
        /// </summary>
        protected int irImageHight = 0;
        /// <summary>
        /// 选中绘制生成的点
        /// </summary>
        protected int drawClickRec = 20;
        /// <summary>
        /// 当前绘制的模式
        /// </summary>
        protected IRObjType mDrawmode = IRObjType.None;

        /// <summary>
        /// 设置最高点颜色
        /// </summary>
        protected Color maxTempColor = Color.FromArgb(255,0, 0);
        /// <summary>
        /// 设置最低点颜色
        /// </summary>
        protected Color minTempColor = Color.FromArgb(0, 0, 255);

        /// <summary>
        /// 设置中间点颜色
        /// </summary>
        protected Color midTempColor = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// 是否显示绘制对象
        /// </summary>
        protected bool showDrawObj = true;
        /// <summary>
        /// 是否显示锁
        /// </summary>
        protected bool showLock = true;

        /// <summary>
        /// 是否显示温度
        /// </summary>
        protected bool showTemp = true;

        /// <summary>
        /// Loaded in the constructor. Stays null when the image file cannot be loaded.
        /// </summary>
        protected Bitmap lockbmp;//文件锁

        protected Bitmap gpsbmp;//GPS

        protected string gpsAddress;//GPS地址
        /// <summary>
        /// gps字体色
        /// </summary>
        protected Color gpsTextColor = Color.FromArgb(255, 255, 255);

        protected bool showGPS ;//是否显示GPS
        /// <summary>
        /// 双击几次后才可以取消锁
        /// </summary>
        protected bool doubleLock = true;



        /// <summary>
        /// 设置缩放比例
        /// </summary>
        protected float zoomScale = 1.0f;
        /// <summary>
        /// 红外绘制的区域
        /// </summary>
        protected RectangleF IrImageRect = new RectangleF();


        /// <summary>
        /// 是否显示鼠标绘制的温度
        /// </summary>
        protected bool showMouseTemp = true;
        

        /// <summary>
        /// 绘制的系统颜色
        /// </summary>
        protected Pen paint=null;
        /// <summary>
        /// 鼠标绘制的温度颜色
        /// </summary>
        protected Color mouseTempColor = Color.White;


        /// <summary>
        /// 设置可见光 热成像图片
        /// </summary>
        protected Bitmap visibleImage = null, iRImage = null;
        /// <summary>
        /// 当前显示的图片
        /// </summary>
        protected int imageShowType = 0;

       /// <summary>
        /// 可见光的放大倍数
        /// </summary>
        protected float iR_Zoom = 1.0f, visible_Zoom = 1.0f;
       /// <summary>
       /// 红外偏移量
       /// </summary>
        protected int iR_Hor_Offset = 0, iR_Ver_Offset = 0, visible_Hor_Offset = 0, visible_ver_Offset = 0;
        /// <summary>
        /// 是否可以合并
        /// </summary>
        protected bool isMerge = false;

        /// <summary>
        ///用于鼠标温度
        /// </summary>
        protected ShowTempObj mouseTemp;

        /// <summary>
        ///可见光透明红外
        /// </summary>
        protected Bitmap IRtransparencyImage;
        /// <summary>
        /// The photo crop that mode 3 last put into Image; disposed once the next crop replaces it.
        /// </summary>
        Bitmap cutImage;

        /// <summary>
        ///用于高低点
        /// </summary>
        protected RectMaxMinObj rectMaxMinObj;

        /// <summary>
        /// 是否显示色彩图
        /// </summary>
        protected bool showIrColorBMP;

        protected Bitmap irColorBmp;

        float visibleImageangle = 0f;

        /// <summary>
        /// While false, writeLog writes nothing.
        /// </summary>
        bool enableLog = false;

        public BaseEditView()
        {
            // Double buffering makes repaints draw off screen first, which avoids flicker.
            this.DoubleBuffered = true;
            rectMaxMinObj = new RectMaxMinObj();
            try
            {
                // Any exception from the load is swallowed and leaves lockbmp null.
                lockbmp = (Bitmap)System.Drawing.Image.FromFile(Environment.CurrentDirectory + "\\drawobj_lock.png");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Appends one line per call to a fixed log file, only while enableLog is true.
        /// </summary>
        protected void writeLog(string msg)
        {
            if (enableLog)
                File.AppendAllText("d:\\ThermalLog.txt", msg + "\r\n");
        }

        /// <summary>
        /// An event with no subscribers is null, hence the check. The method is virtual so derived
        /// controls can add behaviour before or after raising it.
        /// </summary>
        protected virtual void onDrawOver(IRDrawBaseObj obj)
        {
            if (ondrawOverObj != null)
                ondrawOverObj(this, obj);
        }

        protected virtual void onMoveObj(IRDrawBaseObj obj)
        {
            if (onDrawMoveObj != null)
                onDrawMoveObj(this, obj);
        }

        protected virtual void onClickObj(IRDrawBaseObj obj)
        {
            if (onDrawClickObj != null)
                onDrawClickObj(this, obj);
        }

        protected virtual void onDeleteObj(IRDrawBaseObj obj)
        {
            if (onDrawDeleteObj != null)
                onDrawDeleteObj(this, obj);
        }

        #region 热图偏移
        /// <summary>
        /// Measured in thermal image pixels. getZoomScale multiplies it by zoomScale to get screen
        /// pixels.
        /// </summary>
        protected float IRUserOffsetx = 0;
        protected float IRUserOffsety = 0;
        /// <summary>
        /// 设置热图的 X方向的偏移量
        /// </summary>
        public float IRUserOffsetX
        {
            set
            {
                IRUserOffsetx = value;
                updataObj = true;

                // Clamps to plus or minus the thermal width: with a width of 160, 200 becomes 160
                // and -300 becomes -160. Before setIRImageSize is called the width is 0, so every
                // value clamps to 0.
                if (IRUserOffsetx > iRImageWith)
                    IRUserOffsetx = iRImageWith;
                else if (IRUserOffsetx < -iRImageWith)
                    IRUserOffsetx = -iRImageWith;

                // Only modes 2 and 3 use the offset for placement. In modes 0 and 1 the value is
                // stored without a relayout or repaint.
                if (ImageShowType == 2 || ImageShowType == 3)
                {
                    getZoomScale(this.Width, this.Height, ref IrImageRect);
                    this.Invalidate();
                }

            }
            get
            {
                return IRUserOffsetx;
            }
        }

        /// <summary>
        /// 设置热图的 Y方向的偏移量
        /// </summary>
        public float IRUserOffsetY
        {
            set
            {
                IRUserOffsety = value;
                updataObj = true;
                // Same clamp as X but against the thermal height: with a height of 120, 150
                // becomes 120.
                if (IRUserOffsety > irImageHight)
                    IRUserOffsety = irImageHight;
                else if (IRUserOffsety < -irImageHight)
                    IRUserOffsety = -irImageHight;

                if (ImageShowType == 2 || ImageShowType == 3)
                {
                    getZoomScale(this.Width, this.Height, ref IrImageRect);
                    this.Invalidate();
                }

            }
            get
            {
                return IRUserOffsety;
            }
        }
        #endregion
        #region 放大比例
        /// <summary>
        /// Extra thermal magnification, applied only in mode 2.
        /// </summary>
        float zoomIR = 1.0f;


        public float ZoomIR
        {
            set
            {
                // No range check. A value of 0 gives a zero-sized rectangle, and PossMerge then
                // builds no overlay.
                zoomIR = value;
                getZoomScale(this.Width, this.Height, ref IrImageRect);
                this.Invalidate();
            }
            get
            {
                return zoomIR;
            }
        }

        /// <summary>
        /// Only mode 3 uses this scale.
        /// </summary>
        float zoomVisibleImage = 1.0f;
        /// <summary>
        /// 可见光的缩放比例
        /// </summary>
        public float ZoomVisibleImage
        {
            set
            {
                zoomVisibleImage = value;
                getZoomScale(this.Width, this.Height, ref IrImageRect);
                this.Invalidate();
            }
            get
            {
                return zoomVisibleImage;
            }
        }
        #endregion
        /// <summary>
        /// 设置红外AD的尺寸
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        public void setIRImageSize(int w, int h)
        {
            // This is the size of the thermal data, which can differ from the iRImage bitmap. Both
            // values must be above zero before getZoomScale does anything. This method recomputes
            // layout but does not repaint.
            iRImageWith = w;
            irImageHight = h;
            getZoomScale(this.Width, this.Height, ref IrImageRect);
        }

        /// <summary>
        /// 获取缩放比例
        /// </summary>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="IrImageRect"></param>
        protected void getZoomScale(int w, int h, ref RectangleF IrImageRect)
        {
            try
            {
                // If any input is missing, the method returns and leaves zoomScale and IrImageRect
                // as they were. Mode 1 also needs iRImage here, even though it shows only the
                // photo.
                if (iRImageWith > 0 && irImageHight > 0 && w > 0 && h > 0 && this.Image != null && iRImage != null)
                {
                    int wi = this.Image.Width;
                    int hi = this.Image.Height;
                    float wZoom = w * 1.0f / wi;
                    float hZoom = h * 1.0f / hi;
                    // Fits the whole image inside the control without distortion. A 320x240 image
                    // in an 800x480 control gives 2.5 and 2, so 2 is used and the image is
                    // letterboxed.
                    zoomScale = Math.Min(wZoom, hZoom);
                    switch (ImageShowType)
                    {
                        case 0://
                            IrImageRect.Width = wi * zoomScale;
                            IrImageRect.Height = hi * zoomScale;
                            // Centres the image. Continuing the example, a 640x480 image gives X =
                            // 80 and Y = 0.
                            IrImageRect.X = (w - IrImageRect.Width) / 2;
                            IrImageRect.Y = (h - IrImageRect.Height) / 2;
                            break;
                        case 1://可见光区域
                            // Mode 1 recomputes only zoomScale. It builds no thermal rectangle and
                            // no overlay.
                            break;
                        case 2://融合
                            float zoom_change;
                            // Image is the visible photo here, so the fit scale is per photo
                            // pixel. Dividing by visible_Zoom and multiplying by iR_Zoom and
                            // zoomIR gives the thermal scale. With a fit of 2, visible_Zoom 1,
                            // iR_Zoom 0.5 and zoomIR 1, zoom_change is 2, zoomScale is 1, and
                            // 160x120 data becomes a 160x120 rectangle.
                            zoom_change = zoomScale / visible_Zoom;
                            zoomScale = iR_Zoom * zoom_change;
                            zoomScale *= zoomIR;
                            IrImageRect.Width = iRImageWith * zoomScale;
                            IrImageRect.Height = irImageHight * zoomScale;
                            float w_visible;
                            float h_vivisble;
                            if (visibleImage != null)
                            {
                                w_visible = (visibleImage.Width * visible_Zoom);
                                h_vivisble = (visibleImage.Height * visible_Zoom);
                            }
                            w_visible = (iRImage.Width * iR_Zoom);
                            h_vivisble = (iRImage.Height * iR_Zoom);
                            // Centred position plus the calibration difference scaled by
                            // zoom_change, plus the user offset, all times zoomScale. For example,
                            // w=800, width 160, iR_Hor_Offset 10, visible offset 0, user offset 5:
                            // 320 + (20 + 5) * 1 = 345.
                            IrImageRect.X = (w - IrImageRect.Width) / 2 + (iR_Hor_Offset * zoom_change - zoom_change * visible_Hor_Offset * 1 + this.IRUserOffsetx) * zoomScale;
                            IrImageRect.Y = (h - IrImageRect.Height) / 2 + (iR_Ver_Offset * zoom_change - zoom_change * visible_ver_Offset * 1 + this.IRUserOffsety) * zoomScale;
                            //设置融合模式
                            PossMerge(IrImageRect);
                            // PossMerge runs after the rectangle is final, because the overlay is
                            // scaled to its size.
                            break;
                        case 3://只显示红外EX部分
                            //计算新的放大比例
                            wi = iRImage.Width;
                            hi = iRImage.Height;
                              wZoom = w * 1.0f / wi;
                              hZoom = h * 1.0f / hi;

                            zoomScale = Math.Min(wZoom, hZoom);
                            zoomScale *= zoomVisibleImage;
                            float w_visible_iR = iR_Ver_Offset * zoomScale;
                            float h_visible_iR = iR_Hor_Offset * zoomScale;
                            float w_visible_visible = visible_ver_Offset * zoomScale;
                            float h_visible_visible = visible_Hor_Offset * zoomScale;
                            IrImageRect.Width = wi * zoomScale;
                            IrImageRect.Height = hi * zoomScale;
                            IrImageRect.X = (w - IrImageRect.Width) / 2;
                            IrImageRect.Y = (h - IrImageRect.Height) / 2;
                            // CutImage reads the visibleImage field rather than Image, so repeated
                            // layouts always crop from the full photo. A null crop leaves Image
                            // null, and later layouts do nothing until ImageShowType assigns Image
                            // again.
                            Bitmap oldCut = cutImage;
                            Image = cutImage = CutImage();
                            if (oldCut != null)
                                oldCut.Dispose();
                            PossMerge(IrImageRect);
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any error shows a message box. Fields already assigned before the error keep
                // their new values.
                MessageBox.Show("ZoomScale Error："+ex.Message);
            }

        }
        /// <summary>
        /// 合并
        /// 设置融合模式
        /// </summary>
        /// <param name="IrImageRect"></param>
        void PossMerge(RectangleF IrImageRect)
        {
            // The previous overlay is disposed before it is replaced.
            if (IRtransparencyImage != null)
                IRtransparencyImage.Dispose();
            IRtransparencyImage = null;
            if (IrImageRect.Width > 0 && IrImageRect.Height > 0)
            {
                // Forces alpha on a copy of the full thermal bitmap, scales it to the rectangle
                // (sizes truncated to int), and then disposes the unscaled copy.
                Bitmap bp = SetBitmapAlpha(iRImage, IRtransparency);
                IRtransparencyImage = new Bitmap(bp, (int)IrImageRect.Width, (int)IrImageRect.Height);
                bp.Dispose();
            }
        }
        protected Bitmap SetBitmapAlpha(Bitmap bitmap, int alpha)
        {

            // Works on a clone, so the caller's bitmap is untouched. The caller owns the returned
            // bitmap.
            Bitmap cur_bitmap = (Bitmap)bitmap.Clone();
            Rectangle rect = new Rectangle(0, 0, cur_bitmap.Width, cur_bitmap.Height);
            // Locking as 32bppArgb gives four bytes per pixel in blue, green, red, alpha order, so
            // alpha sits at every fourth byte from index 3.
            BitmapData bitmapData = cur_bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            IntPtr intPtr = bitmapData.Scan0;
            int bytes = Math.Abs(bitmapData.Stride) * cur_bitmap.Height;
            byte[] rgbaValues = new byte[bytes];
            System.Runtime.InteropServices.Marshal.Copy(intPtr, rgbaValues, 0, bytes);
            for (int i = 3; i < rgbaValues.Length; i += 4)
            {
                // Replaces alpha rather than scaling it. Fully transparent pixels also become
                // partly opaque; at 75, every pixel is about 29% opaque.
                rgbaValues[i] = (byte)alpha;
            }
            System.Runtime.InteropServices.Marshal.Copy(rgbaValues, 0, intPtr, bytes);
            cur_bitmap.UnlockBits(bitmapData);
            return cur_bitmap;
        }

        private Bitmap CutImage()
        {
            // Computes the rectangle of the visible photo that lies under the thermal image.
            float w_visible = (visibleImage.Width * visible_Zoom);
            float h_vivisble = (visibleImage.Height * visible_Zoom);

            var wi = (iRImage.Width * iR_Zoom);
            var hi = (iRImage.Height * iR_Zoom);

            RectangleF r;
            r = new RectangleF();
            var zoom = visible_Zoom;
            int zoom_change = 1;
            // Centres the zoomed thermal size on the zoomed photo and adds the calibration
            // difference. For a 640x480 photo at zoom 1, a 160x120 thermal image at iR_Zoom 2 and
            // zero offsets, the crop is X 160, Y 120, W 320, H 240. The user offset, in thermal
            // pixels, becomes photo pixels at the crop's scale (wi / zoom over the thermal size).
            r.X = ((w_visible - wi) / 2 + (iR_Hor_Offset - visible_Hor_Offset * zoom_change)) / zoom+this.IRUserOffsetx*wi/zoom/iRImageWith;
            r.Y = ((h_vivisble - hi) / 2 + (iR_Ver_Offset - visible_ver_Offset * zoom_change))/zoom+this.IRUserOffsety*hi/zoom/irImageHight;
            r.Width = wi / zoom;
            r.Height = hi / zoom;
           // The casts truncate toward zero before cropping.
           return CutImage(visibleImage, (int)r.X, (int)r.Y, (int)r.Width, (int)r.Height);
        }
        /// <summary>
        /// 裁剪图片 StartX:其实线 StartY:开始线 width宽 heigth高
        /// </summary>
        /// <param name="b"></param>
        /// <param name="StartX"></param>
        /// <param name="StartY"></param>
        /// <param name="iWidth"></param>
        /// <param name="iHeight"></param>
        /// <returns></returns>
        protected Bitmap CutImage(Bitmap b, int StartX, int StartY, int iWidth, int iHeight)
        {

            // Returns null for a null bitmap, for a start point beyond either edge, and for any
            // exception. One example is a non-positive size, which makes the Bitmap constructor
            // throw.
            if (b == null)
            {
                return null;
            }

            int w = b.Width;
            int h = b.Height;
            if (StartX >= w || StartY >= h)
            {
                return null;
            }

            // Shrinks the width and height so the crop never runs past the right or bottom edge.
            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }
            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }

            try
            {
                // The output is 24bpp, so alpha is dropped. The caller owns the returned bitmap.
                Bitmap bmpOut = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(bmpOut);

                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight), new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();
                return bmpOut;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 设置融合图片的透明度
        /// </summary>
        //设置它的透明度
        protected int IRtransparency = 75;//透视度

        public int IrTransparency
        {
            set
            {
                IRtransparency = value;
                // Clamps to a byte: 300 becomes 255 and -5 becomes 0.
                if (IRtransparency < 0) IRtransparency = 0;
                if (IRtransparency > 255) IRtransparency = 255;
                if (IRtransparencyImage != null)
                {
                    // Re-alphas the existing overlay instead of rebuilding it. With no overlay
                    // yet, the new value takes effect at the next PossMerge.
                    Bitmap old = IRtransparencyImage;
                    IRtransparencyImage = SetBitmapAlpha(old, IRtransparency);
                    old.Dispose();
                    this.Invalidate();
                }
            }
            get
            {
                return IRtransparency;
            }
        }
        /// <summary>
        /// 设置显示的可见光图像
        /// </summary>
        public Bitmap VisibleImage
        {
            set
            {
                // Only stores the bitmap. Setting ImageShowType afterwards is what shows it and
                // lays it out.
                visibleImage = value;
            }
            get
            {
                return visibleImage;
            }
        }
        /// <summary>
        /// 设置显示的红外图像
        /// </summary>
        public Bitmap IrImage
        {
            set
            {
                // Only stores the bitmap, with no layout or repaint. Set ImageShowType afterwards
                // so Image and IrImageRect follow.
                iRImage = value;
            }
            get
            {
                return iRImage;
            }
        }

        public bool IsMerge
        {
            get
            {
                return isMerge;
            }
        }
        /// <summary>
        /// The values of ImageShowType, for callers that name them.
        /// </summary>
        public enum ImageShowTypeEnum
        {
            OnlyBtm, OnlyTop, UserFusion, OverlyImage
        }
        /// <summary>
        /// 设置图片的显示模式
        /// 0:红外
        /// 1:可见光
        /// 2:融合
        /// 3:红外Ex部分
        /// </summary>
        public int ImageShowType
        {
            set
            {
                imageShowType = value;
                // Without isMerge, modes 2 and 3 fall back to 0. For example, setting 3 shows the
                // thermal image.
                if (!isMerge && imageShowType > 1)
                    imageShowType = 0;
                switch (imageShowType)
                {
                    case 0:
                        Image = iRImage;
                        break;
                    case 1:
                        Image = visibleImage;
                        break;
                    case 2:
                    case 3:
                        // Blended modes use the photo as the base image, and the thermal overlay
                        // comes from getZoomScale. Values outside 0 to 3 are stored but leave
                        // Image as it was.
                        Image = visibleImage;
                        break;
                    default:
                        break;
                }
                getZoomScale(this.Width, this.Height, ref IrImageRect);
                this.Invalidate();
            }
            get
            {
                return imageShowType;
            }
        }
      
        /// <summary>
        /// 是否显示鼠标绘制的温度
        /// </summary>
        public bool ShowMouseTemp
        {
            set
            {
                showMouseTemp = value;
            }
            get
            {
                return showMouseTemp;
            }
        }

        /// <summary>
        /// 绘制鼠标绘制的温度颜色
        /// </summary>
        public Color MouseTempColor
        {
            set
            {
                mouseTempColor = value;
            }
            get
            {
                return mouseTempColor;
            }
        }
        /// <summary>
        /// 设置绘制文字的大小
        /// </summary>
        public float TextSize
        {
            set
            {
                // Each set creates a new Arial font at this point size. The Font constructor
                // throws ArgumentException for a size of 0 or less.
                drawFont = new Font("Arial", value);
                this.Invalidate();

            }
            get
            {
                return drawFont.Size;
            }
        }
        /// <summary>
        /// 设置绘制图像的画笔 深度
        /// </summary>
        public int PenLineWidth
        {
            set
            {
                lineWith = value;
                this.Invalidate();

            }
            get
            {
                return lineWith;
            }
        }
        /// <summary>
        /// 绘制的对象的颜色
        /// </summary>
        public Color DrawIRobjColor
        {
            set
            {
                drawIRobjColor = value;
                this.Invalidate();
            }
            get
            {
                return drawIRobjColor;
            }
        }
        /// <summary>
        /// 选中的对象的颜色
        /// </summary>
        public Color DrawIRobjSelectColor
        {
            set
            {
                drawIRobjSelectColor = value;
                this.Invalidate();
            }
            get
            {
                return drawIRobjSelectColor;
            }
        }
        /// <summary>
        /// 设置热图区域的颜色
        /// </summary>
        public Color DrawIRRecColor
        {
            set
            {
                drawIRRecCOlor = value;
                this.Invalidate();
            }
            get
            {
                return drawIRRecCOlor;
            }
        }
        /// <summary>
        /// 设置是否绘制热图的区域
        /// </summary>
        public bool ShowDrawIRimageRect
        {
            set
            {
                drawIRimageRect = value;
                this.Invalidate();
            }
            get
            {
                return drawIRimageRect;
            }
        }
        /// <summary>
        /// 设置绘制点的大小
        /// </summary>
        public int DrawPointSize
        {
            set
            {
                drawPointSize = value;
                this.Invalidate();
            }
            get
            {
                return drawPointSize;
            }
        }
        /// <summary>
        /// 设置辅助线的区域
        /// </summary>
        public int DrawPointLineLength
        {
            set
            {
                drawPointLineLength = value;

                this.Invalidate();
            }
            get
            {
                return drawPointLineLength;
            }
        }

        /// <summary>
        /// 设置选中的区域
        /// </summary>
        public int DrawSelectObjRec
        {
            set
            {
                drawClickRec = value;
                this.Invalidate();
            }
            get
            {
                return drawClickRec;
            }
        }
      

        /// <summary>
        /// 设置是否绘制，如果是 不可以绘制 也不能移动
        /// </summary>
        public IRObjType DrawMode
        {
            set
            {
                // Stored only, with no repaint.
                mDrawmode = value;
            }
            get
            {
                return mDrawmode;
            }
        }
        /// <summary>
        /// 设置 高低点颜色
        /// </summary>
        public Color MaxTempColor
        {
            set
            {
                maxTempColor = value;
                this.Invalidate();
            }
            get
            {
                return maxTempColor;
            }
        }
        /// <summary>
        /// 设置 高低点颜色
        /// </summary>
        public Color MinTempColor
        {
            set
            {
                minTempColor = value;
                this.Invalidate();
            }
            get
            {
                return minTempColor;
            }
        }
        /// <summary>
        /// 设置是否关闭绘图
        /// </summary>
        public bool ShowDrawObj
        {
            set
            {
                showDrawObj = value;
                this.Invalidate();
            }
            get
            {
                return showDrawObj;
            }
        }
        /// <summary>
        /// 设置是否已经 显示锁
        /// </summary>
        public bool ShowLockIco
        {
            set
            {
                showLock = value;

                this.Invalidate();
            }
            get
            {
                return showLock;
            }
        }
        /// <summary>
        /// 设置是否显示绘制的温度
        /// </summary>
        public bool ShowTemp
        {
            set
            {
                showTemp = value;
                this.Invalidate();
            }
            get
            {
                return showTemp;
            }
        }
        /// <summary>
        /// 设置是否双击解锁温度
        /// </summary>
        public bool DoubleLock
        {
            set
            {
                doubleLock = value;
            }
            get
            {
                return doubleLock;
            }
        }
        /// <summary>
        /// 获取描绘区域
        /// </summary>
        public RectangleF IrDrawRect
        {
            get
            {
                return IrImageRect;
            }
        }
       
        public bool ShowObjName
        {
            set
            {
                showObjName = value;
                this.Invalidate();
            }
            get
            {
                return showObjName;
            }
        }
        /// <summary>
        /// 是否使用默认全局配置
        /// </summary>
        protected bool showDefaulGlobal= true;
        /// <summary>
        /// Stored, then repainted.
        /// </summary>
        public bool ShowDefaulGlobal
        {
            set
            {
                showDefaulGlobal = value;
                this.Invalidate();
            }
            get
            {
                return showDefaulGlobal;
            }
        }
        /// <summary>
        /// 设置是否显示测温数据
        /// </summary>
        protected bool showMeterDefData = false;
        /// <summary>
        /// 设置是否显示测温数据
        /// </summary>
        public bool ShowMeterDefData
        {
            set
            {
                showMeterDefData = value;
                // Turning it off hides the max/min markers and shows all objects and temperatures
                // again. It does not restore the earlier display mode.
                if (!showMeterDefData)
                {
                    this.rectMaxMinObj.ShowMaxTemp = false;
                    this.rectMaxMinObj.ShowMinTemp = false;
                    showIrObjType = IRObjShowType.All;
                    showTemp = true;
                }
                else
                {
                    // Turning it on forces thermal mode, shows the max/min markers and hides
                    // objects and temperature text. showIrObjType is written directly, bypassing
                    // its setter, so showDrawObj keeps its current value.
                    this.ImageShowType = 0;
                    this.rectMaxMinObj.ShowMaxTemp = true;
                    this.rectMaxMinObj.ShowMinTemp = true;
                    showIrObjType = IRObjShowType.None;
                    showTemp = false;
                }
                // The colour bitmap is shown exactly while this flag is on.
                showIrColorBMP = showMeterDefData;
                this.Invalidate();
                updataObj = true;



            }
            get
            {
                return showMeterDefData;
            }
        }
        /// <summary>
        /// 设置显示的Ir热图的对象 读图才有效
        /// </summary>
        protected IRObjShowType showIrObjType = IRObjShowType.All;

        /// <summary>
        /// 设置显示的Ir热图的对象 读图才有效
        /// </summary>
        public IRObjShowType ShowIrObjType
        {
            set
            {
                showIrObjType = value;
                updataObj = true;
                // None hides all objects. Any other value turns drawing back on, overriding an
                // earlier ShowDrawObj = false.
                if (showIrObjType == IRObjShowType.None)
                    showDrawObj = false;
                else
                   showDrawObj = true;
                this.Invalidate();

            }
            get
            {
                return showIrObjType;
            }
        }
        public TempType IrTempType
        {
            set
            {
                tempType = value;
                updataObj = true;
                // The event fires on every set, even when the unit is unchanged, and before the
                // repaint.
                if (onTempUnitEvent != null)
                    onTempUnitEvent(this, value);

                this.Invalidate();
            }
            get
            {
                return tempType;
            }
        }
        /// <summary>
        /// 最多绘制的数量
        /// </summary>
        protected int maxDrawObjLength = 0;
        /// <summary>
        /// 最多绘制的数量
        /// </summary>
        public int MaxDrawObjLength
        {
            set
            {
                // Stored only. The default is 0.
                maxDrawObjLength = value;
            }
            get
            {
                return maxDrawObjLength;
            }
        }
    
        #region  设置Rect 最大温度位置
        public bool ShowRectMaxTemp
        {
            get
            {
                // rectMaxMinObj is created in the constructor, so these wrappers never see null.
                return rectMaxMinObj.ShowMaxTemp;
            }
            set
            {
                updataObj = true;
                rectMaxMinObj.ShowMaxTemp = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 设置Rect 最小温度位置
        /// </summary>
        public bool ShowRectMinTemp
        {
            get
            {
                return rectMaxMinObj.ShowMinTemp;
            }
            set
            {
                rectMaxMinObj.ShowMinTemp = value;
                updataObj = true;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 设置Rect 中间温度位置
        /// </summary>
        public bool ShowRectMidTemp
        {
            get
            {
                return rectMaxMinObj.ShowMidTemp;
            }
            set
            {
                rectMaxMinObj.ShowMidTemp = value;
                updataObj = true;
                this.Invalidate();
            }
        }
        /// <summary>
        /// 获取当前的最大温度对象
        /// </summary>
        public RectMaxMinObj ImageRectMaxMinObj
        {
            get
            {
                return rectMaxMinObj;
            }
        }
        #endregion
        /// <summary>
        /// 文字的字体
        /// </summary>
        protected Font drawFont = new Font("Arial", 16);

        /// <summary>
        /// 温度类型
        /// </summary>
        protected TempType tempType;

        /// <summary>
        /// 是否响应案件
        /// </summary>
        protected bool enableKeyDown = true;
        public bool EnableKeyDown
        {
            get
            {
                return enableKeyDown;
            }
            set
            {
                // Stored only. Key handling is left to derived code that reads enableKeyDown.
                enableKeyDown = value;
            }
        }

        /// <summary>
        /// 是否显示到对象的名字
        /// </summary>
        protected bool showObjName = true;
    }
}
