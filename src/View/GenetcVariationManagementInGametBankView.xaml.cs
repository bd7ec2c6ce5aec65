/*
 * Code-behind for the gamete bank variation view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace Genassemblage.View
{
    public partial class GenetcVariationManagementInGametBankView : UserControl
    {
        public GenetcVariationManagementInGametBankView()
        {
            InitializeComponent();
        }
    }
}
