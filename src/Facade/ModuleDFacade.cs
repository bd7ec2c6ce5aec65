using Genassemblage.Facade.Interfaces;
using Genassemblage.DataAccess;
using Genassemblage.ExcelAccess;
using Genassemblage.ExcelAccess.ExcelProcessor;
using Genassemblage.Facade.Interfaces;
using Genassemblage.FastaDataAccess;
using Genassemblage.Logic;
using Genassemblage.Logic.SetLogic;
using Genassemblage.Model;
using Genassemblage.ProgressBar;
using Genassemblage.Structs;
using Color = System.Drawing.Color;

namespace Genassemblage.Facade
{
    /// <summary>
    /// Implements the module D facade interface with no members of its own.
    /// </summary>
    public class ModuleDFacade : IModuleDFacade
    {
    }
}
