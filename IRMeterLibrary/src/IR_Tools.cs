/*
 * Small conversions shared by the picture controls.
 */
namespace IRMeterLibrary
{
    public static class IR_Tools
    {
        /// <summary>
        /// Formats a temperature given in °C in the unit code of TempType (0 °C, 1 °F, 2 K) with
        /// one decimal, for example 25 with unit 1 gives "77.0°F".
        /// </summary>
        public static string TempToString(float tempC, int unit)
        {
            switch (unit)
            {
                case 1:
                    return (tempC * 1.8f + 32).ToString("0.0") + "°F";
                case 2:
                    return (tempC + 273.15f).ToString("0.0") + "K";
                default:
                    return tempC.ToString("0.0") + "°C";
            }
        }
    }
}
