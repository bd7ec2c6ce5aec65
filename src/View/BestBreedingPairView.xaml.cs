/*
 * Code-behind for the breeding pair view; it loads its XAML and declares an empty CheckBox_Checked
 * handler.
 */
using System.Windows;
using System.Windows.Controls;

namespace Genassemblage.View
{
    public partial class BestBreedingPairView : UserControl
    {
        public BestBreedingPairView()
        {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
