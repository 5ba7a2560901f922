/*
 * Writes a DataTable as a text file: the same tab-separated lines as CsvHelper.dt2csv.
 */
using System.Data;

namespace TelmeRa
{
    public static class TxtHelper
    {
        /// <summary>
        /// Writes dt to path as tab-separated lines, with the column names first when isShowColName
        /// is set. Returns false when the file cannot be written.
        /// </summary>
        public static bool dt2txt(DataTable dt, string path, bool isShowColName)
        {
            return CsvHelper.dt2csv(dt, path, isShowColName);
        }
    }
}
