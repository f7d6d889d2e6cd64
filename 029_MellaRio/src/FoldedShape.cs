/*
 * Draws an element as a table-driven path shape. Draw truncates position and size to integers,
 * reads six integer adjust values from the element's Adjustments list by property id, and builds a
 * ShapeGeometry from them and the static tables. A ShapeRenderer6 of kind AccentCallout2 renders
 * it with the element's colours, width and angle, and then base.RenderShape runs. Anti-aliasing
 * stays on throughout, and the previous smoothing mode is restored last. The static constructor
 * fills the shared tables once, while adjustValues belongs to each instance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FoldedShape : ElementRenderer
{
    internal const int FoldedSentinel = int.MinValue;

    private static readonly Point[] PathVertices;

    private static readonly ushort[] PathCommands;

    private static readonly Point[] ConnectionPoints;

    private static readonly ShapeGuide[] Formulas;

    /// <summary>
    /// Fallback values for ids 327–332, in that order. Draw replaces the array whenever Adjustments
    /// is non-empty, and later draws with no items reuse the stored array.
    /// </summary>
    private int[] adjustValues = new int[6] { -10080, 24300, -3600, 4050, -1800, 4050 };

    private static readonly PointPair[] TextRects;

    internal FoldedShape(Canvas context, float initialX, float initialY, DiagramShape shape)
        : base(context, initialX, initialY, shape)
    {
    }

    internal override void Draw()
    {
        int x = (int)element.X();
        int y = (int)element.Y();
        int width = (int)element.Width();
        int height = (int)element.Height();
        RectangleF bounds = new RectangleF(x, y, width, height);
        canvas.ResetState();
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Items are read from Adjustments as ShapeProperty through GetId and GetValue, so an item
        // of another type throws InvalidCastException at the cast below.
        ArrayList items = element.Adjustments.Items;
        int num = -10080;
        int num2 = 24300;
        int num3 = -3600;
        int num4 = 4050;
        int num5 = -1800;
        int num6 = 4050;
        if (items.Count > 0)
        {
            IEnumerator enumerator = items.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ShapeProperty property = (ShapeProperty)enumerator.Current;
                    // Ids other than 327–332 are ignored, and a repeated id keeps its last value:
                    // items 329=0 then 329=500 leave num3 at 500, with the other five at their
                    // fallbacks.
                    switch (property.GetId())
                    {
                        case 327:
                            // Convert.ToInt32 rounds a fractional double halves-to-even and throws
                            // on a value it can't convert, which stops Draw before rendering.
                            num = Convert.ToInt32(property.GetValue());
                            break;
                        case 328:
                            num2 = Convert.ToInt32(property.GetValue());
                            break;
                        case 329:
                            num3 = Convert.ToInt32(property.GetValue());
                            break;
                        case 330:
                            num4 = Convert.ToInt32(property.GetValue());
                            break;
                        case 331:
                            num5 = Convert.ToInt32(property.GetValue());
                            break;
                        case 332:
                            num6 = Convert.ToInt32(property.GetValue());
                            break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            adjustValues = new int[6] { num, num2, num3, num4, num5, num6 };
        }
        // The ShapeGeometry gets the six-value array, while Formulas holds eight entries for codes
        // 327–334. Only 327–332 can be set from the element.
        ShapeGeometry shapePath = new ShapeGeometry(PathVertices, PathCommands, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
        if (element.Handles().IsDefault())
        {
            // A default handle colour becomes white before it is read for the renderer.
            element.Handles().SetColor(Color.White);
        }
        ShapeRenderer6 renderer = new ShapeRenderer6(ShapeKind6.AccentCallout2, x, y, width, height, element.Spacing().GetColor(), element.Spacing().GetWidth(), element.Handles().GetColor(), shapePath);
        renderer.AssignAngle((float)element.Angle());
        renderer.Render(canvas, element, bounds);
        base.RenderShape();
        canvas.SetSmoothingMode(smoothingMode);
    }

    static FoldedShape()
    {
        // Ten vertices: the first five close the square from (0,0) to (21600,21600), and the rest
        // are passed to ShapeGeometry as given.
        PathVertices = new Point[10]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(int.MinValue, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643),
            new Point(-2147483644, 0),
            new Point(-2147483644, 21600)
        };
        PathCommands = new ushort[9]
        {
            4,
            24576,
            32784,
            2,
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
