/*
 * Draws a shape from fixed geometry tables and two adjust values, then the element's text. The
 * static constructor builds the tables once for the type. Draw turns the element's parameter
 * tokens into the adjustValues pair and wraps tables and pair in a ShapeGeometry on a 21600 by
 * 21600 grid. It hands that to a ShapeRenderer6 with the element's line and fill settings.
 * RenderShape runs afterwards so the text lies on top.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CustomGeometryShape : ElementRenderer
{
    internal const int UnboundedValue = -2147483648;
    /// <summary>
    /// These arrays are shared by every instance and filled only in the static constructor;
    /// readonly fixes the references, not the array contents.
    /// </summary>
    private static readonly Point[] vertices;
    private static readonly ushort[] segmentInfo;
    private static readonly Point[] connectionPoints;
    private static readonly ShapeGuide[] formulas;
    private static readonly PointPair[] textRectangles;
    private static readonly PathFlag[] pathFlags;
    /// <summary>
    /// Adjust pair for ShapeGeometry. It is replaced only when the element has parameter tokens, so
    /// with none, Draw keeps the pair this instance last used, initially {15100, 2900}.
    /// </summary>
    private int[] adjustValues = new int[]
    {
        15100,
        2900
    };

    internal CustomGeometryShape(Canvas context, float x, float y, DiagramShape shape)
    : base(context, x, y, shape)
    {
    }

    internal override void Draw()
    {
        // Position and size are truncated to whole numbers, so fractional bounds lose up to one
        // unit.
        int x = (int)element.X();
        int y = (int)element.Y();
        int num = (int)element.Width();
        int num2 = (int)element.Height();
        RectangleF rect = new RectangleF((float)x, (float)y, (float)num, (float)num2);
        SmoothingMode smoothingMode = canvas.SmoothingMode();
        canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        int value = 0;
        int value2 = 0;

        if (element.Parameters.Items.Count > 0)
        {
            int count = element.Parameters.Items.Count;
            // A single token fills one slot by its code and the other slot takes a default. Code
            // 327 sets the first value, with 2100 as the second; code 328 sets the second value,
            // with 15100 as the first. Any other code leaves both at 0.
            if (count == 1)
            {
                if (((PathToken)element.Parameters.Items[0]).Code == 327)
                {
                    value = System.Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
                    value2 = 2100;
                }
                else if (((PathToken)element.Parameters.Items[0]).Code == 328)
                {
                    value = 15100;
                    value2 = System.Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
                }
            }
            else if (count == 2)
            {
                // With two tokens, 327 followed by 328 sets both slots. A 329 in second place is
                // ignored, and the first token fills its slot as in the single-token case. Any
                // other pairing leaves {0, 0}.
                if (((PathToken)element.Parameters.Items[0]).Code == 327
                    && ((PathToken)element.Parameters.Items[1]).Code == 328)
                {
                    value = System.Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
                    value2 = System.Convert.ToInt32(((PathToken)element.Parameters.Items[1]).Value);
                }
                else if (((PathToken)element.Parameters.Items[0]).Code == 327
                    && ((PathToken)element.Parameters.Items[1]).Code == 329)
                {
                    value = System.Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
                    value2 = 2100;
                }
                else if (((PathToken)element.Parameters.Items[0]).Code == 328
                    && ((PathToken)element.Parameters.Items[1]).Code == 329)
                {
                    value = 15100;
                    value2 = System.Convert.ToInt32(((PathToken)element.Parameters.Items[0]).Value);
                }
            }
            else
            {
                // Three or more tokens are not read; the defaults 15100 and 2100 are used.
                value = 15100;
                value2 = 2100;
            }

            this.adjustValues = new int[]
            {
                value,
                value2
            };
        }

        ShapeGeometry graphicsPath = new ShapeGeometry(vertices, segmentInfo, formulas, adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionPoints, pathFlags);

        // With automatic fill, the fore color is set to white on the element itself, so the change
        // outlasts this call.
        if (element.Handles().IsAutomatic())
        {
            element.Handles().ForeColor(Color.White);
        }

        // The renderer receives the line color and width, the fill color and the geometry; the
        // angle is assigned before Render.
        ShapeRenderer6 shapePath = new ShapeRenderer6(ShapeKind6.BentArrow, x, y, num, num2, element.Spacing().LineColor(), element.Spacing().LineWidth(), element.Handles().ForeColor(), graphicsPath);
        shapePath.AssignAngle((float)element.Angle());
        shapePath.Render(canvas, element, rect);

        RenderShape();
        canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Runs once before the type is first used. The tables are passed to ShapeGeometry exactly as
    /// built here.
    /// </summary>
    static CustomGeometryShape()
    {
        Point[] array = new Point[11];
        array[0] = new Point(0, 21600);
        array[1] = new Point(0, 12160);
        array[2] = new Point(12427, -2147483647);
        array[3] = new Point(-2147483648, -2147483647);
        array[4] = new Point(-2147483648, 0);
        array[5] = new Point(21600, 6079);
        array[6] = new Point(-2147483648, 12158);
        array[7] = new Point(-2147483648, -2147483646);
        array[8] = new Point(12427, -2147483646);
        array[9] = new Point(-2147483644, 12160);
        array[10] = new Point(-2147483644, 21600);
        vertices = array;
        ushort[] array2 = new ushort[7];
        array2[0] = 1;
        array2[1] = 43009;
        array2[2] = 6;
        array2[3] = 42753;
        array2[4] = 1;
        array2[5] = 24576;
        array2[6] = 32768;
        segmentInfo = array2;
        Point[] array3 = new Point[4];
        array3[0] = new Point(-2147483648, 0);
        array3[1] = new Point(-2147483648, 12158);
        array3[2] = new Point(-2147483645, 21600);
        array3[3] = new Point(21600, 6079);
        connectionPoints = array3;

        ShapeGuide[] array4 = new ShapeGuide[]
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

        PointPair[] array5 = new PointPair[1];
        array5[0] = new PointPair(12427, -2147483647, -2147483643, -2147483646);
        PathFlag[] array6 = new PathFlag[4];
        array6[0] = PathFlag.Up;
        array6[1] = PathFlag.Down;
        array6[2] = PathFlag.Down;
        array6[3] = PathFlag.Right;
        formulas = array4;
        textRectangles = array5;
        pathFlags = array6;
    }
}
