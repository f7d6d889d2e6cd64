/*
 * Builds the copper that runs between board layers in the CAD assembly: plated-hole barrels and
 * revolved counter-hole copper go in one part, vias are handed to CreateInterLayerVias, and vias
 * also become cuts through the copper layers. UpdateCopperLayers drives the process. It first
 * updates decals and 3D models, then stops early for RF20 or multi-region boards. Otherwise it
 * uses the collaboration settings, a server feature flag and the detected changes to decide
 * whether to remove and rebuild interlayer geometry. CreateInterlayerCopper fills and inserts a
 * sub-assembly, and CutViasFromAllLayers adds suppressed cuts. All of them share boardContext and
 * report through progressData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SldWrks = SolidWorks.Interop.sldworks;
using LogEntry = Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using SwConst = SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        /// <summary>
        /// Builds one copper part inside subAssembly. Plated holes without counters become a single
        /// extrusion through the outer copper Z range, and each counter hole is revolved from its
        /// own sketch. The geometry is built in the callback passed to ProccedNewCopperPart,
        /// together with the part path, the identifier and a transform. Nothing is built when the
        /// copper range thickness truncates to zero.
        /// </summary>
        private void CreateInterLayerHoles(SldWrks.AssemblyDoc subAssembly, IEnumerable<BoardHole> plattedHoles, IEnumerable<BoardHole> counterHoles, string assemblyName)
        {
            // The identifier is used as the part file name, the extrusion's feature name and the
            // key in the error message.
            var copperBodyIdentifier =
                string.Format(DesignConstants.InterLayerName + "_" + assemblyName);
            var coppersPartPath = Path.Combine(boardContext.BoardFolderPath, copperBodyIdentifier + ".sldprt");

            var partDoc = RetrievePart(coppersPartPath);
            var sldPart = partDoc as SldWrks.ModelDoc2;

            var copperZRange = ShapeUtils.GetTopBottomCopperLayersZRange(boardContext.BoardData);

            // The int cast truncates, so a range thinner than one PCB unit counts as zero. Only an
            // error is logged, and no part content is created.
            if (((int)copperZRange.Thickness) == 0)
            {
                errorHandlingService.LogError(
                    String.Format(LocalizedStrings.MessageUnableBuildCopperLayer, copperBodyIdentifier), null,
                     LogEntry.LogType.Common);
                return;
            }

            int layerOffset;
            int coreTopZ;
            int coreBottomZ;
            int interLayerBottomZ;
            CopperLayerUtils.GetCollaborationLayersThickness(boardContext.BoardData.CopperLayers, out layerOffset,
              out coreTopZ, out coreBottomZ, out interLayerBottomZ);
            // For example, board 1600, layerOffset 35 and coreBottomZ 35 give a core thickness of
            // 1530 PCB units for the counter-hole profiles.
            var coreThickness = boardContext.BoardData.BoardThickness - layerOffset - coreBottomZ;
            // Translating by the negated bottom copper Z puts ZBottom at the part origin. For
            // example, ZBottom 35 gives the board point (0, 0, -35), so extrusions that start at 0
            // begin at the bottom copper.
            var boardCenterTransform = SwTransform.GetSWMatrixTransformFromBoardPoint(
                new BoardPoint(0, 0, -(int)copperZRange.ZBottom));
            ProccedNewCopperPart(subAssembly, partDoc, () =>
            {
                int i;
                // All non-counter holes share one sketch and one extrusion of the full copper
                // thickness. An empty sequence skips this step, so no empty sketch is made.
                if (plattedHoles.Any())
                {

                    var plattedHolesSketchName =
                        SwSketchFactory.GenerateSketchNonConnectedHoles(sldPart, plattedHoles);
                    var holesFeature = SwParts.AddExtrusionToPartBySketchId(sldPart, plattedHolesSketchName, 0,
                        SwUnitConverter.PcbToSw(((int)copperZRange.Thickness)));
                    RenameCopperFeature(holesFeature, copperBodyIdentifier);
                }
                // i numbers the per-hole reference planes. It is incremented before any skip, so
                // plane names stay distinct even when a hole is dropped.
                i = 0;
                foreach (var counterHole in counterHoles)
                {
                    // Clearing first matters because Select2 below appends. Without it, leftovers
                    // from the previous iteration would be selected along with the new plane when
                    // the sketch is inserted.
                    sldPart.ClearSelection2(true);
                    const double revolveAngle = 2 * Math.PI;
                    var x = SwUnitConverter.PcbToSw(counterHole.Location.X);
                    var y = SwUnitConverter.PcbToSw(counterHole.Location.Y);
                    var sketchZ = 0;
                    // The plane is created for sldPart and receives the hole's Y coordinate
                    // converted to SW units.
                    var topPlane = (SldWrks.Feature)ComponentAssemblies.CreateRefPlaneByType(
                       subAssembly,
                       $"PlaneForCounterHoleSketch_{++i}",
                       y,
                       errorHandlingService,
                       RefPlaneType.TopRefPlane,
                       partModelDoc: sldPart);
                    var boardHoleProfile = counterHole.GetProfileForRevolve(coreThickness, coreBottomZ, 10000);
                    // A missing plane or a failed selection logs the hole's designator and skips
                    // only that hole. The loop goes on with the next counter hole.
                    if (topPlane == null || !topPlane.Select2(true, 1))
                    {
                        errorHandlingService.Logger.Error(
                            "Can not add Top plane to insert coppers sketch for counter hole to revolve: " +
                            counterHole.Designator + ". Hole skipped.");
                        continue;
                    }
                    var skMngr = sldPart.SketchManager;
                    // InsertSketch opens a sketch on the selected plane. A null active sketch is
                    // treated as failure for this hole.
                    skMngr.InsertSketch(false);
                    SldWrks.Sketch holeSketch = (SldWrks.Sketch)sldPart.GetActiveSketch2();
                    if (holeSketch == null)
                    {
                        errorHandlingService.Logger.Error("Can not insert copper sketch for counter hole to revolve: " +
                                                          counterHole.Designator + ". Hole skipped.");
                        continue;
                    }

                    sldPart.ClearSelection2(true);
                    var converter = new Func<BoardPoint, System.Windows.Point>(p => SwSketchFactory.ToPoint(p));
                    var sketchPoints = boardHoleProfile.Points.Select(converter).ToList();
                    // Consecutive profile points are joined as an open polyline, so n points give
                    // n-1 lines and the last point is not joined back to the first. Y is negated,
                    // matching the axis line drawn below.
                    for (var j = 0; j < sketchPoints.Count() - 1; j++)
                    {
                        skMngr.CreateLine(sketchPoints[j].X, -sketchPoints[j].Y, sketchZ, sketchPoints[j + 1].X,
                            -sketchPoints[j + 1].Y, sketchZ);
                    }

                    // Sorting by Y gives the lowest and highest profile Y. The axis line at the
                    // hole's X then covers the full height of the profile.
                    var orderedPoints = sketchPoints.OrderBy(p => p.Y).ToList();

                    var skLineYp = skMngr.CreateLine(x, -orderedPoints[0].Y,
                            sketchZ, x, -orderedPoints[orderedPoints.Count - 1].Y, sketchZ);
                    // As construction geometry, this line does not become part of the profile. It
                    // is selected alone (append false) as the revolve axis.
                    skLineYp.ConstructionGeometry = true;

                    if (!sldPart.Extension.SelectByID2(skLineYp.GetName(), "SKETCHSEGMENT", 0.0, 0.0, 0.0, false, 0, null, 0))
                    {
                        errorHandlingService.Logger.Error(
                            "Can not select construction segment to revolve copper counter hole: " +
                            counterHole.Designator + ". Hole skipped.");
                        continue;
                    }
                    // Creates a solid, non-cut, single-direction revolve of a full turn (2π) that
                    // merges with the existing bodies. A null result only logs a warning and moves
                    // on to the next hole.
                    if (sldPart.FeatureManager.FeatureRevolve2(
                            true, 
                            true,
                            false,
                            false,
                            false,
                            false, 
                            0, 
                            0, 
                            revolveAngle, 
                            0, 
                            false, 
                            false, 
                            0, 
                            0, 
                            0, 
                            0, 
                            0, 
                            true,
                            true, 
                            true) == null)
                        errorHandlingService.LogWarning(
                            string.Format(LocalizedStrings.WarningMessageCannotRevolveCounterHoleCopper,
                                counterHole.Designator));   
                }
            }, boardCenterTransform, coppersPartPath, copperBodyIdentifier);
        }

        /// <summary>
        /// Builds the interlayer sub-assembly from holes, counter holes and vias, saves it, and
        /// inserts it into the board assembly as a suppressed component at an empty transform.
        /// </summary>
        private void CreateInterlayerCopper(IEnumerable<BoardHole> plattedHoles, IEnumerable<BoardVia> vias, IEnumerable<BoardHole> counterHoles)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                // The board assembly is put into edit mode and its top level is rebuilt before the
                // sub-assembly is retrieved and filled.
                boardContext.Assembly.EditAssembly();
                boardContext.Assembly.ForceRebuild2(true);
                var name = (boardContext.Assembly as SldWrks.ModelDoc2).GetTitle();

                // For a title "Board", the file name is "Layer_" followed by the inter-layer
                // constant, "_Board" and the assembly extension, stored in the board folder.
                var subAssemblyName = string.Format("Layer_" + DesignConstants.InterLayerName + "_" + name + DesignConstants.AssemblyFileNameExtension);
                var subAssemblyPathN = Path.Combine(boardContext.BoardFolderPath, subAssemblyName);

                var subAssembly = RetrieveSubAssembly(subAssemblyPathN);

                progressData?.Update("Creating plated holes");

                // Holes and counter holes share one part, which is built only if either list has
                // items. Vias are handled on their own, and both steps add to the same
                // sub-assembly.
                if (plattedHoles.Any() || counterHoles.Any())
                {
                    CreateInterLayerHoles(subAssembly, plattedHoles, counterHoles, name);
                }

                if (vias.Any())
                {
                    progressData?.Update("Creating vias (It may take significant time)");
                    CreateInterLayerVias(subAssembly, vias, name);
                }

                // Activating the sub-assembly lets the save below act on it. CloseDoc sits in
                // finally, so the document is closed even when saving or inserting throws.
                SwHostingService.SwHostApp.ActivateDoc(subAssemblyPathN, false);
                try
                {
                    var swModel = subAssembly as SldWrks.ModelDoc2;
                    // The current feature tree flags are captured so they can be put back once the
                    // save and insert are done.
                    var enableTreeWindow = swModel.FeatureManager.EnableFeatureTreeWindow;
                    var enableFeatureTree = swModel.FeatureManager.EnableFeatureTree;

                    swModel.FeatureManager.EnableFeatureTreeWindow = true;
                    swModel.FeatureManager.EnableFeatureTree = true;

                    int nErr = 0;
                    int nWarn = 0;

                    // Saving silently before AddComponent5 means the file on disk already contains
                    // the new features when it is inserted.
                    swModel.Save3((int)SwConst.swSaveAsOptions_e.swSaveAsOptions_Silent, ref nErr, ref nWarn);

                    // The component is added at the origin using the currently selected
                    // configuration.
                    var copperComp =
                        boardContext.Assembly.AddComponent5(subAssemblyPathN,
                            (int)SwConst.swAddComponentConfigOptions_e.swAddComponentConfigOptions_CurrentSelectedConfig,
                            "", false, "", 0, 0, 0);
                    copperComp.Select4(false, null, false);
                    // The component is renamed to the inter-layer constant plus "_" plus the
                    // assembly title, which matches the part identifier pattern used for the
                    // holes.
                    copperComp.Name2 = DesignConstants.InterLayerName + "_" + name;

                    copperComp.Transform2 = SwTransform.EmptyMathTransform;

                    // The component is left suppressed right after insertion.
                    copperComp.SetSuppression((int)SwConst.swComponentSuppressionState_e.swComponentSuppressed);
                    swModel.FeatureManager.EnableFeatureTreeWindow = enableTreeWindow;
                    swModel.FeatureManager.EnableFeatureTree = enableFeatureTree;
                }
                finally
                {
                    SwHostingService.SwHostApp.CloseDoc(subAssemblyPathN);
                }
            }
        }


        /// <summary>
        /// Groups vias by their start and end layer pair. For each pair that exists on the board,
        /// it sketches one round hole per drilled via on the assembly's front plane, makes a blind
        /// extruded cut over that layer span, renames the cut and suppresses it.
        /// </summary>
        private void CutViasFromAllLayers(IEnumerable<BoardVia> boardVias)
        {
            var m = (SldWrks.ModelDoc2)this.boardContext.Assembly;

            var grouped = boardVias.GroupBy(v => new { v.StartLayerName, v.EndLayerName });
            ShapeUtils.GetLayersZOffset(boardContext.BoardData.BoardLayers);
            foreach (var viasGroup in grouped)
            {
                var startLayer = boardContext.BoardData.BoardLayers.FirstOrDefault(l => l.Name == viasGroup.Key.StartLayerName);
                var endLayer = boardContext.BoardData.BoardLayers.FirstOrDefault(l => l.Name == viasGroup.Key.EndLayerName);
                // Pairs whose layer names are not among the board layers are skipped without any
                // message.
                if (startLayer == null || endLayer == null)
                    continue;
                var holes = new List<BoardHole>();
                foreach (var via in viasGroup.Select(v => v))
                {
                    // Vias with zero drill diameter produce no hole.
                    if (via.HoleDiameter == 0)
                        continue;
                    // Each via becomes a round hole whose X and Y size both equal the drill
                    // diameter.
                    holes.Add(new BoardHole { Location = via.Location, Size = new BoardPoint(via.HoleDiameter, via.HoleDiameter, 0), HoleType = HoleType.Round });
                }
                var isCuttingViasForPopulatedAssembly = false;
                m.SelectPlane(RefPlaneType.FrontRefPlane);
                var sketch = SwSketchFactory.CreateHolesSketch(m, holes, new List<BoardCutout>(),
                  ref isCuttingViasForPopulatedAssembly) as SldWrks.Feature;

                var layerRect = ShapeUtils.GetLayersZRange(boardContext.BoardData, startLayer, endLayer);

                // These are the thicknesses of the first top and the first bottom solder copper
                // layer. Each falls back to 0 when CopperLayers is null or no such layer exists.
                int topLayerThickness = boardContext.BoardData.CopperLayers?.FirstOrDefault(l => BoardCopperLayer.IsSolder(l.PlatformLayerID) && BoardCopperLayer.IsTopLayer(l.PlatformLayerID))?.Thickness ?? 0;
                int bottomLayerThickness = boardContext.BoardData.CopperLayers?.FirstOrDefault(l => BoardCopperLayer.IsSolder(l.PlatformLayerID) && !BoardCopperLayer.IsTopLayer(l.PlatformLayerID))?.Thickness ?? 0;

                int zOffset;
                int height;
                // For a through via, the cut starts above the bottom copper and stops below the
                // top copper. For example, board 1600 with outer coppers of 35 each gives zOffset
                // 35 and height 1530.
                if (startLayer.PlatformLayerID == BoardCopperLayer.TopLayerId &&
                    endLayer.PlatformLayerID == BoardCopperLayer.BottomLayerId)
                {
                    zOffset = bottomLayerThickness;
                    height = boardContext.BoardData.BoardThickness - topLayerThickness - bottomLayerThickness;
                }
                else if (startLayer.PlatformLayerID != BoardCopperLayer.TopLayerId &&
                         endLayer.PlatformLayerID == BoardCopperLayer.BottomLayerId)
                {
                    // For a via from an inner layer down to the bottom, the cut starts above the
                    // bottom copper and rises to the span's ZTop plus one interlayer thickness.
                    zOffset = bottomLayerThickness;
                    height = (int)layerRect.ZTop + DesignConstants.CopperInterLayerThickness - bottomLayerThickness;
                }
                else if (startLayer.PlatformLayerID == BoardCopperLayer.TopLayerId &&
                         endLayer.PlatformLayerID != BoardCopperLayer.BottomLayerId)
                {
                    // For a via from the top down to an inner layer, the cut starts at the span's
                    // ZBottom and ends just below the top copper.
                    zOffset = (int)layerRect.ZBottom;
                    height = boardContext.BoardData.BoardThickness - zOffset - topLayerThickness;
                }
                else
                {
                    // For an inner-to-inner via, the cut extends one interlayer thickness past
                    // both ends. For example, ZBottom 500, Thickness 300 and an interlayer
                    // thickness of 20 give zOffset 480 and height 340.
                    zOffset = (int)layerRect.ZBottom - DesignConstants.CopperInterLayerThickness;
                    height = (int)layerRect.Thickness + 2 * DesignConstants.CopperInterLayerThickness;
                }

                //Cut coppers
                var cutFeature = MakeExtrudedCut(m, sketch.Name,
                    SwUnitConverter.PcbToSw(height),
                    SwUnitConverter.PcbToSw(zOffset),
                    SwConst.swEndConditions_e.swEndCondBlind
                    );

                // The cut name includes the start and end layer names, so each layer pair gets its
                // own feature.
                RenameCopperFeature(cutFeature, string.Format("Layer_" + DesignConstants.ViaLayerName + viasGroup.Key.StartLayerName + "-" + viasGroup.Key.EndLayerName));

                cutFeature.SetSuppression((int)SwConst.swFeatureSuppressionAction_e.swSuppressFeature);
            }
        }

        /// <summary>
        /// Returns only the features planned by the decal and 3D-model update. Everything after
        /// that is a side effect on the assembly.
        /// </summary>
        private List<string> UpdateCopperLayers()
        {
            progressData?.Update("Processing decals...");

            var plannedModelsFeatures = new List<string>();
            // The RF20 path and the multi-region path both return right after the decal step. Only
            // single-region, non-RF20 boards reach the copper and interlayer processing.
            if (isRF20ModelFromEcad && boardContext.MultiRegionContext.IsRF20Board) 
            {
                plannedModelsFeatures.AddRange(UpdateCopper3DModelsAndDecalsRF20());
                return plannedModelsFeatures;
            }
            else
            {
                plannedModelsFeatures.AddRange(UpdateCopper3DModelsAndDecals());
                if (isMultiRegion)
                {
                    return plannedModelsFeatures;
                }
            }

            (boardContext.BoardOutlinePart as SldWrks.ModelDoc2).Extension.SetUserPreferenceToggle(438, 0, true);  //To add solder paste surface body to save of part
            var assemblyDoc = boardContext.Assembly as SldWrks.ModelDoc2;
            var partNameSuffix = System.IO.Path.GetFileNameWithoutExtension(assemblyDoc.GetTitle());
            // Despite their names, these are lazily filtered sequences, not booleans. They are
            // evaluated again on each Any() call.
            var isObjAdded = addedObjects.Where(x => IsCopperObj(x.ObjectType));
            var isObjRemoved = removedObjects.Where(x => IsCopperObj(x.ObjectType));
            var isMechLayerChanged = IsSilkscreenChanged();
            var areParametricCopperParts = boardContext.Configuration.CurrentDesign?.CopperLayers;
            // Copper counts as changed when the previous design has copper layers and copper
            // objects were added or removed, or whenever the silkscreen changed.
            var isCopperCollaborationChanged = (areParametricCopperParts != null && (isObjRemoved.Any() || isObjAdded.Any())) || isMechLayerChanged;
            // The server feature flag gates both copper and via collaboration, together with the
            // local settings switches.
            var areCopperParametricChanged = serverSettingsCache.IsFeatureAllowed("Melnotro_AFS_MCAD_AdvancedGeometry");
            var useCopperCollaboration = settingselneTra.EnableCopperCollaboration && areCopperParametricChanged;
            var useViasColaboration = settingselneTra.EnableViasCollaboration && areCopperParametricChanged;

            if (useCopperCollaboration)
            {
                progressData?.Update("Processing copper...");

                analyticselneTra.TrackEvent("CoDesigner.MCAD.Pull.CopperEnabled");

                // убираем старую geometry, если есть изменения в Copper (добавлен, удален, изменен (меняется обе геометрии))
                if (isCopperCollaborationChanged)
                {
                    RemoveCopperParametricLayers(areParametricCopperParts, assemblyDoc, partNameSuffix);
                }

                if (!isMultiRegion)
                {
                    // В том случае, если изменился контур, либо изменилась копера, меняем геометрию
                    if ((changeBoardOutlineThickness || isObjAdded.Any()) || isMechLayerChanged)
                    {
                        SwHostingService.ExecuteAction(UpdateCopperParametricShapes, assemblyDoc);
                    }
                }
                
            }

            if (useViasColaboration)
            {
                analyticselneTra.TrackEvent("CoDesigner.MCAD.Pull.ViasEnabled");
            }

            // Plated holes are split into those without counters, which are extruded, and counter
            // holes, which are revolved. Both lists are empty when copper collaboration is off.
            var holesToProceed = useCopperCollaboration ?
                boardContext.BoardData.Holes.Where(h =>
                    h.IsPlated &&
                    h.CounterType == CounterType.None) :
                new List<BoardHole>();

            var counterHolesToProceed = useCopperCollaboration ?
                boardContext.BoardData.Holes.Where(h =>
                    h.IsPlated &&
                    h.CounterType != CounterType.None) :
               new List<BoardHole>();

            var viasToProceed = useViasColaboration && boardContext.BoardData.Vias != null
                ? boardContext.BoardData.Vias.ToList()
                : new List<BoardVia>();

            // Holes and vias from the previously stored design are used only to decide whether old
            // interlayer geometry must be removed.
            var configHolesToProceed = useCopperCollaboration && boardContext.Configuration.CurrentDesign != null ?
                boardContext.Configuration.CurrentDesign.Holes.Where(h =>
                    h.IsPlated) :
                new List<BoardHole>();

            var configViasToProceed = useViasColaboration && boardContext.Configuration.CurrentDesign != null &&
            boardContext.Configuration.CurrentDesign.Vias != null
                ? boardContext.Configuration.CurrentDesign.Vias.ToList()
                : new List<BoardVia>();

            // Holes and vias from the previous design can trigger removal when copper
            // collaboration is on, or when via collaboration is on and the board thickness
            // changed. This is how geometry from an earlier pull is cleared even if the current
            // board has none.
            var callInterLayerForHolesCreation = useCopperCollaboration || (useViasColaboration && BoardThicknessIsChanged());
            var holeShapeChanged = useCopperCollaboration && holeShapeChangedObjects.Any();

            // Removal runs whenever any trigger holds. Creation below needs current holes, vias or
            // counter holes, so a board that loses all of them ends up with the old geometry
            // removed and nothing rebuilt.
            if ((isCopperCollaborationChanged ||
                holesToProceed.Any() ||
                viasToProceed.Any() ||
                counterHolesToProceed.Any()) || holeShapeChanged ||
                (callInterLayerForHolesCreation && (configHolesToProceed.Any() || configViasToProceed.Any())))
            {
                progressData?.StartNewProgress("Processing interlayer copper geometry...", 10);
                RemoveInterLayerHolesGeometry(assemblyDoc, partNameSuffix);
                progressData?.IncProgress();
                RemoveViasGeometry(assemblyDoc);
                progressData?.IncProgress();

                if (!isMultiRegion)
                {
                    // Add or remove cut, hole in both cases
                    if (holesToProceed.Any() || viasToProceed.Any() || counterHolesToProceed.Any())
                    {
                        // The rebuild-on-activation preference is captured and restored in
                        // finally. It returns to its prior value even if building the copper
                        // throws.
                        var eModelRebuildOnActiveDocMode = SwHostingService.SwHostApp.GetUserPreferenceToggle((int)(SwConst.swUserPreferenceToggle_e.swRebuildOnActivation));
                        try
                        {
                            progressData?.Update("Creating plated holes");

                            CreateInterlayerCopper(holesToProceed, viasToProceed, counterHolesToProceed);

                            progressData?.IncProgress();

                            // Via cuts come after the sub-assembly has been inserted, and they use
                            // the same via list.
                            CutViasFromAllLayers(viasToProceed);
                            progressData?.IncProgress();

                            ChangeSuppressionStatus(boardContext.Assembly.GetCopperLayerComponents(""), false, boardContext.Assembly, progressData);

                            progressData?.IncProgress();
                        }
                        finally
                        {
                            SwHostingService.SwHostApp.SetUserPreferenceToggle((int)(SwConst.swUserPreferenceToggle_e.swRebuildOnActivation), eModelRebuildOnActiveDocMode);
                        }
                    }
                }
            }
            // This return gives back the decal-step features, just like the early returns.
            return plannedModelsFeatures;
        }
    }
}
