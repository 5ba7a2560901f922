/*
 * Runs the borderless main window of the thermal camera viewer. The window switches the
 * `TestPanel` frame between the file browser (`pageMain`), a single image editor (`PageImg`), a
 * live or recorded video page (`PageVideo`) and a report list (`PageRptList`). `IndexPage` records
 * which of these is active, and `UIVisibility` derives the toolbar layout from it, so every
 * navigation path sets `IndexPage` before calling `UIVisibility`. Report files are unpacked into a
 * per-run folder under local application data, which is emptied at startup. Each report cover is
 * rebuilt from that folder's `cover.xml`. USB plug and unplug events re-check for a camera through
 * the dispatcher, and that check shows or hides the Video button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Xml;
using IRImageView;
using UVCService;
using System.Management;
using Models;
using System.Data.SQLite;

namespace TelmeRa
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        #region 变量
        /// <summary>
        /// Shared by every navigation path that returns to the file browser. It is created once in
        /// `Window_Loaded`, and `ImageCallBack` is wired to its `ImageEvent` there.
        /// </summary>
        public static PageMain pageMain;
        /// <summary>
        /// Holds the image page most recently opened or found in `TestPanel`. Several handlers
        /// overwrite it, so it is only trustworthy right after one of them assigns it.
        /// </summary>
        public static PageImg pageImg;
        /// <summary>
        /// Holds the current report list. Before a report is opened or created, the old one is
        /// disposed and replaced. `Languages_UpdateLangEvent` walks its `lstImgList`.
        /// </summary>
        public PageRptList pagelist;
        /// <summary>
        /// True while the window is in its normal state, so the next click on `btnMax` maximizes.
        /// `btnMax_Click_1` flips it on every call.
        /// </summary>
        bool isNormal = true;
        /// <summary>
        /// Lets `EnableVideo` show the missing-camera message at most once. The first call clears
        /// it, whatever the outcome.
        /// </summary>
        bool IsFirstLoad = true;
        /// <summary>
        /// Starts at `File` to match the file page that `Window_Loaded` shows first. `UIVisibility`
        /// reads only this value to choose which toolbar is visible.
        /// </summary>
        public PageTypeEnum IndexPage = PageTypeEnum.File;
        /// <summary>
        /// A file path handed to the window before it loads. When not null, `Window_Loaded` passes
        /// it to `OpenFile` after the file page is in place.
        /// </summary>
        public String TempDuty = null;
        IRImageProcess irImageProcess = new IRImageProcess();
        /// <summary>
        /// Watches for USB devices being added and removed. The constructor registers
        /// `USBEventHandler` for both kinds of event.
        /// </summary>
        USBMonitor myUsb = new USBMonitor();
        #endregion
        #region 变量创建

        public MainWindow()
        {
            // The XAML controls must exist before anything else runs, because the USB handler and
            // the later setup touch them.
            InitializeComponent();


            //创建USB监控器
            myUsb.AddUSBEventWatcher(USBEventHandler, USBEventHandler, new TimeSpan(0, 0, 1));

            
            // A provisional title built from the assembly name plus a space. `CustomInit` later
            // replaces it with the bare assembly name.
            this.Title = Assembly.GetExecutingAssembly().GetName().Name + " ";

            // The window handle does not exist until `SourceInitialized`, so the message hook can
            // only be attached from that event and not here.
            this.SourceInitialized += win_SourceInitialized;
        }
        #region 最大化到工作区不覆盖任务栏
        /// <summary>
        /// A window message hook. It only intercepts 0x0024, `WM_GETMINMAXINFO`, and hands that to
        /// `WmGetMinMaxInfo`. Every other message is left unhandled and goes on to the default
        /// processing.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
                             ref Boolean handled)
        {
            switch (msg)
            {
                // `WM_GETMINMAXINFO` is sent whenever Windows needs the window's maximized size
                // and position. Answering it here keeps this borderless window from covering the
                // taskbar when maximized.
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    // Marking the message handled stops WPF from overwriting the adjusted
                    // structure with its own defaults.
                    handled = true;
                    break;
            }
            // The return value is ignored for messages left unhandled. For `WM_GETMINMAXINFO` a
            // return of zero signals that the message was processed.
            return (IntPtr)0;
        }

        private void win_SourceInitialized(object sender, EventArgs e)
        {
            // `WindowInteropHelper` exposes the Win32 handle behind this WPF window. That handle
            // is valid only after source initialization.
            IntPtr mWindowHandle = (new System.Windows.Interop.WindowInteropHelper(this)).Handle;
            System.Windows.Interop.HwndSource source = System.Windows.Interop.HwndSource.FromHwnd(mWindowHandle);
            // From here on, every message for this window passes through `WindowProc` before WPF
            // handles it.
            source.AddHook(new System.Windows.Interop.HwndSourceHook(WindowProc));
        }

        /// <summary>
        /// Rewrites the `MINMAXINFO` block that `lParam` points to, so a maximized window fills the
        /// work area of the monitor it is on. For example, on a 1920x1080 monitor at 0,0 with a
        /// 40-pixel taskbar at the bottom, the result is a maximized position of 0,0 and a size of
        /// 1920x1040.
        /// </summary>
        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Copies the native structure into a managed value. Changes made to it have no effect
            // until it is copied back.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Picks the monitor that contains, or is closest to, the window. A window spanning two
            // monitors therefore maximizes on the one with the larger share.
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // If no monitor is returned, the structure is written back unchanged and Windows
            // applies its defaults.
            if (monitor != IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                // `MONITORINFO` is a class, so the native call fills the same object passed in.
                // Its `cbSize` is already set by the field initializer, as the call requires.
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // The maximized position is relative to the monitor's own origin, so the work-area
                // offset is used. Example: a 60-pixel taskbar on the left gives `rcWork.left` 60
                // and `rcMonitor.left` 0, so x becomes 60.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                // Width and height come from the work area alone, which excludes the taskbar. For
                // example, a work area from 0 to 1040 vertically yields a height of 1040.
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Writes the edited structure back to the native block that Windows reads once the
            // hook returns. `true` releases any prior content, which this plain struct does not
            // hold.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// The managed form of the Win32 `MONITORINFO` passed to `GetMonitorInfo`. Field order and
        /// sequential layout must match the native definition, because the fields are copied by
        /// position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// Windows checks this size field to know which structure version it received, so it
            /// must equal the marshaled size of this class.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor = new RECT();
            public RECT rcWork = new RECT();
            public int dwFlags = 0;
        }

        /// <summary>
        /// A Win32 rectangle of four int edges in native order: left, top, right, bottom. It is
        /// used inside `MONITORINFO`, so the field order must not change.
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// A rectangle with all edges zero, which `ToString` prints as `RECT {Empty}`.
            /// </summary>
            public static readonly RECT Empty = new RECT();

            /// <summary>
            /// The width is taken as an absolute value, so a rectangle with `left &gt; right` still
            /// reports a positive width. The height has no such guard.
            /// </summary>
            public int Width { get { return Math.Abs(right - left); } }  // Abs needed for BIDI OS
            public int Height { get { return bottom - top; } }

            public int left, top, right, bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(RECT rcSrc)
            {
                this.left = rcSrc.left;
                this.top = rcSrc.top;
                this.right = rcSrc.right;
                this.bottom = rcSrc.bottom;
            }

            public bool IsEmpty
            {
                // A rectangle counts as empty when it has no positive extent on either axis. For
                // example, left 10 and right 10 give true.
                get
                {
                    // On Bidi OS (hebrew arabic) left > right
                    return left >= right || top >= bottom;
                }
            }

            public override string ToString()
            {
                // Comparing with `Empty` makes an all-zero rectangle print as a short tag instead
                // of four zeros.
                if (this == RECT.Empty) { return "RECT {Empty}"; }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }

            public override bool Equals(object obj)
            {
                // Any object other than a boxed `RECT` is unequal. A boxed `RECT` is compared edge
                // by edge through `==`.
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            public override int GetHashCode()
            {
                // The hash is a plain sum of the edge hashes. Equal rectangles therefore always
                // hash alike, though different ones such as 1,2,3,4 and 4,3,2,1 can collide.
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }


            /// <summary>
            /// Two rectangles are equal only when all four edges match exactly.
            /// </summary>
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }

            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }


        }

        /// <summary>
        /// A Win32 `POINT` of two ints, laid out sequentially so it can sit inside `MINMAXINFO`.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// Returns a handle to the monitor for a window. The flag chooses what happens when the
        /// window is on no monitor.
        /// </summary>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Fills the given `MONITORINFO` with the monitor's full area and work area. The object is
        /// passed by reference because `MONITORINFO` is a class.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(ref System.Windows.Point lpPoint);

        /// <summary>
        /// Mirrors the Win32 `MINMAXINFO` of five points in native order. `WmGetMinMaxInfo` edits
        /// only the maximized size and position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

        private delegate void USBMonitorBeginInvokeDelegate();
        #endregion
        #endregion
        /// <summary>
        /// Reacts to WMI instance events from the USB watcher. Creation and deletion events each
        /// call `EnableVideo` once for every device that `WhoUSBControllerDevice` reports. Any
        /// other event class is ignored.
        /// </summary>
        private void USBEventHandler(object sender, EventArrivedEventArgs e)
        {
            // The WMI event class name tells arrival apart from removal. `__InstanceCreationEvent`
            // marks a device being plugged in.
            if (e.NewEvent.ClassPath.ClassName == "__InstanceCreationEvent")//plugin
            {
                Debug.WriteLine("插入");
                // If the helper reports no matching device, nothing is re-checked for this event.
                foreach (USBControllerDevice Device in USBMonitor.WhoUSBControllerDevice(e))
                {
                    EnableVideo();
                }
            }
            else if (e.NewEvent.ClassPath.ClassName == "__InstanceDeletionEvent")//plugout
            {
                // Removal is handled the same way. `EnableVideo` rechecks for a camera, so
                // unplugging the last one hides the Video button.
                foreach (USBControllerDevice Device in USBMonitor.WhoUSBControllerDevice(e))
                {
                    EnableVideo();
                }
            }
        }
        /// <summary>
        /// Shows or hides the Video button and its separator labels, depending on whether a camera
        /// is found now. When none is found, it falls back to the File tab. On the very first call
        /// with no camera, it also opens `MsgWindow2` beside the window.
        /// </summary>
        public void EnableVideo()
        {
            // USB events can arrive off the UI thread, so the check and all control changes run
            // synchronously on the window's dispatcher.
            this.Dispatcher.Invoke(new Action(() =>
            {
                USBCamTools usb = new USBCamTools(VideoMode.Camera);
                // A result of zero or more means a camera was found. A negative result takes the
                // hide branch.
                int dev = usb.FindeDevice();
                if (dev >= 0)
                {
                    btnVideo.Visibility = System.Windows.Visibility.Visible;
                    lblVideo1.Visibility = System.Windows.Visibility.Visible;
                    lblVideo2.Visibility = System.Windows.Visibility.Visible;
                    // The first check uses up `IsFirstLoad` even when a camera is present, so a
                    // later unplug never brings up the first-run message.
                    if (IsFirstLoad)
                    {
                        IsFirstLoad = false;
                    }

                }
                else
                {
                    btnVideo.Visibility = System.Windows.Visibility.Collapsed;
                    lblVideo1.Visibility = System.Windows.Visibility.Collapsed;
                    lblVideo2.Visibility = System.Windows.Visibility.Collapsed;
                    // Checking `btnFile` raises `btnFile_Checked`, which moves `TestPanel` back to
                    // the file page.
                    btnFile.IsChecked = true;
                    // After this first use the flag stays false, so later unplugs only hide the
                    // button.
                    if (IsFirstLoad)
                    {
                        IsFirstLoad = false;
                        MsgWindow2 restart = new MsgWindow2();
                        restart.Owner = this;
                        restart.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        restart.Show();
                    }
                }
            }));
        }
        /// <summary>
        /// Opens a path by its lower-cased extension, so `.HIR` and `.hir` act alike. An image
        /// opens in the single-image editor, while a report package goes to `OpenReport`. Any other
        /// extension does nothing.
        /// </summary>
        public void OpenFile(String arg)
        {
            string ext = System.IO.Path.GetExtension(arg).ToLower();
            switch (ext)
            {
                case ".hir":
                    // A temporary picture box is used only to test that the file can be opened. It
                    // is closed straight away, before the real page is built.
                    IRPictureBoxLibrary irPic = new IRPictureBoxLibrary();
                    irPic.Width = 400;
                    irPic.Height = 400;

                    // If the file cannot be opened, no page changes and the current view stays.
                    bool ret = irPic.OpenImage(arg);
                    irPic.CloseImage();
                    if (ret)
                    {
                        // The index combo holds just this file, and the counter shows 1/1, because
                        // a file opened directly is not part of the browsed list.
                        CboIndex.Items.Clear();
                        CboIndex.Items.Add(System.IO.Path.GetFileName(arg));
                        lblSelectIndex.Content = string.Format("{0}/{1}", 1, 1);
                        // The selected index is set before `SelectedItem`. That way
                        // `CboIndex_SelectionChanged` finds a value already in place and makes no
                        // further changes.
                        ImageManage.SelectIndex = 0;
                        CboIndex.SelectedItem = System.IO.Path.GetFileName(arg);

                        // A fresh page per file. The static `pageImg` is rebound so later handlers
                        // reach the page now shown.
                        pageImg = new PageImg(arg);
                        TestPanel.Content = pageImg;
                        try
                        {
                            // `Frame` keeps a back entry for each page it shows. Removing it stops
                            // old pages from piling up in the journal, and any error while doing
                            // so is ignored.
                            if (TestPanel.CanGoBack)
                                TestPanel.RemoveBackEntry();
                        }
                        catch
                        {
                        }
                        // `EditOne` hides the previous and next buttons, because there is only one
                        // file to move through.
                        IndexPage = PageTypeEnum.EditOne;
                        UIVisibility();
                    }
                    break;
                // Report packages use their own extension and are unpacked by `OpenReport`.
                case ".rephir":
                    OpenReport(arg);
                    break;
            }
        }
        /// <summary>
        /// Opens a report package into a new report list. It unpacks the package into a fresh
        /// temporary folder and rebuilds the editable cover from `cover.xml`. It shows the list
        /// with the cover selected, then adds one page per image on a background task while a
        /// progress dialog is up. The confirmation prompt is skipped only for the first report of
        /// the session.
        /// </summary>
        private void OpenReport(string path)
        {

            // A new GUID per open gives every package its own folder. For example,
            // `...\Temp\<assembly name>\<guid>` keeps files from two opened reports from
            // overwriting each other.
            String tempFileGUID = Guid.NewGuid().ToString();
            String tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string exeName = System.IO.Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
            // This folder sits under the `Temp` tree that `DelectTemp` empties at startup, so
            // unpacked files last only until the next run.
            tempPath = tempPath + "\\Temp\\" + exeName + "\\" + tempFileGUID;

            Dictionary<RPControl, RPPageControls> list = null;

            MessageBoxResult result;
            // The first report of the session opens without asking. The flag is then cleared, so
            // every later report asks for confirmation.
            if (Common.IsFirstCreatReport)
            {
                result = MessageBoxResult.Yes;
                Common.IsFirstCreatReport = false;
            }
            else
            {
                // The prompt text comes from the current language resources. Answering No leaves
                // the current view untouched.
                string msg = this.FindResource("MsgOpenReport") as string;
                result = MessageBox.Show(msg, "", MessageBoxButton.YesNo, MessageBoxImage.Question);
            }

            if (result == MessageBoxResult.Yes)
            {
                // Checking the Report tab raises `btnFile_Checked` before the new list exists.
                // `IndexPage` is then set explicitly, so the report toolbar layout is used.
                this.btnReport.IsChecked = true;
                this.IndexPage = PageTypeEnum.Report;
                List<String> imagePaths = new List<string>();
                if (!Directory.Exists(tempPath))
                    Directory.CreateDirectory(tempPath);
                // `Common.ReadImg` unpacks the package into `tempPath` and returns the per-image
                // records used below. Those records carry names, flags, comments and optional
                // rectangles.
                list = Common.ReadImg(path, tempPath);
                DirectoryInfo TheFolder = new DirectoryInfo(tempPath);
                // Collects the unpacked image files so the records can be matched to them by file
                // name. On Windows this pattern matches `.hir` in any letter case.
                foreach (FileInfo NextFile in TheFolder.GetFiles("*.Hir"))
                {

                    imagePaths.Add(NextFile.FullName);

                }

                // Any previous report list is disposed before a new one takes its place.
                // `Common.LastReport` is pointed at the new list further down.
                if (this.pagelist != null)
                {
                    this.pagelist.Dispose();
                    this.pagelist = null;

                }
                // A new cover page starts with its designer cleared, so only controls read from
                // `cover.xml` appear on it.
                this.pagelist = new PageRptList();
                PageCover pageCover = new PageCover();
                pageCover.designer.Clear();
                XmlDocument doc = new XmlDocument();
                // Clearing the resolver means `cover.xml` is parsed without fetching any external
                // DTDs or entities it refers to.
                doc.XmlResolver = null;
                doc.Load(tempPath + "\\cover.xml");
                XmlNode node = doc.SelectSingleNode("/root");
                XmlNodeList nodeLIst = node.ChildNodes;
                // Each child of `/root` wraps one cover control, and its first child element names
                // the control type. Types other than `TextBox` and `Image` are skipped.
                foreach (XmlNode item in nodeLIst)
                {
                    XmlNode Itemnode = item.ChildNodes[0];
                    switch (Itemnode.Name)
                    {
                        case "TextBox":
                            // Every attribute here except `TextDecorations` is required.
                            // `GetNamedItem` returns null for a missing one, so reading
                            // `InnerText` then throws and stops the open.
                            string top = Itemnode.Attributes.GetNamedItem("Top").InnerText;
                            string left = Itemnode.Attributes.GetNamedItem("Left").InnerText;
                            string width = Itemnode.Attributes.GetNamedItem("Width").InnerText;
                            string height = Itemnode.Attributes.GetNamedItem("Height").InnerText;
                            string fontname = Itemnode.Attributes.GetNamedItem("FontName").InnerText;
                            string fontsize = Itemnode.Attributes.GetNamedItem("FontSize").InnerText;
                            string fontweight = Itemnode.Attributes.GetNamedItem("FontWeight").InnerText;
                            string fontstyle = Itemnode.Attributes.GetNamedItem("FontStyle").InnerText;
                            string align = Itemnode.Attributes.GetNamedItem("Align").InnerText;
                            string text = Itemnode.Attributes.GetNamedItem("Text").InnerText;
                            // `TextDecorations` is optional. If it is missing, the catch leaves it
                            // empty, and only the value `Underline` adds any decoration.
                            string decoration = "";
                            try
                            {
                                decoration = Itemnode.Attributes.GetNamedItem("TextDecorations").InnerText;
                            }
                            catch { decoration = ""; }
                            TextBox textbox = new TextBox();
                            switch (decoration)
                            {
                                case "Underline":
                                    textbox.TextDecorations = TextDecorations.Underline;
                                    break;

                            }
                            // Width and height are parsed as integers and fall back to 100 by 50
                            // when that fails. For example, a width of "120.5" makes
                            // `Convert.ToInt32` throw, so the box gets width 100.
                            try { textbox.Width = Convert.ToInt32(width); }
                            catch { textbox.Width = 100; }
                            try { textbox.Height = Convert.ToInt32(height); }
                            catch { textbox.Height = 50; }
                            textbox.Style = this.FindResource("ReportTextBoxStyle") as Style;
                            textbox.TextWrapping = TextWrapping.Wrap;
                            // The saved top and left set the Canvas position on the cover, so the
                            // layout is restored exactly.
                            textbox.SetValue(Canvas.TopProperty, Convert.ToDouble(top));
                            textbox.SetValue(Canvas.LeftProperty, Convert.ToDouble(left));
                            textbox.FontFamily = new System.Windows.Media.FontFamily(fontname);
                            textbox.FontSize = Convert.ToDouble(fontsize);
                            // Only `Bold` gives a bold weight. Any other value gives normal
                            // weight, and only `Italic` changes the style.
                            switch (fontweight)
                            {
                                case "Bold":
                                    textbox.FontWeight = FontWeights.Bold;
                                    break;
                                default:
                                    textbox.FontWeight = FontWeights.Normal;
                                    break;
                            }
                            switch (fontstyle)
                            {
                                case "Italic":
                                    textbox.FontStyle = FontStyles.Italic;
                                    break;
                            }
                            // Alignment falls back to left for any value other than `Center` or
                            // `Right`.
                            switch (align)
                            {
                                case "Center":
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Center;
                                    break;
                                case "Right":
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Right;
                                    break;
                                default:
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    break;

                            }
                            // Hooks the cover page's own click handler so the restored box can be
                            // selected on the cover page.
                            textbox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(pageCover.text_PreviewMouseLeftButtonDown);
                            textbox.Text = text;
                            // Wrapping the control in a designer component lets it be moved and
                            // resized on the cover. The component is then added to the cover's
                            // designer collection.
                            WPFDesigner.DesignerComponent textComponent = new WPFDesigner.DesignerComponent(textbox);
                            textComponent.CanMove = true;
                            textComponent.CanHResize = true;
                            textComponent.CanVResize = true;
                            pageCover.designer.Add(textComponent);
                            break;
                        //Image:
                        case "Image":
                            string top1 = Itemnode.Attributes.GetNamedItem("Top").InnerText;
                            string left1 = Itemnode.Attributes.GetNamedItem("Left").InnerText;
                            string width1 = Itemnode.Attributes.GetNamedItem("Width").InnerText;
                            string height1 = Itemnode.Attributes.GetNamedItem("Height").InnerText;
                            // The image bytes are stored as base64 text in the element body. Text
                            // that is not valid base64 makes `Convert.FromBase64String` throw.
                            string imgTxt = Itemnode.InnerText;
                            byte[] arrayImg = Convert.FromBase64String(imgTxt);
                            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                            BitmapImage bgSourceImg = Common.ByteArrayToBitmapImage(arrayImg);
                            img.Source = bgSourceImg;
                            img.Focusable = true;
                            // Images parse their size as doubles, unlike text boxes, and share the
                            // same 100 by 50 fallback.
                            try { img.Width = Convert.ToDouble(width1); }
                            catch { img.Width = 100; }
                            try { img.Height = Convert.ToDouble(height1); }
                            catch { img.Height = 50; }
                            img.SetValue(Canvas.TopProperty, Convert.ToDouble(top1));
                            img.SetValue(Canvas.LeftProperty, Convert.ToDouble(left1));
                            // As with the text boxes, the cover page's handler lets a restored
                            // image be selected.
                            img.MouseLeftButtonDown += new MouseButtonEventHandler(pageCover.img_MouseLeftButtonDown);
                            WPFDesigner.DesignerComponent imageComponent = new WPFDesigner.DesignerComponent(img);
                            imageComponent.CanMove = true;
                            imageComponent.CanHResize = true;
                            imageComponent.CanVResize = true;
                            pageCover.designer.Add(imageComponent);
                            break;
                    }
                }
                // The cover entry is labelled from the language resource `lblCover`, so its name
                // follows the current language.
                string coverName = this.FindResource("lblCover") as string;
                ImageControl nameControl = new ImageControl();

                nameControl.FileName = coverName;
                // The cover is always the first entry of both the page map and the visible list.
                // Selecting index 0 then shows the cover first.
                this.pagelist.PageContentList.Add(nameControl, pageCover);

                this.pagelist.lstImgList.Add(nameControl);
                this.pagelist.lstFilePath.SelectedIndex = 0;
                // The report list replaces whatever page `TestPanel` showed. Its back entry is
                // removed as on every other page switch.
                TestPanel.Content = pagelist;
                try
                {
                    if (TestPanel.CanGoBack)
                        TestPanel.RemoveBackEntry();
                }
                catch
                {
                }
                // `Common.LastReport` remembers this list, so switching back to the Report tab
                // redisplays it instead of building a blank report.
                Common.LastReport = null;
                Common.LastReport = pagelist;
                // The progress window is owned by the main window and kept off the taskbar. It is
                // shown modally from the dispatcher once the background task starts.
                this.pagelist.pro = new ProgressWin();
                this.pagelist.pro.Owner = this;
                this.pagelist.pro.ShowInTaskbar = false;
                this.pagelist.pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The count starts at 1 to stand for the cover, so the first image page reports
                // progress 2.
                int count = 1;
                // Image pages are built on a worker task so the progress dialog can stay on screen
                // and update.
                Task.Factory.StartNew(() =>
                {
                    // `BeginInvoke` queues the modal dialog without waiting. A blocking call here
                    // would hold the task until the dialog closed. It is queued at the priority of
                    // the `Invoke` calls below, so the dialog is up before a page can close it.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                     {
                         this.pagelist.pro.ShowDialog();

                     }));
                    // Every record is compared with every unpacked file, and a page is made only
                    // where the record name equals a file name. Records without a matching file
                    // are skipped.
                    foreach (RPControl rc in list.Keys)
                    {
                        foreach (String imagePath in imagePaths)
                        {
                            if (rc.Name == System.IO.Path.GetFileName(imagePath))
                            {
                                // Pages are WPF objects, so each one is built and added on the UI
                                // thread. `Invoke` waits until the page is in the list before
                                // matching continues.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    PageRpt2 page = null;
                                    // Saved marker rectangles are restored only when the record
                                    // carries them. Without them, the page opens with its default
                                    // layout.
                                    if (list[rc].controlXY != null)
                                    {
                                        // The rectangles are keyed by their `Id`. Two entries with
                                        // the same `Id` make `Dictionary.Add` throw.
                                        Dictionary<int, System.Windows.Rect> rectList = new Dictionary<int, System.Windows.Rect>();
                                        for (int i = 0; i < list[rc].controlXY.Length; i++)
                                        {
                                            rectList.Add(list[rc].controlXY[i].Id, list[rc].controlXY[i].coordinate);
                                        }
                                        page = new PageRpt2(imagePath, rectList);
                                    }
                                    else
                                    {
                                        page = new PageRpt2(imagePath);
                                    }
                                    // The saved comment and the checkbox states are restored, so
                                    // the page shows the same parts it had when saved.
                                    page.Comment = rc.Comment;
                                    page.chk_IR.IsChecked = rc.IsShowIR;
                                    page.chk_VL.IsChecked = rc.IsShowVL;
                                    page.chk_Data.IsChecked = rc.IsShowData;
                                    page.chk_INF.IsChecked = rc.IsShowInfo;
                                    page.chk_Comment.IsChecked = rc.IsShowComment;
                                    page.chk_Fuse.IsChecked = rc.IsShowFuse;
                                    // Each page's delete event goes to the report list, which owns
                                    // removing that page.
                                    page.Delete += new PageRpt2.DeleteHandler(this.pagelist.pageRpt2_Delete);
                                    ImageControl pageNameControl = new ImageControl();

                                    pageNameControl.FileName = rc.Name;
                                    pageNameControl.Path = imagePath;
                                    this.pagelist.PageContentList.Add(pageNameControl, page);

                                    this.pagelist.lstImgList.Add(pageNameControl);
                                    // Advances the progress dialog by one page, counted against
                                    // the number of records.
                                    this.pagelist.Progress(++count, list.Count);
                                }));
                                // The short pause between pages gives the UI thread time to render
                                // each addition and the progress change.
                                Thread.Sleep(10);
                            }
                        }

                    }
                    // A final progress call is made once all records are done, whether or not
                    // every record matched a file.
                    this.pagelist.Progress(list.Count, list.Count);
                });
            }
            else
            {

            }

        }
        /// <summary>
        /// Opens a new report from the default template if one exists. It unpacks the template into
        /// a fresh temporary folder and rebuilds the cover from its `cover.xml` in the same way as
        /// `OpenReport`. Unlike `OpenReport`, it adds no image pages and never asks for confirmation.
        /// </summary>
        public void OpenDefaultTemplate()
        {
            //转到报告
            String tempFileGUID = Guid.NewGuid().ToString();
            String tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string exeName = System.IO.Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
            // The template lives under local application data but outside the `Temp` tree, so
            // `DelectTemp` never removes it.
            string templatePath = tempPath + "\\" + exeName + "\\defaultTemplate";
            // The template is unpacked into its own GUID folder, just like an opened report.
            tempPath = tempPath + "\\Temp\\" + exeName + "\\" + tempFileGUID;
            this.btnReport.IsChecked = true;
            this.IndexPage = PageTypeEnum.Report;
            //新建
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            // Without a template nothing is unpacked, no `cover.xml` exists, and the report starts
            // with a blank cover.
            if (File.Exists(templatePath))
                Common.ReadImg(templatePath, tempPath);

            // The previous report list is disposed before it is replaced, as in `OpenReport`.
            if (this.pagelist != null)
            {
                this.pagelist.Dispose();
                this.pagelist = null;

            }
            this.pagelist = new PageRptList();
            PageCover pageCover = new PageCover();
            // The cover controls are rebuilt only when the unpacked template supplied `cover.xml`.
            // The parsing rules and fallbacks match those in `OpenReport`.
            if (File.Exists(tempPath + "\\cover.xml"))
            {
                pageCover.designer.Clear();
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(tempPath + "\\cover.xml");
                XmlNode node = doc.SelectSingleNode("/root");
                XmlNodeList nodeLIst = node.ChildNodes;
                foreach (XmlNode item in nodeLIst)
                {
                    XmlNode Itemnode = item.ChildNodes[0];
                    switch (Itemnode.Name)
                    {
                        case "TextBox":
                            string top = Itemnode.Attributes.GetNamedItem("Top").InnerText;
                            string left = Itemnode.Attributes.GetNamedItem("Left").InnerText;
                            string width = Itemnode.Attributes.GetNamedItem("Width").InnerText;
                            string height = Itemnode.Attributes.GetNamedItem("Height").InnerText;
                            string fontname = Itemnode.Attributes.GetNamedItem("FontName").InnerText;
                            string fontsize = Itemnode.Attributes.GetNamedItem("FontSize").InnerText;
                            string fontweight = Itemnode.Attributes.GetNamedItem("FontWeight").InnerText;
                            string fontstyle = Itemnode.Attributes.GetNamedItem("FontStyle").InnerText;
                            string align = Itemnode.Attributes.GetNamedItem("Align").InnerText;
                            string text = Itemnode.Attributes.GetNamedItem("Text").InnerText;
                            string decoration = "";
                            try
                            {
                                decoration = Itemnode.Attributes.GetNamedItem("TextDecorations").InnerText;
                            }
                            catch { decoration = ""; }
                            TextBox textbox = new TextBox();
                            switch (decoration)
                            {
                                case "Underline":
                                    textbox.TextDecorations = TextDecorations.Underline;
                                    break;

                            }
                            try { textbox.Width = Convert.ToInt32(width); }
                            catch { textbox.Width = 100; }
                            try { textbox.Height = Convert.ToInt32(height); }
                            catch { textbox.Height = 50; }
                            textbox.Style = this.FindResource("ReportTextBoxStyle") as Style;
                            textbox.TextWrapping = TextWrapping.Wrap;
                            textbox.SetValue(Canvas.TopProperty, Convert.ToDouble(top));
                            textbox.SetValue(Canvas.LeftProperty, Convert.ToDouble(left));
                            textbox.FontFamily = new System.Windows.Media.FontFamily(fontname);
                            textbox.FontSize = Convert.ToDouble(fontsize);
                            switch (fontweight)
                            {
                                case "Bold":
                                    textbox.FontWeight = FontWeights.Bold;
                                    break;
                                default:
                                    textbox.FontWeight = FontWeights.Normal;
                                    break;
                            }
                            switch (fontstyle)
                            {
                                case "Italic":
                                    textbox.FontStyle = FontStyles.Italic;
                                    break;
                            }
                            switch (align)
                            {
                                case "Center":
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Center;
                                    break;
                                case "Right":
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Right;
                                    break;
                                default:
                                    textbox.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    break;

                            }
                            textbox.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(pageCover.text_PreviewMouseLeftButtonDown);
                            textbox.Text = text;
                            WPFDesigner.DesignerComponent textComponent = new WPFDesigner.DesignerComponent(textbox);
                            textComponent.CanMove = true;
                            textComponent.CanHResize = true;
                            textComponent.CanVResize = true;
                            pageCover.designer.Add(textComponent);
                            break;
                        //Image:
                        case "Image":
                            string top1 = Itemnode.Attributes.GetNamedItem("Top").InnerText;
                            string left1 = Itemnode.Attributes.GetNamedItem("Left").InnerText;
                            string width1 = Itemnode.Attributes.GetNamedItem("Width").InnerText;
                            string height1 = Itemnode.Attributes.GetNamedItem("Height").InnerText;
                            string imgTxt = Itemnode.InnerText;
                            byte[] arrayImg = Convert.FromBase64String(imgTxt);
                            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                            BitmapImage bgSourceImg = Common.ByteArrayToBitmapImage(arrayImg);
                            img.Source = bgSourceImg;
                            img.Focusable = true;
                            try { img.Width = Convert.ToDouble(width1); }
                            catch { img.Width = 100; }
                            try { img.Height = Convert.ToDouble(height1); }
                            catch { img.Height = 50; }
                            img.SetValue(Canvas.TopProperty, Convert.ToDouble(top1));
                            img.SetValue(Canvas.LeftProperty, Convert.ToDouble(left1));
                            img.MouseLeftButtonDown += new MouseButtonEventHandler(pageCover.img_MouseLeftButtonDown);
                            WPFDesigner.DesignerComponent imageComponent = new WPFDesigner.DesignerComponent(img);
                            imageComponent.CanMove = true;
                            imageComponent.CanHResize = true;
                            imageComponent.CanVResize = true;
                            pageCover.designer.Add(imageComponent);
                            break;
                    }
                }
            }
            // The cover entry is added first and selected, so a template report opens on its
            // cover.
            string coverName = this.FindResource("lblCover") as string;
            ImageControl nameControl = new ImageControl();

            nameControl.FileName = coverName;
            this.pagelist.PageContentList.Add(nameControl, pageCover);

            this.pagelist.lstImgList.Add(nameControl);
            this.pagelist.lstFilePath.SelectedIndex = 0;
            TestPanel.Content = pagelist;
            try
            {
                if (TestPanel.CanGoBack)
                    TestPanel.RemoveBackEntry();
            }
            catch
            {
            }
            // This template report becomes the one the Report tab returns to.
            Common.LastReport = null;
            Common.LastReport = pagelist;
        }
        /// <summary>
        /// Empties the application's folder under `LocalApplicationData\Temp`, where reports and
        /// templates are unpacked. Each file or subfolder is deleted on its own, so one locked
        /// entry does not stop the rest. A missing folder ends in the outer catch with nothing
        /// removed.
        /// </summary>
        public void DelectTemp()
        {
            try
            {
                String localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string exeName = System.IO.Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
                // The folder path is rebuilt from the entry assembly name, the same way `OpenReport`
                // and `OpenDefaultTemplate` build their temporary paths, so it matches the folders
                // they create.
                string tempPath = localAppData + "\\Temp\\" + exeName + "\\";
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(tempPath);
                // Only the contents are removed. The folder itself stays for later unpacking.
                foreach (System.IO.FileSystemInfo fsi in di.GetFileSystemInfos())
                {
                    try
                    {
                        // Subfolders are deleted recursively, which removes whole unpacked
                        // reports.
                        if (fsi is System.IO.FileInfo)
                            fsi.Delete();
                        else
                            (fsi as System.IO.DirectoryInfo).Delete(true);
                    }
                    catch { }
                }
            }
            catch { }
        }
        #region 界面加载
        /// <summary>
        /// Sets the title and loads a logo named after the assembly. Any failure, such as a missing
        /// image, is swallowed, so startup goes on without a logo.
        /// </summary>
        public void CustomInit()
        {
            try
            {
                this.Title = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                String imgPath = String.Format("pack://application:,,,/Resource/{0}", Title + ".png");
                ImgLogo.Source = new BitmapImage(new Uri(imgPath));

            }
            catch { }
        }
        #endregion
        #region 界面控件控制事件
        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing saves the current save path and asks for confirmation through `QuitWindow`.
            // It does this in every page state listed here.
            switch (IndexPage)
            {
                case PageTypeEnum.File:
                case PageTypeEnum.Report:
                case PageTypeEnum.Edit:
                case PageTypeEnum.EditOne:
                    // `SavePath` is written out before the quit dialog, so it is kept even if the
                    // user cancels.
                    xmlConfig config = new xmlConfig();
                    config.WriteConfig("SavePath", Common.SavePath);
                    QuitWindow rw = new QuitWindow();

                    rw.Owner = this;
                    rw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    rw.ShowInTaskbar = false;
                    // Only an explicit true result quits. Any other result leaves the window open.
                    bool ret = rw.ShowDialog().Value;
                    if (ret == true)
                    {
                        // A running video is closed before exit. The mode handler is removed
                        // first, so no mode change reaches the video while it closes.
                        if (TestPanel.Content is PageVideo)
                        {
                            CboMode.SelectionChanged -= CboMode_SelectionChanged;
                            PageVideo pv = TestPanel.Content as PageVideo;
                            pv.irPic.CloseVideo();
                        }
                        // `Environment.Exit` ends the whole process at once, including any
                        // background tasks still running.
                        System.Environment.Exit(0);

                    }
                    break;
            }


        }

        /// <summary>
        /// Leaves the image or video page and returns to the report list or the file browser. It
        /// offers to save an unsaved image and closes a running video first. In `File` and `Report`
        /// states it does nothing.
        /// </summary>
        public void PageImageClose()
        {
            switch (IndexPage)
            {
                case PageTypeEnum.File:
                case PageTypeEnum.Report:
                    break;
                case PageTypeEnum.Edit:
                case PageTypeEnum.EditOne:
                    // The save prompt appears only for an image page with unsaved changes. If the
                    // user declines, the changes are dropped.
                    if (TestPanel.Content is PageImg)
                    {
                        pageImg = TestPanel.Content as PageImg;
                        if (!pageImg.IsSaved)
                        {
                            SaveWindow sw = new SaveWindow();
                            sw.ShowInTaskbar = false;
                            sw.Owner = this;
                            sw.ShowDialog();
                            // Save and close errors are logged rather than shown, and navigation
                            // continues either way.
                            if (sw.DialogResult == true)
                            {
                                try
                                {
                                    pageImg.irPic.SaveImage();
                                    pageImg.irPic.CloseImage();
                                }
                                catch (Exception ex)
                                {
                                    logging log = new logging();
                                    log.WriterLine(ex.Message, true);
                                }
                            }
                        }
                    }
                    // A video page has no save step. It is closed after the mode handler is
                    // removed, as on exit.
                    if (TestPanel.Content is PageVideo)
                    {
                        CboMode.SelectionChanged -= CboMode_SelectionChanged;
                        PageVideo pv = TestPanel.Content as PageVideo;
                        pv.irPic.CloseVideo();
                    }
                    // The Report tab's checked state decides the destination. A checked tab
                    // returns to the last report, otherwise the file browser is shown.
                    if (btnReport.IsChecked == true)
                    {
                        // With no earlier report, `TestPanel` keeps its current page, but the
                        // state still switches to `Report`.
                        if (Common.LastReport != null)
                        {
                            this.TestPanel.Content = Common.LastReport;
                        }
                        this.IndexPage = PageTypeEnum.Report;
                        UIVisibility();
                    }
                    else
                    {
                        // Returning to the shared `pageMain` keeps the browser's state, and its
                        // back entry is removed as usual.
                        TestPanel.Content = pageMain;
                        try
                        {
                            if (TestPanel.CanGoBack)
                                TestPanel.RemoveBackEntry();
                        }
                        catch
                        {
                        }
                        IndexPage = PageTypeEnum.File;
                        UIVisibility();
                    }

                    //刷新文件列表
                    if (this.pagelist != null)
                    {
                        // A throwaway menu item named `menuRefresh` is passed as the sender. This
                        // reaches the report list's shared menu handler under the name of its
                        // refresh entry.
                        MenuItem item = new MenuItem();
                        item.Name = "menuRefresh";
                        pagelist.menuDelete_Click(item, new RoutedEventArgs());
                    }
                    break;
            }
        }
        /// <summary>
        /// 最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMax_Click_1(object sender, RoutedEventArgs e)
        {
            // The same button toggles between maximized and normal. Its style is swapped at the
            // same time, so the icon matches the next action.
            if (isNormal)
            {
                WindowState = WindowState.Maximized;
                // `SetResourceReference` keeps the style as a dynamic resource, so it follows
                // later resource changes.
                btnMax.SetResourceReference(Button.StyleProperty, "maxButton");
                isNormal = false;
            }
            else
            {
                WindowState = WindowState.Normal;
                btnMax.SetResourceReference(Button.StyleProperty, "normalButton");
                isNormal = true;
            }
        }
        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMin_Click_1(object sender, RoutedEventArgs e)
        {
            // Minimizing does not touch `isNormal`, so after a restore the maximize button keeps its
            // previous meaning.
            WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// The title bar label acts as the drag handle, because the window has no system title bar.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // `DragMove` must be called while the left button is down, which this event
            // guarantees.
            DragMove();
        }

        #endregion
        #region 页面回调
        /// <summary>
        /// Handles a click on an item in the file browser and dispatches by extension. A `.vir`
        /// file opens as a recorded video pack. A `.hir` file opens in the image editor within the
        /// browsed list. Other extensions are ignored.
        /// </summary>
        public void ImageCallBack(object sender)
        {

            ImageControl imgControl = sender as ImageControl;
            // The extension is lower-cased, so the cases match regardless of how the file name is
            // written.
            string ext = System.IO.Path.GetExtension(imgControl.Path).ToLower();
            switch (ext)
            {
                // A recorded video is shown alone, with counter 1/1 and its file name as the only
                // combo entry.
                case ".vir":
                    CboIndex.Items.Clear();
                    lblSelectIndex.Content = string.Format("{0}/{1}", 1, 1);
                    CboIndex.Items.Add(System.IO.Path.GetFileName(imgControl.Path));
                    CboIndex.SelectedIndex = 0;
                    // The recorded file plays through the FilePack video type (progress, thumbnails,
                    // previous/next, recording and statistics), and its path is handed to the page.
                    PageVideo page = new PageVideo(IRVideoPictureBox.VideoTypeEnum.FilePack, imgControl.Path);
                    TestPanel.Content = page;
                    try
                    {
                        if (TestPanel.CanGoBack)
                            TestPanel.RemoveBackEntry();
                    }
                    catch
                    {
                    }
                    IndexPage = PageTypeEnum.EditOne;
                    UIVisibility();
                    // The Camera/MJPG selector is hidden, because it applies only to the live
                    // camera opened from the Video button.
                    lblMode.Visibility = Visibility.Collapsed;
                    CboMode.Visibility = Visibility.Collapsed;
                    break;
                case ".hir":
                    // While a video page is showing, image clicks are ignored, so the video is not
                    // replaced without being closed.
                    if (TestPanel.Content is PageVideo)
                    {
                        return;
                    }
                    CboIndex.Items.Clear();
                    // The combo is refilled with every file in `ImageManage.FileList`, in list
                    // order. This keeps combo positions in line with file indexes for
                    // `CboIndex_SelectionChanged`.
                    foreach (IRImageFile file in ImageManage.FileList)
                    {
                        if (ext == ".hir")
                        {
                            string path = System.IO.Path.GetFileName(file.Path);
                            CboIndex.Items.Add(path);
                        }
                    }

                    // The counter shows the clicked item's index over the list size. For example,
                    // the third of ten files shows 3/10.
                    lblSelectIndex.Content = string.Format("{0}/{1}", imgControl.Index, ImageManage.FileList.Count);
                    // `SelectIndex` is set before `SelectedItem`, so the selection-changed handler
                    // sees no change and does not reload the page.
                    ImageManage.SelectIndex = imgControl.Index;
                    CboIndex.SelectedItem = System.IO.Path.GetFileName(imgControl.Path);
                    // The image opens in a new `PageImg`, which also replaces the shared `pageImg`
                    // reference.
                    pageImg = new PageImg(imgControl.Path);
                    TestPanel.Content = pageImg;
                    try
                    {
                        if (TestPanel.CanGoBack)
                            TestPanel.RemoveBackEntry();
                    }
                    catch { }
                    // The image is one of the browsed folder's list, so previous/next step through it.
                    IndexPage = PageTypeEnum.Edit;
                    UIVisibility();
                    lblMode.Visibility = Visibility.Collapsed;
                    CboMode.Visibility = Visibility.Collapsed;
                    break;

            }
        }

        #endregion
        /// <summary>
        /// Prepares the window once it is loaded. It cleans the temporary folder and loads saved
        /// folders from SQLite, then applies display and unit settings from the XML config and sets
        /// the language. After that it shows the file browser, keeps the window on screen and opens
        /// any pending file, and finally checks for a camera.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The image processor gets this window as owner before any page can use it.
            irImageProcess.Owner = this;
            CustomInit();
            // Temporary files are deleted before any report is opened, so folders created later
            // this session are not removed.
            DelectTemp();
            btnFile.IsChecked = true;
            // The helper is created before the query below runs.
            SQLiteOpenHelper DBHelper = new SQLiteOpenHelper();
            // Only paths with `Type` 0 are read here. Each one becomes a browsable folder.
            string strCmd = "select * from Path where Type = 0";
            SQLiteDataReader dr = DBUtility.DbHelperSQLite.ExecuteReader(strCmd);
            while (dr.Read())
            {
                IRFold fold = new IRFold();
                fold.Name = dr["Name"].ToString();
                fold.Path = dr["Path"].ToString();
                // Saved folders that no longer exist on disk are skipped, so the browser never
                // lists a missing folder.
                if (Directory.Exists(fold.Path))
                {
                    ImageManage.LstFoldList.Add(fold);
                }
            }
            // The reader is closed once all rows are read.
            dr.Close();
            // Each setting is copied into the static fields on `Common`, where the rest of the
            // program reads it.
            xmlConfig myXml = new xmlConfig();
            Common.BorderColor = myXml.ReadConfig("BorderColor").ToString();
            Common.SelectColor = myXml.ReadConfig("SelectColor").ToString();
            Common.UnSelColor = myXml.ReadConfig("UnSelColor").ToString();
            Common.MaxTempColor = myXml.ReadConfig("MaxTempColor").ToString();
            Common.MinTempColor = myXml.ReadConfig("MinTempColor").ToString();
            // The show flags are stored as text and converted to booleans. Text other than true or
            // false makes `Convert.ToBoolean` throw during load.
            Common.ShowTemp = Convert.ToBoolean(myXml.ReadConfig("ShowTemp"));
            Common.ShowMaxTemp = Convert.ToBoolean(myXml.ReadConfig("ShowMaxTemp").ToString());
            Common.ShowMinTemp = Convert.ToBoolean(myXml.ReadConfig("ShowMinTemp").ToString());
            Common.LengthUnit = myXml.ReadConfig("LengthUnit").ToString();
            Common.TempUnit = myXml.ReadConfig("TempUnit").ToString();
            // The brush width must be whole-number text, because `int.Parse` rejects anything
            // else.
            Common.BrushWidth = int.Parse(myXml.ReadConfig("BrushWidth").ToString());
            Common.SavePath = myXml.ReadConfig("SavePath").ToString();
            Common.VideoSavePath = myXml.ReadConfig("VideoSavePath").ToString();
            Languages.Type = myXml.ReadConfig("Language");
            // The handler is subscribed before `UpdateCulture`, so any language event raised by
            // that call already updates the report writers.
            Languages.UpdateLangEvent += Languages_UpdateLangEvent;
            Languages.UpdateCulture(Languages.Type);
            // An empty video save path falls back to a folder named after the assembly under the
            // user's Documents folder.
            if (Common.VideoSavePath == "")
            {
                string assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
                Common.VideoSavePath = string.Format(@"{0}\{1}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), assemblyName);
            }
            // The file browser is created here and its click event is wired to `ImageCallBack`, so
            // it exists before any tab can show it.
            pageMain = new PageMain();
            pageMain.ImageEvent += new PageMain.ImageClick(ImageCallBack);
            TestPanel.Content = pageMain;
            try
            {
                if (TestPanel.CanGoBack)
                    TestPanel.RemoveBackEntry();
            }
            catch
            {
            }

            // A window restored at a negative position is moved to 20,20, keeping its title bar
            // reachable.
            if (Left < 0) Left = 20;
            if (Top < 0) Top = 20;

            //判断主窗口是否超出工作区，并作调整  
            if (this.Width > SystemParameters.WorkArea.Width) this.Width = SystemParameters.WorkArea.Width - 40;
            // A window larger than the work area is shrunk to 40 less than the work area in that
            // dimension. For example, a height of 1100 with a 1040 work area becomes 1000.
            if (this.Height > SystemParameters.WorkArea.Height) this.Height = SystemParameters.WorkArea.Height - 40;

            // A file handed over before load is opened only after the browser and settings are
            // ready.
            if (TempDuty != null)
            {
                OpenFile(TempDuty);
            }
            // Camera detection runs last. It can switch back to the File tab and show the
            // first-run message once the window is ready.
            EnableVideo();
        }

        /// <summary>
        /// Runs when the language changes. It redraws each report page, then copies the translated
        /// column and label texts into static fields of the PDF, Excel and Word writers, so later
        /// exports use the current language.
        /// </summary>
        private void Languages_UpdateLangEvent()
        {
            // Report pages exist only while a report list is open.
            if (this.pagelist != null)
            {
                foreach (ImageControl im in this.pagelist.lstImgList)
                {
                    pagelist.PageRpt2Refresh(im);
                }
            }
            // Each text is read from the current resources. A missing key makes `FindResource`
            // throw.
            string fileName = this.FindResource("rpt_FileName").ToString();
            PDFWriter.strFileName = fileName;
            ExcelWriter.strFileName = fileName;
            WordWriter.strFileName = fileName;
            string savedate = this.FindResource("rpt_SaveDate").ToString();
            PDFWriter.strSaveDate = savedate;
            ExcelWriter.strSaveDate = savedate;
            WordWriter.strSaveDate = savedate;
            string savehour = this.FindResource("rpt_SaveHour").ToString();
            PDFWriter.strSaveHour = savehour;
            ExcelWriter.strSaveHour = savehour;
            WordWriter.strSaveHour = savehour;
            string maxTemp = this.FindResource("rpt_MaxTemp").ToString();
            PDFWriter.strMaxTemp = maxTemp;
            ExcelWriter.strMaxTemp = maxTemp;
            WordWriter.strMaxTemp = maxTemp;
            string minTemp = this.FindResource("rpt_MinTemp").ToString();
            PDFWriter.strMinTemp = minTemp;
            ExcelWriter.strMinTemp = minTemp;
            WordWriter.strMinTemp = minTemp;
            string emi = this.FindResource("rpt_Emiss").ToString();
            PDFWriter.strEmis = emi;
            ExcelWriter.strEmis = emi;
            WordWriter.strEmis = emi;
            string ambient = this.FindResource("rpt_Ambient").ToString();
            PDFWriter.strAmbient = ambient;
            ExcelWriter.strAmbient = ambient;
            WordWriter.strAmbient = ambient;
            string refTemp = this.FindResource("rpt_RefTemp").ToString();
            PDFWriter.strRefTemp = refTemp;
            ExcelWriter.strRefTemp = refTemp;
            WordWriter.strRefTemp = refTemp;
            string hum = this.FindResource("rpt_Hum").ToString();
            PDFWriter.strHum = hum;
            ExcelWriter.strHum = hum;
            WordWriter.strHum = hum;
            string dis = this.FindResource("rpt_Distance").ToString();
            PDFWriter.strDistance = dis;
            ExcelWriter.strDistance = dis;
            WordWriter.strDistance = dis;
            string no = this.FindResource("rpt_No").ToString();
            PDFWriter.strNo = no;
            ExcelWriter.strNo = no;
            WordWriter.strNo = no;
            string avgTemp = this.FindResource("rpt_AvgTemp").ToString();
            PDFWriter.strAvgTemp = avgTemp;
            ExcelWriter.strAvgTemp = avgTemp;
            WordWriter.strAvgTemp = avgTemp;
            string comment = this.FindResource("rpt_Comment").ToString();
            PDFWriter.strComment = comment;
            ExcelWriter.strComment = comment;
            WordWriter.strComment = comment;
            // Only the Excel writer gets the cover label.
            ExcelWriter.strCover = this.FindResource("lblCover").ToString();
        }

        /// <summary>
        /// Shows either the main toolbar or the edit toolbar for the current `IndexPage`. The
        /// previous and next buttons are shown only in `Edit`, for moving through a list, and are
        /// hidden in `EditOne`, for a single file.
        /// </summary>
        public void UIVisibility()
        {
            // Any other value leaves the toolbars unchanged.
            switch (IndexPage)
            {
                case PageTypeEnum.File:
                    this.MainToolPanel.Visibility = Visibility.Visible;
                    this.EditToolPanel.Visibility = Visibility.Hidden;
                    break;
                // `Edit` means an image inside the browsed list, so stepping through files is
                // allowed.
                case PageTypeEnum.Edit:
                    this.btnLeft.Visibility = Visibility.Visible;
                    this.btnRight.Visibility = Visibility.Visible;
                    this.MainToolPanel.Visibility = Visibility.Hidden;
                    this.EditToolPanel.Visibility = Visibility.Visible;
                    break;
                // `EditOne` covers a single opened file or a video, where there is nothing to step
                // to.
                case PageTypeEnum.EditOne:
                    this.btnLeft.Visibility = Visibility.Hidden;
                    this.btnRight.Visibility = Visibility.Hidden;
                    this.MainToolPanel.Visibility = Visibility.Hidden;
                    this.EditToolPanel.Visibility = Visibility.Visible;
                    break;
                // The report view uses the same main toolbar as the file view.
                case PageTypeEnum.Report:
                    this.MainToolPanel.Visibility = Visibility.Visible;
                    this.EditToolPanel.Visibility = Visibility.Hidden;
                    break;
            }
        }
        /// <summary>
        /// 文件跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            // Steps to the previous image in the browsed list, offering to save the current one
            // first. Nothing happens when the combo holds one entry or none.
            if (CboIndex.Items.Count > 1)
            {
                // `GetPreIndex` supplies the target index, and the file with that `Index` is
                // looked up in `FileList`.
                int index = ImageManage.GetPreIndex();
                IRImageFile imgFile = ImageManage.FileList.Find(o => o.Index == index);
                lblSelectIndex.Content = string.Format("{0}/{1}", index, ImageManage.FileList.Count);
                // `SelectIndex` is updated before the combo selection. `CboIndex_SelectionChanged`
                // then finds the index unchanged and does not open the page a second time.
                ImageManage.SelectIndex = index;
                CboIndex.SelectedItem = System.IO.Path.GetFileName(imgFile.Path);
                PageImg _page = TestPanel.Content as PageImg;
                // The page on screen is asked about unsaved changes. If the user declines, the
                // changes are lost when it is replaced.
                if (!_page.IsSaved)
                {
                    SaveWindow sw = new SaveWindow();
                    sw.ShowInTaskbar = false;
                    sw.Owner = this;
                    sw.ShowDialog();
                    if (sw.DialogResult == true)
                    {
                        try
                        {
                            _page.irPic.SaveImage();
                            _page.irPic.CloseImage();
                        }
                        catch (Exception ex)
                        {
                            logging log = new logging();
                            log.WriterLine(ex.Message, true);
                        }
                    }
                }
                // The target image replaces the page. `IndexPage` becomes `Edit`, so the stepping
                // buttons stay visible.
                pageImg = new PageImg(imgFile.Path);
                TestPanel.Content = pageImg;
                try
                {
                    if (TestPanel.CanGoBack)
                        TestPanel.RemoveBackEntry();
                }
                catch
                {
                }
                IndexPage = PageTypeEnum.Edit;
                UIVisibility();
            }
        }
        /// <summary>
        /// 文件跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            // Same as `btnLeft_Click`, but moving forward with `GetNextIndex`, and with the same
            // ordering of `SelectIndex` before the combo selection.
            if (CboIndex.Items.Count > 1)
            {
                int index = ImageManage.GetNextIndex();
                IRImageFile imgFile = ImageManage.FileList.Find(o => o.Index == index);
                lblSelectIndex.Content = string.Format("{0}/{1}", index, ImageManage.FileList.Count);
                ImageManage.SelectIndex = index;
                CboIndex.SelectedItem = System.IO.Path.GetFileName(imgFile.Path);
                // The current page is checked for unsaved changes before the next image replaces
                // it.
                PageImg _page = TestPanel.Content as PageImg;
                if (!_page.IsSaved)
                {
                    SaveWindow sw = new SaveWindow();
                    sw.ShowInTaskbar = false;
                    sw.Owner = this;
                    sw.ShowDialog();
                    if (sw.DialogResult == true)
                    {
                        try
                        {
                            _page.irPic.SaveImage();
                            _page.irPic.CloseImage();
                        }
                        catch (Exception ex)
                        {
                            logging log = new logging();
                            log.WriterLine(ex.Message, true);
                        }
                    }
                }
                // A new page for the target file is shown, and the state stays `Edit`.
                pageImg = new PageImg(imgFile.Path);
                TestPanel.Content = pageImg;
                try
                {
                    if (TestPanel.CanGoBack)
                        TestPanel.RemoveBackEntry();
                }
                catch
                {
                }
                IndexPage = PageTypeEnum.Edit;
                UIVisibility();
            }
        }



        /// <summary>
        /// Opens the image chosen in the index combo. Combo positions are zero-based while file
        /// indexes start at 1.
        /// </summary>
        private void CboIndex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A selection with no removed items is ignored. This covers the first selection after
            // the combo is refilled, because the opening code has already shown that file.
            if (e.RemovedItems.Count > 0)
            {
                // A selection cleared to -1, as when the combo is emptied, is ignored.
                if (CboIndex.SelectedIndex != -1)
                {
                    int index = CboIndex.SelectedIndex + 1;
                    // Nothing reloads when the index already matches `SelectIndex`. This is how
                    // selections set from code, after `SelectIndex` was updated, are skipped, and
                    // it also stops the assignment below from re-entering.
                    if (index != ImageManage.SelectIndex)
                    {
                        // The displayed page is offered a save before it is replaced, as with the
                        // step buttons.
                        PageImg _page = TestPanel.Content as PageImg;
                        if (!_page.IsSaved)
                        {
                            SaveWindow sw = new SaveWindow();
                            sw.ShowInTaskbar = false;
                            sw.Owner = this;
                            sw.ShowDialog();
                            if (sw.DialogResult == true)
                            {
                                try
                                {
                                    _page.irPic.SaveImage();
                                    _page.irPic.CloseImage();
                                }
                                catch (Exception ex)
                                {
                                    logging log = new logging();
                                    log.WriterLine(ex.Message, true);
                                }
                            }
                        }
                        // The file is found by its `Index`, which assumes the combo was filled in
                        // `FileList` order.
                        IRImageFile imgFile = ImageManage.FileList.Find(o => o.Index == index);
                        lblSelectIndex.Content = string.Format("{0}/{1}", index, ImageManage.FileList.Count);
                        // `SelectIndex` is set before `SelectedItem`. That makes the nested
                        // selection-changed call this assignment triggers end at the guard above.
                        ImageManage.SelectIndex = index;
                        CboIndex.SelectedItem = System.IO.Path.GetFileName(imgFile.Path);
                        pageImg = new PageImg(imgFile.Path);
                        TestPanel.Content = pageImg;
                        try
                        {
                            if (TestPanel.CanGoBack)
                                TestPanel.RemoveBackEntry();
                        }
                        catch
                        {
                        }
                        IndexPage = PageTypeEnum.Edit;
                        UIVisibility();
                    }
                }
            }



        }
        #region 主界面控制事件按钮
        /// <summary>
        /// One handler for the File and Report radio buttons and the Video button. `sender`'s
        /// `Name` picks the page, and `UIVisibility` is applied at the end for all three.
        /// </summary>
        private void btnFile_Checked(object sender, RoutedEventArgs e)
        {
            // The cast uses `FrameworkElement` because the handler is attached to both radio
            // buttons and a plain button.
            var btn = sender as FrameworkElement;
            switch (btn.Name)
            {
                // Returns to the shared file browser page.
                case "btnFile":
                    IndexPage = PageTypeEnum.File;
                    TestPanel.Content = pageMain;
                    try
                    {
                        if (TestPanel.CanGoBack)
                            TestPanel.RemoveBackEntry();
                    }
                    catch
                    {
                    }
                    break;
                // Opens the live camera. The combo and counter show one fixed entry.
                case "btnVideo":
                    CboIndex.Items.Clear();
                    lblSelectIndex.Content = string.Format("{0}/{1}", 1, 1);
                    // `SelectIndex` is set to 1 to match the single entry.
                    ImageManage.SelectIndex = 1;
                    CboIndex.Items.Add("UVC Camera");
                    CboIndex.SelectedIndex = 0;
                    // A null path selects the live camera rather than a recorded file.
                    PageVideo page = new PageVideo(IRVideoPictureBox.VideoTypeEnum.Camera, null);
                    TestPanel.Content = page;
                    try
                    {
                        if (TestPanel.CanGoBack)
                            TestPanel.RemoveBackEntry();
                    }
                    catch
                    {
                    }
                    IndexPage = PageTypeEnum.EditOne;
                    UIVisibility();
                    lblMode.Visibility = Visibility.Visible;
                    CboMode.Visibility = Visibility.Visible;
                    // The mode is reset to Camera before the handler is attached, so this
                    // assignment does not reach `CboMode_SelectionChanged`.
                    CboMode.SelectedIndex = 0;
                    // The handler is attached only while a video page is open. The close paths
                    // detach it before stopping the video.
                    CboMode.SelectionChanged += CboMode_SelectionChanged;
                    break;
                // Reuses the last report if there is one. Otherwise it builds a report holding
                // only a blank cover.
                case "btnReport":
                    IndexPage = PageTypeEnum.Report;
                    // Redisplaying `LastReport` keeps its pages and edits from earlier in the
                    // session.
                    if (Common.LastReport != null)
                    {
                        this.TestPanel.Content = Common.LastReport;
                        try
                        {
                            if (TestPanel.CanGoBack)
                                TestPanel.RemoveBackEntry();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // The report built here holds only a default cover entry. It becomes
                        // `LastReport`, so later visits reuse it.
                        this.btnReport.IsChecked = true;
                        this.IndexPage = PageTypeEnum.Report;

                        if (this.pagelist != null)
                        {
                            this.pagelist.Dispose();
                            this.pagelist = null;

                        }
                        this.pagelist = new PageRptList();
                        // The cover page is created with whatever default content it has, with no
                        // `cover.xml` applied.
                        PageCover pageCover = new PageCover();
                        string coverName = this.FindResource("lblCover") as string;
                        ImageControl nameControl = new ImageControl();

                        nameControl.FileName = coverName;
                        this.pagelist.PageContentList.Add(nameControl, pageCover);

                        this.pagelist.lstImgList.Add(nameControl);
                        this.pagelist.lstFilePath.SelectedIndex = 0;
                        TestPanel.Content = pagelist;
                        try
                        {
                            if (TestPanel.CanGoBack)
                                TestPanel.RemoveBackEntry();
                        }
                        catch
                        {
                        }
                        Common.LastReport = null;
                        Common.LastReport = pagelist;

                    }
                    break;
            }
            // This runs after every branch, so the toolbar always matches the `IndexPage` just
            // set.
            UIVisibility();
        }

        #endregion
        /// <summary>
        /// Double-clicking the title label toggles maximize, like the maximize button.
        /// </summary>
        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click with the left button toggles. Other buttons do nothing.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                btnMax_Click_1(null, new RoutedEventArgs());
            }
        }
        #region 菜单事件
        /// <summary>
        /// 帮助菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp2_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the Setting, Help and About menu from window resources, placed below the `?`
            // radio button.
            ContextMenu cm = this.FindResource("cmButton") as ContextMenu;
            // The menu is anchored to the clicked radio button, so it drops down beneath it.
            cm.PlacementTarget = sender as RadioButton;

            cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            // The radio button stays checked while the menu is open. The `Closed` handler unchecks
            // it afterwards.
            cm.Closed += cm_Closed;
            cm.IsOpen = true;
        }
        void cm_Closed(object sender, RoutedEventArgs e)
        {
            // Unchecking lets the same `?` button be used again.
            btnHelp.IsChecked = false;
        }
        /// <summary>
        /// 设置菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuSetting_Click(object sender, RoutedEventArgs e)
        {
            // Opens the settings dialog modally. Once it closes, the image or video page on show
            // is refreshed with the new settings.
            SetDialog set = new SetDialog();
            set.Owner = this;
            set.ShowInTaskbar = false;
            // The call waits until the dialog closes, so the settings are saved before the sync
            // below reads them.
            set.ShowDialog();
            // The image or video page on show takes the new settings, whether it was opened from
            // the list (`Edit`) or alone (`EditOne`).
            if (TestPanel.Content is PageImg)
            {
                pageImg = TestPanel.Content as PageImg;
                pageImg.SyncSetting();
            }
            else if (TestPanel.Content is PageVideo)
            {
                (TestPanel.Content as PageVideo).SyncSetting();
            }
        }
        /// <summary>
        /// 帮助菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help PDF for the current language from a `help` folder next to the
            // executable.
            string resourseFile = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            // The `en-US` file is the fallback when no file exists for the current language.
            string defaultResource = System.IO.Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + "\\help\\en-US\\help.pdf";
            // For example, a language type of `de-DE` looks for `help\de-DE\help.pdf`.
            resourseFile = resourseFile + string.Format("\\help\\{0}\\help.pdf", Languages.Type);
            // The PDF opens in the program associated with it. If neither file exists, nothing
            // happens.
            if (File.Exists(resourseFile))
                System.Diagnostics.Process.Start(resourseFile);
            else if (File.Exists(defaultResource))
                System.Diagnostics.Process.Start(defaultResource);
        }
        /// <summary>
        /// 关于菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            // Opens the About window.
            try
            {
                About ab = new About();
                ab.Owner = this;
                ab.ShowInTaskbar = false;
                ab.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The About window opens without blocking, so the main window stays usable while
                // it is shown.
                ab.Show();


            }
            catch (Exception ex)
            {
                // Any error from creating or showing the window is shown in full to the user
                // rather than thrown on.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The toolbar Setting button reuses the menu handler, which ignores its sender.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            menuSetting_Click(null, new RoutedEventArgs());
        }

        /// <summary>
        /// The toolbar Help button reuses the menu's PDF lookup.
        /// </summary>
        private void btnHelp2_Click(object sender, RoutedEventArgs e)
        {
            menuHelp_Click(null, new RoutedEventArgs());
        }

        /// <summary>
        /// The toolbar About button opens the same About window as the menu.
        /// </summary>
        private void btnAbout2_Click(object sender, RoutedEventArgs e)
        {
            menuAbout_Click(null, new RoutedEventArgs());
        }
        #endregion

        #region 报告
        /// <summary>
        /// Unpacks a report package into `savePath` and returns its records. The file is a run of
        /// records, each a fixed-size `RPControl` header followed by `item.Length` bytes of file
        /// content. It reads until the byte count from the file length reaches zero. For example, a
        /// 200-byte header with a `Length` of 5000 uses up 5200 bytes per record.
        /// </summary>
        public List<RPControl> ReadImg(string path, string savePath)
        {
            List<RPControl> collection = new List<RPControl>();
            // The package is opened read-only, and the reader on it is used only for raw byte
            // reads.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader reader = new BinaryReader(fs, Encoding.Unicode);
            int nLength = 0;
            // The whole file length is taken up front and reduced by each read. A file with no
            // bytes returns an empty list.
            nLength = (int)reader.BaseStream.Length;

            while (nLength > 0)
            {
                RPControl item = new RPControl();
                // The header size comes from `Marshal.SizeOf`, so it must match how the package
                // was written.
                byte[] buff = reader.ReadBytes(Marshal.SizeOf(item));
                // A header cut short by a truncated package ends the read, so the stream below is
                // still closed.
                if (buff.Length < Marshal.SizeOf(item))
                {
                    break;
                }
                nLength = nLength - buff.Length;
                // The header bytes become an `RPControl`, whose `Name` and `Length` drive the rest
                // of the record.
                item = (RPControl)ByteToStruct(buff, typeof(RPControl));
                collection.Add(item);
                // The payload is exactly `item.Length` bytes, and it becomes the file named by the
                // header.
                buff = reader.ReadBytes(item.Length);
                nLength = nLength - buff.Length;
                // The payload is written as `savePath\Name`.
                string filePath = savePath + "\\" + item.Name;
                // A name that resolves outside `savePath`, such as one containing `..\`, is not
                // written. Its bytes are still consumed, so the next record still lines up.
                if (IsInsideFolder(savePath, filePath))
                    SaveImg(buff, filePath, FileMode.Create);
            }
            // The stream is closed once every record is read.
            fs.Close();
            reader.Close();
            return collection;
        }

        /// <summary>
        /// Returns true when `filePath` resolves to a location inside `folder`. Both paths are
        /// expanded to full form, so `..` segments are settled before comparing.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            // The folder gets a trailing backslash before expansion, so a prefix match cannot
            // accept a sibling. For example, `C:\Temp\abc\` does not prefix `C:\Temp\abcd\x`.
            string basePath = System.IO.Path.GetFullPath(folder + "\\");
            // The trailing separator is added again if `GetFullPath` did not keep it.
            if (!basePath.EndsWith("\\"))
                basePath = basePath + "\\";
            // The candidate path is expanded the same way, so relative segments in the name are
            // resolved.
            string fullPath = System.IO.Path.GetFullPath(filePath);
            // The comparison ignores case, matching how Windows treats paths.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Writes the bytes to `savePath`. The default `FileMode.Create` replaces any existing file
        /// of that name.
        /// </summary>
        private void SaveImg(byte[] buff, string savePath, FileMode mode = FileMode.Create)
        {
            // The stream is opened with the caller's mode. Opening fails if the folder does not
            // exist.
            FileStream fs = new FileStream(savePath, mode);
            BinaryWriter writer = new BinaryWriter(fs, Encoding.Unicode);
            // Raw bytes are written unchanged, so the writer's encoding has no effect here.
            writer.Write(buff, 0, buff.Length);
            fs.Close();
            writer.Close();
        }
        /// <summary>
        /// 把byte[]转成结构体
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public object ByteToStruct(byte[] bytes, Type type)
        {
            // Turns the first `Marshal.SizeOf(type)` bytes into an object of `type` by copying
            // them through unmanaged memory. Fewer bytes than that returns null, and extra bytes
            // are ignored.
            int size = Marshal.SizeOf(type);
            // A short buffer, such as a truncated last record, ends here with null.
            if (size > bytes.Length)
            {
                return null;
            }

            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷贝到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size);
            //将内存空间转换为目标结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            // The unmanaged block is freed before returning. `PtrToStructure` has already copied
            // the values into the managed object.
            return obj;
        }
        /// <summary>
        /// 结构体转换为byte[]
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <returns>转换后的byte[]</returns>
        public byte[] StructToBytes(object structObj)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(structObj);
            //创建byte数组
            byte[] bytes = new byte[size];
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将结构体拷到分配好的内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷到byte数组
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回byte数组
            return bytes;
        }
        #endregion

        /// <summary>
        /// Switches the live video between Camera and MJPG modes. Selection 0 calls `SetModeCamera`
        /// and selection 1 calls `SetModeMJPG`, matching the item order in the mode combo.
        /// </summary>
        private void CboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only while a video page is shown. At other times the selection is ignored.
            if (TestPanel.Content is PageVideo)
            {
                PageVideo pv = TestPanel.Content as PageVideo;
                // Selection -1 or any other index leaves the mode as it is.
                switch (CboMode.SelectedIndex)
                {
                    // Index 0 is the first combo item, Camera.
                    case 0:
                        pv.SetModeCamera();
                        break;
                    // Index 1 is the second combo item, MJPG.
                    case 1:
                        pv.SetModeMJPG();
                        break;
                }
            }
        }
    }
}
