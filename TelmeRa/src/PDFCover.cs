/*
 * The flattened cover that the PDF, Excel and RTF writers read: PDFCover collects the cover's items
 * as ImageObj (a bitmap at a position and size) and TextBoxObj (a text with its font, style and
 * alignment; the alignments hold the int of the WPF enums).
 */
using System.Collections.Generic;

namespace TelmeRa
{
    /// <summary>
    /// 封面对象集合
    /// </summary>
    public class PDFCover
    {
        /// <summary>
        /// ImageObj 与 TextBoxObj 对象
        /// </summary>
        public List<object> ObjCollect = new List<object>();
    }

    /// <summary>
    /// 封面图片对象
    /// </summary>
    public class ImageObj
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;
        public System.Drawing.Bitmap Image;
    }

    /// <summary>
    /// 封面文本对象
    /// </summary>
    public class TextBoxObj
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;
        public string Text;
        public string FontName;
        public double FontSize;
        public bool IsBold;
        public bool IsItalic;
        public bool IsUnderLine;
        public int HorizontalAlignment;
        public int VerticalAlignment;
    }
}
