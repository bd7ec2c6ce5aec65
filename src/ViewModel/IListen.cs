namespace Genassemblage.ViewModel
{
    /// <summary>
    /// A view model that receives messages of type T.
    /// </summary>
    public interface IListen<T> : IListen
    {
        void Handle(T obj);
    }
}
