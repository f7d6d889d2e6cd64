/*
 * Builds a working copy of a border and path and tracks the figures being converted. The
 * constructor copies settings from a source Border2 and scales one of its value arrays. SetPath
 * stores a new PathData2 in that border and resets the tracking state. It then walks the source
 * items, joining each figure to the one before it by adding points or inserting a gap line, and
 * runs a check over the collected points. Attach or Initialize must run before AppendSegments or
 * AppendReversedSegments, because those fill the curve arrays that Initialize stores.
 */
using System.Collections;
using System.Drawing;

internal class PathConverter
{
    /// <summary>
    /// Distance allowance passed to the helper point check whenever two figures are joined.
    /// </summary>
    private const float Tolerance = 0.1f;
    private readonly FloatPair host;
    private readonly Border2 document;
    private PathData2 path;
    private Document2 anchor;
    private object current;
    /// <summary>
    /// Cleared by SetPath. The first Attach or Initialize after that sets it and fixes isSingle,
    /// plus lastFigure or the reverse arrays; later calls leave those fields as they are.
    /// </summary>
    private bool isStarted;
    private bool isAnchored;
    private bool isSingle;
    private LineSegment lastFigure;
    private BezierSegment2[] segments;
    private BezierSegment2[] reversedSegments;
    private BezierSegment[] forwardCurves;
    private BezierSegment[] reverseCurves;
    private bool isReady;
    private bool isValid;
    private int stepCount;

    internal PathConverter(Border2 source, FloatPair host)
    {
        this.host = host;
        this.document = new Border2();
        this.Document.__n5feceb66ffc86f38d952786c(source.__n5feceb66ffc86f38d952786c().__n2c624232cdd221771294dfbb());
        this.Document.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(LineCap2.lvc);
        FillOptions options = this.Document.__n5feceb66ffc86f38d952786c();
        // Factor is never below 1: a Horizontal of 0.5 gives 1, and 3 gives 3.
        float scale = (this.Host.Horizontal > 1f) ? this.Host.Horizontal : 1f;
        options.__nd4735e3a265e16eee03f5971(scale);
        // Values are only rescaled when this value on the copied options is nonzero.
        if (this.Document.__n5feceb66ffc86f38d952786c().__n3fdba35f04dc8c462986c992() != 0)
        {
            // Each source value is multiplied by a source factor and divided by a value from the
            // copy; see ScaleValues.
            this.Document.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(ScaleValues(source.__n5feceb66ffc86f38d952786c().__n4fc82b26aecb47d2868c4efb(), source.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(), this.Document.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c()));
        }
    }

    internal PathData2 Path
    {
        get { return this.path; }
    }

    internal FloatPair Host
    {
        get { return this.host; }
    }

    internal Border2 Document
    {
        get { return this.document; }
    }

    internal Document2 Anchor
    {
        get { return this.anchor; }
    }

    internal object Current
    {
        get { return this.current; }
        set { this.current = value; }
    }

    internal bool IsAnchored
    {
        get { return this.isAnchored; }
    }

    internal bool IsSingle
    {
        get { return this.isSingle; }
    }

    internal LineSegment LastFigure
    {
        get { return this.lastFigure; }
    }

    internal BezierSegment2[] Segments
    {
        get { return this.segments; }
    }

    internal BezierSegment2[] ReversedSegments
    {
        get { return this.reversedSegments; }
    }

    internal bool IsReady
    {
        get { return this.isReady; }
        set { this.isReady = value; }
    }

    internal bool IsValid
    {
        get { return this.isValid; }
    }

    internal int StepCount
    {
        get { return this.stepCount; }
        set { this.stepCount = value; }
    }

    internal void SetPath(PathData2 source)
    {
        // A fresh PathData2 is stored and registered with Document, so earlier path state is not
        // reused.
        this.path = new PathData2();
        this.Path.__n5feceb66ffc86f38d952786c(source.__n6b86b273ff34fce19d6b804e());
        this.IsReady = source.__n6b86b273ff34fce19d6b804e();
        ((IGeometryNode)this.Document).__n6b86b273ff34fce19d6b804e((Document2)this.Path);
        // Clearing isStarted makes the next Attach or Initialize act as the first one for this
        // path.
        this.anchor = null;
        this.current = null;
        this.lastFigure = null;
        this.isStarted = false;
        this.StepCount = 0;
        // BuildPoints works on source itself, so it may insert gap lines into source and edit its
        // lines before the check sets isValid.
        ArrayList points = BuildPoints(source);
        this.isValid = GeometryHelper2.__n5feceb66ffc86f38d952786c(points);
    }

    internal void AppendSegments(BezierSegment2[] source)
    {
        PointF last = PointF.Empty;
        // The loop length comes from forwardCurves, which only Initialize sets. Extra slots get a
        // zero-length curve at the last written point, or at PointF.Empty if source is empty. With
        // 3 curves and 2 segments, slot 2 repeats source[1]'s final point.
        for (int i = 0; i < this.forwardCurves.Length; i++)
        {
            if (source.Length <= i)
            {
                this.forwardCurves[i].__n5feceb66ffc86f38d952786c(new BezierPoints(last, last, last));
            }
            else
            {
                this.forwardCurves[i].__n5feceb66ffc86f38d952786c(new BezierPoints(source[i].__n6b86b273ff34fce19d6b804e(), source[i].__nd4735e3a265e16eee03f5971(), source[i].__n5feceb66ffc86f38d952786c()));
                last = source[i].__n5feceb66ffc86f38d952786c();
            }
        }
        // ReversedSegments is replaced only on step 2 of a multi-figure run, meaning after
        // Initialize rather than Attach started it.
        if (this.StepCount == 2 && !this.IsSingle)
        {
            this.reversedSegments = source;
        }
    }

    internal void AppendReversedSegments(BezierSegment2[] source)
    {
        PointF last = PointF.Empty;
        // Slots are filled from the end: source[0] goes into the last slot. With 4 slots and 2
        // segments, slots 3 and 2 get data, and slots 1 and 0 are padded with source[1]'s final
        // point.
        for (int i = 0; i < this.reverseCurves.Length; i++)
        {
            if (source.Length <= i)
            {
                this.reverseCurves[this.reverseCurves.Length - 1 - i].__n5feceb66ffc86f38d952786c(new BezierPoints(last, last, last));
            }
            else
            {
                this.reverseCurves[this.reverseCurves.Length - 1 - i].__n5feceb66ffc86f38d952786c(new BezierPoints(source[i].__n6b86b273ff34fce19d6b804e(), source[i].__nd4735e3a265e16eee03f5971(), source[i].__n5feceb66ffc86f38d952786c()));
                last = source[i].__n5feceb66ffc86f38d952786c();
            }
        }
    }

    internal void Attach(LineSegment figure, LineSegment anchorFigure)
    {
        // Every call replaces anchor and current. Only the first call since SetPath records
        // lastFigure and marks the run as single.
        this.anchor = anchorFigure;
        this.current = figure;
        this.isAnchored = true;
        if (this.isStarted)
        {
            return;
        }
        this.isStarted = true;
        this.lastFigure = figure;
        this.isSingle = true;
    }

    internal void Initialize(BezierSegment2[] source, BezierSegment[] curves, BezierSegment anchorCurve)
    {
        // Source must be non-empty, because its last element becomes current.
        this.current = source[source.Length - 1];
        this.segments = source;
        this.forwardCurves = curves;
        if (!this.isStarted)
        {
            this.isStarted = true;
            this.isSingle = false;
            // On the first call the forward arrays also serve as the reverse ones, until
            // AppendSegments or later calls change them.
            this.reversedSegments = source;
            this.reverseCurves = curves;
        }
        this.anchor = anchorCurve;
        this.isAnchored = false;
    }

    private static ArrayList BuildPoints(PathData2 source)
    {
        ArrayList points = new ArrayList();
        bool previousIsLine = false;
        Document2 previous = null;
        // The count is read on each pass, so a gap line inserted by AddCurve at index i shifts the
        // curve to i+1. The i++ below then skips over the curve, and the gap line itself is never
        // visited.
        for (int i = 0; i < ((IGeometryNode)source).__n4fc82b26aecb47d2868c4efb(); i++)
        {
            Document2 item = ((IGeometryNode)source).__n5feceb66ffc86f38d952786c(i);
            if (item is LineSegment)
            {
                AddLine((LineSegment)item, source, i, points, previous, previousIsLine);
                previousIsLine = true;
            }
            else if (item is BezierSegment)
            {
                if (AddCurve((BezierSegment)item, source, i, points, previous, previousIsLine))
                {
                    i++;
                }
                previousIsLine = false;
            }
            previous = item;
        }
        return points;
    }

    private static bool AddCurve(BezierSegment curve, PathData2 source, int index, ArrayList points, Document2 previous, bool previousIsLine)
    {
        bool inserted = false;
        // Only these two points of the curve go into the collected list.
        points.Add(curve.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
        points.Add(curve.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
        IGeometryNode node = (IGeometryNode)source;
        if (previous != null)
        {
            if (Connect(curve, previous, false, previousIsLine, source, index))
            {
                inserted = true;
            }
        }
        else if (node.__n4fc82b26aecb47d2868c4efb() != 1 && source.__n6b86b273ff34fce19d6b804e())
        {
            // For the first item, when the path has more than one item and the source flag is
            // true, the last item stands in as previous. That lets the end of the path join its
            // start.
            if (Connect(curve, node.__n5feceb66ffc86f38d952786c(node.__n4fc82b26aecb47d2868c4efb() - 1), false, node.__n5feceb66ffc86f38d952786c(node.__n4fc82b26aecb47d2868c4efb() - 1) is LineSegment, source, index))
            {
                inserted = true;
            }
        }
        return inserted;
    }

    private static void AddLine(LineSegment line, PathData2 source, int index, ArrayList points, Document2 previous, bool previousIsLine)
    {
        points.AddRange(line.__n5feceb66ffc86f38d952786c());
        IGeometryNode node = (IGeometryNode)source;
        if (previous != null)
        {
            Connect(line, previous, true, previousIsLine, source, index);
            return;
        }
        // Same wrap-around rule as in AddCurve, but for a leading line; lines never insert items.
        if (node.__n4fc82b26aecb47d2868c4efb() != 1 && source.__n6b86b273ff34fce19d6b804e())
        {
            Connect(line, node.__n5feceb66ffc86f38d952786c(node.__n4fc82b26aecb47d2868c4efb() - 1), true, node.__n5feceb66ffc86f38d952786c(node.__n4fc82b26aecb47d2868c4efb() - 1) is LineSegment, source, index);
        }
    }

    private static bool Connect(Document2 current, Document2 previous, bool currentIsLine, bool previousIsLine, PathData2 source, int index)
    {
        // Lines are joined in place and report no insertion. Only a curve that follows another
        // curve can insert a gap.
        if (currentIsLine)
        {
            JoinLine(current, previous, previousIsLine);
            return false;
        }
        return ConnectCurve(current, previous, previousIsLine, source, index);
    }

    private static bool ConnectCurve(Document2 current, Document2 previous, bool previousIsLine, PathData2 source, int index)
    {
        BezierSegment curve = (BezierSegment)current;
        // A line followed by a curve gets this curve point appended, unless the line already ends
        // within Tolerance of it.
        if (previousIsLine)
        {
            AppendPoint(previous, curve.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971());
            return false;
        }
        BezierSegment previousCurve = (BezierSegment)previous;
        BezierPoints previousPoints = previousCurve.__n5feceb66ffc86f38d952786c();
        if (GeometryHelper2.__n5feceb66ffc86f38d952786c(previousPoints.__n5feceb66ffc86f38d952786c(), curve.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(), Tolerance))
        {
            return false;
        }
        // Between two curves that fail the tolerance check, a two-point line from the earlier
        // curve's point to this curve's point is inserted at the curve's index.
        PointF[] gapPoints = new PointF[2];
        gapPoints[0] = previousCurve.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c();
        gapPoints[1] = curve.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971();
        LineSegment gap = new LineSegment(gapPoints);
        ((IGeometryNode)source).__n5feceb66ffc86f38d952786c(index, (Document2)gap);
        return true;
    }

    private static void JoinLine(Document2 current, Document2 previous, bool previousIsLine)
    {
        LineSegment line = (LineSegment)current;
        if (previousIsLine)
        {
            // Two lines in a row: the new line's first point is appended to the earlier line
            // unless it already ends there.
            AppendPoint(previous, (PointF)line.__n5feceb66ffc86f38d952786c()[0]);
            return;
        }
        BezierSegment previousCurve = (BezierSegment)previous;
        BezierPoints previousPoints = previousCurve.__n5feceb66ffc86f38d952786c();
        // A line after a curve gets the curve's point put at its front when the two points fail
        // the tolerance check.
        if (!GeometryHelper2.__n5feceb66ffc86f38d952786c(previousPoints.__n5feceb66ffc86f38d952786c(), (PointF)line.__n5feceb66ffc86f38d952786c()[0], Tolerance))
        {
            line.__n5feceb66ffc86f38d952786c().Insert(0, previousCurve.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
        }
    }

    private static void AppendPoint(Document2 figure, PointF point)
    {
        LineSegment line = (LineSegment)figure;
        // Reads the last point, so the line must hold at least one point.
        if (!GeometryHelper2.__n5feceb66ffc86f38d952786c((PointF)line.__n5feceb66ffc86f38d952786c()[line.__n5feceb66ffc86f38d952786c().Count - 1], point, Tolerance))
        {
            line.__n5feceb66ffc86f38d952786c().Add(point);
        }
    }

    private static float[] ScaleValues(float[] values, float factor, float divisor)
    {
        float[] result = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            // For example, values {2, 4} with factor 3 and divisor 2 give {3, 6}. A divisor of 0
            // yields infinities or NaN rather than an exception, since this is float arithmetic.
            result[i] = values[i] * factor / divisor;
        }
        return result;
    }
}
