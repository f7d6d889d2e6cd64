/*
 * Records shapes, text and images into a WPF DrawingVisual, and shows the finished visuals as
 * children of a Canvas. BeginDrawing or ResetPage opens drawingContext on a new DrawingVisual.
 * Every Stroke, Fill, Draw and Clip method then writes into that context, until AttachDrawing adds
 * the visual to Visuals and closes the context, or EndPage closes it at most once per canvas.
 * RotateBy, ScaleBy, SkewBy, TranslateBy and AppendMatrix push transforms onto the context right
 * away and count them in pushCount, which PushState, PopState and PopAllStates manage. ApplyMatrix
 * and IntersectClip pass matrices and clip paths to stateStack, and CaptureState, RestoreState,
 * BeginScope and EndScope save and reload currentMatrix and clipGeometry through StateSnapshot
 * objects. Static helpers turn arcs, pies and cardinal curves into WPF path segments for the
 * instance methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using LanvoDex.General.Render.Graphics;

/// <summary>
/// Canvas whose drawing methods all write into drawingContext, so BeginDrawing or ResetPage must
/// run before any draw call, and AttachDrawing or EndPage must run afterwards to close the
/// recording.
/// </summary>
internal class WpfRenderCanvas : Canvas
{
    /// <summary>
    /// Multiplying degrees by this gives radians, e.g. 90 * 0.0174533 ≈ 1.5708, which equals
    /// HalfPi; CreateArcSegment uses both values in its angle conversion.
    /// </summary>
    public const double DegreesToRadians = 0.017453292519943295;
    public const double HalfPi = 1.5707963267948966;
    /// <summary>
    /// Parented to this canvas in the constructor; VisualChildrenCount reports its size, and
    /// AttachDrawing adds each finished DrawingVisual to it.
    /// </summary>
    internal VisualCollection Visuals;
    /// <summary>
    /// Number of counted pushes on drawingContext since the last PushState; PopAllStates pops
    /// exactly this many entries, and PopState lowers it by one.
    /// </summary>
    private int pushCount;
    /// <summary>
    /// Visual whose content is being recorded; BeginDrawing and ResetPage replace it, and
    /// FinishPage sets it to null.
    /// </summary>
    internal DrawingVisual drawingVisual;
    /// <summary>
    /// Context opened by drawingVisual.RenderOpen(); AttachDrawing sets it to null, so draw calls
    /// need a new BeginDrawing or ResetPage after that.
    /// </summary>
    internal DrawingContext drawingContext;
    /// <summary>
    /// Matrix set by SetCurrentMatrix or reloaded from a saved state; DrawText reads the signs of
    /// its entries, and CaptureState stores it and then resets it to identity.
    /// </summary>
    private Matrix currentMatrix;
    internal GraphicsStateStack stateStack;
    private Matrix appliedMatrix;
    internal int pageNumber;
    internal string pageName;
    private RenderHandle renderHandle;
    /// <summary>
    /// Running intersection of the clip paths given to IntersectClip; null means no clip has been
    /// set since the last restore. CaptureState saves a clone of it and RestoreState puts the saved
    /// geometry back.
    /// </summary>
    private Geometry clipGeometry;
    private bool isLocked = false;
    private WPFGraphicsUnit unit;
    /// <summary>
    /// One saved pushCount per PushState call; PopAllStates restores the top entry after it has
    /// popped the current level.
    /// </summary>
    private Stack<int> pushCountStack = new Stack<int>();
    private Point origin = new Point();
    private Size size;
    private Size pageSize;
    /// <summary>
    /// Set by the first FinishPage call, so any later call returns at once.
    /// </summary>
    private bool pageEnded;
    /// <summary>
    /// Written by SaveState after the capture, and reset to identity by RestoreState.
    /// </summary>
    internal Matrix pendingMatrix;
    /// <summary>
    /// Rect stored by DrawSelectionFrame; the frame that method draws uses the value left by the
    /// previous call, and ResetPage clips to the value it has just stored.
    /// </summary>
    private Rect selection;
    /// <summary>
    /// When false, DrawSelectionFrame only stores the new rect and draws nothing; it starts as
    /// true.
    /// </summary>
    private bool isRecording = true;

    public WpfRenderCanvas()
    {
        // The collection is parented to this canvas, and stateStack gets a back-reference to the
        // canvas.
        Visuals = new VisualCollection(this);
        stateStack = new GraphicsStateStack(this);
    }

    public Matrix CurrentMatrix()
    {
        return currentMatrix;
    }

    public void SetCurrentMatrix(Matrix matrix)
    {
        // A matrix equal to the current one is ignored, so repeated calls with the same value do
        // not pass it to ApplyMatrix again.
        if (currentMatrix.Equals(matrix) == false)
        {
            currentMatrix = matrix;
            ApplyMatrix(matrix, MatrixOrder.Prepend);
        }
    }

    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void SetLocked(bool value)
    {
        isLocked = value;
    }

    internal void SetRecording(bool value)
    {
        isRecording = value;
    }

    internal void ClearVisuals()
    {
        // Clears the Canvas Children collection only; Visuals, which VisualChildrenCount reports,
        // stays as it is.
        if (Children.Count != 0)
            Children.Clear();
    }

    internal Geometry GetClipGeometry()
    {
        return clipGeometry;
    }

    /// <summary>
    /// Replaces drawingVisual with a new one and opens its context; an earlier visual that was
    /// never attached is dropped, so call AttachDrawing first to keep its content.
    /// </summary>
    internal void BeginDrawing()
    {
        drawingVisual = new DrawingVisual();
        drawingContext = drawingVisual.RenderOpen();
    }

    /// <summary>
    /// Opens a fresh recording for a page of width by height, stores that size in both size and
    /// pageSize and on the Canvas, optionally clips to the page, and then paints the page
    /// background.
    /// </summary>
    public void ResetPage(double width, double height, bool clipToPage)
    {
        drawingVisual = new DrawingVisual();
        drawingContext = drawingVisual.RenderOpen();
        SetSize(new Size(width, height));
        pageSize = new Size(width, height);
        Width = width;
        Height = height;

        if (clipToPage)
        {
            // DrawSelectionFrame has to run before GetSelection, because it is the call that
            // stores the page rect as selection; without it, the clip below would use the earlier
            // selection.
            DrawSelectionFrame(new Rect(0, 0, Width, Height));
            //增加Clip剪切，使画图跟pdf图片保持一致，不然超出显示区域.
            WPFGraphicsPath path = new WPFGraphicsPath();
            path.StartFigure();
            path.AddRectangle(GetSelection());
            path.CloseFigure();
            // This clip is pushed without adding to pushCount and without a matching Pop, so it
            // stays in force for every draw until the context is closed.
            drawingContext.PushClip(path.dqp);
        }

        // FillEllipse(Brush, Rect) fills an axis-aligned rectangle, so this paints the whole width
        // by height area white, inside the page clip when one was pushed.
        FillEllipse(new SolidColorBrush(Colors.White), new Rect(0, 0, Width, Height));
    }

    /// <summary>
    /// Builds a closed, filled figure along the right and bottom edges of bounds, pushed out by 5
    /// units. StartPoint keeps its default (0,0), so for bounds (10,10,100,50) the outline runs
    /// (0,0), (115,10), (115,65), (10,65) and then closes back to (0,0).
    /// </summary>
    internal static PathGeometry BuildShadowGeometry(Rect bounds)
    {
        var pathFigure = new PathFigure();

        var line = new LineSegment();
        line.Point = new Point(bounds.X + bounds.Width + 5, bounds.Y);

        var line2 = new LineSegment();
        line2.Point = new Point(bounds.X + bounds.Width + 5, bounds.Y + bounds.Height + 5);

        var line3 = new LineSegment();
        line3.Point = new Point(bounds.X, bounds.Y + bounds.Height + 5);

        pathFigure.Segments.Add(line);
        pathFigure.Segments.Add(line2);
        pathFigure.Segments.Add(line3);

        pathFigure.IsFilled = true; //对Area进行填充
        pathFigure.IsClosed = true; //闭合

        var geometry = new PathGeometry();
        geometry.Figures.Add(pathFigure);

        return geometry;
    }

    private void FlushMatrix()
    {
        Matrix matrix = default(Matrix);
        if (!matrix.IsIdentity)
        {
            MatrixTransform matrixTransform = new MatrixTransform(matrix);
            drawingContext.PushTransform(matrixTransform);
            stateStack.ᜁ().ᜄ().Push(matrixTransform);
        }
        appliedMatrix = matrix;
        currentMatrix = default(Matrix);
    }


    /// <summary>
    /// Strokes only the outline; the null brush leaves the inside of the rectangle unpainted.
    /// </summary>
    public void StrokeRectangle(Pen pen, Rect rect)
    {
        drawingContext.DrawRectangle(null, pen, rect);
    }

    /// <summary>
    /// Replaces occurrences of the literal until Contains no longer finds it, then returns the
    /// remaining text.
    /// </summary>
    private string RemoveInvisibleChars(string text)
    {
        while (text.Contains("​"))
        {
            text = text.Replace("​", "");
        }
        return text;
    }

    /// <summary>
    /// Despite its name, this fills the rectangle itself with brush and no pen; ResetPage relies on
    /// it for the white page background.
    /// </summary>
    public void FillEllipse(Brush brush, Rect rect)
    {
        drawingContext.DrawRectangle(brush, null, rect);
    }

    /// <summary>
    /// Adds drawingVisual to Visuals only once, because the Contains check skips a duplicate add.
    /// Closing the context then commits the recorded content, and drawingContext becomes null, so
    /// any later draw call throws NullReferenceException until BeginDrawing or ResetPage runs.
    /// </summary>
    public void AttachDrawing()
    {
        if (!Visuals.Contains(drawingVisual))
            Visuals.Add(drawingVisual);
        drawingContext.Close();
        drawingContext = null;
    }

    /// <summary>
    /// Undoes every counted push made at this nesting level: each loop pass pops one entry from
    /// drawingContext and one through stateStack.ᜁ().ᜄ(). Afterwards the count saved by PushState
    /// comes back; with no saved count, Stack.Pop throws InvalidOperationException. Example:
    /// PushState, RotateBy, ScaleBy gives two pops.
    /// </summary>
    public void PopAllStates()
    {
        int count = pushCount;
        for (int i = 0; i < count; i++)
        {
            drawingContext.Pop();
            stateStack.ᜁ().ᜄ().Pop();
        }
        pushCount = pushCountStack.Pop();
    }

    /// <summary>
    /// Undoes only the latest push; if it is called more often than pushes were made,
    /// DrawingContext.Pop throws InvalidOperationException.
    /// </summary>
    public void PopState()
    {
        pushCount--;
        stateStack.ᜁ().ᜄ().Pop();
        drawingContext.Pop();
    }

    /// <summary>
    /// Opens a nesting level by saving the running count and restarting it at zero. Example: with 3
    /// pushes outstanding, PushState followed by 2 pushes means PopAllStates pops 2 and puts the
    /// count back to 3.
    /// </summary>
    public void PushState()
    {
        pushCountStack.Push(pushCount);
        pushCount = 0;
    }

    /// <summary>
    /// The clip is counted, so PopState or PopAllStates removes it. A null figure leaves the
    /// PathGeometry empty, and an empty clip hides everything drawn after it.
    /// </summary>
    public void ClipToFigure(PathFigure figure)
    {
        pushCount++;
        PathGeometry pathGeometry = new PathGeometry();
        if (figure != null)
        {
            pathGeometry.Figures.Add(figure);
        }
        drawingContext.PushClip(pathGeometry);
    }

    /// <summary>
    /// Counted clip push to the axis-aligned rect; it lasts until it is popped.
    /// </summary>
    public void ClipToRectangle(Rect rect)
    {
        pushCount++;
        RectangleGeometry clipRectangle = new RectangleGeometry(rect);
        drawingContext.PushClip(clipRectangle);
    }

    /// <summary>
    /// Pushes nothing for a null geometry, and pushCount does not change either way, so
    /// PopAllStates does not count this clip.
    /// </summary>
    public void ClipToGeometry(PathGeometry geometry)
    {
        if (geometry != null)
        {
            drawingContext.PushClip(geometry);
        }
    }

    /// <summary>
    /// Pushes a rotation by angle degrees about the origin on drawingContext, and an equal
    /// RotateTransform through stateStack.ᜁ().ᜄ(). It counts the push once, so later pops stay in
    /// step.
    /// </summary>
    public void RotateBy(double angle)
    {
        pushCount++;
        drawingContext.PushTransform(new RotateTransform(angle));
        stateStack.ᜁ().ᜄ().Push(new RotateTransform(angle));
    }

    /// <summary>
    /// Same pattern as RotateBy, with a scale about the origin; a negative factor mirrors the later
    /// drawing.
    /// </summary>
    public void ScaleBy(double scaleX, double scaleY)
    {
        pushCount++;
        drawingContext.PushTransform(new ScaleTransform(scaleX, scaleY));
        stateStack.ᜁ().ᜄ().Push(new ScaleTransform(scaleX, scaleY));
    }

    /// <summary>
    /// Same pattern as RotateBy, with a skew whose two angles are in degrees.
    /// </summary>
    public void SkewBy(double angleX, double angleY)
    {
        pushCount++;
        drawingContext.PushTransform(new SkewTransform(angleX, angleY));
        stateStack.ᜁ().ᜄ().Push(new SkewTransform(angleX, angleY));
    }

    /// <summary>
    /// With uncounted true, the translation is pushed to both targets but pushCount stays the same,
    /// so PopAllStates does not pop it.
    /// </summary>
    public void TranslateBy(double offsetX, double offsetY, bool uncounted)
    {
        if (!uncounted)
        {
            pushCount++;
        }
        drawingContext.PushTransform(new TranslateTransform(offsetX, offsetY));
        stateStack.ᜁ().ᜄ().Push(new TranslateTransform(offsetX, offsetY));
    }

    /// <summary>
    /// Pushes an arbitrary matrix and counts it; a single MatrixTransform instance goes to both
    /// drawingContext and stateStack.ᜁ().ᜄ().
    /// </summary>
    public void AppendMatrix(Matrix matrix)
    {
        MatrixTransform matrixTransform = new MatrixTransform(matrix);
        drawingContext.PushTransform(matrixTransform);
        stateStack.ᜁ().ᜄ().Push(matrixTransform);
        pushCount++;
    }

    /// <summary>
    /// Split() with no separators splits on whitespace, and runs of whitespace produce empty
    /// entries, e.g. "a  b" gives "a", "", "b".
    /// </summary>
    private string[] SplitWords(string text)
    {
        return text.Split();
    }

    public DrawingContext CurrentContext()
    {
        return drawingContext;
    }


    public DrawingVisual CurrentVisual()
    {
        return drawingVisual;
    }

    /// <summary>
    /// FinishPage sets drawingVisual to null, so after EndPage this throws NullReferenceException.
    /// </summary>
    public DrawingGroup CurrentDrawing()
    {
        return drawingVisual.Drawing;
    }

    /// <summary>
    /// Counts the Visuals collection rather than the Canvas Children, so the DrawingVisuals added
    /// by AttachDrawing are the ones reported to WPF.
    /// </summary>
    protected override int VisualChildrenCount
    {
        get
        {
            return Visuals.Count;
        }
    }
    
    public WPFGraphicsUnit GetUnit()
    {
        return unit;
    }

    public void SetUnit(WPFGraphicsUnit value)
    {
        unit = value;
    }

    public Point GetOrigin()
    {
        return origin;
    }

    public void SetOrigin(Point value)
    {
        origin = value;
    }

    public Size GetSize()
    {
        return size;
    }

    public void SetSize(Size value)
    {
        size = value;
    }

    public void EndPage()
    {
        FinishPage(true);
    }

    /// <summary>
    /// pageEnded is set before the null check, so the first call marks the page ended even when no
    /// context is open. The context is closed but drawingContext keeps its reference, while
    /// drawingVisual is dropped.
    /// </summary>
    private void FinishPage(bool closing)
    {
        if (pageEnded)
        {
            return;
        }
        pageEnded = true;
        if (drawingContext == null)
        {
            return;
        }
        drawingContext.Close();
        drawingVisual = null;
    }

    public void StrokeLine(Pen pen, Point start, Point end)
    {
        StrokeLine(pen, start.X, start.Y, end.X, end.Y);
    }

    public void StrokeLine(Pen pen, int x1, int y1, int x2, int y2)
    {
        StrokeLine(pen, (double)x1, (double)y1, (double)x2, (double)y2);
    }

    /// <summary>
    /// A null pen throws ArgumentNullException; otherwise one straight segment is drawn between the
    /// two points.
    /// </summary>
    public void StrokeLine(Pen pen, double x1, double y1, double x2, double y2)
    {
        string text = "\0 ";

        if (pen != null)
        {
            drawingContext.DrawLine(pen, new Point(x1, y1), new Point(x2, y2));
            return;
        }
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// Needs two or more points. The whole array becomes one stroked PolyLineSegment that starts at
    /// points[0], so points[0] is both the StartPoint and the first segment point, which adds a
    /// zero-length first leg.
    /// </summary>
    public void StrokePolyline(Pen pen, Point[] points)
    {
        string text = "\u0001 ";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points.Length < 2)
        {
            throw new ArgumentException(text);
        }
        PolyLineSegment segment = new PolyLineSegment(points, true);
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        figure.Segments.Add(segment);
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        drawingContext.DrawGeometry(null, pen, geometry);
    }

    /// <summary>
    /// The values are x,y pairs that follow the start point. Example: start (0,0) with {10,0,10,10}
    /// gives (0,0),(10,0),(10,10). With an odd count such as {10,0,5}, 3/2+1 = 2 points are made
    /// and the trailing 5 is dropped. Empty values leave one point, and StrokePolyline then throws
    /// ArgumentException.
    /// </summary>
    public void StrokePolylineFromValues(Pen pen, double startX, double startY, params double[] values)
    {
        string text = "\u0004 ";
        if (values == null)
        {
            throw new ArgumentNullException(text);
        }
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        int length = values.Length;
        Point[] points = new Point[length / 2 + 1];
        points[0].X = startX;
        points[0].Y = startY;
        for (int i = 0; i < length / 2; i++)
        {
            points[i + 1].X = values[2 * i];
            points[i + 1].Y = values[2 * i + 1];
        }
        StrokePolyline(pen, points);
    }

    public void StrokeBezier(Pen pen, Point start, Point control1, Point control2, Point end)
    {
        StrokeBezierValues(pen, start.X, start.Y, control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y);
    }

    /// <summary>
    /// (x1,y1) is the start, (x2,y2) and (x3,y3) are the control points, and (x4,y4) is the end;
    /// the result is one cubic segment, stroked and never filled.
    /// </summary>
    public void StrokeBezierValues(Pen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
        string text = "\u0010 ";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        BezierSegment segment = new BezierSegment(new Point(x2, y2), new Point(x3, y3), new Point(x4, y4), true);
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(x1, y1);
        figure.Segments.Add(segment);
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        drawingContext.DrawGeometry(null, pen, geometry);
    }

    public void StrokeBezierChain(Pen pen, Point[] points)
    {
        string text = "\u0011 ";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        // A null points array throws NullReferenceException here; an empty array draws nothing.
        int length = points.Length;
        if (length == 0)
        {
            return;
        }
        // After the first point, every cubic needs three points. Example: 7 points pass because
        // (7-1)%3 == 0, and give two segments from indices 1-3 and 4-6, while 6 points throw.
        if ((length - 1) % 3 != 0)
        {
            throw new ArgumentException(text, text);
        }
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        for (int i = 1; i < length; i += 3)
        {
            BezierSegment segment = new BezierSegment(new Point(points[i].X, points[i].Y), new Point(points[i + 1].X, points[i + 1].Y), new Point(points[i + 2].X, points[i + 2].Y), true);
            figure.Segments.Add(segment);
        }
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        drawingContext.DrawGeometry(null, pen, geometry);
    }

    public void StrokeCurve(Pen pen, Point[] points)
    {
        // 0.5 is the default tension; after the division by 3 it becomes 0.1667.
        StrokeCurveWithTension(pen, points, 0.5);
    }

    public void StrokeCurveWithTension(Pen pen, Point[] points, double tension)
    {
        string text = "\u000f ";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points == null)
        {
            throw new ArgumentNullException(text);
        }
        int count = points.Length;
        if (count < 2)
        {
            throw new ArgumentException(text, text);
        }
        // Dividing by 3 turns the spline tangent factor into the offset of each Bezier control
        // point along the neighbouring chord.
        tension /= 3.0;
        PathFigure pathFigure = new PathFigure();
        pathFigure.StartPoint = new Point(points[0].X, points[0].Y);
        // With three or more points, each end point acts as its own neighbour. Three points give
        // two segments: (p0,p0,p1,p2) and (p0,p1,p2,p2); each further point adds one segment in
        // the loop.
        if (count != 2)
        {
            pathFigure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[2], tension));
            for (int i = 1; i < count - 2; i++)
            {
                pathFigure.Segments.Add(CreateCurveSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
            }
            pathFigure.Segments.Add(CreateCurveSegment(points[count - 3], points[count - 2], points[count - 1], points[count - 1], tension));
        }
        else
        {
            // With two points, both control points fall on the line p0-p1, so the curve is drawn
            // as a straight segment.
            pathFigure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[1], tension));
        }
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(pathFigure);
        drawingContext.DrawGeometry(null, pen, geometry);
    }

    /// <summary>
    /// Converts one cardinal-spline span into a cubic. Control 1 is start + tension*(end -
    /// previous) and control 2 is end - tension*(next - start). Example with tension 0.1667,
    /// previous=start=(0,0), end (10,0), next (20,10): controls (1.667,0) and (6.667,-1.667),
    /// ending at (10,0).
    /// </summary>
    public static BezierSegment CreateCurveSegment(Point previous, Point start, Point end, Point next, double tension)
    {
        return new BezierSegment(new Point(start.X + tension * (end.X - previous.X), start.Y + tension * (end.Y - previous.Y)), new Point(end.X - tension * (next.X - start.X), end.Y - tension * (next.Y - start.Y)), new Point(end.X, end.Y), true);
    }

    /// <summary>
    /// points[0] is the start and the remaining points form one stroked PolyLineSegment; Winding
    /// maps to Nonzero and every other mode to EvenOdd. An empty array throws
    /// IndexOutOfRangeException, and callers reject arrays with fewer than two entries.
    /// </summary>
    public static PathGeometry CreatePolygonGeometry(Point[] points, FillMode fillMode, bool closed)
    {
        var segment = new PolyLineSegment();
        for (int i = 1; i < points.Length; i++)
        {
            segment.Points.Add(new Point(points[i].X, points[i].Y));
        }
        segment.IsStroked = true;
        var pathFigure = new PathFigure();
        pathFigure.StartPoint = new Point(points[0].X, points[0].Y);
        pathFigure.Segments.Add(segment);
        pathFigure.IsClosed = closed;
        var pathGeometry = new PathGeometry();
        pathGeometry.FillRule = fillMode == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd;
        pathGeometry.Figures.Add(pathFigure);
        return pathGeometry;
    }

    /// <summary>
    /// Converts a start angle and sweep in degrees, measured on the ellipse that fills the box
    /// (x,y,width,height), into a WPF ArcSegment plus the point where the arc begins, which comes
    /// back through startPoint.
    /// </summary>
    public static ArcSegment CreateArcSegment(double x, double y, double width, double height, double startAngle, double sweepAngle, out Point startPoint)
    {
        double start = startAngle;
        // Wraps the start angle into 0..360. Example: -30 gives floor(30/360)=0, then -30 + 360 =
        // 330; 400 gives 400 - 360 = 40; exactly 360 is left as it is.
        if (start < 0.0)
        {
            start += (1.0 + Math.Floor(Math.Abs(start) / 360.0)) * 360.0;
        }
        else if (start > 360.0)
        {
            start -= Math.Floor(start / 360.0) * 360.0;
        }
        // Limits the sweep to plus or minus 360, so a sweep of 450 behaves like 360.
        if (Math.Abs(sweepAngle) >= 360.0)
        {
            sweepAngle = Math.Sign(sweepAngle) * 360;
        }
        // The end angle is taken from the unwrapped startAngle and then wrapped the same way, e.g.
        // 350 + 30 = 380 becomes 20.
        double end = startAngle + sweepAngle;
        if (end < 0.0)
        {
            end += (1.0 + Math.Floor(Math.Abs(end) / 360.0)) * 360.0;
        }
        else if (end > 360.0)
        {
            end -= Math.Floor(end / 360.0) * 360.0;
        }
        if (start == 0.0 && end < 0.0)
        {
            start = 360.0;
        }
        else if (start == 360.0 && end > 0.0)
        {
            start = 0.0;
        }
        double radiusX = width / 2.0;
        double radiusY = height / 2.0;
        double centerX = x + radiusX;
        double centerY = y + radiusY;
        start *= DegreesToRadians;
        end *= DegreesToRadians;
        // On a non-circular ellipse, the stated angle is a direction from the center; it is turned
        // into the ellipse parameter t with tan t = (rx/ry)·tan θ. Example: width 200, height 100,
        // 45°: atan(50·0.707/(100·0.707)) = atan(0.5) = 0.4636, so t = 1.5708 - 0.4636 = 1.1071.
        // The point (100·cos t, 50·sin t) = (44.7, 44.7) lies on the 45° ray. When sin is about 0,
        // the angle needs no change.
        if (width != height)
        {
            double sinStart = Math.Sin(start);
            if (Math.Abs(sinStart) > 1e-10)
            {
                if (start < Math.PI)
                {
                    start = HalfPi - Math.Atan(radiusY * Math.Cos(start) / (radiusX * sinStart));
                }
                else
                {
                    start = 4.71238898038469 - Math.Atan(radiusY * Math.Cos(start) / (radiusX * sinStart));
                }
            }
            double sinEnd = Math.Sin(end);
            if (Math.Abs(sinEnd) > 1e-10)
            {
                if (end < Math.PI)
                {
                    end = HalfPi - Math.Atan(radiusY * Math.Cos(end) / (radiusX * sinEnd));
                }
                else
                {
                    end = 4.71238898038469 - Math.Atan(radiusY * Math.Cos(end) / (radiusX * sinEnd));
                }
            }
        }
        double sinValue = Math.Sin(start);
        double cosValue = Math.Cos(start);
        double sinValue2 = Math.Sin(end);
        double cosValue2 = Math.Cos(end);
        startPoint = new Point(centerX + radiusX * cosValue, centerY + radiusY * sinValue);
        Point point = new Point(centerX + radiusX * cosValue2, centerY + radiusY * sinValue2);
        Size radius = new Size(radiusX, radiusY);
        // A sweep of 180 or more marks the large arc. A positive sweep runs clockwise on screen,
        // because WPF y grows downward; e.g. -200 gives a large counterclockwise arc.
        bool isLargeArc = Math.Abs(sweepAngle) >= 180.0;
        SweepDirection sweepDirection = sweepAngle > 0.0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
        return new ArcSegment(point, radius, 0.0, isLargeArc, sweepDirection, true);
    }

    public void StrokeArc(Pen pen, Rect rect, double startAngle, double sweepAngle)
    {
        StrokeArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void StrokeArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        StrokeArc(pen, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    public void StrokeArc(Pen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        string text = "\0003";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        // A full turn goes to StrokeEllipse, because an arc whose start and end points coincide
        // draws nothing.
        if (Math.Abs(sweepAngle) >= 360.0)
        {
            StrokeEllipse(pen, x, y, width, height);
            return;
        }
        Point arcStart;
        ArcSegment segment = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out arcStart);
        PathFigure pathFigure = new PathFigure();
        pathFigure.StartPoint = arcStart;
        pathFigure.Segments.Add(segment);
        PathGeometry pathGeometry = new PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        drawingContext.DrawGeometry(null, pen, pathGeometry);
    }

    public void StrokeRectangle(Pen pen, int x, int y, int width, int height)
    {
        StrokeRectangle(pen, (double)x, (double)y, (double)width, (double)height);
    }

    public void StrokeRectangle(Pen pen, double x, double y, double width, double height)
    {
        string text = "\r";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        drawingContext.DrawRectangle(null, pen, new Rect(x, y, width, height));
    }

    public void FillRectangle(Brush brush, Rect rect)
    {
        FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillRectangle(Brush brush, int x, int y, int width, int height)
    {
        FillRectangle(brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void FillRectangle(Brush brush, double x, double y, double width, double height)
    {
        string text = "\u0005";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        drawingContext.DrawRectangle(brush, null, new Rect(x, y, width, height));
    }

    public void FillAndStrokeRectangle(Pen pen, Brush brush, Rect rect)
    {
        FillAndStrokeRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillAndStrokeRectangle(Pen pen, Brush brush, int x, int y, int width, int height)
    {
        FillAndStrokeRectangle(pen, brush, (double)x, (double)y, (double)width, (double)height);
    }

    /// <summary>
    /// Either pen or brush may be null, but not both; a null brush draws only the outline, and a
    /// null pen only the fill.
    /// </summary>
    public void FillAndStrokeRectangle(Pen pen, Brush brush, double x, double y, double width, double height)
    {
        string text = "\f";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }
        drawingContext.DrawRectangle(brush, pen, new Rect(x, y, width, height));
    }

    /// <summary>
    /// After the null checks, the work goes to FillAndStrokeRectangles with no brush.
    /// </summary>
    public void StrokeRectangles(Pen pen, Rect[] rects)
    {
        string text = "\u0002";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (rects != null)
        {
            FillAndStrokeRectangles(pen, null, rects);
            return;
        }
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// After the null checks, the work goes to FillAndStrokeRectangles with no pen.
    /// </summary>
    public void FillRectangles(Brush brush, Rect[] rects)
    {
        string text = "\n";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        if (rects != null)
        {
            FillAndStrokeRectangles(null, brush, rects);
            return;
        }
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// Each rect is drawn as a separate rectangle, so overlapping rects are painted twice; an empty
    /// array draws nothing.
    /// </summary>
    public void FillAndStrokeRectangles(Pen pen, Brush brush, Rect[] rects)
    {
        string text = "\u000b";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }
        if (rects == null)
        {
            throw new ArgumentNullException(text);
        }
        for (int i = 0; i < rects.Length; i++)
        {
            Rect rect = rects[i];
            drawingContext.DrawRectangle(brush, pen, new Rect(new Point(rect.X, rect.Y), new Size(rect.Width, rect.Height)));
        }
    }

    public void StrokeRoundedRectangle(Pen pen, Rect rect, Size corner)
    {
        StrokeRoundedRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
    }

    public void StrokeRoundedRectangle(Pen pen, int x, int y, int width, int height, int cornerWidth, int cornerHeight)
    {
        StrokeRoundedRectangle(pen, (double)x, (double)y, (double)width, (double)height, (double)cornerWidth, (double)cornerHeight);
    }

    public void StrokeRoundedRectangle(Pen pen, double x, double y, double width, double height, double cornerWidth, double cornerHeight)
    {
        string text = "\u0001";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        FillAndStrokeRoundedRectangle(pen, null, x, y, width, height, cornerWidth, cornerHeight);
    }

    public void FillRoundedRectangle(Brush brush, Rect rect, Size corner)
    {
        FillRoundedRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
    }

    public void FillRoundedRectangle(Brush brush, int x, int y, int width, int height, int cornerWidth, int cornerHeight)
    {
        FillRoundedRectangle(brush, (double)x, (double)y, (double)width, (double)height, (double)cornerWidth, (double)cornerHeight);
    }

    public void FillRoundedRectangle(Brush brush, double x, double y, double width, double height, double cornerWidth, double cornerHeight)
    {
        string text = "\u0010";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        FillAndStrokeRoundedRectangle(null, brush, x, y, width, height, cornerWidth, cornerHeight);
    }

    public void FillAndStrokeRoundedRectangle(Pen pen, Brush brush, Rect rect, Size corner)
    {
        FillAndStrokeRoundedRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
    }

    public void FillAndStrokeRoundedRectangle(Pen pen, Brush brush, int x, int y, int width, int height, int cornerWidth, int cornerHeight)
    {
        FillAndStrokeRoundedRectangle(pen, brush, (double)x, (double)y, (double)width, (double)height, (double)cornerWidth, (double)cornerHeight);
    }

    /// <summary>
    /// cornerWidth and cornerHeight are the full sizes of the corner ellipse and are halved into
    /// radii, e.g. 20 by 10 gives radii 10 and 5.
    /// </summary>
    public void FillAndStrokeRoundedRectangle(Pen pen, Brush brush, double x, double y, double width, double height, double cornerWidth, double cornerHeight)
    {
        string text = "\u0010";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }
        DrawingContext context = drawingContext;
        Rect rect = new Rect(x, y, width, height);
        double radiusX = cornerWidth / 2.0;
        double radiusY = cornerHeight / 2.0;
        context.DrawRoundedRectangle(brush, pen, rect, radiusX, radiusY);
    }

    public void StrokeEllipse(Pen pen, Rect rect)
    {
        StrokeEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void StrokeEllipse(Pen pen, int x, int y, int width, int height)
    {
        StrokeEllipse(pen, (double)x, (double)y, (double)width, (double)height);
    }

    /// <summary>
    /// Turns the bounding box into a center and radii: x=10, y=20, width=100, height=50 gives
    /// center (60,45) and radii 50 and 25.
    /// </summary>
    public void StrokeEllipse(Pen pen, double x, double y, double width, double height)
    {
        string text = "\u000b";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        double radiusX = width / 2.0;
        double radiusY = height / 2.0;
        drawingContext.DrawEllipse(null, pen, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
    }

    /// <summary>
    /// Unlike FillEllipse(Brush, Rect), this goes through the double overload and fills a real
    /// ellipse.
    /// </summary>
    public void FillEllipseRect(Brush brush, Rect rect)
    {
        FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillEllipse(Brush brush, int x, int y, int width, int height)
    {
        FillEllipse(brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void FillEllipse(Brush brush, double x, double y, double width, double height)
    {
        string text = "\u000b";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        double radiusX = width / 2.0;
        double radiusY = height / 2.0;
        drawingContext.DrawEllipse(brush, null, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
    }

    public void FillAndStrokeEllipse(Pen pen, Brush brush, Rect rect)
    {
        FillAndStrokeEllipse(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillAndStrokeEllipse(Pen pen, Brush brush, int x, int y, int width, int height)
    {
        FillAndStrokeEllipse(pen, brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void FillAndStrokeEllipse(Pen pen, Brush brush, double x, double y, double width, double height)
    {
        string text = "\f";

        // Either pen or brush may be null, but not both.
        if (brush != null || pen != null)
        {
            double radiusX = width / 2.0;
            double radiusY = height / 2.0;
            drawingContext.DrawEllipse(brush, pen, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
            return;
        }
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// The outline is always closed back to points[0]; the fill mode does not matter here because
    /// no brush is drawn.
    /// </summary>
    public void StrokePolygon(Pen pen, Point[] points)
    {
        string text = "\u0013";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points.Length < 2)
        {
            throw new ArgumentException(text);
        }

        drawingContext.DrawGeometry(null, pen, CreatePolygonGeometry(points, FillMode.Alternate, true));
    }

    /// <summary>
    /// The figure is closed, and fillMode picks Nonzero or EvenOdd for parts where the outline
    /// crosses itself.
    /// </summary>
    public void FillPolygon(Brush brush, Point[] points, FillMode fillMode)
    {
        string text = "\u0012";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points.Length < 2)
        {
            throw new ArgumentException(text);
        }

        drawingContext.DrawGeometry(brush, null, CreatePolygonGeometry(points, fillMode, true));
    }

    /// <summary>
    /// At least one of pen or brush must be non-null, and points needs two or more entries.
    /// </summary>
    public void FillAndStrokePolygon(Pen pen, Brush brush, Point[] points, FillMode fillMode)
    {
        string text = "\u000b";
        string text2 = "\0\u0016";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points == null)
        {
            throw new ArgumentNullException(text);
        }
        if (points.Length < 2)
        {
            throw new ArgumentException(text2);
        }
        drawingContext.DrawGeometry(brush, null, CreatePolygonGeometry(points, fillMode, true));
    }

    public void StrokePie(Pen pen, Rect rect, double startAngle, double sweepAngle)
    {
        StrokePie(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void StrokePie(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        StrokePie(pen, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    public void StrokePie(Pen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        string text = "\u0003";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        FillAndStrokePie(pen, null, x, y, width, height, startAngle, sweepAngle);
    }

    public void FillPie(Brush brush, Rect rect, double startAngle, double sweepAngle)
    {
        FillPie(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void FillPie(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        FillPie(brush, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    public void FillPie(Brush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        string text = "\u0006";
        if (brush == null)
        {
            throw new ArgumentNullException(text);
        }
        FillAndStrokePie(null, brush, x, y, width, height, startAngle, sweepAngle);
    }

    public void FillAndStrokePie(Pen pen, Brush brush, Rect rect, double startAngle, double sweepAngle)
    {
        FillAndStrokePie(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void FillAndStrokePie(Pen pen, Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        FillAndStrokePie(pen, brush, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    /// <summary>
    /// Builds a wedge: from the center, a line to the arc start, then the arc, then IsClosed goes
    /// back to the center. Example: box (0,0,100,100), start 0, sweep 90 gives center (50,50), arc
    /// from (100,50) clockwise to (50,100), which is the lower-right quarter on screen.
    /// </summary>
    public void FillAndStrokePie(Pen pen, Brush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        string text = "\f";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }

        Point center = new Point(x + width / 2.0, y + height / 2.0);
        Point arcStart;
        ArcSegment arcSegment = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out arcStart);
        PathFigure pathFigure = new PathFigure();
        pathFigure.StartPoint = center;
        pathFigure.Segments.Add(new LineSegment(arcStart, true));
        pathFigure.Segments.Add(arcSegment);
        pathFigure.IsClosed = true;
        PathGeometry pathGeometry = new PathGeometry();
        pathGeometry.Figures.Add(pathFigure);
        drawingContext.DrawGeometry(brush, pen, pathGeometry);
    }

    public void StrokeClosedCurve(Pen pen, Point[] points)
    {
        // Like the other overloads below, this fills in tension 0.5 and Alternate, which maps to
        // EvenOdd, for whatever is not passed.
        FillAndStrokeClosedCurve(pen, null, points, FillMode.Alternate, 0.5);
    }

    public void StrokeClosedCurve(Pen pen, Point[] points, double tension)
    {
        FillAndStrokeClosedCurve(pen, null, points, FillMode.Alternate, tension);
    }

    public void FillClosedCurve(Brush brush, Point[] points)
    {
        FillAndStrokeClosedCurve(null, brush, points, FillMode.Alternate, 0.5);
    }

    public void FillClosedCurve(Brush brush, Point[] points, FillMode fillMode)
    {
        FillAndStrokeClosedCurve(null, brush, points, fillMode, 0.5);
    }

    public void FillClosedCurve(Brush brush, Point[] points, FillMode fillMode, double tension)
    {
        FillAndStrokeClosedCurve(null, brush, points, fillMode, tension);
    }

    public void FillAndStrokeClosedCurve(Pen pen, Brush brush, Point[] points)
    {
        FillAndStrokeClosedCurve(pen, brush, points, FillMode.Alternate, 0.5);
    }

    public void FillAndStrokeClosedCurve(Pen pen, Brush brush, Point[] points, FillMode fillMode)
    {
        FillAndStrokeClosedCurve(pen, brush, points, fillMode, 0.5);
    }

    /// <summary>
    /// Closed cardinal spline in which each span takes its neighbours around the loop. Four points
    /// give four spans: (p3,p0,p1,p2), (p0,p1,p2,p3), (p1,p2,p3,p0) and (p2,p3,p0,p1). Three points
    /// give three spans, because the loop body does not run. A null points array throws
    /// NullReferenceException at Length.
    /// </summary>
    public void FillAndStrokeClosedCurve(Pen pen, Brush brush, Point[] points, FillMode fillMode, double tension)
    {
        string text = "\r";
        string text2 = "\0\u0016";
        if (pen == null && brush == null)
        {
            throw new ArgumentNullException(text);
        }
        int count = points.Length;
        // An empty array draws nothing, while a single point throws ArgumentException.
        if (count == 0)
        {
            return;
        }
        if (count < 2)
        {
            throw new ArgumentException(text2, text2);
        }
        tension /= 3.0;
        PathFigure pathFigure = new PathFigure();
        pathFigure.IsClosed = true;
        pathFigure.StartPoint = new Point(points[0].X, points[0].Y);
        // Two points give one straight span, and IsClosed then draws the line back, so the closed
        // curve collapses to a line.
        if (count == 2)
        {
            pathFigure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[1], tension));
        }
        else
        {
            pathFigure.Segments.Add(CreateCurveSegment(points[count - 1], points[0], points[1], points[2], tension));
            for (int i = 1; i < count - 2; i++)
            {
                pathFigure.Segments.Add(CreateCurveSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
            }
            pathFigure.Segments.Add(CreateCurveSegment(points[count - 3], points[count - 2], points[count - 1], points[0], tension));
            pathFigure.Segments.Add(CreateCurveSegment(points[count - 2], points[count - 1], points[0], points[1], tension));
        }
        PathGeometry pathGeometry = new PathGeometry();
        pathGeometry.FillRule = ((fillMode == FillMode.Winding) ? FillRule.Nonzero : FillRule.EvenOdd);
        pathGeometry.Figures.Add(pathFigure);
        drawingContext.DrawGeometry(brush, pen, pathGeometry);
    }

    public void StrokePath(Pen pen, WPFGraphicsPath path)
    {
        string text = "\u0018";
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (path == null)
        {
            throw new ArgumentNullException(text);
        }
        // Strokes the geometry held in path.dqp without filling it.
        drawingContext.DrawGeometry(null, pen, path.dqp);
    }

    public void FillPath(Brush brush, WPFGraphicsPath path)
    {
        drawingContext.DrawGeometry(brush, null, path.dqp);
    }

    internal PathGeometry FillPathGeometry(Brush brush, WPFGraphicsPath path)
    {
        // Draws the fill and returns the very geometry object that was drawn, not a copy.
        drawingContext.DrawGeometry(brush, null, path.dqp);
        return path.dqp;
    }

    public void StrokePathWithBrush(Pen pen, WPFGraphicsPath path)
    {
        string text = null;
        if (pen == null)
        {
            throw new ArgumentNullException(text);
        }
        if (path == null)
        {
            throw new ArgumentNullException(text);
        }
        // The pen's own brush fills the inside as well, so outline and interior share one brush.
        drawingContext.DrawGeometry(pen.Brush, pen, path.dqp);
    }

    public void DrawText(string text, FontInfo2 font, Brush brush, Point location, WPFStringFormat format)
    {
        // A point becomes a zero-size layout rect, and only its location is used when drawing.
        DrawText(text, font, brush, new Rect(location.X, location.Y, 0.0, 0.0), format);
    }

    public void DrawText(string text, FontInfo2 font, Brush brush, double x, double y)
    {
        DrawText(text, font, brush, new Rect(x, y, 0.0, 0.0), TextFormats.ᜄ());
    }

    public void DrawText(string text, FontInfo2 font, Brush brush, double x, double y, WPFStringFormat format)
    {
        DrawText(text, font, brush, new Rect(x, y, 0.0, 0.0), format);
    }

    public void DrawText(string text, FontInfo2 font, Brush brush, Rect layout)
    {
        DrawText(text, font, brush, layout, TextFormats.ᜄ());
    }

    public void DrawText(string text, FontInfo2 font, Brush brush, Rect layout, WPFStringFormat format)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        if (font == null)
        {
            throw new ArgumentNullException("");
        }
        if (brush == null)
        {
            // A null brush is replaced by white rather than rejected.
            brush = new SolidColorBrush(Colors.White);
        }
        // Baseline alignment only works with a zero-height layout; a layout with any height throws
        // InvalidOperationException.
        if (format != null && format.LineAlignment == WPFLineAlignment.BaseLine && layout.Height != 0.0)
        {
            throw new InvalidOperationException("");
        }
        // Empty text returns only after the argument checks, so a null font still throws for an
        // empty string.
        if (text.Length == 0)
        {
            return;
        }
        if (format == null)
        {
            format = TextFormats.ᜄ();
        }
        font.ᜀ(font.ᜌ());
        font.ᜅ();
        font.ᜅ();
        bool strikeout = ((font.ᜅ() & WPFFontStyle.Strikeout) != WPFFontStyle.Regular);
        bool underline = ((font.ᜅ() & WPFFontStyle.Underline) != WPFFontStyle.Regular);
        var formattedText = WpfFontHelper.CreateFormattedText(text, font.oul, font.ᜌ(), brush);

        // Near, Center and Far map to Left, Center and Right; any other alignment value returns
        // without drawing.
        WPFStringAlignment alignment = format.Alignment;

        if (alignment == WPFStringAlignment.Near)
        {
            formattedText.TextAlignment = TextAlignment.Left;
        }
        else if (alignment == WPFStringAlignment.Center)
        {
            formattedText.TextAlignment = TextAlignment.Center;
        }
        else if (alignment == WPFStringAlignment.Far)
        {
            formattedText.TextAlignment = TextAlignment.Right;
        }
        else
        {
            return;
        }
        if (underline)
        {
            formattedText.SetTextDecorations(TextDecorations.Underline);
        }
        if (strikeout)
        {
            formattedText.SetTextDecorations(TextDecorations.Strikethrough);
        }
        // Reads the orientation from the signs of currentMatrix. If both diagonal entries are
        // zero, as for a 90° rotation (M11=0, M22=0, M12=1, M21=-1), the off-diagonal signs are
        // used instead, giving scaleX=1 and scaleY=-1; a sign of zero becomes 1.
        double scaleX = Math.Sign(currentMatrix.M11);
        double scaleY = Math.Sign(currentMatrix.M22);
        if (scaleX == 0.0 && scaleY == 0.0)
        {
            scaleX = Math.Sign(currentMatrix.M12);
            scaleY = Math.Sign(currentMatrix.M21);
        }
        if (scaleX == 0.0)
        {
            scaleX = 1.0;
        }
        if (scaleY == 0.0)
        {
            scaleY = 1.0;
        }
        // Text is flipped only when both signs are negative, e.g. a 180° rotation with M11=M22=-1
        // pushes ScaleTransform(-1,-1) around the draw and pops it right after, so pushCount does
        // not change.
        bool mirrored = scaleX < 0.0 && scaleY < 0.0;
        if (mirrored)
        {
            drawingContext.PushTransform(new ScaleTransform(scaleX, scaleY));
        }
        // Only the layout location is used; the width and height of the rect do not wrap or clip
        // the text.
        drawingContext.DrawText(formattedText, layout.Location);
        if (mirrored)
        {
            drawingContext.Pop();
        }
    }

    /// <summary>
    /// Builds the same FormattedText as DrawText, with a black brush, and returns its size; the
    /// width includes trailing whitespace, so "ab " measures wider than "ab".
    /// </summary>
    public Size MeasureText(string text, FontInfo2 font, WPFStringFormat format)
    {
        string message = "\b";
        if (text == null)
        {
            throw new ArgumentNullException(message);
        }
        if (font == null)
        {
            throw new ArgumentNullException(message);
        }
        if (format == null)
        {
            throw new ArgumentNullException(message);
        }
        var formattedText = WpfFontHelper.CreateFormattedText(text, font.oul, font.ᜌ(), Brushes.Black);
        return new Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
    }

    public Size MeasureText(string text, FontInfo2 font)
    {
        return MeasureText(text, font, TextFormats.ᜄ());
    }

    public void DrawImage(BitmapSource image, Point location)
    {
        DrawImage(image, location.X, location.Y);
    }

    public void DrawImage(BitmapSource image, int x, int y)
    {
        DrawImage(image, (double)x, (double)y);
    }

    /// <summary>
    /// BitmapSource.Width and Height are in 1/96-inch units, so a 200-pixel image stored at 192 DPI
    /// is drawn 100 units wide.
    /// </summary>
    public void DrawImage(BitmapSource image, double x, double y)
    {
        string empty = string.Empty;
        if (image != null)
        {
            double width = image.Width;
            double height = image.Height;
            drawingContext.DrawImage(image, new Rect(x, y, width, height));
            return;
        }

        throw new ArgumentNullException(empty);
    }

    public void DrawImage(BitmapSource image, Rect rect)
    {
        DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawImage(BitmapSource image, int x, int y, int width, int height)
    {
        DrawImage(image, (double)x, (double)y, (double)width, (double)height);
    }

    /// <summary>
    /// Stretches the image into the given rectangle whatever its aspect ratio.
    /// </summary>
    public void DrawImage(BitmapSource image, double x, double y, double width, double height)
    {
        if (image == null)
        {
            string text = "\u0005";
            throw new ArgumentNullException(text);
        }
        drawingContext.DrawImage(image, new Rect(x, y, width, height));
    }

    /// <summary>
    /// Throws on a null image, then draws the image into the destination rectangle.
    /// </summary>
    public void DrawImageRegion(BitmapSource image, Rect destination, Rect source, WPFGraphicsUnit sourceUnit)
    {
        string text = "\u0011";
        if (image == null)
        {
            throw new ArgumentNullException(text);
        }
        drawingContext.DrawImage(image, new Rect(destination.X, destination.Y, destination.Width, destination.Height));
    }

    /// <summary>
    /// Red 1-unit outline with both diagonals, which shows the exact extent of rect.
    /// </summary>
    public void DrawDebugBox(Rect rect)
    {
        double x = rect.X;
        double y = rect.Y;
        double width = rect.Width;
        double height = rect.Height;
        Pen pen = new Pen(Brushes.Red, 1.0);
        drawingContext.DrawRectangle(null, pen, new Rect(x, y, width, height));
        drawingContext.DrawLine(pen, new Point(x, y), new Point(x + width, y + height));
        drawingContext.DrawLine(pen, new Point(x + width, y), new Point(x, y + height));
    }

    /// <summary>
    /// CaptureState resets currentMatrix to identity, and the given matrix is stored in
    /// pendingMatrix only after that capture.
    /// </summary>
    internal WPFGraphicsState SaveState(Matrix matrix)
    {
        WPFGraphicsState result = CaptureState();
        pendingMatrix = matrix;
        return result;
    }

    public WPFGraphicsState CaptureState()
    {
        // The snapshot records currentMatrix and a clip clone, and is then handed to stateStack.ᜁ.
        WPFGraphicsState graphicsState = new WPFGraphicsState();
        StateSnapshot snapshot = new StateSnapshot(this, graphicsState);
        snapshot.ᜀ(currentMatrix);
        Geometry geometry = clipGeometry;
        if (geometry != null)
        {
            // A clone keeps the saved clip separate from the object that clipGeometry refers to.
            geometry = geometry.Clone();
        }
        snapshot.ᜀ(geometry);
        stateStack.ᜁ(snapshot);
        // In WPF, default(Matrix) is the identity, so matrices applied after the capture start
        // from no transform.
        currentMatrix = default(Matrix);
        return graphicsState;
    }

    /// <summary>
    /// Passes state.ᜀ to stateStack.ᜀ, reloads currentMatrix and clipGeometry from it, and resets
    /// pendingMatrix to identity; a null state throws ArgumentNullException.
    /// </summary>
    public void RestoreState(WPFGraphicsState state)
    {
        if (state == null)
        {
            throw new ArgumentNullException("");
        }
        stateStack.ᜀ(state.ᜀ);
        currentMatrix = state.ᜀ.ᜃ();
        clipGeometry = state.ᜀ.ᜀ();
        pendingMatrix = default(Matrix);
    }

    public void RestoreLastState()
    {
        // With a count of zero there is nothing to restore, and InvalidOperationException is
        // thrown; otherwise the object read through stateStack.ᜁ().ᜇ goes to RestoreState.
        if (stateStack.ᜀ() == 0)
        {
            throw new InvalidOperationException(sьṛ.ᜀ("\u0002\0י​\u200frÜൺଚ‍"));
        }
        RestoreState(stateStack.ᜁ().ᜇ);
    }

    public ScopedState CreateScope()
    {
        // Equal unit rects give a scale of 1 and no offset, so the applied matrix is the identity,
        // but the scope still saves currentMatrix for EndScope.
        return BeginScope(new Rect(0.0, 0.0, 1.0, 1.0), new Rect(0.0, 0.0, 1.0, 1.0), WPFGraphicsUnit.Point);
    }

    /// <summary>
    /// Only Point units are accepted. The snapshot saves currentMatrix, and then a matrix mapping
    /// source onto destination is applied. Example: source (0,0,1,1) and destination (10,20,100,50)
    /// give scale 100 and 50 with a pre-offset of (0.1,0.4), so (0,0) maps to (10,20) and (1,1) to
    /// (110,70).
    /// </summary>
    public ScopedState BeginScope(Rect destination, Rect source, WPFGraphicsUnit sourceUnit)
    {
        if (sourceUnit != WPFGraphicsUnit.Point)
        {
            throw new ArgumentException(sьṛ.ᜀ("\n\0א​\u200f†Èࠔଞᤘᰜ⬚ⴠ㘢㴤㰦㼨㤪䴬昮嘰"), sьṛ.ᜀ("\n\0א​\u200f†Èࠔଞᤘᰜ⬚ⴠ㘢㴤㰦㼨㤪䴬昮嘰"));
        }
        ScopedState scope = new ScopedState();
        StateSnapshot snapshot = new StateSnapshot(this, scope);
        snapshot.ᜀ(currentMatrix);
        stateStack.ᜁ(snapshot);
        Matrix matrix = default(Matrix);
        double scaleX = destination.Width / source.Width;
        double scaleY = destination.Height / source.Height;
        matrix.TranslatePrepend(-source.X, -source.Y);
        matrix.ScalePrepend(scaleX, scaleY);
        matrix.TranslatePrepend(destination.X / scaleX, destination.Y / scaleY);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
        return scope;
    }

    /// <summary>
    /// Reloads only currentMatrix; unlike RestoreState, this leaves clipGeometry and pendingMatrix
    /// as they are.
    /// </summary>
    public void EndScope(ScopedState scope)
    {
        if (scope == null)
        {
            throw new ArgumentNullException("");
        }
        stateStack.ᜀ(scope.ᜀ);
        currentMatrix = scope.ᜀ.ᜃ();
    }

    public int StateCount()
    {
        return stateStack.ᜀ();
    }

    /// <summary>
    /// When recording, six black bands are filled around the previous selection: 1-unit bands along
    /// the left, top, bottom and right edges, plus 5-unit-offset bands below Height+1 and right of
    /// Width+1. Example: selection (0,0,100,50) gives a left band (-1,-1)-(0,50) and a top band
    /// (-1,-1)-(101,0). The new rect is stored only after that.
    /// </summary>
    public void DrawSelectionFrame(Rect rect)
    {
        if (isRecording)
        {
            Point topLeft = new Point(selection.Left, selection.Top);
            Point bottomLeft = new Point(selection.Left, selection.Bottom);
            Point topRight = new Point(selection.Right, selection.Top);
            Point bottomRight = new Point(selection.Right, selection.Bottom);
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(new Point(topLeft.X - 1d, topLeft.Y - 1d), new Point(bottomLeft.X, bottomLeft.Y)));
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(new Point(topLeft.X - 1d, topLeft.Y - 1d), new Point(topRight.X + 1d, topRight.Y)));
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(new Point(5d, Height + 1d), new Point(bottomRight.X + 5, bottomRight.Y + 5)));
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(new Point(bottomLeft.X - 1d, bottomLeft.Y), new Point(bottomRight.X + 1, bottomRight.Y + 1)));
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(new Point(Width + 1d, 5), new Point(bottomRight.X + 5, bottomRight.Y + 5)));
            FillRectangle(new SolidColorBrush(Colors.Black), new Rect(topRight, new Point(bottomRight.X + 1, bottomRight.Y + 1)));
        }
        selection = rect;
    }

    public Rect GetSelection()
    {
        return selection;
    }

    public void PrependTranslation(double offsetX, double offsetY)
    {
        // Starting from the identity, this applies a pure translation with Prepend order.
        Matrix matrix = default(Matrix);
        matrix.TranslatePrepend(offsetX, offsetY);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void TranslateWithOrder(double offsetX, double offsetY, MatrixOrder order)
    {
        // On an identity matrix, Translate and TranslatePrepend give the same matrix, so order
        // only changes the result inside ApplyMatrix, where Append passes the inverse.
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.Translate(offsetX, offsetY);
        }
        else
        {
            matrix.TranslatePrepend(offsetX, offsetY);
        }
        ApplyMatrix(matrix, order);
    }

    public void PrependScale(double scaleX, double scaleY)
    {
        // Unlike the other helpers, this starts from currentMatrix. Example: current
        // translate(10,0) with ScalePrepend(2,2) maps (1,0) first to (2,0), then to (12,0), and
        // that combined matrix is applied.
        Matrix matrix = currentMatrix;
        matrix.ScalePrepend(scaleX, scaleY);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void ScaleWithOrder(double scaleX, double scaleY, MatrixOrder order)
    {
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.Scale(scaleX, scaleY);
        }
        else
        {
            matrix.ScalePrepend(scaleX, scaleY);
        }
        ApplyMatrix(matrix, order);
    }

    public void PrependUniformScale(double scale)
    {
        // Uniform scale from the identity, applied with Prepend order.
        Matrix matrix = default(Matrix);
        matrix.ScalePrepend(scale, scale);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void UniformScaleWithOrder(double scale, MatrixOrder order)
    {
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.Scale(scale, scale);
        }
        else
        {
            matrix.ScalePrepend(scale, scale);
        }
        ApplyMatrix(matrix, order);
    }

    public void PrependRotation(double angle)
    {
        // Rotation in degrees about the origin, built on the identity.
        Matrix matrix = default(Matrix);
        matrix.RotatePrepend(angle);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void RotateWithOrder(double angle, MatrixOrder order)
    {
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.Rotate(angle);
        }
        else
        {
            matrix.RotatePrepend(angle);
        }
        ApplyMatrix(matrix, order);
    }

    public void PrependRotationAt(double angle, Point center)
    {
        // Rotation in degrees about center, built on the identity.
        Matrix matrix = default(Matrix);
        matrix.RotateAtPrepend(angle, center.X, center.Y);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void RotateAtWithOrder(double angle, Point center, MatrixOrder order)
    {
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.RotateAt(angle, center.X, center.Y);
        }
        else
        {
            matrix.RotateAtPrepend(angle, center.X, center.Y);
        }
        ApplyMatrix(matrix, order);
    }

    public void PrependMatrix(Matrix value)
    {
        Matrix matrix = default(Matrix);
        // Prepending a matrix to the identity yields the matrix itself, so the value passes
        // through unchanged.
        matrix.Prepend(value);
        ApplyMatrix(matrix, MatrixOrder.Prepend);
    }

    public void MultiplyMatrix(Matrix value, MatrixOrder order)
    {
        Matrix matrix = default(Matrix);
        if (order == MatrixOrder.Append)
        {
            matrix.Append(value);
        }
        else
        {
            matrix.Prepend(value);
        }
        ApplyMatrix(matrix, order);
    }

    /// <summary>
    /// Wraps the matrix and passes it to stateStack.ᜁ().ᜀ. For Append order the inverse is passed
    /// instead, e.g. translate(5,0) becomes translate(-5,0). Transform.Inverse returns null for a
    /// non-invertible matrix, and the cast then passes null along.
    /// </summary>
    public void ApplyMatrix(Matrix matrix, MatrixOrder order)
    {
        MatrixTransform matrixTransform = new MatrixTransform
        {
            Matrix = matrix
        };
        if (order == MatrixOrder.Append)
        {
            matrixTransform = (MatrixTransform)matrixTransform.Inverse;
        }
        stateStack.ᜁ().ᜀ(matrixTransform);
    }

    public void ClipToRect(Rect rect)
    {
        WPFGraphicsPath graphicsPath = new WPFGraphicsPath();
        graphicsPath.AddRectangle(rect);
        // The rectangle is wrapped in a path and handed on with Replace mode.
        ClipToPathWithMode(graphicsPath, WPFCombineMode.Replace);
    }

    public void ClipToPath(WPFGraphicsPath path)
    {
        ClipToPathWithMode(path, WPFCombineMode.Replace);
    }

    public void ClipToRectWithMode(Rect rect, WPFCombineMode mode)
    {
        WPFGraphicsPath graphicsPath = new WPFGraphicsPath();
        graphicsPath.AddRectangle(rect);
        ClipToPathWithMode(graphicsPath, mode);
    }

    /// <summary>
    /// A non-null path goes to IntersectClip; a null path throws ArgumentNullException.
    /// </summary>
    public void ClipToPathWithMode(WPFGraphicsPath path, WPFCombineMode mode)
    {
        if (path != null)
        {
            IntersectClip(path);
            return;
        }
        string text = "\v";
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// Inverts an affine matrix from its 2x2 determinant. Example: scale (2,4) with offset (10,20)
    /// has determinant 8 and gives M11 0.5, M22 0.25, offset (-5,-5), so x' = 2x+10 maps back to x
    /// = 0.5x'-5. A zero determinant yields infinities or NaN.
    /// </summary>
    private Matrix InvertMatrix(Matrix matrix)
    {
        double determinant = matrix.M11 * matrix.M22 - matrix.M12 * matrix.M21;
        return new Matrix(matrix.M22 / determinant, -matrix.M12 / determinant, -matrix.M21 / determinant, matrix.M11 / determinant, (matrix.M21 * matrix.OffsetY - matrix.M22 * matrix.OffsetX) / determinant, (matrix.M12 * matrix.OffsetX - matrix.M11 * matrix.OffsetY) / determinant);
    }

    public void ClipRect(Rect rect)
    {
        WPFGraphicsPath graphicsPath = new WPFGraphicsPath();
        graphicsPath.AddRectangle(rect);
        IntersectClip(graphicsPath);
    }

    /// <summary>
    /// The first path becomes the clip as the same geometry object; later paths are intersected
    /// with it, e.g. (0,0,100,100) and then (50,50,100,100) leave the area (50,50,50,50). The path
    /// is also passed to stateStack.ᜁ().ᜀ.
    /// </summary>
    public void IntersectClip(WPFGraphicsPath path)
    {
        if (path != null)
        {
            if (clipGeometry == null)
            {
                clipGeometry = path.dqp;
            }
            else
            {
                clipGeometry = Geometry.Combine(clipGeometry, path.dqp, GeometryCombineMode.Intersect, null);
            }
            stateStack.ᜁ().ᜀ(path.dqp);
            return;
        }
        string text = "\a";
        throw new ArgumentNullException(text);
    }

    /// <summary>
    /// Throws ArgumentNullException for null text and accepts any other string, including an empty
    /// one.
    /// </summary>
    public void ValidateText(string text)
    {
        if (text != null)
        {
            return;
        }
        throw new ArgumentNullException("");
    }

    /// <summary>
    /// Created on first use and cached, so every call returns the same handle for this canvas.
    /// </summary>
    public RenderHandle GetHandle()
    {
        if (renderHandle == null)
        {
            renderHandle = new RenderHandle(this);
        }
        return renderHandle;
    }

    /// <summary>
    /// Copies each Point into a new array, so later edits to either array do not affect the other;
    /// null comes back as null.
    /// </summary>
    internal static Point[] ClonePoints(Point[] points)
    {
        Point[] array;
        if (points != null)
        {
            int count = points.Length;
            array = new Point[count];
            for (int i = 0; i < count; i++)
            {
                array[i].X = points[i].X;
                array[i].Y = points[i].Y;
            }
        }
        else
        {
            array = null;
        }
        return array;
    }

    /// <summary>
    /// Same copy as ClonePoints: a new array of equal length, with null passed through.
    /// </summary>
    internal static Point[] ClonePointArray(Point[] points)
    {
        Point[] array;
        if (points != null)
        {
            int count = points.Length;
            array = new Point[count];
            for (int i = 0; i < count; i++)
            {
                array[i].X = points[i].X;
                array[i].Y = points[i].Y;
            }
        }
        else
        {
            array = null;
        }
        return array;
    }

    /// <summary>
    /// TransformGroup.Value multiplies its children in the order they were added, so the first
    /// transform from StateSnapshot.lqc applies first, e.g. Rotate then Translate moves the rotated
    /// result.
    /// </summary>
    internal MatrixTransform CollapseTransforms()
    {
        TransformGroup transformGroup = new TransformGroup();
        foreach (Transform item in StateSnapshot.lqc)
        {
            transformGroup.Children.Add(item);
        }
        return new MatrixTransform
        {
            Matrix = transformGroup.Value
        };
    }

    /// <summary>
    /// Same combination as CollapseTransforms, returned as a bare Matrix rather than a
    /// MatrixTransform.
    /// </summary>
    internal Matrix CombineTransforms()
    {
        TransformGroup transformGroup = new TransformGroup();
        foreach (Transform item in StateSnapshot.lqc)
        {
            transformGroup.Children.Add(item);
        }
        return transformGroup.Value;
    }

    /// <summary>
    /// Handle bound to one canvas; GetHandle creates at most one per canvas.
    /// </summary>
    public class RenderHandle
    {
        private byte flags;
        private int index;
        private WpfRenderCanvas owner;
        internal RenderHandle(WpfRenderCanvas canvas)
        {
            owner = canvas;
        }
        public void ApplyOpacity(double opacity)
        {
        }
    }

    /// <summary>
    /// Small object that keeps a reference to the canvas it was created for.
    /// </summary>
    public class ResourceTag
    {
        private long tag;
        private WpfRenderCanvas owner;
        internal ResourceTag(WpfRenderCanvas canvas)
        {
            owner = canvas;
        }
    }
}
