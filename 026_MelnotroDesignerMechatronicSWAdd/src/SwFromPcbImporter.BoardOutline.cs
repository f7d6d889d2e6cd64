/*
 * Brings a SolidWorks board part in line with the board outline from the PCB data, and places that
 * part in the board assembly. ApplyBoardOutlineChange reuses the existing outline part or creates
 * one. It then either edits the single extrusion in place or builds the single-region or
 * multiregion body with CreateSingleRegionBoard or CreateMultiregionBoard, and saves the part.
 * Next it activates the assembly, finds or adds the component, colours and saves the part again,
 * and finally compares the outline read back from the model with the PCB outline. These methods
 * share boardContext, processType, boardOutlineChangeItems, regionObjects and
 * changeBoardOutlineThickness. The part must be saved before the assembly adds it as a component,
 * because the component is loaded from that saved path.
 */
using System.IO;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.SmartSketches;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using Feature = SolidWorks.Interop.sldworks.Feature;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{

    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Returns false only when the reused or newly created part is not a ModelDoc2; every other
        /// path ends in true, even when body creation logged an error.
        /// </summary>
        private bool ApplyBoardOutlineChange()
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // Starts true when the context already holds an outline part, but a switch between
                // one-region and multiregion layouts resets it to false so that the body is
                // rebuilt from scratch.
                bool alreadyExists = boardContext.BoardOutlinePart != null;
                var part = alreadyExists
                    ? boardContext.BoardOutlinePart
                    : SwParts.CreateAndOpenNewPart();

                if (!(part is ModelDoc2 partModelDoc))
                {
                    log.Debug($"Board part is not found");
                    return false;
                }

                // Перенос колбэков обработки выделения на новую часть борды
                var oldPath = partModelDoc.GetPathName();
                // A newly created part has no path yet, so this block only runs for a part that
                // was saved before.
                if (!string.IsNullOrEmpty(oldPath))
                {
                    var oldBoardModelDoc = SwHostingService.SwHostApp.DocumentByName(oldPath);

                    // If the saved part is not loaded as a ModelDoc, it is first opened silently
                    // so that it can then be activated by path.
                    if (!(oldBoardModelDoc?.UnsafeObject is ModelDoc))
                    {
                        // требуется для организации перемещения обработчиков (onsafto, ondestroy) в специальную зону хранения
                        SwHostingService.SwHostApp.OpenDoc(oldPath, (int)swDocumentTypes_e.swDocPART, (int)swOpenDocOptions_e.swOpenDocOptions_Silent, string.Empty);
                    }
                    SwHostingService.SwHostApp.ActivateDoc(oldPath, false);
                }

                // A new part gets a name generated from the assembly, and an existing part keeps
                // its file name, so the save below overwrites the same file.
                string boardFileName = string.IsNullOrEmpty(oldPath)
                    ? SwComponents.GenerateBoardOutlineName((ModelDoc2)boardContext.Assembly)
                    : Path.GetFileName(oldPath);

                log.Debug($"Prerforming {processType} for '{boardFileName}'");

                // All edits to the part run with graphics updates suspended on partModelDoc.
                SwHostingService.ExecuteWithoutSwGraphicsUpdate(() =>
                {
                    if (alreadyExists)
                    {
                        // Only a change in region count is handled here: the old items are
                        // cleared, and creation in the else branch below then rebuilds the body.
                        switch (processType)
                        {
                            case ProcessType.UpdateOneToMultiRegional:
                                {
                                    RigidFlexHelper.ClearOneRegionBoardPartItems(part, boardContext);
                                    alreadyExists = false; // в частях создание мультизонального контура равносильно созданию заново, и мы это устроим
                                    break;
                                }
                            case ProcessType.UpdateMultiToOneRegional:
                                {
                                    RigidFlexHelper.ClearMultiRegionBoardPartItems(part, true);
                                    alreadyExists = false; // в частях создание однозонального контура равносильно созданию заново, и мы это устроим
                                    break;
                                }
                        }
                    }
                    if (alreadyExists)
                    {
                        // The change details are matched by substring, so an item whose details
                        // contain both "Shape" and "Thickness" sets both flags.
                        bool changeBoardOutlineShape = boardOutlineChangeItems
                            .Where(b => b.BoardOutlineChangeDetails.Contains("Shape")).Any();
                        changeBoardOutlineThickness = boardOutlineChangeItems
                            .Where(b => b.BoardOutlineChangeDetails.Contains("Thickness")).Any();
                        switch (processType)
                        {
                            case ProcessType.UpdateOneRegional:
                                {
                                    // The thickness is also rewritten when
                                    // forceBoardCoreThicknessUpdate is set, even if no change item
                                    // mentions thickness.
                                    ModifySingleBoardExtrusionFeature(partModelDoc, boardContext.BoardData.BoardOutline, changeBoardOutlineShape, changeBoardOutlineThickness || forceBoardCoreThicknessUpdate);
                                    break;
                                }
                            case ProcessType.UpdateMultiregional:
                                {
                                    // A multiregion update does not edit features in place: it
                                    // clears the region items and creates them again, and then
                                    // forces the thickness flag.
                                    RigidFlexHelper.ClearMultiRegionBoardPartItems(part, false);
                                    regionObjects = CreateMultiregionBoard(part, boardContext, log);
                                    changeBoardOutlineThickness = true; // слой меди мог поменять толщину без толщин зоны
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // nowMultiregional chooses the target layout for a new or reset part.
                        if (!nowMultiregional)
                        {
                            CreateSingleRegionBoard(part);
                        }
                        else
                        {
                            regionObjects = CreateMultiregionBoard(part, boardContext, log);
                        }
                    }

                    // Tags the part with the "PCB Outline" custom property set to the string form
                    // of true.
                    SwDocumentService.SetDocumentCustomProperty(partModelDoc, "PCB Outline", bool.TrueString);

                    // The part is saved before the assembly is activated so that AddComponent5
                    // below can load it from its saved path in the board folder.
                    partModelDoc.SaveAs(Path.Combine(boardContext.BoardFolderPath, boardFileName));

                    // The context and the component storage now point at this part, but the
                    // assembly lookup after activation can replace these references.
                    boardContext.BoardOutlinePart = part;
                    serializedComponentsStorage.Part = partModelDoc;
                }, partModelDoc);

                AssemblyDoc assembly = boardContext.Assembly;
                var assemblyDoc = (ModelDoc2)assembly;
                // The assembly has to be the active document before components can be found in it
                // or added to it.
                SwHostingService.SwHostApp.ActivateDoc(assemblyDoc.GetPathName(), false);


                // The lookup overwrites BoardOutlinePart; if no component is found, both values
                // are whatever the lookup returns, and the null check below then adds the
                // component.
                SwComponents.TryFindBoardOutlinePart(boardContext.Assembly, out Component2 boardOutlineComponent, out PartDoc outlinePart);
                boardContext.BoardOutlineComponent = boardOutlineComponent;
                boardContext.BoardOutlinePart = outlinePart;

                SwHostingService.ExecuteWithoutSwGraphicsUpdate(() =>
                {
                    if (boardContext.BoardOutlineComponent == null)
                    {
                        // Inserts the part from the path it was saved to above, using the
                        // currently selected configuration.
                        boardContext.BoardOutlineComponent = boardContext.Assembly.AddComponent5(Path.Combine(boardContext.BoardFolderPath, boardFileName), (int)swAddComponentConfigOptions_e.swAddComponentConfigOptions_CurrentSelectedConfig, "", false, "", -1, -1, -1);
                        boardContext.BoardOutlinePart = SwComponents.EnsureComponentResolved(boardContext.BoardOutlineComponent, true) as PartDoc; //NOTE: if we don't ensure resolution, boardContext.BoardOutlinePart can stay null for unresolved virtual parts until the next time SW interacts with it
                    }
                    // The colour is set before the second SaveAs, so the material values are
                    // stored in the part file.
                    SetBoardPartColor();
                    partModelDoc.SaveAs(Path.Combine(boardContext.BoardFolderPath, boardFileName));
                    if (boardContext.BoardOutlineComponent != null)
                    {
                        // Sets the component's transform to SwTransform.EmptyMathTransform, so the
                        // outline component does not keep a moved placement.
                        boardContext.BoardOutlineComponent.Transform2 = SwTransform.EmptyMathTransform;
                    }
                }, assemblyDoc);

                // The board assembly wrapper is built only once per context, after the
                // multi-region context has been initialized with null.
                if (boardContext.SwBoard == null)
                {
                    boardContext.MultiRegionContext.Initialize(null);
                    boardContext.SwBoard = new SwBoardAssembly(boardContext);
                }

                // Outline recomputation and comparison are skipped when some change item is a
                // deletion; for other changes a corrected outline raises a warning.
                if (!boardOutlineChangeItems.Any(b => b.ChangeType == DataChangeType.Deleted))
                {
                    ComplexShape newBoardOutline = null;
                    if (isMultiRegion)
                    {
                        newBoardOutline = RegionsExporter.GetMultiRegionBoardOutline(boardContext, out _, out var shapesByRegions, out _);
                        // Region objects whose BoardRegion has no shape get the shape of the
                        // exported region with the same name, or null when no name matches.
                        if (newBoardOutline != null && shapesByRegions != null && (regionObjects?.Any(r => r.BoardRegion.Shape == null) ?? false))
                        {
                            foreach (BoardRegion region in regionObjects.Where(r => r.BoardRegion.Shape == null).Select(r => r.BoardRegion))
                                region.Shape = shapesByRegions.Keys.FirstOrDefault(x => x.Name == region.Name)?.Shape;
                        }
                    }
                    else
                    {
                        // In the single-region case the outline is read back from the outline part
                        // within the assembly.
                        newBoardOutline
                            = SwToPcbExporter.GetSingleRegionBoardOutline(boardContext.Assembly, boardContext.BoardOutlinePart,
                                errorHandlingService, out _);
                    }

                    if (newBoardOutline != null)
                    {
                        // Only logs a warning when the model outline differs from the PCB outline;
                        // the PCB data itself is left unchanged.
                        if (!ShapeComparisonUtility.Equal(boardContext.BoardData.BoardOutline, newBoardOutline, designShapeService))
                        {
                            MechatronicAddin.ErrorHandlingService.LogWarning(LocalizedStrings.MessageBoardOutlineWasCorrected);
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Builds one extrusion named "Board" from the PCB outline. When copper collaboration is
        /// on, the copper and solder layers are left out of it, and the part records whether solder
        /// mask is included.
        /// </summary>
        private void CreateSingleRegionBoard(PartDoc part)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                log.Debug("Adding single board extrusion");
                var partModelDoc = (ModelDoc2)part;
                int startOffset = 0;
                int thickness = boardContext.BoardData.BoardThickness;
                bool boardIncludesSolderMask = true;

                if (settingselneTra.EnableCopperCollaboration)
                {
                    log.Debug("Copper collaboration is enabled, exclude solder and copper thicknesses.");
                    CopperLayerUtils.GetCollaborationLayersThickness(
                        boardContext.BoardData.CopperLayers, out int topCopper, out int bottomCopper,
                        out int topSolder, out int bottomSolder);

                    // Example: with board thickness 1600, copper 35 on each side and solder 20 on
                    // each side, startOffset is 40 and thickness is 1600 - 35 - 35 - 20 - 20 =
                    // 1490.
                    startOffset = topSolder + bottomSolder;
                    thickness = boardContext.BoardData.BoardThickness
                                - topCopper - bottomCopper - topSolder - bottomSolder;
                    boardIncludesSolderMask = false;
                }

                // Добавляем высоту контура борды как временный Extrude 
                Feature boardTopLevelFeature =
                    SwParts.AddExtrusionToPart(
                        partModelDoc,
                        boardContext.BoardData.BoardOutline,
                        startOffset,
                        thickness, out _);

                // On failure the error is logged, and neither the solder flag nor the face markers
                // are set.
                if (boardTopLevelFeature == null)
                {
                    errorHandlingService.LogError(LocalizedStrings.CannotCreateBoardBody);
                    return;
                }

                boardTopLevelFeature.Name = "Board";

                //Расставляем маркеры для top и bottom граней
                partModelDoc.SetBoardIncludesSolder(boardIncludesSolderMask);
                log.Trace("Mark top and bottom faces for board extrusion");
                // Passes false here, while the multiregion path passes true for its region and
                // split line features.
                MarkTopBottomFaces(partModelDoc,
                    boardTopLevelFeature, false);
            }
        }
        /// <summary>
        /// Returns the region objects from RigidFlexHelper even when no region extrusion features
        /// are found; in that case only an error is logged and no faces are marked.
        /// </summary>
        private List<RegionObjectInfo> CreateMultiregionBoard(PartDoc part, SwBoardContext boardContext, ScopesLogger log = null)
        {
            List<RegionObjectInfo> regionObjects = RigidFlexHelper.CreateMultiregionBoard(part, boardContext);

            var regionFeatures = RigidFlexDocFeatures.GetRegionExtrusionFeatures((ModelDoc2)part);
            if (!regionFeatures.Any())
            {
                errorHandlingService.LogError(LocalizedStrings.CannotCreateBoardBody);
                return regionObjects;
            }

            log?.Trace("Mark top and bottom faces for region extrusions and split line features");
            foreach (var region in regionFeatures)
            {
                MarkTopBottomFaces((ModelDoc2)part, region, true);
            }

            // Split line features get top and bottom markers too, in the same way as the region
            // extrusions.
            var splitLineFeatures = RigidFlexDocFeatures.GetSpliLineFeatures((ModelDoc2)part);
            foreach (var splitLineFeature in splitLineFeatures)
            {
                MarkTopBottomFaces((ModelDoc2)part, splitLineFeature, true);
            }

            return regionObjects;
        }
        /// <summary>
        /// Colours only a single-region part; for multiregion boards, or when the part is not a
        /// ModelDoc2, it does nothing.
        /// </summary>
        private void SetBoardPartColor()
        {
            if (nowMultiregional || !(boardContext.BoardOutlinePart is ModelDoc2 partModelDoc))
                return;

            // The core colour is used when it is set, and the general board colour otherwise.
            var RGBColor = boardContext.BoardData.BoardCoreColor ?? boardContext.BoardData.BoardColor;
            var alpha = 1.0f;

            // With alpha 1.0 the value passed at this position is 1 - alpha = 0.
            var materialValues = SwMaterialUtil.MaterialPropertyValuesToArray(RGBColor, 1, 1, 0.01, 0.01, 1 - alpha, 0);
            partModelDoc.MaterialPropertyValues = materialValues;
        }

        //NOTE: used only for one region boards, we can access sketch here directly
        private void RevalidateSingleRegionSketch(Sketch sketch, ModelDoc2 modelDoc, GeometricShape shape, ref bool skippedGraphics)
        {
            //NOTE: it is necessary to obtain copy of the sketch regions because it is dynamic object and calling any API can alter original sketch
            var sketchRegionsArray = (object[])sketch.GetSketchRegions();
            // Only the outer loop of the first sketch region is compared with the target shape,
            // using a tolerance argument of 100; on a match the sketch is kept as it is.
            if (sketchRegionsArray != null && sketchRegionsArray.Any())
            {
                var region = new SwShapeFactory.RegionDescription((SketchRegion)sketchRegionsArray.First());
                GeometricShape regionShape = SwShapeFactory.GetSketchShape(region.OuterLoop.GetEdges());
                if (ShapeComparisonUtility.Equal(regionShape, shape, designShapeService, 100)) return;
            }
            // A mismatch or an empty region list leads to a full rebuild: every sketch segment is
            // deleted, and the sketch is drawn again from the shape.
            var feature = (Feature)sketch;
            errorHandlingService.Logger.Warn($"Sketch {feature.Name} differs from original shape and has been rebuilt.");

            //NOTE: workaround to allow deleting of sketch
            modelDoc.Rebuild((int)swRebuildOptions_e.swRebuildAll);

            foreach (SketchSegment s in ((object[])sketch.GetSketchSegments()).Cast<SketchSegment>())
                s.Select(false);

            //NOTE: remember to clear selection afterwards or further features will be placed in the body of our sketch
            modelDoc.EditDelete();
            modelDoc.ClearSelection();

            // The sketch is redrawn with no split lines; the skippedGraphics flag is passed back
            // to the caller.
            SwSketchFactory.CreateOrUpdateBoardSketch(
                modelDoc, sketch, shape,
                new List<SplitLine>(), 0,
                out _, ref skippedGraphics, out _);
        }

        /// <summary>
        /// Edits the existing "Board" extrusion in place. The outline sketch is changed only when
        /// chageBoardOutlineShape is set. The depth and start offset are rewritten when the
        /// thickness changed or the stored solder flag no longer matches the collaboration setting.
        /// </summary>
        private void ModifySingleBoardExtrusionFeature(ModelDoc2 modelDoc, GeometricShape shape, bool chageBoardOutlineShape, bool changeBoardOutlineThickness)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                Feature boardExtrusionFeature = SwDocFeatures.GetBoardExtrusionFeature(modelDoc);
                Sketch boardSketch = (Sketch)SwDocFeatures.GetSketchSubFeature(boardExtrusionFeature)
                    .GetSpecificFeature();

                if (chageBoardOutlineShape)
                {
                    var currentShape = new ComplexShape()
                    {
                        Shapes = new[] { SwShapeFactory.GetBoardSketchShape(boardSketch) }
                    };
                    // A smart sketch edit is tried first; when it returns false, the whole outline
                    // sketch is modified through SwSketchFactory.
                    if (!sketchSmartModificationService.ModifySketch(boardSketch, currentShape, shape as ComplexShape, new SketchChangesApplicator(modelDoc, errorHandlingService)))
                    {
                        bool skippedGraphics = false;
                        SwSketchFactory.ModifyBoardOutlineSketch(boardContext, boardSketch, shape, modelDoc,
                            boardGeometryService, this.designShapeService, ref skippedGraphics);
                        if (skippedGraphics)
                        {
                            MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageMicroSegmentsFixed, ((Feature)boardSketch)?.Name));
                        }
                    }

                    // The sketch is checked again after either edit path, and a mismatch rebuilds
                    // it from the shape.
                    var graphicsSkipped = false;
                    RevalidateSingleRegionSketch(boardSketch, modelDoc, shape, ref graphicsSkipped);
                    if (graphicsSkipped)
                    {
                        MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageMicroSegmentsFixed, ((Feature)boardSketch)?.Name));
                    }
                }
                bool includesSolderMask = modelDoc.GetBoardIncludesSolder();
                // Equality means a mismatch: with collaboration on, the body should exclude solder
                // mask (flag false), and with it off it should include it (flag true). So a true
                // flag with collaboration on, or a false flag with it off, forces a redefinition.
                if (changeBoardOutlineThickness || settingselneTra.EnableCopperCollaboration == includesSolderMask)
                {
                    int startOffset = 0;
                    int thickness = boardContext.BoardData.BoardThickness;
                    bool boardIncludesSolderMask = true;

                    if (settingselneTra.EnableCopperCollaboration)
                    {
                        log.Trace("Copper collaboration is enabled, exclude solder and copper thicknesses.");
                        CopperLayerUtils.GetCollaborationLayersThickness(
                            boardContext.BoardData.CopperLayers, out int topCopper, out int bottomCopper,
                            out int topSolder, out int bottomSolder);

                        startOffset = topSolder + bottomSolder;
                        thickness = boardContext.BoardData.BoardThickness
                                    - topCopper - bottomCopper - topSolder - bottomSolder;
                        boardIncludesSolderMask = false;
                    }
                    // The PCB values are converted to SolidWorks units before they are written to
                    // the extrusion definition.
                    double swStartOffset = SwUnitConverter.PcbToSw(startOffset);
                    double swThickness = SwUnitConverter.PcbToSw(thickness);

                    var definition = (ExtrudeFeatureData2)boardExtrusionFeature.GetDefinition();
                    // The depth and start offset are written to the fetched definition;
                    // ModifyDefinition then applies it to the feature.
                    definition.SetDepth(true, swThickness);
                    definition.FromOffsetDistance = swStartOffset;
                    boardExtrusionFeature.ModifyDefinition(definition, modelDoc, null);
                    modelDoc.SetBoardIncludesSolder(boardIncludesSolderMask);
                }
            }
        }
        /// <summary>
        /// Returns null when there is no assembly; RF20 boards use their own collector, whose
        /// result is converted to a list.
        /// </summary>
        private List<SwAssemblyComponent> CollectSwAssemblyComponents()
        {
            if (boardContext.Assembly == null)
            {
                return null;
            }
            if (!boardContext.MultiRegionContext.IsRF20Board)
            {
                return ComponentAssemblies.CollectSwAssemblyComponents(boardContext.Assembly, serializedComponentsStorage);
            }
            return ComponentAssemblies.CollectSwAssemblyComponentsRF20(boardContext.Assembly, serializedComponentsStorage).ToList();
        }
    }
}
