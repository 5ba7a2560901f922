/*
 * Wraps an infrared image reader in a picture box. Opening a file resets the view and reads the
 * file's measurement setup and its infrared and visible-light blend zoom and offsets. It then
 * rebuilds the saved points, lines, rectangles and point pairs from the file's user record,
 * converting their stored integer settings back to floats and using the file's own setup wherever
 * a value is zero. Every shape passes through possObjPam when added or clicked, and through
 * possTemp when moved or finished drawing. Bitmaps raised by the reader are shown on the UI
 * thread, or replayed from OnCreateControl if no handle exists yet. SaveImage reverses the load
 * encoding and writes everything back, but skips the write when nothing relevant has changed since
 * opening.
 */
using IRImageView.DrawIRObj;
using IRMeterLibrary;
using IRMeterLibrary.IRObject;
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using IRMeterLibrary.IR160struct;

namespace IRImageView
{
    /// <summary>
    /// Keeps the state recorded at open time (user record, setup, display style, palette) so
    /// SaveImage can compare against it; the shape lists and view fields it reads and writes are
    /// inherited from IRPictureBox.
    /// </summary>
    public class IRPictureBoxLibrary : IRPictureBox
    {
        /// <summary>
        /// 读取可见光中的红外数据文件
        /// </summary>
        protected IrImageLibrary irdata;
        /// <summary>
        /// 用户保存的数据信景
        /// </summary>
        private ReadUserIRObject userData;
        /// <summary>
        /// 图片的各种信息
        /// </summary>
        private _IR_Para_Setup irSetup;

        /// <summary>
        /// 图片打开到界面时是什么样式
        /// </summary>
        private int openUserImageType;
        /// <summary>
        /// Palette index in effect right after opening; if ColorType differs at save time, the file
        /// is written even when nothing else changed.
        /// </summary>
        private int openColorType;
        /// <summary>
        /// 是否关闭图片
        /// </summary>
        private bool closeImage;

        private string ipath;//这个没用
        /// <summary>
        /// Hooks the reader's bitmap and open events before any file is opened, so the first bitmap
        /// produced during OpenImage reaches irdata_IrBimapUpdata.
        /// </summary>
        public IRPictureBoxLibrary()
        {
            irdata = new IrImageLibrary();
            irdata.IrBimapUpdata += new Irimage_data.IrImageUpdataEventHandler(irdata_IrBimapUpdata);
            irdata.IrOpenEvent += Irdata_IrOpenEvent;
            this.SizeMode = PictureBoxSizeMode.Zoom;//对于图片缩放来说一定需要这句，要不然很容易出现问题
            // Closing on dispose releases the reader's file and the bitmaps held by this control.
            this.Disposed += IRPictureBoxLibrary_Disposed;
        }

        /// <summary>
        /// Only logs; the displayed bitmap arrives separately through IrBimapUpdata.
        /// </summary>
        private void Irdata_IrOpenEvent(uint fileHandle, string fileName)
        {
            writeLog("图片打开完成：" + fileName);
        }
        /// <summary>
        /// 释放掉界面就释放掉所有的东西
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IRPictureBoxLibrary_Disposed(object sender, EventArgs e)
        {
            CloseImage();
            // Dropped after closing, so nothing here can reach the reader after disposal.
            irdata = null;
        }
        /// <summary>
        /// 关闭所有图片
        /// </summary>
        public void CloseImage()
        {
            // A second call does nothing until openImage clears the flag again.
            if (!closeImage)
            {
                closeImage = true;
                // The same bitmap can sit in both Image and iRImage, so Image is cleared before
                // the bitmaps are disposed below and the control never paints a disposed bitmap.
                this.Image = null;
                ClearAllObj();
                this.IrImage = null;
                irdata.CloseImage();
                if (visibleImage != null)
                    visibleImage.Dispose();
                visibleImage = null;
                if (iRImage != null)
                    iRImage.Dispose();
                iRImage = null;
            }
        }

        /// <summary>
        /// The bitmap is kept in iRImage in every case, so it can be replayed once a window handle
        /// exists.
        /// </summary>
        private void irdata_IrBimapUpdata(uint fileHandle, string filename, Bitmap bmp)
        {
            Bitmap old = iRImage;
            iRImage = bmp;
            if (this.IsHandleCreated)
            {
                writeLog(this.imageShowType + "更新图片信息：" + (bmp != null ? "" + bmp.Width + "," + bmp.Height : "False"));
                // BeginInvoke needs a window handle, hence the IsHandleCreated check; the delegate
                // runs later on the UI thread, so imageShowType is read at that moment, not when
                // the event fired.
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    // With show type 1 the bitmap is stored but not put into Image; other types
                    // display it and pass the current type back through the ImageShowType setter
                    // so the style is applied to the new bitmap.
                    if (this.imageShowType != 1)
                    {
                        writeLog("图片赋值给控件");
                        this.Image = bmp;
                        this.ImageShowType = imageShowType;//图片更新的时候更新下显示的样式

                    }
                    // The replaced bitmap is disposed here on the UI thread, once nothing shows it.
                    if (old != null && old != bmp && old != iRImage && old != this.Image && old != visibleImage)
                        old.Dispose();
                }));
            }
            else
            {
                // Without a handle the bitmap just waits in iRImage until OnCreateControl replays
                // it.
                writeLog("窗口句柄尚未创建：" + filename);
            }
        }
        /// <summary>
        /// Replays a bitmap that arrived before the handle existed; a zero handle and empty name
        /// are passed because only the bitmap matters to the handler here.
        /// </summary>
        protected override void OnCreateControl()
        {
            if (iRImage != null)
            {
                writeLog("窗口句柄尚已创建");
                this.irdata_IrBimapUpdata(0, "", iRImage);
            }
        }
        /// <summary>
        /// 打开图片
        /// </summary>
        /// <param name="imagepath">图片的路径</param>
        /// <returns>是否打开成功</returns>
        public bool OpenImage(string imagepath)
        {
            return openImage(imagepath);
        }
        /// <summary>
        /// Returns true on success; any exception while reading the file or rebuilding shapes is
        /// logged and turned into false, leaving whatever was already reset or partly loaded.
        /// </summary>
        private bool openImage(string imagepath)
        {
            writeLog(imagepath + "打开图片 句柄" + this.IsHandleCreated);
            try
            {
                // Selection, edit flag, display style, palette and user offsets are reset before
                // closing so nothing from the previous file carries over.
                keyid = 0;
                selectobj = null;//理论上只需要这一段就可以
                this.clickObj = null;
                this.updataObj = false;
                this.imageShowType = 0;
                this.openUserImageType = 0;
                this.openColorType = 0;
                IRUserOffsetx = 0;
                IRUserOffsety = 0;
                // CloseImage sets closeImage, so it is cleared right after to let the next close
                // run.
                CloseImage();
                closeImage = false;
                if (!this.irdata.OpenImage(imagepath)) return false;
                writeLog("图片类库：3:" + irdata.IRHeader.templibtype);
                // Kept for getIrImageParameter and later parameter changes.
                irSetup = irdata.IrParaSetupAll();
                // Whole-image max, min and middle temperatures for the overall marker; their
                // positions are copied on the next lines.
                loadBaseData();
                rectMaxMinObj.MaxTempPoint = irdata.RectMaxTempPoint;
                rectMaxMinObj.MinTempPoint = irdata.RectMinTempPoint;
                rectMaxMinObj.MidTempPoint = irdata.RectMidTempPoint;
                this.setIRImageSize(irdata.FilePara.IR_Width, irdata.FilePara.IR_Height);
                this.VisibleImage = irdata.VisibleImage;
                // Blend zooms are stored as percentages, so a stored 150 becomes 1.5.
                this.iR_Zoom = irdata.FilePara.Mix_IR_Zoom / 100f;
                this.visible_Zoom = irdata.FilePara.Mix_Visible_Zoom / 100f;
                this.iR_Hor_Offset = irdata.FilePara.Mix_IR_Hor_Offset;
                this.iR_Ver_Offset = irdata.FilePara.Mix_IR_Ver_Offset;
                this.visible_Hor_Offset = irdata.FilePara.Mix_Visible_Hor_Offset;
                this.visible_ver_Offset = irdata.FilePara.Mix_Visible_Ver_Offset;
                this.isMerge = irdata.isMerge;
                // Null when the file has no user record; the else branch then marks the view as
                // changed so the first save writes one.
                this.userData = irdata.getUserSaveObject();
                if (userData != null)
                {
                    // A fresh fetch held in a local; the zero fallbacks in all four shape loops
                    // below read from this local.
                    _IR_Para_Setup irSetup = irdata.IrParaSetupAll();
                    #region 加载点
                    // The stored point temperature is shown as loaded; it is recomputed only when
                    // the point is moved, finished drawing or given new parameters.
                    if (this.userData.PointListData != null && this.userData.PointListData.Count > 0)
                    {
                        foreach (IR_Point_Struct ir_Point_Struct in this.userData.PointListData)
                        {
                            IRPointObj d = new IRPointObj();
                            d.Islock = ir_Point_Struct.Lock == 1;
                            d.PointX = ir_Point_Struct.PointX;
                            d.PointY = ir_Point_Struct.PointY;
                            d.Tempobj.AvgTemp = d.Tempobj.MaxTemp = d.Tempobj.MinTemp = ir_Point_Struct.Temp;
                            d.Tempobj.ShowAvgTemp = ir_Point_Struct.ShowPoint == 1;

                            d.Tempobj.Dist = ir_Point_Struct.Dist;
                            // Emissivity is stored as a whole percentage, so 95 becomes 0.95; a
                            // stored 1 stays 1, matching SaveImage, which writes an emissivity of
                            // exactly 1 unchanged.
                            float ess = ir_Point_Struct.Eess;
                            if (ess > 1)
                                ess = ir_Point_Struct.Eess / 100f;
                            d.Tempobj.Eess = ess;
                            // Offset is stored as (offset + 100) * 10, so a stored 975 gives -2.5.
                            // A stored 0 decodes to -100 and, like an offset of exactly 0, is
                            // replaced by the setup offset.
                            d.Tempobj.Offset = ir_Point_Struct.Offset / 10f - 100;
                            if (d.Tempobj.Offset == -100 || d.Tempobj.Offset == 0)
                                d.Tempobj.Offset = irSetup.Offset;
                            // Zero environment, humidity and reflection count as unset and fall
                            // back to the setup values (humidity as the percentage that
                            // AddDrawObj holds).
                            d.Tempobj.Env = ir_Point_Struct.Env;
                            if (d.Tempobj.Env == 0)
                                d.Tempobj.Env = irSetup.Env;
                            d.Tempobj.Humid = ir_Point_Struct.humd;
                            if (d.Tempobj.Humid == 0)
                                d.Tempobj.Humid = irSetup.Humid * 100f;
                            d.Tempobj.Reflec = ir_Point_Struct.Reflec;
                            if (d.Tempobj.Reflec == 0)
                                d.Tempobj.Reflec = irSetup.Reflec;
                            d.Index = ir_Point_Struct.ID;

                            // AddDrawObj also runs possObjPam, which fills any parameter that is
                            // still zero.
                            this.AddDrawObj(d);
                        }
                    }
                    #endregion
                    #region 加载线
                    // Lines keep their stored max, min and average temperatures, but the hottest
                    // and coldest pixel positions are not stored, so they are found again from the
                    // line's pixels.
                    if (this.userData.LineListData != null && this.userData.LineListData.Count > 0)
                    {
                        foreach (IR_Line_Struct ir_Line_Struct in this.userData.LineListData)
                        {
                            IRLineObj l = new IRLineObj();
                            l.Islock = ir_Line_Struct.Lock == 1;
                            l.StartX = ir_Line_Struct.StartPointX;
                            l.StartY = ir_Line_Struct.StartPointY;
                            l.EndX = ir_Line_Struct.EndPointX;
                            l.EndY = ir_Line_Struct.EndPointY;

                            l.Tempobj.MaxTemp = ir_Line_Struct.MaxTemp;
                            l.Tempobj.MinTemp = ir_Line_Struct.MinTemp;
                            l.Tempobj.AvgTemp = ir_Line_Struct.AvgTemp;
                            // Show flags are stored as 1 for shown.
                            l.Tempobj.ShowMark = ir_Line_Struct.ShowMark == 1;
                            l.Tempobj.ShowAvgTemp = ir_Line_Struct.ShowAvg == 1;
                            l.Tempobj.ShowMaxTemp = ir_Line_Struct.ShowMax == 1;
                            l.Tempobj.ShowMinTemp = ir_Line_Struct.ShowMin == 1;
                            l.Tempobj.Dist = ir_Line_Struct.Dist;
                            float ess = ir_Line_Struct.Eess;
                            if (ess > 1)
                                ess = ir_Line_Struct.Eess / 100f;
                            l.Tempobj.Eess = ess;
                            l.Tempobj.Offset = ir_Line_Struct.Offset / 10f - 100;
                            if (l.Tempobj.Offset == -100 || l.Tempobj.Offset == 0)
                                l.Tempobj.Offset = irSetup.Offset;
                            l.Index = ir_Line_Struct.ID;
                            l.Tempobj.Env = ir_Line_Struct.Env;
                            if (l.Tempobj.Env == 0)
                                l.Tempobj.Env = irSetup.Env;
                            l.Tempobj.Humid = ir_Line_Struct.humd;
                            if (l.Tempobj.Humid == 0)
                                l.Tempobj.Humid = irSetup.Humid * 100f;
                            l.Tempobj.Reflec = ir_Line_Struct.Reflec;
                            if (l.Tempobj.Reflec == 0)
                                l.Tempobj.Reflec = irSetup.Reflec;
                            //挑出这里的最大值最小值
                            IrRectDataObj lineTemp = this.irdata.getRectTemp(l.getAllPoint(), l.Tempobj.Eess,
                                ir_Line_Struct.Dist, l.Tempobj.Offset, l.Tempobj.Env, l.Tempobj.Humid / 100f, l.Tempobj.Reflec);
                            // getRectTemp receives humidity divided by 100, and only the two
                            // positions are taken from its result; the stored temperatures stay.
                            l.Tempobj.MaxTempPoint = lineTemp.MaxTempPoint;
                            l.Tempobj.MinTempPoint = lineTemp.MinTempPoint;

                            this.AddDrawObj(l);
                        }
                    }
                    #endregion
                    #region 加载矩形
                    // Rectangles load like lines, with their extreme positions recomputed over the
                    // rectangle's pixels.
                    if (this.userData.RectListData != null && this.userData.RectListData.Count > 0)
                    {
                        foreach (IR_Rect_Struct ir_Rect_Struct in this.userData.RectListData)
                        {
                            IRRectObj r = new IRRectObj();
                            r.Islock = ir_Rect_Struct.Lock == 1;
                            r.Left = ir_Rect_Struct.Left;
                            r.Top = ir_Rect_Struct.Top;
                            r.Right = ir_Rect_Struct.Right;
                            r.Bottom = ir_Rect_Struct.Bottom;
                            r.Tempobj.MaxTemp = ir_Rect_Struct.MaxTemp;
                            r.Tempobj.MinTemp = ir_Rect_Struct.MinTemp;
                            r.Tempobj.AvgTemp = ir_Rect_Struct.AvgTemp;
                            r.Tempobj.ShowMark = ir_Rect_Struct.ShowMark == 1;
                            r.Tempobj.ShowAvgTemp = ir_Rect_Struct.ShowAvg == 1;
                            r.Tempobj.ShowMaxTemp = ir_Rect_Struct.ShowMax == 1;
                            r.Tempobj.ShowMinTemp = ir_Rect_Struct.ShowMin == 1;
                            r.Tempobj.Dist = ir_Rect_Struct.Dist;
                            float ess = ir_Rect_Struct.Eess;
                            if (ess > 1)
                                ess = ir_Rect_Struct.Eess / 100f;
                            r.Tempobj.Eess = ess;
                            r.Tempobj.Offset = ir_Rect_Struct.Offset / 10f - 100;
                            // Unlike the other shapes, any decoded offset at or below -100 falls
                            // back to the setup, so a stored value below 0 is replaced too.
                            if (r.Tempobj.Offset <= -100 || r.Tempobj.Offset == 0)
                                r.Tempobj.Offset = irSetup.Offset;
                            r.Index = ir_Rect_Struct.ID;
                            r.Tempobj.Env = ir_Rect_Struct.Env;
                            if (r.Tempobj.Env == 0)
                                r.Tempobj.Env = irSetup.Env;
                            r.Tempobj.Humid = ir_Rect_Struct.humd;
                            if (r.Tempobj.Humid == 0)
                                r.Tempobj.Humid = irSetup.Humid * 100f;
                            r.Tempobj.Reflec = ir_Rect_Struct.Reflec;
                            if (r.Tempobj.Reflec == 0)
                                r.Tempobj.Reflec = irSetup.Reflec;
                            //挑出这里的最大值最小值
                            IrRectDataObj rectTemp = this.irdata.getRectTemp(r.getAllPoint(), r.Tempobj.Eess,
                                ir_Rect_Struct.Dist, r.Tempobj.Offset, r.Tempobj.Env, r.Tempobj.Humid / 100f, r.Tempobj.Reflec);
                            // Only the positions come from the fresh result; the stored max, min
                            // and average remain.
                            r.Tempobj.MaxTempPoint = rectTemp.MaxTempPoint;
                            r.Tempobj.MinTempPoint = rectTemp.MinTempPoint;

                            this.AddDrawObj(r);
                        }
                    }
                    #endregion
                    #region 加载两点间
                    // Point pairs reuse the temperature slots: MaxTemp holds point A, MinTemp
                    // point B and AvgTemp the stored delta, and the show flags map the same way.
                    // Nothing is recomputed on load.
                    if (this.userData.PointToPointListData != null && this.userData.PointToPointListData.Count > 0)
                    {
                        foreach (IR_PointToPoint_Struct ir_PointToPoint_Struct in this.userData.PointToPointListData)
                        {
                            IRPointToPointObj pp = new IRPointToPointObj();
                            pp.Islock = ir_PointToPoint_Struct.Lock == 1;
                            pp.StartX = ir_PointToPoint_Struct.StartPointX;
                            pp.StartY = ir_PointToPoint_Struct.StartPointY;
                            pp.EndX = ir_PointToPoint_Struct.EndPointX;
                            pp.EndY = ir_PointToPoint_Struct.EndPointY;
                            pp.Tempobj.MaxTemp = ir_PointToPoint_Struct.PointATemp;
                            pp.Tempobj.MinTemp = ir_PointToPoint_Struct.PointBTemp;
                            pp.Tempobj.AvgTemp = ir_PointToPoint_Struct.DeltaTemp;
                            pp.Tempobj.ShowMark = ir_PointToPoint_Struct.ShowMark == 1;
                            pp.Tempobj.ShowAvgTemp = ir_PointToPoint_Struct.showDelta == 1;
                            pp.Tempobj.ShowMaxTemp = ir_PointToPoint_Struct.showPointA == 1;
                            pp.Tempobj.ShowMinTemp = ir_PointToPoint_Struct.showPointB == 1;
                            pp.Tempobj.Dist = ir_PointToPoint_Struct.Dist;
                            float ess = ir_PointToPoint_Struct.Eess;
                            if (ess > 1)
                                ess = ir_PointToPoint_Struct.Eess / 100f;
                            pp.Tempobj.Eess = ess;
                            pp.Tempobj.Offset = ir_PointToPoint_Struct.Offset / 10f - 100;
                            if (pp.Tempobj.Offset == -100 || pp.Tempobj.Offset == 0)
                                pp.Tempobj.Offset = irSetup.Offset;
                            pp.Index = ir_PointToPoint_Struct.ID;
                            pp.Tempobj.Env = ir_PointToPoint_Struct.Env;
                            if (pp.Tempobj.Env == 0)
                                pp.Tempobj.Env = irSetup.Env;
                            pp.Tempobj.Humid = ir_PointToPoint_Struct.humd;
                            if (pp.Tempobj.Humid == 0)
                                pp.Tempobj.Humid = irSetup.Humid * 100f;
                            pp.Tempobj.Reflec = ir_PointToPoint_Struct.Reflec;
                            if (pp.Tempobj.Reflec == 0)
                                pp.Tempobj.Reflec = irSetup.Reflec;

                            this.AddDrawObj(pp);
                        }
                    }
                    #endregion
                    if (userData != null)
                    {
                        // The overall max and min markers use inverted flags: 0 means shown,
                        // matching SaveImage.
                        this.rectMaxMinObj.ShowMaxTemp = userData.IRBaseData.ShowMax == 0;
                        this.rectMaxMinObj.ShowMinTemp = userData.IRBaseData.ShowMin == 0;
                        this.openColorType = userData.IRBaseData.UserColor;
                      
                        this.openUserImageType = userData.IRBaseData.UserImageType;
                        IRUserOffsetx = userData.IRBaseData.IrUserOfficeX;
                        IRUserOffsety = userData.IRBaseData.IrUserOfficeY;
                        // ShowDataType is stored one below the enum value; SaveImage subtracts the
                        // 1 again.
                        showIrObjType = (IRObjShowType)(userData.IRBaseData.ShowDataType + 1);
                        // Going through the property applies the saved display style to the
                        // control.
                        this.ImageShowType = this.openUserImageType;
                        // Restores the saved palette range, minimum first.
                        irdata.SetLevel_Span(userData.IRBaseData.MinTemp, userData.IRBaseData.MaxTemp);
                    }
                   
                }
                else
                {
                    // No user record: marked as changed so the next SaveImage writes shapes and
                    // settings even on an auto save.
                    this.updataObj = true;
                    this.openColorType = irdata.ColorType;
                }
                // The palette index is pushed to the reader in both cases, then the legend bitmap
                // is rebuilt for it.
                irdata.ColorType = this.openColorType;
                ColorToBmp();
                return true;

            }
            catch (Exception ex)
            {
                writeLog("错误信息：" + ex.Message);
                Console.WriteLine("打开图片失败：" + ex.Message);
                return false;
            }
        }
       
        /// <summary>
        /// Copies only the whole-image temperatures; their positions are set in openImage and
        /// RefreshTemps. Called again by setIrImageParameter after the setup changes.
        /// </summary>
        private void loadBaseData()
        {
            rectMaxMinObj.MaxTemp = irdata.RectMaxTemp;
            rectMaxMinObj.MinTemp = irdata.RectMinTemp;
            rectMaxMinObj.MidTemp = irdata.RectMidTemp;
        }
        /// <summary>
        /// After a new frame: every shape's readings, and the whole-image max, min and middle with
        /// their positions, computed again.
        /// </summary>
        protected void RefreshTemps()
        {
            foreach (IRDrawBaseObj obj in allObj())
                possTemp(obj);
            loadBaseData();
            rectMaxMinObj.MaxTempPoint = irdata.RectMaxTempPoint;
            rectMaxMinObj.MinTempPoint = irdata.RectMinTempPoint;
            rectMaxMinObj.MidTempPoint = irdata.RectMidTempPoint;
        }
        /// <summary>
        /// 获取到的红外数据
        /// </summary>
        public IrImageLibrary IRImageLibrary
        {
            get { return irdata; }
        }
        /// <summary>
        /// 刷新红外图片
        /// </summary>
        public void IRRefresh()
        {
            // Asks the reader to redraw; the new bitmap returns through IrBimapUpdata.
            this.irdata.RefreshBitmap();
        }
        /// <summary>
        /// 设置或者获取色带
        /// </summary>
        public int ColorType
        {
            get { return irdata.ColorType; }
            // A palette change rebuilds the legend bitmap; for show types above 1 the drawing
            // rectangle is recomputed from the control size before repainting.
            set
            {
                irdata.ColorType = value;
                ColorToBmp();
                if (this.imageShowType > 1)
                   this.getZoomScale(this.Width, this.Height, ref this.IrImageRect);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Disposes the previous legend before building one from the palette index, labelled with
        /// the whole-image max and min in the current unit.
        /// </summary>
        private void ColorToBmp()
        {
            if (irColorBmp != null)
                irColorBmp.Dispose();
            irColorBmp = Colordata.getColorImage(this.irdata.ColorType, tempToString(irdata.RectMaxTemp), tempToString(irdata.RectMinTemp), Color.White);
        }
        /// <summary>
        /// Formats in the unit selected by tempType.
        /// </summary>
        protected override string tempToString(float temp)
        {
            return IR_Tools.TempToString(temp, (int)this.tempType);
        }
        /// <summary>
        /// 保存图片
        /// </summary>
        /// <returns>返回是否保存成功</returns>
        public bool SaveImage()
        {
            // Saves back into the opened file as an auto save, so it writes only if something
            // changed.
            return SaveImage(this.irdata.FilePath, true);
        }
        /// <summary>
        /// 根据路径保存图片
        /// </summary>
        /// <param name="path">途径</param>
        /// <returns></returns>
        public bool SaveImage(string path)
        {
            return SaveImage(path, path == this.irdata.FilePath);
        }
        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="path">图片路径</param>
        /// <param name="auto">自动保存</param>
        /// <returns></returns>
        public bool SaveImage(string path, bool auto)
        {
            // A null or empty path returns false and writes nothing.
            if (path != null && path != "")
            {
                // Writes when this is not an auto save, when shapes or image parameters changed
                // (updataObj), when the display style differs from the one at open, when the
                // palette differs, or when the palette window differs from the saved one. An auto
                // save with none of these returns true without touching the file.
                if (!(auto && !updataObj && this.openUserImageType == this.imageShowType)
                    || !(this.openColorType == irdata.ColorType)
                    || userData != null && (userData.IRBaseData.MinTemp != irdata.LevelSpanMinTemp || userData.IRBaseData.MaxTemp != irdata.LevelSpanMaxTemp))
                {
                    this.updataObj = false;
                    IR_UserBasic_Struct basedata;
                    // A file opened without a user record gets a new record and default base
                    // settings.
                    if (userData == null)
                    {
                        userData = new ReadUserIRObject();
                        basedata = new IR_UserBasic_Struct();
                    }
                    else
                        basedata = this.userData.IRBaseData;

                    //点
                    #region 保存点
                    if (this.irPoitList != null && this.irPoitList.Count > 0)
                    {
                        // Each list is rebuilt from scratch; when a shape list is empty or
                        // missing, the stored list becomes null so that kind is dropped from the
                        // file.
                        if (userData.PointListData == null) userData.PointListData = new List<IR_Point_Struct>();
                        userData.PointListData.Clear();
                        for (int i = 0; i < this.irPoitList.Count; i++)
                        {
                            IR_Point_Struct pointdata = new IR_Point_Struct();
                            IRPointObj point = this.irPoitList[i];
                            pointdata.Lock = (byte)(point.Islock ? 1 : 0);
                            // The point's ShowPoint flag is taken from its average-temperature
                            // flag.
                            pointdata.ShowPoint = (byte)(point.Tempobj.ShowAvgTemp ? 1 : 0);
                            pointdata.PointX = point.PointX;
                            pointdata.PointY = point.PointY;
                            pointdata.Temp = point.Tempobj.AvgTemp;
                            pointdata.Dist = point.Tempobj.Dist;
                            // Fractions are scaled to whole percent and truncated, so 0.957
                            // becomes 95. An emissivity of exactly 1 is written as 1, which
                            // openImage reads back as 1.
                            float emiss = point.Tempobj.Eess;
                            if (emiss < 1) emiss = point.Tempobj.Eess * 100f;
                            pointdata.Eess = (int)emiss;
                            // Inverse of the load formula: an offset of -2.5 is written as 975.
                            pointdata.Offset = (int)((point.Tempobj.Offset + 100) * 10);
                            // The index is cast to ushort, so values outside 0 to 65535 wrap.
                            pointdata.ID = (ushort)point.Index;
                            pointdata.Env = point.Tempobj.Env;
                            pointdata.humd = point.Tempobj.Humid;
                            pointdata.Reflec = point.Tempobj.Reflec;


                            userData.PointListData.Add(pointdata);
                        }

                    }
                    else
                    {
                        userData.PointListData = null;
                    }
                    #endregion
                    #region 保存线
                    if (this.irLineList != null && this.irLineList.Count > 0)
                    {
                        if (userData.LineListData == null) userData.LineListData = new List<IR_Line_Struct>();
                        userData.LineListData.Clear();
                        for (int i = 0; i < this.irLineList.Count; i++)
                        {
                            IR_Line_Struct linedata = new IR_Line_Struct();
                            IRLineObj line = this.irLineList[i];
                            linedata.Lock = (ushort)(line.Islock ? 1 : 0);
                            linedata.StartPointX = line.StartX;
                            linedata.StartPointY = line.StartY;
                            linedata.EndPointX = line.EndX;
                            linedata.EndPointY = line.EndY;
                            linedata.MaxTemp = line.Tempobj.MaxTemp;
                            linedata.MinTemp = line.Tempobj.MinTemp;
                            linedata.AvgTemp = line.Tempobj.AvgTemp;
                            linedata.ShowMark = (byte)(line.Tempobj.ShowMark ? 1 : 0);
                            linedata.ShowAvg = (byte)(line.Tempobj.ShowAvgTemp ? 1 : 0);
                            linedata.ShowMax = (byte)(line.Tempobj.ShowMaxTemp ? 1 : 0);
                            linedata.ShowMin = (byte)(line.Tempobj.ShowMinTemp ? 1 : 0);
                            linedata.Dist = line.Tempobj.Dist;
                            float emiss = line.Tempobj.Eess;
                            if (emiss < 1) emiss = line.Tempobj.Eess * 100f;
                            linedata.Eess = (int)emiss;
                            linedata.Offset = (int)((line.Tempobj.Offset + 100) * 10);
                            linedata.Env = line.Tempobj.Env;
                            linedata.humd = line.Tempobj.Humid;
                            linedata.Reflec = line.Tempobj.Reflec;
                            linedata.ID = (ushort)line.Index;
                            userData.LineListData.Add(linedata);
                        }

                    }
                    else
                    {
                        userData.LineListData = null;
                    }
                    #endregion
                    #region 保存矩形
                    if (this.irRectList != null && this.irRectList.Count > 0)
                    {
                        if (userData.RectListData == null) userData.RectListData = new List<IR_Rect_Struct>();
                        userData.RectListData.Clear();
                        for (int i = 0; i < this.irRectList.Count; i++)
                        {
                            IR_Rect_Struct rectdata = new IR_Rect_Struct();
                            IRRectObj rect = irRectList[i];
                            rectdata.Lock = (ushort)(rect.Islock ? 1 : 0);

                            rectdata.Top = rect.Top;
                            rectdata.Left = rect.Left;
                            rectdata.Right = rect.Right;
                            rectdata.Bottom = rect.Bottom;
                            rectdata.MaxTemp = rect.Tempobj.MaxTemp;
                            rectdata.MinTemp = rect.Tempobj.MinTemp;
                            rectdata.AvgTemp = rect.Tempobj.AvgTemp;
                            rectdata.ShowMark = (byte)(rect.Tempobj.ShowMark ? 1 : 0);
                            rectdata.ShowAvg = (byte)(rect.Tempobj.ShowAvgTemp ? 1 : 0);
                            rectdata.ShowMax = (byte)(rect.Tempobj.ShowMaxTemp ? 1 : 0);
                            rectdata.ShowMin = (byte)(rect.Tempobj.ShowMinTemp ? 1 : 0);
                            rectdata.Dist = rect.Tempobj.Dist;
                            rectdata.Env = rect.Tempobj.Env;
                            rectdata.humd = rect.Tempobj.Humid;
                            rectdata.Reflec = rect.Tempobj.Reflec;
                            float emiss = rect.Tempobj.Eess;
                            // Rectangles add half a percent before truncating, so they round to
                            // the nearest percent: 0.957 becomes 96 here, while the other shapes
                            // write 95.
                            if (emiss < 1) emiss = (rect.Tempobj.Eess + 0.005f) * 100f;
                            rectdata.Eess = (int)emiss;
                            rectdata.Offset = (int)((rect.Tempobj.Offset + 100) * 10);
                            rectdata.ID = (ushort)rect.Index;
                            userData.RectListData.Add(rectdata);
                        }
                    }
                    else
                    {
                        userData.RectListData = null;
                    }
                    #endregion
                    #region 保存两点间
                    if (this.irPointToPointList != null && this.irPointToPointList.Count > 0)
                    {
                        if (userData.PointToPointListData == null) userData.PointToPointListData = new List<IR_PointToPoint_Struct>();
                        userData.PointToPointListData.Clear();
                        for (int i = 0; i < irPointToPointList.Count; i++)
                        {
                            IR_PointToPoint_Struct pptdata = new IR_PointToPoint_Struct();
                            IRPointToPointObj pointtopoint = irPointToPointList[i];
                            pptdata.Lock = (ushort)(pointtopoint.Islock ? 1 : 0);
                            pptdata.StartPointX = pointtopoint.StartX;
                            pptdata.StartPointY = pointtopoint.StartY;
                            pptdata.EndPointX = pointtopoint.EndX;
                            pptdata.EndPointY = pointtopoint.EndY;
                            // Stored A and B come from MaxTemp and MinTemp, which possTemp fills
                            // with the larger and smaller endpoint readings rather than with the
                            // start and end points as such.
                            pptdata.PointATemp = pointtopoint.Tempobj.MaxTemp;
                            pptdata.PointBTemp = pointtopoint.Tempobj.MinTemp;
                            pptdata.DeltaTemp = pointtopoint.Tempobj.AvgTemp;
                            pptdata.ShowMark = (byte)(pointtopoint.Tempobj.ShowMark ? 1 : 0);
                            pptdata.showDelta = (byte)(pointtopoint.Tempobj.ShowAvgTemp ? 1 : 0);
                            pptdata.showPointA = (byte)(pointtopoint.Tempobj.ShowMaxTemp ? 1 : 0);
                            pptdata.showPointB = (byte)(pointtopoint.Tempobj.ShowMinTemp ? 1 : 0);
                            pptdata.Dist = pointtopoint.Tempobj.Dist;
                            pptdata.Env = pointtopoint.Tempobj.Env;
                            pptdata.humd = pointtopoint.Tempobj.Humid;
                            pptdata.Reflec = pointtopoint.Tempobj.Reflec;
                            float emiss = pointtopoint.Tempobj.Eess;
                            if (emiss < 1) emiss = pointtopoint.Tempobj.Eess * 100f;
                            pptdata.Eess = (int)emiss;
                            pptdata.Offset = (int)((pointtopoint.Tempobj.Offset + 100) * 10);
                            pptdata.ID = (ushort)pointtopoint.Index;
                            userData.PointToPointListData.Add(pptdata);
                        }
                    }
                    else
                    {
                        userData.PointToPointListData = null;
                    }
                    #endregion
                    // Base settings: display style, palette range and index, level and span,
                    // marker flags and user offsets.
                    basedata.UserImageType = (ushort)imageShowType;//保存为当前显示的样式
                    basedata.MaxTemp = irdata.LevelSpanMaxTemp;
                    basedata.MinTemp = irdata.LevelSpanMinTemp;
                    basedata.UserColor = (ushort)irdata.ColorType;
                    basedata.UserLevel = irdata.UserLevel;
                    basedata.UserSpan = irdata.UserSpan;
                    // Inverted: 0 is written when the marker is shown.
                    basedata.ShowMax = (byte)(rectMaxMinObj.ShowMaxTemp ? 0 : 1);
                    basedata.ShowMin = (byte)(rectMaxMinObj.ShowMinTemp ? 0 : 1);
                    basedata.IrUserOfficeX = this.IRUserOffsetx;
                    basedata.IrUserOfficeY = this.IRUserOffsety;
                    // Enum value minus 1, undone by the +1 in openImage.
                    basedata.ShowDataType = (short)(showIrObjType - 1);
                    // A zero version code is raised to 1 before writing.
                    if (basedata.VersionCode == 0)
                        basedata.VersionCode = 1;
                    userData.IRBaseData = basedata;

                    // The rendered drawing goes with the record; a return of 0 means success.
                    // updataObj was cleared before the write, so it ends up cleared whether or not
                    // the write succeeds.
                    int state = irdata.SaveAs(path, this.GetIRDrawImage(), userData, imageShowType);
                    updataObj = false;
                    return state == 0;
                }
                else
                {
                    // Nothing changed, so this counts as success without writing.
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Fills missing parameters before the base class adds the shape; temperatures are not
        /// recomputed here.
        /// </summary>
        public override void AddDrawObj(IRDrawBaseObj obj)
        {
            possObjPam(obj);
            base.AddDrawObj(obj);
        }
        /// <summary>
        /// Temperatures are recomputed before the base class handles the move, so it works with
        /// current values.
        /// </summary>
        protected override void onMoveObj(IRDrawBaseObj obj)
        {
            possTemp(obj);
            base.onMoveObj(obj);
        }
        /// <summary>
        /// A shape that has just been drawn gets its temperatures before the base class finishes
        /// it.
        /// </summary>
        protected override void onDrawOver(IRDrawBaseObj obj)
        {
            possTemp(obj);
            base.onDrawOver(obj);
        }
        /// <summary>
        /// A clicked shape gets its missing parameters filled, as on add.
        /// </summary>
        protected override void onClickObj(IRDrawBaseObj obj)
        {
            possObjPam(obj);
            base.onClickObj(obj);
        }
        /// <summary>
        /// 需要确认的参数
        /// </summary>
        /// <param name="obj"></param>
        private void possObjPam(IRDrawBaseObj obj)
        {
            // Each zero parameter is taken from the file's setup. Emissivity is filled before the
            // percentage check, so a setup value of 95 is also scaled to 0.95.
            if (obj.Tempobj == null)
                obj.Tempobj = new Ir_Temp_obj();
            if (obj.Tempobj.Eess == 0)
                obj.Tempobj.Eess = irdata.IrParaSetupAll().Emiss;

            if (obj.Tempobj.Dist == 0)
                obj.Tempobj.Dist = irdata.IrParaSetupAll().Dist;
            if (obj.Tempobj.Eess > 1)
                obj.Tempobj.Eess = obj.Tempobj.Eess / 100f;
            if (obj.Tempobj.Env == 0)
                obj.Tempobj.Env = irdata.IrParaSetupAll().Env;
            // On the shape, humidity is held as the setup value times 100; possTemp divides it by
            // 100 again for region temperatures.
            if (obj.Tempobj.Humid == 0)
                obj.Tempobj.Humid = irdata.IrParaSetupAll().Humid * 100f;
            if (obj.Tempobj.Reflec == 0)
                obj.Tempobj.Reflec = irdata.IrParaSetupAll().Reflec;
            // An offset of 0 cannot be told apart from unset, so it is always replaced by the
            // setup offset.
            if (obj.Tempobj.Offset == 0)
                obj.Tempobj.Offset = irdata.IrParaSetupAll().Offset;
        }
        /// <summary>
        /// 鼠标移动的响应事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Only while no button is held. The cursor's position inside IrImageRect is scaled to
            // image pixels using the image width and height.
            if (e.Button == MouseButtons.None)
            {
                float x = (e.X - IrImageRect.Left) / IrImageRect.Width * iRImageWith;
                float y = (e.Y - IrImageRect.Top) / IrImageRect.Height * irImageHight;
                // Positions outside the image are skipped; otherwise the reading comes from
                // getPointTemp at the truncated pixel.
                if (x >= 0 && y >= 0 && x < iRImageWith && y < irImageHight)
                {
                    {

                        if (this.mouseTemp == null) mouseTemp = new ShowTempObj();
                        this.mouseTemp.MouseTemp = tempToString(irdata.getPointTemp((int)x, (int)y));
                        mouseTemp.MouseX = x;
                        mouseTemp.MouseY = y;
                    }
                }
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Pressing a button clears the shown temperature until the next move with no button
            // held.
            if (this.mouseTemp == null) mouseTemp = new ShowTempObj();
            mouseTemp.MouseTemp = "";
            base.OnMouseDown(e);
        }
        /// <summary>
        /// 计算出不同的温度
        /// </summary>
        /// <param name="obj"></param>
        private void possTemp(IRDrawBaseObj obj)
        {
            // A null shape is ignored.
            if (obj != null)
            {
                // Point pairs read two spot temperatures with the shape's own parameters; humidity
                // is passed as held, without the division by 100 used for other shapes.
                if (obj.Type == IRObjType.PointToPoint)
                {
                    IRPointToPointObj pp = obj as IRPointToPointObj;
                    float ftA;
                    ftA = irdata.getSpotTemp_para(new Point((int)pp.StartX, (int)pp.StartY),
                        obj.Tempobj.Eess, obj.Tempobj.Dist, obj.Tempobj.Offset, obj.Tempobj.Env, obj.Tempobj.Humid, obj.Tempobj.Reflec);
                    float ftB;
                    ftB = irdata.getSpotTemp_para(new Point((int)pp.EndX, (int)pp.EndY),
                        obj.Tempobj.Eess, obj.Tempobj.Dist, obj.Tempobj.Offset, obj.Tempobj.Env, obj.Tempobj.Humid, obj.Tempobj.Reflec);
                    // If A reads 30 and B reads 20, this gives max 30, min 20 and average 25.
                    pp.Tempobj.MaxTemp = Math.Max(ftA, ftB);
                    pp.Tempobj.MinTemp = Math.Min(ftA, ftB);
                    pp.Tempobj.AvgTemp = (pp.Tempobj.MaxTemp + pp.Tempobj.MinTemp) / 2;
                }
                else
                {
                    // Other shapes go through getRectTemp over all of their pixels; if it returns
                    // null, the previous values stay.
                    IrRectDataObj regionTemp = irdata.getRectTemp(obj.getAllPoint(),
                        obj.Tempobj.Eess, obj.Tempobj.Dist, obj.Tempobj.Offset, obj.Tempobj.Env, obj.Tempobj.Humid / 100f, obj.Tempobj.Reflec);
                    if (regionTemp != null)
                    {
                        obj.Tempobj.MaxTempPoint = regionTemp.MaxTempPoint;
                        obj.Tempobj.MinTempPoint = regionTemp.MinTempPoint;
                        obj.Tempobj.MaxTemp = regionTemp.MaxTemp;
                        obj.Tempobj.MinTemp = regionTemp.MinTemp;
                        obj.Tempobj.AvgTemp = regionTemp.AvgTemp;
                    }
                }
            }
        }

        public override void setObjParameter(IRDrawBaseObj obj, float ess, float dist, float offset, float env, float humid, float reflec)
        {
            // The base class is called first, then temperatures are recomputed from the shape's
            // parameters and the control repaints.
            base.setObjParameter(obj, ess, dist, offset, env, humid, reflec);
            possTemp(obj);
            Invalidate();
        }


        /// <summary>
        /// 获取图像各种参数
        /// </summary>
        /// <returns></returns>
        public _IR_Para_Setup getIrImageParameter()
        {
            // Returns the setup cached at open or by the last setIrImageParameter call.
            return irSetup;
        }
        /// <summary>
        /// 设置图片各种参数
        /// </summary>
        /// <param name="irSetup">参数类型</param>
        public void setIrImageParameter(_IR_Para_Setup irSetup)
        {
            // Pushes the whole setup to the reader, then refreshes the whole-image max, min and
            // middle temperatures; shape temperatures and the legend are not recomputed here. The
            // change is marked, so an auto save writes the new setup.
            this.irSetup = irSetup;
            this.updataObj = true;
            irdata.SetIrParaSetupAll(irSetup);
            loadBaseData();
            this.Invalidate();

        }
        /// <summary>
        /// 设置图片的参数
        /// </summary>
        /// <param name="emiss">通过率</param>
        /// <param name="env">环境温度</param>
        /// <param name="humid">湿度</param>
        /// <param name="reflec">反射系数</param>
        /// <param name="dist">物体距离最大4095</param>
        /// <param name="offset">偏移-100-100</param>
        public void setIrImageParameter(float emiss, float env, float humid, float reflec, float dist, float offset)
        {
            // Overwrites all six fields of the cached setup, then applies it through the overload
            // above.
            this.irSetup.Emiss = emiss;
            this.irSetup.Env = env;
            this.irSetup.Humid = humid;
            this.irSetup.Reflec = reflec;
            this.irSetup.Dist = dist;
            this.irSetup.Offset = offset;
            this.setIrImageParameter(irSetup);
        }
        /// <summary>
        /// 设置图片的参数
        /// </summary>
        /// <param name="emiss">通过率</param>
        public void setIrImageParameter(float emiss)
        {
            // Changes only emissivity; the other cached values are applied again unchanged.
            this.irSetup.Emiss = emiss;
            this.setIrImageParameter(irSetup);
        }
    }


}
