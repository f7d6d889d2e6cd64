/*
 * Attached to a XamContextMenu, this behavior makes the menu share the data context of the element
 * it opens for. Each time the menu opens, the resolved placement target's DataContext is copied
 * onto the menu. Bindings inside the menu then resolve against the same object as that element,
 * even if the element's data context changed since the last opening. The subscription is added
 * when the behavior attaches and removed when it detaches.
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
    /// <summary>
    /// Adds a data context to the context menu
    /// http://stackoverflow.com/questions/4136961/wpf-contextmenu-binding
    /// </summary>
    class PassDataContextToContextMenu : Behavior<XamContextMenu>
    {
        protected override void OnAttached()
        {
            // Hooks Opened rather than copying once here, so every opening picks up the target's
            // data context as it is at that moment.
            this.AssociatedObject.Opened += AssociatedObject_Opened;
        }

        protected override void OnDetaching()
        {
            // Removes the handler added in OnAttached, so a detached behavior no longer changes
            // the menu.
            this.AssociatedObject.Opened -= AssociatedObject_Opened;
        }

        void AssociatedObject_Opened(object sender, OpenedEventArgs e)
        {
            // The placement target must be a FrameworkElement, since only that type exposes the
            // DataContext read below.
            var targetedElement = (FrameworkElement)(object)this.AssociatedObject.PlacementTargetResolved;
            this.AssociatedObject.DataContext = targetedElement.DataContext;
        }
    }
}
