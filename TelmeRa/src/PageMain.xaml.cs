using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Threading;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using Microsoft.Win32;
namespace TelmeRa
{
    /// <summary>
    /// Interaction logic for PageMain.xaml
    /// </summary>
    public partial class PageMain : Page
    {
        public Grid grid;
        public delegate void ImageClick(object o);
        public ImageClick ImageEvent;
        public delegate void ReportClick(object o);
        public ReportClick ReportEvent;
        private DateTime LastUpdateTime = DateTime.Now;
        public ObservableCollection<ImageControl> ImgList = new ObservableCollection<ImageControl>();
        private FileSystemWatcher watcher;

        bool IsIdle = true;
        object lockobje = 0;
        private Task LoadImgTask;
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        public PageMain()
        {
            
            InitializeComponent();

            foreach (var fold in ImageManage.LstFoldList)
            {
                this.lstFilePath.Items.Add(fold);
            }
            this.ImgListView.ItemsSource = ImgList;

            watcher = new FileSystemWatcher();

            watcher.Path = "";
            watcher.NotifyFilter = NotifyFilters.LastAccess | NotifyFilters.LastWrite
               | NotifyFilters.FileName | NotifyFilters.DirectoryName;

            watcher.Filter = "*";

            watcher.Changed += new FileSystemEventHandler(OnChanged);
            watcher.Created += new FileSystemEventHandler(OnChanged);
            watcher.Deleted += new FileSystemEventHandler(OnChanged);
            watcher.Renamed += new RenamedEventHandler(OnChanged);

            watcher.EnableRaisingEvents = false;
            if (lstFilePath.Items.Count > 0)
            {
                this.lstFilePath.SelectedIndex = 0;
            }
        }

        private static string EscapeSql(string value, char quote)
        {
            if (value == null)
                return null;
            return value.Replace(quote.ToString(), new string(quote, 2));
        }

        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            Console.WriteLine(string.Format("ChangeType:{0} FileName:{1}-----------------------------------------------------", e.ChangeType, e.Name));
            string type = System.IO.Path.GetExtension(e.FullPath).ToLower();
            switch (type)
            {
                case ".vir":
                case ".hir":
                case ".rephir":
                    break;
                default:
                    return;
            }
            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        ImageControl imgControl = new ImageControl();
                        string ex = Path.GetExtension(e.FullPath).ToLower();
                        switch (ex)
                        {
                            case ".hir":
                                try
                                {
                                    imgControl.Ico = Common.makeSmallImage(e.FullPath, 100, 100);
                                }
                                catch (Exception ex1)
                                {
                                    string aa = ex1.Message;
                                    imgControl.Ico = new BitmapImage(new Uri("Resource\\Photo.png", UriKind.Relative));
                                }
                                break;
                            case ".rephir":
                                imgControl.Ico = new BitmapImage(new Uri("Resource\\REP.png", UriKind.Relative));
                                break;
                            case ".vir":
                                imgControl.Ico = new BitmapImage(new Uri("Resource\\VIR.png", UriKind.Relative));
                                break;
                        }
                        IRImageFile file = ImageManage.FileList.FirstOrDefault(o => o.Index == ImageManage.SelectIndex);
                        imgControl.FileName = Path.GetFileName(e.FullPath);
                        imgControl.Path = e.FullPath;
                        imgControl.Index = ImageManage.FileList.Count + 1;
                        if (type == ".hir")
                        {
                            IRImageFile irFile = new IRImageFile();
                            irFile.Path = e.FullPath;
                            irFile.Index = ImageManage.FileList.Count + 1;
                            irFile.ImgControl = imgControl;
                            ImageManage.FileList.Add(irFile);
                        }
                        this.ImgList.Add(imgControl);
                        // Only the editor on show reopens its image, to refresh its file list;
                        // from the browser or a report, a change on disk opens nothing.
                        if (ImageEvent != null && file != null && (Application.Current.MainWindow as MainWindow)?.TestPanel.Content is PageImg)
                        {
                            ImageEvent(file.ImgControl);
                        }
                    }));
                    break;
                case WatcherChangeTypes.Deleted:
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        switch (type)
                        {
                            case ".vir":
                            case ".rephir":
                                {
                                    string editPath = e.FullPath;
                                    ImageControl imgControl = this.ImgList.FirstOrDefault(o => o.Path == editPath);
                                    if (imgControl != null)
                                    {
                                        this.ImgList.Remove(imgControl);
                                    }
                                }
                                break;
                            case ".hir":
                                {
                                    IRImageFile file = ImageManage.FileList.FirstOrDefault(o => o.Index == ImageManage.SelectIndex);
                                    string editPath = e.FullPath;

                                    ImageControl imgControl = this.ImgList.FirstOrDefault(o => o.Path == editPath);
                                    if (imgControl != null)
                                    {
                                        this.ImgList.Remove(imgControl);
                                        IRImageFile irFile = ImageManage.FileList.FirstOrDefault(o => o.Path == editPath);
                                        if (irFile != null)
                                        {
                                            ImageManage.FileList.Remove(irFile);
                                        }
                                    }
                                    for (int i = 0; i < ImageManage.FileList.Count; i++)
                                    {
                                        IRImageFile file1 = ImageManage.FileList[i];
                                        file1.Index = i + 1;
                                        file1.ImgControl.Index = i + 1;
                                    }
                                    if (ImageEvent != null && file != null && (Application.Current.MainWindow as MainWindow)?.TestPanel.Content is PageImg)
                                    {
                                        ImageEvent(file.ImgControl);
                                    }
                                }
                                break;
                        }
                    }));
                    break;
                case WatcherChangeTypes.Changed:
                    {
                        if (type == ".hir")
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                string editPath = e.FullPath;
                                ImageControl imgControl = this.ImgList.FirstOrDefault(o => o.Path == editPath);
                                if (imgControl != null)
                                {
                                    try
                                    {
                                        imgControl.Ico = Common.makeSmallImage(editPath, 200, 200);
                                    }
                                    catch (Exception ex)
                                    {
                                        string aa = ex.Message;
                                        imgControl.Ico = new BitmapImage(new Uri("Resource\\Photo.png", UriKind.Relative));
                                    }
                                }
                            }));
                        }
                    }
                    break;
                case WatcherChangeTypes.Renamed:
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        RenamedEventArgs file = e as RenamedEventArgs;
                        string editPath = file.OldFullPath;
                        ImageControl imgControl = this.ImgList.FirstOrDefault(o => o.Path == editPath);
                        if (imgControl != null)
                        {
                            imgControl.Path = file.FullPath;
                            imgControl.FileName = Path.GetFileName(file.FullPath);
                        }
                        IRImageFile irFile = ImageManage.FileList.FirstOrDefault(o => o.Path == editPath);
                        if (irFile != null)
                        {
                            irFile.Path = file.FullPath;
                        }
                    }));
                    break;
            }
        }
        
        public void LoadImg(string path, CancellationToken token)
        {
            try
            {
                PhotoList photoList = new PhotoList(path);
                List<ImageFile> fileList = photoList.ToList();
                IRMeterLibrary.Base_Irimage_data _Nirdata = new IRMeterLibrary.Base_Irimage_data();
                List<ImageFile> fileListCheck = new List<ImageFile>();
                for (int i = 0; i < fileList.Count; i++)
                {
                    if (!token.IsCancellationRequested)
                    {
                        try
                        {
                            string aa = fileList[i].Path;
                            string type = System.IO.Path.GetExtension(fileList[i].Path).ToLower();
                            switch (type)
                            {
                                case ".jpg":
                                    {
                                        if (File.Exists(fileList[i].Path))
                                        {
                                            bool isOpen = _Nirdata.OpenImage(fileList[i].Path);
                                            if (isOpen)
                                            {
                                                string path1 = System.IO.Path.GetDirectoryName(fileList[i].Path);
                                                string name = System.IO.Path.GetFileNameWithoutExtension(fileList[i].Path) + ".Hir";
                                                path1 = path1 + "\\" + name;
                                                if (!File.Exists(path1))
                                                {
                                                    File.Copy(fileList[i].Path, path1);
                                                    fileList[i].Path = path1;
                                                    fileList[i].Uri = new Uri(path1);
                                                    fileListCheck.Add(fileList[i]);
                                                }
                                            }
                                        }
                                    }
                                    break;
                                case ".hir":
                                    {
                                        bool isOpen = _Nirdata.OpenImage(fileList[i].Path);
                                        if (isOpen)
                                        {
                                            fileListCheck.Add(fileList[i]);
                                        }
                                    }
                                    break;
                                case ".vir":
                                case ".rephir":
                                    {
                                        fileListCheck.Add(fileList[i]);
                                    }
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(ex.Message);
                            continue;
                        }
                    }
                    else
                    {
                        lock (lockobje)
                        {
                            IsIdle = true;
                        }
                        Console.WriteLine("IsIdle:1,ThreadID:" + i.ToString());
                        return;
                    }
                }
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ImgList.Clear();
                }));
                this.Dispatcher.Invoke(new Action(() => ImageManage.FileList.Clear()));
                int count = fileListCheck.Count;
                for (int i = 1; i <= count; )
                {
                    if (!token.IsCancellationRequested)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            ImageControl imgControl = new ImageControl();
                            string ex = Path.GetExtension(fileListCheck[count-1].Path).ToLower();
                            switch (ex)
                            {
                                case ".hir":
                                    try
                                    {
                                        imgControl.Ico = Common.makeSmallImage(fileListCheck[count - 1].Path, 100, 100);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string aa = ex1.Message;
                                        imgControl.Ico = new BitmapImage(new Uri("Resource\\Photo.png", UriKind.Relative));
                                    }
                                    break;
                                case ".rephir":
                                    imgControl.Ico = new BitmapImage(new Uri("Resource\\REP.png", UriKind.Relative));
                                    break;
                                case ".vir":
                                    imgControl.Ico = new BitmapImage(new Uri("Resource\\VIR.png", UriKind.Relative));
                                    break;
                            }
                            imgControl.FileName = Path.GetFileName(fileListCheck[count - 1].Path);
                            imgControl.Path = fileListCheck[count - 1].Path;
                            imgControl.Index = ImageManage.FileList.Count + 1;
                            if (ex == ".hir")
                            {
                                IRImageFile irFile = new IRImageFile();
                                irFile.Path = fileListCheck[count - 1].Path;
                                irFile.Index = ImageManage.FileList.Count + 1;
                                irFile.ImgControl = imgControl;
                                ImageManage.FileList.Add(irFile);
                            }
                            this.ImgList.Add(imgControl);
                            count--;
                        }));
                        System.Threading.Thread.Sleep(10);
                    }
                    else
                    {
                        lock (lockobje)
                        {
                            IsIdle = true;
                        }
                        Console.WriteLine("IsIdle:2,ThreadID:" + IsIdle.ToString());
                        return;
                    }
                }
                lock (lockobje)
                {
                    IsIdle = true;
                }
                Console.WriteLine("IsIdle:5,ThreadID:" + IsIdle.ToString());
            }
            catch (Exception msg)
            {
                MessageBox.Show(msg.Message);
            }
        }

        private void img1_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            List<ImageControl> list = new List<ImageControl>();
            foreach (var obj in ImgListView.SelectedItems)
            {
                list.Add(obj as ImageControl);
            }
            if (ReportEvent != null)
            {
                ReportEvent(list);
            }
        }
        private void img1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ImageEvent != null)
            {
                ImageEvent(sender);
            }
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if(lstFilePath.Items.Count!= 0)
            {
                if (lstFilePath.SelectedIndex == -1)
                {
                    lstFilePath.SelectedIndex = 0;
                }
            }
        }

        private void btnFile_Click(object sender, RoutedEventArgs e)
        {
            if (lstFilePath.Items.Count < 10)
            {
                string path = SelectPath();
                if (path != "")
                {
                    IRFold fold = new IRFold();
                    fold.Name = System.IO.Path.GetFileName(path);
                    fold.Path = path;
                    bool isadd = false;
                    for (int i = 0; i < ImageManage.LstFoldList.Count; i++)
                    {
                        if (ImageManage.LstFoldList[i].Path == fold.Path)
                        {
                            isadd = true;
                            break;
                        }
                    }
                    if (!isadd)
                    {
                        ImageManage.LstFoldList.Add(fold);
                        this.lstFilePath.Items.Add(fold);
                        this.lstFilePath.SelectedItem = fold;
                        string query = string.Format("insert into Path (Name,Path,Type) values (\"{0}\",\"{1}\",{2})", EscapeSql(fold.Name, '"'), EscapeSql(fold.Path = path, '"'), 0);
                        DBUtility.DbHelperSQLite.ExecuteSql(query);
                    }
                }
            }
            else
            {
                string msg = this.FindResource("lstPathMax") as string;
                MessageBox.Show(msg, "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
        //选择文件夹
        private string SelectPath()
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (Common.LastTimeFilePath != null)
                folderBrowserDialog.SelectedPath = Common.LastTimeFilePath;
            if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return "";
            if (folderBrowserDialog.SelectedPath != null)
                Common.LastTimeFilePath = folderBrowserDialog.SelectedPath;
            return folderBrowserDialog.SelectedPath;

        }

        private void lstFilePath_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(LoadImgTask == null)
            {
                while (!IsIdle) ;
                IsIdle = false;
                tokenSource = new CancellationTokenSource();
                CancellationToken token = tokenSource.Token;
                LoadImgTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    if (e.AddedItems.Count > 0)
                    {
                        IRFold fold = e.AddedItems[0] as IRFold;
                        Common.CurrentFilePath = fold.Path;
                        LoadImg(fold.Path, token);
                        watcher.Path = fold.Path;
                        watcher.EnableRaisingEvents = true;
                    }
                    else
                    {
                        watcher.EnableRaisingEvents = false;
                    }
                }, token);
            }
            else
            {
                tokenSource.Cancel();
                int time = 200;
                while (LoadImgTask.IsCompleted == false && time > 0)
                {
                    time--;
                    System.Threading.Thread.Sleep(10);
                }
                tokenSource = new CancellationTokenSource();
                CancellationToken token = tokenSource.Token;
                LoadImgTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    lock (lockobje)
                    {
                        IsIdle = false;
                        Console.WriteLine("-----false");
                    }
                    if (e.AddedItems.Count > 0)
                    {
                        IRFold fold = e.AddedItems[0] as IRFold;
                        Common.CurrentFilePath = fold.Path;
                        LoadImg(fold.Path, token);
                        watcher.Path = fold.Path;
                        watcher.EnableRaisingEvents = true;
                    }
                    else
                    {
                        watcher.EnableRaisingEvents = false;
                    }
                }, token);
            }

        }

        private void Button_MouseMove(object sender, MouseEventArgs e)
        {
            Greport.Visibility = Visibility.Visible;
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Greport.Visibility = Visibility.Hidden;
        }
        //创建报告
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            bool hasreport = false;
            bool iscreat = false;
            List<ImageControl> list = new List<ImageControl>();
            foreach (var obj in ImgListView.SelectedItems)
            {
                string ex = Path.GetExtension((obj as ImageControl).Path).ToLower();
                if (ex == ".hir")
                {
                    list.Add(obj as ImageControl);
                }
                else if(ex == ".rephir" || ex == ".vir")
                {
                    hasreport = true;
                }
            }
            if(list.Count > 400)
            {
                MainWindow main = this.Parent as MainWindow;
                DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(this);
                while (!(parent is MainWindow) && parent != null)
                {
                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                }
                main = parent as MainWindow;
                D400Window aa = new D400Window();
                aa.Owner = main;
                aa.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                aa.ShowDialog();
            }
            else
            {

                if (hasreport)
                {
                    MainWindow main = this.Parent as MainWindow;
                    DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(this);
                    while (!(parent is MainWindow) && parent != null)
                    {
                        parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                    }
                    main = parent as MainWindow;
                    CreatWindow aa = new CreatWindow();
                    aa.Owner = main;
                    aa.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    iscreat = (bool)aa.ShowDialog();
                }
                else
                {
                    iscreat = true;
                }
                 
                 
                if (iscreat)
                {
                    MessageBoxResult res = MessageBoxResult.Yes; 
                    if (Common.IsFirstCreatReport == true)
                    {
                        res = MessageBoxResult.Yes;
                        Common.IsFirstCreatReport = false;
                    }
                    else
                    {
                        string msg = this.FindResource("MsgNewReport") as string;
                        res = MessageBox.Show(msg, "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                    }
                    if (res == MessageBoxResult.Yes)
                    {
                        MainWindow main = this.Parent as MainWindow;
                        DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(this);
                        while(!(parent is MainWindow)&& parent != null)
                        {
                            parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                        }
                        main = parent as MainWindow;
                        if (main.pagelist != null)
                        {
                            main.pagelist.Dispose();
                            main.pagelist = null;
                        }
                        main.OpenDefaultTemplate();
                        main.pagelist.pro = new ProgressWin();
                        main.pagelist.pro.Owner = main;
                        main.pagelist.pro.ShowInTaskbar = false;
                        main.pagelist.pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        main.btnReport.IsChecked = true;
                        main.IndexPage = PageTypeEnum.Report;
                        int count = 0;
                        Task.Factory.StartNew(() =>
                        {
                            // At the priority of the Invoke calls below, so the dialog is up before they close it.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                            {
                                main.pagelist.pro.ShowDialog();
                            }));
                            foreach (ImageControl obj in list)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    ImageControl img = new ImageControl();
                                    img.FileName = Path.GetFileName(obj.Path);
                                    img.Path = obj.Path;
                                    //新建报告需要添加到pagelist.lstImgList，但不能添加到PageContentList
                                    main.pagelist.lstImgList.Add(img);
                                }));
                                count++;
                                main.pagelist.Progress(count, list.Count);
                            }
                            main.pagelist.Progress(count, list.Count);
                        });
                    }
                }
            }
        }

        private void ImgListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ListView list = sender as ListView;
                if (list.SelectedItem != null)
                {
                    object selectedNode = list.SelectedItem;
                    string type = System.IO.Path.GetExtension((selectedNode as ImageControl).FileName).ToLower();
                    switch (type)
                    {
                        case ".vir":
                            img1_MouseDoubleClick(selectedNode, null);
                            break;
                        case ".hir":
                            img1_MouseDoubleClick(selectedNode, null);
                            break;
                        case ".rephir":
                            {
                                MenuItem item = new MenuItem();
                                item.Name = "menuOpen";
                                menuFile_Click(item, new RoutedEventArgs());
                            }
                            break;
                    }
                }
            }
        }

        private void ImgListView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ListView list = sender as ListView;
            list.SelectedItems.Clear();
        }

        private void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            bool isdel = false;
            IRFold image = this.lstFilePath.SelectedItem as IRFold;
            switch (item.Name)
            {
                case "menuOpenFolder":
                    try
                    {
                        Process.Start("explorer.exe", string.Format("/root,\"{0}\"", image.Path));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                    break;
                case "menuDelete":
                    string query1 = string.Format("select * from Path where Path = '{0}' and Type = 0", EscapeSql(image.Path, '\''));
                    SQLiteDataReader reader = DBUtility.DbHelperSQLite.ExecuteReader(query1);
                    while (reader.Read())
                    {
                        isdel = true;
                    }
                    reader.Close();
                    if (isdel)
                    {
                        string query2 = string.Format("UPDATE Path SET Type = 1 WHERE Path = '{0}'", EscapeSql(image.Path, '\''));
                        DBUtility.DbHelperSQLite.ExecuteSql(query2);
                        this.lstFilePath.Items.Remove(this.lstFilePath.SelectedItem);
                        ImageManage.LstFoldList.Remove(image);
                        if (this.lstFilePath.Items.Count != 0)
                        {
                            this.lstFilePath.SelectedIndex = 0;
                        }
                        else
                        {
                            this.ImgList.Clear();
                        }
                    }
                    break;
                case "menuRefresh":
                    RefreshFolder();
                    break;
            }
        }

        /// <summary>
        /// Reloads the selected folder the way selecting it does.
        /// </summary>
        internal void RefreshFolder()
        {
            IRFold fold = lstFilePath.SelectedItem as IRFold;
            if (fold != null)
            {
                lstFilePath_SelectionChanged(lstFilePath, new SelectionChangedEventArgs(ListBox.SelectionChangedEvent, new List<IRFold>(), new List<IRFold> { fold }));
            }
        }

        private void ImgListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ImgListView.SelectedIndex == -1)
            {
                btnCreateRpt.IsEnabled = false;
            }
            else
            {
                foreach (var obj in ImgListView.SelectedItems)
                {
                    ImageControl img = obj as ImageControl;
                    string type = System.IO.Path.GetExtension(img.Path).ToLower();
                    if (type == ".hir")
                    {
                        btnCreateRpt.IsEnabled = true;
                        return;
                    }
                }
                btnCreateRpt.IsEnabled = false;
            }
        }

        private void ImgListView_KeyDown(object sender, KeyEventArgs e)
        {
            System.Console.WriteLine("ImgListView_KeyDown");
            if (e.Key == Key.Delete)
            {
                DeleteIRImage();
            }
        }
        private void DeleteIRImage()
        {
            List<ImageControl> imglist = new List<ImageControl>();
            if (ImgListView.SelectedItems.Count > 0)
            {
                foreach (var obj in ImgListView.SelectedItems)
                {
                    imglist.Add(obj as ImageControl);
                }
                MainWindow main = this.Parent as MainWindow;
                DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(this);
                while (!(parent is MainWindow) && parent != null)
                {
                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                }
                main = parent as MainWindow;
                DelWindow del = new DelWindow();
                del.Owner = main;
                del.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (ImgListView.SelectedItems.Count > 1)
                {
                    del.TipText = ImgListView.SelectedItems.Count.ToString() + " " + this.FindResource("MsgDel3").ToString();
                }
                else
                {
                    del.TipText = Path.GetFileName((ImgListView.SelectedItem as ImageControl).Path) + " " + this.FindResource("MsgDel2").ToString();
                }
                bool result = del.ShowDialog().Value;
                if (result)
                {
                    foreach (ImageControl img in imglist)
                    {
                        string filePath2 = img.Path;
                        string filepath1 = Path.GetDirectoryName((filePath2))
                        + "\\" + Path.GetFileNameWithoutExtension((filePath2)) + ".jpg";
                        if (File.Exists(filepath1))
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filepath1, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                            Console.WriteLine("删除文件完成" + filepath1);
                        }
                        if (File.Exists(filePath2))
                        {
                            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filePath2, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                            Console.WriteLine("删除文件完成" + filePath2);
                        }
                    }
                }
            }
        }

        private void lstFilePath_KeyDown(object sender, KeyEventArgs e)
        {
            System.Console.WriteLine("lstFilePath_KeyDown");
            if (e.Key == Key.Delete)
            {
                MenuItem item = new MenuItem();
                item.Name = "menuDelete";
                menuDelete_Click(item, new RoutedEventArgs());
            }
        }

        private void menuFile_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            ImageControl imgdata = this.ImgListView.SelectedItem as ImageControl;
            switch (item.Name)
            {
                case "menuOpen":
                    {
                        string type = System.IO.Path.GetExtension((imgdata as ImageControl).FileName).ToLower();
                        switch (type)
                        {
                            case ".vir":
                            case ".hir":
                                img1_MouseDoubleClick(imgdata, null);
                                break;
                            case ".rephir":
                                {
                                    Guid a = Guid.NewGuid();
                                    string Path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Temp\\" + System.IO.Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name) + "\\" + a.ToString() + "\\";
                                    Dictionary<RPControl, RPPageControls> photolist = null;
                                    MessageBoxResult msg = MessageBoxResult.Yes;
                                    if (Common.IsFirstCreatReport == true)
                                    {
                                        msg = MessageBoxResult.Yes;
                                        Common.IsFirstCreatReport = false;
                                    }
                                    else
                                    {
                                        string msg1 = this.FindResource("MsgOpenReport") as string;
                                        
                                        msg = MessageBox.Show(msg1, "", MessageBoxButton.YesNo, MessageBoxImage.Question);
                                    }
                                    if (msg == MessageBoxResult.Yes)
                                    {
                                        MainWindow main = null;
                                        DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(this);
                                        while (!(parent is MainWindow) && parent != null)
                                        {
                                            parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                                        }
                                        main = parent as MainWindow;
                                        main.btnReport.IsChecked = true;
                                        main.IndexPage = PageTypeEnum.Report;
                                        List<string> list = new List<string>();
                                        if (!System.IO.Directory.Exists(Path))
                                        {
                                            System.IO.Directory.CreateDirectory(Path);
                                        }
                                        photolist = Common.ReadImg((imgdata as ImageControl).Path, Path);
                                        DirectoryInfo theFolder = new DirectoryInfo(Path);
                                        foreach (FileInfo NextFile in theFolder.GetFiles("*.Hir"))
                                        {
                                            list.Add(NextFile.FullName);
                                        }
                                        if (main.pagelist != null)
                                        {
                                            main.pagelist.Dispose();
                                            main.pagelist = null;
                                        }
                                        main.pagelist = new PageRptList();

                                        PageCover page1 = new PageCover();


                                        page1.designer.Clear();
                                        XmlDocument xmlattr = new XmlDocument();
                                        xmlattr.XmlResolver = null;
                                        xmlattr.Load(Path + "\\cover.xml");
                                        XmlNode nodeRoot = xmlattr.SelectSingleNode("/root");
                                        XmlNodeList list1 = nodeRoot.ChildNodes;
                                        foreach (XmlNode node1 in list1)
                                        {
                                            XmlNode node = node1.ChildNodes[0];
                                            switch (node.Name)
                                            {
                                                case "TextBox":
                                                    {
                                                        string valueTop = node.Attributes.GetNamedItem("Top").InnerText;
                                                        string valueLeft = node.Attributes.GetNamedItem("Left").InnerText;
                                                        string valueWidth = node.Attributes.GetNamedItem("Width").InnerText;
                                                        string valueHeight = node.Attributes.GetNamedItem("Height").InnerText;
                                                        string valueFontName = node.Attributes.GetNamedItem("FontName").InnerText;
                                                        string valueFontSize = node.Attributes.GetNamedItem("FontSize").InnerText;
                                                        string valueFontWeight = node.Attributes.GetNamedItem("FontWeight").InnerText;
                                                        string valueFontStyle = node.Attributes.GetNamedItem("FontStyle").InnerText;
                                                        string valueAlign = node.Attributes.GetNamedItem("Align").InnerText;
                                                        string valueText = node.Attributes.GetNamedItem("Text").InnerText;
                                                        string valuetextDecorations = "";
                                                        try
                                                        {
                                                            valuetextDecorations = node.Attributes.GetNamedItem("TextDecorations").InnerText;
                                                        }
                                                        catch
                                                        {
                                                            valuetextDecorations = "";
                                                        }
                                                        TextBox text = new TextBox();
                                                        switch (valuetextDecorations)
                                                        {
                                                            case "Underline":
                                                                text.TextDecorations = TextDecorations.Underline;
                                                                break;

                                                        }
                                                        try
                                                        {
                                                            text.Width = Convert.ToInt32(valueWidth);
                                                        }
                                                        catch
                                                        {
                                                            text.Width = 100;
                                                        }
                                                        try
                                                        {
                                                            text.Height = Convert.ToInt32(valueHeight);
                                                        }
                                                        catch
                                                        {
                                                            text.Height = 50;
                                                        }
                                                        text.Style = this.FindResource("ReportTextBoxStyle") as Style;


                                                        text.TextWrapping = TextWrapping.Wrap;
                                                        text.SetValue(Canvas.TopProperty, System.Convert.ToDouble(valueTop));
                                                        text.SetValue(Canvas.LeftProperty, System.Convert.ToDouble(valueLeft));
                                                        text.FontFamily = new FontFamily(valueFontName);
                                                        text.FontSize = System.Convert.ToDouble(valueFontSize);
                                                        switch (valueFontWeight)
                                                        {
                                                            case "Bold":
                                                                text.FontWeight = FontWeights.Bold;
                                                                break;
                                                            default:
                                                                text.FontWeight = FontWeights.Normal;
                                                                break;

                                                        }
                                                        switch (valueFontStyle)
                                                        {
                                                            case "Italic":
                                                                text.FontStyle = FontStyles.Italic;
                                                                break;

                                                        }
                                                        switch (valueAlign)
                                                        {
                                                            case "Center":
                                                                text.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                                                                break;
                                                            case "Right":
                                                                text.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                                                                break;
                                                            default:
                                                                text.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                                                                break;

                                                        }
                                                        text.PreviewMouseLeftButtonDown += page1.text_PreviewMouseLeftButtonDown;
                                                        text.Text = valueText;
                                                        WPFDesigner.DesignerComponent textController = new WPFDesigner.DesignerComponent(text);
                                                        textController.CanMove = true;
                                                        textController.CanHResize = true;
                                                        textController.CanVResize = true;
                                                        page1.designer.Add(textController);
                                                    }
                                                    break;
                                                case "Image":
                                                    {
                                                        string valueTop = node.Attributes.GetNamedItem("Top").InnerText;
                                                        string valueLeft = node.Attributes.GetNamedItem("Left").InnerText;
                                                        string valueWidth = node.Attributes.GetNamedItem("Width").InnerText;
                                                        string valueHeight = node.Attributes.GetNamedItem("Height").InnerText;
                                                        string valueBase64 = node.InnerText;
                                                        byte[] imageBytes = Convert.FromBase64String(valueBase64);
                                                        Image img = new Image();
                                                        BitmapImage bitmapImage = Common.ByteArrayToBitmapImage(imageBytes);
                                                        img.Source = bitmapImage;
                                                        img.Focusable = true;
                                                        try
                                                        {
                                                            img.Width = Convert.ToDouble(valueWidth);
                                                        }
                                                        catch
                                                        {
                                                            img.Width = 100;
                                                        }
                                                        try
                                                        {
                                                            img.Height = Convert.ToDouble(valueHeight);
                                                        }
                                                        catch
                                                        {
                                                            img.Height = 50;
                                                        }
                                                        img.SetValue(Canvas.TopProperty, Convert.ToDouble(valueTop));
                                                        img.SetValue(Canvas.LeftProperty, Convert.ToDouble(valueLeft));
                                                        img.MouseLeftButtonDown += page1.img_MouseLeftButtonDown;
                                                        WPFDesigner.DesignerComponent picController = new WPFDesigner.DesignerComponent(img);
                                                        picController.CanMove = true;
                                                        picController.CanHResize = true;
                                                        picController.CanVResize = true;
                                                        page1.designer.Add(picController);

                                                    }
                                                    break;
                                            }
                                        }
                                        string coverName = this.FindResource("lblCover") as string;
                                        ImageControl cover = new ImageControl() { FileName = coverName };
                                        main.pagelist.PageContentList.Add(cover, page1);
                                        main.pagelist.lstImgList.Add(cover);
                                        main.pagelist.lstFilePath.SelectedIndex = 0;
                                        main.TestPanel.Content = main.pagelist;
                                        try
                                        {
                                            if (main.TestPanel.CanGoBack)
                                            {
                                                main.TestPanel.RemoveBackEntry();
                                            }
                                        }
                                        catch { }
                                        Common.LastReport = null;
                                        Common.LastReport = main.pagelist;
                                        main.pagelist.pro = new ProgressWin();
                                        main.pagelist.pro.Owner = main;
                                        main.pagelist.pro.ShowInTaskbar = false;
                                        main.pagelist.pro.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                        int count = 1;
                                        Task.Factory.StartNew(() =>
                                        {
                                            // At the priority of the Invoke calls below, so the dialog is up before they close it.
                                            this.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                                            {
                                                main.pagelist.pro.ShowDialog();
                                            }));
                                            foreach (RPControl key in photolist.Keys)
                                            {
                                                foreach (string str in list)
                                                {
                                                    if (key.Name == System.IO.Path.GetFileName(str))
                                                    {
                                                        this.Dispatcher.Invoke(new Action(() =>
                                                        {
                                                            PageRpt2 item_ = null;
                                                            if (photolist[key].controlXY != null)
                                                            {
                                                                Dictionary<int, Rect> coords = new Dictionary<int, Rect>();
                                                                for (int i = 0; i < photolist[key].controlXY.Length; i++)
                                                                {
                                                                    coords.Add(photolist[key].controlXY[i].Id, photolist[key].controlXY[i].coordinate);
                                                                }
                                                                item_ = new PageRpt2(str, coords);
                                                            }
                                                            else
                                                            {
                                                                item_ = new PageRpt2(str);
                                                            }
                                                            item_.Comment = key.Comment;
                                                            item_.chk_IR.IsChecked = key.IsShowIR;
                                                            item_.chk_VL.IsChecked = key.IsShowVL;
                                                            item_.chk_Data.IsChecked = key.IsShowData;
                                                            item_.chk_INF.IsChecked = key.IsShowInfo;
                                                            item_.chk_Comment.IsChecked = key.IsShowComment;
                                                            item_.chk_Fuse.IsChecked = key.IsShowFuse;

                                                            item_.Delete += main.pagelist.pageRpt2_Delete;
                                                            ImageControl img = new ImageControl();
                                                            img.FileName = key.Name;
                                                            img.Path = str;
                                                            main.pagelist.PageContentList.Add(img, item_);
                                                            main.pagelist.lstImgList.Add(img);
                                                            int n = ++count;
                                                            main.pagelist.Progress(n, photolist.Count);
                                                        }));
                                                        System.Threading.Thread.Sleep(10);
                                                    }
                                                }
                                            }
                                        main.pagelist.Progress(photolist.Count, photolist.Count);
                                        });
                                    }
                                }
                                break;
                        }
                    }
                    break;
                case "menuOpenFolder2":
                    {
                        try
                        {
                            Process.Start("explorer.exe", string.Format("/select,\"{0}\"", (imgdata as ImageControl).Path));
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    break;
                case "menuDelete":
                    DeleteIRImage();
                    break;
                default:
                    break;
            }
        }

        private void menurefresh_Click(object sender, RoutedEventArgs e)
        {
            // The grid shows the selected folder, so its Refresh reloads that folder the way the
            // folder list's Refresh does.
            RefreshFolder();
        }
    }
}
