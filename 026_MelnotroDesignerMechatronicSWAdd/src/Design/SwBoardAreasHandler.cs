/*
 * Reads, creates, selects, updates and deletes PCB board areas kept in a SolidWorks model as
 * surface-extrusion features, each carrying a board-area attribute whose parameters hold
 * restriction flags, a comment and a unique ID as strings. The only state is the ModelDoc2 given
 * at construction, and every lookup re-scans that document's features, so nothing goes stale
 * between calls. Creation sketches a shape on a face or plane, extrudes it as a reference surface,
 * finds the new extrusion through its sketch ID, then SetBoardAreaProperties writes the attribute,
 * name, description and face colour before the bodies are hidden. GetBoardAreas reads the same
 * attribute back, so "1" written there reads as true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design
{
    public class SwBoardAreasHandler
    {
        /// <summary>
        /// Document every lookup, selection and creation runs against; when null, the read methods
        /// return empty results.
        /// </summary>
        private ModelDoc2 modelDoc;

        /// <summary>
        /// Suffix for new attribute instance names, joined to the designator with an underscore in
        /// SetBoardAreaProperties.
        /// </summary>
        private const string BoardAreaAttributeName = "BoardAreaAttribute";

        public SwBoardAreasHandler(ModelDoc2 modelDoc)
        {
            this.modelDoc = modelDoc;
        }

        /// <summary>
        /// Tells whether the given feature belongs to a board area. Its owner feature must pass
        /// IsSurfaceExtrusionFeature and carry an attribute whose definition is the registered
        /// board-area definition. A missing owner gives false rather than an error.
        /// </summary>
        public static bool IsBoardAreaSketch(Feature sketch)
        {
            var feature = sketch.GetOwnerFeature();
            if (feature == null)
                return false;

            if(!feature.IsSurfaceExtrusionFeature())
                return false;

            var attr = feature.GetSpecificAttribute(a => a.GetDefinition() == SwHostingService.RegisteredAttributes.BoardAreaAttributeDef.UnsafeObject);

            return attr != null;
        }

        /// <summary>
        /// Maps feature name to feature for every feature that passes IsSurfaceExtrusionFeature,
        /// with or without the board-area attribute. It is rebuilt on each read, and if two
        /// features share a name the later one in document order wins. Callers look it up by
        /// Designator, so a null designator throws from the dictionary lookup.
        /// </summary>
        private Dictionary<string, Feature> KnownBoardAreas 
        {
            get
            {
                var areas = new Dictionary<string, Feature>();
                if (modelDoc == null)
                    return areas;

                var features = modelDoc.GetDocumentFeatures().Where(x => x.IsSurfaceExtrusionFeature())
                    .ToList();

                foreach (var boardArea in features)
                {
                    areas[boardArea.Name] = boardArea;
                }

                return areas;
            }
        }

        /// <summary>
        /// Builds one BoardArea per surface extrusion in the document. Features without the
        /// board-area attribute are skipped unless includeItemsCouldBeKeepout is set; those are
        /// returned with only their name and placement filled in. Geometry is read from the
        /// feature's sketch only when includeGeometry is set, and the spline warning is only logged
        /// when showErrors is also set.
        /// </summary>
        public List<BoardArea> GetBoardAreas(bool includeItemsCouldBeKeepout = false, bool includeGeometry = false, bool showErrors = false)
        {
            var boardAreas = new List<BoardArea>();
            if (modelDoc == null)
                return boardAreas;

            var features = modelDoc.GetDocumentFeatures().Where(x => x.IsSurfaceExtrusionFeature())
                .ToList();

            foreach (var surfaceExtrudeFeature in features)
            {
                BoardArea ret = new BoardArea()
                {
                    Designator = surfaceExtrudeFeature.Name,
                };

                // The sketch is taken from the extrusion's first sub-feature and can be null if
                // that sub-feature is not a sketch.
                var sketch = surfaceExtrudeFeature.IGetFirstSubFeature()?.GetSpecificFeature2() as Sketch;

                var extrusionFeature = (ISurfExtrudeFeatureData)surfaceExtrudeFeature.GetDefinition();

                // Placement comes from the extrusion direction compared with the sketch side. An
                // unreversed extrusion on a top-placed sketch (false == false) gives TopSide. The
                // same extrusion on a bottom-placed sketch (false != true) gives BottomSide, and
                // reversing it gives TopSide again. A two-direction extrusion is always TwoSided.
                var bottomToLeft = sketch.IsBottomSidePlaced();

                if (extrusionFeature.BothDirections)
                    ret.Placement = Contracts.BoardComponentPlacement.TwoSided;
                else
                    ret.Placement = extrusionFeature.ReverseDirection == bottomToLeft
                        ? Contracts.BoardComponentPlacement.TopSide
                        : Contracts.BoardComponentPlacement.BottomSide;

                var boardAreaAttribute = surfaceExtrudeFeature.GetSpecificAttribute(a => a.GetDefinition() == SwHostingService.RegisteredAttributes.BoardAreaAttributeDef.UnsafeObject);
                // Each flag is true only when its parameter holds exactly "1", which is how
                // SetBoardAreaProperties writes true. Any other text, an empty value included,
                // reads as false.
                if (boardAreaAttribute != null)
                {
                    ret.RestrictsCopper = boardAreaAttribute.IGetParameter("RestrictsCopper").GetStringValue() == "1";
                    ret.RestrictsSMDPad = boardAreaAttribute.IGetParameter("RestrictsSMDPad").GetStringValue() == "1";
                    ret.RestrictsTHPad = boardAreaAttribute.IGetParameter("RestrictsTHPad").GetStringValue() == "1";
                    ret.RestrictsTrack = boardAreaAttribute.IGetParameter("RestrictsTrack").GetStringValue() == "1";
                    ret.RestrictsVia = boardAreaAttribute.IGetParameter("RestrictsVia").GetStringValue() == "1";
                    ret.Comment = boardAreaAttribute.IGetParameter("Comment").GetStringValue();
                    ret.UniqueID = boardAreaAttribute.IGetParameter("Uid").GetStringValue();
                }
                else if(!includeItemsCouldBeKeepout)
                {
                    continue;
                }

                if (includeGeometry && sketch != null)
                {
                    // The shape is built using the area's ObjectType. Splines in it are only
                    // reported, not removed.
                    var shape = SwShapeFactory.GetSketchShape(sketch, ret.ObjectType);
                    ret.Shape = shape;
                    if(showErrors && ComplexShape.HasSpline(shape))
                    {
                        SwHoleCollector.LogWarning_SplinesAreNotSupportedForObject(string.Format(LocalizedStrings.BoardArea0, ret.Designator));
                    }
                }

                boardAreas.Add(ret);
            }

            return boardAreas;
        }

        /// <summary>
        /// Clears the current selection, selects the extrusion named by the designator and zooms
        /// the view to it. Returns false when no feature has that name or the selection fails, and
        /// zooms only after a successful select.
        /// </summary>
        public bool SelectBoardArea(BoardArea boardarea)
        {
            if (KnownBoardAreas.TryGetValue(boardarea.Designator, out Feature knownBoardArea))
            {
                if (knownBoardArea != null)
                {
                    modelDoc.ClearSelection();
                    if (knownBoardArea.Select(false))
                    {
                        modelDoc.ViewZoomToSelection();
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// RF-2 compatible
        /// </summary>
        public Feature CreateBoardAreaRF2(
            SwBoardContext boardContext, 
            Component2 rigidPartComponent,
            BoardArea boardArea, 
            ref bool graphicsSkipped, string regionName, 
            int boardThickness,
            ModelDoc2 activeModelDoc)
        {
            // The label used in log messages and names is the designator, then the unique ID if
            // the designator is empty, otherwise an empty string.
            var boardAreaName = string.IsNullOrEmpty(boardArea.Designator)
                ? string.IsNullOrEmpty(boardArea.UniqueID)
                    ? ""
                    : boardArea.UniqueID
                : boardArea.Designator;
            
            // Both documents are cleared because the plane and the sketch are picked in
            // activeModelDoc, while the resulting extrusion is looked up in modelDoc.
            modelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);
            activeModelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);
            var partModelDoc = rigidPartComponent.IGetModelDoc();

            // The rigid assembly for the region must be registered in the multi-region context.
            // Without it no selection path can be built, so creation stops.
            if (!boardContext.MultiRegionContext.RigidAssemblies20.TryGetValue(regionName, out var assemblyComponent))
            {
                MechatronicAddin.ErrorHandlingService
                    .Logger.Error($"Cannot find assembly component for board region '{regionName}' to create board area '{boardAreaName}'");
                return null;
            }
            
            // Only the name of the front plane is used here. It is joined into a full path below
            // to select the plane through the assembly tree.
            var refPlane = SwParts
                .FindRefPlaneByType(modelDoc, RefPlaneType.FrontRefPlane)
                ?.GetNameForSelection(out _);

            if (string.IsNullOrEmpty(refPlane))
            {
                MechatronicAddin.ErrorHandlingService
                    .Logger.Error($"Cannot find front plane for part '{rigidPartComponent.Name2}' to create board area '{boardAreaName}'");
                return null;
            }

            var boardfile = boardContext.ProjectAssemblyFileName;

            var RF20assemblyFilePrefix = DesignConstants.RF20RigidAssemblyFilePrefix;

            // The rigid assembly model name is the prefix, the region name, an underscore and the
            // project file name. For region "R1" and project file "Board" this is the prefix
            // followed by "R1_Board".
            var rigidAssemblyModelName = RF20assemblyFilePrefix + regionName + "_" + boardContext.ProjectAssemblyFileName;

            var partName = rigidPartComponent.Name2;
            var assemblyName = assemblyComponent.Name2;

            // The path runs plane@assembly component@board file/part@rigid assembly model, so the
            // plane of the part inside the region assembly is selected from the active document.
            var _sl = activeModelDoc.Extension.SelectByID2(
                refPlane + "@" +
                assemblyName + "@" +
                boardfile + "/" + // boardfile name
                partName + "@" + // part name
                rigidAssemblyModelName,
                "PLANE",
                0, 0, 0, false, 0, null, 0);

            if (!_sl)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't select plane to create board area '{boardAreaName}'.");
                return null;
            }
            
            // A clone is sketched so the caller's Shape stays unchanged. Unlike CreateBoardArea,
            // no mirroring is applied on this path.
            var flippedBA = boardArea.Shape.Clone();

            var sketchName = SwSketchFactory.CreateComplexSketch(activeModelDoc, flippedBA, ref graphicsSkipped, out var sketch, onFrontPlane: false);
            if (sketchName == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't create sketch for board area '{boardAreaName}'.");
                return null;
            }
            
            var sketchAsFeature = (Feature)sketch;

            // The sketch is renamed before it is selected again, so sketchName must be read back
            // from the feature for the path below to match.
            if (!string.IsNullOrEmpty(boardAreaName))
            {
                sketchAsFeature.Name = $"Sketch_{boardAreaName}";
                sketchName = sketchAsFeature.Name;
            }

            activeModelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);
            _sl = activeModelDoc.Extension.SelectByID2(
                sketchName + "@" +
                assemblyName + "@" +
                boardfile + "/" + // boardfile name
                partName + "@" + // part name
                rigidAssemblyModelName,
                "SKETCH",
                0, 0, 0, false, 0, null, 0);

            if (!_sl)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't select sketch for board area '{boardAreaName}'.");
                return null;
            }

            // Both values are converted from PCB units to SolidWorks units. Height is the fixed
            // board-area height and thickness is the caller's board thickness.
            var height = SwUnitConverter.PcbToSw(DesignConstants.BoardAreaHeightInPCBUnits);
            var thickness = SwUnitConverter.PcbToSw(boardThickness);

            Feature boardArea20Extrusion = null;

            // For BottomAndTopSide the first flag is false and two depths are given: height plus
            // board thickness one way and height the other. With height 2 and thickness 1.6 these
            // are 3.6 and 2, so the surface spans the board and stands out on both faces.
            if (boardArea.Placement == BoardComponentPlacement.BottomAndTopSide)
            {
                activeModelDoc.FeatureManager.FeatureExtruRefSurface3(
                    false, false, 0, 0, 0, 0,
                    height + thickness, height, false, false, false, false, 0, 0,
                    false, false, false, false,
                    DesignConstants.UseEndCapsForKeepouts,
                    DesignConstants.UseEndCapsForKeepouts,
                    false, false);
            }
            else if (boardArea.Placement == BoardComponentPlacement.BottomSide)
            {
                // For BottomSide the second flag is also true, reversing the extrusion, and only
                // the height is used as depth, with end caps on both sides.
                activeModelDoc.FeatureManager.FeatureExtruRefSurface3(
                    true, true, 0, 0, 0, 0,
                    height, 0, false, false, false, false, 0, 0,
                    false, false, false, false,
                    DesignConstants.UseEndCapsForKeepouts,
                    DesignConstants.UseEndCapsForKeepouts,
                    false, false);
            }
            else
            {
                // Every other placement, TwoSided included, extrudes one way by height plus board
                // thickness with only the first end-cap flag set.
                activeModelDoc.FeatureManager.FeatureExtruRefSurface3(
                    true, false, 0, 0, 0, 0,
                    height + thickness, 0, false, false, false, false, 0, 0,
                    false, false, false, false,
                    DesignConstants.UseEndCapsForKeepouts,
                    false, false, false);
            }

            // The extrusion call returns nothing that is used here, so the new feature is found as
            // the surface extrusion whose first sub-feature has the sketch's ID. This search runs
            // in modelDoc, not activeModelDoc.
            boardArea20Extrusion = modelDoc
                .GetDocumentFeatures().Where(x => x.IsSurfaceExtrusionFeature()).ToList()
                .FirstOrDefault(e => e.IGetFirstSubFeature()?.GetSpecificFeature2() != null && ((Feature)e.IGetFirstSubFeature()?.GetSpecificFeature2()).GetID() == sketchAsFeature.GetID());
            
            if (boardArea20Extrusion == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't find create extrude for board area '{boardAreaName}'.");
                return null;
            }

            if (!string.IsNullOrEmpty(boardAreaName))
                boardArea20Extrusion.Name = boardAreaName;

            boardArea20Extrusion.Select(false);
            // Writes the attribute and sets name, description and colour, since no existing area
            // is passed in.
            SetBoardAreaProperties(boardArea20Extrusion, boardArea);
            
            // Bodies are hidden only if the renamed feature can be selected by name as a body
            // feature, and the selection is then cleared.
            if (modelDoc.Extension.SelectByID(boardArea20Extrusion.Name, "BODYFEATURE", 0, 0, 0, false, 0, null))
            {
                modelDoc.FeatureManager.HideBodies();
                modelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);
            }

            return boardArea20Extrusion;
        }

        /// <summary>
        /// Creates a board area in modelDoc, sketching on the top face of the board extrusion, or
        /// on the bottom face for BottomSide. It returns the new extrusion, or null if the face,
        /// sketch, selection or new feature cannot be found.
        /// </summary>
        public Feature CreateBoardArea(BoardArea boardArea, ref bool graphicsSkipped, int boardThickness)
        {
            var topPlane = boardArea.Placement != BoardComponentPlacement.BottomSide;
            var boardAreaName = string.IsNullOrEmpty(boardArea.Designator)
                ? string.IsNullOrEmpty(boardArea.UniqueID)
                    ? ""
                    : boardArea.UniqueID
                : boardArea.Designator;

            modelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);

            if (!SelectPlane(topPlane))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't select plane to create board area '{boardAreaName}'.");
                return null;
            }

            // Only for the bottom face, the cloned shape is mirrored against the Y axis before
            // sketching, and the caller's Shape is left untouched.
            var flippedBA = boardArea.Shape.Clone();
            if(!topPlane)
                flippedBA.MirrorAgainstYAxis();

            var sketchName = SwSketchFactory.CreateComplexSketch(modelDoc, flippedBA, ref graphicsSkipped, out Sketch sketch, onFrontPlane:false);
            if(sketchName == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't create sketch for board area '{boardAreaName}'.");
                return null;
            }
            
            if (!modelDoc.Extension.SelectByID2(sketchName, "SKETCH", 0, 0, 0, false, 0, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Debug($"Can't select sketch for board area '{boardAreaName}'.");
                return null;
            }

            var height = SwUnitConverter.PcbToSw(DesignConstants.BoardAreaHeightInPCBUnits);
            var thickness = SwUnitConverter.PcbToSw(boardThickness);

            // BottomAndTopSide extrudes both ways, height in one direction and height plus
            // thickness in the other. Every other placement extrudes one way by height alone with
            // a single end cap, with the direction set by the face that was selected.
            if (boardArea.Placement == BoardComponentPlacement.BottomAndTopSide)
            {
                modelDoc.FeatureManager.FeatureExtruRefSurface3(false, false, 0, 0, 0, 0, height, height + thickness, false, false, false, false, 0, 0, false, false, false, false, DesignConstants.UseEndCapsForKeepouts, DesignConstants.UseEndCapsForKeepouts, false, false);
            }
            else
            {
                modelDoc.FeatureManager.FeatureExtruRefSurface3(true,false , 0, 0, 0, 0, height, 0, false, false, false, false, 0, 0, false, false, false, false, DesignConstants.UseEndCapsForKeepouts, false, false, false);
            }

            Feature sketchAsFeature = (Feature)sketch;

            // This query is lazy, so both the search and the Count below see the new extrusion.
            var boardAreas = modelDoc.GetDocumentFeatures().Where(x => x.IsSurfaceExtrusionFeature());
            Feature createdKeepOut = boardAreas.FirstOrDefault(e =>
                e.IGetFirstSubFeature()?.GetSpecificFeature2() != null &&
                ((Feature)e.IGetFirstSubFeature()?.GetSpecificFeature2()).GetID() == sketchAsFeature.GetID());

            if (createdKeepOut == null)
            {
                return null;
            }

            // Without a designator the name is the base board-area name and the count of surface
            // extrusions including the new one. With two existing extrusions the new feature gets
            // the base name followed by 3.
            createdKeepOut.Name = string.IsNullOrEmpty(boardArea.Designator) ? string.Format("{0} {1}", DesignConstants.BaseBoardAreaName, boardAreas.Count()) : boardArea.Designator;

            createdKeepOut.Select(false);
            SetBoardAreaProperties(createdKeepOut, boardArea);
            if (modelDoc.Extension.SelectByID(createdKeepOut.Name, "BODYFEATURE", 0, 0, 0, false, 0, null))
            {
                modelDoc.FeatureManager.HideBodies();
                modelDoc.ClearSelection2(bAlwaysDeselectBeforeSelect: true);
            }

            return createdKeepOut;
        }

        /// <summary>
        /// Deletes the board-area attribute from the extrusion named by the designator while
        /// keeping the feature. Returns true whenever the feature exists, even if it carried no
        /// attribute.
        /// </summary>
        public bool RemoveBoardAreaProperties(BoardArea keepout)
        {
            if (KnownBoardAreas.TryGetValue(keepout.Designator, out Feature boardArea))
            {
                if (boardArea != null)
                {
                    var boardAreaAttribute = boardArea.GetSpecificAttribute(a => a.GetDefinition() == SwHostingService.RegisteredAttributes.BoardAreaAttributeDef.UnsafeObject);
                    if (boardAreaAttribute != null)
                        boardAreaAttribute.Delete(true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the area's values into the feature's board-area attribute, creating the attribute
        /// for all configurations if absent. When existingBoardArea is given, only parameters whose
        /// values differ from it are written, and the feature's name, description and colour are
        /// left as they are. Flags are stored as "1" or "0" so GetBoardAreas can read them back.
        /// </summary>
        private void SetBoardAreaProperties(Feature feature, BoardArea boardarea, BoardArea existingBoardArea = null)
        {
            var boardAreaAttribute = feature.GetSpecificAttribute(a => a.GetDefinition() == SwHostingService.RegisteredAttributes.BoardAreaAttributeDef.UnsafeObject);

            // The attribute instance name is the designator plus the suffix, for example
            // "KO1_BoardAreaAttribute". An empty designator uses the feature name in its place.
            if (boardAreaAttribute == null)
                boardAreaAttribute = SwHostingService.RegisteredAttributes.BoardAreaAttributeDef.UnsafeObject.CreateInstance5(this.modelDoc, feature, (string.IsNullOrEmpty(boardarea.Designator) ? feature.Name : boardarea.Designator) + "_" + BoardAreaAttributeName, 0, (int)swInConfigurationOpts_e.swAllConfiguration);

            // If the attribute can be neither found nor created, a warning is logged, and with no
            // existing area the name, description and colour are still applied.
            if (boardAreaAttribute != null)
            {
                if (existingBoardArea == null || (boardarea.RestrictsCopper != existingBoardArea.RestrictsCopper))
                    boardAreaAttribute.IGetParameter("RestrictsCopper").SetStringValue(boardarea.RestrictsCopper ? "1" : "0");
                if (existingBoardArea == null || (boardarea.RestrictsSMDPad != existingBoardArea.RestrictsSMDPad))
                    boardAreaAttribute.IGetParameter("RestrictsSMDPad").SetStringValue(boardarea.RestrictsSMDPad ? "1" : "0");
                if (existingBoardArea == null || (boardarea.RestrictsTHPad != existingBoardArea.RestrictsTHPad))
                    boardAreaAttribute.IGetParameter("RestrictsTHPad").SetStringValue(boardarea.RestrictsTHPad ? "1" : "0");
                if (existingBoardArea == null || (boardarea.RestrictsTrack != existingBoardArea.RestrictsTrack))
                    boardAreaAttribute.IGetParameter("RestrictsTrack").SetStringValue(boardarea.RestrictsTrack ? "1" : "0");
                if (existingBoardArea == null || (boardarea.RestrictsVia != existingBoardArea.RestrictsVia))
                    boardAreaAttribute.IGetParameter("RestrictsVia").SetStringValue(boardarea.RestrictsVia ? "1" : "0");
                if (existingBoardArea == null || (boardarea.Comment != existingBoardArea.Comment))
                    boardAreaAttribute.IGetParameter("Comment").SetStringValue(boardarea.Comment);
                if (existingBoardArea == null || (boardarea.UniqueID != existingBoardArea.UniqueID))
                    boardAreaAttribute.IGetParameter("Uid").SetStringValue(boardarea.UniqueID);
            }
            else
                MechatronicAddin.ErrorHandlingService.LogWarning($"Failed to setup properties for {boardarea.Designator}");

            if (existingBoardArea == null)
            {
                if (!string.IsNullOrEmpty(boardarea.Designator))
                    feature.Name = boardarea.Designator;
                // Description is always overwritten with the comment, even when the name is kept
                // because the designator is empty.
                feature.Description = boardarea.Comment;


                // set surface color
                var faces = (object[])feature.GetFaces();
                if (faces != null)
                {
                    foreach (var face in faces.OfType<Face2>())
                    {
                        // The same default colour and material values are applied to every face of
                        // the feature.
                        face.MaterialPropertyValues = SwMaterialUtil.MaterialPropertyValuesToArray(DesignConstants.BoardAreaDefaultColor,1,1,0.01,0.01, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the feature by the given name rather than the area's designator, so a renamed
        /// area can still be found under its old name. Returns false when no feature has that name.
        /// </summary>
        public bool UpdateBoardAreaProperties(string name, BoardArea boardarea, BoardArea existingBoardArea = null)
        {
            if (KnownBoardAreas.TryGetValue(name, out Feature boardArea))
            {
                if (boardArea != null)
                {
                    SetBoardAreaProperties(boardArea, boardarea, existingBoardArea);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes the extrusion named by the designator, then its sketch. The sketch sub-feature
        /// is fetched before the deletion, while the extrusion still exists. The result reflects
        /// only the extrusion's deletion; if the sketch is already gone or cannot be selected, it
        /// is skipped.
        /// </summary>
        public bool DeleteBoardArea(BoardArea boardarea)
        {
            if (KnownBoardAreas.TryGetValue(boardarea.Designator, out Feature keepoutArea))
            {
                var selected = keepoutArea.Select(false);
                if (!selected)
                    return false;

                var sketchFeature = keepoutArea.GetSketchSubFeature();

                var deleted = modelDoc.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed);

                if (deleted)
                {
                    if (sketchFeature != null && sketchFeature.Select(false))
                    {
                        modelDoc.Extension.DeleteSelection2((int)swDeleteSelectionOptions_e.swDelete_Absorbed);
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Selects the face of the board extrusion whose normal is (0, 0, 1) for the top, or (0, 0,
        /// -1) for the bottom. Fails when the board extrusion or that face is missing, or the
        /// selection does not take.
        /// </summary>
        private bool SelectPlane(bool topPlane = true)
        {
            var boardExtrusion = modelDoc.GetBoardExtrusionFeature();

            if (boardExtrusion == null)
                return false;

            var topFace = boardExtrusion.FindFirstFaceWithNormal(0, 0, topPlane ? 1 : -1);
            if (topFace == null)
                return false;

            return ((Entity)topFace).Select4(false, null);
        }

        

    }
}
