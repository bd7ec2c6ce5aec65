/*
 * Writes breeding-analysis results into an Excel worksheet through Interop, one block per method,
 * each at a start row and column given by the caller. Each method writes labels and values at
 * fixed offsets from that origin, then draws borders, merges title cells and formats numbers
 * through the ExcelResultMethods helpers. Each returns one cell of the block it wrote, which a
 * caller can use to place what comes next. The methods share no state, so the worksheet is the
 * only thing linking them. The population grid places pairs by their own row and column offsets,
 * while the best-parents block lists per-locus statistics and then the set's individuals beneath
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using Genassemblage.Model;
using Genassemblage.Structs;
using System.Data;
using System.Windows.Forms;
using Genassemblage.ExcelAccess.CommonMethods;

namespace Genassemblage.ExcelAccess
{
    /// <summary>
    /// Holds no fields, so one instance can be reused for any worksheet, and every position is
    /// passed in on each call.
    /// </summary>
    public class ExcelResultRepository : IExcelResultRepository
    {
        #region public
        /// <summary>
        /// Each pair's cell value comes from function. RowPosition and ColumnPosition are offsets
        /// from the first data cell. breedingPairs is enumerated by the loop and again by each
        /// Last() call, and Last() throws on an empty sequence. The returned cell is the last
        /// pair's data cell.
        /// </summary>
        public Excel.Range InsertPopulationGrid(Func<BreedingPair, double> function, Excel.Worksheet excelWorkSheet,
                IEnumerable<BreedingPair> breedingPairs, string title, string maleTitle, string femaleTitle, int startColumn = 1, int startRow = 1, string numberFormat = null)
        {
            // Grid layout from the origin: the title goes in startRow, the female title in
            // femaleTitleRow, female names in the row above firstDataRow, and data from
            // firstDataRow. Male names are in the column left of firstDataColumn, where the data
            // starts. For example, origin (1,1) puts female names in row 3 and male names in
            // column 2, with data from (4,3).
            int maleTitleColumn = startColumn, femaleTitleRow = startRow + 1, firstDataRow = femaleTitleRow + 2,
                firstDataColumn = maleTitleColumn + 2, i = firstDataRow, j = firstDataColumn;

            Excel.Range range;
            foreach (BreedingPair bp in breedingPairs)
            {
                // Male and female names are written for every pair, including pairs whose Display
                // is false, so hidden pairs still label their row and column. A later pair at the
                // same row or column overwrites the earlier label.
                excelWorkSheet.Cells[i + bp.RowPosition, j - 1].Value = bp.Male.Name;
                excelWorkSheet.Cells[i - 1, j + bp.ColumnPosition].Value = bp.Female.Name;
                if (bp.Display)
                {
                    Excel.Range r = excelWorkSheet.Cells[i + bp.RowPosition, j + bp.ColumnPosition];
                    r.Value = function(bp);
                    if (numberFormat != null)
                        r.NumberFormat = numberFormat;
                    r.Font.Bold = bp.IsBold;
                    // A pair is shaded red when both parents lack data and yellow when only one
                    // does. Pairs with complete data get no fill set here.
                    if (!bp.Female.HasAllData || !bp.Male.HasAllData)
                    {
                        if (!bp.Female.HasAllData && !bp.Male.HasAllData)
                            r.Interior.Color = Excel.XlRgbColor.rgbRed;
                        else
                            r.Interior.Color = Excel.XlRgbColor.rgbYellow;
                    }
                }
            }

            // i and j move to the last pair's position, and that position bounds the merged title
            // ranges and the returned cell. With origin (1,1) and a last pair at RowPosition 2,
            // ColumnPosition 3, this gives i = 6 and j = 6, so the male title spans rows 4 to 6 of
            // column 1. A pair placed beyond the last one falls outside the merges.
            i += breedingPairs.Last().RowPosition;
            j += breedingPairs.Last().ColumnPosition;

            range = ExcelResultMethods.GetRange(excelWorkSheet, firstDataRow, maleTitleColumn, i, maleTitleColumn);
            // Type.Missing merges the male title column across all data rows into one block. The
            // two merges below use true to merge row by row, and each of those ranges spans a
            // single row.
            range.Merge(Type.Missing);
            ExcelResultMethods.CenterRange(range);

            // The female title row and the main title row both span from the first data column to
            // j.
            range = ExcelResultMethods.GetRange(excelWorkSheet, femaleTitleRow, firstDataColumn, femaleTitleRow, j);
            range.Merge(true);
            ExcelResultMethods.CenterRange(range);

            range = ExcelResultMethods.GetRange(excelWorkSheet, startRow, firstDataColumn, startRow, j);
            range.Merge(true);
            ExcelResultMethods.CenterRange(range);
            range.Value = title;

            // The titles are written after merging, so each text lands in the top-left cell of its
            // merged block.
            excelWorkSheet.Cells[firstDataRow, maleTitleColumn].Value = maleTitle;
            excelWorkSheet.Cells[femaleTitleRow, firstDataColumn].Value = femaleTitle;

            return excelWorkSheet.Cells[i, j];
        }
        /// <summary>
        /// Labels go in startColumn and values in the next column, with the header above the
        /// values. The thin border covers the 4-by-2 block. The sum note below it is fixed text and
        /// does not check that the three values add up to 1. The note cell is returned.
        /// </summary>
        public Excel.Range InsertImportance(Excel.Worksheet excelWorkSheet,
                double ih, double iwh, double iar, int startColumn, int startRow)
        {
            excelWorkSheet.Cells[startRow, startColumn + 1].Value = "importance";
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = "ih";
            excelWorkSheet.Cells[startRow + 2, startColumn].Value = "iwh";
            excelWorkSheet.Cells[startRow + 3, startColumn].Value = "iar";

            excelWorkSheet.Cells[startRow + 1, startColumn + 1].Value = ih;
            excelWorkSheet.Cells[startRow + 2, startColumn + 1].Value = iwh;
            excelWorkSheet.Cells[startRow + 3, startColumn + 1].Value = iar;

            Excel.Range range = ExcelResultMethods.GetRange(excelWorkSheet, startRow, startColumn, startRow + 3, startColumn + 1);
            range.Cells.Borders.Weight = Excel.XlBorderWeight.xlThin;
            excelWorkSheet.Cells[startRow + 4, startColumn + 1].Value = "Σ=1,0";
            return excelWorkSheet.Cells[startRow + 4, startColumn + 1];
        }
        /// <summary>
        /// Values are written through RoundUpValue with a digit argument of 4, one column right of
        /// their labels. The returned cell is the average value.
        /// </summary>
        public Excel.Range InsertStandardDeviationAverage(Excel.Worksheet excelWorkSheet,
                string standardDeviation, string average, double standardDeviationValue, double averageValue, int startColumn, int startRow)
        {
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow, startColumn + 1], standardDeviationValue, 4);
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 1, startColumn + 1], averageValue, 4);
            excelWorkSheet.Cells[startRow, startColumn].Value = standardDeviation;
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = average;
            return excelWorkSheet.Cells[startRow + 1, startColumn + 1];
        }
        /// <summary>
        /// The header row holds H, wh, ar and v. Row +1 holds the all-parents averages and row +2
        /// the set averages, row +3 is left empty, and chi2 is at row +4. The returned cell is the
        /// first all-parents value, not the bottom of the block.
        /// </summary>
        public Excel.Range InsertAverageSet(Excel.Worksheet excelWorkSheet,
                AverageFor allPairsAverageFor, AverageFor setAverageFor, double chi2, int startColumn, int startRow)

        {
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = "average for all parents";
            excelWorkSheet.Cells[startRow + 2, startColumn].Value = "average for set";
            excelWorkSheet.Cells[startRow, startColumn + 1].Value = "H";
            excelWorkSheet.Cells[startRow, startColumn + 2].Value = "wh";
            excelWorkSheet.Cells[startRow, startColumn + 3].Value = "ar";
            excelWorkSheet.Cells[startRow, startColumn + 4].Value = "v";
            // For the all-parents row, H, Wh and V are assigned directly and then passed to
            // RoundUpValue for the same cell. The set row goes only through RoundUpValue, and
            // neither Ar cell goes through it.
            excelWorkSheet.Cells[startRow + 1, startColumn + 1].Value = allPairsAverageFor.H;
            excelWorkSheet.Cells[startRow + 1, startColumn + 2].Value = allPairsAverageFor.Wh;
            // The cast truncates the Ar average toward zero instead of rounding it, as does the
            // one for the set's Ar below.
            excelWorkSheet.Cells[startRow + 1, startColumn + 3].Value = (int)allPairsAverageFor.Ar;
            excelWorkSheet.Cells[startRow + 1, startColumn + 4].Value = allPairsAverageFor.V;
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 1, startColumn + 1], allPairsAverageFor.H, 4);
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 1, startColumn + 2], allPairsAverageFor.Wh, 4);
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 1, startColumn + 4], allPairsAverageFor.V, 4);
            excelWorkSheet.Cells[startRow + 2, startColumn + 3].Value = (int)setAverageFor.Ar;
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 2, startColumn + 1], setAverageFor.H, 4);
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 2, startColumn + 2], setAverageFor.Wh, 4);
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 2, startColumn + 4], setAverageFor.V, 4);
            excelWorkSheet.Cells[startRow + 4, startColumn + 1].Value = "chi2";
            excelWorkSheet.Cells[startRow + 4, startColumn + 2].Value = chi2;
            ExcelResultMethods.RoundUpValue(excelWorkSheet.Cells[startRow + 4, startColumn + 2], chi2, 4);

            return excelWorkSheet.Cells[startRow + 1, startColumn + 1];
        }
        /// <summary>
        /// A title is written in row startRow - 1, so startRow must be at least 2 when a title is
        /// given. Locus names go in row startRow + 3, and allele counts and heterozygosity go in
        /// the two rows below, level with the labels written in startColumn.
        /// </summary>
        public Excel.Range InsertBestParentsSet(Excel.Worksheet excelWorkSheet,
                Set bestParentsSet, string setName, bool acrossLociBold, string title = null, int startColumn = 1, int startRow = 2)
        {
            int rowLocus = startRow + 3;
            int columnLocus = startColumn + 1;
            // All three dictionaries are keyed by locus name. The indexers in the loop throw
            // KeyNotFoundException if a locus in Loci has no entry.
            Dictionary<string, int> allelesPerLocus = bestParentsSet.GetTotalAlleleCount(); 
            Dictionary<string, double> heterozygotyPerLocus = bestParentsSet.GetTotalHeterozygoty();
            int pairCount = bestParentsSet.GetPairCount();

            excelWorkSheet.Cells[startRow + 1, startColumn].Value = "set";
            excelWorkSheet.Cells[startRow, startColumn + 1].Value = "nr";
            excelWorkSheet.Cells[startRow + 1, startColumn + 1].Value = setName;
            excelWorkSheet.Cells[startRow + 4, startColumn].Value = "nr of alleles";
            excelWorkSheet.Cells[startRow + 4, startColumn]
                .Borders[Excel.XlBordersIndex.xlEdgeTop].Weight = Excel.XlBorderWeight.xlThin;
            excelWorkSheet.Cells[startRow + 5, startColumn].Value = "heterozygosity";
            excelWorkSheet.Cells[startRow + 5, startColumn]
                .Borders[Excel.XlBordersIndex.xlEdgeBottom].Weight = Excel.XlBorderWeight.xlThin;

            ExcelResultMethods.GetRange(excelWorkSheet, startRow, startColumn, startRow + 1, startColumn + 1)
                .Cells.Borders.Weight = Excel.XlBorderWeight.xlThin;

            foreach (Locus locus in bestParentsSet.Loci.Values)
            {
                ExcelResultMethods.DisplayLocusName(excelWorkSheet, locus, rowLocus, columnLocus);
                ExcelResultMethods.DisplayAlleleValue(excelWorkSheet, locus, rowLocus, columnLocus, allelesPerLocus[locus.Name]);
                // The displayed value is 1 minus the locus total divided by the pair count. For
                // example, a total of 1.2 over 4 pairs shows 0.7. A pairCount of zero gives a
                // non-finite value here and in the across-loci value.
                ExcelResultMethods.DisplayHeterozygotyValue(excelWorkSheet, locus, rowLocus, columnLocus, 1 - (heterozygotyPerLocus[locus.Name] / pairCount));
                // The column advances by the numeric value of locus.Type, so each locus takes that
                // many columns and the across-loci column follows the last one.
                columnLocus += (int)locus.Type;
            }

            excelWorkSheet.Cells[rowLocus, columnLocus].Value = "acros loci";
            excelWorkSheet.Cells[rowLocus + 1, columnLocus].Value = bestParentsSet.GetDiverseAlleleCount();
            // The across-loci value is the mean of the per-locus values shown above. Average
            // throws when the dictionary is empty.
            excelWorkSheet.Cells[rowLocus + 2, columnLocus].Value = heterozygotyPerLocus.Values.Select(
                    x => 1 - x / pairCount).Average();

            // Only the heterozygosity cell gets a digit setting here. The per-locus cells are
            // formatted inside the display helpers.
            ExcelResultMethods.SetDigitsAfterComma(excelWorkSheet, rowLocus + 2, columnLocus, 3);
            Excel.Range acrossLociRange = ExcelResultMethods.GetRange(excelWorkSheet, rowLocus + 1, columnLocus, rowLocus + 2, columnLocus);
            // acrossLociBold switches the two across-loci cells between a thick bold box and a
            // thin plain one.
            acrossLociRange.Cells.Borders.Weight = acrossLociBold ? Excel.XlBorderWeight.xlThick : Excel.XlBorderWeight.xlThin;
            acrossLociRange.Cells.Font.Bold = acrossLociBold;

            // The sample list starts four rows below the locus names, which leaves one empty row
            // under the heterozygosity row.
            rowLocus += 4;
            ExcelResultMethods.CenterRange(excelWorkSheet.Cells[rowLocus, startColumn], "sex");
            // The post-increment keeps the "sample" header on the current row and moves
            // individuals to the rows below it, one per entry in the dictionary's enumeration
            // order.
            ExcelResultMethods.CenterRange(excelWorkSheet.Cells[rowLocus++, startColumn + 1], "sample");
            foreach (KeyValuePair<string, Individual> individual in bestParentsSet.SetPopulation.Individuals)
            {
                ExcelResultMethods.CenterRange(excelWorkSheet.Cells[rowLocus, startColumn], individual.Value.SexSymbol);
                ExcelResultMethods.CenterRange(excelWorkSheet.Cells[rowLocus, startColumn + 1], individual.Key);
                // Only the sample cell is shaded yellow, and only when the individual lacks data.
                // Its sex cell is left unfilled.
                if (!individual.Value.HasAllData)
                    excelWorkSheet.Cells[rowLocus, startColumn + 1].Interior.Color = Excel.XlRgbColor.rgbYellow;
                rowLocus++;
            }

            if (title != null)
            {
                // The title is merged along row startRow - 1 from startColumn + 1 to the
                // across-loci column.
                Excel.Range range = ExcelResultMethods.GetRange(excelWorkSheet, startRow - 1, startColumn + 1, startRow - 1, columnLocus);
                range.Merge(true);
                ExcelResultMethods.CenterRange(range);
                range.Value = title;
            }

            // rowLocus - 1 is the last individual's row, or the header row when the set has no
            // individuals. The column is the across-loci column.
            return excelWorkSheet.Cells[rowLocus - 1, columnLocus];
        }
        #endregion
    }
}
