/*
 * Code-behind for the module chooser, which builds its own view model around the supplied event
 * aggregator.
 */
using System.Windows.Controls;
using Genassemblage.ViewModel;

namespace Genassemblage.View
{
    public partial class ChooseModuleView : UserControl
    {
        public ChooseModuleView(EventAggregator eventAggregator)
        {
            InitializeComponent();
            DataContext = new ChooseModuleViewModel(eventAggregator);
        }
    }
}
