namespace Genassemblage.Facade
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Application = System.Windows.Application;

    using ExcelAccess;
    using ExcelAccess.Interfaces;

    using Geneassemblage.Enum;

    using Interfaces;

    using Logic;

    using Microsoft.Office.Interop.Excel;

    using Model;

    using StaticResources;

    using Structs;

    /// <summary>
    /// Summary description for ModuleAFacade.
    /// </summary>
    public class ModuleAFacade : IModuleAFacade
    {
        /// <summary>
        /// Output writer used by every Insert method of this facade; created once per facade
        /// instance.
        /// </summary>
        private readonly IExcelResultRepository _excelOutputRepository;
        private readonly IBreedingLogic _logic;

        /// <summary>
        /// Builds its own repository and logic instances, so the facade has no injected
        /// dependencies.
        /// </summary>
        public ModuleAFacade()
        {
            this._excelOutputRepository = new ExcelResultRepository();
            this._logic = new BreedingLogic();
        }

        /// <summary>
        /// The insert calculation worksheet
        /// </summary>
        /// <param name="excelWorkSheet">The excel work sheet.</param>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="getMaxValueFunction">The get max value function.</param>
        /// <param name="functionPrimary">The function primary.</param>
        /// <param name="functionVIndex">The function v index.</param>
        /// <param name="worksheetTitle">The worksheet title.</param>
        /// <param name="primaryHeader">The primary header.</param>
        /// <param name="vIndexHeader">The v index header.</param>
        /// <param name="displayWithVindexValues">if set to <c>true</c> [display with vindex values].</param>
        /// <param name="numberFormat">The number format.</param>
        /// <param name="numberFormatVindex">The number format vindex.</param>
        public void InsertCalculationWorksheet(
            Worksheet excelWorkSheet,
            IEnumerable<BreedingPair> breedingPairs,
            Func<IEnumerable<BreedingPair>, double> getMaxValueFunction,
            Func<BreedingPair, double> functionPrimary,
            Func<BreedingPair, double, double> functionVIndex,
            string worksheetTitle,
            string primaryHeader,
            string vIndexHeader,
            bool displayWithVindexValues,
            string numberFormat,
            string numberFormatVindex)
        {
            // Renaming happens before any grid is written, so the sheet carries its final title
            // even if a later insert throws.
            excelWorkSheet.Name = worksheetTitle;
            // Primary grid starts at the repository's default position; its returned range marks
            // where the grid ends, which fixes the rows below.
            var outputHeaderRanges = this._excelOutputRepository.InsertPopulationGrid(
                functionPrimary,
                excelWorkSheet,
                breedingPairs,
                primaryHeader,
                Application.Current.Resources["ResultsHeaderMale"] as string,
                Application.Current.Resources["ResultsHeaderFemale"] as string,
                numberFormat: numberFormat);
            // Deviation and average are placed two rows under the primary grid, in column 2. Both
            // are taken over the primary values of all pairs, so an empty pair sequence makes
            // Average throw.
            var outputHeaderResultsRanges = this._excelOutputRepository.InsertStandardDeviationAverage(
                excelWorkSheet,
                Application.Current.Resources["StandardVariation"] as string,
                Application.Current.Resources["Average"] as string,
                this._logic.GetStandardDeviation(
                    breedingPairs.Select(functionPrimary)),
                    breedingPairs.Select(functionPrimary).Average(),
                    2,
                    outputHeaderRanges.Row + 2);
            // The v-index grid is optional. When shown, it goes two rows below the
            // deviation/average block, so the three blocks never overlap.
            if (displayWithVindexValues)
            {
                // The maximum is computed once over all pairs and passed to each per-pair call
                // instead of being recomputed per cell.
                var maxValue = getMaxValueFunction(breedingPairs);
                this._excelOutputRepository.InsertPopulationGrid(
                    pair => functionVIndex(pair, maxValue),
                    excelWorkSheet,
                    breedingPairs,
                    vIndexHeader,
                    Application.Current.Resources["ResultsHeaderMale"] as string,
                    Application.Current.Resources["ResultsHeaderFemale"] as string,
                    startRow: outputHeaderResultsRanges.Row + 2,
                    numberFormat: numberFormatVindex);
            }
        }

        /// <summary>
        /// The insert heterozygosity worksheet
        /// </summary>
        /// <param name="excelWorkSheet">The excel work sheet.</param>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="ih">The ih.</param>
        /// <param name="displayWithVindexValues">The display with vindex values.</param>
        public void InsertHeterozygosityWorksheet(
            Worksheet excelWorkSheet,
            IEnumerable<BreedingPair> breedingPairs,
            double? ih,
            bool displayWithVindexValues)
        {
            // Heterozygosity sheet: v-index values are shown only when an importance weight is
            // given; displayWithVindexValues from the caller is not used here, the null check on
            // ih decides.
            this.InsertCalculationWorksheet(
                excelWorkSheet,
                breedingPairs,
                BreedingPair.GetMaxHeterozygotyProbability,
                BreedingPair.GetAverageChildrenHeterozygotyProbability,
                (pair, maxValue) => BreedingPair.GetChildrenComponentVh(pair, ih ?? 0, maxValue),
                Application.Current.Resources["ExcelWorksheetHeterozygosity"] as string,
                Application.Current.Resources["ResultsHeaderHeterozygosity"] as string,
                Application.Current.Resources["ResultsHeaderHeterozygosity_v_index"] as string,
                displayWithVindexValues: ih != null,
                numberFormat: "0.000",
                numberFormatVindex: "0.0000");
        }

        /// <summary>
        /// The insert weak heterozygosity worksheet
        /// </summary>
        /// <param name="excelWorkSheet">The excel work sheet.</param>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="iwh">The iwh.</param>
        /// <param name="displayWithVindexValues">The display with vindex values.</param>
        public void InsertWeakHeterozygosityWorksheet(
            Worksheet excelWorkSheet,
            IEnumerable<BreedingPair> breedingPairs,
            double? iwh,
            bool displayWithVindexValues)
        {
            // Weak heterozygosity sheet; as with heterozygosity, the v-index grid depends only on
            // whether iwh has a value.
            this.InsertCalculationWorksheet(
                excelWorkSheet,
                breedingPairs,
                BreedingPair.GetMaxWeakHeterozygotyProbability,
                BreedingPair.GetAverageChildrenWeakHeterozygotyProbability,
                (pair, maxValue) => BreedingPair.GetChildrenComponentVwh(pair, iwh ?? 0, maxValue),
                Application.Current.Resources["ExcelWorksheetWeakHeterozygotes"] as string,
                Application.Current.Resources["ResultsHeaderWeakHeterozygote"] as string,
                Application.Current.Resources["ResultsHeaderWeakHeterozygote_v_index"] as string,
                displayWithVindexValues: iwh != null,
                numberFormat: "0.0000",
                numberFormatVindex: "0.0000");
        }

        /// <summary>
        /// The insert allele count worksheet
        /// </summary>
        /// <param name="excelWorkSheet">The excel work sheet.</param>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="iar">The iar.</param>
        /// <param name="displayWithVindexValues">The display with vindex values.</param>
        public void InsertAlleleCountWorksheet(
            Worksheet excelWorkSheet,
            IEnumerable<BreedingPair> breedingPairs,
            double? iar,
            bool displayWithVindexValues)
        {
            // Allele count sheet; the v-index grid appears only when iar has a value.
            this.InsertCalculationWorksheet(
                excelWorkSheet,
                breedingPairs,
                BreedingPair.GetMaxAlleleCount,
                BreedingPair.GetChildrenDiverseAlleleCount,
                (pair, maxValue) => BreedingPair.GetChildrenComponentVar(pair, iar ?? 0, maxValue),
                Application.Current.Resources["ExcelWorksheetAllelesInherited"] as string,
                Application.Current.Resources["ResultsHeaderAllelesCount"] as string,
                Application.Current.Resources["ResultsHeaderAllelesCount_v_index"] as string,
                displayWithVindexValues: iar != null,
                numberFormat: null,
                numberFormatVindex: "0.0000");
        }

        /// <summary>
        /// The insert summary
        /// </summary>
        /// <param name="excelWorkSheet">The excel work sheet.</param>
        /// <param name="breedingPairs">The breeding pairs.</param>
        /// <param name="functionChi2">The function chi2.</param>
        /// <param name="worksheetTitle">The worksheet title.</param>
        /// <param name="ih">The ih.</param>
        /// <param name="iwh">The iwh.</param>
        /// <param name="iar">The iar.</param>
        /// <param name="bestParentsCount">The best parents count.</param>
        public void InsertSummary(
            Worksheet excelWorkSheet,
            List<BreedingPair> breedingPairs,
            Func<AverageFor, AverageFor, double> functionChi2,
            string worksheetTitle,
            double ih,
            double iwh,
            double iar,
            int bestParentsCount)
        {
            // Summary sheet: combined v-index grid, importance weights, then the all-pairs versus
            // selected-set averages.
            excelWorkSheet.Name = worksheetTitle;

            // The grid shows the combined v-index per pair with four decimals; its end position
            // anchors the blocks placed beside and below it.
            var outputHeaderRanges = this._excelOutputRepository.InsertPopulationGrid(
                BreedingPair.GetChildrenComponentV,
                excelWorkSheet,
                breedingPairs,
                Application.Current.Resources["Sumarised_v_index"] as string,
                Application.Current.Resources["ResultsHeaderMale"] as string,
                Application.Current.Resources["ResultsHeaderFemale"] as string,
                numberFormat: "0.0000");

            // Importance weights sit two columns right of the grid, starting at row 3.
            this._excelOutputRepository.InsertImportance(excelWorkSheet, ih, iwh, iar, outputHeaderRanges.Column + 2, 3);
            // Averages over every pair. Each Average throws on an empty list, so the summary needs
            // at least one pair.
            var averageFor = new AverageFor
            {
                H = breedingPairs.Select(x => x.HeterozygotyProbability).Average(),
                Wh = breedingPairs.Select(x => x.WeakHeterozygotyProbability).Average(),
                Ar = breedingPairs.Select(x => x.AlleleCount).Average(),
                V = breedingPairs.Select(x => x.V).Average()
            };

            // The selected set is the pairs flagged IsBold. If none are flagged, the Average calls
            // below throw.
            var best = breedingPairs.Where(x => x.IsBold).ToArray();
            // Same four measures averaged only over the selected set, for comparison with the
            // all-pairs averages.
            var setAverage = new AverageFor
            {
                H = best.Select(x => x.HeterozygotyProbability).Average(),
                Wh = best.Select(x => x.WeakHeterozygotyProbability).Average(),
                Ar = best.Select(x => x.AlleleCount).Average(),
                V = best.Select(x => x.V).Average()
            };
            // Both average rows and the statistic from functionChi2 go two rows under the grid, in
            // column 2.
            this._excelOutputRepository.InsertAverageSet(
                excelWorkSheet,
                averageFor,
                setAverage,
                functionChi2(averageFor, setAverage),
                2,
                outputHeaderRanges.Row + 2);
        }

        /// <summary>
        /// Writes a worksheet for each indicator checked, each showing only the pairs with the
        /// bestValuesCount best values of its indicator.
        /// </summary>
        public void GetExcelBasedOnPrimaryIndicators(
            PopulationGroupTable populationGroups,
            bool withHeterozygosity,
            bool withWeakHeterozygosity,
            bool withAlleleCount,
            int bestValuesCount,
            string savePath)
        {
            this.WriteIndicatorWorksheets(populationGroups, withHeterozygosity, withWeakHeterozygosity, withAlleleCount, bestValuesCount, savePath);
        }

        /// <summary>
        /// Writes a worksheet for each indicator checked, showing every pair.
        /// </summary>
        public void GetExcelBasedOnPrimaryIndicators(
            PopulationGroupTable populationGroups,
            bool withHeterozygosity,
            bool withWeakHeterozygosity,
            bool withAlleleCount,
            string savePath)
        {
            this.WriteIndicatorWorksheets(populationGroups, withHeterozygosity, withWeakHeterozygosity, withAlleleCount, null, savePath);
        }

        /// <summary>
        /// Writes a worksheet with its v-index grid for each indicator checked, marks the best set
        /// of setCount pairs by V and writes the summary worksheet.
        /// </summary>
        public void GetExcelBasedOnVindex(
            PopulationGroupTable populationGroups,
            bool withHeterozygosity,
            bool withWeakHeterozygosity,
            bool withAlleleCount,
            double ih,
            double iwh,
            double iar,
            int setCount,
            string savePath)
        {
            var breedingPairs = populationGroups.GetAllBreedingPairs();
            var excelApp = new Microsoft.Office.Interop.Excel.Application();
            var excelWorkBook = excelApp.Workbooks.Add();
            var worksheetCount = 0;

            // V adds all three components, so every pair gets each of them: a worksheet computes
            // its own, and those of an indicator left unchecked are computed here.
            if (withHeterozygosity)
                this.InsertHeterozygosityWorksheet(NextWorksheet(excelWorkBook, worksheetCount++), breedingPairs, ih, true);
            else
                SetComponent(breedingPairs, BreedingPair.GetMaxHeterozygotyProbability, BreedingPair.GetChildrenComponentVh, ih);
            if (withWeakHeterozygosity)
                this.InsertWeakHeterozygosityWorksheet(NextWorksheet(excelWorkBook, worksheetCount++), breedingPairs, iwh, true);
            else
                SetComponent(breedingPairs, BreedingPair.GetMaxWeakHeterozygotyProbability, BreedingPair.GetChildrenComponentVwh, iwh);
            if (withAlleleCount)
                this.InsertAlleleCountWorksheet(NextWorksheet(excelWorkBook, worksheetCount++), breedingPairs, iar, true);
            else
                SetComponent(breedingPairs, BreedingPair.GetMaxAlleleCount, BreedingPair.GetChildrenComponentVar, iar);

            this._logic.SelectBestBreedingPairsVindex(breedingPairs, setCount);
            this.InsertSummary(
                NextWorksheet(excelWorkBook, worksheetCount),
                breedingPairs,
                this.GetStatisticX2,
                Application.Current.Resources["ExcelWorksheetSummary"] as string,
                ih,
                iwh,
                iar,
                setCount);
            this.TrySaving(excelApp, excelWorkBook, savePath);
            Settings.CurrentProgress += 100;
        }

        /// <summary>
        /// The write indicator worksheets
        /// </summary>
        /// <param name="bestValuesCount">The best values count; null shows every pair.</param>
        private void WriteIndicatorWorksheets(
            PopulationGroupTable populationGroups,
            bool withHeterozygosity,
            bool withWeakHeterozygosity,
            bool withAlleleCount,
            int? bestValuesCount,
            string savePath)
        {
            var excelApp = new Microsoft.Office.Interop.Excel.Application();
            var excelWorkBook = excelApp.Workbooks.Add();
            var worksheetCount = 0;

            // Each worksheet gets pairs of its own, so one indicator's choice hides no pair on
            // another indicator's worksheet.
            void InsertWorksheet(
                bool isChecked,
                Action<IEnumerable<BreedingPair>, int> selectBest,
                Action<Worksheet, IEnumerable<BreedingPair>> insertWorksheet)
            {
                if (!isChecked)
                    return;
                var breedingPairs = populationGroups.GetAllBreedingPairs();
                if (bestValuesCount != null)
                    selectBest(breedingPairs, bestValuesCount.Value);
                insertWorksheet(NextWorksheet(excelWorkBook, worksheetCount++), breedingPairs);
            }

            InsertWorksheet(withHeterozygosity, this._logic.SelectBestBreedingPairsHeterozygoty,
                (sheet, pairs) => this.InsertHeterozygosityWorksheet(sheet, pairs, null, false));
            InsertWorksheet(withWeakHeterozygosity, this._logic.SelectBestBreedingPairsWeakHeterozygoty,
                (sheet, pairs) => this.InsertWeakHeterozygosityWorksheet(sheet, pairs, null, false));
            InsertWorksheet(withAlleleCount, this._logic.SelectBestBreedingAlleleCount,
                (sheet, pairs) => this.InsertAlleleCountWorksheet(sheet, pairs, null, false));
            this.TrySaving(excelApp, excelWorkBook, savePath);
            Settings.CurrentProgress += 100;
        }

        /// <summary>
        /// The new workbook's own worksheet first, then one added for every further one; each
        /// advances the progress by 20, so four worksheets stay under the finished mark.
        /// </summary>
        /// <param name="excelWorkBook">The excel work book.</param>
        /// <param name="worksheetCount">The number of worksheets already written.</param>
        private static Worksheet NextWorksheet(Workbook excelWorkBook, int worksheetCount)
        {
            Settings.CurrentProgress += 20;
            return worksheetCount == 0 ? excelWorkBook.Worksheets[1] : excelWorkBook.Worksheets.Add();
        }

        /// <summary>
        /// Sets one v-index component of every pair, against the maximum over all pairs.
        /// </summary>
        private static void SetComponent(
            List<BreedingPair> breedingPairs,
            Func<IEnumerable<BreedingPair>, double> getMaxValueFunction,
            Func<BreedingPair, double, double, double> functionVIndex,
            double importance)
        {
            var maxValue = getMaxValueFunction(breedingPairs);
            breedingPairs.ForEach(pair => functionVIndex(pair, importance, maxValue));
        }

        /// <summary>
        /// The try saving
        /// </summary>
        /// <param name="excelApp">The excel app.</param>
        /// <param name="excelWorkBook">The excel work book.</param>
        /// <param name="savePath">The save path.</param>
        private void TrySaving(Microsoft.Office.Interop.Excel.Application excelApp, Workbook excelWorkBook, string savePath)
        {
            // The file name depends on the version reported by the running Excel instance.
            var excelVersion = this.GetOfficeVersion(excelApp);

            // Only a version reported as "11.0" gets ".xls" appended; every other version saves
            // under savePath exactly as given.
            if (excelVersion == ExcelVersion.Excel2003)
            {
                excelWorkBook.SaveAs(savePath + ".xls", XlFileFormat.xlWorkbookNormal);
            }
            else
            {
                excelWorkBook.SaveAs(savePath, XlFileFormat.xlWorkbookNormal);
            }

            // The workbook is closed and Excel quit right after saving, so neither object can be
            // used again after this call.
            excelWorkBook.Close();
            excelApp.Quit();
        }

        /// <summary>
        /// The get office version
        /// </summary>
        /// <param name="excel">The excel.</param>
        /// <returns>The <see cref="ExcelVersion"/>.</returns>
        private ExcelVersion GetOfficeVersion(Microsoft.Office.Interop.Excel.Application excel)
        {
            // Maps the Version string of the Excel application to the enum. Any value not listed
            // falls through to Unknown.
            switch (excel.Version)
            {
                case "7.0":
                    return ExcelVersion.Excel95;
                case "8.0":
                    return ExcelVersion.Excel97;
                case "9.0":
                    return ExcelVersion.Excel2000;
                case "10.0":
                    return ExcelVersion.Excel2002;
                case "11.0":
                    return ExcelVersion.Excel2003;
                case "12.0":
                    return ExcelVersion.Excel2007;
                case "14.0":
                    return ExcelVersion.Excel2010;
                case "15.0":
                    return ExcelVersion.Excel2013;
                case "16.0":
                    return ExcelVersion.Excel2016;
            }

            return ExcelVersion.Unknown;
        }

        /// <summary>
        /// The get statistic X2
        /// </summary>
        /// <param name="allPairsAverage">The all pairs average.</param>
        /// <param name="setAverage">The set average.</param>
        /// <returns>The <see cref="double"/>.</returns>
        private double GetStatisticX2(AverageFor allPairsAverage, AverageFor setAverage)
        {
            // Delegates to the breeding logic's X2 statistic; its signature matches the
            // functionChi2 parameter of InsertSummary.
            return this._logic.GetStatisticX2(allPairsAverage, setAverage);
        }
    }
}
