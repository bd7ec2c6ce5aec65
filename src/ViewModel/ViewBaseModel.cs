using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Genassemblage.StaticResources;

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
        public virtual void UpdateFields()
        {

        }

        /// <summary>
        /// A job for its own thread: a failure, such as an output file that can't be written, is
        /// shown and ends the progress bar's worker instead of ending the program.
        /// </summary>
        protected static ThreadStart ShowingFailure(Action job) => () =>
        {
            try
            {
                job();
            }
            catch (Exception)
            {
                MessageBox.Show("Error proccessing data", "Error");
                Settings.CurrentProgress = 100;
            }
        };
    }
}
