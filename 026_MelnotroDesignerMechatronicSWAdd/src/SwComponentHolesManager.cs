/*
 * Moves the holes in the board outline part along with a component when that component is moved in
 * the assembly. The constructor builds a per-assembly context holding the outline, a hole
 * collector and a transform snapshot for each component. It then subscribes to observer, design
 * and setting events. The context is rebuilt whenever the design or the current assembly changes.
 * On a position change, the component is looked up by designator. Its stored transform and its
 * live transform are passed to the hole collector inside an in-context edit of the outline part.
 * The stored transform is then replaced. Document notifications stay suspended during the edit, so
 * the edit's own changes do not trigger the handlers again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Melnotro.Designer.Mechatronic.SolidSDK;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Path = System.IO.Path;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwComponentHolesManager
    {
        /// <summary>
        /// Pairs a component with a snapshot of its transform. TransformData is the "old" position
        /// that the next move is measured from.
        /// </summary>
        private class ComponentInfo
        {
            public SwAssemblyComponent SwAssemblyComponent { get; }
            public ISwComponentProxy SwComponent { get; set; }
            public string Designator { get; set; }
            public double[] TransformData { get; set; }

            public ComponentInfo(ISwComponentProxy component)
            {
                SwComponent = component;
                Designator = component.Designator;
                // Converts the proxy's transformation at scale 1, then clones the array. The
                // snapshot therefore does not share storage with the array returned by the
                // conversion.
                var rawData = SwTransform.ConvertDoubleMatrixToMathTransform(component.Transformation, 1d).ArrayData;
                double[] matrixData = (double[])rawData;
                TransformData = (double[])matrixData.Clone();
            }

            public ComponentInfo(SwAssemblyComponent swassemblyComponent) : this(swassemblyComponent.Component)
            {
                this.SwAssemblyComponent = swassemblyComponent;
            }
        }
        /// <summary>
        /// Holds all per-assembly state used by the handlers. IsValid becomes true only when an
        /// assembly is given and a board outline part is found. Otherwise the later properties,
        /// including Components, are left unset.
        /// </summary>
        private class ActionContext
        {
            private readonly IErrorHandlingService errorHandlingService;

            public AssemblyDoc Assembly { get; private set; }
            public ModelDoc2 OutlineDoc { get; private set; }
            public SwHoleCollector HoleCollector { get; private set; }
            public List<ComponentInfo> Components { get; private set; }
            public Component2 OutlineComponent { get; private set; }
            public bool IsValid { get; private set; }

            public ActionContext(AssemblyDoc assembly, IErrorHandlingService errorHandlingService)
            {
                this.errorHandlingService = errorHandlingService;
                IsValid = false;
                if (assembly == null)
                    return;

                Assembly = assembly;
                if (!SwComponents.TryFindBoardOutlinePart(assembly, out var outlineComp, out var outlineModel))
                    return;
                OutlineComponent = outlineComp;

                // Resolves the outline component so that OutlineDoc is a loaded document.
                OutlineDoc = SwComponents.EnsureComponentResolved(OutlineComponent, true);

                var projStorage = new SerializedSwComponentsStorage(outlineModel as ModelDoc2, errorHandlingService);
                // Components are collected through the storage kept on the outline model. Null
                // entries are then dropped before snapshots are taken.
                var comps = ComponentAssemblies.CollectSwAssemblyComponents(assembly, projStorage);

                Components = comps
                    .Where(comp => comp != null)
                    .Select(c => new ComponentInfo(c))
                    .ToList();

                // The outline component itself is added as a tracked entry, next to the board
                // components.
                Components.Add(new ComponentInfo(new SwSimpleComponentProxy(OutlineComponent, null)));
                HoleCollector = new SwHoleCollector(OutlineDoc, assembly, OutlineComponent, false, null, null);
                IsValid = true;
            }
        }


        private ISwDocumentService documentService;
        private ISwSettingselneTra settingService;
        private readonly IErrorHandlingService errorHandlingService;
        private readonly IServerSettingselneTra serverSettingselneTra;
        private readonly IBoardGeometryService boardGeometryService;
        private readonly IServerConnectionService serverConnectionService;


        private SwModificationObserver assemblyObserver;

        /// <summary>
        /// Replaced as a whole on each design or current-assembly change. It is never null after
        /// construction, but it may be invalid.
        /// </summary>
        private ActionContext actionContext;

        /// <summary>
        /// Recomputed every time actionContext is rebuilt. Multi-region boards skip hole moving
        /// altogether.
        /// </summary>
        private bool isMultiRegionBoard;
        /// <summary>
        /// A cached copy of the MoveHolesWithComponent setting, refreshed only by the
        /// setting-change handler.
        /// </summary>
        private bool moveHolesSetting;

        public SwComponentHolesManager(SwModificationObserver assemblyObserver, ISwDocumentService documentService, ISwBoardDesignService designService, ISwSettingselneTra settingService, IErrorHandlingService errorHandlingService, IServerSettingselneTra serverSettingselneTra, IBoardGeometryService boardGeometryService, IServerConnectionService serverConnectionService)
        {
            this.documentService = documentService;
            this.assemblyObserver = assemblyObserver;
            this.serverConnectionService = serverConnectionService;
            // The initial context is built from whatever assembly the observer holds at
            // construction time.
            actionContext = new ActionContext(assemblyObserver.CurrentAssembly, errorHandlingService);
            isMultiRegionBoard = RigidFlexHelper.IsMultiRegionBoard(null, actionContext?.OutlineDoc);
            assemblyObserver.PropertyChanged += AssemblyObserverPropertyChanged;
            assemblyObserver.ComponentPositionChanged += AssemblyObserverComponentPositionChanged;
            designService.DesignChanged += DesignServiceDesignChanged;
            settingService.SettingChanged += SettingServiceSettingChanged;
            this.settingService = settingService;
            this.errorHandlingService = errorHandlingService;
            this.serverSettingselneTra = serverSettingselneTra;
            this.boardGeometryService = boardGeometryService;
            moveHolesSetting = settingService.MoveHolesWithComponent;
        }

        /// <summary>
        /// Reacts only to the MoveHolesWithComponent key. Other setting keys are ignored.
        /// </summary>
        private void SettingServiceSettingChanged(string settingKey)
        {
            if (settingKey == nameof(ISwSettingselneTra.MoveHolesWithComponent))
                moveHolesSetting = settingService.MoveHolesWithComponent;
        }

        private void DesignServiceDesignChanged(AssemblyDoc assembly)
        {
            // Rebuilds from the observer's current assembly rather than from the event argument.
            actionContext = new ActionContext(assemblyObserver.CurrentAssembly, errorHandlingService);
            isMultiRegionBoard = RigidFlexHelper.IsMultiRegionBoard(null, actionContext?.OutlineDoc);
        }

        /// <summary>
        /// Returns early in four cases: the setting is off, notifications are suspended (an edit
        /// from this class is in progress), the context is invalid, or no snapshot matches the
        /// designator.
        /// </summary>
        private void AssemblyObserverComponentPositionChanged(string designator)
        {
            if (!moveHolesSetting)
                return;
            if (documentService.DocumentNotificationsSuspended)
                return;
            if (!actionContext.IsValid)
                return;

            var componentInfo = actionContext.Components.FirstOrDefault(ci => ci.Designator == designator);
            if (componentInfo == null)
                return;

            if (actionContext.HoleCollector != null && !isMultiRegionBoard)
                UpdateComponentHolesPosition(componentInfo);
        }

        /// <summary>
        /// Returns true as soon as any mate of the component is a distance mate. It returns false
        /// when the instance or its mates are null.
        /// </summary>
        private static bool DistanceMateExists(ComponentInfo componentInfo)
        {
            dynamic mates = componentInfo.SwComponent.Instance?.GetMates();
            if (mates != null)
            {
                foreach (var mate in mates)
                {
                    if ((mate as Mate2)?.Type == (int)swMateType_e.swMateDISTANCE)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the holes belonging to one component from its stored position to its current one,
        /// then advances the stored snapshot.
        /// </summary>
        private void UpdateComponentHolesPosition(ComponentInfo componentInfo)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, showErrors: false))
            {
                if (actionContext.HoleCollector == null)
                {
                    return;
                }

                // Turns off feature-tree updates while editing. The finally block turns them back
                // on even if the edit fails.
                var solidFeatureManager = SwHostingService.SwHostApp.SolidActiveDoc?.SolidFeatureManager;
                if (solidFeatureManager != null)
                {
                    solidFeatureManager.UnsafeObject.EnableFeatureTree = false;
                }
                
                // Blocks the position and assembly-change handlers from reacting to the changes
                // made below.
                documentService.DocumentNotificationsSuspended = true;
                AssemblyDoc editedAssembly = null;
                try
                {
                    // The old position comes from the stored snapshot, and the new position comes
                    // from the live component instance.
                    var oldTransform = new SwComponent2DTransform(componentInfo.TransformData);

                    var matTr = componentInfo.SwComponent.Instance.Transform;
                    double[] newTransformData = (double[])matTr.ArrayData;
                    var newTransform = new SwComponent2DTransform(newTransformData);

                    var assembly = actionContext.Assembly;
                    // This is the assembly document cast to ModelDoc2, not the outline part's own
                    // document.
                    var outlineModel = (ModelDoc2)assembly;

                    actionContext.OutlineComponent.Select(false);
                    // Selecting the outline component and calling EditPart enters in-context
                    // editing of the outline part. editedAssembly records this so the finally
                    // block can leave edit mode after an exception.
                    assembly.EditPart();
                    editedAssembly = assembly;
                    // The prefix has the form "@<component name>@<assembly title without
                    // extension>". For example, component "Board-1" in "Top.SLDASM" gives
                    // "@Board-1@Top".
                    var prefix = "@" + actionContext.OutlineComponent.Name2 + "@" + Path.GetFileNameWithoutExtension(outlineModel.GetTitle());

                    actionContext.HoleCollector.UpdateComponentHolesPositions(
                        componentInfo.Designator,
                        outlineModel,
                        prefix,
                        oldTransform, newTransform);


                    assembly.EditAssembly();
                    // Cleared after the normal exit from edit mode so that the finally block does
                    // not call EditAssembly a second time.
                    editedAssembly = null;
                    assembly.EditRebuild();

                    outlineModel.GraphicsRedraw();
                    // The snapshot is advanced only after a successful update. If anything throws,
                    // the next move is still measured from the last position that was applied.
                    componentInfo.TransformData = (double[])newTransformData.Clone();
                }
                finally
                {
                    // Leaves in-context editing if an exception interrupted it. It then restores
                    // the feature tree and notifications in every case.
                    editedAssembly?.EditAssembly();
                    if (solidFeatureManager != null)
                    {
                        solidFeatureManager.UnsafeObject.EnableFeatureTree = true;
                    }
                    documentService.DocumentNotificationsSuspended = false;
                }
            }
        }

        /// <summary>
        /// Only a change of the CurrentAssembly property rebuilds the context.
        /// </summary>
        private void AssemblyObserverPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SwModificationObserver.CurrentAssembly))
            {
                UpdateCurrentAssembly(assemblyObserver.CurrentAssembly);
            }
        }

        private void UpdateCurrentAssembly(AssemblyDoc assembly)
        {
            // While a hole edit is in progress, the context is not rebuilt for this change, so it
            // stays as it was until the next trigger.
            if (documentService.DocumentNotificationsSuspended)
                return;

            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, showErrors: false))
            {
                actionContext = new ActionContext(assemblyObserver.CurrentAssembly, errorHandlingService);
                isMultiRegionBoard = RigidFlexHelper.IsMultiRegionBoard(null, actionContext?.OutlineDoc);
            }
        }
    }
}
