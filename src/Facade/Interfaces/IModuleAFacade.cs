/*
 * Declares the facade that builds breeding-pair result workbooks and worksheets. The
 * heterozygosity, weak heterozygosity and allele count worksheets each take an optional weight and
 * a flag for showing V-index values. The GetExcel methods choose which of the three indicators to
 * include and where to save. One overload limits output to a count of best values. The V-index
 * variant takes all three weights and a set count.
 */
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;

namespace Genassemblage.Facade.Interfaces
{
    public interface IModuleAFacade
    {
        void InsertHeterozygosityWorksheet(Worksheet excelWorkSheet, IEnumerable<BreedingPair> pairs, double? ih,
            bool displayWithVindexValues);
        void InsertWeakHeterozygosityWorksheet(Worksheet excelWorkSheet, IEnumerable<BreedingPair> pairs, double? iwh,
            bool displayWithVindexValues);
        void InsertAlleleCountWorksheet(Worksheet excelWorkSheet, IEnumerable<BreedingPair> pairs, double? iar,
            bool displayWithVindexValues);
        /// <summary>
        /// functionChi2 has the same shape as IBreedingLogic.GetStatisticX2(AverageFor,
        /// AverageFor), so that method can be passed here.
        /// </summary>
        void InsertSummary(Worksheet excelWorkSheet, List<BreedingPair> pairs, Func<Structs.AverageFor, Structs.AverageFor, double> functionChi2,
            string worksheetTitle, double ih, double iwh, double iar, int bestParentsCount);
        void GetExcelBasedOnPrimaryIndicators(PopulationGroupTable populationGroups, bool withHeterozygosity,
            bool withWeakHeterozygosity, bool withAlleleCount, string savePath);
        void GetExcelBasedOnPrimaryIndicators(PopulationGroupTable populationGroups, bool withHeterozygosity,
            bool withWeakHeterozygosity, bool withAlleleCount, int bestValuesCount, string savePath);
        void GetExcelBasedOnVindex(PopulationGroupTable populationGroups, bool withHeterozygosity,
            bool withWeakHeterozygosity, bool withAlleleCount, double ih, double iwh, double iar, int setCount,
            string savePath);
    }
}
