/*
 * Writes genetic results to an Excel worksheet through Interop, each method filling a block from a
 * given start cell. InsertGametBank writes a table with a header row of loci and one row per
 * individual. InsertGametBankUniqueAlleles lists each locus's alleles in a column and adds a row
 * of counts. InsertGametBankGeneticVariation writes a three-line summary. Each method returns a
 * cell near the end of its block, but the methods share no state.
 */
using Genassemblage.ExcelAccess.CommonMethods;
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;
using System.Linq;

namespace Genassemblage.ExcelAccess
{
    public class GametBankExcelResult : IGametBankExcelResult
    {
        /// <summary>
        /// The "sample" header and each individual's name share startColumn, and loci and alleles
        /// fill the columns to its right. Each locus header is followed by a gap of (int)locus.Type
        /// columns. The returned cell is one row below the last individual, in that individual's
        /// last allele column.
        /// </summary>
        public Range InsertGametBank(Worksheet excelWorkSheet, Population population, string title = null,
            int startColumn = 1, int startRow = 1)
        {
            // To insert names of rows
            int row = startRow;
            // To insert names of columns
            int col = startColumn;

            if (title != null)
            {
                excelWorkSheet.Cells[row++, col].Value = title;
                excelWorkSheet.Cells[row - 1, col].Font.Bold = true; // Set title to bold
            }


            // col++ moves the cursor past the name column, so the first locus header lands at
            // startColumn + 1.
            ExcelResultMethods.CenterRange(excelWorkSheet.Cells[row, col++], "sample");
            foreach (var locus in population.Loci.Values)
            {
                ExcelResultMethods.DisplayLocusName(excelWorkSheet, locus, row, col);
                col += (int)locus.Type;
            }

            row++;

            foreach (var currIndividual in population.Individuals)
            {
                var individual = currIndividual.Value;
                col = startColumn;
                foreach (var locus in individual.Genotype.Loci.Values)
                {
                    foreach (var allele in locus.Alleles)
                    {
                        // The cursor moves before each write, so with startColumn 1 the first
                        // allele goes in column 2, under the first locus header. An allele without
                        // full data still takes up its column but is left blank.
                        col++;
                        if (allele.HasAllData)
                        {
                            ExcelResultMethods.CenterRange(excelWorkSheet.Cells[row, col], allele.NucleotideCount.ToString());
                        }
                    }
                }

                excelWorkSheet.Cells[row, startColumn].Value = individual.Name;
                if (!currIndividual.Value.HasAllData)
                {
                    // Yellow marks individuals with incomplete data, while their complete alleles
                    // are still written.
                    excelWorkSheet.Cells[row, startColumn].Interior.Color = XlRgbColor.rgbYellow;
                }
                row++;
            }
            return excelWorkSheet.Cells[row, col];
        }


        /// <summary>
        /// Alleles are written from startRow down, so each locus's first allele shares a row with
        /// the "alleles" label. For example, with start cell (1,1), locus A of Type 2 with 3
        /// alleles goes in column 3, rows 1–3. Locus B of Type 1 with 5 alleles goes in column 4,
        /// rows 1–5. The counts row is then row 6, with 3, 5 and the total 8 in column 5.
        /// </summary>
        public Range InsertGametBankUniqueAlleles(
            Worksheet excelWorkSheet,
            Dictionary<string, LocusAlleles> uniqueAlleles,
            int startColumn = 1, int startRow = 1)
        {
            // To insert names of allele rows
            int row = startRow;
            // To insert names of allele columns
            int col = startColumn;

            // This is the row above startRow, where the top underline is drawn.
            int startOfTheField = row - 1;
            int bottomOfTheField = row;

            // Display title in the first location
            excelWorkSheet.Cells[row, col].Value = "alleles";

            foreach (var currLocus in uniqueAlleles)
            {
                // The column moves on before writing, so the first locus is offset by its own Type
                // rather than by one.
                col += (int)currLocus.Value.Locus.Type;
                row = startRow;
                foreach (var allele in currLocus.Value.Alleles)
                {
                    excelWorkSheet.Cells[row++, col].Value = allele; // Move cursor to the next allele
                }

                // Track number of rows to move cursor upon completion of for loop
                if (bottomOfTheField < row) { bottomOfTheField = row; }
            }

            // Display title in the bottom row, in the first column
            col = startColumn;
            {
                // With an empty dictionary, bottomOfTheField stays at startRow and this label
                // overwrites "alleles".
                excelWorkSheet.Cells[bottomOfTheField, col].Value = "N alleles";
                foreach (var currLocus in uniqueAlleles)
                {
                    col += (int)currLocus.Value.Locus.Type;
                    excelWorkSheet.Cells[bottomOfTheField, col].Value = currLocus.Value.Alleles.Count;
                }
            }
            // Display the total number of alleles in the bottom row, one column to the right
            excelWorkSheet.Cells[bottomOfTheField, ++col]
                .Value = uniqueAlleles.Values.Sum(x => x.Alleles.Count);

            // Generate lines under titles
            ExcelResultMethods.UnderlineRange(excelWorkSheet, startOfTheField, startColumn, startOfTheField, col);
            // This line separates the last allele row from the counts row.
            ExcelResultMethods.UnderlineRange(excelWorkSheet, bottomOfTheField - 1, startColumn, bottomOfTheField - 1, col);

            return excelWorkSheet.Cells[bottomOfTheField, col];
        }

        /// <summary>
        /// startColumn is used as a moving cursor across three columns: labels, "=" signs, then
        /// values. The cell returned is the "%" cell beside the percentage.
        /// </summary>
        public Range InsertGametBankGeneticVariation(
            Worksheet excelWorkSheet, Population population,
            int totalSamplesCount, int selectedSamplesCount, int percentage,
            int startColumn = 1, int startRow = 1)
        {
            excelWorkSheet.Cells[startRow, startColumn].Value = "Total number of samples";
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = "Number of selected samples";
            excelWorkSheet.Cells[startRow + 2, startColumn++].Value =
                "Actual percentage of allelic number in selected group in all samples";

            excelWorkSheet.Cells[startRow, startColumn].Value = "=";
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = "=";
            excelWorkSheet.Cells[startRow + 2, startColumn++].Value = "=";

            excelWorkSheet.Cells[startRow, startColumn].Value = totalSamplesCount;
            excelWorkSheet.Cells[startRow + 1, startColumn].Value = selectedSamplesCount;
            excelWorkSheet.Cells[startRow + 2, startColumn++].Value = percentage;
            // Only the percentage row gets a unit cell, one column to the right of its value.
            excelWorkSheet.Cells[startRow + 2, startColumn].Value = "%";
            return excelWorkSheet.Cells[startRow + 2, startColumn];
        }
    }
}
