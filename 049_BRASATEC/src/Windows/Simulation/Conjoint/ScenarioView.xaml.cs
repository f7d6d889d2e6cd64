/*
 * Code-behind for the scenario view. Besides loading its XAML layout, it only handles pie-chart
 * slice clicks.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for ScenarioView.xaml
    /// </summary>
    internal partial class ScenarioView : System.Windows.Controls.UserControl, IHaveAttributeHelperEditorView
    {
        public ScenarioView()
        {
            InitializeComponent();
            System.ComponentModel.DesignerProperties.GetIsInDesignMode(this);
        }

        /// <summary>
        /// Each click toggles the clicked slice between exploded and in place.
        /// </summary>
        private void pieChart_SliceClick(object sender, Infragistics.Controls.Charts.SliceClickEventArgs e)
        {
            e.IsExploded = !e.IsExploded;
        }
    }
}
