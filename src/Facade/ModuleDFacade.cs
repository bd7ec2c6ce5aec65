/*
 * Declares an empty facade class that implements IModuleDFacade and adds no members of its own.
 */
using Genassemblage.ExcelAccess;
using Genassemblage.Facade.Interfaces;
using Genassemblage.Logic;
using Genassemblage.Logic.SetLogic;
using Genassemblage.Model;
using Genassemblage.Structs;
using Color = System.Drawing.Color;

namespace Genassemblage.Facade
{
    public class ModuleDFacade : IModuleDFacade
    {
    }
}
