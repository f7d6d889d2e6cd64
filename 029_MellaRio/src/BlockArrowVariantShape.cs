/*
 * Renders a shape from fixed path data in a 0 to 21600 coordinate box, following the same flow as
 * BlockArrowShape2. It differs in its segment table, in a first adjustment default of -1800, and
 * in passing ShapeKind3.AccentCallout90 to ShapeRenderer9. Adjustment values come from PathToken
 * objects on the canvas, matched by codes 327 to 330, and are kept in an instance field. Smoothing
 * is switched to anti-aliasing while drawing and restored afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowVariantShape : ShapeRenderer4
{
    internal const int MinValueSentinel = int.MinValue;

    internal BlockArrowVariantShape(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        // The current mode is saved so it can be put back once drawing and RenderContent are done.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        int left = (int)Shape.getX();
        int top = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF(left, top, width, height);
        ArrayList adjustTokens = Shape.canvas.adjustValues;
        int adjust1 = -1800;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        // Only a non-empty token list replaces adjustValues. Otherwise the array from the last
        // render that had tokens, or the field's initial values, is used. Within the loop, a later
        // token with the same code overrides an earlier one.
        if (adjustTokens.Count > 0)
        {
            foreach (PathToken token in adjustTokens)
            {
                if (token.Code == 327)
                    adjust1 = Convert.ToInt32(token.Value);
                else if (token.Code == 328)
                    adjust2 = Convert.ToInt32(token.Value);
                else if (token.Code == 329)
                    adjust3 = Convert.ToInt32(token.Value);
                else if (token.Code == 330)
                    adjust4 = Convert.ToInt32(token.Value);
            }

            adjustValues = new int[4]
            {
          adjust1,
          adjust2,
          adjust3,
          adjust4
        };
        }

        // Setting White here changes the shape's format object, so the new color outlasts this
        // render.
        if (Shape.getSelectionHandler().HasFill())
            Shape.getSelectionHandler().OutlineColor = Color.White;
        // The geometry receives the static tables plus the current adjustValues. The guides
        // reference codes 327 to 334, and the first four match the token codes read above.
        PathGeometry2 geometry = new PathGeometry2(vertices, segments, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.AccentCallout90, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    private static readonly ushort[] segments = new ushort[6]
    {
    4,
    24576,
    32784,
    1,
    43520,
    32768
    };

    private static readonly Point[] vertices = new Point[7]
    {
    new Point(0, 0),
    new Point(21600, 0),
    new Point(21600, 21600),
    new Point(0, 21600),
    new Point(0, 0),
    new Point(int.MinValue, -2147483647),
    new Point(-2147483646, -2147483645)
    };

    /// <summary>
    /// The first four sites sit at the midpoints of the top, left, bottom and right edges of the
    /// 21600 box.
    /// </summary>
    private static readonly Point[] connectionSites = new Point[5]
    {
    new Point(10800, 0),
    new Point(0, 10800),
    new Point(10800, 21600),
    new Point(21600, 10800),
    new Point(int.MinValue, -2147483647)
    };

    private static readonly ShapeGuide[] guides = new ShapeGuide[8]
    {
    new ShapeGuide((ushort) 8192, (ushort) 327, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 328, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 329, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 330, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 331, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 332, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 333, (ushort) 0, (ushort) 0),
    new ShapeGuide((ushort) 8192, (ushort) 334, (ushort) 0, (ushort) 0)
    };

    private static readonly PointPair[] textRectangles = new PointPair[1]
    {
    new PointPair(0, 0, 21600, 21600)
    };

    private int[] adjustValues = new int[4]
    {
    -1800,
    24300,
    -1800,
    4050
    };
}
