/*
 * Runs the report editor. It keeps a list of report entries, the cover first and then one per
 * .hir, shows the selected one in a frame, saves and opens .rephir files and exports to PDF, Excel
 * or RTF. lstImgList holds the entries in page order, and PageContentList maps each entry to its
 * page, which is built on first selection or while saving. A .rephir is written as a marshalled
 * RPControl header plus the cover XML, then for each image a header with the raw .hir bytes
 * followed by an RPPageControls layout record. Long jobs run on a Task, use Dispatcher.Invoke for
 * WPF work, and report through Progress, which closes the modal ProgressWin when done.
 */
using IRMeterLibrary;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Data;
using IRImageView;

namespace TelmeRa
{
    /// <summary>
    /// PageRptList.xaml 的交互逻辑
    /// </summary>
    public partial class PageRptList : Page
    {
        /// <summary>
        /// 进度条
        /// </summary>
        public ProgressWin pro = null;

        /// <summary>
        /// 存储上下文控件
        /// </summary>
        public Dictionary<ImageControl, object> PageContentList = new Dictionary<ImageControl, object>();

        /// <summary>
        /// 图片控件集合、
        /// </summary>
        public ObservableCollection<ImageControl> ImgList = new ObservableCollection<ImageControl>();

        /// <summary>
        /// 存储报告内容集合
        /// </summary>
        public ObservableCollection<ImageControl> lstImgList = new ObservableCollection<ImageControl>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public PageRptList()
        {
            InitializeComponent();

            // The left list shows the browser's images from MainWindow.pageMain, and the right
            // list shows this report's entries in page order.
            listImg.ItemsSource = MainWindow.pageMain.ImgList;
            lstFilePath.ItemsSource = lstImgList;
        }

        /// <summary>
        /// 当图片列表的当前选项改变时将所选择的图片导入设计器中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFilePath_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the cover. Every path that builds a report adds the cover to
            // PageContentList, so it is shown without a lookup check.
            if (lstFilePath.SelectedIndex == 0)
            {
                page.Content = PageContentList[lstFilePath.SelectedItem as ImageControl];

                try
                {
                    // Drops the frame's back entry so earlier pages are not kept in the frame's
                    // journal. Any failure here is ignored.
                    if (page.CanGoBack)
                    {
                        page.RemoveBackEntry();
                    }
                }
                catch
                {
                }
            }
            else
            {
                // -1 means nothing is selected, which happens briefly while entries are removed.
                if (lstFilePath.SelectedIndex != -1)
                {
                    ImageControl selectedPath = lstFilePath.SelectedItem as ImageControl;
                    if (PageContentList.ContainsKey(selectedPath))
                    {
                        page.Content = PageContentList[selectedPath];
                        try
                        {
                            if (page.CanGoBack)
                            {
                                page.RemoveBackEntry();
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Parent is tried first and then overwritten. The loop walks the visual
                        // tree up until it meets a MainWindow or runs out of parents, in which
                        // case window ends as null.
                        MainWindow window = this.Parent as MainWindow;

                        DependencyObject tree = VisualTreeHelper.GetParent(this);
                        while ((!(tree is MainWindow)) && (tree != null))
                            tree = VisualTreeHelper.GetParent(tree);
                        window = tree as MainWindow;

                        // Pages are built lazily on first selection and then cached in the
                        // MainWindow's pagelist map under the same ImageControl.
                        PageRpt2 p = new PageRpt2(selectedPath.Path);
                        // Wired so the page's own delete button removes its entry through
                        // pageRpt2_Delete.
                        p.Delete += new PageRpt2.DeleteHandler(pageRpt2_Delete);
                        window.pagelist.PageContentList.Add(selectedPath, p);
                        page.Content = p;
                        try
                        {
                            if (page.CanGoBack)
                            {
                                page.RemoveBackEntry();
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除图片方法
        /// </summary>
        /// <param name="sender"></param>
        public void pageRpt2_Delete(object sender)
        {
            // The entry to remove is taken from the list's current selection, not from the sender.
            // The sender is only disposed, and only when a page was built for that entry.
            PageRpt2 pg = sender as PageRpt2;
            if (PageContentList.ContainsKey(lstFilePath.SelectedItem as ImageControl))
            {
                pg.DeleteEvent();
                PageContentList.Remove(lstFilePath.SelectedItem as ImageControl);
            }
            // Removed from the list even when no page was ever built for it.
            lstImgList.Remove(lstFilePath.SelectedItem as ImageControl);
            // Selecting the cover raises SelectionChanged, which shows the cover in the frame.
            lstFilePath.SelectedIndex = 0;
        }

        /// <summary>
        /// 导出报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Export_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.Title = "Save as";
            // The filter order fixes FilterIndex: 1 is PDF, 2 is xlsx and 3 is RTF, as used by the
            // switch below.
            sf.Filter = "*.pdf|*.pdf|*.xlsx|*.xlsx|*.rtf|*.rtf";

            // Starts in the last save folder, or else in the current file folder. The chosen
            // folder is remembered in Common.SavePath for the next save.
            if (Directory.Exists(Common.SavePath))
            {
                sf.InitialDirectory = Common.SavePath;
            }
            else
            {
                if (Common.CurrentFilePath != null)
                {
                    sf.InitialDirectory = Common.CurrentFilePath;
                }
            }

            if (sf.ShowDialog() == true)
            {
                Common.SavePath = Path.GetDirectoryName(sf.FileName);

                MainWindow main = null;

                DependencyObject tree = VisualTreeHelper.GetParent(this);
                while ((!(tree is MainWindow)) && (tree != null))
                    tree = VisualTreeHelper.GetParent(tree);
                main = tree as MainWindow;

                // The writers run on a background Task while the modal progress dialog holds the
                // UI. They report through Progress, which closes the dialog when they finish.
                Task handleTask = new Task(() =>
                {
                    switch (sf.FilterIndex)
                    {
                        case 1:
                            PDFWriter creator = new PDFWriter();
                            creator.progressDelegate += Progress;
                            creator.CreatPDF(main, sf.FileName);
                            // Only the PDF is opened with the shell's default application after
                            // writing. The xlsx and RTF are not opened.
                            System.Diagnostics.Process.Start(sf.FileName);
                            break;
                        case 2:
                            ExcelWriter writer = new ExcelWriter();
                            writer.progressDelegate += Progress;
                            writer.CreatExcel(main, sf.FileName);
                            break;
                        case 3:
                            WordWriter word = new WordWriter();
                            word.progressDelegate += Progress;
                            word.CreatRTF(main, sf.FileName);
                            break;
                    }
                });
                handleTask.Start();

                pro = new ProgressWin();
                pro.Owner = main;
                pro.ShowInTaskbar = false;
                pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Blocks here until Progress closes the dialog. The dialog's message loop keeps
                // dispatching the writers' Invoke calls.
                pro.ShowDialog();
            }
        }

        /// <summary>
        /// 保存当前报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_rephir_Click(object sender, RoutedEventArgs e)
        {
            // A count of one means only the cover is in the report. After a yes, the cover is
            // saved as the default template instead of a .rephir.
            if (lstImgList.Count == 1)
            {
                string msg = this.FindResource("msgSaveRep").ToString();
                MessageBoxResult result = MessageBox.Show(
                    msg,
                    "",
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                if (result == MessageBoxResult.Yes)
                {
                    // The cover is always the first entry, and its designer components hold what
                    // gets serialised.
                    PageCover cover = PageContentList[lstImgList[0]] as PageCover;

                    XmlDocument doc = new XmlDocument();
                    // Declares the encoding as "Unicode", and Save writes with that encoding.
                    XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "Unicode", null);
                    doc.AppendChild(dec);

                    XmlElement root = doc.CreateElement("root");
                    doc.AppendChild(root);

                    // Only components whose content is exactly an Image or a TextBox are written.
                    // Subclasses fail the type equality and are skipped.
                    foreach (WPFDesigner.DesignerComponent component in cover.designer)
                    {
                        object o = component.Content;
                        Type type = o.GetType();
                        if (type == typeof(Image))
                        {
                            Image img = o as Image;

                            XmlElement img_root = doc.CreateElement("ContentItem");
                            root.AppendChild(img_root);

                            XmlElement img_el = doc.CreateElement("Image");
                            img_el.SetAttribute("Top", ((int)Canvas.GetTop(img)).ToString());
                            img_el.SetAttribute("Left", ((int)Canvas.GetLeft(img)).ToString());
                            img_el.SetAttribute("Height", ((int)img.Height).ToString());
                            img_el.SetAttribute("Width", ((int)img.Width).ToString());

                            // The image bytes go into the element text as Base64. OpenRehir
                            // decodes them with FromBase64String and
                            // Common.ByteArrayToBitmapImage.
                            MemoryStream stream = Common.ImageSourceToStream((o as Image).Source);
                            byte[] bytes = new byte[stream.Length];
                            stream.Seek(0, SeekOrigin.Begin);
                            // The stream is rewound first, so the whole stream is copied into the
                            // array sized to its length.
                            stream.Read(bytes, 0, Convert.ToInt32(stream.Length));

                            img_el.InnerText = Convert.ToBase64String(bytes);
                            img_root.AppendChild(img_el);
                        }
                        if (type == typeof(TextBox))
                        {
                            XmlElement txt_root = doc.CreateElement("ContentItem");
                            root.AppendChild(txt_root);

                            TextBox txt = o as TextBox;
                            XmlElement txt_el = doc.CreateElement("TextBox");
                            txt_el.SetAttribute("Top", ((int)Canvas.GetTop(txt)).ToString());
                            txt_el.SetAttribute("Left", ((int)Canvas.GetLeft(txt)).ToString());
                            txt_el.SetAttribute("Height", ((int)txt.Height).ToString());
                            txt_el.SetAttribute("Width", ((int)txt.Width).ToString());


                            txt_el.SetAttribute("Text", txt.Text);
                            // Style and weight are written through ToString, which gives names
                            // such as "Italic" or "Bold". Those are the only values OpenRehir
                            // switches on.
                            txt_el.SetAttribute("FontSize", txt.FontSize.ToString());
                            txt_el.SetAttribute("FontStyle", txt.FontStyle.ToString());
                            txt_el.SetAttribute("FontWeight", txt.FontWeight.ToString());
                            txt_el.SetAttribute("FontName", txt.FontFamily.ToString());
                            txt_el.SetAttribute("Align", txt.HorizontalContentAlignment.ToString());

                            #region 下划线
                            // Only an underline is recorded. Other decorations are dropped, and an
                            // empty string means none.
                            string textDecListStr = "";
                            foreach (var item in txt.TextDecorations)
                            {
                                switch (item.Location)
                                {
                                    case TextDecorationLocation.Underline:
                                        textDecListStr = "Underline";
                                        break;
                                }
                            }
                            txt_el.SetAttribute("TextDecorations", textDecListStr);
                            #endregion

                            txt_root.AppendChild(txt_el);
                        }
                    }

                    // LocalApplicationData\Temp\<entry assembly name> holds the scratch cover.xml.
                    // LocalApplicationData\<name>\defaultTemplate is the template file itself.
                    string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string exeName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                    string guidDir = tempPath + "\\Temp\\" + exeName;
                    string tempdir = tempPath + "\\" + exeName + "\\defaultTemplate";
                    if (!Directory.Exists(guidDir))
                    {
                        Directory.CreateDirectory(guidDir);
                    }
                    doc.Save(guidDir + "\\cover.xml");
                    // With FileMode.Create, the template file is overwritten with one RPControl
                    // header followed by the XML bytes. The header's Length and Name are filled in
                    // by InsertImg.
                    InsertImg(guidDir + "\\cover.xml", new RPControl(), tempdir, FileMode.Create);
                }
            }
            else
            {
                // Two or more entries are saved as a .rephir chosen by the user.
                SaveFileDialog sf = new SaveFileDialog();
                sf.Title = "Save as";
                sf.Filter = "*.Rephir|*.Rephir";

                if (Directory.Exists(Common.SavePath))
                {
                    sf.InitialDirectory = Common.SavePath;
                }
                else
                {
                    if (Common.CurrentFilePath != null)
                    {
                        sf.InitialDirectory = Common.CurrentFilePath;
                    }
                }

                if (sf.ShowDialog() == true)
                {
                    Common.SavePath = Path.GetDirectoryName(sf.FileName);
                    MainWindow main = null;

                    DependencyObject tree = VisualTreeHelper.GetParent(this);
                    while ((!(tree is MainWindow)) && (tree != null))
                        tree = VisualTreeHelper.GetParent(tree);
                    main = tree as MainWindow;

                    // Created before the Task starts, because Progress uses this field from the
                    // first page on.
                    pro = new ProgressWin();
                    pro.Owner = main;
                    pro.ShowInTaskbar = false;
                    pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    #region 封面处理
                    // Same cover serialisation as the template branch, but here it becomes the
                    // first record of the chosen file.
                    PageCover cover = PageContentList[lstImgList[0]] as PageCover;

                    XmlDocument doc = new XmlDocument();
                    XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "Unicode", null);
                    doc.AppendChild(dec);

                    XmlElement root = doc.CreateElement("root");
                    doc.AppendChild(root);

                    foreach (WPFDesigner.DesignerComponent component in cover.designer)
                    {
                        object o = component.Content;
                        Type type = o.GetType();
                        if (type == typeof(Image))
                        {
                            Image img = o as Image;

                            XmlElement img_root = doc.CreateElement("ContentItem");
                            root.AppendChild(img_root);

                            XmlElement img_el = doc.CreateElement("Image");
                            img_el.SetAttribute("Top", ((int)Canvas.GetTop(img)).ToString());
                            img_el.SetAttribute("Left", ((int)Canvas.GetLeft(img)).ToString());
                            img_el.SetAttribute("Height", ((int)img.Height).ToString());
                            img_el.SetAttribute("Width", ((int)img.Width).ToString());

                            MemoryStream stream = Common.ImageSourceToStream((o as Image).Source);
                            byte[] bytes = new byte[stream.Length];
                            stream.Seek(0, SeekOrigin.Begin);
                            stream.Read(bytes, 0, Convert.ToInt32(stream.Length));

                            img_el.InnerText = Convert.ToBase64String(bytes);
                            img_root.AppendChild(img_el);
                        }
                        if (type == typeof(TextBox))
                        {
                            XmlElement txt_root = doc.CreateElement("ContentItem");
                            root.AppendChild(txt_root);

                            TextBox txt = o as TextBox;
                            XmlElement txt_el = doc.CreateElement("TextBox");
                            txt_el.SetAttribute("Top", ((int)Canvas.GetTop(txt)).ToString());
                            txt_el.SetAttribute("Left", ((int)Canvas.GetLeft(txt)).ToString());
                            txt_el.SetAttribute("Height", ((int)txt.Height).ToString());
                            txt_el.SetAttribute("Width", ((int)txt.Width).ToString());

                            txt_el.SetAttribute("Text", txt.Text);
                            txt_el.SetAttribute("FontSize", txt.FontSize.ToString());
                            txt_el.SetAttribute("FontStyle", txt.FontStyle.ToString());
                            txt_el.SetAttribute("FontWeight", txt.FontWeight.ToString());
                            txt_el.SetAttribute("FontName", txt.FontFamily.ToString());
                            txt_el.SetAttribute("Align", txt.HorizontalContentAlignment.ToString());

                            #region 下划线
                            string textDecListStr = "";
                            foreach (var item in txt.TextDecorations)
                            {
                                switch (item.Location)
                                {
                                    case TextDecorationLocation.Underline:
                                        textDecListStr = "Underline";
                                        break;
                                }
                            }
                            txt_el.SetAttribute("TextDecorations", textDecListStr);
                            #endregion
                            txt_root.AppendChild(txt_el);
                        }
                    }

                    string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string exeName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                    string guidDir = tempPath + "\\Temp\\" + exeName;
                    if (!Directory.Exists(guidDir))
                    {
                        Directory.CreateDirectory(guidDir);
                    }
                    doc.Save(guidDir + "\\cover.xml");

                    // FileMode.Create truncates any existing file, so the cover record always
                    // starts the .rephir. Every page record after it is appended.
                    InsertImg(guidDir + "\\cover.xml", new RPControl(), sf.FileName, FileMode.Create);
                    #endregion
                    #region 报告处理
                    // Pages are written from index 1. Each page's WPF work runs in one synchronous
                    // Dispatcher.Invoke, so the records are appended in list order.
                    Task handleTask = new Task(() =>
                    {
                        ///循环保存报告中的每个图片控件
                        for (int i = 1; i < lstImgList.Count; i++)
                        {
                            string path = lstImgList[i].Path;
                            // Length is set later by InsertImg from the .hir's size. Name is the
                            // bare file name that OpenRehir matches against the extracted files.
                            RPControl file = new RPControl() { Length = 0, Name = Path.GetFileName(path) };
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                PageRpt2 pageRpt;
                                bool createdHere = false;
                                // A page never opened in the editor is built here with default
                                // layout, used for this one record, and disposed at the end of the
                                // iteration.
                                if (PageContentList.ContainsKey(lstImgList[i]))
                                {
                                    pageRpt = PageContentList[lstImgList[i]] as PageRpt2;
                                }
                                else
                                {
                                    ImageControl imgControl = lstImgList[i];
                                    pageRpt = new PageRpt2(imgControl.Path);
                                    createdHere = true;
                                }

                                // The six check states become header flags. OpenRehir copies them
                                // back into the same boxes.
                                file.IsShowIR = pageRpt.chk_IR.IsChecked.Value;
                                file.IsShowVL = pageRpt.chk_VL.IsChecked.Value;
                                file.IsShowInfo = pageRpt.chk_INF.IsChecked.Value;
                                file.IsShowComment = pageRpt.chk_Comment.IsChecked.Value;
                                file.IsShowData = pageRpt.chk_Data.IsChecked.Value;
                                file.IsShowFuse = pageRpt.chk_Fuse.IsChecked.Value;
                                string comment = "";
                                // The comment item is found by its name PART_COMMENT, and its text
                                // is trimmed before storing.
                                foreach (WPFDesigner.DesignerComponent item in pageRpt.designer)
                                {
                                    if ((item.Content as FrameworkElement).Name == "PART_COMMENT")
                                    {
                                        CommentControl cm = item.Content as CommentControl;
                                        comment += cm.txtComment.Text.Trim();
                                        file.Comment = comment;
                                    }
                                }

                                if (i > 1)//目前报告分隔符功能暂时隐藏，封面固定为0，所以这里需做判断
                                {
                                    // Appends the header, with Length set to the file size, and
                                    // then the raw .hir bytes.
                                    InsertImg(path, file, sf.FileName, FileMode.Append);
                                }
                                else
                                {
                                    InsertImg(path, file, sf.FileName, FileMode.Append);
                                }

                                // One layout record per page, with six slots. Slot key - 1 holds
                                // item key's rectangle.
                                RPPageControls XY = new RPPageControls();
                                XY.controlXY = new RPPageControlXY[6];
                                XY.Length = 0;
                                XY.Id = 1;
                                XY.Name = Path.GetFileName(path);

                                // GetCoordinate always yields keys 1..6, so every one of the six
                                // slots is filled.
                                pageRpt.GetCoordinate();
                                Dictionary<int, Rect> dic = pageRpt.coordinate;
                                foreach (KeyValuePair<int, Rect> ite in dic)
                                {
                                    XY.controlXY[ite.Key - 1] = new RPPageControlXY() { Id = ite.Key, coordinate = ite.Value };
                                }

                                // Written right after its image, so each image record in the file
                                // is followed by its layout record.
                                InsertRPControlXY(XY, sf.FileName, FileMode.Append);

                                if (createdHere)
                                {
                                    pageRpt.Dispose();
                                    pageRpt = null;
                                }
                            }));

                            // i counts saved pages out of Count - 1, which excludes the cover.
                            // With three pages, the calls are 1/3, 2/3 and 3/3, and the last one
                            // closes the dialog.
                            Progress(i, lstImgList.Count - 1);
                            System.Threading.Thread.Sleep(10);
                        }
                        // A final 0 of 0 closes the dialog even when there were no pages, since 0
                        // >= 0.
                        Progress(0, 0);
                    });
                    // A page that cannot be written (e.g. its .hir was deleted) ends the save: the progress closes and says so.
                    handleTask.ContinueWith(t =>
                    {
                        // Closes the progress dialog first, so the modal wait on the UI thread
                        // ends before the error message shows.
                        Progress(0, 0);
                        this.Dispatcher.Invoke(new Action(() => MessageBox.Show(this.FindResource("msgSaveNO") as string, "", MessageBoxButton.OK, MessageBoxImage.Error)));
                    }, TaskContinuationOptions.OnlyOnFaulted);
                    handleTask.Start();


                    // Blocks until Progress closes it. The dialog's message loop runs the Task's
                    // Invoke calls meanwhile.
                    pro.ShowDialog();
                }
                #endregion
            }
        }

        /// <summary>
        /// 打开报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_OpenRehir_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog of = new OpenFileDialog();
            of.Filter = "*.rephir|*.rephir";
            of.Multiselect = false;
            // A cancelled dialog returns false and nothing is opened.
            bool reault = of.ShowDialog().Value;

            if (reault)
            {
                string path = of.FileName;

                OpenRehir(path);
            }
        }

        /// <summary>
        /// 打开指定路径的报告
        /// </summary>
        /// <param name="path"></param>
        private void OpenRehir(string path)
        {
            #region 读取文件
            string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string exeName = Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
            // A new GUID folder for each open, so files extracted for one report never mix with
            // another's.
            string guidDir = tempPath + "\\Temp\\" + exeName + "\\" + Guid.NewGuid().ToString() + "\\";
            Dictionary<RPControl, RPPageControls> list = null;

            #endregion

            MessageBoxResult result;

            // The first report of a session opens without asking, and the flag is cleared so later
            // opens ask.
            if (Common.IsFirstCreatReport)
            {
                result = MessageBoxResult.Yes;
                Common.IsFirstCreatReport = false;
            }
            else
            {
                string msg = this.FindResource("MsgOpenReport") as string;
                result = MessageBox.Show(
                msg,
                "",
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            }

            if (result == MessageBoxResult.Yes)
            {
                MainWindow main = null;

                DependencyObject tree = VisualTreeHelper.GetParent(this);
                while ((!(tree is MainWindow)) && (tree != null))
                    tree = VisualTreeHelper.GetParent(tree);
                main = tree as MainWindow;

                // Switches the main window to its report view before the new list page is built.
                main.btnReport.IsChecked = true;

                main.IndexPage = PageTypeEnum.Report;

                List<string> imagePaths = new List<string>();

                ///指定本地文件目录文件读取
                if (!Directory.Exists(guidDir))
                {
                    Directory.CreateDirectory(guidDir);
                }

                // Common.ReadImg gets the .rephir and the folder and returns each page header
                // mapped to its layout record. The .Hir files found in the folder afterwards are
                // taken as the report's images.
                list = Common.ReadImg(path, guidDir);

                DirectoryInfo dir = new DirectoryInfo(guidDir);
                // On Windows the pattern matching ignores case, so .hir files are found too.
                foreach (FileInfo file in dir.GetFiles("*.Hir"))
                {
                    imagePaths.Add(file.FullName);
                }

                #region 解析对应封面至前端

                // The previous report page is cleared and replaced. This instance may be that
                // previous page, and the new one is built on main.pagelist.
                if (main.pagelist != null)
                {
                    main.pagelist.Dispose();
                    main.pagelist = null;
                }
                main.pagelist = new PageRptList();
                //创建封面页面
                PageCover cover = new PageCover();
                // Emptied so the cover holds only the items read from cover.xml.
                cover.designer.Clear();

                XmlDocument doc = new XmlDocument();
                // With no resolver, the XML loader does not fetch external resources.
                doc.XmlResolver = null;
                doc.Load(guidDir + "\\cover.xml");

                XmlNode root = doc.SelectSingleNode("/root");

                XmlNodeList rootList = root.ChildNodes;
                foreach (XmlNode img in rootList)
                {
                    // Each ContentItem wraps one child. Its element name, TextBox or Image,
                    // selects how it is rebuilt, and any other name is skipped.
                    XmlNode item = img.ChildNodes[0];
                    switch (item.Name)
                    {
                        case "TextBox":
                            string t_top = item.Attributes.GetNamedItem("Top").InnerText;
                            string t_left = item.Attributes.GetNamedItem("Left").InnerText;
                            string t_width = item.Attributes.GetNamedItem("Width").InnerText;
                            string t_height = item.Attributes.GetNamedItem("Height").InnerText;
                            string t_FontName = item.Attributes.GetNamedItem("FontName").InnerText;
                            string t_FontSize = item.Attributes.GetNamedItem("FontSize").InnerText;
                            string t_FontWeight = item.Attributes.GetNamedItem("FontWeight").InnerText;
                            string t_FontStyle = item.Attributes.GetNamedItem("FontStyle").InnerText;
                            string t_Align = item.Attributes.GetNamedItem("Align").InnerText;
                            string t_text = item.Attributes.GetNamedItem("Text").InnerText;
                            string t_TextDecorationlist = "";
                            // The TextDecorations attribute may be missing. GetNamedItem then
                            // returns null, reading InnerText throws, and the catch falls back to
                            // no decoration.
                            try
                            {
                                t_TextDecorationlist = item.Attributes.GetNamedItem("TextDecorations").InnerText;
                            }
                            catch
                            {
                                t_TextDecorationlist = "";
                            }

                            TextBox txt = new TextBox();
                            switch (t_TextDecorationlist)
                            {
                                case "Underline":
                                    txt.TextDecorations = TextDecorations.Underline;
                                    break;
                                default:
                                    break;
                            }
                            try
                            {
                                // Sizes were saved as whole numbers. A value that fails to parse
                                // gives a 100 by 50 box.
                                txt.Width = Convert.ToInt32(t_width);
                            }
                            catch
                            {

                                txt.Width = 100;
                            }
                            try
                            {
                                txt.Height = Convert.ToInt32(t_height);
                            }
                            catch
                            {

                                txt.Height = 50;
                            }

                            // The report text box style is applied before the saved font, size and
                            // alignment, so the saved values set locally take precedence over the
                            // style.
                            txt.Style = this.FindResource("ReportTextBoxStyle") as Style;

                            txt.TextWrapping = TextWrapping.Wrap;
                            txt.SetValue(Canvas.TopProperty, Convert.ToDouble(t_top));
                            txt.SetValue(Canvas.LeftProperty, Convert.ToDouble(t_left));
                            txt.FontFamily = new FontFamily(t_FontName);
                            txt.FontSize = Convert.ToDouble(t_FontSize);
                            // Only Bold and Italic are restored. Every other weight becomes
                            // Normal, and other styles keep the default.
                            switch (t_FontWeight)
                            {
                                case "Bold":
                                    txt.FontWeight = FontWeights.Bold;
                                    break;
                                default:
                                    txt.FontWeight = FontWeights.Normal;
                                    break;
                            }
                            switch (t_FontStyle)
                            {
                                case "Italic":
                                    txt.FontStyle = FontStyles.Italic;
                                    break;
                                default:
                                    break;
                            }
                            // The saved text comes from HorizontalAlignment.ToString. Anything
                            // other than Center or Right is treated as Left.
                            switch (t_Align)
                            {
                                case "Center":
                                    txt.HorizontalContentAlignment = HorizontalAlignment.Center;
                                    break;
                                case "Right":
                                    txt.HorizontalContentAlignment = HorizontalAlignment.Right;
                                    break;
                                default:
                                    txt.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    break;
                            }
                            // The cover's own handlers are attached, so restored items respond to
                            // clicks like items added on the cover page.
                            txt.PreviewMouseLeftButtonDown += cover.text_PreviewMouseLeftButtonDown;

                            txt.Text = t_text;
                            WPFDesigner.DesignerComponent tDc = new WPFDesigner.DesignerComponent(txt);

                            tDc.CanMove = true;
                            tDc.CanHResize = true;
                            tDc.CanVResize = true;
                            cover.designer.Add(tDc);
                            break;
                        case "Image":
                            string i_top = item.Attributes.GetNamedItem("Top").InnerText;
                            string i_left = item.Attributes.GetNamedItem("Left").InnerText;
                            string i_width = item.Attributes.GetNamedItem("Width").InnerText;
                            string i_height = item.Attributes.GetNamedItem("Height").InnerText;
                            string i_source = item.InnerText;

                            byte[] imgByte = Convert.FromBase64String(i_source);

                            Image image = new Image();
                            BitmapImage bi = Common.ByteArrayToBitmapImage(imgByte);

                            image.Source = bi;
                            image.Focusable = true;
                            try
                            {
                                // An unparsable saved width or height gives 100 by 50, the same
                                // fallback as for text boxes.
                                image.Width = Convert.ToDouble(i_width);
                            }
                            catch
                            {

                                image.Width = 100;
                            }
                            try
                            {
                                image.Height = Convert.ToDouble(i_height);
                            }
                            catch
                            {

                                image.Height = 50;
                            }
                            image.SetValue(Canvas.TopProperty, Convert.ToDouble(i_top));
                            image.SetValue(Canvas.LeftProperty, Convert.ToDouble(i_left));

                            // Attached so a restored image responds to clicks like images added on
                            // the cover page.
                            image.MouseLeftButtonDown += cover.img_MouseLeftButtonDown;

                            WPFDesigner.DesignerComponent dc = new WPFDesigner.DesignerComponent(image);
                            dc.CanMove = true;
                            dc.CanHResize = true;
                            dc.CanVResize = true;
                            cover.designer.Add(dc);
                            break;
                        default:
                            break;
                    }
                }
                string cover_lbl = this.FindResource("lblCover") as string;
                // The cover's entry has no Path. PageRpt2Refresh uses that to tell it apart from
                // image pages.
                ImageControl cover_control = new ImageControl() { FileName = cover_lbl };
                main.pagelist.PageContentList.Add(cover_control, cover);
                main.pagelist.lstImgList.Add(cover_control);
                // Selecting the cover makes the new list page show it.
                main.pagelist.lstFilePath.SelectedIndex = 0;
                #endregion

                // The new list page replaces the old one in the main panel, and the back entry is
                // dropped as in SelectionChanged.
                main.TestPanel.Content = main.pagelist;
                try
                {
                    if (main.TestPanel.CanGoBack)
                    {
                        main.TestPanel.RemoveBackEntry();
                    }
                }
                catch
                {
                }
                Common.LastReport = null;
                // Common.LastReport now points at the new list page that holds this report.
                Common.LastReport = main.pagelist;

                #region 首先计算总数量，在进行全局进度报告
                main.pagelist.pro = new ProgressWin();
                main.pagelist.pro.Owner = main;
                main.pagelist.pro.ShowInTaskbar = false;
                main.pagelist.pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // Starts at 1 and is incremented before each report, so the first page reports 2
                // of list.Count. The final call below closes the dialog regardless.
                int count = 1;
                Task.Factory.StartNew(() =>
                {
                    // At the priority of the Invoke calls below, so the dialog is up before they close it.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, new Action(() =>
                    {
                        main.pagelist.pro.ShowDialog();
                    }));
                    // Each header is paired with the extracted file of the same name. A header
                    // with no matching file produces no page.
                    foreach (RPControl item in list.Keys)
                    {
                        foreach (string imagePath in imagePaths)
                        {
                            if (item.Name == Path.GetFileName(imagePath))
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        PageRpt2 p = null;
                                        // When a layout record is present, every slot's Id and
                                        // rectangle become PageRpt2's saved coordinates. Otherwise
                                        // the defaults are used.
                                        if (list[item].controlXY != null)
                                        {
                                            Dictionary<int, Rect> dic = new Dictionary<int, Rect>();
                                            for (int i = 0; i < list[item].controlXY.Length; i++)
                                            {
                                                // Dictionary.Add throws on a repeated Id. The catch
                                                // below then shows the message and that page is
                                                // skipped.
                                                dic.Add(list[item].controlXY[i].Id, list[item].controlXY[i].coordinate);
                                            }
                                            p = new PageRpt2(imagePath, dic);
                                        }
                                        else
                                        {
                                            p = new PageRpt2(imagePath);
                                        }

                                        // Restores the saved comment and check states onto the
                                        // freshly built page.
                                        p.Comment = item.Comment;
                                        p.chk_IR.IsChecked = item.IsShowIR;
                                        p.chk_VL.IsChecked = item.IsShowVL;
                                        p.chk_Data.IsChecked = item.IsShowData;
                                        p.chk_INF.IsChecked = item.IsShowInfo;
                                        p.chk_Comment.IsChecked = item.IsShowComment;
                                        p.chk_Fuse.IsChecked = item.IsShowFuse;
                                        // Wired to the new list page, which now owns this report,
                                        // not to this instance.
                                        p.Delete += new PageRpt2.DeleteHandler(main.pagelist.pageRpt2_Delete);
                                        ImageControl image = new ImageControl() { FileName = item.Name, Path = imagePath };
                                        main.pagelist.PageContentList.Add(image, p);
                                        main.pagelist.lstImgList.Add(image);
                                        // Invoke is synchronous, so count is updated before the
                                        // loop moves on.
                                        main.pagelist.Progress(++count, list.Count);
                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message);
                                    }
                                }));
                                // The short sleep between pages gives the UI thread time to render
                                // the progress.
                                System.Threading.Thread.Sleep(10);
                            }
                        }
                    }

                    // Closes the progress dialog even when no header matched a file.
                    main.pagelist.Progress(list.Count, list.Count);
                });
                #endregion
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// 关闭报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_CloseReport_Click(object sender, RoutedEventArgs e)
        {
            // Parent is overwritten below by the same walk up the visual tree used elsewhere in
            // this page.
            MainWindow main = this.Parent as MainWindow;

            DependencyObject tree = VisualTreeHelper.GetParent(this);
            while ((!(tree is MainWindow)) && (tree != null))
                tree = VisualTreeHelper.GetParent(tree);
            main = tree as MainWindow;

            MsgWindow msgWindow = new MsgWindow();
            msgWindow.Owner = main;
            // The confirmation window returns true only when the close is confirmed. Otherwise the
            // report is left as it is.
            var Result = msgWindow.ShowDialog().Value;

            if (Result)
            {
                if (main.pagelist != null)
                {
                    main.pagelist.Dispose();
                    main.pagelist = null;
                }

                // Closing replaces the report with a fresh list page that holds only a blank
                // cover.
                main.pagelist = new PageRptList();

                //添加空白封面
                PageCover cover = new PageCover();

                string cover_lbl = this.FindResource("lblCover") as string;

                ImageControl cover_control = new ImageControl() { FileName = cover_lbl };
                main.pagelist.PageContentList.Add(cover_control, cover);

                main.pagelist.lstImgList.Add(cover_control);

                main.pagelist.lstFilePath.SelectedIndex = 0;

                main.TestPanel.Content = main.pagelist;
                try
                {
                    if (main.TestPanel.CanGoBack)
                    {
                        main.TestPanel.RemoveBackEntry();
                    }
                }
                catch
                {

                }
                Common.LastReport = null;
                Common.LastReport = main.pagelist;

                // After closing, the main window switches to its file view.
                main.btnFile.IsChecked = true;
            }
        }

        /// <summary>
        /// 打开默认模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_NewReport_Click(object sender, RoutedEventArgs e)
        {

            MessageBoxResult result;

            // The same first-report rule as OpenRehir: the first new report of a session skips the
            // question.
            if (Common.IsFirstCreatReport)
            {
                result = MessageBoxResult.Yes;
                Common.IsFirstCreatReport = false;
            }
            else
            {
                string msg = this.FindResource("MsgNewReport") as string;
                result = MessageBox.Show(
                msg,
                "",
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            if (result == MessageBoxResult.Yes)
            {
                MainWindow main = null;

                DependencyObject tree = VisualTreeHelper.GetParent(this);
                while ((!(tree is MainWindow)) && (tree != null))
                    tree = VisualTreeHelper.GetParent(tree);
                main = tree as MainWindow;

                // The MainWindow builds the report from the default template.
                main.OpenDefaultTemplate();
            }
        }
        /// <summary>
        /// 插入图片
        /// </summary>
        public void InsertImg(string path, RPControl file, string savePath, FileMode mode = FileMode.Append)
        {
            // Reads the whole file at path. The header's Length becomes its byte size, stored as
            // int, and Name becomes its file name, overwriting whatever the caller set.
            using (BinaryReader reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read), Encoding.Default))
            {
                file.Length = (int)reader.BaseStream.Length;
                file.Name = Path.GetFileName(path);

                // The header is marshalled, so its byte size is Marshal.SizeOf of the header type
                // every time. The reader depends on that fixed size.
                byte[] structByte = StructToBytes(file);
                // Create starts a new file and Append adds a record. The header is written first,
                // then the content bytes.
                using (var writeStream = new BinaryWriter(File.Open(savePath, mode), Encoding.Unicode))
                {
                    writeStream.Write(structByte, 0, structByte.Length);
                    byte[] bytes = new byte[reader.BaseStream.Length];
                    reader.Read(bytes, 0, bytes.Length);
                    writeStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        public void InsertRPControlXY(RPPageControls file, string savePath, FileMode mode = FileMode.Append)
        {
            // The layout record is marshalled the same way and appended with no content after it.
            byte[] structByte = StructToBytes(file);
            using (var writeStream = new BinaryWriter(File.Open(savePath, mode), Encoding.Unicode))
            {
                writeStream.Write(structByte, 0, structByte.Length);
            }
        }

        /// <summary>
        /// 字节数据转换为对应对象结构
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="type"></param>
        public object ByteToStruct(byte[] bytes, Type type)
        {
            // Returns null when the bytes are shorter than the structure. Bytes past the
            // structure's size are ignored.
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }

            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);

            // Builds a managed copy of the structure from the unmanaged buffer, so the buffer can
            // be freed right after.
            object obj = Marshal.PtrToStructure(structPtr, type);

            Marshal.FreeHGlobal(structPtr);

            return obj;
        }

        /// <summary>
        /// 对象结构转换为字节数据
        /// </summary>
        /// <param name="structObj"></param>
        public byte[] StructToBytes(object structObj)
        {
            // The finally frees the unmanaged buffer even when marshalling throws. The last
            // argument is false because the buffer is new and holds no old structure.
            int size = Marshal.SizeOf(structObj);

            IntPtr structPtr = Marshal.AllocHGlobal(size);

            try
            {
                Marshal.StructureToPtr(structObj, structPtr, false);

                byte[] bytes = new byte[size];

                Marshal.Copy(structPtr, bytes, 0, size);

                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(structPtr);
            }
        }

        void uiUpdata(object obj)
        {

        }

        /// <summary>
        /// 进度条
        /// </summary>
        public void Progress(int currentPage, int Count)
        {
            // Can be called from any thread. It sets the bar's maximum and value on the UI thread
            // and closes the dialog in pro once current >= Count. For example, (2, 5) shows 2 of
            // 5, and (0, 0) closes at once.
            this.Dispatcher.Invoke(new Action(() =>
            {
                pro.testPro.Maximum = Count;
                pro.testPro.Value = currentPage;

                if (currentPage >= Count)
                {
                    pro.Close();
                }
            }));
        }

        /// <summary>
        /// 加载指定路径中的图片
        /// </summary>
        /// <param name="path"></param>
        private void LoadImg(string path)
        {
            // The browser list is cleared on the UI thread before the folder is scanned on the
            // calling thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImgList.Clear();
            }));

            PhotoList list = new PhotoList(path);
            var files = list.ToList();
            // One reader is reused to probe every .hir. Only files it opens successfully are kept,
            // and unreadable ones are skipped by the empty catch.
            Base_Irimage_data irImag = new Base_Irimage_data();
            List<ImageFile> fileListCheck = new List<ImageFile>();
            for (int i = 0; i < files.Count; i++)
            {
                try
                {
                    string extention = Path.GetExtension(files[i].Path).ToLower();
                    if (extention == ".hir")
                    {
                        bool rst = irImag.OpenImage(files[i].Path);
                        if (rst)
                        {
                            fileListCheck.Add(files[i]);
                        }
                    }
                }
                catch
                {

                }
            }
            // ImageManage.FileList is emptied and refilled in step with ImgList, so each entry's
            // Index matches its position.
            ImageManage.FileList.Clear();
            int count = fileListCheck.Count;
            // Walks the kept files from last to first. The Index values count up from 1 in the
            // order entries are added.
            for (; count >= 1; count--)
            {
                // Invoke is synchronous, so count still holds this iteration's value while the
                // lambda runs.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ImageControl ctrl = new ImageControl();
                    try
                    {
                        // A 200 by 200 thumbnail is used, falling back to the bundled Photo.png
                        // when it cannot be made.
                        ctrl.Ico = Common.makeSmallImage(fileListCheck[count - 1].Path, 200, 200);
                    }
                    catch (Exception)
                    {
                        ctrl.Ico = new BitmapImage(new Uri("Resource\\Photo.png", UriKind.Relative));
                    }
                    ctrl.FileName = Path.GetFileName(fileListCheck[count - 1].Path);
                    ctrl.Path = fileListCheck[count - 1].Path;
                    ctrl.Index = ImageManage.FileList.Count + 1;

                    string extention = Path.GetExtension(fileListCheck[count - 1].Path).ToLower();
                    if (extention == ".hir")
                    {
                        IRImageFile file = new IRImageFile();

                        file.Path = fileListCheck[count - 1].Path;
                        file.Index = ImageManage.FileList.Count + 1;

                        file.ImgControl = ctrl;
                        ImgList.Add(ctrl);
                        ImageManage.FileList.Add(file);
                    }
                }));
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// 添加图片到报告
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_AddImg_Click(object sender, RoutedEventArgs e)
        {
            // The images already in the report (all but the cover) and the new .hir among the selected.
            if (lstImgList.Count - 1 + listImg.SelectedItems.Cast<ImageControl>().Count(s => Path.GetExtension(s.Path).ToLower() == ".hir"
                && !lstImgList.Skip(1).Any(l => l.FileName == s.FileName)) > 400)
            {
                // Over 400 report images is refused with a dialog, and nothing is added. For
                // example, 390 images already plus 15 new ones gives 405.
                MainWindow owner = this.Parent as MainWindow;

                DependencyObject parentTree = VisualTreeHelper.GetParent(this);
                while ((!(parentTree is MainWindow)) && (parentTree != null))
                    parentTree = VisualTreeHelper.GetParent(parentTree);
                owner = parentTree as MainWindow;
                D400Window window = new D400Window();
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                window.ShowDialog();
                return;
            }

            List<ImageControl> imgControl = new List<ImageControl>();
            bool repeat = false;
            foreach (var item in listImg.SelectedItems)
            {
                ImageControl img = item as ImageControl;
                // Only images become report pages, as in the browser's 创建报告.
                if (Path.GetExtension(img.Path).ToLower() != ".hir")
                    continue;
                // Duplicates are matched by file name alone, so a file with the same name from
                // another folder counts as already in the report.
                for (int i = 1; i < lstImgList.Count; i++)
                {
                    repeat = false;
                    if (lstImgList[i].FileName == img.FileName)
                    { repeat = true; break; }
                }
                if (!repeat)
                imgControl.Add(img);
            }
            MainWindow main = null;

            DependencyObject tree = VisualTreeHelper.GetParent(this);
            while ((!(tree is MainWindow)) && (tree != null))
                tree = VisualTreeHelper.GetParent(tree);
            main = tree as MainWindow;

            // Only list entries are added here. Their pages are built when first selected or while
            // saving.
            Task.Factory.StartNew(() =>
            {
                int count = 0;
                foreach (var item in imgControl)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ImageControl img = new ImageControl();
                        img.FileName = Path.GetFileName(item.Path);
                        img.Path = item.Path;
                        main.pagelist.lstImgList.Add(img);
                    }));
                    count++;
                    Progress(count, imgControl.Count);
                    System.Threading.Thread.Sleep(10);
                }
                // The final call closes the dialog even when there was nothing to add, since 0 >=
                // 0.
                Progress(count, imgControl.Count);
            });

            pro = new ProgressWin();
            pro.Owner = main;
            pro.ShowInTaskbar = false;
            pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            pro.ShowDialog();
        }

        /// <summary>
        /// 隐藏图片列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Hide_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the browser list and swaps the button caption between its show and hide
            // resource texts.
            if (listImg.Visibility == Visibility.Visible)
            {
                listImg.Visibility = Visibility.Collapsed;
                btn_Hide.Content = this.FindResource("btn_Show") as string;
            }
            else
            {
                listImg.Visibility = Visibility.Visible;
                btn_Hide.Content = this.FindResource("btn_Hide") as string;
            }
        }

        #region 右键菜单内容
        /// <summary>
        /// 删除当前选中的图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mn = sender as MenuItem;
            // A null sender, as from the Delete key, is treated as the delete item.
            switch (mn != null ? mn.Name : "menuDelete")
            {
                case "menuDelete":
                    List<ImageControl> list = new List<ImageControl>();
                    foreach (ImageControl item in lstFilePath.SelectedItems)
                    {
                        // Only entries whose file name ends in .hir are removed.
                        if (Path.GetExtension(item.FileName).ToLower() == ".hir")
                        {
                            list.Add(item);
                        }
                    }
                    // The entries are collected first because removing from lstImgList changes
                    // SelectedItems while it is being enumerated.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (PageContentList.ContainsKey(list[i]))
                        {
                            PageRpt2 pg = PageContentList[list[i]] as PageRpt2;
                            pg.DeleteEvent();
                            PageContentList.Remove(list[i]);
                        }
                        lstImgList.Remove(list[i]);
                    }
                    // Falls back to the cover after removal.
                    lstFilePath.SelectedIndex = 0;
                    break;
                case "menuOpenFolder":
                    try
                    {
                        ImageControl item = lstFilePath.SelectedItem as ImageControl;
                        if (item.Path != null)
                        {
                            try
                            {
                                // The /select switch opens the folder with the file highlighted.
                                // An entry with no Path is skipped.
                                System.Diagnostics.Process.Start("explorer.exe", string.Format("/select,\"{0}\"", item.Path));
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                    }
                    catch
                    {
                    }
                    break;
                case "menuRefresh":
                    ImageControl currentitem = lstFilePath.SelectedItem as ImageControl;
                    PageRpt2Refresh(currentitem);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新当前图片
        /// </summary>
        /// <param name="item"></param>
        public void PageRpt2Refresh(ImageControl item)
        {
            // Refresh applies only to entries whose page is built. Pages with a Path are rebuilt
            // from the file, and the cover, which has no Path, only has its label reread.
            if (PageContentList.ContainsKey(item))
            {
                if (item.Path != null)
                {
                    bool IR = true;
                    bool VL = true;
                    bool INF = true;
                    bool DATA = true;
                    bool COMMENT = false;
                    bool FUSE = false;
                    string comment = "";

                    PageRpt2 p = PageContentList[item] as PageRpt2;
                    IR = (bool)p.chk_IR.IsChecked;
                    VL = (bool)p.chk_VL.IsChecked;
                    INF = (bool)p.chk_INF.IsChecked;
                    DATA = (bool)p.chk_Data.IsChecked;
                    COMMENT = (bool)p.chk_Comment.IsChecked;
                    FUSE = (bool)p.chk_Fuse.IsChecked;
                    foreach (WPFDesigner.DesignerComponent item1 in p.designer)
                    {
                        if ((item1.Content as FrameworkElement).Name == "PART_COMMENT")
                        {
                            comment = (item1.Content as CommentControl).txtComment.Text;
                        }
                    }

                    // Must run before DeleteEvent. Dispose empties the components, and
                    // GetCoordinate would then return only defaults.
                    p.GetCoordinate();
                    Dictionary<int, Rect> coordinate = p.coordinate;
                    p.DeleteEvent();
                    PageRpt2 recreate = new PageRpt2(item.Path, coordinate);
                    recreate.Delete += new PageRpt2.DeleteHandler(pageRpt2_Delete);
                    recreate.Comment = comment;
                    PageContentList[item] = recreate;
                    recreate.chk_IR.IsChecked = IR;
                    recreate.chk_VL.IsChecked = VL;
                    recreate.chk_INF.IsChecked = INF;
                    recreate.chk_Data.IsChecked = DATA;
                    recreate.chk_Comment.IsChecked = COMMENT;
                    recreate.chk_Fuse.IsChecked = FUSE;
                    // Shown in the frame only if the entry is still the selected one.
                    if (lstFilePath.SelectedItem as ImageControl == item) page.Content = recreate;
                }
                else
                {
                    // The cover label is reread from resources and copied to the first list entry.
                    item.FileName = this.FindResource("lblCover") as string;
                    lstImgList[0].FileName = item.FileName;
                }
            }
        }

        /// <summary>
        /// 按下delete键将列表文件移除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lstFilePath_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // The Delete key reuses the menu handler with a null sender, which selects the
                // delete case.
                menuDelete_Click(null, new RoutedEventArgs());
            }
        }
        #endregion

        public void Dispose()
        {
            // Only the map is cleared. The pages it held are not disposed one by one.
            PageContentList.Clear();
        }

        private void menuFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FrameworkElement f = sender as FrameworkElement;

                // The menu item's name selects the action, and its DataContext is the entry the
                // menu was opened on.
                switch (f.Name)
                {
                    case "menuSaveIR":
                        {

                            ImageControl content = f.DataContext as ImageControl;

                            IRPictureBoxLibrary pic = new IRPictureBoxLibrary();
                            pic.Width = 600;
                            pic.Height = 600;
                            pic.PenLineWidth = 2;
                            pic.OpenImage(content.Path);

                            string fromPath = System.IO.Path.GetDirectoryName(content.Path);
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(content.Path);

                            // The drawn IR image is saved next to the source as <name>_IR.jpg, and
                            // the image is closed afterwards.
                            System.Drawing.Bitmap bitmap = pic.GetIRDrawImage().Clone() as System.Drawing.Bitmap;
                            string savePath = fromPath + "\\" + fileName + "_IR.jpg";
                            bitmap.Save(savePath);
                            pic.CloseImage();
                            string msg = this.FindResource("msgSaveOK") as string;
                            MessageBox.Show(msg + "\r\n" + savePath);
                        }
                        break;

                    case "menuSaveVis":
                        {
                            ImageControl content = f.DataContext as ImageControl;

                            IRPictureBoxLibrary pic = new IRPictureBoxLibrary();
                            pic.Width = 600;
                            pic.Height = 600;
                            pic.PenLineWidth = 2;
                            pic.OpenImage(content.Path);
                            pic.ShowIrObjType = IRObjShowType.TempNum;
                            pic.ImageShowType = 0;
                            string fromPath = System.IO.Path.GetDirectoryName(content.Path);
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(content.Path);
                            // Without a visible photo, nothing is saved and the no-photo message
                            // is shown instead.
                            if (pic.VisibleImage != null)
                            {
                                System.Drawing.Bitmap bitmap = pic.VisibleImage.Clone() as System.Drawing.Bitmap;
                                string savePath = fromPath + "\\" + fileName + "_DIG.jpg";
                                bitmap.Save(savePath);
                                pic.CloseImage();
                                string msg = this.FindResource("msgSaveOK") as string;
                                MessageBox.Show(msg + "\r\n" + savePath);
                            }
                            else
                            {

                                string msg = this.FindResource("msgNoExist") as string;
                                MessageBox.Show(msg);
                            }
                        }

                        break;
                    case "menuSaveData":
                        {
                            ImageControl content = f.DataContext as ImageControl;

                            IRPictureBoxLibrary irPic = new IRPictureBoxLibrary();

                            irPic.Width = 600;
                            irPic.Height = 600;
                            irPic.PenLineWidth = 2;
                            irPic.OpenImage(content.Path);
                            irPic.ShowIrObjType = IRObjShowType.TempNum;
                            irPic.ImageShowType = 0;
                            string fromPath = System.IO.Path.GetDirectoryName(content.Path);
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(content.Path);

                            MainWindow main = null;

                            DependencyObject tree = VisualTreeHelper.GetParent(this);
                            while ((!(tree is MainWindow)) && (tree != null))
                                tree = VisualTreeHelper.GetParent(tree);
                            main = tree as MainWindow;

                            ProgressWin pro = new ProgressWin();
                            pro.Owner = main;
                            pro.ShowInTaskbar = false;
                            pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                            // Writes one row per pixel row and one column per pixel, each cell a
                            // one-decimal temperature with its unit. A 320 by 240 image gives 240
                            // rows of 320 cells.
                            string dataPath = fromPath + "\\" + fileName + "_DAT.txt";
                            var irImage = irPic.IRImageLibrary;
                            var width = irImage.IrImage.Width;
                            var height = irImage.IrImage.Height;
                            Task.Factory.StartNew(() =>
                            {
                                DataTable dt = new DataTable("");
                                for (int column = 0; column < width; column++)
                                {
                                    dt.Columns.Add(new DataColumn());
                                }
                                for (int j = 0; j < height; j++)
                                {
                                    this.Dispatcher.BeginInvoke(new Action(() => { 
                                        // Posted without waiting, so the scan does not block on
                                        // the UI. At row 120 of 240 the bar shows 50.
                                        pro.testPro.Value = j * 100.0 / height; 
                                    }));
                                    
                                    DataRow row = dt.NewRow();
                                    for (int i = 0; i < width; i++)
                                    {
                                        float temp = irImage.getPointTemp(i, j);
                                        row[i] = Common.GetTemp(temp).ToString("F1") + Common.TempUnit;
                                    }
                                    dt.Rows.Add(row);
                                }
                                // The finished table is written to the _DAT.txt path by TxtHelper.
                                TxtHelper.dt2txt(dt, dataPath, false);
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Runs after the file is written. It closes the image and the
                                    // dialog, which ends the ShowDialog wait below, then reports
                                    // the path.
                                    irPic.CloseImage();
                                    pro.Close();
                                    string msg = this.FindResource("msgSaveOK") as string;
                                    MessageBox.Show(msg + "\r\n" + dataPath);
                                }));
                            });

                            pro.ShowDialog();
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception thrown while the menu action runs on the UI thread ends in this
                // save-failed message.
                string msg = this.FindResource("msgSaveNO") as string;
                MessageBox.Show(msg, "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void menurefresh_Click(object sender, RoutedEventArgs e)
        {
            // The side list shows the browser's folder, so its Refresh reloads that folder the way
            // the browser's own Refresh does.
            MainWindow.pageMain.RefreshFolder();
        }
    }
}
