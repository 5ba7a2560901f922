/*
 * Moves DataTable contents to and from plain text: dt2csv writes tab-separated lines, and csv2dt
 * reads comma-separated lines into rows of a table the caller supplies. Neither method quotes nor
 * escapes separators, so a value that holds a tab or comma shifts the fields after it.
 */
using System.IO;
using System.Text;
using System.Data;

namespace TelmeRa
{
    public static class CsvHelper
    {
        public static bool dt2csv(DataTable dt, string strFilePath, bool IsShowColName = true)
        {
            try
            {
                string strline = "";
                // This overwrites any existing file, and Encoding.Unicode writes UTF-16 with a
                // byte-order mark.
                StreamWriter sw = new StreamWriter(strFilePath, false, System.Text.Encoding.Unicode);
                if (IsShowColName)
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        if (i > 0)
                        {
                            strline += "\t";
                        }
                        strline += dt.Columns[i].ToString();

                    }
                    sw.WriteLine(strline);
                }
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    strline = "";
                    for (int k = 0; k < dt.Columns.Count; k++)
                    {
                        if (k > 0)
                        {
                            strline += "\t";
                        }
                        strline += dt.Rows[j][k].ToString();

                    }
                    sw.WriteLine(strline);
                }
                sw.Close();
                return true;

            }
            catch
            {
                // Any failure, such as a missing directory or a locked file, is reported only as
                // false.
                return false;
            }

        }

        /// <summary>
        /// 读取CSV文件为dataable 从n行开始读取
        /// </summary>
        /// <param name="filePath">CSV文件路径</param>
        /// <param name="n">从第n条开始读取</param>
        /// <param name="dt">datatable 数据表引用</param>
        public static DataTable csv2dt(string filePath, int n, DataTable dt)
        {

            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8, false))
            {
                int j = 0;
                sr.Peek();
                // Peek returns -1 at end of file, which ends the loop, and j counts lines from 1.
                while (sr.Peek() > 0)
                {
                    j++;
                    string[] aryLine = sr.ReadLine().Split(',');
                    if (j >= n + 1)
                    {
                        DataRow dr = dt.NewRow();
                        // Fields fill the columns in order as strings, and a line with more fields
                        // than the table has columns makes this assignment throw.
                        dr.ItemArray = aryLine;
                        dt.Rows.Add(dr);
                    }
                }
                sr.Close();
            }

            return dt;
        }

    }
}
