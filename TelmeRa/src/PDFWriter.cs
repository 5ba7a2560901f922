/*
 * Exports a thermal-image report to an A4 PDF with iTextSharp. The first entry of the main
 * window's page list becomes a cover page, and each remaining entry becomes one report page. For
 * each page, the on-screen WPF designer controls are rendered to bitmaps and stamped at their
 * canvas positions on the writer's direct content, while tables of image parameters and
 * measurement objects are added to the flowing document. The irbox, doc and IR header fields are
 * per-export state: CreatPDF or CreatCoverPDF must set doc before the insert helpers run, and the
 * table helpers read irbox and the header fields while the current image is open. The constructor
 * chooses fonts from the UI language, and GetFont then switches between them, or to installed
 * Windows fonts, for each string.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using IRImageView;
using IRImageView.DrawIRObj;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Text.RegularExpressions;
using WPFDesigner;
using System.Windows.Threading;

namespace TelmeRa
{
    public class PDFWriter
    {
        /// <summary>
        /// Reports export progress. CreatPDF passes the 1-based page just written (the cover is
        /// page 1) and the number of entries in lstImgList, and it sends count/count once at the
        /// end or after an error.
        /// </summary>
        public delegate void ProgressDelegate(int currentPage, int countPage);

        /// <summary>
        /// Label texts for the header cells of the info and data tables. They are static, so all
        /// writers share them, and they start empty; they must be set before export or the label
        /// cells print blank.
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
        /// Default font for non-Chinese text; baseFont wraps it as the Font used for every label
        /// cell and for the comment label.
        /// </summary>
        public BaseFont baseFontSub;
        public iTextSharp.text.Font baseFont;

        /// <summary>
        /// GetFont returns fontSimsun for any string containing Chinese characters. Under ja-JP it
        /// holds the mingchao font instead, and fontArial always holds arial.
        /// </summary>
        public BaseFont fontArial;
        public BaseFont fontSimsun;

        /// <summary>
        /// Image loaded for the report page being exported. InsertTableInfo and InsertTableObject
        /// read temperatures and measurement lists from it, so they only give meaningful results
        /// between OpenImage and CloseImage in CreatPDF.
        /// </summary>
        public IRPictureBoxLibrary irbox;

        public string Path;
        /// <summary>
        /// Parameters copied from irbox for each report page and then read by InsertTableInfo for
        /// the ambient, reflected temperature, humidity, emissivity, distance and save time cells.
        /// </summary>
        IR160struct._IR_Para_Setup IRParaSetup;
        IR160struct.IR_Header_t IRHeader;
        IR160struct.File_Para_t FilePara;

        /// <summary>
        /// Document currently being written, set by CreatPDF and CreatCoverPDF. The helpers that
        /// add flowing content write to it, so one of those two methods must have opened it first.
        /// </summary>
        public Document doc;

        public ProgressDelegate progressDelegate;
        /// <summary>
        /// Loads the PDF fonts from the font folder next to the executable, chosen by
        /// Languages.Type. Chinese cultures use simsun, ja-JP uses mingchao, and all others use
        /// arial while keeping simsun for Chinese text. IDENTITY_H with embedding set to true
        /// writes the glyphs into the PDF, so the output does not depend on the reader's installed
        /// fonts. A missing font file makes CreateFont fail here, before any export starts.
        /// </summary>
        public PDFWriter()
        {
            if (Languages.Type == "zh-CN" || Languages.Type == "zh-TW")
            {
                BaseFont simsun = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\simsun.ttf", BaseFont.IDENTITY_H, true);
                baseFontSub = simsun;
                baseFont = new iTextSharp.text.Font(baseFontSub);
                fontArial = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\arial.ttf", BaseFont.IDENTITY_H, true);
                fontSimsun = simsun;
            }
            else if (Languages.Type == "ja-JP")
            {
                BaseFont mingchao = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\mingchao.ttf", BaseFont.IDENTITY_H, true);
                baseFontSub = mingchao;
                baseFont = new iTextSharp.text.Font(baseFontSub);
                fontArial = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\arial.ttf", BaseFont.IDENTITY_H, true);
                fontSimsun = mingchao;
            }
            else
            {
                BaseFont arial = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\arial.ttf", BaseFont.IDENTITY_H, true);
                baseFontSub = arial;
                baseFont = new iTextSharp.text.Font(baseFontSub);
                fontArial = arial;
                fontSimsun = BaseFont.CreateFont(System.Windows.Forms.Application.StartupPath + "\\font\\simsun.ttf", BaseFont.IDENTITY_H, true);
            }
        }
        /// <summary>
        /// Writes the full report to SavePath. Work on WPF elements runs inside
        /// mainWindow.Dispatcher.Invoke, which blocks until the UI thread has run the delegate, so
        /// PDF writing and UI rendering take turns in a fixed order. Errors are caught, shown in a
        /// message box and reported as finished progress, so the caller never sees an exception.
        /// </summary>
        public void CreatPDF(MainWindow mainWindow, string SavePath)
        {
            FileStream fileStream = null;
            try
            {
                // The 50-point margins set where flowing content such as tables and blank lines
                // starts; images and text placed at absolute coordinates ignore them.
                Document document = new Document(PageSize.A4, 50, 50, 50, 50);
                doc = document;

                // Document.Close flushes the stream but does not close it, so it is closed below.
                fileStream = new FileStream(SavePath, FileMode.Create);
                // The writer's DirectContent is the layer where InsertImage and InsetText draw at
                // absolute positions, separate from the document flow.
                PdfWriter writerPdf = PdfWriter.GetInstance(document, fileStream);

                document.Open();
                document.NewPage();
                document.Add(new Paragraph(""));

                // Page number handed to the progress callback: the cover is 1 and report pages
                // start at 2.
                int pageNum = 1;
                mainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    // The first entry of lstImgList is always treated as the cover and cast to
                    // PageCover. An empty list or a missing key throws here, and the catch below
                    // handles it.
                    PageCover pageCover = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[0]] as PageCover;
                    // A page with no visual parent is put into btnView so that it joins the visual
                    // tree and gets laid out; ActualWidth, ActualHeight and rendering to a bitmap
                    // depend on that layout.
                    if (VisualTreeHelper.GetParent(pageCover) == null)
                    {
                        mainWindow.btnView.Content = pageCover;
                    }
                    PDFCover pdfCover = new PDFCover();
                    IEnumerator<DesignerComponent> enumerator = pageCover.designer.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        // Each designer item becomes an ImageObj holding its canvas position, its
                        // size and a bitmap of the control. Text boxes are rendered to pictures as
                        // well, so cover text keeps its on-screen look instead of being typeset.
                        // Control types other than Image and TextBox are skipped.
                        object designer = enumerator.Current.Content;
                        Type type = designer.GetType();
                        if (type == typeof(System.Windows.Controls.Image))
                        {
                            ImageObj imageObj = new ImageObj();
                            System.Windows.Controls.Image image = designer as System.Windows.Controls.Image;
                            imageObj.X = (double)image.GetValue(Canvas.LeftProperty);
                            imageObj.Y = (double)image.GetValue(Canvas.TopProperty);
                            imageObj.Height = image.ActualHeight;
                            imageObj.Width = image.ActualWidth;
                            imageObj.Image = (Bitmap)Common.ImageSourceToImage(image.Source);
                            pdfCover.ObjCollect.Add(imageObj);
                        }
                        if (type == typeof(System.Windows.Controls.TextBox))
                        {
                            ImageObj imageObj = new ImageObj();
                            System.Windows.Controls.TextBox textBox = designer as System.Windows.Controls.TextBox;
                            imageObj.X = (double)textBox.GetValue(Canvas.LeftProperty);
                            imageObj.Y = (double)textBox.GetValue(Canvas.TopProperty);
                            imageObj.Height = textBox.ActualHeight;
                            imageObj.Width = textBox.ActualWidth;
                            imageObj.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(textBox));
                            pdfCover.ObjCollect.Add(imageObj);
                        }
                    }
                    // Each captured bitmap is drawn at its canvas position and disposed right
                    // after, because it is only needed for this one write. The exact-type checks
                    // skip subclasses.
                    foreach (object obj in pdfCover.ObjCollect)
                    {
                        if (obj.GetType() == typeof(ImageObj))
                        {
                            ImageObj imageObj = obj as ImageObj;
                            InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y, pageNum);
                            imageObj.Image.Dispose();
                        }
                        if (obj.GetType() == typeof(TextBoxObj))
                        {
                            TextBoxObj textObj = obj as TextBoxObj;
                            InsetText(writerPdf, textObj, (int)textObj.Width, (int)textObj.Height, (int)textObj.X, (int)textObj.Y, pageNum);
                        }
                    }
                    if (progressDelegate != null)
                    {
                        progressDelegate(pageNum, mainWindow.pagelist.lstImgList.Count);
                    }
                }));
                // The loop starts at index 1 because index 0 was the cover. The lambda captures i,
                // which works here because Invoke runs the lambda to completion before i changes.
                pageNum = 2;
                for (int i = 1; i < mainWindow.pagelist.lstImgList.Count; i++)
                {
                    document.NewPage();

                    document.Add(new Paragraph(""));
                    mainWindow.Dispatcher.Invoke(new Action(() =>
                    {
                        PageRpt2 page = null;
                        bool create = false;

                        // A fresh IRPictureBoxLibrary is built for each page and loads the image
                        // file behind this entry; the 600 by 600 size and pen width 2 set how its
                        // overlays are drawn. The result of OpenImage is not checked.
                        string path = mainWindow.pagelist.lstImgList[i].Path;

                        irbox = new IRPictureBoxLibrary();
                        irbox.Width = 600;
                        irbox.Height = 600;
                        irbox.PenLineWidth = 2;
                        bool res = irbox.OpenImage(path);

                        irbox.ShowIrObjType = IRObjShowType.All;
                        irbox.ImageShowType = 0;

                        // A page already built in the UI is reused. Otherwise a temporary PageRpt2
                        // is made for this path and flagged so that it is disposed at the end of
                        // this iteration.
                        if (mainWindow.pagelist.PageContentList.ContainsKey(mainWindow.pagelist.lstImgList[i]))
                        {
                            page = mainWindow.pagelist.PageContentList[mainWindow.pagelist.lstImgList[i]] as PageRpt2;
                        }
                        else
                        {
                            page = new PageRpt2(mainWindow.pagelist.lstImgList[i].Path);
                            create = true;
                        }

                        // Attaching the page to btnView lays it out for rendering. Removing the
                        // back entry keeps btnView's navigation history from growing by one page
                        // for every report page exported.
                        if (VisualTreeHelper.GetParent(page) == null)
                        {
                            mainWindow.btnView.Content = page;
                            if (mainWindow.btnView.CanGoBack)
                            {
                                mainWindow.btnView.RemoveBackEntry();
                            }
                        }

                        // These fields are filled before any table is written because
                        // InsertTableInfo reads them instead of taking parameters.
                        IRParaSetup = irbox.IRImageLibrary.IrParaSetupAll();
                        IRHeader = irbox.IRImageLibrary.IRHeader;
                        FilePara = irbox.IRImageLibrary.FilePara;
                        string strDate = Common.GetTime(FilePara.Save_Time);

                        // The thumbnail only serves as a test that the file has a visible-light
                        // picture: the visible and fused sections are skipped when it is null. It
                        // is disposed at the end of the iteration.
                        System.Drawing.Image smallPng = null;
                        if (irbox.VisibleImage != null)
                        {
                            smallPng = Common.makeSmallBitmap(irbox.VisibleImage.Clone() as Bitmap, 200, 200);
                        }
                        // IRFlag becomes 1 when an image section is enabled. The info section
                        // checks only that value, to decide whether to push its table below the
                        // images.
                        int IRFlag = 0;
                        if (page.chk_IR.IsChecked == true)
                        {
                            IRFlag = 1;
                            // The designer is walked once per section. Each section picks out its
                            // own control type, renders it at its designed Height and Width, and
                            // stamps it at its canvas position.
                            IEnumerator<DesignerComponent> enumerator = page.designer.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                object designer = enumerator.Current.Content;
                                Type type = designer.GetType();
                                if (type == typeof(ReportIRImage))
                                {
                                    ImageObj imageObj = new ImageObj();
                                    ReportIRImage image = designer as ReportIRImage;
                                    imageObj.X = (double)image.GetValue(Canvas.LeftProperty);
                                    imageObj.Y = (double)image.GetValue(Canvas.TopProperty);
                                    imageObj.Height = image.Height;
                                    imageObj.Width = image.Width;
                                    imageObj.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(image));
                                    InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y, pageNum);
                                    imageObj.Image.Dispose();
                                }
                            }
                        }
                        if (page.chk_VL.IsChecked == true)
                        {
                            IRFlag = 1;
                            if (smallPng != null)
                            {
                                IEnumerator<DesignerComponent> enumerator = page.designer.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    object designer = enumerator.Current.Content;
                                    Type type = designer.GetType();
                                    if (type == typeof(ReportVisImage))
                                    {
                                        ImageObj imageObj = new ImageObj();
                                        ReportVisImage image = designer as ReportVisImage;
                                        imageObj.X = (double)image.GetValue(Canvas.LeftProperty);
                                        imageObj.Y = (double)image.GetValue(Canvas.TopProperty);
                                        imageObj.Height = image.Height;
                                        imageObj.Width = image.Width;
                                        imageObj.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(image));
                                        InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y, pageNum);
                                        imageObj.Image.Dispose();
                                    }
                                }
                            }
                        }
                        if (page.chk_Fuse.IsChecked == true)
                        {
                            IRFlag = 1;
                            if (smallPng != null)
                            {
                                IEnumerator<DesignerComponent> enumerator = page.designer.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    object designer = enumerator.Current.Content;
                                    Type type = designer.GetType();
                                    if (type == typeof(ReportFuseImage))
                                    {
                                        ImageObj imageObj = new ImageObj();
                                        ReportFuseImage image = designer as ReportFuseImage;
                                        imageObj.X = (double)image.GetValue(Canvas.LeftProperty);
                                        imageObj.Y = (double)image.GetValue(Canvas.TopProperty);
                                        imageObj.Height = image.Height;
                                        imageObj.Width = image.Width;
                                        imageObj.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(image));
                                        InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y, pageNum);
                                        imageObj.Image.Dispose();
                                    }
                                }
                            }
                        }
                        // Stamped images do not move the document's flow position, so without
                        // blank lines the info table would start at the top margin and overlap
                        // them. The line count scales the PART_INF canvas top against the
                        // 842-point A4 height: Y = 300 gives ceil(300 × 46 / 842 − 3) =
                        // ceil(13.39) = 14 lines. Small Y values give a count of zero or less,
                        // which adds nothing.
                        if (page.chk_INF.IsChecked == true)
                        {
                            if (IRFlag == 1)
                            {
                                IEnumerator<DesignerComponent> enumerator = page.designer.GetEnumerator();
                                while (enumerator.MoveNext())
                                {
                                    object designer = enumerator.Current.Content;
                                    if ((designer as FrameworkElement).Name == "PART_INF")
                                    {
                                        ImageObj imageObj = new ImageObj();
                                        FrameworkElement image = designer as FrameworkElement;
                                        // The position is read from the DesignerComponent wrapper
                                        // rather than from its content, because the wrapper is
                                        // what sits on the canvas.
                                        imageObj.Y = (double)enumerator.Current.GetValue(Canvas.TopProperty);
                                        imageObj.Height = image.ActualHeight;
                                        double count = Math.Ceiling((imageObj.Y * 46 / 842) - 3);
                                        this.AddBlankLines((int)count);
                                    }
                                }
                            }
                            IRFlag = 3;
                            InsertTableInfo(writerPdf, path);
                        }
                        // The comment block is rendered as an image at its canvas position. Blank
                        // lines matching its height are then added so that later flowing content
                        // lands below it: a height of 120 gives ceil(120 × 46 / 842) = ceil(6.56)
                        // = 7 lines.
                        if (page.chk_Comment.IsChecked == true)
                        {
                            IRFlag = 4;
                            IEnumerator<DesignerComponent> enumerator = page.designer.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                object designer = enumerator.Current.Content;
                                if ((designer as FrameworkElement).Name == "PART_COMMENT")
                                {
                                    ImageObj imageObj = new ImageObj();
                                    FrameworkElement image = designer as FrameworkElement;
                                    imageObj.X = (double)enumerator.Current.GetValue(Canvas.LeftProperty);
                                    imageObj.Y = (double)enumerator.Current.GetValue(Canvas.TopProperty);
                                    imageObj.Height = image.ActualHeight;
                                    imageObj.Width = image.ActualWidth;
                                    imageObj.Image = (Bitmap)Common.ImageSourceToImage(Common.ConvertToBitmapSource(image));
                                    InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y);
                                    imageObj.Image.Dispose();
                                    double count = Math.Ceiling((imageObj.Height * 46 / 842));
                                    this.AddBlankLines((int)count);
                                }
                            }
                        }
                        // The measurement table reads irbox's lists, so it must run before
                        // CloseImage below.
                        if (page.chk_Data.IsChecked == true)
                        {
                            IRFlag = 5;
                            InsertTableObject(writerPdf);

                        }
                        if (progressDelegate != null)
                        {
                            progressDelegate(pageNum, mainWindow.pagelist.lstImgList.Count);
                        }
                        // Per-page cleanup releases the thumbnail and the opened image. Only a
                        // page created in this iteration is disposed, since pages taken from
                        // PageContentList belong to the UI.
                        if (smallPng != null)
                        {
                            smallPng.Dispose();
                        }
                        irbox.CloseImage();
                        if (create)
                        {
                            page.Dispose();
                        }
                        page = null;

                    }), null);
                    Thread.Sleep(10);
                    pageNum++;
                }
                // A final count/count call signals completion, even if the last page callback
                // already reported the same numbers.
                if (progressDelegate != null)
                {
                    progressDelegate(mainWindow.pagelist.lstImgList.Count, mainWindow.pagelist.lstImgList.Count);
                }
                document.Close();
            }
            catch (Exception ex)
            {
                // The catch reports the failure and still sends count/count so a progress display
                // can finish.
                MessageBox.Show(ex.Message);
                if (progressDelegate != null)
                {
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
            // The page rendered in btnView is released, so the report list can show it again.
            mainWindow.Dispatcher.Invoke(new Action(() => mainWindow.btnView.Content = null));
        }

        /// <summary>
        /// Writes a one-page PDF from a PDFCover that already holds image and text objects, placing
        /// each at its stored coordinates. Unlike CreatPDF, it does not touch the UI or dispose the
        /// cover's bitmaps, so the caller keeps ownership of them. Errors are shown in a message
        /// box and not rethrown.
        /// </summary>
        public void CreatCoverPDF(PDFCover cover, string SavePath)
        {
            Document document = new Document(PageSize.A4, 50, 50, 50, 50);
            doc = document;
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(SavePath, FileMode.Create);
                PdfWriter writerPdf = PdfWriter.GetInstance(document, fileStream);

                document.Open();
                document.NewPage();
                document.Add(new Paragraph(""));
                // Objects whose exact type is neither ImageObj nor TextBoxObj are ignored.
                foreach (object obj in cover.ObjCollect)
                {
                    if (obj.GetType() == typeof(ImageObj))
                    {
                        ImageObj imageObj = obj as ImageObj;
                        InsertImage(writerPdf, imageObj.Image, (int)imageObj.Width, (int)imageObj.Height, (int)imageObj.X, (int)imageObj.Y, 1);
                    }
                    if (obj.GetType() == typeof(TextBoxObj))
                    {
                        TextBoxObj textObj = obj as TextBoxObj;
                        InsetText(writerPdf, textObj, (int)textObj.Width, (int)textObj.Height, (int)textObj.X, (int)textObj.Y, 1);
                    }
                }
                document.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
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
        /// Stamps an image on the writer's direct content, outside the document flow, at x, y
        /// measured from the top-left corner as on the WPF canvas. The image is wrapped in a
        /// borderless one-cell table because WriteSelectedRows can place a table at absolute
        /// coordinates.
        /// </summary>
        public void InsertImage(PdfWriter writer, System.Drawing.Image img, int width, int height, int x, int y, int pageNum = 1)
        {

            iTextSharp.text.Rectangle pagesize = PageSize.A4;
            float xPage = x;
            // PDF y runs upward from the bottom, so the canvas y is flipped against the A4 height
            // of 842 points: y = 100 becomes 742, the top edge of the table.
            float yPage = pagesize.Height - y;


            // The bitmap passes through PNG bytes, so iText receives a lossless image that keeps
            // any transparency.
            iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(Common.ImageToBytes(img, System.Drawing.Imaging.ImageFormat.Png));

            // ScaleToFit keeps the aspect ratio, so a 400×200 image in a 100×100 box comes out
            // 100×50.
            image.ScaleToFit(width, height);
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(image);
            cell.HorizontalAlignment = Element.ALIGN_LEFT;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.BorderWidth = 0f;
            cell.Padding = 5;
            PdfPTable pdfPTable = new PdfPTable(1);
            pdfPTable.AddCell(cell);

            PdfContentByte cb = writer.DirectContent;
            // A locked TotalWidth is needed before WriteSelectedRows, because a table written
            // outside the flow has no page width to take a percentage of. Rows 0 to 1 select the
            // single row.
            pdfPTable.TotalWidth = width;
            pdfPTable.LockedWidth = true;
            pdfPTable.WriteSelectedRows(0, 1, xPage, yPage, cb);
            pdfPTable.DeleteBodyRows();
        }

        /// <summary>
        /// Draws a TextBoxObj's text at x, y in top-left canvas coordinates, flipped as in
        /// InsertImage, inside a one-cell table so the text wraps within width and follows the
        /// object's alignment. Because the font comes from GetFont, text containing Chinese
        /// characters always uses fontSimsun, whatever FontName says.
        /// </summary>
        public void InsetText(PdfWriter writer, TextBoxObj TextObj, int width, int height, int x, int y, int pageNum = 1)
        {
            iTextSharp.text.Rectangle pagesize = iTextSharp.text.PageSize.A4;
            float xPage = x;
            float yPage = pagesize.Height - y;

            PdfContentByte cb = writer.DirectContent;
            BaseFont bf = null;
            bf = GetFont(TextObj.Text, TextObj.FontName);
            cb.SetFontAndSize(bf, (float)TextObj.FontSize);
            cb.SetCharacterSpacing(0f);
            // Bold, italic and underline are bit flags in iTextSharp's Font and are combined with
            // OR; with none set the style stays 0, the normal style.
            int fontStyle = 0;
            if (TextObj.IsBold)
            {
                fontStyle |= iTextSharp.text.Font.BOLD;
            }
            if (TextObj.IsItalic)
            {
                fontStyle |= iTextSharp.text.Font.ITALIC;
            }
            if (TextObj.IsUnderLine)
            {
                fontStyle |= iTextSharp.text.Font.UNDERLINE;
            }
            // The size is truncated to an integer here, so 10.5 becomes 10.
            iTextSharp.text.Font font = new iTextSharp.text.Font(bf, (int)TextObj.FontSize, fontStyle);
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Paragraph(TextObj.Text, font));
            // The alignment values are passed through unchanged, so TextObj must hold iTextSharp
            // Element alignment constants.
            cell.HorizontalAlignment = TextObj.HorizontalAlignment;
            cell.VerticalAlignment = TextObj.VerticalAlignment;
            cell.BorderWidth = 0f;
            cell.Padding = 5;
            PdfPTable pdfPTable = new PdfPTable(1);
            pdfPTable.AddCell(cell);
            pdfPTable.SplitLate = true;
            pdfPTable.TotalWidth = width;
            pdfPTable.LockedWidth = true;
            pdfPTable.WriteSelectedRows(0, 1, xPage, yPage, cb);
            int border = 400;
            int pageBorder = 50;
            PdfContentByte canvas = writer.DirectContent;
            PdfTemplate template = canvas.CreateTemplate(border, pageBorder);
            iTextSharp.text.Image pdfTempImage = iTextSharp.text.Image.GetInstance(template);
            pdfTempImage.Interpolation = true;
            pdfTempImage.ScaleAbsolute(border, pageBorder);
            pdfTempImage.SetAbsolutePosition(50, 500);
            doc.Add(pdfTempImage);
        }


        /// <summary>
        /// Adds Line paragraphs of one space each, and each one moves the flow down by a line. A
        /// count of zero or less adds nothing.
        /// </summary>
        public void AddBlankLines(int Line)
        {
            for (int i = 0; i < Line; i++)
            {
                doc.Add(new Paragraph(" "));
            }
        }

        /// <summary>
        /// Adds one paragraph with the static strComment label in the default font, followed by the
        /// comment in the font GetFont picks for it, so Chinese text in the comment still renders.
        /// </summary>
        public void InsertComment(string comment)
        {
            Paragraph p1;
            BaseFont bf = GetFont(comment);
            p1 = new Paragraph();
            Chunk c1 = new Chunk(strComment, baseFont);
            Chunk c2 = new Chunk(comment, new iTextSharp.text.Font(bf));
            p1.Add(c1);
            p1.Add(c2);
            doc.Add(p1);
        }

        /// <summary>
        /// Adds a four-column info table to the document flow using the current IRHeader, FilePara,
        /// IRParaSetup and irbox, so CreatPDF must have loaded those for the page. Cells alternate
        /// label and value, two pairs per row, over five rows: file name/emissivity, save
        /// date/ambient, save time/reflected, max/humidity, min/distance.
        /// </summary>
        public void InsertTableInfo(PdfWriter writer, string path)
        {
            doc.Add(new Paragraph(" "));

            Phrase phrase_FileName = new Phrase(strFileName, baseFont);
            // The file name is the text after the last backslash; a path without a backslash is
            // used whole.
            string fileName = path.Split('\\')[path.Split('\\').Length - 1];
            Phrase phrase_FileName_desc = new Phrase(fileName, new iTextSharp.text.Font(GetFont(fileName)));
            Phrase phrase_Ambient = new Phrase(strAmbient, baseFont);
            Phrase phrase_Ambient_desc;
            // A zero ambient reading is shown as "-" instead of being converted, and humidity is
            // handled the same way below.
            if (IRHeader.Env == 0)
            {
                phrase_Ambient_desc = new Phrase("-");
            }
            else
            {
                phrase_Ambient_desc = new Phrase(string.Format("{0}{1}", Common.GetTemp(IRHeader.Env).ToString("0.0"), Common.TempUnit));
            }
            string strDate = Common.GetTime(FilePara.Save_Time);
            Phrase phrase_SaveDate = new Phrase(strSaveDate, baseFont);
            Phrase phrase_SaveDate_desc;
            // The saved time string is split on spaces into date and time parts. If it has no
            // space, the time lookup throws IndexOutOfRangeException and that cell shows "---".
            try
            {
                phrase_SaveDate_desc = new Phrase(string.Format("{0}", strDate.Split(' ')[0]));
            }
            catch
            {
                phrase_SaveDate_desc = new Phrase(string.Format("{0}", "---"));
            }
            Phrase phrase_RefTemp = new Phrase(strRefTemp, baseFont);
            Phrase phrase_RefTemp_desc = new Phrase(string.Format("{0}{1}", Common.GetTemp(IRHeader.Ref_Temp).ToString("0.0"), Common.TempUnit));
            Phrase phrase_SaveHour = new Phrase(strSaveHour, baseFont);
            Phrase phrase_SaveHour_desc;
            try
            {
                phrase_SaveHour_desc = new Phrase(string.Format("{0}", strDate.Split(' ')[1]));
            }
            catch
            {
                phrase_SaveHour_desc = new Phrase(string.Format("{0}", "---"));
            }
            Phrase phrase_Hum = new Phrase(strHum, baseFont);
            Phrase phrase_Humun_desc;
            if (IRHeader.Humid == 0)
            {
                phrase_Humun_desc = new Phrase("-");
            }
            else
            {
                phrase_Humun_desc = new Phrase(string.Format("{0}%", IRHeader.Humid));
            }
            Phrase phrase_Emis = new Phrase(strEmis, baseFont);
            // Emissivity is stored in hundredths, so 95 prints as 0.95.
            Phrase phrase_Emis_desc = new Phrase(string.Format("{0}", IRHeader.Emiss / 100f));
            Phrase phrase_Distance = new Phrase(strDistance, baseFont);
            Phrase phrase_Distance_desc = new Phrase(string.Format("{0}{1}", Common.GetLength(IRParaSetup.Dist).ToString("0.0"), Common.LengthUnit));

            PdfPCell cell1 = new PdfPCell(phrase_FileName);
            PdfPCell cell2 = new PdfPCell(phrase_FileName_desc);
            PdfPCell cell9 = new PdfPCell(phrase_Emis);
            PdfPCell cell10 = new PdfPCell(phrase_Emis_desc);

            PdfPCell cell3 = new PdfPCell(phrase_SaveDate);
            PdfPCell cell4 = new PdfPCell(phrase_SaveDate_desc);
            PdfPCell cell5 = new PdfPCell(phrase_Ambient);
            PdfPCell cell6 = new PdfPCell(phrase_Ambient_desc);
            PdfPCell cell7 = new PdfPCell(phrase_SaveHour);
            PdfPCell cell8 = new PdfPCell(phrase_SaveHour_desc);
            PdfPCell cell11 = new PdfPCell(phrase_RefTemp);
            PdfPCell cell12 = new PdfPCell(phrase_RefTemp_desc);
            PdfPCell cell13 = new PdfPCell(new Phrase(strMaxTemp, baseFont));
            PdfPCell cell14 = new PdfPCell(new Phrase(""));
            // Max and min come from irbox's rectangle temperatures.
            cell14 = new PdfPCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMaxTemp).ToString("0.0"), Common.TempUnit)));
            PdfPCell cell15 = new PdfPCell(phrase_Hum);
            PdfPCell cell16 = new PdfPCell(phrase_Humun_desc);
            PdfPCell cell17 = new PdfPCell(new Phrase(strMinTemp, baseFont));
            PdfPCell cell18 = new PdfPCell(new Phrase(" "));
            cell18 = new PdfPCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(irbox.IRImageLibrary.RectMinTemp).ToString("0.0"), Common.TempUnit)));
            PdfPCell cell19 = new PdfPCell(phrase_Distance);
            PdfPCell cell20 = new PdfPCell(phrase_Distance_desc);

            // Column widths are relative: 25, 32, 30 and 12 share the full width between the
            // margins in those proportions.
            PdfPTable pdfTable = new PdfPTable(4);
            pdfTable.WidthPercentage = 100;
            int[] widths = { 25, 32, 30, 12 };
            pdfTable.SetWidths(widths);
            pdfTable.WidthPercentage = 100;

            pdfTable.AddCell(cell1);
            pdfTable.AddCell(cell2);
            pdfTable.AddCell(cell9);
            pdfTable.AddCell(cell10);

            pdfTable.AddCell(cell3);
            pdfTable.AddCell(cell4);
            pdfTable.AddCell(cell5);
            pdfTable.AddCell(cell6);
            pdfTable.AddCell(cell7);
            pdfTable.AddCell(cell8);
            pdfTable.AddCell(cell11);
            pdfTable.AddCell(cell12);
            pdfTable.AddCell(cell13);
            pdfTable.AddCell(cell14);
            pdfTable.AddCell(cell15);
            pdfTable.AddCell(cell16);
            pdfTable.AddCell(cell17);
            pdfTable.AddCell(cell18);
            pdfTable.AddCell(cell19);
            pdfTable.AddCell(cell20);
            doc.Add(pdfTable);
            pdfTable.DeleteBodyRows();
        }
        /// <summary>
        /// Adds a table of the measurement objects on the open image, after two blank lines. Each
        /// list is sorted by numeric Index, and rows go in the order points (P), lines (L),
        /// point-to-point (D), then rectangles (R), so numbering runs within each kind. Nothing is
        /// added when all four lists are empty.
        /// </summary>
        public void InsertTableObject(PdfWriter writer)
        {
            doc.Add(new Paragraph(" "));
            doc.Add(new Paragraph(" "));

            List<IRPointObj> pointList = irbox.ListPoint;
            List<IRLineObj> lineList = irbox.ListLine;
            List<IRRectObj> rectList = irbox.ListRect;
            List<IRPointToPointObj> pointToPointList = irbox.ListPointToPoint;

            // Index goes through Convert.ToInt32 so the order is numeric: 2 sorts before 10.
            pointList.Sort(delegate (IRPointObj a, IRPointObj b)
            {
                int x = Convert.ToInt32(a.Index);
                int y = Convert.ToInt32(b.Index);
                return x.CompareTo(y);
            });
            lineList.Sort(delegate (IRLineObj a, IRLineObj b)
            {
                int x = Convert.ToInt32(a.Index);
                int y = Convert.ToInt32(b.Index);
                return x.CompareTo(y);
            });
            rectList.Sort(delegate (IRRectObj a, IRRectObj b)
            {
                int x = Convert.ToInt32(a.Index);
                int y = Convert.ToInt32(b.Index);
                return x.CompareTo(y);
            });
            pointToPointList.Sort(delegate (IRPointToPointObj a, IRPointToPointObj b)
            {
                int x = Convert.ToInt32(a.Index);
                int y = Convert.ToInt32(b.Index);
                return x.CompareTo(y);
            });

            if (!(pointList.Count == 0 && rectList.Count == 0 && lineList.Count == 0 && pointToPointList.Count == 0))
            {
                // Eight columns: label, max, min, average, emissivity, reflected temperature,
                // humidity and distance. The header row uses the static label strings.
                PdfPTable pdfTable = new PdfPTable(8);
                int[] widths = { 10, 14, 14, 14, 10, 14, 12, 12 };
                pdfTable.SetWidths(widths);
                pdfTable.DefaultCell.HorizontalAlignment = Element.ALIGN_CENTER;
                pdfTable.DefaultCell.VerticalAlignment = Element.ALIGN_MIDDLE;
                pdfTable.WidthPercentage = 100;
                pdfTable.AddCell(new Phrase(strNo, baseFont));
                pdfTable.AddCell(new Phrase(strMaxTemp, baseFont));
                pdfTable.AddCell(new Phrase(strMinTemp, baseFont));
                pdfTable.AddCell(new Phrase(strAvgTemp, baseFont));
                pdfTable.AddCell(new Phrase(strEmis, baseFont));
                pdfTable.AddCell(new Phrase(strRefTemp, baseFont));
                pdfTable.AddCell(new Phrase(strHum, baseFont));
                pdfTable.AddCell(new Phrase(strDistance, baseFont));
                foreach (IRPointObj obj in pointList)
                {
                    pdfTable.AddCell(new Phrase(string.Format("{0} {1}", "P", obj.Index)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    // The "0.0#" format prints one or two decimals: 0.9 as 0.9, 0.95 as 0.95.
                    pdfTable.AddCell(new Phrase(obj.Tempobj.Eess.ToString("0.0#")));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    // Zero humidity prints "-"; any other value is rounded to a whole percent, so
                    // 45.6 prints as 46%.
                    if (obj.Tempobj.Humid == 0)
                    {
                        pdfTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        pdfTable.AddCell(new Phrase(string.Format("{0}%", obj.Tempobj.Humid.ToString("F0"))));
                    }
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(obj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                foreach (IRLineObj obj in lineList)
                {

                    pdfTable.AddCell(new Phrase(string.Format("{0} {1}", "L", obj.Index)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(obj.Tempobj.Eess.ToString("0.0#")));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (obj.Tempobj.Humid == 0)
                    {
                        pdfTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        pdfTable.AddCell(new Phrase(string.Format("{0}%", obj.Tempobj.Humid.ToString("F0"))));
                    }
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(obj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                foreach (IRPointToPointObj obj in pointToPointList)
                {

                    pdfTable.AddCell(new Phrase(string.Format("{0} {1}", "D", obj.Index)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(obj.Tempobj.Eess.ToString("0.0#")));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (obj.Tempobj.Humid == 0)
                    {
                        pdfTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        pdfTable.AddCell(new Phrase(string.Format("{0}%", obj.Tempobj.Humid.ToString("F0"))));
                    }
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(obj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                foreach (IRRectObj obj in rectList)
                {
                    pdfTable.AddCell(new Phrase(string.Format("{0} {1}", "R", obj.Index)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MaxTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.MinTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.AvgTemp).ToString("0.0"), Common.TempUnit)));
                    pdfTable.AddCell(new Phrase(obj.Tempobj.Eess.ToString("0.0#")));
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetTemp(obj.Tempobj.Reflec).ToString("0.0"), Common.TempUnit)));
                    if (obj.Tempobj.Humid == 0)
                    {
                        pdfTable.AddCell(new Phrase("-"));
                    }
                    else
                    {
                        pdfTable.AddCell(new Phrase(string.Format("{0}%", obj.Tempobj.Humid.ToString("F0"))));
                    }
                    pdfTable.AddCell(new Phrase(string.Format("{0}{1}", Common.GetLength(obj.Tempobj.Dist).ToString("0.0"), Common.LengthUnit)));
                }
                doc.Add(pdfTable);
                pdfTable.DeleteBodyRows();
            }
        }
        /// <summary>
        /// Picks a BaseFont for a piece of text. Any Chinese character returns fontSimsun.
        /// Otherwise, with no font name the default font is used, and a name found in
        /// Common.FontInfo is loaded from the Windows fonts folder. An unknown name or a failed
        /// load falls back to baseFontSub, so callers always get a font.
        /// </summary>
        BaseFont GetFont(string text, string fontName = null)
        {
            if (HasChinese(text))
            {
                return fontSimsun;
            }
            else
            {

                if (fontName == null)
                {
                    return baseFontSub;
                }
                else
                {
                    if (Common.FontInfo.ContainsKey(fontName))
                    {
                        try
                        {
                            // Every call that reaches this point creates a new BaseFont from the
                            // file.
                            string path = System.Environment.GetEnvironmentVariable("windir") + "\\fonts\\" + Common.FontInfo[fontName];
                            BaseFont f = BaseFont.CreateFont(path, BaseFont.IDENTITY_H, true);
                            Console.WriteLine(path);
                            return f;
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
        }
        /// <summary>
        /// Matches any character from U+4E00 to U+9FA5, a range of CJK unified ideographs. Japanese
        /// kana fall outside it, so kana-only text is not treated as Chinese. A null content makes
        /// Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool HasChinese(string content)
        {
            string pattern = "[\u4e00-\u9fa5]";
            if (Regex.IsMatch(content, pattern))
            {
                return true;
            }
            else
                return false;
        }
    }
}
