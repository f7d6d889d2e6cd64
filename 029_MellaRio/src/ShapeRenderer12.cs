/*
 * Draws the shape with anti-aliasing by packing static outline tables and one adjustment value
 * into a PathGeometry2 over a 21600 by 21600 coordinate space and handing it to ShapeRenderer9
 * with the LeftBracket kind. Render saves the canvas smoothing mode first and restores it after
 * drawing. The tables are built once in the static constructor and shared by all instances.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer12 : ShapeRenderer4
{
    internal const int NoLimit = -2147483648;
    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionSites;
    private static readonly ShapeGuide[] Guides;
    private static readonly PointPair[] TextRects;
    /// <summary>
    /// Replaced on every Render call, so this initial value stands only until the first render.
    /// </summary>
    private int[] adjustValues = new int[] { 1800 };

    internal ShapeRenderer12(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        int x = (int)Shape.arxk();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF(x, y, width, height);
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        if (Shape.canvas.aefw.Count > 0)
        {
            // The first token's Value becomes the only adjustment value; with no tokens the
            // default 1800 is used.
            int adjustValue = Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
            this.adjustValues = new int[] { adjustValue };
        }
        else
        {
            this.adjustValues = new int[] { 1800 };
        }

        PathGeometry2 geometry = new PathGeometry2(Vertices, SegmentInfo, Guides, adjustValues, TextRects, 21600, 21600, NoLimit, NoLimit, ConnectionSites);

        // The outline color is overwritten before it is read for the renderer below, so a filled
        // shape is drawn with a white outline.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }

        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.LeftBracket, x, y, width, height, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
        // Set before Draw so the shape's angle applies to this drawing.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        Canvas.SetSmoothingMode(smoothingMode);
    }

    static ShapeRenderer12()
    {
        Vertices = new Point[]
            {
                new Point(21600, 0), new Point(10800, 0), new Point(0, -2147483645), new Point(0, -2147483647), new Point(0, -2147483646), new Point(0, -2147483644), new Point(10800, 21600), new Point(21600, 21600), new Point(21600, 0), new Point(21600, 0), new Point(10800, 0), new Point(0, -2147483645), new Point(0, -2147483647), new Point(0, -2147483646), new Point(0, -2147483644),
                new Point(10800, 21600), new Point(21600, 21600)
            };
        SegmentInfo = new ushort[] { 8193, 1, 8193, 1, 24576, 32788, 8193, 1, 8193, 32768 };
        ConnectionSites = new Point[] { new Point(21600, 0), new Point(0, 10800), new Point(21600, 21600) };
        Guides = new ShapeGuide[] { new ShapeGuide(8193, 327, 1, 2), new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(32768, 21600, 0, 327), new ShapeGuide(8192, 1024, 0, 0), new ShapeGuide(32768, 21600, 0, 1024) };
        TextRects = new PointPair[] { new PointPair(new Point(6350, -2147483645), new Point(21600, -2147483644)) };
    }
}
