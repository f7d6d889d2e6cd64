/*
 * Draws a shape from a fixed path description whose plain coordinates lie between 0 and 21600. The
 * static constructor builds the shared points, command codes, guides, connection points and single
 * text rectangle once for the type. Render reads up to six adjust values from the shape's canvas
 * and folds them into the per-instance adjustments array. It then bundles everything into a
 * PathGeometry2 and hands it, with the shape's position, size, border and outline colour, to a
 * ShapeRenderer9. The canvas smoothing mode is switched to anti-aliasing for the draw and put back
 * afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;


internal class FrameShape2 : ShapeRenderer4
{
    internal const int MinIntValue = -2147483648;

    private static readonly Point[] pathPoints;

    private static readonly ushort[] pathCommands;

    private static readonly Point[] connectionPoints;

    private static readonly ShapeGuide[] guides;

    private static readonly PointPair[] textRectangles;

    /// <summary>
    /// Defaults matching the values Render starts from; Render replaces the whole array whenever
    /// the canvas supplies any adjust values, and the replacement then stays in place for later
    /// calls on this instance.
    /// </summary>
    private int[] adjustments = new int[6]
    {
        -10080,
        24300,
        -3600,
        4050,
        -1800,
        4050
    };

    internal FrameShape2(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        // Position and size are truncated to whole numbers before use, so a width of 99.9 becomes
        // 99.
        int x = (int)Shape.getX();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF(x, y, width, height);
        // The current smoothing mode is stored so it can be put back once drawing is done.
        SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList adjustValues = Shape.canvas.AdjustValues;
        int adjust1 = -10080;
        int adjust2 = 24300;
        int adjust3 = -3600;
        int adjust4 = 4050;
        int adjust5 = -1800;
        int adjust6 = 4050;
        // Codes 327 to 332 select which of the six values a token overrides; other codes are
        // skipped, a repeated code keeps the last value seen, and any value not supplied keeps its
        // default. For example, a single token with code 329 and value -2000 yields {-10080,
        // 24300, -2000, 4050, -1800, 4050}. Convert.ToInt32 throws if a token value cannot be
        // converted.
        if (adjustValues.Count > 0)
        {
            foreach (PathToken item in adjustValues)
            {
                switch (item.Code)
                {
                    case 327:
                        adjust1 = Convert.ToInt32(item.Value);
                        break;
                    case 329:
                        adjust3 = Convert.ToInt32(item.Value);
                        break;
                    case 328:
                        adjust2 = Convert.ToInt32(item.Value);
                        break;
                    case 330:
                        adjust4 = Convert.ToInt32(item.Value);
                        break;
                    case 331:
                        adjust5 = Convert.ToInt32(item.Value);
                        break;
                    case 332:
                        adjust6 = Convert.ToInt32(item.Value);
                        break;
                }
            }
            adjustments = new int[6]
            {
                adjust1,
                adjust2,
                adjust3,
                adjust4,
                adjust5,
                adjust6
            };
        }
        PathGeometry2 geometry = new PathGeometry2(pathPoints, pathCommands, guides, adjustments, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        // When the shape has a fill, the outline colour is set to white on the selection handler
        // itself, so the renderer below picks it up and the change remains on the handler after
        // this call.
        if (Shape.getSelectionHandler().HasFill())
        {
            Shape.getSelectionHandler().OutlineColor = Color.White;
        }
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.AccentCallout2, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        renderer.Draw(Canvas, Shape, bounds);
        // Content is drawn only after the shape body has been drawn.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    
    /// <summary>
    /// Runs once before the type is first used, so every instance shares these arrays.
    /// </summary>
    static FrameShape2()
    {
        pathPoints = new Point[10]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643),
            new Point(-2147483644, 0),
            new Point(-2147483644, 21600)
        };
        pathCommands = new ushort[9]
        {
            4,
            24576,
            32768,
            2,
            43520,
            32768,
            1,
            43520,
            32803
        };
        connectionPoints = new Point[5]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
        };
        // Each guide carries one of the codes 327 to 334; the first six are the codes Render reads
        // adjust values for.
        guides = new ShapeGuide[8]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0),
            new ShapeGuide(8192, 330, 0, 0),
            new ShapeGuide(8192, 331, 0, 0),
            new ShapeGuide(8192, 332, 0, 0),
            new ShapeGuide(8192, 333, 0, 0),
            new ShapeGuide(8192, 334, 0, 0)
        };
        textRectangles = new PointPair[1]
        {
            new PointPair(0, 0, 21600, 21600)
        };
    }
}
