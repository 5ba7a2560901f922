/*
 * Measures and paints one thermal frame of W × H AD values. AD is the protocol temperature,
 * AD = (T + 100) × 10 with T the radiometric (blackbody) temperature in °C. The object temperature
 * solves the radiometric balance on W(T) = (T + 273.15)^4:
 *     W(T_ad) = τ·(ε·W(T_obj) + (1 − ε)·W(T_refl)) + (1 − τ)·W(T_amb),
 * plus the offset. A parameter at 0 means unset and is taken from the whole-image setup. The
 * temperatures of the frame's AD range are tabulated once per frame and setup, so getPointTemp is
 * a lookup. Palette index = clamp((AD − level) · 255 / span, 0, 255); with UserLevel = UserSpan = 0
 * the window is automatic, the frame's own AD range, which also stands in the header's
 * FPGA_Level/FPGA_Span where the program reads it. Every render raises IrBimapUpdata with a fresh
 * bitmap that the receiver owns.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using IRMeterLibrary.IR160struct;
using IRMeterLibrary.IRObject;
namespace IRMeterLibrary
{
    public class Irimage_data : Base_Irimage_data
    {
        public delegate void IrImageUpdataEventHandler(uint fileHandle, string filename, Bitmap bmp);
        public delegate void IrOpenEventHandler(uint fileHandle, string fileName);
        /// <summary>
        /// 图像更新: raised after every render with a new bitmap; the handler owns it.
        /// </summary>
        public event IrImageUpdataEventHandler IrBimapUpdata;
        /// <summary>
        /// 打开完成: raised once at the end of a successful OpenImage.
        /// </summary>
        public event IrOpenEventHandler IrOpenEvent;

        /// <summary>
        /// Temperatures of the AD values from Base upwards, under one set of parameters.
        /// </summary>
        private sealed class TempTable
        {
            public int Base;
            public float[] T;
        }

        /// <summary>AD values, row by row; null while no frame is loaded.</summary>
        protected ushort[] adData;
        protected int adWidth, adHeight;
        protected IR_Header_t irHeader;
        protected _IR_Para_Setup setup = new _IR_Para_Setup { Emiss = 1 };
        protected uint fileHandle;
        protected Bitmap irImage;
        private int adMin, adMax;
        private Point maxPoint, minPoint, midPoint;
        private TempTable table;
        private int colorType, userLevel, userSpan;
        private int[,] colorArray = (int[,])Colordata.getColorArray(0).Clone();
        private float levelSpanMin, levelSpanMax;

        /// <summary>
        /// 实时数据: one camera frame of FilePara.IR_Width × IR_Height little-endian UInt16 AD
        /// values, taken from the end of bytes (so a frame led by a header works too). A short
        /// frame is dropped.
        /// </summary>
        public void AdToBmp(byte[] bytes)
        {
            int w = headdata.IR_Width, h = headdata.IR_Height;
            if (bytes == null || w * h == 0 || bytes.Length < w * h * 2)
                return;
            int start = bytes.Length - w * h * 2;
            ushort[] ad = new ushort[w * h];
            for (int i = 0; i < ad.Length; i++)
                ad[i] = getShort(bytes, start + 2 * i);
            SetFrame(ad, w, h);
            Render();
        }

        /// <summary>
        /// Takes a frame: finds its AD range and where the extremes lie, sets the automatic window
        /// and tabulates the temperatures.
        /// </summary>
        protected void SetFrame(ushort[] ad, int w, int h)
        {
            int min = 0, max = 0;
            for (int i = 1; i < ad.Length; i++)
            {
                if (ad[i] < ad[min]) min = i;
                if (ad[i] > ad[max]) max = i;
            }
            adMin = ad[min];
            adMax = ad[max];
            minPoint = new Point(min % w, min / w);
            maxPoint = new Point(max % w, max / w);
            midPoint = new Point(w / 2, h / 2);
            irHeader.FPGA_Level = adMin;
            irHeader.FPGA_Span = Math.Max(1, adMax - adMin);
            adWidth = w;
            adHeight = h;
            adData = ad;
            table = BuildTable(setup.Emiss, setup.Dist, setup.Offset, setup.Env, setup.Humid, setup.Reflec);
        }

        /// <summary>
        /// Renders the frame with the current palette and window, and raises IrBimapUpdata.
        /// </summary>
        protected void Render()
        {
            ushort[] ad = adData;
            if (ad == null)
                return;
            int level = userLevel, span = userSpan;
            if (level == 0 && span == 0)
            {
                level = irHeader.FPGA_Level;
                span = irHeader.FPGA_Span;
            }
            if (span <= 0)
                span = 1;
            int[,] t = ColorArray;
            // Opaque ARGB, so the blend modes can give it an alpha of their own.
            Bitmap bmp = new Bitmap(adWidth, adHeight, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, adWidth, adHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[data.Stride];
            for (int y = 0; y < adHeight; y++)
            {
                for (int x = 0; x < adWidth; x++)
                {
                    int i = Math.Min(255, Math.Max(0, (ad[y * adWidth + x] - level) * 255 / span));
                    row[4 * x] = (byte)t[i, 2];
                    row[4 * x + 1] = (byte)t[i, 1];
                    row[4 * x + 2] = (byte)t[i, 0];
                    row[4 * x + 3] = 255;
                }
                Marshal.Copy(row, 0, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), data.Stride);
            }
            bmp.UnlockBits(data);
            irImage = bmp;
            IrBimapUpdata?.Invoke(fileHandle, filename ?? "", bmp);
        }

        protected void OnOpen()
        {
            IrOpenEvent?.Invoke(fileHandle, filename);
        }

        /// <summary>
        /// 重新生成图片
        /// </summary>
        public void RefreshBitmap()
        {
            Render();
        }

        /// <summary>
        /// 色带 0..7 (see Colordata); setting it re-renders.
        /// </summary>
        public int ColorType
        {
            get { return colorType; }
            set
            {
                colorType = value;
                colorArray = (int[,])Colordata.getColorArray(value).Clone();
                Render();
            }
        }

        /// <summary>
        /// The 256 × 3 RGB table of the current palette, index 255 the hot end, that the renderer
        /// uses. Each reader has its own copy, so colours painted into it (isotherms) change only
        /// this reader's image, from the next render on.
        /// </summary>
        public int[,] ColorArray
        {
            get { return colorArray; }
        }

        /// <summary>
        /// The current palette bitmap, W × H (the last one raised).
        /// </summary>
        public Bitmap IrImage
        {
            get { return irImage; }
        }

        /// <summary>
        /// 设置色标范围: fixes the palette window to minTemp..maxTemp (°C, current setup) and
        /// re-renders; an empty or inverted range, such as 0/0, makes it automatic.
        /// </summary>
        public void SetLevel_Span(float minTemp, float maxTemp)
        {
            if (!(maxTemp > minTemp))
            {
                DefaultLevel_Span();
                return;
            }
            userLevel = TempToAD(minTemp);
            userSpan = Math.Max(1, TempToAD(maxTemp) - userLevel);
            levelSpanMin = minTemp;
            levelSpanMax = maxTemp;
            Render();
        }

        /// <summary>
        /// 自动色标范围: the frame's own AD range; re-renders.
        /// </summary>
        public void DefaultLevel_Span()
        {
            userLevel = userSpan = 0;
            levelSpanMin = levelSpanMax = 0;
            Render();
        }

        /// <summary>
        /// The user's palette window in °C; 0/0 while it is automatic, so a saved automatic window
        /// reopens automatic.
        /// </summary>
        public float LevelSpanMaxTemp
        {
            get { return levelSpanMax; }
        }

        public float LevelSpanMinTemp
        {
            get { return levelSpanMin; }
        }

        /// <summary>
        /// The user's palette window in AD; 0/0 means automatic.
        /// </summary>
        public int UserLevel
        {
            get { return userLevel; }
        }

        public int UserSpan
        {
            get { return userSpan; }
        }

        /// <summary>
        /// Temperature at the top of the automatic window (the header's FPGA window).
        /// </summary>
        public float MaxTempHead()
        {
            return ADToTemp(irHeader.FPGA_Level + irHeader.FPGA_Span);
        }

        /// <summary>
        /// Temperature at the bottom of the automatic window.
        /// </summary>
        public float MinTempHead()
        {
            return ADToTemp(irHeader.FPGA_Level);
        }

        /// <summary>
        /// 全图最高温, 最低温 and the temperature at the centre pixel, under the current setup.
        /// </summary>
        public float RectMaxTemp
        {
            get { return getPointTemp(maxPoint.X, maxPoint.Y); }
        }

        public float RectMinTemp
        {
            get { return getPointTemp(minPoint.X, minPoint.Y); }
        }

        public float RectMidTemp
        {
            get { return getPointTemp(midPoint.X, midPoint.Y); }
        }

        public Point RectMaxTempPoint
        {
            get { return maxPoint; }
        }

        public Point RectMinTempPoint
        {
            get { return minPoint; }
        }

        public Point RectMidTempPoint
        {
            get { return midPoint; }
        }

        /// <summary>
        /// The temperatures at the ends of the frame's AD range, the source of the legend.
        /// </summary>
        public float RectMaxTempSrc
        {
            get { return ADToTemp(adMax); }
        }

        public float RectMinTempSrc
        {
            get { return ADToTemp(adMin); }
        }

        /// <summary>
        /// 全图测温参数 (a copy).
        /// </summary>
        public _IR_Para_Setup IrParaSetupAll()
        {
            return setup;
        }

        /// <summary>
        /// Sets the whole-image setup, re-tabulates the temperatures and re-renders.
        /// </summary>
        public void SetIrParaSetupAll(_IR_Para_Setup irSetup)
        {
            setup = irSetup;
            if (adData != null)
                table = BuildTable(setup.Emiss, setup.Dist, setup.Offset, setup.Env, setup.Humid, setup.Reflec);
            Render();
        }

        /// <summary>
        /// 点温度 with the current setup; a position outside the image is clamped to its edge.
        /// </summary>
        public float getPointTemp(int x, int y)
        {
            TempTable tt = table;
            int ad = PointToAD(x, y);
            if (tt == null)
                return 0;
            return tt.T[Math.Min(tt.T.Length - 1, Math.Max(0, ad - tt.Base))];
        }

        /// <summary>
        /// The AD value at a pixel, clamped to the image; 0 with no frame.
        /// </summary>
        public int PointToAD(int x, int y)
        {
            ushort[] ad = adData;
            if (ad == null)
                return 0;
            x = Math.Min(adWidth - 1, Math.Max(0, x));
            y = Math.Min(adHeight - 1, Math.Max(0, y));
            return ad[Math.Min(ad.Length - 1, y * adWidth + x)];
        }

        /// <summary>
        /// The AD value whose temperature under the current setup first reaches temp.
        /// </summary>
        public int TempToAD(float temp)
        {
            int lo = 0, hi = ushort.MaxValue;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (ADToTemp(mid) < temp)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        /// <summary>
        /// 点温度 with explicit parameters: emissivity 0..1 (or percent), distance m, offset °C,
        /// ambient °C, humidity fraction (or percent), reflected °C.
        /// </summary>
        public float getSpotTemp_para(Point point, float emiss, float dist, float offset, float env, float humid, float reflec)
        {
            if (adData == null)
                return 0;
            Resolve(ref emiss, ref dist, ref offset, ref env, ref humid, ref reflec);
            return ObjTemp(PointToAD(point.X, point.Y), emiss, Tau(dist, humid), env, reflec, offset);
        }

        /// <summary>
        /// 区域温度 of the listed pixels with explicit parameters (as getSpotTemp_para); pixels
        /// outside the image are skipped, and null is returned when none is left.
        /// </summary>
        public IrRectDataObj getRectTemp(Point[] points, float emiss, float dist, float offset, float env, float humid, float reflec)
        {
            ushort[] ad = adData;
            if (ad == null || points == null)
                return null;
            TempTable tt = BuildTable(emiss, dist, offset, env, humid, reflec);
            IrRectDataObj r = null;
            double sum = 0;
            int n = 0;
            foreach (Point p in points)
            {
                if (p.X < 0 || p.Y < 0 || p.X >= adWidth || p.Y >= adHeight)
                    continue;
                float t = tt.T[Math.Min(tt.T.Length - 1, Math.Max(0, ad[p.Y * adWidth + p.X] - tt.Base))];
                if (r == null)
                    r = new IrRectDataObj { MaxTemp = t, MinTemp = t, MaxTempPoint = p, MinTempPoint = p };
                if (t > r.MaxTemp)
                {
                    r.MaxTemp = t;
                    r.MaxTempPoint = p;
                }
                if (t < r.MinTemp)
                {
                    r.MinTemp = t;
                    r.MinTempPoint = p;
                }
                sum += t;
                n++;
            }
            if (r != null)
                r.AvgTemp = (float)(sum / n);
            return r;
        }

        /// <summary>
        /// Temperature of one AD value under the current setup.
        /// </summary>
        private float ADToTemp(int ad)
        {
            float emiss = setup.Emiss, dist = setup.Dist, offset = setup.Offset, env = setup.Env, humid = setup.Humid, reflec = setup.Reflec;
            Resolve(ref emiss, ref dist, ref offset, ref env, ref humid, ref reflec);
            return ObjTemp(ad, emiss, Tau(dist, humid), env, reflec, offset);
        }

        /// <summary>
        /// Tabulates the temperatures of the frame's AD range under the given parameters.
        /// </summary>
        private TempTable BuildTable(float emiss, float dist, float offset, float env, float humid, float reflec)
        {
            Resolve(ref emiss, ref dist, ref offset, ref env, ref humid, ref reflec);
            float tau = Tau(dist, humid);
            TempTable tt = new TempTable { Base = adMin, T = new float[adMax - adMin + 1] };
            for (int i = 0; i < tt.T.Length; i++)
                tt.T[i] = ObjTemp(adMin + i, emiss, tau, env, reflec, offset);
            return tt;
        }

        /// <summary>
        /// A parameter at 0 is unset and comes from the setup; emissivity or humidity above 1 is
        /// taken as percent; an emissivity still at 0 is 1.
        /// </summary>
        private void Resolve(ref float emiss, ref float dist, ref float offset, ref float env, ref float humid, ref float reflec)
        {
            if (emiss == 0) emiss = setup.Emiss;
            if (emiss > 1) emiss /= 100f;
            if (emiss <= 0) emiss = 1;
            if (dist == 0) dist = setup.Dist;
            if (offset == 0) offset = setup.Offset;
            if (env == 0) env = setup.Env;
            if (humid == 0) humid = setup.Humid;
            if (humid > 1) humid /= 100f;
            if (reflec == 0) reflec = setup.Reflec;
        }

        /// <summary>
        /// Atmospheric transmission τ: 1 at distance 0, falling exponentially with distance (m),
        /// faster in humid air (humid a fraction): about 0.98 at 10 m and 50 %.
        /// </summary>
        private static float Tau(float dist, float humid)
        {
            return (float)Math.Exp(-Math.Max(0, dist) * (0.0008 + 0.0016 * humid));
        }

        /// <summary>
        /// Solves the radiometric balance for the object temperature (°C), plus the offset.
        /// </summary>
        private static float ObjTemp(int ad, float emiss, float tau, float env, float reflec, float offset)
        {
            double w = ((W(ad / 10.0 - 100) - (1 - tau) * W(env)) / tau - (1 - emiss) * W(reflec)) / emiss;
            return (float)(Math.Pow(Math.Max(w, 0), 0.25) - 273.15 + offset);
        }

        private static double W(double t)
        {
            double k = t + 273.15;
            return k * k * k * k;
        }
    }
}
