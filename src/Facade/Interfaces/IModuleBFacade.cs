/*
 * Declares building a workbook from a population with male and female counts.
 */
using Genassemblage.Model;
using Microsoft.Office.Interop.Excel;

namespace Genassemblage.Facade.Interfaces
{
    public interface IModuleBFacade
    {
        Workbook GetExcel(Population population, int maleCount, int femaleCount, bool considerAllele, string savePath);
    }
}
