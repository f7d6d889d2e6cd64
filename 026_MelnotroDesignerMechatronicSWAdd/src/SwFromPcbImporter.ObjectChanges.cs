/*
 * Applies a computed set of PCB design changes to the SolidWorks board model. ProcessObjectChanges
 * sets the order: it removes components and holes, deletes board areas, applies locked-state and
 * placement changes, adds board areas, applies shape and property changes, and then adds
 * components, holes and cutouts before rebuilding, zooming and saving. All steps read shared
 * partial-class state: the removedObjects, addedObjects, relocatedObjects, propertiesChanged,
 * shapeChanges and lockedStateChanges collections, boardContext, and the isMultiRegion and
 * isRF20ModelFromEcad flags that choose between the multi-region RF20 path and the single board
 * outline part. ProcessRecreatingComponents inserts components into their region assemblies, and
 * two static helpers build extruded cuts from a sketch that already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Inserts components region by region, all inside one SwHostingService.ExecuteAction on
        /// the board assembly, and then rebuilds that assembly. Each group's region assembly is
        /// activated, filled through AddComponentsToAssembly and closed again, and the document
        /// that was active at the start is restored at the end.
        /// </summary>
        private void ProcessRecreatingComponents(List<ComponentInfo> componentInfosToRecreate)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                // An empty list returns before any host preferences or document visibility are
                // touched.
                if (!componentInfosToRecreate.Any())
                {
                    log.Debug("No components to insert");
                    return;
                }

                var assembly = (ModelDoc2)boardContext.Assembly;

                //We need to turn off "Bring assembly window to foreground" option to avoid flickering in process
                SwHostingService.ExecuteAction(() =>
                {
                    // The toggle and the hidden document window stay in force for the whole loop
                    // and are reset in the finally block.
                    SwHostingService.SwHostApp.SetUserPreferenceToggle(InMemoryOpenToggle, true);
                    SwHostingService.SwHostApp.DocumentVisible(false, 1);

                    // Captured before any region is activated, so the finally block can switch
                    // back to it.
                    var pathNameOfActiveDocument = SwHostingService.SwHostApp.SolidActiveDoc.PathName;
                    // Stays false unless at least one region document is activated, so a call that
                    // inserts nothing leaves the active document alone.
                    bool needReturnActiveDocument = false;
                    try
                    {
                        // For example, infos with region names "A", "A" and "" form two groups:
                        // "A" is looked up among the region assemblies, and the "" group skips the
                        // lookup and is only logged as not found.
                        foreach (var groupedComponentsToRecreate in componentInfosToRecreate.GroupBy(x => x.BoardRegionName))
                        {
                            AssemblyDoc assemblyToInsertComponent = null;
                            Component2 componentForInsert = null;
                            string regionPathName = string.Empty;
                            // RF20 boards keep their region assemblies in RigidAssemblies20, while
                            // other boards use ComponentAssemblies, and both are keyed by region
                            // name.
                            var dictionaryWithAssemblies = boardContext.MultiRegionContext.IsRF20Board
                               ? boardContext.MultiRegionContext.RigidAssemblies20
                               : boardContext.MultiRegionContext.ComponentAssemblies;

                            // A null or empty region name never reaches the lookup, so those
                            // components are not inserted.
                            if (!string.IsNullOrEmpty(groupedComponentsToRecreate.Key) &&
                                 dictionaryWithAssemblies.TryGetValue(
                                     groupedComponentsToRecreate.Key, out componentForInsert))
                            {
                                // A null model fails the ModelDoc2 pattern below and leaves
                                // assemblyToInsertComponent null, which leads to the "not found"
                                // branch.
                                var componentModelInRegion = (AssemblyDoc)componentForInsert.GetModelDoc2();
                                if (componentModelInRegion is ModelDoc2 regionDocToInsert)
                                {
                                    regionPathName = regionDocToInsert.GetPathName();
                                    log.Debug($"Components to be added to {regionPathName}, " +
                                              $"activating this document");
                                    // Insertion works on the region assembly, so that document is
                                    // made active first.
                                    SwHostingService.SwHostApp.ActivateDoc(regionPathName, false);
                                    // Once set, the flag stays true for the remaining groups and
                                    // the finally block restores the original document.
                                    needReturnActiveDocument = true;
                                }

                                assemblyToInsertComponent = componentModelInRegion;
                            }

                            // Reached with null when the key was empty, was missing from the
                            // dictionary, or had no model.
                            if (assemblyToInsertComponent != null)
                            {
                                AddComponentsToAssembly(groupedComponentsToRecreate.ToList(),
                                    assemblyToInsertComponent);
                            }
                            else
                            {
                                log.Debug($"Component assembly is not found");
                            }

                            // Closes the region document only while it is still the active one,
                            // compared case-insensitively, so it is closed before the next group
                            // activates another region.
                            if (!string.IsNullOrEmpty(regionPathName) && string.Equals(regionPathName,
                                     SwHostingService.SwHostApp.SolidActiveDoc.PathName,
                                     StringComparison.OrdinalIgnoreCase))
                            {
                                SwHostingService.SwHostApp.CloseDoc(regionPathName);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even if an insertion throws. A start document with an empty path is
                        // not reactivated.
                        if (needReturnActiveDocument && !string.IsNullOrEmpty(pathNameOfActiveDocument))
                        {
                            SwHostingService.SwHostApp.ActivateDoc(pathNameOfActiveDocument, false);
                        }
                        // Undoes the two settings from the start of the action in reverse order.
                        SwHostingService.SwHostApp.DocumentVisible(true, 1);
                        SwHostingService.SwHostApp.SetUserPreferenceToggle(InMemoryOpenToggle, false);
                    }

                }, assembly);

                //Also need to do this for updating assembly after inserting components to  board model file.
                assembly.ForceRebuild3(true);
            }
        }

        /// <summary>
        /// Removes board areas from the model. Multi-region RF20 boards use DeleteBoardAreasRF20,
        /// single-region RF20 boards are left unchanged, and every other board deletes each area
        /// from the board outline part through SwBoardAreasHandler.
        /// </summary>
        private void DeleteBoardAreas(IEnumerable<BoardArea> boardAreasToRemove)
        {
            // Returns before the logging scope is opened when there is nothing to delete.
            if (!boardAreasToRemove.Any())
                return;

            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                if (isMultiRegion && isRF20ModelFromEcad)
                {
                    DeleteBoardAreasRF20(boardAreasToRemove);
                    return;
                }

                if (isRF20ModelFromEcad)//for single region
                {
                    return;
                }

                // A board with no outline part, or with one that is not a ModelDoc2, has nothing
                // to delete the areas from.
                var part = boardContext.BoardOutlinePart as ModelDoc2;
                if (part == null)
                {
                    return;
                }

                var boardAreasHandler = new SwBoardAreasHandler(part);

                foreach (var area in boardAreasToRemove)
                {
                    // One failed deletion is logged and does not stop the remaining areas.
                    var deleteSucceeded = boardAreasHandler.DeleteBoardArea(area);
                    if (!deleteSucceeded)
                    {
                        // The log label uses the designator first, then the unique ID, then an
                        // empty string.
                        var designatorOrIdLog = area.Designator ?? area.UniqueID ?? "";
                        errorHandlingService.LogError($"Cannot delete board area '{designatorOrIdLog}'");
                    }
                }
            }
        }

        /// <summary>
        /// Creates board areas along the same three paths as DeleteBoardAreas: the RF20
        /// multi-region helper, no action for single-region RF20, or SwBoardAreasHandler on the
        /// board outline part.
        /// </summary>
        private void AddBoardAreas(IEnumerable<BoardArea> boardAreasToAdd)
        {
            if (!boardAreasToAdd.Any()) return;

            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // The progress text is set before the RF20 branches, so every non-empty call
                // updates it.
                progressData?.Update("Board Area changes...");

                if (isMultiRegion && isRF20ModelFromEcad)
                {
                    AddBoardAreasRF20(boardAreasToAdd);
                    return;
                }

                if (isRF20ModelFromEcad)//for single region
                {
                    return;
                }

                var part = boardContext.BoardOutlinePart as ModelDoc2;
                if (part == null)
                {
                    return;
                }

                var boardAreasHandler = new SwBoardAreasHandler(part);
                // Shared by reference across every CreateBoardArea call, so a value set while one
                // area is created is seen when the next is created.
                var anyBoardArea = false;
                foreach (var area in boardAreasToAdd)
                {
                    // The board thickness from BoardData is passed for each area, and a null
                    // result marks a failed creation.
                    var created = boardAreasHandler.CreateBoardArea(area, ref anyBoardArea, boardContext.BoardData.BoardThickness);
                    if (created == null)
                    {
                        var designatorOrIdLog = area.Designator ?? area.UniqueID ?? "";
                        errorHandlingService.LogError($"Cannot add board areas'{designatorOrIdLog}'");
                    }
                }
            }
        }

        /// <summary>
        /// Applies all pending changes in a fixed order. Removal comes first so that later lookups
        /// no longer find removed components, and component addition, holes, rebuilds and saving
        /// come last because they need the updated assembly. Each placement or property change that
        /// fails is logged and skipped.
        /// </summary>
        private void ProcessObjectChanges()
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                progressData?.Update("Removing objects...");
                // Removes holes and components, in every configuration, before any other change.
                ProcessRemoving();

                // Every removed change of type BoardArea must carry a BoardArea object, or the
                // cast throws InvalidCastException.
                var boardAreasToRemove = removedObjects.Where(change => change.ObjectType == DataChangeObjectType.BoardArea)
                    .Select(change => (BoardArea)change.BoardObject).ToList();

                DeleteBoardAreas(boardAreasToRemove);

                // Collected after removal, so the locked-state, placement and property steps all
                // share one view of the remaining assembly components.
                var componentAssemblyComponents = CollectSwAssemblyComponents();

                if (lockedStateChanges.Any())
                {
                    ApplyComponentLockedStateChanges(componentAssemblyComponents);
                }

                //We should apply components relocating in the time between component property changes(in case of width/height changes)  and adding/removing.
                var boardComponentsRelocatedChanges = relocatedObjects.Where(x => x.ObjectType == DataChangeObjectType.Component);
                if (boardComponentsRelocatedChanges.Any())
                {
                    progressData?.Update("Component placement changes...");
                    foreach (var placementChange in boardComponentsRelocatedChanges)
                    {
                        // A failing placement is logged with its designator and message, and the
                        // loop moves on to the next change.
                        try
                        {
                            log.Debug($"Aplying {placementChange}");
                            ApplyComponentPlacementChange(placementChange, componentAssemblyComponents);
                        }
                        catch (Exception e)
                        {
                            errorHandlingService.LogError(
                                string.Format(
                                    LocalizedStrings.Unable_apply_component_placement_change,
                                    placementChange.ObjectDesignator, e.Message), e);
                        }
                    }
                }

                // Board areas are added only after the deletions and the placement changes have
                // run.
                var boardAreasToAdd = addedObjects.Where(change => change.ObjectType == DataChangeObjectType.BoardArea)
                                                  .Select(change => (BoardArea)change.BoardObject)
                                                  .ToList();

                AddBoardAreas(boardAreasToAdd);

                //In revert mode we should apply shape changes first
                ApplyShapeChanges(shapeChanges, progressData);

                if (propertiesChanged.Any())
                {
                    // Created at most once, the first time a board-area property change meets an
                    // outline part, and reused for later board-area changes.
                    SwBoardAreasHandler boardAreasHandler = null;
                    progressData?.Update("Properties changes...");

                    foreach (var propertyChange in propertiesChanged)
                    {
                        try
                        {
                            log.Debug($"Aplying {propertyChange}");
                            // Board-area changes end with continue, so they never reach the
                            // component handlers below.
                            if (propertyChange.ObjectType == DataChangeObjectType.BoardArea)
                            {
                                // On RF20 models, board-area property changes are skipped.
                                if (!isRF20ModelFromEcad)
                                {
                                    if (boardContext.BoardOutlinePart != null)
                                    {
                                        if (boardAreasHandler == null)
                                            boardAreasHandler =
                                                new SwBoardAreasHandler(
                                                    (ModelDoc2)boardContext.BoardOutlinePart);
                                        boardAreasHandler.UpdateBoardAreaProperties(
                                            propertyChange.ObjectDesignator,
                                            propertyChange.NewObject as BoardArea);
                                    }
                                }
                                continue;
                            }

                            // Component changes get the board-component update, and every
                            // non-board-area change then also gets the component-type update.
                            if (propertyChange.ObjectType == DataChangeObjectType.Component)
                            {
                                ApplyBoardComponentPropertiesChange(propertyChange, componentAssemblyComponents);
                            }

                            ApplyComponentTypePropertiesChange(propertyChange, componentAssemblyComponents);
                        }
                        catch (Exception e)
                        {
                            // The message includes the change type, object type, designator and
                            // exception text, and the loop goes on with the next change.
                            errorHandlingService.LogError(
                                string.Format(
                                    LocalizedStrings.Unable_apply_design_change, propertyChange.ChangeType,
                                    propertyChange.ObjectType,
                                    propertyChange.ObjectDesignator, e.Message), e);
                        }
                    }
                }

                var assembly = (ModelDoc2)boardContext.Assembly;
                // Without an assembly, component addition, holes, rebuilding and saving are all
                // skipped, although the earlier steps have already run.
                if (assembly != null)
                {
                    // Rebuilt after the property and shape changes so that components are added to
                    // an up-to-date assembly.
                    boardContext.Assembly.ForceRebuild2(true);

                    progressData?.Update("Component adding...");

                    SwHostingService.ExecuteAction(() =>
                    {
                        // New components are added inside the hosting action for the assembly,
                        // using the cached server settings.
                        ApplyComponentAdditionChanges(serverSettingsCache);
                    }, assembly);

                    assembly.ForceRebuild3(true);
                    
                    progressData?.Update("Holes and Cutouts...");
                    // Holes for multi-region RF20 boards go through the RF20 board assembly's
                    // collector. All other boards use the board collector, wrapped in
                    // AddAndUpdateHolesAndCutouts so that errors are logged.
                    if (isMultiRegion && isRF20ModelFromEcad)
                    {
                        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector
                            .ExecuteAddingAndMoving(boardContext, serializedComponentsStorage);
                    }
                    else
                    {
                        SwHostingService.ExecuteAction(AddAndUpdateHolesAndCutouts, assembly);
                    }

                    // The final rebuild takes in the holes and cutouts before the view is zoomed
                    // to fit and the document is saved silently.
                    assembly.ForceRebuild3(true);
                    assembly.ViewZoomtofit2();
                    assembly.Save2(true);
                }
            }
        }

        /// <summary>
        /// Removes holes first and then, for each configuration in turn, the components whose
        /// removal is pending. The configuration that was active before the call is restored in the
        /// finally block.
        /// </summary>
        private void ProcessRemoving()
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var assemblyModel = (ModelDoc2)boardContext.Assembly;

                // Without a board or an assembly, nothing is removed, not even holes.
                if (boardContext.SwBoard == null || assemblyModel == null) return;

                if (isMultiRegion && isRF20ModelFromEcad)
                {
                    boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.ExecuteRemoving();
                }
                else
                {
                    boardContext.SwBoard.HoleCollector.ExecuteRemoving();
                }

                // Read before the loop switches configurations, so the finally block can show it
                // again.
                var activeConfigurationName = assemblyModel.ConfigurationManager.ActiveConfiguration.Name;

                try
                {
                    /**
                     * Some comments about this part of code:
                     * 1. Assembly components are destroyed. Sldworks API created component is no longer accesable
                     * because internal implementation releases and garbager collects them anyway at some point
                     * even if some object has reference to them.
                     * Error example: OverflowException when accessing Length property.
                     *
                     * 2. Removing from the end of the sequense help almost always.
                     * Again, this is workaround, not solution. I don't know how to remove components
                     * correctly with this access method.
                     *
                     * 3. Sometimes COM object remove or component removing will fail.
                     * For example when removing PCBcomponent specified in ScrewHoles3D.pdf file in Melnotro2SW-Tests.
                     * COM exception I have in my observations in this case: 0x8007054B: Couldn't get positions because selected is not inside of container
                     */
                    var configurationNames = assemblyModel.GetConfigurationNames() as object[];
                    // Each configuration is shown in turn, and the components are looked up and
                    // removed again inside it.
                    foreach (var configurationName in configurationNames.Select(s => s as string))
                    {
                        assemblyModel.ShowConfiguration2(configurationName);

                        // Rebuilt for each configuration, because the lookup below runs against
                        // the configuration being shown.
                        var sequenceOfComponentsToRemove = new List<SwAssemblyComponent>();
                        // Both plain components and PCB components are removed by designator.
                        foreach (var change in removedObjects.Where(x => x.ObjectType == DataChangeObjectType.Component || x.ObjectType == DataChangeObjectType.PcbComponent))
                        {
                            try
                            {
                                var component =
                                    designService.GetSwComponentByDesignator(
                                        boardContext, change.ObjectDesignator, serializedComponentsStorage);
                                // A component found by two changes is queued only once, and
                                // designators that resolve to null are skipped.
                                if (component != null && !sequenceOfComponentsToRemove.Contains(component))
                                {
                                    sequenceOfComponentsToRemove.Add(component);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failed lookup is logged and the remaining designators are
                                // still processed.
                                errorHandlingService.LogError(
                                    string.Format(
                                        LocalizedStrings.Unable_remove_component, change.ObjectDesignator,
                                        e.Message), e);
                            }
                        }

                        // A null key means the component sits directly in the board assembly, and
                        // any other key is a region assembly.
                        foreach (var assemblyRegionComponentGroup in sequenceOfComponentsToRemove.GroupBy(x => x.BoardRegionAssembly))
                        {
                            //In RF20 model board asseblies gets new instances on every config change(do it in 
                            //EctivateConfigurationRF20), so COM objects are different.
                            var existingSwComponentsToRemove = assemblyRegionComponentGroup.ToList()
                                                                                           .Where(component => component.Component.Instance != null)
                                                                                           .ToList();
                            // Components whose COM instance is null cannot be removed from an
                            // assembly, so they are only dropped from storage below.
                            var notExistingSwComponentsToRemove = assemblyRegionComponentGroup.Except(existingSwComponentsToRemove);
                            if (assemblyRegionComponentGroup.Key == null)
                            {
                                // Only components with a live instance are removed from the
                                // top-level assembly.
                                SwComponents.RemoveSwComponentsFromAssembly(
                                    boardContext.Assembly,
                                    existingSwComponentsToRemove.Select(x => x.Component.Instance));
                            }
                            else
                            {
                                // Region components are removed from their own region assembly.
                                SwComponents.RemoveSwComponentsFromAssembly(
                                    assemblyRegionComponentGroup.Key,
                                    assemblyRegionComponentGroup.Select(x => x.Component.Instance).ToArray());
                            }

                            foreach (var notExistingComponentToRemove in notExistingSwComponentsToRemove)
                            {
                                // Keeps serialized storage from holding designators that have no
                                // instance left to remove.
                                serializedComponentsStorage.RemoveSerializedComponentFromStorage(
                                    notExistingComponentToRemove.Component.Designator);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs even if removal throws, so the model shows its original configuration
                    // again.
                    assemblyModel.ShowConfiguration2(activeConfigurationName);
                }
            }
        }

        /// <summary>
        /// Adds and moves holes and cutouts on a single-region board. Exceptions are logged rather
        /// than rethrown, so the caller still rebuilds and saves.
        /// </summary>
        private void AddAndUpdateHolesAndCutouts()
        {
            //Sometimes crashes on assigning hole properties, v14 API
            try
            {
                boardContext.SwBoard.HoleCollector.ExecuteAddingAndMoving(boardContext, serializedComponentsStorage);
            }
            catch (Exception e)
            {
                errorHandlingService.LogError(
                    "Error while process board holes and cutous", e);
            }
        }

        /// <summary>
        /// Makes cut-Extrude "ThroughAll from sketch that already exists on modelDoc" 
        /// </summary>
        /// <param name="modelDoc">The model document/ feature parent that contains the sketch that will be used for the cut operation</param>
        /// <param name="sketchSelectionString">sketchSelection string</param>
        /// <returns>The feature if it was created otherwise it returns null</returns>
        public static Feature MakeExtrudedCutThroughAll(ModelDoc2 modelDoc, string sketchSelectionString)
        {
            // A null document returns null before any selection is changed.
            if (modelDoc == null) return null;

            //clear selection and select sketch
            modelDoc.ClearSelection2(true);
            // The old selection is cleared first, so the cut uses only the named sketch. If the
            // sketch cannot be selected, a warning is logged and null is returned.
            if (!modelDoc.Extension.SelectByID2(sketchSelectionString, "SKETCH", 0, 0, 0, true, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Can not select sketch: {sketchSelectionString} to make extruded cut ThroughAll ");
                return null;
            }

            // The local function closes over this FeatureManager and varies only the flip-side
            // argument.
            FeatureManager featureManager = modelDoc.FeatureManager;

            //construct createCut lambda that creates cut from sketch
            Feature createCut(bool flip) => featureManager.FeatureCut3(true, false, flip, 
                                                                       (int)swEndConditions_e.swEndCondThroughAll, 
                                                                       (int)swEndConditions_e.swEndCondThroughAll, 
                                                                       1.0, 1.0, false, false, false, false, 0, 0, 
                                                                       false, false, false, false, false, true, 
                                                                       true, false, false, false, 
                                                                       (int)swStartConditions_e.swStartSketchPlane, 
                                                                       0.0, false);

            // The cut is tried with flip false first and then with flip true, so null comes back
            // only when both attempts fail.
            Feature feature = null;
            //try forward direction
            feature = createCut(false);
            //if failed try flip direction if needed
            if (feature == null)
                feature = createCut(true);

            return feature;
        }

        /// <summary>
        /// Cuts from the named sketch with the same end condition and depth in both directions,
        /// starting at an offset from the sketch plane, with flip set to true. A null document
        /// returns null.
        /// </summary>
        public static Feature MakeExtrudedCut(ModelDoc2 modelDoc, string sketchSelectionString, double depth, double offset, swEndConditions_e type)
        {
            if (modelDoc == null) return null;
            //clear selection and select sketch
            modelDoc.ClearSelection2(true);
            // Clearing the selection first makes the named sketch the only selected entity when
            // the cut is created.
            modelDoc.Extension.SelectByID2(sketchSelectionString, "SKETCH", 0, 0, 0, true, 0, null, 0);

            // For example, depth 0.002 with type swEndCondBlind cuts 0.002 each way, starting
            // offset from the sketch plane by the offset argument.
            var feature = modelDoc.FeatureManager
                .FeatureCut3(true, false, true, (int)type,
                             (int)type, depth, depth, false, false, false, false, 0, 0, false, false, false, false,
                             false, true, true, false, false, false, (int)swStartConditions_e.swStartOffset, offset, false);

            // Returns whatever FeatureCut3 produced, which is null when no cut feature was
            // created.
            return feature;
        }
    }
}
