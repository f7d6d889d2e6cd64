/*
 * Applies PCB design changes to the per-region rigid-flex parts of a SolidWorks assembly. The
 * copper update refreshes the region list, keeps only polygon, track and region change items, and
 * rebuilds each region part's decals and copper models. For rigid regions it also inserts copper
 * layer parts as assembly components at the board origin, then saves and closes each region
 * document. Board areas are added or deleted by entering in-context edit of a region part through
 * EditPart and returning with EditMainAssembly. EditPart and AddBoardAreasRF20 look regions up in
 * regionObjects, so that list must be filled by the copper update first. Two decal caches are
 * filled from the open region parts and copper layer components.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Collects the strings returned by AddDecalsForLayers for every region. It returns an
        /// empty list, touching no document, when there are no copper additions, no copper removals
        /// and no board outline changes.
        /// </summary>
        private List<string> UpdateCopper3DModelsAndDecalsRF20()
        {
            var result = new List<string>();

            // Reassigns the shared region list so that EditPart and AddBoardAreasRF20 later match
            // against the current regions.
            regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();

            // Only Polygon, Track and Region change items count as copper changes here; every
            // other object type is ignored by this update.
            List<DesignChangeItem> removedCoppers = removedObjects.Where(x =>
                    new HashSet<DataChangeObjectType> { DataChangeObjectType.Polygon, DataChangeObjectType.Track, DataChangeObjectType.Region }
                        .Contains(x.ObjectType))
                .ToList();

            List<DesignChangeItem> addedCoppers = addedObjects.Where(x =>
                    new HashSet<DataChangeObjectType> { DataChangeObjectType.Polygon, DataChangeObjectType.Track, DataChangeObjectType.Region }
                        .Contains(x.ObjectType))
                .ToList();

            if (addedCoppers.Count < 1 && removedCoppers.Count < 1 && !boardOutlineChangeItems.Any())
            {
                return result;
            }

            // Computed once for all regions and looked up per copper layer by layer name further
            // down.
            var layersOffsets = GetBoardLayersOffsets(boardContext.BoardData.BoardLayers);
            // Every region document is saved and closed at the end of its pass, in both the
            // outline-only and the full-rebuild branch.
            foreach (var regionInfo in regionObjects)
            {
                var regionName = regionInfo.BoardRegion.Name;
                var regionModel = regionInfo.RegionPart;
                // Set on each region document before any of its content is changed.
                regionModel.Extension.SetUserPreferenceToggle(438, 0, true);
                // Stores the region's board layers as JSON in the "Region Board Layers" custom
                // property of the region document.
                SaveBoardLayersToRegion(regionModel, regionInfo.BoardRegion.Layers);
                // The old layers come from the configuration's current design and fall back to an
                // empty list. The new layers come from the incoming board data and are ordered
                // before use.
                var oldBoardLayers = boardContext.Configuration?.CurrentDesign?.GetCopperLayersByRegion(regionName).ToList() ?? new List<BoardCopperLayer>();
                var newBoardLayers = boardContext.BoardData?.GetCopperLayersByRegion(regionName).ToList();
                var copperLayers = GetOrderedCopperLayers(newBoardLayers) ?? new List<BoardCopperLayer>();
                
                // With only the board outline changed, the existing decals are restored and no
                // copper content is removed or added.
                if (addedCoppers.Count < 1 && removedCoppers.Count < 1 && boardOutlineChangeItems.Any())
                {
                    RestoreExistingDecalsRf20(regionModel, false, regionInfo.BoardRegion);
                }
                else
                {
                    // Activates the region document so the removal and addition steps below act on
                    // it.
                    SwHostingService.SwHostApp.ActivateDoc(regionModel.GetPathName(), false);
                    bool needUpdateDecals = false;
                    if (oldBoardLayers != null) // remove 3D models on old copper layers
                    {
                        foreach (var copperLayer in oldBoardLayers)
                        {
                            // The |= keeps the flag true once any old layer reports that its
                            // decals need updating.
                            needUpdateDecals |= RemoveCopperLayerDecalModelsFromStorage(regionModel, copperLayer, removedCoppers);
                            progressData?.IncProgress();
                        }
                    }
                    needUpdateDecals |= addedCoppers.Count < 1 && removedCoppers.Count < 1 && boardOutlineChangeItems.Any();
                    // Each entry holds the part file path, the flattened transform array and the
                    // copper layer name later used as the component designator.
                    var addedDecalsFilesParams = new List<Tuple<string, double[], string>>(); // 0 - file path, 1 - transfrom data, 2 - designator 
                    result.AddRange(AddDecalsForLayers(regionModel, copperLayers, needUpdateDecals, layersOffsets, false, regionInfo.BoardRegion));
                    // Flex regions get decals and copper models in the region document, but no
                    // copper layer part components in the assembly.
                    if (!regionInfo.BoardRegion.IsFlex)
                    {
                        // add new 3D models on new copper layers
                        foreach (var copperLayer in copperLayers)
                        {
                            var copperLayerPartsPathes = AddCopperLayerParts(copperLayer);
                            foreach (string pathname in copperLayerPartsPathes)
                            {
                                // The first three arguments are zero and the last three are the
                                // board origin converted from PCB to SolidWorks units, so every
                                // copper layer part gets the same transform.
                                SolidWorks.Interop.sldworks.MathTransform mathTransform = SwTransform.GetMathTransform(
                                    0, 0, 0,
                                    SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.X),
                                    SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.Y),
                                    SwUnitConverter.PcbToSw(boardContext.BoardData.BoardOrigin.Z));

                                addedDecalsFilesParams.Add(new Tuple<string, double[], string>(pathname,
                                    mathTransform.ArrayData, copperLayer.Name));
                            }
                            progressData?.IncProgress();
                        }
                    }
                    // When a layer name is missing from the offsets dictionary, TryGetValue yields
                    // the default value of its value type, and that is passed on as the offset.
                    foreach (var copperLayer in copperLayers)
                    {
                        layersOffsets.TryGetValue(copperLayer.Name, out var offset);
                        AddCopperModelToDocStorage(regionModel, copperLayer, null, "", offset);
                    }
                    if (addedDecalsFilesParams.Any())
                    {
                        // Paths and transforms are kept in the same order. Each transform array is
                        // appended in sequence, so two parts with arrays of length n give one
                        // array of 2n values, with the second part's values starting at index n.
                        var paths = addedDecalsFilesParams.Select(x => x.Item1).OfType<string>().ToArray();
                        var mtrnsfrms = new List<double>();
                        foreach (var item in addedDecalsFilesParams)
                        {
                            foreach (double val in item.Item2)
                            {
                                mtrnsfrms.Add(val);
                            }
                        }
                        // One empty component name is passed for each path.
                        var cmpsnames = Enumerable.Repeat(string.Empty, paths.Length).ToList();
                        var decalInstances = AddComponentsToAssembly(boardContext.Assembly, paths, mtrnsfrms.ToArray(), cmpsnames.ToArray());
                        // Instance i is paired with entry i, so designators are correct only while
                        // the returned instances keep the order of the paths.
                        for (int i = 0; i < decalInstances.Length; i++)
                        {
                            ((Component2)decalInstances[i]).SetDesignator(addedDecalsFilesParams[i].Item3);
                            progressData?.IncProgress();
                        }
                    }
                }
                regionModel.Save();
                SwHostingService.SwHostApp.CloseDoc(regionModel.GetPathName());
            }
            
            return result;
        }
        
        /// <summary>
        /// The list is serialized as a whole, so an empty list is still written and replaces any
        /// earlier value.
        /// </summary>
        private void SaveBoardLayersToRegion(ModelDoc2 doc, List<BoardLayer> boardRegionLayers)
        {
            var serializedLayers = Contracts.Utilities.JsonConvertWrapper.SerializeObject(boardRegionLayers);
            SwDocumentService.SetDocumentCustomProperty(doc, "Region Board Layers", serializedLayers);
        }

        /// <summary>
        /// The region decal cache is filled only for a multiregional RF20 model from ECAD. Keys
        /// combine region and decal type, and entries whose decal path is empty are skipped. The
        /// copper collaboration cache is keyed only by decal name, so when several layer components
        /// hold a decal of the same type, the last one read wins.
        /// </summary>
        private void InitializeDecalsCaches()
        {
            if (nowMultiregional && isRF20ModelFromEcad && boardContext.MultiRegionContext.RegionParts20.Any())
            {
                foreach (var regionInfo in boardContext.MultiRegionContext.RegionParts20)
                {
                    // Region components whose model document is not loaded are skipped.
                    var regionModel = regionInfo.Value.GetModelDoc2() as ModelDoc2;
                    if (regionModel != null)
                    {
                        if(regionModel.TryGetDecalInfo(McadDecalType.Top, out _, out var topDecalPath, out _) && !string.IsNullOrEmpty(topDecalPath))
                        {
                            rf20DecalsCache[GetRf20DecalsCacheKey(regionInfo.Key, McadDecalType.Top)] = topDecalPath;
                        }

                        if (regionModel.TryGetDecalInfo(McadDecalType.Bottom, out _, out var bottomDecalPath, out _) && !string.IsNullOrEmpty(bottomDecalPath))
                        {
                            rf20DecalsCache[GetRf20DecalsCacheKey(regionInfo.Key, McadDecalType.Bottom)] = bottomDecalPath;
                        }
                    }
                }
            }

            // Stores decal ids here, unlike the region cache above, which stores decal paths.
            if (settingselneTra.EnableCopperCollaboration)
            {
                var copperLayersCache = boardContext.Assembly.GetCopperLayerPartComponents();
                foreach (var layerComponent in copperLayersCache)
                {
                    var layerModel = layerComponent.GetModelDoc2() as ModelDoc2;
                    if (layerModel != null)
                    {
                        if (layerModel.TryGetDecalInfo(McadDecalType.CopperTop, out var topCopperDecalId, out _, out _))
                        {
                            copperCollaborationDecalsCache[McadDecalType.CopperTop.ToDecalName()] = topCopperDecalId;
                        }

                        if (layerModel.TryGetDecalInfo(McadDecalType.CopperBottom, out var botCopperDecalId, out _, out _))
                        {
                            copperCollaborationDecalsCache[McadDecalType.CopperBottom.ToDecalName()] = botCopperDecalId;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// For region "R1" and the Top type the key is "R1_" followed by the Top decal name.
        /// </summary>
        private string GetRf20DecalsCacheKey(string regionName, McadDecalType decalType)
        {
            return regionName + "_" + decalType.ToDecalName();
        }

        /// <summary>
        /// For each rigid region part, selects the existing board areas whose UniqueID and
        /// Designator both match an area to remove. It then enters in-context edit of that part,
        /// deletes each one and returns to assembly editing.
        /// </summary>
        private void DeleteBoardAreasRF20(IEnumerable<Contracts.BoardArea> boardAreasToRemove)
        {
            foreach (var rigidRegionPart in boardContext.MultiRegionContext.RigidRegionParts20)
            {
                SwBoardAreasHandler swBoardAreasHandler = new SwBoardAreasHandler(rigidRegionPart.IGetModelDoc());
                List<Contracts.BoardArea> existingBoardAreas = swBoardAreasHandler.GetBoardAreas();
                List<Contracts.BoardArea> toDelete = new List<Contracts.BoardArea>();
                foreach (var partBoardArea in existingBoardAreas)
                {
                    // Both identifiers must match. An area with the same UniqueID but a changed
                    // Designator is not deleted.
                    var architectureBoardArea = boardAreasToRemove.FirstOrDefault(x =>
                        x.UniqueID == partBoardArea.UniqueID && x.Designator == partBoardArea.Designator);
                    if (architectureBoardArea != null)
                    {
                        toDelete.Add(partBoardArea);
                        continue;
                    }
                }

                if (toDelete.Any())
                {
                    // If the part cannot be put into edit mode, all its pending areas are logged
                    // together, with duplicates removed, and the part is skipped.
                    if (!EditPart(rigidRegionPart))
                    {
                        // The name falls back from Designator to UniqueID and then to an empty
                        // string.
                        var boardAreasWithError = toDelete.Select(p => p.Designator ?? p.UniqueID ?? "").Distinct().ToList();
                        var boardAreaDesignator = String.Join(",", boardAreasWithError);
                        errorHandlingService.LogError("Cannot delete board areas in part '" + rigidRegionPart.Name2 + "': " + boardAreaDesignator);
                        continue;
                    }
                    foreach (var boardArea in toDelete)
                    {
                        // A failed deletion is logged and the loop continues with the remaining
                        // areas.
                        bool x = swBoardAreasHandler.DeleteBoardArea(boardArea);
                        if (!x)
                        {
                            var boardAreaDesignator = boardArea.Designator ?? boardArea.UniqueID ?? "";
                            errorHandlingService.LogError($"Cannot delete board area '{boardAreaDesignator}' in part '{rigidRegionPart.Name2}'");
                        }
                    }
                    // Returns to assembly editing so that the next part can be entered.
                    EditMainAssembly();;
                }
            }
        }

        /// <summary>
        /// Leaves in-context part editing on the attached main assembly.
        /// </summary>
        internal static void EditMainAssembly()
        {
            SolidActiveDoc.AttachedAssembly.UnsafeObject.EditAssembly();
        }

        /// <summary>
        /// Finds the region whose part path matches the component's document and selects the
        /// component in the main assembly by a path string. It then enters in-context editing and
        /// returns false, after logging, when the region, the rigid sub-assembly or the selection
        /// is missing.
        /// </summary>
        private bool EditPart(Component2 partComponent)
        {
            var part = partComponent.IGetModelDoc();
            var targetRegion = regionObjects.FirstOrDefault(r => r.RegionPart.GetPathName() == part.GetPathName());
            if (targetRegion == null)
            {
                errorHandlingService.Logger.Error("Cannot find board region for '" + part.GetPathName() + "' to edit part");
                return false;
            }
            var mainAssemblyDoc = SolidActiveDoc.AttachedAssembly.UnsafeObject;
            var mainAssemblyDocCast = (IModelDoc2)mainAssemblyDoc;
            var mainAssemblyFileName = boardContext.ProjectAssemblyFileName;
            var partName = partComponent.Name2;
            var boardRegionName = targetRegion.BoardRegion.Name;
            bool isFlex = targetRegion.BoardRegion.IsFlex;
            Component2 assemblyComponent = null;
            // Rigid region parts sit inside a per-region sub-assembly, so one is required. Flex
            // parts sit directly in the main assembly and need none.
            if (!isFlex && !boardContext.MultiRegionContext.RigidAssemblies20.TryGetValue(boardRegionName, out assemblyComponent))
            {
                errorHandlingService.Logger.Error("Cannot find assembly component for board region '" + boardRegionName + "' to edit part");
                return false;
            }
            // For rigid region "R1", sub-assembly component "A-1", part "P-1" and main file
            // "Main", the string is "A-1@Main/P-1@" + the rigid prefix + "R1_Main". For a flex
            // part it is just "P-1@Main".
            var selectString = isFlex
                ? partName + "@" + mainAssemblyFileName
                : assemblyComponent.Name2 + "@" + mainAssemblyFileName + "/" +
                  partName + "@" + DesignConstants.RF20RigidAssemblyFilePrefix + boardRegionName + "_" + boardContext.ProjectAssemblyFileName;
            // Selects as a COMPONENT without appending to the current selection.
            bool selected = mainAssemblyDocCast.Extension.SelectByID2(selectString, "COMPONENT", 0, 0, 0, false, 0, null, 0);
            if (!selected)
            {
                errorHandlingService.Logger.Error("Cannot select part for board region '" + boardRegionName + "' to edit part. Select string: " + selectString);
                return false;
            }
            // Puts the selected component into in-context part editing. EditMainAssembly is the
            // call that ends it.
            mainAssemblyDoc.EditPart();
            return true;
        }
        
        /// <summary>
        /// Groups the new board areas by the rigid regions they overlap. One area can go into
        /// several regions. Each region part is then edited once to create its areas, and areas
        /// that touch only flex regions are reported as warnings.
        /// </summary>
        private void AddBoardAreasRF20(IEnumerable<Contracts.BoardArea> boardAreasToAdd)
        {
            bool hasError = false;
            var rigidRegionParts = boardContext.MultiRegionContext.RigidRegionParts20;

            Dictionary<string, List<Contracts.BoardArea>> regionsToBoardAreas =
                new Dictionary<string, List<Contracts.BoardArea>>();
            List<string> flexConstraintBoardAreaName = new List<string>();

            var boardRegions = regionObjects.Select(r => r.BoardRegion);
            foreach (var boardArea in boardAreasToAdd)
            {
                // The returned names are rigid regions only, and isOnFlex is set only when no
                // rigid region matched.
                var regionsForBoardArea = GetRegionsForBoardArea(boardArea, boardRegions, boardGeometryService, out var isOnFlex);
                foreach (var regionForBoardArea in regionsForBoardArea)
                {
                    if (regionsToBoardAreas.TryGetValue(regionForBoardArea, out var boardAreaList))
                    {
                        boardAreaList.Add(boardArea);
                    }
                    else
                    {
                        regionsToBoardAreas.Add(regionForBoardArea, new List<Contracts.BoardArea> { boardArea });
                    }
                }

                if (isOnFlex)
                {
                    // Uses Designator when it is not empty, otherwise UniqueID, otherwise an empty
                    // string.
                    flexConstraintBoardAreaName.Add(string.IsNullOrEmpty(boardArea.Designator) ? boardArea.UniqueID ?? "" : boardArea.Designator);
                }
            }

            foreach (var regionToBoardAreaKeyValue in regionsToBoardAreas)
            {
                var regionName = regionToBoardAreaKeyValue.Key;
                var boardAreas = regionToBoardAreaKeyValue.Value;
                var regionInfo = regionObjects.FirstOrDefault(r => r.BoardRegion.Name == regionName);
                if (regionInfo == null)
                {
                    errorHandlingService.Logger.Error("Cannot find part for board region '" + regionName + "' to add board areas");
                    continue;
                }
                var regionModel = regionInfo.RegionPart;
                // A missing region name gives a default pair whose Value is null, which is caught
                // just below.
                var rigidRegionPart = boardContext.MultiRegionContext.RegionParts20.FirstOrDefault(x => x.Key == regionName).Value;
                if (rigidRegionPart == null)
                {
                    errorHandlingService.Logger.Error("Cannot find component for part for board region '" + regionName + "', cannot to add board areas");
                    continue;
                }
              
                // If the part cannot be entered, every area grouped for the region is logged and
                // none of them is created.
                if (!EditPart(rigidRegionPart))
                {
                    var boardAreasWithError = boardAreas.Select(p => p.Designator ?? p.UniqueID ?? "").ToList();
                    var boardAreaDesignator = String.Join(",", boardAreasWithError);
                    errorHandlingService.LogError("Cannot add board areas to part '" + rigidRegionPart.Name2 + "': " + boardAreaDesignator);
                    continue;
                }
                SwBoardAreasHandler swBoardAreasHandler = new SwBoardAreasHandler(regionModel);
                foreach (var boardArea in boardAreas)
                {
                    // Without the region's rigid sub-assembly the area is skipped and no feature
                    // is created for it.
                    if (!boardContext.MultiRegionContext.RigidAssemblies20.TryGetValue(regionName, out var comport))
                    {
                        errorHandlingService.Logger.Error("Cannot find component for assembly for board region '" + regionName + "', cannot to add board areas");
                        continue;
                    }
                    var mainAssemblyDocActive = (ModelDoc2)SolidActiveDoc.AttachedAssembly.UnsafeObject;
                    // hasError is passed by reference and shared by every call in this method. The
                    // feature is built with the region's name and thickness against the active
                    // main assembly document.
                    var boardAreaFeature = swBoardAreasHandler.CreateBoardAreaRF2(boardContext, rigidRegionPart, boardArea, ref hasError, regionInfo.BoardRegion.Name, regionInfo.Thickness, mainAssemblyDocActive);
                    if (boardAreaFeature == null)
                    {
                        var boardAreaDesignator = boardArea.Designator ?? boardArea.UniqueID ?? "";
                        errorHandlingService.LogError($"Cannot add board area '{boardAreaDesignator}' for board region '{regionName}'");
                    }
                }
                // Runs once per region after all its areas, so the next region's part can be
                // entered.
                EditMainAssembly();
            }

            // One localized warning is logged for each area that lies only on flex.
            if (flexConstraintBoardAreaName.Any())
            {
                flexConstraintBoardAreaName
                    ?.ForEach(x => MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageCannotAddBoardAreaToFlexBoardRegion0, x)));
            }
        }

        /// <summary>
        /// Splits a complex shape into its sub-shapes to collect outline points. A region matches
        /// when any of those points lies in its shape or the outlines intersect. Example: an area
        /// straddling rigid R1 and flex F1 gives {R1} with isOnFlex false, while an area only on F1
        /// gives an empty set with isOnFlex true.
        /// </summary>
        internal static HashSet<string> GetRegionsForBoardArea(Contracts.BoardArea boardArea, IEnumerable<BoardRegion> regions,
            IBoardGeometryService boardGeometryService, out bool isOnFlex)
        {
            var result = new HashSet<string>();
            isOnFlex = false;

            var boardAreaShapes = boardArea.Shape is ComplexShape boardAreaComplexShape
                ? boardAreaComplexShape.Shapes
                : new[] { boardArea.Shape };

            var boardAreaPoints = boardGeometryService.GetShapeOutlinePoints(boardAreaShapes);
            
            foreach (var region in regions.Where(r => !r.IsFlex))
            {
                if (TopologyHelper.IsAnyPointInComplexShape(region.Shape, boardAreaPoints) ||
                    TopologyHelper.HasIntersections(region.Shape, boardArea.Shape))
                {
                    result.Add(region.Name);
                }
            }

            // Flex regions are checked only when no rigid region matched, and they only set the
            // flag; flex names are never added to the result.
            if (!result.Any())
            {
                foreach (var region in regions.Where(r => r.IsFlex))
                {
                    if (TopologyHelper.IsAnyPointInComplexShape(region.Shape, boardAreaPoints) ||
                        TopologyHelper.HasIntersections(region.Shape, boardArea.Shape))
                    {
                        isOnFlex = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true for Polygon and Region only; Track is not included here.
        /// </summary>
        private static bool IsCopperObj(DataChangeObjectType objType)
        {
            return objType == DataChangeObjectType.Polygon || objType == DataChangeObjectType.Region;
        }
    }
}
