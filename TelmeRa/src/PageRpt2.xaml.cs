/*
 * The report page of one .hir. It opens the file in an IRPictureBoxLibrary that has no window,
 * fills six items from it and places them in its designer, each at its default rectangle or at the
 * saved one it is given: 1 the IR image with its palette bar and max/min (ReportIRImage), 2 the
 * visible photo (ReportVisImage), 3 the image information (IrImageInfo, PART_INF), 4 the comment
 * (CommentControl, PART_COMMENT), 5 the table of measurement objects, 6 the fusion image
 * (ReportFuseImage). The chk_* boxes show or hide them; the writers read the boxes and the items.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using IRImageView;
using IRImageView.DrawIRObj;
using WPFDesigner;

namespace TelmeRa
{
    /// <summary>
    /// PageRpt2.xaml 的交互逻辑
    /// </summary>
    public partial class PageRpt2 : Page
    {
        /// <summary>
        /// Signature of the Delete event. btn_Delete_Click raises it with this page as the sender.
        /// The report list subscribes pageRpt2_Delete, which removes the entry and disposes the
        /// page.
        /// </summary>
        public delegate void DeleteHandler(object sender);

        /// <summary>
        /// 删除本页事件
        /// </summary>
        public event DeleteHandler Delete;

        /// <summary>
        /// 设计器
        /// </summary>
        public Designer designer = new Designer();

        /// <summary>
        /// 各组件的位置与大小，键 1..6（由 GetCoordinate 填写）
        /// </summary>
        public Dictionary<int, Rect> coordinate = new Dictionary<int, Rect>();

        /// <summary>
        /// 各组件的默认位置与大小
        /// </summary>
        private static readonly Dictionary<int, Rect> defaultRect = new Dictionary<int, Rect>()
        {
            { 1, new Rect(20, 20, 275, 210) },
            { 2, new Rect(305, 20, 275, 210) },
            { 3, new Rect(20, 250, 275, 270) },
            { 4, new Rect(305, 250, 275, 120) },
            { 5, new Rect(20, 540, 560, 200) },
            { 6, new Rect(305, 380, 275, 210) }
        };

        /// <summary>
        /// 键到组件
        /// </summary>
        private readonly Dictionary<int, DesignerComponent> components = new Dictionary<int, DesignerComponent>();

        /// <summary>
        /// Kept as a field so the Comment setter can reach its text box after construction. It is
        /// item 4. The save and refresh code in the report list finds it again by the name
        /// PART_COMMENT.
        /// </summary>
        private CommentControl commentControl;

        /// <summary>
        /// Passes null coordinates, so AddItem places all six items at their defaultRect
        /// rectangles.
        /// </summary>
        public PageRpt2(string path) : this(path, null)
        {
        }

        /// <summary>
        /// The six items go into the designer before the file is opened. If OpenImage fails, the
        /// page still has every item, empty but placed, and GetCoordinate and the writers still
        /// find them.
        /// </summary>
        public PageRpt2(string path, Dictionary<int, Rect> coords)
        {
            // Comes first because canvas and the chk_* boxes are created by the XAML and are used
            // right below.
            InitializeComponent();
            canvas.Children.Add(designer);

            // The same instances are handed to AddItem and then to Fill. Fill therefore writes
            // into the controls the designer already holds.
            ReportIRImage ir = new ReportIRImage();
            ReportVisImage vis = new ReportVisImage();
            IrImageInfo info = new IrImageInfo();
            // The names let other code find these items among the designer's components without
            // knowing the key. PART_COMMENT is matched by the report list when it saves or
            // refreshes a page.
            info.Name = "PART_INF";
            commentControl = new CommentControl();
            commentControl.Name = "PART_COMMENT";
            ReportFuseImage fuse = new ReportFuseImage();
            AddItem(1, ir, coords);
            AddItem(2, vis, coords);
            AddItem(3, info, coords);
            AddItem(4, commentControl, coords);
            // The table gets its columns here and its rows later in Fill. Both use the same column
            // order.
            ListView table = ObjectTable();
            AddItem(5, table, coords);
            AddItem(6, fuse, coords);

            // Opened without a window only to read and draw the file. The same width, height and
            // pen settings are applied in the list page's save-image menus before OpenImage.
            IRPictureBoxLibrary irPic = new IRPictureBoxLibrary();
            try
            {
                irPic.Width = 600;
                irPic.Height = 600;
                irPic.PenLineWidth = 2;
                // When OpenImage returns false, Fill is skipped. The items keep their empty
                // content, and irPic is still disposed by the finally.
                if (irPic.OpenImage(path))
                {
                    Fill(irPic, path, ir, vis, info, table, fuse);
                }
            }
            finally
            {
                // Every item holds its own copy of what it shows, so the image is released here.
                irPic.Dispose();
            }
            // Called by hand with null arguments once components holds all six keys, so the
            // current check states are applied to the new items. The handler ignores sender and e.
            chk_Changed(null, null);
            // Laid out at once, so the writers can render the items of a page that was never shown.
            System.Windows.Size size = new System.Windows.Size(canvas.Width + 160, canvas.Height);
            // The size is the canvas size widened by 160 units. Measure and Arrange run in that
            // order, as WPF layout requires.
            Measure(size);
            Arrange(new Rect(size));
        }

        /// <summary>
        /// 用打开的图片填写各组件
        /// </summary>
        private void Fill(IRPictureBoxLibrary irPic, string path, ReportIRImage ir, ReportVisImage vis, IrImageInfo info, ListView table, ReportFuseImage fuse)
        {
            // Maps the global unit text to the library's unit. Anything other than "K" or "°F",
            // including an unset value, falls to Celsius. The labels below append Common.TempUnit
            // as their suffix.
            switch (Common.TempUnit)
            {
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
            irPic.ShowTemp = Common.ShowTemp;
            irPic.ShowDefaulGlobal = true;
            irPic.ShowRectMaxTemp = Common.ShowMaxTemp;
            irPic.ShowRectMinTemp = Common.ShowMinTemp;
            var library = irPic.IRImageLibrary;
            // Read once because both draws below, the IR item and the fusion item, are cut with
            // Common.CutIRImage to these same dimensions.
            int irWidth = irPic.IrImage.Width;
            int irHeight = irPic.IrImage.Height;

            // The first draw uses show type 0 with every measurement object drawn. Fill later
            // switches irPic to type 2 with no objects for the fusion image. The two draws must
            // stay in this order because they share irPic's settings.
            irPic.ImageShowType = 0;
            irPic.ShowIrObjType = IRObjShowType.All;
            // The clone goes to CutIRImage, and ToSource disposes the bitmap that CutIRImage
            // returns. The library keeps its own drawn image.
            ir.IRImg.Source = ToSource(Common.CutIRImage((Bitmap)irPic.GetIRDrawImage().Clone(), irWidth, irHeight));
            // One decimal and the unit suffix. For example, if GetTemp returns 36.27 and the unit
            // is "°C", the label reads 36.3°C. info reuses these label contents for its max and
            // min lines.
            ir.lblMax.Content = Common.GetTemp(library.RectMaxTemp).ToString("0.0") + Common.TempUnit;
            ir.lblMin.Content = Common.GetTemp(library.RectMinTemp).ToString("0.0") + Common.TempUnit;
            ir.color.Width = 16;
            // The palette bar is 16 units wide, and its gradient is built from the library's
            // colour table by PaletteBrush.
            ir.color.Background = PaletteBrush(library.ColorArray);

            // The visible photo is optional. Without one, the visible item keeps no image.
            if (irPic.VisibleImage != null)
            {
                vis.VisImg.Source = ToSource((Bitmap)irPic.VisibleImage.Clone());
            }

            // The formatted save time is split on spaces. The first part is shown as the date and
            // the second as the hour. A value with no space leaves the hour as "---".
            string[] time = Common.GetTime(library.FilePara.Save_Time).Split(' ');
            info.FileName = Caption("rpt_FileName") + System.IO.Path.GetFileName(path);
            info.DataSaveTime = Caption("rpt_SaveDate") + time[0];
            info.HourSaveTime = Caption("rpt_SaveHour") + (time.Length > 1 ? time[1] : "---");
            info.MaxTemp = Caption("rpt_MaxTemp") + ir.lblMax.Content;
            info.MinTemp = Caption("rpt_MinTemp") + ir.lblMin.Content;
            // The header stores emissivity in hundredths, so a stored 95 prints as 0.95.
            info.Emiss = Caption("rpt_Emiss") + (library.IRHeader.Emiss / 100f);
            // A stored zero ambient temperature or humidity is printed as "-" instead of a
            // converted value.
            info.Ambient = Caption("rpt_Ambient") + (library.IRHeader.Env == 0 ? "-" : Common.GetTemp(library.IRHeader.Env).ToString("0.0") + Common.TempUnit);
            info.Ref = Caption("rpt_RefTemp") + Common.GetTemp(library.IRHeader.Ref_Temp).ToString("0.0") + Common.TempUnit;
            info.Humd = Caption("rpt_Hum") + (library.IRHeader.Humid == 0 ? "-" : library.IRHeader.Humid + "%");
            info.Distance = Caption("rpt_Distance") + Common.GetLength(library.IrParaSetupAll().Dist).ToString("0.0") + Common.LengthUnit;

            // One row per object, grouped in the order P, L, D, R. Each group is sorted by Index
            // inside AddRows, and the list is bound as the table's ItemsSource.
            List<string[]> rows = new List<string[]>();
            AddRows(rows, "P", irPic.ListPoint);
            AddRows(rows, "L", irPic.ListLine);
            AddRows(rows, "D", irPic.ListPointToPoint);
            AddRows(rows, "R", irPic.ListRect);
            table.ItemsSource = rows;

            // Second draw for the fusion item, after the IR item has already been built from the
            // first draw's settings.
            irPic.ImageShowType = 2;
            irPic.ShowIrObjType = IRObjShowType.None;
            irPic.IrTransparency = 125;
            fuse.VisImg.Source = ToSource(Common.CutIRImage((Bitmap)irPic.GetIRDrawImage().Clone(), irWidth, irHeight));
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment
        {
            // Write-only. The report list sets it after construction to restore a saved or current
            // comment.
            set { commentControl.txtComment.Text = value; }
        }

        /// <summary>
        /// 把组件放入设计器：保存的位置优先，否则用默认位置
        /// </summary>
        private void AddItem(int key, FrameworkElement content, Dictionary<int, Rect> coords)
        {
            // The default is taken first. A saved rectangle replaces it only when its key is
            // present and both its width and height are positive. For example, a saved
            // Rect(0,0,0,0) for key 3 falls back to (20,250,275,270).
            Rect rect = defaultRect[key];
            if (coords != null && coords.ContainsKey(key) && coords[key].Width > 0 && coords[key].Height > 0)
            {
                rect = coords[key];
            }
            // Size and canvas position are set on the content before it is wrapped. GetCoordinate
            // later reads the position from the component and the size from the content.
            content.Width = rect.Width;
            content.Height = rect.Height;
            Canvas.SetLeft(content, rect.X);
            Canvas.SetTop(content, rect.Y);
            DesignerComponent component = new DesignerComponent(content);
            component.CanMove = true;
            component.CanHResize = true;
            component.CanVResize = true;
            // Keyed 1..6 in the same order as the chk_* boxes in chk_Changed. GetCoordinate writes
            // the layout out under the same keys.
            components[key] = component;
            designer.Add(component);
        }

        /// <summary>
        /// 测温对象表：列同 PDF 的对象表，每个点、线、两点线与矩形一行（由 Fill 填写）
        /// </summary>
        private ListView ObjectTable()
        {
            // Each column binds by index into the string[] rows built by AddRows. The header order
            // here must match the array order there.
            GridView view = new GridView();
            string[] headers = { "rpt_No", "rpt_MaxTemp", "rpt_MinTemp", "rpt_AvgTemp", "rpt_Emiss", "rpt_RefTemp", "rpt_Hum", "rpt_Distance" };
            for (int i = 0; i < headers.Length; i++)
            {
                // TryFindResource returns null for a missing key, which leaves that column header
                // blank.
                view.Columns.Add(new GridViewColumn() { Header = TryFindResource(headers[i]), DisplayMemberBinding = new Binding("[" + i + "]") });
            }
            return new ListView() { View = view, Background = System.Windows.Media.Brushes.White };
        }

        /// <summary>
        /// Copies the library's list before sorting, so the object order inside irPic is left as it
        /// was.
        /// </summary>
        private static void AddRows<T>(List<string[]> rows, string letter, List<T> list) where T : IRDrawBaseObj
        {
            List<T> sorted = new List<T>(list);
            // Sorting by Index makes objects with indexes 3, 1, 2 become rows P 1, P 2, P 3. Their
            // letter comes from the caller.
            sorted.Sort((a, b) => a.Index.CompareTo(b.Index));
            foreach (T obj in sorted)
            {
                rows.Add(new string[]
                {
                    letter + " " + obj.Index,
                    Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0") + Common.TempUnit,
                    Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0") + Common.TempUnit,
                    Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0") + Common.TempUnit,
                    obj.Tempobj.Eess.ToString("0.0#"),
                    Common.GetTemp(obj.Tempobj.Reflec).ToString("0.0") + Common.TempUnit,
                    obj.Tempobj.Humid == 0 ? "-" : obj.Tempobj.Humid.ToString("F0") + "%",
                    Common.GetLength(obj.Tempobj.Dist).ToString("0.0") + Common.LengthUnit
                });
            }
        }

        /// <summary>
        /// 调色板色条：索引 255 （高温端）在上
        /// </summary>
        private static System.Windows.Media.Brush PaletteBrush(int[,] colorArray)
        {
            // The gradient runs vertically, from offset 0 at the top to 1 at the bottom.
            LinearGradientBrush brush = new LinearGradientBrush() { StartPoint = new System.Windows.Point(0, 0), EndPoint = new System.Windows.Point(0, 1) };
            int count = colorArray.GetLength(0);
            for (int i = 0; i < count; i++)
            {
                // Walks the colour table backwards so the last row lands at the top. With 256
                // rows, i = 0 takes row 255 at offset 0 and i = 255 takes row 0 at offset 1. A
                // single row gets offset 0, which avoids dividing by zero.
                int c = count - 1 - i;
                brush.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromRgb((byte)colorArray[c, 0], (byte)colorArray[c, 1], (byte)colorArray[c, 2]), count > 1 ? i / (count - 1.0) : 0));
            }
            return brush;
        }

        private static ImageSource ToSource(Bitmap bitmap)
        {
            // A null bitmap gives a null source, so the target image shows nothing.
            if (bitmap == null)
            {
                return null;
            }
            // The GDI bitmap is disposed as soon as Common.ToBitmapSource has made the WPF source
            // from it.
            using (bitmap)
            {
                return Common.ToBitmapSource(bitmap);
            }
        }

        private string Caption(string key)
        {
            // A missing resource gives null, and the result is just ": ".
            return (TryFindResource(key) as string) + ": ";
        }

        /// <summary>
        /// 勾选框显示或隐藏对应组件
        /// </summary>
        private void chk_Changed(object sender, RoutedEventArgs e)
        {
            // Box i matches component key i+1. The null and ContainsKey checks let the handler run
            // before the boxes or the items exist.
            CheckBox[] boxes = { chk_IR, chk_VL, chk_INF, chk_Comment, chk_Data, chk_Fuse };
            for (int i = 0; i < boxes.Length; i++)
            {
                if (boxes[i] != null && components.ContainsKey(i + 1))
                {
                    // An indeterminate (null) check state counts as unchecked and collapses the
                    // item.
                    components[i + 1].Visibility = boxes[i].IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        private void btn_Delete_Click(object sender, RoutedEventArgs e)
        {
            Delete?.Invoke(this);
        }

        /// <summary>
        /// 按当前组件位置与大小填写 coordinate，键 1..6 全部填写
        /// </summary>
        public void GetCoordinate()
        {
            // Rebuilt from scratch on every call, so stale keys never survive.
            coordinate.Clear();
            foreach (KeyValuePair<int, DesignerComponent> item in components)
            {
                FrameworkElement content = item.Value.Content as FrameworkElement;
                // Canvas.GetLeft and GetTop return NaN when no position is set on the component.
                // NaN is written as 0.
                double left = Canvas.GetLeft(item.Value);
                double top = Canvas.GetTop(item.Value);
                coordinate[item.Key] = new Rect(double.IsNaN(left) ? 0 : left, double.IsNaN(top) ? 0 : top, content.Width, content.Height);
            }
            // Any key missing from components gets its default. After Dispose, every key comes
            // back as its default. The save code indexes a six-slot array by key - 1 and relies on
            // all of 1..6 being present.
            foreach (KeyValuePair<int, Rect> item in defaultRect)
            {
                if (!coordinate.ContainsKey(item.Key))
                {
                    coordinate[item.Key] = item.Value;
                }
            }
        }

        /// <summary>
        /// 页面从报告中删除时释放
        /// </summary>
        public void DeleteEvent()
        {
            // Called by the report list when the page is removed or replaced. It does no more than
            // Dispose.
            Dispose();
        }

        /// <summary>
        /// 释放页面内容
        /// </summary>
        public void Dispose()
        {
            // Removes every item from the designer and empties the key map. After this call,
            // chk_Changed changes nothing and GetCoordinate returns only defaults.
            designer.Clear();
            components.Clear();
        }
    }
}
