/*
 * The eight palettes, in ColorType order 0..7 (Iron, Rainbow, Grey, GreyRed = grey inverted, Sepia,
 * BlueRed, HotCold, Feather), each a 256 × 3 RGB table with the cold end at 0 and the hot end at
 * 255, interpolated between a few anchor colours; and the palette legend bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
namespace IRMeterLibrary
{
    public static class Colordata
    {
        /// <summary>
        /// Anchors per palette: index, R, G, B, ascending by index from 0 to 255.
        /// </summary>
        private static readonly int[][] anchors =
        {
            new[] { 0, 0, 0, 0, 50, 32, 0, 110, 100, 140, 0, 150, 150, 225, 60, 30, 200, 250, 160, 0, 235, 255, 230, 60, 255, 255, 255, 255 },
            new[] { 0, 40, 0, 90, 40, 0, 0, 255, 90, 0, 255, 255, 130, 0, 255, 0, 170, 255, 255, 0, 215, 255, 0, 0, 255, 255, 255, 255 },
            new[] { 0, 0, 0, 0, 255, 255, 255, 255 },
            new[] { 0, 255, 255, 255, 255, 0, 0, 0 },
            new[] { 0, 30, 15, 5, 128, 150, 100, 60, 255, 255, 240, 210 },
            new[] { 0, 0, 0, 255, 255, 255, 0, 0 },
            new[] { 0, 0, 255, 255, 100, 0, 0, 255, 128, 40, 40, 40, 156, 255, 0, 0, 255, 255, 255, 0 },
            new[] { 0, 48, 0, 96, 64, 0, 80, 255, 128, 0, 220, 160, 192, 255, 230, 0, 255, 255, 120, 200 },
        };

        private static readonly int[][,] tables = new int[anchors.Length][,];

        /// <summary>
        /// The 256 × 3 RGB table of a palette; an index outside 0..7 gives Iron.
        /// </summary>
        internal static int[,] getColorArray(int colorType)
        {
            if (colorType < 0 || colorType >= anchors.Length)
                colorType = 0;
            if (tables[colorType] == null)
            {
                int[] a = anchors[colorType];
                int[,] t = new int[256, 3];
                for (int k = 0; k + 4 < a.Length; k += 4)
                {
                    for (int i = a[k]; i <= a[k + 4]; i++)
                    {
                        float f = (i - a[k]) / (float)(a[k + 4] - a[k]);
                        for (int c = 0; c < 3; c++)
                            t[i, c] = (int)Math.Round(a[k + 1 + c] + (a[k + 5 + c] - a[k + 1 + c]) * f);
                    }
                }
                tables[colorType] = t;
            }
            return tables[colorType];
        }

        /// <summary>
        /// 色带图: a vertical gradient of the palette with the hot end at the top, maxText above it
        /// and minText below it, on a transparent background. The caller owns the bitmap.
        /// </summary>
        public static Bitmap getColorImage(int colorType, string maxText, string minText, Color textColor)
        {
            const int width = 56, bar = 200, text = 18;
            int[,] t = getColorArray(colorType);
            Bitmap bmp = new Bitmap(width, bar + 2 * text, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            using (Brush brush = new SolidBrush(textColor))
            {
                for (int y = 0; y < bar; y++)
                {
                    int i = 255 - y * 255 / (bar - 1);
                    using (Pen pen = new Pen(Color.FromArgb(t[i, 0], t[i, 1], t[i, 2])))
                        g.DrawLine(pen, 8, text + y, width - 9, text + y);
                }
                StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(maxText ?? "", font, brush, new RectangleF(0, 0, width, text), center);
                g.DrawString(minText ?? "", font, brush, new RectangleF(0, text + bar, width, text), center);
            }
            return bmp;
        }
    }
}
