/*
 * Applies board-side sketch changes to a SolidWorks sketch through its SketchManager; the changes
 * are arcs, two-point line segments, fillets and chamfers, all given in board units.
 * BeforeApplyChanges stores the target sketch and saves the sketch-manager, view-update and
 * sketch-inferencing settings. It then switches them for bulk insertion and opens the sketch for
 * editing. AfterApplyChanges restores the saved settings, so the two calls must bracket ApplyAdd,
 * ApplyRemove, AddFillet and AddChamfer. Board geometry is matched to existing sketch entities by
 * converting coordinates with SwUnitConverter.PcbToSw and comparing endpoints with IsCloseTo, and
 * existing sketch points are reused wherever one is found.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Mime;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Media3D;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Design;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.SmartSketches
{
    /// <summary>
    /// Holds per-run state in fields, so one instance serves a single sketch between a
    /// BeforeApplyChanges call and its matching AfterApplyChanges call.
    /// </summary>
    public class SketchChangesApplicator : ISketchChangesApplicator
    {
        private readonly IErrorHandlingService errorHandlingService;
        /// <summary>
        /// Set only by BeforeApplyChanges and read by ApplyAdd, ApplyRemove and the fillet/chamfer
        /// selection helper, so those calls fail on a null sketch if made first.
        /// </summary>
        private Sketch sketch;
        private ModelDoc2 modelDoc;
        private SketchManager sketchManager;
        private ModelView modelView;
        /// <summary>
        /// Settings saved by BeforeApplyChanges and written back by AfterApplyChanges.
        /// </summary>
        private bool addtoDB;
        /// <summary>
        /// Nullable because a document without a model view has no graphics-update flag to save; it
        /// is read back only when modelView is not null.
        /// </summary>
        private bool? graphicsUpdate;
        private bool displaywhenAdding;
        private bool oldSnapping;

        /// <summary>
        /// Capability flags: the modify-style operations are off, and ApplyModify always returns
        /// false to match.
        /// </summary>
        public bool SupportsModifyPolylines => false;

        public bool SupportsModifyArcs => false;

        public bool SupportsAddFilet => true;

        public bool SupportsAddChamfer => true;

        public SketchChangesApplicator(ModelDoc2 modelDoc, IErrorHandlingService errorHandlingService)
        {
            this.modelDoc = modelDoc;
            this.errorHandlingService = errorHandlingService;
        }

        /// <summary>
        /// Returns the first line or arc endpoint that IsCloseTo the given point, in the order the
        /// segments are enumerated. Other segment types are ignored, and null means no match.
        /// </summary>
        private SketchPoint GetSketchPoint(IEnumerable<SketchSegment> sketchSegments, Point3D point)
        {
            foreach (SketchSegment sketchSegment in sketchSegments)
            {
                // The cast makes the call bind to the SolidWorks segment-type method, which
                // returns an int code, rather than to System.Object.GetType.
                swSketchSegments_e swSketchSegment = (swSketchSegments_e)((ISketchSegment)sketchSegment).GetType();
                switch (swSketchSegment)
                {
                    case swSketchSegments_e.swSketchLINE:
                        {
                            // A segment that reports the line type but does not implement
                            // ISketchLine is skipped instead of being cast.
                            if (!(sketchSegment is ISketchLine sketchLine))
                                continue;

                            SketchPoint startPoint = sketchLine.IGetStartPoint2();
                            SketchPoint endPoint = sketchLine.IGetEndPoint2();
                            SketchPoint line = GetSketchPoint(startPoint, endPoint, point);
                            if (line == null)
                                continue;

                            return line;
                        }
                    case swSketchSegments_e.swSketchARC:
                        {
                            if (!(sketchSegment is ISketchArc sketchArc))
                                continue;

                            SketchPoint startPoint = sketchArc.IGetStartPoint2();
                            SketchPoint endPoint = sketchArc.IGetEndPoint2();
                            SketchPoint arc = GetSketchPoint(startPoint, endPoint, point);
                            if (arc != null)
                                return arc;

                            break;
                        }
                }
            }

            return null;
        }

        /// <summary>
        /// The start point is tested before the end point, so when both are close to the target the
        /// start point wins. A null endpoint is simply skipped.
        /// </summary>
        private SketchPoint GetSketchPoint(SketchPoint startPoint, SketchPoint endPoint, Point3D point)
        {
            if (startPoint != null && startPoint.IsCloseTo(point))
                return startPoint;

            if (endPoint != null && endPoint.IsCloseTo(point))
                return endPoint;

            return null;
        }

        /// <summary>
        /// Finds an existing sketch line joining the two points in either direction. Only
        /// swSketchLINE segments are compared, and the first match is returned.
        /// </summary>
        private SketchSegment GetSketchSegment(IEnumerable<SketchSegment> sketchSegments, Point3D segmentStartPoint, Point3D segmentEndPoint)
        {
            foreach (SketchSegment sketchSegment in sketchSegments)
            {
                if (((ISketchSegment)sketchSegment).GetType() != (int)swSketchSegments_e.swSketchLINE)
                    continue;

                SketchPoint startPoint = sketchSegment.GetStartPoint(false);
                SketchPoint endPoint = sketchSegment.GetEndPoint(false);
                if ((startPoint.IsCloseTo(segmentStartPoint) && endPoint.IsCloseTo(segmentEndPoint))
                    || (endPoint.IsCloseTo(segmentStartPoint) && startPoint.IsCloseTo(segmentEndPoint)))
                {
                    return sketchSegment;
                }
            }

            return null;
        }

        /// <summary>
        /// Selects the existing sketch point at the transform's corner so that the following
        /// CreateFillet or CreateChamfer acts on that corner. It returns false, leaving an empty
        /// selection, when the sketch is empty, the point is NoPoint, or no line or arc endpoint
        /// lies there.
        /// </summary>
        private bool SelectOriginPointForFilletChamfer(PointBasedTransform transform, PolylineShape line1, PolylineShape line2)
        {
            SketchManager sketchManager = modelDoc.SketchManager;

            object[] sketchSegments = sketch.GetSketchSegments();

            if (sketchSegments == null || sketchSegments.Length == 0)
                return false;

            IEnumerable<SketchSegment> segments = sketchSegments.Cast<SketchSegment>();

            BoardPoint pcbOriginPoint = transform.Point;
            if (pcbOriginPoint == BoardPoint.NoPoint)
                return false;

            // Z is 0 because matching happens in the sketch's own 2D coordinates.
            SketchPoint originPoint = GetSketchPoint(segments, new Point3D(SwUnitConverter.PcbToSw(pcbOriginPoint.X), SwUnitConverter.PcbToSw(pcbOriginPoint.Y), 0.0d));
            if (originPoint == null)
            {
                modelDoc.ClearSelection2(true);
                return false;
            }

            ModelDocExtension modelDocExtension = modelDoc.Extension;
            // The selection name is built from the second element of the point's ID array; for
            // example, an ID whose second element is 7 gives "Point7".
            string skName = $"Point{((int[])originPoint.GetID())[1]}";

            // Append is false, so this selection replaces anything selected before.
            if (!modelDocExtension.SelectByID2(skName, "SKETCHPOINT", 0, 0, 0, false, 0, null, 0))
            {
                modelDoc.ClearSelection2(true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Caches the sketch, saves current settings, switches them for fast silent insertion and
        /// enters sketch edit mode. It always returns true.
        /// </summary>
        public bool BeforeApplyChanges(object mcadSketch, List<SketchChange> sketchChanges)
        {
            sketch = (Sketch)mcadSketch;
            sketchManager = modelDoc.SketchManager;
            addtoDB = sketchManager.AddToDB;
            modelView = modelDoc.GetFirstModelView();
            // Reset so that a value saved in an earlier run is never restored for a document
            // without a view.
            graphicsUpdate = null;
            if (modelView != null)
                graphicsUpdate = modelView.EnableGraphicsUpdate;

            displaywhenAdding = sketchManager.DisplayWhenAdded;
            oldSnapping = SwHostingService.SwHostApp.GetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchInferencing);

            // AddToDB writes entities straight into the sketch, and together with inferencing
            // switched off below this keeps new entities from snapping to nearby geometry.
            // DisplayWhenAdded and graphics updates are turned off to skip redraws while entities
            // are being added.
            sketchManager.AddToDB = true;
            sketchManager.DisplayWhenAdded = false;
            if (modelView != null)
                modelView.EnableGraphicsUpdate = false;

            SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchInferencing, false);

            ((Feature)sketch).Select(false);
            // The sketch feature is selected first because EditSketch opens the selected sketch
            // for editing.
            modelDoc.EditSketch(); // Временно, чтобы пыться нормально добавлять фичи

            return true;
        }

        /// <summary>
        /// Restores exactly the values saved by BeforeApplyChanges and always returns true. It does
        /// not leave sketch edit mode.
        /// </summary>
        public bool AfterApplyChanges(object mcadSketch, List<GeometricShape> newSegments, bool changesApplicationWasFailed)
        {
            sketchManager.AddToDB = addtoDB;
            sketchManager.DisplayWhenAdded = displaywhenAdding;
            if (modelView != null)
                modelView.EnableGraphicsUpdate = graphicsUpdate.Value;

            SwHostingService.SwHostApp.SetUserPreferenceToggle((int)swUserPreferenceToggle_e.swSketchInferencing, oldSnapping);

            return true;
        }

        /// <summary>
        /// Adds one arc or one line to the cached sketch. It returns false when the sketch has no
        /// segments yet or the shape is neither an arc nor a polyline.
        /// </summary>
        public bool ApplyAdd(SketchChange sketchChange)
        {
            // Создаём линии
            object[] sketchSegments = sketch.GetSketchSegments();

            if (sketchSegments == null || sketchSegments.Length == 0)
                return false;

            IEnumerable<SketchSegment> segments = sketchSegments.Cast<SketchSegment>();

            SketchManager sketchManager = modelDoc.SketchManager;

            if (sketchChange.NewSegment.ShapeType == GeometricShapeType.Arc)
            {
                ArcShape arc = sketchChange.NewSegment as ArcShape;
                // Z keeps the Point3D default of 0.
                Point3D startPoint = new Point3D
                {
                    X = SwUnitConverter.PcbToSw(arc.StartPoint.X),
                    Y = SwUnitConverter.PcbToSw(arc.StartPoint.Y)
                };

                // An existing endpoint at this location is reused so that the new arc connects to
                // it; otherwise a free sketch point is created there.
                SketchPoint firstArcPoint = GetSketchPoint(segments, startPoint) ?? sketchManager.CreatePoint(startPoint.X, startPoint.Y, startPoint.Z);

                Point3D origin = new Point3D
                {
                    X = SwUnitConverter.PcbToSw(arc.Center.X),
                    Y = SwUnitConverter.PcbToSw(arc.Center.Y)
                };

                ArcUtils.GetArcMidPoint(arc, out var x, out var y);
                BoardPoint middlePoint = new BoardPoint((int)x, (int)y, 0);

                Point3D endPoint = new Point3D
                {
                    X = SwUnitConverter.PcbToSw(arc.EndPoint.X),
                    Y = SwUnitConverter.PcbToSw(arc.EndPoint.Y)
                };

                SketchPoint secondArcPoint = GetSketchPoint(segments, endPoint) ?? sketchManager.CreatePoint(endPoint.X, endPoint.Y, endPoint.Z);

                // The direction argument is -1 for a clockwise arc and 1 for a counter-clockwise
                // one, and the arc runs between the two resolved endpoint coordinates.
                sketchManager.CreateArc(
                    origin.X, origin.Y, origin.Z,
                    firstArcPoint.X, firstArcPoint.Y, firstArcPoint.Z,
                    secondArcPoint.X, secondArcPoint.Y, secondArcPoint.Z,
                    arc.Clockwise ? (short)-1 : (short)1);

                return true;
            }
            else if (sketchChange.NewSegment.ShapeType == GeometricShapeType.Polyline)
            {
                // Only the first two polyline points are used, so the polyline must contain at
                // least two points.
                PolylineShape polyline = sketchChange.NewSegment as PolylineShape;

                Point3D firstLinePoint = new Point3D
                {
                    X = SwUnitConverter.PcbToSw(polyline.Points[0].X),
                    Y = SwUnitConverter.PcbToSw(polyline.Points[0].Y)
                };

                Point3D secondLinePoint = new Point3D
                {
                    X = SwUnitConverter.PcbToSw(polyline.Points[1].X),
                    Y = SwUnitConverter.PcbToSw(polyline.Points[1].Y)
                };

                // An identical line in either direction is not added again. It is logged and
                // reported as success, so a repeated add is harmless.
                SketchSegment existingSegment = GetSketchSegment(segments, firstLinePoint, secondLinePoint);

                if (existingSegment != null)
                {
                    errorHandlingService.Logger.Warn($"The same sketch segment is already present: Start {polyline.Points[0]} End {polyline.Points[1]}");
                    return true;
                }

                SketchPoint p1 = GetSketchPoint(segments, firstLinePoint);
                SketchPoint p2 = GetSketchPoint(segments, secondLinePoint);

                // When only the start matches an existing point and the line is axis-aligned
                // (coordinates within 1e-6), the free end takes the matched point's coordinate so
                // the line stays exactly straight. For example, with first Y 0.02, second Y 0.02
                // and p1.Y 0.0200004, secondLinePoint.Y becomes 0.0200004.
                if (p1 != null && p2 == null)
                {
                    // Если координата начальной точки совпадает с координатой "X" или "Y" линии - разворачиваем её в ту же позицию
                    if (Math.Abs(firstLinePoint.X - secondLinePoint.X) < 0.000001)
                        secondLinePoint.X = p1.X;

                    if (Math.Abs(firstLinePoint.Y - secondLinePoint.Y) < 0.000001)
                        secondLinePoint.Y = p1.Y;
                }

                // This is the mirror case: only the end matches, so the free start point is
                // aligned to p2.
                if (p1 == null && p2 != null)
                {
                    // Если координата конечной точки совпадает с координатой "X" или "Y" линии - разворачиваем её в ту же позицию
                    if (Math.Abs(firstLinePoint.X - secondLinePoint.X) < 0.000001)
                        firstLinePoint.X = p2.X;

                    if (Math.Abs(firstLinePoint.Y - secondLinePoint.Y) < 0.000001)
                        firstLinePoint.Y = p2.Y;
                }

                // Wherever an existing point was found, its coordinates are used in place of the
                // converted ones, so the new line ends exactly on it.
                if (p1 != null)
                {
                    if (p2 != null)
                    {
                        sketchManager.CreateLine(p1.X, p1.Y, p1.Z, p2.X, p2.Y, p2.Z);
                    }
                    else
                    {
                        sketchManager.CreateLine(p1.X, p1.Y, p1.Z, secondLinePoint.X, secondLinePoint.Y, secondLinePoint.Z);
                    }
                }
                else
                {
                    if (p2 != null)
                    {
                        sketchManager.CreateLine(firstLinePoint.X, firstLinePoint.Y, firstLinePoint.Z, p2.X, p2.Y, p2.Z);
                    }
                    else
                    {
                        sketchManager.CreateLine(firstLinePoint.X, firstLinePoint.Y, firstLinePoint.Z,
                            secondLinePoint.X, secondLinePoint.Y, secondLinePoint.Z);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Always false; modify changes are not applied by this class.
        /// </summary>
        public bool ApplyModify(SketchChange sketchChange)
        {
            return false;
        }

        /// <summary>
        /// Deletes the first sketch arc or line whose endpoints match the old segment in either
        /// order; an arc must also match its centre. It returns false when nothing matches or the
        /// sketch is empty.
        /// </summary>
        public bool ApplyRemove(SketchChange sketchChange)
        {
            object[] sketchSegments = sketch.GetSketchSegments();

            if (sketchSegments == null || sketchSegments.Length == 0)
                return false;

            IEnumerable<SketchSegment> segments = sketchSegments.Cast<SketchSegment>();

            if (sketchChange.OldSegment.ShapeType == GeometricShapeType.Arc)
            {
                ArcShape arc = sketchChange.OldSegment as ArcShape;
                Point3D startPoint = new Point3D { X = SwUnitConverter.PcbToSw(arc.StartPoint.X), Y = SwUnitConverter.PcbToSw(arc.StartPoint.Y) };
                Point3D endPoint = new Point3D { X = SwUnitConverter.PcbToSw(arc.EndPoint.X), Y = SwUnitConverter.PcbToSw(arc.EndPoint.Y) };
                Point3D origin = new Point3D { X = SwUnitConverter.PcbToSw(arc.Center.X), Y = SwUnitConverter.PcbToSw(arc.Center.Y) };

                foreach (SketchSegment sketchSegment in segments.Where(s => ((ISketchSegment)s).GetType() == (int)swSketchSegments_e.swSketchARC))
                {
                    ISketchArc tempArc = sketchSegment as ISketchArc;
                    SketchPoint pt1 = tempArc.IGetStartPoint2();
                    SketchPoint pt2 = tempArc.IGetEndPoint2();
                    SketchPoint pt3 = tempArc.IGetCenterPoint2();

                    // Arcs lacking any of their three points are skipped.
                    if (pt1 != null && pt2 != null && pt3 != null)
                    {
                        bool con1 = pt1.IsCloseTo(startPoint) && pt2.IsCloseTo(endPoint);
                        bool con2 = pt1.IsCloseTo(endPoint) && pt2.IsCloseTo(startPoint);
                        bool con3 = pt3.IsCloseTo(origin);

                        if ((con1 || con2) && con3)
                        {
                            // The sketch is selected and the selection is cleared, and then only
                            // the matched segment is selected. EditDelete removes whatever is
                            // selected, so the clear before and after limits the deletion to this
                            // segment.
                            string name = ((Feature)sketch).Name;
                            modelDoc.Extension.SelectByID2(name, "SKETCH", 0, 0, 0, false, 0, null, 0);

                            modelDoc.ClearSelection2(true);
                            modelDoc.Extension.SelectByID2(sketchSegment.GetName(), "SKETCHSEGMENT", 0, 0, 0, true, 0, null, 0);
                            modelDoc.EditDelete();
                            modelDoc.ClearSelection2(true);
                            return true;
                        }
                    }
                }
            }

            // If the arc branch finds no match it falls through to here, but the shape type test
            // then fails and the method returns false.
            if (sketchChange.OldSegment.ShapeType == GeometricShapeType.Polyline)
            {
                PolylineShape line = sketchChange.OldSegment as PolylineShape;
                BoardPoint firstLinePoint = line.Points[0];
                BoardPoint secondLinePoint = line.Points[1];

                // Only straight lines are candidates for a polyline removal.
                IEnumerable<SketchSegment> sketchSegmentsForTune = segments.Where(s => ((ISketchSegment)s).GetType() == (int)swSketchSegments_e.swSketchLINE);
                foreach (SketchSegment sketchSegment in sketchSegmentsForTune)
                {
                    SketchPoint pt1 = sketchSegment.GetStartPoint(false);
                    SketchPoint pt2 = sketchSegment.GetEndPoint(false);

                    if (pt1 == null || pt2 == null)
                        continue;

                    Point3D start = new Point3D { X = SwUnitConverter.PcbToSw(firstLinePoint.X), Y = SwUnitConverter.PcbToSw(firstLinePoint.Y) };
                    Point3D end = new Point3D { X = SwUnitConverter.PcbToSw(secondLinePoint.X), Y = SwUnitConverter.PcbToSw(secondLinePoint.Y) };

                    if ((pt1.IsCloseTo(start) && pt2.IsCloseTo(end)) || (pt1.IsCloseTo(end) && pt2.IsCloseTo(start)))
                    {
                        string name = ((Feature)sketch).Name;
                        modelDoc.Extension.SelectByID2(name, "SKETCH", 0, 0, 0, false, 0, null, 0);
                        modelDoc.ClearSelection2(true);
                        modelDoc.Extension.SelectByID2(sketchSegment.GetName(), "SKETCHSEGMENT", 0, 0, 0, true, 0, null, 0);
                        modelDoc.EditDelete();
                        modelDoc.ClearSelection2(true);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Activates this document by its path, making it the active SolidWorks document.
        /// </summary>
        public bool PrepareToEditSketchPart(object part)
        {
            string path = modelDoc.GetPathName();
            SwHostingService.SwHostApp.ActivateDoc(path, false);
            return true;
        }

        /// <summary>
        /// Closes this document by its path, so modelDoc must not be used for edits after this
        /// call.
        /// </summary>
        public bool FinishPartEdit(object part)
        {
            string path = modelDoc.GetPathName();
            SwHostingService.SwHostApp.CloseDoc(path);
            return true;
        }

        /// <summary>
        /// Needs BeforeApplyChanges to have run, because it uses the cached sketch and
        /// sketchManager. The radius is converted to sketch units, the corner is kept constrained
        /// with geometry preserved, and the method returns true only when SolidWorks returns a
        /// fillet segment.
        /// </summary>
        public bool AddFillet(FiletTransform filetTransform, PolylineShape line1, PolylineShape line2)
        {
            if (!SelectOriginPointForFilletChamfer(filetTransform, line1, line2))
                return false;

            // Создаём закругление
            SketchSegment sketchSegment = sketchManager.CreateFillet(SwUnitConverter.PcbToSw(filetTransform.Radius), (int)swConstrainedCornerAction_e.swConstrainedCornerKeepGeometry);
            modelDoc.ClearSelection2(true);
            return sketchSegment != null;
        }

        /// <summary>
        /// Builds a distance-distance chamfer with the same converted distance on both sides of the
        /// selected corner. It returns true only when a segment is created.
        /// </summary>
        public bool AddChamfer(ChamferTransform chamferTransform, PolylineShape line1, PolylineShape line2)
        {
            if (!SelectOriginPointForFilletChamfer(chamferTransform, line1, line2))
                return false;

            // Создаём фаску
            SketchSegment sketchSegment = sketchManager.CreateChamfer((int)swSketchChamferType_e.swSketchChamfer_DistanceDistance, SwUnitConverter.PcbToSw(chamferTransform.Distance), SwUnitConverter.PcbToSw(chamferTransform.Distance));
            modelDoc.ClearSelection2(true);
            return sketchSegment != null;
        }

        /// <summary>
        /// Deletes a feature by name after a rebuild, selecting it as a BODYFEATURE. It returns
        /// false when selection fails or when any exception is thrown, for example if the argument
        /// is not a Feature.
        /// </summary>
        public bool DeleteFeature(object feature)
        {
            try
            {
                Feature ft = (Feature)feature;
                modelDoc.ClearSelection2(true);
                // The model is rebuilt before selecting, and the selection is cleared first so
                // that only this feature is deleted.
                modelDoc.EditRebuild3();
                if (!modelDoc.Extension.SelectByID2(ft.Name, "BODYFEATURE", 0, 0, 0, false, 0, null, 0))
                {
                    modelDoc.ClearSelection2(true);
                    return false;
                }

                modelDoc.EditDelete();
                modelDoc.ClearSelection2(true);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
