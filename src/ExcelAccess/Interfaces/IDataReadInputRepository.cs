/*
 * Declares reading of a DAT file into a PopulationGroupTable.
 */
using Genassemblage.Model;

namespace Genassemblage.ExcelAccess.Interfaces
{
    public interface IDataReadInputRepository
    {
        PopulationGroupTable ReadDataFromDatFile(string path, string errorMessage, string errorHeader);
    }
}
