/*
 * Draws one preset shape onto a Canvas by describing it as data and handing that data to
 * PresetGeometry. DrawShape reads up to three adjust values from Shape.aorn.ktl, falling back to
 * fixed defaults, then builds tables of formula tokens, connection entries, handle entries and
 * three path descriptions. It asks the geometry object to turn them into GraphicsPath objects
 * sized to the shape's bounds. Each path is then filled and stroked on the canvas with
 * anti-aliasing on, and the base class draws the label last. The constructor only forwards its
 * arguments, so all state comes from inherited members such as Shape, Canvas, OriginalLeft and
 * OriginalTop.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Adds nothing but an override of DrawShape; position, style and canvas handling stay in
/// ShapeRenderer7.
/// </summary>
internal class CurvedShape2 : ShapeRenderer7
{
    /// <summary>
    /// Passes canvas, position and style straight to the base constructor and keeps no state of its
    /// own.
    /// </summary>
    internal CurvedShape2(Canvas canvas,
            float left,
            float top,
            ShapeStyle5 style)
    : base(canvas, left, top, style)
    {

    }

    /// <summary>
    /// Builds every table afresh on each call, so nothing is cached between draws; the steps run in
    /// a fixed order: adjust values, formula and path tables, path building, then fill, stroke and
    /// label.
    /// </summary>
    internal override void DrawShape()
    {
        // The three adjust values start at zero, but every branch below sets all three before they
        // are used.
        long adjust1 = 0L;
        long adjust2 = 0L;
        long adjust3 = 0L;
        // A null Shape.aorn and an empty ktl list both end with the same defaults of 25000, 50000
        // and 25000.
        if (Shape.aorn == null)
        {
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 25000L;
        }
        else if (Shape.aorn.ktl.Count > 0)
        {
            // Items in ktl go through Convert.ToInt64, so an item that cannot be converted throws
            // here. A shorter list keeps defaults for the missing positions: ktl = [30000] gives
            // 30000, 50000, 25000, and ktl = [30000, 60000] gives 30000, 60000, 25000.
            adjust1 = Convert.ToInt64(Shape.aorn.ktl[0]);
            adjust2 = Shape.aorn.ktl.Count > 1 ? Convert.ToInt64(Shape.aorn.ktl[1]) : 50000L;
            adjust3 = Shape.aorn.ktl.Count > 2 ? Convert.ToInt64(Shape.aorn.ktl[2]) : 25000L;
        }
        else
        {
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 25000L;
        }
        // Every name below comes from the same RecordTableEnumerator.b call with string.Empty and
        // this key.
        int stringKey = 12;
        // The three adjust values are kept in the order adjust1, adjust2, adjust3 and are passed
        // with the formula tokens to PresetGeometry.
        NamedValue[] adjustValues = new NamedValue[3]
        {
            new NamedValue(RecordTableEnumerator.b(string.Empty, stringKey), adjust1),
            new NamedValue(RecordTableEnumerator.b(string.Empty, stringKey), adjust2),
            new NamedValue(RecordTableEnumerator.b(string.Empty, stringKey), adjust3)
        };
        // Forty-five tokens, each pairing a SegmentKind with three operands and a flag. The kinds
        // used are MultiplyDivide, Pin, AddDivide, AddSubtract, SquareRoot and ArcTan2. The
        // operands mix small literals such as 1, 2, 4, 50000 and 100000 with large constants. Only
        // the last four tokens set the flag to true. Keep the order as written when editing.
        FormulaToken5[] formulas = new FormulaToken5[45]
        {
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, 50000L, -27273042329603L, -27273042329604L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddDivide, -27273042329615L, -27273042329616L, 4L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329653L, 0L, -27273042329617L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329618L, 2L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329619L, -27273042329619L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329615L, -27273042329615L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329620L, 0L, -27273042329621L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.SquareRoot, -27273042329622L, 0L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329623L, -27273042329602L, -27273042329619L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, 100000L, -27273042329624L, -27273042329604L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.Pin, 0L, 27273042316903L, -27273042329625L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329604L, -27273042329626L, 100000L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329618L, -27273042329615L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329602L, -27273042329602L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329627L, -27273042329627L, 1L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329629L, 0L, -27273042329630L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.SquareRoot, -27273042329631L, 0L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329632L, -27273042329618L, -27273042329602L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329618L, -27273042329633L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329628L, -27273042329633L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329616L, 0L, -27273042329615L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329636L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329634L, 0L, -27273042329637L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329635L, -27273042329637L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329611L, 0L, -27273042329640L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329627L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.ArcTan2, -27273042329627L, -27273042329633L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329654L, 0L, -27273042329643L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, 0L, 0L, -27273042329643L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329610L, 0L, -27273042329624L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddDivide, -27273042329618L, -27273042329628L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329615L, 1L, 2L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.ArcTan2, -27273042329624L, -27273042329648L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329649L, 0L, -27273042329655L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329655L, -27273042329649L, 0L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.AddSubtract, -27273042329654L, 0L, -27273042329649L, false),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
            new FormulaToken5(RecordTableEnumerator.b(string.Empty, stringKey), SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
        };
        // Five entries of three values each; the last three entries have zero as their third
        // value.
        ArchiveEntry2[] connections = new ArchiveEntry2[5]
        {
            new ArchiveEntry2(-27273042329608L, -27273042329647L, -27273042329654L),
            new ArchiveEntry2(-27273042329642L, -27273042329639L, -27273042329655L),
            new ArchiveEntry2(-27273042329610L, -27273042329641L, 0L),
            new ArchiveEntry2(-27273042329642L, -27273042329638L, 0L),
            new ArchiveEntry2(-27273042329610L, -27273042329648L, 0L)
        };
        // Three entries of nine values each. The first two put long.MaxValue in their first three
        // slots and fill the next three; the third fills its first three and puts long.MaxValue in
        // the middle three. The positive constants in the filled groups are the same ones that
        // appear as operands of the three Pin tokens.
        FontMetricsData[] handles = new FontMetricsData[3]
        {
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316901L, 0L, -27273042329613L, -27273042329642L, -27273042329634L),
            new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, 0L, -27273042329612L, -27273042329610L, -27273042329638L),
            new FontMetricsData(false, 27273042316903L, 0L, -27273042329625L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329642L, -27273042329611L)
        };
        // Each PathGeometry pairs commands with a flat operand array whose length matches two
        // values per MoveTo or LineTo, four per ArcTo and none per Close. First path: 2 + 4 + 4×2
        // + 4 = 18 operands for 8 commands. Second: 2 + 4 + 4 = 10. Third: 2 + 4 + 8 + 4 + 2 + 4 +
        // 2 + 4 = 30. The third repeats the first path's 18 operands, then adds further line and
        // arc segments. It has no Close, and it is the only one with FillMode2.None and its first
        // flag set to true.
        PathGeometry[] geometries = new PathGeometry[3]
        {
            new PathGeometry(new PathPointType[8]
               {
                  PathPointType.MoveTo,
                  PathPointType.ArcTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.ArcTo,
                  PathPointType.Close
               }, new long[18]
               {
                  -27273042329608L,
                  -27273042329618L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329654L,
                  -27273042329645L,
                  -27273042329642L,
                  -27273042329638L,
                  -27273042329610L,
                  -27273042329641L,
                  -27273042329642L,
                  -27273042329639L,
                  -27273042329642L,
                  -27273042329635L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329644L,
                  -27273042329643L
               }, 0L, 0L, FillMode2.Normal, false, false),
            new PathGeometry(new PathPointType[4]
               {
                  PathPointType.MoveTo,
                  PathPointType.ArcTo,
                  PathPointType.ArcTo,
                  PathPointType.Close
               }, new long[10]
               {
                  -27273042329610L,
                  -27273042329615L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329656L,
                  -27273042329650L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329652L,
                  -27273042329651L
               }, 0L, 0L, FillMode2.DarkenLess, false, false),
            new PathGeometry(new PathPointType[11]
               {
                  PathPointType.MoveTo,
                  PathPointType.ArcTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.LineTo,
                  PathPointType.ArcTo,
                  PathPointType.LineTo,
                  PathPointType.ArcTo,
                  PathPointType.LineTo,
                  PathPointType.ArcTo
               }, new long[30]
               {
                  -27273042329608L,
                  -27273042329618L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329654L,
                  -27273042329645L,
                  -27273042329642L,
                  -27273042329638L,
                  -27273042329610L,
                  -27273042329641L,
                  -27273042329642L,
                  -27273042329639L,
                  -27273042329642L,
                  -27273042329635L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329644L,
                  -27273042329643L,
                  -27273042329608L,
                  -27273042329618L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329654L,
                  -27273042329655L,
                  -27273042329610L,
                  -27273042329615L,
                  -27273042329602L,
                  -27273042329618L,
                  -27273042329656L,
                  -27273042329650L
               }, 0L, 0L, FillMode2.None, true, false)
        };

        // The geometry is built once per call from all the tables above, plus two SegmentBounds
        // that each take a pair of the large constants.
        PresetGeometry geometry = new PresetGeometry(adjustValues, formulas, connections, handles, geometries, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
        // Kind is called with RenderFlags.None before any paths are built.
        geometry.Kind(RenderFlags.None);
        // The drawing rectangle uses the stored original position, with width and height taken
        // from Shape.aosi().
        float left = OriginalLeft;
        float top = OriginalTop;
        RectangleF shapeBounds = Shape.aosi();
        float width = shapeBounds.Width;
        shapeBounds = Shape.aosi();
        float height = shapeBounds.Height;
        RectangleF bounds = new RectangleF(left, top, width, height);
        // The current smoothing mode is saved so it can be put back after the label is drawn.
        SmoothingMode previousMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // One pen is made from Shape.aosk() before the loop and is shared by every path.
        Pen pen = CapRenderer.CreatePen(Shape.aosk());
        // Builds the GraphicsPath array from the rectangle's position and size.
        GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        int pathCount = paths.Length;
        // With no paths the method returns at once, so no label is drawn.
        if (pathCount == 0)
        {
            return;
        }
        // Each path is filled first and stroked second, so its outline lies on top of its own
        // fill. A later path's fill can still cover an earlier path's outline.
        for (int index = 0; index < pathCount; index++)
        {
            // Filling is skipped whenever Shape.aosj().absu() returns true.
            if (!Shape.aosj().absu())
            {
                // A new brush is made for each path because CreatePathBrush takes that path as an
                // argument.
                Brush brush = CapRenderer.CreatePathBrush(Shape.aosj(), paths[index]);
                Canvas.FillPath(brush, paths[index]);
            }
            // Stroking is skipped whenever Shape.aosk().aihl() returns true; the pen above is
            // created either way.
            if (!Shape.aosk().aihl())
            {
                Canvas.DrawPath(pen, paths[index]);
            }
        }
        // The label is drawn after all paths, so it is painted over them.
        base.DrawLabel();
        // Restores the mode saved before drawing, after the label has also been drawn with
        // anti-aliasing on.
        Canvas.SetSmoothingMode(previousMode);
    }

}
