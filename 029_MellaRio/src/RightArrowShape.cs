/*
 * Draws a shape from a fixed six-point path and three adjustable guides, passing rotation and both
 * flips to a ShapeRenderer9. Render reads up to three adjust values from the shape's canvas and
 * keeps them in the per-instance adjustments array. It then builds a PathGeometry2 with no text
 * rectangles and an empty connection point list. Unlike FrameShape2, it leaves the canvas
 * smoothing mode alone and draws no content afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;


internal class RightArrowShape : ShapeRenderer4
{
    internal const int MinIntValue = -2147483648;

    private static readonly Point[] pathPoints;

    private static readonly ushort[] pathCommands;

    private static readonly ShapeGuide[] guides;

    private static readonly Point[] connectionPoints;

    /// <summary>
    /// Defaults used until the canvas supplies adjust values; once Render replaces them, the new
    /// values persist for later calls on this instance.
    /// </summary>
    private int[] adjustments = new int[3]
    {
        10800,
        10800,
        10800
    };

    internal RightArrowShape(Canvas canvas, float startX, float startY, Shape shape)
        : base(canvas, startX, startY, shape)
    {
    }

    internal override void Render()
    {
        int x = (int)Shape.getX();
        int y = (int)Shape.getY();
        int width = (int)Shape.getWidth();
        int height = (int)Shape.getHeight();
        RectangleF bounds = new RectangleF(x, y, width, height);
        ArrayList adjustValues = Shape.canvas.AdjustValues;
        int adjust1 = 10800;
        int adjust2 = 10800;
        int adjust3 = 10800;
        // Codes 327, 328 and 329 override the first, second and third value; other codes are
        // ignored and a missing code keeps 10800. For example, a lone token with code 328 and
        // value 5000 yields {10800, 5000, 10800}.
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
                }
            }
            adjustments = new int[3]
            {
                adjust1,
                adjust2,
                adjust3
            };
        }
        PathGeometry2 geometry = new PathGeometry2(pathPoints, pathCommands, guides, adjustments, null, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
        ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.BentConnector5, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
        renderer.Rotation = Shape.getAngle();
        // The horizontal flip follows getIsHidden and the vertical flip follows getIsLocked.
        renderer.FlipHorizontal = Shape.getIsHidden();
        renderer.FlipVertical = Shape.getIsLocked();
        renderer.Draw(Canvas, Shape, bounds);
    }

    
    static RightArrowShape()
    {
        pathPoints = new Point[6]
        {
            new Point(0, 0),
            new Point(-2147483648, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483647),
            new Point(-2147483646, 21600),
            new Point(21600, 21600)
        };
        // Two command codes drive the six points; these arrays are built once here and shared by
        // every instance.
        pathCommands = new ushort[2]
        {
            5,
            32768
        };
        guides = new ShapeGuide[3]
        {
            new ShapeGuide(8192, 327, 0, 0),
            new ShapeGuide(8192, 328, 0, 0),
            new ShapeGuide(8192, 329, 0, 0)
        };
        connectionPoints = new Point[0];
    }
}
