/*
 * Draws one shape from class-wide path tables plus three adjust values held per instance. Render
 * truncates the shape's bounds and maps the canvas adjustment tokens onto the three values by
 * their codes. It builds a PathGeometry2 in a 21600 by 21600 space from the static tables and
 * those values, then hands it to a ShapeRenderer9 of kind CurvedRightArrow with the shape's
 * border, outline and rotation settings. Base content is rendered last, and the canvas smoothing
 * mode is set to antialiasing for the whole sequence and restored at the end.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TripleAdjustShape : ShapeRenderer4
{
    private static readonly System.Drawing.Point[] pathPoints;
    internal const int MinCoord = -2147483648;
    private static readonly ushort[] pathCommands;
    private static readonly ShapeGuide[] guides;
    /// <summary>
    /// Defaults for the three adjust values. They are replaced whenever a Render call sees at least
    /// one token, and the replacement then persists for later calls on this instance.
    /// </summary>
    private int[] adjustValues = new int[] { 13000, 19400, 14400 };
    private static readonly PointPair[] textRects;
    private static readonly System.Drawing.Point[] connectionPoints;
    internal TripleAdjustShape(Canvas canvas, float offsetX, float offsetY, Shape shape) : base(canvas, offsetX, offsetY, shape)
    {
    }
    internal override void Render()
    {
        PathGeometry2 n;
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
        // Saved so the caller's smoothing mode can be put back after both the shape and its
        // content are drawn.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(
            SmoothingMode.AntiAlias);
        // All three start at zero, so an unmatched two-token pairing stores {0, 0, 0} rather than
        // the defaults.
        int k = 0, l = 0, m = 0;
        if (Shape.canvas.Adjustments.Count > 0)
        {
            switch (Shape.canvas.Adjustments.Count)
            {
                // One token fills one slot by its code: 327 sets k, 328 sets l, and any other
                // code, not only 329, sets m, while the other two slots take 13000, 19400 or
                // 14400. A single token with Code 329 and value 12000 gives {13000, 19400, 12000}.
                case 1:
                    if (((PathToken) Shape.canvas.Adjustments[0]).Code == 327)
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        l = 19400;
                        m = 14400;
                    }
                    else if (((PathToken) Shape.canvas.Adjustments[0]).Code == 328)
                    {
                        k = 13000;
                        l = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        m = 14400;
                    }
                    else
                    {
                        k = 13000;
                        l = 19400;
                        m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                    }
                    break;
                // Two tokens match only in code order 327 then 328, 327 then 329, or 328 then 329.
                // Each token sets its own slot and the missing slot keeps its default; reversed or
                // repeated codes match nothing.
                case 2:
                    if (((PathToken) Shape.canvas.Adjustments[0]).Code == 327
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 328)
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        l = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[1]).Value);
                        m = 14400;
                    }
                    else if (((PathToken) Shape.canvas.Adjustments[0]).Code == 327
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        l = 19400;
                        m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[1]).Value);
                    }
                    else if (((PathToken) Shape.canvas.Adjustments[0]).Code == 328
                        && ((PathToken) Shape.canvas.Adjustments[1]).Code == 329)
                    {
                        k = 13000;
                        l = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                        m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[1]).Value);
                    }
                    break;
                // Three tokens are taken by position, and their codes are not checked.
                case 3:
                    k = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[0]).Value);
                    l = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[1]).Value);
                    m = Convert.ToInt32(((PathToken) Shape.canvas.Adjustments[2]).Value);
                    break;
                // Four or more tokens ignore every value and restore all three defaults.
                default:
                    k = 13000;
                    l = 19400;
                    m = 14400;
                    break;
            }
            this.adjustValues =
                new int[] { k, l, m };
        }
        // This call passes no connection directions, only the five connection points.
        n =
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
                connectionPoints);

        // Writes White into the selection handler's OutlineColor, a change that remains after this
        // call; the renderer below reads the updated colour.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }

        ShapeRenderer9
            renderer =
                new ShapeRenderer9(
                    ShapeKind3.CurvedRightArrow,
                    a,
                    b,
                    c,
                    d,
                    Shape.getHandleStyle().BorderColor(),
                    Shape.getHandleStyle().BorderWidth(),
                    Shape.getSelectionHandler().OutlineColor,
                    n);

        // Rotation is assigned before Draw runs; Draw gets the truncated bounds e.
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, e);
        // Content is rendered after the shape while antialiasing is still set.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
    /// <summary>
    /// Fills the shared tables once for the type. Every instance passes the same arrays to
    /// PathGeometry2, so changing an entry changes every shape of this class.
    /// </summary>
    static TripleAdjustShape()
    {
        TripleAdjustShape.pathPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(43200, -2147483643),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(-2147483635, -2147483633),
            new System.Drawing.Point(0, -2147483642),
            new System.Drawing.Point(43200, -2147483634),
            new System.Drawing.Point(-2147483635, -2147483633),
            new System.Drawing.Point(21600, -2147483642),
            new System.Drawing.Point(21600, 0),
            new System.Drawing.Point(0, 0),
            new System.Drawing.Point(43200, -2147483643),
            new System.Drawing.Point(0, -2147483639),
            new System.Drawing.Point(-2147483646, -2147483637),
            new System.Drawing.Point(-2147483646, -2147483631),
            new System.Drawing.Point(21600, -2147483629),
            new System.Drawing.Point(-2147483646, -2147483630),
            new System.Drawing.Point(-2147483646, -2147483632),
            new System.Drawing.Point(0, -2147483642),
            new System.Drawing.Point(43200, -2147483634),
            new System.Drawing.Point(-2147483646, -2147483632),
            new System.Drawing.Point(0, -2147483640),
            new System.Drawing.Point(0, -2147483639)
        };
        TripleAdjustShape.pathCommands = new ushort[]
        {
            41732,
            42244,
            1,
            24576,
            32770,
            41732,
            4,
            42244,
            1,
            24576,
            32768
        };
        // The first three guides name codes 327, 328 and 329, the codes Render matches when it
        // places token values into k, l and m.
        TripleAdjustShape.guides = new ShapeGuide[]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(32768, 21600, 0, 328),
            new ShapeGuide(32768, 21600, 0, 329),
            new ShapeGuide(24576, 327, 1027, 0),
            new ShapeGuide(57344, 328, 328, 1031),
            new ShapeGuide(8192, 327, 21600, 0),
            new ShapeGuide(24576, 1033, 1030, 0),
            new ShapeGuide(8193, 1029, 1, 2),
            new ShapeGuide(40975, 1028, 21600, 1033),
            new ShapeGuide(24576, 1034, 1033, 0),
            new ShapeGuide(24591, 1030, 1029, 21600),
            new ShapeGuide(32768, 21600, 0, 1036),
            new ShapeGuide(24576, 1029, 1030, 0),
            new ShapeGuide(8193, 1038, 1, 2),
            new ShapeGuide(24576, 1035, 1030, 0),
            new ShapeGuide(40960, 1035, 0, 1027),
            new ShapeGuide(24576, 1040, 1027, 0),
            new ShapeGuide(24576, 1039, 1033, 0),
            new ShapeGuide(8193, 327, 2, 7),
            new ShapeGuide(40960, 328, 0, 1044),
            new ShapeGuide(8193, 1030, 1, 2)
        };
        TripleAdjustShape.textRects = new PointPair[]
        {
            new PointPair(2900, -2147483628, 18700, -2147483627)
        };
        // Five connection points, passed with no matching direction table.
        TripleAdjustShape.connectionPoints = new System.Drawing.Point[]
        {
            new System.Drawing.Point(0, -2147483633),
            new System.Drawing.Point(-2147483646, -2147483630),
            new System.Drawing.Point(21600, -2147483629),
            new System.Drawing.Point(-2147483646, -2147483631),
            new System.Drawing.Point(21600, -2147483626)
        };
    }
}
