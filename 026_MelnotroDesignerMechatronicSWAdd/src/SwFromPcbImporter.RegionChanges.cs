/*
 * Updates the SolidWorks parts and assembly of a multi-region board to match region changes: each
 * region's extrusion depth, its outline sketch, which regions exist, its mates and mate reference
 * features, and its bend features. Most per-region edits follow one pattern: find the region's
 * part by name in boardContext.MultiRegionContext.RegionParts20, silently activate its document,
 * edit it, and close it in a finally block. The batch methods for properties, shapes and added
 * regions then call EditMainAssembly, reinitialize the multi-region context and rebuild the cached
 * regionObjects list. Removal does the last two steps without EditMainAssembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design.Board;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.SmartSketches;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Applies property-only region edits. Of those edits, only a change in the top/bottom
        /// layer span is acted on, by resizing the region's extrusion. The refresh runs once after
        /// all regions and outside the logging scope. A list with no qualifying change still
        /// triggers EditMainAssembly and a rebuild of regionObjects.
        /// </summary>
        private void ApplyRegionsPropertiesChanges(List<DesignChangeItem> propertiesOnlyRegionChanges)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                foreach (var change in propertiesOnlyRegionChanges)
                {
                    // Both sides are cast with as, so a change whose objects are not BoardRegion
                    // reaches HasTopBottomChange as null.
                    var regionCopper = change.NewObject as BoardRegion;
                    var oldRegionCopper = change.OldObject as BoardRegion;

                    if (ChangeDetectionHelper.HasTopBottomChange(regionCopper, oldRegionCopper))
                        ApplyRegionTopBottom(regionCopper);
                }
            }

            EditMainAssembly();

            // The context is reinitialized before regionObjects is rebuilt from it, so the list is
            // read from the refreshed context.
            boardContext.MultiRegionContext.Initialize();

            regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();
        }

        /// <summary>
        /// Sets the region part's board extrusion depth to the region's layer thickness. For
        /// example, RegionLayerZTop 1.6 and RegionLayerZBottom 0 give a depth of 1.6 in PCB units,
        /// which PcbToSw converts to SolidWorks units. A region with no part in RegionParts20 is
        /// left untouched.
        /// </summary>
        private void ApplyRegionTopBottom(BoardRegion boardRegion)
        {
            if (!boardContext.MultiRegionContext.RegionParts20.TryGetValue(boardRegion.Name,
                    out SolidWorks.Interop.sldworks.Component2 regionPart)) return;

            var regionPath = regionPart.GetPathName();

            // The part is activated so its feature definition can be edited. The finally block
            // closes it again even when the edit throws.
            SwHostingService.SwHostApp.ActivateDocSilent(regionPath);
            try
            {
                var regionDoc = regionPart.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2;
                var extrudeFeature = SwDocFeatures.GetBoardExtrusionFeature(regionDoc);

                // Feature edits use the SolidWorks definition round trip: read the
                // ExtrudeFeatureData2, change it, then write it back with ModifyDefinition.
                // Changing the data object alone does not alter the model.
                var extrudeFeatureData = (SolidWorks.Interop.sldworks.ExtrudeFeatureData2)extrudeFeature
                    .GetDefinition();
                // The first argument selects the forward direction of the extrusion.
                extrudeFeatureData.SetDepth(true,
                    SwUnitConverter.PcbToSw(boardRegion.RegionLayerZTop - boardRegion.RegionLayerZBottom));
                extrudeFeature.ModifyDefinition(extrudeFeatureData, regionDoc, null);
            }
            finally
            {
                SwHostingService.SwHostApp.CloseDoc(regionPath);
            }
        }
        
        /// <summary>
        /// Deletes the items and the part of each named region, then refreshes the context and
        /// regionObjects. cachedLayersByRegion is passed by ref, so a null dictionary is replaced
        /// with a new one that the caller also receives. ClearRF20Items gets that same instance for
        /// every region. Names with no part in RegionParts20 are ignored.
        /// </summary>
        private void RemoveRigidFlexAssemblies(ref Dictionary<string, string> cachedLayersByRegion,
                                               IEnumerable<string> regionNamesToDelete)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                Dictionary<string, string> rigidFlexCachedLayersByRegion = cachedLayersByRegion ?? (cachedLayersByRegion = new Dictionary<string, string>());
                
                foreach (string regionName in regionNamesToDelete)
                {
                    if (boardContext.MultiRegionContext.RegionParts20.TryGetValue(regionName, out SolidWorks.Interop.sldworks.Component2 regionPart))
                    {
                        // ClearRF20Items runs before RemoveRF20Region, while regionPart still
                        // refers to a component in the model.
                        ClearRF20Items(regionName, regionPart, rigidFlexCachedLayersByRegion);
                        RemoveRF20Region(regionName, regionPart);
                    }
                }

                boardContext.MultiRegionContext.Initialize();

                regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();
            }
        }

        /// <summary>
        /// Deletes every mate attached to the component in the given assembly, one at a time. It
        /// selects each mate by name and rebuilds after each successful deletion. A null result
        /// from GetMates ends the method, and entries that are not Mate2 are dropped by OfType.
        /// </summary>
        private void UnconsraintAssembly(SolidWorks.Interop.sldworks.AssemblyDoc activeAssembly,
                                   SolidWorks.Interop.sldworks.Component2 assemblyComponent)
        {
            var mates = (assemblyComponent.GetMates() as object[])?.OfType<SolidWorks.Interop.sldworks.Mate2>();
            if(mates == null) return;
            
            var doc = (SolidWorks.Interop.sldworks.ModelDoc2) activeAssembly;
            var selManager = (SolidWorks.Interop.sldworks.SelectionMgr)doc.SelectionManager;

            foreach (var mate in mates)
            {
                // A null mate name becomes an empty string for the lookup.
                var mateName = ((SolidWorks.Interop.sldworks.Feature)mate).Name ?? "";
                var mateType = "MATE";
                // The existing selection list is suspended for this delete. ResumeSelectionList in
                // the finally block restores it even when selection or deletion throws.
                selManager.SuspendSelectionList();
                try
                {
                    doc.ClearSelection2(true);
                    // Selects the mate by its feature name with type MATE, appending to the
                    // now-empty selection, with mark 0 and no callout.
                    bool selected = doc.Extension.SelectByID2(mateName,
                                                       mateType,
                                                       default,
                                                       default,
                                                       default,
                                                       true,
                                                       0,
                                                       null,
                                                       0); // 0 = swSelectOptionDefault
                    // The rebuild runs only when both the selection and the deletion succeeded. A
                    // mate that is not selected is skipped without error.
                    if (selected && doc.DeleteSelection(false))
                    {
                        doc.EditRebuild3();
                    }
                }
                finally
                {
                    selManager.ResumeSelectionList();
                }
            }
        }

        /// <summary>
        /// Removes the mates of every rigid assembly component and every flex region part from the
        /// top-level board assembly. Rigid assemblies are held in a dictionary, hence .Value.
        /// </summary>
        private void ClearRF20Mates()
        {
            foreach(var assembly in boardContext.MultiRegionContext.RigidAssemblies20)
                UnconsraintAssembly(boardContext.Assembly, assembly.Value);
            
            foreach(var flexPart in boardContext.MultiRegionContext.FlexRegionParts20)
                UnconsraintAssembly(boardContext.Assembly, flexPart);
        }

        /// <summary>
        /// Strips from each region part the features that tie it to regions: split-line features
        /// named SplitArea_ plus a region name, their profile sketches, all bend features, and the
        /// coordinate systems and planes used for mates. Names are matched by suffix against every
        /// key of RegionParts20, not only the part's own region. Parts whose model document is null
        /// are skipped.
        /// </summary>
        private void ClearRF20MateFeatures()
        {
            foreach (var part in boardContext.MultiRegionContext.RegionParts20.Values)
            {
                var doc = part.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2;
                if (doc != null)
                {
                    // features is read once, before any deletion, and reused for the later mate
                    // pass.
                    var features = SwDocFeatures.GetDocumentFeatures(doc);
                    doc.ClearSelection2(true);
                    var firstFlexRegionProcessed = false;
                    
                    //delete material splits for flex regions
                    var sketchesToDelete = new List<SolidWorks.Interop.sldworks.Sketch>();
                    foreach (var pline in features.Where(f => f.GetTypeName2() == "PLine" && f.Name.StartsWith("SplitArea_") && boardContext.MultiRegionContext.RegionParts20.Keys.Any(r => f.Name.EndsWith(r))))
                    {
                        // The profile sketch is captured before the split line is deleted, because
                        // the split-line feature is the handle used to find it.
                        var sketch = RigidFlexDocFeatures.FindProfileSketch(pline);
                        if(sketch != null)
                             sketchesToDelete.Add(sketch);

                        pline.Select2(true, 0);
                    }
                    
                    // EditDelete acts on the current selection, so each deletion pass is followed
                    // by ClearSelection2 before the next selection starts.
                    doc.EditDelete();
                    
                    doc.ClearSelection2(true);
                    
                    //delete profile sketches of material splits
                    foreach (var sketch in sketchesToDelete)
                        ((SolidWorks.Interop.sldworks.Feature)sketch).Select2(true, 0);

                    doc.EditDelete();

                    doc.ClearSelection2(true);
                    
                    //delete bend areas
                    var bendFeatures = RigidFlexDocFeatures.GetBendFeatures(doc);
                    // Bends are suppressed and the whole model rebuilt before DeleteBends is
                    // called on the document.
                    foreach(var bendFeature in bendFeatures)
                        bendFeature.SetSuppression( (int)SolidWorks.Interop.swconst.swFeatureSuppressionAction_e.swSuppressFeature);
                    
                    doc.Rebuild((int)SolidWorks.Interop.swconst.swRebuildOptions_e.swRebuildAll);
                    
                    RigidFlexDocFeatures.DeleteBends(doc);

                    //delete mates
                    foreach (var feature in features)
                    {
                        var featureName = feature.Name;
                        // Mate reference geometry is recognized by prefix plus region-name suffix.
                        // For example, a feature named Plane_MatePlanes_ followed by a key of
                        // RegionParts20 is selected.
                        if ((featureName.StartsWith("CoordSystem_MateVertex1_") ||
                             featureName.StartsWith("CoordSystem_MateVertex2_") ||
                             featureName.StartsWith("Plane_MatePlanes_")) &&
                            boardContext.MultiRegionContext.RegionParts20.Keys.Any(r => featureName.EndsWith(r))
                        )
                        {
                            // The first match is selected with Append false, replacing any
                            // selection, and each later match appends. The flag is reset for each
                            // document.
                            feature.Select2(firstFlexRegionProcessed, 0);
                            firstFlexRegionProcessed = true;
                        }
                    }

                    doc.EditDelete();
                    
                    doc.ClearSelection2(true);
                }
            }
        }

        /// <summary>
        /// Builds a region part for each listed region using the cached layer names. It then
        /// refreshes the assembly, the context and regionObjects once for the whole batch, without
        /// a ScopesLogger scope.
        /// </summary>
        private void ApplyAddedRegionsChanges(List<BoardRegion> shapeChangedRegions, Dictionary<string, string> cachedLayersByRegion)
        {
            foreach (var region in shapeChangedRegions)
            {
                CreateRegionRF20(region, cachedLayersByRegion);
            }
            
            EditMainAssembly();

            boardContext.MultiRegionContext.Initialize();

            regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();
        }
        
        /// <summary>
        /// Reshapes the outline sketch of each region's part to the region's new shape. The smart
        /// modification service diffs the sketch's current outline, wrapped as a one-shape
        /// ComplexShape, against region.Shape and applies edits through a SketchChangesApplicator.
        /// When it returns false, UpdateSketchShape is used instead. Regions without a part are
        /// skipped.
        /// </summary>
        private void ApplyRegionsShapeChanges(List<BoardRegion> shapeChangedRegions)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                foreach(var region in shapeChangedRegions)
                {
                    if (boardContext.MultiRegionContext.RegionParts20.TryGetValue(region.Name, out SolidWorks.Interop.sldworks.Component2 regionPart))
                    {
                        var regionPath = regionPart.GetPathName();
                    
                        SwHostingService.SwHostApp.ActivateDocSilent(regionPath);
                        try
                        {
                            var regionDoc = regionPart.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2;
                        
                            var regionSketch = RigidFlexDocFeatures.GetBoardSketch(regionDoc);
                            regionDoc.ClearSelection2(true);

                            // needSelect exists only as the ref argument of the fallback; its
                            // value is not read afterwards.
                            bool needSelect = false;
                            if(!sketchSmartModificationService.
                                   ModifySketch(regionSketch,
                                                new ComplexShape() {Shapes = new GeometricShape[] {SwShapeFactory.GetBoardSketchShape(regionSketch)}},
                                                region.Shape,
                                                new SketchChangesApplicator(regionDoc, errorHandlingService)))
                            {
                                SwSketchFactory.UpdateSketchShape(regionDoc, regionSketch, region.Shape, ref needSelect);
                            }
                        }
                        finally
                        {
                            SwHostingService.SwHostApp.CloseDoc(regionPath);
                        }
                        
                    }
                }

                EditMainAssembly();

                boardContext.MultiRegionContext.Initialize();

                regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();
            }
        }
        
        /// <summary>
        /// Decides which regions need a shape update. For RF20 designs, each change's new object is
        /// taken as is, or null when it is not a BoardRegion. Otherwise a list is built only when
        /// the board outline changed. In that case, regions read from the board data are compared
        /// with the keys of regions, and the first item of each difference is kept. If neither
        /// condition holds, the result is empty.
        /// </summary>
        private List<BoardRegion> GetRegionsToChangeShape(IEnumerable<DesignChangeItem> regionsShapeChanges,
                                                          bool hasBoardOutlineShapeChange,
                                                          Dictionary<BoardRegion, ComplexShape> regions)
        {
            var shapeChangedRegions = new List<BoardRegion>();

            if (boardContext.BoardData.IsRF20Design)
            {
                shapeChangedRegions.AddRange(regionsShapeChanges.Select(c => c.NewObject as BoardRegion));
            }
            else if (hasBoardOutlineShapeChange)
            {
                var oldRegions = RegionHelper.GetRegionsShapesRF20(boardContext.BoardData, errorHandlingService);
                var regionsDelta = ChangeDetectionHelper.CompareRegionsShapes(oldRegions.Keys.ToList(),
                                                                              regions.Keys.ToList(),
                                                                              designShapeService);
                shapeChangedRegions.AddRange(regionsDelta.Select(x => x.Item1));
            }

            return shapeChangedRegions;
        }
        
        /// <summary>
        /// Wraps the clearing of all RF20 multi-region entities in a logging scope and passes the
        /// layer map through.
        /// </summary>
        private void RecreateAllMultiRegionBoard(Dictionary<string, string> copperLayersByRegion)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                ClearRF20MultiRegionEntities(boardContext, copperLayersByRegion);
            }
        }

        /// <summary>
        /// Maps a region name to the name of a PLine feature in that region's flex part. Only flex
        /// parts that are also values of RegionParts20 are scanned, and the region name is the
        /// first key whose value is that part. Each PLine overwrites the previous entry. For
        /// example, features PLine A then PLine B in region R give R -&gt; B.
        /// </summary>
        private Dictionary<string, string> GetOrderedSplitLineFeaturesNamesByRegions(IEnumerable<RegionObjectInfo> boardRegionsObjects)
        {
            Dictionary<string, string> isSplitLineFeatureExist = new Dictionary<string, string>();
            foreach (var flexPart in boardContext.MultiRegionContext.FlexRegionParts20)
            {
                if (boardContext.MultiRegionContext.RegionParts20.ContainsValue(flexPart))
                {
                    var region = boardContext.MultiRegionContext.RegionParts20.First(r => r.Value == flexPart);
                    foreach (var feature in SwDocFeatures.GetDocumentFeatures(flexPart.GetModelDoc2() as SolidWorks.Interop.sldworks.ModelDoc2))
                    {
                        if (feature.GetTypeName2() == "PLine")
                            isSplitLineFeatureExist[region.Key] = feature.Name;
                    }
                }
            }

            return isSplitLineFeatureExist;
        }

        /// <summary>
        /// Rebuilds bends for regions touched by added or removed bend lines. First, each affected
        /// region with a part has all bend features suppressed and deleted, and its name is
        /// recorded once. Next, each recorded region's part is opened and its bends are recreated
        /// from the region tree. They are moved ahead of the split-line feature if one exists, and
        /// the part is saved. Last, bend lines from GetRemoveSingleChangesBends are deleted from
        /// each affected region's part.
        /// </summary>
        private void ApplyAddRemoveBendingChanges(List<DesignChangeItem> bendsLinesChanges, HashSet<string> regionsToAddBending)
        {
            IEnumerable<DesignChangeItem> addBendsChanges =
                bendsLinesChanges.Where(x => x.ChangeType == DataChangeType.Add);
            IEnumerable<DesignChangeItem> removeBendsChanges =
                bendsLinesChanges.Where(x => x.ChangeType == DataChangeType.Remove);

            IEnumerable<RegionObjectInfo> boardRegionsObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext);
            Dictionary<string, string> isSplitLineFeatureExist2 =
                GetOrderedSplitLineFeaturesNamesByRegions(boardRegionsObjects);

            List<string> updatedBoardRegionNames = new List<string>();

            foreach (DesignChangeItem removeBendLine in addBendsChanges.Concat(removeBendsChanges))
            {
                // The line comes from OldObject when set and otherwise from NewObject, so both
                // removals and additions supply one.
                var bendLine = (removeBendLine.OldObject != null)
                    ? removeBendLine.OldObject as BendingLine
                    : removeBendLine.NewObject as BendingLine;
                foreach (var regionName in bendLine.AffectedRegions)
                {
                    var foundRegion = boardRegionsObjects.FirstOrDefault(r => r.BoardRegion.Name == regionName);
                    if (foundRegion != null)
                    {
                        var docBendFeatures = RigidFlexDocFeatures.GetBendFeatures(foundRegion.RegionPart);
                        foreach (var docBendFeature in docBendFeatures)
                            docBendFeature.SetSuppression((int) SolidWorks.Interop.swconst.swFeatureSuppressionAction_e
                                                              .swSuppressFeature);

                        RigidFlexDocFeatures.DeleteBends(foundRegion.RegionPart);

                        // The Contains check keeps each region once even when several bend lines
                        // affect it.
                        if (!updatedBoardRegionNames.Contains(regionName))
                            updatedBoardRegionNames.Add(regionName);
                    }
                }
            }

            //Add bend
            var regionsTree = MultiRegionUtils.GetFlattenRegionTree(boardContext.BoardData);
            HashSet<string> addedBendsRegions = new HashSet<string>();

            // regionObjects is refreshed after the deletions and passed to AddBendRf20. The
            // lookups below still use boardRegionsObjects read at the start.
            regionObjects = SwToPcbExporter.GetRegionsInfoRF20(boardContext).ToList();
            foreach (var regionToAddBend in updatedBoardRegionNames)
            {
                var foundRegion = boardRegionsObjects.FirstOrDefault(r => r.BoardRegion.Name == regionToAddBend);
                var regionPath = foundRegion.RegionPart.GetPathName();
                SwHostingService.SwHostApp.ActivateDocSilent(regionPath);
                try
                {
                    if (!addedBendsRegions.Contains(regionToAddBend))
                    {
                        var regionIfo = regionsTree.FirstOrDefault(x => x.BoardRegion.Name == regionToAddBend);
                        if (foundRegion == null)
                        {
                            continue;
                        }

                        BendingImporter.AddBendRf20(boardContext,
                            regionObjects,
                            regionIfo,
                            regionToAddBend,
                            boardGeometryService);

                        addedBendsRegions.Add(regionToAddBend);

                        // When the region has a split-line feature, the new bends are suppressed,
                        // each is reordered to sit before that feature, and then all are
                        // unsuppressed.
                        if (isSplitLineFeatureExist2.TryGetValue(regionToAddBend, out string splitArea))
                        {
                            var docBendFeatures =
                                RigidFlexDocFeatures.GetBendFeatures(foundRegion.RegionPart).Reverse();
                            foreach (var docBendFeature in docBendFeatures)
                                docBendFeature.SetSuppression((int) SolidWorks.Interop.swconst
                                                                  .swFeatureSuppressionAction_e.swSuppressFeature);
                            foreach (var docBendFeature in docBendFeatures)
                                foundRegion.RegionPart.Extension.ReorderFeature(docBendFeature.Name, splitArea,
                                    (int) SolidWorks.Interop.swconst.swMoveLocation_e.swMoveBefore);
                            foreach (var docBendFeature in docBendFeatures)
                                docBendFeature.SetSuppression((int) SolidWorks.Interop.swconst.swFeatureSuppressionAction_e.swUnSuppressFeature);
                        }

                        // Saving happens before the finally block closes the document, so the
                        // recreated bends are written to the part.
                        foundRegion.RegionPart.Save();
                    }
                }
                finally
                {
                    SwHostingService.SwHostApp.CloseDoc(regionPath);
                }
            }

            //Remove bend
            foreach (var removeBendLine in GetRemoveSingleChangesBends(addBendsChanges, removeBendsChanges))
            {
                // This pass edits parts through RegionPart without activating their documents and
                // reads the bend line only from OldObject.
                var bendLine = removeBendLine.OldObject as BendingLine;
                foreach (var regionName in bendLine.AffectedRegions)
                {
                    var foundRegion = boardRegionsObjects.FirstOrDefault(r => r.BoardRegion.Name == regionName);
                    if (foundRegion != null)
                    {
                        RigidFlexDocFeatures.DeleteBend(foundRegion.RegionPart, bendLine);
                    }
                }
            }
        }
    }
}
