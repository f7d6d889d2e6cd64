/*
 * Applies a set of PCB design changes to the open SolidWorks board assembly and keeps the model,
 * its component storage and user settings consistent along the way. ApplyChanges drives the flow.
 * It classifies the update from the old and new split lines. It turns off automatic sketch
 * inferences, then runs the board outline, variant, component-assembly, origin-plane, object, bend
 * and copper steps in a fixed order, and ends with a rebuild. Shared fields carry state between
 * these steps, including nowMultiregional, boardOutlineChangeItems, serializedComponentsStorage,
 * regionObjects and cachedDecals, so the helpers assume ApplyChanges has set them first. The
 * finally block saves the storage and restores the inference toggle on every exit.
 */
using System;
using static Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.ComponentAssemblies;
using Melnotro.Designer.Mechatronic.Plugin.Common.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using CommonLocalizedStrings = Melnotro.Designer.Mechatronic.Plugin.Common.Properties.LocalizedStrings;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Several steps further down still read the unfiltered changes sequence rather than
        /// changesList. These are the hole/cutout trigger, ReAddBoardObjectChanges, the origin
        /// check and ProcessAddComponentAssemblyMates, so items with AcceptForbidden set can still
        /// trigger those steps.
        /// </summary>
        public void ApplyChanges(IEnumerable<DesignChangeItem> changes, UiProgressData progressData)
        {
            // Items marked AcceptForbidden are dropped up front, so the sorting and object
            // processing below never see them.
            var changesList = changes.Where(c => !c.AcceptForbidden).ToList();
            // The value is stored in a field so helpers such as EnableCopperPartsAndFeatures can
            // report progress. It may be null, because every use goes through the null-conditional
            // operator.
            this.progressData = progressData;
            ((ModelDoc2)boardContext.Assembly).ShowConfiguration2("Default");

            progressData?.Update("Processing board outline...", true, -1);

            // The snapshot is taken before anything is modified. It is null when there is no
            // configuration, no current design, or the clone is not a BoardDesignData, and that
            // case is handled as a first import.
            var oldDesignData = boardContext.Configuration?.CurrentDesign?.Clone() as BoardDesignData;
            // A board counts as multiregional only when it has at least one split line; a null
            // list and an empty list both mean rigid.
            wasMultiregional = oldDesignData != null && oldDesignData.BoardSplitLines != null && oldDesignData.BoardSplitLines.Count != 0;
            nowMultiregional = boardContext.BoardData.BoardSplitLines != null && boardContext.BoardData.BoardSplitLines.Count != 0;
            
            // The branches form a small table. For example, no old data plus split lines now gives
            // AddFromInvalid, and old rigid data plus split lines now gives UpdateRigidToRF.
            if (oldDesignData == null)
            {
                processType = nowMultiregional ? ProcessType.AddFromInvalid : ProcessType.AddFromRigidBoard;
            }
            else if (wasMultiregional == nowMultiregional)
            {
                processType = nowMultiregional ? ProcessType.UpdateToRF : ProcessType.UpdateToRigid;
            }
            else
            {
                processType = nowMultiregional ? ProcessType.UpdateRigidToRF : ProcessType.UpdateRFToRigid;
            }

            // This runs before boardOutlineChangeItems is computed, so any Modify items it appends
            // to changesList are treated as outline changes as well.
            if (nowMultiregional && oldDesignData != null && !boardContext.MultiRegionContext.IsRF20Board)
            {
                ChangeDetectionHelper.AddRecreateBendingLineChanges(boardContext.BoardData, oldDesignData, changesList);
            }

            
            // Every Modify item counts here, whatever its object type. A non-empty list triggers
            // the mate/assembly removal, placement-plane update and split-line handling further
            // down.
            boardOutlineChangeItems = changesList.Where(c => c.ChangeType == DataChangeType.Modify).ToList();

            // This must follow the assignment of nowMultiregional, which decides whether the
            // storage attaches to the assembly or to the board outline part.
            InitializeComponentStorage();

            // for prevent adding additional sketch line to sketch
            var orderContrainsVertices = SwHostingService.SwHostApp.GetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchAutomaticInferences);
            // The previous value is restored in the finally block, so early returns and exceptions
            // do not leave the user's preference switched off.
            SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchAutomaticInferences, false);
            // The list is cleared on each call and then filled by the copper update steps.
            cachedDecals.Clear();

            try
            {
                // The components are collected while the old regions and their SolidWorks
                // instances still exist; later steps change the region geometry.
                var componentInfosToRecreate = this.CollectComponentsToRecreate(oldDesignData, changesList);

                // Mates are removed before their component assemblies, and only for non-RF20
                // models that were multiregional and whose outline changed.
                if (!isRF20ModelFromEcad && wasMultiregional && boardOutlineChangeItems.Any())
                {
                    ComponentAssemblies.ProcessRemoveComponentAssemblyMates(boardContext, changesList);
                    ComponentAssemblies.ProcessRemoveComponentAssemblies(boardContext, serializedComponentsStorage, changesList);
                }

                // This is true only when copper collaboration is enabled and the change set adds a
                // BoardCore object.
                this.forceBoardCoreThicknessUpdate = settingselneTra.EnableCopperCollaboration &&
                                                     changesList.Any(item =>
                                                     item.ObjectType == DataChangeObjectType.BoardCore && item.ChangeType == DataChangeType.Add);

                this.InitializeDecalsCaches();

                var oldRegionNameToNewRegionNameMapping = new Dictionary<string, string>();
                bool disposeRf20Model, updateProperties;
                
                // This is the RF20 path for a model that already has region parts. It runs only
                // when the outline changed or any hole or cutout change exists in the unfiltered
                // set.
                if (nowMultiregional && isRF20ModelFromEcad && boardContext.MultiRegionContext.RegionParts20.Any())
                {
                    if (boardOutlineChangeItems.Any() ||
                        changes.Any(x => x.ObjectType == DataChangeObjectType.NpthHoles || x.ObjectType == DataChangeObjectType.Cutout))
                    {
                        var imported = ApplyMultiRegionBoardOutlineChanges(changes, oldRegionNameToNewRegionNameMapping, out disposeRf20Model, out updateProperties);

                        if (imported)
                        {
                            // After a successful import, the change list is rebuilt from the
                            // original changes and filtered again for AcceptForbidden.
                            changesList = ReAddBoardObjectChanges(changes).Where(c => !c.AcceptForbidden).ToList();
                        }

                        // The rebuild and the return to assembly editing come before sorting and
                        // the copper-layer update, which then work on the updated model.
                        if (boardContext.Assembly != null)
                        {
                            boardContext.Assembly.ForceRebuild2(true);
                            ((ModelDoc2)boardContext.Assembly).ViewZoomtofit2();
                            boardContext.Assembly.EditAssembly();
                        }

                        SortChanges(changesList, oldDesignData, isRF20ModelFromEcad, true);
                        cachedDecals.AddRange(UpdateCopperLayers());

                        // When the import did not succeed, the method stops here after updating
                        // copper layers; the finally block still runs.
                        if (!imported)
                        {
                            return;
                        }
                    }
                }

                var needToReloadParts = false;

                // On the RF20 path with no region parts yet, the outline is created from scratch.
                // needToReloadParts then makes the bend step add mates and bends for the new
                // parts.
                if (nowMultiregional && isRF20ModelFromEcad)
                {
                    if (!boardContext.MultiRegionContext.RegionParts20.Any())
                    {
                        needToReloadParts = true;

                        regionObjects = CreateRf20BoardOutline(boardContext, oldRegionNameToNewRegionNameMapping, errorHandlingService);
                        boardContext.MultiRegionContext.Initialize(regionObjects.Select(ob => ob.BoardRegion));
                    }
                }
                else if (boardContext.BoardData.BoardOutline == null)
                {
                    // Without an outline nothing else can be placed, so the method logs and stops.
                    errorHandlingService.LogError(string.Format(
                        LocalizedStrings.ErrorNoBoardOutlineWasFound));
                    return;
                }
                else
                {
                    // A false result aborts the rest of the update.
                    if (!ProcessBoardOutlineChange())
                    {
                        return;
                    }
                }

                // Only the first VariantChange item in the filtered list is applied.
                ProcessBoardVariantChange(changesList);

                // Split-line vertices are collected before the component assemblies are added.
                // They are restored inside ProcessBeforeBends and deleted after the bends, so
                // these three calls belong together.
                if (nowMultiregional && boardOutlineChangeItems.Any() && !isRF20ModelFromEcad)
                {
                    SplitLineVerticesHelper.CollectSplitLineVertices(boardContext);

                    ComponentAssemblies.ProcessAddComponentAssemblies(boardContext, changesList);
                }

                // Placement helper planes follow any outline change, rigid or multiregional.
                if (boardOutlineChangeItems.Any())
                {
                    ComponentAssemblies.UpdatePlacementHelperPlanes(boardContext, errorHandlingService);
                }

                // On the RF20 path where region parts already existed, regionObjects is still null
                // here. Regions are therefore read back from every region part and the context is
                // reinitialized before region info is built.
                if (regionObjects == null && isRF20ModelFromEcad)
                {
                    var regionsCollection = new List<BoardRegion>();
                    foreach (var boardPart in boardContext.MultiRegionContext.RegionParts20)
                    {
                        var partModel = boardPart.Value.GetModelDoc2() as ModelDoc2;
                        regionsCollection.AddRange(RegionsExporter.GetRegions(boardContext.Assembly, partModel, boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board).Keys);
                    }

                    boardContext.MultiRegionContext.Initialize(regionsCollection);

                    regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext, null).ToList();
                }

                // The origin check uses the unfiltered changes, so a forbidden origin item still
                // moves the planes.
                if (changes.Any(c => c.ObjectType == DataChangeObjectType.BoardOrigin))
                {
                    ProccedBoardOriginChange();
                }

                // The list is sorted before ProcessObjectChanges consumes it inside the bend
                // wrapper.
                SortChanges(changesList, oldDesignData, isRF20ModelFromEcad, false);

                var boardPartModel = (ModelDoc2)boardContext.BoardOutlinePart;

                // Component recreation runs first, so recreated components exist before layer
                // stack and object changes apply. Copper changes run here only for non-RF20
                // models.
                RigidFlexHelper.ProcessBeforeBends(() =>
                {
                    ProcessRecreatingComponents(componentInfosToRecreate);

                    if (!isRF20ModelFromEcad)
                    {
                        cachedDecals.AddRange(ProcessCopperChanges());
                    }

                    ProcessLayerStackChanges();

                    ProcessObjectChanges();

                    if (!isRF20ModelFromEcad && nowMultiregional)
                    {
                        SplitLineVerticesHelper.RestoreSplitLineVertices(boardContext);
                    }
                }, boardPartModel, isRF20ModelFromEcad);

                // Bending is skipped when the board is rigid or no region objects were produced.
                if (nowMultiregional && regionObjects?.Any() == true)
                {
                    progressData?.Update("Processing bending lines...", true, -1);

                    if (!isRF20ModelFromEcad)
                    {
                        BendingImporter.AddBends(boardContext, regionObjects, boardGeometryService);
                    }

                    if (isRF20ModelFromEcad)
                    {
                        if (needToReloadParts)
                        {
                            hostingService.GetCurrentAssembly().EditAssembly();
                            ComponentAssemblies.ProcessAddComponentAssemblyMatesAndBendsRf20(boardContext, regionObjects, boardGeometryService);
                        }
                    }
                    else
                    {
                        // The board part is saved before mates are added, but only when bending
                        // lines exist.
                        if (boardContext.BoardData.BoardBendingLines?.Any() == true)
                        {
                            boardPartModel.Save2(true);
                        }

                        ComponentAssemblies.ProcessAddComponentAssemblyMates(boardContext, changes);
                    }

                    // This removes the vertices collected earlier for split lines.
                    SplitLineVerticesHelper.DeleteSplitLineVertices(boardContext);
                }

                // RF20 models get their copper changes after the bends, whereas other models
                // handle them inside ProcessBeforeBends.
                if (isRF20ModelFromEcad)
                {
                    cachedDecals.AddRange(ProcessCopperChanges());
                }

                // The isMultiRegion field is checked here, not nowMultiregional.
                if (!isMultiRegion)
                {
                    this.EnableCopperPartsAndFeatures();
                }

                var assembly = boardContext.Assembly;

                if (assembly != null)
                {
                    assembly.ForceRebuild2(true);
                    ((ModelDoc2)assembly).ViewZoomtofit2();
                }
            }
            finally
            {
                // Saving in finally keeps the component storage persisted even on early returns or
                // failures.
                serializedComponentsStorage?.Save();

                SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchAutomaticInferences, orderContrainsVertices);
            }
        }

        /// <summary>
        /// Both features require the license feature to be allowed as well as their own setting.
        /// Each progress bar is sized count + 1 and advanced once immediately, so with 3 copper
        /// components the bar goes 1/4 and then reaches 4/4 after the loop.
        /// </summary>
        private void EnableCopperPartsAndFeatures()
        {
            var enableInLicense = serverSettingsCache.IsFeatureAllowed("Melnotro_AFS_MCAD_AdvancedGeometry");

            var copperCollaborationRequired = settingselneTra.EnableCopperCollaboration && enableInLicense;
            var viaCollaborationRequired = settingselneTra.EnableViasCollaboration && enableInLicense;

            var assembly = boardContext.Assembly;

            if (copperCollaborationRequired)
            {
                var copperLayerComponents = assembly.GetCopperLayerComponents();
                if (copperLayerComponents.Any())
                {
                    progressData?.StartNewProgress("Enabling Copper Layers (It may take significant time)", copperLayerComponents.Count() + 1);
                    progressData?.IncProgress();

                    foreach (var copperComponent in copperLayerComponents)
                    {
                        // Unsuppress lightweight
                        MechatronicAddin.ErrorHandlingService.Logger.Trace($"Unsuppressing copper layer assembly: {copperComponent.Name2}");
                        // Each copper component is first unsuppressed and then set to fully
                        // lightweight, in that order.
                        copperComponent.SetSuppressionExtended(false, boardContext.Assembly);

                        MechatronicAddin.ErrorHandlingService.Logger.Trace($"Do fully lightweight: {copperComponent.Name2}");
                        copperComponent.SetSuppression((int)swComponentSuppressionState_e.swComponentFullyLightweight);
                        progressData?.IncProgress();
                    }
                }
            }

            if (viaCollaborationRequired)
            {
                var viaFeatures = assembly.GetCopperLayerFeatures(DesignConstants.ViaLayerName);
                if (viaFeatures.Any())
                {
                    progressData?.StartNewProgress("Enabling Vias (It may take significant time)", viaFeatures.Count() + 1);
                    progressData?.IncProgress();

                    foreach (var viaFeature in viaFeatures)
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Trace($"Unsuppressing via feature: {viaFeature.Name}");
                        // Dependent features are unsuppressed together with each via feature.
                        viaFeature.SetSuppression((int)swFeatureSuppressionAction_e.swUnSuppressDependent);
                        progressData?.IncProgress();
                    }
                }
            }
        }

        /// <summary>
        /// For multiregional boards the storage lives in the assembly document. Otherwise it lives
        /// in the board outline part found in the assembly; the find result is not checked.
        /// </summary>
        private void InitializeComponentStorage()
        {
            if (nowMultiregional)
            {
                var currentModel = boardContext.Assembly as ModelDoc2;
                serializedComponentsStorage = new SerializedSwComponentsStorage(currentModel, errorHandlingService);
            }
            else
            {
                PartDoc boardPart;
                Component2 boardPlaceHolder;
                SwComponents.TryFindBoardOutlinePart(boardContext.Assembly, out boardPlaceHolder, out boardPart);

                serializedComponentsStorage = new SerializedSwComponentsStorage(boardPart as ModelDoc2, errorHandlingService);
            }
        }

        /// <summary>
        /// AccessSelections is called before the definition is edited, and ModifyDefinition applies
        /// the change. Only the magnitude is stored, because the direction is held by
        /// ReverseDirection; for example, an offset of -12.5 becomes a distance of 12.5.
        /// </summary>
        private void ModifyDefinitionPlaneData(ModelDoc2 modelDoc, RefPlaneFeatureData planeData,
                                        Feature ecadPlacemetRefPlane, double offset)
        {
            planeData.AccessSelections(modelDoc, null);
            planeData.Distance = Math.Abs(offset);
            ecadPlacemetRefPlane.ModifyDefinition(planeData, modelDoc, null);
        }

        /// <summary>
        /// When both origin planes exist, each is updated on its own. When either is missing, both
        /// are created and a warning is logged for each creation that returns null.
        /// </summary>
        private void ProccedBoardOriginChange()
        {
            var currentModel = (ModelDoc2)boardContext.Assembly;
            var placementRefPlaneX = SwParts.FindFirstRefPlane((ModelDoc2)boardContext.Assembly, feature => feature.Name == DesignConstants.EcadOriginRefPlaneNameX);
            var placementRefPlaneY = SwParts.FindFirstRefPlane((ModelDoc2)boardContext.Assembly, feature => feature.Name == DesignConstants.EcadOriginRefPlaneNameY);

            if (placementRefPlaneX != null
                && placementRefPlaneY != null)
            {
                if (placementRefPlaneX.GetDefinition() is RefPlaneFeatureData planePlaneData)
                {
                    // A sign that disagrees with ReverseDirection cannot be fixed through the
                    // distance, so the plane is deleted, the model rebuilt and the plane recreated
                    // from the signed offset. For example, X = 5 with ReverseDirection true is
                    // recreated, while X = 0 matches neither test and gets a distance of 0.
                    if ((boardContext.BoardData.BoardOffsetMcadToEcadOrigin.X > 0 && planePlaneData.ReverseDirection)
                     || (boardContext.BoardData.BoardOffsetMcadToEcadOrigin.X < 0 && !planePlaneData.ReverseDirection))
                    {
                        placementRefPlaneX.Select(false);
                        currentModel.DeleteSelection(false);
                        // The rebuild after deleting runs before the plane with the same name is
                        // recreated.
                        currentModel.Rebuild((int)swRebuildOptions_e.swRebuildAll);
                        ComponentAssemblies.CreateRefPlaneByType(boardContext.Assembly, DesignConstants.EcadOriginRefPlaneNameX,
                            SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.X),
                            errorHandlingService,
                            RefPlaneType.RightRefPlane);
                    }
                    else
                    {
                        ModifyDefinitionPlaneData(currentModel,
                                                  planePlaneData,
                                                  placementRefPlaneX,
                                                  SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.X));
                    }
                }

                if (placementRefPlaneY.GetDefinition() is RefPlaneFeatureData heiPlaneData)
                {
                    // The Y plane follows the same sign rule as X, but it is built as a
                    // TopRefPlane instead of a RightRefPlane.
                    if ((boardContext.BoardData.BoardOffsetMcadToEcadOrigin.Y > 0 && heiPlaneData.ReverseDirection)
                     || (boardContext.BoardData.BoardOffsetMcadToEcadOrigin.Y < 0 && !heiPlaneData.ReverseDirection))
                    {
                        placementRefPlaneY.Select(false);
                        currentModel.DeleteSelection(false);
                        currentModel.Rebuild((int)swRebuildOptions_e.swRebuildAll);
                        ComponentAssemblies.CreateRefPlaneByType(boardContext.Assembly, DesignConstants.EcadOriginRefPlaneNameY,
                            SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.Y),
                                errorHandlingService,
                                RefPlaneType.TopRefPlane);
                    }
                    else
                    {
                        ModifyDefinitionPlaneData(currentModel,
                                                  heiPlaneData,
                                                  placementRefPlaneY,
                                                  SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.Y));
                    }
                }
            }
            else
            {
                if (ComponentAssemblies.CreateRefPlaneByType(boardContext.Assembly, DesignConstants.EcadOriginRefPlaneNameX,
                                            SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.X),
                                            errorHandlingService,
                                            RefPlaneType.RightRefPlane) == null)
                {
                    errorHandlingService.LogWarning(string.Format(
                        CommonLocalizedStrings.MessageUnableCreateOrUpdateBoardOriginPlanes, DesignConstants.EcadOriginRefPlaneNameX));
                }

                if (ComponentAssemblies.CreateRefPlaneByType(boardContext.Assembly, DesignConstants.EcadOriginRefPlaneNameY,
                            SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOffsetMcadToEcadOrigin.Y),
                                errorHandlingService,
                                RefPlaneType.TopRefPlane) == null)
                {
                    errorHandlingService.LogWarning(string.Format(
                        CommonLocalizedStrings.MessageUnableCreateOrUpdateBoardOriginPlanes, DesignConstants.EcadOriginRefPlaneNameY));
                }
            }
        }

        private void ProcessBoardVariantChange(IEnumerable<DesignChangeItem> changes)
        {
            // Only the first VariantChange item is used; any later ones are ignored.
            var variantChange = changes.FirstOrDefault(item => item.ChangeType == DataChangeType.VariantChange);

            if (variantChange != null)
            {
                var currentModel = this.boardContext.Assembly as ModelDoc2;

                // устанавливает имя и id варианта в свойства сборки
                SwDocumentService.SetDocumentCustomProperty(currentModel, "VariantName", variantChange.VariantName);
                SwDocumentService.SetDocumentCustomProperty(currentModel, "VariantId", variantChange.UniqueID);
            }
        }

        /// <summary>
        /// For every region that is deleted and recreated, the method records each old component's
        /// placement data so ProcessRecreatingComponents can place it again. It runs inside a
        /// ScopesLogger scope.
        /// </summary>
        private List<ComponentInfo> CollectComponentsToRecreate(BoardDesignData oldDesignData, IEnumerable<DesignChangeItem> changesToApply)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var regionNamesToBeRecreated = this.FindRegionNamesToRecreate(boardContext, changesToApply);

                var boardComponents = new List<BoardComponent>();
                var componentsToRecreate = new List<ComponentInfo>();

                foreach (var region in regionNamesToBeRecreated)
                {
                    // Components are taken from every component type in the old design whose
                    // region name matches.
                    var regionBoardComponents = oldDesignData.ComponentTypes.SelectMany(type => type.Components).Where(component => component.BoardRegionName == region);
                    boardComponents.AddRange(regionBoardComponents);
                }

                foreach (var component in boardComponents)
                {
                    var fullPathToComponent = string.Empty;
                    // Only SolidWorks-backed components with a non-empty path are recorded; others
                    // are skipped without notice.
                    if (component.Component is ISwComponentProxy swComponent)
                    {
                        fullPathToComponent = swComponent.Instance?.GetPathName();
                        if (!string.IsNullOrEmpty(fullPathToComponent))
                        {
                            var componentInfo = new ComponentInfo()
                            {
                                BoardRegionName = component.BoardRegionName,
                                IsLockedOnBoard = component.IsLocked,
                                ComponentTypeId = component.ComponentType.Id,
                                Designator = component.Designator,
                                Transform = swComponent.Transformation,

                                PartFullPath = fullPathToComponent
                            };

                            componentsToRecreate.Add(componentInfo);
                        }
                    }
                }

                return componentsToRecreate;
            }
        }

        /// <summary>
        /// A region name is returned only when the set has both a Delete and a Create item for a
        /// BoardRegion with that name. For example, deleting and creating "R1" yields "R1", while a
        /// Delete on its own yields nothing.
        /// </summary>
        private List<string> FindRegionNamesToRecreate(SwBoardContext boardContext, IEnumerable<DesignChangeItem> changesToApply)
        {
            var regionNamesToBeRecreated = new List<string>();

            foreach (var designChangeItem in changesToApply)
            {
                if (designChangeItem.ObjectType == DataChangeObjectType.BoardRegion && designChangeItem.ChangeType == DataChangeType.Delete)
                {
                    BoardRegion removedRegion;

                    if ((removedRegion = designChangeItem.OldObject as BoardRegion) != null)
                    {
                        var addedRegion = changesToApply.FirstOrDefault(changeItem =>
                            changeItem.ObjectType == DataChangeObjectType.BoardRegion &&
                            changeItem.ChangeType == DataChangeType.Create &&
                            ((BoardRegion)changeItem.NewObject).Name == removedRegion.Name
                        );

                        if (addedRegion != null)
                        {
                            regionNamesToBeRecreated.Add(removedRegion.Name);
                        }
                    }
                }
            }

            return regionNamesToBeRecreated;
        }

        //
        // Summary:
        //     Find only changes of type "Holes" and "Cutout" that are changes tne BoardOulineHoles
        //
        // Parameters:
        //   changes:
        //
        // Returns:
        //     Only changes of type "Holes" and "Cutout" that are changes tne BoardOulineHoles
        private List<DesignChangeItem> GetBoardOutlineHolesAndCutoutChanges(IEnumerable<DesignChangeItem> changes)
        {
            var result = new List<DesignChangeItem>();
            foreach (var change in changes)
            {
                // MoveToOtherRegion items are left out even for holes and cutouts.
                if ((change.ObjectType == DataChangeObjectType.NpthHoles || change.ObjectType == DataChangeObjectType.Cutout) && change.ChangeType != DataChangeType.MoveToOtherRegion)
                {
                    // When SwBoard is null the lookup yields null, so the change is not added.
                    var hole = boardContext.SwBoard?.HoleCollector.FindHoleSourceByDesignator(change.ObjectDesignator, change.UniqueID);
                    // Only hole sources of type SwBoardOutlineHoles are kept.
                    if (hole is SwBoardOutlineHoles)
                    {
                        result.Add(change);
                    }
                }
            }

            return result;
        }
    }

}
