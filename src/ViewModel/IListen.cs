namespace Genassemblage.ViewModel
{
    /// <summary>
    /// A subscriber of the EventAggregator, whatever messages it receives.
    /// </summary>
    public interface IListen
    {
    }

    /// <summary>
    /// A view model that receives messages of type T.
    /// </summary>
    public interface IListen<T> : IListen
    {
        void Handle(T obj);
    }
}
