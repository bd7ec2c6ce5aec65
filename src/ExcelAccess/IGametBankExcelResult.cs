/*
 * Declares internal writers of gamete bank results to a worksheet. They cover the bank itself, its
 * unique alleles per locus key, and genetic variation for selected versus total samples.
 */
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;

namespace Genassemblage.ExcelAccess
{
    internal interface IGametBankExcelResult
    {
        Range InsertGametBank(Worksheet excelWorkSheet, Population population, string title = null, int startColumn = 1, int startRow = 1);
        Range InsertGametBankUniqueAlleles(Worksheet excelWorkSheet, Dictionary<string, LocusAlleles> uniqueAlleles, int startColumn = 1, int startRow = 1);
        Range InsertGametBankGeneticVariation(Worksheet excelWorkSheet, Population population, int totalSamplesCount, int selectedSamplesCount,
            int percentage, int startColumn = 1, int startRow = 1);
    }
}
