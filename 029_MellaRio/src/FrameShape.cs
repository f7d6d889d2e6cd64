/*
 * Draws a shape from fixed path tables through ShapeRenderer9. Render reads up to six adjustment
 * values from the tokens in Shape.canvas.aefw and keeps them in the Adjustments field. It pairs
 * them with the static Vertices, SegmentInfo, Guides, TextRects and ConnectionPoints tables in a
 * PathGeometry2 and draws that with anti-aliasing. It then draws the shape's content and restores
 * the canvas smoothing mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FrameShape : ShapeRenderer4 {
    internal const int FormulaMarker = -2147483648;
    private static readonly System.Drawing.Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly System.Drawing.Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    private static readonly PointPair[] TextRects;
    /// <summary>
    /// This array outlives one Render call. It is replaced only when tokens are present, so a later
    /// call with no tokens reuses the previous call's values.
    /// </summary>
    private int[] Adjustments = new int[]{-10080, 24300, -3600, 4050, -1800, 4050};
    internal FrameShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape) {
    }
    internal override void Render() {
        int left;
        int top;
        int width;
        int height;
        System.Drawing.RectangleF bounds;
        System.Collections.ArrayList adjustments;
        int adjust1;
        int adjust2;
        int adjust3;
        int adjust4;
        int adjust5;
        int adjust6;
        PathGeometry2 geometry;
        ShapeRenderer9 renderer;
        // Position and size are truncated to whole units before the bounds rectangle is built.
        left = (int)Shape.arxk();
        top = (int)Shape.getY();
        width = (int)Shape.getWidth();
        height = (int)Shape.getHeight();
        bounds = new System.Drawing.RectangleF(left, top, width, height);
        // The current smoothing mode is saved here so it can be restored after both the outline
        // and the content are drawn.
        var smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        adjustments = Shape.canvas.aefw;
        adjust1 = -10080;
        adjust2 = 24300;
        adjust3 = -3600;
        adjust4 = 4050;
        adjust5 = -1800;
        adjust6 = 4050;
        if (adjustments.Count > 0)
        {
            // Codes 327 to 332 each set one of the six values, and other codes are ignored. A
            // value that no token supplies keeps its default, and a repeated code keeps its last
            // value.
            foreach (PathToken token in adjustments)
            {
                if (token.Code == 327)
                {
                    adjust1 = System.Convert.ToInt32(token.Value);
                }
                if (token.Code == 328)
                {
                    adjust2 = System.Convert.ToInt32(token.Value);
                }
                if (token.Code == 329)
                {
                    adjust3 = System.Convert.ToInt32(token.Value);
                }
                if (token.Code == 330)
                {
                    adjust4 = System.Convert.ToInt32(token.Value);
                }
                if (token.Code == 331)
                {
                    adjust5 = System.Convert.ToInt32(token.Value);
                }
                if (token.Code == 332)
                {
                    adjust6 = System.Convert.ToInt32(token.Value);
                }
            }
            Adjustments = new int[]{adjust1, adjust2, adjust3, adjust4, adjust5, adjust6};
        }
        geometry = new PathGeometry2(Vertices, SegmentInfo, Guides, Adjustments, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        // A filled shape gets a white outline. The colour is written onto the selection handler,
        // so it persists after this call and is the colour passed to the renderer.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = System.Drawing.Color.White;
        }
        renderer = new ShapeRenderer9(ShapeKind3.Callout3, left, top, width, height, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
    /// <summary>
    /// The tables are built once and shared by every instance. Guides holds eight entries whose
    /// second value runs from 327 to 334.
    /// </summary>
    static FrameShape() {
        Vertices = new System.Drawing.Point[]{new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(-2147483648, -2147483647), new System.Drawing.Point(-2147483646, -2147483645), new System.Drawing.Point(-2147483644, -2147483643), new System.Drawing.Point(-2147483644, 0), new System.Drawing.Point(-2147483644, 21600)};
        SegmentInfo = new ushort[]{4, 24576, 32784, 2, 43520, 32768, 1, 43520, 32803};
        ConnectionPoints = new System.Drawing.Point[]{new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(-2147483648, -2147483647)};
        Guides = new ShapeGuide[]{new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)};
        TextRects = new PointPair[]{new PointPair(0, 0, 21600, 21600)};
    }
}
