/*
 * Static helpers that write and format worksheet cells through Excel interop. The Display methods
 * lay out one locus as a stacked block: the name on the given row, the allele value one row below
 * and the heterozygosity two rows below. Each of these cells is merged across as many columns as
 * the locus type's value (2 or 4). GetRange, CenterRange, UnderlineRange and SetDigitsAfterComma
 * are the building blocks they share. The separator methods keep shared static state:
 * ChangeDecimalSeparator stores Excel's settings before forcing a point, and ResetDecimalSeparator
 * puts the stored values back, so the two are used as a pair on the same application.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Genassemblage.ExcelAccess.CommonMethods
{
    public static class ExcelResultMethods
    {
        /// <summary>
        /// Decimal places used by DisplayHeterozygotyValue; the default 3 gives the number format
        /// "0.000".
        /// </summary>
        public static int DigitsAfterComma { get; set; } = 3;
        /// <summary>
        /// InitialSeparator and InitialUseSystemSeparators are written only by
        /// ChangeDecimalSeparator and read only by ResetDecimalSeparator. ExcelSeparator is also
        /// set by SetExcelDecimalSeparator.
        /// </summary>
        public static string InitialSeparator { get; set; }
        public static string ExcelSeparator { get; set; }
        public static bool InitialUseSystemSeparators { get; set; }

        public static void DisplayLocusName(Worksheet excelWorkSheet, Model.Locus locus, int row, int column)
        {
            // The span is the locus type's value in columns: a tetrasomic locus at column 3 covers
            // columns 3 to 6, a disomic one columns 3 to 4. Merge(true) merges each row of the
            // range separately.
            var range = GetRange(excelWorkSheet, row, column, row, column + (int)locus.Type - 1);
            range.Merge(true);
            CenterRange(range);
            range.Value = locus.Name;
            range.Cells.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
        }

        public static void DisplayAlleleValue(Worksheet excelWorkSheet, Model.Locus locus, int row, int column, double value)
        {
            // Same column span as the locus name but one row lower, so the value sits under its
            // locus heading.
            var range = GetRange(excelWorkSheet, row + 1, column, row + 1, column + (int)locus.Type - 1);
            range.Merge(true);
            CenterRange(range);
            range.Value = value;
        }

        public static void DisplayHeterozygotyValue(Worksheet excelWorkSheet, Model.Locus locus, int row, int column, double value)
        {
            var range = GetRange(excelWorkSheet, row + 2, column, row + 2, column + (int)locus.Type - 1);
            range.Merge(true);
            CenterRange(range);
            // The format is applied before the value, so the number shows with DigitsAfterComma
            // places.
            SetDigitsAfterComma(range, DigitsAfterComma);
            range.Value = value;
            range.Cells.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
        }

        public static Range GetRange(Worksheet excelWorkSheet, int startRow, int startColumn, int endRow, int endColumn)
        {
            // Rows and columns are 1-based Excel indexes, and the range is the rectangle between
            // the two corner cells, both included.
            return excelWorkSheet.Range[excelWorkSheet.Cells[startRow, startColumn], excelWorkSheet.Cells[endRow, endColumn]];
        }

        public static void CenterRange(Range range)
        {
            range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
            range.VerticalAlignment = XlHAlign.xlHAlignCenter;
        }

        public static void CenterRange(Range range, string text)
        {
            range.Value = text;
            CenterRange(range);
        }

        public static void SetDigitsAfterComma(Range range, int digits)
        {
            // Builds the format from the count: 3 gives "0.000" and 1 gives "0.0".
            range.NumberFormat = "0." + string.Concat(Enumerable.Repeat("0", digits));
        }

        public static void RoundUpValue(Range range, double value, int digits)
        {
            // Math.Round goes to the nearest value and sends midpoints to the even digit by
            // default, so 2.5 with 0 digits becomes 2, not 3.
            range.Value = Math.Round(value, digits);
        }

        public static void UnderlineRange(Worksheet excelWorkSheet, int startRow, int startColumn, int endRow, int endColumn)
        {
            Range range = GetRange(excelWorkSheet, startRow, startColumn, endRow, endColumn);
            UnderlineRange(range);
        }

        public static void UnderlineRange(Range range)
        {
            range.Cells.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
        }

        public static void SetDigitsAfterComma(Worksheet excelWorkSheet, int startRow, int startColumn, int endRow, int endColumn, int digits)
        {
            Range range = GetRange(excelWorkSheet, startRow, startColumn, endRow, endColumn);
            SetDigitsAfterComma(range, digits);
        }

        public static void SetDigitsAfterComma(Worksheet excelWorkSheet, int row, int column, int digits)
        {
            Range range = GetRange(excelWorkSheet, row, column, row, column);
            SetDigitsAfterComma(range, digits);
        }

        //kiszámolja milyen betűre kell rendezni
        public static string GetSymbol(double num)
        {
            string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Shifts the 1-based column number to 0-based. So 1 gives "A" and 26 gives "Z", while
            // 27 gives floor(26/26)=1 and 26%26=0, which makes "AA".
            num--;
            var firstLetter = Math.Floor(num / 26);
            // At most two letters are produced, so num must lie between 1 and 702, the number that
            // maps to "ZZ".
            if (firstLetter > 0)
                return alphabet.Substring((int)firstLetter - 1, 1) + alphabet.Substring((int)Math.Floor(num % 26), 1);
            return alphabet.Substring((int)num, 1);
        }

        public static string SelectPath(string fileName)
        {
            // Választappantot dob fel
            SaveFileDialog savefile = new SaveFileDialog();
            savefile.FileName = fileName;
            // Returns null when the dialog is cancelled, so callers have to check the result
            // before saving.
            if (savefile.ShowDialog() == DialogResult.OK)
            {
                return savefile.FileName;
            }
            return null;
        }

        public static void SetExcelDecimalSeparator(Microsoft.Office.Interop.Excel.Application excelApp)
        {
            // Records Excel's current separator without changing any Excel setting, unlike
            // ChangeDecimalSeparator.
            ExcelSeparator = excelApp.DecimalSeparator;
        }

        /// <summary>
        /// Saves Excel's own separator and forces "." so numbers are written in invariant form;
        /// Excel uses that separator only with the system separators turned off.
        /// </summary>
        public static void ChangeDecimalSeparator(Microsoft.Office.Interop.Excel.Application excelApp)
        {
            string s = excelApp.DecimalSeparator;
            ExcelSeparator = s;
            InitialSeparator = s;
            // Saved before it is turned off on the next line, so ResetDecimalSeparator can restore
            // the user's setting.
            InitialUseSystemSeparators = excelApp.UseSystemSeparators;
            excelApp.UseSystemSeparators = false;
            excelApp.DecimalSeparator = ".";
        }

        public static void ResetDecimalSeparator(Microsoft.Office.Interop.Excel.Application excelApp)
        {
            // Puts back the values saved by ChangeDecimalSeparator; if that method never ran, the
            // static fields still hold their defaults.
            excelApp.DecimalSeparator = InitialSeparator;
            excelApp.UseSystemSeparators = InitialUseSystemSeparators;
        }
    }
}
