/*
 * Draws an element as a table-driven path shape. Draw truncates the element's position and size to
 * integers, gathers eight integer adjust values from its parameter tokens by code, and passes them
 * to a ShapeGeometry together with the static vertex, command, formula, text-rectangle and
 * connection-point tables. A ShapeRenderer6 renders that geometry using colours and a width read
 * from the element, plus the element's angle. base.RenderShape then runs, and both steps draw
 * under anti-aliasing that is reset to the saved mode at the end. The static constructor fills the
 * shared tables once, while adjustValues belongs to each instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CloudShape : ElementRenderer
{
    internal const int CloudSentinel = int.MinValue;

    private static readonly Point[] PathVertices;

    private static readonly ushort[] PathCommands;

    private static readonly Point[] ConnectionPoints;

    private static readonly ShapeGuide[] Formulas;

    /// <summary>
    /// Holds the same eight numbers Draw uses as fallbacks. Draw overwrites this array whenever
    /// tokens exist, and a later Draw with no tokens reuses the last stored array.
    /// </summary>
    private int[] adjustValues = new int[8] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

    private static readonly PointPair[] TextRects;

    internal CloudShape(Canvas context, float initialX, float initialY, DiagramShape shape)
        : base(context, initialX, initialY, shape)
    {
    }

    internal override void Draw()
    {
        // The casts truncate toward zero, so an X of 12.9 becomes 12, and bounds is built from
        // these truncated values.
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF bounds = new RectangleF(x, y, width, height);
        canvas.ResetState();
        // Saved so that the last line can restore it after the renderer and RenderShape have both
        // drawn anti-aliased.
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        ArrayList items = element.Parameters.Items;
        int num = 23400;
        int num2 = 24400;
        int num3 = 25200;
        int num4 = 21600;
        int num5 = 25200;
        int num6 = 4050;
        int num7 = 23400;
        int num8 = 4050;
        if (items.Count > 0)
        {
            IEnumerator enumerator = items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PathToken property = (PathToken)enumerator.Current;
                    // Other codes are skipped, and a repeated code keeps its last value. Codes
                    // that never appear keep their fallback, so a lone token 330 with value 100
                    // gives 23400, 24400, 25200, 100, 25200, 4050, 23400, 4050.
                    switch (property.Code)
                    {
                        case 327:
                            // Convert.ToInt32 rounds a fractional double halves-to-even (2.5 gives
                            // 2) and throws on a value it can't convert, which leaves Draw before
                            // anything is rendered.
                            num = Convert.ToInt32(property.Value);
                            break;
                        case 328:
                            num2 = Convert.ToInt32(property.Value);
                            break;
                        case 329:
                            num3 = Convert.ToInt32(property.Value);
                            break;
                        case 330:
                            num4 = Convert.ToInt32(property.Value);
                            break;
                        case 331:
                            num5 = Convert.ToInt32(property.Value);
                            break;
                        case 332:
                            num6 = Convert.ToInt32(property.Value);
                            break;
                        case 333:
                            num7 = Convert.ToInt32(property.Value);
                            break;
                        case 334:
                            num8 = Convert.ToInt32(property.Value);
                            break;
                    }
                }
            }
            finally
            {
                // Disposes the enumerator only when it implements IDisposable, and does so even if
                // a cast or conversion throws inside the loop.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            adjustValues = new int[8] { num, num2, num3, num4, num5, num6, num7, num8 };
        }
        // The first five vertices trace the square from (0,0) to (21600,21600), the same span as
        // the two 21600 arguments and the single text rectangle.
        ShapeGeometry shapePath = new ShapeGeometry(PathVertices, PathCommands, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        if (element.Handles().IsDefault())
        {
            // Only a default handle colour is replaced, and the colour is then read for the
            // renderer two lines below.
            element.Handles().SetColor(Color.White);
        }
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.AccentCallout3, x, y, width, height, element.Spacing().GetColor(), element.Spacing().GetWidth(), element.Handles().GetColor(), shapePath);
        renderer.AssignAngle((float)element.Angle());
        renderer.Render(canvas, element, bounds);
        base.RenderShape();
        canvas.SetSmoothingMode(smoothingMode);
    }

    static CloudShape()
    {
        PathVertices = new Point[11]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643),
            new Point(-2147483642, -2147483641),
            new Point(-2147483642, 0),
            new Point(-2147483642, 21600)
        };
        PathCommands = new ushort[9]
        {
            4,
            24576,
            32784,
            3,
            43520,
            32768,
            1,
            43520,
            32803
        };
        ConnectionPoints = new Point[5]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(int.MinValue, -2147483647)
        };
        Formulas = new ShapeGuide[8]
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
        TextRects = new PointPair[1]
        {
            new PointPair(0, 0, 21600, 21600)
        };
    }
}
