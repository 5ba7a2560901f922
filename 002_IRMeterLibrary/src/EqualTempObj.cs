/*
 * One isotherm band: the pixels whose temperature lies above (High), between (Between) or below
 * (Low) its thresholds are painted in its colour instead of the palette colour. Temperatures are
 * in °C. High uses Temp1 alone and Low uses Temp2 alone, as the program's isotherm panel hands
 * them over. IRColorView keeps a list of these, shows them on its distribution chart and has them
 * painted into the palette that the renderer uses.
 */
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
        /// True when an enabled band covers the temperature t (°C); the thresholds are included.
        /// </summary>
        public bool Contains(float t)
        {
            if (!Enable)
            {
                return false;
            }
            switch (Mode)
            {
                case EqualMode.High:
                    return t >= Temp1;
                case EqualMode.Low:
                    return t <= Temp2;
                default:
                    return t >= Temp1 && t <= Temp2;
            }
        }
    }
}
