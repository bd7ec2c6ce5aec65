using System.ComponentModel;

namespace Genassemblage.ViewModel
{
    /// <summary>
    /// Base for view models bound by WPF; setters raise PropertyChanged by name.
    /// </summary>
    public abstract class ViewBaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Null when nothing is bound yet, so the invoke is conditional.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public virtual void UpadteFields()
        {

        }
    }
}
