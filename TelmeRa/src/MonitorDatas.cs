/*
 * Holds three separate lists of doubles for maximum, minimum and average values, all created empty
 * so callers can append at once.
 */
using System.Collections.Generic;

namespace TelmeRa
{
    public class MonitorDatas
    {
        public List<double> MaxTemp;
        public List<double> MinTemp;
        public List<double> AvgTemp;
        public MonitorDatas()
        {
            MaxTemp = new List<double>();
            MinTemp = new List<double>();
            AvgTemp = new List<double>();
        }
    }
}
