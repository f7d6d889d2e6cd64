/*
 * Code-behind for a window derived from ModalWindowBase. Its constructor only loads the
 * XAML-defined layout, so behavior comes from the markup and its bindings.
 */
using System.Windows;
using Infragistics.Windows.DataPresenter;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Interaction logic for PowerPointReportSettingsWindow.xaml
    /// </summary>
    internal partial class PowerPointReportSettingsWindow : BRASATEC.Windows.Application.ModalWindowBase
    {
        public PowerPointReportSettingsWindow()
        {
            InitializeComponent();
        }
    }
}
