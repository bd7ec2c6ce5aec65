namespace Genassemblage.Facade
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Genassemblage.ExcelAccess;
    using Genassemblage.ExcelAccess.Interfaces;
    using Genassemblage.Logic;
    using Genassemblage.Model;
    using Genassemblage.StaticResources;
    using Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Summary description for ModuleBFacade.
    /// </summary>
    public partial class ModuleBFacade : Interfaces.IModuleBFacade
    {
        private readonly IExcelResultRepository _excelOutputRepository;
        private readonly ISelectionLogic selectionLogic;

        public ModuleBFacade()
        {
            this.selectionLogic = new SelectionLogic();
            this._excelOutputRepository = new ExcelResultRepository();
        }

        /// <summary>
        /// Gets the excel.
        /// </summary>
        /// <param name="population">The population.</param>
        /// <param name="maleCount">The male count.</param>
        /// <param name="femaleCount">The female count.</param>
        /// <param name="considerAllele">if set to <c>true</c> [consider allele].</param>
        /// <param name="savePath">The save path.</param>
        /// <returns>The <see cref="Workbook"/>.</returns>
        public Workbook GetExcel(Population population, int maleCount, int femaleCount, bool considerAllele, string savePath)
        {
            // One selection set of best females per variant; each variant is written as its own
            // workbook.
            var setsForPopulation = this.selectionLogic.SelectBestFemales(population.GetFemales().Values, femaleCount);
            // Tells InsertSets whether there is more than one variant.
            var hasVariants = setsForPopulation.Count() > 1;
            // Progress is split into count + 1 equal steps. For example, 3 sets give 100 / 4 = 25
            // per step.
            int currentPercent = (int)(100d / (setsForPopulation.Count() + 1));
            int currentWorkbook = 1;
            foreach (var sets in setsForPopulation)
            {
                Settings.CurrentProgress += currentPercent;
                var chosenMalesSet = considerAllele
                                         ? this.selectionLogic.SelectSetsAlleleCount(population, sets, maleCount)
                                         : this.selectionLogic.SelectSetsHeterozygoty(population, sets, maleCount);

                // Each workbook gets the save path without its extension plus "_variant N", with N
                // counting from 1.
                this.InsertSets(chosenMalesSet, hasVariants, considerAllele, Path.ChangeExtension(savePath, null) + "_variant " + (currentWorkbook++).ToString());
            }

            // Adding 100 moves the shared progress value past complete whatever the earlier steps
            // summed to.
            Settings.CurrentProgress += 100;
            // Workbooks are written by InsertSets, so the caller always gets null.
            return null;
        }

        /// <summary>
        /// Writes every chosen set, one block under the other and numbered from 1, into one
        /// workbook at path.
        /// </summary>
        /// <param name="sets">The sets of the best females with each chosen combination of males.</param>
        /// <param name="hasVariants">if set to <c>true</c> this workbook is one of several variants.</param>
        /// <param name="considerAllele">if set to <c>true</c> the sets were chosen by allele count, otherwise by heterozygosity.</param>
        /// <param name="path">The save path.</param>
        private void InsertSets(IEnumerable<Set> sets, bool hasVariants, bool considerAllele, string path)
        {
            var title = (considerAllele ? "Sets chosen by number of alleles" : "Sets chosen by heterozygosity")
                        + (hasVariants ? ", one of several variants of the best females" : string.Empty);
            var excelApp = new Application();
            var excelWorkBook = excelApp.Workbooks.Add();
            Worksheet excelWorkSheet = excelWorkBook.Worksheets[1];
            // A block's title takes the row above its start row, and one empty row parts blocks.
            var startRow = 2;
            var setNumber = 1;
            foreach (var set in sets)
            {
                var lastCell = this._excelOutputRepository.InsertBestParentsSet(excelWorkSheet, set, (setNumber++).ToString(), true, title, startRow: startRow);
                startRow = lastCell.Row + 3;
            }

            excelWorkBook.SaveAs(path, XlFileFormat.xlWorkbookNormal);
            excelWorkBook.Close();
            excelApp.Quit();
        }
    }
}
