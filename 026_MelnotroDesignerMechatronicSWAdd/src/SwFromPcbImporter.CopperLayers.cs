/*
 * Builds SolidWorks parts and sub-assemblies for a PCB's copper-type layers and via barrels.
 * UpdateCopperParametricShapes walks the board layers with their Z offsets and calls
 * AddCopperGeometryLayer for each one. That method loads the layer's SVG model, turns each
 * geometry body into its own extruded part through MakeCopperLayerGeometryPart, gathers those
 * parts into a per-layer assembly, and inserts that assembly into the main board assembly.
 * CreateInterLayerVias builds one extruded part per start/end layer pair through
 * ProccedNewCopperPart, and the two Remove methods delete existing via features and inter-layer
 * components. All of them share boardContext and progressData, and they save and restore the
 * feature-tree flags around saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Core.Utils;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.Plugin;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal partial class SwFromPcbImporter
    {
        #region Methods

        /// <summary>
        /// Creates or reopens one part file for a single SVG body, extrudes the body from 0 to the
        /// given thickness, applies colour and transparency, saves silently, and returns the part
        /// path so the caller can insert it into the layer assembly.
        /// </summary>
        private string MakeCopperLayerGeometryPart(List<GeometryDrawing> body, BoardCopperLayer copperLayer, string projName,
            int modelIndex, int thickness, uint? color, float? opacity)
        {
            using (var tracer = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                // modelIndex keeps the file names of a layer's bodies distinct; for example,
                // bodies 0, 1 and 2 of one layer get names ending in _0, _1 and _2.
                var bodyName = $"{copperLayer.GetUiFriendlyName()}_{projName}_{modelIndex}";
                var partFileName = Path.Combine(boardContext.BoardFolderPath, bodyName + ".sldprt");

                var part = RetrievePart(partFileName);

                progressData?.IncProgress();

                // A null extrusion is only logged: the part is still coloured, saved and its path
                // returned, so the caller inserts it anyway.
                var extrusionFeature = SwParts.AddExtrusionToPart3(part, body, 0, thickness, progressData);
                if (extrusionFeature != null)
                {
                    extrusionFeature.Name = "CopperLayer " + bodyName;
                }
                else
                {
                    MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.MessageUnableBuildCopperLayer.FormatString(bodyName));
                }

                // Without a model colour the default copper colour is used; a given colour is
                // traced with full alpha only for the log message.
                var colorToApply = ColorUtils.DefaultCopperColorUint;
                if (color.HasValue)
                {
                    colorToApply = color.Value;
                    var copperColor = Core.Utils.ColorUtils.GetColorFromRgb(colorToApply, 255);
                    tracer.Trace($"For copper layer geometry {copperLayer.Name} use color (A = {copperColor.A}, R = {copperColor.R}, G = {copperColor.G}, B = {copperColor.B})");
                }
                else
                {
                    tracer.Debug($"For copper layer geometry {copperLayer.Name} use default copper color");

                }
                // Opacity is turned into transparency: no opacity gives 1 and so 0 transparency
                // (opaque), and an opacity of 0.75 gives a transparency of 0.25.
                var transparency = 1f;
                if (opacity.HasValue)
                {
                    transparency = opacity.Value;
                }
                var transparencyToApply = 1 - transparency;

                var colorArray = SwMaterialUtil.MaterialPropertyValuesToArray(colorToApply, 1,1, 0.01, 0.01, transparencyToApply);
                part.MaterialPropertyValues = colorArray;

                var modelDoc = (ModelDoc2)part;

                // The current feature-tree flags are captured, both are forced on for the save,
                // and they are put back afterwards.
                var enableFeatureTreeWindow = modelDoc.FeatureManager.EnableFeatureTreeWindow;
                var enableFeatureTree = modelDoc.FeatureManager.EnableFeatureTree;
                modelDoc.FeatureManager.EnableFeatureTreeWindow = true;
                modelDoc.FeatureManager.EnableFeatureTree = true;

                var saveAsErrors = 0;
                var saveAsWarnings = 0;
                modelDoc.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref saveAsErrors, ref saveAsWarnings);

                progressData?.IncProgress();
                tracer.Debug($"Copper layer part created {partFileName}");

                modelDoc.FeatureManager.EnableFeatureTreeWindow = enableFeatureTreeWindow;
                modelDoc.FeatureManager.EnableFeatureTree = enableFeatureTree;
                
                return partFileName;
            }
        }

        /// <summary>
        /// Adds geometry to the copper layer
        /// </summary>
        /// <returns>List of decals</returns>
        private List<string> AddCopperGeometryLayer(BoardLayer layer, List<BoardCopperLayer> newCopperLayers, int layerZOffset, string projName)
        {
            // Every early exit returns this empty list, so callers can always append the result.
            var layerDecals = new List<string>();

            // Only the first copper layer whose PlatformLayerID matches the board layer is used.
            var copperLayer = newCopperLayers.Where(cl => cl.PlatformLayerID == layer.PlatformLayerID).FirstOrDefault();
            if (copperLayer == null || !copperLayer.IsCopperCollaborationLayer())
                return layerDecals;

            var layerModel = copperLayer.Models.FirstOrDefault();
            if (layerModel == null || layerModel.ModelType() != BoardBodyModelType.StepSvgCollection)
                return layerDecals;

            // The layer is rebuilt only if an add-copper change exists for this layer and model,
            // the board outline thickness changed, or the silkscreen changed.
            if (!IsExistAddCopperChangeItemForLayer(copperLayer.Name, layerModel.ModelDisplayName) && !changeBoardOutlineThickness  && !IsSilkscreenChanged())
                return layerDecals;

            var svg = SVGModelFactory.LoadSVGModel(layerModel.ModelFilePath, true, errorHandlingService);
            if (svg == null || !svg.Geometry.Any())
                return layerDecals;

            // compute number of progress events that we going to trigger now 
            // for each geometry body we will call progress twice in AddExtrusionToPart3 method
            // and other 2 times around it
            var progressMax = svg.Geometry.Count() * 4 + 2;
            // For example, an SVG with 3 geometry bodies gives a progress maximum of 3 * 4 + 2 =
            // 14.
            progressData?.StartNewProgress("Creating geometry for layer " + layer.Name, progressMax);

            var tempAssemblyFileName = Path.Combine(boardContext.BoardFolderPath, $"Layer_{copperLayer.GetUiFriendlyName()}_{projName}{".sldasm"}");
            var tempAssembly = RetrieveSubAssembly(tempAssemblyFileName);

            progressData?.IncProgress();

            // Solder layers are thickened to cover the copper on their side. Top example: solder
            // 20, copper 35, offset 100 gives a thickness of 55 and an offset of 65, so the body
            // starts at the copper's bottom. Bottom solder only gains the copper thickness and
            // keeps its offset.
            var modelZOffset = layerZOffset;
            var bodyThickness = copperLayer.Thickness;
            if (copperLayer.IsSolder())
            {
                if (copperLayer.IsTopLayer())
                {
                    var topCopper = newCopperLayers.FirstOrDefault(boardCopperLayer =>
                        boardCopperLayer.IsTopLayer() && boardCopperLayer.IsTrueCopper());
                    if (topCopper != null)
                    {
                        bodyThickness += topCopper.Thickness;
                        modelZOffset -= topCopper.Thickness;

                    }
                }
                else if (copperLayer.IsBottomLayer())
                {
                    var bottomCopper = newCopperLayers.FirstOrDefault(boardCopperLayer =>
                        boardCopperLayer.IsBottomLayer() && boardCopperLayer.IsTrueCopper());
                    if (bottomCopper != null)
                    {
                        bodyThickness += bottomCopper.Thickness;
                    }
                }
            }

            // modelIndex is captured by the lambda and advances only for non-empty bodies. ToList
            // runs the query at once, so every part file exists before components are added below.
            var modelIndex = 0;
            var subParts = 
                svg.Geometry.Where(body => body.Any())
                    .Select(body =>
                        MakeCopperLayerGeometryPart(body, copperLayer, projName, modelIndex++, bodyThickness,
                            layerModel.Color, layerModel.Opacity))
                    .ToList();

            // The layer assembly is made the active document again after the part loop and before
            // components are inserted into it.
            SwHostingService.SwHostApp.ActivateDoc(tempAssemblyFileName, false);

            progressData?.IncProgress();

            try
            {
                var modelDoc = (ModelDoc2)tempAssembly;
                var enableFeatureTreeWindow = modelDoc.FeatureManager.EnableFeatureTreeWindow;
                var enableFeatureTree = modelDoc.FeatureManager.EnableFeatureTree;
                modelDoc.FeatureManager.EnableFeatureTreeWindow = true;
                modelDoc.FeatureManager.EnableFeatureTree = true;

                foreach (var subPart in subParts)
                {
                    // Each part is inserted with an empty transform; the layer's position is
                    // applied once, to the whole layer assembly, when it is added to the main
                    // assembly.
                    var subComponent = tempAssembly.AddComponent5(subPart, 0, "", false, "", 0, 0, 0);
                    subComponent.Transform2 = SwTransform.EmptyMathTransform; //EmptyMathTransform
                    
                    // For solder layers, decals from the silkscreen layer on the same side are
                    // applied to each part. If no such silkscreen exists, an empty list is passed,
                    // and the resulting decal names are collected for the return value.
                    if (copperLayer.IsSolder())
                    {
                        BoardCopperLayer silkscreenCopperLayer = null;
                        if (copperLayer.IsTopLayer())
                        {
                            silkscreenCopperLayer = newCopperLayers.FirstOrDefault(boardCopperLayer =>
                                boardCopperLayer.IsTopLayer() && boardCopperLayer.IsSilkscreen());
                        }
                        else
                        {
                            silkscreenCopperLayer = newCopperLayers.FirstOrDefault(boardCopperLayer =>
                                boardCopperLayer.IsBottomLayer() && boardCopperLayer.IsSilkscreen());
                        }
                        var partModelDoc = (ModelDoc2) subComponent.GetModelDoc2();
                        partModelDoc.Extension.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swCCAS_CREATE_IDENTICAL_ENTITIES_ON_NEW_SHEET, 0, true);

                        var currentCopperLayerList = silkscreenCopperLayer == null ? new List<BoardCopperLayer>() : new List<BoardCopperLayer>{ silkscreenCopperLayer };
                        layerDecals.AddRange(AddDecalsForLayers(partModelDoc, currentCopperLayerList, true, new Dictionary<string, int>(), true));
                        partModelDoc.Save2(true);
                    }

                    // Each part document is closed right after insertion, and progress advances
                    // once per part.
                    SwHostingService.SwHostApp.CloseDoc(subPart);
                    progressData?.IncProgress();
                }

                // Add copper layer model as an embedded file.
                AddCopperModelToDocStorage(modelDoc, copperLayer, layerModel, ".svg", layerZOffset);

                var saveAsErrors = 0;
                var saveAsWarnings = 0;
                // The layer assembly is saved before it is inserted into the main assembly, so the
                // insertion picks up the finished file.
                modelDoc.Save3((int)swSaveAsOptions_e.swSaveAsOptions_Silent, ref saveAsErrors, ref saveAsWarnings);

                // Silently edit the main assembly
                boardContext.Assembly.EditAssembly();

                // Add and name copper layer assembly to main assembly
                var copperLayerComponent = boardContext.Assembly.AddComponent5(tempAssemblyFileName, 0, "", false, "", 0, 0, 0);
                // The component is renamed to the copper layer's name.
                copperLayerComponent.Name2 = copperLayer.Name;
                // The board's coordinate-system translation is inverted and converted to
                // SolidWorks units. modelZOffset is added only to Z, and no rotation is applied.
                var cst90 = boardContext.BoardData.CoordinateSystemTranslation.Inversed();
                var cst90ConvertedX = SwUnitConverter.PcbToSw(cst90.X);
                var cst90ConvertedY = SwUnitConverter.PcbToSw(cst90.Y);
                var cst90ConvertedZ = SwUnitConverter.PcbToSw(cst90.Z);
                copperLayerComponent.Transform2 =
                    SwTransform.GetMathTransform(0, 0, 0, cst90ConvertedX, cst90ConvertedY, cst90ConvertedZ + SwUnitConverter.PcbToSw(modelZOffset));
                // The layer component is left suppressed; UpdateCopperParametricShapes passes the
                // copper-layer components to ChangeSuppressionStatus after all layers are built.
                copperLayerComponent.SetSuppression((int)swComponentSuppressionState_e.swComponentSuppressed);

                modelDoc.FeatureManager.EnableFeatureTreeWindow = enableFeatureTreeWindow;
                modelDoc.FeatureManager.EnableFeatureTree = enableFeatureTree;

                progressData?.IncProgress();

                modelDoc.Save2(true);
            }
            finally
            {
                // The layer assembly is closed even when inserting parts or saving throws.
                SwHostingService.SwHostApp.CloseDoc(tempAssemblyFileName);
            }

            return layerDecals;
        }

        /// <summary>
        /// Rebuilds copper geometry for every board layer, using each layer's Z offset looked up by
        /// name (0 when absent), and appends all returned decal names to cachedDecals.
        /// </summary>
        private void UpdateCopperParametricShapes()
        {
            var pcbAssembly = (ModelDoc2) boardContext.Assembly;
            Path.GetFileNameWithoutExtension(pcbAssembly.GetTitle());
            var copperLayers = boardContext.BoardData.BoardLayers;
            var boardCopperLayers = boardContext.BoardData.CopperLayers;
            var projName = pcbAssembly.GetTitle();
            
            var layersOffsets = GetBoardLayersOffsets(copperLayers);

            foreach (var copperLayer in copperLayers)
            {
                cachedDecals.AddRange(AddCopperGeometryLayer(copperLayer, boardCopperLayers,
                    layersOffsets.TryGetValue(copperLayer.Name, out var zOffset) ? zOffset : 0, projName));
            }

            ChangeSuppressionStatus(boardContext.Assembly.GetCopperLayerComponents(""), false, boardContext.Assembly, progressData);
        }

        /// <summary>
        /// True when any outline change item's details contain the text "Thickness".
        /// </summary>
        private bool BoardThicknessIsChanged()
        {
            return this.boardOutlineChangeItems.Any(c => c.BoardOutlineChangeDetails.Contains(("Thickness")));
        }

        /// <summary>
        /// True when the added objects report at least one silkscreen layer change.
        /// </summary>
        private bool IsSilkscreenChanged()
        {
            var results = this.addedObjects.GetSilkscreenLayerChanges();
            return results.Any();
        }

        #region Create Interlevel Holes

        /// <summary>
        /// Deletes each inter-layer component from the root assembly. The component is resolved and
        /// its model saved first, and its path is read before deletion, because the document is
        /// closed by that path afterwards.
        /// </summary>
        private void RemoveInterLayerHolesGeometry(ModelDoc2 rootAssembly, string mainAsmTitle)
        {
            var viaComponents = boardContext.Assembly.GetCopperLayerComponents(DesignConstants.InterLayerName);
            foreach (var viaComponent in viaComponents)
            {
                SwComponents.EnsureComponentResolved(viaComponent, true);
                var viaModel = (ModelDoc2) viaComponent.GetModelDoc2();
                viaModel.Save2(true);
                var viaCompPath = viaModel.GetPathName();
                // Components are selected by the name@assemblyTitle form; if selection fails,
                // nothing is deleted but the document is still closed.
                var compPATH = viaComponent.Name + "@" + mainAsmTitle;
                var selected = rootAssembly.Extension.SelectByID2(compPATH, "COMPONENT", 0, 0, 0, false, 0, null, 0);
                if (selected)
                {
                    rootAssembly.Extension.DeleteSelection2(3);
                }

                SwHostingService.SwHostApp.CloseDoc(viaCompPath);
                progressData?.IncProgress();
            }
        }

        /// <summary>
        /// Deletes each via feature and then its sub-features, with the feature tree turned off
        /// during the deletion and always set back on, whatever its previous state.
        /// </summary>
        private void RemoveViasGeometry(ModelDoc2 rootAssembly)
        {
            // The via features are copied to an array first, so deleting them does not change what
            // is being iterated.
            var viaGeometry = boardContext.Assembly.GetCopperLayerFeatures(DesignConstants.ViaLayerName).ToArray();
            rootAssembly.FeatureManager.EnableFeatureTree = false;
            try
            {
                rootAssembly.ClearSelection2(true);
                for (var i = 0; i < viaGeometry.Count(); ++i)
                {
                    // Sub-features are read before their parent is deleted. Each one is deleted
                    // only if it can still be selected, since some may have gone with the parent.
                    var subFeatures = SwDocFeatures.GetSubFeatures(viaGeometry[i]).ToArray();
                    viaGeometry[i].Select2(false, 0);
                    rootAssembly.Extension.DeleteSelection2(3);

                    foreach (var subFeature in subFeatures)
                    {
                        rootAssembly.ClearSelection2(true);
                        if (subFeature.Select2(false, 0))
                        {
                            rootAssembly.Extension.DeleteSelection2(3);
                        }
                    }
                }
            }
            finally
            {
                rootAssembly.FeatureManager.EnableFeatureTree = true;
            }
        }

        /// <summary>
        /// Groups vias by their start and end layer names and builds one via part per pair. Each
        /// part is extruded across that pair's Z range and placed in the sub-assembly.
        /// </summary>
        private void CreateInterLayerVias(
            AssemblyDoc subAssembly,
            IEnumerable<BoardVia> vias, 
            string assemblyName)
        {
            using (var layersWithHolesEnumerator = vias.GroupBy(v => new {v.StartLayerName, v.EndLayerName}).GetEnumerator())
            {
                while (layersWithHolesEnumerator.MoveNext())
                {
                    var viasGroup = layersWithHolesEnumerator.Current;

                    var st = boardContext.BoardData.BoardLayers.FirstOrDefault(l => l.Name == viasGroup.Key.StartLayerName);
                    var en = boardContext.BoardData.BoardLayers.FirstOrDefault(l => l.Name == viasGroup.Key.EndLayerName);

                    // A start or end layer name missing from BoardLayers skips only this group;
                    // the remaining groups are still processed.
                    if (st == null || en == null)
                        continue;

                    var layersZRange = ShapeUtils.GetLayersZRange(boardContext.BoardData, st, en);

                    var copperBodyIdentifier =
                        $"Layer_{DesignConstants.ViaLayerName}{viasGroup.Key.StartLayerName}-{viasGroup.Key.EndLayerName}_{assemblyName}";
                    
                    var partFileName =
                        Path.Combine(boardContext.BoardFolderPath, copperBodyIdentifier + ".sldprt");

                    var part = RetrievePart(partFileName);
                    var viaModelDoc = (ModelDoc2) part;

                    // The part is shifted down by the range's bottom, cast to int; for example, a
                    // ZBottom of 160 gives the point (0, 0, -160).
                    var transform = SwTransform.GetSWMatrixTransformFromBoardPoint(
                        new BoardPoint(0, 0, -(int) layersZRange.ZBottom));

                    // The lambda runs inside ProccedNewCopperPart after the front plane is
                    // selected; it sketches all vias of the group and extrudes them by the range
                    // thickness.
                    ProccedNewCopperPart(subAssembly, part, () =>
                    {
                        viaModelDoc.SelectPlane(RefPlaneType.FrontRefPlane);
                        var viaSketchId = SwSketchFactory.GenerateViaSketchesByLayerGroups(viaModelDoc, viasGroup);
                        var extrusionFeature = SwParts.AddExtrusionToPartBySketchId(viaModelDoc, viaSketchId, 0,
                            SwUnitConverter.PcbToSw((int) layersZRange.Thickness));

                        RenameCopperFeature(extrusionFeature, copperBodyIdentifier);
                    }, transform, partFileName, copperBodyIdentifier);
                }
            }
        }

        /// <summary>
        /// Selects the front plane, runs the supplied extrusion, gives the part an opaque default
        /// copper colour, and inserts it into the sub-assembly with a designator and transform. It
        /// then closes the part file and saves the part silently through the model reference it
        /// still holds.
        /// </summary>
        private void ProccedNewCopperPart(AssemblyDoc subAssembly, PartDoc subPart, Action copperExtrude,
            MathTransform transform, string partFileName, string copperBodyIdentifier)
        {
            var subModelDoc = (ModelDoc2) subPart;
            subModelDoc.SelectPlane(RefPlaneType.FrontRefPlane);
            copperExtrude();

            var colorArray = SwMaterialUtil.MaterialPropertyValuesToArray(ColorUtils.DefaultCopperColorUint, 1, 1, 0.01, 0.01, 0);
            subPart.MaterialPropertyValues = colorArray;

            var enableFeatureTreeWindow = subModelDoc.FeatureManager.EnableFeatureTreeWindow;
            var enableFeatureTree = subModelDoc.FeatureManager.EnableFeatureTree;
            subModelDoc.FeatureManager.EnableFeatureTreeWindow = true;
            subModelDoc.FeatureManager.EnableFeatureTree = true;

            var component = subAssembly.AddComponent5(partFileName, 0, "", false, "", 0, 0, 0);
            component.SetDesignator(copperBodyIdentifier);
            component.Transform2 = transform;
                    
            SwHostingService.SwHostApp.CloseDoc(partFileName);

            progressData?.IncProgress();
            var saveAsErrors = 0;
            var saveAsWarnings = 0;
            subModelDoc.Save3((int) swSaveAsOptions_e.swSaveAsOptions_Silent, ref saveAsErrors, ref saveAsWarnings);

            subModelDoc.FeatureManager.EnableFeatureTreeWindow = enableFeatureTreeWindow;
            subModelDoc.FeatureManager.EnableFeatureTree = enableFeatureTree;
        }

        /// <summary>
        /// Names the extrusion after the copper body identifier, or logs an error when the
        /// extrusion is null.
        /// </summary>
        private void RenameCopperFeature(Feature extrusionFeature, string copperBodyIdentifier)
        {
            if (extrusionFeature != null)
            {
                extrusionFeature.Name = copperBodyIdentifier;
                return;
            }
            MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.
                MessageUnableBuildCopperLayer.FormatString(copperBodyIdentifier));
        }
        #endregion Create Interlevel Holes

        #endregion
    }
}
