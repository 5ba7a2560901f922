/*
 * One isotherm band: the pixels whose temperature lies above (High), between (Between) or below
 * (Low) its thresholds are painted in its colour instead of the palette colour. Temperatures are
 * in °C. High uses Temp1 alone and Low uses Temp2 alone, as the program's isotherm panel hands
 * them over. IRColorView keeps a list of these, shows them on its distribution chart and has them
 * painted into the palette that the renderer uses (PaintPalette).
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IRMeterLibrary
{
    /// <summary>
    /// 等温线：一个温度带及其颜色
    /// </summary>
    public class EqualTempObj
    {
        /// <summary>
        /// Which side of the thresholds the band covers.
        /// </summary>
        public enum EqualMode
        {
            High,
            Between,
            Low
        }

        /// <summary>
        /// Position of the band in its owner's list.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// A band that is not enabled is neither painted nor shown.
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// Lower threshold (°C), used by High and Between.
        /// </summary>
        public float Temp1 { get; set; }

        /// <summary>
        /// Upper threshold (°C), used by Between and Low.
        /// </summary>
        public float Temp2 { get; set; }

        public EqualMode Mode { get; set; } = EqualMode.Between;

        public Color Color { get; set; } = Color.Transparent;

        /// <summary>
        /// Paints the enabled bands into a 256 × 3 palette table, over the unpainted copy clean.
        /// Under the window level..level + span (step = (AD − level) · 255 / span), a step whose
        /// middle AD lies in a band's AD range takes the band's colour, blended by its alpha; the
        /// other steps keep clean's colour. tempToAD turns a threshold (°C) into AD.
        /// </summary>
        public static void PaintPalette(int[,] table, int[,] clean, int level, int span, IEnumerable<EqualTempObj> bands, Func<float, int> tempToAD)
        {
            Array.Copy(clean, table, clean.Length);
            foreach (EqualTempObj band in bands)
            {
                if (!band.Enable)
                {
                    continue;
                }
                double lo = band.Mode == EqualMode.Low ? double.MinValue : tempToAD(band.Temp1);
                double hi = band.Mode == EqualMode.High ? double.MaxValue : tempToAD(band.Temp2) + 1.0;
                Color c = band.Color;
                for (int i = 0; i < 256; i++)
                {
                    double ad = level + (i + 0.5) * span / 255.0;
                    if (ad >= lo && ad <= hi)
                    {
                        table[i, 0] = (c.R * c.A + clean[i, 0] * (255 - c.A)) / 255;
                        table[i, 1] = (c.G * c.A + clean[i, 1] * (255 - c.A)) / 255;
                        table[i, 2] = (c.B * c.A + clean[i, 2] * (255 - c.A)) / 255;
                    }
                }
            }
        }
    }
}
