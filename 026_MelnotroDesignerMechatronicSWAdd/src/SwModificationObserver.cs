/*
 * Tracks which SolidWorks assembly belongs to the active project and turns its selection and
 * component-move notifications into events keyed by component designator. Initialize hooks project
 * changes, host idle notifications and design changes, and builds the holes manager with this
 * observer. Project and design changes call UpdateObservableDoc, which sets CurrentAssembly; the
 * setter moves the document-event subscriptions from the old assembly to the new one and raises
 * PropertyChanged. Move notifications only queue designators in movedComponents, and the idle
 * handler later raises ComponentPositionChanged once per queued designator. Selection
 * notifications raise ComponentSelected right away. Initialize must run before any notification
 * arrives, and Dispose undoes its subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(SwModificationObserver))]
    internal partial class SwModificationObserver : INotifyPropertyChanged, IDisposable
    {
        [Import]
        private IProjectService projectService;
        [Import]
        private ISwDocumentService documentService;
        [Import]
        private ISwBoardDesignService designService;
        [Import]        
        private ISwSettingselneTra settingService;
        [Import]
        private IErrorHandlingService errorHandlingService;
        [Import]
        private IServerSettingselneTra serverSettingselneTra;
        [Import]
        private IServerConnectionService serverConnectionService;
        [Import]
        private IBoardGeometryService boardGeometryService;

        /// <summary>
        /// Filled by ComponentMoveNotify and emptied by HostAppOnIdleNotify, so a component
        /// reported several times between two idle calls is raised only once.
        /// </summary>
        private List<string> movedComponents = new List<string>();
        private AssemblyDoc observableAssembly;
        private SwComponentHolesManager holesManager;

        public event PropertyChangedEventHandler PropertyChanged;

        public delegate void ComponentPositionChangedHandler(string designator);

        public event ComponentPositionChangedHandler ComponentPositionChanged;
        public event ComponentPositionChangedHandler ComponentSelected;
        
        public AssemblyDoc CurrentAssembly
        {
            get { return observableAssembly; }
            set
            {
                // Assigning the same assembly again, including null over null, returns here, so
                // handlers are not subscribed twice and no PropertyChanged is raised.
                if (observableAssembly == value)
                    return;
                // Unsubscribing before the field is replaced stops the previous assembly from
                // calling back into this observer.
                if (observableAssembly != null)
                    UnsuscribeFromDocEvents(observableAssembly);
                observableAssembly = value;
                if (observableAssembly != null)
                    SubscribeOnDocEvents(observableAssembly);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentAssembly)));
            }
        }

        /// <summary>
        /// Uses the imported services, so it can only run after composition has filled them; a
        /// second call would add every handler again and build a second holes manager.
        /// </summary>
        public void Initialize()
        {
            projectService.ProjectChanged += ProjectServiceProjectChanged;
            SwHostingService.SwHostApp.OnIdleNotify += HostAppOnIdleNotify;
            designService.DesignChanged += SwDesignServiceDesignChanged;
            this.holesManager = new SwComponentHolesManager(this,  documentService, designService, settingService, errorHandlingService, serverSettingselneTra, boardGeometryService, serverConnectionService);
        }

        /// <summary>
        /// Removes the project, idle and design-changed subscriptions added in Initialize and
        /// detaches from the observed assembly. The idle handler is left alone once the host has
        /// been released, since the host no longer raises it.
        /// </summary>
        public void Dispose()
        {
            projectService.ProjectChanged -= ProjectServiceProjectChanged;
            if (SwHostingService.SwHostApp != null)
                SwHostingService.SwHostApp.OnIdleNotify -= HostAppOnIdleNotify;
            designService.DesignChanged -= SwDesignServiceDesignChanged;
            if (observableAssembly != null)
            {
                UnsuscribeFromDocEvents(observableAssembly);
                observableAssembly = null;
            }
        }

        private void ProjectServiceProjectChanged()
        {
            // While notifications are suspended, CurrentAssembly keeps its old value until a later
            // project or design change. The design-change handler has no such check.
            if (documentService.DocumentNotificationsSuspended)
            {
                return;
            }
            UpdateObservableDoc();
        }

        private void SwDesignServiceDesignChanged(AssemblyDoc boardAssembly)
        {
            UpdateObservableDoc();
        }
        
        /// <summary>
        /// Always returns 0 to the host, whether or not anything was queued.
        /// </summary>
        private int HostAppOnIdleNotify()
        {
            if (movedComponents.Any())
            {
                // Keeps the first occurrence of each designator in queue order. For example, a
                // queue of R1, C2, R1 raises R1 and then C2.
                var mcUnique = new List<string>();
                foreach (var mc in movedComponents)
                {
                    if (!mcUnique.Contains(mc))
                        mcUnique.Add(mc);
                }
                // The queue is cleared before the events are raised. Any move a handler triggers
                // is queued for the next idle call, and the loop below walks the separate copy, so
                // that move does not change the list being enumerated.
                movedComponents.Clear();
                foreach (var movedDesignator in mcUnique)
                {
                    ComponentPositionChanged?.Invoke(movedDesignator);
                }
            }
            return 0;
        }

        private void UpdateObservableDoc()
        {
            // Observation needs both an active host document and a managed project GUID. If the
            // active document is a part or a drawing, the 'as' cast gives null and observation
            // stops.
            if (SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject != null && !string.IsNullOrEmpty(documentService.ActiveProjectManagedGuid))
            {
                CurrentAssembly = SwHostingService.SwHostApp.SolidActiveDoc.UnsafeObject as AssemblyDoc;
            }
            else
            {
                CurrentAssembly = null;
            }
        }

        private int AssemblyDocUserSelectionPostNotify()
        {
            if (CurrentAssembly == null)
                return 0;
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var selMgr = (SelectionMgr)((ModelDoc2)CurrentAssembly).SelectionManager;
                // The -1 mark counts selections whatever their mark. SelectionMgr indexes start at
                // 1, so the loop runs from 1 up to selCount inclusive.
                var selCount = selMgr.GetSelectedObjectCount2(-1);
                for (var i = 1; i <= selCount; i++)
                {
                    var obj = selMgr.GetSelectedObject6(i, -1);
                    Component2 component = null;
                    // A selected face or edge is resolved to the component that owns it.
                    // Selections that resolve to no component, or to one without a designator, are
                    // skipped.
                    if (obj is Entity)
                    {
                        var e = obj as Entity;
                        component = e?.GetComponent() as Component2;
                    }
                    else if (obj is Component2)
                    {
                        component = obj as Component2;
                    }

                    if (component != null)
                    {
                        var designator = component.GetDesignator();
                        if (!string.IsNullOrEmpty(designator))
                        {
                            ComponentSelected?.Invoke(designator);
                        }
                    }
                }
            }
            return 0;
        }

        private int ComponentMoveNotify(ref object components)
        {
            // If nothing subscribes to ComponentPositionChanged, moves are not queued, so they are
            // not replayed once a handler is attached later.
            if (ComponentPositionChanged == null)
                return 0;
            foreach (var comp in components as Array)
            {
                if (comp is Component2 component)
                {
                    var designator = component.GetDesignator();
                    if (!string.IsNullOrEmpty(designator))
                    {
                        if (!movedComponents.Contains(designator))
                            movedComponents.Add(designator);
                    }
                }
            }
            return 0;
        }       
    }
}
