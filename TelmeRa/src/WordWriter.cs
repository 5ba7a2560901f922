/*
 * Builds an RTF report with iTextSharp's RtfWriter2 from a MainWindow's page list. The first entry
 * becomes a cover page rebuilt from the WPF controls on its designer. Each later image gets its
 * own page with the IR picture, the visible picture, an info table, a comment and a measurement
 * table, each included when that page's checkbox is ticked. CreatRTF drives the work: it reads WPF
 * controls, so it runs each page inside MainWindow's Dispatcher, and it reports progress through
 * progressDelegate. Every insert method writes to the shared doc field. The two table methods also
 * read irbox, IRHeader, FilePara and IRParaSetup, which CreatRTF loads for the current image
 * before it calls them.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;

using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.rtf;

using System.Threading;
using IRImageView;
namespace TelmeRa
{
    /// <summary>
    /// Holds the fonts, the open document and the per-image state that the insert methods share, so
    /// a single instance should build only one document at a time.
    /// </summary>
    public class WordWriter
    {
        /// <summary>
        /// The default font for the UI language: simsun.ttf when Languages.Type is "zh-CN",
        /// otherwise arial.ttf; GetFont falls back to it.
        /// </summary>
        public BaseFont baseFontSub;
        /// <summary>
        /// Wraps baseFontSub at the default size and is used for every heading label in the tables
        /// and the comment line.
        /// </summary>
        public Font baseFont;
        public BaseFont fontArial;
        /// <summary>
        /// Always loaded from simsun.ttf, whatever the language; GetFont returns it for any text
        /// containing CJK ideographs.
        /// </summary>
        public BaseFont fontSimsun;
        /// <summary>
        /// Recreated for every report page in CreatRTF and left open until that page's delegate
        /// ends; InsertTableInfo and InsertTableObject read their temperatures and marker lists
        /// from it.
        /// </summary>
        public IRImageView.IRPictureBoxLibrary irbox;
        public string Path;
        /// <summary>
        /// These three are filled from irbox right after an image is opened, and InsertTableInfo
        /// reads them, so they must be set before that call.
        /// </summary>
        private IRMeterLibrary.IR160struct._IR_Para_Setup IRParaSetup;
        private IRMeterLibrary.IR160struct.IR_Header_t IRHeader;
        private IRMeterLibrary.IR160struct.File_Para_t FilePara;

        /// <summary>
        /// Set by CreatRTF and CreatCoverRTF; the insert methods add to this field, not to a
        /// document passed in, so they only work after one of those has run.
        /// </summary>
        public Document doc;
        /// <summary>
        /// Called with (current page, total pages); the total is lstImgList.Count, which counts the
        /// cover as page 1.
        /// </summary>
        public ProgressDelegate progressDelegate;

        /// <summary>
        /// Heading labels for the info table, the measurement table and the comment line; each
        /// starts empty, so a heading prints blank until something assigns it.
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
        /// Loads the TrueType files from the font folder under the application's startup directory
        /// with IDENTITY_H encoding and embedding on; if a file is missing, CreateFont throws and
        /// the constructor fails.
        /// </summary>
        public WordWriter()
        {
            if (Languages.Type == "zh-CN")
            {
                baseFontSub = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + @"\font\simsun.ttf", BaseFont.IDENTITY_H, true);
                baseFont = new Font(baseFontSub);
                fontArial = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + @"\font\arial.ttf", BaseFont.IDENTITY_H, true);
                fontSimsun = baseFontSub;
            }
            else
            {
                // In the non-Chinese branch fontArial is the same BaseFont object as baseFontSub,
                // taken back out of the wrapping Font.
                baseFontSub = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + @"\font\arial.ttf", BaseFont.IDENTITY_H, true);
                baseFont = new Font(baseFontSub);
                fontArial = baseFont.BaseFont;
                fontSimsun = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + @"\font\simsun.ttf", BaseFont.IDENTITY_H, true);
            }
        }

        /// <summary>
        /// Writes the whole report to SavePath. Any exception is shown in a message box and
        /// progress is pushed to the total, so a progress display can finish; the file stream is
        /// closed in every case.
        /// </summary>
        public void CreatRTF(MainWindow mainWindow, string SavePath)
        {
            FileStream fileStream = null;
            try
            {
                #region Create File
                // A4 page with 50-point margins on every side.
                Document doc = new Document(PageSize.A4, 50, 50, 50, 50);
                this.doc = doc;

                RtfWriter2 writerRtf = null;

                // Document.Close flushes the stream but does not close it, so it is closed below.
                fileStream = new FileStream(SavePath, FileMode.Create);
                writerRtf = RtfWriter2.GetInstance(doc, fileStream);
                // The cache style value is passed through to RtfWriter2's document settings as it
                // stands.
                writerRtf.GetDocumentSettings().SetDataCacheStyle(1);
                doc.Open();

                // The first page starts with an empty paragraph before the cover content is added.
                doc.NewPage();
                doc.Add(new Paragraph(""));
                int pageNum = 1;

                // Dispatcher.Invoke runs the delegate synchronously on MainWindow's UI thread,
                // which the WPF controls read below require; this method therefore must not itself
                // run on that thread while the UI thread is blocked.
                mainWindow.Dispatcher.Invoke(new Action(delegate
                {

                    // The first entry of lstImgList is the cover: its content must be in
                    // PageContentList and be a PageCover, otherwise the cast gives null and the
                    // enumeration throws into the catch below.
                    PageCover pageCover = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[0]] as PageCover;
                    PDFCover pdfCover = new PDFCover();
                    // Collects the designer's items into a PDFCover first and writes them
                    // afterwards. Only Image and TextBox contents are kept; every other control
                    // type is skipped.
                    var enumerator = pageCover.designer.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var thisobj = enumerator.Current.Content;
                        Type objtype = thisobj.GetType();

                        if (objtype == typeof(System.Windows.Controls.Image))
                        {
                            ImageObj imageObj = new ImageObj();
                            System.Windows.Controls.Image currentImage = thisobj as System.Windows.Controls.Image;
                            // Canvas.Left and Canvas.Top give the position on the designer canvas;
                            // ActualWidth and ActualHeight give the rendered size.
                            imageObj.X = (double)currentImage.GetValue(System.Windows.Controls.Canvas.LeftProperty);
                            imageObj.Y = (double)currentImage.GetValue(System.Windows.Controls.Canvas.TopProperty);
                            imageObj.Height = currentImage.ActualHeight;
                            imageObj.Width = currentImage.ActualWidth;
                            imageObj.Image = (System.Drawing.Bitmap)Common.ImageSourceToImage(currentImage.Source);
                            pdfCover.ObjCollect.Add(imageObj);
                        }
                        if (objtype == typeof(System.Windows.Controls.TextBox))
                        {
                            TextBoxObj textBoxObj = new TextBoxObj();
                            System.Windows.Controls.TextBox textBox = thisobj as System.Windows.Controls.TextBox;
                            textBoxObj.X = System.Windows.Controls.Canvas.GetLeft(textBox);
                            textBoxObj.Y = System.Windows.Controls.Canvas.GetTop(textBox);
                            textBoxObj.Width = textBox.ActualWidth;
                            textBoxObj.Height = textBox.ActualHeight;
                            textBoxObj.Text = textBox.Text;
                            textBoxObj.FontSize = textBox.FontSize;
                            textBoxObj.FontName = textBox.FontFamily.ToString();
                            // WPF alignment enums are cast to int and later passed unchanged to
                            // the cell alignment in InsetText.
                            textBoxObj.VerticalAlignment = (int)textBox.VerticalContentAlignment;
                            textBoxObj.HorizontalAlignment = (int)textBox.HorizontalContentAlignment;
                            if (textBox.FontWeight == System.Windows.FontWeights.Bold)
                                textBoxObj.IsBold = true;
                            if (textBox.FontStyle == System.Windows.FontStyles.Italic)
                                textBoxObj.IsItalic = true;
                            // Only an Underline decoration is kept; other decoration locations,
                            // such as strikethrough, leave the flags unchanged.
                            foreach (TextDecoration td in textBox.TextDecorations)
                            {
                                switch (td.Location)
                                {
                                    case System.Windows.TextDecorationLocation.Underline:
                                        textBoxObj.IsUnderLine = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            pdfCover.ObjCollect.Add(textBoxObj);
                        }
                    }
                    foreach (object obj in pdfCover.ObjCollect)
                    {
                        if (obj.GetType() == typeof(ImageObj))
                        {
                            ImageObj pdfImageObj = obj as ImageObj;
                            // Coordinates and sizes are truncated to int here, so a width of 120.7
                            // becomes 120.
                            InsertImage(writerRtf, pdfImageObj.Image, (int)pdfImageObj.Width, (int)pdfImageObj.Height, (int)pdfImageObj.X, (int)pdfImageObj.Y);
                        }
                        if (obj.GetType() == typeof(TextBoxObj))
                        {
                            TextBoxObj textBoxObj = obj as TextBoxObj;
                            InsetText(writerRtf, textBoxObj, (int)textBoxObj.Width, (int)textBoxObj.Height, (int)textBoxObj.X, (int)textBoxObj.Y);
                        }
                    }
                    if (progressDelegate != null)
                    {
                        // Reports the cover as page 1 of lstImgList.Count.
                        progressDelegate(1, mainWindow.pagelist.lstImgList.Count);
                    }

                }), null);
                // pageNum tracks i + 1, so the first image page after the cover is reported as
                // page 2.
                pageNum = 2;
                for (int i = 1; i < mainWindow.pagelist.lstImgList.Count; i++)
                {
                    // Each image starts on a new page, opened with an empty paragraph, before its
                    // content is built on the UI thread.
                    doc.NewPage();
                    doc.Add(new Paragraph(""));

                    // The delegate captures the loop variable i, but Invoke returns only after the
                    // delegate has finished, so it always sees the current value.
                    mainWindow.Dispatcher.Invoke(new Action(delegate
                    {
                        PageRpt2 resultSubPage = null;
                        string imgPath = mainWindow.pagelist.lstImgList[i].Path;
                        // The picture box is sized 600×600 and set to draw only external objects
                        // before the image is opened, so the drawn image used below reflects those
                        // settings.
                        irbox = new IRPictureBoxLibrary();
                        irbox.Width = 600;
                        irbox.Height = 600;
                        irbox.PenLineWidth = 2;

                        irbox.OpenImage(imgPath);
                        irbox.ShowIrObjType = IRObjShowType.OnlyExternal;
                        irbox.ImageShowType = 0;
                        // Uses the stored PageRpt2 for this image when one exists; otherwise a new
                        // PageRpt2 built from the image path decides which sections appear.
                        if (mainWindow.pagelist.PageContentList.ContainsKey(mainWindow.pagelist.lstImgList[i]))
                        {
                            resultSubPage = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[i]] as PageRpt2;
                        }
                        else
                        {
                            resultSubPage = new PageRpt2(mainWindow.pagelist.lstImgList[i].Path);
                        }
                        // These values belong to the image just opened and must be read before
                        // InsertTableInfo runs further down.
                        IRParaSetup = irbox.IRImageLibrary.IrParaSetupAll();
                        IRHeader = irbox.IRImageLibrary.IRHeader;
                        FilePara = irbox.IRImageLibrary.FilePara;
                        // A clone of the drawn IR image is passed to makeSmallBitmap with 200,
                        // 200; the result is inserted and then disposed at the end of the
                        // delegate.
                        var irimage = Common.makeSmallBitmap((System.Drawing.Bitmap)irbox.GetIRDrawImage().Clone(), 200, 200);
                        iTextSharp.text.Image irSmall = iTextSharp.text.Image.GetInstance(Common.ImageToBytes(irimage, System.Drawing.Imaging.ImageFormat.Jpeg));
                        irSmall.ScaleToFit(150, 150);

                        var visimage = irbox.VisibleImage != null ? Common.makeSmallBitmap((System.Drawing.Bitmap)irbox.VisibleImage.Clone(), 200, 200) : null;
                        // pageType remembers what was last written: 1 after either picture, then
                        // 3, 4 or 5 after info, comment or data. Because of this, only the first
                        // text section after the pictures gets blank lines. Example: with IR, info
                        // and data ticked, the order is picture, 12 blank lines, info table, then
                        // the data table with no gap.
                        int pageType = 0;
                        if (resultSubPage.chk_IR.IsChecked == true)
                        {
                            pageType = 1;
                            // The IR picture is scaled to fit a 150×150 box.
                            InsertImage(writerRtf, irimage, 150, 150, 120, 120, pageNum);
                        }

                        if (resultSubPage.chk_VL.IsChecked == true)
                        {
                            // pageType becomes 1 even when there is no visible image, so the next
                            // section still gets the blank lines.
                            pageType = 1;
                            if (visimage != null)
                            {
                                InsertImage(writerRtf, visimage, 150, 150, 340, 120, pageNum);
                            }
                        }
                        if (resultSubPage.chk_INF.IsChecked == true)
                        {
                            if (pageType == 1)
                            {
                                AddBlankLines();
                            }
                            pageType = 3;
                            InsertTableInfo(writerRtf, imgPath);
                        }
                        if (resultSubPage.chk_Comment.IsChecked == true)
                        {
                            if (pageType == 1)
                            {
                                AddBlankLines();
                            }
                            pageType = 4;
                            // Scans the designer for controls named PART_COMMENT. The text builds
                            // up across matches and InsertComment runs on each match, so a second
                            // comment control writes both texts again together.
                            var enumerator = resultSubPage.designer.GetEnumerator();
                            string comment = "";
                            while (enumerator.MoveNext())
                            {
                                var thisobj = enumerator.Current.Content;
                                // The content is cast to FrameworkElement to read its Name; a
                                // match is then cast to CommentControl.
                                if ((thisobj as FrameworkElement).Name == "PART_COMMENT")
                                {
                                    var commentControl = thisobj as CommentControl;
                                    comment += commentControl.txtComment.Text.Trim();
                                    InsertComment(comment);
                                }
                            }
                        }
                        if (resultSubPage.chk_Data.IsChecked == true)
                        {
                            if (pageType == 1)
                            {
                                AddBlankLines();
                            }
                            pageType = 5;
                            // Writes the measurement table from irbox's object lists, which are
                            // still loaded for this image at this point.
                            InsertTableObject(writerRtf);
                        }
                        if (progressDelegate != null)
                        {
                            progressDelegate(pageNum, mainWindow.pagelist.lstImgList.Count);
                        }
                        // Both bitmaps came from makeSmallBitmap and are released here; the
                        // picture box closes its image, but the irbox field keeps the instance
                        // until the next page replaces it.
                        irimage.Dispose();
                        if (visimage != null)
                        {
                            visimage.Dispose();
                        }
                        irbox.CloseImage();

                    }), null);
                    Thread.Sleep(10);

                    // Advances to the page number reported for the next image.
                    pageNum++;
                }
                if (progressDelegate != null)
                {
                    // Sends the total as the current page once every page is written.
                    progressDelegate(mainWindow.pagelist.lstImgList.Count, mainWindow.pagelist.lstImgList.Count);
                }
                // Close runs only on the success path; after an exception the document is left
                // open and only the stream is closed in finally.
                doc.Close();

                #endregion
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                if (progressDelegate != null)
                {
                    // Progress is pushed to the total even on failure, so whoever waits for the
                    // last page is released.
                    progressDelegate(mainWindow.pagelist.lstImgList.Count, mainWindow.pagelist.lstImgList.Count);
                }
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Writes a single-page RTF from a PDFCover that has already been built. It uses the same
        /// image and text insertion as CreatRTF's cover, but with no data cache setting, no
        /// Dispatcher and no progress reports.
        /// </summary>
        public void CreatCoverRTF(PDFCover cover, string SavePath)
        {
            Document doc = new Document(PageSize.A4, 50, 50, 50, 50);
            // The insert methods write to this.doc, so it must point at this document before the
            // loop.
            this.doc = doc;

            RtfWriter2 writerRtf = null;
            FileStream fileStream = null;
            try
            {

                fileStream = new FileStream(SavePath, FileMode.Create);
                writerRtf = RtfWriter2.GetInstance(doc, fileStream);

                doc.Open();
                doc.NewPage();
                doc.Add(new Paragraph(""));
                // Objects are written in collection order. An entry that is neither an ImageObj
                // nor a TextBoxObj is skipped, and exact type matching also skips subclasses.
                foreach (object obj in cover.ObjCollect)
                {
                    if (obj.GetType() == typeof(ImageObj))
                    {
                        ImageObj pdfImageObj = obj as ImageObj;
                        InsertImage(writerRtf, pdfImageObj.Image, (int)pdfImageObj.Width, (int)pdfImageObj.Height, (int)pdfImageObj.X, (int)pdfImageObj.Y);
                    }
                    if (obj.GetType() == typeof(TextBoxObj))
                    {
                        TextBoxObj textBoxObj = obj as TextBoxObj;
                        InsetText(writerRtf, textBoxObj, (int)textBoxObj.Width, (int)textBoxObj.Height, (int)textBoxObj.X, (int)textBoxObj.Y);
                    }
                }
                doc.Close();
            }
            catch (Exception err)
            {
                // Errors are only shown to the user; the stream is still closed in finally.
                MessageBox.Show(err.Message);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }


        /// <summary>
        /// Encodes the bitmap as PNG bytes and scales it with ScaleToFit, which keeps the aspect
        /// ratio. For example, a 300×200 image in a 150×150 box becomes 150×100. The image goes
        /// into a one-cell borderless table added at the current flow position of doc.
        /// </summary>
        public void InsertImage(RtfWriter2 writer, System.Drawing.Image img, int width, int height, int x, int y, int pageNum = 1)
        {
            Rectangle page = PageSize.A4;
            float xPage = x;
            float yPage = page.Height - y;
            // Common.ImageToBytes supplies the PNG bytes that iTextSharp.text.Image.GetInstance
            // decodes.
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(Common.ImageToBytes(img, System.Drawing.Imaging.ImageFormat.Png));
            image.ScaleToFit(width, height);

            Cell imageCell = new Cell(image);
            imageCell.HorizontalAlignment = Element.ALIGN_LEFT;
            imageCell.VerticalAlignment = Element.ALIGN_MIDDLE;
            imageCell.BorderWidth = 0;
            iTextSharp.text.Table tableImg = new iTextSharp.text.Table(1);
            tableImg.AddCell(imageCell);
            doc.Add(tableImg);
        }
        /// <summary>
        /// Builds one borderless, single-cell table holding the text. The font comes from GetFont,
        /// the size from the text box and the style from OR-ed flags. For example, bold plus
        /// underline gives Font.BOLD | Font.UNDERLINE.
        /// </summary>
        public void InsetText(RtfWriter2 writer, TextBoxObj TextObj, int width, int height, int x, int y, int pageNum = 1)
        {
            Rectangle page = PageSize.A4;
            float xPage = x;
            float yPage = page.Height - y;
            BaseFont font = null;
            // Chinese text overrides the text box's font name; see GetFont.
            font = GetFont(TextObj.Text, TextObj.FontName);

            int fontStyle = 0;
            if (TextObj.IsBold)
            {
                fontStyle = fontStyle | Font.BOLD;
            }
            if (TextObj.IsItalic)
            {
                fontStyle = fontStyle | Font.ITALIC;
            }
            if (TextObj.IsUnderLine)
            {
                fontStyle = fontStyle | Font.UNDERLINE;
            }
            // The point size is truncated to int, so 14.67 becomes 14.
            Font f = new Font(font, (int)TextObj.FontSize, fontStyle);
            Cell textCell = new Cell(new Paragraph(TextObj.Text, f));
            textCell.HorizontalAlignment = TextObj.HorizontalAlignment;
            textCell.VerticalAlignment = TextObj.VerticalAlignment;
            textCell.BorderWidth = 0;
            iTextSharp.text.Table tableImg = new iTextSharp.text.Table(1);
            tableImg.AddCell(textCell);
            doc.Add(tableImg);
        }
        /// <summary>
        /// Adds twelve paragraphs that each hold a single space; CreatRTF calls this between the
        /// pictures and the first text section that follows them.
        /// </summary>
        public void AddBlankLines()
        {
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));
        }
        /// <summary>
        /// Writes one paragraph: the strComment label in baseFont, followed by the comment text in
        /// a font chosen for its content, so Chinese comments use simsun.ttf.
        /// </summary>
        public void InsertComment(string comment)
        {
            Paragraph p;
            BaseFont font = GetFont(comment);
            p = new Paragraph();
            var label = new Chunk(strComment, baseFont);
            var comm = new Chunk(comment, new Font(font));
            p.Add(label);
            p.Add(comm);
            doc.Add(p);

        }
        /// <summary>
        /// Builds the per-image info table from the shared header fields and irbox. It therefore
        /// depends on CreatRTF having loaded the current image first.
        /// </summary>
        public void InsertTableInfo(RtfWriter2 writer, string path)
        {
            doc.Add(new Paragraph(" "));
            var fileName = new Phrase(strFileName, baseFont);
            // The file name is the text after the last backslash, so "C:\data\img01.jpg" gives
            // "img01.jpg"; a path with no backslash is kept whole.
            string[] arr = path.Split('\\');
            string fileNameGet = arr[arr.Length - 1];
            var fileNameVal = new Phrase(fileNameGet, new Font(GetFont(fileNameGet)));

            var ambientName = new Phrase(strAmbient, baseFont);
            Phrase ambientVal;
            // An ambient value of zero is shown as "-"; any other value goes through
            // Common.GetTemp, is printed with one decimal and gets Common.TempUnit appended.
            if (IRHeader.Env == 0)
            {
                ambientVal = new Phrase("-");
            }
            else
            {
                ambientVal = new Phrase(string.Format("{0}{1}", Common.GetTemp(IRHeader.Env).ToString("0.0"), Common.TempUnit));
            }

            // The save time text is split on a space: part 0 becomes the date cell and part 1 the
            // time cell.
            string time = Common.GetTime(FilePara.Save_Time);
            var savaDate = new Phrase(strSaveDate, baseFont);
            Phrase savaDateVal;
            try
            {
                savaDateVal = new Phrase(string.Format("{0}", time.Split(' ')[0]));
            }
            catch
            {
                savaDateVal = new Phrase(string.Format("{0}", "---"));
            }

            var refTemp = new Phrase(strRefTemp, baseFont);
            Phrase refTempVal = new Phrase(string.Format("{0}{1}", Common.GetTemp(IRHeader.Ref_Temp).ToString("0.0"), Common.TempUnit));

            var saveHour = new Phrase(strSaveHour, baseFont);
            Phrase saveHourVal;
            try
            {
                // With no space in the time text, index 1 is out of range and the cell shows
                // "---"; a null time text also reaches the catch.
                saveHourVal = new Phrase(string.Format("{0}", time.Split(' ')[1]));
            }
            catch
            {
                saveHourVal = new Phrase(string.Format("{0}", "---"));
            }


            var hum = new Phrase(strHum, baseFont);
            Phrase humVal;
            // As with ambient, a humidity of zero is printed as "-"; otherwise the raw value gets
            // a percent sign, for example 45 becomes "45%".
            if (IRHeader.Humid == 0)
            {
                humVal = new Phrase("-");
            }
            else
            {
                humVal = new Phrase(string.Format("{0}%", IRHeader.Humid));
            }

            var emis = new Phrase(strEmis, baseFont);
            // Emissivity is stored in hundredths: 95 becomes 0.95.
            var emisVal = new Phrase(string.Format("{0}", IRHeader.Emiss / 100F));

            var distance = new Phrase(strDistance, baseFont);
            var distanceVal = new Phrase(string.Format("{0}{1}", Common.GetLength(IRParaSetup.Dist).ToString("0.0"), Common.LengthUnit));

            Cell cellFileName = new Cell(fileName);
            Cell cellFileNameVal = new Cell(fileNameVal);

            Cell cellEmis = new Cell(emis);
            Cell cellEmisVal = new Cell(emisVal);

            Cell cellSaveDate = new Cell(savaDate);
            Cell cellSaveDateTime = new Cell(savaDateVal);
            Cell cellAmbient = new Cell(ambientName);
            Cell cellAmbientVal = new Cell(ambientVal);

            Cell cellTime = new Cell(saveHour);
            Cell cellTimeVal = new Cell(saveHourVal);
            Cell cellRefTemp = new Cell(refTemp);
            Cell cellRefTempVal = new Cell(refTempVal);
            Cell cellMaxTemp = new Cell(new Phrase(strMaxTemp, baseFont));
            Cell cellMaxTempVal = new Cell(new Phrase(""));
            // The max and min cells show the RectMaxTemp and RectMinTemp values that irbox reports
            // for the current image.
            cellMaxTempVal = new Cell(new Phrase(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMaxTemp).ToString("0.0"), Common.TempUnit)));

            Cell cellHum = new Cell(hum);
            Cell cellHumVal = new Cell(humVal);
            Cell cellMinTemp = new Cell(new Phrase(strMinTemp, baseFont));
            Cell cellMinTempVal = new Cell(new Phrase(" "));
            cellMinTempVal = new Cell(new Phrase(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMinTemp).ToString("0.0"), Common.TempUnit)));

            Cell cellDistance = new Cell(distance);
            Cell cellDistanceVal = new Cell(distanceVal);

            // A four-column table at 100% width. The width array is relative, so the columns take
            // 25, 32, 30 and 12 parts of 99.
            iTextSharp.text.Table mTable = new iTextSharp.text.Table(4);
            int[] widths = new int[] { 25, 32, 30, 12 };
            mTable.SetWidths(widths);
            mTable.Width = 100;
            // Cells fill row by row, four per row. The 20 cells give five rows: file name/date,
            // emissivity/ambient, time/reflected, max/humidity, min/distance. The add order must
            // stay paired with the labels.
            mTable.AddCell(cellFileName);
            mTable.AddCell(cellFileNameVal);
            mTable.AddCell(cellSaveDate);
            mTable.AddCell(cellSaveDateTime);
            mTable.AddCell(cellEmis);
            mTable.AddCell(cellEmisVal);
            mTable.AddCell(cellAmbient);
            mTable.AddCell(cellAmbientVal);
            mTable.AddCell(cellTime);
            mTable.AddCell(cellTimeVal);
            mTable.AddCell(cellRefTemp);
            mTable.AddCell(cellRefTempVal);
            mTable.AddCell(cellMaxTemp);
            mTable.AddCell(cellMaxTempVal);
            mTable.AddCell(cellHum);
            mTable.AddCell(cellHumVal);
            mTable.AddCell(cellMinTemp);
            mTable.AddCell(cellMinTempVal);
            mTable.AddCell(cellDistance);
            mTable.AddCell(cellDistanceVal);
            doc.Add(mTable);
        }

        /// <summary>
        /// Builds a measurement table from irbox's point, line, rectangle and point-to-point lists.
        /// It has one header row and then one row per object, and it adds nothing when all four
        /// lists are empty.
        /// </summary>
        public void InsertTableObject(RtfWriter2 writer)
        {
            doc.Add(new Paragraph(" "));
            var pointList = irbox.ListPoint;
            var lineList = irbox.ListLine;
            var recList = irbox.ListRect;
            var pointToPointList = irbox.ListPointToPoint;


            // Each list is sorted in place by its Index converted with Convert.ToInt32, which
            // throws if an Index can't be converted.
            pointList.Sort(new Comparison<IRImageView.DrawIRObj.IRPointObj>((IRImageView.DrawIRObj.IRPointObj a, IRImageView.DrawIRObj.IRPointObj b) =>
             {
                 int orderA = Convert.ToInt32(a.Index);
                 int orderB = Convert.ToInt32(b.Index);
                 return orderA.CompareTo(orderB);
             }));
            lineList.Sort(new Comparison<IRImageView.DrawIRObj.IRLineObj>((IRImageView.DrawIRObj.IRLineObj a, IRImageView.DrawIRObj.IRLineObj b) =>
            {
                int orderA = Convert.ToInt32(a.Index);
                int orderB = Convert.ToInt32(b.Index);
                return orderA.CompareTo(orderB);
            }));
            recList.Sort(new Comparison<IRImageView.DrawIRObj.IRRectObj>((IRImageView.DrawIRObj.IRRectObj a, IRImageView.DrawIRObj.IRRectObj b) =>
            {
                int orderA = Convert.ToInt32(a.Index);
                int orderB = Convert.ToInt32(b.Index);
                return orderA.CompareTo(orderB);
            }));
            pointToPointList.Sort(new Comparison<IRImageView.DrawIRObj.IRPointToPointObj>((IRImageView.DrawIRObj.IRPointToPointObj a, IRImageView.DrawIRObj.IRPointToPointObj b) =>
            {
                int orderA = Convert.ToInt32(a.Index);
                int orderB = Convert.ToInt32(b.Index);
                return orderA.CompareTo(orderB);
            }));
            // The table is written only when at least one of the four lists has an entry.
            if (!(pointList.Count == 0 && recList.Count == 0 && lineList.Count == 0 && pointToPointList.Count == 0))
            {
                // Eight centred columns at full width; the relative widths add up to 100.
                iTextSharp.text.Table mTable = new iTextSharp.text.Table(8);
                int[] widths = new int[] { 10, 14, 14, 14, 10, 14, 12, 12 };
                mTable.SetWidths(widths);
                mTable.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                mTable.DefaultCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                mTable.Width = 100;

                // The header row order is number, max, min, average, emissivity, reflected,
                // humidity, distance. Each object row below must add exactly eight cells in the
                // same order, or cells shift into the wrong columns.
                mTable.AddCell(new Phrase(strNo, baseFont));
                mTable.AddCell(new Phrase(strMaxTemp, baseFont));
                mTable.AddCell(new Phrase(strMinTemp, baseFont));
                mTable.AddCell(new Phrase(strAvgTemp, baseFont));
                mTable.AddCell(new Phrase(strEmis, baseFont));
                mTable.AddCell(new Phrase(strRefTemp, baseFont));
                mTable.AddCell(new Phrase(strHum, baseFont));
                mTable.AddCell(new Phrase(strDistance, baseFont));
                // Groups are written as points, lines, point-to-point and rectangles, with labels
                // P, L, D and R, so the third line becomes "L 3".
                foreach (var point in pointList)
                {
                    mTable.AddCell(new Phrase(string.Format("{0} {1}", "P", point.Index)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(point.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(point.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(point.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    // The "0.0#" format keeps one or two decimals: 0.95 prints "0.95", 0.9 prints
                    // "0.9" and 1 prints "1.0".
                    mTable.AddCell(new Phrase(point.Tempobj.Eess.ToString("0.0#")));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(point.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (point.Tempobj.Humid == 0)
                    {
                        mTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        // Humidity is rounded to a whole number, so 45.6 prints "46%"; zero prints
                        // "-".
                        mTable.AddCell(new Phrase(string.Format("{0}%", point.Tempobj.Humid.ToString("F0"))));
                    }
                    // Distance goes through Common.GetLength and is printed with one decimal and
                    // Common.LengthUnit.
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(point.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                foreach (var line in lineList)
                {
                    mTable.AddCell(new Phrase(string.Format("{0} {1}", "L", line.Index)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(line.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(line.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(line.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(line.Tempobj.Eess.ToString("0.0#")));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(line.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (line.Tempobj.Humid == 0)
                    {
                        mTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        mTable.AddCell(new Phrase(string.Format("{0}%", line.Tempobj.Humid.ToString("F0"))));
                    }
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(line.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }

                // Point-to-point rows come before rectangle rows, even though the lists were
                // sorted in another order above.
                foreach (var pointToPoint in pointToPointList)
                {
                    mTable.AddCell(new Phrase(string.Format("{0} {1}", "D", pointToPoint.Index)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(pointToPoint.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(pointToPoint.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(pointToPoint.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(pointToPoint.Tempobj.Eess.ToString("0.0#")));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(pointToPoint.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (pointToPoint.Tempobj.Humid == 0)
                    {
                        mTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        mTable.AddCell(new Phrase(string.Format("{0}%", pointToPoint.Tempobj.Humid.ToString("F0"))));
                    }
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(pointToPoint.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));

                }

                foreach (var rect in recList)
                {
                    mTable.AddCell(new Phrase(string.Format("{0} {1}", "R", rect.Index)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(rect.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(rect.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(rect.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    mTable.AddCell(new Phrase(rect.Tempobj.Eess.ToString("0.0#")));
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(rect.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (rect.Tempobj.Humid == 0)
                    {
                        mTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        mTable.AddCell(new Phrase(string.Format("{0}%", rect.Tempobj.Humid.ToString("F0"))));
                    }
                    mTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(rect.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                // The table is added once, after every row has been filled.
                doc.Add(mTable);
            }
        }

        /// <summary>
        /// Picks the BaseFont for a piece of text. Any CJK ideograph selects fontSimsun whatever
        /// fontName says. Without a name, or with a name that Common.FontInfo doesn't know, it
        /// returns baseFontSub. A known name loads the mapped file from the Windows fonts folder,
        /// falling back to baseFontSub if loading throws.
        /// </summary>
        private BaseFont GetFont(string text, string fontName = null)
        {
            if (HasChinese(text))
            {
                //text包含中文就用中文字体
                return fontSimsun;
            }
            else
            {
                if (fontName == null)
                {
                    return baseFontSub;
                }
                else if (Common.FontInfo.ContainsKey(fontName))
                {
                    try
                    {
                        // The path is the windir environment variable plus \fonts\ plus the file
                        // name that Common.FontInfo maps to fontName. The file is loaded again on
                        // every call.
                        string fontPath = Environment.GetEnvironmentVariable("windir") + "\\fonts\\" + Common.FontInfo[fontName];
                        BaseFont bf = BaseFont.CreateFont(fontPath, BaseFont.IDENTITY_H, true);
                        // The resolved path is also written to the console.
                        System.Console.WriteLine(fontPath);
                        return bf;

                    }
                    catch
                    {
                        return baseFontSub;
                    }
                }
                else
                    return baseFontSub;
            }
        }
        /// <summary>
        /// Returns true when the text holds any character from U+4E00 to U+9FA5, so "abc中" is true
        /// and "" is false; Regex.IsMatch throws on a null content.
        /// </summary>
        public static bool HasChinese(string content)
        {
            string pattern = @"[\u4e00-\u9fa5]";
            if (Regex.IsMatch(content, pattern))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Receives the page just finished and the total page count, including the cover.
        /// </summary>
        public delegate void ProgressDelegate(int currentPage, int countPage);
    }
}
