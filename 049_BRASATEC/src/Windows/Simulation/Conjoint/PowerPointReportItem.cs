/*
 * Holds one item for a PowerPoint report. It pairs a conjoint simulation result with the scenario
 * view model it belongs to and a flag marking the item as changed. The class has no logic of its
 * own, and callers fill in all three properties.
 */
using Infragistics.Controls.Menus;
using Infragistics.Controls.Primitives;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Themes;
using Infragistics.Windows.Views.RadarChartView;
using BRASATEC.Analysis;
using BRASATEC.Analysis.Data.Conjoint.Sim;
using BRASATEC.Analysis.DataManagement;
using BRASATEC.Analysis.FileCreation.PowerPoint;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Analysis.Standard;
using BRASATEC.AppServices;
using BRASATEC.Applications.WPF;
using BRASATEC.Data;
using BRASATEC.DataAccess;
using BRASATEC.DataManagement.Development;
using BRASATEC.Simulation;
using BRASATEC.Simulation.Data3;
using BRASATEC.Simulation.Data3.Analysis;
using BRASATEC.Simulation.Data3.Analysis.Conjoint;
using BRASATEC.Simulation.Data3.Analysis.Latent;
using BRASATEC.Simulation.Drawing;
using BRASATEC.Simulation.PowerPoint;
using BRASATEC.Simulation.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Markup;
using Windows = System.Windows;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class PowerPointReportItem
    {
        /// <summary>
        /// Named with its full namespace, so this SimulationResult is the one meant despite the
        /// many namespaces imported above.
        /// </summary>
        public BRASATEC.Analysis.Simulation.Conjoint.SimulationResult Result { get; set; }
        public ScenarioViewModel ScenarioVM { get; set; }
        /// <summary>
        /// Nothing in this class sets the flag, so it stays false until a caller changes it.
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Leaves Result and ScenarioVM null and IsDirty false, so callers must assign them before
        /// use.
        /// </summary>
        public PowerPointReportItem()
        {
        }
    }
}
