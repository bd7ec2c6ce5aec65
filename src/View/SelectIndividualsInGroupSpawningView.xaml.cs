/*
 * Code-behind for the group spawning selection view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Genassemblage.View
{
    public partial class SelectIndividualsInGroupSpawningView : UserControl
    {
        public SelectIndividualsInGroupSpawningView()
        {
            InitializeComponent();
        }
    }
}
