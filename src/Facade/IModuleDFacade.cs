namespace Genassemblage.Facade
{
    /// <summary>
    /// The module D facade; the conversion itself runs in ModuleDViewModel.
    /// </summary>
    public interface IModuleDFacade
    {
    }
}
