using System.Linq;
using Genassemblage.ExcelAccess;
using Genassemblage.Facade.Interfaces;
using Genassemblage.Logic;
using Genassemblage.Model;
using Genassemblage.StaticResources;
using Microsoft.Office.Interop.Excel;

namespace Genassemblage.Facade
{
    /// <summary>
    /// Builds its own Excel result writer and gamete bank logic rather than receiving them.
    /// </summary>
    public class ModuleCFacade : IModuleCFacade
    {
        private readonly IGametBankExcelResult _excelOutputRepository;
        private readonly IGametBankLogic _logic;

        public ModuleCFacade()
        {
            _excelOutputRepository = new GametBankExcelResult();
            _logic = new GametBankLogic();
        }

        /// <summary>
        /// Writes a worksheet for each set of samples that keeps alleleCount alleles: the samples,
        /// their alleles per locus and the share of the population's alleles they keep.
        /// </summary>
        public Workbook GetExcel(Population totalPopulation, int alleleCount, string savePath)
        {
            var sets = _logic.GetIndividualsWithTargetNumberOfAlleles(totalPopulation, alleleCount).ToList();
            var hasMultipleOptions = _logic.HasMultipleOptions(sets);
            // Counted as the view model counts the allele total.
            var allAllelesCount = totalPopulation.GetUniqueAlleles().Sum(x => x.Value.AllelesCount);
            var excelApp = new Application();
            var excelWorkBook = excelApp.Workbooks.Add();
            var setNumber = 1;
            foreach (var set in sets)
            {
                Worksheet excelWorkSheet = setNumber == 1 ? excelWorkBook.Worksheets[1] : excelWorkBook.Worksheets.Add();
                var title = hasMultipleOptions ? "Selected samples, option " + setNumber : "Selected samples";
                var uniqueAlleles = set.SetPopulation.GetUniqueAlleles();
                // The alleles underline the row above their start, so they leave the row under
                // the samples empty; one empty row parts them from the share kept.
                var lastCell = _excelOutputRepository.InsertGametBank(excelWorkSheet, set.SetPopulation, title);
                lastCell = _excelOutputRepository.InsertGametBankUniqueAlleles(excelWorkSheet, uniqueAlleles, startRow: lastCell.Row + 1);
                _excelOutputRepository.InsertGametBankGeneticVariation(excelWorkSheet, set.SetPopulation,
                    totalPopulation.GetCount(), set.PopulationCount,
                    100 * uniqueAlleles.Sum(x => x.Value.AllelesCount) / allAllelesCount, startRow: lastCell.Row + 2);
                setNumber++;
            }

            excelWorkBook.SaveAs(savePath, XlFileFormat.xlWorkbookNormal);
            excelWorkBook.Close();
            excelApp.Quit();
            Settings.CurrentProgress += 100;
            return null;
        }
    }
}
