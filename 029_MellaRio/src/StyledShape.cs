/*
 * Draws a styled shape by describing its geometry as data and passing it to a FormulaEngine2. The
 * data is one adjust value, a list of guide formulas, connection sites, one handle and a single
 * path made of move, arc and close commands. The engine turns this into GraphicsPath objects at
 * the shape's offset and size, and each path is then filled and stroked on the canvas. All of
 * these tables are built again on every Draw call. Anti-aliasing is switched on while drawing, and
 * the base class rendering runs after the paths.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class StyledShape : ShapeBase
{
    /// <summary>
    /// Used when the shape context has no adjustment list or the list holds no values.
    /// </summary>
    private const long DefaultAdjustValue = 18750L;

    internal StyledShape(Canvas context, float x, float y, ShapeStyle style)
        : base(context, x, y, style)
    {
    }

    internal override void Draw()
    {
        long adjustValue;
        // Only the first adjustment value is read, and any further values are ignored.
        // Convert.ToInt64 throws if that value cannot be converted to a long.
        if (ShapeContext.Adjustments == null)
        {
            adjustValue = DefaultAdjustValue;
        }
        else if (ShapeContext.Adjustments.Values.Count <= 0)
        {
            adjustValue = DefaultAdjustValue;
        }
        else
        {
            adjustValue = Convert.ToInt64(ShapeContext.Adjustments.Values[0]);
        }

        // The adjust value is wrapped in a one-element array, which is the form FormulaEngine2
        // takes adjustments in.
        ColorStop[] adjustments = new ColorStop[]
        {
            new ColorStop("", adjustValue)
        };

        // There are 37 guides in a fixed order. Each names an operation from BorderStyle3 and
        // gives three long operands, which are handed to the engine unchanged. The last five
        // entries pass true as their final argument, and all the others pass false.
        CellFormat10[] guides = new CellFormat10[]
        {
            new CellFormat10("", BorderStyle3.Pin, 0L, 27273042316901L, 50000L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329644L, 0L, -27273042329613L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329645L, 0L, -27273042329613L, false),
            new CellFormat10("", BorderStyle3.ArcTan, -27273042329602L, -27273042329603L, 0L, false),
            new CellFormat10("", BorderStyle3.Cos, -27273042329615L, -27273042329616L, 0L, false),
            new CellFormat10("", BorderStyle3.Sin, -27273042329614L, -27273042329616L, 0L, false),
            new CellFormat10("", BorderStyle3.Modulus, -27273042329617L, -27273042329618L, 0L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329619L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329613L, 1L, 2L, false),
            new CellFormat10("", BorderStyle3.ArcTan, -27273042329620L, -27273042329621L, 0L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329622L, 2L, 1L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -10800000L, -27273042329623L, 0L, false),
            new CellFormat10("", BorderStyle3.ArcTan, -27273042329602L, -27273042329603L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329625L, 0L, -27273042329622L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329626L, 0L, -27273042329646L, false),
            new CellFormat10("", BorderStyle3.Cos, -27273042329615L, -27273042329626L, 0L, false),
            new CellFormat10("", BorderStyle3.Sin, -27273042329614L, -27273042329626L, 0L, false),
            new CellFormat10("", BorderStyle3.Modulus, -27273042329628L, -27273042329629L, 0L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329614L, -27273042329615L, -27273042329630L, false),
            new CellFormat10("", BorderStyle3.Cos, -27273042329631L, -27273042329626L, 0L, false),
            new CellFormat10("", BorderStyle3.Sin, -27273042329631L, -27273042329626L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329606L, -27273042329632L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329607L, -27273042329633L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329606L, 0L, -27273042329632L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329607L, 0L, -27273042329633L, false),
            new CellFormat10("", BorderStyle3.Cos, -27273042329644L, 2700000L, 0L, false),
            new CellFormat10("", BorderStyle3.Sin, -27273042329645L, 2700000L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329606L, 0L, -27273042329638L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329606L, -27273042329638L, 0L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329607L, 0L, -27273042329639L, false),
            new CellFormat10("", BorderStyle3.AddSubtract, -27273042329607L, -27273042329639L, 0L, false),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new CellFormat10("", BorderStyle3.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };

        // Eight connection sites, each given as three long values and passed to the engine
        // unchanged.
        ColorBand[] connectionSites = new ColorBand[]
        {
            new ColorBand(-27273042329606L, -27273042329609L, -27273042329647L),
            new ColorBand(-27273042329640L, -27273042329642L, -27273042329647L),
            new ColorBand(-27273042329608L, -27273042329607L, -27273042329646L),
            new ColorBand(-27273042329640L, -27273042329643L, -27273042329648L),
            new ColorBand(-27273042329606L, -27273042329611L, -27273042329648L),
            new ColorBand(-27273042329641L, -27273042329643L, -27273042329648L),
            new ColorBand(-27273042329610L, -27273042329607L, 0L),
            new ColorBand(-27273042329641L, -27273042329642L, -27273042329647L)
        };

        // One handle. Its 0 and 50000 match the second and third operands of the first guide, and
        // long.MaxValue fills three further slots.
        ColorScheme[] handles = new ColorScheme[]
        {
            new ColorScheme(true, 27273042316901L, 0L, 50000L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329613L, -27273042329607L)
        };

        // Three subpaths, each opened by MoveTo and ended by Close. The first has four ArcTo
        // steps, and the other two have one ArcTo each.
        ColorCode[] commands = new ColorCode[]
        {
            ColorCode.MoveTo,
            ColorCode.ArcTo,
            ColorCode.ArcTo,
            ColorCode.ArcTo,
            ColorCode.ArcTo,
            ColorCode.Close,
            ColorCode.MoveTo,
            ColorCode.ArcTo,
            ColorCode.Close,
            ColorCode.MoveTo,
            ColorCode.ArcTo,
            ColorCode.Close
        };

        // As laid out here, the coordinates follow the commands in step: two for each MoveTo, four
        // for each ArcTo and none for Close. Traced, the first subpath takes 2 + 4×4 = 18 values
        // and each of the others takes 2 + 4 = 6, giving the 30 listed. Adding or removing a
        // command therefore needs the matching values added or removed here.
        long[] coordinates = new long[]
        {
            -27273042329608L, -27273042329607L,
            -27273042329644L, -27273042329645L, -27273042329646L, -27273042329648L,
            -27273042329644L, -27273042329645L, -27273042329647L, -27273042329648L,
            -27273042329644L, -27273042329645L, 0L, -27273042329648L,
            -27273042329644L, -27273042329645L, -27273042329648L, -27273042329648L,
            -27273042329634L, -27273042329635L,
            -27273042329614L, -27273042329615L, -27273042329626L, -27273042329624L,
            -27273042329636L, -27273042329637L,
            -27273042329614L, -27273042329615L, -27273042329627L, -27273042329624L
        };

        // All three subpaths go into one ColorSeries with two zero values and FillMode2.Normal.
        ColorSeries[] paths = new ColorSeries[]
        {
            new ColorSeries(commands, coordinates, 0L, 0L, FillMode2.Normal, true, true)
        };

        // The two ColorRange arguments use values that also appear among the connection sites, in
        // the second and sixth entries.
        FormulaEngine2 engine = new FormulaEngine2(
            adjustments,
            guides,
            connectionSites,
            handles,
            paths,
            new ColorRange(-27273042329640L, -27273042329642L),
            new ColorRange(-27273042329641L, -27273042329643L));
        engine.Source = ColorFlag.Default;

        // The area starts at the shape's offset and takes only the width and height from the
        // context bounds, so the position of the bounds is not used.
        RectangleF rect = new RectangleF(
            OffsetX,
            OffsetY,
            ShapeContext.GetBounds().Width,
            ShapeContext.GetBounds().Height);

        // Saved so it can be restored after the paths and the base rendering are drawn.
        SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);

        // The pen is built once from the line style and reused for every path.
        Pen pen = BrushFactory2.Create(ShapeContext.GetLine());
        GraphicsPath[] shapePaths = engine.BuildShapePaths(rect.X, rect.Y, rect.Width, rect.Height);
        int count = shapePaths.Length;
        // With no paths there is nothing to fill or stroke, so Draw returns at once.
        if (count == 0)
        {
            return;
        }

        // Each path is filled before it is stroked, so the outline lies on top of the fill. The
        // fill is skipped when the fill style is empty, and the outline is skipped when the line
        // style is empty.
        for (int index = 0; index < count; index++)
        {
            if (!ShapeContext.GetFill().IsEmpty())
            {
                // A new brush is made for each path from the fill style and that path.
                Brush brush = BrushFactory2.Create(ShapeContext.GetFill(), shapePaths[index]);
                Canvas.FillPath(brush, shapePaths[index]);
            }
            if (!ShapeContext.GetLine().IsEmpty())
            {
                Canvas.DrawPath(pen, shapePaths[index]);
            }
        }

        base.RenderItem();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
