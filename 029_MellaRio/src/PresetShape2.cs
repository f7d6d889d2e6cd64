/*
 * Draws a preset outline by passing static vertex, segment, formula, text-rectangle and connection
 * tables, together with one adjustment value, to a PathGeometry2. The result is rendered through a
 * ShapeRenderer9 of kind BracketPair at the shape's position, size and rotation. The tables are
 * built once by the static constructor and shared by every instance; only the adjustment value
 * differs between renders.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape2 : ShapeRenderer4
{
    internal const int UnsetCoordinate = int.MinValue;

    private static readonly Point[] Vertices;
    private static readonly ushort[] Segments;
    private static readonly Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Formulas;
    private static readonly PointPair[] TextRects;
    /// <summary>
    /// Holds the single adjustment value fed to the geometry. Render reassigns it on every call.
    /// </summary>
    private int[] adjustValues = new int[] { 3600 };
    internal PresetShape2(Canvas canvas, float originX, float originY, Shape shape)
        : base(canvas, originX, originY, shape)
    {
    }
    internal override void Render()
    {
        // Position and size come from the shape itself, not from OriginX/OriginY, and are
        // truncated to whole units, e.g. an x of 10.7 becomes 10.
        int left = (int)Shape.getX();
        int top = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF rect = new RectangleF(left, top, width, height);
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        int temp;
        // The first adjustment replaces the whole array. Without one, the value is the 3600 set
        // at construction.
        if (Shape.canvas.Adjustments.Count > 0)
        {
            temp = Convert.ToInt32(((PathToken)Shape.canvas.Adjustments[0]).Value);
            this.adjustValues = new[] { temp };
        }
        else
        {
            this.adjustValues = new[] { 3600 };
        }
        var concreteadjvs = new PathGeometry2(Vertices, Segments, Formulas, this.adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // When the handler reports a fill, its outline colour is overwritten with white on the
        // shape's own handler. The change outlasts this call and is the colour the renderer
        // receives.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BracketPair, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, concreteadjvs);
        // The renderer takes the shape's angle before drawing. Smoothing is restored only after
        // RenderContent, so the content is antialiased as well.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, rect);
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
    /// <summary>
    /// Runs once before the type is first used, filling the readonly tables that each render passes
    /// unchanged to PathGeometry2.
    /// </summary>
    static PresetShape2()
    {
        Vertices = new Point[] { new Point(int.MinValue, 0), new Point(0, -2147483647), new Point(0, -2147483646), new Point(int.MinValue, 21600), new Point(-2147483645, 21600), new Point(21600, -2147483646), new Point(21600, -2147483647), new Point(-2147483645, 0), new Point(int.MinValue, 0), new Point(int.MinValue, 0), new Point(0, -2147483647), new Point(0, -2147483646), new Point(int.MinValue, 21600), new Point(-2147483645, 21600), new Point(21600, -2147483646), new Point(21600, -2147483647), new Point(-2147483645, 0) };
        Segments = new ushort[] { 42753, 1, 43009, 1, 42753, 1, 43009, 1, 24576, 33044, 42753, 1, 43009, 32768, 42753, 1, 43009, 32768 };
        // The four entries are the midpoints of the sides of a 0 to 21600 square, matching the
        // 21600 extents passed alongside the tables.
        ConnectionPoints = new Point[] { new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800) };
        Formulas = new ShapeGuide[] { new ShapeGuide(24576, 320, 327, 0), new ShapeGuide(24576, 321, 327, 0), new ShapeGuide(40960, 323, 0, 327), new ShapeGuide(40960, 322, 0, 327), new ShapeGuide(8322, 327, 0, 450), new ShapeGuide(8192, 1028, 0, 10800), new ShapeGuide(32768, 0, 0, 327), new ShapeGuide(40960, 1030, 0, 1029), new ShapeGuide(40960, 320, 0, 1031), new ShapeGuide(40960, 321, 0, 1031), new ShapeGuide(24576, 322, 1031, 0), new ShapeGuide(24576, 323, 1031, 0), new ShapeGuide(40960, 320, 0, 1029), new ShapeGuide(40960, 321, 0, 1029), new ShapeGuide(24576, 322, 1029, 0), new ShapeGuide(24576, 323, 1029, 0) };
        TextRects = new[] { new PointPair(new Point(-2147483640, -2147483639), new Point(-2147483638, -2147483637)) };
    }
}
