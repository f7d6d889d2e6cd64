/*
 * Builds the outer outline of a multi-region rigid-flex board, and the split lines between its
 * regions, from a SolidWorks part. GetMultiRegionBoardOutline drives the work. GetRegions pairs
 * each board region with its extrusion feature and gives each region a shape.
 * ExtractBoardSplitlines finds a line shared by each pair of regions. The board sketch's edges,
 * minus those lying on split lines, are then chained end to end into one ordered outline.
 * GetExtrusionSketchRegions is shared by both region passes to reach the sketch regions behind an
 * extrusion. Most failures are logged and turned into a null result or a skipped region, but a
 * region sketch with more than one loop throws.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex.Topology;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    public static class RegionsExporter
    {
        /// <summary>
        /// Every out parameter is reset before the first return, so early exits leave them null or
        /// default. A missing sketch returns null even though splitLines, boardRegions and
        /// boardZRange are already filled. showErrors only controls logging here: the null returns
        /// happen either way.
        /// </summary>
        public static ComplexShape GetMultiRegionBoardOutline(SwBoardContext boardContext,
            out List<SplitLine> splitLines, out Dictionary<BoardRegion, Feature> boardRegions, out BoardZRange boardZRange,
             bool showErrors = false)
        {
            ComplexShape outlineShape = null;
            using (new Contracts.Utilities.ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                splitLines = null;
                boardRegions = null;
                boardZRange = default(BoardZRange);     
               
                ModelDoc2 boardModelDoc2 = (ModelDoc2) boardContext.BoardOutlinePart;
                if (boardModelDoc2 == null)
                    return null;

                // GetRegions is all-or-nothing and returns null if any region had a broken
                // extrusion or sketch, so no partial outline is built from a subset of regions.
                boardRegions = GetRegions(boardContext.Assembly, boardModelDoc2,
                    boardContext.MultiRegionContext.ComponentAssemblies, boardContext.MultiRegionContext.IsRF20Board);
                
                if (boardRegions == null)
                {
                    return null;
                }

                splitLines = ExtractBoardSplitlines(boardModelDoc2, boardRegions);

                // Each value of the range is passed through SwUnitConverter.SwToPcb, so callers
                // get the Z range in the same units as the rest of the exported board data.
                BoardZRange boardZRangeCm = RigidFlexDocFeatures.GetMaxBoardZRange((ModelDoc2) boardModelDoc2);
                boardZRange = boardZRangeCm.Convert(d => SwUnitConverter.SwToPcb(d));

                Sketch boardSketch = RigidFlexDocFeatures.GetBoardSketch(boardModelDoc2);

                if (boardSketch == null)
                {                    
                    return null;
                }

                // Keys are the converted shapes, so later removals and the chaining work by shape.
                // The original edge is kept as the value only for the orientation test against the
                // sketch face.
                Dictionary<GeometricShape, Edge> swEdgesSketch = new Dictionary<GeometricShape, Edge>();

                foreach (SketchContour swSketchContour in boardSketch.GetSketchContours())
                {
                    object[] swEdges = swSketchContour.GetEdges();
                    if (swEdges != null)
                    {
                        foreach (Edge swEdge in swEdges)
                        {
                            GeometricShape sketchShape = SwShapeFactory.GetSketchShape(null, swEdge);
                            swEdgesSketch.Add(sketchShape, swEdge);
                        }
                    }
                }

                // Splines only produce a warning here; they are still kept in the edge set and
                // take part in chaining.
                if (showErrors && swEdgesSketch.Any(x => x.Key.ShapeType == GeometricShapeType.Spline))
                {
                    SwHoleCollector.LogWarning_SplinesAreNotSupportedForObject(LocalizedStrings.BoardOutline);
                }

                // Split lines run inside the board between regions. Removing the sketch edge
                // nearest to each one leaves only the outer boundary. A split line with no
                // matching edge is skipped, and its internal edge stays in the set.
                foreach (SplitLine splitLine in splitLines)
                {
                    GeometricShape geometricShape = TopologyHelper.FindNeareshShape(swEdgesSketch.Keys, splitLine);
                    if (geometricShape == null)
                    {
                        if (showErrors)
                            MechatronicAddin.ErrorHandlingService.LogError("Can't find splitline in outline shape");
                        continue;
                    }
                    swEdgesSketch.Remove(geometricShape);
                }

                // Nothing left means every sketch edge was consumed as a split line, or the sketch
                // had no contour edges, so there is no outer boundary to build.
                if (swEdgesSketch.Count == 0)
                {
                    if (showErrors)
                        MechatronicAddin.ErrorHandlingService.LogError(
                            "Wrong number of edges is detected in the sketch contours of board outline shape.");
                    return null;
                }


                // The first remaining edge sets the direction of the whole chain. It is reversed
                // if it does not run in the sense of the face of the first sketch region's first
                // loop, and every later shape is oriented to follow on from it.
                KeyValuePair<GeometricShape, Edge> edgeKeyValuePair = swEdgesSketch.First();
                SketchRegion firstSketchRegion = boardSketch.GetSketchRegions()[0] as SketchRegion;
                Face2 swFace = firstSketchRegion.GetFirstLoop().GetFace();
                if (!edgeKeyValuePair.Value.EdgeInFaceSense(swFace))
                {
                    edgeKeyValuePair.Key.Reverse();
                }

                List<GeometricShape> geometricShapes = new List<GeometricShape>{edgeKeyValuePair.Key};
                swEdgesSketch.Remove(edgeKeyValuePair.Key);
                BoardPoint endPoint = geometricShapes[0].GetEndPoint();
                // Each pass appends the shape that FindNextShape links to the current end point.
                // When t comes back set, the shape is reversed before it is appended so that the
                // chain continues from its far end. The loop ends once every remaining edge has
                // been placed.
                while (swEdgesSketch.Count > 0)
                {
                    GeometricShape nextShape = TopologyMathHelper.FindNextShape(endPoint, swEdgesSketch, out var t);
                    // A missing link means a gap or branch in the outline. The whole result is
                    // discarded rather than returning a partial, open chain.
                    if (nextShape == null)
                    {
                        if (showErrors)
                            MechatronicAddin.ErrorHandlingService.LogError("Can't read board outline");
                        return null;
                    }

                    if (t)
                    {
                        nextShape.Reverse();
                    }

                    swEdgesSketch.Remove(nextShape);
                    geometricShapes.Add(nextShape);

                    endPoint = nextShape.GetEndPoint();
                }


                outlineShape = new ComplexShape {IsHole = false, Shapes = geometricShapes.ToArray()};
            }
            return outlineShape;
        }

        /// <summary>
        /// Problems are collected across all regions before anything is logged, so one call reports
        /// every broken region. The method then returns null, while a multi-contour region aborts
        /// at once by throwing. Each valid BoardRegion key is changed in place: its Shape is set.
        /// </summary>
        public static Dictionary<BoardRegion, Feature> GetRegions(AssemblyDoc baseAssembly, ModelDoc2 modelDoc,
            Dictionary<string, Component2> componentAssemblies, bool isRF20
                )
        {

            Dictionary<BoardRegion, Feature> regions = RigidFlexDocFeatures.GetRegions(baseAssembly, modelDoc, componentAssemblies, isRF20);
            List<string> errors = new List<string>();
            foreach (BoardRegion region in regions.Keys)
            {
                Feature extrusionFeature = regions[region];
                // A feature error code other than none means the extrusion cannot be trusted, so
                // its sketch is not read at all.
                if (extrusionFeature.GetErrorCode2(out bool _) != (int) swFeatureError_e.swFeatureErrorNone)
                {
                    var s1 = string.Format(LocalizedStrings.MessageWrongExtrusionForRegion0, region.Name);
                    errors.Add(s1);
                    continue;
                }
                List<SketchRegion> extrusionSketchRegions = GetExtrusionSketchRegions(modelDoc, extrusionFeature, isRF20);
                if (extrusionSketchRegions.Count == 0)
                {
                    var s1 = string.Format(LocalizedStrings.MessageWrongSketchRegion0, region.Name);
                    errors.Add(s1);
                    continue;
                }

                // This runs before any shape is built, so a region whose sketch has an inner loop
                // stops the whole export instead of being flattened to its first loop.
                if (CheckRegionSketchForMultiContours(region, extrusionSketchRegions))
                {
                    throw new InformationMessageException(
                        string.Format(LocalizedStrings.MessageMultipleContourNotSupported));
                }
                // Only the first sketch region's first loop forms the region shape; any further
                // sketch regions of the extrusion are ignored. The list is known to be non-empty
                // here, and the null-conditional call only guards the loop lookup.
                SketchRegion firstSketchRegion = extrusionSketchRegions.FirstOrDefault();
                Loop2 sketchLoop = firstSketchRegion?.GetFirstLoop();
                if (sketchLoop == null)
                {
                    var s1 = string.Format(LocalizedStrings.MessageWrongSketchRegion0, region.Name);
                    errors.Add(s1);
                    continue;
                }
                region.Shape = ShapeUtils.MakeComplexShape(SwShapeFactory.GetSketchShape(sketchLoop.GetEdges()));
            }

            if (errors.Any())
            {
                errors.ForEach(x => MechatronicAddin.ErrorHandlingService.LogError(x));
                return null;
            }
            return regions;
        }

        /// <summary>
        /// Compares every pair of regions exactly once: with 4 regions, i runs 0..2 and j from i+1
        /// to 3, giving 6 pairs. Each pair yields at most one split line, named after the left and
        /// right region. leftCommonLine and rightCommonLine are declared once and passed by ref to
        /// every FindCommonLine call, so whatever a call leaves in them carries over to the next
        /// pair.
        /// </summary>
        public static List<SplitLine> ExtractBoardSplitlines(
            List<KeyValuePair<BoardRegion, List<BoardLine>>> boardRegionLines)
        {
            List<SplitLine> result = new List<SplitLine>();
            BoardLine leftCommonLine = null, rightCommonLine = null;

            for (int i = 0; i < boardRegionLines.Count-1; i++)
            {
                BoardRegion leftRegion = boardRegionLines[i].Key;
                List<BoardLine> leftLines = boardRegionLines[i].Value;
                for (int j = i + 1; j < boardRegionLines.Count; j++)
                {
                    BoardRegion rightRegion = boardRegionLines[j].Key;
                    List<BoardLine> rightLines = boardRegionLines[j].Value;
                    BoardLine commonLine = TopologyHelper.FindCommonLine(leftLines, rightLines, 10, ref leftCommonLine, ref rightCommonLine);
                    if (commonLine != null)
                    {
                        SplitLine splitLine = new SplitLine(commonLine.StartPoint, commonLine.EndPoint, null)
                        {
                            LeftRegionName = leftRegion.Name,
                            RightRegionName = rightRegion.Name
                        };
                        result.Add(splitLine);
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Reads the region lines from the part itself and then pairs regions with the same loop as
        /// the overload above. isRF20 is passed as false here, so the extrusion's selected contours
        /// are always tried first. Unlike GetRegions, a faulty region is only logged and skipped,
        /// so it simply gets no split lines. Lines come from the first loop of every sketch region
        /// of the extrusion, not just the first region.
        /// </summary>
        public static List<SplitLine> ExtractBoardSplitlines(ModelDoc2 partModelDoc,Dictionary<BoardRegion, Feature> boardRegions)
        {
            List<SplitLine> result = new List<SplitLine>();
            List<KeyValuePair<BoardRegion, List<BoardLine>>> boardRegionLines = new List<KeyValuePair<BoardRegion, List<BoardLine>>>();

            foreach (BoardRegion region in boardRegions.Keys)
            {                
                Feature extrusionFeature = boardRegions[region];
                
                if (extrusionFeature.GetErrorCode2(out  bool _) != (int)swFeatureError_e.swFeatureErrorNone)
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        string.Format(LocalizedStrings.MessageWrongExtrusionForRegion0, region.Name));
                    continue;
                }
                List<SketchRegion> extrusionSketchRegions = GetExtrusionSketchRegions(partModelDoc, extrusionFeature, false);
                if (extrusionSketchRegions.Count == 0)
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        string.Format(LocalizedStrings.MessageWrongSketchRegion0, region.Name));
                    continue;
                }

                List<BoardLine> regionLines = new List<BoardLine>();
                foreach (SketchRegion extrusionSketchRegion in extrusionSketchRegions)
                {
                    Loop2 swLoop = extrusionSketchRegion.GetFirstLoop();
                    if (swLoop == null)
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            string.Format(LocalizedStrings.MessageWrongSketchRegion0, region.Name));
                        continue;
                    }

                    List<BoardLine> lines = SwShapeFactory.GetLoopLines(swLoop);
                    // A null line list from a loop adds nothing. A region ends up skipped only if
                    // none of its loops gave lines.
                    if (lines != null)
                        regionLines.AddRange(lines);

                }

                if (regionLines.Count == 0)
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        string.Format(LocalizedStrings.MessageWrongSketchRegion0, region.Name));
                    continue;
                }
                boardRegionLines.Add(new KeyValuePair<BoardRegion, List<BoardLine>>(region, regionLines));
            }

            // leftCommonLine and rightCommonLine are shared across every pair, as in the other
            // overload.
            BoardLine leftCommonLine = null, rightCommonLine = null;
            for (int i = 0; i < boardRegionLines.Count-1; i++)
            {
                BoardRegion leftRegion = boardRegionLines[i].Key;
                List<BoardLine> leftLines = boardRegionLines[i].Value;
                for (int j = i + 1; j < boardRegionLines.Count; j++)
                {
                    BoardRegion rightRegion = boardRegionLines[j].Key;
                    List<BoardLine> rightLines = boardRegionLines[j].Value;
                    BoardLine commonLine = TopologyHelper.FindCommonLine(leftLines, rightLines,10,ref leftCommonLine, ref rightCommonLine);
                    if (commonLine != null)
                    {
                        SplitLine splitLine = new SplitLine(commonLine.StartPoint, commonLine.EndPoint,null)
                        {
                            LeftRegionName = leftRegion.Name,
                            RightRegionName = rightRegion.Name
                        };
                        result.Add(splitLine);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty list, never null, when no sketch region can be found, and logs the
        /// reason. RF20 boards skip the selected contours and go straight to the board sketch
        /// sub-feature. Other boards fall back to that sketch only when the extrusion reports no
        /// selected contours.
        /// </summary>
        private static List<SketchRegion> GetExtrusionSketchRegions(ModelDoc2 partModelDoc, Feature extrusionFeature,
            bool isRF20)
        {
            Object[] swSelectedContours = null;
            if (!isRF20)
            {
                var swExtrudeFeatureData2 = (ExtrudeFeatureData2) extrusionFeature.GetDefinition();
                // Contours can only be read between AccessSelections and ReleaseSelectionAccess.
                // The release follows right after the read so the definition is not left in access
                // mode.
                swExtrudeFeatureData2.AccessSelections(partModelDoc, null);
                swSelectedContours = swExtrudeFeatureData2.Contours;
                swExtrudeFeatureData2.ReleaseSelectionAccess();
            }

            var sketchRegions = new List<SketchRegion>();
            if (swSelectedContours == null)
            {
                // The first sub-feature recognised as a board sketch supplies the regions. Every
                // sketch region of that sketch is taken, not only the ones the extrusion uses.
                var swBoardSketchFeature = extrusionFeature.GetSubFeatures().FirstOrDefault(f => RigidFlexDocFeatures.IsBoardSketchFeature(f));
                if (swBoardSketchFeature != null)
                {
                    var swSketch = (Sketch) swBoardSketchFeature.GetSpecificFeature2();
                    foreach (var swSketchRegion in swSketch.GetSketchRegions())
                    {
                        sketchRegions.Add(swSketchRegion);
                    }
                }
                else
                {
                    var errMessage = "Extrusion for region '" + extrusionFeature.Name + "' has wrong 'Selected Contours'";                    
                    MechatronicAddin.ErrorHandlingService.LogError(errMessage);
                    // This returns early so that the more general empty-result message below is
                    // not logged a second time.
                    return sketchRegions;
                }
            }
            else
            {
                foreach (var swSelectedContour in swSelectedContours)
                {
                    // Selected contours that are not sketch regions, such as plain sketch
                    // contours, are dropped. If nothing else is selected, the message below names
                    // that case.
                    if (swSelectedContour is SketchRegion)
                    {
                        sketchRegions.Add(swSelectedContour as SketchRegion);
                    }
                }
            }
           

            if (!sketchRegions.Any())
            {
                var errMessage = "Extrusion for region '" + extrusionFeature.Name +
                                 "' has wrong assigned 'Selected Contours': {0}. Please edit extrusion and redefine it.";
                string whatIsDefined;
                if (swSelectedContours != null && swSelectedContours.Any(x => x is SketchContour))
                {
                    whatIsDefined = "there is a 'Sketch Contour' defined instead of 'Sketch Region'";                   
                }
                else
                {
                    whatIsDefined = "there is no 'Sketch Region'";
                }
                MechatronicAddin.ErrorHandlingService.LogError(string.Format(errMessage, whatIsDefined));
            }

            return sketchRegions;

        }

        /// <summary>
        /// A loop with a next loop means that sketch region has more than one boundary, such as an
        /// inner cutout. One such region among them is enough to return true. An empty list returns
        /// false.
        /// </summary>
        private static bool CheckRegionSketchForMultiContours(BoardRegion region, List<SketchRegion> extrusionSketchRegions)
        {
            if (!extrusionSketchRegions.Any())
                return false;
            foreach (var extrusionSketchRegion in extrusionSketchRegions)
            {
                Loop2 loop = extrusionSketchRegion.GetFirstLoop();
                if (loop != null && loop.GetNext() != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
