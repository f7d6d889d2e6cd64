/*
 * Records drawing commands for one page into a WPF DrawingVisual and exposes them as the canvas's
 * visual children. BeginPage opens CurrentVisual and ActiveContext, sizes the canvas and paints a
 * white page. The shape, text and image methods then write into ActiveContext, so they only work
 * while a page is open. FinishDrawing closes the context and adds the visual to Visuals, while
 * Invalidate closes it and drops the visual. Transforms and clips follow two paths: some methods
 * push straight onto ActiveContext and are counted in pushCount so SaveState and PopSavedStates
 * can undo them, and others record matrices and clip geometry through AddTransform,
 * IntersectClipPath and StateStack, with CaptureState/ApplyState and
 * BeginScaledPage/RestoreSnapshot saving and restoring the matrix field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render.Graphics;

internal partial class WpfPdfCanvas : System.Windows.Controls.Canvas
{
    #region << Variables >>

    /// <summary>
    /// The factor that converts degrees to radians.
    /// </summary>
    public const double DegreesToRadians = Math.PI / 180d;
    /// <summary>
    /// <see cref="Math.PI"/>/2
    /// </summary>
    public const double HalfPi = Math.PI / 2;

    /// <summary>
    /// Holds the finished page visuals with this canvas as their parent; VisualChildrenCount
    /// reports its size, and FinishDrawing is the only shown method that adds to it.
    /// </summary>
    internal VisualCollection Visuals;
    /// <summary>
    /// Number of context pushes made since the last SaveState that PopSavedStates will pop;
    /// ClipToFigure, ClipToRect, RotateBy2, ScaleBy2, ConcatTransform and TranslateBy with
    /// uncounted false increment it.
    /// </summary>
    private int pushCount;
    private bool isSuspended;
    /// <summary>
    /// The page visual being drawn; null before BeginPage and after EndDrawing, so the Drawing
    /// property needs an open page.
    /// </summary>
    internal DrawingVisual CurrentVisual;
    /// <summary>
    /// Open render context of CurrentVisual; every drawing, clip and push method writes through it,
    /// so none of them may run before BeginPage.
    /// </summary>
    internal DrawingContext ActiveContext;
    /// <summary>
    /// Matrix reported by Transform, read by DrawText to decide on flipping, saved by CaptureState
    /// and BeginScaledPage, and reset to Identity by CaptureState.
    /// </summary>
    private Matrix matrix;
    /// <summary>
    /// Created in the constructor with this canvas; the transform, clip and state methods reach it
    /// only through its nma, nlz and related calls.
    /// </summary>
    internal StateManager StateStack;
    internal int RenderMode;
    internal string Label;
    private Geometry clipGeometry;
    private WPFGraphicsUnit graphicsUnit;
    private Size pageSize;
    /// <summary>
    /// Set by the first EndDrawing call so later calls do nothing; BeginPage never clears it.
    /// </summary>
    private bool finished;
    /// <summary>
    /// Set by BeginState and cleared to Identity by ApplyState.
    /// </summary>
    internal Matrix PendingTransform;
    private Rect clipBounds;
    private ResourceCache cache;
    /// <summary>
    /// When false, setting ClipBounds only stores the rectangle and draws no frame.
    /// </summary>
    private bool showBorder = true;
    /// <summary>
    /// Outer pushCount values saved by SaveState, one per nesting level, and restored by
    /// PopSavedStates.
    /// </summary>
    private Stack<int> savedCounts = new Stack<int>();
    private Point lastPoint = default(Point);
    #endregion

    #region << Constructor >>
    public WpfPdfCanvas()
    {
        // The VisualCollection is given the canvas as its parent so visuals added to it attach to
        // this element.
        Visuals = new VisualCollection(this);
        StateStack = new StateManager(this);
    }
    #endregion

    #region << Properties >>

    /// <summary>
    /// Gets or sets the current transform matrix.
    /// </summary>
    public Matrix Transform
    {
        get { return matrix; }
        set
        {
            // An equal matrix returns early, so assigning the same value twice records only one
            // transform through AddTransform.
            if (matrix.Equals(value))
                return;
            matrix = value;
            AddTransform(value, MatrixOrder.Prepend);
        }
    }

    internal bool IsSuspended
    {
        get { return isSuspended; }
        set { isSuspended = value; }
    }

    internal bool ShowBorder
    {
        set { showBorder = value; }
    }

    /// <summary>
    /// Gets the accumulated clip geometry.
    /// </summary>
    internal Geometry ClipGeometry
    {
        get { return clipGeometry; }
    }

    public DrawingContext Context
    {
        get { return ActiveContext; }
    }

    public DrawingVisual Visual
    {
        get { return CurrentVisual; }
    }

    /// <summary>
    /// Dereferences CurrentVisual, so reading it before BeginPage or after Invalidate throws a
    /// NullReferenceException.
    /// </summary>
    public DrawingGroup Drawing
    {
        get { return CurrentVisual.Drawing; }
    }

    protected override int VisualChildrenCount
    {
        get { return Visuals.Count; }
    }

    public WPFGraphicsUnit GraphicsUnit
    {
        get { return graphicsUnit; }
        set { graphicsUnit = value; }
    }

    public Point LastPoint
    {
        get { return lastPoint; }
        set { lastPoint = value; }
    }

    /// <summary>
    /// Gets or sets the page size.
    /// </summary>
    public Size PageSize
    {
        get { return pageSize; }
        set { pageSize = value; }
    }

    /// <summary>
    /// Gets or sets the clip bounds; setting them draws a frame around the page when borders are shown.
    /// </summary>
    public Rect ClipBounds
    {
        get { return clipBounds; }
        set
        {
            // The value is stored first, so even with borders off ClipBounds reads back what was
            // set; drawing the frame needs an open ActiveContext.
            clipBounds = value;
            if (!showBorder)
                return;

            Point topLeft = new Point(clipBounds.Left, clipBounds.Top);
            Point bottomLeft = new Point(clipBounds.Left, clipBounds.Bottom);
            Point topRight = new Point(clipBounds.Right, clipBounds.Top);
            Point bottomRight = new Point(clipBounds.Right, clipBounds.Bottom);
            // The six bars are a 1-unit line on each side plus two 5-unit bands past Width and
            // Height; for clip bounds and size 0,0,100,50 they are left (-1,-1)-(0,50), top
            // (-1,-1)-(101,0), bottom band (5,51)-(105,55), bottom (-1,50)-(101,51), right band
            // (101,5)-(105,55) and right (100,0)-(101,51).
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(new Point(topLeft.X - 1d, topLeft.Y - 1d), new Point(bottomLeft.X, bottomLeft.Y)));
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(new Point(topLeft.X - 1d, topLeft.Y - 1d), new Point(topRight.X + 1d, topRight.Y)));
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(new Point(5d, Height + 1d), new Point(bottomRight.X + 5d, bottomRight.Y + 5d)));
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(new Point(bottomLeft.X - 1d, bottomLeft.Y), new Point(bottomRight.X + 1d, bottomRight.Y + 1d)));
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(new Point(Width + 1d, 5d), new Point(bottomRight.X + 5d, bottomRight.Y + 5d)));
            FillRectangle2(new SolidColorBrush(Colors.Black), new Rect(topRight, new Point(bottomRight.X + 1d, bottomRight.Y + 1d)));
        }
    }

    public int StackDepth
    {
        // Depth as reported by StateStack.nlz(); RestoreStateFromStack refuses to run when this is
        // zero.
        get { return StateStack.nlz(); }
    }

    public ResourceCache Cache
    {
        get
        {
            // Created on first access and reused after that, so every caller shares one
            // ResourceCache per canvas.
            if (cache == null)
                cache = new ResourceCache(this);
            return cache;
        }
    }
    #endregion

    internal void ClearVisuals()
    {
        // Clears the panel's Children collection; the page visuals held in Visuals are left in
        // place.
        Children.Clear();
    }

    /// <summary>
    /// Opens a new drawing visual for a page of the given size and paints its white background.
    /// </summary>
    public void BeginPage(double width, double height, bool drawBorder)
    {
        // Each call starts a fresh visual and context; the previous context is not closed here, so
        // FinishDrawing or Invalidate should end the earlier page first.
        CurrentVisual = new DrawingVisual();
        ActiveContext = CurrentVisual.RenderOpen();
        PageSize = new Size(width, height);
        Width = width;
        Height = height;
        // The frame is drawn before the white fill, but every bar lies outside or on the edge of
        // the 0..Width by 0..Height area, so the fill does not paint over it.
        if (drawBorder)
            ClipBounds = new Rect(0d, 0d, Width, Height);
        FillRectangle(new SolidColorBrush(Colors.White), new Rect(0d, 0d, Width, Height));
    }

    /// <summary>
    /// The figure's StartPoint keeps its default (0,0) and the three segments run to the right edge
    /// plus 5, the bottom-right corner plus 5 and the bottom edge plus 5; for bounds 0,0,100,50 the
    /// closed shape has corners (0,0),(105,0),(105,55),(0,55).
    /// </summary>
    internal static PathGeometry CreateBoundsPath(Rect bounds)
    {
        PathFigure p = new PathFigure();
        LineSegment l1 = new LineSegment();
        l1.Point = new Point(bounds.X + bounds.Width + 5, bounds.Y);
        LineSegment l2 = new LineSegment();
        l2.Point = new Point(bounds.X + bounds.Width + 5, bounds.Y + bounds.Height + 5);
        LineSegment l3 = new LineSegment();
        l3.Point = new Point(bounds.X, bounds.Y + bounds.Height + 5);
        p.Segments.Add(l1);
        p.Segments.Add(l2);
        p.Segments.Add(l3);
        p.IsFilled = true;
        p.IsClosed = true;
        PathGeometry pg = new PathGeometry();
        pg.Figures.Add(p);
        return pg;
    }

    public void StrokeRectangle(Pen pen, Rect rect)
    {
        ActiveContext.DrawRectangle(null, pen, rect);
    }

    /// <summary>
    /// Draws a rectangle with a specified Brush, position, width and height.
    /// </summary>
    /// <param name="brush">The specified Brush.</param>
    /// <param name="rect">The position and size of this rectangle.</param>
    public void FillRectangle(Brush brush, Rect rect)
    {
        ActiveContext.DrawRectangle(brush, null, rect);
    }

    /// <summary>
    /// Closes the drawing context and adds the current visual to the visual collection.
    /// </summary>
    public void FinishDrawing()
    {
        // The Contains check keeps a visual from being added twice when FinishDrawing is called
        // more than once for the same page.
        ActiveContext.Close();
        if (!Visuals.Contains(CurrentVisual))
            Visuals.Add(CurrentVisual);
    }

    /// <summary>
    /// Undoes all counted pushes of the current level, popping ActiveContext and the
    /// StateStack.nma().nlt() stack once each; for example SaveState, RotateBy2 and ConcatTransform
    /// give a count of 2, so both are popped.
    /// </summary>
    public void PopSavedStates()
    {
        int count = pushCount;
        for (int i = 0; i < count; i++)
        {
            ActiveContext.Pop();
            StateStack.nma().nlt().Pop();
        }
        // Brings back the count of the enclosing level; without a matching earlier SaveState the
        // Stack<int>.Pop call throws InvalidOperationException.
        pushCount = savedCounts.Pop();
    }

    public void RestoreState()
    {
        // Undoes exactly one counted push, decrementing pushCount so a later PopSavedStates does
        // not pop it again.
        pushCount--;
        StateStack.nma().nlt().Pop();
        ActiveContext.Pop();
    }

    public void SaveState()
    {
        // Starts a new nesting level; pushes made after this are the ones PopSavedStates will
        // undo, while earlier ones stay counted in the saved value.
        savedCounts.Push(pushCount);
        pushCount = 0;
    }

    public void ClipToFigure(PathFigure figure)
    {
        pushCount++;
        PathGeometry geometry = new PathGeometry();
        // A null figure still pushes a clip, using an empty PathGeometry, and still counts toward
        // pushCount.
        if (figure != null)
            geometry.Figures.Add(figure);
        ActiveContext.PushClip(geometry);
    }

    /// <summary>
    /// Clips the following drawing to the specified rectangle.
    /// </summary>
    public void ClipToRect(Rect rect)
    {
        pushCount++;
        RectangleGeometry rg = new RectangleGeometry(rect);
        ActiveContext.PushClip(rg);
    }

    public void ClipToGeometry(PathGeometry geometry)
    {
        // A null geometry pushes nothing, and a pushed clip is not counted in pushCount, so
        // PopSavedStates does not pop it.
        if (geometry != null)
            ActiveContext.PushClip(geometry);
    }

    /// <summary>
    /// Applies the <see cref="System.Windows.Media.RotateTransform"/> specified by angle.
    /// </summary>
    public void RotateBy2(double angle)
    {
        // The angle is in degrees, as RotateTransform takes it; the same rotation is pushed on the
        // context and recorded on the StateStack.nma().nlt() stack so the two stay paired for the
        // pops.
        pushCount++;
        ActiveContext.PushTransform(new RotateTransform(angle));
        StateStack.nma().nlt().Push(new RotateTransform(angle));
    }

    /// <summary>
    /// Applies the <see cref="System.Windows.Media.ScaleTransform"/> specified by scaleX and scaleY.
    /// </summary>
    public void ScaleBy2(double scaleX, double scaleY)
    {
        // Counted push, so PopSavedStates or RestoreState undoes it together with its recorded
        // copy.
        pushCount++;
        ActiveContext.PushTransform(new ScaleTransform(scaleX, scaleY));
        StateStack.nma().nlt().Push(new ScaleTransform(scaleX, scaleY));
    }

    /// <summary>
    /// Applies the <see cref="System.Windows.Media.SkewTransform"/> specified by x and y.
    /// </summary>
    public void SkewBy(double x, double y)
    {
        // Not counted in pushCount, so PopSavedStates leaves this skew in place.
        ActiveContext.PushTransform(new SkewTransform(x, y));
        StateStack.nma().nlt().Push(new SkewTransform(x, y));
    }

    /// <summary>
    /// Applies the <see cref="System.Windows.Media.TranslateTransform"/> specified by offsetX and offsetY.
    /// </summary>
    public void TranslateBy(double offsetX, double offsetY, bool uncounted)
    {
        // With uncounted true the push is left out of pushCount, so PopSavedStates will not pop it
        // and the caller has to undo it.
        if (!uncounted)
            pushCount++;
        ActiveContext.PushTransform(new TranslateTransform(offsetX, offsetY));
        StateStack.nma().nlt().Push(new TranslateTransform(offsetX, offsetY));
    }

    /// <summary>
    /// Pushes the specified <see cref="System.Windows.Media.Matrix"/> onto the drawing context.
    /// </summary>
    public void ConcatTransform(Matrix m)
    {
        // The matrix is pushed and recorded as a single MatrixTransform object, then counted like
        // the other pushes.
        MatrixTransform mt = new MatrixTransform(m);
        ActiveContext.PushTransform(mt);
        StateStack.nma().nlt().Push(mt);
        pushCount++;
    }

    public void Invalidate()
    {
        // Closes drawing once per canvas through EndDrawing; unlike FinishDrawing the visual is
        // not added to Visuals.
        EndDrawing(true);
    }

    private void EndDrawing(bool disposing)
    {
        // The finished flag is set before the null check, so even a call with no open context
        // blocks any later EndDrawing.
        if (finished)
            return;
        finished = true;
        if (ActiveContext == null)
            return;
        ActiveContext.Close();
        // Clearing CurrentVisual means Drawing and further page work need a new BeginPage.
        CurrentVisual = null;
    }

    #region << Lines and curves >>
    public void DrawLine(Pen pen, Point p1, Point p2)
    {
        DrawLine(pen, p1.X, p1.Y, p2.X, p2.Y);
    }

    public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
    {
        DrawLine(pen, (double)x1, (double)y1, (double)x2, (double)y2);
    }

    public void DrawLine(Pen pen, double x1, double y1, double x2, double y2)
    {
        // A null pen throws; the point and integer overloads reach this check too because they
        // forward here.
        if (pen == null)
            throw new ArgumentNullException();
        ActiveContext.DrawLine(pen, new Point(x1, y1), new Point(x2, y2));
    }

    public void DrawPolyline(Pen pen, Point[] points)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (points == null)
            throw new ArgumentNullException();
        if (points.Length < 2)
            throw new ArgumentException();

        // The segment repeats points[0], which is also the figure's start, so the path begins with
        // a zero-length piece.
        PolyLineSegment segment = new PolyLineSegment(points, true);
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        figure.Segments.Add(segment);
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(null, pen, geometry);
    }

    /// <summary>
    /// Values are read as x,y pairs after the start point (x, y); an odd trailing value is ignored.
    /// </summary>
    public void DrawPolylineValues(Pen pen, double x, double y, params double[] values)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (values == null)
            throw new ArgumentNullException();

        int length = values.Length;
        // Example: start (0,0) with values 10,20,30,40,50 gives length 5, three points
        // (0,0),(10,20),(30,40), and the 50 is dropped; with no values only one point remains and
        // DrawPolyline throws ArgumentException.
        Point[] points = new Point[length / 2 + 1];
        points[0].X = x;
        points[0].Y = y;
        for (int i = 0; i < length / 2; i++)
        {
            points[i + 1].X = values[2 * i];
            points[i + 1].Y = values[2 * i + 1];
        }
        DrawPolyline(pen, points);
    }

    public void DrawBezier(Pen pen, Point p1, Point p2, Point p3, Point p4)
    {
        DrawBezier(pen, p1.X, p1.Y, p2.X, p2.Y, p3.X, p3.Y, p4.X, p4.Y);
    }

    public void DrawBezier(Pen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4)
    {
        if (pen == null)
            throw new ArgumentNullException();

        // The first point is the curve start and the other three are the two control points and
        // the end point of one cubic segment.
        BezierSegment segment = new BezierSegment(new Point(x2, y2), new Point(x3, y3), new Point(x4, y4), true);
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(x1, y1);
        figure.Segments.Add(segment);
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(null, pen, geometry);
    }

    public void DrawBezierPath(Pen pen, Point[] points)
    {
        if (pen == null)
            throw new ArgumentNullException();

        int count = points.Length;
        if (count == 0)
            return;
        // After the start point the array must hold whole groups of three (two control points and
        // an end point); 7 points make two segments, while 5 points throw.
        if ((count - 1) % 3 != 0)
            throw new ArgumentException();

        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        // Each step consumes points i, i+1 and i+2, so the length check above keeps the indexes in
        // range.
        for (int i = 1; i < count; i += 3)
        {
            BezierSegment segment = new BezierSegment(
                new Point(points[i].X, points[i].Y),
                new Point(points[i + 1].X, points[i + 1].Y),
                new Point(points[i + 2].X, points[i + 2].Y), true);
            figure.Segments.Add(segment);
        }
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(null, pen, geometry);
    }

    public void DrawCurve(Pen pen, Point[] points)
    {
        DrawCurve(pen, points, 0.5);
    }

    /// <summary>
    /// Draws an open cardinal spline through every point, one Bezier segment between each pair of
    /// neighbours.
    /// </summary>
    public void DrawCurve(Pen pen, Point[] points, double tension)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (points == null)
            throw new ArgumentNullException();

        int count = points.Length;
        if (count < 2)
            throw new ArgumentException();

        // The tension is divided by 3 to become the control-point offset factor; the default 0.5
        // becomes 1/6.
        tension /= 3d;
        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        if (count == 2)
        {
            // With two points each end is its own neighbour, so the control points lie on the
            // straight line between them.
            figure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[1], tension));
        }
        else
        {
            // The first and last segments reuse the end point as its missing neighbour; with four
            // points the segments are (p0,p0,p1,p2), (p0,p1,p2,p3) and (p1,p2,p3,p3).
            figure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[2], tension));
            for (int i = 1; i < count - 2; i++)
                figure.Segments.Add(CreateCurveSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
            figure.Segments.Add(CreateCurveSegment(points[count - 3], points[count - 2], points[count - 1], points[count - 1], tension));
        }
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(null, pen, geometry);
    }

    /// <summary>
    /// Creates a cardinal spline segment from p1 to p2 with p0 and p3 as neighbours.
    /// </summary>
    public static BezierSegment CreateCurveSegment(Point p0, Point p1, Point p2, Point p3, double tension)
    {
        // The first control point moves from p1 along p2-p0 and the second moves back from p2
        // along p3-p1; with p0=p1=(0,0), p2=p3=(6,0) and factor 1/6 the controls are (1,0) and
        // (5,0).
        return new BezierSegment(
            new Point(p1.X + tension * (p2.X - p0.X), p1.Y + tension * (p2.Y - p0.Y)),
            new Point(p2.X - tension * (p3.X - p1.X), p2.Y - tension * (p3.Y - p1.Y)),
            new Point(p2.X, p2.Y), true);
    }

    /// <summary>
    /// Needs at least one point, because points[0] is read; the drawing callers check for at least
    /// two.
    /// </summary>
    public static PathGeometry CreatePolygonGeometry(Point[] points, FillMode fillMode, bool closed)
    {
        PolyLineSegment segment = new PolyLineSegment();
        for (int i = 1; i < points.Length; i++)
            segment.Points.Add(new Point(points[i].X, points[i].Y));
        segment.IsStroked = true;

        PathFigure figure = new PathFigure();
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        figure.Segments.Add(segment);
        figure.IsClosed = closed;

        PathGeometry geometry = new PathGeometry();
        // Winding maps to Nonzero and every other mode to EvenOdd.
        geometry.FillRule = fillMode == FillMode.Winding ? FillRule.Nonzero : FillRule.EvenOdd;
        geometry.Figures.Add(figure);
        return geometry;
    }

    /// <summary>
    /// Creates an elliptic arc inside the given bounds; angles are in degrees.
    /// </summary>
    public static ArcSegment CreateArcSegment(double x, double y, double width, double height, double startAngle, double sweepAngle, out Point arcStart)
    {
        // Angles are brought into the 0..360 range; -30 becomes 330, 370 becomes 10 and 720
        // becomes 0.
        double start = startAngle;
        if (start < 0d)
            start += (1d + Math.Floor(Math.Abs(start) / 360d)) * 360d;
        else if (start > 360d)
            start -= Math.Floor(start / 360d) * 360d;

        // A sweep of a full turn or more is clamped to exactly 360 with its sign kept.
        if (Math.Abs(sweepAngle) >= 360d)
            sweepAngle = Math.Sign(sweepAngle) * 360;

        // The end angle is taken from the original startAngle and the clamped sweep, then wrapped
        // the same way.
        double end = startAngle + sweepAngle;
        if (end < 0d)
            end += (1d + Math.Floor(Math.Abs(end) / 360d)) * 360d;
        else if (end > 360d)
            end -= Math.Floor(end / 360d) * 360d;

        if (start == 0d && end < 0d)
            start = 360d;
        else if (start == 360d && end > 0d)
            start = 0d;

        // The bounding box becomes a center and two radii; x=0,y=0,w=100,h=100 gives center
        // (50,50) and radii 50.
        double radiusX = width / 2d;
        double radiusY = height / 2d;
        double centerX = x + radiusX;
        double centerY = y + radiusY;

        // On an ellipse the given angle is treated as the direction of a ray from the center and
        // turned into the parametric angle whose point lies on that ray; the first branch uses
        // pi/2 - atan(ry*cos/(rx*sin)), which holds for angles below pi.
        if (width != height)
        {
            start *= DegreesToRadians;
            double sinStart = Math.Sin(start);
            // When the sine is almost zero the angle lies on the horizontal axis, where the ray
            // and parametric angles agree, so only the radian value is kept and a division by zero
            // is avoided.
            if (Math.Abs(sinStart) > 1e-10)
            {
                if (start < Math.PI)
                    start = HalfPi - Math.Atan(radiusY * Math.Cos(start) / (radiusX * sinStart));
                else
                    start = 4.71238898038469 - Math.Atan(radiusY * Math.Cos(start) / (radiusX * sinStart));
            }

            end *= DegreesToRadians;
            double sinEnd = Math.Sin(end);
            if (Math.Abs(sinEnd) > 1e-10)
            {
                if (end < Math.PI)
                    end = HalfPi - Math.Atan(radiusY * Math.Cos(end) / (radiusX * sinEnd));
                else
                    end = 4.71238898038469 - Math.Atan(radiusY * Math.Cos(end) / (radiusX * sinEnd));
            }
        }
        else
        {
            // A circle needs no correction, so the angles are only converted to radians.
            start *= DegreesToRadians;
            end *= DegreesToRadians;
        }

        // Example: a 100 by 100 box with start 0 and sweep 90 gives arcStart (100,50) and arcEnd
        // (50,100).
        arcStart = new Point(centerX + radiusX * Math.Cos(start), centerY + radiusY * Math.Sin(start));
        Point arcEnd = new Point(centerX + radiusX * Math.Cos(end), centerY + radiusY * Math.Sin(end));
        Size size = new Size(radiusX, radiusY);
        // A sweep of 180 or more is flagged as the large arc, and a positive sweep runs clockwise.
        bool isLargeArc = Math.Abs(sweepAngle) >= 180d;
        SweepDirection direction = sweepAngle > 0d ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;
        return new ArcSegment(arcEnd, size, 0d, isLargeArc, direction, true);
    }

    public void DrawArc(Pen pen, Rect rect, double startAngle, double sweepAngle)
    {
        DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void DrawArc(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        DrawArc(pen, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    /// <summary>
    /// Starts the figure at the arc's start point so only the arc itself is stroked.
    /// </summary>
    public void DrawArc(Pen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        if (pen == null)
            throw new ArgumentNullException();

        // A full turn would start and end at the same point, so it is drawn as a whole ellipse
        // instead.
        if (Math.Abs(sweepAngle) >= 360d)
        {
            DrawEllipse(pen, x, y, width, height);
            return;
        }

        Point arcStart;
        ArcSegment arc = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out arcStart);
        PathFigure figure = new PathFigure();
        figure.StartPoint = arcStart;
        figure.Segments.Add(arc);
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(null, pen, geometry);
    }
    #endregion

    #region << Rectangles >>
    public void DrawRectangle(Pen pen, int x, int y, int width, int height)
    {
        DrawRectangle(pen, (double)x, (double)y, (double)width, (double)height);
    }

    public void DrawRectangle(Pen pen, double x, double y, double width, double height)
    {
        if (pen == null)
            throw new ArgumentNullException();
        ActiveContext.DrawRectangle(null, pen, new Rect(x, y, width, height));
    }

    public void FillRectangle2(Brush brush, Rect rect)
    {
        FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillRectangle(Brush brush, int x, int y, int width, int height)
    {
        FillRectangle(brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void FillRectangle(Brush brush, double x, double y, double width, double height)
    {
        if (brush == null)
            throw new ArgumentNullException();
        ActiveContext.DrawRectangle(brush, null, new Rect(x, y, width, height));
    }

    public void DrawAndFillRectangle(Pen pen, Brush brush, Rect rect)
    {
        DrawAndFillRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawAndFillRectangle(Pen pen, Brush brush, int x, int y, int width, int height)
    {
        DrawAndFillRectangle(pen, brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void DrawAndFillRectangle(Pen pen, Brush brush, double x, double y, double width, double height)
    {
        // Either the pen or the brush may be null, but not both.
        if (pen == null && brush == null)
            throw new ArgumentNullException();
        ActiveContext.DrawRectangle(brush, pen, new Rect(x, y, width, height));
    }

    public void DrawRectangles(Pen pen, Rect[] rects)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (rects == null)
            throw new ArgumentNullException();
        DrawAndFillRectangles(pen, null, rects);
    }

    public void FillRectangles(Brush brush, Rect[] rects)
    {
        if (brush == null)
            throw new ArgumentNullException();
        if (rects == null)
            throw new ArgumentNullException();
        DrawAndFillRectangles(null, brush, rects);
    }

    public void DrawAndFillRectangles(Pen pen, Brush brush, Rect[] rects)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();
        if (rects == null)
            throw new ArgumentNullException();

        // Each rectangle is drawn separately with the same pen and brush; an empty array draws
        // nothing.
        foreach (Rect rect in rects)
            ActiveContext.DrawRectangle(brush, pen, new Rect(new Point(rect.X, rect.Y), new Size(rect.Width, rect.Height)));
    }
    #endregion

    #region << Rounded rectangles >>
    public void DrawRoundedRectangle(Pen pen, Rect rect, Size corner)
    {
        DrawRoundedRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
    }

    public void DrawRoundedRectangle(Pen pen, int x, int y, int width, int height, int cornerWidth, int cornerHeight)
    {
        DrawRoundedRectangle(pen, (double)x, (double)y, (double)width, (double)height, (double)cornerWidth, (double)cornerHeight);
    }

    public void DrawRoundedRectangle(Pen pen, double x, double y, double width, double height, double cornerWidth, double cornerHeight)
    {
        if (pen == null)
            throw new ArgumentNullException();
        DrawAndFillRoundedRectangle(pen, null, x, y, width, height, cornerWidth, cornerHeight);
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
        if (brush == null)
            throw new ArgumentNullException();
        DrawAndFillRoundedRectangle(null, brush, x, y, width, height, cornerWidth, cornerHeight);
    }

    public void DrawAndFillRoundedRectangle(Pen pen, Brush brush, Rect rect, Size corner)
    {
        DrawAndFillRoundedRectangle(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, corner.Width, corner.Height);
    }

    public void DrawAndFillRoundedRectangle(Pen pen, Brush brush, int x, int y, int width, int height, int cornerWidth, int cornerHeight)
    {
        DrawAndFillRoundedRectangle(pen, brush, (double)x, (double)y, (double)width, (double)height, (double)cornerWidth, (double)cornerHeight);
    }

    public void DrawAndFillRoundedRectangle(Pen pen, Brush brush, double x, double y, double width, double height, double cornerWidth, double cornerHeight)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();
        // The corner arguments are halved into radii, so a cornerWidth of 20 rounds each corner
        // with a horizontal radius of 10.
        ActiveContext.DrawRoundedRectangle(brush, pen, new Rect(x, y, width, height), cornerWidth / 2d, cornerHeight / 2d);
    }
    #endregion

    #region << Ellipses >>
    public void DrawEllipse(Pen pen, Rect rect)
    {
        DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawEllipse(Pen pen, int x, int y, int width, int height)
    {
        DrawEllipse(pen, (double)x, (double)y, (double)width, (double)height);
    }

    public void DrawEllipse(Pen pen, double x, double y, double width, double height)
    {
        if (pen == null)
            throw new ArgumentNullException();
        // The bounding box becomes a center and radii; 10,20,40,30 gives center (30,35) and radii
        // 20 and 15.
        double radiusX = width / 2d;
        double radiusY = height / 2d;
        ActiveContext.DrawEllipse(null, pen, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
    }

    public void FillEllipse(Brush brush, Rect rect)
    {
        FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillEllipse(Brush brush, int x, int y, int width, int height)
    {
        FillEllipse(brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void FillEllipse(Brush brush, double x, double y, double width, double height)
    {
        if (brush == null)
            throw new ArgumentNullException();
        double radiusX = width / 2d;
        double radiusY = height / 2d;
        ActiveContext.DrawEllipse(brush, null, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
    }

    public void DrawAndFillEllipse(Pen pen, Brush brush, Rect rect)
    {
        DrawAndFillEllipse(pen, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawAndFillEllipse(Pen pen, Brush brush, int x, int y, int width, int height)
    {
        DrawAndFillEllipse(pen, brush, (double)x, (double)y, (double)width, (double)height);
    }

    public void DrawAndFillEllipse(Pen pen, Brush brush, double x, double y, double width, double height)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();
        double radiusX = width / 2d;
        double radiusY = height / 2d;
        ActiveContext.DrawEllipse(brush, pen, new Point(x + radiusX, y + radiusY), radiusX, radiusY);
    }
    #endregion

    #region << Polygons >>
    public void DrawPolygon(Pen pen, Point[] points)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (points == null)
            throw new ArgumentNullException();
        if (points.Length < 2)
            throw new ArgumentException();
        // Always closes the outline and strokes it with the Alternate rule.
        ActiveContext.DrawGeometry(null, pen, CreatePolygonGeometry(points, FillMode.Alternate, true));
    }

    public void FillPolygon(Brush brush, Point[] points, FillMode fillMode)
    {
        if (brush == null)
            throw new ArgumentNullException();
        if (points == null)
            throw new ArgumentNullException();
        if (points.Length < 2)
            throw new ArgumentException();
        ActiveContext.DrawGeometry(brush, null, CreatePolygonGeometry(points, fillMode, true));
    }

    public void DrawAndFillPolygon(Pen pen, Brush brush, Point[] points, FillMode fillMode)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();
        if (points == null)
            throw new ArgumentNullException();
        if (points.Length < 2)
            throw new ArgumentException();
        ActiveContext.DrawGeometry(brush, pen, CreatePolygonGeometry(points, fillMode, true));
    }
    #endregion

    #region << Pies >>
    public void DrawRoundedRectangle(Pen pen, Rect rect, double startAngle, double sweepAngle)
    {
        DrawRoundedRectangle2(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void DrawRoundedRectangle2(Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        DrawRoundedRectangle2(pen, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    public void DrawRoundedRectangle2(Pen pen, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        if (pen == null)
            throw new ArgumentNullException();
        DrawAndFillRoundedRectangle2(pen, null, x, y, width, height, startAngle, sweepAngle);
    }

    public void FillRoundedRectangle(Brush brush, Rect rect, double startAngle, double sweepAngle)
    {
        FillRoundedRectangle2(brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void FillRoundedRectangle2(Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        FillRoundedRectangle2(brush, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    public void FillRoundedRectangle2(Brush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        if (brush == null)
            throw new ArgumentNullException();
        DrawAndFillRoundedRectangle2(null, brush, x, y, width, height, startAngle, sweepAngle);
    }

    public void DrawAndFillRoundedRectangle(Pen pen, Brush brush, Rect rect, double startAngle, double sweepAngle)
    {
        DrawAndFillRoundedRectangle2(pen, brush, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void DrawAndFillRoundedRectangle2(Pen pen, Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        DrawAndFillRoundedRectangle2(pen, brush, (double)x, (double)y, (double)width, (double)height, (double)startAngle, (double)sweepAngle);
    }

    /// <summary>
    /// Builds a pie: a line from the center to the arc start, the arc, and a close back to the
    /// center.
    /// </summary>
    public void DrawAndFillRoundedRectangle2(Pen pen, Brush brush, double x, double y, double width, double height, double startAngle, double sweepAngle)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();

        // The center is the middle of the bounding box, the same point CreateArcSegment uses for
        // the arc.
        Point center = new Point(x + width / 2d, y + height / 2d);
        Point arcStart;
        ArcSegment arc = CreateArcSegment(x, y, width, height, startAngle, sweepAngle, out arcStart);
        PathFigure figure = new PathFigure();
        figure.StartPoint = center;
        figure.Segments.Add(new LineSegment(arcStart, true));
        figure.Segments.Add(arc);
        figure.IsClosed = true;
        PathGeometry geometry = new PathGeometry();
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(brush, pen, geometry);
    }
    #endregion

    #region << Closed curves >>
    public void DrawPolygon2(Pen pen, Point[] points)
    {
        DrawAndFillPolygon(pen, null, points, FillMode.Alternate, 0.5);
    }

    public void DrawPolygon(Pen pen, Point[] points, double tension)
    {
        DrawAndFillPolygon(pen, null, points, FillMode.Alternate, tension);
    }

    public void FillPolygon(Brush brush, Point[] points)
    {
        DrawAndFillPolygon(null, brush, points, FillMode.Alternate, 0.5);
    }

    public void FillPolygon2(Brush brush, Point[] points, FillMode fillMode)
    {
        DrawAndFillPolygon(null, brush, points, fillMode, 0.5);
    }

    public void FillPolygon(Brush brush, Point[] points, FillMode fillMode, double tension)
    {
        DrawAndFillPolygon(null, brush, points, fillMode, tension);
    }

    public void DrawAndFillPolygon(Pen pen, Brush brush, Point[] points)
    {
        DrawAndFillPolygon(pen, brush, points, FillMode.Alternate, 0.5);
    }

    public void DrawAndFillPolygon2(Pen pen, Brush brush, Point[] points, FillMode fillMode)
    {
        DrawAndFillPolygon(pen, brush, points, fillMode, 0.5);
    }

    /// <summary>
    /// Draws a closed cardinal spline whose neighbours wrap around the array; an empty array draws
    /// nothing and a single point throws.
    /// </summary>
    public void DrawAndFillPolygon(Pen pen, Brush brush, Point[] points, FillMode fillMode, double tension)
    {
        if (pen == null && brush == null)
            throw new ArgumentNullException();

        int count = points.Length;
        if (count == 0)
            return;
        if (count < 2)
            throw new ArgumentException();

        // As in DrawCurve, the tension is divided by 3 to give the control-point offset.
        tension /= 3d;
        PathFigure figure = new PathFigure();
        figure.IsClosed = true;
        figure.StartPoint = new Point(points[0].X, points[0].Y);
        if (count == 2)
        {
            // With two points there is one segment from p0 to p1, and the closed figure returns to
            // p0 with a straight line.
            figure.Segments.Add(CreateCurveSegment(points[0], points[0], points[1], points[1], tension));
        }
        else
        {
            // The first segment uses the last point as p0's neighbour; with three points the
            // segments are (p2,p0,p1,p2), (p0,p1,p2,p0) and (p1,p2,p0,p1), ending back at p0.
            figure.Segments.Add(CreateCurveSegment(points[count - 1], points[0], points[1], points[2], tension));
            for (int i = 1; i < count - 2; i++)
                figure.Segments.Add(CreateCurveSegment(points[i - 1], points[i], points[i + 1], points[i + 2], tension));
            figure.Segments.Add(CreateCurveSegment(points[count - 3], points[count - 2], points[count - 1], points[0], tension));
            figure.Segments.Add(CreateCurveSegment(points[count - 2], points[count - 1], points[0], points[1], tension));
        }

        PathGeometry geometry = new PathGeometry();
        // Here Alternate maps to EvenOdd and every other mode to Nonzero.
        geometry.FillRule = fillMode == FillMode.Alternate ? FillRule.EvenOdd : FillRule.Nonzero;
        geometry.Figures.Add(figure);
        ActiveContext.DrawGeometry(brush, pen, geometry);
    }
    #endregion

    #region << Paths >>
    public void DrawPath(Pen pen, WPFGraphicsPath path)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (path == null)
            throw new ArgumentNullException("path");
        // Strokes the geometry held in the path's cjr field without filling it.
        ActiveContext.DrawGeometry(null, pen, path.cjr);
    }

    public void FillPath(Brush brush, WPFGraphicsPath path)
    {
        // Fills the path's geometry without a stroke.
        ActiveContext.DrawGeometry(brush, null, path.cjr);
    }

    public void DrawPath2(Pen pen, WPFGraphicsPath path)
    {
        if (pen == null)
            throw new ArgumentNullException();
        if (path == null)
            throw new ArgumentNullException("path");
        // Fills with the pen's own brush and strokes with the pen, so outline and interior share a
        // color.
        ActiveContext.DrawGeometry(pen.Brush, pen, path.cjr);
    }
    #endregion

    #region << Text >>
    public void DrawText(string s, FontEntry2 font, Brush brush, Point p, WPFStringFormat format)
    {
        DrawText(s, font, brush, new Rect(p.X, p.Y, 0d, 0d), format);
    }

    public void DrawText(string s, FontEntry2 font, Brush brush, double x, double y)
    {
        DrawText(s, font, brush, new Rect(x, y, 0d, 0d), TextFormats.haj());
    }

    public void DrawText(string s, FontEntry2 font, Brush brush, double x, double y, WPFStringFormat format)
    {
        DrawText(s, font, brush, new Rect(x, y, 0d, 0d), format);
    }

    public void DrawText(string s, FontEntry2 font, Brush brush, Rect rect)
    {
        DrawText(s, font, brush, rect, TextFormats.haj());
    }

    /// <summary>
    /// Draws the string at rect's top-left corner; the rectangle's size is used only for the
    /// baseline check below.
    /// </summary>
    public void DrawText(string s, FontEntry2 font, Brush brush, Rect rect, WPFStringFormat format)
    {
        // Check Parameters
        if (s == null)
            throw new ArgumentNullException("s");
        if (font == null)
            throw new ArgumentNullException("font");
        // A null brush falls back to white instead of throwing.
        if (brush == null)
            brush = new SolidColorBrush(Colors.White);
        // Baseline alignment is only accepted with a zero-height rectangle, as produced by the
        // point and x,y overloads.
        if (format != null && format.LineAlignment == WPFLineAlignment.BaseLine && rect.Height != 0d)
            throw new InvalidOperationException();
        // An empty string returns only after the argument checks, so a bad font or format still
        // throws.
        if (s.Length == 0)
            return;
        if (format == null)
            format = TextFormats.haj();

        font.tjm(font.tjl());
        bool strikeout = (font.tjp() & WPFFontStyle.Strikeout) != 0;
        bool underline = (font.tjp() & WPFFontStyle.Underline) != 0;
        // Text is laid out from the font's tjb field and its tjl() value with the chosen brush.
        FormattedText text = TextLayout2.tjw(s, font.tjb, font.tjl(), brush);

        // Near, Center and Far map to Left, Center and Right; any other value keeps the
        // FormattedText default.
        switch (format.Alignment)
        {
            case WPFStringAlignment.Near:
                text.TextAlignment = TextAlignment.Left;
                break;
            case WPFStringAlignment.Center:
                text.TextAlignment = TextAlignment.Center;
                break;
            case WPFStringAlignment.Far:
                text.TextAlignment = TextAlignment.Right;
                break;
        }

        if (underline)
            text.SetTextDecorations(TextDecorations.Underline);
        if (strikeout)
            text.SetTextDecorations(TextDecorations.Strikethrough);

        // Signs of the diagonal show whether each axis of the matrix field is mirrored; when both
        // are zero, as under a 90 degree rotation, the off-diagonal signs are used, and a zero
        // sign counts as 1.
        double v1 = Math.Sign(matrix.M11);
        double v2 = Math.Sign(matrix.M22);
        if (v1 == 0d && v2 == 0d)
        {
            v1 = Math.Sign(matrix.M12);
            v2 = Math.Sign(matrix.M21);
        }
        if (v1 == 0d)
            v1 = 1d;
        if (v2 == 0d)
            v2 = 1d;

        // Only when both axes are mirrored is a ScaleTransform of -1,-1 pushed so the text is not
        // drawn upside down; for M11=-2 and M22=-3 both signs are -1, while a rotation with M12=1
        // and M21=-1 gives 1 and -1 and is not flipped.
        bool flipped = v1 < 0d && v2 < 0d;
        if (flipped)
            ActiveContext.PushTransform(new ScaleTransform(v1, v2));
        // The flip push is popped right after the text, so it never touches pushCount or the
        // StateStack.
        ActiveContext.DrawText(text, rect.Location);
        if (flipped)
            ActiveContext.Pop();
    }

    /// <summary>
    /// Measures the specified string when drawn with the specified font and format.
    /// </summary>
    /// <param name="s">String to measure.</param>
    /// <param name="font">The font.</param>
    /// <param name="format">Represents drawing operations that are performed on a string.</param>
    /// <returns>The size of the string including trailing whitespace.</returns>
    public Size MeasureText(string s, FontEntry2 font, WPFStringFormat format)
    {
        // Check parameters
        if (s == null)
            throw new ArgumentNullException("s");
        if (font == null)
            throw new ArgumentNullException("font");
        if (format == null)
            throw new ArgumentNullException("format");

        // The black brush is only needed to build the FormattedText; trailing whitespace is
        // included in the width, so "ab " measures wider than "ab".
        FormattedText fText = TextLayout2.tjw(s, font.tjb, font.tjl(), Brushes.Black);
        return new Size(fText.WidthIncludingTrailingWhitespace, fText.Height);
    }

    /// <summary>
    /// Measures the specified string when drawn with the specified font.
    /// </summary>
    public Size MeasureText(string s, FontEntry2 font)
    {
        return MeasureText(s, font, TextFormats.haj());
    }
    #endregion

    #region << DrawImage >>
    public void DrawImage(BitmapSource bs, Point p)
    {
        DrawImage(bs, p.X, p.Y);
    }

    public void DrawImage(BitmapSource bs, int x, int y)
    {
        DrawImage(bs, (double)x, (double)y);
    }

    public void DrawImage(BitmapSource bs, double x, double y)
    {
        if (bs == null)
            throw new ArgumentNullException("image");

        // BitmapSource Width and Height are in device-independent units derived from the image
        // DPI, not raw pixel counts.
        double width = bs.Width;
        double height = bs.Height;
        ActiveContext.DrawImage(bs, new Rect(x, y, width, height));
    }

    public void DrawImage(BitmapSource bs, Rect rect)
    {
        DrawImage(bs, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawImage(BitmapSource bs, int x, int y, int width, int height)
    {
        DrawImage(bs, (double)x, (double)y, (double)width, (double)height);
    }

    public void DrawImage(BitmapSource bs, double x, double y, double width, double height)
    {
        if (bs == null)
            throw new ArgumentNullException("image");

        ActiveContext.DrawImage(bs, new Rect(x, y, width, height));
    }

    public void DrawImage(BitmapSource image, Rect destRect, Rect srcRect, WPFGraphicsUnit srcUnit)
    {
        if (image == null)
            throw new ArgumentNullException("image");

        // The whole image is drawn scaled into destRect.
        ActiveContext.DrawImage(image, new Rect(destRect.X, destRect.Y, destRect.Width, destRect.Height));
    }
    #endregion

    /// <summary>
    /// Draws a red crossed box marking the specified area.
    /// </summary>
    public void DrawDebugBox(Rect rect)
    {
        double x = rect.X;
        double y = rect.Y;
        double width = rect.Width;
        double height = rect.Height;

        // Uses a new 1-unit red pen for the box and both diagonals.
        Pen p = new Pen(Brushes.Red, 1);
        ActiveContext.DrawRectangle(null, p, new Rect(x, y, width, height));
        ActiveContext.DrawLine(p, new Point(x, y), new Point(x + width, y + height));
        ActiveContext.DrawLine(p, new Point(x + width, y), new Point(x, y + height));
    }

    #region << States >>
    internal WPFGraphicsState BeginState(Matrix m)
    {
        // Captures the state first, then records the matrix to apply; ApplyState clears
        // PendingTransform again.
        WPFGraphicsState state = CaptureState();
        PendingTransform = m;
        return state;
    }

    /// <summary>
    /// Saves the current matrix and clip geometry into a new graphics state.
    /// </summary>
    public WPFGraphicsState CaptureState()
    {
        WPFGraphicsState state = new WPFGraphicsState();
        StateCapture capture = new StateCapture(this, state);
        // The new StateCapture receives the matrix field and then the clip, both through nlr,
        // before being handed to StateStack.nma.
        capture.nlr(matrix);

        // The clip is cloned so the saved copy is a separate geometry object from the live
        // clipGeometry.
        Geometry clip = clipGeometry;
        if (clip != null)
            clip = clip.Clone();

        capture.nlr(clip);
        StateStack.nma(capture);
        // After capturing, the matrix field starts again from Identity, so Transform and DrawText
        // see an untransformed state.
        matrix = Matrix.Identity;
        return state;
    }

    /// <summary>
    /// Restore the current canvas properties from a graphics state.
    /// </summary>
    /// <param name="state">A graphics state from which to restore the canvas properties.</param>
    public void ApplyState(WPFGraphicsState state)
    {
        // Passes the state's cjq to StateStack.nlz, then takes the matrix from cjq.nlu() and the
        // clip from cjq.nlr().
        if (state == null)
            throw new ArgumentNullException("state");

        StateStack.nlz(state.cjq);
        matrix = state.cjq.nlu();
        clipGeometry = state.cjq.nlr();
        PendingTransform = Matrix.Identity;
    }

    public void RestoreStateFromStack()
    {
        // Throws when StateStack.nlz() reports no saved state; otherwise applies the nlq state of
        // StateStack.nma().
        if (StateStack.nlz() == 0)
            throw new InvalidOperationException();
        ApplyState(StateStack.nma().nlq);
    }

    public PageSnapshot BeginScaledPage()
    {
        return BeginScaledPage(new Rect(0d, 0d, 1d, 1d), new Rect(0d, 0d, 1d, 1d), WPFGraphicsUnit.Point);
    }

    public PageSnapshot BeginScaledPage(Rect destRect, Rect srcRect, WPFGraphicsUnit unit)
    {
        // Only WPFGraphicsUnit.World is accepted; any other unit throws ArgumentException.
        if (unit != WPFGraphicsUnit.World)
            throw new ArgumentException();

        PageSnapshot snapshot = new PageSnapshot();
        StateCapture capture = new StateCapture(this, snapshot);
        capture.nlr(matrix);
        StateStack.nma(capture);

        // Each prepend puts its step first, so points are moved by dest/scale, then scaled, then
        // shifted by -src; for dest 10,20,200,100 and src 0,0,100,50 the scale is 2, (0,0) maps to
        // (10,20) and (100,50) to (210,120).
        Matrix m = Matrix.Identity;
        double scaleX = destRect.Width / srcRect.Width;
        double scaleY = destRect.Height / srcRect.Height;
        m.TranslatePrepend(-srcRect.X, -srcRect.Y);
        m.ScalePrepend(scaleX, scaleY);
        m.TranslatePrepend(destRect.X / scaleX, destRect.Y / scaleY);
        AddTransform(m, MatrixOrder.Prepend);
        return snapshot;
    }

    public void RestoreSnapshot(PageSnapshot snapshot)
    {
        if (snapshot == null)
            throw new ArgumentNullException();

        // Restores the matrix field from the snapshot's nmb but leaves clipGeometry as it is,
        // unlike ApplyState.
        StateStack.nlz(snapshot.nmb);
        matrix = snapshot.nmb.nlu();
    }
    #endregion

    #region << Matrix Function >>
    public void TranslateBy(double offsetX, double offsetY)
    {
        // The matrix methods below build a matrix holding only the new operation and hand it to
        // AddTransform; they do not change the matrix field.
        Matrix m = Matrix.Identity;
        m.TranslatePrepend(offsetX, offsetY);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void TranslateBy(double offsetX, double offsetY, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.TranslatePrepend(offsetX, offsetY);
        else
            m.Translate(offsetX, offsetY);
        AddTransform(m, order);
    }

    public void ScaleBy(double scaleX, double scaleY)
    {
        // Starts from the matrix field rather than Identity, so the recorded transform also
        // carries the current matrix.
        Matrix m = matrix;
        m.ScalePrepend(scaleX, scaleY);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void ScaleBy(double scaleX, double scaleY, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.ScalePrepend(scaleX, scaleY);
        else
            m.Scale(scaleX, scaleY);
        AddTransform(m, order);
    }

    public void ScaleBy(double scale)
    {
        Matrix m = Matrix.Identity;
        m.ScalePrepend(scale, scale);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void ScaleBy(double scale, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.ScalePrepend(scale, scale);
        else
            m.Scale(scale, scale);
        AddTransform(m, order);
    }

    public void RotateBy(double angle)
    {
        Matrix m = Matrix.Identity;
        // RotatePrepend takes degrees, so 90 turns a quarter turn.
        m.RotatePrepend(angle);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void RotateBy(double angle, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.RotatePrepend(angle);
        else
            m.Rotate(angle);
        AddTransform(m, order);
    }

    public void RotateAt(double angle, Point center)
    {
        Matrix m = Matrix.Identity;
        m.RotateAtPrepend(angle, center.X, center.Y);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void RotateAt(double angle, Point center, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.RotateAtPrepend(angle, center.X, center.Y);
        else
            m.RotateAt(angle, center.X, center.Y);
        AddTransform(m, order);
    }

    public void AppendMatrix(Matrix value)
    {
        Matrix m = Matrix.Identity;
        m.Prepend(value);
        AddTransform(m, MatrixOrder.Prepend);
    }

    public void MultiplyTransform(Matrix value, MatrixOrder order)
    {
        Matrix m = Matrix.Identity;
        if (order == MatrixOrder.Prepend)
            m.Prepend(value);
        else
            m.Append(value);
        AddTransform(m, order);
    }

    /// <summary>
    /// Adds the transform to the current state; appended transforms are stored inverted.
    /// </summary>
    public void AddTransform(Matrix value, MatrixOrder order)
    {
        // Wraps the matrix and records it with StateStack.nma().nlr; the matrix field and
        // ActiveContext are not touched.
        MatrixTransform transform = new MatrixTransform();
        transform.Matrix = value;
        if (order == MatrixOrder.Append)
            transform = (MatrixTransform)transform.Inverse;
        StateStack.nma().nlr(transform);
    }

    internal MatrixTransform CurrentTransform()
    {
        // Combines every transform in StateCapture.nlk into one matrix; TransformGroup applies its
        // children in order, so the first item is applied first.
        TransformGroup group = new TransformGroup();
        foreach (var item in StateCapture.nlk)
            group.Children.Add(item);
        MatrixTransform result = new MatrixTransform();
        result.Matrix = group.Value;
        return result;
    }

    internal Matrix CurrentMatrix()
    {
        // Same composition as CurrentTransform, returned as a bare Matrix.
        TransformGroup group = new TransformGroup();
        foreach (var item in StateCapture.nlk)
            group.Children.Add(item);
        return group.Value;
    }
    #endregion

    #region << Clip >>
    public void SetClipRect(Rect rect)
    {
        // The rectangle is wrapped in a path and goes through CombineClipPath like the other clip
        // setters.
        WPFGraphicsPath path = new WPFGraphicsPath();
        path.AddRectangle(rect);
        CombineClipPath(path, WPFCombineMode.Replace);
    }

    public void SetClipPath(WPFGraphicsPath path)
    {
        CombineClipPath(path, WPFCombineMode.Replace);
    }

    public void CombineClipRect(Rect rect, WPFCombineMode combineMode)
    {
        WPFGraphicsPath temp = new WPFGraphicsPath();
        temp.AddRectangle(rect);
        CombineClipPath(temp, combineMode);
    }

    public void CombineClipPath(WPFGraphicsPath path, WPFCombineMode combineMode)
    {
        if (path == null)
            throw new ArgumentNullException("path");
        // Every combine goes through IntersectClipPath, so the result is the intersection with the
        // existing clip.
        IntersectClipPath(path);
    }

    public void IntersectClipRect(Rect rect)
    {
        WPFGraphicsPath path = new WPFGraphicsPath();
        path.AddRectangle(rect);
        IntersectClipPath(path);
    }

    public void IntersectClipPath(WPFGraphicsPath path)
    {
        if (path == null)
            throw new ArgumentNullException("path");
        // The first clip keeps a reference to the path's geometry; later clips are intersected
        // into a new geometry, so clipping to 0,0,100,100 and then 50,50,100,100 leaves
        // 50,50,50,50.
        if (clipGeometry == null)
            clipGeometry = path.cjr;
        else
            clipGeometry = Geometry.Combine(clipGeometry, path.cjr, GeometryCombineMode.Intersect, null);
        // The path's own geometry, not the combined clip, is also passed to StateStack.nma().nlr.
        StateStack.nma().nlr(path.cjr);
    }
    #endregion

    public void RequireText(string text)
    {
        // Only null is rejected; an empty string passes.
        if (text == null)
            throw new ArgumentNullException();
    }

    internal static Point[] ClonePoints(Point[] points)
    {
        if (points == null)
            return null;

        // Point is a value type, so the new array holds independent copies; null stays null and an
        // empty array gives an empty array.
        Point[] copy = new Point[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            copy[i].X = points[i].X;
            copy[i].Y = points[i].Y;
        }
        return copy;
    }

    internal static Point[] ClonePoints2(Point[] points)
    {
        if (points == null)
            return null;

        // Copies element by element exactly as ClonePoints does.
        Point[] copy = new Point[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            copy[i].X = points[i].X;
            copy[i].Y = points[i].Y;
        }
        return copy;
    }
}
