/*
 * Code-behind for a modal dialog. Its only logic is loading its XAML layout through
 * InitializeComponent on construction, so the dialog's behaviour comes from the markup and
 * ModalWindowBase.
 */
using System.Windows;
using BRASATEC.Windows.Application;
using BRASATEC.Windows.Analysis.Utilities.ViewModel;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for AddConditionalPriceTableWindow.xaml
    /// </summary>
    internal partial class AddConditionalPriceTableWindow : ModalWindowBase
    {
        public AddConditionalPriceTableWindow()
        {
            InitializeComponent();
        }
    }
}
