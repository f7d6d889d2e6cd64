/*
 * Prepares a path for curve fitting and holds the state of one fit in progress. LoadPath copies
 * the source's closed flag into a fresh CurvePath, adds it to a private FitContext and resets the
 * fit state. It then walks the source items to gather their points, joining neighbouring items so
 * the outline has no gaps, and stores the GeometryHelper2.Validate result on those points as
 * Converged. StartFit and SetFitEndpoints record the current anchor and output, and whichever of
 * them runs first after LoadPath sets the pivot, the pending flag and the first segments.
 * BuildLeftSegments and BuildRightSegments write into the curve arrays that StartFit supplied, so
 * they must follow it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BezierFitter
{
    
    /// <summary>
    /// Passed to GeometryHelper2.AreClose when joining items; endpoints it reports as close count
    /// as already joined, so no extra point or connector is added.
    /// </summary>
    private const float Tolerance = 0.1f;

    private readonly CurveSettings settings;
    private readonly FitContext scratch;
    private CurvePath path;
    private IPathItem output;
    /// <summary>
    /// Holds either the start PointPath from SetFitEndpoints or the last BezierSegment from
    /// StartFit, which is why it is typed as object.
    /// </summary>
    private object anchor;
    /// <summary>
    /// Cleared by LoadPath. The first StartFit or SetFitEndpoints after that sets it, and the
    /// fields that call fills stay fixed until the next LoadPath.
    /// </summary>
    private bool started;
    private bool hasResult;
    private bool pending;
    private PointPath pivot;
    private BezierSegment[] inputs;
    private BezierSegment[] outputs;
    private CurveGeometry[] leftCurves;
    private CurveGeometry[] rightCurves;
    private bool busy;
    private bool converged;
    private int phase;
    
    /// <summary>
    /// Works on a clone of the context's tension, clears its dashes and sets its width to the
    /// stroke width, using 1 as the floor.
    /// </summary>
    internal BezierFitter(FitContext context, CurveSettings settings)
    {
        this.settings = settings;
        this.scratch = new FitContext();
        Scratch().Tension(context.Tension().Clone());
        Scratch().Tension().DashBuilder(DashedStrokeBuilder.EmptyDashes);
        CurveTension tension = Scratch().Tension();
        float width;
        if (Settings().StrokeWidth() > 1f)
        {
            width = Settings().StrokeWidth();
        }
        else
        {
            width = 1f;
        }
        tension.SetWidth(width);
        // Only non-solid styles get a dash pattern, taken from the context and rescaled by the old
        // width over the new one.
        if (Scratch().Tension().LineStyle() != DashStyle.Solid)
        {
            Scratch().Tension().SetDashPattern(ScaleDashes(context.Tension().DashPattern(), context.Tension().Width(), Scratch().Tension().Width()));
        }
    }
    
    /// <summary>
    /// Starts a new fit. CollectPoints may insert connector items into source and add points to its
    /// PointPath items, so the caller's path is changed in place.
    /// </summary>
    internal void LoadPath(CurvePath source)
    {
        path = new CurvePath();
        Path().IsClosed(source.IsClosed());
        this.Busy(source.IsClosed());
        ((ElementContainer) Scratch()).Add((IPathItem) Path());
        output = null;
        anchor = null;
        pivot = null;
        started = false;
        this.Phase(0);
        ArrayList points = CollectPoints(source);
        converged = GeometryHelper2.Validate(points);
    }

    /// <summary>
    /// Needs leftCurves from StartFit. Slot i gets segment i's three points, and slots past the end
    /// get a degenerate curve at the last end point, or at PointF.Empty when segments is empty.
    /// Example: with 3 slots and 2 segments, slot 2 collapses onto segments[1].Point3().
    /// </summary>
    internal void BuildLeftSegments(BezierSegment[] segments)
    {
        PointF lastPoint = PointF.Empty;
        for (int index = 0; index < this.leftCurves.Length; index++)
        {
            if (segments.Length <= index)
            {
                this.leftCurves[index].Bezier(new CubicBezier(lastPoint, lastPoint, lastPoint));
            }
            else
            {
                this.leftCurves[index].Bezier(new CubicBezier(segments[index].Point1(), segments[index].Point2(), segments[index].Point3()));
                lastPoint = segments[index].Point3();
            }
        }

        // In phase 2 these segments also replace Outputs, unless SetFitEndpoints started the fit.
        if (Phase() == 2 && !Pending())
        {
            this.outputs = segments;
        }
    }

    /// <summary>
    /// Fills slots like BuildLeftSegments but in reverse order, into the rightCurves fixed by the
    /// first StartFit. With 3 slots and 2 segments, segments[0] goes to slot 2, segments[1] goes to
    /// slot 1, and slot 0 collapses onto segments[1].Point3().
    /// </summary>
    internal void BuildRightSegments(BezierSegment[] segments)
    {
        PointF lastPoint = PointF.Empty;
        for (int index = 0; index < this.rightCurves.Length; index++)
        {
            if (segments.Length <= index)
            {
                this.rightCurves[this.rightCurves.Length - 1 - index].Bezier(new CubicBezier(lastPoint, lastPoint, lastPoint));
            }
            else
            {
                this.rightCurves[this.rightCurves.Length - 1 - index].Bezier(new CubicBezier(segments[index].Point1(), segments[index].Point2(), segments[index].Point3()));
                lastPoint = segments[index].Point3();
            }
        }
    }
    
    /// <summary>
    /// Records a point-path result. Output and anchor are always replaced and HasResult is set, but
    /// pivot and pending are set only if this call starts the fit.
    /// </summary>
    internal void SetFitEndpoints(PointPath start, PointPath end)
    {
        output = end;
        anchor = start;
        hasResult = true;
        if (started)
        {
            return;
        }
        started = true;
        pivot = start;
        pending = true;
    }

    /// <summary>
    /// Records a segment step, so segments must be non-empty because its last element becomes the
    /// anchor. The first call of a fit also fixes outputs and rightCurves and clears pending, while
    /// later calls replace only inputs, leftCurves and output; HasResult is cleared.
    /// </summary>
    internal void StartFit(BezierSegment[] segments, CurveGeometry[] curves, CurveGeometry result)
    {
        anchor = segments[segments.Length - 1];
        inputs = segments;
        leftCurves = curves;
        if (!started)
        {
            started = true;
            pending = false;
            outputs = segments;
            rightCurves = curves;
        }

        output = result;
        hasResult = false;
    }

    /// <summary>
    /// Visits items in order, adding each PointPath's points and each curve's start and end, and
    /// joins each item to the one before it. In a closed path with more than one item, the first
    /// item is joined to the last.
    /// </summary>
    private static ArrayList CollectPoints(CurvePath source)
    {
        ArrayList points = new ArrayList();
        bool previousIsPointPath = false;
        IPathItem previous = null;
        int index = 0;
        while (index < ((ElementContainer) source).Count())
        {
            IPathItem item = ((ElementContainer) source).GetItem(index);
            if (item is PointPath)
            {
                AddPointPath((PointPath) item, source, index, points, previous, previousIsPointPath);
                previousIsPointPath = true;
            }
            else if (item is CurveGeometry)
            {
                // A connector inserted at index shifts the curve to index + 1, so the extra step
                // moves past the curve and neither item is visited again.
                bool inserted = AddCurve((CurveGeometry) item, source, index, points, previous, previousIsPointPath);
                if (inserted)
                {
                    index++;
                }
                previousIsPointPath = false;
            }

            previous = item;
            index++;
        }

        return points;
    }
    
    /// <summary>
    /// Returns true only when a connector PointPath was inserted into source ahead of the curve.
    /// </summary>
    private static bool AddCurve(CurveGeometry curve, CurvePath source, int index, ArrayList points, IPathItem previous, bool previousIsPointPath)
    {
        points.Add(curve.Bezier().StartPoint());
        points.Add(curve.Bezier().EndPoint());
        if (previous != null)
        {
            return Connect((IPathItem) curve, previous, false, previousIsPointPath, source, index);
        }

        // With a single item or an open path there is nothing before the first item to join to.
        if (((ElementContainer) source).Count() == 1 || !source.IsClosed())
        {
            return false;
        }

        IPathItem last = ((ElementContainer) source).GetItem(((ElementContainer) source).Count() - 1);
        return Connect((IPathItem) curve, last, false, last is PointPath, source, index);
    }
    
    private static void AddPointPath(PointPath pointPath, CurvePath source, int index, ArrayList points, IPathItem previous, bool previousIsPointPath)
    {
        // The points are copied into the list before joining, so a point the join later inserts
        // into this PointPath is not in the list.
        points.AddRange(pointPath.Points());
        if (previous != null)
        {
            Connect((IPathItem) pointPath, previous, true, previousIsPointPath, source, index);
            return;
        }

        if (((ElementContainer) source).Count() == 1 || !source.IsClosed())
        {
            return;
        }

        IPathItem last = ((ElementContainer) source).GetItem(((ElementContainer) source).Count() - 1);
        Connect((IPathItem) pointPath, last, true, last is PointPath, source, index);
    }
    
    /// <summary>
    /// Joins by editing whichever item is a PointPath, or by inserting a connector when both items
    /// are curves; only that last case returns true.
    /// </summary>
    private static bool Connect(IPathItem current, IPathItem previous, bool currentIsPointPath, bool previousIsPointPath, CurvePath source, int index)
    {
        if (currentIsPointPath)
        {
            ConnectPointPath(current, previous, previousIsPointPath);
            return false;
        }

        return ConnectCurve(current, previous, previousIsPointPath, source, index);
    }

    /// <summary>
    /// After a point path, the curve's start is appended to that path. Between two curves whose gap
    /// is not within Tolerance, a two-point connector from the previous end to this start is
    /// inserted at index.
    /// </summary>
    private static bool ConnectCurve(IPathItem current, IPathItem previous, bool previousIsPointPath, CurvePath source, int index)
    {
        CurveGeometry curve = (CurveGeometry) current;
        if (previousIsPointPath)
        {
            AppendPoint(previous, curve.Bezier().StartPoint());
            return false;
        }

        CurveGeometry previousCurve = (CurveGeometry) previous;
        CubicBezier previousBezier = previousCurve.Bezier();
        if (GeometryHelper2.AreClose(previousBezier.EndPoint(), curve.Bezier().StartPoint(), Tolerance))
        {
            return false;
        }

        PointPath connector = new PointPath(new PointF[2]
        {
            previousCurve.Bezier().EndPoint(),
            curve.Bezier().StartPoint()
        });
        ((ElementContainer) source).Insert(index, (IPathItem) connector);
        return true;
    }

    /// <summary>
    /// After a PointPath, this path's first point is appended to it. After a curve, the curve's end
    /// point is put at the front of this path unless it is within Tolerance of the first point.
    /// Points() must be non-empty.
    /// </summary>
    private static void ConnectPointPath(IPathItem current, IPathItem previous, bool previousIsPointPath)
    {
        PointPath pointPath = (PointPath) current;
        if (previousIsPointPath)
        {
            AppendPoint(previous, (PointF) pointPath.Points()[0]);
            return;
        }

        CurveGeometry previousCurve = (CurveGeometry) previous;
        CubicBezier previousBezier = previousCurve.Bezier();
        if (GeometryHelper2.AreClose(previousBezier.EndPoint(), (PointF) pointPath.Points()[0], Tolerance))
        {
            return;
        }

        pointPath.Points().Insert(0, previousCurve.Bezier().EndPoint());
    }

    /// <summary>
    /// Skips the point when it is close to the path's current last point, so repeated joins add no
    /// duplicate; the path must already hold at least one point.
    /// </summary>
    private static void AppendPoint(IPathItem item, PointF point)
    {
        PointPath pointPath = (PointPath) item;
        if (GeometryHelper2.AreClose((PointF) pointPath.Points()[pointPath.Points().Count - 1], point, Tolerance))
        {
            return;
        }

        pointPath.Points().Add(point);
    }
    
    /// <summary>
    /// Multiplies each entry by sourceWidth / targetWidth. For example, the pattern {4, 2} with
    /// widths 2 and 4 gives {2, 1}, and an empty pattern gives an empty array.
    /// </summary>
    private static float[] ScaleDashes(float[] pattern, float sourceWidth, float targetWidth)
    {
        float[] result = new float[pattern.Length];
        for (int index = 0; index < pattern.Length; index++)
        {
            result[index] = pattern[index] * sourceWidth / targetWidth;
        }

        return result;
    }
    
    internal CurvePath Path()
    {
        return this.path;
    }

    internal CurveSettings Settings()
    {
        return this.settings;
    }

    internal FitContext Scratch()
    {
        return this.scratch;
    }

    internal IPathItem Output()
    {
        return this.output;
    }

    internal object Anchor()
    {
        return this.anchor;
    }

    internal void Anchor(object value)
    {
        this.anchor = value;
    }

    internal bool HasResult()
    {
        return this.hasResult;
    }

    internal bool Pending()
    {
        return this.pending;
    }

    internal PointPath Pivot()
    {
        return this.pivot;
    }

    internal BezierSegment[] Inputs()
    {
        return this.inputs;
    }

    internal BezierSegment[] Outputs()
    {
        return this.outputs;
    }

    internal bool Busy()
    {
        return this.busy;
    }

    internal void Busy(bool value)
    {
        this.busy = value;
    }

    internal bool Converged()
    {
        return this.converged;
    }

    internal int Phase()
    {
        return this.phase;
    }

    internal void Phase(int value)
    {
        this.phase = value;
    }
}
