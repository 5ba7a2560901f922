/*
 * Exports a DataTable to an Excel workbook (.xlsx) through NPOI: one sheet, an optional title row,
 * an optional row of column names, then one row per data row. Values that read as numbers are
 * written as numbers.
 */
using System.Data;
using System.Globalization;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace TelmeRa
{
    public static class NPOIHelper
    {
        /// <summary>
        /// Writes dt to fileName. headerText, when not empty, is the first row; the column names
        /// follow when isShowColName is set.
        /// </summary>
        public static void ExportDTtoExcel(DataTable dt, string headerText, string fileName, bool isShowColName)
        {
            IWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(string.IsNullOrEmpty(dt.TableName) ? "Sheet1" : dt.TableName);
            int rowIndex = 0;
            if (!string.IsNullOrEmpty(headerText))
            {
                sheet.CreateRow(rowIndex++).CreateCell(0).SetCellValue(headerText);
            }
            if (isShowColName)
            {
                IRow headerRow = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    headerRow.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
                }
            }
            foreach (DataRow dataRow in dt.Rows)
            {
                IRow row = sheet.CreateRow(rowIndex++);
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string text = dataRow[i].ToString();
                    double number;
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                    {
                        row.CreateCell(i).SetCellValue(number);
                    }
                    else
                    {
                        row.CreateCell(i).SetCellValue(text);
                    }
                }
            }
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }
    }
}
