/*
 * Declares writers that place result blocks on a worksheet at a given start column and row, each
 * returning a Range. InsertPopulationGrid is generic over the shown number: its function maps each
 * BreedingPair to a double. The other methods write averages with a chi-square value, the best
 * parent set, the importance weights, and a labelled standard deviation and average.
 */
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;

namespace Genassemblage.ExcelAccess
{
    public interface IExcelResultRepository
    {
        Range InsertPopulationGrid(Func<BreedingPair, double> function, Worksheet excelWorkSheet,
            IEnumerable<BreedingPair> breedingPairs, string title, string maleTitle, string femaleTitle,
            int startColumn = 1, int startRow = 1, string numberFormat = null);
        Range InsertAverageSet(Worksheet excelWorkSheet, Structs.AverageFor allPairsAverageFor, Structs.AverageFor setAverageFor,
            double chi2, int startColumn, int startRow);
        Range InsertBestParentsSet(Worksheet excelWorkSheet, Set bestParentsSet, string setName, bool acrossLociBold,
            string title = null, int startColumn = 1, int startRow = 1);
        Range InsertImportance(Worksheet excelWorkSheet, double ih, double iwh, double iar, int startColumn, int startRow);
        Range InsertStandardDeviationAverage(Worksheet excelWorkSheet, string standardDeviation, string average,
            double standardDeviationValue, double averageValue, int startColumn, int startRow);
    }
}
