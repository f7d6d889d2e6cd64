/*
 * Sorts a batch of detected PCB design changes into the importer's shared instance lists
 * (relocated, added, removed, property, shape, locked-state, variant and region changes). Hole and
 * spacer changes are queued on the hole collector of either the single board or the RF20 board
 * assembly. SortChanges is the entry point: it first queues board outline holes and cutouts to be
 * rebuilt, then sends each remaining change by ChangeType to a Sort method, which branches again
 * on ObjectType. Appearance changes run last because SortAppearanceChange and
 * SortBoardRegionChange read or prune lists the earlier calls fill. Two small helpers run the
 * copper layer update and build copper layer model file names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using System.ComponentModel;
using System.Windows;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Rebuilds each given hole or cutout by queuing a removal and, unless the change itself
        /// was a removal, a fresh addition. Each queued change is a clone, so the caller's items
        /// keep their ChangeType.
        /// </summary>
        private void ModifyChangesToRecreateHolesAndCutouts(IEnumerable<DesignChangeItem> boardOutlineHolesAndCutoutChanges)
        {
            foreach (var board in boardOutlineHolesAndCutoutChanges)
            {
                // The removal is queued for every item, including removals, so the old geometry is
                // always taken out before anything is re-added.
                var deletedObject = board.Clone();
                deletedObject.ChangeType = DataChangeType.Removed;
                boardContext.SwBoard.HoleCollector.EnqueChange(deletedObject, boardContext.BoardData);

                if (board.ChangeType == DataChangeType.Removed)
                    continue;

                var addedObject = board.Clone();
                addedObject.ChangeType = DataChangeType.Added;

                // The added clone must point at the current board object, not the one captured
                // when the change was detected, so it is looked up again by designator and
                // UniqueID.
                var bObj = boardContext.BoardData.GetBoardObjectByDesignator(addedObject.ObjectDesignator, addedObject.UniqueID);
                addedObject.BoardObject = bObj;
                boardContext.SwBoard.HoleCollector.EnqueChange(addedObject, boardContext.BoardData);
            }
        }

        /// <summary>
        /// Dispatches every change to the Sort methods, filling the shared lists that later import
        /// steps read. When isOnlyDecalChanges is true, only PolygonCut items are dispatched and
        /// the multi-region hole rebuild at the end is skipped.
        /// </summary>
        private void SortChanges(IEnumerable<DesignChangeItem> changes, BoardDesignData oldDesignData, bool isRf20, bool isOnlyDecalChanges)
        {
            IEnumerable<DesignChangeItem> boardOutlineHolesAndCutoutChanges;
            // RF20 boards skip the outline hole and cutout rebuild and pass an empty set, so
            // nothing is queued and nothing is excluded below.
            if (!boardContext.MultiRegionContext.IsRF20Board)
            {
                boardOutlineHolesAndCutoutChanges =
                    GetBoardOutlineHolesAndCutoutChanges(changes)
                        .GroupBy(c => c.ObjectDesignator).SelectMany(c => c);
            }
            else
            {
                boardOutlineHolesAndCutoutChanges = new List<DesignChangeItem>();
            }
            ModifyChangesToRecreateHolesAndCutouts(boardOutlineHolesAndCutoutChanges);

            // Appearance changes are collected here so the loop can move them to the end of the
            // sequence.
            var appearanceChanges = boardContext.MultiRegionContext.IsRF20Board ? new List<DesignChangeItem>() : changes.Where(item => item.ChangeType == DataChangeType.AppearanceChange).ToList();

            // Outline hole and cutout changes are excluded because they were already queued above.
            // Appearance changes are excluded and then appended, so they are handled after every
            // relocation, lock, property and shape change has been recorded. In decal-only mode,
            // the same order is kept but filtered down to PolygonCut items.
            foreach (DesignChangeItem item in isOnlyDecalChanges ? changes.Except(appearanceChanges).Except(boardOutlineHolesAndCutoutChanges).Concat(appearanceChanges).Where(c => c.ObjectType == DataChangeObjectType.PolygonCut) : changes.Except(appearanceChanges).Except(boardOutlineHolesAndCutoutChanges).Concat(appearanceChanges))
            {
                // A failure on one change is logged with its type and designator, and the loop
                // goes on with the next change.
                try
                {
                    switch (item.ChangeType)
                    {
                        case DataChangeType.Relocated:
                            SortPlacementChange(item);
                            break;
                        case DataChangeType.ShapeChanged:
                            SortShapeChange(item);
                            break;
                        case DataChangeType.PropertyChanged:
                            SortPropertyChange(item, isRf20);
                            break;
                        case DataChangeType.Added:
                            SortAddingChange(item);
                            break;
                        case DataChangeType.Removed:
                            SortRemovingChange(item);
                            break;
                        case DataChangeType.LockedStateChanged:
                            // Locked-state changes have no Sort method; they are only recorded so
                            // SortAppearanceChange can copy the lock flag later.
                            lockedStateChanges.Add(item);
                            break;
                        case DataChangeType.BoardRegionChange:
                            SortBoardRegionChange(item);
                            break;
                        case DataChangeType.AppearanceChange:
                            SortAppearanceChange(item);
                            break;
                    }

                }
                catch (Exception e)
                {
                    errorHandlingService.LogError(
                        "Exception preprocess design change: " +
                        item.ChangeType + " for " + item.ObjectType + " : " + item.ObjectDesignator, e);
                }

            }

            if (isOnlyDecalChanges)
            {
                return;
            }

            // Runs only for multi-region imports with old design data in which some polygon cut
            // was added. In that case the hole queue is cleared and refilled with the holes and
            // spacers found below.
            if (oldDesignData != null && isMultiRegion)
            {
                if (changes.Any(x => x.ChangeType == DataChangeType.PolygonCutAdded))
                {
                    // An empty design with no component types, holes, cutouts or areas is built
                    // here to compare the current board data against.
                    var boardDesignDataWithoutJumpers = new BoardDesignData(new List<BoardComponentType>(),
                        new List<BoardHole>(), new List<BoardCutout>(), new List<BoardArea>(), false,
                        errorHandlingService);
                    // Only Hole and Spacer results of that comparison are kept; all other change
                    // kinds are dropped.
                    var holeChanges = designChangeDetectionService.DetectDesignChanges(boardContext.BoardData,
                            boardDesignDataWithoutJumpers, serverSettingsCache).SelectMany(x => x.Changes)
                        .Where(x => x.ObjectType == DataChangeObjectType.Hole || x.ObjectType == DataChangeObjectType.Spacer);
                    // The collector is reset before refilling, so changes queued earlier in this
                    // method are replaced by the refilled set.
                    if (boardContext.MultiRegionContext.IsRF20Board)
                    {
                        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.Reset(true);
                    }
                    else
                    {
                        boardContext.SwBoard.HoleCollector.Reset(true);
                    }
                    // Items marked AcceptForbidden are left out. Each remaining change gets its
                    // board object from the current board data before it is queued.
                    foreach (var change in holeChanges.Where(c => !c.AcceptForbidden))
                    {
                        change.BoardObject = boardContext.BoardData.GetBoardObjectByDesignator(change.ObjectDesignator, change.UniqueID);
                        if (boardContext.MultiRegionContext.IsRF20Board)
                        {
                            boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(change, boardContext);
                        }
                        else
                        {
                            boardContext.SwBoard.HoleCollector.EnqueChange(change, boardContext.BoardData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings a component that changed appearance up to date with changes recorded earlier in
        /// this batch, then queues it for removal and re-adding so it is rebuilt. This relies on
        /// SortChanges handling appearance changes last.
        /// </summary>
        private void SortAppearanceChange(DesignChangeItem change)
        {
            var component = change.BoardObject as BoardComponent;
            if (component != null)
            {
                // Only Component relocations for the same designator count, and the first match
                // wins. Location and model transform are copied from its new object.
                var relocatedObject = relocatedObjects.FirstOrDefault(item => item.ObjectType == DataChangeObjectType.Component && item.ObjectDesignator == change.ObjectDesignator)?.NewObject as BoardComponent;
                if (relocatedObject != null)
                {
                    component.Location = relocatedObject.Location;
                    component.ModelInComponentTransform = relocatedObject.ModelInComponentTransform;
                }
                // Locked-state entries are matched by designator alone, without checking
                // ObjectType.
                var lockedState = lockedStateChanges.FirstOrDefault(
                    item => item.ObjectDesignator == change.ObjectDesignator)?.NewObject as BoardComponent;
                if (lockedState != null)
                {
                    component.IsLocked = lockedState.IsLocked;
                }

                // Property changes are recorded per component type, so the match is a type whose
                // component list contains this designator. Properties and body height are taken
                // from that type.
                var propertiesObject = propertiesChanged.FirstOrDefault(item => item.ObjectType == DataChangeObjectType.ComponentType && item.BoardComponentType.Components.Select(x => x.Designator).Contains(change.ObjectDesignator))?.BoardComponentType;
                if (propertiesObject != null)
                {
                    component.ComponentType.Properties = propertiesObject.Properties;
                    component.ComponentType.BodyShape.Height = propertiesObject.BodyShape.Height;
                }

                // Shape changes of a matching ComponentType or Component_3dChanged entry supply
                // the new type Id and 3D model data.
                var shapeObject = shapeChanges.FirstOrDefault(item => (item.ObjectType == DataChangeObjectType.ComponentType || item.ObjectType == DataChangeObjectType.Component_3dChanged) && item.BoardComponentType.Components.Select(x => x.Designator).Contains(change.ObjectDesignator))?.BoardComponentType;
                if (shapeObject != null)
                {
                    component.ComponentType.Id = shapeObject.Id;
                    component.ComponentType.BodyShape.ModelData = shapeObject.BodyShape.ModelData;
                }
            }
            // Removal and addition run even when BoardObject is not a BoardComponent; what happens
            // then depends on ObjectType in those methods.
            SortRemovingChange(change);
            SortAddingChange(change);
        }

        /// <summary>
        /// Hole and spacer property changes go straight to a hole collector; the isRf20 argument
        /// picks the collector. Every other property change is kept for SortAppearanceChange and
        /// may be pruned by SortBoardRegionChange.
        /// </summary>
        private void SortPropertyChange(DesignChangeItem item, bool isRf20)
        {

            if (item.ObjectType == DataChangeObjectType.Hole || item.ObjectType == DataChangeObjectType.Spacer)
            {
                if (isRf20)
                {
                    boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(item, boardContext);
                }
                else
                {
                    boardContext.SwBoard.HoleCollector.EnqueChange(item, boardContext.BoardData);
                }
                return;
            }

            propertiesChanged.Add(item);


        }

        /// <summary>
        /// Puts 3D and variant changes in modifiedVariants; all other component shape changes go to
        /// shapeChanges, which SortAppearanceChange reads.
        /// </summary>
        private void SortComponentShapeChange(DesignChangeItem item)
        {
            if (item.ObjectType == DataChangeObjectType.Component_3dChanged ||
                item.ObjectType == DataChangeObjectType.ComponentVariantChanged)
            {
                modifiedVariants.Add(item);
            }
            else
            {
                shapeChanges.Add(item);
            }
        }

        private void SortShapeChange(DesignChangeItem item)
        {
            switch (item.ObjectType)
            {
                case DataChangeObjectType.ComponentType:
                case DataChangeObjectType.Component_3dChanged:
                    SortComponentShapeChange(item);
                    break;
                case DataChangeObjectType.Hole:
                case DataChangeObjectType.Spacer:
                    // The board object is looked up again so the collector works with the current
                    // hole geometry.
                    item.BoardObject = boardContext.BoardData.GetBoardObjectByDesignator(
                        item.ObjectDesignator, item.UniqueID);
                    if (boardContext.MultiRegionContext.IsRF20Board)
                    {
                        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(item, boardContext);
                    }
                    else
                    {
                        boardContext.SwBoard.HoleCollector.EnqueChange(item, boardContext.BoardData);
                        // Only the non-RF20 path also records the item in holeShapeChangedObjects.
                        holeShapeChangedObjects.Add(item);
                    }
                    break;
                case DataChangeObjectType.Jumper:
                // Jumper, polygon cut and cutout shape changes are handled by deleting and
                // re-adding the object, so the same item goes into both lists.
                case DataChangeObjectType.PolygonCut:
                case DataChangeObjectType.Cutout:
                    removedObjects.Add(item);
                    addedObjects.Add(item);
                    break;

            }
        }

        /// <summary>
        /// Routes a removal by object kind. Holes and spacers go to a hole collector, variant
        /// changes go to modifiedVariants, and the listed object kinds go to removedObjects. Any
        /// other ObjectType is ignored.
        /// </summary>
        private void SortRemovingChange(DesignChangeItem item)
        {
            switch (item.ObjectType)
            {
                case DataChangeObjectType.Board:
                case DataChangeObjectType.Component:
                case DataChangeObjectType.Jumper:
                case DataChangeObjectType.PolygonCut:
                case DataChangeObjectType.Cutout:
                case DataChangeObjectType.VariantModel:
                    removedObjects.Add(item);
                    break;
                case DataChangeObjectType.Hole:
                case DataChangeObjectType.Spacer:
                    if (boardContext.MultiRegionContext.IsRF20Board)
                    {
                        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(item, boardContext);
                    }
                    else
                    {
                        boardContext.SwBoard.HoleCollector.EnqueChange(item, boardContext.BoardData);
                    }

                    break;
                case DataChangeObjectType.Component_3dChanged:
                case DataChangeObjectType.ComponentVariantChanged:
                    modifiedVariants.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Routes an addition by object kind. Added components are grouped by component type Id;
        /// for example, two added components that share type Id 7 end up in one list of two under
        /// key 7.
        /// </summary>
        private void SortAddingChange(DesignChangeItem item)
        {
            switch (item.ObjectType)
            {
                case DataChangeObjectType.Component:
                    var component = item.BoardObject as BoardComponent;
                    
                    // A Component change whose BoardObject is not a BoardComponent is skipped,
                    // since there is no type Id to group it under.
                    if (component == null)
                        break;

                    if (addedComponents.ContainsKey(component.ComponentType.Id))
                    {
                        addedComponents[component.ComponentType.Id].Add(item);
                    }
                    else
                    {
                        addedComponents.Add(component.ComponentType.Id, new List<DesignChangeItem> { item });
                    }

                    break;
                case DataChangeObjectType.Component_3dChanged:
                case DataChangeObjectType.ComponentVariantChanged:
                    modifiedVariants.Add(item);
                    break;
                case DataChangeObjectType.Hole:
                case DataChangeObjectType.Spacer:
                    {
                        var boardObject = boardContext.BoardData.GetBoardObjectByDesignator(
                        item.ObjectDesignator, item.UniqueID);
                        // When the lookup finds nothing, the item keeps the board object it came
                        // with.
                        if (boardObject != null)
                        {
                            item.BoardObject = boardObject;
                        }
                        // This branch picks the collector with isMultiRegion and
                        // isRF20ModelFromEcad, not with MultiRegionContext.IsRF20Board as
                        // SortRemovingChange does.
                        if (isMultiRegion && isRF20ModelFromEcad)
                        {
                            boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(item, boardContext);
                        }
                        else
                        {
                            boardContext.SwBoard.HoleCollector.EnqueChange(item, boardContext.BoardData);
                        }
                    }

                    break;
                case DataChangeObjectType.Jumper:
                case DataChangeObjectType.PolygonCut:
                case DataChangeObjectType.Cutout:
                case DataChangeObjectType.VariantModel:
                    addedObjects.Add(item);
                    break;
            }
        }

        /// <summary>
        /// Routes a relocation by object kind. Components go to relocatedObjects, which
        /// SortAppearanceChange reads for the new location; holes and jumpers are refreshed from
        /// current board data.
        /// </summary>
        private void SortPlacementChange(DesignChangeItem item)
        {
            switch (item.ObjectType)
            {
                case DataChangeObjectType.Component:
                    relocatedObjects.Add(item);
                    break;
                case DataChangeObjectType.Component_3dChanged:
                case DataChangeObjectType.ComponentVariantChanged:
                    modifiedVariants.Add(item);
                    break;
                case DataChangeObjectType.Hole:
                case DataChangeObjectType.Spacer:
                    // The item's BoardObject still holds the hole as it was before the move. Its
                    // MultiHoleSketchId is carried over to the freshly looked-up hole so the moved
                    // hole keeps its sketch link.
                    var victim = item.BoardObject as BoardHole;
                    if (victim != null)
                    {
                        item.BoardObject = boardContext.BoardData.GetBoardObjectByDesignator(item.ObjectDesignator, item.UniqueID);
                        (item.BoardObject as BoardHole).MultiHoleSketchId = victim.MultiHoleSketchId;

                    }
                    else
                    {
                        item.BoardObject = boardContext.BoardData.GetBoardObjectByDesignator(
                            item.ObjectDesignator, item.UniqueID);
                    }

                    if (isMultiRegion && isRF20ModelFromEcad)
                    {
                        boardContext.MultiRegionContext.SwBoardAssemblyRF20.HoleCollector.EnqueChange(item, boardContext);
                    }
                    else
                    {
                        boardContext.SwBoard.HoleCollector.EnqueChange(item, boardContext.BoardData);
                    }
                    break;
                // A moved jumper is looked up by designator only (null UniqueID) and then rebuilt:
                // it is recorded as both an addition and a removal.
                case DataChangeObjectType.Jumper:
                    item.BoardObject = boardContext.BoardData.GetBoardObjectByDesignator(
                        item.ObjectDesignator, null);
                    SortAddingChange(item);
                    SortRemovingChange(item);
                    break;
            }
        }

        /// <summary>
        /// Handles a component that moved to another board region; other object types are ignored.
        /// Mechanical components, meaning those not using a 3D model from the AD library, are
        /// grouped by model file path. All other components are removed and re-added under their
        /// current component type.
        /// </summary>
        private void SortBoardRegionChange(DesignChangeItem item)
        {
            switch (item.ObjectType)
            {
                case DataChangeObjectType.Component:
                    {
                        var oldObject = item.BoardObject as BoardComponent;
                        if (oldObject != null && oldObject.Component != null && !oldObject.Component.GetIsUses3dModelFromAdLibrary())
                        {
                            var pathToModelFile = (oldObject.Component as SwSimpleComponentProxy)?.Instance?.GetPathName();
                            // A mechanical component with no model path is logged and dropped
                            // entirely; it is not even added to removedObjects.
                            if (string.IsNullOrEmpty(pathToModelFile))
                            {
                                errorHandlingService.Logger.Debug($"Mechanical component {oldObject.Designator} has no path to model file.");
                                return;
                            }
                            removedObjects.Add(item);
                            // Several region changes that share one model file are collected under
                            // that path, in the order they arrive.
                            if (mechanicalRegionChangedObjects.TryGetValue(pathToModelFile,
                                out var changeItems))
                            {
                                changeItems.Add(item);
                                return;
                            }

                            mechanicalRegionChangedObjects[pathToModelFile] = new List<DesignChangeItem>
                            {
                                item
                            };
                            return;
                        }

                        removedObjects.Add(item);
                        // The component is looked up again by designator in the current board
                        // data, and the lookup result supplies the component type Id used to group
                        // the re-add.
                        if (boardContext.BoardData.GetBoardObjectByDesignator(
                                                item.ObjectDesignator, null) is BoardComponent added)
                        {
                            if (addedComponents.TryGetValue(added.ComponentType.Id,
                                out var changeItems))
                            {
                                changeItems.Add(item);
                            }
                            else
                            {
                                addedComponents[added.ComponentType.Id] = new List<DesignChangeItem> { item };
                            }
                        }

                        // Since the component is removed and re-added, shape, relocation and
                        // property entries already recorded for this designator are dropped.
                        // Entries for it sorted later in the same batch are not affected.
                        shapeChanges.RemoveAll(x => x.ObjectDesignator == item.ObjectDesignator);
                        relocatedObjects.RemoveAll(x => x.ObjectDesignator == item.ObjectDesignator);
                        propertiesChanged.RemoveAll(x => x.ObjectDesignator == item.ObjectDesignator);
                    }

                    break;
            }
        }

        /// <summary>
        /// Runs the copper layer update and returns the files it reports for import. If the update
        /// throws, the error is logged and an empty list is returned.
        /// </summary>
        private List<string> ProcessCopperChanges()
        {
            var filesToImport = new List<string>();
            try
            {
                filesToImport.AddRange(UpdateCopperLayers());
            }
            catch (Exception e)
            {
                errorHandlingService.LogError(e.Message, e);
            }
            finally
            {
                // Progress advances once per call, whether the update succeeded or failed.
                progressData?.IncProgress();
            }

            return filesToImport;
        }

        /// <summary>
        /// Builds a model file name from the display name with illegal path characters removed,
        /// plus the extension. For example, display name "Top Copper" with the default extension
        /// gives "Top Copper.sldprt".
        /// </summary>
        private string GetCopperLayerModelFileName(Board3dBodyModelData model, string ext = ".sldprt")
        {
            var modelName = model.ModelDisplayName.RemoveIllegalPathChars() + ext;
            return modelName;
        }


    }
}
