/*
 * The editor of one .hir image, the still-image counterpart of PageVideo (which was made from it):
 * the image opens in an IRPictureBoxLibrary hosted in wifIR, and the page offers PageVideo's
 * still-image tools with the same handlers: display mode, palette and isotherms, global and
 * per-object parameters, the measuring tools and their list, the profile/histogram graph, level
 * and span, voice and text annotation, the colour distribution view and the right-click save,
 * copy and temperature export. Every edit clears IsSaved; btnSave writes the measurements and view
 * settings back into the file (irPic.SaveImage(FileName, false)) and sets it again. MainWindow asks
 * to save an unsaved image before it leaves the page (irPic.SaveImage(), which writes what changed),
 * and calls SyncSetting after the settings change.
 * The object-list row and the profile/histogram graphs are drawn by PageVideo's static helpers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ZedGraph;
using System.Windows.Forms;

using System.Threading.Tasks;
using IRImageView;
using IRImageView.DrawIRObj;
using IRMeterLibrary;

using Color = System.Drawing.Color;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MessageBox = System.Windows.MessageBox;
using Button = System.Windows.Controls.Button;
using RadioButton = System.Windows.Controls.RadioButton;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;


namespace TelmeRa
{
    /// <summary>
    /// PageImg.xaml 的交互逻辑
    /// </summary>
    public partial class PageImg : Page
    {
        /// <summary>
        /// Edits in the object list reach the page through two paths. An emissivity, distance or
        /// humidity cell raises this event via TextNum1_numChange. A reflected-temperature cell
        /// raises textNumReflChange via TextNum1_numChange's sibling. Page_Loaded subscribes the
        /// page's own handlers to both events, so both paths end in PageImg_textNumChange.
        /// </summary>
        public delegate void TextNumChange(object sender);
        public event TextNumChange textNumChange;
        /// <summary>
        /// This is the reflected-temperature counterpart of textNumChange.
        /// PageImg_textNumReflChange forwards it unchanged to PageImg_textNumChange, so the two
        /// kinds of cell are applied by one method.
        /// </summary>
        public delegate void TextNumReflChange(object sender);
        public event TextNumReflChange textNumReflChange;

        /// <summary>
        /// The picture control is created once in Page_Loaded and hosted in wifIR. It stays null
        /// until then, and Page_Loaded relies on that to tell a repeated Loaded from the first one.
        /// Most handlers below use it without a null check, so they assume the page has loaded.
        /// </summary>
        public IRPictureBoxLibrary irPic;
        /// <summary>
        /// This is the WinForms right-click menu of the picture. Its items are reached by index in
        /// the order Page_Loaded adds them: 0 saves a JPEG, 1 copies to the clipboard, 2 exports
        /// the pixel temperatures.
        /// </summary>
        ContextMenu cmCopy;
        /// <summary>
        /// These are the whole-image parameters as read from the file when it opened.
        /// TextNumEmiss_numChange builds each new parameter set from them, so fields the page does
        /// not show keep their file values. btnRestore_Click applies them again, and the per-row
        /// restore button takes the row values from them.
        /// </summary>
        public IR160struct._IR_Para_Setup Back_IRPara;

        /// <summary>
        /// These two fields give the temperature range, in the library's units, that the range
        /// slider's 0–100 scale covers. For a range of 20 to 40, a thumb at 25 means 20 + 20 × 25 ×
        /// 0.01 = 25. InitLevelSpan and btn_Auto_Click set the range. The max/min boxes widen it
        /// when a typed value falls outside.
        /// </summary>
        public double bakRangSliderMaxValue;
        public double bakRangSliderMinValue;

        /// <summary>
        /// This is the path given to the constructor. Page_Loaded opens it, and btnSave_Click
        /// writes back into the same file.
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// This holds the palette that was active before an isotherm analysis button forced the
        /// grey palette (2). Within this page the field is only written.
        /// </summary>
        public int ColorType = 0;
        /// <summary>
        /// The flag is true right after opening and after a successful save. Edit handlers clear
        /// it, and MainWindow reads it to decide whether to ask about saving.
        /// </summary>
        public bool IsSaved = true;

        /// <summary>
        /// While this is true, RangeSliderUpdate does not push a window to the library, so the
        /// library keeps its own automatic level and span. btn_Auto_Click sets it; typing a max or
        /// min clears it.
        /// </summary>
        public bool IsAutoLevelSpan = true;
        /// <summary>
        /// currentMaxNum and currentMinNum are the palette window's ends in the displayed unit, as
        /// shown in TextNumMax and TextNumMin. bakMaxNum and bakMinNum keep the last accepted ends,
        /// against which each box checks the other.
        /// </summary>
        public double currentMaxNum;
        public double currentMinNum;
        public double bakMaxNum;
        public double bakMinNum;


        /// <summary>
        /// The constructor only stores the path and sets the labels. The image itself opens in
        /// Page_Loaded, once the page is in the visual tree. For a unit other than the three
        /// listed, the axis label keeps its XAML text.
        /// </summary>
        public PageImg(string path)
        {
            InitializeComponent();

            lblPixel.Text = "Pixel";
            switch (Common.TempUnit)
            {
                case "°C": lblTempAxis.Text = "T[°C]"; break;
                case "°F": lblTempAxis.Text = "T[°F]"; break;
                case "K": lblTempAxis.Text = "T[K]"; break;
                default: break;
            }
            FileName = path;

            // PressChanged reports a thumb press with the thumb's index boxed as the sender. The
            // handler unboxes it to choose which end to show.
            rangeSlider.PressChanged += RangeSlider_PressChanged;
        }

        /// <summary>
        /// This closes the popup that RangeSlider_PressChanged opened.
        /// </summary>
        private void rangeSlider_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine("rangeSlider_MouseLeave");
            PopupRange.IsOpen = false;
        }

        /// <summary>
        /// The handler shows the temperature under the pressed thumb in a popup placed at the
        /// mouse's x. Thumb 0 is the lower end; any other index is the upper end.
        /// </summary>
        private void RangeSlider_PressChanged(object sender, EventArgs e)
        {
            var thumbIndex = (int)sender;
            System.Windows.Point p = Mouse.GetPosition(rangeSlider);

            PopupRange.IsOpen = true;
            PopupRange.PlacementRectangle = new Rect(p.X, 0, 100, 100);

            float min = (float)bakRangSliderMinValue;
            float max = (float)bakRangSliderMaxValue;
            float interval = max - min;

            // A thumb's percentage is mapped linearly onto the slider range. With min 10, max 50
            // and UpperValue 75, upperTemp = 10 + 40 × 75 × 0.01 = 40, which is then converted for
            // display and shown with one decimal and the current unit.
            float lowerTemp = (float)(min + interval * rangeSlider.LowerValue * 0.01);
            float upperTemp = (float)(min + interval * rangeSlider.UpperValue * 0.01);
            if (thumbIndex == 0)
            {
                lblRange.Content = string.Format("{0} {1}", Common.GetTemp(lowerTemp, "°C").ToString("F1"), Common.TempUnit);
            }
            else
            {
                lblRange.Content = string.Format("{0} {1}", Common.GetTemp(upperTemp, "°C").ToString("F1"), Common.TempUnit);
            }
        }

        /// <summary>
        /// 鼠标右键菜单文字汉化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZedGraphControl_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            // 通过name来找想要的项    
            foreach (var i in menuStrip.Items)
            {
                // Each item of ZedGraph's built-in menu is matched by its Name and relabelled from
                // a resource whose key is that Name prefixed with Z. Items with other names keep
                // their text.
                ToolStripMenuItem item = (ToolStripMenuItem)i;
                switch (item.Name)
                {
                    case "copied_to_clip":
                        item.Text = FindResource("Zcopied_to_clip").ToString();
                        break;
                    case "copy":
                        item.Text = FindResource("Zcopy").ToString();
                        break;
                    case "page_setup":
                        item.Text = FindResource("Zpage_setup").ToString();
                        break;
                    case "print":
                        item.Text = FindResource("Zprint").ToString();
                        break;
                    case "save_as":
                        item.Text = FindResource("Zsave_as").ToString();
                        break;
                    case "set_default":
                        item.Text = FindResource("Zset_default").ToString();
                        break;
                    case "show_val":
                        item.Text = FindResource("Zshow_val").ToString();
                        break;
                    case "title_def":
                        item.Text = FindResource("Ztitle_def").ToString();
                        break;
                    case "undo_all":
                        item.Text = FindResource("Zundo_all").ToString();
                        break;
                    case "unpan":
                        item.Text = FindResource("Zunpan").ToString();
                        break;
                    case "unzoom":
                        item.Text = FindResource("Zunzoom").ToString();
                        break;
                    case "x_title_def":
                        item.Text = FindResource("Zx_title_def").ToString();
                        break;
                    case "y_title_def":
                        item.Text = FindResource("Zy_title_def").ToString();
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// 同步配置参数设置: applies Common's settings (pen, unit, colours, flags) to the picture,
        /// shows the parameters, level/span and isotherm bounds in the current units, and resets
        /// the isotherms.
        /// </summary>
        public void SyncSetting()
        {
            // SyncSetting runs at the end of loading and again when MainWindow reports changed
            // settings. It pushes Common's drawing and unit settings into the picture first, so
            // the lists and bounds below are computed in the new unit.
            irPic.PenLineWidth = Common.BrushWidth;
            switch (Common.TempUnit)
            {
                case "°C":
                    irPic.IrTempType = TempType.Celsius;
                    lblTempAxis.Text = "T[°C]";
                    break;
                case "K":
                    irPic.IrTempType = TempType.Kelvin;
                    lblTempAxis.Text = "T[K]";
                    break;
                case "°F":
                    irPic.IrTempType = TempType.Fahrenheit;
                    lblTempAxis.Text = "T[°F]";
                    break;
                // For an unknown unit the picture falls back to Celsius, while the axis label is
                // left as it was.
                default:
                    irPic.IrTempType = TempType.Celsius;
                    break;
            }

            // ColorTranslator.FromHtml parses each colour setting as an HTML colour string. If one
            // throws, the settings after it are not applied.
            irPic.MaxTempColor = System.Drawing.ColorTranslator.FromHtml(Common.MaxTempColor);
            irPic.MinTempColor = System.Drawing.ColorTranslator.FromHtml(Common.MinTempColor);
            irPic.DrawIRRecColor = System.Drawing.ColorTranslator.FromHtml(Common.BorderColor);
            irPic.DrawIRobjSelectColor = System.Drawing.ColorTranslator.FromHtml(Common.SelectColor);
            irPic.DrawIRobjColor = System.Drawing.ColorTranslator.FromHtml(Common.UnSelColor);
            irPic.DoubleLock = false;
            irPic.ShowTemp = Common.ShowTemp;
            irPic.ShowDefaulGlobal = true;
            irPic.ShowRectMaxTemp = Common.ShowMaxTemp;
            irPic.ShowRectMinTemp = Common.ShowMinTemp;
            // The picture redraws with the new colours and flags before the list, parameters and
            // palette window are shown again in the current unit.
            irPic.Refresh();

            UpdataListViewDataAll();
            ShowParameter(irPic.IRImageLibrary.IrParaSetupAll());
            InitLevelSpan();

            // The threshold boxes are detached while their values and bounds are rewritten, so
            // these programmatic writes do not run minAnalysis1_NumChange or
            // maxAnalysis1_NumChange and reapply the isotherm. They are reattached afterwards.
            minAnalysis1.numChange -= minAnalysis1_NumChange;
            maxAnalysis1.numChange -= maxAnalysis1_NumChange;
            minAnalysis1.Unit = Common.TempUnit;
            maxAnalysis1.Unit = Common.TempUnit;
            // Both boxes start at the ends of the image's rect range. The upper box's floor is the
            // minimum plus 0.05 in library units, which keeps the upper threshold above the lower
            // one.
            minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
            maxAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            minAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
            maxAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp + 0.05f);
            minAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            maxAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            minAnalysis1.numChange += minAnalysis1_NumChange;
            maxAnalysis1.numChange += maxAnalysis1_NumChange;
            // Unchecking the analysis box, if it was checked, runs chk_Analysis1_Unchecked_1,
            // which switches off isotherm slot 0 and disables the threshold boxes.
            chk_Analysis1.IsChecked = false;
            // The colour view's notification is unhooked while both isotherm slots are reset to
            // off and transparent. Any report from these resets therefore does not reach
            // colorView_onIrEqualTempUpdata and rewrite the boxes.
            colorView1.onIrEqualTempUpdata -= colorView_onIrEqualTempUpdata;
            colorView1.UpataEqualTemp(0, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
            colorView1.UpataEqualTemp(1, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
            colorView1.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
            // The graph of the selected row is redrawn so its temperatures appear in the new unit.
            UpdataZedGraph();
        }

        /// <summary>
        /// Shows the whole-image parameters in the current units, without treating it as an edit.
        /// </summary>
        private void ShowParameter(IR160struct._IR_Para_Setup irPara)
        {
            // All five parameter boxes share TextNumEmiss_numChange, which applies the parameters
            // and clears IsSaved. Detaching it while the values are written keeps a display
            // refresh from counting as an edit.
            TextNumEmiss.numChange -= TextNumEmiss_numChange;
            TextNum2.numChange -= TextNumEmiss_numChange;
            TextNum3.numChange -= TextNumEmiss_numChange;
            TextNum4.numChange -= TextNumEmiss_numChange;
            TextNum5.numChange -= TextNumEmiss_numChange;
            TextNumEmiss.Num = irPara.Emiss;
            TextNum2.Unit = Common.TempUnit;
            TextNum2.Num = Common.GetTemp(irPara.Env);
            TextNum3.Unit = Common.TempUnit;
            TextNum3.Num = Common.GetTemp(irPara.Reflec);
            // Humidity is stored as a fraction and shown as a percentage, so 0.45 appears as 45.
            TextNum4.Num = irPara.Humid * 100f;
            TextNum5.Unit = Common.LengthUnit;
            TextNum5.Num = Common.GetLength(irPara.Dist);
            TextNumEmiss.numChange += TextNumEmiss_numChange;
            TextNum2.numChange += TextNumEmiss_numChange;
            TextNum3.numChange += TextNumEmiss_numChange;
            TextNum4.numChange += TextNumEmiss_numChange;
            TextNum5.numChange += TextNumEmiss_numChange;
        }

        /// <summary>
        /// Shows the palette window the image has: automatic, or the user's window saved in the
        /// file or set on this page.
        /// </summary>
        private void InitLevelSpan()
        {
            // InitLevelSpan shows the palette window the image has, with change events detached so
            // the display is no edit.
            IrImageLibrary lib = irPic.IRImageLibrary;
            TextNumMax.Unit = Common.TempUnit;
            TextNumMin.Unit = Common.TempUnit;
            // A UserLevel and UserSpan of both 0 mean the file carries no user window. The
            // automatic path then runs with a null sender, which leaves IsSaved alone.
            if (lib.UserLevel == 0 && lib.UserSpan == 0)
            {
                btn_Auto_Click(null, new RoutedEventArgs());
                return;
            }
            IsAutoLevelSpan = false;
            // The slider range is the union of the image's own range and the saved window. Image
            // 20..40 with window 25..45 gives a slider of 20..45, so both thumbs fit.
            bakRangSliderMaxValue = Math.Max(lib.MaxTempHead(), lib.LevelSpanMaxTemp);
            bakRangSliderMinValue = Math.Min(lib.MinTempHead(), lib.LevelSpanMinTemp);
            currentMaxNum = Common.GetTemp(lib.LevelSpanMaxTemp);
            currentMinNum = Common.GetTemp(lib.LevelSpanMinTemp);
            bakMaxNum = currentMaxNum;
            bakMinNum = currentMinNum;
            TextNumMax.numChange -= TextNumMax_numChange;
            TextNumMin.numChange -= TextNumMin_numChange;
            TextNumMax.Num = (float)currentMaxNum;
            TextNumMin.Num = (float)currentMinNum;
            // IsAutoLevelSpan is false at this point, so RangeSliderUpdate passes the window to
            // the library through SetLevel_Span and redraws the colour bar.
            RangeSliderUpdate();
            TextNumMax.numChange += TextNumMax_numChange;
            TextNumMin.numChange += TextNumMin_numChange;
        }

        private void cmCopy_Popup(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This exports the temperature of each pixel to the chosen file. The 1-based FilterIndex
        /// picks the writer: 1 for xlsx, 2 for csv, 3 for txt.
        /// </summary>
        private void SaveData(object sender, EventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Filter = "*.xlsx|*.xlsx|*.csv|*.csv|*.txt|*.txt";
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                #region 后台保存

                // The hosting MainWindow is found by walking up the visual tree. If none is found,
                // the progress window simply has no owner.
                MainWindow mainWindow = null;
                DependencyObject PageParentWindow = VisualTreeHelper.GetParent(this);
                while (!(PageParentWindow is MainWindow) && PageParentWindow != null) { PageParentWindow = VisualTreeHelper.GetParent(PageParentWindow); }
                mainWindow = (PageParentWindow as MainWindow);

                ProgressWin pro = new ProgressWin();
                pro.Owner = mainWindow;
                pro.ShowInTaskbar = false;
                pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // The file name, library and image size are read on the UI thread before the task
                // starts. The background task uses these copies.
                string file = sf.FileName;
                IrImageLibrary irImage = irPic.IRImageLibrary;
                int width = irImage.IrImage.Width;
                int height = irImage.IrImage.Height;
                Task.Factory.StartNew(() =>
                {
                    // The table has one unnamed column per pixel column and one row per pixel row.
                    // Each cell holds text such as "23.4°C". Because that text does not parse as a
                    // number, NPOIHelper writes these cells as text.
                    DataTable dt = new DataTable("");
                    for (int i = 0; i < width; i++)
                    {
                        dt.Columns.Add(new DataColumn());
                    }
                    for (int y = 0; y < height; y++)
                    {
                        // Progress is posted to the UI thread as a percentage of the rows. With a
                        // height of 240, row 120 shows 50.
                        this.Dispatcher.BeginInvoke(new Action(() => { pro.testPro.Value = y * 100.0 / height; }));
                        DataRow dataRow = dt.NewRow();
                        for (int x = 0; x < width; x++)
                        {
                            float temp = irImage.getPointTemp(x, y);
                            dataRow[x] = Common.GetTemp(temp).ToString("F1") + Common.TempUnit;
                        }
                        dt.Rows.Add(dataRow);
                    }
                    switch (sf.FilterIndex)
                    {
                        case 1:
                            NPOIHelper.ExportDTtoExcel(dt, null, file, false);
                            break;
                        case 2:
                            CsvHelper.dt2csv(dt, file, false);
                            break;
                        case 3:
                            TxtHelper.dt2txt(dt, file, false);
                            break;
                    }
                    // On success the task closes the progress window, which ends the ShowDialog
                    // below.
                    this.Dispatcher.BeginInvoke(new Action(() => { pro.Close(); }));
                }).ContinueWith(t => this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A failed export, such as a locked file, closes the progress window too and says why.
                    pro.Close();
                    // A faulted task holds an AggregateException. InnerException gives the message
                    // of the export's own failure.
                    MessageBox.Show(t.Exception.InnerException.Message);
                })), TaskContinuationOptions.OnlyOnFaulted);
                // ShowDialog blocks this handler until the task, or its fault continuation, closes
                // the window. The export keeps running meanwhile.
                pro.ShowDialog();
                #endregion
            }
        }

        /// <summary>
        /// The picture as drawn, cut to the image's own aspect ratio (the shown picture's size for
        /// the display mode), for the right-click copy and save.
        /// </summary>
        private System.Drawing.Bitmap DrawnImage()
        {
            #region 获取预览控件大小
            // The aspect ratio to keep is that of what is shown. In visible-only mode it comes
            // from the visible image, falling back to the control size when there is none; in
            // other modes it comes from the IR image.
            int imgWidth;
            int imgHeight;
            if (irPic.ImageShowType == (int)BaseEditView.ImageShowTypeEnum.OnlyTop)
            {
                imgWidth = irPic.VisibleImage != null ? irPic.VisibleImage.Width : irPic.Width;
                imgHeight = irPic.VisibleImage != null ? irPic.VisibleImage.Height : irPic.Height;
            }
            else
            {
                imgWidth = irPic.IrImage.Width;
                imgHeight = irPic.IrImage.Height;
            }
            #endregion

            #region 获取原大小img
            System.Drawing.Rectangle source;
            // The picture is letterboxed inside the control, and source is the drawn image's area.
            // With a 400×300 control and a 640×240 image (ratio 2.67 > 1.33), the new height is
            // 240 × 400 / 640 = 150, giving the rectangle (0, 75, 400, 150).
            if ((double)imgWidth / imgHeight > (double)irPic.Width / irPic.Height)
            {
                int imgNewHeight = imgHeight * irPic.Width / imgWidth;
                source = new System.Drawing.Rectangle(0, (irPic.Height - imgNewHeight) / 2, irPic.Width, imgNewHeight);
            }
            else
            {
                // Here the image is relatively taller than the control. With a 400×300 control and
                // a 200×300 image, the new width is 200 × 300 / 300 = 200, giving the rectangle
                // (100, 0, 200, 300).
                int imgNewWidth = imgWidth * irPic.Height / imgHeight;
                source = new System.Drawing.Rectangle((irPic.Width - imgNewWidth) / 2, 0, imgNewWidth, irPic.Height);
            }
            var drawn = new System.Drawing.Bitmap(irPic.Width, irPic.Height);
            // DrawToBitmap renders the whole WinForms control, including the drawn measurements,
            // at its current size. Only the source area is then copied out.
            irPic.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, irPic.Width, irPic.Height));
            // The result uses a 24-bit format without alpha, matching what the JPEG save and the
            // clipboard receive.
            var image = new System.Drawing.Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
            {
                //把原始图像绘制成上面所设置宽高的缩小图
                g.DrawImage(drawn, new System.Drawing.Rectangle(0, 0, source.Width, source.Height), source, System.Drawing.GraphicsUnit.Pixel);
            }
            // The full-size render is disposed here. The caller owns the returned bitmap and must
            // dispose it, as CopyImg and saveImg do with using.
            drawn.Dispose();
            return image;
            #endregion
        }

        private void CopyImg(object sender, EventArgs e)
        {
            try
            {
                // Rendering and clipboard failures are shown in a message box rather than escaping
                // the menu click.
                using (System.Drawing.Bitmap image = DrawnImage())
                {
                    System.Windows.Forms.Clipboard.SetImage(image);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void saveImg(object sender, EventArgs e)
        {
            try
            {
                // The drawn picture is saved only as JPEG, whatever extension is typed. Errors are
                // shown to the user.
                SaveFileDialog sf = new SaveFileDialog();
                sf.Filter = "*.jpg|*.jpg";
                if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    using (System.Drawing.Bitmap image = DrawnImage())
                    {
                        image.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes again whenever the page re-enters the tree; the image opens once.
            if (irPic != null)
            {
                return;
            }

            // The page subscribes to its own list-cell events, so cell edits reach
            // PageImg_textNumChange.
            this.textNumChange += new TextNumChange(PageImg_textNumChange);
            this.textNumReflChange += new TextNumReflChange(PageImg_textNumReflChange);

            // The picture gets a small starting size before it is placed into the
            // WindowsFormsHost.
            irPic = new IRPictureBoxLibrary();
            irPic.Width = 200;
            irPic.Height = 200;

            irPic.PenLineWidth = Common.BrushWidth;

            wifIR.Child = irPic;

            // The library's events keep the object list in step: a click selects the row, a delete
            // removes it, a move refreshes it, and a finished drawing adds a row.
            irPic.onDrawClickObj += IrViewClickEvent;
            irPic.onDrawDeleteObj += IrViewDelEvent;
            irPic.onDrawMoveObj += IrViewMoveEvent;
            irPic.ondrawOverObj += ListViewAddData;
            irPic.MouseUp += IrImgMouseUp;
            irPic.MouseMove += IrPic_MouseMove;

            // The colour view is given the picture before the image opens.
            colorView1.setIRLibrary(irPic);

            // If the file cannot be opened, the page is closed through MainWindow and an error
            // resource is shown. None of the setup below runs in that case.
            bool result = irPic.OpenImage(FileName);
            if (result == false)
            {
                BtnCloseImg_Click(null, new RoutedEventArgs());
                string s = FindResource("msgError") as string;
                System.Windows.MessageBox.Show(s, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // When the image has EnableIrMapTemp set, the isotherm analysis label and its
                // three buttons are hidden.
                if (irPic.IRImageLibrary.EnableIrMapTemp)
                {
                    lblAnalysis.Visibility = Visibility.Collapsed;
                    btnHigh.Visibility = Visibility.Collapsed;
                    btnBetween.Visibility = Visibility.Collapsed;
                    btnLow.Visibility = Visibility.Collapsed;

                }
                else
                {
                    lblAnalysis.Visibility = Visibility.Visible;
                    btnHigh.Visibility = Visibility.Visible;
                    btnBetween.Visibility = Visibility.Visible;
                    btnLow.Visibility = Visibility.Visible;
                }

                // The visible image's zoom is shown as a percentage, so 1.2 appears as 120. The
                // handler is attached only after the value is set, so the initial value is not
                // pushed back.
                txtFusion.Num = irPic.ZoomVisibleImage * 100;
                txtFusion.numChange += txtFusion_numChange;
                // Without a visible image, the modes that need one and the transparency slider are
                // hidden.
                if (irPic.VisibleImage == null)
                {
                    btnVisible.Visibility = Visibility.Hidden;
                    btnFusion.Visibility = Visibility.Hidden;
                    btnPIP.Visibility = Visibility.Hidden;
                    slider.Visibility = Visibility.Hidden;
                }

                // The voice and text buttons are hidden when the file has no audio or no user
                // text. If reading either throws, the buttons stay visible.
                try
                {
                    byte[] audioBytes = irPic.IRImageLibrary.AudioFile;
                    if (audioBytes == null)
                    {
                        btn_Voice.Visibility = Visibility.Collapsed;
                    }
                    string userStr = irPic.IRImageLibrary.getUserStr;
                    if (userStr == "" || userStr == null)
                    {
                        btn_Text.Visibility = Visibility.Collapsed;
                    }
                }
                catch { }

                // Two isotherm slots are added. The analysis controls use slot 0; SyncSetting
                // resets both.
                colorView1.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
                colorView1.AddEqualTemp(new EqualTempObj());
                colorView1.AddEqualTemp(new EqualTempObj());

                // The menu's items are attached by index, so the add order fixes which handler
                // each item runs.
                cmCopy = new ContextMenu();
                cmCopy.MenuItems.Add(FindResource("menuItemSave").ToString());
                cmCopy.MenuItems[0].Click += new EventHandler(saveImg);
                cmCopy.MenuItems.Add(FindResource("menuItemCopy").ToString());
                cmCopy.MenuItems[1].Click += new EventHandler(CopyImg);
                cmCopy.MenuItems.Add(FindResource("menuItemSaveData").ToString());
                cmCopy.MenuItems[2].Click += new EventHandler(SaveData);
                cmCopy.Popup += new EventHandler(cmCopy_Popup);
                irPic.ContextMenu = cmCopy;

                zedGraphControl.IsShowCopyMessage = false;
                zedGraphControl.ContextMenuBuilder += ZedGraphControl_ContextMenuBuilder;

                // This records the file's parameters for later restores and as the base of each
                // edit.
                Back_IRPara = irPic.IRImageLibrary.IrParaSetupAll();

                // The measurements saved in the file become rows of the object list.
                foreach (IRDrawBaseObj obj in irPic.ListPoint.Cast<IRDrawBaseObj>().Concat(irPic.ListLine).Concat(irPic.ListRect).Concat(irPic.ListPointToPoint).ToList())
                {
                    // Each stored measurement gets a row. ListViewAddData clears IsSaved when the
                    // picture has a clicked object, which is why IsSaved is set again at the end.
                    ListViewAddData(irPic, obj);
                }

                // Units, colours, parameters, level/span and isotherm bounds.
                SyncSetting();

                // The radio button matching the saved display mode is checked. Its Checked handler
                // finds the mode already set, so it does not clear IsSaved.
                switch (irPic.ImageShowType)
                {
                    case (int)BaseEditView.ImageShowTypeEnum.OnlyBtm:
                        btnIR.IsChecked = true;
                        break;
                    case (int)BaseEditView.ImageShowTypeEnum.OnlyTop:
                        btnVisible.IsChecked = true;
                        break;
                    case (int)BaseEditView.ImageShowTypeEnum.UserFusion:
                        btnFusion.IsChecked = true;
                        break;
                    case (int)BaseEditView.ImageShowTypeEnum.OverlyImage:
                        btnPIP.IsChecked = true;
                        break;
                }

                // The header fields are shown after one specific character is replaced by a space
                // and trailing NUL padding is trimmed.
                lbl1.Content = irPic.IRImageLibrary.byte2str(irPic.IRImageLibrary.FilePara.Flag).Replace('\xF8F5', ' ').TrimEnd('\0');
                lbl2.Content = irPic.IRImageLibrary.FilePara.Serial_Num.Replace('\xF8F5', ' ').TrimEnd('\0');
                // The resolution is shown as width*height, for example 384*288.
                lbl3.Content = irPic.IRImageLibrary.FilePara.IR_Width + "*" + irPic.IRImageLibrary.FilePara.IR_Height;
                lbl5.Content = Common.GetTime(irPic.IRImageLibrary.FilePara.Save_Time);
                // Handlers run during loading may have cleared IsSaved. Setting it here marks the
                // freshly opened image as unedited.
                IsSaved = true;
            }
        }

        /// <summary>
        /// 修改发射率
        /// </summary>
        private void TextNumEmiss_numChange()
        {
            // The new parameter set starts from the file's values, so any field not on this page
            // keeps its stored value. The five shown fields are then overwritten.
            IR160struct._IR_Para_Setup irPara = Back_IRPara;

            // The distance is nudged by 0.0001 and rounded to two decimals before conversion to
            // metres. A box value of 2.345 becomes "2.35" and so 2.35.
            irPara.Dist = Common.GetLength(float.Parse((TextNum5.Num + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
            // The humidity box is a percentage, so 45 becomes 0.45.
            irPara.Humid = TextNum4.Num / 100.0f;
            irPara.Env = Common.SetTemp(TextNum2.Num);
            irPara.Emiss = TextNumEmiss.Num;
            irPara.Reflec = Common.SetTemp(TextNum3.Num);
            irPic.setIrImageParameter(irPara);

            Console.WriteLine("setIrPara Emiss:" + irPara.Emiss);

            Console.WriteLine(String.Format("levelSpanMax:{0} levelSpanMin:{1} RectMaxTemp: {2} RectMinTemp:{3}", irPic.IRImageLibrary.MaxTempHead(), irPic.IRImageLibrary.MinTempHead(), irPic.IRImageLibrary.RectMaxTemp, irPic.IRImageLibrary.RectMinTemp));
            // The new parameters change every temperature. The rows and the palette window are
            // therefore recomputed after the image parameters are set.
            UpdataListViewDataAll();
            InitLevelSpan();
            IsSaved = false;
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // The file's parameters are shown first, without firing the boxes, and then applied to
            // the image. This restore counts as an edit.
            ShowParameter(Back_IRPara);
            irPic.setIrImageParameter(Back_IRPara);
            UpdataListViewDataAll();
            InitLevelSpan();
            IsSaved = false;
        }


        /// <summary>
        /// SetLabelColorSpan paints the colour bar to match the current palette window. It takes
        /// 256 temperatures evenly spread between RectMinTempSrc and RectMaxTempSrc, and converts
        /// each to an AD count with TempToAD.
        /// </summary>
        public void SetLabelColorSpan()
        {
            float[] temps = new float[256];
            for (var i = 0; i < 256; i++)
            {
                temps[i] = (irPic.IRImageLibrary.RectMaxTempSrc - irPic.IRImageLibrary.RectMinTempSrc) / 255.0f * i + irPic.IRImageLibrary.RectMinTempSrc;
            }

            int[] ads = new int[256];
            for (var i = 0; i < 256; i++)
            {
                ads[i] = irPic.IRImageLibrary.TempToAD(temps[i]);
            }

            int[] colorIndexes = new int[256];
            int level, span;
            // With no user window, the level and span come from the file header's FPGA values.
            // Otherwise the user's values are used.
            if (irPic.IRImageLibrary.UserLevel == 0 && irPic.IRImageLibrary.UserSpan == 0)
            {
                level = irPic.IRImageLibrary.IRHeader.FPGA_Level;
                span = irPic.IRImageLibrary.IRHeader.FPGA_Span;
            }
            else
            {
                level = irPic.IRImageLibrary.UserLevel;
                span = irPic.IRImageLibrary.UserSpan;
            }
            for (var i = 0; i < 256; i++)
            {
                // The palette index is (ad − level) × 255 / span. With level 1000 and span 2000,
                // an AD of 2000 gives 127, and an AD of 3500 gives 318, which is clamped to 255
                // below.
                colorIndexes[i] = (int)((ads[i] - level) * 255.0 / span);
            }
            Console.WriteLine(String.Format("UserLevel:{0},UserSpan:{1}", level, span));
            // Each row of ColorArray is an RGB triple. Without a colour table the bar is left as
            // it is.
            var arrayColor = irPic.IRImageLibrary.ColorArray;
            if (arrayColor == null)
                return;
            List<System.Windows.Media.Color> colors = new List<System.Windows.Media.Color>();
            for (var i = 0; i < arrayColor.GetLength(0); i++)
            {
                colors.Add(System.Windows.Media.Color.FromRgb(Convert.ToByte(arrayColor[i, 0]), Convert.ToByte(arrayColor[i, 1]), Convert.ToByte(arrayColor[i, 2])));
            }

            int Distemp = 0;
            var gscnew = new GradientStopCollection();
            for (var i = 0; i < 256; i++)
            {
                //超出范围部分取最大值 255
                if (colorIndexes[i] > 255)
                {
                    colorIndexes[i] = 255;
                    Distemp++;//统计索引

                }
                if (colorIndexes[i] < 0)
                    colorIndexes[i] = 0;
                // Stops are spaced 0.0039 apart, so stop 255 sits at about 0.9945. Values below 0
                // are raised to 0 and values above 255 lowered to 255.
                gscnew.Add(new GradientStop(colors[colorIndexes[i]], i * 0.0039));
            }
            // A 90° gradient runs from top to bottom. The 180° layout rotation flips it, so the
            // lowest temperature ends at the bottom of the bar.
            System.Windows.Media.Brush bnew = new System.Windows.Media.LinearGradientBrush(gscnew, 90);
            System.Windows.Media.RotateTransform myRotateTransform = new System.Windows.Media.RotateTransform(180);
            color.Background = bnew;
            color.LayoutTransform = myRotateTransform;
        }
        /// <summary>
        /// 添加listdata
        /// </summary>
        private void ListViewAddData(object sendr, IRDrawBaseObj BaseObj)
        {

            // The row collection is created on first use and then reused through ItemsSource.
            ObservableCollection<ListViewData> itemsSource;
            if (listView1.ItemsSource != null)
            {
                itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
            }
            else
            {
                itemsSource = new ObservableCollection<ListViewData>();
                listView1.ItemsSource = itemsSource;
            }
            ListViewData newData = new ListViewData();
            newData.IrDrawObj = BaseObj;

            // setListViewItem fills the row's readings and labels from its object.
            PageVideo.setListViewItem(ref newData);
            itemsSource.Add(newData);
            // A new drawing comes with a clicked object. The select tool is then chosen, the row
            // is selected, and the addition counts as an edit.
            if (irPic.ClickObj != null)
            {
                btn_Select.IsChecked = true;
                selectListObj(BaseObj);
                IsSaved = false;
            }
        }

        private void IrViewMoveEvent(object sendr, IRDrawBaseObj BaseObj)
        {
            // A moved object's row is found, selected and refilled with the new readings.
            ListViewData select = selectListObj(BaseObj);
            if (select != null)
            {
                PageVideo.setListViewItem(ref select);
                IsSaved = false;
            }
        }

        private void IrViewDelEvent(object sendr, IRDrawBaseObj BaseObj)
        {
            // The deleted object's row is removed and the graph is hidden, since it showed that
            // object.
            ListViewData select = selectListObj(BaseObj);
            if (select != null)
            {
                if (listView1.ItemsSource != null)
                {
                    ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
                    itemsSource.Remove(select);
                }
                zedPanel.Visibility = Visibility.Hidden;
                lblAxis.Visibility = Visibility.Hidden;
                IsSaved = false;
            }
        }
        /// <summary>
        /// ir选中点击Obj事件
        /// </summary>
        /// <param name="BaseObj"></param>
        private void IrViewClickEvent(object sendr, IRDrawBaseObj BaseObj)
        {
            selectListObj(BaseObj);
        }

        /// <summary>
        /// Rows are matched by comparing the row's Index with the object's Key. Selecting a row
        /// raises SelectionChanged, which redraws the graph. The method returns null for a null
        /// object or when no row matches.
        /// </summary>
        private ListViewData selectListObj(IRDrawBaseObj BaseObj)
        {
            ListViewData listDataSel = null;
            if (BaseObj != null)
            {
                ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
                foreach (ListViewData item in itemsSource)
                {
                    if (item.Index == BaseObj.Key)
                    {
                        listDataSel = item;
                        listView1.SelectedItem = item;
                        break;
                    }
                }
            }
            return listDataSel;
        }

        private void IrImgMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // After a click or a drag ends, the graph follows the selected object's new position.
            UpdataZedGraph();

        }

        /// <summary>
        /// True while the rows are refilled from their objects: a cell then hands back a value
        /// whose sibling values may still be in the old units, which is no edit.
        /// </summary>
        private bool isRefreshingList;

        /// <summary>
        /// Each row is refilled from its object, for example after a unit or parameter change. The
        /// flag stays set across the loop so that PageImg_textNumChange ignores the values the
        /// cells hand back.
        /// </summary>
        private void UpdataListViewDataAll()
        {
            if (listView1.ItemsSource != null)
            {
                isRefreshingList = true;
                ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
                for (int i = 0; i < itemsSource.Count; i++)
                {
                    ListViewData obj = itemsSource[i];
                    PageVideo.setListViewItem(ref obj);
                }
                isRefreshingList = false;
            }
        }

        private void btn_All_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // This toggles between the global and the closed overlay. Any other overlay state goes
            // to global.
            if (irImage.ShowIrObjType == IRObjShowType.GlobalTemperature)
            {
                irImage.ShowIrObjType = IRObjShowType.CloseTemperature;
            }
            else if (irImage.ShowIrObjType == IRObjShowType.CloseTemperature)
            {
                irImage.ShowIrObjType = IRObjShowType.GlobalTemperature;
            }
            else
            {
                irImage.ShowIrObjType = IRObjShowType.GlobalTemperature;
            }
            btn_Select.IsChecked = true;
            IsSaved = false;
        }

        private void btn_Point_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // The global overlay is kept when it is on. Otherwise the overlay shows only points,
            // and the mouse then draws points.
            if (irImage.ShowIrObjType != IRObjShowType.GlobalTemperature && irImage.ShowIrObjType != IRObjShowType.Point)
            {
                irImage.ShowIrObjType = IRObjShowType.Point;
            }
            irImage.DrawMode = IRObjType.Point;
            IsSaved = false;
        }

        private void btn_Line_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // This follows the same rule as the point tool: keep the global overlay, otherwise
            // show lines, and draw lines.
            if (irImage.ShowIrObjType != IRObjShowType.GlobalTemperature && irImage.ShowIrObjType != IRObjShowType.Line)
            {
                irImage.ShowIrObjType = IRObjShowType.Line;
            }
            irImage.DrawMode = IRObjType.Line;
            IsSaved = false;
        }

        private void btn_Diff_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // This follows the same rule for point-to-point difference objects.
            if (irImage.ShowIrObjType != IRObjShowType.GlobalTemperature && irImage.ShowIrObjType != IRObjShowType.IRObjLinePoinToPoint)
            {
                irImage.ShowIrObjType = IRObjShowType.IRObjLinePoinToPoint;
            }
            irImage.DrawMode = IRObjType.PointToPoint;
            IsSaved = false;
        }

        private void btn_Rect_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // This follows the same rule for rectangles.
            if (irImage.ShowIrObjType != IRObjShowType.GlobalTemperature && irImage.ShowIrObjType != IRObjShowType.Rect)
            {
                irImage.ShowIrObjType = IRObjShowType.Rect;
            }
            irImage.DrawMode = IRObjType.Rect;
            IsSaved = false;
        }

        private void btn_Select_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = (IRPictureBoxLibrary)wifIR.Child;
            // With no draw mode the mouse selects and moves objects. This does not count as an
            // edit.
            irImage.DrawMode = IRObjType.None;
        }

        private void btn_Voice_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The audio is copied so that RaiseVolume, with a factor of 5, works on the copy
                // rather than the library's bytes. With no audio, reading Length throws, and the
                // empty catch ends the click silently.
                long s = irPic.IRImageLibrary.AudioFile.Length;
                byte[] Bytes = new byte[s];
                for (int i = 0; i < s; i++)
                {
                    Bytes[i] = irPic.IRImageLibrary.AudioFile[i];
                }
                if (Bytes != null)
                {
                    Common.RaiseVolume(Bytes, Bytes.Length, 5);
                    using (MemoryStream ms = new MemoryStream(Bytes))
                    {
                        // The player is kept in the shared Common.player field.
                        Common.player = new SoundPlayer(ms);
                        Common.player.Play();
                    }
                    Bytes = null;
                }
            }
            catch { }
        }

        private void btn_Text_Click_1(object sender, RoutedEventArgs e)
        {
            // The text annotation is shown in a WinForms message box. The title is padded with
            // trailing spaces.
            string userstr = irPic.IRImageLibrary.getUserStr;
            if (userstr != "" && userstr != null)
            {
                var title = FindResource("TxtAnnotation") as string;
                System.Windows.Forms.MessageBox.Show(userstr, title + "                    ", System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        private void btn_Clear_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = (IRPictureBoxLibrary)wifIR.Child;
            // The clicked object, if any, is removed. IsSaved clears even when nothing was
            // selected.
            if (irImage.ClickObj != null)
            {
                irImage.RemoveDrawObj(irImage.ClickObj);
            }
            IsSaved = false;
        }

        private void btnColorStats_Checked(object sender, RoutedEventArgs e)
        {
            // The colour distribution view is only shown or hidden; its isotherms stay as they
            // are.
            gridColorView.Visibility = Visibility.Visible;
        }

        private void btnColorStats_Unchecked(object sender, RoutedEventArgs e)
        {
            gridColorView.Visibility = Visibility.Collapsed;
        }

        private void slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is rounded to an int and used as the transparency of the IR layer.
            irPic.IrTransparency = Convert.ToInt32(slider.Value);
        }

        private void btnIR_Checked(object sender, RoutedEventArgs e)
        {
            // Only a real mode change counts as an edit, so the check made while loading does not
            // clear IsSaved. The IR-only and visible-only modes disable the transparency slider
            // and hide the offset arrows.
            if (irPic.ImageShowType != (int)BaseEditView.ImageShowTypeEnum.OnlyBtm)
            {
                irPic.ImageShowType = (int)BaseEditView.ImageShowTypeEnum.OnlyBtm;
                IsSaved = false;
            }
            slider.IsEnabled = false;

            StackMove.Visibility = Visibility.Collapsed;
        }

        private void btnVisible_Checked(object sender, RoutedEventArgs e)
        {
            if (irPic.ImageShowType != (int)BaseEditView.ImageShowTypeEnum.OnlyTop)
            {
                irPic.ImageShowType = (int)BaseEditView.ImageShowTypeEnum.OnlyTop;
                IsSaved = false;
            }
            slider.IsEnabled = false;

            StackMove.Visibility = Visibility.Collapsed;
        }

        private void btnFusion_Checked(object sender, RoutedEventArgs e)
        {
            // The fused mode enables the transparency slider at the picture's current value and
            // shows the arrows that move the IR layer.
            if (irPic.ImageShowType != (int)BaseEditView.ImageShowTypeEnum.UserFusion)
            {
                irPic.ImageShowType = (int)BaseEditView.ImageShowTypeEnum.UserFusion;
                IsSaved = false;
            }
            slider.Value = irPic.IrTransparency;
            slider.IsEnabled = true;
            StackMove.Visibility = Visibility.Visible;

        }

        private void btnPIP_Checked(object sender, RoutedEventArgs e)
        {
            // Picture-in-picture works like fusion: slider and offset arrows on.
            if (irPic.ImageShowType != (int)BaseEditView.ImageShowTypeEnum.OverlyImage)
            {
                irPic.ImageShowType = (int)BaseEditView.ImageShowTypeEnum.OverlyImage;
                IsSaved = false;
            }
            slider.Value = irPic.IrTransparency;
            slider.IsEnabled = true;
            StackMove.Visibility = Visibility.Visible;

        }

        /// <summary>
        /// UpdataZedGraph graphs the selected row's object and does nothing when no row is
        /// selected. Points, lines and difference objects are drawn as a temperature profile over
        /// their points. Each point is rounded to a pixel with Convert.ToInt32, which rounds halves
        /// to even, so 2.5 becomes 2.
        /// </summary>
        public void UpdataZedGraph()
        {
            if (listView1.SelectedItem != null)
            {
                ListViewData select = (ListViewData)listView1.SelectedItem;
                IRDrawBaseObj selectObj = (IRDrawBaseObj)select.IrDrawObj;
                IRPictureBoxLibrary irImage = (IRPictureBoxLibrary)wifIR.Child;
                switch (selectObj.Type)
                {
                    case IRObjType.PointToPoint:
                        zedPanel.Visibility = Visibility.Visible;
                        lblAxis.Visibility = Visibility.Visible;
                        IRPointToPointObj selects = (IRPointToPointObj)selectObj;
                        List<System.Drawing.PointF> pfList = selects.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<float> listDiff = new List<float>();
                        for (int i = 0; i < pfList.Count; i++)
                        {
                            listDiff.Add(irImage.IRImageLibrary.getPointTemp(Convert.ToInt32(pfList[i].X), Convert.ToInt32(pfList[i].Y)));
                        }
                        PageVideo.line(zedGraphControl, listDiff, selects.Index, lblAxis);
                        break;
                    case IRObjType.Point:
                        // The axis label is shown for point and difference objects. For lines and
                        // rectangles it is left as it was.
                        zedPanel.Visibility = Visibility.Visible;
                        lblAxis.Visibility = Visibility.Visible;
                        IRPointObj selectp = (IRPointObj)selectObj;
                        List<System.Drawing.PointF> pfListp = selectp.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<float> listPoint = new List<float>();
                        for (int i = 0; i < pfListp.Count; i++)
                        {
                            listPoint.Add(irImage.IRImageLibrary.getPointTemp(Convert.ToInt32(pfListp[i].X), Convert.ToInt32(pfListp[i].Y)));
                        }
                        PageVideo.point(zedGraphControl, listPoint, selectp.Index, lblAxis);
                        break;
                    case IRObjType.Line:
                        zedPanel.Visibility = Visibility.Visible;
                        IRLineObj selecta = (IRLineObj)selectObj;
                        List<System.Drawing.PointF> pfLista = selecta.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<float> listLine = new List<float>();
                        for (int i = 0; i < pfLista.Count; i++)
                        {
                            listLine.Add(irImage.IRImageLibrary.getPointTemp(Convert.ToInt32(pfLista[i].X), Convert.ToInt32(pfLista[i].Y)));
                        }
                        PageVideo.line(zedGraphControl, listLine, selecta.Index, lblAxis);
                        break;
                    case IRObjType.Rect:
                        zedPanel.Visibility = Visibility.Visible;
                        // A rectangle is graphed as a histogram of its AD counts against the
                        // palette, bounded by its own maximum and minimum temperatures.
                        int[,] colorarray = irImage.IRImageLibrary.ColorArray;
                        IRRectObj select1 = (IRRectObj)selectObj;
                        List<System.Drawing.PointF> pfRect = select1.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<int> adList = new List<int>();
                        for (var i = 0; i < pfRect.Count; i++)
                        {
                            adList.Add(irImage.IRImageLibrary.PointToAD(Convert.ToInt32(pfRect[i].X), Convert.ToInt32(pfRect[i].Y)));
                        }
                        PageVideo.RectGraph(zedGraphControl, adList, select1.Tempobj.MaxTemp, select1.Tempobj.MinTemp, colorarray, select1.Index, lblAxis);
                        break;
                    default:
                        break;
                }
                // The graphed object becomes the picture's clicked object, and the picture redraws
                // to highlight it.
                irImage.ClickObj = selectObj;
                irImage.Refresh();
            }
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataZedGraph();
        }

        private void btnIron_Checked(object sender, RoutedEventArgs e)
        {
            // Popup1_Opened checks the current palette's button too, which is no edit.
            int oldColorType = irPic.ColorType;
            // The sender's Name chooses the case. The eight palettes (0 to 7) hide the analysis
            // group, uncheck the analysis and redraw the graph with the new palette.
            var button = sender as RadioButton;
            switch (button.Name)
            {
                case "btnIron":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 0;
                    UpdataZedGraph();
                    break;
                case "btnRainbow":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 1;
                    UpdataZedGraph();
                    break;
                case "btnGrey":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 2;
                    UpdataZedGraph();
                    break;
                case "btnGreyInverted":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 3;
                    UpdataZedGraph();
                    break;
                case "btnSepia":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 4;
                    UpdataZedGraph();
                    break;
                case "btnBlue_Red":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 5;
                    UpdataZedGraph();
                    break;
                case "btnHot_Cold":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 6;
                    UpdataZedGraph();
                    break;
                case "btnFeather":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 7;
                    UpdataZedGraph();
                    break;

                case "btnHigh":
                    GrpAnalysis.Visibility = Visibility.Visible;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    // Checking the analysis runs chk_Analysis1_Checked_1 before the mode index is
                    // set, so the isotherm is first applied with the previous mode. Changing
                    // SelectedIndex then reapplies it through cbo_Analysis1_SelectionChanged_1.
                    chk_Analysis1.IsChecked = true;
                    ColorPicker1.SelectedColor = System.Windows.Media.Colors.Red;
                    cbo_Analysis1.SelectedIndex = 0;
                    // The palette in use is remembered, and the image switches to grey (2) so the
                    // isotherm colour stands out. The High, Between and Low cases differ only in
                    // colour and mode index.
                    ColorType = irPic.ColorType;
                    irPic.ColorType = 2;
                    break;
                case "btnBetween":
                    GrpAnalysis.Visibility = Visibility.Visible;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    chk_Analysis1.IsChecked = true;
                    ColorPicker1.SelectedColor = System.Windows.Media.Colors.Yellow;
                    cbo_Analysis1.SelectedIndex = 1;
                    ColorType = irPic.ColorType;
                    irPic.ColorType = 2;
                    break;
                case "btnLow":
                    GrpAnalysis.Visibility = Visibility.Visible;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    chk_Analysis1.IsChecked = true;
                    ColorPicker1.SelectedColor = System.Windows.Media.Colors.Blue;
                    cbo_Analysis1.SelectedIndex = 2;
                    ColorType = irPic.ColorType;
                    irPic.ColorType = 2;
                    break;
                default:
                    break;
            }
            // Only a changed palette counts as an edit. Re-checking the current button, as
            // Popup1_Opened does, leaves IsSaved alone.
            if (irPic.ColorType != oldColorType)
            {
                IsSaved = false;
            }
            // The colour bar is repainted for the new palette.
            SetLabelColorSpan();
        }

        /// <summary>
        /// When the palette popup opens, the button matching the current state is checked. Without
        /// analysis that is the palette button; with it, the button for the chosen isotherm mode.
        /// The check runs btnIron_Checked.
        /// </summary>
        private void Popup1_Opened(object sender, EventArgs e)
        {
            if (chk_Analysis1.IsChecked == false)
            {
                switch (irPic.ColorType)
                {
                    case 0:
                        btnIron.IsChecked = true;
                        break;
                    case 1:
                        btnRainbow.IsChecked = true;
                        break;
                    case 2:
                        btnGrey.IsChecked = true;
                        break;
                    case 3:
                        btnGreyInverted.IsChecked = true;
                        break;
                    case 4:
                        btnSepia.IsChecked = true;
                        break;
                    case 5:
                        btnBlue_Red.IsChecked = true;
                        break;
                    case 6:
                        btnHot_Cold.IsChecked = true;
                        break;
                    case 7:
                        btnFeather.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (cbo_Analysis1.SelectedIndex)
                {
                    case 0:
                        btnHigh.IsChecked = true;
                        break;
                    case 1:
                        btnBetween.IsChecked = true;
                        break;
                    case 2:
                        btnLow.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 保存: writes the measurements and view settings back into the file, whatever changed.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // SaveImage reports success with a bool; only then is the image marked saved.
                // Exceptions are written to the log and not shown, so IsSaved stays false.
                if (irPic.SaveImage(FileName, false))
                {
                    IsSaved = true;
                }
            }
            catch (Exception ex)
            {

                logging logging = new logging();
                logging.WriterLine(ex.Message, true);

            }
        }

        private void cbo_Analysis1_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (chk_Analysis1.IsChecked == true)
            {
                // Mode 0, High, uses only the lower box, starting at the image's minimum, with its
                // bounds widened to ±int.MaxValue.
                switch (cbo_Analysis1.SelectedIndex)
                {
                    case 0:
                        minAnalysis1.numChange -= minAnalysis1_NumChange;
                        maxAnalysis1.numChange -= maxAnalysis1_NumChange;
                        minAnalysis1.MinNum = -int.MaxValue;
                        minAnalysis1.MaxNum = int.MaxValue;
                        maxAnalysis1.Visibility = Visibility.Collapsed;
                        minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.MinTempHead());
                        minAnalysis1.numChange += minAnalysis1_NumChange;
                        maxAnalysis1.Num = int.MaxValue;
                        break;
                    // Mode 1, Between, shows both boxes, starting at the image's minimum and
                    // maximum.
                    case 1:
                        minAnalysis1.numChange -= minAnalysis1_NumChange;
                        maxAnalysis1.numChange -= maxAnalysis1_NumChange;
                        minAnalysis1.MinNum = -int.MaxValue;
                        maxAnalysis1.MaxNum = int.MaxValue;
                        maxAnalysis1.Visibility = Visibility.Visible;
                        minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.MinTempHead());
                        maxAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.MaxTempHead());
                        minAnalysis1.numChange += minAnalysis1_NumChange;
                        maxAnalysis1.numChange += maxAnalysis1_NumChange;
                        break;
                    // Mode 2, Low, again uses one box, starting at the image's maximum.
                    case 2:
                        minAnalysis1.numChange -= minAnalysis1_NumChange;
                        maxAnalysis1.numChange -= maxAnalysis1_NumChange;
                        minAnalysis1.MinNum = -int.MaxValue;
                        minAnalysis1.MaxNum = int.MaxValue;
                        maxAnalysis1.Visibility = Visibility.Collapsed;
                        minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.MaxTempHead());
                        minAnalysis1.numChange += minAnalysis1_NumChange;
                        maxAnalysis1.Num = int.MaxValue;
                        break;
                }
                // The isotherm is reapplied with the new mode, and the boxes are enabled to match
                // the check box.
                EquAnalysisUpdata();
                BtnAnalysis1_IsEnable();
            }
        }

        private void cboColor_Analysis1_Unchecked_1(object sender, RoutedEventArgs e)
        {
            // The isotherm is reapplied, taking the colour from the colour combo's background.
            EquAnalysisUpdata();
        }

        private void chk_Analysis1_Checked_1(object sender, RoutedEventArgs e)
        {
            EquAnalysisUpdata();
            BtnAnalysis1_IsEnable();
        }

        private void chk_Analysis1_Unchecked_1(object sender, RoutedEventArgs e)
        {
            // Slot 0 is switched off and made transparent, and both threshold boxes are disabled
            // until the analysis is checked again.
            colorView1.UpataEqualTemp(0, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
            minAnalysis1.IsEnabled = false;
            maxAnalysis1.IsEnabled = false;
        }

        private void BtnAnalysis1_IsEnable()
        {
            // Unchecking disables the threshold boxes; checking again enables them.
            minAnalysis1.IsEnabled = chk_Analysis1.IsChecked == true;
            maxAnalysis1.IsEnabled = chk_Analysis1.IsChecked == true;
        }

        private void minAnalysis1_NumChange()
        {
            // The upper box's floor follows the lower threshold plus 0.05 in library units. A
            // lower value of 30 °C gives a floor of 30.05 °C.
            maxAnalysis1.MinNum = Common.GetTemp(Common.SetTemp(minAnalysis1.Num) + 0.05f);
            if (chk_Analysis1.IsChecked == true)
            {
                EquAnalysisUpdata();
            }
        }

        private void maxAnalysis1_NumChange()
        {
            // The lower box's ceiling follows the upper threshold.
            minAnalysis1.MaxNum = Common.GetTemp(Common.SetTemp(maxAnalysis1.Num));
            if (chk_Analysis1.IsChecked == true)
            {
                EquAnalysisUpdata();
            }
        }

        private void EquAnalysisUpdata()
        {
            EqualTempObj.EqualMode model = EqualTempObj.EqualMode.Between;
            // The colour is read from the combo's background, which is expected to be a solid
            // brush. Its ARGB values are copied into a new Color.
            System.Windows.Media.Color co = ((System.Windows.Media.SolidColorBrush)cboColor_Analysis1.Background).Color;
            System.Windows.Media.Color newCo = System.Windows.Media.Color.FromArgb(co.A, co.R, co.G, co.B);
            switch (cbo_Analysis1.SelectedIndex)
            {
                // High colours pixels above the lower box's value, with Temp2 passed as 0. Between
                // colours pixels between the two boxes. Low colours pixels below the single box's
                // value, passed as Temp2 with Temp1 0. In each case slot 0 is enabled.
                case 0:
                    model = EqualTempObj.EqualMode.High;
                    colorView1.UpataEqualTemp(0, true, Common.SetTemp(minAnalysis1.Num), 0, newCo, model);
                    break;
                case 1:
                    model = EqualTempObj.EqualMode.Between;
                    colorView1.UpataEqualTemp(0, true, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), newCo, model);
                    break;
                case 2:
                    model = EqualTempObj.EqualMode.Low;
                    colorView1.UpataEqualTemp(0, true, 0, Common.SetTemp(minAnalysis1.Num), newCo, model);
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// This handles isotherm slot 0 being changed from the colour view, and writes the new
        /// bounds back into the boxes. Values are compared in library units.
        /// </summary>
        private void colorView_onIrEqualTempUpdata(uint fileHandle, string fileName, EqualTempObj eobj)
        {
            if (eobj.Index == 0)
            {
                // If only Temp2 moved, the upper box takes it and the lower box's ceiling becomes
                // Temp2 − 0.1. If only Temp1 moved, the lower box takes it and the upper box's
                // floor becomes Temp1 + 0.1.
                if (Common.SetTemp(minAnalysis1.Num) == eobj.Temp1 && Common.SetTemp(maxAnalysis1.Num) != eobj.Temp2)
                {
                    minAnalysis1.MaxNum = Common.GetTemp(eobj.Temp2 - 0.1f);
                    maxAnalysis1.Num = Common.GetTemp(eobj.Temp2);
                }
                else if (Common.SetTemp(minAnalysis1.Num) != eobj.Temp1 && Common.SetTemp(maxAnalysis1.Num) == eobj.Temp2)
                {
                    maxAnalysis1.MinNum = Common.GetTemp(eobj.Temp1 + 0.1f);
                    minAnalysis1.Num = Common.GetTemp(eobj.Temp1);
                }
                else
                {
                    // If both bounds moved, or neither matches, both boxes and both bounds are
                    // rewritten, with Temp2 kept in a local first.
                    var maxbak = eobj.Temp2;
                    minAnalysis1.Num = Common.GetTemp(eobj.Temp1);
                    minAnalysis1.MaxNum = Common.GetTemp(maxbak - 0.1f);
                    maxAnalysis1.MinNum = Common.GetTemp(eobj.Temp1 + 0.1f);
                    maxAnalysis1.Num = Common.GetTemp(maxbak);
                }
            }
        }

        /// <summary>
        ///  最高温度值修改
        /// </summary>
        private void TextNum1_numChange(object sender)
        {
            // A cell edit is raised as textNumChange only when something is subscribed.
            // Page_Loaded subscribes PageImg_textNumChange.
            if (textNumChange != null)
            {
                textNumChange(sender);
            }
        }

        private void TextNumRefl_numChange(object sender)
        {
            if (textNumReflChange != null)
            {
                textNumReflChange(sender);
            }
        }

        private void PageImg_textNumReflChange(object sender)
        {
            // A reflected-temperature edit is applied by the same method as the other row values.
            PageImg_textNumChange(sender);
        }

        /// <summary>
        /// Joins an editable cell of the object list to the row handlers named by its Tag. The cell
        /// type is this assembly's own, which a cell template cannot hook events on, so its known
        /// wrapper does it when the row appears.
        /// </summary>
        private void LsvCell_Loaded(object sender, RoutedEventArgs e)
        {
            ContentControl wrapper = sender as ContentControl;
            LsvTextNum cell = wrapper.Content as LsvTextNum;
            // A Tag of "TextNumRefl_numChange" picks the reflected-temperature path; any other Tag
            // picks the general one.
            LsvTextNum.NumChange handler = (string)wrapper.Tag == "TextNumRefl_numChange"
                ? new LsvTextNum.NumChange(TextNumRefl_numChange)
                : new LsvTextNum.NumChange(TextNum1_numChange);
            // Each handler is removed before it is added. A row that loads again therefore stays
            // subscribed once, since delegates to the same method and target compare equal.
            cell.numChange -= handler;
            cell.numChange += handler;
            cell.PreviewMouseLeftButtonDown -= TextNum1_PreviewMouseLeftButtonDown;
            cell.PreviewMouseLeftButtonDown += TextNum1_PreviewMouseLeftButtonDown;
        }

        private void TextNum1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Pressing a cell selects its row, so the graph and the picture's clicked object
                // follow. A DataContext that is not a row is ignored.
                ListViewData itemData = (ListViewData)(sender as LsvTextNum).DataContext;
                listView1.SelectedItem = itemData;
            }
            catch { }

        }

        /// <summary>
        /// 修改物体参数: applies a row's emissivity, reflected temperature, distance and humidity
        /// to its object and shows the new readings.
        /// </summary>
        private void PageImg_textNumChange(object sender)
        {
            ListViewData data = (sender as FrameworkElement).DataContext as ListViewData;
            // Values handed back while the rows are being refilled are ignored.
            if (data == null || isRefreshingList)
                return;
            IRDrawBaseObj obj = data.IrDrawObj as IRDrawBaseObj;
            if (obj != null)
            {
                // The object's own offset and ambient temperature are passed through unchanged.
                // Only emissivity, reflected temperature, distance and humidity come from the row.
                float tObj = obj.Tempobj.Offset;
                float refl = Common.SetTemp(data.RefTemp);
                // The distance uses the same rounding as the whole-image edit, then is converted
                // from the current length unit to metres.
                float dist = Common.GetLength(float.Parse((data.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                float env = obj.Tempobj.Env;
                float huml = data.HumNum;
                // A row that is shown or re-labelled hands back its object's own values: no edit.
                if (obj.Tempobj.Eess == data.Emis && Math.Abs(obj.Tempobj.Reflec - refl) < 0.05f
                    && Math.Abs(obj.Tempobj.Dist - dist) < 0.01f && Math.Abs(obj.Tempobj.Humid - huml) < 0.5f)
                {
                    return;
                }
                //设置物体参数
                irPic.setObjParameter(obj, data.Emis, dist, tObj, env, huml, refl);
                data.AvgTemp = Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                data.MaxTemp = Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                data.MinTemp = Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                UpdataZedGraph();
                IsSaved = false;
            }
        }

        private void btnUP_Click(object sender, RoutedEventArgs e)
        {
            // Each arrow click moves the IR layer one pixel against the visible image. Up lowers
            // Y; Left lowers X.
            irPic.IRUserOffsetY -= 1;
            IsSaved = false;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetY += 1;
            IsSaved = false;
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetX -= 1;
            IsSaved = false;
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetX += 1;
            IsSaved = false;
        }

        private void btnRestore_Click_1(object sender, RoutedEventArgs e)
        {
            // The row of the pressed button is selected first, which through UpdataZedGraph makes
            // its object the clicked one.
            var item = (sender as Button).DataContext as ListViewData;
            listView1.SelectedItem = item;
            IRDrawBaseObj obj = irPic.ClickObj;
            if (obj != null)
            {
                if (item != null)
                {
                    // The file's emissivity is applied to the clicked object, and the row's cells
                    // are set to the file's values. Humidity is converted to a whole percentage
                    // and distance to the current length unit.
                    irPic.setClickObjParameter(Back_IRPara.Emiss);
                    item.Emis = Back_IRPara.Emiss;
                    item.RefTemp = Common.GetTemp(Back_IRPara.Reflec);
                    item.HumNum = Convert.ToInt32(Back_IRPara.Humid * 100f);
                    item.DistNum = Common.GetLength(Back_IRPara.Dist);
                }
            }
            IsSaved = false;
        }

        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys move the selected object one image pixel, but only while the picture host
            // has focus. Focus is then put back on the host.
            if (wifIR.IsFocused == true)
            {
                switch (e.Key)
                {
                    case Key.Left:
                        irPic.updataSelectObjPos(-1, 0);
                        break;
                    case Key.Up:
                        irPic.updataSelectObjPos(0, -1);
                        break;
                    case Key.Right:
                        irPic.updataSelectObjPos(1, 0);
                        break;
                    case Key.Down:
                        irPic.updataSelectObjPos(0, 1);
                        break;
                    default:
                        break;
                }
                wifIR.Focus();
            }
        }

        private void Page_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        private void IrPic_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // While a line is selected and the left button is up, the pointer's point on the line
            // is marked on the line's profile graph.
            if (listView1.SelectedItem != null && e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                ListViewData select = (ListViewData)listView1.SelectedItem;
                IRDrawBaseObj selectObj = (IRDrawBaseObj)select.IrDrawObj;

                if (selectObj.Type == IRObjType.Line)
                {
                    // Mouse coordinates are mapped to image pixels with the same letterboxing as
                    // the drawing. For a 500×300 control and a 384×288 image, the x scale is 1.302
                    // and the y scale 1.042. The smaller one is used, and the 100 spare pixels
                    // give an offsetX of 50.
                    double scal = irPic.Width * 1.0 / irPic.IRImageLibrary.FilePara.IR_Width;
                    double scalh = irPic.Height * 1.0 / irPic.IRImageLibrary.FilePara.IR_Height;
                    double offsetY = 0;
                    double offsetX = 0;
                    if (scal > scalh)
                    {
                        offsetX = (irPic.Width - irPic.IRImageLibrary.FilePara.IR_Width * scalh) / 2;
                        scal = scalh;
                    }
                    else
                    {
                        offsetY = (irPic.Height - irPic.IRImageLibrary.FilePara.IR_Height * scal) / 2;
                        scalh = scal;
                    }
                    // Continuing that example, a mouse x of 154 maps to (154 − 50) / 1.042 ≈ 99.8
                    // image pixels.
                    double x = ((e.X - offsetX) / scal);
                    double y = ((e.Y - offsetY) / scalh);
                    if (selectObj.isContainsPoint((float)x, (float)y))
                    {
                        //重绘Zedgraph中线条回亮功能
                        List<System.Drawing.PointF> ListAll = selectObj.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        int fixedIndex = -1;
                        // The line point nearest to the pointer is found by Euclidean distance.
                        // 65535 serves as the starting upper bound.
                        double fixedSpan = 65535.0;

                        for (int i = 0; i < ListAll.Count; i++)
                        {
                            double span = Math.Sqrt(Math.Pow(ListAll[i].X - x, 2) + Math.Pow(ListAll[i].Y - y, 2));
                            if (span < fixedSpan)
                            {
                                fixedIndex = i;
                                fixedSpan = span;
                            }
                        }
                        Color color = Color.Red;
                        // A thin red box at the nearest point's 1-based position spans the whole Y
                        // range behind the grid. It replaces any earlier marker, since the object
                        // list is cleared first.
                        BoxObj box = new BoxObj(fixedIndex + 1, zedGraphControl.GraphPane.YAxis.Scale.Max, 0.001, zedGraphControl.GraphPane.YAxis.Scale.Max - zedGraphControl.GraphPane.YAxis.Scale.Min, color, color);
                        box.Fill = new Fill(color);
                        box.ZOrder = ZOrder.F_BehindGrid;
                        zedGraphControl.GraphPane.GraphObjList.Clear();
                        zedGraphControl.GraphPane.GraphObjList.Add(box);
                        zedGraphControl.Refresh();

                    }

                }
            }
        }

        private void BtnCloseImg_Click(object sender, RoutedEventArgs e)
        {
            // The page closes itself through the MainWindow found by walking up the visual tree.
            MainWindow mainWindow = null;
            DependencyObject PageParentWindow = VisualTreeHelper.GetParent(this);
            while (!(PageParentWindow is MainWindow) && PageParentWindow != null) { PageParentWindow = VisualTreeHelper.GetParent(PageParentWindow); }
            mainWindow = (PageParentWindow as MainWindow);
            mainWindow.PageImageClose();
        }



        private void txtFusion_numChange()
        {
            // The box is a percentage, so 150 sets a zoom of 1.5.
            irPic.ZoomVisibleImage = txtFusion.Num / 100.0f;
        }


        private void rangeSlider_ValueRouted(object sender, RoutedEventArgs e)
        {
            Console.WriteLine(string.Format("-----rangeSlider_ValueRouted:{0}", DateTime.Now.ToString("HHmmss.fff")));
            // The thumbs' percentages are mapped back onto the slider range in library units. The
            // results are shown in the boxes, and then the window is applied.
            RangeSlider rangeSlider = sender as RangeSlider;
            double min = bakRangSliderMinValue + (bakRangSliderMaxValue - bakRangSliderMinValue) * rangeSlider.LowerValue * 0.01;
            double max = bakRangSliderMinValue + (bakRangSliderMaxValue - bakRangSliderMinValue) * rangeSlider.UpperValue * 0.01;

            TextNumMax.Num = Common.GetTemp((float)max);
            TextNumMin.Num = Common.GetTemp((float)min);
            RangeSliderUpdate();
        }

        private void TextNumMax_numChange()
        {
            Console.WriteLine(string.Format("-----TextNumMaX_numChange:{0}", DateTime.Now.ToString("HHmmss.fff")));
            // A typed maximum is a user window and an edit. The handler is detached so its own
            // write-back below does not run it again.
            IsAutoLevelSpan = false;
            IsSaved = false;
            TextNumMax.numChange -= TextNumMax_numChange;


            currentMaxNum = TextNumMax.Num;

            // The maximum may not fall below the accepted minimum. With a minimum of 25, a typed
            // 20 becomes 25.
            double tempSpan = currentMaxNum - bakMinNum;
            if (tempSpan < 0)
            {
                currentMaxNum = bakMinNum;
            }

            TextNumMax.Num = (float)currentMaxNum;

            bakMaxNum = currentMaxNum;

            // A maximum above the slider's range widens the range, so the upper thumb ends at 100.
            double spanS = (Common.SetTemp((float)currentMaxNum) - bakRangSliderMaxValue);
            if (spanS > 0)
            {
                bakRangSliderMaxValue = Common.SetTemp((float)currentMaxNum);
            }
            RangeSliderUpdate();
            TextNumMax.numChange += TextNumMax_numChange;
            
        }

        private void TextNumMin_numChange()
        {
            Console.WriteLine(string.Format("-----TextNumMin_numChange:{0}", DateTime.Now.ToString("HHmmss.fff")));
            // This mirrors the maximum handler: it is an edit, and the handler is detached during
            // the write-back.
            IsAutoLevelSpan = false;
            IsSaved = false;
            TextNumMin.numChange -= TextNumMin_numChange;



            currentMinNum = TextNumMin.Num;

            // The minimum may not exceed the accepted maximum. With a maximum of 40, a typed 50
            // becomes 40.
            double tempSpan = bakMaxNum - currentMinNum;
            if (tempSpan < 0)
            {
                currentMinNum = bakMaxNum;
            }

            TextNumMin.Num = (float)currentMinNum;
            bakMinNum = currentMinNum;


            // A minimum below the slider's range lowers the range's floor.
            double spanS = (Common.SetTemp((float)currentMinNum) - bakRangSliderMinValue);
            if (spanS < 0)
            {
                bakRangSliderMinValue = Common.SetTemp((float)currentMinNum);
            }
            RangeSliderUpdate();
            TextNumMin.numChange += TextNumMin_numChange;
        }

        /// <summary>
        /// 更新ＲａｎｇｅＳｌｉｄｅｒ
        /// </summary>
        private void RangeSliderUpdate()
        {
            // Nothing happens when the slider range is empty or inverted, which also avoids
            // dividing by a zero span.
            if (bakRangSliderMaxValue > bakRangSliderMinValue)
            {
                double span = bakRangSliderMaxValue - bakRangSliderMinValue;

                // The thumbs are placed at the window ends as percentages of the slider range,
                // clamped to 0..100. For a range of 20..45 and a window of 25..40, they land at 20
                // and 80.
                double LowerSpan = Common.SetTemp((float)currentMinNum) - bakRangSliderMinValue;

                double UpperSpan = Common.SetTemp((float)currentMaxNum) - bakRangSliderMinValue;
                double LowerSpanPec = LowerSpan / span;
                double UpperSpanPec = UpperSpan / span;

                rangeSlider.LowerValue = LowerSpanPec * 100 < 0 ? 0 : LowerSpanPec * 100;
                rangeSlider.UpperValue = UpperSpanPec * 100 > 100 ? 100 : UpperSpanPec * 100;

                float max = Common.SetTemp(TextNumMax.Num);
                float min = Common.SetTemp(TextNumMin.Num);

                // Only a user window is written to the library, in library units. In automatic
                // mode the library keeps its own level and span.
                if (IsAutoLevelSpan == false)
                {
                    Console.WriteLine(string.Format("-----RangeSliderUpdate:ID:{0}max{1},{2}", System.Threading.Thread.CurrentThread.ManagedThreadId, max, DateTime.Now.ToString("HHmmss.fff")));
                    irPic.IRImageLibrary.SetLevel_Span(min, max);
                }


                SetLabelColorSpan();
            }
        }

        private void btn_Auto_Click(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke called from the UI thread runs the block at once. The library
            // returns to its default level and span.
            this.Dispatcher.Invoke(new Action(() =>
            {
                IsAutoLevelSpan = true;
                irPic.IRImageLibrary.DefaultLevel_Span();
                // The slider range and both boxes are set to the image's own range, so the thumbs
                // go to 0 and 100. The boxes are detached while this happens, so the write does
                // not count as a typed window.
                bakRangSliderMaxValue = irPic.IRImageLibrary.MaxTempHead();
                bakRangSliderMinValue = irPic.IRImageLibrary.MinTempHead();


                currentMaxNum = Common.GetTemp((float)bakRangSliderMaxValue);
                currentMinNum = Common.GetTemp((float)bakRangSliderMinValue);


                bakMaxNum = currentMaxNum;
                bakMinNum = currentMinNum;

              
                TextNumMax.numChange -= TextNumMax_numChange;
                TextNumMin.numChange -= TextNumMin_numChange;
                TextNumMax.Num = (float)currentMaxNum;
                TextNumMin.Num = (float)currentMinNum;
                // IsAutoLevelSpan is already true here, so RangeSliderUpdate only repaints the
                // colour bar.
                RangeSliderUpdate();
                TextNumMax.numChange += TextNumMax_numChange;
                TextNumMin.numChange += TextNumMin_numChange;

            }));
            // Only the button is an edit; the page itself calls this to show the automatic window.
            if (sender != null)
            {
                IsSaved = false;
            }
        }


        private void color_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // The temperature under the pointer is interpolated between the two boxes by the
            // pointer's height. With a minimum of 20, a maximum of 40, a bar 200 high and y at 50,
            // it shows 25.0.
            System.Windows.Point p = e.GetPosition(color);
            PopupColor1.IsOpen = true;
            // The popup is placed 25 pixels above the pointer.
            PopupColor1.PlacementRectangle = new Rect(0, p.Y - 25, 100, 100);

            double showtemp = TextNumMin.Num + (TextNumMax.Num - TextNumMin.Num) * (p.Y / color.ActualHeight);
            lblColor1.Content = string.Format("{0} {1}", showtemp.ToString("F1"), TextNumMin.Unit);
        }

        private void color_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // This closes the popup that color_MouseMove opened.
            PopupColor1.IsOpen = false;
        }

    }
}
