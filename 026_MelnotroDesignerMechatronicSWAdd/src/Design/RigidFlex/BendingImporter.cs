/*
 * Adds SolidWorks sheet-metal bends to flex board regions from the board's bending lines, in two
 * flows. In the plain flow, AddBends opens one region part and walks every region that is flex or
 * has a split line to its parent. For each region it orders the bending lines along the outline
 * and adds each one as a named bend through a wrapper that catches exceptions, then closes the
 * document. In the RF20 flow, AddBendRf20 handles one region, and AddBendsRf20 tries each solid
 * body of a multi-body part. The first bend made there is turned into a derived sketch that later
 * bodies reuse; a part with a single body falls back to the plain bend. Both flows share the
 * outline ordering walk, the ray search that picks the face on the fixed side of a bending line,
 * the middle-layer to inner radius conversion, and the final material and fold-index attribute
 * steps.
 */
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.Plugin.Common;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Melnotro.Designer.Mechatronic.Contracts.Design.Board.MultiRegionUtils;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    /// <summary>
    /// Stateless: every member is static and no fields are kept, so calls share only the open
    /// SolidWorks documents and their selection state. Most steps clear that selection before
    /// selecting anything.
    /// </summary>
    public static class BendingImporter
    {
        #region Constants

        /// <summary>
        /// Tolerance used in two places, on converted SolidWorks values. A cross product of three
        /// outline points below it counts as collinear when detecting winding. Face areas and box
        /// coordinates within it count as equal when matching a face hit by a ray.
        /// </summary>
        private const double EpsilonFacetComparsion = 0.00000001;

        /// <summary>
        /// Additional offset to ray point for searching sheet metal region face in meters.
        /// It's value is currently set to 0.1 mm. That ensures selected point is inside of
        /// sheet metall region (SkechBased feature can't be created inside another one) and
        /// that border is far enough for selecting sheet metall region face.
        /// </summary>
        private const double AdditionalOffsetBendingAreaValue = 0.0001;

        /// <summary>
        /// Specifies number of attempts to select ray point inside region for bending.
        /// </summary>
        private const int NumberOfAttemptsToSelectRayPoint = 7;

        #endregion

        #region Public methods

        /// <summary>
        /// Logs any exception from the Feature-returning overload under the bend's name and
        /// swallows it, so AddBends moves on to the next bending line; the created Feature is
        /// dropped. The two overloads differ only in the order of the name and line parameters,
        /// which is how this call reaches the other overload rather than itself.
        /// </summary>
        private static void AddBending(ModelDoc2 partModelDoc, BendingLine bendingLine, String bendAttributeName, BoardPoint fixedPoint, RegionInfo regionInfo, bool reverseFixedPoint, bool rf20)
        {
            try
            {
                AddBending(partModelDoc, bendAttributeName, bendingLine, fixedPoint, regionInfo, reverseFixedPoint, rf20);
            }
            catch (InformationMessageException ime)
            {
                // An InformationMessageException carries its own message into the log text.
                MechatronicAddin.ErrorHandlingService.LogError($"Can't create bending for flex '{bendAttributeName}' because: {ime.Message}", ime);
            }
            catch (Exception e)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Can't create bending for flex '{bendAttributeName}'", e);
            }
        }

        /// <summary>
        /// Adds bends for every qualifying region into a single part document: the RegionPart of
        /// the first entry in regionObjects, so the list must not be empty (First throws on empty).
        /// The document is activated before any feature work. Bend names run Bend_1, Bend_2 and so
        /// on across all regions, not per region.
        /// </summary>
        public static void AddBends(SwBoardContext boardCOntext, List<RegionObjectInfo> regionObjects, IBoardGeometryService boardGeometryService)
        {
            using (ScopesLogger scopesLogger = new ScopesLogger(MechatronicAddin.ErrorHandlingService, false))
            {
                ModelDoc2 doc = regionObjects.First().RegionPart;
                SwHostingService.SwHostApp.ActivateDoc(doc.GetPathName(), false);
                try
                {
                    List<RegionInfo> allRegions = boardCOntext.BoardData.GetFlattenRegionTree();
                    // Regions are handled in the reverse of the order GetFlattenRegionTree
                    // returns; the list it returns is reversed in place.
                    allRegions.Reverse();

                    int bendingLineIndex = 0;
                    foreach (RegionInfo regionInfo in allRegions)
                    {
                        // Skips rigid regions with no split line to a parent. A flex region
                        // without a split line is still handled, using its internal point as
                        // anchor.
                        if (regionInfo.SplitLineToParent == null && !regionInfo.BoardRegion.IsFlex)
                        {
                            continue;
                        }
                        // Without a split line the anchor is the region's own internal point
                        // rather than a boundary, so the side choice in FindValidFixedPointRayData
                        // is flipped for it.
                        bool reverseFixedPoint = regionInfo.SplitLineToParent == null;
                        BoardPoint fixedPoint = reverseFixedPoint ? regionInfo.BoardRegion.InternalPoint : ((BoardLine)regionInfo.SplitLineToParent).MiddlePoint;

                        // Plain-flow ordering: anchored on the split line's middle point or on the
                        // internal point, and reversed when a split line exists.
                        var bends = GetRegionBendingLines(regionInfo, false, boardCOntext.BoardData, boardGeometryService);
                        foreach (Tuple<BoardPoint, BendingLine> bendGroup in bends)
                        {
                            // Pre-increment makes the first name Bend_1; the counter is shared by
                            // all regions in this call.
                            String bendAttributeName = "Bend_" + ++bendingLineIndex;
                            // The point that picks the fixed side lies halfway between the bending
                            // line's middle and the region anchor; a bend middle at (10,0) and an
                            // anchor at (0,0) give (5,0).
                            BoardPoint pointForFixedAreaSelect = new BoardLine(bendGroup.Item2.MiddlePoint, fixedPoint).MiddlePoint;

                            scopesLogger.Debug($"Add bending line: {bendAttributeName}");
                            AddBending(doc, bendGroup.Item2, bendAttributeName, pointForFixedAreaSelect, regionInfo, reverseFixedPoint, false);
                        }
                    }
                }
                finally
                {
                    // Runs even after an exception outside the per-bend wrapper, so the part
                    // activated above is closed.
                    SwHostingService.SwHostApp.CloseDoc(doc.GetPathName());
                }
            }
        }

        /// <summary>
        /// Returns the bending lines that apply to one region, each paired with the outline point
        /// that starts the segment where it was found, ordered by a walk along the region outline.
        /// Returns empty when the design has no bending lines or the region is not flex. The result
        /// can still hold fewer lines than were selected when some never meet the outline.
        /// </summary>
        public static List<Tuple<BoardPoint, BendingLine>> GetRegionBendingLines(RegionInfo regionInfo, bool isRf20, IDesignData boardDesignData, IBoardGeometryService boardGeometryService)
        {
            List<BendingLine> regionBendingLines = new List<BendingLine>();
            if (boardDesignData.BoardBendingLines == null || !regionInfo.BoardRegion.IsFlex)
            {
                return new List<Tuple<BoardPoint, BendingLine>>();
            }
            // Walk anchor: with a split line, RF20 uses its start point and the plain flow its
            // middle point; a region without a split line uses its internal point.
            BoardPoint splitLinePoint = regionInfo.SplitLineToParent != null
                ? isRf20
                    ? ((BoardLine)regionInfo.SplitLineToParent).StartPoint
                    : ((BoardLine)regionInfo.SplitLineToParent).MiddlePoint
                : regionInfo.BoardRegion.InternalPoint;
            // RF20 always filters by AffectedRegions; the plain flow does so only once any bending
            // line lists affected regions, and then lines with a null list are dropped. When no
            // line lists any region, every bending line is offered to every flex region.
            if (isRf20 || boardDesignData.BoardBendingLines.Any(b => b.AffectedRegions?.Any() ?? false))
            {
                regionBendingLines = boardDesignData.BoardBendingLines.Where(b => b.AffectedRegions != null && b.AffectedRegions.Contains(regionInfo.BoardRegion.Name)).ToList();
            }
            else
            {
                regionBendingLines = boardDesignData.BoardBendingLines;
            }
            var orderedBendedLines = GetOrderedBendingLinesByRegionPoints(regionInfo.BoardRegion.Shape.Shapes.ToArray(), regionBendingLines, splitLinePoint, boardGeometryService);
            // Regions with a split line get the walk order reversed, so the line found last on the
            // walk comes first. Regions without a split line keep the walk order.
            if (regionInfo.SplitLineToParent == null)
            {
                return orderedBendedLines;
            }
            orderedBendedLines.Reverse();
            return orderedBendedLines;
        }

        /// <summary>
        /// Normalizes the outline's winding before ordering. It finds the first three consecutive
        /// points whose cross product is not near zero and reverses the point list when that
        /// product is positive. For converted points (0,0), (1,0), (1,1) the product is 1·1 − 0·1 =
        /// 1, so the list is reversed. With fewer than three points no product is computed and the
        /// order stays.
        /// </summary>
        private static List<Tuple<BoardPoint, BendingLine>> GetOrderedBendingLinesByRegionPoints(GeometricShape[] regionShape, List<BendingLine> bends, BoardPoint splitLinePoint,
            IBoardGeometryService boardGeometryService)
        {
            List<BoardPoint> shapePoints = boardGeometryService.GetShapeOutlinePoints(regionShape).ToList();
            double sums = 0;
            for (int i1 = 0; i1 < shapePoints.Count - 2; i1++)
            {
                sums = (SwUnitConverter.PcbToSw(shapePoints[i1 + 1].X) - SwUnitConverter.PcbToSw(shapePoints[i1].X)) * (SwUnitConverter.PcbToSw(shapePoints[i1 + 2].Y) - SwUnitConverter.PcbToSw(shapePoints[i1].Y)) -
                       (SwUnitConverter.PcbToSw(shapePoints[i1 + 1].Y) - SwUnitConverter.PcbToSw(shapePoints[i1].Y)) * (SwUnitConverter.PcbToSw(shapePoints[i1 + 2].X) - SwUnitConverter.PcbToSw(shapePoints[i1].X));
                if (Math.Abs(sums) > EpsilonFacetComparsion)
                {
                    break;
                }
            }
            if (sums > 0)
            {
                shapePoints.Reverse();
            }
            // The polyline takes a copy of the points as they are now; the later reversal changes
            // only the walk direction, not this shape.
            GeometricShape[] regionComplexShape = { new PolylineShape() { Points = shapePoints.ToArray() } };
            var orderedLines = GetOrderedBendingLines(regionComplexShape, bends, splitLinePoint, shapePoints, boardGeometryService);

            // When the walk misses some bends it is retried once in the opposite direction, and
            // that second result is returned whatever its count.
            if (orderedLines.Count != bends.Count)
            {
                shapePoints.Reverse();
                return GetOrderedBendingLines(regionComplexShape, bends, splitLinePoint, shapePoints, boardGeometryService);
            }

            return orderedLines;
        }

        /// <summary>
        /// Orders bends by walking the outline segments, starting at the outline point closest to
        /// splitLinePoint. Each entry keeps the segment start point, the bend, and the shorter
        /// distance from the bend's endpoints to its crossing. That distance decides whether a
        /// later crossing of the same bend replaces an earlier one.
        /// </summary>
        private static List<Tuple<BoardPoint, BendingLine>> GetOrderedBendingLines(GeometricShape[] regionShape, List<BendingLine> bends, BoardPoint splitLinePoint,
            List<BoardPoint> shapePoints, IBoardGeometryService boardGeometryService)
        {
            List<Tuple<BoardPoint, BendingLine, int>> orderedBendLines = new List<Tuple<BoardPoint, BendingLine, int>>();
            ComplexShape complexShape = new ComplexShape() { Shapes = regionShape };
            // Nearest-point search uses strict less-than, so on equal distances the earliest index
            // wins.
            BoardPoint boardPoint = shapePoints.First();
            int startPointIndex = 0;
            for (int i = 1; i < shapePoints.Count; i++)
            {
                double distanceStart = boardPoint.Distance(splitLinePoint);
                if (shapePoints[i].Distance(splitLinePoint) < distanceStart)
                {
                    boardPoint = shapePoints[i];
                    startPointIndex = i;
                }
            }

            BoardPoint[] outlineLinesPoints = new BoardPoint[shapePoints.Count];
            if (startPointIndex == 0)
            {
                outlineLinesPoints = shapePoints.ToArray();
            }
            else
            {
                // Rotates the outline so it starts at the nearest point. With five points and
                // startPointIndex 2, tail is 3: indexes 2, 3 and 4 are copied to positions 0 to 2,
                // then indexes 0 and 1 fill positions 3 and 4.
                var tail = shapePoints.Count - startPointIndex;
                shapePoints.CopyTo(startPointIndex, outlineLinesPoints, 0, tail);
                for (int i = 0; i < startPointIndex; i++)
                {
                    outlineLinesPoints[tail + i] = shapePoints[i];
                }
            }

            int outlineLinesLength = 0;
            // Walks consecutive pairs of the rotated array only; no segment from the last point
            // back to the first is formed here.
            for (int i = 0; i < outlineLinesPoints.Length - 1; i++)
            {
                BoardLine outlineBoardLine = new BoardLine(outlineLinesPoints[i], outlineLinesPoints[i + 1]);
                // The running length already includes the current segment before the in-segment
                // distance is added. Keys are compared only within this segment's dictionary, so
                // they order crossings along the segment.
                outlineLinesLength += outlineBoardLine.Length;
                // Created fresh for each segment. Two bends that cross the same segment at the
                // same integer key collide, and the later one in bends overwrites the earlier for
                // this segment.
                Dictionary<int, Tuple<int, BendingLine>> orderedLines = new Dictionary<int, Tuple<int, BendingLine>>();
                foreach (BendingLine bendingLine in bends)
                {
                    BoardLine boardLine = new BoardLine(bendingLine.StartPoint, bendingLine.EndPoint);
                    BoardPoint intersectionPoint = outlineBoardLine.IntersectionPoint(boardLine);
                    // Drops bends whose intersection with the segment is NoPoint or does not lie
                    // on the segment by IsPointOnLineSegment2d with argument 20.
                    if (intersectionPoint == BoardPoint.NoPoint || !intersectionPoint.IsPointOnLineSegment2d(outlineBoardLine, 20))
                    {
                        continue;
                    }
                    // A crossing beyond the bending line's own ends is still accepted when either
                    // end of the bending line lies inside the region shape.
                    if (!intersectionPoint.IsPointOnLineSegment2d(bendingLine, 20) &&
                        !complexShape.IsAnyPointInsideComplexShape(new[] { bendingLine.StartPoint, bendingLine.EndPoint }, false))
                    {
                        continue;
                    }
                    int intersectionLength = new BoardLine(outlineLinesPoints[i], intersectionPoint).Length;
                    // Stores the smaller of the two endpoint-to-crossing distances. For a bend
                    // from (0,0) to (0,100) crossing at (0,30), that is 30.
                    orderedLines[outlineLinesLength + intersectionLength] = new Tuple<int, BendingLine>(Math.Min(new BoardLine(bendingLine.StartPoint, intersectionPoint).Length, new BoardLine(bendingLine.EndPoint, intersectionPoint).Length), bendingLine);
                }

                if (orderedLines.Any())
                {
                    foreach (KeyValuePair<int, Tuple<int, BendingLine>> orderedBendLine in orderedLines.OrderBy(b => b.Key))
                    {
                        // Looks for the same BendingLine instance already recorded from an earlier
                        // segment.
                        Tuple<BoardPoint, BendingLine, int> existedLine = orderedBendLines.FirstOrDefault(b => b.Item2 == orderedBendLine.Value.Item2);
                        if (existedLine != null)
                        {
                            // A repeat crossing replaces the stored one only when it is closer to
                            // a bend endpoint by more than the bend's length. For example, stored
                            // 500, new 100 and length 300 give 400 > 300, so the entry is removed
                            // and re-added at the end of the list. Otherwise the first crossing
                            // wins.
                            bool isReplaceBendingLine = existedLine.Item3 - orderedBendLine.Value.Item1 > ((BoardLine)orderedBendLine.Value.Item2).Length;
                            if (isReplaceBendingLine)
                            {
                                orderedBendLines.Remove(existedLine);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        orderedBendLines.Add(new Tuple<BoardPoint, BendingLine, int>(outlineLinesPoints[i], orderedBendLine.Value.Item2, orderedBendLine.Value.Item1));
                    }
                }

                // Stops as soon as every bend has an entry; bends that never meet the outline
                // leave the count short and the walk runs to the end.
                if (bends.Count == orderedBendLines.Count)
                {
                    break;
                }
            }
            return orderedBendLines.Select(b => new Tuple<BoardPoint, BendingLine>(b.Item1, b.Item2)).ToList();
        }

        /// <summary>
        /// Converts a middle-layer bend radius into inner and outer radii by moving half the
        /// thickness each way, taking the sign into account. With radius 0.002 and thickness 0.001
        /// the half is 0.0005, giving inner 0.0015 and outer 0.0025; radius −0.002 gives the same
        /// magnitudes after Math.Abs. Returns false, with both outputs left equal to radius, when
        /// |radius| is at most half the thickness.
        /// </summary>
        private static bool GetInnerOuterRadiusByMiddleLayerRadius(double radius, double boardThickness, out double innerRadius, out double outerRadius)
        {
            innerRadius = outerRadius = radius;

            double boardHalfThickness = boardThickness / 2;
            if (Math.Abs(radius) <= boardHalfThickness)
            {
                return false;
            }

            if (radius > 0)
            {
                innerRadius -= boardHalfThickness;
                outerRadius += boardHalfThickness;
            }
            else if (radius < 0)
            {
                innerRadius += boardHalfThickness;
                outerRadius -= boardHalfThickness;
            }

            innerRadius = Math.Abs(innerRadius);
            outerRadius = Math.Abs(outerRadius);

            return true;
        }

        /// <summary>
        /// Finds the ray that selects the face on the fixed side of the bending line. It clears the
        /// selection first, and logs and returns null when the radius fails the inner/outer check.
        /// </summary>
        private static double[] FindFixedRayPoint(ModelDoc2 modelDoc, string bendAttributeName, BendingLine bendingLine, BoardPoint fixedPoint, RegionInfo regionInfo, bool reverseFixedPoint = false, Face2 face = null, bool isRF20 = false)
        {
            modelDoc.ClearSelection2(true);
            BoardRegion boardRegion = regionInfo.BoardRegion;
            double sX = SwUnitConverter.PcbToSw(bendingLine.StartPoint.X);
            double sY = SwUnitConverter.PcbToSw(bendingLine.StartPoint.Y);
            double eX = SwUnitConverter.PcbToSw(bendingLine.EndPoint.X);
            double eY = SwUnitConverter.PcbToSw(bendingLine.EndPoint.Y);

            double radiusInSw = SwUnitConverter.PcbToSw(bendingLine.Radius);
            double regionLayersDistance = SwUnitConverter.PcbToSw(Math.Abs(boardRegion.RegionLayerZTop - boardRegion.RegionLayerZBottom));
            double innerRadius, outerRadius;
            if (!GetInnerOuterRadiusByMiddleLayerRadius(radiusInSw, regionLayersDistance, out innerRadius, out outerRadius))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot insert sheet metal bend, radius is too small for '{bendAttributeName}'.");
                return null;
            }
            // Half the bend's arc length at the middle layer. For radius 0.002 and angle 90 this
            // is π·0.18/360 ≈ 0.00157, half of the 0.00314 arc; it is used as the perpendicular
            // distance from the bending line.
            double bendLength = Math.PI * Math.Abs(radiusInSw * bendingLine.Angle) / 360;

            double fX = SwUnitConverter.PcbToSw(fixedPoint.X);
            double fY = SwUnitConverter.PcbToSw(fixedPoint.Y);

            double regionLayerZBottom = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZBottom);
            double regionLayerZTop = SwUnitConverter.PcbToSw(boardRegion.RegionLayerZTop);

            double[] rayPoint = null;
            double additionalOffset = AdditionalOffsetBendingAreaValue;
            // Runs seven searches, and each failure halves the offset, so after six failures the
            // last pass uses 0.0001/64. The loop has no early exit: after a success the next
            // passes repeat the search with the same offset, and the value returned is that of the
            // final pass.
            for (int i = 0; i < NumberOfAttemptsToSelectRayPoint; ++i)
            {
                rayPoint = FindValidFixedPointRayData(modelDoc, sX, sY, eX, eY, regionLayerZBottom, regionLayerZTop, bendLength, fX, fY, additionalOffset, reverseFixedPoint, face, isRF20);

                // If ray point wasn't found - try to find it with lesser offset
                if (rayPoint == null)
                {
                    additionalOffset /= 2;
                }
            }

            return rayPoint;
        }

        /// <summary>
        /// Creates one plain-flow bend. It finds the fixed-side ray, draws the bending line in a
        /// new sketch, selects the face by ray and appends the sketch, then inserts a 3D
        /// sheet-metal bend with K-factor 0.5 and no relief. Each failing step logs and returns
        /// null.
        /// </summary>
        private static Feature AddBending(ModelDoc2 modelDoc, string bendAttributeName, BendingLine bendingLine, BoardPoint fixedPoint,
           RegionInfo regionInfo, bool reverseFixedPoint = false, bool rf20 = false, bool supress = false)
        {
            double[] fixedPointRay = FindFixedRayPoint(modelDoc, bendAttributeName, bendingLine, fixedPoint, regionInfo, reverseFixedPoint, null, rf20);
            if (fixedPointRay == null)
            {
                return null;
            }
            SketchManager sketchManager = modelDoc.SketchManager;
            // Opens a new sketch, which becomes the active sketch read next.
            sketchManager.InsertSketch(false);

            Sketch activeSketch = modelDoc.GetActiveSketch2() as Sketch;
            if (activeSketch == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot find active sketch to add bend '{bendAttributeName}'.");
                return null;
            }

            double sX = SwUnitConverter.PcbToSw(bendingLine.StartPoint.X);
            double sY = SwUnitConverter.PcbToSw(bendingLine.StartPoint.Y);
            double eX = SwUnitConverter.PcbToSw(bendingLine.EndPoint.X);
            double eY = SwUnitConverter.PcbToSw(bendingLine.EndPoint.Y);

            SketchSegment sketchLine = null;
            SwSketchFactory.ExecuteSketchAction(() =>
            {
                var tmp = SwUnitConverter.PcbToSw(0);
                // The sketch line negates the X of both endpoints, keeps Y, and lies at the
                // converted z of 0; the ray coordinates are not negated.
                sketchLine = sketchManager.CreateLine(-sX, sY, tmp, -eX, eY, tmp);

                modelDoc.ClearSelection2(true);
            }, activeSketch, modelDoc);

            if (sketchLine == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot create sketch line to add bend '{bendAttributeName}'.");
                return null;
            }

            // Selecting the face here before the sketch gives the order of the selection that
            // InsertSheetMetal3dBend receives.
            if (!modelDoc.SelectByRay(fixedPointRay, (int)swSelectType_e.swSelFACES))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot select face specific point to add bend '{bendAttributeName}'.");
                return null;
            }

            Feature sketchFeature = (Feature)sketchLine.GetSketch();
            // Append is true, so the sketch joins the face already selected by the ray instead of
            // replacing it.
            if (!sketchFeature.Select2(true, 0))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot select sketch line to add bend '{bendAttributeName}'.");
                return null;
            }

            double angleInRad = Math.PI * bendingLine.Angle / 180;
            // Positive angles bend up; zero or negative angles bend down, and the feature gets the
            // absolute angle. For −90 degrees the value passed is about 1.571 rad with bendUp
            // false.
            bool bendUp = angleInRad > 0 ? true : false;

            CustomBendAllowance customBendAllowance = modelDoc.FeatureManager.CreateCustomBendAllowance();
            customBendAllowance.Type = (int)swBendAllowanceTypes_e.swBendAllowanceKFactor;
            customBendAllowance.KFactor = 0.5;
            // According to msdn, BendRadius should be equal to innerRadius.
            // However, SW has different radius meaning, and we should subtract half of sheet metal material.
            // Hence, in bending data is saved according to middle layer radius.
            double radiusInSw = SwUnitConverter.PcbToSw(bendingLine.Radius);


            double innerRadius, outerRadius;
            double regionLayersDistance = SwUnitConverter.PcbToSw(Math.Abs(regionInfo.BoardRegion.RegionLayerZTop - regionInfo.BoardRegion.RegionLayerZBottom));
            // Same radius check as in FindFixedRayPoint, repeated here to obtain innerRadius,
            // which is the radius handed to InsertSheetMetal3dBend.
            if (!GetInnerOuterRadiusByMiddleLayerRadius(radiusInSw, regionLayersDistance, out innerRadius, out outerRadius))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot insert sheet metal bend, radius is too small for '{bendAttributeName}'.");
                return null;
            }

            Feature sheetMetalBend = modelDoc.FeatureManager.InsertSheetMetal3dBend(
                Math.Abs(angleInRad),
                false,
                innerRadius,
                bendUp,
                (int)swSMBendReliefTypes_e.swSheetMetalBendReliefNone,
                customBendAllowance);

            // RF20 only: overwrites the bend radius with the middle-layer value and reads it back.
            // A mismatch is logged as a warning, and the bend is kept.
            if (rf20 && sheetMetalBend != null)
            {
                SketchedBendFeatureData featureData = (SketchedBendFeatureData)sheetMetalBend.GetDefinition();
                if (featureData != null)
                {

                    featureData.BendRadius = radiusInSw;

                    sheetMetalBend.ModifyDefinition(featureData, modelDoc, null);
                    if (((SketchedBendFeatureData)sheetMetalBend.GetDefinition()).BendRadius != radiusInSw)
                    {
                        MechatronicAddin.ErrorHandlingService.LogWarning(
                            string.Format(LocalizedStrings.MessageCantSetBendRadiusRF20, bendAttributeName, regionInfo?.BoardRegion?.Name ?? LocalizedStrings.Undefined));
                        MechatronicAddin.ErrorHandlingService.Logger.Warn($"Can't set radius to bend: '{bendAttributeName}'.");
                    }
                }
            }

            modelDoc.ClearSelection2(true);

            // On failure the new sketch is selected and deleted, so the bending-line sketch does
            // not stay in the part.
            if (sheetMetalBend == null)
            {
                if (sketchFeature.Select2(false, 0))
                {
                    modelDoc.DeleteSelection(false);
                    modelDoc.ClearSelection2(true);
                }

                MechatronicAddin.ErrorHandlingService.LogError($"Cannot insert sheet metal bend '{bendAttributeName}'. Try reducing the bend radius of region: {regionInfo.BoardRegion.Name}");
                return null;
            }

            // The sheet-metal material chosen from the region color is applied both to the bend
            // and to its first OneBend sub-feature.
            var baseFlangeArgsMetal = SwMaterialUtil.GetSheetMetalMaterial(regionInfo.BoardRegion.Color);
            Feature oneBend = SwDocFeatures.GetSubFeatures(sheetMetalBend)
                .FirstOrDefault(x => x.GetTypeName2() == "OneBend");
            sheetMetalBend.SetMaterialPropertyValues(baseFlangeArgsMetal);
            oneBend.SetMaterialPropertyValues(baseFlangeArgsMetal);

            // Tags the bend with a named attribute instance in all configurations and stores the
            // bending line's fold index in it. When the attribute cannot be created, the bend is
            // still returned.
            var sm3dAttribute = SwHostingService.RegisteredAttributes.MultiRegionBoardSheetMetalBendAttributeDef.UnsafeObject.CreateInstance5(modelDoc, sheetMetalBend, bendAttributeName, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            if (sm3dAttribute != null)
            {
                ((Parameter)sm3dAttribute.GetParameter("MelnotroMechatronic_SheetMetalBendFoldIndex")).SetDoubleValue(bendingLine.FoldIndex);
            }

            return sheetMetalBend;
        }

        /// <summary>
        /// Builds the seven-value array passed to SelectByRay at (x, y). The start z is the region
        /// bottom, or −SwMathExtenstions.Epsilon for RF20; then come x, y, an upper z of bottom
        /// plus 1.1 times the layer distance raised to at least 1.5, and a final 0.00006. For
        /// example, bottom 0.001 and distance 0.0016 give 0.00276, so 1.5 is used.
        /// </summary>
        private static double[] GetFixedPointRayData(double x, double y, double regionLayerZBottom, double regionLayerZTop, bool isRF20 = false)
        {
            double z = Math.Abs(regionLayerZTop - regionLayerZBottom);
            double minimumHeightInZCoord = 1.5;
            double maximumZCoord = regionLayerZBottom + z * 1.1;
            if (maximumZCoord < minimumHeightInZCoord)
            {
                maximumZCoord = minimumHeightInZCoord;
            }

            return new double[] { x, y, isRF20 ? -SwMathExtenstions.Epsilon : regionLayerZBottom, x, y, maximumZCoord, 0.00006 };
        }

        /// <summary>
        /// Searches along the bending line for a point from which a ray selects a face. Each sample
        /// is moved perpendicular to the line by bendBorderDistance plus additionalOffset, toward
        /// the side nearer the fixed point, or the farther side when reverseFixedPoint is set.
        /// Returns the first working ray, or null.
        /// </summary>
        private static double[] FindValidFixedPointRayData(ModelDoc2 modelDoc, double x1, double y1, double x2, double y2,
            double regionLayerZBottom, double regionLayerZTop, double bendBorderDistance, double fixedPointX, double fixedPointY,
            double additionalOffset, bool reverseFixedPoint = false, Face2 face = null, bool isRF20 = false)
        {
            Vec2 lineDirection = new Vec2(x2 - x1, y2 - y1);
            lineDirection.Normalize();
            // The unit direction is scaled to the offset length; turning it by ±90 degrees below
            // gives the two candidate points.
            lineDirection *= bendBorderDistance + additionalOffset;

            for (int attempt = 1; attempt < NumberOfAttemptsToSelectRayPoint; ++attempt)
            {
                // Refines the sampling by halves: attempt 1 tries the midpoint, attempt 2 the
                // points at 1/4, 1/2 and 3/4, and so on up to 64 parts on attempt 6. That makes
                // 120 samples in all, with earlier points repeated.
                int partsCount = (int)Math.Pow(2, attempt);
                double xDeltaDistance = (x2 - x1) / partsCount;
                double yDeltaDistance = (y2 - y1) / partsCount;
                for (int numberOfParts = 1; numberOfParts < partsCount; ++numberOfParts)
                {
                    double pointX = x1 + xDeltaDistance * numberOfParts;
                    double pointY = y1 + yDeltaDistance * numberOfParts;

                    // (−dy, dx) and (dy, −dx) are the two perpendicular offsets of the scaled
                    // direction (dx, dy). For direction (0, 0.001) the candidates are (x−0.001, y)
                    // and (x+0.001, y).
                    double firstSegmentPointX = pointX - lineDirection.Y;
                    double firstSegmentPointY = pointY + lineDirection.X;
                    double secondSegmentPointX = pointX + lineDirection.Y;
                    double secondSegmentPointY = pointY - lineDirection.X;

                    // The first candidate is picked only when Distance ranks it strictly closer to
                    // the fixed point, so ties go to the second.
                    bool isFirstPointSelected = (firstSegmentPointX.Distance(firstSegmentPointY, fixedPointX, fixedPointY) <
                                               secondSegmentPointX.Distance(secondSegmentPointY, fixedPointX, fixedPointY));
                    if (reverseFixedPoint)
                    {
                        isFirstPointSelected = !isFirstPointSelected;
                    }

                    double leftDistanceFromLastEdgeX = isFirstPointSelected ? firstSegmentPointX : secondSegmentPointX;
                    double leftDistanceFromLastEdgeY = isFirstPointSelected ? firstSegmentPointY : secondSegmentPointY;

                    double[] fixedPointRayGetter =
                        GetFixedPointRayData(leftDistanceFromLastEdgeX, leftDistanceFromLastEdgeY, regionLayerZBottom, regionLayerZTop, isRF20);

                    // Each try starts from an empty selection, so the object read back at index 1
                    // can only be the ray's hit.
                    modelDoc.ClearSelection2(true);
                    // With a reference face, a hit counts only when it matches that face; without
                    // one, any face hit is accepted.
                    if (face != null)
                    {
                        if (modelDoc.SelectByRay(fixedPointRayGetter, (int)swSelectType_e.swSelFACES))
                        {
                            Face2 selectedFace = modelDoc.ISelectionManager.GetSelectedObject6(1, -1) as Face2;
                            if (selectedFace != null)
                            {
                                double selectedFaceArea = selectedFace.GetArea();
                                double faceArea = face.GetArea();
                                double[] selectedFaceBBox = face.GetBox();
                                double[] faceBBox = selectedFace.GetBox();

                                // The area and the first two box entries must agree within the
                                // tolerance for the hit to count as the reference face.
                                if (Math.Abs(selectedFaceArea - faceArea) < EpsilonFacetComparsion
                                    && Math.Abs(selectedFaceBBox[0] - faceBBox[0]) < EpsilonFacetComparsion
                                    && Math.Abs(selectedFaceBBox[1] - faceBBox[1]) < EpsilonFacetComparsion)
                                {

                                    return fixedPointRayGetter;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (modelDoc.SelectByRay(fixedPointRayGetter, (int)swSelectType_e.swSelFACES))
                        {
                            return fixedPointRayGetter;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks whether a face's edges meet the bending line. Each edge with both vertices
        /// becomes a 2D line from the vertex x and y, converted to board units. Returns true when
        /// any of these lines meets the bending line through Intersection with false. Edges without
        /// vertices are ignored, and a face that returns no edges gives false.
        /// </summary>
        private static bool IsDerivedSketchForBendShouldBeAdded(Face2 face, BendingLine bendingLine)
        {
            dynamic edges = face.GetEdges();
            if (edges == null)
            {
                return false;
            }
            List<BoardLine> edgesLines = new List<BoardLine>();
            foreach (dynamic edgeDyn in edges)
            {
                Edge edge = edgeDyn;
                dynamic startVertex = edge.GetStartVertex();
                dynamic endVertex = edge.GetEndVertex();
                if (startVertex != null && endVertex != null)
                {
                    dynamic startPoint = startVertex.GetPoint();
                    dynamic endPoint = endVertex.GetPoint();
                    BoardPoint bendingLineStartPoint = new BoardPoint(SwUnitConverter.SwToPcb(startPoint[0]), SwUnitConverter.SwToPcb(startPoint[1]));
                    BoardPoint bendingLineEndPoint = new BoardPoint(SwUnitConverter.SwToPcb(endPoint[0]), SwUnitConverter.SwToPcb(endPoint[1]));

                    edgesLines.Add(new BoardLine(bendingLineStartPoint, bendingLineEndPoint));
                }
            }
            BoardLine line = new BoardLine(bendingLine.StartPoint, bendingLine.EndPoint);
            return edgesLines.Any(e => e.Intersection(line, false));
        }

        /// <summary>
        /// Adds one RF20 bend to one region part. With more than one visible solid body, each body
        /// is searched for a face with normal (0,0,−1) within 0.000001 whose edges meet the bending
        /// line, and the bend is added on that face. The first success turns its sketch into a
        /// derived sketch that later bodies reuse instead of drawing a new line. With one body or
        /// none, the plain bend is added with RF20 radius handling.
        /// </summary>
        public static void AddBendsRf20(SwBoardContext boardContext, RegionInfo regionInfo, ModelDoc2 flexModelDoc,
            BendingLine bendingLine, string bendAttributeName, BoardPoint fixedPoint, bool reverseFixedPoint, string componentName)
        {
            dynamic flexModelBodies = ((PartDoc)flexModelDoc).GetBodies2((int)swBodyType_e.swSolidBody, true);
            if (flexModelBodies != null && Enumerable.Count(flexModelBodies) > 1)
            {
                Sketch sketchDerived = null;
                foreach (Body2 body in flexModelBodies)
                {
                    dynamic facets = body.GetFaces();
                    int numberOfBendSketches = 0;
                    foreach (dynamic faceObj in body.GetFaces())
                    {
                        Face2 face = faceObj;

                        // Faces for which Check reports entries are logged and skipped.
                        if (face.Check.Count != 0)
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Warn($"Body facet is not valid of bend '{bendAttributeName}'.");
                            continue;
                        }
                        // Faces on an external shell are skipped.
                        if (face.GetShellType() == (int)swShellType_e.swShellTypeExternal)
                        {
                            continue;
                        }
                        double[] faceNormalSet = face.Normal;

                        if (MathUtilities.AreClose(faceNormalSet[0], 0, 0.000001) &&
                            MathUtilities.AreClose(faceNormalSet[1], 0, 0.000001) &&
                            MathUtilities.AreClose(faceNormalSet[2], -1, 0.000001) &&
                            IsDerivedSketchForBendShouldBeAdded(face, bendingLine))
                        {
                            ++numberOfBendSketches;
                            // The face is passed in so the ray must hit this same face; if no ray
                            // does, the next face is tried.
                            double[] fixedPointRay = FindFixedRayPoint(flexModelDoc, bendAttributeName, bendingLine, fixedPoint, regionInfo, reverseFixedPoint, face, true);
                            if (fixedPointRay == null)
                            {
                                continue;
                            }
                            Feature bendOneFeature = AddBendingRF20(flexModelDoc, fixedPointRay, face, bendAttributeName, bendingLine, fixedPoint,
                                regionInfo, true, sketchDerived);
                            if (bendOneFeature == null)
                            {
                                continue;
                            }
                            // Once the derived sketch exists, one bend per body is enough, so the
                            // loop leaves this body's faces.
                            if (sketchDerived != null || !IsDerivedSketchForBendShouldBeAdded(face, bendingLine))
                            {
                                break;
                            }
                            // Builds the @-separated selection name of the new bend's sketch in
                            // assembly context from the sub-feature name, the bend name, the
                            // component name and the assembly title without its extension.
                            string hubName = Path.GetFileNameWithoutExtension((boardContext.Assembly as ModelDoc2).GetTitle());
                            string subFeatureName = SwDocFeatures.GetSketchSubFeature(bendOneFeature).Name;

                            flexModelDoc.ClearSelection2(true);
                            string sketchSelectionName = subFeatureName + "@" + bendAttributeName + "@" + componentName + "@" + hubName;
                            flexModelDoc.Extension.SelectByID2(sketchSelectionName, "SKETCH", 0, 0, 0, false, 0, null, (int)swSelectOption_e.swSelectOptionDefault);

                            // DeriveSketch works on the sketch selected just above. The active
                            // sketch it leaves is kept for later bodies, renamed, then closed with
                            // InsertSketch(true).
                            flexModelDoc.DeriveSketch();
                            sketchDerived = flexModelDoc.SketchManager.ActiveSketch;
                            ((Feature)sketchDerived).Name = "BEND_DERIVED_" + subFeatureName;
                            flexModelDoc.SketchManager.InsertSketch(true);
                            flexModelDoc.ClearSelection2(true);
                            break;
                        }
                    }
                }
                // The multi-body branch never falls back to AddBending, even when no face accepted
                // a bend.
                return;
            }

            AddBending(flexModelDoc, bendingLine, bendAttributeName, fixedPoint, regionInfo, reverseFixedPoint, true);
        }

        /// <summary>
        /// Adds RF20 bends for one region into the part whose RegionObjectInfo has the same region
        /// name. That entry must exist, because its RegionPart is read without a check. Bend names
        /// restart at Bend_1 on each call, and nothing is done for a rigid region without a split
        /// line.
        /// </summary>
        public static void AddBendRf20(SwBoardContext boardContext, List<RegionObjectInfo> regionObjects, RegionInfo regionInfo,
            string componentName, IBoardGeometryService boardDesignService)
        {
            int bendingLineIndex = 0;
            if (regionInfo.SplitLineToParent == null && !regionInfo.BoardRegion.IsFlex)
            {
                return;
            }

            bool reverseFixedPoint = regionInfo.SplitLineToParent == null;
            List<Tuple<BoardPoint, BendingLine>> bends = GetRegionBendingLines(regionInfo, true, boardContext.BoardData, boardDesignService);
            RegionObjectInfo regionModelDoc = regionObjects.FirstOrDefault(r => r.BoardRegion.Name == regionInfo.BoardRegion.Name);
            foreach (Tuple<BoardPoint, BendingLine> bendGroup in bends)
            {
                String bendAttributeName = "Bend_" + ++bendingLineIndex;
                // RF20 anchors each bend on the outline point where its segment starts, not on the
                // region-wide anchor used by AddBends. The selection point is halfway between that
                // point and the bend's middle.
                BoardPoint fixedPoint = bendGroup.Item1;
                BoardPoint pointForFixedAreaSelect = new BoardLine(bendGroup.Item2.MiddlePoint, fixedPoint).MiddlePoint;

                AddBendsRf20(boardContext, regionInfo, regionModelDoc.RegionPart, bendGroup.Item2, bendAttributeName, pointForFixedAreaSelect, reverseFixedPoint, componentName);
            }
        }
        /// <summary>
        /// Creates one RF20 bend on a face already found by ray. Without derivedSketch it opens a
        /// new sketch and draws the bending line; with one, that sketch is used as is and no line
        /// is drawn. The bend is inserted from the inner radius, and its radius is then set to the
        /// middle-layer value unconditionally. On failure the selected sketch, derived or new, is
        /// deleted.
        /// </summary>
        private static Feature AddBendingRF20(ModelDoc2 modelDoc, double[] fixedPointRay, Face2 face, string bendAttributeName, BendingLine bendingLine, BoardPoint fixedPoint,
            RegionInfo regionInfo, bool reverseFixedPoint = false, Sketch derivedSketch = null)
        {
            Sketch activeSketch = null;
            SketchManager sketchManager = modelDoc.SketchManager;
            if (derivedSketch != null)
            {
                activeSketch = derivedSketch;
            }
            else
            {
                sketchManager.InsertSketch(false);
                activeSketch = modelDoc.GetActiveSketch2() as Sketch;
            }

            if (activeSketch == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot find active sketch to add bend '{bendAttributeName}'.");
                return null;
            }

            double sX = SwUnitConverter.PcbToSw(bendingLine.StartPoint.X);
            double sY = SwUnitConverter.PcbToSw(bendingLine.StartPoint.Y);
            double eX = SwUnitConverter.PcbToSw(bendingLine.EndPoint.X);
            double eY = SwUnitConverter.PcbToSw(bendingLine.EndPoint.Y);

            SketchSegment sketchLine = null;
            if (derivedSketch == null)
            {
                SwSketchFactory.ExecuteSketchAction(() =>
                {
                    var tmp = SwUnitConverter.PcbToSw(0);
                    sketchLine = sketchManager.CreateLine(-sX, sY, tmp, -eX, eY, tmp);

                    modelDoc.ClearSelection2(true);
                }, activeSketch, modelDoc);
            }

            // Only a new sketch needs a line; the derived sketch already carries its geometry.
            if (sketchLine == null && derivedSketch == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot create sketch line to add bend '{bendAttributeName}'.");
                return null;
            }

            if (!modelDoc.SelectByRay(fixedPointRay, (int)swSelectType_e.swSelFACES))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot select face specific point to add bend '{bendAttributeName}'.");
                return null;
            }

            // When a derived sketch is present, it is the feature selected together with the face.
            Feature bendFeature = (Feature)derivedSketch ?? (Feature)sketchLine.GetSketch();
            if (!bendFeature.Select2(true, 0))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot select sketch line to add bend '{bendAttributeName}'.");
                return null;
            }

            double angleInRad = Math.PI * bendingLine.Angle / 180;
            bool bendUp = angleInRad > 0 ? true : false;

            CustomBendAllowance customBendAllowance = modelDoc.FeatureManager.CreateCustomBendAllowance();
            customBendAllowance.Type = (int)swBendAllowanceTypes_e.swBendAllowanceKFactor;
            customBendAllowance.KFactor = 0.5;
            // According to msdn, BendRadius should be equal to innerRadius.
            // However, SW has different radius meaning, and we should subtract half of sheet metal material.
            // Hence, in our bending data radius is saved according to middle layer radius.
            double radiusInSw = SwUnitConverter.PcbToSw(bendingLine.Radius);


            double innerRadius, outerRadius;
            double regionLayersDistance = SwUnitConverter.PcbToSw(Math.Abs(regionInfo.BoardRegion.RegionLayerZTop - regionInfo.BoardRegion.RegionLayerZBottom));
            if (!GetInnerOuterRadiusByMiddleLayerRadius(radiusInSw, regionLayersDistance, out innerRadius, out outerRadius))
            {
                MechatronicAddin.ErrorHandlingService.LogError($"Cannot insert sheet metal bend, radius is too small for '{bendAttributeName}'.");
                return null;
            }

            Feature sheetMetalBend = modelDoc.FeatureManager.InsertSheetMetal3dBend(
                Math.Abs(angleInRad),
                false,
                innerRadius,
                bendUp,
                (int)swSMBendReliefTypes_e.swSheetMetalBendReliefNone,
                customBendAllowance);

            if (sheetMetalBend != null)
            {
                SketchedBendFeatureData featureData = sheetMetalBend.GetDefinition();
                featureData.BendRadius = radiusInSw;

                sheetMetalBend.ModifyDefinition(featureData, modelDoc, null);
                // A read-back mismatch is only warned about; the bend stays in the part.
                if (sheetMetalBend.GetDefinition().BendRadius != radiusInSw)
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(string.Format(LocalizedStrings.MessageCantSetBendRadiusRF20, bendAttributeName, regionInfo?.BoardRegion?.Name ?? LocalizedStrings.Undefined));
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Can't set radius to bend: '{ bendAttributeName }'.");
                }
            }
            modelDoc.ClearSelection2(true);

            if (sheetMetalBend == null)
            {
                if (bendFeature.Select2(false, 0))
                {
                    modelDoc.DeleteSelection(false);
                    modelDoc.ClearSelection2(true);
                }

                MechatronicAddin.ErrorHandlingService.LogError($"Cannot insert sheet metal bend '{bendAttributeName}'.");
                return null;
            }

            // Same material and fold-index attribute steps as the plain-flow overload.
            var baseFlangeArgsMetal = SwMaterialUtil.GetSheetMetalMaterial(regionInfo.BoardRegion.Color);
            Feature oneBend = SwDocFeatures.GetSubFeatures(sheetMetalBend)
                .FirstOrDefault(x => x.GetTypeName2() == "OneBend");
            sheetMetalBend.SetMaterialPropertyValues(baseFlangeArgsMetal);
            oneBend.SetMaterialPropertyValues(baseFlangeArgsMetal);

            var sm3dAttribute = SwHostingService.RegisteredAttributes.MultiRegionBoardSheetMetalBendAttributeDef.UnsafeObject.CreateInstance5(modelDoc, sheetMetalBend, bendAttributeName, 0, (int)swInConfigurationOpts_e.swAllConfiguration);
            if (sm3dAttribute != null)
            {
                ((Parameter)sm3dAttribute.GetParameter("MelnotroMechatronic_SheetMetalBendFoldIndex")).SetDoubleValue(bendingLine.FoldIndex);
            }

            return sheetMetalBend;
        }
        #endregion
    }
}
