/*
 * Renders a shape from fixed path data laid out in a 0 to 21600 coordinate box. That data goes to
 * PathGeometry2 and is drawn by ShapeRenderer9 at the shape's truncated integer bounds and its
 * rotation. Render reads up to four adjustment values from PathToken objects on the canvas,
 * matched by codes 327 to 330, and keeps them in an instance field that later renders reuse.
 * Anti-aliasing is on while drawing, and the previous smoothing mode is restored at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowShape2 : ShapeRenderer4
{
    private static readonly ushort[] segments = { 4, 0x6000, 0x8000, 1, 0xAA00, 0x8000 };
    internal const int MinValueSentinel = int.MinValue;

    internal BlockArrowShape2(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Casting truncates toward zero, so an X of 10.7 becomes 10, and the bounds rectangle
        // below is built from these truncated values.
        int left = (int)Shape.getX();
        int top = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
        ArrayList adjustTokens = Shape.canvas.adjustValues;
        int adjust1 = -8280;
        int adjust2 = 24300;
        int adjust3 = -1800;
        int adjust4 = 4050;
        // With no tokens, the field keeps whatever it last held, which is the initial values at
        // first. With tokens, a code that is not found falls back to its local default, and a
        // repeated code keeps the last value seen. Every element must be a PathToken, since
        // foreach casts each one.
        if (adjustTokens.Count > 0)
        {
            foreach (PathToken token in adjustTokens)
            {
                if (token.Code == 327)
                {
                    adjust1 = Convert.ToInt32(token.Value);
                }
                else if (token.Code == 328)
                {
                    adjust2 = Convert.ToInt32(token.Value);
                }
                else if (token.Code == 329)
                {
                    adjust3 = Convert.ToInt32(token.Value);
                }
                else if (token.Code == 330)
                {
                    adjust4 = Convert.ToInt32(token.Value);
                }
            }

            adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4 };
        }

        // This writes White into the shape's format object, so the outline color stays changed
        // after this render whenever a fill is set.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }

        PathGeometry2 geometry = new PathGeometry2(vertices, segments, guides, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BorderCallout1, left, top, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    private static readonly PointPair [] textRectangles = { new PointPair(0, 0, 21600, 21600) };
    private static readonly ShapeGuide [] guides = { new ShapeGuide(0x2000, 327, 0, 0), new ShapeGuide(0x2000, 328, 0, 0), new ShapeGuide(0x2000, 329, 0, 0), new ShapeGuide(0x2000, 330, 0, 0), new ShapeGuide(0x2000, 331, 0, 0), new ShapeGuide(0x2000, 332, 0, 0), new ShapeGuide(0x2000, 333, 0, 0), new ShapeGuide(0x2000, 334, 0, 0) };
    private static readonly Point [] vertices = { new Point(0, 0), new Point(21600, 0), new Point(21600, 21600), new Point(0, 21600), new Point(0, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483645) };
    /// <summary>
    /// The first four sites are the midpoints of the top, left, bottom and right edges of the 21600
    /// box.
    /// </summary>
    private static readonly Point [] connectionSites = { new Point(10800, 0), new Point(0, 10800), new Point(10800, 21600), new Point(21600, 10800), new Point(int.MinValue, -2147483647) };
    private int[] adjustValues = new int[] { -8280, 24300, -1800, 4050 };
}
