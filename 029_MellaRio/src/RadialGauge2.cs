/// <summary>
/// Draws a shape from fixed path tables and a single adjust value, then lays out and draws its
/// label inside the shape's bounds. Render reads the adjust value from the first token in
/// Shape.canvas.aefw, or uses 1800 if there is none. It builds a PathGeometry2 from the static
/// tables and hands it to a ShapeRenderer9 of kind BracePair, which draws it at the shape's
/// position, size and angle. RenderContent then shrinks the bounds by a brace size scaled from its
/// own adjust value and draws the text. Anti-aliasing is switched on for both steps, and the
/// caller's smoothing mode is restored afterwards.
/// </summary>
internal class RadialGauge2 : ShapeRenderer4
{
    /// <summary>
    /// Equals int.MinValue, the same value Render passes twice as a literal to PathGeometry2.
    /// </summary>
    internal const int UnsetValue = -2147483648;

    /// <summary>
    /// Path points for PathGeometry2. Plain entries such as (0, 10800) and (21600, 10800) lie on
    /// the edges of the 21600 by 21600 extent passed alongside them. The last fourteen points
    /// repeat the first fourteen.
    /// </summary>
    private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[29]
    {
        new System.Drawing.Point(-2147483644, 0),
        new System.Drawing.Point(int.MinValue, -2147483647),
        new System.Drawing.Point(int.MinValue, -2147483642),
        new System.Drawing.Point(0, 10800),
        new System.Drawing.Point(int.MinValue, -2147483641),
        new System.Drawing.Point(int.MinValue, -2147483646),
        new System.Drawing.Point(-2147483644, 21600),
        new System.Drawing.Point(-2147483640, 21600),
        new System.Drawing.Point(-2147483645, -2147483646),
        new System.Drawing.Point(-2147483645, -2147483641),
        new System.Drawing.Point(21600, 10800),
        new System.Drawing.Point(-2147483645, -2147483642),
        new System.Drawing.Point(-2147483645, -2147483647),
        new System.Drawing.Point(-2147483640, 0),
        new System.Drawing.Point(-2147483644, 0),
        new System.Drawing.Point(-2147483644, 0),
        new System.Drawing.Point(int.MinValue, -2147483647),
        new System.Drawing.Point(int.MinValue, -2147483642),
        new System.Drawing.Point(0, 10800),
        new System.Drawing.Point(int.MinValue, -2147483641),
        new System.Drawing.Point(int.MinValue, -2147483646),
        new System.Drawing.Point(-2147483644, 21600),
        new System.Drawing.Point(-2147483640, 21600),
        new System.Drawing.Point(-2147483645, -2147483646),
        new System.Drawing.Point(-2147483645, -2147483641),
        new System.Drawing.Point(21600, 10800),
        new System.Drawing.Point(-2147483645, -2147483642),
        new System.Drawing.Point(-2147483645, -2147483647),
        new System.Drawing.Point(-2147483640, 0)
    };

    private static readonly ushort[] SegmentInfo = new ushort[30]
    {
        42753, 1, 43009, 42753, 1, 43009, 1, 42753, 1, 43009,
        42753, 1, 43009, 1, 24576, 32784, 42753, 1, 43009, 42753,
        1, 43009, 32768, 42753, 1, 43009, 42753, 1, 43009, 32768
    };

    /// <summary>
    /// A per-instance list holding one adjust value. Render replaces it on every call and falls
    /// back to 1800 when the canvas has no token, so this initializer matters only before the first
    /// Render.
    /// </summary>
    private int[] adjustValues = new int[1] { 1800 };

    /// <summary>
    /// Connection points at the midpoint of each side of the 21600 square, in the order top, left,
    /// bottom, right.
    /// </summary>
    private static readonly System.Drawing.Point[] ConnectionSites = new System.Drawing.Point[4]
    {
        new System.Drawing.Point(10800, 0),
        new System.Drawing.Point(0, 10800),
        new System.Drawing.Point(10800, 21600),
        new System.Drawing.Point(21600, 10800)
    };

    private static readonly ShapeGuide[] Formulas = new ShapeGuide[15]
    {
        new ShapeGuide(24576, 320, 327, 0),
        new ShapeGuide(24576, 321, 327, 0),
        new ShapeGuide(40960, 323, 0, 327),
        new ShapeGuide(40960, 322, 0, 327),
        new ShapeGuide(8193, 1024, 2, 1),
        new ShapeGuide(8193, 327, 2, 1),
        new ShapeGuide(32768, 10800, 0, 327),
        new ShapeGuide(32768, 21600, 0, 1030),
        new ShapeGuide(40960, 322, 0, 1029),
        new ShapeGuide(8193, 327, 1, 3),
        new ShapeGuide(24576, 1033, 327, 0),
        new ShapeGuide(24576, 320, 1034, 0),
        new ShapeGuide(24576, 321, 1033, 0),
        new ShapeGuide(40960, 322, 0, 1034),
        new ShapeGuide(40960, 323, 0, 1033)
    };

    private static readonly PointPair[] TextBoxRects = new PointPair[1]
    {
        new PointPair(new System.Drawing.Point(-2147483637, -2147483636), new System.Drawing.Point(-2147483635, -2147483634))
    };

    internal RadialGauge2(Canvas canvas, float x, float y, Shape shape)
        : base(canvas, x, y, shape)
    {
    }

    /// <summary>
    /// Turns on anti-aliasing for the outline and the label. It restores the caller's smoothing
    /// mode at the end so the change does not carry over into later drawing.
    /// </summary>
    internal override void Render()
    {
        // The int casts drop fractional parts, so a shape whose left edge is at 10.7 is drawn from
        // 10.
        int left = (int)Shape.arxk();
        int top = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        int adjustValue = 0;
        // Only the first token is read; it is converted to an int and becomes the single adjust
        // value.
        if (Shape.canvas.aefw.Count > 0)
        {
            adjustValue = System.Convert.ToInt32(((PathToken)Shape.canvas.aefw[0]).Value);
            adjustValues = new int[1] { adjustValue };
        }
        else
        {
            adjustValues = new int[1] { 1800 };
        }
        // Filled shapes get a white outline. This writes to the selection handler, so the colour
        // stays changed after Render returns.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = System.Drawing.Color.White;
        }
        PathGeometry2 geometry = new PathGeometry2(Vertices, SegmentInfo, Formulas, adjustValues, TextBoxRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BracePair, left, top, width, height, Shape.arxi().avif(), Shape.arxi().avij(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        // The text is drawn before the smoothing mode is restored, so it is anti-aliased as well.
        RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    internal override void RenderContent()
    {
        Canvas.ResetTransform();
        System.Drawing.RectangleF bounds = Shape.getBoundsRect();
        float adjustValue = 0f;
        System.Drawing.RectangleF widthRect = Shape.getBoundsRect();
        float boundsWidth = widthRect.Width;
        System.Drawing.RectangleF heightRect = Shape.getBoundsRect();
        float boundsHeight = heightRect.Height;
        // Reads the same token source as Render, but the fallback here is 1736.
        if (Shape.canvas.aefw.Count > 0)
        {
            adjustValue = System.Convert.ToSingle(((PathToken)Shape.canvas.aefw[0]).Value);
        }
        else
        {
            adjustValue = 1736f;
        }
        // Scales the adjust value from the 21600 range to the shorter side. For example, 1736 on a
        // 200 by 100 shape gives 1736 * 100 / 21600 ≈ 8.04.
        float braceSize = adjustValue * System.Math.Min(boundsWidth, boundsHeight) / 21600f;
        if (!Shape.arxi().avic())
        {
            // Negative inflation pulls each edge inward by the given amount. With braceSize 8.04
            // and avij() returning 1, dx is -12.02 and dy is -8, so the width loses 24.04 and the
            // height loses 16.
            bounds.Inflate((0f - (braceSize + Shape.arxi().avij() * 16f)) / 2f, (0f - Shape.arxi().avij() * 16f) / 2f);
        }
        float fontOffset = GraphicsHelper.GetFontScale(Shape.getFont());
        // Left and Distributed move the box right by the font scale without narrowing it, so its
        // right edge moves too. General and Right narrow it from the right. Any other value leaves
        // it unchanged.
        if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Distributed)
        {
            bounds.X += fontOffset;
        }
        else if (Shape.getStartCap() == ShapeStyleKind.General || Shape.getStartCap() == ShapeStyleKind.Right)
        {
            bounds.Width -= fontOffset;
        }
        GraphicsHelper.DrawTextInBounds(Canvas, Shape, bounds, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
    }
}
