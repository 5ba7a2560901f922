/*
 * Holds process-wide static state and helper routines: paths, colours and display flags, plus
 * conversions between GDI+ bitmaps, WPF bitmap sources, streams and byte arrays. The temperature
 * helpers pass every value through Celsius and read the shared TempUnit field, so changing that
 * field changes every later conversion. The length helpers depend on LengthUnit in the same way.
 * ReadImg parses a binary report file of marshalled control records and writes the embedded images
 * to disk, with ByteToStruct doing the raw struct copies. The remaining helpers make thumbnails,
 * crop to an infrared aspect ratio, amplify WAV audio, snapshot a WPF element and style a ZedGraph
 * chart.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Media;
using System.Windows.Threading;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TelmeRa
{
    /// <summary>
    /// Static, so each field below holds one value for the whole process, and any caller reads and
    /// writes it directly.
    /// </summary>
    public static class Common
    {
        public static string CurrentFilePath = null; //当前打开的文件路径,用于工作环境的还原。主要用于自动化生成报告
        public static string LastTimeFilePath = null;
        public static string SavePath = ""; //当前保存文件的路径
        public static string VideoSavePath = ""; //录像保存的视频路径
        //报告管理
        public static PageRptList LastReport = null;      //最后编辑的报告       
        public static bool IsFirstCreatReport = true;     //是否第一次创建报告  
        /// <summary>
        /// A shared SoundPlayer slot that starts null; nothing in this class assigns it.
        /// </summary>
        public static SoundPlayer player = null;

        /// <summary>
        /// Created when the class is first touched, so every caller works with the same FileWatch
        /// instance.
        /// </summary>
        public static FileWatch fileWatch = new FileWatch();

        /// <summary>
        /// Colours are ARGB hex strings: the first two digits are alpha, so FF means fully opaque.
        /// </summary>
        public static string BorderColor = "#FF0000FF";// 矩形和线条的颜色
        public static string SelectColor = "#FFD0BE42";// 选中的矩形和线条的颜色
        public static string UnSelColor = "#FFFFFFFF";// 未选中的矩形和线条的颜色
        public static string MaxTempColor = "#FFFF0000";
        public static string MinTempColor = "#FF0000FF";

        public static bool ShowTemp = true; //是否显示温度
        public static bool ShowMaxTemp = true; //是否显示最高温度
        public static bool ShowMinTemp = true; //是否显示最低温度

        //长度单位：(单位换算：1ft= 0.3048m)
        public static string LengthUnit = "m";
        //温度单位：(单位换算：0K= −273.15°C = -459.67°F)
        public static string TempUnit = "°C";
        public static int BrushWidth = 1;   //绘制宽度       
        public static IRMeterLibrary.IRCustomerType CustomerType = IRMeterLibrary.IRCustomerType.IRNul; //产品类型
        /// <summary>
        /// Frees a GDI object. ToBitmapSource and BitmapToBitmapSource call it on the HBITMAP that
        /// Bitmap.GetHbitmap allocates, because the garbage collector does not release that handle.
        /// </summary>
        [DllImport("gdi32")]
        private static extern int DeleteObject(IntPtr o);
        /// <summary>
        /// Starts null and nothing in this class fills it, so readers must check for null.
        /// </summary>
        public static SortedDictionary<string, string> FontInfo = null;

        /// <summary>
        /// A fixed palette of 40 entries, built once at type initialisation, so valid indices are 0
        /// to 39; #FF7F00 and #FF2400 each appear twice.
        /// </summary>
        public static System.Drawing.Color[] LineColor = new System.Drawing.Color[] {System.Drawing.ColorTranslator.FromHtml("#FFFF00"),System.Drawing.ColorTranslator.FromHtml("#FF0000"),System.Drawing.ColorTranslator.FromHtml("#00FF00"),
                System.Drawing.ColorTranslator.FromHtml("#0000FF"),System.Drawing.ColorTranslator.FromHtml("#FF7F00"),System.Drawing.ColorTranslator.FromHtml("#FF1CAE"),
            System.Drawing.ColorTranslator.FromHtml("#2F4F2F"),System.Drawing.ColorTranslator.FromHtml("#4D4DFF"),System.Drawing.ColorTranslator.FromHtml("#D9D9D9"),
            System.Drawing.ColorTranslator.FromHtml("#8E2323"),System.Drawing.ColorTranslator.FromHtml("#32CD32"),System.Drawing.ColorTranslator.FromHtml("#007FFF"),
            System.Drawing.ColorTranslator.FromHtml("#FF7F00"),System.Drawing.ColorTranslator.FromHtml("#FF2400"),System.Drawing.ColorTranslator.FromHtml("#238E68"),
            System.Drawing.ColorTranslator.FromHtml("#00009C"),System.Drawing.ColorTranslator.FromHtml("#97694F"),System.Drawing.ColorTranslator.FromHtml("#FF00FF"),
            System.Drawing.ColorTranslator.FromHtml("#00FF7F"),System.Drawing.ColorTranslator.FromHtml("#23238E"),System.Drawing.ColorTranslator.FromHtml("#E47833"),
            System.Drawing.ColorTranslator.FromHtml("#8E236B"),System.Drawing.ColorTranslator.FromHtml("#4F4F2F"),System.Drawing.ColorTranslator.FromHtml("#38B0DE"),
            System.Drawing.ColorTranslator.FromHtml("#B5A642"),System.Drawing.ColorTranslator.FromHtml("#871F78"),System.Drawing.ColorTranslator.FromHtml("#70DB93"),
            System.Drawing.ColorTranslator.FromHtml("#00FFFFFF"),System.Drawing.ColorTranslator.FromHtml("#DBDB70"),System.Drawing.ColorTranslator.FromHtml("#FF2400"),
            System.Drawing.ColorTranslator.FromHtml("#32CD99"),System.Drawing.ColorTranslator.FromHtml("#6B238E"),System.Drawing.ColorTranslator.FromHtml("#CFB53B"),
            System.Drawing.ColorTranslator.FromHtml("#BC8F8F"),System.Drawing.ColorTranslator.FromHtml("#5F9F9F"),System.Drawing.ColorTranslator.FromHtml("#7093DB"),
            System.Drawing.ColorTranslator.FromHtml("#236B8E"),System.Drawing.ColorTranslator.FromHtml("#93DB70"),System.Drawing.ColorTranslator.FromHtml("#855E42"),
            System.Drawing.ColorTranslator.FromHtml("#EAADEA")
        };


		/// <summary>
		/// Extensions include the leading dot; ImageSourceToStream compares its format string
		/// against FileJpg.
		/// </summary>
		public const string FileVideo = ".vir";
		public const string FileReport = ".rephir";
		public const string FileHir = ".hir";
		public const string FileJpg = ".jpg";

        /// <summary>
        /// Bitmap转为IMageSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            BitmapSource bitmapSource = null;

            // GetHbitmap makes a separate GDI copy of the pixels, and
            // CreateBitmapSourceFromHBitmap copies them again into WPF memory, so the handle can
            // be deleted straight afterwards without affecting the returned image.
            IntPtr hBitmap = bitmap.GetHbitmap();
            bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                hBitmap, IntPtr.Zero, Int32Rect.Empty,
                 BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return bitmapSource;
        }

        /// <summary>
        /// byteArray转换为BitmapImage
        /// </summary>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            BitmapImage bmp = null;

            // Any decoding error, including a null or corrupt array, is caught and returned as
            // null, so callers must test for null rather than catch.
            try
            {
                bmp = new BitmapImage();
                bmp.BeginInit();
                // The MemoryStream is handed to the image and is not disposed here.
                bmp.StreamSource = new System.IO.MemoryStream(byteArray);
                bmp.EndInit();
            }
            catch
            {
                bmp = null;
            }
            return bmp;
        }

        /// <summary>
        /// ImageSource转换为Image
        /// </summary>
        /// <param name="imageSource"></param>
        /// <returns></returns>
        public static System.Drawing.Image ImageSourceToImage(ImageSource imageSource)
        {
            // Converts by a PNG round trip: WPF encodes the image into the stream, then GDI+
            // decodes it back.
            using (MemoryStream ms = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                BitmapImage bmpimg = imageSource as BitmapImage;
                if (bmpimg != null)
                {
                    // A BitmapImage loaded from a URI is decoded again from that URI rather than
                    // taken from its decoded pixels in memory.
                    if (bmpimg.UriSource != null)
                    {
                        encoder.Frames.Add(BitmapFrame.Create(bmpimg.UriSource));
                    }
                    else
                    {
                        // An ImageSource that is not a BitmapSource becomes null after the cast,
                        // and BitmapFrame.Create then throws to the caller.
                        var bmpFrame = BitmapFrame.Create(imageSource as BitmapSource);
                        encoder.Frames.Add(BitmapFrame.Create(bmpFrame));
                    }
                }
                else
                {
                    var bmpFrame = BitmapFrame.Create(imageSource as BitmapSource);
                    encoder.Frames.Add(BitmapFrame.Create(bmpFrame));
                }

                encoder.Save(ms);
                ms.Flush();
                // A copy, because an Image read from a stream needs the stream for its whole life.
                return new System.Drawing.Bitmap(System.Drawing.Image.FromStream(ms));
            }
        }

        /// <summary>
        /// Returns an open stream that the caller owns and must dispose. After Save the position is
        /// at the end, so a reader must seek to 0 first.
        /// </summary>
        public static MemoryStream ImageSourceToStream(ImageSource imageSource)
        {
            MemoryStream ms = new MemoryStream();

            String type = ".png";

            if (type.Equals(FileJpg))
            {
                //create an encoder
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                encoder.Frames.Add(BitmapFrame.Create(imageSource as BitmapSource));


                //save the image into the filestream using the encoder
                encoder.Save(ms);
            }
            else if (type.Equals(".png"))
            {
                //save current image as a png file
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(imageSource as BitmapSource));

                encoder.Save(ms);
            }
            else
            {
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(imageSource as BitmapSource));

                encoder.Save(ms);
            }

            ms.Flush();

            return ms;
        }


        #region-----------------------------温度转换------------------------
        /// <summary>
        /// AD值转温度值
        /// </summary>
        /// <param name="tmp">ad值</param>
        /// <returns></returns>
        public static float GetTemp(int tmp)
        {
            float temp = 0;
            // The raw value is tenths of a degree Celsius, offset by 100. For example, 1250 gives
            // 1250 / 10 - 100 = 25.0 °C, and 1255 keeps its tenth as 25.5 because the division is
            // in floating point. SetTempAD reverses this mapping.
            temp = tmp / 10.0f - 100;
            // Only °F and K are converted. Any other TempUnit, including °C or an unknown string,
            // leaves Celsius, so 25 °C becomes 25 * 1.8 + 32 = 77 °F, or 298.15 K.
            switch (TempUnit)
            {
                case "°F":
                    //f=c*1.80+32
                    temp = (float)(temp * 1.80 + 32);
                    break;
                case "K":
                    //K=C+273.15
                    temp = (float)(temp + 273.15);
                    break;
                default:
                    break;
            }
            return temp;
        }
        /// <summary>
        /// 从摄氏温度转设置类型温度
        /// </summary>
        /// <param name="tmp"></param>
        /// <returns></returns>
        public static float GetTemp(float tmp)
        {
            // Same unit mapping as the integer overload, but the input is already Celsius, so the
            // raw offset and scale are not applied.
            float temp = tmp;
            switch (TempUnit)
            {
                case "°F":
                    //f=c*1.80+32
                    temp = (float)(temp * 1.80 + 32);
                    break;
                case "K":
                    //K=C+273.15
                    temp = (float)(temp + 273.15);
                    break;
                default:
                    break;
            }
            return temp;
        }
        /// <summary>
        /// 从指定温度单位温度到当前设置类型温度
        /// </summary>
        /// <param name="tmp"></param>
        /// <returns></returns>
        public static float GetTemp(float tmp, string unit)
        {
            float temp = tmp;
            // Each source and target pair has its own formula, and unit strings must match
            // exactly, including the degree sign. A matching unit or an unrecognised source unit
            // returns tmp unchanged. Example: 77 with unit °F and TempUnit K gives (77 - 32) * 5 /
            // 9 + 273.15 = 298.15.
            switch (unit)
            {
                case "°C":
                    switch (TempUnit)
                    {
                        case "°F":
                            //f=c*1.80+32
                            temp = (float)(temp * 1.80 + 32);
                            break;
                        case "K":
                            temp = (float)(temp + 273.15);
                            break;
                        default: //°C
                            break;
                    }
                    break;
                case "°F":
                    switch (TempUnit)
                    {
                        case "°C":
                            //c=(f-32)*5/9
                            temp = (float)((temp - 32) * 5 / 9);
                            break;
                        case "K":
                            //k=c+273.15
                            temp = (float)((temp - 32) * 5 / 9 + 273.15);
                            break;
                        default: //°F
                            break;
                    }
                    break;
                case "K":
                    switch (TempUnit)
                    {
                        case "°C":
                            temp = (float)(temp - 273.15);
                            break;
                        case "°F":
                            //X = (Y - 273.15) * 1.8 + 32
                            temp = (float)((temp - 273.15) * 1.80 + 32);
                            break;
                        default:
                            break;
                            //K
                    }
                    break;
                default:
                    break;
            }

            return temp;
        }
        /// <summary>
        /// 从设置的温度单位到摄氏温度
        /// </summary>
        /// <param name="tmp"></param>
        /// <returns></returns>
        public static float SetTemp(float tmp)
        {
            // Inverse of GetTemp(float): it turns a value in the current unit back into Celsius,
            // so 77 with TempUnit °F gives (77 - 32) * 5 / 9 = 25.
            float temp = tmp;
            switch (TempUnit)
            {
                case "°F":
                    //c=(f-32)*5/9
                    temp = (float)((temp - 32) * 5 / 9);
                    break;
                case "K":
                    //c=k-273.15
                    temp = (float)(temp - 273.15);
                    break;
                default:
                    break;
            }

            return temp;
        }
        /// <summary>
        /// 从设置的温度单位到红外数据协议的温度值
        /// </summary>
        /// <param name="tmp"></param>
        /// <returns></returns>
        public static int SetTempAD(float tmp)
        {
            float temp = tmp;
            switch (TempUnit)
            {
                case "°F":
                    //c=(f-32)*5/9
                    temp = (float)((temp - 32) * 5 / 9);
                    break;
                case "K":
                    //c=k-273.15
                    temp = (float)(temp - 273.15);
                    break;
                default:
                    break;
            }
            // Maps Celsius to the raw encoding, so 25 °C gives (25 + 100) * 10 = 1250. The int
            // cast truncates toward zero, so 25.06 °C also gives 1250, and anything below -100 °C
            // becomes negative.
            temp = (temp + 100) * 10;
            return (int)temp;
        }
        #endregion

        #region---------------------------长度转换--------------------

        public static float GetLength(float length)
        {
            // Any LengthUnit other than exactly "m" is treated as feet, so 3.048 m becomes 3.048 /
            // 0.3048 = 10 ft.
            if (LengthUnit == "m")
            {
                return length;
            }
            else
            {
                return (float)(length / 0.3048);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="length"></param>
        /// <param name="fromUnit">要转换的单位</param>
        /// <param name="toUnit">转换后的单位</param>
        /// <returns></returns>
        public static float GetLength(float length, string fromUnit, string toUnit)
        {
            // Only m and ft are known. An unknown fromUnit, or an unknown toUnit, falls out of the
            // switch and returns the length unchanged. Example: 10 ft to m gives 10 * 0.3048 =
            // 3.048.
            switch (fromUnit)
            {
                case "m":
                    if (toUnit == "m")
                    {
                        return length;
                    }
                    else if (toUnit == "ft")
                    {
                        return (float)(length / 0.3048);
                    }
                    break;
                case "ft":
                    if (toUnit == "ft")
                    {
                        return length;
                    }
                    else if (toUnit == "m")
                    {
                        return (float)(length * 0.3048);
                    }
                    break;
            }
            return length;
        }

        #endregion

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <param name="Time">The time.</param>
        /// <returns></returns>
        public static string GetTime(string Time)
        {
            try
            {
                string t = Time;
                // Expects at least 14 characters: a four-character year, then five two-character
                // fields at offsets 4, 6, 8, 10 and 12, which are placed into the date and time
                // pattern in that order.
                string year = t.Substring(0, 4);
                string[] strTime = new string[6];
                strTime[0] = year;
                for (int i = 1; i < 6; i++)
                {
                    // 2 + i * 2 walks offsets 4 through 12. Characters after the fourteenth are
                    // ignored, and nothing checks that the fields are digits.
                    strTime[i] = t.Substring(2 + i * 2, 2);
                }
                t = string.Format("{0}-{1}-{2} {3}:{4}:{5}", strTime[0], strTime[1], strTime[2], strTime[3],
                                  strTime[4], strTime[5]);
                return t;
            }
            catch
            {
                // A null or too-short string throws inside Substring and comes back as an empty
                // string.
                return "";
            }
        }
        /// <summary>
        /// The image encoded in format, for libraries that take an image as bytes.
        /// </summary>
        public static byte[] ImageToBytes(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                // ToArray copies the whole buffer whatever the stream position is, so no seek is
                // needed here, unlike in the overload below.
                return ms.ToArray();
            }
        }

        /// <summary>
        /// image格式转byte
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] ImageToBytes(System.Drawing.Image image)
        {
            // Re-encodes the image in its own RawFormat when it is one of the five listed formats,
            // so a JPEG stays JPEG but is compressed again rather than copied byte for byte.
            System.Drawing.Imaging.ImageFormat imageFormat = image.RawFormat;
            using (MemoryStream ms = new MemoryStream())
            {
                if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                else if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                else if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                }
                else if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon))
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Icon);
                }
                else
                {
                    // An image made in memory (MemoryBmp) has no file format of its own.
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                }
                byte[] buffer = new byte[ms.Length];
                //Image.Save()会改变MemoryStream的Position，需要重新Seek到Begin
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(buffer, 0, buffer.Length);
                return buffer;
            }
        }
        /// <summary>
        /// byte转image
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static System.Drawing.Image BytesToImage(byte[] buffer)
        {
            // The MemoryStream is not disposed, because the returned Image keeps reading from it.
            // A corrupt buffer makes FromStream throw to the caller.
            MemoryStream ms = new MemoryStream(buffer);
            System.Drawing.Image image = System.Drawing.Image.FromStream(ms);
            return image;
        }

        /// <summary>
        /// 调整图片的尺寸大小
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="newW"></param>
        /// <param name="newH"></param>
        /// <returns></returns>
        public static Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
        {
            try
            {
                // Stretches the image to exactly newW by newH, so the aspect ratio changes when
                // the proportions differ. A zero or negative size makes the Bitmap constructor
                // throw, and the method returns null.
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = System.Drawing.Graphics.FromImage(b);
                // 插值算法的质量
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.GraphicsUnit.Pixel);
                g.Dispose();

                return b;
            }
            catch
            {
                return null;
            }

        }

        public static Dictionary<RPControl, RPPageControls> ReadImg(string path, string savePath)
        {
            // Maps each image control record to the page record with the same Name. An image that
            // no page matches keeps the default RPPageControls created for it.
            Dictionary<RPControl, RPPageControls> dicCtrl = new Dictionary<RPControl, RPPageControls>();

            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            BinaryReader r = new BinaryReader(fs, Encoding.Unicode);

            // fileLen counts the bytes not yet consumed and ends the loop at zero. A truncated
            // trailing header ends it earlier through the short-read check below.
            int fileLen = (int)r.BaseStream.Length;

            while (fileLen > 0)
            {
                RPControl rpCtrl = new RPControl();
                RPPageControls rpPage = new RPPageControls();

                byte[] buffer = r.ReadBytes(Marshal.SizeOf(rpCtrl));
                if (buffer.Length < Marshal.SizeOf(rpCtrl))
                {
                    break;
                }
                fileLen -= buffer.Length;

                // The header bytes are copied field by field through unmanaged memory, so the
                // RPControl layout must match the file's byte layout exactly.
                rpCtrl = (RPControl)ByteToStruct(buffer, rpCtrl.GetType());

                // Only the Image and Page Ids are handled; any other Id consumes only its header
                // bytes.
                switch (rpCtrl.Id)
                {
                    //图片
                    case (int)ControlType.Image:
                        // The record is added before its payload is read; an equal RPControl
                        // already in the dictionary makes Add throw out of the method.
                        dicCtrl.Add(rpCtrl, rpPage);

                        // Length bytes of image data follow the header. At end of file ReadBytes
                        // returns fewer bytes, and fileLen shrinks only by what was actually read.
                        buffer = r.ReadBytes(rpCtrl.Length);
                        fileLen -= buffer.Length;
                        //保存图片
                        if (rpCtrl.Name != "")
                        {
                            // The name comes from the file, so the joined path must stay under
                            // savePath before anything is written; a name such as ..\x.png
                            // resolves outside the folder and is skipped.
                            string imgPath = savePath + "\\" + rpCtrl.Name;
                            if (IsInsideFolder(savePath, imgPath))
                            {
                                SaveImg(buffer, imgPath, FileMode.Create);
                            }
                        }

                        break;
                    //分页
                    case (int)ControlType.Page:
                        // A page record reuses the header bytes already read, now read as
                        // RPPageControls, and consumes no further bytes.
                        rpPage = (RPPageControls)ByteToStruct(buffer, rpPage.GetType());

                        //找到对应一页的所有信息
                        foreach (var keyValue in dicCtrl)
                        {
                            if (keyValue.Key.Name == rpPage.Name)
                            {
                                dicCtrl[keyValue.Key] = rpPage;
                                break;
                            }
                        }
                        break;
                }

            }

            fs.Close();
            r.Close();

            return dicCtrl;
        }

        /// <summary>
        /// Returns true only when filePath, after . and .. segments are resolved, lies strictly
        /// below folder. Example: with folder C:\out, the name a.png resolves to C:\out\a.png and
        /// passes, while ..\a.png resolves to C:\a.png and fails. The folder itself fails the
        /// length test, the prefix match ignores case, and any path error returns false.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            try
            {
                string baseDir = Path.GetFullPath(folder + "\\");
                // The trailing separator stops a sibling folder such as C:\output from matching
                // the prefix C:\out.
                if (!baseDir.EndsWith("\\"))
                {
                    baseDir += "\\";
                }
                string fullPath = Path.GetFullPath(filePath);
                return fullPath.Length > baseDir.Length
                    && fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        #region-----------------------Image转二进制，二进制转Image，存在文件，从文件读--------
        /// <summary>
        /// 保存图片
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="savePath"></param>
        /// <param name="mode"></param>
        private static void SaveImg(byte[] buff, string savePath, FileMode mode = FileMode.Create)
        {
            // Every IO error is swallowed, so a failed write gives the caller no signal.
            try
            {
                // FileMode.Create replaces any existing file that has the same name.
                using (FileStream fs = new FileStream(savePath, mode))
                {
                    BinaryWriter w = new BinaryWriter(fs, Encoding.Unicode);

                    w.Write(buff, 0, buff.Length);

                    fs.Close();
                    w.Close();
                }
            }
            catch
            {
            }

        }

        public static object ByteToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);

            // Only the first SizeOf(type) bytes are used and extra bytes are ignored. A shorter
            // array returns null, and casting that null to a value type throws a
            // NullReferenceException.
            if (size > bytes.Length)
            {
                return null;
            }

            // The bytes pass through unmanaged memory because PtrToStructure reads only from a
            // pointer; the block is freed once the managed object exists.
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            Marshal.Copy(bytes, 0, structPtr, size);

            object obj = Marshal.PtrToStructure(structPtr, type);

            Marshal.FreeHGlobal(structPtr);

            return obj;
        }

        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);

            IntPtr buffer = Marshal.AllocHGlobal(size);

            try
            {
                // false means the block's old contents are not freed first, which fits a block
                // that was just allocated and holds nothing to release.
                Marshal.StructureToPtr(structObj, buffer, false);

                byte[] bytes = new byte[size];

                Marshal.Copy(buffer, bytes, 0, size);

                return bytes;
            }
            finally
            {
                // finally frees the block even when StructureToPtr throws for a type that has no
                // marshallable layout.
                Marshal.FreeHGlobal(buffer);
            }
        }
        #endregion

        #region  -----------通过Make方式方式获取图片

        private static Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {
            // Works only for an image created from a stream. One loaded from a URI has a null
            // StreamSource, and the Bitmap constructor then throws.
            return new Bitmap(bitmapImage.StreamSource);
        }

        private static BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            // Same handle lifecycle as ToBitmapSource: the GDI handle is deleted once WPF holds
            // its own copy of the pixels.
            IntPtr hBitmap = bitmap.GetHbitmap();
            BitmapSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                                                           hBitmap, IntPtr.Zero, Int32Rect.Empty,
                                                                           BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return wpfBitmap;
        }
        /// <summary>
        /// 从源Image对象得到的Bitmap对象中获得缩小后的Bitmap对象
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap makeSmallBitmap(System.Drawing.Bitmap sourceImage, int _width, int _height)
        {
            try
            {
                // The using disposes sourceImage, so the caller hands over ownership and must not
                // use the bitmap afterwards, even when scaling fails.
                using (sourceImage)
                {
                    int w, h;
                    int width = sourceImage.Width;
                    int height = sourceImage.Height;

                    // Sizes the result to cover the target box: the relatively shorter side
                    // matches the target and the other side overshoots. Example: 640x480 into
                    // 160x160 has a ratio of 1.33, which is above 1, so h = 160 and w = 160 * 640
                    // / 480 = 213. The comparison uses decimal so the ratios are not truncated,
                    // and a zero height throws and returns null.
                    if (((decimal)width / (decimal)height) <= ((decimal)_width / (decimal)_height))
                    {
                        w = _width;
                        h = _width * height / width;
                    }
                    else
                    {
                        w = _height * width / height;
                        h = _height;
                    }

                    Bitmap bitmap = new Bitmap(w, h);
                    using (Graphics graph = Graphics.FromImage(bitmap))
                    {
                        // 插值算法的质量
                        graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graph.Clear(System.Drawing.Color.Black);

                        graph.DrawImage(sourceImage, new Rectangle(0, 0, w, h), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                        graph.Dispose();
                    }
                    return bitmap;
                }
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("makeSmallBitmap失败:");
                return null;
            }
        }

        /// <summary>
        /// 从源Image对象得到的BitmapImage对象中获得缩小后的Bitmap对象
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <returns></returns>
        public static BitmapSource makeSmallImage(string filePath, int _width, int _height)
        {
            try
            {
                // FromFile locks the file until the image is disposed; the using releases the lock
                // before the method returns.
                using (System.Drawing.Image imgOriginal = System.Drawing.Image.FromFile(filePath))
                {
                    int w, h;
                    int width = imgOriginal.Width;
                    int height = imgOriginal.Height;

                    // Uses the same cover-style sizing as makeSmallBitmap. A zero-height image
                    // throws in the decimal division and returns null through the catch.
                    if (((decimal)width / (decimal)height) <= ((decimal)_width / (decimal)_height))
                    {
                        w = _width;
                        h = _width * height / width;
                    }
                    else
                    {
                        w = _height * width / height;
                        h = _height;
                    }

                    Bitmap bitmap = new Bitmap(w, h);
                    using (Graphics graph = Graphics.FromImage(bitmap))
                    {
                        // 插值算法的质量
                        graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graph.Clear(System.Drawing.Color.Black);

                        graph.DrawImage(imgOriginal, new Rectangle(0, 0, w, h), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
                        //绘制Logo
                        Bitmap extraImage = null;

                        // The logo is a WPF pack resource, so WPF decodes it, re-encodes it as PNG
                        // in memory, and GDI+ decodes it again into a Bitmap that Graphics can
                        // draw.
                        using (MemoryStream ms = new MemoryStream())
                        {
                            PngBitmapEncoder pngBitmapEncoder = new PngBitmapEncoder();
                            BitmapFrame bitmapFrame = BitmapFrame.Create
                                 (new Uri("pack://application:,,,/Resource/HT2.png", UriKind.RelativeOrAbsolute));
                            pngBitmapEncoder.Frames.Add(bitmapFrame);
                            pngBitmapEncoder.Save(ms);

                            extraImage = new Bitmap(ms);
                        }
                        // Draws the logo at 40 by 20 pixels in the bottom-left corner; y = h - 20
                        // puts its lower edge on the thumbnail's lower edge.
                        graph.DrawImage(extraImage, 0, h - 20, 40, 20);
                        extraImage.Dispose();

                        graph.Dispose();
                    }
                    // The GDI+ bitmap is needed only until WPF has copied its pixels, so it is
                    // disposed right after the conversion.
                    using (bitmap)
                    {
                        return BitmapToBitmapSource(bitmap);
                    }
                }
            }
            catch (Exception e)
            {
                // Load, resource and drawing failures are written to the debug output with the
                // file path, and the method returns null.
                System.Diagnostics.Debug.WriteLine("makeSmallImage失败:" + filePath + "  " + e.Message);
                return null;
            }

        }
        /// <summary>
        /// 通过bitmap制作BitmapIamge
        /// </summary>
        /// <param name="sourceImage"></param>
        /// <param name="_width"></param>
        /// <param name="_height"></param>
        /// <returns></returns>
        public static BitmapSource makeSmallImage(Bitmap sourceImage, int _width, int _height)
        {
            // Unlike makeSmallBitmap, this overload leaves sourceImage undisposed, so the caller
            // keeps ownership. The sizing is the same cover-style fit.
            try
            {
                int w, h;
                int width = sourceImage.Width;
                int height = sourceImage.Height;

                if (((decimal)width / (decimal)height) <= ((decimal)_width / (decimal)_height))
                {
                    w = _width;
                    h = _width * height / width;
                }
                else
                {
                    w = _height * width / height;
                    h = _height;
                }

                using (Bitmap bitmap = new Bitmap(w, h))
                {
                    using (Graphics graph = Graphics.FromImage(bitmap))
                    {
                        // 插值算法的质量
                        graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graph.Clear(System.Drawing.Color.Black);
                        graph.DrawImage(sourceImage, new Rectangle(0, 0, w, h), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);

                        graph.Dispose();
                    }
                    return BitmapToBitmapSource(bitmap);
                }
            }
            catch
            {
                System.Diagnostics.Debug.WriteLine("makeSmallImage失败:");
                return null;
            }

        }
        #endregion
        /// <summary>
        /// 调整音频的声音
        /// </summary>
        /// <param name="buf"></param>
        /// <param name="size"></param>
        /// <param name="multiple"></param>
        public static void RaiseVolume(byte[] buf, int size, int multiple)
        {
            // Treats buf as a PCM WAV image: the first 44 bytes are the header, and the rest are
            // 16-bit little-endian signed samples, read as a low byte then a high byte.
            int clipCount = 0;
            // This first pass only counts the samples that would overflow after multiplying by
            // multiple; it writes nothing.
            for (int i = 44; i < size; i += 2)
            {
                int MAX = 32767;
                byte low = buf[i];
                byte high = buf[i + 1];
                // The short cast restores the sign, so a low byte of 0x00 and a high byte of 0x80
                // give -32768.
                int temp = (short)(((high & 0xFF) << 8) | low);
                temp *= multiple;
                if (temp > MAX || temp < -32768)
                {
                    clipCount++;
                }
            }
            // The gain is applied only when fewer than 100 samples would clip; otherwise the
            // buffer stays untouched. With multiple 3, a sample of 4096 becomes 12288, while 16384
            // would become 49152, counts as a clip, and is clamped to 32767 in the second pass.
            if (clipCount < 100)
            {
                for (int i = 44; i < size; i += 2)
                {
                    int MAX = 32767;
                    int MIN = -32768;
                    byte low = buf[i];
                    byte high = buf[i + 1];
                    int temp = (short)(((high & 0xFF) << 8) | low);
                    temp *= multiple;
                    if (temp < MIN)
                    {
                        temp = MIN;
                    }
                    else if (temp > MAX)
                    {
                        temp = MAX;
                    }

                    // Writes the sample back little-endian; each byte cast keeps the low 8 bits of
                    // its part of the clamped value.
                    buf[i] = (byte)(temp);
                    buf[i + 1] = (byte)(temp >> 8);
                }
            }

        }
        /// <summary>
        /// 得到指定视图的缓存位图
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static BitmapSource ConvertToBitmapSource(System.Windows.UIElement element)
        {

            //dpi 96,渲染成一个位图源 
            double _width = 640;
            double _height = 480;

            {
                // Uses the laid-out size when there is one. An element that has not been rendered
                // yet has a zero RenderSize, so its declared Width and Height are used instead.
                if (element.RenderSize.Width == 0 || element.RenderSize.Height == 0)
                {
                    _width = (element as FrameworkElement).Width;
                    _height = (element as FrameworkElement).Height;
                    Console.WriteLine("element.RenderSize.Width");
                }
                else
                {
                    _width = element.RenderSize.Width;
                    _height = element.RenderSize.Height;
                }
            }

            #region 设置边框的颜色为透明
            // UnsetValue records that no local BorderBrush was set, so the restore step clears the
            // property instead of fixing a value on it.
            object oldBorder = DependencyProperty.UnsetValue;
            try
            {
                // Dispatcher.Invoke runs the change on the element's thread and waits for it, so
                // the layout is updated before the capture below.
                element.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    oldBorder = element.ReadLocalValue(Control.BorderBrushProperty);
                    //需要把边框设置隐藏了，不然会有边框大小改变的问题
                    element.SetValue(Control.BorderBrushProperty, new SolidColorBrush(Colors.Transparent));
                    element.UpdateLayout();
                }));
			}
			catch (Exception ex)
			{
				Console.WriteLine("Render error:" + ex.Message);
			}
            #endregion

            #region 以固定要求创建一个图片，防止出现椭圆形的图

            // Renders at four times the element's size at 96 DPI, so a 640x480 element becomes a
            // 2560x1920 pixel bitmap.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)(_width * 4), (int)(_height * 4), 96, 96, PixelFormats.Pbgra32);

            //创建一个与旧图片宽高相同的绘制图片 
            VisualBrush vb = new VisualBrush(element);
            // Painting the element through a VisualBrush onto a rectangle four times its size
            // scales the content up to fill the whole bitmap.
            DrawingVisual drawingVisual = new DrawingVisual();
            System.Windows.Media.DrawingContext dc = drawingVisual.RenderOpen();
            dc.DrawRectangle(vb, null, new System.Windows.Rect(new System.Windows.Point(0, 0), new System.Windows.Point(_width * 4, _height * 4)));
            dc.Close();

            bmp.Render(drawingVisual);



            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            BitmapFrame frame = BitmapFrame.Create(bmp);
            pngEncoder.Frames.Add(frame);
            #endregion

            #region 设置边框的颜色恢复初始
            try
            {
                element.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    if (oldBorder == DependencyProperty.UnsetValue)
                    {
                        element.ClearValue(Control.BorderBrushProperty);
                    }
                    else
                    {
                        element.SetValue(Control.BorderBrushProperty, oldBorder);
                    }
                    element.UpdateLayout();
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine("Render error:" + ex.Message);
            }
            #endregion

            return bmp;
        }
        /// <summary>
        /// 以红外摄像头的比例设置截图
        /// </summary>
        /// <param name="b"></param>
        /// <param name="IrWidth"></param>
        /// <param name="IrHeight"></param>
        /// <returns></returns>
        public static Bitmap CutIRImage(Bitmap b, int IrWidth, int IrHeight)
        {
            if (b==null)
            {
                return null;
            }
            int StartX, StartY, Width, Height;
            int temp_width = b.Width;
            int temp_height = b.Height;

            // Crops a centred region with the aspect ratio IrWidth / IrHeight. With a ratio of 1
            // or more the full width is kept: a 1280x1024 image with 384x288 (ratio 1.33) gives a
            // height of 960 and StartY of 32. With a narrower ratio the full height is kept: a
            // 640x480 image with 120x160 (ratio 0.75) gives a width of 360 and StartX of 140.
            double ratio = IrWidth * 1.00 / IrHeight;

            if (ratio >= 1.00)
            {
                StartX = 0;
                Width = temp_width;
                Height = (int)(temp_width * 1.00 / ratio);
                StartY = (temp_height - Height) / 2;
            }
            else
            {
                StartY = 0;
                Height = temp_height;
                Width = (int)(temp_height * 1.00 * ratio);
                StartX = (temp_width - Width) / 2;
            }

            if (StartX >= temp_width || StartY >= temp_height)
            {
                return null;
            }

            // Trims the crop so it does not reach past the right or bottom edge of the source.
            if (StartX + Width > temp_width)
            {
                Width = temp_width - StartX;
            }
            if (StartY + Height > temp_height)
            {
                Height = temp_height - StartY;
            }

            try
            {
                // The output is 24-bit RGB, so any alpha channel in the source is dropped.
                Bitmap _bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics graph = System.Drawing.Graphics.FromImage(_bitmap);
                graph.DrawImage(b,
                      new System.Drawing.Rectangle(0, 0, Width, Height),
                      new System.Drawing.Rectangle(StartX, StartY,
                                  Width, Height),
                                  System.Drawing.GraphicsUnit.Pixel);
                graph.Dispose();
                return _bitmap;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 温度曲线图表初始化
        /// </summary>
        /// <param name="control"></param>
        public static void InitZedGraphInrush(ZedGraph.ZedGraphControl control)
        {
            // Dark theme: light grey axes and labels on a near-black background, with dark grey
            // horizontal grid lines.
            System.Drawing.Color axisColor = System.Drawing.Color.FromArgb(163, 163, 163);
            System.Drawing.Color bgColor = System.Drawing.Color.FromArgb(23, 23, 24);
            System.Drawing.Color mjgColor = System.Drawing.Color.FromArgb(44, 45, 50);
            control.IsShowPointValues = false;
            control.IsShowContextMenu = false;
            int PenWidth = 1;
            // Clears existing curves and graph objects, so calling this again resets the chart
            // rather than stacking curves on it.
            control.GraphPane.CurveList.Clear();
            control.GraphPane.GraphObjList.Clear();
            #region === 主轴设计 ===
            ZedGraph.GraphPane zg = control.GraphPane;
            // The Y title follows TempUnit at the time of the call. An unknown unit keeps the
            // previous title, and a later unit change needs another call.
            switch (Common.TempUnit)
            {
                case "°C":
                    zg.YAxis.Title.Text = "T[°C]";
                    break;
                case "°F":
                    zg.YAxis.Title.Text = "T[°F]";
                    break;
                case "K":
                    zg.YAxis.Title.Text = "T[K]";
                    break;
                default:
                    break;
            }

            // 主体颜色设计
            zg.Chart.Fill.IsVisible = false;
            zg.Chart.Border.IsVisible = false;//没有边框

            //===========================================
            // 图列设计

            zg.Legend.Fill.Brush = new SolidBrush(bgColor);
            zg.Legend.Border.Color = bgColor;
            zg.Legend.FontSpec.FontColor = System.Drawing.Color.White;
            //===========================================

            //轴线可见         
            zg.XAxis.IsVisible = true;
            zg.X2Axis.IsVisible = true;
            zg.Y2Axis.IsVisible = true;

            // --- X轴(底)详细设计 Start ---
            // X轴颜色设计
            zg.XAxis.Color = axisColor;
            zg.XAxis.Title.FontSpec.IsAntiAlias = true;
            zg.XAxis.Title.FontSpec.IsBold = false;
            zg.XAxis.Title.FontSpec.FontColor = axisColor;
            zg.XAxis.Scale.FontSpec.FontColor = axisColor;

            zg.XAxis.MajorTic.Color = axisColor;

            //主刻度设计
            zg.XAxis.MajorTic.IsInside = true;    //刻度做在内部
            zg.XAxis.MajorTic.IsOutside = false;  //刻度做在坐标轴外面
            zg.XAxis.MajorTic.IsOpposite = false; //刻度标记显示在右侧

            //次刻度设计
            zg.XAxis.MinorTic.IsInside = false;    //刻度做在内部
            zg.XAxis.MinorTic.IsOutside = false;   //刻度做在坐标轴外面
            zg.XAxis.MinorTic.IsOpposite = false;  //刻度标记显示在右侧

            //是否显示轴
            zg.XAxis.IsAxisSegmentVisible = true;

            //主刻度的宽度
            zg.XAxis.MajorTic.PenWidth = PenWidth;

            // X轴网格设计
            //主刻度线
            zg.XAxis.MajorGrid.IsVisible = false;
            // --- X轴(底)详细设计 End ---

            // --- X2轴(顶)详细设计 Start---
            // X2轴颜色设计
            zg.X2Axis.Color = axisColor;
            zg.X2Axis.Title.FontSpec.IsAntiAlias = true;
            zg.X2Axis.Title.FontSpec.IsBold = false;
            zg.X2Axis.Title.FontSpec.FontColor = axisColor;
            zg.X2Axis.Scale.FontSpec.FontColor = axisColor;
            zg.X2Axis.MajorTic.Color = axisColor;

            //主刻度设计
            zg.X2Axis.MajorTic.IsInside = false;    //刻度做在内部
            zg.X2Axis.MajorTic.IsOutside = false;   //刻度做在坐标轴外面
            zg.X2Axis.MajorTic.IsOpposite = false;  //刻度标记显示在右侧

            //次刻度设计
            zg.X2Axis.MinorTic.IsInside = false;    //刻度做在内部
            zg.X2Axis.MinorTic.IsOutside = false;   //刻度做在坐标轴外面
            zg.X2Axis.MinorTic.IsOpposite = false;  //刻度标记显示在右侧


            zg.X2Axis.Scale.IsVisible = false;
            //是否显示轴
            zg.X2Axis.IsAxisSegmentVisible = true;

            //主刻度的宽度
            zg.X2Axis.MajorTic.PenWidth = PenWidth;
            // --- X2轴(顶)详细设计 End ---

            // --- Y轴(左)详细设计 Start---
            // Y轴颜色设计
            zg.YAxis.Color = axisColor;
            zg.YAxis.MajorTic.IsInside = false;
            zg.YAxis.MajorTic.IsOutside = false;
            zg.YAxis.MajorTic.IsOpposite = false;

            zg.YAxis.MinorTic.IsInside = false;    //刻度做在内部
            zg.YAxis.MinorTic.IsOutside = false;   //刻度做在坐标轴外面
            zg.YAxis.MinorTic.IsOpposite = false;  //刻度标记显示在右侧
            zg.YAxis.Title.FontSpec.FontColor = axisColor;

            // Y轴网格设计
            zg.YAxis.MajorGrid.IsVisible = true;
            zg.YAxis.MajorGrid.Color = mjgColor;

            zg.YAxis.MajorTic.Color = axisColor;
            zg.YAxis.Title.FontSpec.IsBold = false;
            zg.YAxis.Scale.FontSpec.FontColor = axisColor;
            zg.YAxis.Type = ZedGraph.AxisType.Linear;

            //是否显示轴
            zg.YAxis.IsAxisSegmentVisible = true;

            //主刻度的宽度
            zg.YAxis.MajorTic.PenWidth = PenWidth;

            //X=0轴不加粗显示
            zg.YAxis.MajorGrid.IsZeroLine = false;
            //Y左轴，刻度是否自动调整
            zg.YAxis.Scale.MagAuto = false;
            zg.Y2Axis.Scale.MagAuto = false;
            // --- Y轴(左)详细设计 End---

            // --- Y2轴(右)详细设计 Start---
            // Y2轴颜色设计
            zg.Y2Axis.Color = axisColor;
            zg.Y2Axis.MajorTic.IsInside = false;
            zg.Y2Axis.MajorTic.IsOutside = false;
            zg.Y2Axis.MajorTic.IsOpposite = false;
            zg.Y2Axis.MinorTic.IsInside = false;    //刻度做在内部
            zg.Y2Axis.MinorTic.IsOutside = false;   //刻度做在坐标轴外面
            zg.Y2Axis.MinorTic.IsOpposite = false;  //刻度标记显示在右侧
            zg.Y2Axis.Title.FontSpec.FontColor = axisColor;

            // Y2轴网格设计
            zg.Y2Axis.MajorGrid.IsVisible = false;
            zg.Y2Axis.MajorGrid.Color = mjgColor;

            zg.Y2Axis.MajorTic.Color = axisColor;
            zg.Y2Axis.Title.FontSpec.IsAntiAlias = true;
            zg.Y2Axis.Scale.FontSpec.FontColor = axisColor;
            zg.Y2Axis.Type = ZedGraph.AxisType.Linear;
            zg.Y2Axis.Scale.IsVisible = false;
            //是否显示轴
            zg.Y2Axis.IsAxisSegmentVisible = true;

            //主刻度的宽度
            zg.Y2Axis.MajorTic.PenWidth = PenWidth;

            //X=0轴不加粗显示
            zg.Y2Axis.MajorGrid.IsZeroLine = false;
            // --- Y2轴(右)详细设计---

            //===========================================
            // 图表主标题
            zg.Title.Text = " ";
            zg.Title.FontSpec.Size = 1;
            //====================================================

            // 为了避免本色框美色，需要再设定一下本框颜色
            zg.Fill = new ZedGraph.Fill(bgColor);
            zg.Border.IsVisible = false;
            zg.Border.Color = axisColor;
            zg.Border.Width = 10;
            //===========================================

            // 轴标题隐蔽
            zg.XAxis.Title.IsVisible = false;
            zg.YAxis.Title.IsVisible = true;

            #endregion
            ZedGraph.XDate xDateValue = new ZedGraph.XDate(DateTime.Now);
            // Both AddSeconds calls shift xDateValue, so Max ends about 60 seconds after Min,
            // giving a one-minute window that starts now.
            xDateValue.AddSeconds(-1);

            ZedGraph.XDate xDateMin = new ZedGraph.XDate(DateTime.Now);
            xDateValue.AddSeconds(61);
            //X轴范围 

            zg.XAxis.Scale.Max = xDateValue;
            zg.XAxis.Scale.Min = xDateMin;
            // These overwrite the axisColor set above, so the left, right and top axis lines take
            // the background colour and blend into it.
            zg.YAxis.Color = bgColor;
            zg.Y2Axis.Color = bgColor;
            zg.X2Axis.Color = bgColor;

            // A date axis with HH:mm:ss labels reads the XDate Min and Max values above as clock
            // times.
            control.GraphPane.XAxis.Type = ZedGraph.AxisType.Date;

            #region
            control.GraphPane.XAxis.Scale.Format = "HH:mm:ss";
            #endregion
            //zedgraph控件刷新
            control.AxisChange();

            // AxisChange recalculates the scale layout first, and Refresh then repaints using it.
            control.Refresh();
        }

    }
}
