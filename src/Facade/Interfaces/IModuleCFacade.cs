/*
 * Declares building a workbook from a population for an allele count.
 */
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;

namespace Genassemblage.Facade.Interfaces
{
    public interface IModuleCFacade
    {
        Workbook GetExcel(Population totalPopulation, int alleleCount, string savePath);
    }
}
