/*
 * Draws the shape as an arc by building a path geometry from fixed static tables and two adjust
 * values, with anti-aliasing turned on only for the draw. Render reads up to two adjustment tokens
 * from the canvas, falling back to defaults, and stores the pair in the instance field. It passes
 * that pair with the shared vertex, segment, guide and connection tables to PathGeometry2.
 * ShapeRenderer9 then draws the result using the shape's border and outline settings and its
 * angle. The static constructor fills the tables once, and every instance shares them.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ShapeTypeRenderer : ShapeRenderer4
{
    internal const int IntMinValue = int.MinValue;
    private static readonly Point[] Vertices;
    private static readonly ushort[] SegmentInfo;
    private static readonly Point[] ConnectionPoints;
    private static readonly ShapeGuide[] Guides;
    /// <summary>
    /// Replaced on every Render; the initial pair matches the defaults Render falls back to.
    /// </summary>
    private int[] adjustValues = new int[] { 17694720, 0 };

    internal ShapeTypeRenderer(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
    {
    }

    internal override void Render()
    {
        // The casts truncate, so a shape at x 10.7 draws from 10, and the bounds hold only whole
        // numbers.
        int x = (int)Shape.getX();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
        // The canvas's current mode is saved so it can be restored once the arc is drawn.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        int firstAdjust = 17694720;
        int secondAdjust = 0;
        ArrayList adjustments = Shape.canvas.AdjustValues;
        // No tokens, or more than two, go to the default branch.
        switch (adjustments.Count)
        {
            // An unrecognised code falls back to both defaults.
            case 1:
                {
                    PathToken first = (PathToken)adjustments[0];
                    if (first.Code == 327)
                    {
                        firstAdjust = Convert.ToInt32(first.Value);
                        secondAdjust = 0;
                    }
                    else if (first.Code == 328)
                    {
                        firstAdjust = 17694720;
                        // With a lone 328 token, its value fills the second slot and the first
                        // keeps its default.
                        secondAdjust = Convert.ToInt32(first.Value);
                    }
                    else
                    {
                        firstAdjust = 17694720;
                        secondAdjust = 0;
                    }
                    break;
                }
            case 2:
                {
                    PathToken first = (PathToken)adjustments[0];
                    PathToken second = (PathToken)adjustments[1];
                    if (first.Code == 327 && second.Code == 328)
                    {
                        firstAdjust = Convert.ToInt32(first.Value);
                        secondAdjust = Convert.ToInt32(second.Value);
                    }
                    else if (first.Code == 327 && second.Code == 329)
                    {
                        firstAdjust = Convert.ToInt32(first.Value);
                        secondAdjust = 0;
                    }
                    else if (first.Code == 328 && second.Code == 329)
                    {
                        firstAdjust = 17694720;
                        secondAdjust = Convert.ToInt32(first.Value);
                    }
                    // A pair that matches none of the three combinations keeps the defaults set
                    // before the switch. For the 328 and 329 pair, only the first token's value is
                    // used.
                    break;
                }
            default:
                firstAdjust = 17694720;
                secondAdjust = 0;
                break;
        }

        this.adjustValues = new int[] { firstAdjust, secondAdjust };
        // A new geometry is built on each call from the freshly chosen adjust pair and the shared
        // static tables.
        PathGeometry2 geometry = new PathGeometry2(Vertices, SegmentInfo, Guides, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.Arc, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        // Restores the smoothing mode saved before drawing, so later canvas drawing is unaffected.
        Canvas.SetSmoothingMode(smoothingMode);
    }

    static ShapeTypeRenderer()
    {
        Vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800),
            new Point(int.MinValue, -2147483647),
            new Point(0, 0),
            new Point(21600, 21600),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645)
        };
        SegmentInfo = new ushort[] { 42244, 2, 24576, 32788, 42244, 32768 };
        ConnectionPoints = new Point[]
        {
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(10800, 10800)
        };
        // The last four guides use 327 and 328 as operands, the same codes that Render matches
        // adjustment tokens against.
        Guides = new ShapeGuide[]
        {
            new ShapeGuide(16384, 10800, 1028, 0),
            new ShapeGuide(16384, 10800, 1029, 0),
            new ShapeGuide(16384, 10800, 1030, 0),
            new ShapeGuide(16384, 10800, 1031, 0),
            new ShapeGuide(16394, 10800, 327, 0),
            new ShapeGuide(16393, 10800, 327, 0),
            new ShapeGuide(16394, 10800, 328, 0),
            new ShapeGuide(16393, 10800, 328, 0)
        };
    }
}
