/*
 * The temperature and colour distribution of the current thermal image, with its isotherm bands.
 * The chart runs from the image's lowest to its highest temperature: each bar counts the pixels of
 * one temperature step and is drawn in the colour those pixels get, and every enabled band is laid
 * over its temperature range. A Between band can be dragged by an edge or by its middle; the new
 * thresholds are raised through onIrEqualTempUpdata.
 *
 * The bands are painted by the library's own renderer: the reader's palette table gets the bands'
 * colours on the steps they cover under the current level/span (EqualTempObj.PaintPalette), and
 * the image is re-rendered. The painted table is put back from a copy before every repaint and
 * when the control is unloaded.
 *
 * UpdataColor may be called from any thread; the work is posted to the control's dispatcher, and
 * calls that arrive while one is pending are merged. Every render of the library also posts one, so
 * the bands follow palette, level/span and parameter changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using IRImageView;
using IRImageView.DrawIRObj;
using IRMeterLibrary;

namespace IRColorView
{
    /// <summary>
    /// 色彩分布图：温度直方图与等温线
    /// </summary>
    public class IRColorView : UserControl
    {
        public delegate void IrEqualTempUpdataEventHandler(uint fileHandle, string fileName, EqualTempObj eobj);

        /// <summary>
        /// Raised while the user drags a band, with its new thresholds (°C).
        /// </summary>
        public event IrEqualTempUpdataEventHandler onIrEqualTempUpdata;

        /// <summary>
        /// Number of temperature steps of the chart.
        /// </summary>
        private const int Bins = 100;

        /// <summary>
        /// Distance in pixels within which a press takes a band edge.
        /// </summary>
        private const double EdgeGrip = 4;

        private IRPictureBoxLibrary irLibrary;
        private readonly List<EqualTempObj> equalTemps = new List<EqualTempObj>();

        private int[] histogram = new int[Bins];
        private float chartMin = 0, chartMax = 1;

        private int[,] paintedTable;
        private int[,] paintedCopy;
        private string paintedKey = "";

        private bool isPending = false;
        private bool isLoaded = false;

        private EqualTempObj dragObj;
        private int dragEdge;
        private float dragStartTemp, dragStartT1, dragStartT2;

        public IRColorView()
        {
            ClipToBounds = true;
            Loaded += IRColorView_Loaded;
            Unloaded += IRColorView_Unloaded;
            // A hidden view skips the counting, so it counts again when it is shown.
            IsVisibleChanged += (sender, e) => UpdataColor();
        }

        /// <summary>
        /// Binds the view to the picture control whose image it shows.
        /// </summary>
        public void setIRLibrary(IRPictureBoxLibrary lib)
        {
            if (irLibrary != null)
            {
                irLibrary.IRImageLibrary.IrBimapUpdata -= IRImageLibrary_IrBimapUpdata;
            }
            irLibrary = lib;
            if (irLibrary != null)
            {
                irLibrary.IRImageLibrary.IrBimapUpdata += IRImageLibrary_IrBimapUpdata;
            }
            UpdataColor();
        }

        /// <summary>
        /// Adds a band at the end of the list; its Index becomes its position.
        /// </summary>
        public void AddEqualTemp(EqualTempObj obj)
        {
            obj.Index = equalTemps.Count;
            equalTemps.Add(obj);
            UpdataColor();
        }

        /// <summary>
        /// Sets band index: enabled or not, thresholds t1/t2 (°C; High uses t1, Low uses t2), colour
        /// and mode. An index that was never added is ignored.
        /// </summary>
        public void UpataEqualTemp(int index, bool enable, float t1, float t2, Color color, EqualTempObj.EqualMode mode)
        {
            if (index < 0 || index >= equalTemps.Count)
            {
                return;
            }
            EqualTempObj obj = equalTemps[index];
            obj.Enable = enable;
            obj.Temp1 = t1;
            obj.Temp2 = t2;
            obj.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
            obj.Mode = mode;
            UpdataColor();
        }

        /// <summary>
        /// Recomputes the distribution and repaints the bands; callable from any thread.
        /// </summary>
        public void UpdataColor()
        {
            lock (equalTemps)
            {
                if (isPending)
                {
                    return;
                }
                isPending = true;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (equalTemps)
                {
                    isPending = false;
                }
                Updata();
            }));
        }

        private void IRImageLibrary_IrBimapUpdata(uint fileHandle, string filename, System.Drawing.Bitmap bmp)
        {
            UpdataColor();
        }

        private void IRColorView_Loaded(object sender, RoutedEventArgs e)
        {
            isLoaded = true;
            UpdataColor();
        }

        private void IRColorView_Unloaded(object sender, RoutedEventArgs e)
        {
            isLoaded = false;
            RestorePalette();
            paintedKey = "";
        }

        private void Updata()
        {
            // A disposed picture control has no reader any more.
            if (irLibrary == null || !isLoaded || irLibrary.IRImageLibrary == null)
            {
                return;
            }
            PaintBands();
            if (IsVisible)
            {
                CountPixels();
                InvalidateVisual();
            }
        }

        #region 等温线着色

        /// <summary>
        /// The AD window the renderer maps onto the palette: the user's, or the automatic one.
        /// </summary>
        private void GetLevelSpan(IrImageLibrary lib, out int level, out int span)
        {
            level = lib.UserLevel;
            span = lib.UserSpan;
            if (level == 0 && span == 0)
            {
                level = lib.IRHeader.FPGA_Level;
                span = lib.IRHeader.FPGA_Span;
            }
            if (span <= 0)
            {
                span = 1;
            }
        }

        /// <summary>
        /// Paints the enabled bands into the current palette table and re-renders when the
        /// painting differs from the last one.
        /// </summary>
        private void PaintBands()
        {
            IrImageLibrary lib = irLibrary.IRImageLibrary;
            int[,] table = lib.ColorArray;
            int level, span;
            GetLevelSpan(lib, out level, out span);

            // The painting depends on the bands' AD thresholds, the window and the table.
            System.Text.StringBuilder key = new System.Text.StringBuilder();
            foreach (EqualTempObj obj in equalTemps)
            {
                if (obj.Enable)
                {
                    key.AppendFormat("{0},{1},{2},{3};", obj.Mode, lib.TempToAD(obj.Temp1), lib.TempToAD(obj.Temp2), obj.Color.ToArgb());
                }
            }
            if (key.Length > 0)
            {
                key.AppendFormat("{0},{1},{2}", level, span, table.GetHashCode());
            }
            if (key.ToString() == paintedKey)
            {
                return;
            }

            RestorePalette();
            if (key.Length > 0)
            {
                paintedTable = table;
                paintedCopy = (int[,])table.Clone();
                EqualTempObj.PaintPalette(table, paintedCopy, level, span, equalTemps, lib.TempToAD);
            }
            paintedKey = key.ToString();
            lib.RefreshBitmap();
        }

        /// <summary>
        /// Puts back the palette table that was painted.
        /// </summary>
        private void RestorePalette()
        {
            if (paintedTable != null)
            {
                Array.Copy(paintedCopy, paintedTable, paintedCopy.Length);
                paintedTable = null;
                paintedCopy = null;
            }
        }

        #endregion

        #region 分布图

        /// <summary>
        /// Counts the pixels of each temperature step, from the image's lowest to its highest
        /// temperature.
        /// </summary>
        private void CountPixels()
        {
            IrImageLibrary lib = irLibrary.IRImageLibrary;
            int w = lib.FilePara.IR_Width;
            int h = lib.FilePara.IR_Height;
            int[] counts = new int[Bins];
            if (w <= 0 || h <= 0)
            {
                histogram = counts;
                return;
            }
            float[] temps = new float[w * h];
            float min = float.MaxValue, max = float.MinValue;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float t = lib.getPointTemp(x, y);
                    temps[y * w + x] = t;
                    min = Math.Min(min, t);
                    max = Math.Max(max, t);
                }
            }
            if (max <= min)
            {
                max = min + 0.1f;
            }
            foreach (float t in temps)
            {
                counts[Math.Min(Bins - 1, (int)((t - min) / (max - min) * Bins))]++;
            }
            chartMin = min;
            chartMax = max;
            histogram = counts;
        }

        /// <summary>
        /// The chart's x position of a temperature (°C).
        /// </summary>
        private double TempToX(float t)
        {
            return (t - chartMin) / (chartMax - chartMin) * ActualWidth;
        }

        private float XToTemp(double x)
        {
            return (float)(chartMin + x / Math.Max(1, ActualWidth) * (chartMax - chartMin));
        }

        /// <summary>
        /// A temperature in the picture's unit, as its labels show it.
        /// </summary>
        private string TempText(float t)
        {
            switch (irLibrary.IrTempType)
            {
                case TempType.Fahrenheit:
                    return (t * 1.8f + 32).ToString("F1", CultureInfo.CurrentCulture);
                case TempType.Kelvin:
                    return (t + 273.15f).ToString("F1", CultureInfo.CurrentCulture);
                default:
                    return t.ToString("F1", CultureInfo.CurrentCulture);
            }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double w = ActualWidth, h = ActualHeight;
            dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, w, h));
            if (irLibrary == null || irLibrary.IRImageLibrary == null || w < 1 || h < 1)
            {
                return;
            }
            IrImageLibrary lib = irLibrary.IRImageLibrary;
            int[,] table = lib.ColorArray;
            int level, span;
            GetLevelSpan(lib, out level, out span);
            int[] counts = histogram;
            int most = 1;
            foreach (int c in counts)
            {
                most = Math.Max(most, c);
            }
            double textHeight = 14;
            double chartHeight = Math.Max(1, h - textHeight);
            double barWidth = w / Bins;
            for (int i = 0; i < Bins; i++)
            {
                if (counts[i] == 0)
                {
                    continue;
                }
                float t = chartMin + (i + 0.5f) * (chartMax - chartMin) / Bins;
                int p = Math.Min(255, Math.Max(0, (int)((lib.TempToAD(t) - level) * 255L / span)));
                Brush brush = new SolidColorBrush(Color.FromRgb((byte)table[p, 0], (byte)table[p, 1], (byte)table[p, 2]));
                double barHeight = counts[i] * chartHeight / most;
                dc.DrawRectangle(brush, null, new Rect(i * barWidth, chartHeight - barHeight, Math.Max(1, barWidth), barHeight));
            }

            foreach (EqualTempObj obj in equalTemps)
            {
                if (!obj.Enable)
                {
                    continue;
                }
                double x1 = obj.Mode == EqualTempObj.EqualMode.Low ? 0 : Math.Max(0, TempToX(obj.Temp1));
                double x2 = obj.Mode == EqualTempObj.EqualMode.High ? w : Math.Min(w, TempToX(obj.Temp2));
                if (x2 <= x1)
                {
                    continue;
                }
                Color c = Color.FromArgb(obj.Color.A, obj.Color.R, obj.Color.G, obj.Color.B);
                Brush fill = new SolidColorBrush(Color.FromArgb(60, c.R, c.G, c.B));
                Pen edge = new Pen(new SolidColorBrush(Color.FromRgb(c.R, c.G, c.B)), 2);
                dc.DrawRectangle(fill, null, new Rect(x1, 0, x2 - x1, chartHeight));
                if (obj.Mode != EqualTempObj.EqualMode.Low)
                {
                    dc.DrawLine(edge, new Point(x1, 0), new Point(x1, chartHeight));
                }
                if (obj.Mode != EqualTempObj.EqualMode.High)
                {
                    dc.DrawLine(edge, new Point(x2, 0), new Point(x2, chartHeight));
                }
            }

            Typeface face = new Typeface("Segoe UI");
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            FormattedText minText = new FormattedText(TempText(chartMin), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, face, 11, Brushes.White, dpi);
            FormattedText maxText = new FormattedText(TempText(chartMax), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, face, 11, Brushes.White, dpi);
            FormattedText mostText = new FormattedText(most.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, face, 11, Brushes.White, dpi);
            dc.DrawText(minText, new Point(0, chartHeight));
            dc.DrawText(maxText, new Point(Math.Max(0, w - maxText.Width), chartHeight));
            dc.DrawText(mostText, new Point(2, 0));
        }

        #endregion

        #region 拖动等温线

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            double x = e.GetPosition(this).X;
            foreach (EqualTempObj obj in equalTemps)
            {
                // Only a Between band has both thresholds on the chart.
                if (!obj.Enable || obj.Mode != EqualTempObj.EqualMode.Between)
                {
                    continue;
                }
                double x1 = TempToX(obj.Temp1), x2 = TempToX(obj.Temp2);
                if (Math.Abs(x - x1) <= EdgeGrip)
                {
                    dragEdge = 1;
                }
                else if (Math.Abs(x - x2) <= EdgeGrip)
                {
                    dragEdge = 2;
                }
                else if (x > x1 && x < x2)
                {
                    dragEdge = 0;
                }
                else
                {
                    continue;
                }
                dragObj = obj;
                dragStartTemp = XToTemp(x);
                dragStartT1 = obj.Temp1;
                dragStartT2 = obj.Temp2;
                CaptureMouse();
                e.Handled = true;
                return;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragObj == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            float t = XToTemp(e.GetPosition(this).X);
            float step = 0.1f;
            switch (dragEdge)
            {
                case 1:
                    dragObj.Temp1 = Math.Min(t, dragObj.Temp2 - step);
                    break;
                case 2:
                    dragObj.Temp2 = Math.Max(t, dragObj.Temp1 + step);
                    break;
                default:
                    dragObj.Temp1 = dragStartT1 + (t - dragStartTemp);
                    dragObj.Temp2 = dragStartT2 + (t - dragStartTemp);
                    break;
            }
            if (onIrEqualTempUpdata != null)
            {
                IrImageLibrary lib = irLibrary.IRImageLibrary;
                onIrEqualTempUpdata(0, lib.FileName ?? "", dragObj);
            }
            UpdataColor();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (dragObj != null)
            {
                dragObj = null;
                ReleaseMouseCapture();
            }
        }

        #endregion
    }
}
