/*
 * Code-behind for the demographics user control; its constructor only loads the XAML-defined
 * layout and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using BRASATEC.Analysis;
using BRASATEC.Grids;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for DemographicsView.xaml
    /// </summary>
    internal partial class DemographicsView : System.Windows.Controls.UserControl
    {
        public DemographicsView()
        {
            InitializeComponent();
        }
    }
}
