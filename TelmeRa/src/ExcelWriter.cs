/*
 * Builds an .xlsx report with NPOI from the main window's page list. The first sheet is a cover
 * made from the pictures and text boxes placed on the cover designer; each later sheet belongs to
 * one infrared image file. CreatExcel drives the whole run: it creates the workbook and three
 * shared cell styles, then runs each page on the UI thread through Dispatcher.Invoke. For each
 * page it loads a fresh IRPictureBoxLibrary into irbox, opens a new sheet and calls the Insert
 * methods in a fixed order. Those methods share sheet, RowCount, irbox and the parameter
 * snapshots, and each appends rows at RowCount and advances it, so call order sets the layout.
 * Progress goes out through progressDelegate.
 */
using System;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.Windows;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using IRMeterLibrary.IR160struct;
using System.Windows.Controls;
using IRImageView;
using IRImageView.DrawIRObj;
using NPOI.SS.Util;
namespace TelmeRa
{
    /// <summary>
    /// Writes one workbook per CreatExcel call; the Insert methods assume CreatExcel has already
    /// set workbook, sheet, the styles and irbox for the current page.
    /// </summary>
    public class ExcelWriter
    {
        /// <summary>
        /// Caption texts for the grey label cells, set by callers before export; they are static,
        /// so every instance shares them, and an unset caption leaves an empty label cell.
        /// </summary>
        public static string strFileName = "";
        public static string strSaveDate = "";
        public static string strSaveHour = "";
        public static string strMaxTemp = "";
        public static string strMinTemp = "";
        public static string strEmis = "";
        public static string strAmbient = "";
        public static string strRefTemp = "";
        public static string strHum = "";
        public static string strDistance = "";
        public static string strNo = "";
        public static string strAvgTemp = "";
        public static string strComment = "";

        /// <summary>
        /// Recreated for every report page in CreatExcel; InsertImage, InsertTableInfo and
        /// InsertTableObject read images, temperatures and measurement objects from it.
        /// </summary>
        public IRPictureBoxLibrary irbox;
        public string Path;
        /// <summary>
        /// Snapshots of the current image's setup, header and file parameters, taken right after
        /// the image is opened; InsertTableInfo formats its values from them.
        /// </summary>
        private _IR_Para_Setup IRParaSetup;
        private IR_Header_t IRHeader;
        private File_Para_t FilePara;
        /// <summary>
        /// The workbook being built and the sheet now written to; sheet is replaced at the start of
        /// each page, so every Insert call targets the most recently created sheet.
        /// </summary>
        private IWorkbook workbook;
        private ISheet sheet;
        /// <summary>
        /// Index of the next free row on the current sheet; reset to 0 per report page, and every
        /// Insert method creates rows starting here and leaves it past its own block.
        /// </summary>
        private int RowCount;
        /// <summary>
        /// Height in points given to ordinary text rows and blank spacer rows.
        /// </summary>
        private float RowHeight = 14.25f;
        /// <summary>
        /// Widths of columns A to K in characters; CreatExcel stores each as (w + 0.63) * 256, e.g.
        /// 8 becomes 2209 units of 1/256 character. InsertTableObject also uses the length, 11, as
        /// the number of cells per table row.
        /// </summary>
        private float[] arrColWidth = new float[]{
            8, 7.125f, 7.125f, 14.25f, 7.125f, 7.125f, 10f, 7.125f, 7.125f, 10, 10
        };
        /// <summary>
        /// Created once per workbook in CreatExcel: centerStyle is centered with thin borders,
        /// centerGrey adds a solid grey fill for caption cells, and leftStyle is left-aligned
        /// without borders for comment text.
        /// </summary>
        private ICellStyle centerStyle;
        private ICellStyle centerGrey;
        private ICellStyle leftStyle;


        /// <summary>
        /// Name given to sheet 0, the cover sheet.
        /// </summary>
        public static string strCover = "";


        /// <summary>
        /// Receives (current page, page count), where the count is lstImgList.Count including the
        /// cover; it is called with 1 after the cover, once per page, and with (count, count) when
        /// the run ends or fails.
        /// </summary>
        public delegate void ProgressDelegate(int currentPage, int countPage);
        public ProgressDelegate progressDelegate;


        /// <summary>
        /// Holds no setup; all working state is filled in by CreatExcel.
        /// </summary>
        public ExcelWriter()
        { 
            
        }

        /// <summary>
        /// Writes the whole report to SavePath. Entry 0 of lstImgList must map to a PageCover in
        /// PageContentList, and later entries are image files. The work that touches WPF controls
        /// runs inside Dispatcher.Invoke, which blocks until each delegate finishes, so pages are
        /// written strictly in list order. Any exception is shown in a message box, and the stream
        /// is closed before returning.
        /// </summary>
        public void CreatExcel(MainWindow mainWindow,string SavePath)
        {
            FileStream fileStream = null;
            try
            {
                // FileMode.Create truncates an existing file at once, so a failure later in the
                // run leaves an empty or partial file at SavePath.
                fileStream = new FileStream(SavePath, FileMode.Create);
                workbook = new XSSFWorkbook();
                // Reading CoreProperties and adding an extended-properties element lets the
                // creator and application entries be written as empty strings in the saved file.
                var obj = (workbook as XSSFWorkbook).GetProperties();
                var cp = obj.CoreProperties; //触发“文档属性”设置
                cp.Creator = "";
                obj.ExtendedProperties.props.AddNewProperties().Application = ""; 

                // All three styles use a separate 10-point font, so text size is the same in
                // labels, values and comments.
                leftStyle = workbook.CreateCellStyle();
                leftStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left; 
                leftStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center; 
                IFont fontLeftStyle = workbook.CreateFont();
                fontLeftStyle.FontHeightInPoints = 10;
                leftStyle.SetFont(fontLeftStyle);

                centerStyle = workbook.CreateCellStyle();
                centerStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                centerStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                centerStyle.BorderBottom = BorderStyle.Thin;
                centerStyle.BorderLeft = BorderStyle.Thin;
                centerStyle.BorderRight = BorderStyle.Thin;
                centerStyle.BorderTop = BorderStyle.Thin;
                IFont fontCenterStyle = workbook.CreateFont();
                fontCenterStyle.FontHeightInPoints = 10;
                centerStyle.SetFont(fontCenterStyle);

                centerGrey = workbook.CreateCellStyle();
                centerGrey.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                centerGrey.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                centerGrey.BorderBottom = BorderStyle.Thin;
                centerGrey.BorderLeft = BorderStyle.Thin;
                centerGrey.BorderRight = BorderStyle.Thin;
                centerGrey.BorderTop = BorderStyle.Thin;
                centerGrey.FillForegroundColor = IndexedColors.Grey25Percent.Index;
                centerGrey.FillPattern = FillPattern.SolidForeground;
                IFont fontCenterGrey = workbook.CreateFont();
                fontCenterGrey.FontHeightInPoints = 10;
                centerGrey.SetFont(fontCenterGrey);

                #region 写封皮

                // The cover is built inside one synchronous Invoke, so sheet 0 exists before the
                // page loop creates further sheets.
                mainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    PageCover cover = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[0]] as PageCover;
                    // A cover that has no visual parent is hosted in btnView so its children have
                    // a visual tree while they are measured and rendered; the Invoke at the end of
                    // the method clears btnView again.
                    if (System.Windows.Media.VisualTreeHelper.GetParent(cover) == null)
                    {
                        mainWindow.btnView.Content = cover;
                    }
                       
                    PDFCover objPDFCover = new PDFCover();
                    // Each designer child becomes an ImageObj holding its canvas position, actual
                    // size and a bitmap: an Image contributes its source, and a TextBox is
                    // rendered to a bitmap. Other element types are not taken onto the cover.
                    foreach (var item in cover.designer)
                    {
                        object o = item.Content;
                        Type type = o.GetType();
                        if (type == typeof(System.Windows.Controls.Image))
                        {
                            ImageObj io = new ImageObj();
                            System.Windows.Controls.Image temp = o as System.Windows.Controls.Image;
                            io.X = (double)temp.GetValue(Canvas.LeftProperty);
                            io.Y = (double)temp.GetValue(Canvas.TopProperty);
                            io.Height = temp.ActualHeight;
                            io.Width = temp.ActualWidth;
                            io.Image = (Bitmap)Common.ImageSourceToImage(temp.Source);
                            objPDFCover.ObjCollect.Add(io);
                        }
                        if (type == typeof(TextBox))
                        {
                            ImageObj io = new ImageObj();
                            TextBox temp = o as TextBox;
                            io.X = (double)temp.GetValue(Canvas.LeftProperty);
                            io.Y = (double)temp.GetValue(Canvas.TopProperty);
                            io.Height = temp.ActualHeight;
                            io.Width = temp.ActualWidth;
                            io.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(temp));
                            objPDFCover.ObjCollect.Add(io);
                        }

                    }

                    //每写新的一页，先创建工作表
                    sheet = workbook.CreateSheet();
                    // The cover is the first sheet created, so index 0 is always the cover.
                    workbook.SetSheetName(0, ExcelWriter.strCover);

                    // Positions and sizes are truncated to whole units before the private
                    // InsertImage maps them from page coordinates to cells.
                    foreach (var item in objPDFCover.ObjCollect)
                    {
                        if (item.GetType() == typeof(ImageObj))
                        {
                            ImageObj io = item as ImageObj;
                            this.InsertImage(io.Image, (Int32)io.Width, (Int32)io.Height, (Int32)io.X, (Int32)io.Y);

                        }
                        if (item.GetType() == typeof(TextBoxObj))
                        {
                            TextBoxObj tbo = item as TextBoxObj;
                            this.InsertText(tbo,(Int32)tbo.Width,(Int32)tbo.Height,(Int32)tbo.X,(Int32)tbo.Y);
                        }
                    }

                    // Reports the cover as page 1 of lstImgList.Count.
                    if (progressDelegate != null)
                    {
                        progressDelegate(1, mainWindow.pagelist.lstImgList.Count);
                    }
                }));

                #endregion

                // pageNum is equal to i on every pass; index 0 is the cover, so report pages start
                // at 1.
                int pageNum = 1;
                for (int i = 1; i < mainWindow.pagelist.lstImgList.Count; i++)
                {
                    // Each report page gets its own sheet, so row numbering starts again at the
                    // top.
                    RowCount = 0;

                    // The lambda captures the loop variable i; Invoke does not return until the
                    // delegate has run, so i cannot move on while the page is being written.
                    mainWindow.Dispatcher.Invoke(new Action(() =>
                        {
                            // If the page was opened in the editor, its PageRpt2 in
                            // PageContentList holds the user's checkbox choices and comment;
                            // otherwise a new PageRpt2 is built from the image path, and its
                            // default choices apply.
                            PageRpt2 pr = null;
                            //图片存储路径
                            string path = mainWindow.pagelist.lstImgList[i].Path;
                            //创建PhotoView
                            irbox = new IRImageView.IRPictureBoxLibrary();
                            // irbox is an off-screen 600 x 600 box used only to load the file and
                            // render images; ImageShowType 0 with the max/min point overlay is the
                            // plain IR view.
                            irbox.Width = 600;
                            irbox.Height = 600;
                            irbox.PenLineWidth = 2;
                            irbox.OpenImage(path);
                            irbox.ShowIrObjType = IRObjShowType.Max_Min_Point;
                            irbox.ImageShowType = 0;

                            //写页数据
                            if (mainWindow.pagelist.PageContentList.ContainsKey(mainWindow.pagelist.lstImgList[i]))
                            {
                                pr = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[i]] as PageRpt2;
                            }
                            else
                            {
                                pr = new PageRpt2(mainWindow.pagelist.lstImgList[i].Path);
                            }
                            // Taken after OpenImage, so they describe the file just loaded;
                            // InsertTableInfo depends on these fields being current for this page.
                            IRParaSetup = irbox.IRImageLibrary.IrParaSetupAll();
                            IRHeader = irbox.IRImageLibrary.IRHeader;
                            FilePara = irbox.IRImageLibrary.FilePara;
                            //每写新的一页，先创建工作表
                            sheet = workbook.CreateSheet();


                            //设置表格内容列宽度
                            for (int j = 0; j < this.arrColWidth.Length; j++)
                            {
                                // The same 11 widths are set on every page sheet; the cover sheet
                                // keeps NPOI's default widths.
                                sheet.SetColumnWidth(j, (int)((this.arrColWidth[j] + 0.63) * 256));
                            }
                            // Rows 0 and 1 are blank spacers, so page content always starts at row
                            // 2.
                            IRow tmpRow1 = sheet.CreateRow(RowCount++);
                            tmpRow1.HeightInPoints = RowHeight;
                            IRow tmpRow2 = sheet.CreateRow(RowCount++);
                            tmpRow2.HeightInPoints = RowHeight;

                            int nShow = 0;
                            bool showIR = false;
                            bool showVis = false;
                            bool ShowFuse = false;
                            // The three view checkboxes are passed straight to InsertImage, which
                            // lays out only the selected images and writes no image row when none
                            // is checked.
                            if (pr.chk_IR.IsChecked == true)
                            {
                                nShow = 1;
                                showIR = true;
                            }
                            if (pr.chk_VL.IsChecked == true)
                            {
                                nShow = 1;
                                showVis = true;
                            }
                            if (pr.chk_Fuse.IsChecked == true)
                            {
                                nShow = 1;
                                ShowFuse = true;
                            }
                            this.InsertImage(showIR,showVis,ShowFuse);
                           

                            //创建表格
                            if (pr.chk_INF.IsChecked == true)
                            {
                                // The optional blocks are written top to bottom in a fixed order:
                                // images, parameter table, comment, then measurement table, each
                                // starting at the RowCount the previous one left.
                                nShow = 3;
                                this.InsertTableInfo(path);
                            }

                            //创建留言
                            if (pr.chk_Comment.IsChecked == true)
                            {
                                nShow = 4;
                                string tempComment = "";
                                // The comment is taken from the designer child named PART_COMMENT;
                                // its trimmed text is appended to tempComment, and InsertComment
                                // runs for each match with the text gathered so far.
                                foreach (var item in pr.designer)
                                {
                                    object o = item.Content;
                                    if ((o as FrameworkElement).Name == "PART_COMMENT")
                                    {
                                        CommentControl temp = o as CommentControl;
                                        tempComment += temp.txtComment.Text.Trim();
                                        this.InsertComment(tempComment);
                                    }
                                }
                            }

                            //创建表格
                            if (pr.chk_Data.IsChecked == true)
                            {
                                // The measurement table is written last, so it ends up below all
                                // other blocks on the sheet.
                                nShow = 5;
                                this.InsertTableObject();
                            }
                            // Called inside the UI-thread delegate, so listeners receive it on the
                            // UI thread.
                            if (progressDelegate != null)
                            {
                                progressDelegate(pageNum, mainWindow.pagelist.lstImgList.Count);
                            }
                            // The image file is closed once its sheet is complete; the next pass
                            // creates a new irbox.
                            irbox.CloseImage();
                        }));

                        // Pauses the calling thread for 10 ms after each page before pageNum moves
                        // on.
                        System.Threading.Thread.Sleep(10);

                        pageNum++;
                    }

                //写Excel
                workbook.Write(fileStream);

                // The workbook is written to the stream in one step only after every sheet is
                // built, so an exception before that point leaves nothing of the report on disk.
                if (progressDelegate != null)
                {
                    progressDelegate(mainWindow.pagelist.lstImgList.Count, mainWindow.pagelist.lstImgList.Count);
                }
                fileStream.Close(); 
            }
            catch(Exception ex)
            {
                // On failure the progress is still pushed to (count, count), so a listener waiting
                // for the final page also sees the run end when it fails.
                if (progressDelegate != null)
                {
                    progressDelegate(mainWindow.pagelist.lstImgList.Count, mainWindow.pagelist.lstImgList.Count);
                }

                // Only the exception message is shown, and the method then returns normally;
                // callers get no exception.
                MessageBox.Show(ex.Message);
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
            // The page rendered in btnView is released, so the report list can show it again.
            mainWindow.Dispatcher.Invoke(new Action(() => mainWindow.btnView.Content = null));
        }
        /// <summary>
        /// Renders the IR, visible-light and fusion images from irbox and places the selected ones
        /// side by side in one 200-point row at RowCount. Each picture gets a six-column block
        /// (0-5, 6-11, 12-17) in the order IR, visible, fusion, counting only selected views. For
        /// example, IR plus fusion puts the fusion image at columns 6-11. When at least one view is
        /// selected, RowCount advances by 2, for the image row and a blank row. The method leaves
        /// irbox in fusion mode; CreatExcel closes the box afterwards anyway.
        /// </summary>
        public void InsertImage(bool showIR, bool showVis, bool showFuse)
        {
            //温度单位
            switch (Common.TempUnit)
            {
                // Common.TempUnit selects the temperature scale irbox draws with; a unit matching
                // none of the three cases leaves the scale irbox already has.
                case "°C":
                    irbox.IrTempType = TempType.Celsius;
                    break;
                case "K":
                    irbox.IrTempType = TempType.Kelvin;
                    break;
                case "°F":
                    irbox.IrTempType = TempType.Fahrenheit;
                    break;
            }


            //温度数值
            irbox.ShowTemp = Common.ShowTemp;
            // The global max/min markers are always drawn; the per-rectangle max and min marks
            // follow Common's settings.
            irbox.ShowDefaulGlobal = true;
            irbox.ShowRectMaxTemp = Common.ShowMaxTemp;
            irbox.ShowRectMinTemp = Common.ShowMinTemp;

            //生成整个IR图的图像数据
            irbox.ImageShowType = 0;
            irbox.ShowIrObjType = IRObjShowType.Max_Min_Point;
            // The IR render is cloned and cut to the IR image's width and height before the
            // display settings below change and GetIRDrawImage is called again for the fusion
            // view.
            Bitmap bitmapIR = Common.CutIRImage((Bitmap)irbox.GetIRDrawImage().Clone(), irbox.IrImage.Width, irbox.IrImage.Height);

            //生成可见光图像数据
            Bitmap bitmapVis = null;
            // A file without a visible image leaves bitmapVis null; the visible branch below then
            // places no picture, but it still reserves its column block.
            if (irbox.VisibleImage != null)
            {
                bitmapVis = (Bitmap)irbox.VisibleImage.Clone();
            }
            // Mode 2 with transparency 125, no overlay and a white background is the fusion view
            // rendered next.
            irbox.ImageShowType = 2;
            irbox.ShowIrObjType = IRObjShowType.None;
            irbox.IrTransparency = 125;
            irbox.BackColor = System.Drawing.Color.White;

            //生成熔合图像数据
            Bitmap bitmapFusion = Common.CutIRImage((Bitmap)irbox.GetIRDrawImage().Clone(), irbox.IrImage.Width, irbox.IrImage.Height);

            //插入IR图像、可见光图像、熔合图像
            IRow row = null;
            // Counts the selected views; this count controls whether the image row is created and
            // whether a third merged block is needed.
            int nShow = 0;
            nShow += showIR ? 1 : 0;
            nShow += showVis ? 1 : 0;
            nShow += showFuse ? 1 : 0;
            // With one or two views, columns 0-5 and 6-11 are merged, even if the second block
            // stays empty; 12-17 is merged only when all three views are selected.
            if (nShow > 0)
            {
                //创建"IR图像","可见光图像","融合图像"这一行
                row = sheet.CreateRow(RowCount);
                // 200 points tall, so the images fill one tall row instead of spanning many text
                // rows.
                row.HeightInPoints = 200f;

                //合并3个标识的单元格
                CellRangeAddress cellRange0 = new CellRangeAddress(RowCount, RowCount, 0, 5); 
                sheet.AddMergedRegion(cellRange0);
                CellRangeAddress cellRange1 = new CellRangeAddress(RowCount, RowCount, 6, 11);
                sheet.AddMergedRegion(cellRange1);
                if (nShow == 3)
                {
                    CellRangeAddress cellRange2 = new CellRangeAddress(RowCount, RowCount, 12, 17);
                    sheet.AddMergedRegion(cellRange2);
                }
            }
            // First column of the block the next selected picture goes into; it moves by 6 after
            // each selected view.
            int imagePlacePosionX = 0;
            if (showIR)
            {
                //插入IR图像
                byte[] byteIR = this.ImageToByte(bitmapIR);
                // Every picture is stored as PNG bytes produced by ImageToByte.
                int pictureIndexIR = workbook.AddPicture(byteIR, PictureType.PNG);
                IDrawing drawingIR = sheet.CreateDrawingPatriarch();
                // NPOI's XSSF anchors take offsets in EMU, and 14300 * 9 = 128700 shifts the IR
                // picture both right and down inside its start cell; the anchor spans columns x to
                // x+5 of the image row.
                IClientAnchor anchorIR = drawingIR.CreateAnchor(14300 * 9, 14300 * 9, 0, 0, imagePlacePosionX, RowCount, imagePlacePosionX + 5, RowCount + 1);
                // The IR picture moves with its cells but keeps its size, while the visible and
                // fusion pictures use MoveAndResize.
                anchorIR.AnchorType = AnchorType.MoveDontResize;
                IPicture pictIR = drawingIR.CreatePicture(anchorIR, pictureIndexIR);
                // Resize scales width by the image aspect divided by 560/401 and keeps height at
                // scale 1. For a 640 x 480 image: 1.3333 / 1.3965 gives about 0.955.
                pictIR.Resize( ((double)bitmapIR.Width) / bitmapIR.Height / (560.0 / 401.0), 1);
                imagePlacePosionX += 6;
            }
            if (showVis)
            {
                //插入可见光图像
                byte[] byteVis = null;
                if (irbox.VisibleImage != null)
                {
                    byteVis = this.ImageToByte(bitmapVis);
                }
                int pictureIndexVis = 0;
                if (byteVis != null)
                {
                    pictureIndexVis = workbook.AddPicture(byteVis, PictureType.PNG);
                    IDrawing drawingVis = sheet.CreateDrawingPatriarch();
                    // Unlike the IR picture, the visible picture has no horizontal offset inside
                    // its start cell, only the same vertical offset.
                    IClientAnchor anchorVis = drawingVis.CreateAnchor(0, 14300 * 9, 0, 0, imagePlacePosionX, RowCount, imagePlacePosionX + 5, RowCount + 1);
                    anchorVis.AnchorType = AnchorType.MoveAndResize;
                    IPicture pictVis = drawingVis.CreatePicture(anchorVis, pictureIndexVis);
                    // Uses 587/401 as the reference aspect; for 640 x 480, 1.3333 / 1.4638 gives
                    // about 0.911.
                    pictVis.Resize(((double)bitmapVis.Width) / bitmapVis.Height / (587.0 / 401.0), 1);
                }
                // Advances even when no visible image exists, so the fusion picture keeps its
                // third position.
                imagePlacePosionX += 6;
            }
            if (showFuse)
            {
                //插入融合图像
                byte[] byteFusion = null;

                // The fusion picture uses the same anchor and scaling rules as the visible
                // picture.
                byteFusion = this.ImageToByte(bitmapFusion);
                int pictureIndexFusion = 0;
                if (byteFusion != null)
                {
                    pictureIndexFusion = workbook.AddPicture(byteFusion, PictureType.PNG);
                    IDrawing drawingFusion = sheet.CreateDrawingPatriarch();
                    IClientAnchor anchorFusion = drawingFusion.CreateAnchor(0, 14300 * 9, 0, 0, imagePlacePosionX, RowCount, imagePlacePosionX + 5, RowCount + 1);
                    anchorFusion.AnchorType = AnchorType.MoveAndResize;
                    IPicture pictFusion = drawingFusion.CreatePicture(anchorFusion, pictureIndexFusion);
                    pictFusion.Resize(((double)bitmapFusion.Width) / bitmapFusion.Height / (587.0 / 401.0), 1);
                }
            }

            // The first increment steps past the image row and the second follows the new blank
            // row, leaving RowCount two rows further on.
            if (nShow>0)
            {
                //创建空格子
                RowCount++;
                IRow tempRow = sheet.CreateRow(RowCount++);
                tempRow.HeightInPoints = RowHeight;
            }
            // All three renders are disposed here; the PNG bytes already added to the workbook do
            // not depend on them.
            bitmapIR.Dispose();
            if (bitmapVis != null)
            {
                bitmapVis.Dispose();
            }
            bitmapFusion.Dispose();
        }
        /// <summary>
        /// Maps a cover element from page coordinates, treated as a 595 x 842 point page, onto a
        /// grid of 11 columns across and 55 rows down. For x=100, y=200, w=150, h=100: the column
        /// is 1100/595 = 1.85, giving column 1; the row is 11000/842 = 13.06, giving row 13. The
        /// span is ceil(2.77) = 3 columns and ceil(6.53) = 7 rows.
        /// </summary>
        private void InsertImage(Bitmap bitmap,int w, int h, int x,int y)
        {
            int Cm = 11;
            int Em = 55;
            double A4Width = 595;
            double A4Height = 842;

            int pow = 14300;

            // The whole part of each quotient is the start cell; the fractional part becomes the
            // offset inside that cell.
            int currentColumnsX = (int)(x * Cm / A4Width);
            int currentColumnsY = (int)(y * Em / A4Height);
            // In the example, column fraction 0.85 * 1.9 * 28.35 gives 45, then 45 * 14300 =
            // 643500 EMU; row fraction 0.06 * 0.48 * 28.35 gives 0, so no vertical offset.
            int dx1add = (int)((x * Cm / A4Width - currentColumnsX) * 1.9 * 28.35);
            int dy1add = (int)((y * Em / A4Height - currentColumnsY) * 0.48 * 28.35);
            // Ceiling means any partial column or row counts as a whole one, so the computed end
            // cell is never short of the element's size.
            int dx2add = (int)System.Math.Ceiling(w * Cm / A4Width);
            int dy2add = (int)System.Math.Ceiling(h * Em / A4Height);

            byte[] imageBytes = this.ImageToByte(bitmap);
            int pictureIndex = workbook.AddPicture(imageBytes, PictureType.PNG);
            IDrawing drawing = sheet.CreateDrawingPatriarch();  
            // The end corner reuses the start offsets as its own; in the example the anchor runs
            // from column 1, row 13 to column 4, row 20.
            IClientAnchor anchor = drawing.CreateAnchor(dx1add * pow, dy1add * pow, dx1add * pow, dy1add * pow, currentColumnsX, currentColumnsY, currentColumnsX + dx2add, currentColumnsY + dy2add);
            anchor.AnchorType = AnchorType.MoveAndResize;
            IPicture picture = drawing.CreatePicture(anchor, pictureIndex);
            // Resize(1) recomputes the anchor's end corner from the picture's own pixel size,
            // replacing the end cell computed above; only the start cell and offsets remain.
            picture.Resize(1);
        }
        /// <summary>
        /// Places a cover text element as a white-filled XSSF text box, using the same page-to-cell
        /// mapping as the private InsertImage. The font size, name, bold, italic and underline
        /// settings are copied from TextObj. HorizontalAlignment 0, 1 and 2 give left, center and
        /// right on the first paragraph; any other value keeps the default alignment.
        /// </summary>
        private void InsertText(TextBoxObj TextObj, int w, int h, int x, int y)
        {
            int Cm = 11;
            int Em = 55;
            double A4Width = 595;
            double A4Height = 842;

            int pow = 14300;

            int currentColumnsX = (int)(x * Cm / A4Width);
            int currentColumnsY = (int)(y * Em / A4Height);
            int dx1add = (int)((x * Cm / A4Width - currentColumnsX) * 1.9 * 28.35);
            int dy1add = (int)((y * Em / A4Height - currentColumnsY) * 0.48 * 28.35);
            int dx2add = (int)System.Math.Ceiling(w * Cm / A4Width);
            int dy2add = (int)System.Math.Ceiling(h * Em / A4Height);

            // In the x=100, y=200, w=150, h=100 case the box anchors at column 1, row 13 and ends
            // at column 4, row 20, with no Resize afterwards, so this end cell is final.
            IDrawing drawing = this.sheet.CreateDrawingPatriarch();
            IClientAnchor anchor = drawing.CreateAnchor(dx1add * pow, dy1add * pow, dx1add * pow,
                dy1add * pow, currentColumnsX, currentColumnsY, currentColumnsX + dx2add, currentColumnsY + dy2add);

            // The cast to XSSFDrawing holds because CreatExcel always builds an XSSFWorkbook.
            XSSFTextBox textbox = (drawing as XSSFDrawing).CreateTextbox(anchor) as XSSFTextBox;
            XSSFRichTextString textString = new XSSFRichTextString(TextObj.Text);
            System.Drawing.Color bcolor = System.Drawing.Color.White;
            textbox.SetFillColor(bcolor.R, bcolor.G, bcolor.B);
            
            // A new font is added to the workbook on every call, so each text box carries its own
            // font entry.
            IFont font = this.workbook.CreateFont();
            font.FontHeightInPoints = TextObj.FontSize;
            font.FontName = TextObj.FontName;
            if (TextObj.IsBold)
            {
                font.IsBold = true;
            }
            if (TextObj.IsItalic)
            {
                font.IsItalic = true;
            }
            if (TextObj.IsUnderLine)
            {
                font.Underline = FontUnderlineType.Single;
            }

            textString.ApplyFont(font);
            textbox.SetText(textString);

            // The alignment is set after SetText, so the first paragraph already exists when it is
            // indexed.
            switch (TextObj.HorizontalAlignment)
            {
                case 0: textbox.TextParagraphs[0].TextAlign = TextAlign.LEFT;
                    break;
                case 1: textbox.TextParagraphs[0].TextAlign = TextAlign.CENTER;
                    break;
                case 2: textbox.TextParagraphs[0].TextAlign = TextAlign.RIGHT; break;
            }
        }

        /// <summary>
        /// Writes the comment caption in column A (grey) and the comment text in column B
        /// (left-aligned, no merge), then leaves one blank row; RowCount ends two rows further on.
        /// </summary>
        public void InsertComment(string comment)
        {
            IRow row = null;
            row = sheet.CreateRow(RowCount);
            row.HeightInPoints = RowHeight;
            // strComment is the static caption; the comment parameter goes into the neighbouring
            // cell.
            row.CreateCell(0).SetCellValue(strComment);
            row.GetCell(0).CellStyle = centerGrey;
            // Column B is not merged, so a long comment shows past its cell only while the cells
            // to its right stay empty.
            row.CreateCell(1).SetCellValue(comment);
            row.GetCell(1).CellStyle = leftStyle;

            //创建空格子
            RowCount++;
            // The first increment moves past the comment row; the second follows the blank spacer
            // row.
            IRow tempRow = sheet.CreateRow(RowCount++);
            tempRow.HeightInPoints = RowHeight;
        }
        /// <summary>
        /// Writes a five-row parameter table: columns A:B and C:D hold file name, date, time, max
        /// and min temperature, and E:F and G:H hold emissivity, ambient, reflected temperature,
        /// humidity and distance. Each row merges four column pairs, and one blank row follows, so
        /// RowCount advances by 6. Values come from the irbox, IRHeader, FilePara and IRParaSetup
        /// snapshots of the current page.
        /// </summary>
        public void InsertTableInfo(string path)
        {
            IRow row = null;
            ICell cell = null;

            //创建Head行
            row = sheet.CreateRow(RowCount);
            // Every row in this table is built the same way: eight bordered cells, captions in
            // cells 0 and 4, values in 2 and 6, then four two-column merges.
            row.HeightInPoints = RowHeight;
            // All eight cells get the bordered style first, so the second half of every merged
            // pair also shows borders.
            for (int i = 0; i < 8; i++)
            {
                cell = row.CreateCell(i);
                cell.CellStyle = centerStyle;
            }
            // Cells 0, 2, 4 and 6 are created again here, replacing the bordered cells made above,
            // which is why each one has its style set again.
            row.CreateCell(0).SetCellValue(strFileName);
            row.GetCell(0).CellStyle = centerGrey;
            // Keeps only the text after the last backslash; a path with no backslash is shown
            // whole.
            string file = path.Split('\\')[path.Split('\\').Length - 1];
            row.CreateCell(2).SetCellValue(file);
            row.GetCell(2).CellStyle = centerStyle;
            row.CreateCell(4).SetCellValue(strEmis);
            row.GetCell(4).CellStyle = centerGrey;
            // Emiss is stored in hundredths, e.g. 95 is shown as 0.95.
            row.CreateCell(6).SetCellValue(string.Format("{0}", IRHeader.Emiss / 100f));
            row.GetCell(6).CellStyle = centerStyle;
            for (int i = 0; i < 8; i+=2)
            {
                CellRangeAddress cellRangeN = new CellRangeAddress(RowCount, RowCount, i, i + 1);
                this.sheet.AddMergedRegion(cellRangeN); 
            }
            RowCount++;

            // GetTime is expected to return "date time" separated by a space; the date row shows
            // the first part and the hour row the second.
            string saveTime = Common.GetTime(FilePara.Save_Time);
            //创建Date行
            row = sheet.CreateRow(RowCount);
            row.HeightInPoints = RowHeight;
            for (int i = 0; i < 8; i++)
            {
                cell = row.CreateCell(i);
                cell.CellStyle = centerStyle;
            }
            row.CreateCell(0).SetCellValue(strSaveDate);
            row.GetCell(0).CellStyle = centerGrey;
            // Split always yields at least one part, so this catch is reached only when saveTime
            // is null; the hour row's catch also covers a string with no space.
            try
            {
                row.CreateCell(2).SetCellValue(string.Format("{0}",saveTime.Split(' ')[0]));
            }
            catch
            {
                row.CreateCell(2).SetCellValue(string.Format("{0}", "---"));
            }
            row.GetCell(2).CellStyle = centerStyle;
            row.CreateCell(4).SetCellValue(strAmbient);
            row.GetCell(4).CellStyle = centerGrey;
            // An ambient value of 0 is shown as "-"; any other value is converted to the current
            // unit and shown with one decimal.
            if (IRHeader.Env == 0)
            {
                row.CreateCell(6).SetCellValue("-"); 
            }
            else
            { 
                row.CreateCell(6).SetCellValue(string.Format("{0}{1}", Common.GetTemp(IRHeader.Env).ToString("0.0"), Common.TempUnit));
            }
            row.GetCell(6).CellStyle = centerStyle;
            for (int i = 0; i < 8; i += 2)
            {
                CellRangeAddress cellRangeN = new CellRangeAddress(RowCount, RowCount, i, i + 1);
                this.sheet.AddMergedRegion(cellRangeN);
            }
            RowCount++;

            //创建Hour行
            row = sheet.CreateRow(RowCount);
            row.HeightInPoints = RowHeight;
            for (int i = 0; i < 8; i++)
            {
                cell = row.CreateCell(i);
                cell.CellStyle = centerStyle;
            }
            row.CreateCell(0).SetCellValue(strSaveHour);
            row.GetCell(0).CellStyle = centerGrey;
            try
            {
                row.CreateCell(2).SetCellValue(string.Format("{0}", saveTime.Split(' ')[1]));
            }
            catch
            {
                row.CreateCell(2).SetCellValue(string.Format("{0}", "---"));
            }
            row.GetCell(2).CellStyle = centerStyle;
            row.CreateCell(4).SetCellValue(strRefTemp);
            row.GetCell(4).CellStyle = centerGrey;
            // The reflected temperature has no zero check, so 0 is converted and shown like any
            // other value.
            row.CreateCell(6).SetCellValue(string.Format("{0}{1}", Common.GetTemp(IRHeader.Ref_Temp).ToString("0.0"), Common.TempUnit));
            row.GetCell(6).CellStyle = centerStyle;
            for (int i = 0; i < 8; i += 2)
            {
                CellRangeAddress cellRangeN = new CellRangeAddress(RowCount, RowCount, i, i + 1);
                this.sheet.AddMergedRegion(cellRangeN);
            }
            RowCount++;

            //创建Max行
            row = sheet.CreateRow(RowCount);
            row.HeightInPoints = RowHeight;
            for (int i = 0; i < 8; i++)
            {
                cell = row.CreateCell(i);
                cell.CellStyle = centerStyle;
            }
            row.CreateCell(0).SetCellValue(strMaxTemp);
            row.GetCell(0).CellStyle = centerGrey;
            // Max and min come from the image library's RectMaxTemp and RectMinTemp after the
            // image is opened, converted to Common.TempUnit.
            row.CreateCell(2).SetCellValue(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMaxTemp).ToString("0.0") , Common.TempUnit));
            row.GetCell(2).CellStyle = centerStyle;
            row.CreateCell(4).SetCellValue(strHum);
            row.GetCell(4).CellStyle = centerGrey;
            // Humidity 0 is shown as "-"; otherwise the raw value is shown with a percent sign.
            if (IRHeader.Humid == 0)
            {
                row.CreateCell(6).SetCellValue("-"); 
            }
            else
            {
                row.CreateCell(6).SetCellValue(string.Format("{0}%", IRHeader.Humid));
            }
            row.GetCell(6).CellStyle = centerStyle;
            for (int i = 0; i < 8; i += 2)
            {
                CellRangeAddress cellRangeN = new CellRangeAddress(RowCount, RowCount, i, i + 1);
                this.sheet.AddMergedRegion(cellRangeN);
            }
            RowCount++;

            //创建Min行
            row = sheet.CreateRow(RowCount);
            row.HeightInPoints = RowHeight;
            for (int i = 0; i < 8; i++)
            {
                cell = row.CreateCell(i);
                cell.CellStyle = centerStyle;
            }
            row.CreateCell(0).SetCellValue(strMinTemp);
            row.GetCell(0).CellStyle = centerGrey;
            row.CreateCell(2).SetCellValue(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMinTemp).ToString("0.0"), Common.TempUnit));
            row.GetCell(2).CellStyle = centerStyle;
            row.CreateCell(4).SetCellValue(strDistance);
            row.GetCell(4).CellStyle = centerGrey;
            // Distance is converted by Common.GetLength and labelled with Common.LengthUnit.
            row.CreateCell(6).SetCellValue(string.Format("{0}{1}", Common.GetLength(IRParaSetup.Dist).ToString("0.0"),Common.LengthUnit)); 
            row.GetCell(6).CellStyle = centerStyle;
            for (int i = 0; i < 8; i += 2)
            {
                CellRangeAddress cellRangeN = new CellRangeAddress(RowCount, RowCount, i, i + 1);
                this.sheet.AddMergedRegion(cellRangeN);
            }
            RowCount++;

            //创建空格子
            IRow tempRow = sheet.CreateRow(RowCount++);
            // The trailing blank row separates the parameter table from the next block.
            tempRow.HeightInPoints = RowHeight;
        }
        /// <summary>
        /// Writes one header row and one row per measurement object in the order points (P), lines
        /// (L), point-to-point lines (D), then rectangles (R), followed by a blank row. Nothing is
        /// written, and RowCount is unchanged, when all four lists are empty. Each list is sorted
        /// first by Index.
        /// </summary>
        public void InsertTableObject()
        {
            List<IRPointObj> ListPoint = irbox.ListPoint;
            List<IRLineObj> ListLine = irbox.ListLine;
            List<IRRectObj> ListRect = irbox.ListRect;
            List<IRPointToPointObj> ListPointToPoint = irbox.ListPointToPoint;

            //点排序
            ListPoint.Sort(delegate(IRPointObj a, IRPointObj b)
            {
                // Indexes are compared as integers via Convert.ToInt32, so the order is numeric,
                // e.g. 2 before 10.
                int m1 = Convert.ToInt32(a.Index);
                int m2 = Convert.ToInt32(b.Index);
                return m1.CompareTo(m2);
            });
            //线排序
            ListLine.Sort(delegate(IRLineObj a, IRLineObj b)
            {
                int m1 = Convert.ToInt32(a.Index);
                int m2 = Convert.ToInt32(b.Index);
                return m1.CompareTo(m2);
            });
            //面排序
            ListRect.Sort(delegate(IRRectObj a, IRRectObj b)
            {
                int m1 = Convert.ToInt32(a.Index);
                int m2 = Convert.ToInt32(b.Index);
                return m1.CompareTo(m2);
            });
            //直线排序
            ListPointToPoint.Sort(delegate(IRPointToPointObj a, IRPointToPointObj b)
            {
                int m1 = Convert.ToInt32(a.Index);
                int m2 = Convert.ToInt32(b.Index);
                return m1.CompareTo(m2);
            });

            // Headers are written only when at least one list has an entry.
            if (!(ListPoint.Count == 0 && ListLine.Count == 0 && ListRect.Count == 0 && ListPointToPoint.Count == 0))
            {
                ICell cell = null;
                //创建Head行
                IRow row = sheet.CreateRow(RowCount);
                row.HeightInPoints = RowHeight;
                for (int i = 0; i < this.arrColWidth.Length; i++)
                {
                    cell = row.CreateCell(i);
                    cell.CellStyle = centerStyle;
                }
                // Cells[k] works as a column index here because cells 0 to 10 were created in
                // order just above.
                row.Cells[0].SetCellValue(strNo);
                row.GetCell(0).CellStyle = centerGrey;
                row.Cells[1].SetCellValue(strMaxTemp);
                row.GetCell(1).CellStyle = centerGrey;
                row.Cells[3].SetCellValue(strMinTemp);
                row.GetCell(3).CellStyle = centerGrey;
                row.Cells[4].SetCellValue(strAvgTemp);
                row.GetCell(4).CellStyle = centerGrey;
                row.Cells[6].SetCellValue(strEmis);
                row.GetCell(6).CellStyle = centerGrey;
                row.Cells[7].SetCellValue(strRefTemp);
                row.GetCell(7).CellStyle = centerGrey;
                row.Cells[9].SetCellValue(strHum);
                row.GetCell(9).CellStyle = centerGrey;
                row.Cells[10].SetCellValue(strDistance);
                row.GetCell(10).CellStyle = centerGrey;
                CellRangeAddress cellRange0 = new CellRangeAddress(RowCount, RowCount, 1, 2);
                this.sheet.AddMergedRegion(cellRange0);
                CellRangeAddress cellRange1 = new CellRangeAddress(RowCount, RowCount, 4, 5);
                this.sheet.AddMergedRegion(cellRange1);
                CellRangeAddress cellRange2 = new CellRangeAddress(RowCount, RowCount, 7, 8);
                this.sheet.AddMergedRegion(cellRange2);
                RowCount++;

                //创建内容
                foreach (IRPointObj drawObj in ListPoint)
                {
                    // Every data row repeats the header's merges, creates all 11 cells, fills
                    // values, then applies the bordered style to every cell.
                    row = sheet.CreateRow(RowCount);
                    row.HeightInPoints = RowHeight;
                    CellRangeAddress cellRangeN0 = new CellRangeAddress(RowCount, RowCount, 1, 2);
                    this.sheet.AddMergedRegion(cellRangeN0);
                    CellRangeAddress cellRangeN1 = new CellRangeAddress(RowCount, RowCount, 4, 5);
                    this.sheet.AddMergedRegion(cellRangeN1);
                    CellRangeAddress cellRangeN2 = new CellRangeAddress(RowCount, RowCount, 7, 8);
                    this.sheet.AddMergedRegion(cellRangeN2);
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.CreateCell(i);
                    }
                    // The first cell is the object-type letter and its Index, e.g. "P 3".
                    row.Cells[0].SetCellValue(string.Format("{0} {1}", "P", drawObj.Index));
                    row.Cells[1].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[3].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[4].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit));
                    // Emissivity keeps at most two decimals and at least one, e.g. 0.95 becomes
                    // "0.95" and 0.9 becomes "0.9".
                    row.Cells[6].SetCellValue(drawObj.Tempobj.Eess.ToString("0.0#"));
                    row.Cells[7].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit));
                    // Humidity 0 is shown as "-"; otherwise it is rounded to a whole percent, e.g.
                    // 45.6 becomes "46%".
                    if (drawObj.Tempobj.Humid == 0)
                    {
                        row.Cells[9].SetCellValue("-"); 
                    }
                    else
                    {
                        row.Cells[9].SetCellValue(string.Format("{0}%", drawObj.Tempobj.Humid.ToString("F0")));
                    }
                    row.Cells[10].SetCellValue(string.Format("{0}{1}", Common.GetLength(drawObj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit));
                    // Styles are applied after the values, so every cell, including the empty
                    // halves of merges, shows borders.
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.GetCell(i).CellStyle = centerStyle;
                    }
                    RowCount++;
                }
                //创建内容
                foreach (IRLineObj drawObj in ListLine)
                {
                    // Line rows follow the same layout as point rows, with the prefix "L".
                    row = sheet.CreateRow(RowCount);
                    row.HeightInPoints = RowHeight;
                    CellRangeAddress cellRangeN0 = new CellRangeAddress(RowCount, RowCount, 1, 2);
                    this.sheet.AddMergedRegion(cellRangeN0);
                    CellRangeAddress cellRangeN1 = new CellRangeAddress(RowCount, RowCount, 4, 5);
                    this.sheet.AddMergedRegion(cellRangeN1);
                    CellRangeAddress cellRangeN2 = new CellRangeAddress(RowCount, RowCount, 7, 8);
                    this.sheet.AddMergedRegion(cellRangeN2);
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.CreateCell(i);
                    }
                    row.Cells[0].SetCellValue(string.Format("{0} {1}", "L", drawObj.Index));
                    row.Cells[1].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[3].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[4].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[6].SetCellValue(drawObj.Tempobj.Eess.ToString("0.0#"));
                    row.Cells[7].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit));
                    if (drawObj.Tempobj.Humid == 0)
                    {
                        row.Cells[9].SetCellValue("-");
                    }
                    else
                    {
                        row.Cells[9].SetCellValue(string.Format("{0}%", drawObj.Tempobj.Humid.ToString("F0")));
                    }
                    row.Cells[10].SetCellValue(string.Format("{0}{1}", Common.GetLength(drawObj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit));
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.GetCell(i).CellStyle = centerStyle;
                    }
                    RowCount++;
                }

                //创建内容
                foreach (IRPointToPointObj drawObj in ListPointToPoint)
                {
                    row = sheet.CreateRow(RowCount);
                    row.HeightInPoints = RowHeight;
                    CellRangeAddress cellRangeN0 = new CellRangeAddress(RowCount, RowCount, 1, 2);
                    this.sheet.AddMergedRegion(cellRangeN0);
                    CellRangeAddress cellRangeN1 = new CellRangeAddress(RowCount, RowCount, 4, 5);
                    this.sheet.AddMergedRegion(cellRangeN1);
                    CellRangeAddress cellRangeN2 = new CellRangeAddress(RowCount, RowCount, 7, 8);
                    this.sheet.AddMergedRegion(cellRangeN2);
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.CreateCell(i);
                    }
                    // Point-to-point rows come before rectangle rows, even though the rectangle
                    // list was sorted before them.
                    row.Cells[0].SetCellValue(string.Format("{0} {1}", "D", drawObj.Index));
                    row.Cells[1].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[3].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[4].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[6].SetCellValue(drawObj.Tempobj.Eess.ToString("0.0#"));
                    row.Cells[7].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit));
                    if (drawObj.Tempobj.Humid == 0)
                    {
                        row.Cells[9].SetCellValue("-");
                    }
                    else
                    {
                        row.Cells[9].SetCellValue(string.Format("{0}%", drawObj.Tempobj.Humid.ToString("F0")));
                    }
                    row.Cells[10].SetCellValue(string.Format("{0}{1}", Common.GetLength(drawObj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit));
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.GetCell(i).CellStyle = centerStyle;
                    }
                    RowCount++;
                }
                //创建内容
                foreach (IRRectObj drawObj in ListRect)
                {
                    row = sheet.CreateRow(RowCount);
                    row.HeightInPoints = RowHeight;
                    CellRangeAddress cellRangeN0 = new CellRangeAddress(RowCount, RowCount, 1, 2);
                    this.sheet.AddMergedRegion(cellRangeN0);
                    CellRangeAddress cellRangeN1 = new CellRangeAddress(RowCount, RowCount, 4, 5);
                    this.sheet.AddMergedRegion(cellRangeN1);
                    CellRangeAddress cellRangeN2 = new CellRangeAddress(RowCount, RowCount, 7, 8);
                    this.sheet.AddMergedRegion(cellRangeN2);
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.CreateCell(i);
                    }
                    // Rectangle rows close the table with the prefix "R".
                    row.Cells[0].SetCellValue(string.Format("{0} {1}", "R", drawObj.Index));
                    row.Cells[1].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[3].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[4].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit));
                    row.Cells[6].SetCellValue(drawObj.Tempobj.Eess.ToString("0.0#"));
                    row.Cells[7].SetCellValue(string.Format("{0}{1}", Common.GetTemp(drawObj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit));
                    if (drawObj.Tempobj.Humid == 0)
                    {
                        row.Cells[9].SetCellValue("-");
                    }
                    else
                    {
                        row.Cells[9].SetCellValue(string.Format("{0}%", drawObj.Tempobj.Humid.ToString("F0")));
                    }
                    row.Cells[10].SetCellValue(string.Format("{0}{1}", Common.GetLength(drawObj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit));
                    for (int i = 0; i < this.arrColWidth.Length; i++)
                    {
                        row.GetCell(i).CellStyle = centerStyle;
                    }
                    RowCount++;
                }
                //创建空格子
                IRow tempRow = sheet.CreateRow(RowCount++);
                // The blank spacer row is written only when the table was written.
                tempRow.HeightInPoints = RowHeight;
            }
        }

        /// <summary>
        /// Returns PNG bytes for a bitmap by drawing it into a new bitmap of the same size and
        /// encoding that copy. The caller keeps ownership of the input bitmap; the copy and the
        /// stream are disposed here.
        /// </summary>
        private byte[] ImageToByte(Bitmap bitmap)
        {
            byte[] smallPictureBin;

            Bitmap img = bitmap;
            int width = 0;
            int height = 0;
            height = img.Height;
            width = img.Width; 
            // The new Bitmap(image, width, height) constructor draws the source into a fresh
            // bitmap, so the PNG is encoded from that copy and the input bitmap is left unchanged.
            Bitmap newImage = new Bitmap(img, width, height);

            MemoryStream memStream = new MemoryStream();
            // MemoryStream.ToArray returns a separate array, so the bytes remain valid after the
            // stream is disposed.
            newImage.Save(memStream, ImageFormat.Png);
            smallPictureBin = memStream.ToArray();
            memStream.Dispose();
            newImage.Dispose();
            return smallPictureBin;
        }


    }

}
