using Genassemblage.ExcelAccess;
using Genassemblage.Facade.Interfaces;
using Genassemblage.Logic;
using Genassemblage.Model;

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
    }
}
