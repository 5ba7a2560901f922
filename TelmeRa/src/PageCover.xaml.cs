/*
 * Code-behind for a page where the user lays out a report cover and exports it as a PDF. The
 * constructor puts a default logo and four text boxes on a WPFDesigner surface, then fills the
 * font list. Dragging a palette label onto the canvas adds more images or text boxes. Clicking an
 * element makes it current, and the toolbar edits that element. Export walks the designer's
 * components, copies each image's and text box's position, size and styling into a PDFCover, and
 * writes and opens the PDF. The current text box and selected image are shared between the click
 * handlers and the toolbar handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DesignerComponent = WPFDesigner.DesignerComponent;
namespace TelmeRa
{
    #region 继承Pagex
    public partial class PageCover : System.Windows.Controls.Page
    {

        /// <summary>
        /// Surface that holds every movable element; export and delete both enumerate it, so
        /// anything not added here is neither exported nor deletable.
        /// </summary>
        public WPFDesigner.Designer designer = new WPFDesigner.Designer();
        /// <summary>
        /// Image last clicked on the canvas; btnAdd_Click replaces its picture. It stays null until
        /// an image is clicked.
        /// </summary>
        public System.Windows.Controls.Image SelectImage=null;
        /// <summary>
        /// Text box last clicked; every font, style and alignment handler edits it, and all of them
        /// do nothing while it is null.
        /// </summary>
        public System.Windows.Controls.TextBox currentTextBox = null;
        

        public PageCover()
        {
            InitializeComponent();
            // The designer must be on the canvas before PageInit adds components to it.
            canvas.Children.Add(designer);
            PageInit();

            // The registry font table is read once and cached in Common.FontInfo, so later pages
            // reuse it.
            if (Common.FontInfo == null)
                Common.FontInfo = ReadFontInformation();
            #region 设置字体

            System.Drawing.Text.InstalledFontCollection installedFonts = new System.Drawing.Text.InstalledFontCollection();
            // A family is offered only if its name is a key of the registry table, meaning it has
            // a plain TrueType file, and only if System.Drawing can create a 20-point font from
            // it. Any exception skips that family without stopping the loop.
            foreach (System.Drawing.FontFamily item in installedFonts.Families)
            {
                try
                {
                    if (Common.FontInfo.ContainsKey(item.Name))
                    {
                        Font myfont = new System.Drawing.Font(item.Name,20);
                        myfont.Dispose();
                     
                        cbo_font.Items.Add(item.Name);
                    }
                }
                catch { }
            }
            #endregion
        }

        /// <summary>
        /// 获取系统字体
        /// </summary>
        /// <returns></returns>
        private SortedDictionary<string, string> ReadFontInformation()
        {
            // Maps a display name to its .TTF file name. Because the dictionary is sorted, later
            // lookups and listing follow name order, and a repeated name keeps the last file seen.
            SortedDictionary<string, string> fontInfo = new SortedDictionary<string, string>();
            var localMachine = Microsoft.Win32.Registry.LocalMachine;
            var fonts = localMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Fonts", false);
            var valueNames = fonts.GetValueNames();
            foreach (var item in valueNames)
            {
                //图片型PDF只读取TTF格式的字体
                var font = fonts.GetValue(item).ToString();
                // Only values whose file name ends in .TTF are kept; other formats are skipped.
                if (font.Substring(font.Length - 4).ToUpper() != ".TTF")
                    continue;

                // Values that hold a full path with a drive letter, such as a second and third
                // character of ":\", are skipped, so only bare file names are kept.
                if (font.Substring(1, 2).ToUpper() == ":\\")
                    continue;
                else
                {
                    // Registry value names carry an 11-character suffix such as " (TrueType)"; for
                    // example "Arial (TrueType)" (16 chars) becomes "Arial". Names of 12
                    // characters or fewer are ignored.
                    if (item.Length > 12)
                    {
                        var s = item.Substring(0, item.Length - 11);
                        fontInfo[s] = font;
                    }
                }
            }
            fonts.Close();
            return fontInfo;
        }


        // 拖动panel
        private void btn_DragIR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Label lbl = sender as System.Windows.Controls.Label;
            // The label's name picks the kind of element to create. The ControlType is carried
            // under the "define" format, which canvas_Drop reads back.
            switch (lbl.Name)
            {
                case "btn_Logo":
                    System.Windows.DragDrop.DoDragDrop(lbl, new System.Windows.DataObject("define", ControlType.Image), DragDropEffects.All);
                    break;

                case "btn_Txt":
                    System.Windows.DragDrop.DoDragDrop(lbl, new System.Windows.DataObject("define", ControlType.TextBox), DragDropEffects.All);
                    break;
            }
        }




        /// <summary>
        /// Builds the default cover: a 150x100 logo at (10,20) and four 582-wide text boxes at tops
        /// 130, 350, 700 and 730. Their text comes from the resources rpt_cover1 to rpt_cover4.
        /// Each element is wrapped in a movable, resizable DesignerComponent.
        /// </summary>
        public void PageInit()
        {
            System.Windows.Controls.Image img = new System.Windows.Controls.Image();
            System.Windows.Media.Imaging.BitmapImage bm = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Resource/rptVL2.png"));
            img.Source = bm;
            img.Width = 150;
            img.Height = 100;
            img.SetValue(Canvas.TopProperty, (double)20);
            img.SetValue(Canvas.LeftProperty, (double)10);
            // The click handler makes this image the target of btnAdd_Click and shows it in the
            // preview.
            img.MouseLeftButtonDown += new MouseButtonEventHandler(img_MouseLeftButtonDown);
            DesignerComponent comp = new DesignerComponent(img);
            comp.CanVResize = true;
            comp.CanHResize = true;
            comp.CanMove = true;
            designer.Add(comp);

            System.Windows.Controls.TextBox text1 = new System.Windows.Controls.TextBox();
            text1.Style = this.FindResource("ReportTextBoxStyle") as Style;
            // Preview (tunnelling) is used so the box is made current before the TextBox itself
            // handles the click.
            text1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(text_PreviewMouseLeftButtonDown);
            text1.Width = 582;
            text1.FontFamily = new System.Windows.Media.FontFamily("Arial");
            text1.AcceptsReturn = true;
            text1.MaxLength = 500;
            text1.Text = this.FindResource("rpt_cover1").ToString();
            text1.TextWrapping = TextWrapping.Wrap;
            text1.SetValue(Canvas.TopProperty, (double)130);
            text1.SetValue(Canvas.LeftProperty, (double)10);

            //text2
            System.Windows.Controls.TextBox text2 = new System.Windows.Controls.TextBox();
            text2.Style = this.FindResource("ReportTextBoxStyle") as Style;
            text2.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(text_PreviewMouseLeftButtonDown);
            text2.Width = 582;
            text2.AcceptsReturn = true;
            text2.MaxLength = 500;
            text2.FontSize = 20;
            text2.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            text2.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            text2.FontFamily = new System.Windows.Media.FontFamily("Arial");
            text2.Text = this.FindResource("rpt_cover2").ToString();
            text2.TextWrapping = TextWrapping.Wrap;
            text2.SetValue(Canvas.TopProperty, (double)350);
            text2.SetValue(Canvas.LeftProperty, (double)10);

            //text3
            System.Windows.Controls.TextBox text3 = new System.Windows.Controls.TextBox();
            text3.Style = this.FindResource("ReportTextBoxStyle") as Style;
            text3.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(text_PreviewMouseLeftButtonDown);
            text3.Width = 582;
            text3.AcceptsReturn = true;
            text3.MaxLength = 500;
            text3.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            text3.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            text3.FontFamily = new System.Windows.Media.FontFamily("Arial");
            text3.Text = this.FindResource("rpt_cover3").ToString();
            text3.TextWrapping = TextWrapping.Wrap;
            text3.SetValue(Canvas.TopProperty, (double)700);
            text3.SetValue(Canvas.LeftProperty, (double)10);

            //text4
            System.Windows.Controls.TextBox text4 = new System.Windows.Controls.TextBox();
            text4.Style = this.FindResource("ReportTextBoxStyle") as Style;
            text4.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(text_PreviewMouseLeftButtonDown);
            text4.Width = 582;
            text4.AcceptsReturn = true;
            text4.MaxLength = 500;
            text4.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            text4.VerticalContentAlignment = System.Windows.VerticalAlignment.Top;
            text4.FontFamily = new System.Windows.Media.FontFamily("Arial");
            // The date is stamped when the page is built, as in 2024/03/05 for yyyy/MM/dd, and is
            // not refreshed afterwards.
            text4.Text = this.FindResource("rpt_cover4").ToString() + " " +System.DateTime.Now.ToString("yyyy/MM/dd");
            text4.TextWrapping = TextWrapping.Wrap;
            text4.SetValue(Canvas.TopProperty, (double)730);
            text4.SetValue(Canvas.LeftProperty, (double)10);
            
            DesignerComponent comp1 = new DesignerComponent(text1);
            comp1.CanVResize = true;
            comp1.CanHResize = true;
            comp1.CanMove = true;
            designer.Add(comp1);


            DesignerComponent comp2 = new DesignerComponent(text2);
            comp2.CanVResize = true;
            comp2.CanHResize = true;
            comp2.CanMove = true;
            designer.Add(comp2);

            DesignerComponent comp3 = new DesignerComponent(text3);
            comp3.CanVResize = true;
            comp3.CanHResize = true;
            comp3.CanMove = true;
            designer.Add(comp3);

            DesignerComponent comp4 = new DesignerComponent(text4);
            comp4.CanVResize = true;
            comp4.CanHResize = true;
            comp4.CanMove = true;
            designer.Add(comp4);

        }

        /// <summary>
        /// Shows the font panel, makes the clicked box current, then sets each toolbar control to
        /// match the box.
        /// </summary>
        public void text_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StackFont.Visibility = Visibility.Visible;
            StackImg.Visibility = Visibility.Collapsed;
            System.Windows.Controls.TextBox text = sender as System.Windows.Controls.TextBox;
             // This must be assigned before the controls are synced. Setting IsChecked or
             // SelectedItem raises their Checked and SelectionChanged handlers, which write to
             // currentTextBox. With the new box already current, they write its own values back to
             // it instead of changing the previously selected box.
             currentTextBox = text;
            // The size list is indexed by size minus 10, so a 20-point box selects index 10.
            cbo_fontSize.SelectedIndex = (int)text.FontSize - 10;
            string fontfamilyName = text.FontFamily.ToString();
            // The family name is matched against the names added in the constructor. A family not
            // in the list, such as one created by name elsewhere, leaves no match.
            cbo_font.SelectedItem = fontfamilyName;

            if (currentTextBox.FontWeight == System.Windows.FontWeights.Bold)
            {
                chk_Bold.IsChecked = true;
            }
            else
            {
                chk_Bold.IsChecked = false;
            }
            if (currentTextBox.FontStyle == System.Windows.FontStyles.Italic)
            {
                chk_Italic.IsChecked = true;
            }
            else
            {
                chk_Italic.IsChecked = false;
            }
            bool underlined = false;
            // Any decoration located at Underline counts. Other decorations such as strikethrough
            // are ignored.
            foreach (TextDecoration td in currentTextBox.TextDecorations)
            {
                switch (td.Location)
                {
                    case System.Windows.TextDecorationLocation.Underline:
                        underlined = true;
                        break;
                }
            }
            chk_Under.IsChecked = underlined;
            // Only Left, Center and Right light a button. Stretch or Justify-like values leave the
            // previous toggle state as it was.
            switch (text.HorizontalContentAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    btn_AlignmentLeft.IsChecked = true;
                    break;
                case System.Windows.HorizontalAlignment.Center:
                    btn_AlignmentCenter.IsChecked = true;
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    btn_AlignmentRight.IsChecked = true;
                    break;
            }
        }

        private void canvas_Drop(object sender, System.Windows.DragEventArgs e)
        {           
            object data = e.Data.GetData("define");
            // The drop point is measured relative to the designer, so it can be used directly as
            // Canvas.Left and Canvas.Top for the new element.
            System.Windows.Point point = e.GetPosition(designer);
            // Drops that do not carry the "define" format, such as files from Explorer, are
            // ignored.
            if (data != null)
            {
                switch ((ControlType)data)
                {
                    case ControlType.Image:
                        // A dropped image gets the default logo and no fixed size, unlike the one
                        // built in PageInit. Its size comes from the bitmap itself.
                        System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                        System.Windows.Media.Imaging.BitmapImage bm = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/Resource/rptVL2.png"));
                        img.Source = bm;
                        img.Focusable = true;
                        img.SetValue(Canvas.TopProperty, point.Y);
                        img.SetValue(Canvas.LeftProperty, point.X);
                        img.MouseLeftButtonDown += new MouseButtonEventHandler(img_MouseLeftButtonDown);
                        DesignerComponent comp = new DesignerComponent(img);
                        comp.CanMove = true;
                        comp.CanHResize = true;
                        comp.CanVResize = true;
                        designer.Add(comp);
                        break;
                    case ControlType.TextBox:
                        System.Windows.Controls.TextBox text = new System.Windows.Controls.TextBox();
                        text.AcceptsReturn = true;
                        text.MaxLength = 500;
                        text.Style = this.FindResource("ReportTextBoxStyle") as Style;
                        text.TextWrapping = TextWrapping.Wrap;
                        text.SetValue(Canvas.TopProperty, point.Y);
                        text.SetValue(Canvas.LeftProperty, point.X);
                        text.FontFamily = new System.Windows.Media.FontFamily("Arial");
                        text.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(text_PreviewMouseLeftButtonDown);
                        DesignerComponent comp2 = new DesignerComponent(text);
                        comp2.CanMove = true;
                        comp2.CanHResize = true;
                        comp2.CanVResize = true;
                        designer.Add(comp2);
                        break;
                }
            }
        }

        //选择图片
        public void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swaps the toolbar to the image panel and mirrors the clicked picture in the rptLogo
            // preview.
            StackFont.Visibility = Visibility.Collapsed;
            StackImg.Visibility = Visibility.Visible;
            System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
            SelectImage = img;
            rptLogo.Source = img.Source;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {

            System.Windows.Forms.OpenFileDialog objOfdlg = new System.Windows.Forms.OpenFileDialog();
            objOfdlg.Filter = "*.jpg;*.png|*.jpg;*.png";
            objOfdlg.Title = "select a photo";
            if (objOfdlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The picked file is converted twice, once for the preview and once for the
                // selected image. The System.Drawing image is disposed only after both
                // conversions.
                System.Drawing.Image img = System.Drawing.Image.FromFile(objOfdlg.FileName);
                rptLogo.Source = Common.ToBitmapSource((Bitmap)img);
                // With no image selected, only the preview changes and nothing on the cover is
                // replaced.
                if (SelectImage != null)
                {
                    SelectImage.Source = Common.ToBitmapSource((Bitmap)img);
                }
                img.Dispose();
            }
        }

    #region pdf
        //导出pdf文件
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            PDFCover cover = new PDFCover();
            // Components are exported in the designer's enumeration order. Only Image and TextBox
            // contents are mapped; any other content type is skipped.
            IEnumerator<DesignerComponent> enumerator = designer.GetEnumerator();
            while (enumerator.MoveNext())
            {
                object obj = enumerator.Current.Content;
                Type type = obj.GetType();
                if (type == typeof(System.Windows.Controls.Image))
                {
                    
                        ImageObj imageobj = new ImageObj();
                        System.Windows.Controls.Image image = (System.Windows.Controls.Image)obj;
                    // Position comes from the attached Canvas properties and size from ActualWidth
                    // and ActualHeight, so the layout as currently rendered is exported.
                    imageobj.X = (double)image.GetValue(Canvas.LeftProperty);
                    imageobj.Y = (double)image.GetValue(Canvas.TopProperty);
                    imageobj.Height = image.ActualHeight;
                    imageobj.Width = image.ActualWidth;
                    // The displayed ImageSource is converted back to a System.Drawing bitmap for
                    // the PDF writer.
                    imageobj.Image = (Bitmap)Common.ImageSourceToImage(image.Source);
                    cover.ObjCollect.Add(imageobj);

                }
                
                if (type == typeof(System.Windows.Controls.TextBox))
                {
                    
                        TextBoxObj textObj = new TextBoxObj();
                        System.Windows.Controls.TextBox textbox = (System.Windows.Controls.TextBox)obj;
                        textObj.X = Canvas.GetLeft(textbox);
                        textObj.Y = Canvas.GetTop(textbox);
                        textObj.Width = textbox.ActualWidth;
                        textObj.Height = textbox.ActualHeight;
                        textObj.Text = textbox.Text;
                        textObj.FontSize = textbox.FontSize;
                        // The family is stored by its name string, the same form used to match
                        // cbo_font items.
                        textObj.FontName = textbox.FontFamily.ToString();
                        textObj.IsBold = textbox.FontWeight == System.Windows.FontWeights.Bold;
                        textObj.IsItalic = textbox.FontStyle == System.Windows.FontStyles.Italic;
                        textObj.IsUnderLine = textbox.TextDecorations.Any(d => d.Location == System.Windows.TextDecorationLocation.Underline);
                        // Alignment is passed as the enum's integer value: Left 0, Center 1, Right
                        // 2, Stretch 3.
                        textObj.HorizontalAlignment = (int)textbox.HorizontalContentAlignment;
                        cover.ObjCollect.Add(textObj);
                    
                }
                
            }
            // Written to the program's temporary folder and opened from there, because the working
            // directory (often the install folder) may not be writable.
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Temp\\" + System.IO.Path.GetFileName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
            System.IO.Directory.CreateDirectory(dir);
            // The file name is fixed, so each export overwrites the previous 1.pdf in this folder.
            string file = dir + "\\1.pdf";
            PDFWriter writer = new PDFWriter();
            writer.CreatCoverPDF(cover, file);
            // Opens the PDF through the shell, using whatever program is associated with .pdf
            // files.
            System.Diagnostics.Process.Start(file);
        }
        #endregion

        //选中text后的操作

        private void cbo_font_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (currentTextBox != null && cbo_font.SelectedItem != null)
            {
                string strName = cbo_font.SelectedItem.ToString();
                // A new FontFamily is built from the selected name; the list holds only names that
                // passed the constructor's checks.
                currentTextBox.FontFamily = new System.Windows.Media.FontFamily(strName);

            }
        }

        private void cbo_fontSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (currentTextBox != null)
            {
                // Items are ComboBoxItems whose content is the size text. int.Parse turns, for
                // example, "14" into 14.
                string fontSize = (cbo_fontSize.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString();
                currentTextBox.FontSize = int.Parse(fontSize);
              
            }
        }

        private void chk_Italic_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.FontStyle = FontStyles.Italic;
            }
        }

        private void chk_Italic_Unchecked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.FontStyle = FontStyles.Normal;
            }
        }

        private void chk_Bold_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.FontWeight = System.Windows.FontWeights.Bold;
            }
        }

        private void chk_Bold_Unchecked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.FontWeight = System.Windows.FontWeights.Normal;
            }
        }

        private void Chk_Under_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                // Replaces any existing decorations with just an underline, and the Unchecked
                // handler clears all of them. This keeps export's Underline test in step with the
                // checkbox.
                currentTextBox.TextDecorations = System.Windows.TextDecorations.Underline;
            }
        }

        private void Chk_Under_Unchecked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.TextDecorations = new System.Windows.TextDecorationCollection();
            }
        }

        /// <summary>
        /// The alignment handlers only act on Checked. Unchecking a button does not reset
        /// alignment; the next button's Checked sets it.
        /// </summary>
        private void btn_AlignmentLeft_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
            }
        }

        private void btn_AlignmentCenter_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            }
        }

        private void btn_AlignmentRight_Checked(object sender, RoutedEventArgs e)
        {
            if (currentTextBox != null)
            {
                currentTextBox.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
            }
        }

      
        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Console.WriteLine("canvas_MouseLeftButtonDown");           
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            System.Console.WriteLine("Grid_PreviewKeyDown");  
        }

        /// <summary>
        /// Deletes the first selected component found and then stops, so one click removes at most
        /// one element.
        /// </summary>
        private void btn_delete_Click(object sender, RoutedEventArgs e)
        {
            IEnumerator<DesignerComponent> enumerator = designer.GetEnumerator();
            while (enumerator.MoveNext())
                if (enumerator.Current.IsSelected)
                {
                    designer.Remove(enumerator.Current);
                    break;
                }
        }


     
    }
        #endregion

}
