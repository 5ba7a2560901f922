/*
 * Hosts one infrared video or recorded clip in a WPF page. An IRVideoPictureBox, built in
 * Page_Loaded and placed in a Windows Forms host, renders the frames. The page keeps the
 * measurement list, parameter boxes, colour-scale range, isotherm analysis and ZedGraph charts in
 * step with it. Each good frame refreshes the automatic colour span, rewrites every list row from
 * its drawn object and appends samples to any live monitor curves; at most every 40 ms it also
 * redraws the charts through the dispatcher. Drawn objects and rows are linked by the object's Key
 * stored as the row's Index, and monitor curves are found again by their label text. Values shown
 * in boxes pass through Common.GetTemp and go back to the library through Common.SetTemp, and most
 * handlers read irPic, so they rely on Page_Loaded having run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms.Integration;
using ZedGraph;
using System.Windows.Forms;

using DBUtility;

using System.Threading.Tasks;
using System.Timers;
using IRImageView;
using IRImageView.DrawIRObj;
using IRMeterLibrary;

using Color = System.Drawing.Color;
using ContextMenu = System.Windows.Forms.ContextMenu;
using MessageBox = System.Windows.MessageBox;
using MessageBoxOptions = System.Windows.MessageBoxOptions;
using Timer = System.Timers.Timer;
using ToolTip = System.Windows.Controls.ToolTip;
using Button = System.Windows.Controls.Button;
using RadioButton = System.Windows.Controls.RadioButton;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;


namespace TelmeRa
{
    /// <summary>
    /// PageVideo.xaml 的交互逻辑
    /// </summary>
    public partial class PageVideo : Page
    {
        /// <summary>
        /// Raised by TextNum1_numChange when an ordinary editable cell of a list row changes.
        /// Page_Loaded subscribes PageVideo_textNumChange, which reapplies that row's parameters to
        /// its object.
        /// </summary>
        public delegate void TextNumChange(object sender);
        public event TextNumChange textNumChange;
        /// <summary>
        /// Raised for the reflected-temperature cell of a row. Page_Loaded routes it to
        /// PageVideo_textNumReflChange, which does the same work per object kind.
        /// </summary>
        public delegate void TextNumReflChange(object sender);
        public event TextNumReflChange textNumReflChange;

        /// <summary>
        /// The picture box hosted in wifIR. It stays null until Page_Loaded builds it, so every
        /// handler that reads it depends on the page having loaded.
        /// </summary>
        public IRVideoPictureBox irPic;
        /// <summary>
        /// Right-click menu for the image with save, copy and temperature export. SetModeMJPG
        /// removes it from the picture box and SetModeCamera puts it back.
        /// </summary>
        ContextMenu cmCopy;
        /// <summary>
        /// Image-wide measurement parameters read once after loading. TextNumEmiss_numChange starts
        /// every change from this set, and both restore buttons fall back to it.
        /// </summary>
        public IR160struct._IR_Para_Setup Back_IRPara;

        /// <summary>
        /// Ends of the colour-scale slider in library temperatures. Slider values are percentages
        /// from 0 to 100 between these two ends. The manual limit handlers widen an end when a
        /// typed value falls outside it, and btn_Auto_Click resets both to the head range.
        /// </summary>
        public double bakRangSliderMaxValue;
        public double bakRangSliderMinValue;

        



        /// <summary>
        /// Passed to the picture box in Page_Loaded together with VideoType. VideoType also decides
        /// which playback and recording buttons are shown.
        /// </summary>
        public string FileName { get; set; }
        public IRVideoPictureBox.VideoTypeEnum VideoType { get; set; }
        /// <summary>
        /// Palette number that was in force before an analysis mode switched the picture box to
        /// grey; the three analysis buttons store it here.
        /// </summary>
        public int ColorType = 0;
        /// <summary>
        /// Cleared by most edits to drawn objects, display mode or palette. Only btnSave_Click sets
        /// it back.
        /// </summary>
        public bool IsSaved = true;

        public List<IRDrawBaseObj> Back_IRObj = new List<IRDrawBaseObj>();

        /// <summary>
        /// True while the colour span follows each frame. IrPic_IrRawEvent then calls
        /// btn_Auto_Click for every good frame. Typing in either limit box clears it, and
        /// RangeSliderUpdate then sends the manual span to the library.
        /// </summary>
        public bool IsAutoLevelSpan = true;
        /// <summary>
        /// Current upper and lower colour limits in the display unit, as written to TextNumMax and
        /// TextNumMin.
        /// </summary>
        public double currentMaxNum;
        public double currentMinNum;
        /// <summary>
        /// Last accepted limits in the display unit. Each limit handler clamps against the other's
        /// stored value, so the upper limit never drops below the lower.
        /// </summary>
        public double bakMaxNum;
        public double bakMinNum;


        /// <summary>
        /// True while live monitoring appends one sample per good frame to the monitor curves.
        /// </summary>
        private bool IsMonitoring = false;
        /// <summary>
        /// The 40 ms check in IrPic_IrRawEvent compares against this value, which caps chart
        /// redraws at about 25 a second.
        /// </summary>
        public DateTime lastUiUpdateTime = DateTime.Now;       //上次温度更新时间
        /// <summary>
        /// Start of the current monitoring run. The time axis falls back to it once samples run
        /// past the first window.
        /// </summary>
        public DateTime StartTime = DateTime.Now;

        private int thumbCount;

        private List<LineItem> monitorCurve;

        /// <summary>
        /// False while a monitoring run holds data not yet exported. A new run then asks before the
        /// curves are cleared.
        /// </summary>
        public bool IsSaveZedData = true;

        /// <summary>
        /// Hover tip over the monitor chart; ZedMonitor_MouseLeave closes it.
        /// </summary>
        ToolTip tootip = new ToolTip(); //鼠标悬浮

        /// <summary>
        /// Gates the AxisChange and Refresh calls for the monitor chart in IrPic_IrRawEvent.
        /// Stopping a run clears it, so the chart stays as it stands.
        /// </summary>
        private bool isZedMonitorUpdate = true;

        /// <summary>
        /// Path of the last snapshot or recording, shown in the save tip popup.
        /// </summary>
        public string LastSavePath = "";
        /// <summary>
        /// One-shot timer that closes the save tip popup three seconds after a save.
        /// </summary>
        public Timer SaveTipsTimer = new Timer();

        public PageVideo(IRVideoPictureBox.VideoTypeEnum type, string filename)
        {
            // Only labels, chart events and the timer are set up here. The picture box and
            // everything that reads it wait for Page_Loaded.
            InitializeComponent();

            lblPixel.Text = "Pixel";
            // The axis caption follows the configured unit; any other unit leaves the XAML text
            // unchanged.
            switch (Common.TempUnit)
            {
                case "°C": lblTempAxis.Text = "T[°C]"; break;
                case "°F": lblTempAxis.Text = "T[°F]"; break;
                case "K": lblTempAxis.Text = "T[K]"; break;
                default: break;
            }
            Common.InitZedGraphInrush(zedMonitor);
            zedMonitor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.zedMonitor_MouseMove);
            zedMonitor.MouseLeave += ZedMonitor_MouseLeave;

            VideoType = type;
            FileName = filename;

            // AutoReset false makes each Start a single 3000 ms countdown, and every save restarts
            // it.
            SaveTipsTimer.Interval = 3000;
            SaveTipsTimer.AutoReset = false;
            SaveTipsTimer.Elapsed += SaveTipsTimer_Elapsed;

            // PressChanged reports which thumb is pressed, so the popup can show that thumb's
            // temperature.
            rangeSlider.PressChanged += RangeSlider_PressChanged;
        }

        private void rangeSlider_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine("rangeSlider_MouseLeave");
            PopupRange.IsOpen = false;
        }

        private void RangeSlider_PressChanged(object sender, EventArgs e)
        {
            // The sender carries the thumb index rather than the control: 0 is the lower thumb and
            // any other value the upper thumb.
            var thumbIndex = (int)sender;
            System.Windows.Point p = Mouse.GetPosition(rangeSlider);

            PopupRange.IsOpen = true;
            // The popup follows the pointer horizontally along the slider.
            PopupRange.PlacementRectangle = new Rect(p.X, 0, 100, 100);

            float min = (float)bakRangSliderMinValue;
            float max = (float)bakRangSliderMaxValue;
            float interval = max - min;

            // Slider values are percentages of the backed-up range. With ends 20 and 40 and
            // LowerValue 25, lowerTemp is 20 + 20 × 0.25 = 25.
            float lowerTemp = (float)(min + interval * rangeSlider.LowerValue * 0.01);
            float upperTemp = (float)(min + interval * rangeSlider.UpperValue * 0.01);
            if (thumbIndex == 0)
            {
                // The value goes through Common.GetTemp with the "°C" argument and is rounded to
                // one decimal before the current unit is appended.
                lblRange.Content = string.Format("{0} {1}", Common.GetTemp(lowerTemp, "°C").ToString("F1"), Common.TempUnit);
            }
            else
            {
                lblRange.Content = string.Format("{0} {1}", Common.GetTemp(upperTemp, "°C").ToString("F1"), Common.TempUnit);
            }
        }

        private void SaveTipsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {


            // Elapsed runs on a timer thread, so the popup is closed through the page's
            // dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                PopupSaveTips.IsOpen = false;
                Console.WriteLine("SaveTipsTimer_Elapsed:" + DateTime.Now.ToString());
            }));
        }

        /// <summary>
        /// Zed鼠标移入移出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZedMonitor_MouseLeave(object sender, EventArgs e)
        {
            tootip.IsOpen = false;
        }


        /// <summary>
        /// 视频模式帧错误
        /// </summary>
        /// <returns></returns>
        private void IrPic_IrBadRawEvent()
        {
            // Raised by the picture box for a frame it cannot use. VModeWindowShowing lets only
            // the first bad frame of a run open the notice window, and the next good frame in
            // IrPic_IrRawEvent closes it.
            Console.WriteLine("IrPic_IrBadRawEvent");
            if (VModeWindowShowing == false)
            {
                VModeWindowShowing = true;
                this.Dispatcher.Invoke(new Action(() =>
                {

                    MainWindow mainWindow = null;
                    // Walks up the visual tree to the hosting MainWindow so that window can own
                    // and centre the notice. The same walk appears in SaveData and
                    // BtnCloseImg_Click.
                    DependencyObject PageParentWindow = VisualTreeHelper.GetParent(this);
                    while (!(PageParentWindow is MainWindow) && PageParentWindow != null) { PageParentWindow = VisualTreeHelper.GetParent(PageParentWindow); }
                    mainWindow = (PageParentWindow as MainWindow);

                    VModeWindow = new MsgWindow2();
                    VModeWindow.Owner = mainWindow;
                    VModeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    VModeWindow.lblTips.Text = FindResource("lblVideoNotSup") as string;
                    VModeWindow.Show();
                }));
            }
        }

        /// <summary>
        /// Notice window opened on a bad frame and closed on the next good one; VModeWindowShowing
        /// records whether it is open.
        /// </summary>
        MsgWindow2 VModeWindow;
        bool VModeWindowShowing = false;

        /// <summary>
        /// 视频模式帧正常
        /// </summary>
        /// <returns></returns>
        private void IrPic_IrRawEvent()
        {
            // Each good frame first closes the bad-frame notice if it is open. It then refreshes
            // the span, the list, the monitor curves and the charts in that order, so the monitor
            // samples read rows already rewritten from this frame.
            if (VModeWindowShowing == true)
            {
                VModeWindowShowing = false;
                this.Dispatcher.Invoke(new Action(() =>
                {
                    VModeWindow.Close();
                }));
            }
            // In automatic mode the colour span is recomputed from every frame.
            if (IsAutoLevelSpan == true)
            {
                btn_Auto_Click(null, new RoutedEventArgs());
            }
            UpdataListViewDataAll();
            if (IsMonitoring == true)
            {
                var now = DateTime.Now;
                var nowTime = new XDate(now);
                // Rows carry their temperatures as text with a unit suffix, so each sample is
                // parsed back after stripping Common.TempUnit. setListViewItem must keep that
                // format for the parse to succeed.
                ObservableCollection<ListViewData> ItemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
                if (ItemsSource != null)
                {
                    foreach (ListViewData data in ItemsSource)
                    {
                        if (data.Monitor == true)
                        {
                            data.MonitorDatas.MaxTemp.Add(double.Parse(data.MaxTemp.Replace(Common.TempUnit, "")));
                            data.MonitorDatas.MinTemp.Add(double.Parse(data.MinTemp.Replace(Common.TempUnit, "")));
                            data.MonitorDatas.AvgTemp.Add(double.Parse(data.AvgTemp.Replace(Common.TempUnit, "")));

                            // Type codes 1 to 4 pick the curves that btn_StartEndZedData_Checked
                            // created under the same codes. They are found by label: the row name
                            // alone, the name plus " Max" and " Min", or the name plus " Δ" for
                            // max minus min.
                            switch (data.Type)
                            {
                                case 1:
                                    var monitorPointMax = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name));
                                    (monitorPointMax.Points as PointPairList).Add(nowTime, double.Parse(data.MaxTemp.Replace(Common.TempUnit, "")));
                                    break;
                                case 2:
                                    var monitorLineMax = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name + " Max"));
                                    (monitorLineMax.Points as PointPairList).Add(nowTime, double.Parse(data.MaxTemp.Replace(Common.TempUnit, "")));

                                    var monitorLineMin = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name + " Min"));
                                    (monitorLineMin.Points as PointPairList).Add(nowTime, double.Parse(data.MinTemp.Replace(Common.TempUnit, "")));
                                    break;
                                case 3:
                                    var monitorRectMax = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name + " Max"));
                                    (monitorRectMax.Points as PointPairList).Add(nowTime, double.Parse(data.MaxTemp.Replace(Common.TempUnit, "")));

                                    var monitorRectMin = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name + " Min"));
                                    (monitorRectMin.Points as PointPairList).Add(nowTime, double.Parse(data.MinTemp.Replace(Common.TempUnit, "")));
                                    break;
                                case 4:
                                    // Example: MaxTemp "36.5°C" and MinTemp "30.0°C" add a point
                                    // of 6.5 at the current time.
                                    var monitorDiff = (LineItem)(zedMonitor.GraphPane.CurveList.Find(o => o.Label.Text == data.Name + " Δ"));
                                    (monitorDiff.Points as PointPairList).Add(nowTime, double.Parse(data.MaxTemp.Replace(Common.TempUnit, "")) - double.Parse(data.MinTemp.Replace(Common.TempUnit, "")));
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Once the newest X of the first curve passes the axis maximum, the axis
                    // minimum is pinned at StartTime and ZedGraph picks the maximum, so the view
                    // grows to cover the whole run.
                    if (zedMonitor.GraphPane.CurveList.Count > 0 && (zedMonitor.GraphPane.CurveList[0].Points[zedMonitor.GraphPane.CurveList[0].Points.Count - 1].X) > zedMonitor.GraphPane.XAxis.Scale.Max)
                    {
                        zedMonitor.GraphPane.XAxis.Scale.Min = new XDate(StartTime);
                        zedMonitor.GraphPane.XAxis.Scale.MaxAuto = true;
                    }
                }
            }

            // Chart work runs on the dispatcher and only when 40 ms have passed since the last
            // redraw. With frames 10 ms apart, three of every four skip the redraw.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (lastUiUpdateTime.AddMilliseconds(40) < DateTime.Now)
                {
                    lastUiUpdateTime = DateTime.Now;
                    if (isZedMonitorUpdate)
                    {
                        zedMonitor.AxisChange();
                        zedMonitor.Refresh();
                    }
                    // The object chart is redrawn even when monitoring is off, so it follows the
                    // latest frame.
                    UpdataZedGraph();
                }
            }));

            // The colour statistics view is refreshed on every good frame, outside the 40 ms
            // throttle.
            colorView1.UpdataColor();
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
                // Each built-in ZedGraph menu item is found by its fixed Name, and its text is
                // replaced with the localised resource whose key is that name prefixed with Z.
                // Items with other names keep their text.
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


        private void ZedMonitor_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, System.Drawing.Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            foreach (var i in menuStrip.Items)
            {
                // Same localisation as for the object chart, but on the monitor chart every known
                // item is hidden except undo_all.
                ToolStripMenuItem item = (ToolStripMenuItem)i;
                switch (item.Name)
                {
                    case "copied_to_clip":
                        item.Text = FindResource("Zcopied_to_clip").ToString();
                        item.Visible = false;
                        break;
                    case "copy":
                        item.Text = FindResource("Zcopy").ToString();
                        item.Visible = false;
                        break;
                    case "page_setup":
                        item.Text = FindResource("Zpage_setup").ToString();
                        item.Visible = false;
                        break;
                    case "print":
                        item.Text = FindResource("Zprint").ToString();
                        item.Visible = false;
                        break;
                    case "save_as":
                        item.Text = FindResource("Zsave_as").ToString();
                        item.Visible = false;
                        break;
                    case "set_default":
                        item.Text = FindResource("Zset_default").ToString();
                        item.Visible = false;
                        break;
                    case "show_val":
                        item.Text = FindResource("Zshow_val").ToString();
                        item.Visible = false;
                        break;
                    case "title_def":
                        item.Text = FindResource("Ztitle_def").ToString();
                        item.Visible = false;
                        break;
                    case "undo_all":
                        item.Text = FindResource("Zundo_all").ToString();

                        break;
                    case "unpan":
                        item.Text = FindResource("Zunpan").ToString();
                        item.Visible = false;
                        break;
                    case "unzoom":
                        item.Text = FindResource("Zunzoom").ToString();
                        item.Visible = false;
                        break;
                    case "x_title_def":
                        item.Text = FindResource("Zx_title_def").ToString();
                        item.Visible = false;
                        break;
                    case "y_title_def":
                        item.Text = FindResource("Zy_title_def").ToString();
                        item.Visible = false;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 同步配置参数设置
        /// </summary>
        public void SyncSetting()
        {
            // Reapplies the shared settings after they change. Unit, colours and label switches go
            // to the picture box first. Then the colour span is reset, and every row, parameter
            // box and analysis bound is rewritten in the new unit.
            irPic.PenLineWidth = Common.BrushWidth;
            switch (Common.TempUnit)
            {
                case "°C":
                    irPic.IrTempType = TempType.Celsius;
                    break;
                case "K":
                    irPic.IrTempType = TempType.Kelvin;
                    break;
                case "°F":
                    irPic.IrTempType = TempType.Fahrenheit;
                    break;
                default:
                    irPic.IrTempType = TempType.Celsius;
                    break;
            }

            irPic.MaxTempColor = System.Drawing.ColorTranslator.FromHtml(Common.MaxTempColor);
            irPic.MinTempColor = System.Drawing.ColorTranslator.FromHtml(Common.MinTempColor);
            irPic.DrawIRRecColor = System.Drawing.ColorTranslator.FromHtml(Common.BorderColor);
            irPic.DoubleLock = false;
            irPic.ShowTemp = Common.ShowTemp;
            irPic.ShowDefaulGlobal = true;
            irPic.ShowRectMaxTemp = Common.ShowMaxTemp;
            irPic.ShowRectMinTemp = Common.ShowMinTemp;
            // The colour scale and its axis are shown again in the new unit.
            TextNumMax.Unit = Common.TempUnit;
            TextNumMin.Unit = Common.TempUnit;
            lblTempAxis.Text = "T[" + Common.TempUnit + "]";
            // Resetting to automatic span refills the limit boxes in the new unit.
            btn_Auto_Click(null, new RoutedEventArgs());

            // Reads the parameters now in the library rather than the load-time backup, so the
            // boxes show edits already applied.
            IR160struct._IR_Para_Setup irPara = irPic.IRImageLibrary.IrParaSetupAll();

            UpdataListViewDataAll();

            TextNumEmiss.Num = irPara.Emiss;
            TextNum2.Unit = Common.TempUnit;
            TextNum2.Num = Common.GetTemp(irPara.Env);
            TextNum3.Unit = Common.TempUnit;
            TextNum3.Num = Common.GetTemp(irPara.Reflec);
            // Humidity is held as a fraction and shown as a percentage: 0.65 shows as 65.
            TextNum4.Num = irPara.Humid * 100f;
            TextNum5.Unit = Common.LengthUnit;
            TextNum5.Num = Common.GetLength(irPara.Dist);

            // The header's flag bytes and serial number are shown with trailing NUL padding
            // removed and one fixed character replaced by a space.
            lbl1.Content = irPic.IRImageLibrary.byte2str(irPic.IRImageLibrary.FilePara.Flag).Replace('\xF8F5', ' ').TrimEnd('\0');
            lbl2.Content = irPic.IRImageLibrary.FilePara.Serial_Num.Replace('\xF8F5', ' ').TrimEnd('\0');
            lbl3.Content = irPic.IRImageLibrary.FilePara.IR_Width + "*" + irPic.IRImageLibrary.FilePara.IR_Height;
            // A Version that cannot be read shows as "---" and does not stop the refresh.
            try
            {
                lbl5.Content = irPic.IRImageLibrary.FilePara.Version.ToString().Trim();
            }
            catch
            {
                lbl5.Content = "---";
            }

            // The change handlers are detached while the bounds are rewritten, so the intermediate
            // values do not reach the isotherm view. They are reattached afterwards.
            minAnalysis1.numChange -= minAnalysis1_NumChange;
            maxAnalysis1.numChange -= maxAnalysis1_NumChange;
            minAnalysis1.Unit = Common.TempUnit;
            maxAnalysis1.Unit = Common.TempUnit;
            minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
            maxAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            minAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
            // The upper box's floor sits 0.05 above the region minimum, so the two thresholds
            // cannot meet.
            maxAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp + 0.05f);
            minAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            maxAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
            minAnalysis1.numChange += minAnalysis1_NumChange;
            maxAnalysis1.numChange += maxAnalysis1_NumChange;
            // Isotherm entries 0 and 1 are reset to disabled and transparent between the new
            // bounds. The colour view's update event is detached meanwhile, so the reset does not
            // echo back into the boxes.
            colorView1.onIrEqualTempUpdata -= colorView_onIrEqualTempUpdata;
            colorView1.UpataEqualTemp(0, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
            colorView1.UpataEqualTemp(1, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
            colorView1.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
            UpdataZedGraph();
        }

        private void cmCopy_Popup(object sender, EventArgs e)
        {
        }

        private void SaveData(object sender, EventArgs e)
        {
            // Exports the temperature of every pixel of the current frame as a table with one row
            // per image row and one column per image column. Each cell holds the display-unit
            // value to one decimal plus the unit.
            SaveFileDialog sf = new SaveFileDialog();
            sf.Filter = "*.xlsx|*.xlsx|*.csv|*.csv|*.txt|*.txt";
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                #region 后台保存

                MainWindow mainWindow = null;
                DependencyObject PageParentWindow = VisualTreeHelper.GetParent(this);
                while (!(PageParentWindow is MainWindow) && PageParentWindow != null) { PageParentWindow = VisualTreeHelper.GetParent(PageParentWindow); }
                mainWindow = (PageParentWindow as MainWindow);

                ProgressWin pro = new ProgressWin();
                pro.Owner = mainWindow;
                pro.ShowInTaskbar = false;
                pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                // The file name, library and size are captured before the task starts, so the
                // background work does not read the dialog or the control later.
                string file = sf.FileName;
                IrImageLibrary irImage = irPic.IRImageLibrary;
                int width = irImage.IrImage.Width;
                int height = irImage.IrImage.Height;
                Task.Factory.StartNew(() =>
                {
                    DataTable dt = new DataTable("");
                    for (int i = 0; i < width; i++)
                    {
                        dt.Columns.Add(new DataColumn());
                    }
                    for (int y = 0; y < height; y++)
                    {
                        // Progress is the share of rows done: with 240 rows, row 120 sets 50.
                        this.Dispatcher.BeginInvoke(new Action(() => { pro.testPro.Value = y * 100.0 / height; }));
                        DataRow dataRow = dt.NewRow();
                        for (int x = 0; x < width; x++)
                        {
                            float temp = irImage.getPointTemp(x, y);
                            dataRow[x] = Common.GetTemp(temp).ToString("F1") + Common.TempUnit;
                        }
                        dt.Rows.Add(dataRow);
                    }
                    // FilterIndex is one-based and follows the filter string: 1 is xlsx, 2 is csv
                    // and 3 is txt.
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
                    this.Dispatcher.BeginInvoke(new Action(() => { pro.Close(); }));
                }).ContinueWith(t => this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A failed export, such as a locked file, closes the progress window too and says why.
                    pro.Close();
                    MessageBox.Show(t.Exception.InnerException.Message);
                })), TaskContinuationOptions.OnlyOnFaulted);
                // ShowDialog blocks here until the task or its fault continuation closes the
                // progress window.
                pro.ShowDialog();
                #endregion
            }
        }

        private void CopyImg(object sender, EventArgs e)
        {
            // Copies what the image control shows to the clipboard, cut down to the area the image
            // occupies.
            try
            {
                #region 获取预览控件大小
                int imgWidth;
                int imgHeight;
                // The aspect ratio to crop to comes from the infrared frame. For the visible-only
                // view it comes from the visible image, or from the control itself when there is
                // none.
                switch (irPic.ImageShowType)
                {
                    case (BaseEditView.ImageShowTypeEnum.OnlyBtm):
                    case (BaseEditView.ImageShowTypeEnum.UserFusion):
                    case (BaseEditView.ImageShowTypeEnum.OverlyImage):
                        //方式1
                        imgWidth = irPic.IrImage.Width;
                        imgHeight = irPic.IrImage.Height;
                        break;
                    case (BaseEditView.ImageShowTypeEnum.OnlyTop):
                        //方式1
                        if (irPic.VisibleImage != null)
                        {
                            imgWidth = irPic.VisibleImage.Width;
                            imgHeight = irPic.VisibleImage.Height;
                        }
                        else
                        {
                            imgWidth = irPic.Width;
                            imgHeight = irPic.Height;
                        }
                        break;
                    default:
                        //方式1
                        imgWidth = irPic.IrImage.Width;
                        imgHeight = irPic.IrImage.Height;
                        break;

                }
                #endregion

                #region 获取原大小img
                // Letterbox crop. If the image is relatively wider than the control, the full
                // width is kept and a centred band of scaled height is taken; otherwise the full
                // height is kept with a centred band of scaled width. Example: a 320×240 image
                // (1.33) in a 600×300 control (2.0) keeps height 300, takes width 320×300/240 =
                // 400 and starts at x (600 − 400)/2 = 100.
                double scalImg = (double)imgWidth / imgHeight;
                int width = irPic.Width;
                int height = irPic.Height;
                double scal = (double)width / height;

                int imgNewWidth = 0;
                int imgNewHeight = 0;
                int edges = 0; //垂直边距

                if (scalImg > scal)
                {
                    imgNewWidth = irPic.Width - edges * 2;
                    imgNewHeight = imgHeight * imgNewWidth / imgWidth - edges * 2;

                    var drawn = new System.Drawing.Bitmap(irPic.Width, irPic.Height);
                    // The Windows Forms control paints itself into a full-size bitmap first, and
                    // the band is then copied into a 24-bit image.
                    irPic.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, irPic.Width, irPic.Height));
                    var image = new System.Drawing.Bitmap(imgNewWidth, imgNewHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                    //把原始图像绘制成上面所设置宽高的缩小图
                    g.DrawImage(drawn, new System.Drawing.Rectangle(0, 0, imgNewWidth, imgNewHeight), new System.Drawing.Rectangle(0, (irPic.Height - imgNewHeight) / 2, imgNewWidth, imgNewHeight), System.Drawing.GraphicsUnit.Pixel);
                    g.Dispose();
                    drawn.Dispose();
                    System.Windows.Forms.Clipboard.SetImage(image);
                    image.Dispose();
                }
                else
                {

                    imgNewHeight = irPic.Height - edges * 2;
                    imgNewWidth = imgWidth * imgNewHeight / imgHeight - edges * 2;

                    var drawn = new System.Drawing.Bitmap(irPic.Width, irPic.Height);
                    irPic.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, irPic.Width, irPic.Height));
                    var image = new System.Drawing.Bitmap(imgNewWidth, imgNewHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                    //把原始图像绘制成上面所设置宽高的缩小图
                    g.DrawImage(drawn, new System.Drawing.Rectangle(0, 0, imgNewWidth, imgNewHeight), new System.Drawing.Rectangle((irPic.Width - imgNewWidth) / 2, 0, imgNewWidth, imgNewHeight), System.Drawing.GraphicsUnit.Pixel);
                    g.Dispose();
                    drawn.Dispose();
                    System.Windows.Forms.Clipboard.SetImage(image);
                    image.Dispose();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure is shown in a message box and not raised, such as a zero-sized
                // control that makes the ratio or the bitmap impossible.
                MessageBox.Show(ex.Message);
            }
        }

        private void saveImg(object sender, EventArgs e)
        {
            // Same crop as CopyImg, saved as a JPEG to a file the user picks. The test is written
            // the other way round (<=) but picks the same branch for every pair of ratios.
            try
            {
                SaveFileDialog sf = new SaveFileDialog();
                sf.Filter = "*.jpg|*.jpg";
                if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    #region 获取预览控件大小
                    int imgWidth;
                    int imgHeight;
                    switch (irPic.ImageShowType)
                    {
                        case (BaseEditView.ImageShowTypeEnum.OnlyBtm):
                        case (BaseEditView.ImageShowTypeEnum.UserFusion):
                        case (BaseEditView.ImageShowTypeEnum.OverlyImage):
                            //方式1
                            imgWidth = irPic.IrImage.Width;
                            imgHeight = irPic.IrImage.Height;
                            break;
                        case (BaseEditView.ImageShowTypeEnum.OnlyTop):
                            //方式1
                            if (irPic.VisibleImage != null)
                            {
                                imgWidth = irPic.VisibleImage.Width;
                                imgHeight = irPic.VisibleImage.Height;
                            }
                            else
                            {
                                imgWidth = irPic.Width;
                                imgHeight = irPic.Height;
                            }
                            break;
                        default:
                            //方式1
                            imgWidth = irPic.IrImage.Width;
                            imgHeight = irPic.IrImage.Height;
                            break;
                    }
                    #endregion

                    #region 获取原大小img
                    double scalImg = (double)imgWidth / imgHeight;
                    int width = irPic.Width;
                    int height = irPic.Height;
                    double scal = (double)width / height;

                    int imgNewWidth = 0;
                    int imgNewHeight = 0;
                    int edges = 0; //垂直边距

                    if (scalImg <= scal)
                    {

                        imgNewHeight = irPic.Height - edges * 2;
                        imgNewWidth = imgWidth * imgNewHeight / imgHeight - edges * 2;

                        var drawn = new System.Drawing.Bitmap(irPic.Width, irPic.Height);
                        irPic.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, irPic.Width, irPic.Height));
                        var image = new System.Drawing.Bitmap(imgNewWidth, imgNewHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                        //把原始图像绘制成上面所设置宽高的缩小图
                        g.DrawImage(drawn, new System.Drawing.Rectangle(0, 0, imgNewWidth, imgNewHeight), new System.Drawing.Rectangle((irPic.Width - imgNewWidth) / 2, 0, imgNewWidth, imgNewHeight), System.Drawing.GraphicsUnit.Pixel);
                        g.Dispose();
                        drawn.Dispose();
                        image.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        image.Dispose();
                    }
                    else
                    {
                        imgNewWidth = irPic.Width - edges * 2;
                        imgNewHeight = imgHeight * imgNewWidth / imgWidth - edges * 2;

                        var drawn = new System.Drawing.Bitmap(irPic.Width, irPic.Height);
                        irPic.DrawToBitmap(drawn, new System.Drawing.Rectangle(0, 0, irPic.Width, irPic.Height));
                        var image = new System.Drawing.Bitmap(imgNewWidth, imgNewHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                        //把原始图像绘制成上面所设置宽高的缩小图
                        g.DrawImage(drawn, new System.Drawing.Rectangle(0, 0, imgNewWidth, imgNewHeight), new System.Drawing.Rectangle(0, (irPic.Height - imgNewHeight) / 2, imgNewWidth, imgNewHeight), System.Drawing.GraphicsUnit.Pixel);
                        g.Dispose();
                        drawn.Dispose();
                        image.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                        image.Dispose();
                    }

                    #endregion
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }



        public void GetControlImg(FrameworkElement frameworkElement)
        {
            // Renders a WPF element at its current ActualWidth and ActualHeight at 96 DPI and puts
            // the result on the clipboard.
            var width = (int)frameworkElement.ActualWidth;
            var height = (int)frameworkElement.ActualHeight;
            RenderTargetBitmap renderBitmap = new RenderTargetBitmap(width, height, 96d, 96d, PixelFormats.Pbgra32);

            renderBitmap.Render(frameworkElement);

            //用编码器生成图片  
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
            System.Windows.Clipboard.SetImage(renderBitmap);
        }



        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Plain files show the repeat and frame-step buttons and hide the slider grid. Packed
            // files show the recording and temperature statistics controls.
            switch (VideoType)
            {
                case IRVideoPictureBox.VideoTypeEnum.File:
                    GridSliderVideo.Visibility = Visibility.Hidden;
                    btnVideoRepeat.Visibility = Visibility.Visible;
                    btnVideoNext.Visibility = Visibility.Visible;
                    btnVideoPrevious.Visibility = Visibility.Visible;
                    break;
                case IRVideoPictureBox.VideoTypeEnum.FilePack:
                    btnSampling.Visibility = Visibility.Visible;
                    btnTempStats.Visibility = Visibility.Visible;
                    lineTempStats1.Visibility = Visibility.Visible;
                    lineTempStats2.Visibility = Visibility.Visible;
                    break;
            }


            // The thumbnail slider seeks the video. UpdataProgress detaches this handler while it
            // moves the slider, so playback does not seek itself.
            sliderVideoThumbProgress.sliderVideoProgress.ValueChanged += SliderVideoProgress_ValueChanged;

            this.textNumChange += new TextNumChange(PageVideo_textNumChange);
            this.textNumReflChange += new TextNumReflChange(PageVideo_textNumReflChange);

            // Created here with the type and file given to the constructor; Page_Loaded is
            // therefore where irPic first becomes usable.
            irPic = new IRVideoPictureBox(VideoType, FileName);
            irPic.Width = 200;
            irPic.Height = 200;

            irPic.PenLineWidth = Common.BrushWidth;

            wifIR.Child = irPic;
            // Packed files report progress, start, stop and thumbnails through events and are not
            // started here. Other types start playing at once.
            if (VideoType == IRVideoPictureBox.VideoTypeEnum.FilePack)
            {
                irPic.IrVideoProgressUpdata += IrPic_IrVideoProgressUpdata;
                irPic.IrVideoStartEnvnt += IrPic_IrVideoStartEnvnt;
                irPic.IrVideoStopEnvnt += IrPic_IrVideoStopEnvnt;
                irPic.IrVideoThumbnailEnvnt += IrPic_IrVideoThumbnailEnvnt;
            }
            else
            {
                irPic.Play();
            }

            // The drawing events keep the list in step: a finished drawing adds a row, a click
            // selects it, a move rewrites it and a delete removes it.
            irPic.onDrawClickObj += IrViewClickEvent;
            irPic.onDrawDeleteObj += IrViewDelEvent;
            irPic.onDrawMoveObj += IrViewMoveEvent;
            irPic.ondrawOverObj += ListViewAddData;
            irPic.MouseUp += IrImgMouseUp;
            irPic.MouseMove += IrPic_MouseMove;
            // The good and bad frame events drive the per-frame refresh and the bad-frame notice.
            irPic.IrRawEvent += IrPic_IrRawEvent;
            irPic.IrBadRawEvent += IrPic_IrBadRawEvent;

            colorView1.setIRLibrary(irPic);

            // If initialisation fails, the page closes itself through MainWindow and shows the
            // error resource. Everything in the else branch reads the library and runs only on
            // success.
            bool result = irPic.InitVideoControl(VideoType);
            if (result == false)
            {
                BtnCloseImg_Click(null, new RoutedEventArgs());
                string s = FindResource("msgError") as string;
                System.Windows.MessageBox.Show(s, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            else
            {
                // The isotherm analysis buttons are hidden when the library reports
                // EnableIrMapTemp.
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

                // Fusion zoom is shown as a percentage: a factor of 1.2 shows as 120.
                txtFusion.Num = irPic.ZoomVisibleImage * 100;
                txtFusion.numChange += txtFusion_numChange;
                // Without a visible image only the infrared view applies. The visible, fusion and
                // picture-in-picture buttons and the transparency slider are hidden.
                if (irPic.VisibleImage == null)
                {
                    btnVisible.Visibility = Visibility.Hidden;
                    btnFusion.Visibility = Visibility.Hidden;
                    btnPIP.Visibility = Visibility.Hidden;
                    slider.Visibility = Visibility.Hidden;
                }

                // Unlike SyncSetting, an unknown unit here leaves the picture box's temperature
                // type as it was.
                switch (Common.TempUnit)
                {
                    case "°C":
                        irPic.IrTempType = TempType.Celsius;
                        break;
                    case "K":
                        irPic.IrTempType = TempType.Kelvin;
                        break;
                    case "°F":
                        irPic.IrTempType = TempType.Fahrenheit;
                        break;
                }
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

                try
                {
                    // The voice and text buttons are hidden when the file carries no audio or an
                    // empty user string. Any error while reading them leaves both buttons visible.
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


                // The colour slider's ends start at the library's head maximum and minimum.
                bakRangSliderMaxValue = irPic.IRImageLibrary.MaxTempHead();
                bakRangSliderMinValue = irPic.IRImageLibrary.MinTempHead();

                TextNumMax.Unit = Common.TempUnit;
                TextNumMin.Unit = Common.TempUnit;

                minAnalysis1.Unit = Common.TempUnit;
                maxAnalysis1.Unit = Common.TempUnit;
                minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
                maxAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
                minAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp);
                maxAnalysis1.MinNum = Common.GetTemp(irPic.IRImageLibrary.RectMinTemp + 0.05f);
                minAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
                maxAnalysis1.MaxNum = Common.GetTemp(irPic.IRImageLibrary.RectMaxTemp);
                // The handlers are attached only after Num, MinNum and MaxNum are set, so the
                // initial values raise no analysis update.
                minAnalysis1.numChange += minAnalysis1_NumChange;
                maxAnalysis1.numChange += maxAnalysis1_NumChange;

                // Two isotherm entries are created disabled. Entry 0 is the one the analysis
                // controls drive; this page only ever resets entry 1, here and in SyncSetting.
                colorView1.onIrEqualTempUpdata += colorView_onIrEqualTempUpdata;
                colorView1.AddEqualTemp(new EqualTempObj());
                colorView1.UpataEqualTemp(0, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);
                colorView1.AddEqualTemp(new EqualTempObj());
                colorView1.UpataEqualTemp(1, false, Common.SetTemp(minAnalysis1.Num), Common.SetTemp(maxAnalysis1.Num), System.Windows.Media.Colors.Transparent, EqualTempObj.EqualMode.Between);


                // Menu items are reached by position, so their order (save image, copy image,
                // export temperatures) must match the handlers attached to them.
                cmCopy = new ContextMenu();
                cmCopy.MenuItems.Add(FindResource("menuItemSave").ToString());
                cmCopy.MenuItems[0].Click += new EventHandler(saveImg);
                cmCopy.MenuItems.Add(FindResource("menuItemCopy").ToString());
                cmCopy.MenuItems[1].Click += new EventHandler(CopyImg);
                cmCopy.MenuItems.Add(FindResource("menuItemSaveData").ToString());
                cmCopy.MenuItems[2].Click += new EventHandler(SaveData);
                cmCopy.Popup += new EventHandler(cmCopy_Popup);
                irPic.ContextMenu = cmCopy;

                // The object chart's menu is localised whenever it is built. The monitor chart's
                // menu is trimmed to undo by ZedMonitor_ContextMenuBuilder.
                zedGraphControl.IsShowCopyMessage = false;
                zedGraphControl.ContextMenuBuilder += ZedGraphControl_ContextMenuBuilder;

                //右键菜单
                zedMonitor.IsShowContextMenu = true;
                zedMonitor.ContextMenuBuilder += ZedMonitor_ContextMenuBuilder;

                // The load-time parameters are kept as the backup that both restore buttons return
                // to.
                Back_IRPara = irPic.IRImageLibrary.IrParaSetupAll();

                UpdataListViewDataAll();

                TextNumEmiss.Num = Back_IRPara.Emiss;
                TextNum2.Unit = Common.TempUnit;
                TextNum2.Num = Common.GetTemp(Back_IRPara.Env);
                TextNum3.Unit = Common.TempUnit;
                TextNum3.Num = Common.GetTemp(Back_IRPara.Reflec);
                TextNum4.Num = Back_IRPara.Humid * 100f;
                TextNum5.Unit = Common.LengthUnit;
                TextNum5.Num = Common.GetLength(Back_IRPara.Dist);

                // All five parameter boxes share one handler, which rebuilds the whole parameter
                // set from their current values.
                TextNumEmiss.numChange += TextNumEmiss_numChange;
                TextNum2.numChange += TextNumEmiss_numChange;
                TextNum3.numChange += TextNumEmiss_numChange;
                TextNum4.numChange += TextNumEmiss_numChange;
                TextNum5.numChange += TextNumEmiss_numChange;
                // The display-mode radio button matching the picture box's current mode is
                // checked. Those Checked handlers change the mode only if it differs, so this does
                // not mark the page unsaved.
                switch (irPic.ImageShowType)
                {
                    case BaseEditView.ImageShowTypeEnum.OnlyBtm:
                        btnIR.IsChecked = true;
                        break;
                    case BaseEditView.ImageShowTypeEnum.OnlyTop:
                        btnVisible.IsChecked = true;
                        break;
                    case BaseEditView.ImageShowTypeEnum.UserFusion:
                        btnFusion.IsChecked = true;
                        break;
                    case BaseEditView.ImageShowTypeEnum.OverlyImage:
                        btnPIP.IsChecked = true;
                        break;
                }

                lbl1.Content = irPic.IRImageLibrary.byte2str(irPic.IRImageLibrary.FilePara.Flag).Replace('\xF8F5', ' ').TrimEnd('\0');
                lbl2.Content = irPic.IRImageLibrary.FilePara.Serial_Num.Replace('\xF8F5', ' ').TrimEnd('\0');
                lbl3.Content = irPic.IRImageLibrary.FilePara.IR_Width + "*" + irPic.IRImageLibrary.FilePara.IR_Height;
                try
                {
                    lbl5.Content = irPic.IRImageLibrary.FilePara.Version.ToString().Trim();
                }
                catch
                {
                    lbl5.Content = "---";
                }
            }


        }








        /// <summary>
        /// 修改发射率
        /// </summary>
        private void TextNumEmiss_numChange()
        {
            // Starts from the load-time backup and overwrites all five fields from the boxes, so a
            // change in any one box applies the values of all five.
            IR160struct._IR_Para_Setup irPara = Back_IRPara;

            // Distance is rounded to two decimals by adding 0.0001 and formatting: 1.005 becomes
            // 1.0051, then "1.01". The result is converted from the display length unit to metres.
            irPara.Dist = Common.GetLength(float.Parse((TextNum5.Num + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
            // The humidity box is a percentage: 65 becomes 0.65.
            irPara.Humid = TextNum4.Num / 100.0f;
            irPara.Env = Common.SetTemp(TextNum2.Num);
            irPara.Emiss = TextNumEmiss.Num;
            irPara.Reflec = Common.SetTemp(TextNum3.Num);
            irPic.setIrImageParameter(irPara);

            Console.WriteLine("setIrPara Emiss:" + irPara.Emiss);

            Console.WriteLine(String.Format("levelSpanMax:{0} levelSpanMin:{1} RectMaxTemp: {2} RectMinTemp:{3}", irPic.IRImageLibrary.MaxTempHead(), irPic.IRImageLibrary.MinTempHead(), irPic.IRImageLibrary.RectMaxTemp, irPic.IRImageLibrary.RectMinTemp));
            // The rows are rewritten from their objects after the new parameters are applied.
            UpdataListViewDataAll();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            // Puts the boxes back to the load-time values and reapplies the whole backup in one
            // call.
            TextNumEmiss.Num = Back_IRPara.Emiss;
            TextNum2.Num = Common.GetTemp(Back_IRPara.Env);
            TextNum3.Num = Common.GetTemp(Back_IRPara.Reflec);
            TextNum4.Num = Back_IRPara.Humid * 100f;
            TextNum5.Num = Common.GetLength(Back_IRPara.Dist);
            irPic.setIrImageParameter(Back_IRPara);
            UpdataListViewDataAll();
        }


        public void SetLabelColor()
        {
            // Paints the colour bar from the palette table read bottom-up: entry i of the list is
            // palette row 255 − i. The stops are spaced by 0.00392, about 1/255, so stop 127 sits
            // near 0.5.
            int[,] colorArray = irPic.IRImageLibrary.ColorArray;
            List<System.Windows.Media.Color> colorList = new List<System.Windows.Media.Color>();
            for (var i = 0; i < colorArray.GetLength(0); i++)
            {
                colorList.Add(System.Windows.Media.Color.FromRgb(Convert.ToByte(colorArray[255 - i, 0]), Convert.ToByte(colorArray[255 - i, 1]), Convert.ToByte(colorArray[255 - i, 2])));
            }

            var gsc = new GradientStopCollection();
            for (var i = 0; i < 254; i++)
            {
                gsc.Add(new GradientStop(colorList[i], i * 0.00392));
            }
            // The last palette row is pinned to the end of the bar at offset 1.
            gsc.Add(new GradientStop(colorList[255], 1));
            System.Windows.Media.Brush b = new System.Windows.Media.LinearGradientBrush(gsc, 90);
            color.Background = b;
        }

        public void SetLabelColorSpan()
        {
            // Builds the colour bar for the current span. 256 temperatures are spread evenly from
            // RectMinTempSrc to RectMaxTempSrc, turned into raw AD values, then into palette
            // indices by the current level and span. The bar therefore shows which colour each
            // temperature in that range gets.
            float[] temps = new float[256];
            for (var i = 0; i < 256; i++)
            {
                // Example: with ends 20 and 45.5, step i gives 20 + 25.5/255 × i, so i = 10 gives
                // 21.
                temps[i] = (irPic.IRImageLibrary.RectMaxTempSrc - irPic.IRImageLibrary.RectMinTempSrc) / 255.0f * i + irPic.IRImageLibrary.RectMinTempSrc;
            }

            int[] ads = new int[256];
            for (var i = 0; i < 256; i++)
            {
                ads[i] = irPic.IRImageLibrary.TempToAD(temps[i]);
            }

            int[] colorIndexes = new int[256];
            int level, span;
            // A user level and span both at zero mean none is set, so the header's FPGA values are
            // used.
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
                // Index = (AD − level) × 255 / span. With level 1000, span 2000 and AD 2000 this
                // gives 127; values outside 0..255 are clamped in the loop below.
                colorIndexes[i] = (int)((ads[i] - level) * 255.0 / span);
            }
            Console.WriteLine(String.Format("UserLevel:{0},UserSpan:{1}", level, span));
            var arrayColor = irPic.IRImageLibrary.ColorArray;
            // Without a palette table the bar is left unchanged.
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
                // Stops are spaced by 0.0039, so the last of the 256 stops lands at 0.9945.
                gscnew.Add(new GradientStop(colors[colorIndexes[i]], i * 0.0039));
            }
            System.Windows.Media.Brush bnew = new System.Windows.Media.LinearGradientBrush(gscnew, 90);
            // The gradient is drawn at 90 degrees, and the bar is then turned half round by its
            // layout transform.
            System.Windows.Media.RotateTransform myRotateTransform = new System.Windows.Media.RotateTransform(180);
            color.Background = bnew;
            color.LayoutTransform = myRotateTransform;
        }
        /// <summary>
        /// 添加listdata
        /// </summary>
        private void ListViewAddData(object sendr, IRDrawBaseObj BaseObj)
        {

            // Called when the picture box finishes drawing an object. The list's collection is
            // created on first use, and a row built from the object is appended.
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

            setListViewItem(ref newData);
            itemsSource.Add(newData);
            // When the picture box has a selected object, the select tool is turned on and the new
            // row is selected by the object's Key.
            if (irPic.ClickObj != null)
            {
                btn_Select.IsChecked = true;
                selectListObj(BaseObj);
                IsSaved = false;
            }
        }

        private void IrViewMoveEvent(object sendr, IRDrawBaseObj BaseObj)
        {
            // A moved object's row is found by Key and rewritten; objects without a row are
            // ignored.
            ListViewData select = selectListObj(BaseObj);
            if (select != null)
            {
                setListViewItem(ref select);
                IsSaved = false;
            }
        }

        private void IrViewDelEvent(object sendr, IRDrawBaseObj BaseObj)
        {
            // Deleting an object removes its row. It also hides the object chart and its axis
            // label, which may have been showing that object.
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
            // Clicking an object on the image selects its row in the list.
            selectListObj(BaseObj);
        }

        private ListViewData selectListObj(IRDrawBaseObj BaseObj)
        {
            // Finds the row whose Index equals the object's Key, selects it and returns it, and
            // the first match wins. A null object or no match returns null and leaves the
            // selection alone.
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

        internal static void setListViewItem(ref ListViewData listdata)
        {
            // Fills a row from its drawn object. The four object kinds differ only in the name
            // prefix P, L, D or R put before the object's Index. The row's Index takes the
            // object's Key, which the other handlers match on.
            IRDrawBaseObj obj = (IRDrawBaseObj)listdata.IrDrawObj;
            if (obj != null)
            {
                if (obj is IRPointObj)
                {
                    IRPointObj iRPoint = (IRPointObj)obj;
                    listdata.Name = "P" + iRPoint.Index.ToString();
                    listdata.Index = iRPoint.Key;
                    // Temperatures are stored as one-decimal text with the unit suffix, for
                    // example "36.5°C". IrPic_IrRawEvent strips the suffix and parses the number,
                    // so this format and Common.TempUnit must agree.
                    listdata.AvgTemp = Common.GetTemp(iRPoint.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MaxTemp = Common.GetTemp(iRPoint.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MinTemp = Common.GetTemp(iRPoint.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                    listdata.RefTemp = Common.GetTemp(iRPoint.Tempobj.Reflec);
                    listdata.RefTempUnit = Common.TempUnit;
                    // Humidity is rounded to an int by Convert.ToInt32, which rounds halves to
                    // even: 64.5 becomes 64 and 65.5 becomes 66.
                    listdata.HumNum = Convert.ToInt32(iRPoint.Tempobj.Humid);
                    listdata.Type = (int)iRPoint.Type;
                    listdata.Emis = iRPoint.Tempobj.Eess;
                    listdata.DistNum = Common.GetLength(iRPoint.Tempobj.Dist);
                    listdata.DistNumUnit = Common.LengthUnit;
                }
                else if (obj is IRLineObj)
                {
                    IRLineObj iRLine = (IRLineObj)obj;
                    listdata.Name = "L" + iRLine.Index.ToString();
                    listdata.Index = iRLine.Key;
                    listdata.AvgTemp = Common.GetTemp(iRLine.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MaxTemp = Common.GetTemp(iRLine.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MinTemp = Common.GetTemp(iRLine.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                    listdata.RefTemp = Common.GetTemp(iRLine.Tempobj.Reflec);
                    listdata.RefTempUnit = Common.TempUnit;
                    listdata.HumNum = Convert.ToInt32(iRLine.Tempobj.Humid);
                    listdata.Type = (int)iRLine.Type;
                    listdata.Emis = iRLine.Tempobj.Eess;
                    listdata.DistNum = Common.GetLength(iRLine.Tempobj.Dist);
                    listdata.DistNumUnit = Common.LengthUnit;
                }
                else if (obj is IRPointToPointObj)
                {
                    IRPointToPointObj iRDiff = (IRPointToPointObj)obj;
                    listdata.Name = "D" + iRDiff.Index.ToString();
                    listdata.Index = iRDiff.Key;
                    listdata.AvgTemp = Common.GetTemp(iRDiff.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MaxTemp = Common.GetTemp(iRDiff.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MinTemp = Common.GetTemp(iRDiff.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                    listdata.RefTemp = Common.GetTemp(iRDiff.Tempobj.Reflec);
                    listdata.RefTempUnit = Common.TempUnit;
                    listdata.HumNum = Convert.ToInt32(iRDiff.Tempobj.Humid);
                    listdata.Type = (int)iRDiff.Type;
                    listdata.Emis = iRDiff.Tempobj.Eess;
                    listdata.DistNum = Common.GetLength(iRDiff.Tempobj.Dist);
                    listdata.DistNumUnit = Common.LengthUnit;
                }
                else if (obj is IRRectObj)
                {
                    IRRectObj iRRect = (IRRectObj)obj;
                    listdata.Name = "R" + iRRect.Index.ToString();
                    listdata.Index = iRRect.Key;
                    listdata.AvgTemp = Common.GetTemp(iRRect.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MaxTemp = Common.GetTemp(iRRect.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                    listdata.MinTemp = Common.GetTemp(iRRect.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                    listdata.RefTemp = Common.GetTemp(iRRect.Tempobj.Reflec);
                    listdata.RefTempUnit = Common.TempUnit;
                    listdata.HumNum = Convert.ToInt32(iRRect.Tempobj.Humid);
                    listdata.Type = (int)iRRect.Type;
                    listdata.Emis = iRRect.Tempobj.Eess;
                    listdata.DistNum = Common.GetLength(iRRect.Tempobj.Dist);
                    listdata.DistNumUnit = Common.LengthUnit;
                }
            }
        }

        private void IrImgMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Releasing the mouse over the image redraws the object chart, so a dragged object's
            // profile follows its new place.
            UpdataZedGraph();

        }

        /// <summary>
        /// True while the rows are refilled from their objects: a cell then hands back a value
        /// whose sibling values may still be in the old units, which is no edit.
        /// </summary>
        private bool isRefreshingList;

        private void UpdataListViewDataAll()
        {
            if (listView1.ItemsSource != null)
            {
                // The flag stays raised for the whole loop, so the cell change handlers ignore the
                // values written back here.
                isRefreshingList = true;
                ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
                for (int i = 0; i < itemsSource.Count; i++)
                {
                    ListViewData obj = itemsSource[i];
                    setListViewItem(ref obj);
                }
                isRefreshingList = false;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btn_All_Click_1(object sender, RoutedEventArgs e)
        {
            // Toggles whole-image temperature display: GlobalTemperature becomes CloseTemperature,
            // and any other state, CloseTemperature included, becomes GlobalTemperature.
            IRPictureBoxLibrary irImage = irPic;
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
            // Toggling whole-image display also switches to the select tool.
            btn_Select.IsChecked = true;
            IsSaved = false;
        }

        private void btn_Point_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = irPic;
            // The shown kind switches to points only when whole-image display is off. DrawMode
            // always becomes point drawing, and the line, difference and rectangle buttons follow
            // the same rule.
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
            if (irImage.ShowIrObjType != IRObjShowType.GlobalTemperature && irImage.ShowIrObjType != IRObjShowType.Rect)
            {
                irImage.ShowIrObjType = IRObjShowType.Rect;
            }
            irImage.DrawMode = IRObjType.Rect;
            IsSaved = false;
        }

        private void btn_Select_Click_1(object sender, RoutedEventArgs e)
        {
            // Select mode stops drawing, so clicks on the image pick objects instead.
            IRPictureBoxLibrary irImage = (IRPictureBoxLibrary)wifIR.Child;
            irImage.DrawMode = IRObjType.None;
        }

        private void btn_Voice_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // The audio is copied element by element into a new array, so the volume change
                // works on the copy and not on the library's bytes. The copy is then played from a
                // memory stream.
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
                        // The player is kept in the shared Common.player reference, so each new
                        // clip replaces the one held there.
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
            string userstr = irPic.IRImageLibrary.getUserStr;
            // The annotation box appears only for a non-empty user string.
            if (userstr != "" && userstr != null)
            {
                var title = FindResource("TxtAnnotation") as string;
                System.Windows.Forms.MessageBox.Show(userstr, title + "                    ", System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        private void btn_Clear_Click_1(object sender, RoutedEventArgs e)
        {
            IRPictureBoxLibrary irImage = (IRPictureBoxLibrary)wifIR.Child;
            // Nothing is removed when no object is selected, yet the page is still marked unsaved.
            if (irImage.ClickObj != null)
            {
                irImage.RemoveDrawObj(irImage.ClickObj);
            }
            IsSaved = false;
        }



        /// <summary>
        /// zed画像打点方法
        /// </summary>
        /// <param name="zgc">传进来相应的zedgraph控件</param>
        /// <param name="DataList">数据集</param>
        /// <param name="index">编号</param>
        public static void point(ZedGraphControl zedGraphControl, List<float> DataList, int index, System.Windows.Controls.Label lblAxis)
        {
            // Draws the samples of a point object as circles at x = 1, 2, 3 … with temperatures in
            // the display unit. Curves and text objects from the previous chart are cleared first.
            zedGraphControl.GraphPane.CurveList.Clear();
            zedGraphControl.GraphPane.GraphObjList.Clear();
            //灰线坐标轴字体
            Color color = Color.FromArgb(173, 175, 178);
            //分割线
            Color color1 = Color.FromArgb(122, 122, 122);
            PointPairList list1 = new PointPairList();
            for (int i = 0; i < DataList.Count; i++)
            {
                // X is the 1-based sample index; IrPic_MouseMove relies on this when it marks
                // fixedIndex + 1.
                list1.Add((double)(i + 1), (double)(Common.GetTemp(DataList[i])));
            }
            var myPanel = zedGraphControl.GraphPane;
            myPanel.Chart.Fill.IsVisible = false; //不显示背景填充色
            myPanel.Chart.Border.IsVisible = false; //不显示边框颜色
            myPanel.Legend.IsVisible = false;
            myPanel.XAxis.Title.FontSpec.Size = 26;
            myPanel.XAxis.Title.FontSpec.IsAntiAlias = true;
            //是否为粗体
            myPanel.XAxis.Title.FontSpec.IsBold = false;
            myPanel.XAxis.Title.FontSpec.FontColor = color;
            myPanel.XAxis.Scale.FontSpec.Size = 24;
            myPanel.XAxis.Scale.FontSpec.FontColor = color;
            myPanel.XAxis.MajorTic.Color = color;
            myPanel.XAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOutside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOpposite = false;

            // The Y title follows the unit; an unknown unit keeps the previous title.
            switch (Common.TempUnit)
            {
                case "°C":
                    myPanel.YAxis.Title.Text = "T[°C]";
                    break;
                case "°F":
                    myPanel.YAxis.Title.Text = "T[°F]";
                    break;
                case "K":
                    myPanel.YAxis.Title.Text = "T[K]";
                    break;
            }
            myPanel.YAxis.MajorTic.IsOpposite = false;
            myPanel.YAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.YAxis.MajorTic.IsOutside = false; //去除小点点的那条线
            myPanel.YAxis.Title.FontSpec.FontColor = color;
            myPanel.YAxis.Scale.FontSpec.Size = 24;
            myPanel.YAxis.MajorGrid.IsVisible = true;
            myPanel.YAxis.MajorGrid.Color = color1;
            myPanel.YAxis.MajorTic.Color = color;
            myPanel.YAxis.Title.FontSpec.Size = 26;
            myPanel.YAxis.Title.FontSpec.IsAntiAlias = true;
            myPanel.YAxis.Scale.FontSpec.FontColor = color;
            myPanel.YAxis.Type = AxisType.Linear;  //Y坐标是线性的   
            myPanel.XAxis.Type = AxisType.Linear;


            #region  主窗体消息提示标题及字体颜色设置

            myPanel.Title.Text = "";

            #endregion
            // A single green-yellow curve is drawn with circle markers. line differs only in using
            // no markers.
            LineItem curve1 = zedGraphControl.GraphPane.AddCurve("My Curve", list1, Color.FromArgb(196, 250, 10));
            curve1.Symbol = new Symbol(SymbolType.Circle, Color.FromArgb(196, 250, 10));
            myPanel.Fill = new Fill(System.Drawing.Color.Black);
            myPanel.XAxis.Color = color;
            myPanel.YAxis.Color = color;
            myPanel.Border.IsVisible = true;
            myPanel.XAxis.Title.IsVisible = false;
            // The external axis label shows "Pxl" because X counts samples along the object.
            lblAxis.Content = "Pxl";
            lblAxis.Visibility = Visibility.Visible;
            zedGraphControl.AxisChange();
            zedGraphControl.Refresh();
        }

        /// <summary>
        /// zed画像打点方法
        /// </summary>
        /// <param name="zgc">传进来相应的zedgraph控件</param>
        /// <param name="DataList">数据集</param>
        /// <param name="index">编号</param>
        public static void line(ZedGraphControl zedGraphControl, List<float> DataList, int index, System.Windows.Controls.Label lblAxis)
        {
            //清除列表
            zedGraphControl.GraphPane.CurveList.Clear();
            // Same layout as point but without markers, for line and difference objects whose
            // samples lie along a path.
            zedGraphControl.GraphPane.GraphObjList.Clear();
            //灰线坐标轴字体
            Color color = Color.FromArgb(173, 175, 178);

            //分割线
            Color color1 = Color.FromArgb(122, 122, 122);
            PointPairList list1 = new PointPairList();

            for (int i = 0; i < DataList.Count; i++)
            {
                list1.Add((double)(i + 1), (double)(Common.GetTemp(DataList[i])));
            }

            var myPanel = zedGraphControl.GraphPane;
            myPanel.Chart.Fill.IsVisible = false; //不显示背景填充色
            myPanel.Chart.Border.IsVisible = false; //不显示边框颜色
            myPanel.Legend.IsVisible = false;
            myPanel.XAxis.Title.FontSpec.Size = 26;
            myPanel.XAxis.Title.FontSpec.IsAntiAlias = true;
            //是否为粗体
            myPanel.XAxis.Title.FontSpec.IsBold = false;
            myPanel.XAxis.Title.FontSpec.FontColor = color;
            myPanel.XAxis.Scale.FontSpec.Size = 24;
            myPanel.XAxis.Scale.FontSpec.FontColor = color;
            myPanel.XAxis.MajorTic.Color = color;
            myPanel.XAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOutside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOpposite = false;

            switch (Common.TempUnit)
            {
                case "°C":
                    myPanel.YAxis.Title.Text = "T[°C]";
                    break;
                case "°F":
                    myPanel.YAxis.Title.Text = "T[°F]";
                    break;
                case "K":
                    myPanel.YAxis.Title.Text = "T[K]";
                    break;
            }
            myPanel.YAxis.MajorTic.IsOpposite = false;
            myPanel.YAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.YAxis.MajorTic.IsOutside = false; //去除小点点的那条线
            myPanel.YAxis.Title.FontSpec.FontColor = color;
            myPanel.YAxis.Scale.FontSpec.Size = 24;
            myPanel.YAxis.MajorGrid.IsVisible = true;
            myPanel.YAxis.MajorGrid.Color = color1;
            myPanel.YAxis.MajorTic.Color = color;
            myPanel.YAxis.Title.FontSpec.Size = 26;
            myPanel.YAxis.Title.FontSpec.IsAntiAlias = true;
            myPanel.YAxis.Scale.FontSpec.FontColor = color;
            myPanel.YAxis.Type = AxisType.Linear;  //Y坐标是线性的   
            myPanel.XAxis.Type = AxisType.Linear;


            #region  主窗体消息提示标题及字体颜色设置

            myPanel.Title.Text = "";

            #endregion
            LineItem curve1 = zedGraphControl.GraphPane.AddCurve("My Curve", list1, Color.FromArgb(196, 250, 10));
            curve1.Symbol = new Symbol(SymbolType.None, Color.FromArgb(196, 250, 10));
            myPanel.Fill = new Fill(System.Drawing.Color.Black);
            myPanel.XAxis.Color = color;
            myPanel.YAxis.Color = color;
            myPanel.Border.IsVisible = true;
            myPanel.XAxis.Title.IsVisible = false;
            lblAxis.Content = "Pxl";
            lblAxis.Visibility = Visibility.Visible;
            zedGraphControl.AxisChange();
            zedGraphControl.Refresh();
        }

        /// <summary>
        /// zed矩形图分析
        /// </summary>
        /// <param name="zgc">传进来相应的zedgraph控件</param>
        /// <param name="DataList">数据集</param>
        /// <param name="maxTemp">分析区域的最大温度,API采集</param>
        /// <param name="minTemp">分析区域的最低温度,API采集</param>
        /// <param name="median">分析区域的平均温度,API采集</param>
        /// <param name="index">从0开始的tag编号</param>
        public static void RectGraph(ZedGraphControl zedGraphControl, List<int> DataList, float maxTemp, float minTemp,
            int[,] colorArray, int index, System.Windows.Controls.Label lblAxis)
        {
            // Draws a five-bar histogram of a rectangle's raw AD values. The AD range is cut into
            // five equal integer steps, and each bar counts the samples in its step. The bars are
            // placed at temperatures spread evenly from minTemp to maxTemp.
            zedGraphControl.GraphPane.CurveList.Clear();
            zedGraphControl.GraphPane.GraphObjList.Clear();
            PointPairList list1 = new PointPairList();
            PointPairList list2 = new PointPairList();
            PointPairList list3 = new PointPairList();
            PointPairList list4 = new PointPairList();
            PointPairList list5 = new PointPairList();
            // Without a palette table the chart is left empty after clearing.
            if (colorArray == null)
                return;
            List<Color> colors = new List<Color>();
            for (var i = 0; i < colorArray.GetLength(0); i++)
            {
                colors.Add(Color.FromArgb(colorArray[i, 0], colorArray[i, 1], colorArray[i, 2]));
            }
            var span = (maxTemp - minTemp) / 5.0f;
            var maxAD = DataList.Max();
            var minAD = DataList.Min();
            // Integer division: AD values from 1000 to 1500 give step 100, so 1250 falls in the
            // third bar and 1500 in the fifth. A range under 5 gives step 0, and then every sample
            // falls to the last bar.
            var step = (maxAD - minAD) / 5;
            var low = 0;
            var lowMid1 = 0;
            var lowMid2 = 0;
            var highMid1 = 0;
            var high = 0;
            foreach (var c in DataList)
            {
                var value = (ushort)c;
                if (minAD <= value && value < minAD + step)
                {
                    low++;
                    continue;
                }
                else if (minAD + step <= value && value < minAD + step * 2)
                {
                    lowMid1++;
                    continue;
                }
                else if (minAD + step * 2 <= value && value < minAD + step * 3)
                {
                    lowMid2++;
                    continue;
                }
                else if (minAD + step * 3 <= value && value < minAD + step * 4)
                {
                    highMid1++;
                    continue;
                }
                else
                {
                    high++;
                    continue;
                }
            }
            // Bar positions are minTemp, then minTemp plus one, two and three fifths of the span,
            // and maxTemp for the last bar.
            list1.Add((double)minTemp, (double)low);
            list2.Add((double)(minTemp + span), (double)lowMid1);
            list3.Add((double)(minTemp + (span * 2)), (double)lowMid2);
            list4.Add((double)(minTemp + (span * 3)), (double)highMid1);
            list5.Add((double)maxTemp, (double)high);

            //灰线坐标轴字体
            Color color = Color.FromArgb(173, 175, 178);

            //图表
            var myPanel = zedGraphControl.GraphPane;
            myPanel.Chart.Fill.IsVisible = false; //不显示背景填充色
            myPanel.Chart.Border.IsVisible = false; //不显示边框颜色
            myPanel.Legend.IsVisible = false;


            //X，Y坐标文字样式
            switch (Common.TempUnit)
            {
                case "°C":
                    myPanel.XAxis.Title.Text = "T[°C]";
                    break;
                case "°F":
                    myPanel.XAxis.Title.Text = "T[°F]";
                    break;
                case "K":
                    myPanel.XAxis.Title.Text = "T[K]";
                    break;
            }
            myPanel.XAxis.Title.FontSpec.Size = 24;
            myPanel.XAxis.Title.FontSpec.IsAntiAlias = true;
            myPanel.XAxis.Title.FontSpec.IsBold = false; //是否为粗体
            myPanel.XAxis.Title.FontSpec.FontColor = color;

            myPanel.XAxis.MajorTic.Color = color;
            myPanel.YAxis.MajorTic.Color = Color.Red; //坐标上小点点的颜色
            myPanel.XAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOutside = false; //去除小点点的那条线
            myPanel.XAxis.MajorTic.IsOpposite = false;
            myPanel.YAxis.MajorTic.IsOpposite = false;
            myPanel.YAxis.MajorTic.IsInside = false; //去除小点点的那条线
            myPanel.YAxis.MajorTic.IsOutside = false; //去除小点点的那条线

            #region y轴 图片上传显示设置

            myPanel.YAxis.Title.IsVisible = true;
            #endregion

            myPanel.XAxis.Scale.FontSpec.Size = 26;
            myPanel.YAxis.Scale.FontSpec.Size = 26;
            myPanel.YAxis.Scale.FontSpec.FontColor = color; //Y坐标被上面的代码弄成红色了，所以要在重新设置过来
            myPanel.XAxis.Color = color;
            myPanel.YAxis.Color = color;
            myPanel.Title.Text = "  ";
            myPanel.YAxis.Title.Text = "Pxl";
            myPanel.YAxis.Title.FontSpec.Size = 26;
            myPanel.YAxis.Title.FontSpec.FontColor = color; //y上面的标识 例如像素个数

            myPanel.YAxis.MajorGrid.IsVisible = true;
            myPanel.YAxis.MajorGrid.Color = Color.FromArgb(66, 65, 66);
            myPanel.XAxis.Type = AxisType.Text;
            myPanel.BarSettings.Type = BarType.Cluster;

            // Five text labels under the axis give the starting temperature of each bin in the
            // display unit, one decimal each.
            TextObj[] Text = new TextObj[5];
            for (int i = 0; i < 5; i++)
            {
                Text[i] = new TextObj();
                Text[i].Text = Common.GetTemp(minTemp + (span * i)).ToString("0.0");
                Text[i].FontSpec.Size = 24;
                Text[i].FontSpec.Border.IsVisible = false;
                Text[i].FontSpec.Fill = new ZedGraph.Fill(System.Drawing.Color.FromArgb(0, 225, 225, 225));
                Text[i].FontSpec.FontColor = color;
                Text[i].Location = new ZedGraph.Location(0.6 + (0.175) * i, -5, ZedGraph.CoordType.AxisXYScale);
                myPanel.GraphObjList.Add(Text[i]);
            }
            myPanel.XAxis.Type = AxisType.Text; //彩色柱状图是200 300使用文本类型 
            myPanel.XAxis.Scale.FontSpec.FontColor = color;
            myPanel.XAxis.Title.IsVisible = false;

            BarItem curve2 = zedGraphControl.GraphPane.AddBar("My Curve", list1, Color.Red);
            // Each bar is filled with a blend of three palette rows from its fifth of the table,
            // so the table needs rows up to 255.
            curve2.Bar.Fill = new Fill(colors[10], colors[21], colors[43]);

            BarItem curve3 = zedGraphControl.GraphPane.AddBar("My Curve2", list2, Color.Red);
            curve3.Bar.Fill = new Fill(colors[44], colors[66], colors[86]);

            BarItem curve4 = zedGraphControl.GraphPane.AddBar("My Curve3", list3, Color.GreenYellow);
            curve4.Bar.Fill = new Fill(colors[87], colors[106], colors[126]);

            BarItem curve5 = zedGraphControl.GraphPane.AddBar("My Curve4", list4, Color.Gray);
            curve5.Bar.Fill = new Fill(colors[127], colors[149], colors[169]);

            BarItem curve6 = zedGraphControl.GraphPane.AddBar("My Curve5", list5, Color.Green);
            curve6.Bar.Fill = new Fill(colors[170], colors[192], colors[255]);

            myPanel.Fill = new Fill(System.Drawing.Color.Black);
            // The external label repeats the unit title set above.
            lblAxis.Content = myPanel.XAxis.Title.Text;
            lblAxis.Visibility = Visibility.Visible;
            zedGraphControl.AxisChange();
            zedGraphControl.Refresh();
        }

        private void btnColorStats_Checked(object sender, RoutedEventArgs e)
        {
            gridColorView.Visibility = Visibility.Visible;
        }

        private void btnColorStats_Unchecked(object sender, RoutedEventArgs e)
        {
            gridColorView.Visibility = Visibility.Collapsed;
        }

        private void slider_ValueChanged_1(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The transparency slider value is passed on as an integer.
            irPic.IrTransparency = Convert.ToInt32(slider.Value);
        }

        private void btnIR_Checked(object sender, RoutedEventArgs e)
        {
            // Changing the display mode marks the page unsaved only when the mode actually
            // changes. The infrared-only and visible-only modes disable the transparency slider
            // and hide the offset arrows.
            if (irPic.ImageShowType != BaseEditView.ImageShowTypeEnum.OnlyBtm)
            {
                irPic.ImageShowType = BaseEditView.ImageShowTypeEnum.OnlyBtm;
                IsSaved = false;
            }
            slider.IsEnabled = false;

            StackMove.Visibility = Visibility.Collapsed;
        }

        private void btnVisible_Checked(object sender, RoutedEventArgs e)
        {
            if (irPic.ImageShowType != BaseEditView.ImageShowTypeEnum.OnlyTop)
            {
                irPic.ImageShowType = BaseEditView.ImageShowTypeEnum.OnlyTop;
                IsSaved = false;
            }
            slider.IsEnabled = false;

            StackMove.Visibility = Visibility.Collapsed;
        }

        private void btnFusion_Checked(object sender, RoutedEventArgs e)
        {
            if (irPic.ImageShowType != BaseEditView.ImageShowTypeEnum.UserFusion)
            {
                irPic.ImageShowType = BaseEditView.ImageShowTypeEnum.UserFusion;
                IsSaved = false;
            }
            // Fusion and picture-in-picture load the current transparency into the slider. They
            // also show the arrows that shift the infrared layer by one pixel.
            slider.Value = irPic.IrTransparency;
            slider.IsEnabled = true;
            StackMove.Visibility = Visibility.Visible;

        }

        private void btnPIP_Checked(object sender, RoutedEventArgs e)
        {
            if (irPic.ImageShowType != BaseEditView.ImageShowTypeEnum.OverlyImage)
            {
                irPic.ImageShowType = BaseEditView.ImageShowTypeEnum.OverlyImage;
                IsSaved = false;
            }
            slider.Value = irPic.IrTransparency;
            slider.IsEnabled = true;
            StackMove.Visibility = Visibility.Visible;

        }

        public void UpdataZedGraph()
        {
            // Redraws the object chart for the selected row by sampling the object's points from
            // the current frame. Points, lines and difference pairs are sampled as temperatures
            // and rectangles as raw AD values. The matching static chart method draws them, and
            // nothing happens without a selection.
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
                        // Point coordinates are rounded to whole pixels by Convert.ToInt32, which
                        // rounds halves to even.
                        List<System.Drawing.PointF> pfList = selects.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<float> listDiff = new List<float>();
                        for (int i = 0; i < pfList.Count; i++)
                        {
                            listDiff.Add(irImage.IRImageLibrary.getPointTemp(Convert.ToInt32(pfList[i].X), Convert.ToInt32(pfList[i].Y)));
                        }
                        line(zedGraphControl, listDiff, selects.Index, lblAxis);
                        break;
                    case IRObjType.Point:
                        zedPanel.Visibility = Visibility.Visible;
                        lblAxis.Visibility = Visibility.Visible;
                        IRPointObj selectp = (IRPointObj)selectObj;
                        List<System.Drawing.PointF> pfListp = selectp.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<float> listPoint = new List<float>();
                        for (int i = 0; i < pfListp.Count; i++)
                        {
                            listPoint.Add(irImage.IRImageLibrary.getPointTemp(Convert.ToInt32(pfListp[i].X), Convert.ToInt32(pfListp[i].Y)));
                        }
                        point(zedGraphControl, listPoint, selectp.Index, lblAxis);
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
                        line(zedGraphControl, listLine, selecta.Index, lblAxis);
                        break;
                    case IRObjType.Rect:
                        zedPanel.Visibility = Visibility.Visible;
                        int[,] colorarray = irImage.IRImageLibrary.ColorArray;
                        IRRectObj select1 = (IRRectObj)selectObj;
                        List<System.Drawing.PointF> pfRect = select1.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        List<int> adList = new List<int>();
                        for (var i = 0; i < pfRect.Count; i++)
                        {
                            adList.Add(irImage.IRImageLibrary.PointToAD(Convert.ToInt32(pfRect[i].X), Convert.ToInt32(pfRect[i].Y)));
                        }
                        // The rectangle's bars are labelled with the object's own maximum and
                        // minimum, not with values derived from the AD samples.
                        RectGraph(zedGraphControl, adList, select1.Tempobj.MaxTemp, select1.Tempobj.MinTemp, colorarray, select1.Index, lblAxis);
                        break;
                    default:
                        break;
                }
                // The picture box is told which object the chart shows and repaints to mark it.
                irImage.ClickObj = selectObj;
                irImage.Refresh();
            }
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdataZedGraph();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void btnIron_Checked(object sender, RoutedEventArgs e)
        {
            // Palette buttons set ColorType 0 to 7, the same numbering Popup1_Opened maps back to
            // buttons, close the analysis group and apply the palette. The three analysis buttons
            // instead open the group, preset a colour and mode, store the current ColorType and
            // switch the picture box to 2, the grey palette's number.
            IsSaved = false;
            var button = sender as RadioButton;
            switch (button.Name)
            {
                case "btnIron":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 0;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.Iron);
                    break;
                case "btnRainbow":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 1;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.Rainbow);
                    break;
                case "btnGrey":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 2;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.Grey);
                    break;
                case "btnGreyInverted":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 3;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.GreyRed);
                    break;
                case "btnSepia":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 4;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.Sepia);
                    break;
                case "btnBlue_Red":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 5;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.BlueRed);
                    break;
                case "btnHot_Cold":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 6;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.HotCold);
                    break;
                case "btnFeather":
                    GrpAnalysis.Visibility = Visibility.Collapsed;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    chk_Analysis1.IsChecked = false;
                    irPic.ColorType = 7;
                    UpdataZedGraph();
                    irPic.SetPalette(UVCService.IRPalette.Feather);
                    break;

                case "btnHigh":
                    GrpAnalysis.Visibility = Visibility.Visible;
                    ImgScrroll.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    chk_Analysis1.IsChecked = true;
                    ColorPicker1.SelectedColor = System.Windows.Media.Colors.Red;
                    cbo_Analysis1.SelectedIndex = 0;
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
        }

        private void Popup1_Opened(object sender, EventArgs e)
        {
            // When the popup opens, the button matching the current state is checked. With
            // analysis off that is the palette given by ColorType; otherwise it is the analysis
            // mode from the combo box.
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

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {

                logging logging = new logging();
                logging.WriterLine(ex.Message, true);

            }
            IsSaved = true;
        }

        private void cbo_Analysis1_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            // Changing the mode rewrites the threshold boxes with their handlers detached. High
            // (0) and Low (2) use a single threshold in minAnalysis1, taken from the head minimum
            // or maximum, with the upper box hidden and parked at int.MaxValue. Between (1) fills
            // both boxes from the head range, and only in that mode is the upper box's handler
            // reattached.
            if (chk_Analysis1.IsChecked == true)
            {
                switch (cbo_Analysis1.SelectedIndex)
                {
                    case 0:
                        minAnalysis1.numChange -= minAnalysis1_NumChange;
                        maxAnalysis1.numChange -= maxAnalysis1_NumChange;
                        // The bounds are opened to ±int.MaxValue so the new value is not clipped
                        // by the old range.
                        minAnalysis1.MinNum = -int.MaxValue;
                        minAnalysis1.MaxNum = int.MaxValue;
                        maxAnalysis1.Visibility = Visibility.Collapsed;
                        minAnalysis1.Num = Common.GetTemp(irPic.IRImageLibrary.MinTempHead());
                        minAnalysis1.numChange += minAnalysis1_NumChange;
                        maxAnalysis1.Num = int.MaxValue;
                        break;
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
                // The isotherm is then sent again, and the boxes are enabled to match the check
                // box.
                EquAnalysisUpdata();
                BtnAnalysis1_IsEnable();
            }
        }

        private void cboColor_Analysis1_Unchecked_1(object sender, RoutedEventArgs e)
        {
            EquAnalysisUpdata();
        }

        private void chk_Analysis1_Checked_1(object sender, RoutedEventArgs e)
        {
            EquAnalysisUpdata();
            BtnAnalysis1_IsEnable();
        }

        private void chk_Analysis1_Unchecked_1(object sender, RoutedEventArgs e)
        {
            // Unchecking makes isotherm entry 0 disabled and transparent while keeping its bounds,
            // and greys out the threshold boxes.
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
            // The upper box's floor follows the lower value plus 0.05 in library units: a lower
            // value of 30 °C puts the floor at 30.05 °C. The isotherm is sent again only while
            // analysis is on.
            maxAnalysis1.MinNum = Common.GetTemp(Common.SetTemp(minAnalysis1.Num) + 0.05f);
            if (chk_Analysis1.IsChecked == true)
            {
                EquAnalysisUpdata();
            }
        }

        private void maxAnalysis1_NumChange()
        {
            // The lower box's ceiling follows the upper value; the round trip through SetTemp and
            // GetTemp leaves it in the display unit.
            minAnalysis1.MaxNum = Common.GetTemp(Common.SetTemp(maxAnalysis1.Num));
            if (chk_Analysis1.IsChecked == true)
            {
                EquAnalysisUpdata();
            }
        }

        private void EquAnalysisUpdata()
        {
            // Sends isotherm entry 0 to the colour view with the colour button's colour and the
            // mode from the combo box. High passes the threshold as the first limit and 0 as the
            // second, Low passes 0 first and the threshold second, and Between passes both boxes.
            EqualTempObj.EqualMode model = EqualTempObj.EqualMode.Between;
            System.Windows.Media.Color co = ((System.Windows.Media.SolidColorBrush)cboColor_Analysis1.Background).Color;
            System.Windows.Media.Color newCo = System.Windows.Media.Color.FromArgb(co.A, co.R, co.G, co.B);
            switch (cbo_Analysis1.SelectedIndex)
            {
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



        private void colorView_onIrEqualTempUpdata(uint fileHandle, string fileName, EqualTempObj eobj)
        {
            // Mirrors changes made in the colour view back into the threshold boxes for entry 0.
            // If only the upper limit differs from the boxes, only the upper box and the lower
            // box's ceiling move; if only the lower limit differs, the reverse happens; otherwise
            // both are rewritten. A 0.1 gap is kept between the limits, and other entries are
            // ignored.
            if (eobj.Index == 0)
            {
                if (Common.SetTemp(minAnalysis1.Num) == eobj.Temp1 && Common.SetTemp(maxAnalysis1.Num) != eobj.Temp2)
                {
                    // Example: boxes at 30 and 40 and the view sending 30 and 45 set the lower
                    // ceiling to 44.9 and the upper box to 45, both converted to the display unit.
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
            // Forwards a row cell change to the page's event; with no subscriber nothing happens.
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

        private void PageVideo_textNumReflChange(object sender)
        {
            // Reapplies a row's parameters to its object when a cell changes. The offset and
            // environment temperature stay as the object has them, while the reflected temperature
            // and distance come from the row, in library units and metres. The row's three
            // temperatures are then read back. Changes during a list refresh, or from a cell
            // without a row, are ignored.
            ListViewData itemData = (sender as FrameworkElement).DataContext as ListViewData;
            if (itemData == null || isRefreshingList)
                return;
            IRDrawBaseObj newObj = itemData.IrDrawObj as IRDrawBaseObj;
            if (newObj != null)
            {
                if (itemData != null)
                {
                    // The four object kinds take the same steps; only the cast differs.
                    switch (newObj.Type)
                    {
                        case IRObjType.Point:
                            IRPointObj pointobj = newObj as IRPointObj;
                            float tObj = pointobj.Tempobj.Offset;
                            float refl = Common.SetTemp(itemData.RefTemp);
                            // Distance is rounded to two decimals as in TextNumEmiss_numChange
                            // before conversion to metres.
                            float dist = Common.GetLength(float.Parse((itemData.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                            float huml = itemData.HumNum;
                            float env = pointobj.Tempobj.Env;
                            //设置物体参数
                            irPic.setObjParameter(newObj, itemData.Emis, dist, tObj, env, huml, refl);
                            itemData.AvgTemp = Common.GetTemp(newObj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MaxTemp = Common.GetTemp(newObj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MinTemp = Common.GetTemp(newObj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                            break;
                        case IRObjType.Line:
                            IRLineObj iRLine = newObj as IRLineObj;
                            float tObjl = iRLine.Tempobj.Offset;
                            float refll = Common.SetTemp(itemData.RefTemp);
                            float distl = Common.GetLength(float.Parse((itemData.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                            float hunml = itemData.HumNum;
                            float envl = iRLine.Tempobj.Env;
                            //设置物体参数
                            irPic.setObjParameter(newObj, itemData.Emis, distl, tObjl, envl, hunml, refll);
                            itemData.AvgTemp = Common.GetTemp(newObj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MaxTemp = Common.GetTemp(newObj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MinTemp = Common.GetTemp(newObj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                            break;
                        case IRObjType.Rect:
                            IRRectObj iRRect = newObj as IRRectObj;
                            float tObjrR = iRRect.Tempobj.Offset;
                            float reflrR = Common.SetTemp(itemData.RefTemp);
                            float distrR = Common.GetLength(float.Parse((itemData.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                            float humlrR = itemData.HumNum;
                            float envrR = iRRect.Tempobj.Env;
                            //设置物体参数
                            irPic.setObjParameter(newObj, itemData.Emis, distrR, tObjrR, envrR, humlrR, reflrR);
                            itemData.AvgTemp = Common.GetTemp(newObj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MaxTemp = Common.GetTemp(newObj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MinTemp = Common.GetTemp(newObj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                            break;
                        case IRObjType.PointToPoint:
                            IRPointToPointObj iRDiff = newObj as IRPointToPointObj;
                            float tObjiRdiff = iRDiff.Tempobj.Offset;
                            float reflrRdiff = Common.SetTemp(itemData.RefTemp);
                            float distrRdiff = Common.GetLength(float.Parse((itemData.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                            float humlrRdiff = itemData.HumNum;
                            float envrRdiff = iRDiff.Tempobj.Env;
                            //设置物体参数
                            irPic.setObjParameter(newObj, itemData.Emis, distrRdiff, tObjiRdiff, envrRdiff, humlrRdiff, reflrRdiff);
                            itemData.AvgTemp = Common.GetTemp(newObj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MaxTemp = Common.GetTemp(newObj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                            itemData.MinTemp = Common.GetTemp(newObj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                            break;
                        default:
                            break;
                    }
                }
                IsSaved = false;
            }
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
            LsvTextNum.NumChange handler = (string)wrapper.Tag == "TextNumRefl_numChange"
                ? new LsvTextNum.NumChange(TextNumRefl_numChange)
                : new LsvTextNum.NumChange(TextNum1_numChange);
            // Removing before adding keeps a single subscription when the same cell raises Loaded
            // again.
            cell.numChange -= handler;
            cell.numChange += handler;
            cell.PreviewMouseLeftButtonDown -= TextNum1_PreviewMouseLeftButtonDown;
            cell.PreviewMouseLeftButtonDown += TextNum1_PreviewMouseLeftButtonDown;
        }

        private void TextNum1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Pressing a cell selects its row first, so the object chart and the picture box
                // follow the row being edited. A cell without a row is ignored.
                ListViewData itemData = (ListViewData)(sender as LsvTextNum).DataContext;
                listView1.SelectedItem = itemData;
            }
            catch { }

        }

        private void PageVideo_textNumChange(object sender)
        {
            // Same work as the reflected-temperature handler, without the switch on object kind,
            // since the steps are the same for every kind.
            ListViewData data = (sender as FrameworkElement).DataContext as ListViewData;
            if (data == null || isRefreshingList)
                return;
            IRDrawBaseObj obj = data.IrDrawObj as IRDrawBaseObj;
            if (obj != null)
            {
                if (data != null)
                {
                    float tObj = obj.Tempobj.Offset;
                    float refl = Common.SetTemp(data.RefTemp);
                    float dist = Common.GetLength(float.Parse((data.DistNum + 0.0001f).ToString("F2")), Common.LengthUnit, "m");
                    float env = obj.Tempobj.Env;
                    float huml = data.HumNum;
                    //设置物体参数
                    irPic.setObjParameter(obj, data.Emis, dist, tObj, env, huml, refl);
                    data.AvgTemp = Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit;
                    data.MaxTemp = Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit;
                    data.MinTemp = Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit;
                }
                IsSaved = false;
            }
        }

        private void btnUP_Click(object sender, RoutedEventArgs e)
        {
            // The arrows shift the infrared layer by one pixel per click; up and left decrease the
            // offsets, down and right increase them.
            irPic.IRUserOffsetY -= 1;
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetY += 1;
        }

        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetX -= 1;
        }

        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            irPic.IRUserOffsetX += 1;
        }

        private void btnRestore_Click_1(object sender, RoutedEventArgs e)
        {
            // Per-row restore: the row is selected first. Only the emissivity is sent to the
            // picture box, for its clicked object; reflected temperature, humidity and distance
            // are written to the row from the backup in display units. Humidity becomes a whole
            // percentage, so 0.65 gives 65.
            var item = (sender as Button).DataContext as ListViewData;
            listView1.SelectedItem = item;
            IRDrawBaseObj obj = irPic.ClickObj;
            if (obj != null)
            {
                if (item != null)
                {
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
            // While the image host has focus, arrow keys nudge the selected object by one image
            // pixel, and focus is then put back on the host.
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
            // With a line selected and the left button up, the pointer is mapped to image pixels,
            // and the nearest sample on the line is marked in the object chart by a thin red bar.
            if (listView1.SelectedItem != null && e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                ListViewData select = (ListViewData)listView1.SelectedItem;
                IRDrawBaseObj selectObj = (IRDrawBaseObj)select.IrDrawObj;

                if (selectObj.Type == IRObjType.Line)
                {
                    // The image is fitted with its aspect kept, so the smaller of the two scales
                    // applies and the other axis gets a centring offset. Example: a 160×120 image
                    // in a 400×240 control gives scales 2.5 and 2, so scale 2 with offsetX (400 −
                    // 320)/2 = 40. A pointer at x 200 then maps to (200 − 40)/2 = 80.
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
                    double x = ((e.X - offsetX) / scal);
                    double y = ((e.Y - offsetY) / scalh);
                    if (selectObj.isContainsPoint((float)x, (float)y))
                    {
                        //重绘Zedgraph中线条回亮功能
                        List<System.Drawing.PointF> ListAll = selectObj.getAllPoint().Select(ap => (System.Drawing.PointF)ap).ToList();
                        int fixedIndex = -1;
                        // The nearest sample by straight-line distance wins, starting from 65535
                        // as the best distance so far.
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
                        // The bar sits at x = fixedIndex + 1 to match the 1-based X of line() and
                        // spans the whole Y scale. Clearing GraphObjList first leaves only one
                        // marker.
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
            // Repeat is turned off before the page asks its MainWindow to close it.
            irPic.RepeatPlay = false;
            MainWindow mainWindow = null;
            DependencyObject PageParentWindow = VisualTreeHelper.GetParent(this);
            while (!(PageParentWindow is MainWindow) && PageParentWindow != null) { PageParentWindow = VisualTreeHelper.GetParent(PageParentWindow); }
            mainWindow = (PageParentWindow as MainWindow);
            mainWindow.PageImageClose();
        }



        private void txtFusion_numChange()
        {
            // The box shows a percentage: 120 sets a zoom factor of 1.2.
            irPic.ZoomVisibleImage = txtFusion.Num / 100.0f;
        }


        #region 视频
        private void btnVideoPhoto_Click(object sender, RoutedEventArgs e)
        {
            // Shared by the snapshot and frame-step buttons, which are told apart by Name; any
            // other name does nothing. Checking btnVideoPlay pauses playback through
            // btnVideoPlay_Checked before stepping or saving.
            var btn = sender as FrameworkElement;

            switch (btn.Name)
            {
                case "btnVideoPhoto":
                    break;
                case "btnVideoPrevious":
                    btnVideoPlay.IsChecked = true;
                    irPic.PreviousFrame();
                    return;
                case "btnVideoNext":
                    btnVideoPlay.IsChecked = true;
                    irPic.NextFrame();
                    return;
                default:
                    return;
            }
            btnVideoPlay.IsChecked = true;
            // The default name is "Picture_" plus a timestamp down to milliseconds and ".hir". The
            // dialog opens in the Pictures folder under Common.VideoSavePath, which is created if
            // missing.
            string filename = string.Format("Picture_{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmssfff"), ".hir");
            string path = String.Format(@"{0}\Pictures\", Common.VideoSavePath);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "*.hir|*.hir";
            saveFile.FileName = filename;
            saveFile.InitialDirectory = path;
            if (saveFile.ShowDialog() == true)
            {
                #region 点击抓图还在播放
                // After saving, the tip popup shows the path, and the one-shot timer closes it
                // three seconds later.
                irPic.SaveVideoBmp(saveFile.FileName, Common.CustomerType);
                LastSavePath = saveFile.FileName;
                var s = FindResource("lblSaveTips") as string;
                lblSaveTips.Content = String.Format(s, LastSavePath);
                PopupSaveTips.IsOpen = true;
                SaveTipsTimer.Start();
                Console.WriteLine("dsddd:" + DateTime.Now.ToString());
                #endregion
            }
        }


        private void btnSampling_Checked(object sender, RoutedEventArgs e)
        {
            #region 点击录制停止预览
            // Records to a .vir file picked in a dialog, with a timestamped default name in the
            // Video folder. While recording, the play, snapshot and close buttons are hidden.
            string filename = string.Format("Video_{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmssfff"), ".vir");
            string path = String.Format(@"{0}\Video\", Common.VideoSavePath);

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
         

         
            Microsoft.Win32.SaveFileDialog saveFile = new Microsoft.Win32.SaveFileDialog();
            saveFile.Filter = "*.vir|*.vir";
            saveFile.FileName = filename;
            saveFile.InitialDirectory = path;
            if (saveFile.ShowDialog() == true)
            {
                LastSavePath = saveFile.FileName;
                irPic.StartRecording(LastSavePath);
                btnVideoPlay.Visibility = Visibility.Hidden;
                btnVideoPhoto.Visibility = Visibility.Hidden;
                btnCloseImg.Visibility = Visibility.Hidden;
            }
            else
            {
                // On cancel the toggle is unchecked with its Unchecked handler detached, so no
                // StopRecording call or save tip follows.
                btnSampling.Unchecked -= btnSampling_Unchecked;
                btnSampling.IsChecked = false;
                btnSampling.Unchecked += btnSampling_Unchecked;
            }
            #endregion

        }

        private void btnSampling_Unchecked(object sender, RoutedEventArgs e)
        {
            #region 点击停止录制
            // Stopping shows the buttons again and reports the recorded path in the tip popup.
            irPic.StopRecording();
            btnVideoPlay.Visibility = Visibility.Visible;
            btnVideoPhoto.Visibility = Visibility.Visible;
            btnCloseImg.Visibility = Visibility.Visible;
            var s = FindResource("lblSaveTips") as string;
            lblSaveTips.Content = String.Format(s, LastSavePath);
            PopupSaveTips.IsOpen = true;
            SaveTipsTimer.Start();
            #endregion
        }





        private void btnVideoPlay_Checked(object sender, RoutedEventArgs e)
        {
            #region 点击暂停
            // Checked means paused, and the tooltip then offers play.
            irPic.Pause();
            btnVideoPlay.ToolTip = FindResource("btnPlay") as string;   //暂停
            #endregion
        }

        private void btnVideoPlay_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking resumes playback. For packed files the frame-step buttons come back,
            // since the stop event hid them.
            irPic.Play();
            if (VideoType == IRVideoPictureBox.VideoTypeEnum.FilePack)
            {
                btnVideoNext.Visibility = Visibility.Visible;
                btnVideoPrevious.Visibility = Visibility.Visible;
            }
            btnVideoPlay.ToolTip = FindResource("btnPause") as string; //播放
        }

        private void btnPosition_Click(object sender, RoutedEventArgs e)
        {
            int position;
            // Non-numeric input is ignored; a number seeks to that frame.
            if (Int32.TryParse(txtPosition.Text, out position))
            {
                irPic.VideoFrameSeek(position);
            }
        }
        #endregion

        #region 色标范围
        private void rangeSlider_ValueRouted(object sender, RoutedEventArgs e)
        {
            // Converts both slider percentages to temperatures between the backed-up ends, writes
            // them to the limit boxes in the display unit, then sends the span. Example: ends 20
            // and 40 with thumbs at 25 and 75 give 25 and 35.
            Console.WriteLine(string.Format("-----rangeSlider_ValueRouted:{0}", DateTime.Now.ToString("HHmmss.fff")));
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
            // Typing an upper limit ends automatic span. The handler is detached while it writes
            // the clamped value back, so the write does not call it again.
            IsAutoLevelSpan = false;
            TextNumMax.numChange -= TextNumMax_numChange;


            currentMaxNum = TextNumMax.Num;

            // An upper limit below the last lower one is raised to it: with lower 30, typing 25
            // gives 30.
            double tempSpan = currentMaxNum - bakMinNum;
            if (tempSpan < 0)
            {
                currentMaxNum = bakMinNum;
            }

            TextNumMax.Num = (float)currentMaxNum;

            bakMaxNum = currentMaxNum;

            // A limit above the slider's top widens the slider range. Typing 50 with top 40 moves
            // the top to 50 in library units, so the upper thumb sits at 100.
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
            IsAutoLevelSpan = false;
            // Mirror of TextNumMax_numChange: the lower limit is capped at the last upper one, and
            // a value under the slider's bottom lowers that end.
            TextNumMin.numChange -= TextNumMin_numChange;



            currentMinNum = TextNumMin.Num;

            double tempSpan = bakMaxNum - currentMinNum;
            if (tempSpan < 0)
            {
                currentMinNum = bakMaxNum;
            }

            TextNumMin.Num = (float)currentMinNum;
            bakMinNum = currentMinNum;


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
            // Places the thumbs at the limits' percentages of the slider range, clamped to 0..100.
            // In manual mode only, it then sends the limits to the library as level and span, and
            // it repaints the colour bar. Example: range 20 to 40 with limits 25 and 35 puts the
            // thumbs at 25 and 75. A range whose top is not above its bottom changes nothing.
            if (bakRangSliderMaxValue > bakRangSliderMinValue)
            {
                double span = bakRangSliderMaxValue - bakRangSliderMinValue;

                double LowerSpan = Common.SetTemp((float)currentMinNum) - bakRangSliderMinValue;

                double UpperSpan = Common.SetTemp((float)currentMaxNum) - bakRangSliderMinValue;
                double LowerSpanPec = LowerSpan / span;
                double UpperSpanPec = UpperSpan / span;

                rangeSlider.LowerValue = LowerSpanPec * 100 < 0 ? 0 : LowerSpanPec * 100;
                rangeSlider.UpperValue = UpperSpanPec * 100 > 100 ? 100 : UpperSpanPec * 100;

                float max = Common.SetTemp(TextNumMax.Num);
                float min = Common.SetTemp(TextNumMin.Num);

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
            // Runs on the dispatcher because IrPic_IrRawEvent calls it for every frame in
            // automatic mode. The library's default span is restored, the slider ends are reset to
            // the head range, and both limits are set to those ends.
            this.Dispatcher.Invoke(new Action(() =>
            {
                IsAutoLevelSpan = true;
                irPic.IRImageLibrary.DefaultLevel_Span();
                bakRangSliderMaxValue = irPic.IRImageLibrary.MaxTempHead();
                bakRangSliderMinValue = irPic.IRImageLibrary.MinTempHead();


                currentMaxNum = Common.GetTemp((float)bakRangSliderMaxValue);
                currentMinNum = Common.GetTemp((float)bakRangSliderMinValue);


                bakMaxNum = currentMaxNum;
                bakMinNum = currentMinNum;

              
                // The box handlers are detached while the limits are written, since they would
                // switch automatic span off again.
                TextNumMax.numChange -= TextNumMax_numChange;
                TextNumMin.numChange -= TextNumMin_numChange;
                TextNumMax.Num = (float)currentMaxNum;
                TextNumMin.Num = (float)currentMinNum;
                RangeSliderUpdate();
                TextNumMax.numChange += TextNumMax_numChange;
                TextNumMin.numChange += TextNumMin_numChange;

            }));



        }


        #endregion


        #region 视频控件
        private void IrPic_IrVideoStopEnvnt(string fileName)
        {
          
            // At the end of a clip, repeat mode restarts playback. Otherwise the frame-step
            // buttons are hidden and the play toggle is shown as paused with its handlers
            // detached, so Pause is not called on a stopped video.
            if (irPic.RepeatPlay == true)
            {
                irPic.Play();
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    btnVideoNext.Visibility = Visibility.Hidden;
                    btnVideoPrevious.Visibility = Visibility.Hidden;
                    btnVideoPlay.Checked -= btnVideoPlay_Checked;
                    btnVideoPlay.Unchecked -= btnVideoPlay_Unchecked;
                    btnVideoPlay.IsChecked = true;
                    btnVideoPlay.Checked += btnVideoPlay_Checked;
                    btnVideoPlay.Unchecked += btnVideoPlay_Unchecked;
                }));
            }
            
        }

        private void IrPic_IrVideoStartEnvnt(string fileName, int fps, long videoLen, long len)
        {

            Console.WriteLine(String.Format("播放开始：videoLen：{0}，len：{1}", videoLen, len));
        }



        private void IrPic_IrVideoThumbnailEnvnt(string fileName, int index, long videoLen, Bitmap bitmap)
        {
            sliderVideoThumbProgress.AddThumb(bitmap);
        }



        private void IrPic_IrVideoProgressUpdata(string fileName, int time, int count, long index, long length)
        {
            Console.WriteLine(String.Format("播放中：index：{0}，length：{1}", index, length));
            UpdataProgress(index, length);
        }


        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="index"></param>
        /// <param name="length"></param>
        private void UpdataProgress(long index, long length)
        {
            // Progress is the frame index as a percentage of the length. A zero length gives a
            // non-finite value and is skipped, as are values outside 0..100.
            double progress = index * 100.0 / length;
            if (progress >= 0 && progress <= 100)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The seek handler is detached while the slider moves, so reporting progress
                    // does not seek.
                    sliderVideoThumbProgress.sliderVideoProgress.ValueChanged -= SliderVideoProgress_ValueChanged;
                    sliderVideoThumbProgress.sliderVideoProgress.Value = progress;
                    sliderVideoThumbProgress.sliderVideoProgress.ValueChanged += SliderVideoProgress_ValueChanged;
                    // Times are counted in 100 ns ticks with each frame as 1/25 second: frame 50
                    // is 50 × 10^7 / 25 = 2 × 10^7 ticks, shown as 00:00:02.
                    double nowtime = (index * 1000 * 10000 / 25);
                    double alltime = (length * 1000 * 10000 / 25);
                    TimeSpan now = new TimeSpan((long)nowtime);
                    TimeSpan all = new TimeSpan((long)alltime);
                    lblVideoTime.Content = string.Format("{0} | {1}", now.ToString(@"hh\:mm\:ss"), all.ToString(@"hh\:mm\:ss"));
                }));
            }
        }


        /// <summary>
        /// 滑动滑动条触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SliderVideoProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's percentage becomes a frame index: 50 on a 1000-frame video seeks frame
            // 500. A video with no frame count is not sought.
            if (irPic.VideoFrameCount != 0)
            {
                int index = (int)(sliderVideoThumbProgress.sliderVideoProgress.Value * irPic.VideoFrameCount * 0.01);
                irPic.VideoFrameSeek(index);
                Console.WriteLine("设置进度：" + index);
            }
        }

        private void btnVideoRepeat_Checked(object sender, RoutedEventArgs e)
        {
            irPic.RepeatPlay = true;
        }

        private void btnVideoRepeat_Unchecked(object sender, RoutedEventArgs e)
        {
            irPic.RepeatPlay = false;
        }


        #endregion


        private void btnStart_Click(object sender, RoutedEventArgs e)
        {

        }

        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 导出Zedgraph数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveObjData_Click(object sender, RoutedEventArgs e)
        {
            //导出数据
            SaveFileDialog sf = new SaveFileDialog();
            // Exports the monitor curves. The first three filters share one table: a Time column
            // from the longest curve, a Unit column and one column per curve label. The fourth
            // filter saves the chart as an image.
            sf.Filter = "*.xlsx|*.xlsx|*.csv|*.csv|*.txt|*.txt|*.png|*.png";
            if (sf.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var file = sf.FileName;

                //点数
                int count;
                //数据长度
                int dataMaxLength;

                var dataMaxIndex = -1;



                switch (sf.FilterIndex)
                {
                    //excel
                    case 1:

                    case 2:

                    case 3:
                        count = zedMonitor.GraphPane.CurveList.Count;
                        // DefaultIfEmpty keeps Max from failing when there are no curves;
                        // maxlength is then 0 and no rows are written.
                        var maxlength = zedMonitor.GraphPane.CurveList.Select(o => o.Points.Count).DefaultIfEmpty(0).Max();
                        dataMaxIndex = zedMonitor.GraphPane.CurveList.FindIndex(o => o.Points.Count == maxlength);

                        DataTable dt = new DataTable();
                        dt.Columns.Add(new DataColumn("Time"));
                        dt.Columns.Add(new DataColumn("Unit"));
                        for (var i = 0; i < count; i++)
                        {
                            var name = zedMonitor.GraphPane.CurveList[i].Label.Text;
                            dt.Columns.Add(new DataColumn(name));
                        }
                        for (var i = 0; i < maxlength; i++)
                        {
                            DataRow dr = dt.NewRow();
                            // Times come from the longest curve, so shorter curves leave their
                            // later cells empty. Values are written to one decimal.
                            dr[0] = new ZedGraph.XDate(zedMonitor.GraphPane.CurveList[dataMaxIndex].Points[i].X).ToString("HH:mm:ss.fff");
                            dr[1] = Common.TempUnit;

                            for (var j = 0; j < count; j++)
                            {
                                if (zedMonitor.GraphPane.CurveList[j].Points.Count > i)
                                {
                                    dr[j + 2] = zedMonitor.GraphPane.CurveList[j].Points[i].Y.ToString("F1");
                                }
                            }
                            dt.Rows.Add(dr);
                        }

                        switch (sf.FilterIndex)
                        {
                            case 1:
                                NPOIHelper.ExportDTtoExcel(dt, null, file, true);
                                break;
                            case 2:
                                CsvHelper.dt2csv(dt, file, true);
                                break;
                            case 3:
                                TxtHelper.dt2txt(dt, file, true);
                                break;
                            case 4:
                                zedMonitor.MasterPane.GetImage().Save(file);
                                break;
                        }
                        // A finished table export marks the run's data as saved, so the next start
                        // asks no confirmation. Saving only an image leaves the flag as it was.
                        IsSaveZedData = true;
                        break;
                    case 4:

                        zedMonitor.MasterPane.GetImage().Save(file);
                        break;
                }
            }



        }



        private void btnTempStats_Checked(object sender, RoutedEventArgs e)
        {
            GridTempStatic.Visibility = Visibility.Visible;
        }


        private void btnTempStats_Unchecked(object sender, RoutedEventArgs e)
        {
            GridTempStatic.Visibility = Visibility.Collapsed;
        }


        private void btn_Zoom_Click(object sender, RoutedEventArgs e)
        {
            // The monitor chart is handed to a zoom dialog and set back as wfHost's child when the
            // modal dialog returns.
            ZoomData zoomData = new ZoomData(zedMonitor);
            zoomData.ShowDialog();
            wfHost.Child = zedMonitor;
        }


        private void GridSliderVideo_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PopupThumb.IsOpen = true;
        }

        private void GridSliderVideo_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PopupThumb.IsOpen = false;
        }

        /// <summary>
        /// 实时数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_StartEndZedData_Checked(object sender, RoutedEventArgs e)
        {

            // Starting a run needs at least one row. Unsaved data from the last run is kept unless
            // the user agrees to restart, and the toggle is unchecked again on refusal.
            ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
            if (itemsSource == null || itemsSource.Count == 0)
            {
                var s = FindResource("msgAddObj") as string;
                MessageBox.Show(s, "", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);

                btn_StartEndZedData.IsChecked = false;
            }
            else
            {
                bool isRestart = true;
                if (IsSaveZedData == false)
                {
                    var s = FindResource("msgRestart") as string;
                    MessageBoxResult result = MessageBox.Show(s, "", MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);

                    if (result == MessageBoxResult.Yes)
                    {
                        isRestart = true;
                    }
                    else
                    {
                        isRestart = false;
                        btn_StartEndZedData.IsChecked = false;
                        return;
                    }
                }


                if (isRestart == true)
                {
                    isZedMonitorUpdate = true;
                    IsSaveZedData = false;
                    btn_StartEndZedData.Content = FindResource("btn_EndData") as string;

                    int pointcount = irPic.ListPoint.Count;
                    int linecount = irPic.ListLine.Count;
                    int rectcount = irPic.ListRect.Count;
                    int diffcount = irPic.ListPointToPoint.Count;
                    // A run is refused when the picture box holds more than 10 points, or more
                    // than 5 lines, rectangles or difference pairs. These limits bound how many
                    // curves, and so how many Common.LineColor entries, a run takes.
                    if (pointcount <= 10 && linecount <= 5 && rectcount <= 5 && diffcount <= 5)
                    {
                        StartTime = DateTime.Now;
                        IsMonitoring = true;
                        var max = new XDate(DateTime.Now);
                        max.AddSeconds(-1);
                        var min = new XDate(DateTime.Now);
                        max.AddSeconds(61);
                        zedMonitor.GraphPane.XAxis.Scale.Max = max;
                        zedMonitor.GraphPane.XAxis.Scale.Min = min;
                        // Every row is monitored. Its curves are created empty with labels that
                        // IrPic_IrRawEvent looks up by text, so the label suffixes in both places
                        // must match.
                        zedMonitor.GraphPane.CurveList.Clear();

                        monitorCurve = new List<LineItem>();
                        int Colorindex = 0;
                        foreach (ListViewData item in itemsSource)
                        {
                            item.Monitor = true;
                            item.MonitorDatas = new MonitorDatas();
                            switch (item.Type)
                            {
                                case 1:
                                    // Colours are taken from Common.LineColor in row order, one
                                    // per curve.
                                    zedMonitor.GraphPane.AddCurve(item.Name, new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    break;
                                case 2:
                                    zedMonitor.GraphPane.AddCurve(item.Name + " Max", new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    zedMonitor.GraphPane.AddCurve(item.Name + " Min", new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    break;
                                case 3:
                                    zedMonitor.GraphPane.AddCurve(item.Name + " Max", new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    zedMonitor.GraphPane.AddCurve(item.Name + " Min", new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    break;
                                case 4:
                                    zedMonitor.GraphPane.AddCurve(item.Name + " Δ", new PointPairList(), Common.LineColor[Colorindex++], SymbolType.None);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        btn_StartEndZedData.IsChecked = false;
                        // A refused run restores the saved flag, so the next attempt does not ask
                        // to discard data.
                        IsSaveZedData = true;
                        var s = FindResource("msgAddObjCount") as string;
                        MessageBox.Show(s, "", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.Cancel, MessageBoxOptions.ServiceNotification);
                        return;
                    }
                }
            }
        }



        private void btn_StartEndZedData_Unchecked(object sender, RoutedEventArgs e)
        {
            // Stopping freezes the chart and drops every row's collected samples. The curves
            // themselves stay for export until the next start clears them.
            isZedMonitorUpdate = false;

                btn_StartEndZedData.Content = FindResource("btn_StartData") as string;
            IsMonitoring = false;
            ObservableCollection<ListViewData> itemsSource = (ObservableCollection<ListViewData>)listView1.ItemsSource;
            if (itemsSource == null || itemsSource.Count == 0)
            {

            }
            else
            {
                foreach (ListViewData item in itemsSource)
                {
                    item.Monitor = false;
                    item.MonitorDatas = null;
                }
            }
        }

        private void btnUnZoom_Click(object sender, RoutedEventArgs e)
        {
            zedMonitor.ZoomOutAll(zedMonitor.GraphPane);
        }


        private void btnTooltipTest_Click(object sender, RoutedEventArgs e)
        {
        }







        #region 漫游模式
        public void SetModeMJPG()
        {
            // Switches the page to the RGB camera view. Analysis and data panels are hidden, the
            // recording, statistics and analysis toggles are cleared, the object list is emptied
            // and the picture box is reinitialised as a camera.
            GridRGB.Visibility = Visibility.Visible;
            irPic.ContextMenu = null;
            irPic.CloseVideo();
            btnSampling.IsChecked = false;
            GridButton1.Visibility = Visibility.Hidden;
            GridTool.Visibility = Visibility.Hidden;
            GridMode.Visibility = Visibility.Hidden;
            GrpParaSettings.Visibility = Visibility.Collapsed;
            GrpObjAnalysis.Visibility = Visibility.Collapsed;
            GridData.Visibility = Visibility.Collapsed;
            GrpAnalysis.Visibility = Visibility.Collapsed;

            btnColorStats.IsChecked = false;
            btnTempStats.IsChecked = false;
            chk_Analysis1.IsChecked = false;
            GridSpan.Visibility = Visibility.Collapsed;
            GridSpan2.Visibility = Visibility.Collapsed;
            listView1.ItemsSource = null;
            zedPanel.Visibility = Visibility.Hidden;
            lblAxis.Visibility = Visibility.Hidden;
            irPic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.Camera);
        }

        public void SetModeCamera()
        {
            // Reverses SetModeMJPG for file playback: the image menu and panels come back while
            // the analysis group stays collapsed, and the picture box is reinitialised as a file.
            // The object list stays empty.
            GridRGB.Visibility = Visibility.Hidden;
            irPic.ContextMenu = cmCopy;
            irPic.CloseVideo();
            GridButton1.Visibility = Visibility.Visible;
            GridTool.Visibility = Visibility.Visible;
            GridMode.Visibility = Visibility.Visible;
            GrpParaSettings.Visibility = Visibility.Visible;
            GrpObjAnalysis.Visibility = Visibility.Visible;
            GridData.Visibility = Visibility.Visible;

            GrpAnalysis.Visibility = Visibility.Collapsed;


            GridSpan.Visibility = Visibility.Visible;
            GridSpan2.Visibility = Visibility.Visible;
            irPic.InitVideoControl(IRVideoPictureBox.VideoTypeEnum.File);
        }
        private void btnRGBIR_Checked(object sender, RoutedEventArgs e)
        {
            // Image-mode buttons map by Name to the UVC image modes; other names change nothing.
            FrameworkElement fe = (sender as FrameworkElement);
            switch (fe.Name)
            {
                case "btnRGBIR":
                    irPic.SetImageMode(UVCService.ImageMode.IR);
                    break;
                case "btnRGBVisible":
                    irPic.SetImageMode(UVCService.ImageMode.Normal);
                    break;
                case "btnRGBFusion":
                    irPic.SetImageMode(UVCService.ImageMode.Fusion);
                    break;
                case "btnRGBPIP":
                    irPic.SetImageMode(UVCService.ImageMode.PIP);
                    break;
            }
        }
        #endregion

        private void color_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Shows the temperature under the pointer on the colour bar by linear interpolation
            // between the limit boxes. With limits 20 and 40, a pointer a quarter of the way down
            // the bar reads 25.
            System.Windows.Point p = e.GetPosition(color);
            PopupColor1.IsOpen = true;
            PopupColor1.PlacementRectangle = new Rect(0, p.Y - 25, 100, 100);

            double showtemp = TextNumMin.Num + (TextNumMax.Num - TextNumMin.Num) * (p.Y / color.ActualHeight);
            lblColor1.Content = string.Format("{0} {1}", showtemp.ToString("F1"), TextNumMin.Unit);
        }

        private void color_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            PopupColor1.IsOpen = false;
        }

    }
}
