/*
 * Turns the bends of a rigid-flex sheet-metal part into board-space BendingLine records, each
 * carrying the angle in degrees, radius, fold index and the flex regions it crosses.
 * GetBoardBendingLines uses the bend sketches directly when the add-in bend subset is as large as
 * the active bend set and every sketch maps to model space by an X mirror alone. Otherwise it
 * inserts temporary Unfold features and unsuppresses a Flat Pattern. It then fits a
 * flat-pattern-to-model MathTransform by matching one bend's flat-pattern line to its model-space
 * sketch line, maps every bend through it, and deletes the unfolds and rebuilds in a finally
 * block. GetBendingLinesRf20 instead reads bends from each flex region's own part and merges lines
 * that match across regions. Region tagging samples interior points of each line by repeated
 * halving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.CSharp.RuntimeBinder;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
    /// <summary>
    /// Class BendingExporter. This class cannot be inherited.
    /// </summary>
    public static class BendingExporter
    {
        #region Public Methods

        /// <summary>
        /// Gets the board bending lines.
        /// </summary>
        /// <param name="boardContext">The board context.</param>
        /// <param name="partDoc">The part document.</param>
        /// <returns>List of BendingLine</returns>
        public static List<BendingLine> GetBoardBendingLines(SwBoardContext boardContext, ModelDoc2 partDoc)
        {
            // Dispose of the scoped logger runs on every exit path, including the early returns
            // and the return from direct mode.
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var bendingLines = new List<BendingLine>();
                // This same active collection is passed to direct mode, to unfold insertion and to
                // the per-bend loop, so its order sets the order of the returned lines.
                var activeBendingFeatures = RigidFlexDocFeatures.GetBendFeatures(partDoc).GetActiveFeatures();
                // A part without active bends is not treated as an error: the empty list goes back
                // with nothing logged.
                if (!activeBendingFeatures.Any())
                {
                    return bendingLines;
                }

                // The add-in subset plays two roles. Direct mode compares its count with the
                // active bends, and flat-pattern mode tries each of its members in turn as the
                // anchor bend for the transform fit.
                var bendAdFeatures = RigidFlexDocFeatures.GetAdBendFeatures(activeBendingFeatures);
                if (!bendAdFeatures.Any())
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning(
                        $"Custom bends cannot be syncronized (at least one bending feature created by add-in is needed).");
                    return bendingLines;
                }

                // The region outlines are the lookup table that tags each line with flex regions.
                // A bend that falls in no region is dropped later, so without regions nothing
                // could be returned.
                var regionObjects = RegionHelper.CalculateRegionObjectInfo(boardContext, partDoc);
                if (!regionObjects.Any())
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        $"Cannot get bending lines because cannot obtain information about regions.");
                    return bendingLines;
                }

                // Direct mode returns before the try block, so it inserts no unfold features,
                // touches no flat pattern and triggers no rebuild.
                if (CanUseBendSketchesDirectly(activeBendingFeatures, bendAdFeatures))
                {
                    log.Debug("Getting bends directly from its sketches");
                    return GetBendingsFromItsSketches(activeBendingFeatures, regionObjects);
                }
                else
                {
                    log.Debug("Getting bends by Flat Pattern");
                }

                // The flat-pattern path anchors on the first region whose BoardRegion is locked in
                // 3D. When there is none, regionInfo is null and is still passed to GetBoardFace.
                var regionInfo = regionObjects.FirstOrDefault(x => x.BoardRegion.IsLocked3d);
                var topFace = partDoc.GetBoardFace(regionInfo, true);
                // The bottom face is only looked up when no top face was found, so at most one of
                // topFace and bottomFace is non-null from here on. The direction test in the bend
                // loop depends on which one it is.
                var bottomFace = topFace == null ? partDoc.GetBoardFace(regionInfo, false) : null;
                if (topFace == null && bottomFace == null)
                {
                    // The two messages separate a missing locked region from a locked region whose
                    // faces could not be matched.
                    if (regionInfo == null)
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Unable to find 3d locked region");
                    }
                    else
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Unable to find top and bottom faces for 3d locked region '{regionInfo.BoardRegion.Name}' as it could be modified and rotated");
                    }

                    return bendingLines;
                }

                // The face is turned into a persistent reference before any Unfold is inserted, so
                // that after the model changes the same face can be fetched again by reference
                // instead of through the old Face2 object.
                byte[] topFaceRef = null;
                if (topFace != null)
                {
                    topFaceRef = partDoc.Extension.GetPersistReference3(topFace);
                    if (topFaceRef == null)
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Cannot find the board top face.");
                        return bendingLines;
                    }
                }

                byte[] bottomFaceRef = null;
                if (bottomFace != null)
                {
                    bottomFaceRef = partDoc.Extension.GetPersistReference3(bottomFace);
                    if (bottomFaceRef == null)
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Cannot find the board bottom face.");
                        return bendingLines;
                    }
                }

                // Declared outside the try so that the finally block sees whatever unfold features
                // were actually created, whether the method returns early or throws.
                IEnumerable<Feature> unfoldFeatures = null;
                try
                {
                    log.Trace("Inserting unfold features");
                    // No fixed face is passed, so InsertUnfold goes straight to
                    // CreateUnfoldFeatures. That call gives one Unfold per active bend, or none at
                    // all if any bend fails.
                    unfoldFeatures = InsertUnfold(partDoc, activeBendingFeatures);
                    if (!unfoldFeatures.Any())
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Cannot get bending lines because failed to create unfold feature for bends.");
                        return bendingLines;
                    }

                    // The stored reference is resolved again after the unfold insertion to get a
                    // Face2 that belongs to the changed model. Any state other than
                    // swPersistReferencedObject_Ok ends the method, and the finally block still
                    // removes the unfolds.
                    if (topFace != null)
                    {
                        int result;
                        topFace =
                            (Face2)partDoc.Extension.GetObjectByPersistReference3(topFaceRef, out result);
                        if (result != (int)swPersistReferencedObjectStates_e.swPersistReferencedObject_Ok)
                        {
                            MechatronicAddin.ErrorHandlingService.LogError(
                                $"Cannot find board top face.");
                            return bendingLines;
                        }
                    }

                    if (bottomFace != null)
                    {
                        int result;
                        bottomFace =
                            (Face2)partDoc.Extension.GetObjectByPersistReference3(bottomFaceRef, out result);
                        if (result != (int)swPersistReferencedObjectStates_e.swPersistReferencedObject_Ok)
                        {
                            MechatronicAddin.ErrorHandlingService.LogError(
                                $"Cannot find board bottom face.");
                            return bendingLines;
                        }
                    }

                    // Bends whose sketch plane normal matches the chosen face normal are
                    // collected. Only the list for the face that exists is built; the other list
                    // stays null.
                    var regionFaceBends = topFace != null
                                              ? GetBendsOnBoardFace(activeBendingFeatures, topFace).ToList()
                                              : null;
                    var bottomFaceBends = bottomFace != null
                                              ? GetBendsOnBoardFace(activeBendingFeatures, bottomFace).ToList()
                                              : null;

                    // Every Flat Pattern that is not yet suppressed is suppressed first, so that
                    // the loop below decides which pattern is unsuppressed while the transform is
                    // computed.
                    var flatPatterns = RigidFlexDocFeatures.GetFlatPatternFeatures(partDoc);

                    if (flatPatterns.Any())
                    {
                        SwDocFeatures.SuppressFeatures(partDoc, flatPatterns.Where(x => !x.IsSuppressed()));
                    }
                    else
                    {
                        MechatronicAddin.ErrorHandlingService.LogError(
                            $"Cannot find Flat Pattern");
                        return bendingLines;
                    }

                    // The loop ends after the first flat pattern that passes CheckFlatPattern and
                    // yields a transform. Example: with patterns A and B, where A has an inactive
                    // UiBend and B is sound, B is used and no error is logged. Only a failure on
                    // the last pattern is logged as an error.
                    foreach (var flatPattern in flatPatterns)
                    {
                        log.Trace($"Unsuppressing flat pattern: {flatPattern.Name}");
                        // The unsuppressor is disposed at the end of each pass, including passes
                        // left by continue or break.
                        using (new FlatPatternUnsuppressor(partDoc, flatPattern))
                        {
                            if (!CheckFlatPattern(flatPattern))
                            {
                                // Equals against Last() tells whether this is the final candidate.
                                // Failures on earlier patterns only leave CheckFlatPattern's
                                // warning or a trace line.
                                if (!Equals(flatPattern, flatPatterns.Last()))
                                {
                                    continue;
                                }

                                MechatronicAddin.ErrorHandlingService.LogError(
                                    $"Cannot calculate transformation for bends - flat pattern is wrong");
                                break;
                            }

                            log.Trace($"Getting transformation by flat pattern '{flatPattern.Name}'");
                            // The transform is built from the bends' OneBend flat-pattern sketch
                            // segments while this pattern is unsuppressed. The flatPattern
                            // variable itself is not passed to the fit.
                            var transform = GetFlatPatternToBoardTransform(partDoc, bendAdFeatures, regionObjects,
                                                                           activeBendingFeatures);
                            if (transform == null)
                            {
                                log.Trace($"Cannot calculate transformation by flat pattern '{flatPattern.Name}'");
                                if (!Equals(flatPattern, flatPatterns.Last()))
                                {
                                    continue;
                                }

                                MechatronicAddin.ErrorHandlingService.LogError(
                                    $"Cannot calculate transformation for bends");
                                break;
                            }

                            // Every active bend goes through the same transform. A bend whose
                            // sketch line, SketchedBendFeatureData or OneBend definition cannot be
                            // read is skipped with a warning, so the result can hold fewer lines
                            // than there are bends.
                            foreach (var activeBendingFeature in activeBendingFeatures)
                            {
                                log.Trace($"Calculating bend '{activeBendingFeature.Name}'");
                                Sketch bendingSketch;
                                var bendingLine = FindBendingLine(activeBendingFeature, out bendingSketch);
                                var sketchData =
                                    activeBendingFeature.GetDefinition() as SketchedBendFeatureData;
                                var oneBendSubFeature = GetOneBendSubfeature(activeBendingFeature);
                                var subData = oneBendSubFeature?.GetDefinition() as OneBendFeatureData;
                                if (bendingLine == null || sketchData == null || subData == null)
                                {
                                    MechatronicAddin.ErrorHandlingService.LogWarning(
                                        $"Cannot calculate bend '{activeBendingFeature.Name}'");
                                    continue;
                                }

                                var foldIndex = GetFoldIndex(activeBendingFeature);
                                // BendAngle is in radians. It is turned into degrees and its sign
                                // is flipped: π/2 becomes -90 before the direction rules below.
                                var angle = -sketchData.BendAngle*180/Math.PI;
                                var reverseDirection = sketchData.ReverseDirection;
                                // The direction is toggled when the bend is sketched on the found
                                // top face, or when only the bottom face exists and the bend is
                                // not sketched on it. Example: top face found, bend on it,
                                // ReverseDirection false, BendAngle π/2. The direction becomes
                                // true, so the angle goes from -90 to +90.
                                if ((regionFaceBends != null && regionFaceBends.Contains(activeBendingFeature)) ||
                                    (bottomFaceBends != null && !bottomFaceBends.Contains(activeBendingFeature)))
                                {
                                    reverseDirection = !reverseDirection;
                                }

                                if (reverseDirection)
                                {
                                    angle *= -1;
                                }

                                var radius = sketchData.BendRadius;

                                SketchPoint startPoint = bendingLine.GetStartPoint2();
                                SketchPoint endPoint = bendingLine.GetEndPoint2();
                                // The inverse of ModelToSketchTransform maps sketch coordinates
                                // into model space. Only X and Y of each sketch point go through
                                // Transform2D.
                                var m2SketchMathTransform =
                                    (MathTransform) bendingSketch.ModelToSketchTransform.Inverse();
                                var m2SketchMathTransformArray = (double[]) m2SketchMathTransform.ArrayData;
                                var startPointUpgraded = m2SketchMathTransformArray.Transform2D(startPoint.X,
                                                                                                startPoint.Y);
                                var endPointUpgraded = m2SketchMathTransformArray.Transform2D(endPoint.X, endPoint.Y);

                                // The model-space ends are passed along, but the returned line is
                                // rebuilt from the OneBend flat-pattern segments moved by the
                                // transform. Angle, fold index and radius come from the sketched
                                // bend data.
                                var bendingLineLine = GetFlatPatternBendingLine(regionObjects,
                                                                                activeBendingFeature.Name, subData,
                                                                                foldIndex, angle, radius,
                                                                                startPointUpgraded,
                                                                                endPointUpgraded, transform);
                                if (bendingLineLine == null)
                                {
                                    MechatronicAddin.ErrorHandlingService.LogWarning(
                                        $"Cannot process bend '{activeBendingFeature.Name}'");
                                    continue;
                                }

                                // Each end is moved to where the line meets the board outline edge
                                // nearest to it, when that point differs enough from the mapped
                                // one.
                                ApproximateBendingLine(partDoc, ref bendingLineLine);
                                bendingLines.Add(bendingLineLine);
                            }

                            // This break is reached only after a usable transform, so at most one
                            // flat pattern supplies the lines.
                            break;
                        }
                    }
                }
                finally
                {
                    // All created Unfold features are selected together and removed by one
                    // EditDelete. The selection is cleared before and after so that no other
                    // entity is deleted or left selected.
                    if (unfoldFeatures != null && unfoldFeatures.Any())
                    {
                        log.Trace("Removing unfold features");
                        partDoc.ClearSelection2(true);
                        foreach (var unfoldFeature in unfoldFeatures)
                        {
                            unfoldFeature.Select2(true, 0);
                        }

                        partDoc.EditDelete();
                        partDoc.ClearSelection2(true);
                    }

                    // The forced rebuild runs on every exit from the try, even when no unfold
                    // feature was created.
                    partDoc.ForceRebuild3(true);
                }

                return bendingLines;
            }
        }

        /// <summary>
        /// Gets the one bend subfeature.
        /// </summary>
        /// <param name="bendingFeature">Target bending feature.</param>
        /// <returns>One bend subfeature. Is it absent, it returns null.</returns>
        public static Feature GetOneBendSubfeature(Feature bendingFeature)
        {
            // GetTypeName2 of each subfeature is compared exactly with this name, and the first
            // match is returned.
            const string oneBend = "OneBend";

            var subFeature = bendingFeature.GetSubFeatures().FirstOrDefault(x => x.GetTypeName2() == oneBend);

            if (subFeature != null)
            {
                return subFeature;
            }

            // Every caller treats null as a bend to skip. Because this lookup happens during the
            // transform search, in CheckBendIsInRegion and in the per-bend loop, one bad bend can
            // log this warning several times.
            MechatronicAddin.ErrorHandlingService.LogWarning(
                $"Cannot find subfeature for bend '{bendingFeature.Name}'.");

            return null;
        }

        /// <summary>
        /// Finds the bending line.
        /// </summary>
        /// <param name="bendingFeature">Target bending feature.</param>
        /// <param name="bendingSketch">Target bending sketch</param>
        /// <returns>The bending line.</returns>
        public static SketchLine FindBendingLine(Feature bendingFeature, out Sketch bendingSketch)
        {
            // bendingSketch holds the last sketch looked at, even when null is returned. Callers
            // should test the returned line, not the sketch.
            bendingSketch = null;
            // Profile subfeatures are searched in order. The first non-construction SketchLine in
            // the first sketch that has segments is returned, so a sketch with several lines gives
            // only its first.
            var profiles = bendingFeature.GetSubFeaturesByTypeName2("ProfileFeature");
            foreach (var profile in profiles)
            {
                bendingSketch = profile.GetSpecificFeature2();
                if (bendingSketch == null)
                {
                    continue;
                }

                // object to avoid exception if sketch is converted to block
                var segments = (object[]) bendingSketch.GetSketchSegments();
                if (segments == null)
                {
                    continue;
                }

                foreach (var newSegment in segments)
                {
                    var segment = newSegment as SketchSegment;
                    // Construction geometry is skipped, so helper lines drawn in the bend sketch
                    // are never taken as the bend line.
                    if (segment == null || segment.ConstructionGeometry)
                    {
                        continue;
                    }

                    if (segment is SketchLine bendingLine)
                    {
                        return bendingLine;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the regions by bending line.
        /// Note: if you can find region only by starting from middle of bending line, then you should do it.
        /// </summary>
        /// <param name="regionObjects">List of regions.</param>
        /// <param name="bendingLine">The bending line.</param>
        /// <returns>List of BoardRegion</returns>
        public static IEnumerable<BoardRegion> FindRegionsByBendingLine(List<RegionObjectInfo> regionObjects,
                                                                        BendingLine bendingLine)
        {
            // Only X and Y of the board points are used. The line's own endpoints are never
            // sampled, only interior points.
            var startX = bendingLine.StartPoint.X;
            var startY = bendingLine.StartPoint.Y;
            var endX = bendingLine.EndPoint.X;
            var endY = bendingLine.EndPoint.Y;

            // Sampling refines by halving. dim 1 tests the point at 1/2; dim 2 tests 1/4, 2/4 and
            // 3/4; dim 6 tests the 63 interior points at sixty-fourths. The first sample that lies
            // in any region ends the search.
            for (var dim = 1; dim < 7; dim++)
            {
                // divider runs 2, 4, 8, 16, 32, 64. Points already tested at a coarser level are
                // tested again, for example 2/4 equals 1/2.
                var divider = (int)Math.Pow(2, dim);
                var diffOnX = (endX - startX) / divider;
                var diffOnY = (endY - startY) / divider;
                for (var i = 1; i < divider; i++)
                {
                    var x = startX + diffOnX * i;
                    var y = startY + diffOnY * i;
                    var regions = RegionHelper.FindRegionsByPoint(regionObjects, new BoardPoint(x, y, 0));
                    if (regions != null && regions.Any())
                    {
                        // Only flex regions are kept, and the Where/Select result is lazy. If the
                        // first region hit holds only rigid regions, the result is empty and no
                        // later sample is tried.
                        return regions.Where(r => r.BoardRegion != null && r.BoardRegion.IsFlex).
                            Select(r => r.BoardRegion);
                    }
                }
            }
            
            // When no sample falls in any region the result is an empty list, not null.
            return new List<BoardRegion>();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the fold index stored as a double parameter on the feature's attribute. 0.1 is
        /// added before truncating to int, so a stored 2.95 gives 3 and 3.0 gives 3. With no
        /// attribute or parameter the index is 0.
        /// </summary>
        private static int GetFoldIndex(Feature bendingFeature)
        {
            var attribute = bendingFeature.GetSpecificAttribute(null);
            if (attribute != null)
            {
                var foldIndex = attribute.GetParameter("MelnotroMechatronic_SheetMetalBendFoldIndex");
                if (foldIndex != null)
                {
                    return (int) (0.1 + foldIndex.GetDoubleValue());
                }
            }

            return 0;
        }

        /// <summary>
        /// Converts the bend radius to PCB
        /// </summary>
        /// <param name="region">The region.</param>
        /// <param name="radius">The radius.</param>
        /// <returns>System.Int32.</returns>
        private static int ConvertBendRadiusToPcb(BoardRegion region, double radius)
        {
            // half of flexible thickness
            var thickness = SwUnitConverter.PcbToSw(Math.Abs(region.RegionLayerZTop - region.RegionLayerZBottom)) / 2.0;
            // The signed radius is pushed away from zero by half the region's layer Z span, in
            // SolidWorks units, and keeps its sign. Zero stays zero. Example: radius 0.002 with a
            // half-thickness of 0.0001 becomes 0.0021 before SwToPcb.
            if (radius > 0)
            {
                radius += thickness;
            }
            else if (radius < 0)
            {
                radius -= thickness;
            }

            return SwUnitConverter.SwToPcb(radius);
        }

        /// <summary>
        /// Fits one bend: the source is its merged flat-pattern bend line and the target is its
        /// model-space sketch line. reverseLineMode swaps the two target ends, so the fit is tried
        /// with the target pointing the other way.
        /// </summary>
        private static MathTransform GetFlatPatternToBoardTransform(ModelDoc2 partModelDoc, string bendName,
                                                                    OneBendFeatureData oneBendFeatureData,
                                                                    double[] startPointInModel,
                                                                    double[] endPointInModel, bool reverseLineMode)
        {
            if (!GetFlatPatternBendingLine(oneBendFeatureData, out var lineStart, out var lineEnd))
            {
                return null;
            }

            return GetFlatPatternLineToModelLineTransform(partModelDoc, bendName,
                                                          reverseLineMode ? endPointInModel : startPointInModel,
                                                          reverseLineMode ? startPointInModel : endPointInModel,
                                                          lineStart, lineEnd);
        }


        /// <summary>
        /// Among all segments flagged as bend lines, picks the two endpoints that lie farthest
        /// apart. A bend line split into pieces is thus treated as one line spanning its outer
        /// ends. A single segment keeps its own start and end because the loops do not run.
        /// </summary>
        private static void GetBendingLineStartEndPoints(List<ISketchLine> bendLineSegments,
                                                         out SketchPoint sourceStartPoint,
                                                         out SketchPoint sourceEndPoint)
        {
            sourceStartPoint = bendLineSegments[0].IGetStartPoint2();
            sourceEndPoint = bendLineSegments[0].IGetEndPoint2();

            // Any pair longer than 0 replaces the first segment's ends. Example: pieces
            // (0,0)-(1,0) and (2,0)-(3,0) compare 2, 3, 1 and 2, so the result is (0,0)-(3,0).
            // Pairs with i equal to j and with j below i are compared too.
            var maxDistance = 0.0;
            for (var i = 0; i < bendLineSegments.Count - 1; i++)
            {
                for (var j = 1; j < bendLineSegments.Count; j++)
                {
                    var point1 = bendLineSegments[i].IGetStartPoint2();
                    var point2 = bendLineSegments[j].IGetStartPoint2();
                    AssignForGetBendingLineStartEndPoints(point1, point2, ref maxDistance, ref sourceStartPoint,
                                                          ref sourceEndPoint);

                    point2 = bendLineSegments[j].IGetEndPoint2();
                    AssignForGetBendingLineStartEndPoints(point1, point2, ref maxDistance, ref sourceStartPoint,
                                                          ref sourceEndPoint);

                    point1 = bendLineSegments[i].IGetEndPoint2();
                    point2 = bendLineSegments[j].IGetStartPoint2();
                    AssignForGetBendingLineStartEndPoints(point1, point2, ref maxDistance, ref sourceStartPoint,
                                                          ref sourceEndPoint);

                    point2 = bendLineSegments[j].IGetEndPoint2();
                    AssignForGetBendingLineStartEndPoints(point1, point2, ref maxDistance, ref sourceStartPoint,
                                                          ref sourceEndPoint);
                }
            }
        }

        /// <summary>
        /// The strict greater-than keeps the earlier pair on ties. point1 becomes the start, so the
        /// line's direction follows the comparison order.
        /// </summary>
        private static bool AssignForGetBendingLineStartEndPoints(SketchPoint point1, SketchPoint point2,
                                                                  ref double distance, ref SketchPoint sourceStartPoint,
                                                                  ref SketchPoint sourceEndPoint)
        {
            var length = point1.Get2dLineLength(point2);
            if (!(length > distance))
            {
                return false;
            }

            distance = length;
            sourceStartPoint = point1;
            sourceEndPoint = point2;
            return true;
        }

        /// <summary>
        /// Each add-in bend is tried as the anchor, first with its target line as-is and then
        /// reversed. A candidate transform is accepted only when every bend to test, mapped through
        /// it, lies on the board plane inside a flex region. The first accepted candidate wins;
        /// null means none passed.
        /// </summary>
        private static MathTransform GetFlatPatternToBoardTransform(ModelDoc2 partModelDoc,
                                                                    IEnumerable<Feature> bendingAdFeatures,
                                                                    List<RegionObjectInfo> regionObjects,
                                                                    IEnumerable<Feature> bendingFeaturesToTest)
        {
            foreach (var bendingAdFeature in bendingAdFeatures)
            {
                var flatPatternToBoardTransform =
                    GetFlatPatternToBoardTransform(partModelDoc, bendingAdFeature, false);
                if (flatPatternToBoardTransform == null)
                {
                    continue;
                }

                if (CheckBendsAreInRegions(flatPatternToBoardTransform, bendingFeaturesToTest,
                                           regionObjects))
                {
                    return flatPatternToBoardTransform;
                }

                flatPatternToBoardTransform = GetFlatPatternToBoardTransform(partModelDoc, bendingAdFeature, true);
                if (flatPatternToBoardTransform != null && CheckBendsAreInRegions(flatPatternToBoardTransform,
                                                                                  bendingFeaturesToTest, regionObjects))
                {
                    return flatPatternToBoardTransform;
                }
            }

            return null;
        }

        /// <summary>
        /// The check fails on the first bend that does not land in a flex region, so every bend
        /// must fit for the transform to be used.
        /// </summary>
        private static bool CheckBendsAreInRegions(MathTransform flatPatternToBoardTransform,
                                                   IEnumerable<Feature> bendingFeatures,
                                                   List<RegionObjectInfo> regionObjects)
        {
            foreach (var bendingFeature in bendingFeatures)
            {
                if (!CheckBendIsInRegion(flatPatternToBoardTransform, bendingFeature, regionObjects))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool CheckBendIsInRegion(MathTransform flatPatternToBoardTransform, Feature bendingFeature,
                                                List<RegionObjectInfo> regionObjects)
        {
            // Only the returned line matters here; a bend without a sketch line rejects the whole
            // transform.
            var bendingLine = FindBendingLine(bendingFeature, out Sketch bendingSketch);
            if (bendingLine == null)
            {
                return false;
            }

            var bendingLineStart = bendingLine.IGetStartPoint2();
            var bendingLineEnd = bendingLine.IGetEndPoint2();
            // The bend's own flat-pattern line is what gets tested, not its model sketch line.
            // This checks whether the anchor's transform also places the other bends correctly.
            if (!GetFlatPatternBendingLine(bendingFeature, out SketchPoint lineStartPoint,
                                           out SketchPoint lineEndPoint))
            {
                return false;
            }

            var lineStart = lineStartPoint.ToMathPoint();
            var lineEnd = lineEndPoint.ToMathPoint();
            lineStart = lineStart.MultiplyTransform(flatPatternToBoardTransform);
            var boardLineStartUpgraded = (double[])lineStart.ArrayData;
            lineEnd = lineEnd.MultiplyTransform(flatPatternToBoardTransform);
            var boardLineEndUpgraded = (double[])lineEnd.ArrayData;

            // A transform that lifts either end off Z = 0 by more than 1e-06 is rejected for this
            // bend.
            if (!boardLineStartUpgraded[2].IsClose(0, 1e-06) ||
                !boardLineEndUpgraded[2].IsClose(0, 1e-06))
            {
                return false;
            }

            // Board coordinates are the SwToPcb values truncated to int, the same conversion used
            // when the final lines are built.
            var boardLine = new BendingLine(new BoardPoint((int)SwUnitConverter.SwToPcb(boardLineStartUpgraded[0]),
                                                     (int)SwUnitConverter.SwToPcb(boardLineStartUpgraded[1]), 0),
                                                     new BoardPoint((int)SwUnitConverter.SwToPcb(boardLineEndUpgraded[0]),
                                                                    (int)SwUnitConverter.SwToPcb(boardLineEndUpgraded[1]),
                                                                    0));
            var regions = FindRegionsByBendingLine(regionObjects, boardLine);
            if (regions == null)
            {
                return false;
            }

            return regions.Any();
        }

        /// <summary>
        /// Resolves the bend's OneBend definition and delegates to the OneBendFeatureData overload.
        /// Returns false when the subfeature or its definition is missing, with both out points
        /// null.
        /// </summary>
        private static bool GetFlatPatternBendingLine(Feature bendingFeature, out SketchPoint startPt,
                                                      out SketchPoint endPt)
        {
            startPt = endPt = null;
            var subFeature = GetOneBendSubfeature(bendingFeature);
            if (!(subFeature?.GetDefinition() is OneBendFeatureData obdata))
            {
                return false;
            }

            return GetFlatPatternBendingLine(obdata, out startPt, out endPt);
        }

        private static bool GetFlatPatternBendingLine(OneBendFeatureData obdata, out SketchPoint startPoint,
                                                      out SketchPoint endPoint)
        {
            startPoint = endPoint = null;
            // FlatPatternSketchSegments2 returns an object array. Each element is cast to
            // SketchSegment, and only segments that IsBendLine reports as bend lines are kept as
            // ISketchLine.
            var segments = ((object[]) obdata.FlatPatternSketchSegments2).Cast<SketchSegment>();
            var bendLineSegments = (from segment in segments where segment.IsBendLine() select segment as ISketchLine)
                .ToList();
            if (!bendLineSegments.Any())
            {
                return false;
            }

            GetBendingLineStartEndPoints(bendLineSegments, out var lineStartPoint, out var lineEndPoint);
            startPoint = lineStartPoint;
            endPoint = lineEndPoint;
            return true;
        }

        /// <summary>
        /// Reads the bend's model sketch line and OneBend data and rejects a line whose two ends
        /// differ in sketch Z by more than 1e-06. It then maps the ends to model space with the
        /// inverse ModelToSketchTransform and passes them to the fitting overload.
        /// </summary>
        private static MathTransform GetFlatPatternToBoardTransform(ModelDoc2 partModelDoc,
                                                                    Feature bendingFeature, bool reverseLineMode)
        {
            var bendingLine = FindBendingLine(bendingFeature, out Sketch bendingSketch);
            if (bendingLine == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot find sketch line for bending feature '{bendingFeature.Name}'");
                return null;
            }

            var subFeature = GetOneBendSubfeature(bendingFeature);
            if (!(subFeature?.GetDefinition() is OneBendFeatureData oneBendFeatureData))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot find one bend subfeature or its definition for bending feature '{bendingFeature.Name}'");
                return null;
            }

            SketchPoint startPoint = bendingLine.GetStartPoint2();
            SketchPoint endPoint = bendingLine.GetEndPoint2();
            if (Math.Abs(startPoint.Z - endPoint.Z) > 1e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Z coordinate for start (Z:{startPoint.Z}) and end point is different (Z:{endPoint.Z})");
                return null;
            }

            var model2SketchMathTransform =
                (MathTransform) bendingSketch.ModelToSketchTransform.Inverse();
            var model2SketchMathTransformArray = (double[]) model2SketchMathTransform.ArrayData;
            var startPointInModel =
                model2SketchMathTransformArray.Transform2D(startPoint.X, startPoint.Y);
            var endPointInModel = model2SketchMathTransformArray.Transform2D(endPoint.X, endPoint.Y);

            return GetFlatPatternToBoardTransform(partModelDoc, bendingFeature.Name, oneBendFeatureData,
                                                  startPointInModel, endPointInModel, reverseLineMode);
        }

        /// <summary>
        /// Builds the final board line for one bend by moving its flat-pattern line through the
        /// accepted transform. An end that lands off the XY plane is logged as an error, but the
        /// line is still built from X and Y.
        /// </summary>
        private static BendingLine GetFlatPatternBendingLine(List<RegionObjectInfo> regionObjects, string bendName,
                                                             OneBendFeatureData oneBendFeatureData, int foldIndex,
                                                             double angle, double radius, double[] startPointInModel,
                                                             double[] endPointInModel,
                                                             MathTransform flatPatternToBoardTransform)
        {
            if (flatPatternToBoardTransform == null)
            {
                return null;
            }

            if (!GetFlatPatternBendingLine(oneBendFeatureData, out var lineStartPoint, out var lineEndPoint))
            {
                return null;
            }

            var lineStart = lineStartPoint.ToMathPoint();
            var lineEnd = lineEndPoint.ToMathPoint();
            lineStart = lineStart.MultiplyTransform(flatPatternToBoardTransform);
            var boardLineStartUpgraded = (double[])lineStart.ArrayData;
            if (!boardLineStartUpgraded[2].IsClose(0, 1e-06))
            {
                MechatronicAddin.ErrorHandlingService.LogError(
                    $"Bending line for bend '{bendName}' is not in XY plane");
            }

            lineEnd = lineEnd.MultiplyTransform(flatPatternToBoardTransform);
            var boardLineEndUpgraded = (double[])lineEnd.ArrayData;
            if (!boardLineEndUpgraded[2].IsClose(0, 1e-06))
            {
                MechatronicAddin.ErrorHandlingService.LogError(
                    $"Bending line  for bend '{bendName}'is not in XY plane");
            }

            var boardLineStart = new BoardPoint((int)SwUnitConverter.SwToPcb(boardLineStartUpgraded[0]),
                                                (int)SwUnitConverter.SwToPcb(boardLineStartUpgraded[1]), 0);
            var boardLineEnd = new BoardPoint((int)SwUnitConverter.SwToPcb(boardLineEndUpgraded[0]),
                                              (int)SwUnitConverter.SwToPcb(boardLineEndUpgraded[1]), 0);
            var bendingLine = new BendingLine(boardLineStart, boardLineEnd)
                                  {
                                      Angle = angle,
                                      FoldIndex = foldIndex
                                  };

            // Regions are found from the board line, then every matching flex region name is
            // added. A bend with no region gives null and a warning.
            var regions = FindRegionsByBendingLine(regionObjects, bendingLine);
            if (regions == null || !regions.Any())
            {
                var message = $"Cannot find region for bending line for bend '{bendName}'";
                MechatronicAddin.ErrorHandlingService.LogWarning(message);
                return null;
            }

            foreach (var region in regions)
            {
                bendingLine.AddRegion(region.Name);
            }

            // Only the first matched region's layer thickness is used to adjust the radius.
            bendingLine.Radius = ConvertBendRadiusToPcb(regions.First(), radius);

            return bendingLine;
        }

        /// <summary>
        /// Matches bends to a board face by comparing the sketch plane normal with the face normal,
        /// component by component, within 1e-06. An opposite normal does not match. A bend sketched
        /// on a reference plane instead of a face is never included, because the Face2 cast fails.
        /// </summary>
        private static IEnumerable<Feature> GetBendsOnBoardFace(IEnumerable<Feature> bendingFeatures,
                                                                Face2 boardFace)
        {
            var featuresOnBoardFace = new List<Feature>();
            var regionNormal = (double[]) boardFace.Normal;
            foreach (var bendingFeature in bendingFeatures)
            {
                var bendingLine = FindBendingLine(bendingFeature, out Sketch bendingSketch);
                if (bendingLine == null || bendingSketch == null)
                {
                    continue;
                }

                if (!(bendingSketch.GetSketchReferencePlane() is Face2 referencedPlane))
                {
                    continue;
                }

                var normal = (double[]) referencedPlane.Normal;
                if (normal[0].IsClose(regionNormal[0], 1e-06) &&
                    normal[1].IsClose(regionNormal[1], 1e-06) &&
                    normal[2].IsClose(regionNormal[2], 1e-06))
                {
                    featuresOnBoardFace.Add(bendingFeature);
                }
            }

            return featuresOnBoardFace;
        }

        /// <summary>
        /// Gives the phrase for the first failing state in the order suppressed, rolled back,
        /// error. Returns null when none applies, which leaves a blank in the warning text.
        /// </summary>
        private static string GetInactiveStateString(this Feature feature)
        {
            if (feature.IsSuppressed())
            {
                return "was failed to unsuppress";
            }
            else if (feature.IsRolledBack())
            {
                return "is rolled back";
            }
            else if (!feature.IsOK())
            {
                return "has error state";
            }

            return null;
        }

        /// <summary>
        /// A flat pattern is usable when it is active and every UiBend subfeature is active. The
        /// first inactive UiBend is reported with its state and rejects the pattern.
        /// </summary>
        private static bool CheckFlatPattern(Feature flatPattern)
        {
            if (!flatPattern.IsActive())
            {
                MechatronicAddin.ErrorHandlingService.LogWarning(
                    $"Cannot get bending lines because Flat Pattern '{flatPattern.Name}' {flatPattern.GetInactiveStateString()}");
                return false;
            }

            foreach (var subFeature in flatPattern.GetSubFeatures())
            {
                if (subFeature.GetTypeName2() != "UiBend")
                {
                    continue;
                }

                if (subFeature.IsActive())
                {
                    continue;
                }

                MechatronicAddin.ErrorHandlingService.LogWarning(
                    $"Cannot get bending lines because Flat Pattern '{flatPattern.Name}' subfeature {subFeature.GetInactiveStateString()}: '{subFeature.Name}'");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Direct mode needs the add-in subset to have as many members as the active bends; only
        /// the counts are compared, not identity. Every bend sketch must also pass
        /// CanUseBendSketchDirectly. A null set gives false, and the subset is computed here when
        /// not passed.
        /// </summary>
        private static bool CanUseBendSketchesDirectly(IEnumerable<Feature> bendingFeatures,
                                                       IEnumerable<Feature> bendAdFeatures = null)
        {
            if (bendingFeatures == null)
            {
                return false;
            }

            bendAdFeatures = bendAdFeatures ?? RigidFlexDocFeatures.GetAdBendFeatures(bendingFeatures);
            if (bendAdFeatures.Count() == bendingFeatures.Count())
            {
                foreach (var bendingFeature in bendingFeatures)
                {
                    if (!CanUseBendSketchDirectly(bendingFeature))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the bend sketch can be used directly, without the flat pattern.
        /// </summary>
        private static bool CanUseBendSketchDirectly(Feature bendingFeature)
        {
            // A sketch counts as direct when mapping its line ends from sketch to model negates X
            // and keeps Y, within 1e-06. Example: sketch (0.01, 0.02) mapping to model (-0.01,
            // 0.02) passes, while a mapping that gives (0.01, 0.02) fails. Only the two endpoints
            // are checked.
            var bendingLine = FindBendingLine(bendingFeature, out Sketch bendingSketch);
            if (bendingLine == null)
            {
                return false;
            }

            SketchPoint bendingLineStart = bendingLine.GetStartPoint2();
            SketchPoint bendingLineEnd = bendingLine.GetEndPoint2();
            var modelXsketchTransform = (MathTransform) bendingSketch.ModelToSketchTransform.Inverse();
            var sketchTransformArray = (double[]) modelXsketchTransform.ArrayData;

            var startPointUpgraded = sketchTransformArray.Transform2D(bendingLineStart.X, bendingLineStart.Y);
            var endPointUpgraded = sketchTransformArray.Transform2D(bendingLineEnd.X, bendingLineEnd.Y);

            return bendingLineStart.X.IsClose(-startPointUpgraded[0], 1e-06) &&
                   bendingLineStart.Y.IsClose(startPointUpgraded[1], 1e-06) &&
                   bendingLineEnd.X.IsClose(-endPointUpgraded[0], 1e-06) &&
                   bendingLineEnd.Y.IsClose(endPointUpgraded[1], 1e-06);
        }

        /// <summary>
        /// One line for each bend that yields one, in bend order; a bend that fails is skipped with
        /// a warning.
        /// </summary>
        private static List<BendingLine> GetBendingsFromItsSketches(IEnumerable<Feature> bendingFeatures,
                                                                    List<RegionObjectInfo> regionObjects)
        {
            var bendingLines = new List<BendingLine>();
            foreach (var bendingFeature in bendingFeatures)
            {
                var boardBendingLine = GetBendingLineInDirectMode(bendingFeature, regionObjects);
                if (boardBendingLine != null)
                {
                    bendingLines.Add(boardBendingLine);
                }
                else
                {
                    MechatronicAddin.ErrorHandlingService.LogWarning($"Cannot process bend '{bendingFeature.Name}'");
                }
            }

            return bendingLines;
        }

        /// <summary>
        /// Direct mode uses the sketch line mapped to model space as the board line, with no
        /// flat-pattern transform and no face-based direction toggle.
        /// </summary>
        private static BendingLine GetBendingLineInDirectMode(Feature bendingFeature,
                                                              List<RegionObjectInfo> regionObjects)
        {
            var bendingLine = FindBendingLine(bendingFeature, out Sketch bendingSketch);

            var sketchData = bendingFeature.GetDefinition() as SketchedBendFeatureData;
            var oneBendSubFeature = GetOneBendSubfeature(bendingFeature);
            var subData = oneBendSubFeature?.GetDefinition() as OneBendFeatureData;
            if (bendingLine == null || sketchData == null || subData == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot find sketch for bend '{bendingFeature.Name}', one bend subfeature or its definition");
                return null;
            }

            var foldIndex = GetFoldIndex(bendingFeature);
            // Degrees with a flipped sign, flipped back only by ReverseDirection. π/2 gives -90,
            // or +90 when ReverseDirection is set.
            var angle = -sketchData.BendAngle*180/Math.PI;
            if (sketchData.ReverseDirection)
            {
                angle *= -1;
            }

            var radius = sketchData.BendRadius;

            SketchPoint startPoint = bendingLine.GetStartPoint2();
            SketchPoint endPoint = bendingLine.GetEndPoint2();
            var m2SketchMathTransform =
                (MathTransform) bendingSketch.ModelToSketchTransform.Inverse();
            var m2SketchMathTransformArray = (double[]) m2SketchMathTransform.ArrayData;
            var startPointInModel =
                m2SketchMathTransformArray.Transform2D(startPoint.X, startPoint.Y);
            var endPointInModel = m2SketchMathTransformArray.Transform2D(endPoint.X, endPoint.Y);

            return CreateModelBendingLine(regionObjects, bendingFeature.Name,
                                          startPointInModel, endPointInModel, angle, radius, foldIndex);
        }
        
        /// <summary>
        /// Same steps as the flat-pattern builder, but the model X and Y are taken as board
        /// coordinates, converted by SwToPcb and truncated to int.
        /// </summary>
        private static BendingLine CreateModelBendingLine(List<RegionObjectInfo> regionObjects, string bendName,
                                                          double[] startPointInModel,
                                                          double[] endPointInModel, double angle, double radius, 
                                                          int foldIndex)
        {
            
            var boardLineStart = new BoardPoint((int)SwUnitConverter.SwToPcb(startPointInModel[0]),
                                                (int)SwUnitConverter.SwToPcb(startPointInModel[1]), 0);
            var boardLineEnd = new BoardPoint((int)SwUnitConverter.SwToPcb(endPointInModel[0]),
                                              (int)SwUnitConverter.SwToPcb(endPointInModel[1]), 0);
            var bendingLine = new BendingLine(boardLineStart, boardLineEnd)
                                  {
                                      Angle = angle,
                                      FoldIndex = foldIndex
                                  };

            var regions = FindRegionsByBendingLine(regionObjects, bendingLine);
            if (regions == null || !regions.Any())
            {
                var message = $"Cannot find region for bending line for bend '{bendName}'";
                MechatronicAddin.ErrorHandlingService.LogWarning(message);
                return null;
            }

            foreach (var region in regions)
            {
                bendingLine.AddRegion(region.Name);
            }

            bendingLine.Radius = ConvertBendRadiusToPcb(regions.First(), radius);

            return bendingLine;
        }

        /// <summary>
        /// Inserts the unfold.
        /// </summary>
        /// <param name="partDoc">The part document.</param>
        /// <param name="bendFeatures">The bend features.</param>
        /// <param name="faceForUnfold">Face for unfold.</param>
        /// <param name="suppressed">if set to <c>true</c> [suppressed].</param>
        /// <returns>The created unfold features.</returns>
        private static IEnumerable<Feature> InsertUnfold(ModelDoc2 partDoc, IEnumerable<Feature> bendFeatures,
                                                         Face2 faceForUnfold = null, bool suppressed = false)
        {
            // An empty bend set returns the empty list before any selection is touched.
            var resultFeatures = new List<Feature>();
            if (!bendFeatures.Any())
            {
                return resultFeatures;
            }

            partDoc.ClearSelection2(true);

            var selectionManager = (SelectionMgr) partDoc.SelectionManager;
            // With a fixed face, the face is selected with Mark 1 and every bend is appended to
            // the selection, then a single Unfold is inserted. Success is seen as a rise in the
            // Unfold count. A face or bend that cannot be selected returns the empty list.
            var addedByFixedFace = false;
            if (faceForUnfold != null)
            {
                var selectData = selectionManager.CreateSelectData();
                selectData.Mark = 1;
                if (!(faceForUnfold is Entity faceEntity) || !faceEntity.Select4(false, selectData))
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        $"Cannot select face for to create Unfold feature.");
                    return resultFeatures;
                }

                foreach (var bendFeature in bendFeatures)
                {
                    if (!SelectBendForUnfold(partDoc, bendFeature))
                    {
                        return resultFeatures;
                    }
                }

                var bendCount = RigidFlexDocFeatures.GetUnfoldFeatures(partDoc).Count();
                partDoc.InsertSheetMetalUnfold();

                var unfolds = RigidFlexDocFeatures.GetUnfoldFeatures(partDoc);
                if (unfolds.Count() > bendCount)
                {
                    resultFeatures.Add(unfolds.LastOrDefault());
                    addedByFixedFace = true;
                }
            }

            if (!addedByFixedFace)
            {
                // Reached without a fixed face, or when the face-based insert added no feature;
                // then one Unfold per active bend is made.
                resultFeatures = CreateUnfoldFeatures(partDoc, bendFeatures.GetActiveFeatures());
                if (!resultFeatures.Any())
                {
                    MechatronicAddin.ErrorHandlingService.LogError(
                        $"Failed to create unfold features.");
                    return resultFeatures;
                }
            }

            // Suppression is applied in all configurations after creation, so the features exist
            // but do not change the geometry.
            if (suppressed)
            {
                foreach (var resultFeature in resultFeatures)
                {
                    resultFeature.SetSuppression2((int)swFeatureSuppressionAction_e.swSuppressFeature,
                                                  (int)swInConfigurationOpts_e.swAllConfiguration, null);
                }
            }

            // Clearing the selection leaves no face or bend selected for the next command.
            partDoc.ClearSelection2(true);

            return resultFeatures;
        }

        /// <summary>
        /// Creates the unfold features.
        /// </summary>
        /// <param name="partDoc">The part document.</param>
        /// <param name="bendFeatures">The bend features.</param>
        /// <returns>The created unfold features.</returns>
        private static List<Feature> CreateUnfoldFeatures(ModelDoc2 partDoc, IEnumerable<Feature> bendFeatures)
        {
            // For each bend, the face its sketch lies on is selected with Mark 1 as the fixed
            // face, then the OneBend subfeature is appended and an Unfold is inserted. Example:
            // with three bends where the second fails, the first Unfold is deleted and an empty
            // list comes back, so callers get all or none.
            var selectionManager = (SelectionMgr) partDoc.SelectionManager;
            var resultFeatures = new List<Feature>();
            foreach (var bend in bendFeatures)
            {
                // The selection is cleared on each pass so that every Unfold sees only its own
                // face and bend.
                partDoc.ClearSelection2(true);
                var bendLine = FindBendingLine(bend, out Sketch bendSketch);
                if (bendLine == null)
                {
                    break;
                }

                if (bendSketch == null)
                {
                    break;
                }

                var refPlane = bendSketch.GetSketchReferencePlane();
                // A bend sketched on a reference plane, not on a face, stops the loop because only
                // a Face2 can be selected as the fixed face.
                if (!(refPlane is Face2 referencePlane))
                {
                    break;
                }

                var selectData = selectionManager.CreateSelectData();
                selectData.Mark = 1;

                if (!(referencePlane is Entity entity) || !entity.Select4(false, selectData))
                {
                    break;
                }

                if (!SelectBendForUnfold(partDoc, bend))
                {
                    break;
                }

                // The Unfold count is taken before and after the insert to detect whether a
                // feature was created. The newest one is taken as Last of GetUnfoldFeatures.
                var featureCount = RigidFlexDocFeatures.GetUnfoldFeatures(partDoc).Count();
                partDoc.InsertSheetMetalUnfold();

                if (RigidFlexDocFeatures.GetUnfoldFeatures(partDoc).Count() == featureCount)
                {
                    break;
                }

                var unfold = RigidFlexDocFeatures.GetUnfoldFeatures(partDoc).Last();
                resultFeatures.Add(unfold);
            }

            // Any shortfall deletes the Unfolds already made and clears the list.
            if (resultFeatures.Count() != bendFeatures.Count())
            {
                partDoc.ClearSelection2(true);
                foreach (var feature in resultFeatures)
                {
                    feature.Select2(true, 0);
                }

                partDoc.EditDelete();
                resultFeatures.Clear();
            }

            return resultFeatures;
        }

        /// <summary>
        /// Selects the bend for unfold.
        /// </summary>
        /// <param name="partDoc">The part document.</param>
        /// <param name="bendFeature">The bend feature.</param>
        /// <returns><c>true</c> if the bend was selected.</returns>
        private static bool SelectBendForUnfold(ModelDoc2 partDoc, Feature bendFeature)
        {
            // Selects the bend's OneBend subfeature by name. The second argument of SelectByID2 is
            // the string that GetNameForSelection writes to its out parameter. Append is true, so
            // the fixed face selected earlier with Mark 1 stays selected, and the bend gets Mark
            // 4.
            var oneBendsubFeature = GetOneBendSubfeature(bendFeature);
            var selected = false;
            if (oneBendsubFeature != null)
            {
                var itemName = oneBendsubFeature.Name;
                bendFeature.GetNameForSelection(out string parentName);
                selected = partDoc.Extension.SelectByID2(itemName, parentName, 0, 0, 0, true,
                                                         4, null,
                                                         (int) swSelectOption_e.swSelectOptionDefault);
            }

            if (!selected)
            {
                MechatronicAddin.ErrorHandlingService.LogWarning(
                    $"Cannot select bend '{bendFeature.Name}' to create Unfold feature.");
            }

            return selected;
        }

        /// <summary>
        /// Moves each end of a board line onto the board outline. The nearest outline edge point is
        /// found, and when that edge is a line the point where the bend line meets it is used
        /// instead. The end is replaced only when IsCloseTo with tolerance 2000 reports that the
        /// new point is not close to the old one.
        /// </summary>
        private static void ApproximateBendingLine(ModelDoc2 modelDoc, ref BendingLine bendingLine)
        {
            var regionSketch = RigidFlexDocFeatures.GetBoardSketch(modelDoc);
            var elements = (object[])regionSketch.GetSketchSegments();
            // Outline points are searched at the Z that PcbToSw gives for board Z 0.
            var topZ = SwUnitConverter.PcbToSw(0);
            var sketchStartX = SwUnitConverter.PcbToSw(bendingLine.StartPoint.X);
            var sketchStartY = SwUnitConverter.PcbToSw(bendingLine.StartPoint.Y);
            var sketchEndX = SwUnitConverter.PcbToSw(bendingLine.EndPoint.X);
            var sketchEndY = SwUnitConverter.PcbToSw(bendingLine.EndPoint.Y);
            // Both snaps use the original ends as the bend line, so the end snap does not see a
            // moved start.
            var lineStartPointInSketch = new[] { sketchStartX, sketchStartY };
            var lineEndPointInSketch = new[] { sketchEndX, sketchEndY };

            var nearestEdgePointStart = SwShapeFactory.FindNearestEdgePoint(elements, sketchStartX, sketchStartY, topZ);
            var nearestEdgeStart = nearestEdgePointStart.Item2;
            if (nearestEdgeStart != null)
            {
                var startX = nearestEdgePointStart.Item1[0];
                var startY = nearestEdgePointStart.Item1[1];
                ApproximatePointForLineSegment(nearestEdgeStart, lineStartPointInSketch, lineEndPointInSketch, ref startX, ref startY);
                var startPoint = new BoardPoint(SwUnitConverter.SwToPcb(startX), SwUnitConverter.SwToPcb(startY), 0);
                if (!bendingLine.StartPoint.IsCloseTo(startPoint, 2000))
                {
                    bendingLine.StartPoint = startPoint;
                    MechatronicAddin.ErrorHandlingService.Logger.Trace("Start point for bending line was approximated.");
                }
            }

            // The end is handled like the start, reusing nearestEdgeStart for the end edge.
            var nearestEdgePointEnd = SwShapeFactory.FindNearestEdgePoint(elements, sketchEndX, sketchEndY, topZ);
            nearestEdgeStart = nearestEdgePointEnd.Item2;
            if (nearestEdgeStart != null)
            {
                var endX = nearestEdgePointEnd.Item1[0];
                var endY = nearestEdgePointEnd.Item1[1];
                ApproximatePointForLineSegment(nearestEdgeStart, lineStartPointInSketch, lineEndPointInSketch, ref endX, ref endY);
                var endPoint = new BoardPoint(SwUnitConverter.SwToPcb(endX), SwUnitConverter.SwToPcb(endY), 0);
                if (!bendingLine.EndPoint.IsCloseTo(endPoint, 2000))
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Trace("End point for bending line was approximated.");
                    bendingLine.EndPoint = endPoint;
                }
            }
        }

        /// <summary>
        /// Used only during the transform fit, in model units. An end further than okDistance from
        /// its nearest outline point is moved to the edge, or to the bend line's crossing with that
        /// edge when the edge is a line. The arrays are changed in place, so the caller's arrays
        /// change too. Returns true when either end moved.
        /// </summary>
        private static bool ApproximateBendingLineForTransform(ModelDoc2 modelDoc, ref double[] startPoint,
                                                               ref double[] endPoint)
        {
            const double okDistance = 0.000001;

            var regionSketch = RigidFlexDocFeatures.GetBoardSketch(modelDoc);
            var elements = (object[]) regionSketch.GetSketchSegments();
            var topZ = SwUnitConverter.PcbToSw(0);

            var result = false;
            var nearestEdgePointStart = SwShapeFactory.FindNearestEdgePoint(elements, startPoint[0], startPoint[1], topZ);
            var nearestEdgeStart = nearestEdgePointStart.Item2;
            if (nearestEdgeStart != null)
            {
                var startPointToCheckX = nearestEdgePointStart.Item1[0];
                var startPointToCheckY = nearestEdgePointStart.Item1[1];

                if (MathUtilities.GetDistanceBetweenPoints(startPointToCheckX, startPointToCheckY, startPoint[0], startPoint[1]) > okDistance)
                {
                    // The end check below runs after the start may have been moved, so the end's
                    // crossing uses the updated start.
                    ApproximatePointForLineSegment(nearestEdgeStart, startPoint, endPoint, ref startPointToCheckX, ref startPointToCheckY);
                    startPoint[0] = startPointToCheckX;
                    startPoint[1] = startPointToCheckY;
                    result = true;
                }
            }

            var nearestEdgePointEnd = SwShapeFactory.FindNearestEdgePoint(elements, endPoint[0], endPoint[1], topZ);
            nearestEdgeStart = nearestEdgePointEnd.Item2;
            if (nearestEdgeStart != null)
            {
                var endPointToCheckX = nearestEdgePointEnd.Item1[0];
                var endPointToCheckY = nearestEdgePointEnd.Item1[1];

                if (MathUtilities.GetDistanceBetweenPoints(endPointToCheckX, endPointToCheckY, endPoint[0], endPoint[1]) > okDistance)
                {
                    ApproximatePointForLineSegment(nearestEdgeStart, startPoint, endPoint, ref endPointToCheckX, ref endPointToCheckY);
                    endPoint[0] = endPointToCheckX;
                    endPoint[1] = endPointToCheckY;
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Only a line edge is handled. x and y are replaced by the crossing of the bend line and
        /// the edge when IntersectionPoint finds one; otherwise they keep the nearest-edge point
        /// given by the caller.
        /// </summary>
        private static bool ApproximatePointForLineSegment(SketchSegment sketchSegment, double[] startPoint, double[] endPoint, ref double x, ref double y)
        {
            var curve = sketchSegment?.GetCurve();
            if ((curve != null) && curve.IsLine())
            {
                var start = sketchSegment.GetStartPoint();
                var lineStart = new Point(start.X, start.Y);
                var end = sketchSegment.GetEndPoint();
                var lineEnd = new Point(end.X, end.Y);
                var bendStart = new Point(startPoint[0], startPoint[1]);
                var bendEnd = new Point(endPoint[0], endPoint[1]);
                if (GeometryUtilitiesWin.IntersectionPoint(bendStart, bendEnd, lineStart, lineEnd, out var resultX,
                                                           out var resultY))
                {
                    x = resultX;
                    y = resultY;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Fits a rigid map from the flat-pattern line onto the model line: mirror in X with scale,
        /// move the start onto the target start, shift both to the origin, rotate, and shift back.
        /// After each step the two lengths must agree within 2e-06, and the final map must
        /// reproduce both target ends within 1e-06.
        /// </summary>
        private static MathTransform GetFlatPatternLineToModelLineTransform(ModelDoc2 partModelDoc, string bendName,
                                                                            double[] targetStartPoint,
                                                                            double[] targetEndPoint,
                                                                            SketchPoint sourceStartPoint,
                                                                            SketchPoint sourceEndPoint)
        {
            // Transforms are created through the MathUtility of the running SolidWorks session.
            var sw = Melnotro.Designer.Mechatronic.SolidSDK.SolidAddIn.SolidWorks.MathUtility.UnsafeObject;
            var targetLineLength = targetStartPoint.Get2dLineLength(targetEndPoint);
            var sourceLineLength = sourceStartPoint.Get2dLineLength(sourceEndPoint);

            // if we cannot get target and source lines with same length, we should approximate the points of target line
            // for nearest points of one of regions

            if (Math.Abs(targetLineLength - sourceLineLength) > 2e-06)
            {
                // Snapping the target ends to the board outline is the only attempt to reconcile
                // lengths that differ. If nothing moves, or the lengths still differ by more than
                // 2e-06, the fit fails.
                var res = ApproximateBendingLineForTransform(partModelDoc, ref targetStartPoint, ref targetEndPoint);
                if (res)
                {
                    targetLineLength = targetStartPoint.Get2dLineLength(targetEndPoint);
                    sourceLineLength = sourceStartPoint.Get2dLineLength(sourceEndPoint);
                    if (Math.Abs(targetLineLength - sourceLineLength) > 2e-06)
                    {
                        res = false;
                    }
                }

                if (!res)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Trace(
                        $"Cannot calculate flat pattern transformation: " +
                        $"target line length ({targetLineLength}) is not equal to source line length ({sourceLineLength})");
                    return null;
                }
            }

            // The lengths already agree within 2e-06, so the factor is close to 1. In the 16-value
            // MathTransform array, values 1 to 9 are rotation, 10 to 12 translation and 13 scale,
            // so only the scale slot holds the factor.
            var scaleFactor = targetLineLength/sourceLineLength;
            MathTransform scaleTransform =
                sw.CreateTransform(new double[]
                {
                    1,
                    0,
                    0,
                    0,
                    1,
                    0,
                    0,
                    0,
                    1,
                    0,
                    0,
                    0,
                    scaleFactor,
                    0,
                    0,
                    0
                });
            // A rotation diagonal of (-1, 1, 1) mirrors X with no translation. The mirror is
            // combined with the scale before any move.
            MathTransform mirrorXtransform = sw.CreateTransform(new[]
                                                                         {
                                                                             -1.0, 0, 0, 0, 1.0, 0, 0, 0, 1, 0, 0, 0,
                                                                             1.0, 0, 0, 0
                                                                         });
            var mirrorScaleTransform = (MathTransform) mirrorXtransform.Multiply(scaleTransform);

            // A source line that is not flat in Z cannot be fitted in 2D and gives null.
            if (Math.Abs(sourceStartPoint.Z - sourceEndPoint.Z) > 1e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"Z for line start point ({sourceStartPoint.Z}) is not equal to Z for line end point ({sourceEndPoint.Z})");
                return null;
            }

            // Both source Z values are set to 0 so the mapped source points lie on the XY plane.
            sourceStartPoint.Z = sourceEndPoint.Z = 0;
            IMathPoint sourceMathPointStart = sourceStartPoint.ToMathPoint();
            IMathPoint sourceLineStartWithMirrorScale = sourceMathPointStart.MultiplyTransform(mirrorScaleTransform);
            IMathPoint sourceMathPointEnd = sourceEndPoint.ToMathPoint();
            IMathPoint sourceLineEndWithMirrorScale = sourceMathPointEnd.MultiplyTransform(mirrorScaleTransform);

            // The length is checked again after mirror and scale, because the rest of the fit
            // assumes equal lengths.
            sourceLineLength = sourceLineStartWithMirrorScale.Get2dLineLength(sourceLineEndWithMirrorScale);
            if (Math.Abs(targetLineLength - sourceLineLength) > 2e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"target line length ({targetLineLength}) is not equal to source line length ({sourceLineLength}) after scale");
                return null;
            }

            // first move source line to the start point of target line
            double diffX = targetStartPoint[0] - sourceLineStartWithMirrorScale.ArrayData[0];
            double diffY = targetStartPoint[1] - sourceLineStartWithMirrorScale.ArrayData[1];
            // Translation values go into slots 10 and 11 of the array, with the scale slot kept at
            // 1.
            MathTransform moveToTargetTransform =
                sw.CreateTransform(new double[]
                {
                    1,
                    0,
                    0,
                    0,
                    1,
                    0,
                    0,
                    0,
                    1,
                    diffX,
                    diffY,
                    0,
                    1,
                    0,
                    0,
                    0
                });
            // The length is checked again after the move; a pure translation keeps it unless the
            // numbers drift.
            IMathPoint movedSourceLineStart = sourceLineStartWithMirrorScale.MultiplyTransform(moveToTargetTransform);
            IMathPoint movedSourceLineEnd = sourceLineEndWithMirrorScale.MultiplyTransform(moveToTargetTransform);
            sourceLineLength = movedSourceLineStart.Get2dLineLength(movedSourceLineEnd);
            if (Math.Abs(targetLineLength - sourceLineLength) > 2e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"target line length ({targetLineLength}) is not equal to source line length ({sourceLineLength}) after translating to the same start point");
                return null;
            }

            // then move target line and source line to zero point
            diffX = -targetStartPoint[0];
            diffY = -targetStartPoint[1];
            // Moving by minus the target start puts both line starts at the origin, so the
            // rotation below turns about the shared start.
            MathTransform moveToZeroTransform =
                sw.CreateTransform(new double[]
                {
                    1,
                    0,
                    0,
                    0,
                    1,
                    0,
                    0,
                    0,
                    1,
                    diffX,
                    diffY,
                    0,
                    1,
                    0,
                    0,
                    0
                });
            IMathPoint move2zero1 = movedSourceLineStart.MultiplyTransform(moveToZeroTransform);
            IMathPoint move2zero2 = movedSourceLineEnd.MultiplyTransform(moveToZeroTransform);
            sourceLineLength = move2zero1.Get2dLineLength(move2zero2);
            IMathPoint targetMathPointStart = SwMathExtenstions.ToMathPoint(targetStartPoint[0], targetStartPoint[1], 0);
            IMathPoint targetLineStartInZero = targetMathPointStart.MultiplyTransform(moveToZeroTransform);
            IMathPoint targetMathPointEnd = SwMathExtenstions.ToMathPoint(targetEndPoint[0], targetEndPoint[1], 0);
            IMathPoint targetLineEndInZero = targetMathPointEnd.MultiplyTransform(moveToZeroTransform);
            targetLineLength = targetLineStartInZero.Get2dLineLength(targetLineEndInZero);
            if (Math.Abs(targetLineLength - sourceLineLength) > 2e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"target line length ({targetLineLength}) is not equal to source line length ({sourceLineLength}) after moving both lines to origin");
                return null;
            }

            // Both starts must sit at the origin within 1e-06 before rotating; otherwise the
            // rotation would also shift the line.
            if (!targetLineStartInZero.IsClose(move2zero1, 1e-06) ||
                Math.Abs(targetLineStartInZero.ArrayData[0]) > 1e-06 ||
                Math.Abs(targetLineStartInZero.ArrayData[1]) > 1e-06)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"target start point (X:{targetLineStartInZero.ArrayData[0]} Y:{targetLineStartInZero.ArrayData[1]}) or source start point (X:{move2zero1.ArrayData[0]} Y:{move2zero1.ArrayData[1]}) is not in zero point");
                return null;
            }

            // second rotate source line around start point to match the target line
            double dotProduct = targetLineEndInZero.ArrayData[0] * move2zero2.ArrayData[0] +
                                targetLineEndInZero.ArrayData[1] * move2zero2.ArrayData[1];

            // The angle between the two lines is taken from the dot product of their end vectors
            // over the product of their lengths. Example: target end (0, 1) and source end (1, 0)
            // give a dot of 0, so cos is 0. Rounding can push the ratio just past ±1, so it is
            // clamped.
            var cosAlpha =
                dotProduct /
                (targetLineStartInZero.Get2dLineLength(targetLineEndInZero)*
                 move2zero1.Get2dLineLength(move2zero2));
            if (cosAlpha > 1)
            {
                cosAlpha = 1;
            }
            else if (cosAlpha < -1)
            {
                cosAlpha = -1;
            }

            // The dot product fixes the angle's size but not its direction, so the sine is taken
            // as a magnitude here and both signs are tried below.
            var cos2sin = 1 - Math.Pow(cosAlpha, 2);
            if (cos2sin < 0)
            {
                cos2sin = 0;
            }

            var sinAlpha = Math.Sqrt(cos2sin);
            MathTransform rotateMoveMathTransform = null;
            // The positive sine is tried first and the negative one second. The first rotation
            // that brings the source end within 1e-06 of the target end is kept; if neither does,
            // null is returned.
            for (var lineCounter = 0; lineCounter < 2; lineCounter++)
            {
                if (lineCounter == 1)
                {
                    sinAlpha *= -1;
                }

                rotateMoveMathTransform =
                    sw.CreateTransform(new[]
                                                {
                                                    cosAlpha, sinAlpha, 0, -sinAlpha, cosAlpha, 0, 0, 0, 1, 0, 0, 0,
                                                    1, 0, 0, 0
                                                });
                move2zero1.MultiplyTransform(rotateMoveMathTransform);
                IMathPoint trasformedRotatedSourceLineEnd = move2zero2.MultiplyTransform(rotateMoveMathTransform);

                if (trasformedRotatedSourceLineEnd.IsClose(targetLineEndInZero, 1e-06))
                {
                    // this solution
                    break;
                }
                else if (lineCounter == 1)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Trace(
                        $"Cannot calculate flat pattern transformation: " +
                        $"target end point (X:{targetLineEndInZero.ArrayData[0]} Y:{targetLineEndInZero.ArrayData[1]}) is not equal to rotated source end point (X:{trasformedRotatedSourceLineEnd.ArrayData[0]} Y:{trasformedRotatedSourceLineEnd.ArrayData[1]})");
                    return null;
                }
            }

            // The steps are chained in the same order as above, ending with the inverse of
            // moveToZero to undo the shift to the origin. The chain is then applied to the
            // original source points as a final check.
            var finalTransform =
                mirrorScaleTransform.Multiply(moveToTargetTransform).Multiply(moveToZeroTransform).Multiply(
                    rotateMoveMathTransform).Multiply(moveToZeroTransform.Inverse()) as MathTransform;

            IMathPoint transformedTargetLineStart = sourceMathPointStart.MultiplyTransform(finalTransform);
            IMathPoint transformedTargetLineEnd = sourceMathPointEnd.MultiplyTransform(finalTransform);

            // The final map must send both original source ends onto the target ends within 1e-06,
            // or the fit is rejected.
            if (!targetMathPointStart.IsClose(transformedTargetLineStart, 1e-06) ||
                !targetMathPointEnd.IsClose(transformedTargetLineEnd, 1e-06))
            {
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Cannot calculate flat pattern transformation: " +
                    $"transformed target line (X:{targetMathPointStart.ArrayData[0]} Y:{targetMathPointStart.ArrayData[1]} - X:{targetMathPointEnd.ArrayData[0]} Y:{targetMathPointEnd.ArrayData[1]})" +
                    $"is not equal to transformed source line (X:{transformedTargetLineStart.ArrayData[0]} Y:{transformedTargetLineStart.ArrayData[1]} - X:{transformedTargetLineEnd.ArrayData[0]} Y:{transformedTargetLineEnd.ArrayData[1]})");
                return null;
            }

            return finalTransform;
        }

        #endregion
        #region Refactoring 20

        /// <summary>
        /// new sync item exporter for bending regions RF2.0
        /// </summary>
        public static List<BendingLine> GetBendingLinesRf20(IEnumerable<RegionObjectInfo> regionsInfo)
        {
            // Each flex region keeps its bends in its own part, so lines are read region by region
            // and then merged.
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var bendingLines = new List<BendingLine>();
                // Only flex regions are read, and each region's RegionPart document supplies its
                // bends.
                foreach (var regionInfo in regionsInfo.Where(r => r.BoardRegion.IsFlex))
                {
                    var regionDoc = regionInfo.RegionPart;
                    var activeBendingFeatures = RigidFlexDocFeatures.GetBendFeatures(regionDoc).GetActiveFeatures();
                    if (!activeBendingFeatures.Any())
                        continue;

                    foreach (var bendingFeature in activeBendingFeatures)
                    {
                        log.Trace($"RF20. Calculating bend '{bendingFeature.Name}'");
                        Sketch regionBendingSketch;
                        var regionBendingLine = FindBendingLine(bendingFeature, out regionBendingSketch);
                        var sketchData =
                            bendingFeature.GetDefinition() as SketchedBendFeatureData;
                        if (regionBendingLine == null || sketchData == null)
                        {
                            MechatronicAddin.ErrorHandlingService.LogWarning(
                                $"RF20. Cannot calculate bend '{bendingFeature.Name}'");
                            continue;
                        }
                        var foldIndex = GetFoldIndex(bendingFeature);
                        // BendAngle is given in degrees with a negative sign, and becomes positive
                        // when ReverseDirection is set. π/2 gives -90, or +90 when reversed.
                        var angle = sketchData.ReverseDirection ? sketchData.BendAngle * 180 / Math.PI : -sketchData.BendAngle * 180 / Math.PI;

                        var radius = sketchData.BendRadius;

                        var lineStartPoint = regionBendingLine.GetStartPoint2();
                        var lineEndPoint = regionBendingLine.GetEndPoint2();

                        // The inverse ModelToSketchTransform maps the sketch ends into the region
                        // part's model space, here through SwHoleWzdSketch.Transform2D.
                        var M2SketchTransform = (MathTransform)regionBendingSketch.ModelToSketchTransform.Inverse();
                        var M2SketchMathTransformArray = (double[])M2SketchTransform.ArrayData;
                        double[] lineStartPointInModel =
                            SwHoleWzdSketch.Transform2D(M2SketchMathTransformArray, lineStartPoint.X, lineStartPoint.Y);
                        double[] lineEndPointInModel =
                            SwHoleWzdSketch.Transform2D(M2SketchMathTransformArray, lineEndPoint.X, lineEndPoint.Y);

                        BendingLine bendingLineFlat;
                        {
                            // Model coordinates are used directly as board coordinates. The radius
                            // is converted with SwToPcb without the half-thickness adjustment, and
                            // each line starts with its own region only.
                            var startPointInUcs = lineStartPointInModel;
                            var endPointInUcs = lineEndPointInModel;

                            var boardLineStart = new BoardPoint((int)SwUnitConverter.SwToPcb(startPointInUcs[0]),
                                (int)SwUnitConverter.SwToPcb(startPointInUcs[1]), 0);
                            var boardLineEnd = new BoardPoint((int)SwUnitConverter.SwToPcb(endPointInUcs[0]),
                                (int)SwUnitConverter.SwToPcb(endPointInUcs[1]), 0);
                            bendingLineFlat = new BendingLine(boardLineStart, boardLineEnd)
                            {
                                Angle = angle,
                                FoldIndex = foldIndex,
                                Radius = SwUnitConverter.SwToPcb(radius)
                            };
                            bendingLineFlat.AddRegion(regionInfo.BoardRegion.Name);
                        }

                        bendingLines.Add(bendingLineFlat);
                    }
                }

                // An empty result gives null here, unlike GetBoardBendingLines, which returns an
                // empty list.
                if (!bendingLines.Any())
                {
                    return null;
                }

                var result = new List<BendingLine>();
                // Each pass takes the first remaining line and gathers every line with the same
                // fold index, a radius within 10, an angle within 0.01 degrees and a shape that
                // ShapeComparisonUtility.Equal accepts at 2000. All gathered lines are removed,
                // and the first line is kept with the merged regions. Example: one bend found in
                // regions F1 and F2 becomes one line listing both.
                while (bendingLines.Any())
                {
                    var bendingLineToFind = bendingLines.First();
                    const double tolerance = 0.01;
                    var similarItems = bendingLines.Where(b => b.FoldIndex == bendingLineToFind.FoldIndex
                        && Math.Abs(b.Radius - bendingLineToFind.Radius) < 10
                        && Math.Abs(b.Angle - bendingLineToFind.Angle) < tolerance
                        && ShapeComparisonUtility.Equal(b, bendingLineToFind, 2000));
                    var itemsFound = similarItems.ToList();
                    // When not even the seed line matches itself, a warning is logged and the loop
                    // stops. Lines still left are not returned.
                    if (!itemsFound.Any())
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Warn(
                            $"Cannot find any similar bend in list of bends but it must be there");
                        break;
                    }

                    itemsFound.ForEach(itemToRemove =>
                    {
                        bendingLines.Remove(itemToRemove);
                        return;
                    });

                    // Region names from every matched line are added to the seed's
                    // AffectedRegions, skipping names already there.
                    if (itemsFound.Count() > 1)
                    {
                        foreach (var bendingLine in itemsFound)
                        {
                            foreach (var region in bendingLine.AffectedRegions)
                            {
                                if (!bendingLineToFind.AffectedRegions.Contains(region))
                                {
                                    bendingLineToFind.AffectedRegions.Add(region);
                                }
                            }
                        }
                    }

                    result.Add(bendingLineToFind);
                }

                return result;
            }
        }

        #endregion
    }
}
