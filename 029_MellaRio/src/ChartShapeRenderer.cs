/*
 * Draws a preset shape by describing it as data and handing that data to a PresetGeometry, instead
 * of computing a polygon itself. DrawShape first resolves three adjustment values. It then builds
 * named adjustment entries, a list of FormulaToken5 steps, connection entries, handle entries and
 * three PathGeometry outlines, and passes all of them, with two SegmentBounds, to the
 * PresetGeometry constructor. BuildPaths turns that description into GraphicsPath objects sized to
 * the shape's bounds. Each path is filled and stroked with anti-aliasing, and then the label is
 * drawn and the earlier smoothing mode is put back.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

#endregion

#region

#endregion

#region

#endregion

/// <summary>
///     Represent curved arrow shape.
/// </summary>
internal class ChartShapeRenderer : ShapeRenderer7
{
    #region Constructors

    /// <summary>
    ///     Initialize new shape object instance.
    /// </summary>
    internal ChartShapeRenderer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Draw shape.
    /// </summary>
    internal override void DrawShape()
    {

        // The adjustments stay in raw 1/100000 units as long integers; nothing in this method
        // scales them to pixels, they are handed on as they are.
        long adj1 = 0, adj2 = 0, adj3 = 0;

        if (Shape.Adjustments == null)
        {
            // Defaults when the shape has no adjustment list are 25000, 50000 and 25000; the
            // empty-list branch below repeats them, so both cases draw the same shape.
            adj1 = 25000;
            adj2 = 50000;
            adj3 = 25000;
        }
        else
        {
            if (Shape.Adjustments.Values.Count > 0)
            {
                // The fallback works slot by slot: a one-value list keeps that value for adj1 and
                // takes 50000 and 25000 for the others. Convert.ToInt64 rounds a floating-point
                // value to the nearest integer and throws if a value cannot be converted.
                adj1 = Convert.ToInt64(Shape.Adjustments.Values[0]);
                adj2 = Shape.Adjustments.Values.Count > 1 ? Convert.ToInt64(Shape.Adjustments.Values[1]) : 50000;
                adj3 = Shape.Adjustments.Values.Count > 2 ? Convert.ToInt64(Shape.Adjustments.Values[2]) : 25000;
            }
            else
            {
                adj1 = 25000;
                adj2 = 50000;
                adj3 = 25000;
            }
        }
        // Each adjustment is stored under a name built at run time from an ASCII byte array,
        // paired with the values resolved above in the order adj1, adj2, adj3.
        var adjustValues = new NamedValue[]
        {
            new NamedValue(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}), adj1),
            new NamedValue(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}), adj2),
            new NamedValue(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}), adj3),
        };

        // Each formula entry gives a name, a SegmentKind operation, three long operands and a
        // flag, and the list is passed on in this order. Only the last four entries pass true for
        // the flag. The large operands are passed exactly as written, and several of them, such as
        // -27273042329603, -27273042329611 and -27273042329618, reappear in the connection, handle
        // and path tables below. Check those tables before changing an operand here.
        var formulas = new FormulaToken5[]
        {
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, 50000, -27273042329602, -27273042329604, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.Pin, 0, 27273042316902, -27273042329612, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.Pin, 0, 27273042316901, 100000, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329604, -27273042329614, 100000, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329604, -27273042329613, 100000, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddDivide, -27273042329615, -27273042329616, 4, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329653, 0, -27273042329617, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329618, 2, 1, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329619, -27273042329619, 1, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329615, -27273042329615, 1, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329620, 0, -27273042329621, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.Sqrt, -27273042329622, 0, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329623, -27273042329603, -27273042329619, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, 100000, -27273042329624, -27273042329604, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.Pin, 0, 27273042316903, -27273042329625, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329604, 27273042316903, 100000, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329618, -27273042329615, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329603, -27273042329603, 1, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329627, -27273042329627, 1, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329629, 0, -27273042329630, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.Sqrt, -27273042329631, 0, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329632, -27273042329618, -27273042329603, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329618, -27273042329633, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329628, -27273042329633, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329616, 0, -27273042329615, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329636, 1, 2, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329634, 0, -27273042329637, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329635, -27273042329637, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329616, 1, 2, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329610, 0, -27273042329640, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329611, 0, -27273042329627, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.ArcTan, -27273042329627, -27273042329633, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, 0, 0, -27273042329643, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329611, 0, -27273042329624, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddDivide, -27273042329618, -27273042329628, 2, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329615, 1, 2, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.ArcTan, -27273042329624, -27273042329647, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329654, -27273042329643, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329654, 0, -27273042329648, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329648, 0, -27273042329655, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.AddSubtract, -27273042329655, -27273042329648, 0, false),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329602, 1, 2, true),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329601, 3, 4, true),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329601, 1, 4, true),
            new FormulaToken5(Encoding.ASCII.GetString(new byte[]{0x73, 0x6C, 0x61, 0x64, 0x43, 0x6F, 0x75}),
                SegmentKind.MultiplyDivide, -27273042329601, 1, 2, true),
        };
        // Connection entries are three long operands each, drawn from the same operand values used
        // by the formulas and the path lists; the last entry uses 0 as its third value.
        var connections = new ArchiveEntry2[]
        {
            new ArchiveEntry2(-27273042329646, -27273042329609, -27273042329654),
            new ArchiveEntry2(-27273042329647, -27273042329611, -27273042329655),
            new ArchiveEntry2(-27273042329638, -27273042329642, -27273042329655),
            new ArchiveEntry2(-27273042329641, -27273042329611, -27273042329655),
            new ArchiveEntry2(-27273042329639, -27273042329642, 0)
        };
        // The first two handle entries carry values in their second to fourth arguments and
        // long.MaxValue in their fifth to seventh; the third entry is the reverse. Their positive
        // operands, 27273042316901 to 27273042316903, are the same values used as Pin operands in
        // the formula list.
        var handles = new FontMetricsData[]
        {
            new FontMetricsData(false, 27273042316901, 0, 27273042316902, long.MaxValue, long.MaxValue, long.MaxValue,
                -27273042329635, -27273042329642),
            new FontMetricsData(false, 27273042316902, 0, -27273042329612, long.MaxValue, long.MaxValue, long.MaxValue,
                -27273042329638, -27273042329611),
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316903, 0,
                -27273042329625, -27273042329610, -27273042329642)
        };
        // The three outlines share one array, and the index variables below only name its slots,
        // which fixes the order in which PresetGeometry receives them.
        var paths = new PathGeometry[3];

        var fillPathIndex = 0;
        // Fill outline: the value counts match two values per MoveTo or LineTo, four per ArcTo and
        // none for Close, so these eight commands take 2 + 2 + 2 + 4 + 2 + 4 + 2 = 18 values. Keep
        // that correspondence when adding or removing a command.
        paths[fillPathIndex] = new PathGeometry(new[]
        {
            PathPointType.MoveTo, PathPointType.LineTo, PathPointType.LineTo, PathPointType.ArcTo,
            PathPointType.LineTo, PathPointType.ArcTo, PathPointType.LineTo, PathPointType.Close
        }, new long[]
        {
            -27273042329641, -27273042329611, -27273042329638, -27273042329642, -27273042329634,
            -27273042329642, -27273042329618, -27273042329603, -27273042329649, -27273042329644,
            -27273042329628, -27273042329609, -27273042329618, -27273042329603, -27273042329654,
            -27273042329643, -27273042329639, -27273042329642
        }, 0, 0, FillMode2.Normal, false, false);

        var shadePathIndex = 1;
        // Shade outline with FillMode2.DarkenLess: MoveTo, ArcTo, LineTo and ArcTo take 2 + 4 + 2
        // + 4 = 12 values, followed by a Close.
        paths[shadePathIndex] = new PathGeometry(new[]
        {
            PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.LineTo, PathPointType.ArcTo,
            PathPointType.Close
        }, new long[]
        {
            -27273042329646, -27273042329645, -27273042329618, -27273042329603, -27273042329650,
            -27273042329651, -27273042329608, -27273042329611, -27273042329618, -27273042329603,
            -27273042329656, -27273042329652
        }, 0, 0, FillMode2.DarkenLess, false, false);

        var strokePathIndex = 2;
        // Stroke outline with FillMode2.None and its first flag set to true. Its eleven commands
        // take 2 + 4 + 2 + 4 + 2 + 4 + 2 + 2 + 2 + 2 + 4 = 30 values, and it ends on ArcTo with no
        // Close. Its values start with the shade outline's first eleven and then reuse the fill
        // outline's values in a rotated order.
        paths[strokePathIndex] = new PathGeometry(
            new[]
            {
                PathPointType.MoveTo, PathPointType.ArcTo, PathPointType.LineTo, PathPointType.ArcTo,
                PathPointType.LineTo, PathPointType.ArcTo, PathPointType.LineTo, PathPointType.LineTo,
                PathPointType.LineTo, PathPointType.LineTo, PathPointType.ArcTo
            }, new long[]
            {
                -27273042329646, -27273042329645, -27273042329618, -27273042329603, -27273042329650,
                -27273042329651, -27273042329608, -27273042329611, -27273042329618, -27273042329603,
                -27273042329656,
                -27273042329655, -27273042329628, -27273042329609, -27273042329618, -27273042329603,
                -27273042329654,
                -27273042329643, -27273042329639, -27273042329642, -27273042329641, -27273042329611,
                -27273042329638,
                -27273042329642, -27273042329634, -27273042329642, -27273042329618, -27273042329603,
                -27273042329649,
                -27273042329644
            }, 0, 0, FillMode2.None, true, false);

        // Everything above is bundled into one PresetGeometry, but nothing is measured or drawn
        // until BuildPaths runs below.
        var geometry = new PresetGeometry(adjustValues, formulas, connections, handles, paths,
            new SegmentBounds(-27273042329608, -27273042329609), new SegmentBounds(-27273042329610, -27273042329611));
        geometry.Kind(RenderFlags.None);

        //begin drawing shape
        var left = OriginalLeft;
        // The drawing box uses the renderer's original origin and the size from Shape.Bounds().
        var top = OriginalTop;
        var width = Shape.Bounds().Width;
        var height = Shape.Bounds().Height;

        var rect = new RectangleF(left, top, width, height);
        // The current smoothing mode is saved so it can be put back on the canvas after this shape
        // has been drawn with anti-aliasing.
        var smoothingMode = Canvas.SmoothingMode();

        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // The pen is created once from the line settings and reused for every path.
        var pen = CapRenderer.CreatePen(Shape.GetLine());
        // BuildPaths takes the box as four floats and returns an array of GraphicsPath objects; an
        // empty array makes the method return here, before the label is drawn.
        var graphicsPaths = geometry.BuildPaths(rect.X, rect.Y, rect.Width, rect.Height);
        var count = graphicsPaths.Length;
        if (count == 0)
        {
            return;
        }

        // Every returned path goes through the same fill-then-stroke steps, so where paths overlap
        // a later one is painted over an earlier one.
        for (var index = 0; index < count; index++)
        {
            if (!Shape.GetFill().IsNone())
            {
                // A new brush is made for each path, with that path passed in, and the fill is
                // read from Shape again on each pass.
                var brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPaths[index]);
                Canvas.FillPath(brush, graphicsPaths[index]);
            }

            if (!Shape.GetLine().IsNone())
            {
                // Stroking after filling keeps the outline on top of the fill.
                Canvas.DrawPath(pen, graphicsPaths[index]);
            }
        }

        // The label is drawn after all paths, so it sits above them, and while anti-aliasing is
        // still set.
        base.DrawLabel();

        Canvas.SetSmoothingMode(smoothingMode);
    }

    #endregion
}
