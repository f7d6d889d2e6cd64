/*
 * Code-behind for the demographic variable info view; it only loads the XAML-defined content.
 */
using System.Windows.Controls;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for DemographicVariableInfoView.xaml
    /// </summary>
    internal partial class DemographicVariableInfoView
    {
        public DemographicVariableInfoView()
        {
            InitializeComponent();
        }
    }
}
