/*
 * Draws one shape from fixed, class-wide path tables plus two adjust values held per instance.
 * Render truncates the shape's bounds to integers and turns the canvas adjustment tokens into the
 * pair of adjust values. It then builds a PathGeometry2 from the static tables, that pair and a
 * 21600 by 21600 coordinate space. A ShapeRenderer9 of kind BentArrow draws that geometry with the
 * shape's border colour, border width, outline colour and rotation, and the base class then
 * renders content, all with the canvas switched to antialiasing and restored at the end.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class DualAdjustShape : ShapeRenderer4
{
    internal const int MinCoord = -2147483648;
    private static readonly System.Drawing.Point[] pathPoints;
    private static readonly System.Drawing.Point[] connectionPoints;
    private static readonly ShapeGuide[] guides;
    /// <summary>
    /// Default adjust pair, used until a Render call finds adjustment tokens; once replaced, the
    /// new pair stays on this instance for later calls, including calls with no tokens.
    /// </summary>
    private int[] adjustValues = new int[] { 15100, 2900 };
    private static readonly PointPair[] textRects;
    private static readonly ushort[] pathCommands;
    private static readonly CellBorderStyle[] connectionDirections;
    internal DualAdjustShape(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Render()
    {
        PathGeometry2 l;
        int a = (int) Shape.getX();
        int b = (int) Shape.getY();
        int c = (int) Shape.getWidth();
        int d = (int) Shape.getHeight();
        RectangleF e =
            new RectangleF(
                a,
                b,
                c,
                d);
        // The caller's smoothing mode is saved so it can be put back after both the shape and its
        // content are drawn.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(
            SmoothingMode.AntiAlias);
        // Both start at zero, so a token set that no branch below matches stores {0, 0} rather
        // than the defaults.
        int k = 0, m = 0;
        if (Shape.canvas.Adjustments.Count > 0)
        {
            switch (Shape.canvas.Adjustments.Count)
            {
                // With one token, Code 327 sets k and uses 2100 for m, Code 328 sets m and uses
                // 15100 for k, and any other code leaves both at zero.
                case 1:
                    if (((PathToken) Shape.canvas.Adjustments[0]).Code != 327)
                    {
                        if (((PathToken) Shape.canvas.Adjustments[0]).Code == 328)
                        {
                            k = 15100;
                            m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        }
                    }
                    else
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        m = 2100;
                    }
                    break;
                // Only three ordered code pairs match. For 328 then 329, m takes the first token's
                // value and the second token is not read, so tokens (328, 5000) and (329, 7000)
                // give {15100, 5000}.
                case 2:
                    if (((PathToken) Shape.canvas.Adjustments[0]).Code == 327
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 328)
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[1]).Value);
                    }
                    else if (((PathToken) Shape.canvas.Adjustments[0]).Code == 327
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        m = 2100;
                    }
                    else if (((PathToken) Shape.canvas.Adjustments[0]).Code == 328
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        k = 15100;
                        m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                    }
                    break;
                // Three or more tokens ignore every value and use 15100 and 2100.
                default:
                    m = 2100;
                    k = 15100;
                    break;
            }
            this.adjustValues =
                new int[2]
                {
                    k,
                    m
                };
        }
        // Combines the shared static tables with this instance's adjust pair; only adjustValues
        // differs between instances.
        l =
            new PathGeometry2(
                pathPoints,
                pathCommands,
                guides,
                adjustValues,
                textRects,
                21600,
                21600,
                int.MinValue,
                int.MinValue,
                connectionPoints,
                connectionDirections);

        // Writes White into the selection handler's OutlineColor, so the change outlasts this call
        // and is the colour the renderer reads below.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9
            renderer =
                new ShapeRenderer9(
                    ShapeKind3.BentArrow,
                    a,
                    b,
                    c,
                    d,
                    Shape.getHandleStyle().BorderColor(),
                    Shape.getHandleStyle().BorderWidth(),
                    Shape.getSelectionHandler().OutlineColor,
                    l);

        // Rotation is assigned before Draw runs; Draw gets the truncated bounds e.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, e);
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
    /// <summary>
    /// Builds the shared tables once for the type, and every instance hands the same arrays to
    /// PathGeometry2. The first two guides name codes 327 and 328, the codes Render matches when it
    /// fills k and m.
    /// </summary>
    static DualAdjustShape()
    {
        DualAdjustShape.pathPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(0, 21600),
            new System.Drawing.Point(0, 12160),
            new System.Drawing.Point(12427, -2147483647),
            new System.Drawing.Point(int.MinValue, -2147483647),
            new System.Drawing.Point(int.MinValue, 0),
            new System.Drawing.Point(21600, 6079),
            new System.Drawing.Point(int.MinValue, 12158),
            new System.Drawing.Point(int.MinValue, -2147483646),
            new System.Drawing.Point(12427, -2147483646),
            new System.Drawing.Point(-2147483644, 12160),
            new System.Drawing.Point(-2147483644, 21600)
        };
        DualAdjustShape.pathCommands = new ushort[]
        {
            1,
            43009,
            6,
            42753,
            1,
            24576,
            32768
        };
        DualAdjustShape.connectionPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(int.MinValue, 0),
            new System.Drawing.Point(int.MinValue, 12158),
            new System.Drawing.Point(-2147483645, 21600),
            new System.Drawing.Point(21600, 6079)
        };
        DualAdjustShape.guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(32768, 12158, 0, 328),
            new ShapeGuide(32768, 6079, 0, 328),
            new ShapeGuide(8193, 1027, 2, 1),
            new ShapeGuide(32768, 21600, 0, 1030),
            new ShapeGuide(24576, 1032, 1031, 6079),
            new ShapeGuide(32768, 6079, 0, 328),
            new ShapeGuide(32768, 21600, 0, 327)
        };
        DualAdjustShape.textRects = new PointPair[]
        {
            new PointPair(12427, -2147483647, -2147483643, -2147483646)
        };
        // Four directions, paired by position with the four connection points.
        DualAdjustShape.connectionDirections = new CellBorderStyle[]
        {
            CellBorderStyle.Top,
            CellBorderStyle.Bottom,
            CellBorderStyle.Bottom,
            CellBorderStyle.Right
        };
    }
}
