/*
 * Applies PCB-side design changes to a multi-region (rigid-flex) board held in the SolidWorks
 * assembly. ApplyMultiRegionBoardOutlineChanges sorts the incoming changes into flags and then
 * runs the handlers in a fixed order: region and outline changes, then bend additions and
 * removals, then holes, cutouts, keepouts and components, and bend property updates last.
 * ApplyRegionsChanges either rebuilds the whole board or tears down the RF20 mates and edits
 * regions one kind at a time before re-adding mates and bends. The handlers share boardContext,
 * the regionObjects field and the region part documents, and each one reads what the earlier ones
 * left. Two helpers pair added and removed bend lines whose endpoints are close within a tolerance
 * of 20.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using SolidWorks.Interop.sldworks;
using System.Collections.Generic;
using System.Linq;
using ModelDoc2 = SolidWorks.Interop.sldworks.ModelDoc2;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Returns true only when ApplyRegionsChanges rebuilt the whole board, which tells the
        /// caller to stop. Otherwise it returns false after the incremental steps. Both out flags
        /// become true when any region change is applied, and the holes step can also set
        /// isDecalUpdateRequired through its ref argument.
        /// </summary>
        private bool ApplyMultiRegionBoardOutlineChanges(IEnumerable<DesignChangeItem> changes, Dictionary<string, string> cachedLayersByRegion, out bool isDecalUpdateRequired, out bool isRigidFlexRebuilt)
        {
            using (new ScopesLogger(errorHandlingService, false))
            {
                // Out parameters must be assigned before the early return inside the region
                // branch.
                isRigidFlexRebuilt = false;
                isDecalUpdateRequired = false;

                var boardOutLineChange = changes.Where(x => x.ChangeType == DataChangeType.BoardOutlineChanged).ToList();

                var regionsChanges = changes.Where(c => c.ObjectType == DataChangeObjectType.Region).ToList();
                var bendsChanges = changes.Where(c => c.ObjectType == DataChangeObjectType.Bend).ToList();
                var splitLinesChanges = changes.Where(c => c.ObjectType == DataChangeObjectType.SplitLine).ToList();

                // string.Contains is ordinal and case-sensitive, so "Region shape" needs its own
                // check because it does not contain "Shape". Removing a split line and adding one
                // both count as shape changes here.
                var isBoardOutlineShapeChanges = boardOutLineChange.Any(c => c.BoardOutlineChangeDetails.Contains("Shape") || c.BoardOutlineChangeDetails.Contains("Region shape") || c.BoardOutlineChangeDetails.Contains("Region added") || c.BoardOutlineChangeDetails.Contains("Region removed") || c.BoardOutlineChangeDetails.Contains("Splitline removed")|| c.BoardOutlineChangeDetails.Contains("Splitline added"));
                var isRegionPropertiesChanges = boardOutLineChange.Any(c => c.BoardOutlineChangeDetails.Contains("Region properties"));
                // Only Modified bends count as property changes; added and deleted bends are
                // handled by the flag on the next line.
                var isBendsPropertiesChanges = bendsChanges.Any(x => x.ChangeType == DataChangeType.Modified);
                var isBendsAddedOrRemoved = bendsChanges.Any(c => c.ChangeType == DataChangeType.Added || c.ChangeType == DataChangeType.Deleted);
                var isSplitLineChanges = splitLinesChanges.Any(x => x.ChangeType == DataChangeType.Added || x.ChangeType == DataChangeType.Deleted);
                var isDecalChanges = changes.Any(x => x.ObjectType == DataChangeObjectType.Holes || x.ObjectType == DataChangeObjectType.Cutout);
                var isKeepoutsChanges = changes.Any(x => x.ObjectType == DataChangeObjectType.Keepout);
                var isComponentChanges = changes.Any(x => x.ObjectType == DataChangeObjectType.Component || x.ObjectType == DataChangeObjectType.Body);

                // A region rebuild is triggered by any Added, Deleted, Modified or Moved region
                // change, an outline shape change, a region property change, or an added or
                // deleted split line. A modified split line alone does not trigger it.
                var isAnyRegionChanges = regionsChanges.Any(c => c.ChangeType == DataChangeType.Added) || regionsChanges.Any(c => c.ChangeType == DataChangeType.Deleted) || regionsChanges.Any(c => c.ChangeType == DataChangeType.Modified) || regionsChanges.Any(c => c.ChangeType == DataChangeType.Moved)
                                         || isBoardOutlineShapeChanges
                                         || isRegionPropertiesChanges
                                         || isSplitLineChanges;

                // These three sets are passed by position into ApplyRegionsChanges and
                // ApplyHolesCutoutsKeepoutsComponentsChanges, which give them different parameter
                // names. The third set also goes to ApplyAddRemoveBendingChanges.
                var regionJson = new HashSet<string>();
                var regionModelJson = new HashSet<string>();
                var regionsToAddBendingKeep = new HashSet<string>();

                // A snapshot of BoardRegion to ComplexShape taken before any edit;
                // ApplyRegionsChanges compares its count against the changed region names.
                var regions = SwToPcbExporter.GetRegions(boardContext);

                if (isAnyRegionChanges)
                {
                    isRigidFlexRebuilt = true;
                    isDecalUpdateRequired = true;
                    if (ApplyRegionsChanges(regionsChanges, isBoardOutlineShapeChanges, regionJson, regionModelJson,
                            regionsToAddBendingKeep, regions, cachedLayersByRegion))
                        return true;

                    regions = SwToPcbExporter.GetRegions(boardContext);
                }
                
                // Bend additions and removals run after region changes, so they act on the region
                // parts as rebuilt.
                if (isBendsAddedOrRemoved)
                {
                    ApplyAddRemoveBendingChanges(bendsChanges, regionsToAddBendingKeep);
                }

                // The flattened region tree is read only after region and bend edits, so the holes
                // step sees the updated board data.
                var regionInfoList = MultiRegionUtils.GetFlattenRegionTree(boardContext.BoardData);
                
                // KEEPOUTS-CUTOUTS-HOLES-COMPONENTS part
                if (isDecalChanges || isKeepoutsChanges || isComponentChanges)
                {
                    ApplyHolesCutoutsKeepoutsComponentsChanges(changes, regionInfoList, regionJson, regionModelJson,
                        regionsToAddBendingKeep, ref isDecalUpdateRequired);
                }

                // Bend properties are updated last, after all structural edits that could delete
                // or recreate bends.
                if (isBendsPropertiesChanges)
                    UpdateBendProperties(bendsChanges);
            }
            return false;
        }

        /// <summary>
        /// When a cutout breaks a split line or is added to a flex part, every region part's bends
        /// are deleted and the RF20 mates are cleared before the changes are processed. The mates
        /// and bends are then re-added at the end. Otherwise only the region list is refreshed and
        /// the changes are processed.
        /// </summary>
        private void ApplyHolesCutoutsKeepoutsComponentsChanges(
            IEnumerable<DesignChangeItem> changes,
            List<MultiRegionUtils.RegionInfo> regionInfoList,
            HashSet<string> regionsToAddSplitAreas,
            HashSet<string> regionsToAddConstraints,
            HashSet<string> regionsToAddBending,
            ref bool isDecalUpdateRequired)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var holesCutoutsChanges = changes.Where(x => x.ObjectType == DataChangeObjectType.Holes || x.ObjectType == DataChangeObjectType.Cutout).ToList();
                var keepoutChanges = changes.Where(x => x.ObjectType == DataChangeObjectType.Keepout).ToList();

                // A clone of the current design serves as the earlier state for the cutout checks
                // and for SortChanges. It is null when the configuration or the design is missing,
                // or when the clone is not BoardDesignData.
                var oldBoardData = boardContext.Configuration?.CurrentDesign?.Clone() as BoardDesignData;
                // The || short-circuits, so the flex-part check runs only when no cutout breaks a
                // split line.
                var isCutoutChanged = IsAnyCutoutBreakSplitLine(boardContext, oldBoardData, changes, boardGeometryService) ||
                                      IsAnyCutoutAddedToFlexPart(boardContext, oldBoardData, changes, boardGeometryService);
                if (isCutoutChanged)
                {
                    var regionParts20 = boardContext.MultiRegionContext.RegionParts20;
                    foreach (var regionPart20 in regionParts20)
                    {
                        var comp = regionPart20.Value;
                        var doc = comp.IGetModelDoc();
                        // In each region part, the suppression state of each bend feature is set
                        // and the part is rebuilt before its bends are deleted.
                        var bendFeatures = RigidFlexDocFeatures.GetBendFeatures(doc);
                        foreach (var bendFeature in bendFeatures)
                            bendFeature.SetSuppression(0);
                        doc.Rebuild(1);
                        RigidFlexDocFeatures.DeleteBends(doc);
                    }

                    // Both the RF20 mates and their mate features are cleared, then the assembly
                    // is rebuilt before sketch items are un-derived.
                    ClearRF20Mates();
                    ClearRF20MateFeatures();

                    (hostingService.GetCurrentAssembly() as ModelDoc2).Rebuild(1);
                    RigidFlexHelper.UnDerivedSketchItems(boardContext);
                }

                // Regions are gathered again from each region part document, because the teardown
                // above may have changed them. The context and regionObjects are then reset from
                // this list.
                List<BoardRegion> regions = new List<BoardRegion>();
                foreach (var regionPart20 in boardContext.MultiRegionContext.RegionParts20)
                {
                    var doc = regionPart20.Value.GetModelDoc2() as ModelDoc2;
                    regions.AddRange(RegionsExporter.GetRegions(boardContext.Assembly, doc,
                        boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board).Keys);
                }

                boardContext.MultiRegionContext.Initialize(regions);
                regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext, regions).ToList();
                
                // Changes are sorted against the earlier design before ProcessObjectChanges runs;
                // this order must be kept.
                SortChanges(changes, oldBoardData, isRF20ModelFromEcad, false);
                
                ProcessObjectChanges();

                // Mates and bends are re-added only on the path that removed them above.
                if (isCutoutChanged)
                    ComponentAssemblies.ProcessAddComponentAssemblyMatesAndBendsRf20(boardContext, regionObjects,
                        boardGeometryService);
            }
        }

        /// <summary>
        /// Returns the added bends that have no removed bend whose start and end both pass
        /// IsCloseTo with tolerance 20. Start is compared only with start, so a removed line with
        /// its ends swapped does not match. With no removals, every addition is returned; with no
        /// additions, the list is empty.
        /// </summary>
        private IEnumerable<DesignChangeItem> GetAddSingleChangesBends(IEnumerable<DesignChangeItem> addBendsChanges, IEnumerable<DesignChangeItem> removedBendsChanges)
        {
            var addSingleBendsChanges = new List<DesignChangeItem>();

            foreach (var addBendsChange in addBendsChanges)
            {
                // The as-casts assume every change object is a BendingLine; no null check follows.
                var newLine = addBendsChange.NewObject as BendingLine;
                var isMatched = false;

                foreach (var removedBendsChange in removedBendsChanges)
                {
                    var oldLine = removedBendsChange.OldObject as BendingLine;
                    if (newLine.StartPoint.IsCloseTo(oldLine.StartPoint, 20))
                        if (newLine.EndPoint.IsCloseTo(oldLine.EndPoint, 20))
                            isMatched = true;
                }

                // The removedBendsChanges.Any() guard keeps this loop from adding items that the
                // AddRange below would add a second time when nothing was removed.
                if (removedBendsChanges.Any() && !isMatched)
                    addSingleBendsChanges.Add(addBendsChange);
            }

            if (addBendsChanges.Any() && !removedBendsChanges.Any())
                addSingleBendsChanges.AddRange(addBendsChanges);

            return addSingleBendsChanges;
        }
        /// <summary>
        /// A removed bend is appended once for each added bend it does not match.
        /// </summary>
        private IEnumerable<DesignChangeItem> GetRemoveSingleChangesBends(IEnumerable<DesignChangeItem> addBendsChanges, IEnumerable<DesignChangeItem> removedBendsChanges)
        {
            var addSingleBendsChanges = new List<DesignChangeItem>();

            foreach (var removedBendsChange in removedBendsChanges)
            {
                var oldLine = removedBendsChange.OldObject as BendingLine;

                foreach (var addBendsChange in addBendsChanges)
                {
                    var newLine = addBendsChange.NewObject as BendingLine;
                    if (oldLine.StartPoint.IsCloseTo(newLine.StartPoint, 20))
                        if (oldLine.EndPoint.IsCloseTo(newLine.EndPoint, 20))
                            continue;
                    addSingleBendsChanges.Add(removedBendsChange);
                }

                // With no added bends the inner loop never runs, so this line puts each removed
                // change in the result exactly once.
                if (!addSingleBendsChanges.Contains(removedBendsChange))
                    addSingleBendsChanges.Add(removedBendsChange);

            }

            return addSingleBendsChanges;
        }

        /// <summary>
        /// Returns true only when RecreateAllMultiRegionBoard ran; false means regions were edited
        /// incrementally and the caller carries on.
        /// </summary>
        private bool ApplyRegionsChanges(List<DesignChangeItem> regionsChanges, bool hasBoardoutlineChange, HashSet<string> regionsToAddSplitLines, HashSet<string> regionsToAddConstraints, HashSet<string> regionsToAddBending, Dictionary<BoardRegion, ComplexShape> regions, Dictionary<string, string> cachedLayersByRegion)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService, true))
            {
                var addedRegionsChanges = regionsChanges.Where(c => c.ChangeType == DataChangeType.Added).ToList();
                var removedRegionsChanges = regionsChanges.Where(c => c.ChangeType == DataChangeType.Deleted).ToList();
                var movedRegionsChanges = regionsChanges.Where(c => c.ChangeType == DataChangeType.Moved).ToList();
                var modifiedRegionsChanges = regionsChanges.Where(c => c.ChangeType == DataChangeType.Modified).ToList();
                // A locked-3D change on any modified region forces a full rebuild.
                var isImporting3DModelChanges = modifiedRegionsChanges.Any(x => ChangeDetectionHelper.HasLocked3dChange((BoardRegion)x.NewObject, (BoardRegion)x.OldObject));
                if (isImporting3DModelChanges == false)
                {
                    // Otherwise the names of removed, moved and modified regions are collected,
                    // skipping color-only modifications and counting each name once. If that count
                    // equals the current region count, the whole board is rebuilt. Example: 3
                    // regions, one removed and two moved, gives 3 == 3, so the board is recreated.
                    // Added regions are not counted.
                    var changedRegionModelNames = new HashSet<string>(removedRegionsChanges.Select(r => ((BoardRegion)r.OldObject).Name));
                    changedRegionModelNames.UnionWith(movedRegionsChanges.Select(r => ((BoardRegion)r.NewObject).Name));
                    changedRegionModelNames.UnionWith(modifiedRegionsChanges.Where(x => !ChangeDetectionHelper.HasOnlyColorPropertyChange((BoardRegion)x.NewObject, (BoardRegion)x.OldObject)).Select(r => ((BoardRegion)r.NewObject).Name));
                    isImporting3DModelChanges = changedRegionModelNames.Count() == regions.Count;
                }

                if (isImporting3DModelChanges)
                {
                    RecreateAllMultiRegionBoard(cachedLayersByRegion);
                    return true;
                }


                var shapeChangedRegions = GetRegionsToChangeShape(movedRegionsChanges, hasBoardoutlineChange, regions);

                // Modified regions already in the shape-changed set are dropped by name, so no
                // region is both reshaped and property-updated.
                var propertiesChangedRegions = modifiedRegionsChanges
                    .Where(x => !shapeChangedRegions.Any(r => r.Name == ((BoardRegion)x.NewObject).Name)).ToList();

                var addedRegions = addedRegionsChanges.Select(c => c.NewObject as BoardRegion).ToList();

                var removedRegions = removedRegionsChanges.Select(c => c.OldObject as BoardRegion).ToList();
                if (removedRegions.Any() || shapeChangedRegions.Any())
                {
                    var regionsToAdd = new List<BoardRegion>(removedRegions);
                    regionsToAdd.AddRange(shapeChangedRegions);
                }
                
                MultiRegionUtils.GetFlattenRegionTree(boardContext.BoardData);
                var shouldReconstructBoard = removedRegions.Any() || shapeChangedRegions.Any() || addedRegions.Any() ||
                                             propertiesChangedRegions.Any();
                // Before any structural edit, the main assembly is put in edit mode, RF20 mates
                // and mate features are cleared, and the region context is reset with null.
                if (shouldReconstructBoard)
                {
                    EditMainAssembly();
                    ClearRF20Mates();
                    ClearRF20MateFeatures();
                    boardContext.MultiRegionContext.Initialize(null);
                }

                if (removedRegions.Any())
                {
                    var regionsToRemove = removedRegions.Select(r => r.Name);
                    // cachedLayersByRegion is passed by ref, so the callee may replace it;
                    // whatever it leaves is what ApplyAddedRegionsChanges receives below.
                    RemoveRigidFlexAssemblies(ref cachedLayersByRegion, regionsToRemove);
                }

                // The edits run in this order: remove, reshape, add, then update properties.
                if (shapeChangedRegions.Any())
                    ApplyRegionsShapeChanges(shapeChangedRegions);

                if (addedRegions.Any())
                    ApplyAddedRegionsChanges(addedRegions, cachedLayersByRegion);

                if (propertiesChangedRegions.Any())
                    ApplyRegionsPropertiesChanges(propertiesChangedRegions);

                // After the edits the context is reinitialized, regionObjects is rebuilt, and the
                // mates and bends removed during teardown are added again.
                if (shouldReconstructBoard)
                {
                    EditMainAssembly();
                    boardContext.MultiRegionContext.Initialize(null);
                    regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext, null).ToList();
                    ComponentAssemblies.ProcessAddComponentAssemblyMatesAndBendsRf20(boardContext, regionObjects, boardGeometryService);
                }
            }
            return false;
        }
    }
}
