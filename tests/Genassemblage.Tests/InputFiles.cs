using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.Excel;

namespace Genassemblage.Tests
{
    /// <summary>
    /// Writes input workbooks as a user would, and reads written workbooks back, through the Excel
    /// stand-in.
    /// </summary>
    internal static class InputFiles
    {
        public static string Create(Action<Worksheet> fill)
        {
            var excelApp = new Application();
            var workbook = excelApp.Workbooks.Add();
            fill(workbook.Worksheets[1]);
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xls");
            workbook.SaveAs(path, XlFileFormat.xlWorkbookNormal);
            excelApp.Quit();
            return path;
        }

        /// <summary>
        /// Locus names, each merged across its allele columns, from the given column on.
        /// </summary>
        public static void Loci(Worksheet sheet, int row, int column, params (string name, int width)[] loci)
        {
            foreach (var (name, width) in loci)
            {
                var range = sheet.Range[sheet.Cells[row, column], sheet.Cells[row, column + width - 1]];
                range.Merge(true);
                range.Value = name;
                column += width;
            }
        }

        public static void Rows(Worksheet sheet, int row, params object[][] rows)
        {
            foreach (var values in rows)
            {
                for (var column = 0; column < values.Length; column++)
                    sheet.Cells[row, column + 1].Value = values[column];
                row++;
            }
        }

        /// <summary>
        /// Every non-empty cell of the first worksheet by its 1-based row and column.
        /// </summary>
        public static Dictionary<(int row, int column), object> Values(string path)
        {
            var excelApp = new Application();
            Worksheet sheet = excelApp.Workbooks.Open(path).Worksheets[1];
            var lastCell = sheet.Cells.SpecialCells(XlCellType.xlCellTypeLastCell);
            var values = new Dictionary<(int, int), object>();
            for (var row = 1; row <= lastCell.Row; row++)
                for (var column = 1; column <= lastCell.Column; column++)
                    if (sheet.Cells[row, column].Value is object value)
                        values[(row, column)] = value;
            excelApp.Quit();
            return values;
        }
    }
}
