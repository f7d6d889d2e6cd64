/*
 * Builds the 3D bodies of a multi-region board in a SolidWorks part: each region's sketch is
 * extruded between its bottom and top layer Z, and flex regions are then turned into sheet metal.
 * CreateRegions drives the steps in a fixed order: flex extrusions and conversions, then rigid
 * extrusions, then split-line features between neighbouring regions, then face recoloring, then
 * attributes. The per-region RegionObjectInfo carries state between the steps, because later steps
 * read the Extrusion, SheetMetalConversion and Body that earlier steps store on it. Board geometry
 * arrives in PCB units and goes through SwUnitConverter before it reaches the SolidWorks API.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.LogEntry;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using ClipperLib;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static class RegionsImporter
    {
        #region Public methods

        /// <summary>
        /// Expects every region object to already have SketchRegion, Thickness, RegionContour and
        /// BoardRegion filled in. A region whose extrusion fails keeps a null Extrusion and gets no
        /// attributes in the last loop.
        /// </summary>
        public static void CreateRegions(ModelDoc2 modelDoc, SwBoardContext boardContext, List<RegionObjectInfo> regionObjects)
        {
            using (var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                var thicknessesPcb = new System.Collections.Generic.HashSet<int>();
                foreach (var regionObject in regionObjects)
                {
                    // Flex regions are handled first, in their own loop, so each flex region is
                    // extruded and converted to sheet metal before any rigid region is extruded.
                    if (!regionObject.BoardRegion.IsFlex)
                        continue;

                    if (!thicknessesPcb.Contains(regionObject.Thickness))
                        thicknessesPcb.Add(regionObject.Thickness);

                    // Flex bodies take a sheet-metal material built from the region colour. Rigid
                    // bodies use a plain material array built from the same colour and fixed
                    // property values.
                    var material = SwMaterialUtil.GetSheetMetalMaterial(regionObject.BoardRegion.Color);
                    logger.Debug($"Adding flex region '{regionObject.BoardRegion.Name}' with bottom {regionObject.BoardRegion.RegionLayerZBottom} and thickness {regionObject.Thickness}");
                    CreateExtrusion(modelDoc, material, regionObject, needZHook: false, mergeExtrudes: true);
                    ConvertToSheetMetal(modelDoc, regionObject);
                }

                foreach (var regionObject in regionObjects)
                {
                    if (regionObject.BoardRegion.IsFlex)
                        continue;

                    var material = SwMaterialUtil.MaterialPropertyValuesToArray(regionObject.BoardRegion.Color, 1, 1, 0.01, 0.01, 0, 0);
                    logger.Debug($"Adding rigid region '{regionObject.BoardRegion.Name}' with bottom {regionObject.BoardRegion.RegionLayerZBottom} and thickness {regionObject.Thickness}");
                    CreateExtrusion(modelDoc, material, regionObject, needZHook: false, mergeExtrudes: true);
                }

                // Split lines need the finished features, including SheetMetalConversion for flex
                // regions, so they can only be added after both loops have run.
                var splitLineFeatures = AddSplitLineFeatures(modelDoc, boardContext, regionObjects);
                var hasSplitLines = splitLineFeatures.Any();
                // The face colour pass runs only when the document has split-line features. If no
                // board sketch is found, an empty list comes back and recoloring is skipped.
                if (hasSplitLines)
                {
                    FixSurfaceColorForRigidRegions(modelDoc, regionObjects, splitLineFeatures);
                }

                // Attributes go last, so they attach to the extrusion that ends up named after the
                // region.
                foreach (var regionObject in regionObjects)
                {
                    if (regionObject.Extrusion == null)
                        continue;

                    logger.Trace("Adding attributes for region '" + regionObject.BoardRegion.Name + "'");
                    SetAttributesForRegionObject(modelDoc, regionObject);
                }
            }
        }

        /// <summary>
        /// Selects the extrusion's first face whose normal is -Z, that is the region's bottom face,
        /// and converts the body to sheet metal with the region's thickness. Every failure path
        /// logs an error and returns with SheetMetalConversion still unset. Later steps test for
        /// that null before using the conversion.
        /// </summary>
        public static void ConvertToSheetMetal(ModelDoc2 modelDoc, RegionObjectInfo regionObject)
        {
            var thicknessPcb = regionObject.Thickness;
            var thicknessSw = SwUnitConverter.PcbToSw(thicknessPcb);
            modelDoc.ClearSelection2(true);
            SelectData selectData = modelDoc.ISelectionManager.CreateSelectData();
            // With no extrusion there is no face to pick, so a failed extrusion falls into the
            // same error as a missing bottom face.
            var faceToSelect = regionObject.Extrusion != null ? SwDocFeatures.FindFirstFaceWithNormal(regionObject.Extrusion, 0, 0, -1) : null;
            if (faceToSelect == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Can't convert " + regionObject.BoardRegion.Name + " to sheet metal");
                return;
            }
            var selected = ((Entity)faceToSelect).Select4(false, selectData);
            if (!selected)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Can't convert " + regionObject.BoardRegion.Name + " to sheet metal");
                return;
            }

            // Passes the region thickness, converted to SolidWorks units, as the sheet thickness.
            // All other conversion options are fixed values.
            var result = modelDoc.FeatureManager.InsertConvertToSheetMetal2(
                thicknessSw,
                false,
                false,
                0.0005,
                0.0005,
                0,
                0.5,
                1,
                0.5,
                false);

            if (!result)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Can't convert " + regionObject.BoardRegion.Name + " to sheet metal");
                return;
            }

            modelDoc.ClearSelection2(true);
            // The conversion is not returned by InsertConvertToSheetMetal2, so it is taken as the
            // last feature added. The selection is cleared first so nothing stays selected for the
            // next feature.
            regionObject.SheetMetalConversion = (Feature)modelDoc.Extension.GetLastFeatureAdded();
            regionObject.Body = SwDocFeatures.FindBodyWithFeature(modelDoc, regionObject.Extrusion);
            regionObject.Body.Name = regionObject.BoardRegion.Name;
            regionObject.SheetMetalConversion.Name = "Convert-Solid " + regionObject.BoardRegion.Name;
            // Copies the extrusion's material to the conversion feature so the converted body
            // keeps the region colour.
            var materialPropertyValues = regionObject.Extrusion.GetMaterialPropertyValues();
            regionObject.SheetMetalConversion.SetMaterialPropertyValues(materialPropertyValues);
        }

        /// <summary>
        /// Attaches an attribute named "Region_" plus the region name to the extrusion, valid in
        /// all configurations. It stores the name, the flex and locked flags as 1 or 0, and the
        /// layer Z values exactly as they arrive in PCB units, without unit conversion.
        /// </summary>
        public static void SetAttributesForRegionObject(ModelDoc2 modelDoc, RegionObjectInfo regionObject)
        {
            var ctx = SwHostingService.RegisteredAttributes.MultiRegionBoardRegionAttributeDef.UnsafeObject.CreateInstance5(
                modelDoc,
                regionObject.Extrusion,
                "Region_" + regionObject.BoardRegion.Name,
                0,
                (int)swInConfigurationOpts_e.swAllConfiguration);
            // CreateInstance5 returns null if the attribute cannot be made, for example on a
            // duplicate name. The region is then logged and left without parameters.
            if (ctx == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.MessageCantCreateAttribute + regionObject.BoardRegion.Name);
                return;
            }

            ((Parameter)ctx.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_Name")).SetStringValue(regionObject.BoardRegion.Name);
            ((Parameter)ctx.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_IsFlex")).SetDoubleValue(regionObject.BoardRegion.IsFlex ? 1 : 0);
            ((Parameter)ctx.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_LayerZTop")).SetDoubleValue(regionObject.BoardRegion.RegionLayerZTop);
            ((Parameter)ctx.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_LayerZBottom")).SetDoubleValue(regionObject.BoardRegion.RegionLayerZBottom);
            ((Parameter)ctx.GetParameter("MelnotroMechatronic_MultiRegionBoard_Region_IsLocked3d")).SetDoubleValue(regionObject.BoardRegion.IsLocked3d ? 1 : 0);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Gives faces of sheet-metal and split-line features the material of the region they lie
        /// in. The faces are matched to regions in 2D by their edge endpoints.
        /// </summary>
        private static void FixSurfaceColorForRigidRegions(ModelDoc2 modelDoc, List<RegionObjectInfo> regionObjects, IEnumerable<Feature> splitLineFeatures = null)
        {
            var regionFeatures = regionObjects.Where(x => x.SheetMetalConversion != null).Select(x => x.SheetMetalConversion).ToList();
            // When no list is passed in, all split-line features are read from the document.
            var splitLines = splitLineFeatures ?? RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc);
            regionFeatures.AddRange(splitLines);
            foreach (var feature in regionFeatures)
            {
                foreach (Face2 face2 in SwDocFeatures.GetFeatureFaces(feature))
                {
                    var edges = face2.GetEdges();
                    if (null == edges)
                        continue;

                    // Only edges that have both a start and an end vertex become lines. Closed
                    // edges such as full circles have no vertices and are ignored. The Z value is
                    // dropped, and X and Y are converted to PCB units.
                    var faceLines = new List<BoardLine>();
                    foreach (Edge edge in edges)
                    {
                        var startVertex = (Vertex)edge.GetStartVertex();
                        var endVertex = (Vertex)edge.GetEndVertex();
                        if (startVertex != null && endVertex != null)
                        {
                            var p1Raw = startVertex.GetPoint();
                            var p2Raw = endVertex.GetPoint();
                            BoardPoint startPoint = new BoardPoint(SwUnitConverter.SwToPcb(p1Raw[0]), SwUnitConverter.SwToPcb(p1Raw[1]));
                            BoardPoint endPoint = new BoardPoint(SwUnitConverter.SwToPcb(p2Raw[0]), SwUnitConverter.SwToPcb(p2Raw[1]));
                            faceLines.Add(new BoardLine(startPoint, endPoint));
                        }
                    }
                    // The first region in list order that passes the test below claims the face,
                    // and the loop then moves on to the next face.
                    foreach (var regionObject in regionObjects)
                    {
                        // Counts edges from the start of the face's edge list whose two endpoints
                        // are both inside the region contour. Counting stops at the first edge
                        // that is outside, and also once two edges have been found. For example,
                        // edges in, in, out give a count of 2, which is a match. Edges in, out, in
                        // give a count of 1, which is no match.
                        int insideEdgeCount = 0;
                        foreach (var edge in faceLines)
                        {
                            var point = new IntPoint(edge.StartPoint.X, (long)edge.StartPoint.Y);
                            var point2 = new IntPoint(edge.EndPoint.X, (long)edge.EndPoint.Y);
                            if (!regionObject.RegionContour.IsPointInside(point) || !regionObject.RegionContour.IsPointInside(point2))
                            {
                                break;
                            }
                            if (++insideEdgeCount <= 1)
                                continue;
                            break;
                        }
                        // A face needs at least two leading edges inside the contour to belong to
                        // the region. Faces with fewer are left for the next region.
                        if (insideEdgeCount <= 1)
                            continue;

                        double[] thisRegionObjectMaterialValues = regionObject.Extrusion.GetMaterialPropertyValues();
                        double[] otherMaterialPropertyValues = face2.MaterialPropertyValues;
                        // The face is rewritten when it has no material of its own, or when its
                        // material differs from the region extrusion's. A face that already
                        // matches is left alone and is not logged.
                        if (otherMaterialPropertyValues == null || (null != thisRegionObjectMaterialValues && !thisRegionObjectMaterialValues.SequenceEqual(otherMaterialPropertyValues)))
                        {
                            face2.MaterialPropertyValues = thisRegionObjectMaterialValues;
                            MechatronicAddin.ErrorHandlingService.Logger.Trace("Fixed face color for feature '" + feature.Name + "'");
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Extrudes the region's selected sketch region, starting at an offset of the bottom Z from
        /// the sketch plane and running for the thickness. The new feature and its body are stored
        /// on the region object.
        /// </summary>
        private static void CreateExtrusion(ModelDoc2 modelDoc, double[] material, RegionObjectInfo regionObject, bool needZHook, bool mergeExtrudes)
        {
            int extrusionThicknessPcb = regionObject.Thickness;
            double extrusionThicknessMeters = SwUnitConverter.PcbToSw(extrusionThicknessPcb);
            int extrusionBottomPcb = regionObject.BoardRegion.RegionLayerZBottom;
            double extrusionBottomMeters = SwUnitConverter.PcbToSw(extrusionBottomPcb);
            modelDoc.ClearSelection2(true);
            regionObject.SketchRegion.Select(false, 0);
            // needZHook moves the bottom up by 1 µm and shortens the body by 2 µm, so both faces
            // sit 1 µm inside the nominal layer planes. For example, bottom 0 and thickness 0.0016
            // m become bottom 0.000001 m and top 0.001599 m.
            if (needZHook)
            {
                extrusionThicknessMeters -= 0.000002;
                extrusionBottomMeters += 0.000001;
            }
            // The start offset is always passed as a positive distance. A negative bottom Z is
            // handled by the last argument, which flips the offset direction. For example, a
            // bottom of -0.0005 m gives an offset of 0.0005 m with the flip set.
            regionObject.Extrusion = modelDoc.FeatureManager.FeatureExtrusion3(
                true,
                false,
                false,
                (int)swStartConditions_e.swStartSketchPlane,
                0,
                extrusionThicknessMeters,
                0,
                false,
                false,
                false,
                false,
                0,
                0,
                false,
                false,
                false,
                false,
                mergeExtrudes,
                true,
                true,
                (int)swStartConditions_e.swStartOffset,
                Math.Abs(extrusionBottomMeters),
                extrusionBottomMeters < 0);
            modelDoc.ClearSelection2(true);
            // On failure, Body and the feature name are left untouched, and the caller continues
            // with the next region.
            if (regionObject.Extrusion == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Can't create extrusion for region " + regionObject.BoardRegion.Name);
                return;
            }
            regionObject.Body = SwDocFeatures.FindBodyWithFeature(modelDoc, regionObject.Extrusion);
            var regionObjectName = regionObject.BoardRegion.Name;
            regionObject.Extrusion.Name = regionObjectName;
            // SolidWorks keeps the old name when the new one clashes with an existing feature.
            // Reading the name back detects this, and the fallback adds an "RFRegion_" prefix.
            if (regionObject.Extrusion.Name != regionObjectName)
            {
                regionObject.Extrusion.Name = "RFRegion_" + regionObjectName;
                MechatronicAddin.ErrorHandlingService.LogWarning("The region " + regionObjectName + " was renamed to " + regionObject.Extrusion.Name + " because its name was conflicting with the name of one of existing features");
            }
            regionObject.Extrusion.SetMaterialPropertyValues(material);
        }

        /// <summary>
        /// Adds a split-line feature on the shared top and/or bottom faces for each board split
        /// line whose two named regions exist. It returns every split-line feature in the document
        /// afterwards, not only the ones added here.
        /// </summary>
        private static List<Feature> AddSplitLineFeatures(ModelDoc2 modelDoc, SwBoardContext boardContext, List<RegionObjectInfo> regionObjects)
        {
            using (var logger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                // FailedSplitLines is reset on each call, so it only ever lists the failures from
                // this run.
                boardContext.MultiRegionContext.FailedSplitLines.Clear();
                var boardSketch = RigidFlexDocFeatures.GetBoardSketch(modelDoc);
                if (boardSketch == null)
                {
                    MechatronicAddin.ErrorHandlingService.LogError(LocalizedStrings.WarningCannotFindBoardSketch);
                    return new List<Feature>();
                }

                var isFirst = true;
                var splitLinesNeedAddBySketchLine = false;
                foreach (var splitLine in boardContext.BoardData.BoardSplitLines)
                {
                    // Regions are matched by name, and the first match wins. A split line that
                    // names a region not in the list is skipped silently.
                    var leftInfo = regionObjects.FirstOrDefault(x => x.BoardRegion.Name == splitLine.LeftRegionName);
                    if (leftInfo == null)
                        continue;
                    var rightInfo = regionObjects.FirstOrDefault(x => x.BoardRegion.Name == splitLine.RightRegionName);
                    if (rightInfo == null)
                        continue;

                    // A split line is built only on a side where both regions share the same layer
                    // Z. Regions that share neither top nor bottom have no common face to split.
                    var isTopSplitLine = leftInfo.BoardRegion.RegionLayerZTop == rightInfo.BoardRegion.RegionLayerZTop;
                    var isBottomSplitLine = leftInfo.BoardRegion.RegionLayerZBottom == rightInfo.BoardRegion.RegionLayerZBottom;
                    if (!isTopSplitLine && !isBottomSplitLine)
                        continue;

                    // The board-sketch projection is always tried first. The sketch-line fallback
                    // is needed only when that projection adds nothing and the faces were not
                    // reported as already split.
                    var needAddBySketchLine = !AddSplitLineWithBoardSketch(modelDoc, boardSketch, leftInfo, rightInfo, isTopSplitLine, isBottomSplitLine, out var alreadySplitted) && !alreadySplitted;
                    // Only the first processed split line decides the flag. If it needed the
                    // fallback, every later split line also goes through the sketch-line path,
                    // even when its board-sketch projection already succeeded.
                    if (isFirst)
                    {
                        isFirst = false;
                        if (needAddBySketchLine)
                            splitLinesNeedAddBySketchLine = true;
                    }

                    if (needAddBySketchLine || splitLinesNeedAddBySketchLine)
                    {
                        if (AddSplitLineWithSketchLine(modelDoc, boardSketch, splitLine, leftInfo.BoardRegion.RegionLayerZBottom, leftInfo.BoardRegion.RegionLayerZTop, isTopSplitLine, isBottomSplitLine))
                        {
                            logger.Trace("Added split line feature by added sketch line (for regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "')");
                        }
                        else
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Debug(LocalizedStrings.WarningUnableBuildSpliLine, splitLine.LeftRegionName, splitLine.RightRegionName);
                            // Split lines that fail both ways are recorded in the board context
                            // for the caller to inspect. They are logged only at debug level.
                            boardContext.MultiRegionContext.FailedSplitLines.Add(splitLine);
                        }
                    }
                    else if (alreadySplitted)
                    {
                        logger.Trace("Split line feature (by board sketch) is already exists (for regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "')");
                    }
                    else
                    {
                        logger.Trace("Added split line feature by board sketch (for regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "')");
                    }

                    modelDoc.ClearSelection2(true);
                }

                return RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc).ToList();
            }
        }

        /// <summary>
        /// Projects the whole board sketch onto one face of each shared side, preferring the left
        /// region's face and using the right one otherwise. Flex regions are looked up through
        /// their sheet-metal conversion and rigid regions through their extrusion. Returns true
        /// only if the number of split-line features grew.
        /// </summary>
        private static bool AddSplitLineWithBoardSketch(ModelDoc2 modelDoc, Sketch boardSketch, RegionObjectInfo leftRegionInfo, RegionObjectInfo rightRegionInfo, bool isTopSplitLine, bool isBottomSplitLine, out bool alreadySplitted)
        {
            alreadySplitted = false;
            if (!isTopSplitLine && !isBottomSplitLine)
                return false;

            var rightRegionFeature = rightRegionInfo.BoardRegion.IsFlex ? rightRegionInfo.SheetMetalConversion : rightRegionInfo.Extrusion;
            var rightBottomFace = SwDocFeatures.FindFirstFaceWithNormal(rightRegionFeature, 0, 0, -1);
            var rightTopFace = SwDocFeatures.FindFirstFaceWithNormal(rightRegionFeature, 0, 0, 1);
            var leftRegionFeature = leftRegionInfo.BoardRegion.IsFlex ? leftRegionInfo.SheetMetalConversion : leftRegionInfo.Extrusion;
            var leftBottomFace = SwDocFeatures.FindFirstFaceWithNormal(leftRegionFeature, 0, 0, -1);
            var leftTopFace = SwDocFeatures.FindFirstFaceWithNormal(leftRegionFeature, 0, 0, 1);
            Entity selectedTopFace = null;
            if (isTopSplitLine)
                selectedTopFace = (Entity)(leftTopFace ?? rightTopFace);
            Entity selectedBottomFace = null;
            if (isBottomSplitLine)
                selectedBottomFace = (Entity)(leftBottomFace ?? rightBottomFace);
            // No top or bottom face is found on either region, and the code treats this as already
            // split. It reports false with alreadySplitted set, so the caller does not try the
            // sketch-line fallback.
            if (selectedTopFace == null && selectedBottomFace == null)
            {
                alreadySplitted = true;
                return false;
            }

            modelDoc.ClearSelection2(true);
            // The sketch gets the SplitLine mark and the faces get the Region mark, so
            // InsertSplitLineProject can tell the projected sketch apart from the target faces.
            if (!((Feature)boardSketch).Select2(true, (int)SelectedObjectMarkType.SplitLine))
            {
                MechatronicAddin.ErrorHandlingService.LogWarning(LocalizedStrings.WarningCannotSelectBoardSketchToCreateSplitLine);
                return false;
            }
            if (selectedTopFace != null)
                selectedTopFace.Select2(true, (int)SelectedObjectMarkType.Region);
            if (selectedBottomFace != null)
                selectedBottomFace.Select2(true, (int)SelectedObjectMarkType.Region);
            // Success is judged by comparing the number of split-line features before and after
            // the insert.
            var countOfFeatures = RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc).Count();
            modelDoc.InsertSplitLineProject(false, false);
            var countOfFeaturesAfter = RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc).Count();
            return countOfFeaturesAfter > countOfFeatures;
        }

        /// <summary>
        /// Draws a dedicated sketch line for one split line and projects it onto the face at the
        /// line's midpoint, at the top Z and/or bottom Z. The left region's Z values are used,
        /// which on a shared side equal the right region's.
        /// </summary>
        private static bool AddSplitLineWithSketchLine(ModelDoc2 modelDoc, Sketch boardSketch, SplitLine splitLine, int bottomZ, int topZ, bool isTopSplitLine, bool isBottomSplitLine)
        {
            var splitSketchSegment = AddSplitLineSketchSegment(modelDoc, boardSketch, splitLine, bottomZ);
            if (splitSketchSegment == null)
            {
                return false;
            }

            modelDoc.ClearSelection2(true);
            splitSketchSegment.Select2(true, (int)SelectedObjectMarkType.SplitLine);
            // The midpoint of the split line lies on the boundary between the two regions. The
            // selection there picks the face that the projection should split.
            var middlePointX = SwUnitConverter.PcbToSw(((BoardLine)splitLine).MiddlePoint.X);
            var middlePointY = SwUnitConverter.PcbToSw(((BoardLine)splitLine).MiddlePoint.Y);
            if (isTopSplitLine)
            {
                var topZSw = SwUnitConverter.PcbToSw(topZ);
                modelDoc.Extension.SelectByID2(string.Empty, "FACE", middlePointX, middlePointY, topZSw, true, (int)SelectedObjectMarkType.Region, null, 0);
            }
            if (isBottomSplitLine)
            {
                var bottomZSw = SwUnitConverter.PcbToSw(bottomZ);
                modelDoc.Extension.SelectByID2(string.Empty, "FACE", middlePointX, middlePointY, bottomZSw, true, (int)SelectedObjectMarkType.Region, null, 0);
            }

            var countOfFeatures = RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc).Count();
            modelDoc.InsertSplitLineProject(false, false);
            var countOfFeaturesAfter = RigidFlexDocFeatures.GetSpliLineFeatures(modelDoc).Count();
            if (countOfFeaturesAfter > countOfFeatures)
            {
                return true;
            }

            // On failure the helper sketch line is selected and deleted, so it does not stay in
            // the model.
            modelDoc.ClearSelection2(true);
            splitSketchSegment.Select2(true, (int)SelectedObjectMarkType.Sketch);
            modelDoc.DeleteSelection(false);
            return false;
        }

        /// <summary>
        /// Opens a new sketch on the face found at the split line's midpoint and bottom Z, and
        /// draws the split line in it. Returns null when the face, the active sketch or the line
        /// cannot be obtained.
        /// </summary>
        private static SketchSegment AddSplitLineSketchSegment(ModelDoc2 modelDoc, Sketch boardSketch, SplitLine splitLine, int bottomZ)
        {
            modelDoc.ClearSelection2(true);
            var middlePointX = SwUnitConverter.PcbToSw(((BoardLine)splitLine).MiddlePoint.X);
            var middlePointY = SwUnitConverter.PcbToSw(((BoardLine)splitLine).MiddlePoint.Y);
            var bottomZSw = SwUnitConverter.PcbToSw(bottomZ);
            // This selection is what InsertSketch uses as the sketch plane, so it must succeed
            // before the sketch is opened.
            if (!modelDoc.Extension.SelectByID2(string.Empty, "FACE", middlePointX, middlePointY, bottomZSw, true, (int)SelectedObjectMarkType.Region, null, 0))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot select face to create split line between regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "'");
                return null;
            }

            var sketchX1 = SwUnitConverter.PcbToSw(((BoardLine)splitLine).StartPoint.X);
            var sketchY1 = SwUnitConverter.PcbToSw(((BoardLine)splitLine).StartPoint.Y);
            var sketchX2 = SwUnitConverter.PcbToSw(((BoardLine)splitLine).EndPoint.X);
            var sketchY2 = SwUnitConverter.PcbToSw(((BoardLine)splitLine).EndPoint.Y);
            // Looks for a board-sketch line with the same endpoints, in either direction. When one
            // is found, its actual point coordinates replace the ones computed from the split
            // line, and its points are merged with the new line's points afterwards.
            SketchSegment sketchSegment = FindSketchLineSegment(boardSketch.GetSketchSegments(), sketchX1, sketchY1, 0, sketchX2, sketchY2, 0);
            var sketchManager = modelDoc.SketchManager;
            sketchManager.InsertSketch(false);
            var sketch = (Sketch)modelDoc.GetActiveSketch2();
            if (sketch == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot find active sketch to add splite line between regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "'");
                return null;
            }
            var startPoint = sketchSegment != null ? sketchSegment.GetStartPoint(false) : null;
            var endPoint = sketchSegment != null ? sketchSegment.GetEndPoint(false) : null;
            if (startPoint != null && endPoint != null)
            {
                sketchX1 = (startPoint).X;
                sketchY1 = (startPoint).Y;
                sketchX2 = (endPoint).X;
                sketchY2 = (endPoint).Y;
            }

            SketchSegment lineSegment = null;
            SwSketchFactory.ExecuteSketchAction(() =>
            {
                double z = 0;
                // The new line is drawn with X negated and Y unchanged, at Z 0 in the new sketch's
                // coordinates.
                lineSegment = sketchManager.CreateLine(-sketchX1, sketchY1, z, -sketchX2, sketchY2, z);
            }, sketch, modelDoc, false, true);

            if (lineSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot create sketch line to add splite line between regions '" + splitLine.LeftRegionName + "' and '" + splitLine.RightRegionName + "'");
                return null;
            }
            // Ties the new line's endpoints to the matching board-sketch segment. The segment
            // passed here may be null if no match was found.
            SwSketchFactory.AddMergeConstraintsForPoints(modelDoc, lineSegment, sketchSegment);
            return lineSegment;
        }

        /// <summary>
        /// Returns the first non-construction sketch line with a curve whose two endpoints lie
        /// close to the given points, in either order. Returns null when the array is null or no
        /// segment matches.
        /// </summary>
        private static SketchSegment FindSketchLineSegment(object[] segments, double x1, double y1, double z1, double x2, double y2, double z2)
        {
            var start = new[] { x1, y1, z1 };
            var end = new[] { x2, y2, z2 };
            if (segments != null)
            {
                foreach (SketchSegment sketchSegment in segments)
                {
                    var curve = (Curve)sketchSegment.GetCurve();
                    // Segments that have no curve, or that are construction geometry, cannot be
                    // the board outline edge and are skipped.
                    if (curve == null || sketchSegment.ConstructionGeometry) continue;
                    if (sketchSegment is SketchLine sketchLine)
                    {
                        SketchPoint s = sketchLine.GetStartPoint2();
                        SketchPoint e = sketchLine.GetEndPoint2();

                        // Both endpoint orders are accepted because the board sketch may store the
                        // line in the opposite direction from the split line.
                        if ((s.IsCloseTo(start) && e.IsCloseTo(end)) ||
                            (s.IsCloseTo(end) && e.IsCloseTo(start)))
                        {
                            return sketchSegment;
                        }
                    }
                }
            }

            return null;
        }

        #endregion Private methods
    }
}
