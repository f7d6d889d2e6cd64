/*
 * Builds and edits SolidWorks sketches from board geometry: board outlines with split lines,
 * holes, cutouts, vias and copper regions. Most entry points open or select a sketch and pass a
 * lambda to ExecuteSketchActionInternal. That method saves and switches off sketch-manager
 * display, database and graphics settings, runs the lambda, optionally leaves the sketch, and
 * restores everything in a finally block. Board shapes go through InsertClosedContourShape, which
 * carries a start point and a final point through the per-type Insert helpers so consecutive
 * segments share endpoints and the contour closes. Copper regions from WPF PathGeometry take a
 * separate path through the methods ending in 3, which have their own point filtering.
 */
#region

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using NLog;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using static Melnotro.Designer.Mechatronic.Contracts.Utilities.ArcUtils;
using static Melnotro.Designer.Mechatronic.Contracts.Utilities.MathUtilities;
using static Melnotro.Designer.Mechatronic.Contracts.Utilities.TopologyHelper;
using static Melnotro.Designer.Mechatronic.Contracts.ShapeComparisonUtility;
using Melnotro.Designer.Mechatronic.Design;
using System.IO;
using static Melnotro.Designer.Mechatronic.SWAddIn.SwShapeFactory;
using System.ComponentModel.Composition;

#endregion

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public static partial class SwSketchFactory
    {
        #region defs
        /// <summary>
        /// Tolerance in sketch units for treating two points as the same. It is the default for
        /// TooClose and the endpoint test in MakeRelation and
        /// MakeFixedConstraintForCoincidentPoint, so raising it merges or drops more
        /// near-coincident points.
        /// </summary>
        private const double CloseEpsilon = 0.0000001; //0,0000001
        public const int RefPlaneReferenceConstraintDistance = 8; // mm
        public const int EndCondOffsetFromSurface = 5; // mm
        /// <summary>
        /// The SolidWorks start-condition enum is cast to int here so callers can pass it straight
        /// to API parameters typed as int.
        /// </summary>
        public const int StartSurface = (int)swStartConditions_e.swStartSurface;
        /// <summary>
        /// Tolerance handed to GetFlattenedPathGeometry with ToleranceType.Relative in
        /// HasInvalidShapes; a smaller value yields more points per flattened curve and a finer
        /// self-intersection test.
        /// </summary>
        private static double flattenedPathGeometryTolerance = 0.0001;
        /// <summary>
        /// Per-axis threshold for FilterMicroLoopsFromSegments. It is compared against raw WPF
        /// point coordinates before any unit conversion, unlike CloseEpsilon, which works in sketch
        /// units.
        /// </summary>
        private static int sketchPointTolerance = 10;
        #endregion

        /// <summary>
        /// Runs an action on a sketch known by object. With the defaults it assumes the caller
        /// already has the sketch open and leaves it open afterwards; selectSketch opens it first
        /// and insertSketch leaves sketch mode at the end.
        /// </summary>
        public static void ExecuteSketchAction(Action action, Sketch sketch, ModelDoc2 modelDoc, bool selectSketch = false, bool insertSketch = false)
        {
            ExecuteSketchActionInternal(modelDoc, action,
                () =>
                {
                    if (selectSketch)
                    {
                        // Select(false) replaces the current selection, so EditSketch opens this
                        // sketch and not some other selected item.
                        sketch.Select(false);
                        modelDoc.EditSketch();
                        // Clearing here keeps the sketch itself out of the selection that later
                        // SketchAddConstraints and EditDelete calls act on.
                        modelDoc.ClearSelection2(true);
                    }
                }, insertSketch);
        }
        /// <summary>
        /// Converter from sketch meters to board coordinates, as the MetersToCoords delegate type
        /// states; PcbToSw below goes the other way.
        /// </summary>
        private static MetersToCoords SwToPcb => SwUnitConverter.SwToPcb;
        private static CoordsToMeters PcbToSw => SwUnitConverter.PcbToSw;
        /// <summary>
        /// Variant that finds the sketch through a selection path string and, by default, opens it
        /// and leaves sketch mode afterwards. If SelectByID2 selects nothing,
        /// InformationMessageException is thrown before the action runs, and the finally block
        /// still restores the saved settings.
        /// </summary>
        public static void ExecuteSketchAction(Action action, string sketchSelectionPath, ModelDoc2 modelDoc, bool selectSketch = true, bool insertSketch = true)
        {
            ExecuteSketchActionInternal(modelDoc, action,
                () =>
                {
                    if (selectSketch)
                    {
                        var selected = modelDoc.Extension.SelectByID2(sketchSelectionPath, "SKETCH", 0, 0, 0, false, 0, null, 0);
                        if (!selected)
                        {
                            throw new InformationMessageException("Sketch not found on specified path: " + sketchSelectionPath);
                        }
                        modelDoc.EditSketch();
                        modelDoc.ClearSelection2(true);
                    }
                }, insertSketch);
        }

        /// <summary>
        /// Shared wrapper for both ExecuteSketchAction overloads. The order is: save settings,
        /// change them, select the sketch, check that a sketch is active, run the action,
        /// optionally exit the sketch, and restore in finally.
        /// </summary>
        private static void ExecuteSketchActionInternal(ModelDoc2 modelDoc, Action action, Action toSelectActionIfNeed, bool insertSketch)
        {
            var sketchManager = modelDoc.SketchManager;
            // Original values are captured before anything is changed so the finally block can put
            // them back whatever the action does.
            var origAddToDb = sketchManager.AddToDB;
            var origDisplayWhenAdded = sketchManager.DisplayWhenAdded;

            var modelView = (ModelView)modelDoc.GetFirstModelView();
            // This is null when the document has no model view; the restore in finally reads
            // .Value only under the same modelView != null check.
            var enabledGraphicsUpdate = modelView?.EnableGraphicsUpdate;

            // The user's assembly toggle for adding features to the active component is saved
            // here, switched off while the action runs, and restored in finally.
            var useGroupInEditAssembly = SwHostingService.SwHostApp.GetUserPreferenceToggle((int)swUserPreferenceToggle_e
                .swAssemblyAddFeaturesToActiveComponent);
            // AddToDB writes entities straight to the sketch database, skipping inference
            // snapping, and DisplayWhenAdded false together with disabled graphics updates avoids
            // a redraw per entity; this keeps large inserts from picking up automatic relations
            // and speeds them up.
            sketchManager.AddToDB = true;
            sketchManager.DisplayWhenAdded = false;
            if (modelView != null) modelView.EnableGraphicsUpdate = false;

            try
            {
                // The selection step runs inside try, so a failed selection still gets the
                // settings restored.
                toSelectActionIfNeed();

                // If the caller passed selectSketch false without having a sketch open, nothing is
                // active and the action is refused here.
                if (sketchManager.ActiveSketch == null)
                {
                    throw new InformationMessageException("Unable to edit sketch.");
                }

                SwHostingService.SwHostApp.SetUserPreferenceToggle(
                    (int)swUserPreferenceToggle_e.swAssemblyAddFeaturesToActiveComponent, false);

                action();
                // InsertSketch toggles sketch mode, so this call leaves the sketch that the action
                // edited; callers that keep working in the sketch pass insertSketch false.
                if (insertSketch)
                    sketchManager.InsertSketch(true);

            }
            finally
            {
                // Restoration runs even when the action throws, so a failed insert does not leave
                // the user with graphics updates disabled.
                sketchManager.AddToDB = origAddToDb;
                sketchManager.DisplayWhenAdded = origDisplayWhenAdded;
                if (modelView != null) modelView.EnableGraphicsUpdate = enabledGraphicsUpdate.Value;
                SwHostingService.SwHostApp.SetUserPreferenceToggle(
                    (int)swUserPreferenceToggle_e.swAssemblyAddFeaturesToActiveComponent,
                    useGroupInEditAssembly);
            }
        }

        /// <summary>
        /// Creates a new sketch on the front plane (or on whatever is already selected when
        /// onFrontPlane is false) and fills it with the corrected shape. It returns the sketch
        /// name, or null with a null sketch when InsertSketch leaves no active sketch;
        /// skippedGraphics is only OR-ed, so an earlier true survives.
        /// </summary>
        public static string CreateComplexSketch(this 
            ModelDoc2 modelDoc,
            GeometricShape shape,
            ref bool skippedGraphics,
            out Sketch sketch,
            bool onFrontPlane = true)
        {
            if (onFrontPlane)
                modelDoc.SelectPlane(RefPlaneType.FrontRefPlane);

            // Validation runs before any sketch exists and may already set skippedGraphics.
            shape.ValidateShape(new List<PolylineShape>(), ref skippedGraphics);
            var sketchManager = modelDoc.SketchManager;
            // InsertSketch(false) opens a new sketch on the selected plane; since it is already
            // active, ExecuteSketchAction is called with selectSketch false.
            sketchManager.InsertSketch(false);
            sketch = (Sketch) modelDoc.GetActiveSketch2();
            if (sketch == null)
            {
                return null;
            }

            // A ref parameter cannot be captured by a lambda, so a local flag collects the result
            // and is merged back afterwards.
            var skippedGraph = false;
            ExecuteSketchAction(() =>
            {
                InsertClosedShape(modelDoc, shape.Correct(), sketchManager, ref skippedGraph);
            }, sketch, modelDoc, false, true);

            var sketchId = sketch.Name;
            skippedGraphics |= skippedGraph;
            return sketchId;
        }

        /// <summary>
        /// Ties a point to a segment. If the point lies within CloseEpsilon of the segment's start
        /// or end, that endpoint is fixed and merged with the point; otherwise the point is made
        /// coincident with the segment. For a line from (0,0) to (0.02,0) and a point at (0.01,0),
        /// both end distances are 0.01, so sgCOINCIDENT is used.
        /// </summary>
        public static void MakeRelation(
            ModelDoc2 modelDoc,
            SketchPoint point,
            SketchSegment segment)
        {
            // Starting from an empty selection ensures the constraint calls below see only the
            // points selected here.
            modelDoc.ClearSelection2(true);

            var startPoint = segment.GetStartPoint();
            if (startPoint == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Cannot obtain start point for sketch segment: " + segment.GetName());
                return;
            }
            if (Distance(startPoint.X,startPoint.Y,point.X,point.Y) < CloseEpsilon)
            {
                startPoint = segment.GetStartPoint();
                // The outline endpoint is selected alone and fixed first, so the merge that
                // follows cannot pull it away from the outline.
                startPoint.Select(false);
                modelDoc.SketchAddConstraints("sgFIXED");

                startPoint.Select(false);
                // Select(true) appends the point, so both points are selected when sgMERGEPOINTS
                // is applied.
                point.Select(true);
                modelDoc.SketchAddConstraints("sgMERGEPOINTS");
                return;
            }

            var endPoint = segment.GetEndPoint();
            if (endPoint == null)
            {
                MechatronicAddin.ErrorHandlingService.LogError("Cannot obtain end point for sketch segment: " + segment.GetName());
                return;
            }
            if (Distance(endPoint.X, endPoint.Y, point.X, point.Y) < CloseEpsilon)
            {
                endPoint = segment.GetEndPoint();
                endPoint.Select(false);
                modelDoc.SketchAddConstraints("sgFIXED");

                endPoint.Select(false);
                point.Select(true);
                modelDoc.SketchAddConstraints("sgMERGEPOINTS");
                return;
            }

            // Segment and point are both selected, so the coincident relation keeps the point on
            // the segment without tying it to either end.
            segment.Select(false);
            point.Select(true);
            modelDoc.SketchAddConstraints("sgCOINCIDENT");
            point.Select(false);
        }

        /// <summary>
        /// Fixes the point only when it lies away from both ends of the segment, which is the case
        /// where MakeRelation used a coincident relation and the point could still slide along the
        /// segment. If either endpoint cannot be read, nothing is added.
        /// </summary>
        public static void MakeFixedConstraintForCoincidentPoint(
            ModelDoc2 modelDoc,
            SketchPoint point,
            SketchSegment segment)
        {
            modelDoc.ClearSelection2(true);

            var startPoint = segment.GetStartPoint();
            var endPoint = segment.GetEndPoint();

            if (startPoint != null && endPoint != null
                                   && Distance(startPoint.X,startPoint.Y,point.X,point.Y) >= CloseEpsilon
                                   && Distance(endPoint.X,endPoint.Y,point.X,point.Y) >= CloseEpsilon)
            {
                point.Select(false);
                modelDoc.SketchAddConstraints("sgFIXED");
            }
        }

        /// <summary>
        /// Merges the start of segment1 with the start of segment2 and the end of segment1 with the
        /// end of segment2, then fixes each merged point. Start is paired with start, so both
        /// segments are expected to run the same way. If either segment is null or any endpoint is
        /// missing, no relation is added.
        /// </summary>
        public static void AddMergeConstraintsForPoints(
            ModelDoc2 modelDoc,
            SketchSegment segment1,
            SketchSegment segment2)
        {
            var startPoint1 = segment1?.GetStartPoint();
            var endPoint1 = segment1?.GetEndPoint();
            var startPoint2 = segment2?.GetStartPoint();
            var endPoint2 = segment2?.GetEndPoint();

            if (startPoint2 != null && endPoint2 != null && startPoint1 != null && endPoint1 != null)
            {
                var selMgr = (SelectionMgr) modelDoc.SelectionManager;
                // SuspendSelectionList sets the caller's selection aside while points are selected
                // and constrained; ResumeSelectionList below brings it back.
                selMgr.SuspendSelectionList();

                startPoint1.Select(false);
                startPoint2.Select(true);
                modelDoc.SketchAddConstraints("sgMERGEPOINTS");
                // Reselecting only startPoint1 with Select(false) makes sgFIXED apply to the
                // merged point alone.
                startPoint1.Select(false);
                modelDoc.SketchAddConstraints("sgFIXED");

                endPoint1.Select(false);
                endPoint2.Select(true);
                modelDoc.SketchAddConstraints("sgMERGEPOINTS");
                endPoint1.Select(false);
                modelDoc.SketchAddConstraints("sgFIXED");

                selMgr.ResumeSelectionList();
            }
        }

        /// <summary>
        /// Deletes every segment of the given sketch, inserts the corrected shape, leaves the
        /// sketch and rebuilds the whole model. Unlike CreateComplexSketch, skippedGraphics is
        /// overwritten with the result of this insert alone, and the same sketch object is
        /// returned.
        /// </summary>
        public static Sketch UpdateSketchShape(
            ModelDoc2 modelDoc, Sketch inputSketch,
            GeometricShape shape, ref bool skippedGraphics)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var skippedGraph = false;
                ExecuteSketchAction(() =>
                {
                    var sketchManager = modelDoc.SketchManager;
                    RemoveAllSegmentsFromActiveSketch(modelDoc, inputSketch);
                    InsertClosedShape(modelDoc, shape.Correct(), sketchManager, ref skippedGraph);
                }, inputSketch, modelDoc, true, true);

                skippedGraphics = skippedGraph;
                modelDoc.Rebuild((int)swRebuildOptions_e.swRebuildAll);

                return inputSketch;
            }
        }

        /// <summary>
        /// Builds the board outline sketch with split lines. An existing sketch has all its
        /// contours deleted; otherwise a new sketch is opened. The outline is inserted, split lines
        /// are snapped to outline segments, drawn and tied to those segments, and then read back
        /// after a rebuild. The read-back end coordinates are returned per input split line, and
        /// splitLinesWereCorrected reports whether any line ended up farther from its input than
        /// the comparison tolerance allows.
        /// </summary>
        public static Sketch CreateOrUpdateBoardSketch(
            ModelDoc2 modelDoc, Sketch existingBoardSketch,
            GeometricShape shape,
            List<SplitLine> splitLines,
            int z,
            out Dictionary<SplitLine, Tuple<double[], double[]>> snappedSplitLines,
            ref bool skippedGraphics,
            out bool splitLinesWereCorrected)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var skippedGraph = skippedGraphics;
                var splitLinesCorrected = false;
                if (existingBoardSketch != null)
                {
                    log.Debug("Clearing existing board sketch");

                    // Contours are fetched before the sketch is opened. The first Select(false)
                    // replaces the selection and later ones append, so a single EditDelete removes
                    // every contour.
                    var outerSketchContour = (object[])existingBoardSketch.GetSketchContours();
                    existingBoardSketch.Select(false);
                    modelDoc.EditSketch();
                    modelDoc.ClearSelection2(true);
                    var replace = true;
                    foreach (SketchContour contour in outerSketchContour)
                    {
                        contour.Select(!replace, 0);
                        replace = false;
                    }
                    modelDoc.EditDelete();
                }
                var sketchManager = modelDoc.SketchManager;
                // A new sketch is opened only when none was passed; an existing one is already in
                // edit mode from the EditSketch call above.
                if (existingBoardSketch == null)
                {
                    sketchManager.InsertSketch(false);
                }
                var sketch = existingBoardSketch ?? (Sketch) modelDoc.GetActiveSketch2();

                var snappedSplitLinesCorrected = new Dictionary<SplitLine, Tuple<double[], double[]>>();
                // The sketch is open in both cases, so selectSketch is false; insertSketch true
                // leaves the sketch when the action ends.
                ExecuteSketchAction(() =>
                {
                    log.Debug("Inserting board closed shape");
                    InsertClosedShape(modelDoc, shape.Correct(), sketchManager, ref skippedGraph);
                    modelDoc.ClearSelection2(true);

                    // Appends every outline segment to the selection except arcs shorter than
                    // 0.0001, so degenerate arcs are left out of the optional fixed constraint
                    // below.
                    foreach (SketchSegment segment in sketch.GetSketchSegments())
                    {
                        var length = segment.GetLength();
                        if (!((segment.GetType() == (int)swSketchSegments_e.swSketchARC) && (length < 0.0001)))
                        {
                            segment.Select(true);
                        }
                    }
                    if (LocalSettingsUtils.SWFixRigidFlexSketches)
                    {
                        modelDoc.SketchAddConstraints("sgFIXED");
                    }

                    // Each entry pairs an input split line with its snapped start and end
                    // coordinates and the outline segment each end lies on: Item1 is the start and
                    // Item2 the end.
                    var splitLinesWithSketchSegments = GetSnappedSplitlines(sketch, splitLines);
                    var splitLinesWithLines =
                        new Dictionary<SketchLine, KeyValuePair<SplitLine, Tuple<Tuple<double[], SketchSegment>, Tuple<double[], SketchSegment>>>>();

                    // Split lines are drawn in the sketch plane at board height 0, converted to
                    // sketch units.
                    var z0 = PcbToSw(0);
                    foreach (var pair in splitLinesWithSketchSegments)
                    {
                        log.Trace($"Adding split line between regions: '{pair.Key.LeftRegionName}' and '{pair.Key.RightRegionName}'");
                        var sketchLine = (SketchLine)sketchManager.CreateLine(
                            pair.Value.Item1.Item1[0],
                            pair.Value.Item1.Item1[1],
                            z0,
                            pair.Value.Item2.Item1[0],
                            pair.Value.Item2.Item1[1],
                            z0);
                        if (sketchLine == null)
                        {
                            MechatronicAddin.ErrorHandlingService.LogError("Cannot create sketch line for split line between regions: " + pair.Key.LeftRegionName + " and " + pair.Key.RightRegionName);
                            continue;
                        }

                        var startPoint = sketchLine.GetStartPoint2();
                        var segment = pair.Value.Item1.Item2;
                        // MakeRelation either merges the line end with a matching outline endpoint
                        // or makes it coincident with the outline segment.
                        MakeRelation(modelDoc, startPoint, segment);

                        var endPoint = sketchLine.GetEndPoint2();
                        var secondSegment = pair.Value.Item2.Item2;
                        MakeRelation(modelDoc, endPoint, secondSegment);

                        // Created lines are kept with their source data so constraints can be
                        // added after the rebuild solves the relations.
                        splitLinesWithLines.Add(sketchLine, pair);
                    }

                    // Rebuilding here solves the relations just added, so the endpoints below are
                    // read at their solved positions before being fixed.
                    modelDoc.ForceRebuild3(true);

                    foreach (var sketchLinesEntry in splitLinesWithLines)
                    {
                        var line = sketchLinesEntry.Key;
                        var sp = sketchLinesEntry.Value;
                        var startPoint1 = line.GetStartPoint2();
                        var segment1 = sp.Value.Item1.Item2;

                        var endPoint1 = line.GetEndPoint2();
                        var segment2 = sp.Value.Item2.Item2;

                        log.Trace($"Adding constraints fpr split line between regions: '{sp.Key.LeftRegionName}' and '{sp.Key.RightRegionName}'");
                        // Endpoints that landed mid-segment received only a coincident relation;
                        // fixing them stops them from sliding along the outline.
                        MakeFixedConstraintForCoincidentPoint(modelDoc, startPoint1, segment1);
                        MakeFixedConstraintForCoincidentPoint(modelDoc, endPoint1, segment2);

                        // Endpoints are read again after the constraints, then converted back to
                        // board units so they can be compared with the input split line.
                        startPoint1 = line.GetStartPoint2();
                        endPoint1 = line.GetEndPoint2();
                        var splitLine = new SplitLine(
                            new BoardPoint(SwToPcb(startPoint1.X), SwToPcb(startPoint1.Y), SwToPcb(startPoint1.Z)),
                            new BoardPoint(SwToPcb(endPoint1.X), SwToPcb(endPoint1.Y), SwToPcb(endPoint1.Z)))
                        {
                            LeftRegionName = sp.Key.LeftRegionName,
                            RightRegionName = sp.Key.RightRegionName
                        };

                        // Stored coordinates stay in sketch units, not board units, and are keyed
                        // by the input split line.
                        snappedSplitLinesCorrected.Add(sp.Key, new Tuple<double[], double[]>(
                            new double[] { startPoint1.X, startPoint1.Y, startPoint1.Z },
                            new double[] { endPoint1.X, endPoint1.Y, endPoint1.Z }));

                        // The input split line is compared with the read-back one using tolerance
                        // 5000; any mismatch marks the result as corrected.
                        if (!ShapeComparisonUtility.Equal(sp.Key, splitLine, 5000))
                        {
                            splitLinesCorrected = true;
                        }
                    }

                    // The sketch auto-constrain tool runs on the finished sketch before
                    // ExecuteSketchAction leaves it.
                    modelDoc.SkToolsAutoConstr();
                }, sketch, modelDoc, false, true);

                splitLinesWereCorrected = splitLinesCorrected;
                snappedSplitLines = snappedSplitLinesCorrected;
                skippedGraphics = skippedGraph;
                return sketch;
            }
        }

        /// <summary>
        /// Opens a new sketch on the currently selected plane and fills it with holes and cutout
        /// shapes. Each cutout's MultiHoleSketchId receives the smallest UID of its segments, or -1
        /// when nothing was inserted.
        /// </summary>
        public static Sketch CreateHolesSketch(ModelDoc2 modelDoc, IEnumerable<BoardHole> holes, IEnumerable<BoardCutout> cutouts,
            ref bool skippedGraphics, Dictionary<string, GeometricShape> sketchesData = null)
        {
            var sketchManager = modelDoc.SketchManager;
            sketchManager.InsertSketch(false);
            // If no sketch became active, ExecuteSketchActionInternal throws because ActiveSketch
            // is null.
            var sketch = sketchManager.ActiveSketch;

            var skippedGraph = skippedGraphics;
            ExecuteSketchAction(() =>
            {
                foreach (var hole in holes)
                {
                    InsertHole(hole, sketchManager);
                }

                foreach (var cutout in cutouts)
                {
                    cutout.MultiHoleSketchId = InsertClosedShape(modelDoc, cutout.Shape, sketchManager, ref skippedGraph);
                }
            }, sketch, modelDoc, false, true);

            skippedGraphics = skippedGraph;
            return sketch;
        }

        /// <summary>
        /// Opens a new sketch with only the given holes, leaves it, and renames it "Footprint"
        /// after it has been closed.
        /// </summary>
        public static Sketch CreateFootprintSketch(ModelDoc2 modelDoc, List<BoardHole> holes)
        {
            var sketchManager = modelDoc.SketchManager;
            sketchManager.InsertSketch(false);
            var sketch = (Sketch) modelDoc.GetActiveSketch2();

            ExecuteSketchAction(() =>
            {
                foreach (var hole in holes)
                {
                    InsertHole(hole, sketchManager);
                }
            }, sketch, modelDoc, false, true);
            sketch.Name = "Footprint";
            var currentSketchName = sketch.Name;
            return sketch;
        }

        /// <summary>
        /// Adds holes and cutouts to an existing sketch found through its selection path, then
        /// leaves the sketch. InformationMessageException is thrown when the path selects nothing.
        /// skippedGraphics starts from the caller's value and the insert helpers only set it to
        /// true.
        /// </summary>
        public static void AddSketchHoles(string sketchSelectionPath, ModelDoc2 activeDoc, List<BoardHole> holes, List<BoardCutout> cutouts, ref bool skippedGraphics)
        {
            using (var log = new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger))
            {
                var skippedGraph = skippedGraphics;
                ExecuteSketchAction(() =>
                {
                    var sketchManager = activeDoc.SketchManager;
                    foreach (var hole in holes)
                    {
                        log.Debug($"Inserting {hole}");
                        InsertHole(hole, sketchManager);
                    }

                    foreach (var cutout in cutouts)
                    {
                        log.Debug($"Inserting {cutout}");
                        cutout.MultiHoleSketchId = InsertClosedShape(activeDoc, cutout.Shape, sketchManager, ref skippedGraph);
                    }
                    activeDoc.ClearSelection2(true);
                }, sketchSelectionPath, activeDoc, true, true);

                skippedGraphics = skippedGraph;
            }
        }

        /// <summary>
        /// Dispatches on hole type. Polygon holes and any other type insert nothing, and their
        /// MultiHoleSketchId keeps its previous value.
        /// </summary>
        public static void InsertHole(BoardHole hole, SketchManager sketchManager)
        {
            switch (hole.HoleType)
            {
                case HoleType.Round:
                    InsertCircle(hole, sketchManager);
                    return;
                case HoleType.Slot:
                    InsertSlot(hole, sketchManager);
                    return;
                case HoleType.Rectangle:
                    InsertRectangle(hole, sketchManager);
                    return;
            }
        }

        /// <summary>
        /// Size.X is used as the diameter, and the new circle's segment UID becomes the hole's
        /// identifier.
        /// </summary>
        private static void InsertCircle(BoardHole circleHole, SketchManager sketchManager)
        {
            var x = PcbToSw(circleHole.Location.X);
            var y = PcbToSw(circleHole.Location.Y);
            var diameter = PcbToSw(circleHole.Size.X);
            var circleSegment = sketchManager.CreateCircleByRadius(x, y, 0, diameter / 2);

            if (circleSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.LogWarning($"Can't insert circle into active sketch");
                return;
            }

            circleHole.MultiHoleSketchId = circleSegment.IGetUID();
        }

        /// <summary>
        /// Unlike circles and rectangles, the slot's identifier comes from its center point handle
        /// through IGetID, not from a segment UID.
        /// </summary>
        private static void InsertSlot(BoardHole slotHole, SketchManager sketchManager)
        {
            var slot = GenerateSlotSketchHole(sketchManager, slotHole);
            if (slot == null)
            {
                MechatronicAddin.ErrorHandlingService.LogWarning("Can't insert slot into active sketch");
                return;
            }

            var centerPoint = slot.GetCenterPointHandle();
            slotHole.MultiHoleSketchId = centerPoint.IGetID();
        }

        /// <summary>
        /// Returns the four corners, in sketch units, of a rectangle centered on the hole and
        /// rotated by Rotation degrees. extendPoints is added to width and height in board units
        /// before conversion, so each edge moves outward by half of it. With center (0,0), width 2,
        /// height 1 and rotation 0, the corners come out as (-1,-0.5), (-1,0.5), (1,0.5), (1,-0.5).
        /// </summary>
        public static List<System.Windows.Point> GetRectangleCornerPoints(BoardHole rectHole, int extendPoints = 0)
        {
            var listPoints = new List<System.Windows.Point>();
            var convertToSw = PcbToSw;
            var centerX = convertToSw(rectHole.Location.X);
            var centerY = convertToSw(rectHole.Location.Y);
            var width = convertToSw(rectHole.Size.X + extendPoints);
            var height = convertToSw(rectHole.Size.Y + extendPoints);
            var rotation = DegreesToRadians(rectHole.Rotation);
            var sin = Math.Sin(rotation);
            var cos = Math.Cos(rotation);
            var halfWidth = width / 2;
            var halfHeight = height / 2;
            // The width half-vector points along (cos, sin) and the height half-vector along
            // (-sin, cos), the same axes rotated together; each corner is the center plus or minus
            // both half-vectors.
            var deltaXForWidth = cos * halfWidth;
            var deltaYForWidth = sin * halfWidth;
            var deltaXForHeight = -sin * halfHeight;
            var deltaYForHeight = cos * halfHeight;

            // The coordinates start from bottom left and are clockwise
            listPoints.Add(new System.Windows.Point
            {
                X = centerX - deltaXForWidth - deltaXForHeight,
                Y = centerY - deltaYForWidth - deltaYForHeight
            });
            listPoints.Add(new System.Windows.Point
            {
                X = centerX - deltaXForWidth + deltaXForHeight,
                Y = centerY - deltaYForWidth + deltaYForHeight
            });
            listPoints.Add(new System.Windows.Point
            {
                X = centerX + deltaXForWidth + deltaXForHeight,
                Y = centerY + deltaYForWidth + deltaYForHeight
            });
            listPoints.Add(new System.Windows.Point
            {
                X = centerX + deltaXForWidth - deltaXForHeight,
                Y = centerY + deltaYForWidth - deltaYForHeight
            });

            return listPoints;
        }

        /// <summary>
        /// Create3PointCornerRectangle needs only three consecutive corners; the fourth follows
        /// from them. The smallest UID of the four created segments becomes the hole's identifier.
        /// </summary>
        private static void InsertRectangle(BoardHole rectHole, SketchManager sketchManager)
        {
            var listPoints = GetRectangleCornerPoints(rectHole);
            var rectSegments = sketchManager.Create3PointCornerRectangle(listPoints[0].X, listPoints[0].Y, 0,
                listPoints[1].X, listPoints[1].Y, 0, listPoints[2].X, listPoints[2].Y, 0);

            // A null or empty result means the rectangle was not created; the hole then keeps its
            // old identifier.
            if (rectSegments == null || rectSegments.Length == 0)
            {
                MechatronicAddin.ErrorHandlingService.LogWarning("Can't insert rectangle into active sketch");
                return;
            }

            var minUid = ((object[])rectSegments).Select((ss) => ((SketchSegment)ss).IGetUID()).Min();
            rectHole.MultiHoleSketchId = minUid;
        }

        /// <summary>
        /// Builds a closed outline, in board units, for each rectangle and slot hole, and returns
        /// its edges as lines. Slots are approximated by their bounding rectangle. The corners make
        /// a round trip through sketch units, and the first corner is repeated to close the ring.
        /// Round and other hole types are left out of the result.
        /// </summary>
        public static Dictionary<BoardHole, List<BoardLine>> ConvertBoardHolesToBoundingBoardLines(IEnumerable<BoardHole> holes)
        {
            var holesWithBoundingBoardLines = new Dictionary<BoardHole, List<BoardLine>>();
            foreach (var hole in holes)
            {
                switch (hole.HoleType)
                {
                    case HoleType.Rectangle:
                    case HoleType.Slot:
                        var cornerPointList = GetRectangleCornerPoints(hole);
                        PolylineShape polyLine = new PolylineShape
                        {
                            Points = new[]
                            {
                                new BoardPoint(SwToPcb(cornerPointList[0].X), SwToPcb(cornerPointList[0].Y), 0),
                                new BoardPoint(SwToPcb(cornerPointList[1].X), SwToPcb(cornerPointList[1].Y), 0),
                                new BoardPoint(SwToPcb(cornerPointList[2].X), SwToPcb(cornerPointList[2].Y), 0),
                                new BoardPoint(SwToPcb(cornerPointList[3].X), SwToPcb(cornerPointList[3].Y), 0),
                                new BoardPoint(SwToPcb(cornerPointList[0].X), SwToPcb(cornerPointList[0].Y), 0),
                            }
                        };
                        holesWithBoundingBoardLines.Add(hole, polyLine.ExtractLines());
                        break;
                }
            }

            return holesWithBoundingBoardLines;
        }

        /// <summary>
        /// Splits holes into groups whose outlines do not intersect each other. Each pass walks the
        /// remaining holes, adds a hole unless its lines intersect a line already in the group,
        /// then removes the grouped holes and repeats. The first hole of a pass always joins, so
        /// every pass removes at least one hole and the loop ends. With A overlapping B and C
        /// separate, the groups are {A, C} then {B}. Only rectangle and slot holes can appear in
        /// the output.
        /// </summary>
        public static List<List<BoardHole>> GroupHolesForSeparateCutFeatures(List<BoardHole> holes)
        {
            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService.Logger))
            {
                var resultList = new List<List<BoardHole>>();
                var dictionaryToCheck = ConvertBoardHolesToBoundingBoardLines(holes);

                while (dictionaryToCheck.Any())
                {
                    var singleCutFeature = new Dictionary<BoardHole, List<BoardLine>>();
                    foreach (var pair in dictionaryToCheck)
                    {
                        // The current group's lines are flattened into one list and tested against
                        // the candidate's lines; an empty group accepts the candidate without a
                        // test.
                        if (singleCutFeature.Any() && singleCutFeature.SelectMany((feature) => feature.Value).ToList().AreLinesSetsIntersected(pair.Value, out _))
                        {
                            continue;
                        }
                        singleCutFeature[pair.Key] = pair.Value;
                    }

                    // Grouped holes are removed by rebuilding the dictionary from the holes not in
                    // this pass's group.
                    dictionaryToCheck = dictionaryToCheck.Where(pair => !singleCutFeature.ContainsKey(pair.Key)).ToDictionary(pair => pair.Key, pair => pair.Value);
                    if (singleCutFeature.Any())
                    {
                        resultList.Add(singleCutFeature.Keys.Select(x=> x).ToList());
                    }
                }

                return resultList;
            }
        }

        /// <summary>
        /// Returns the hole's rotated rectangle, grown by extendShape board units, as a closed
        /// five-point polyline in board units with the first corner repeated.
        /// </summary>
        private static PolylineShape GetRectangleHoleShape(BoardHole hole, int extendShape)
        {
            var listPoints = GetRectangleCornerPoints(hole, extendShape);
            PolylineShape polyLine = new PolylineShape
            {
                Points = new[]
                {
                    new BoardPoint(SwUnitConverter.SwToPcb(listPoints[0].X), SwUnitConverter.SwToPcb(listPoints[0].Y), 0),
                    new BoardPoint(SwUnitConverter.SwToPcb(listPoints[1].X), SwUnitConverter.SwToPcb(listPoints[1].Y), 0),
                    new BoardPoint(SwUnitConverter.SwToPcb(listPoints[2].X), SwUnitConverter.SwToPcb(listPoints[2].Y), 0),
                    new BoardPoint(SwUnitConverter.SwToPcb(listPoints[3].X), SwUnitConverter.SwToPcb(listPoints[3].Y), 0),
                    new BoardPoint(SwUnitConverter.SwToPcb(listPoints[0].X), SwUnitConverter.SwToPcb(listPoints[0].Y), 0),
                }
            };
            return polyLine;
        }

        /// <summary>
        /// Creates a centerline slot whose width is the hole's shorter side. The two centerline
        /// points passed are the hole location and a point deltaToEnd away, where deltaToEnd is
        /// half the difference between the long and short sides. With width 4, height 2 and
        /// rotation 0, the width is 2 and deltaToEnd is 1, so the second point is the location plus
        /// (1,0). When height is not smaller than width, the offset uses sin for X and cos for Y,
        /// measuring the rotation from the Y axis.
        /// </summary>
        private static SketchSlot GenerateSlotSketchHole(SketchManager sketchManager, BoardHole hole, int extendOnPcbCoord = 0)
        {
            var startConvertedX = SwUnitConverter.PcbToSw(hole.Location.X);
            var startConvertedY = SwUnitConverter.PcbToSw(hole.Location.Y);
            var angleInRad = DegreesToRadians(hole.Rotation);
            // The extension is added to both sides in board units before conversion, so the slot
            // grows uniformly.
            var convertedWidth = SwUnitConverter.PcbToSw(hole.Size.X + extendOnPcbCoord);
            var convertedHeight = SwUnitConverter.PcbToSw(hole.Size.Y + extendOnPcbCoord);
            double heightOrWidth;
            double endPositionConvertedX;
            double endPositionConvertedY;
            if (convertedHeight < convertedWidth)
            {
                heightOrWidth = convertedHeight;
                var deltaToEnd = (convertedWidth - heightOrWidth) / 2;
                if (deltaToEnd <= 0)
                {
                    angleInRad *= -1;
                }

                endPositionConvertedX = startConvertedX + deltaToEnd * Math.Cos(angleInRad);
                endPositionConvertedY = startConvertedY + deltaToEnd * Math.Sin(angleInRad);
            }
            else
            {
                heightOrWidth = convertedWidth;
                var deltaToEnd = (convertedHeight - heightOrWidth) / 2;
                if (deltaToEnd <= 0)
                {
                    angleInRad *= -1;
                }

                endPositionConvertedX = startConvertedX + deltaToEnd * Math.Sin(angleInRad);
                endPositionConvertedY = startConvertedY + deltaToEnd * Math.Cos(angleInRad);
            }

            var slotSketchHole = sketchManager.CreateSketchSlot((int) swSketchSlotCreationType_e.swSketchSlotCreationType_centerline, 0, heightOrWidth, startConvertedX, startConvertedY, 0, endPositionConvertedX,
                endPositionConvertedY, 0, 0, 0, 0,
                1, false);

            return slotSketchHole;
        }

        /// <summary>
        /// Draws a circle with radius Diameter / 2 plus the extension, both in board units, so the
        /// extension widens the radius and not the diameter.
        /// </summary>
        private static void GenerateCircleSketchHole(SketchManager sketchManager, BoardHole hole, int extendOnPcbCoord = 0)
        {
            sketchManager.CreateCircleByRadius(SwUnitConverter.PcbToSw(hole.Location.X), SwUnitConverter.PcbToSw(hole.Location.Y), 0, SwUnitConverter.PcbToSw(hole.Diameter / 2 + extendOnPcbCoord));
        }

        /// <summary>
        /// diameter is an int here, so diameter / 2 is integer division: a diameter of 5 gives a
        /// radius of 2 board units before the extension is added.
        /// </summary>
        private static void GenerateCircleSketch(SketchManager sketchManager, BoardPoint location, int diameter,
            int extendOnPcbCoord = 0)
        {
            sketchManager.CreateCircleByRadius(SwUnitConverter.PcbToSw(location.X), SwUnitConverter.PcbToSw(location.Y), 0, SwUnitConverter.PcbToSw(diameter / 2 + extendOnPcbCoord));
        }

        /// <summary>
        /// Draws the hole's rectangle as four separate lines between consecutive points of the
        /// closed polyline. The points make a round trip from board units to sketch units and back
        /// before being drawn, and no relations are added between the lines.
        /// </summary>
        private static void GenerateRectangleSketchHole(SketchManager sketchManager, BoardHole hole, int extendOnPcbCoord = 0)
        {
            var polylineShape = GetRectangleHoleShape(hole, extendOnPcbCoord);


            for(var i = 1; i < polylineShape.Points.Count(); i++)
            {
                var startPoint = new System.Windows.Point(SwUnitConverter.PcbToSw(polylineShape.Points[i - 1].X), SwUnitConverter.PcbToSw(polylineShape.Points[i - 1].Y));
                var endPoint = new System.Windows.Point(SwUnitConverter.PcbToSw(polylineShape.Points[i].X), SwUnitConverter.PcbToSw(polylineShape.Points[i].Y));
                sketchManager.CreateLine(startPoint.X, startPoint.Y, 0, endPoint.X, endPoint.Y, 0);
            }
        }

        /// <summary>
        /// Opens a new sketch on the selected plane and draws, for each via, its hole circle plus a
        /// larger concentric circle whose radius is grown by CopperInterLayerThickness. The sketch
        /// is left open (insertSketch false), and its name is returned.
        /// </summary>
        public static string GenerateViaSketchesByLayerGroups(ModelDoc2 modelDoc, IEnumerable<BoardVia> vias)
        {
            var sketchManager = modelDoc.SketchManager;
            sketchManager.InsertSketch(true);
            var sketch = sketchManager.ActiveSketch;

            ExecuteSketchAction(() =>
            {
                foreach (var via in vias)
                {
                    GenerateCircleSketch(sketchManager, via.Location, via.HoleDiameter);
                    GenerateCircleSketch(sketchManager, via.Location, via.HoleDiameter,
                        DesignConstants.CopperInterLayerThickness);
                }
            }, sketch, modelDoc, false, false);

            modelDoc.ClearSelection2(true);
            var currentSketchName = sketch.Name;

            return currentSketchName;
        }

        /// <summary>
        /// Like the via sketch, this draws each hole twice: once at its own size and once grown by
        /// CopperInterLayerThickness, producing a ring between the two outlines. Polygon holes are
        /// skipped and the sketch is left open.
        /// </summary>
        public static string GenerateSketchNonConnectedHoles(ModelDoc2 modelDoc, IEnumerable<BoardHole> holes)
        {
            var sketchManager = modelDoc.SketchManager;
            sketchManager.InsertSketch(true);
            var sketch = sketchManager.ActiveSketch;

            ExecuteSketchAction(() =>
            {
                foreach (var hole in holes)
                {
                    switch (hole.HoleType)
                    {
                        case HoleType.Round:
                            GenerateCircleSketchHole(sketchManager, hole);
                            GenerateCircleSketchHole(sketchManager, hole, DesignConstants.CopperInterLayerThickness);
                            break;
                        case HoleType.Rectangle:
                            GenerateRectangleSketchHole(sketchManager, hole);
                            GenerateRectangleSketchHole(sketchManager, hole, DesignConstants.CopperInterLayerThickness);
                            break;
                        case HoleType.Slot:
                            GenerateSlotSketchHole(sketchManager, hole);
                            GenerateSlotSketchHole(sketchManager, hole, DesignConstants.CopperInterLayerThickness);
                            break;
                        case HoleType.Polygon:
                            break;
                    }
                }
            }, sketch, modelDoc, false, false);

            modelDoc.ClearSelection2(true);
            var currentSketchName = sketch.Name;

            return currentSketchName;
        }

        /// <summary>
        /// Inserts one closed shape and returns the smallest UID among its created segments, or -1
        /// if none were created. A shape that is not complex is wrapped into a one-element
        /// ComplexShape, so InsertClosedContourShape always gets a list. Merge relations between
        /// consecutive segments are added only when the shape does not intersect itself.
        /// </summary>
        private static int InsertClosedShape(ModelDoc2 modelDoc, GeometricShape shape, SketchManager sketchManager,
            ref bool skippedGraphics)
        {
            var result = new List<SketchSegment>(0);

            ComplexShape complexShape;
            if (shape.ShapeType == GeometricShapeType.ComplexShape)
                complexShape = (ComplexShape) shape;
            else
                complexShape = new ComplexShape {Shapes = new[] {shape}};

            // The result list receives the lines, arcs, parabolas, circles, ellipses and
            // elliptical arcs created; splines are not added to it.
            InsertClosedContourShape(complexShape, sketchManager, ref skippedGraphics, insertedEntities: result);

            if (!shape.HasSelfIntersections(out _))
            {
                InsertConstraintsForClosedShape(modelDoc, result);
            }

            if (!result.Any())
            {
                // something went wrong...
                return -1;
            }

            var minUid = result.Select(x => x.IGetUID()).Min();
            return minUid;
        }

        /// <summary>
        /// Merges each segment's start with the previous segment's end, wrapping so the first
        /// segment pairs with the last. With three segments, index 0 pairs with 2, 1 with 0, and 2
        /// with 1. The list must be in contour order. Pairs whose points already compare equal are
        /// skipped.
        /// </summary>
        private static void InsertConstraintsForClosedShape(ModelDoc2 modelDoc,
            List<SketchSegment> entities)
        {
            var entitiesCount = entities.Count();
            for (var i = 0; i < entitiesCount; i++)
            {
                var startPoint = entities[i].GetStartPoint();
                var indexBefore = i == 0 ? entitiesCount - 1 : i - 1;
                var endPointBefore = entities[indexBefore].GetEndPoint();

                if (!startPoint.Equals(endPointBefore))
                {
                    startPoint.Select(false);
                    endPointBefore.Select(true);
                    modelDoc.SketchAddConstraints("sgMERGEPOINTS");
                }
            }

        }

        public delegate bool AddExtrusion(string sketchId);

        /// <summary>
        /// Selects the front plane and toggles sketch mode with InsertSketch(edit); the active
        /// sketch afterwards, possibly null, is returned.
        /// </summary>
        private static Sketch AddSketch(ModelDoc2 modelDoc,
            SketchManager sketchMan, bool edit)
        {
            modelDoc.SelectPlane(RefPlaneType.FrontRefPlane);
            sketchMan.InsertSketch(edit);
            return sketchMan.ActiveSketch;
        }

        /// <summary>
        /// Builds a sketch from WPF copper regions. Regions whose geometry is not a PathGeometry,
        /// or which intersect themselves after flattening, are skipped without any log entry. The
        /// action reopens the sketch and leaves it open at the end. The sketch name is returned, or
        /// null when no sketch became active.
        /// </summary>
        public static string CreateComplexSketch3(ModelDoc2 modelDoc, List<GeometryDrawing> regions, int z)
        {
            var sketchMan = modelDoc.SketchManager;
            var sketch = AddSketch(modelDoc, sketchMan, true);
            if (sketch == null)
            {
                return null;
            }

            ExecuteSketchAction(() =>
            {
                var insertedEntities = new List<SketchSegment>();
                foreach (GeometryDrawing region in regions)
                {
                    if (!(region.Geometry is PathGeometry path) || HasInvalidShapes(path))
                        continue;
                    InsertGeometricShapeIntoActiveSketch3(sketchMan, region, z, insertedEntities);
                }

            }, sketch, modelDoc, true, false);

            var currentSketchName = sketch.Name;

            return currentSketchName;
        }

        /// <summary>
        /// Returns true as soon as one figure of the flattened path intersects itself. Each
        /// figure's polyline and line segments become board-unit PolylineShapes, with points closer
        /// than CloseEpsilon in sketch units dropped, and are tested together as one ComplexShape.
        /// Figures that yield no shapes are skipped, and an empty path returns false.
        /// </summary>
        private static bool HasInvalidShapes(PathGeometry path)
        {
            var geometricShapes = new List<GeometricShape>();

            var complexShape = new ComplexShape();

            // Flattening turns arcs and curves into polyline segments, so only PolyLineSegment and
            // LineSegment need handling below.
            foreach (var pathFigure in path.GetFlattenedPathGeometry(flattenedPathGeometryTolerance, ToleranceType.Relative).Figures)
            {
                var workingPoint = WpfToSWCopper(pathFigure.StartPoint);
                foreach (PathSegment pathSegment in pathFigure.Segments)
                {
                    if (pathSegment is PolyLineSegment polyLineSegment)
                    {
                        var polyWorkingPoint = WpfToSWCopper(polyLineSegment.Points.First());
                        var geoPoints = new List<BoardPoint>
                        {
                            new BoardPoint(SwToPcb(polyWorkingPoint.X), SwToPcb(polyWorkingPoint.Y), 0)
                        };


                        for (int i = 1; i < polyLineSegment.Points.Count; i++)
                        {
                            workingPoint = polyWorkingPoint;
                            // Points too close to the last kept point are dropped; both points
                            // are compared in converted units.
                            var isTooClose = TooClose(polyWorkingPoint, WpfToSWCopper(polyLineSegment.Points[i]));
                            if(isTooClose)
                                continue;

                            polyWorkingPoint = WpfToSWCopper(polyLineSegment.Points[i]);
                            geoPoints.Add(new BoardPoint(SwToPcb(polyWorkingPoint.X), SwToPcb(polyWorkingPoint.Y), 0));

                        }

                        geometricShapes.Add(new PolylineShape()
                        {
                            Points = geoPoints.ToArray()
                        });
                    }
                    else if (pathSegment is LineSegment lineSegment)
                    {
                        var pointsGeomPolyLine = new List<BoardPoint>();

                        // A line starts where the previous segment ended. workingPoint is advanced
                        // before the length check, so the next line starts from this end point
                        // even when this line is dropped as too short.
                        var previousWorkPoint = workingPoint;
                        workingPoint = WpfToSWCopper(lineSegment.Point);
                        if(TooClose(previousWorkPoint, workingPoint))
                            continue;

                        pointsGeomPolyLine.Add(new BoardPoint(SwToPcb(previousWorkPoint.X), SwToPcb(previousWorkPoint.Y), 0));
                        pointsGeomPolyLine.Add(new BoardPoint(SwToPcb(workingPoint.X), SwToPcb(workingPoint.Y),0));
                        geometricShapes.Add(new PolylineShape{Points = pointsGeomPolyLine.ToArray()});
                    }
                }

                if (!geometricShapes.Any())
                    continue;
                // The same ComplexShape is reused for every figure, and its Shapes array is
                // replaced each time, so each test sees only the current figure.
                complexShape.Shapes = geometricShapes.ToArray();
                geometricShapes.Clear();
                if (complexShape.HasSelfIntersections(out _))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the copper-specific converter, so copper regions are scaled with PcbToSwCopper
        /// rather than PcbToSw.
        /// </summary>
        private static Point WpfToSWCopper(Point p) => new Point(SwUnitConverter.PcbToSwCopper(p.X), SwUnitConverter.PcbToSwCopper(p.Y));

        /// <summary>
        /// Inserts every figure of a copper region, starting each figure at its converted start
        /// point. A figure of exactly two arcs that returns to its start is drawn as one circle.
        /// Other figures are filtered for micro-loops and drawn segment by segment, each continuing
        /// from where the previous one ended, and the last segment is forced back to the figure's
        /// start to close it. Only lines are added to insertedEntities.
        /// </summary>
        private static void InsertGeometricShapeIntoActiveSketch3(SketchManager sketchManager, GeometryDrawing region, int z, List<SketchSegment> insertedEntities)
        {
            if (region.Geometry is PathGeometry path)
            {
                var figuresCount = path.Figures.Count;
                // Every figure is drawn at z = 0 whatever value the caller passed.
                z = 0;
                foreach (PathFigure pathFigure in path.Figures)
                {
                    Point startPoint = WpfToSWCopper(pathFigure.StartPoint);
                    bool result = true;
                    //Check for circles in input
                    if (2 == pathFigure.Segments.Count)
                    {
                        // For a start at (0,0), first arc ending at (2,0) and second arc back at
                        // (0,0), the center is the midpoint (1,0) and the radius comes from
                        // arc1.Size.Width.
                        if (pathFigure.Segments[0] is ArcSegment arc1 && pathFigure.Segments[1] is ArcSegment arc2 && pathFigure.StartPoint == arc2.Point)
                        {
                            Point pointCenter = new Point((pathFigure.StartPoint.X + arc1.Point.X) / 2, (pathFigure.StartPoint.Y + arc1.Point.Y) / 2);
                            result = InsertCircleIntoActiveSketch3(WpfToSWCopper(pointCenter),
                                   SwUnitConverter.PcbToSwD(arc1.Size.Width), z, sketchManager);
                            if (!result)
                            {
                                //Warn on error
                                MechatronicAddin.ErrorHandlingService.Logger.Warn("Some geometry is ignoed for sketch");
                            }

                            continue;
                        }
                    }
                    Point? finalPoint = null;
                    var figureIndex = 1;
                    var figureSegmentsCount = pathFigure.Segments.Count;

                    // FilterMicroLoopsFromSegments returns one entry per input segment, so
                    // counting against the unfiltered segment count still identifies the last
                    // segment.
                    var filteredSegments = FilterMicroLoopsFromSegments(pathFigure.Segments.ToList());

                    foreach (PathSegment pathSegment in filteredSegments)
                    {
                        if (figureIndex == figureSegmentsCount)
                        {
                            // Only the last segment receives finalPoint, which pins its end to the
                            // figure's start and closes the outline.
                            finalPoint = WpfToSWCopper(pathFigure.StartPoint);
                        }
                        if (pathSegment is ArcSegment arcSegment)
                        {
                            result = InsertSimpleArcIntoActiveSketch3(arcSegment, z, sketchManager, ref startPoint, finalPoint);
                        }
                        else if (pathSegment is PolyLineSegment polyLineSegment)
                        {
                            result = InsertPolylineIntoActiveSketch3(polyLineSegment.Points, z, sketchManager, ref startPoint, finalPoint, insertedEntities);
                        }
                        else if (pathSegment is LineSegment lineSegment)
                        {
                            result = InsertPolylineIntoActiveSketch3(new List<System.Windows.Point> { lineSegment.Point }, z, sketchManager, ref startPoint, finalPoint, insertedEntities);
                        }
                        else
                        {
                            // Any other segment type, such as BezierSegment, aborts the whole
                            // sketch action; this path does not work on flattened geometry.
                            throw new InformationMessageException("Cannot build sketch from unsupported shape type");
                        }

                        if (!result)
                        {
                            //Warn on error
                            MechatronicAddin.ErrorHandlingService.Logger.Warn("Some geometry is ignoed for sketch");
                        }
                        figureIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// In each PolyLineSegment, drops points that return to within sketchPointTolerance of an
        /// earlier point within the next two indices, together with the points between them. For
        /// points P0, P1, P2 with P2 close to P0, the scan at i = 0 finds j = 2 and skips indexes 1
        /// and 2, leaving P0. Scanning then resumes after j. Segments with nothing to skip, and
        /// segments of other types, are passed through unchanged.
        /// </summary>
        static List<PathSegment> FilterMicroLoopsFromSegments(List<PathSegment> pathSegments)
        {
            var filteredSegments = new List<PathSegment>();
            foreach (var segment in pathSegments)
            {
                if (segment is PolyLineSegment polyLineSegment)
                {
                    var skipIndexes = new List<int>();
                    for (int i = 0; i < polyLineSegment.Points.Count; i++)
                    {
                        var currentPoint = polyLineSegment.Points[i];
                        var j = i;
                        // Only the next two points are checked, and a later match overrides an
                        // earlier one, so j is the farthest returning point within that window.
                        for (int k = i + 1; k <= i + 2 && k < polyLineSegment.Points.Count; k++)
                        {
                            var nextPoint = polyLineSegment.Points[k];
                            if (AreEqualPoints(currentPoint, nextPoint, sketchPointTolerance))
                            {
                                j = k;
                            }
                        }
                        if (i >= j)
                        {
                            continue;
                        }

                        // Enumerable.Range(i + 1, j - i) yields indexes i+1 through j inclusive;
                        // setting i to j makes the loop continue after the returning point.
                        skipIndexes.AddRange(Enumerable.Range(i + 1, j - i));
                        i = j;
                    }

                    if (!skipIndexes.Any())
                    {
                        filteredSegments.Add(segment);
                        continue;
                    }
                    // Filtered segments are rebuilt as new PolyLineSegment objects that hold only
                    // the surviving points.
                    var newSegment = new PolyLineSegment()
                    {
                        Points = new PointCollection(polyLineSegment.Points.Where((point, i) => !skipIndexes.Contains(i)))
                    };
                    filteredSegments.Add(newSegment);
                }
                else
                {
                    filteredSegments.Add(segment);
                }
            }

            return filteredSegments;
        }

        /// <summary>
        /// Compares each axis separately with a strict less-than, so points differing by exactly
        /// epsilon on one axis count as different.
        /// </summary>
        private static bool AreEqualPoints(Point firstPoint, Point secondPoint, int epsilon)
        {
            return Math.Abs(firstPoint.X - secondPoint.X) < epsilon && Math.Abs(firstPoint.Y - secondPoint.Y) < epsilon;
        }

        /// <summary>
        /// Moves the outer contour of the board outline sketch by deltaShifting while editing from
        /// the assembly. The sketch is selected through a path
        /// "SketchName@ComponentName@AssemblyTitle"; for example "Sketch1@Board-1@Top" for a title
        /// "Top.SLDASM". The contour segments are then selected by name and moved, and the assembly
        /// is returned to assembly editing.
        /// </summary>
        private static void MoveBoardOutlineSketch(SwBoardContext boardContext, Sketch sketch, BoardPoint deltaShifting)
        {
            var outerContour = GetBoardSketchOuterContour(sketch);
            // ToPoint converts the board-unit delta to sketch units, which is what MoveOrCopy
            // expects.
            var pointDeltaShifting = deltaShifting.ToPoint();

            var assembly = (ModelDoc2)boardContext.Assembly;
            var assemblyFileName = Path.GetFileNameWithoutExtension(assembly.GetTitle());
            var componentName = boardContext.BoardOutlineComponent.Name2 + "@" + assemblyFileName;
            var selectionPath = sketch.Name + "@" + componentName;

            assembly.Extension.SelectByID2(selectionPath, "SKETCH", 0, 0, 0, false, 0, null, 0);
            assembly.EditSketch();
            assembly.ClearSelection2(true);

            ExecuteSketchAction(() =>
            {
                var sketchSegments = (object[])outerContour.GetSketchSegments();
                foreach (ISketchSegment sketchSegment in sketchSegments)
                {
                    assembly.Extension.SelectByID2(sketchSegment.GetName(), "SKETCHSEGMENT", 0, 0, 0, true, 0, null, 0);
                }
                // The arguments mean no copy, zero copies, keep relations, base point at the
                // origin, and the destination equal to the delta, so the selected segments are
                // translated by exactly the delta.
                assembly.Extension.MoveOrCopy(false, 0, true, 0, 0, 0, pointDeltaShifting.X, pointDeltaShifting.Y, 0);
                assembly.EditRebuild3();
                assembly.ClearSelection2(true);
            }, sketch, assembly, true, true);

            // After the sketch is left, the top-level assembly is put back into edit mode.
            boardContext.Assembly.EditAssembly();
        }

        /// <summary>
        /// Updates the board outline sketch to a new shape. A shift of the new shape relative to
        /// the current outline is computed. A near-zero shift redraws the outer contour in place; a
        /// larger one moves the existing contour, keeping its relations. If the outer contour is
        /// not valid afterwards, every segment is deleted, the shape is inserted again and an error
        /// is logged. shape is read through an as-cast to ComplexShape.
        /// </summary>
        public static void ModifyBoardOutlineSketch(SwBoardContext boardContext, Sketch sketch, GeometricShape shape, ModelDoc2 modelDoc,
            IBoardGeometryService boardGeometryService, IDesignShapeService designShapeService, ref bool skippedGraphics)
        {
            var wpfBoardOutlineShape = new ComplexShape { Shapes = new GeometricShape[] { GetBoardSketchShape(sketch) } };
            var deltaShifting = (shape as ComplexShape).GetShapeDeltaShifting(wpfBoardOutlineShape, boardGeometryService, designShapeService);

            // A shift within tolerance 20 of zero is treated as a change of shape rather than a
            // move, so the contour is redrawn instead of translated.
            if (deltaShifting.IsCloseTo(BoardPoint.Zero, 20))
            {
                RebuilBoardOutlineSketch(sketch, shape, modelDoc, ref skippedGraphics);
            }
            else
            {
                MoveBoardOutlineSketch(boardContext, sketch, deltaShifting);
            }

            // This check covers both branches, so a failed move or a failed rebuild both fall back
            // to a full redraw.
            if (!IsBoardSketchOuterContourValid(sketch))
            {
                var skippedGraph = false;
                ExecuteSketchAction(() =>
                {
                    var sketchManager = modelDoc.SketchManager;
                    RemoveAllSegmentsFromActiveSketch(modelDoc, sketch);
                    InsertClosedShape(modelDoc, shape.Correct(), sketchManager, ref skippedGraph);
                }, sketch, modelDoc, true, true);

                // Uses OR, so the flag is set if either the earlier run or this rebuild
                // skipped graphics.
                skippedGraphics |= skippedGraph;

                MechatronicAddin.ErrorHandlingService.Logger.Error("The move board failed. Sketch was rebuilt");
            }
        }

        /// <summary>
        /// Replaces only the outer contour of the sketch, leaving its other contours in place.
        /// skippedGraphics starts from the caller's value, and the insert helpers only ever set it
        /// to true, so the flag can go from false to true but never back.
        /// </summary>
        private static void RebuilBoardOutlineSketch(Sketch sketch, GeometricShape shape, ModelDoc2 modelDoc,
            ref bool skippedGraphics)
        {
            var skippedGraph = skippedGraphics;
            ExecuteSketchAction(() =>
            {
                var sketchManager = modelDoc.SketchManager;
                RemoveOuterContour(modelDoc, sketch);
                InsertClosedShape(modelDoc, shape.Correct(), sketchManager, ref skippedGraph);
            }, sketch, modelDoc, true, true);
            skippedGraphics = skippedGraph;
        }

        /// <summary>
        /// Selects the outer contour alone and deletes it in one EditDelete.
        /// </summary>
        private static void RemoveOuterContour(ModelDoc2 modelDoc, Sketch sketch)
        {
            var outerContour = GetBoardSketchOuterContour(sketch);
            modelDoc.ClearSelection2(true);
            outerContour.Select(false, 0);
            modelDoc.EditDelete();
        }

        /// <summary>
        /// Appends every segment of the sketch to the selection and deletes them all in one
        /// EditDelete.
        /// </summary>
        private static void RemoveAllSegmentsFromActiveSketch(ModelDoc2 modelDoc, Sketch sketch)
        {
            var segments = (object[])sketch.GetSketchSegments();
            modelDoc.ClearSelection2(true);
            foreach (SketchSegment segment in segments)
            {
                segment.Select(true);
            }
            modelDoc.EditDelete();
        }

        /// <summary>
        /// Finds where two consecutive polylines should meet. When both have at least two points, a
        /// two-point line is built from each and GetClosestPointsForLines picks the join. Otherwise
        /// the previous polyline's end and the next polyline's start are used. Both outputs are in
        /// sketch units and always have a value.
        /// </summary>
        private static void GetClosestPointsForPolylines(PolylineShape previousShape, PolylineShape nextShape,
            out Point? previousPoint, out Point? nextPoint)
        {
            var previousPointsCount = previousShape.Points.Count();
            var nextPointsCount = nextShape.Points.Count();
            if (previousPointsCount > 1 && nextPointsCount > 1)
            {
                var previousLine = new BoardLine(previousShape.Points[previousPointsCount - 2],
                    previousShape.Points.Last());
                var nextLine = new BoardLine(nextShape.Points[nextPointsCount - 2], nextShape.Points.Last());

                GetClosestPointsForLines(previousLine, nextLine, out previousPoint, out nextPoint);
            }
            else
            {
                previousPoint = previousShape.GetEndPoint().ToPoint();
                nextPoint = nextShape.GetStartPoint().ToPoint();
            }
        }

        /// <summary>
        /// Chooses the join between two lines in board units and returns it in sketch units; the
        /// default is the previous end and the next start. If both lines have length and their
        /// extensions meet, a meeting point on both segments within tolerance 20 is used. A meeting
        /// point outside a segment is used only when it sits near the joint and lies within 100 of
        /// both ends. For a previous line (0,0)-(1000,0) and a next line (1050,60)-(1050,1000), the
        /// lines meet at (1050,0), 50 and 60 away, so that point is used.
        /// </summary>
        private static void GetClosestPointsForLines(BoardLine previousLine, BoardLine nextLine,
            out Point? previousPoint, out Point? nextPoint)
        {
            previousPoint = previousLine.EndPoint.ToPoint();
            nextPoint = nextLine.StartPoint.ToPoint();

            if (previousLine.Length > 0 && nextLine.Length > 0)
            {
                var intersectionPoint = GeometryUtilities.IntersectionPoint(previousLine, nextLine);

                if (intersectionPoint != BoardPoint.NoPoint)
                {
                    var pointIsOnPreviousLine =
                        GeometryUtilities.IsPointOnLineSegment2d(intersectionPoint, previousLine, 20);
                    var pointIsOnNextLine =
                        GeometryUtilities.IsPointOnLineSegment2d(intersectionPoint, nextLine, 20);

                    if (pointIsOnPreviousLine && pointIsOnNextLine)
                    {
                        previousPoint = nextPoint = intersectionPoint.ToPoint();
                        MechatronicAddin.ErrorHandlingService.Logger.Trace(
                            $"Shape line segments are intersected, using common point (X:{previousPoint.Value.X} Y:{previousPoint.Value.Y})");
                        return;
                    }

                    var distanceToPreviousLineEnd = MathUtilities.GetDistanceBetweenPoints(intersectionPoint, previousLine.EndPoint);
                    var distanceToNextLineStart = MathUtilities.GetDistanceBetweenPoints(intersectionPoint, nextLine.StartPoint);
                    // Threshold in board units for accepting an extended intersection; farther
                    // points leave the default endpoints unchanged.
                    const int minClosinessThresholdInNm = 100;

                    var pointIsCloserToPreviousLineEndThanStart =
                        distanceToPreviousLineEnd < MathUtilities.GetDistanceBetweenPoints(intersectionPoint, previousLine.StartPoint);

                    var pointIsCloserToNextLineStartThanEnd =
                        distanceToNextLineStart < MathUtilities.GetDistanceBetweenPoints(intersectionPoint, nextLine.EndPoint);

                    var pointIsCloseButNotInPreviousLineSegment = pointIsOnPreviousLine &&
                                                                   pointIsCloserToNextLineStartThanEnd;

                    var pointIsCloseButNotInNextLineSegment = pointIsOnNextLine &&
                                                               pointIsCloserToPreviousLineEndThanStart;

                    if (pointIsCloseButNotInPreviousLineSegment ||
                        pointIsCloseButNotInNextLineSegment ||
                        pointIsCloserToPreviousLineEndThanStart &&
                        pointIsCloserToNextLineStartThanEnd)
                    {

                        if (distanceToPreviousLineEnd < minClosinessThresholdInNm && distanceToNextLineStart < minClosinessThresholdInNm)
                        {
                            previousPoint = nextPoint = intersectionPoint.ToPoint();
                            MechatronicAddin.ErrorHandlingService.Logger.Trace(
                                $"Shape line segments are close but not intersected, using intersection point (X:{previousPoint.Value.X} Y:{previousPoint.Value.Y})");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts a closed contour one shape at a time, linking them. startPoint is where the
        /// contour began and finalPoint where the last shape ended. Each shape gets finalPoint as
        /// its start, and the last shape also gets startPoint as its end, so the outline closes.
        /// Neighbors wrap around. If the last shape is a polyline, the contour start is preset to
        /// its join with the first shape. Any failed insert throws and aborts the enclosing sketch
        /// action.
        /// </summary>
        public static void InsertClosedContourShape(ComplexShape complexShape, SketchManager sketchManager,
            ref bool skippedGraphics, int z = 0, List<SketchSegment> insertedEntities = null)
        {
            Point? startPoint = null;
            Point? finalPoint = null;
            var z0 = PcbToSw(z);

            using (new ScopesLogger(MechatronicAddin.ErrorHandlingService))
            {
                var validShapes = complexShape.Shapes;
                var shapesCount = validShapes.Count();
                for (var index = 0; index < shapesCount; index++)
                {
                    var geometricShape = validShapes[index];

                    GeometricShape previousShape = null;
                    GeometricShape nextShape = null;
                    if (shapesCount > 1)
                    {
                        // With shapes A, B, C, A gets C as previous and B as next, and C gets B as
                        // previous and A as next. Shapes are compared by reference.
                        nextShape = geometricShape == validShapes.Last() ? validShapes.First() : validShapes[index + 1];
                        previousShape = geometricShape == validShapes.First() ? validShapes.Last() : validShapes[index - 1];
                    }

                    // The preset happens only before the first insertion, so the closing segment
                    // of the last polyline ends exactly where the first shape starts.
                    if (!startPoint.HasValue && previousShape != null && previousShape.ShapeType == GeometricShapeType.Polyline)
                    {
                        var previousPolyline = previousShape as PolylineShape;
                        if (previousPolyline.Points.Any())
                        {
                            if (geometricShape.ShapeType == GeometricShapeType.Polyline)
                            {
                                GetClosestPointsForPolylines(
                                    previousPolyline,
                                    (PolylineShape)geometricShape,
                                    out _,
                                    out var p);
                                startPoint = finalPoint = p;
                            }
                            else
                            {
                                startPoint = finalPoint = previousPolyline.GetEndPoint().ToPoint();
                            }
                        }
                    }

                    // The start handed to each helper is where the previous shape actually ended;
                    // a helper may move it and report its real start back through the same ref.
                    var overridePreviousPoint = finalPoint;
                    Point? overrideNextPoint = null;
                    if (geometricShape == validShapes.Last())
                    {
                        // Only the last shape is pinned to an end point, namely the contour's
                        // start, which closes the loop.
                        overrideNextPoint = startPoint;
                    }

                    bool result;
                    switch (geometricShape.ShapeType)
                    {
                        case GeometricShapeType.Polyline:
                            result = InsertPolylineIntoActiveSketch((PolylineShape) geometricShape, nextShape, z0, sketchManager,
                                ref overridePreviousPoint, ref overrideNextPoint, shapesCount == 1, ref skippedGraphics, insertedEntities);
                            break;
                        case GeometricShapeType.Parabola:
                            result = InsertParabolaIntoActiveSketch((ParabolaShape) geometricShape, nextShape, z0,
                                sketchManager, ref overridePreviousPoint, ref overrideNextPoint, insertedEntities);
                            break;
                        case GeometricShapeType.Circle:
                            result = InsertCircleIntoActiveSketch((CircleShape) geometricShape, z0,
                                sketchManager, insertedEntities);
                            break;
                        case GeometricShapeType.Arc:
                            result = InsertArcIntoActiveSketch((ArcShape) geometricShape, nextShape, z0, sketchManager,
                                ref overridePreviousPoint, ref overrideNextPoint, ref skippedGraphics, insertedEntities);
                            break;
                        case GeometricShapeType.Ellipse:
                            result = InsertEllipseIntoActiveSketch((EllipseShape) geometricShape, z0,
                                sketchManager, insertedEntities);
                            break;
                        case GeometricShapeType.EllipticalArc:
                            result = InsertEllipticalArcIntoActiveSketch((EllipticalArcShape) geometricShape, nextShape, z0,
                                sketchManager, ref overridePreviousPoint, ref overrideNextPoint, insertedEntities);
                            break;
                        case GeometricShapeType.BSpline:
                            // Splines are not given insertedEntities, so they get no merge
                            // relations and play no part in the returned minimum UID.
                            result = InsertBSplineIntoActiveSketch_EquationBased((BSplineShape) geometricShape, nextShape, z0,
                                sketchManager, ref overridePreviousPoint, ref overrideNextPoint);
                            break;
                        default:
                            throw new InformationMessageException("Cannot build sketch from unsupported shape type");
                    }

                    if (!result)
                    {
                        throw new InformationMessageException("Cannot create shape from data");
                    }

                    // The actual end of this shape becomes the start of the next; after the first
                    // shape, its actual start is kept as the contour start.
                    finalPoint = overrideNextPoint;
                    if (geometricShape == validShapes.First())
                        startPoint = overridePreviousPoint;
                }
            }
        }

        /// <summary>
        /// Converts board units to sketch units and drops Z.
        /// </summary>
        public static Point ToPoint(this BoardPoint pt) =>
            new Point(PcbToSw(pt.X), PcbToSw(pt.Y));

        /// <summary>
        /// SketchPoint coordinates are already in sketch units, so no conversion is applied.
        /// </summary>
        private static Point ToPoint(this SketchPoint pt) =>
            new Point(pt.X, pt.Y);

        /// <summary>
        /// Draws a polyline as lines. startPoint, when given, replaces the polyline's own first
        /// point; finalPoint, when given, is the point to close on; both return the points actually
        /// reached. With no points nothing is drawn; with one point only a bridging line between
        /// given start and final is drawn. When the next shape is a polyline, the last point moves
        /// to their join and a bridging point is added if needed. Lines shorter than CloseEpsilon
        /// are skipped and set skippedGraphics.
        /// </summary>
        private static bool InsertPolylineIntoActiveSketch(PolylineShape polyline, GeometricShape nextShape, double z,
            SketchManager sketchManager, ref Point? startPoint, ref Point? finalPoint, bool forceClose, ref bool skippedGraphics, List<SketchSegment> entities = null)
        {
            MechatronicAddin.ErrorHandlingService.Logger.Trace("Inserting polyline");

            // double check on closed polyline
            var shouldClose = forceClose || finalPoint.HasValue;

            var polylinePointCount = polyline.Points.Length;
            var arrayOfPolylinePoints = polyline.Points.ToList();

            SketchSegment creationSegment = null;

            if (polylinePointCount < 1)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Polyline for sketch has no points");
                return true;
            }

            if (polylinePointCount == 1)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Polyline for sketch has only one point");
                if (!startPoint.HasValue)
                {
                    startPoint = finalPoint = arrayOfPolylinePoints.First().ToPoint();
                }
                else if (finalPoint.HasValue)
                {
                    var geometryString =
                        $"(X:{startPoint.Value.X} Y:{startPoint.Value.Y}) - (X:{finalPoint.Value.X} Y:{finalPoint.Value.Y})";
                    MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding line " + geometryString);
                    creationSegment =
                        sketchManager.CreateLine(startPoint.Value.X, startPoint.Value.Y, z, finalPoint.Value.X,
                            finalPoint.Value.Y, z);

                    if (creationSegment == null)
                    {
                        MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot create line for sketch {geometryString}");
                        return false;
                    }
                }
                else
                {
                    finalPoint = startPoint;
                }

                return true;
            }

            var numInserted = 0;
            Point? realPreviousPoint = null;

            if (nextShape != null && nextShape.ShapeType == GeometricShapeType.Polyline)
            {
                GetClosestPointsForPolylines(polyline, (PolylineShape) nextShape, out var finalIntersectionPoint, out var nextShapeNewStartPoint);

                if (nextShapeNewStartPoint.HasValue)
                {
                    arrayOfPolylinePoints[polylinePointCount - 1] =
                        new BoardPoint(SwToPcb(finalIntersectionPoint.Value.X), SwToPcb(finalIntersectionPoint.Value.Y),
                            0);
                }

                // GetClosestPointsForPolylines assigns both outputs in every branch, so
                // nextShapeNewStartPoint has a value here.
                if (!TooClose(arrayOfPolylinePoints[polylinePointCount - 1].ToPoint(), nextShapeNewStartPoint.Value))
                {
                    // Need an additional segment
                    arrayOfPolylinePoints.Add(new BoardPoint(SwToPcb(nextShapeNewStartPoint.Value.X),
                        SwToPcb(nextShapeNewStartPoint.Value.Y), 0));
                    polylinePointCount++;
                    MechatronicAddin.ErrorHandlingService.Logger.Trace(
                        "Additional segment to next polyline for sketch will be added");
                }
            }

            for (var i = 0; i < polylinePointCount; i++)
            {
                Point? workPoint = arrayOfPolylinePoints[i].ToPoint();
                // The first point is not drawn; it only marks where the first line begins. A start
                // supplied by the previous shape takes its place, so the contour stays connected.
                if (i == 0)
                {
                    if (!startPoint.HasValue)
                    {
                        startPoint = workPoint;
                    }

                    realPreviousPoint = startPoint;
                }
                else
                {
                    var makeExtraSegment = false;
                    if (shouldClose)
                    {
                        // For a closing polyline of more than three points whose second-to-last
                        // point already sits on the contour start, closing happens one point
                        // early. For points A, B, C, A, D, the closing line is drawn at index 3, D
                        // is never drawn, and skippedGraphics is set.
                        var skipEndPoint = polylinePointCount > 3 && i == polylinePointCount - 2 &&
                            TooClose(arrayOfPolylinePoints[polylinePointCount - 2].ToPoint(), startPoint.Value,
                                 SwSketchFactory.CloseEpsilon);
                        if (skipEndPoint)
                        {
                            skippedGraphics = true;
                        }

                        if (i == polylinePointCount - 1 || skipEndPoint)
                        {
                            makeExtraSegment = true;
                        }
                    }

                    if (makeExtraSegment)
                    {
                        // The closing line ends at the requested final point if one was given,
                        // otherwise at the contour start.
                        if (finalPoint.HasValue)
                        {
                            workPoint = finalPoint.Value;
                        }
                        else
                        {
                            workPoint = startPoint.Value;
                        }
                    }

                    if (!TooClose(realPreviousPoint.Value, workPoint.Value))
                    {
                        var currX = realPreviousPoint.Value.X;
                        var currY = realPreviousPoint.Value.Y;
                        var workX = workPoint.Value.X;
                        var workY = workPoint.Value.Y;

                        var geometryString =
                            $"(X:{currX} Y:{currY}) - (X:{workX} Y:{workY})";
                        MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding line " + geometryString);
                        creationSegment = sketchManager.CreateLine(currX, currY, z, workX, workY, z);
                        if (creationSegment == null)
                        {
                            MechatronicAddin.ErrorHandlingService.Logger.Warn(
                                $"Cannot create line for sketch {geometryString}");

                            // A failed intermediate line is skipped and the next line starts from
                            // the same point. A failed closing line returns false, which makes
                            // InsertClosedContourShape throw.
                            if (!makeExtraSegment)
                                continue;
                            return false;
                        }

                        numInserted++;
                        if (numInserted == 1)
                        {
                            // The contour start is taken from the first line SolidWorks actually
                            // created, so later closing lands on the real point.
                            startPoint = creationSegment.GetStartPoint().ToPoint();
                        }
                        // The next line starts where SolidWorks placed this line's end, not at the
                        // requested point.
                        realPreviousPoint = creationSegment.GetEndPoint().ToPoint();

                        entities?.Add(creationSegment);

                        if (!makeExtraSegment)
                            continue;
                        // After the closing line, any remaining points are ignored.
                        break;
                    }

                    skippedGraphics = true;
                    MechatronicAddin.ErrorHandlingService.Logger.Trace($"Polyline segment is skipped, points are too close: (X:{realPreviousPoint.Value.X} Y:{realPreviousPoint.Value.Y}) and (X:{workPoint.Value.X} Y:{workPoint.Value.Y})");
                }
            }

            if (creationSegment != null)
            {
                finalPoint = realPreviousPoint;
            }
            else
            {
                finalPoint = startPoint;
            }

            return true;
        }

        /// <summary>
        /// Checks each axis separately with a strict less-than. With the default tolerance, (0,0)
        /// and (5e-8, 2e-8) are too close, while (0,0) and (2e-7, 0) are not.
        /// </summary>
        private static bool TooClose(Point p1, Point p2, double tolerance = CloseEpsilon)
        {
            var xDistance = Math.Abs(p1.X - p2.X);
            var yDistance = Math.Abs(p1.Y - p2.Y);
            return xDistance < tolerance && yDistance < tolerance;
        }

        /// <summary>
        /// Draws lines from startPoint through the converted points and advances startPoint to the
        /// end of each created line. The last point is replaced by trueLastPoint when one is given,
        /// and it is drawn even if very short. An intermediate point closer than CloseEpsilon is
        /// not drawn, but the next line starts from it. The first failed line returns false.
        /// </summary>
        private static bool InsertPolylineIntoActiveSketch3(IEnumerable<Point> points, int z, SketchManager sketchManager,
            ref Point startPoint, Point? trueLastPoint, List<SketchSegment> insertedEntities)
        {
            var realZ = z;
            Point previousPoint = startPoint;

            var pointsCount = points.Count();
            var inserted = 1;
            foreach (var wpfPoint in points)
            {
                var point = WpfToSWCopper(wpfPoint);

                var last = inserted == pointsCount;

                if(inserted == pointsCount && trueLastPoint.HasValue)
                {
                    point = trueLastPoint.Value;
                }

                if (!last && TooClose(previousPoint, point))
                {
                    previousPoint = point;
                    inserted++;
                    continue;
                }

                var geometryString = $"(X:{previousPoint.X} Y:{previousPoint.Y}) - (X:{point.X} Y:{point.Y})";
                MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding line for sketch " + geometryString);
                var creationSegment = sketchManager.CreateLine(previousPoint.X, previousPoint.Y, realZ, point.X, point.Y, realZ);
                if (creationSegment == null)
                {
                    MechatronicAddin.ErrorHandlingService.Logger.Warn($"Cannot create line for sketch {geometryString}");
                    return false;
                }

                startPoint = creationSegment.GetEndPoint().ToPoint();
                insertedEntities?.Add(creationSegment);

                previousPoint = point;
                inserted++;
            }
            return true;
        }

        /// <summary>
        /// Plain distance between two 2D points, delegated to GetLineLength.
        /// </summary>
        private static double Distance(double x1, double y1, double x2, double y2)
        {
            return SwMathExtenstions.GetLineLength(x1, y1, x2, y2);
        }

        /// <summary>
        /// If the next shape is a polyline with points, the final point is replaced by that
        /// polyline's start, even when the caller had already set a final point, so curves end
        /// exactly where the next polyline begins.
        /// </summary>
        private static void UpdateFinalPointByNextGeometricShape(ref Point? finalPoint, GeometricShape nextShape)
        {
            if (nextShape != null && nextShape.ShapeType == GeometricShapeType.Polyline)
            {
                var nextPolyline = nextShape as PolylineShape;
                if (nextPolyline.Points.Any())
                {
                    finalPoint = nextPolyline.GetStartPoint().ToPoint();
                }
            }
        }

        /// <summary>
        /// Draws an arc between the linked start and final points, which default to the arc's own
        /// endpoints. An arc whose ends are within 1e-6 and whose walk angle is at most 180 degrees
        /// is skipped and sets skippedGraphics, while a near-full arc with close ends is still
        /// drawn. The center is recomputed from the adjusted endpoints and the radius, so the arc
        /// passes through both points. On success the created segment's ends are returned.
        /// </summary>
        private static bool InsertArcIntoActiveSketch(ArcShape arc, GeometricShape nextShape, double z,
            SketchManager sketchManager, ref Point? startPoint, ref Point? finalPoint, ref bool skippedGraphics, List<SketchSegment> entities = null)
        {
            if (!startPoint.HasValue)
            {
                startPoint = arc.GetStartPoint().ToPoint();
            }
            if (!finalPoint.HasValue)
            {
                finalPoint = arc.GetEndPoint().ToPoint();
            }
            if (TooClose(startPoint.Value, finalPoint.Value, 0.000001D) && Math.Abs(arc.WalkAngle) <= 180)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn($"Skipped arc for sketch: arc start/end points are too close: (X:{startPoint.Value.X} Y:{startPoint.Value.Y}) and (X:{finalPoint.Value.X} Y:{finalPoint.Value.Y})");
                finalPoint = startPoint;
                skippedGraphics = true;
                return true;
            }

            UpdateFinalPointByNextGeometricShape(ref finalPoint, nextShape);
            var currX = startPoint.Value.X;
            var currY = startPoint.Value.Y;
            var workX = finalPoint.Value.X;
            var workY = finalPoint.Value.Y;

            // The large-arc flag comes from the arc's original board geometry, so adjusted
            // endpoints keep the same side of the chord.
            var largeArc = GetIsLargeArc(arc.StartPoint, arc.EndPoint, arc.Center, arc.Clockwise);
            ComputeArcCenter(currX, currY, workX, workY, PcbToSw(arc.Radius), largeArc, arc.Clockwise,
                out var optimizedCenterX, out var optimizedCenterY);

            var geometryString =
                $"(X:{currX} Y:{currY}) - (X:{workX} Y:{workY}, Clockwise:{arc.Clockwise})";
            MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding arc "  + geometryString);
            var creationSegment = sketchManager.CreateArc(
                optimizedCenterX, optimizedCenterY, z, currX, currY, z,
                workX, workY, z, arc.Clockwise ? (short)-1 : (short)1);

            if (creationSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert arc "  + geometryString);
            }
            else
            {
                entities?.Add(creationSegment);
            }

            if (creationSegment != null)
            {
                startPoint = creationSegment.GetStartPoint().ToPoint();
                finalPoint = creationSegment.GetEndPoint().ToPoint();
            }

            return creationSegment != null;
        }

        /// <summary>
        /// Finds the center of a circular arc through p1 and p2 with radius from arc.Size.Height.
        /// The center is the chord midpoint shifted along the chord normal by sqrt(r² - c²/4), with
        /// the sign flipped when counterclockwise XOR IsLargeArc. For p1 (0,0), p2 (2,0), r = √2
        /// and a clockwise small arc, the shift is 1 and the center is (1,1). A radius below half
        /// the chord gives no shift, so the center is the midpoint.
        /// </summary>
        private static void GetParamsForSimpleArc(
            ArcSegment arc,
            Point startPoint,
            Point? trueLastPoint,
            out Point center, out Point p1, out Point p2, out bool cw)
        {
            p1 = startPoint;
            // A forced last point replaces the arc's own end so the figure closes exactly on its
            // start.
            p2 = trueLastPoint.HasValue
                ? trueLastPoint.Value
                : WpfToSWCopper(arc.Point);
            var r = SwUnitConverter.PcbToSwD(arc.Size.Height);

            var c = Distance(p2.X, p2.Y, p1.X, p1.Y);
            var m = new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2);
            var l = 0d;
            if (r >= c / 2)
                l = Math.Sqrt(r * r - c * c / 4);
            if ((arc.SweepDirection == SweepDirection.Counterclockwise) ^ arc.IsLargeArc)
                l = -l;
            center = new Point(m.X + l * (p1.Y - p2.Y) / c, m.Y + l * (p2.X - p1.X) / c);

            cw = (arc.SweepDirection == SweepDirection.Clockwise);
        }

        /// <summary>
        /// Creates the arc from GetParamsForSimpleArc and advances startPoint to its end. The arc
        /// is not added to any entity list, so it gets no merge relations.
        /// </summary>
        private static bool InsertSimpleArcIntoActiveSketch3(ArcSegment arc, int z, SketchManager sketchManager, ref Point startPoint, Point? trueLastPoint)
        {
            GetParamsForSimpleArc(arc, startPoint, trueLastPoint, out var center, out var p1, out var p2, out var cw);

            var direction = (short) (cw ? 1 : -1);
            var realZ = z;

            var creationSegment =
                sketchManager.CreateArc(center.X, center.Y, realZ, p1.X, p1.Y, realZ, p2.X, p2.Y, realZ, direction);
            if (creationSegment != null)
                startPoint = creationSegment.GetEndPoint().ToPoint();
            return creationSegment != null;
        }

        /// <summary>
        /// A circle is closed by itself, so it neither uses nor changes the linked start and final
        /// points; r is already the radius.
        /// </summary>
        private static bool InsertCircleIntoActiveSketch(CircleShape circle, double z, SketchManager sketchManager, List<SketchSegment> entities = null)
        {
            var cx = PcbToSw(circle.Center.X);
            var cy = PcbToSw(circle.Center.Y);
            var r = PcbToSw(circle.Diameter / 2);

            var geometryString = $"Adding circle (CenterX:{cx}, CenterY:{cy}, Diam:{r})";

            MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding circle " + geometryString);
            var creationSegment = sketchManager.CreateCircleByRadius(cx, cy, z, r);
            if (creationSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert circle " + geometryString);
            }
            else
            {
                entities?.Add(creationSegment);
            }
            return creationSegment != null;
        }

        /// <summary>
        /// Center and radius are in sketch units already; only success or failure is reported.
        /// </summary>
        static bool InsertCircleIntoActiveSketch3(Point center, double radius, int z, SketchManager sketchManager)
        {
            return sketchManager.CreateCircleByRadius(center.X, center.Y, z, radius) != null;
        }

        /// <summary>
        /// Draws a parabola between the linked start and final points, snapping the end to a
        /// following polyline. A focus recomputed by ResolveFocus is passed to CreateParabola.
        /// Inconsistent parameters throw rather than return false, so the whole contour insert
        /// aborts. On success the created segment's ends are returned.
        /// </summary>
        private static bool InsertParabolaIntoActiveSketch(ParabolaShape parabola, GeometricShape nextShape, double z, SketchManager sketchManager, ref Point? startPoint, ref Point? finalPoint, List<SketchSegment> entities = null)
        {
            if (!startPoint.HasValue)
            {
                startPoint = parabola.StartPoint.ToPoint();
            }
            if (!finalPoint.HasValue)
            {
                finalPoint = parabola.EndPoint.ToPoint();
            }
            UpdateFinalPointByNextGeometricShape(ref finalPoint, nextShape);

            // Point coordinates in SolidWorks sketch
            var coordinatesFocus = Tuple.Create(PcbToSw(parabola.Focus.X), PcbToSw(parabola.Focus.Y));
            var coordinatesApex = Tuple.Create(PcbToSw(parabola.Apex.X), PcbToSw(parabola.Apex.Y));
            var coordinatesStart = Tuple.Create(startPoint.Value.X, startPoint.Value.Y);
            var coordinatesEnd = Tuple.Create(finalPoint.Value.X, finalPoint.Value.Y);

            // Overrides focus with a precise value based on Apex direction:
            var coordinatesFocusResolved = SwMathUtil.ResolveFocus(
                coordinatesFocus,
                coordinatesApex,
                coordinatesStart,
                coordinatesEnd);

            if (!SwMathUtil.IsParabola(coordinatesFocus, coordinatesApex, coordinatesStart, coordinatesEnd))
            {
                throw new InformationMessageException("Inconsistent parabola parameters");
            }

            var geometryString =
                $"(X:{coordinatesStart.Item1} Y:{coordinatesStart.Item2}) - (X:{coordinatesEnd.Item1} Y:{coordinatesEnd.Item2})";
            MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding parabola " + geometryString);
            var creationSegment = sketchManager.CreateParabola(
                coordinatesFocusResolved.Item1,
                coordinatesFocusResolved.Item2, z,
                coordinatesApex.Item1,
                coordinatesApex.Item2, z,
                coordinatesStart.Item1,
                coordinatesStart.Item2, z,
                coordinatesEnd.Item1,
                coordinatesEnd.Item2, z);

            if (creationSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert parabola " + geometryString);
            }
            else
            {
                entities?.Add(creationSegment);
            }
            if (creationSegment != null)
            {
                startPoint = creationSegment.GetStartPoint().ToPoint();
                finalPoint = creationSegment.GetEndPoint().ToPoint();
            }
            return creationSegment != null;
        }

        /// <summary>
        /// An ellipse is closed by itself, so it does not touch the linked start and final points.
        /// </summary>
        private static bool InsertEllipseIntoActiveSketch(EllipseShape ellipse, double z, SketchManager sketchManager, List<SketchSegment> entities = null)
        {
            var cx = PcbToSw(ellipse.Center.X);
            var cy = PcbToSw(ellipse.Center.Y);
            var amx = PcbToSw(ellipse.MajorAxisPoint.X);
            var amy = PcbToSw(ellipse.MajorAxisPoint.Y);
            var aMx = PcbToSw(ellipse.MinorAxisPoint.X);
            var aMy = PcbToSw(ellipse.MinorAxisPoint.Y);

            var geometryString = $"(CenterX:{cx}, CenterY:{cy}, MajorX:{amx}, MajorY:{amy}, MinorX:{aMx}, MinorY:{aMy})";

            MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding ellipse " + geometryString);
            var creationSegment = sketchManager.CreateEllipse(cx, cy, z, amx, amy, z, aMx, aMy, z);
            if (creationSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert ellipse " + geometryString);
            }
            else
            {
                entities?.Add(creationSegment);
            }
            return creationSegment != null;
        }
        /// <summary>
        /// Draws an elliptical arc between the linked start and final points.
        /// MakeEllipticalArcConsistent adjusts the center and axis points by ref so the ellipse
        /// fits those endpoints. Clockwise maps to direction -1, as for circular arcs. On success
        /// the created segment's ends are returned.
        /// </summary>
        private static bool InsertEllipticalArcIntoActiveSketch(EllipticalArcShape ellipse, GeometricShape nextShape, double z, SketchManager sketchManager, ref Point? startPoint, ref Point? finalPoint, List<SketchSegment> entities = null)
        {
            if (!startPoint.HasValue)
            {
                startPoint = ellipse.StartPoint.ToPoint();
            }
            if (!finalPoint.HasValue)
            {
                finalPoint = ellipse.EndPoint.ToPoint();
            }
            UpdateFinalPointByNextGeometricShape(ref finalPoint, nextShape);

            var currX = startPoint.Value.X;
            var currY = startPoint.Value.Y;
            var workX = finalPoint.Value.X;
            var workY = finalPoint.Value.Y;

            var cx = PcbToSw(ellipse.Center.X);
            var cy = PcbToSw(ellipse.Center.Y);
            var amx = PcbToSw(ellipse.MajorAxisPoint.X);
            var amy = PcbToSw(ellipse.MajorAxisPoint.Y);
            var aMx = PcbToSw(ellipse.MinorAxisPoint.X);
            var aMy = PcbToSw(ellipse.MinorAxisPoint.Y);

            SwMathUtil.MakeEllipticalArcConsistent(currX, currY, workX, workY, ref cx, ref cy, ref amx, ref amy, ref aMx, ref aMy);

            var geometryString =
                $"Adding elliptical arc (X:{currX} Y:{currY}) - (X:{workX} Y:{workY}, Clockwise:{ellipse.Clockwise}, MajorX:{amx}, MajorY:{amy}, MinorX:{aMx}, MinorY:{aMy})";
            MechatronicAddin.ErrorHandlingService.Logger.Trace("Adding elliptical arc " + geometryString);
            short direction = (short)(ellipse.Clockwise ? -1 : 1);
            var creationSegment = sketchManager.CreateEllipticalArc(cx, cy, z, amx, amy, z, aMx, aMy, z,
                currX, currY, z, workX, workY, z, direction);

            if (creationSegment == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert elliptical arc " + geometryString);
            }
            else
            {
                entities?.Add(creationSegment);
            }
            if (creationSegment != null)
            {
                startPoint = creationSegment.GetStartPoint().ToPoint();
                finalPoint = creationSegment.GetEndPoint().ToPoint();
            }
            return creationSegment != null;
        }

        /// <summary>
        /// Draws a B-spline from equation parameters. The first and last control points are
        /// replaced by the linked start and final points, and the control points are flattened into
        /// x, y, z triples, so four control points give twelve doubles. The knots are passed
        /// unchanged. After creation, every spline's handles are made editable, and start and final
        /// are read from the first and last created splines.
        /// </summary>
        private static bool InsertBSplineIntoActiveSketch_EquationBased(BSplineShape spline, GeometricShape nextShape,
            double z, SketchManager sketchManager, ref Point? startPoint, ref Point? finalPoint)
        {
            MechatronicAddin.ErrorHandlingService.Logger.Trace("Inserting bspline");

            if (!startPoint.HasValue)
            {
                startPoint = spline.StartPoint.ToPoint();
            }
            if (!finalPoint.HasValue)
            {
                finalPoint = spline.EndPoint.ToPoint();
            }
            UpdateFinalPointByNextGeometricShape(ref finalPoint, nextShape);

            var listControlPoints = new List<double>();

            for (var i = 0; i < spline.ControlPoints.Length; i++)
            {
                Point cp;
                if (i == 0)
                {
                    cp = startPoint.Value;
                }
                else if (i == spline.ControlPoints.Length - 1)
                {
                    cp = finalPoint.Value;
                }
                else
                {
                    var controlPoint = spline.ControlPoints[i];
                    cp = controlPoint.ToPoint();
                }

                listControlPoints.Add(cp.X);
                listControlPoints.Add(cp.Y);
                listControlPoints.Add(z);
            }

            var curveData = sketchManager.CreateSplineParamData();
            // Dimension 3 matches the x, y, z triples built above.
            curveData.Dimension = 3;
            curveData.Order = spline.Order;
            curveData.Periodic = (spline.Periodic) ? 1 : 0;
            curveData.ControlPointsCount = spline.ControlPoints.Length;
            var arrayOfControlPoints = listControlPoints.ToArray();
            var arrayOfKnotPoints = spline.Knots;
            curveData.SetControlPoints(arrayOfControlPoints);
            curveData.SetKnotPoints(arrayOfKnotPoints);

            var pointsCount = listControlPoints.Count;
            if (pointsCount > 0)
            {
                var currX = arrayOfControlPoints[0];
                var currY = arrayOfControlPoints[1];
                var workX = arrayOfControlPoints[pointsCount - 2];
                var workY = arrayOfControlPoints[pointsCount - 1];
                MechatronicAddin.ErrorHandlingService.Logger.Trace(
                    $"Adding spline (X:{currX} Y:{currY}) - (X:{workX} Y:{workY})");
            }

            // A null result means no spline was created and the caller will throw; an empty array
            // still counts as success and leaves start and final unchanged.
            var entities = sketchManager.CreateSplinesByEqnParams2(curveData) as object[];
            if (entities == null)
            {
                MechatronicAddin.ErrorHandlingService.Logger.Warn("Cannot insert bspline for sketch");
                return false;
            }

            foreach (var entity in entities)
            {
                EnableSketchSplineForEditing((SketchSpline) entity);
            }

            if (entities.Any())
            {
                var lastEntity = (SketchSpline)entities.Last();
                if (lastEntity.GetPointCount() > 0)
                {
                    var pointsOfLast = lastEntity.GetPoints2() as object[];
                    var finalPointLast = pointsOfLast.Last() as SketchPoint;
                    finalPoint = finalPointLast.ToPoint();
                }

                var firstEntity = (SketchSpline)entities.First();
                if (firstEntity.GetPointCount() > 0)
                {
                    var pointsOfFirst = firstEntity.GetPoints2() as object[];
                    var startPointFirst = pointsOfFirst.First() as SketchPoint;
                    startPoint = startPointFirst.ToPoint();
                }
            }
            return true;
        }

        /// <summary>
        /// Marks every handle of the spline as editable.
        /// </summary>
        private static void EnableSketchSplineForEditing(SketchSpline sketchSpline)
        {
            var handles = sketchSpline.GetSplineHandles() as object[];

            foreach (var sketchSplineHandle in handles)
            {
                ((SplineHandle)sketchSplineHandle).Editable = true;
            }
        }
    }
}
