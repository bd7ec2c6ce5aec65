/*
 * Declares reading of genotype input into a PopulationGroupTable or a Population. The Read methods
 * take a file path plus error message and header texts. The Create methods work on an already open
 * Worksheet bounded by a last-cell Range. CreateLocus builds the List<Locus> that the
 * CreateIndividuals methods take as tmpLoci. GetLocusType infers a LocusType from a row and a
 * column span.
 */
using Genassemblage.Enum;
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using System.Collections.Generic;

namespace Genassemblage.ExcelAccess
{
    public interface IExcelReadInputRepository
    {
        /// <summary>
        /// The default filter offers only .xls and .xlsx files.
        /// </summary>
        string ChooseExcelFile(string filter = "Excel Files|*.xls;*.xlsx");
        PopulationGroupTable ReadDataFromExcel(string path, string errorMessage, string errorHeader, bool geneticChange);
        PopulationGroupTable ReadDataFromDat(string path, string errorMessage, string errorHeader, bool geneticChange);
        Population ReadDataFromGametExcel(string path, string errorMessage, string errorHeader, bool geneticChange);
        List<Locus> CreateLocus(Worksheet excelWorkSheet, Range lastCell, int initialColumn, int headerRow, bool geneticChange);
        LocusType GetLocusType(Worksheet excelWorkSheet, int row, int startColumn, int lastColumn);
        PopulationGroupTable CreateIndividualsFromPopulationGroup(Worksheet excelWorkSheet, Range lastCell, List<Locus> tmpLoci, int startRow);
        PopulationGroupTable CreateIndividualsFromPopulationGroupDat(Worksheet excelWorkSheet, Range lastCell, List<Locus> tmpLoci);
        Population CreateIndividualsFromGametBank(Worksheet excelWorkSheet, int initialColumn, Range lastCell, List<Locus> tmpLoci);
    }
}
