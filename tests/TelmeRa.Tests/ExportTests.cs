/*
 * Writing a DataTable as text (TxtHelper, CsvHelper) and as an Excel workbook (NPOIHelper), as the
 * video page exports its temperature matrix and monitoring curves and the report exports an
 * image's temperatures.
 */
using System;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using TelmeRa;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so every test writes into
/// its own GUID-named folder, and the recursive delete removes whatever the exports left there.
/// </summary>
public class ExportTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), "telmera-export-" + Guid.NewGuid().ToString("N"));

    public ExportTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// Two data rows under three text columns. The second row never sets P1, so that cell holds
    /// DBNull, which the tests expect back as an empty text field and as a string cell in Excel.
    /// </summary>
    private static DataTable Curves()
    {
        DataTable dt = new DataTable();
        dt.Columns.Add(new DataColumn("Time"));
        dt.Columns.Add(new DataColumn("Unit"));
        dt.Columns.Add(new DataColumn("P1"));
        DataRow row = dt.NewRow();
        row[0] = "10:00:00.000";
        row[1] = "°C";
        // The value is formatted with the current culture, and the expected text line is built
        // with the same call, so the text comparison holds whatever the decimal separator is.
        row[2] = 36.5.ToString("F1");
        dt.Rows.Add(row);
        row = dt.NewRow();
        row[0] = "10:00:00.040";
        row[1] = "°C";
        dt.Rows.Add(row);
        return dt;
    }

    [Fact]
    public void TextExportWritesTabSeparatedRowsWithOptionalHeader()
    {
        string withHeader = Path.Combine(folder, "a.txt");
        string without = Path.Combine(folder, "b.txt");
        Assert.True(TxtHelper.dt2txt(Curves(), withHeader, true));
        Assert.True(TxtHelper.dt2txt(Curves(), without, false));

        string[] lines = File.ReadAllLines(withHeader);
        // The header row comes first, and each field is separated by a tab. The empty P1 cell
        // still leaves a trailing tab after the unit.
        Assert.Equal(new[] { "Time\tUnit\tP1", "10:00:00.000\t°C\t" + 36.5.ToString("F1"), "10:00:00.040\t°C\t" }, lines);
        Assert.Equal(2, File.ReadAllLines(without).Length);
        // The folder "missing" does not exist. The test expects dt2txt to report this by returning
        // false rather than throwing.
        Assert.False(TxtHelper.dt2txt(Curves(), Path.Combine(folder, "missing", "c.txt"), true));
    }

    [Fact]
    public void CsvReaderSkipsTheFirstLinesAndFillsTheCallersTable()
    {
        string path = Path.Combine(folder, "in.csv");
        File.WriteAllText(path, "x,y\n1,2\n3,4\n");
        DataTable dt = new DataTable();
        dt.Columns.Add("x");
        dt.Columns.Add("y");
        // A skip count of 1 drops the "x,y" header line. The two data lines are appended to the
        // caller's table as strings, in its existing column order.
        CsvHelper.csv2dt(path, 1, dt);
        Assert.Equal(2, dt.Rows.Count);
        Assert.Equal("3", dt.Rows[1][0]);
        Assert.Equal("4", dt.Rows[1][1]);
    }

    [Fact]
    public void ExcelExportWritesHeaderNumbersAndText()
    {
        string path = Path.Combine(folder, "curves.xlsx");
        // The workbook is opened again below with XSSFWorkbook, so the export must write the .xlsx
        // format.
        NPOIHelper.ExportDTtoExcel(Curves(), null, path, true);

        using (FileStream fs = File.OpenRead(path))
        {
            ISheet sheet = new XSSFWorkbook(fs).GetSheetAt(0);
            Assert.Equal("Time", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("P1", sheet.GetRow(0).GetCell(2).StringCellValue);
            Assert.Equal("10:00:00.000", sheet.GetRow(1).GetCell(0).StringCellValue);
            // Text that reads as a number becomes a numeric cell, while the empty cell in the row
            // below stays a string cell.
            Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(2).CellType);
            Assert.Equal(36.5, sheet.GetRow(1).GetCell(2).NumericCellValue);
            Assert.Equal(CellType.String, sheet.GetRow(2).GetCell(2).CellType);
            // LastRowNum is zero-based: the header plus two data rows gives 2.
            Assert.Equal(2, sheet.LastRowNum);
        }
    }
}
