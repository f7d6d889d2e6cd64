/*
 * Draws one preset shape by assembling its whole geometry description inline (one adjust value,
 * fifty formula tokens, four connection entries, one handle and one path), then letting
 * PresetGeometry turn it into GDI+ paths sized to the shape's bounds. Each resulting path is
 * filled and then stroked on the canvas under anti-aliasing, the label is drawn after the paths,
 * and the smoothing mode that was set before drawing is put back at the end. The geometry is
 * rebuilt on every DrawShape call; nothing is kept between calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// Only DrawShape is overridden; the constructor hands everything straight to ShapeRenderer7.
/// </summary>
internal class ShapeDrawer : ShapeRenderer7
{
    internal ShapeDrawer(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    internal override void DrawShape()
    {
        // Without adjust values the shape uses 25000; otherwise the first value goes through
        // Convert.ToInt64, which throws if that value cannot be converted to a number.
        long num = 0L;
        if (this.Shape.AdjustValues == null || this.Shape.AdjustValues.Values.Count <= 0)
        {
            num = 25000L;
        }
        else
        {
            num = Convert.ToInt64(this.Shape.AdjustValues.Values[0]);
        }
        // The single adjust value goes to PresetGeometry as a one-element array whose entry has an
        // empty name.
        NamedValue[] array = new NamedValue[1];
        array[0] = new NamedValue("", num);
        NamedValue[] adjustValues = array;
        // Fifty tokens are filled in index order; the array length has to match the number of
        // assignments, because any slot left unassigned would stay null.
        FormulaToken5[] array2 = new FormulaToken5[50];
        // The first token is the only Pin token, and its literal operands 12500 and 46875 are the
        // same pair that the single handle below is given.
        array2[0] = new FormulaToken5("", SegmentKind.Pin, 12500L, 27273042316901L, 46875L, false);
        // Only AddSubtract and MultiplyDivide follow; tokens 24 to 46 all divide by 100000, the
        // first twelve sharing one first operand and the remaining eleven sharing another.
        array2[1] = new FormulaToken5("", SegmentKind.AddSubtract, 50000L, 0L, -27273042329612L, false);
        array2[2] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, 30274L, 32768L, false);
        array2[3] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, 12540L, 32768L, false);
        array2[4] = new FormulaToken5("", SegmentKind.AddSubtract, -27273042329614L, 50000L, 0L, false);
        array2[5] = new FormulaToken5("", SegmentKind.AddSubtract, -27273042329615L, 50000L, 0L, false);
        array2[6] = new FormulaToken5("", SegmentKind.AddSubtract, 50000L, 0L, -27273042329614L, false);
        array2[7] = new FormulaToken5("", SegmentKind.AddSubtract, 50000L, 0L, -27273042329615L, false);
        array2[8] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, 23170L, 32768L, false);
        array2[9] = new FormulaToken5("", SegmentKind.AddSubtract, 50000L, -27273042329620L, 0L, false);
        array2[10] = new FormulaToken5("", SegmentKind.AddSubtract, 50000L, 0L, -27273042329620L, false);
        array2[11] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329618L, 3L, 4L, false);
        array2[12] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329619L, 3L, 4L, false);
        array2[13] = new FormulaToken5("", SegmentKind.AddSubtract, -27273042329623L, 3662L, 0L, false);
        array2[14] = new FormulaToken5("", SegmentKind.AddSubtract, -27273042329624L, 3662L, 0L, false);
        array2[15] = new FormulaToken5("", SegmentKind.AddSubtract, -27273042329624L, 12500L, 0L, false);
        array2[16] = new FormulaToken5("", SegmentKind.AddSubtract, 100000L, 0L, -27273042329623L, false);
        array2[17] = new FormulaToken5("", SegmentKind.AddSubtract, 100000L, 0L, -27273042329625L, false);
        array2[18] = new FormulaToken5("", SegmentKind.AddSubtract, 100000L, 0L, -27273042329626L, false);
        array2[19] = new FormulaToken5("", SegmentKind.AddSubtract, 100000L, 0L, -27273042329627L, false);
        array2[20] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 18436L, 21600L, false);
        array2[21] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 3163L, 21600L, false);
        array2[22] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 3163L, 21600L, false);
        array2[23] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 18436L, 21600L, false);
        array2[24] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329621L, 100000L, false);
        array2[25] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329622L, 100000L, false);
        array2[26] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329623L, 100000L, false);
        array2[27] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329625L, 100000L, false);
        array2[28] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329626L, 100000L, false);
        array2[29] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329627L, 100000L, false);
        array2[30] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329628L, 100000L, false);
        array2[31] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329629L, 100000L, false);
        array2[32] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329630L, 100000L, false);
        array2[33] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329631L, 100000L, false);
        array2[34] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329612L, 100000L, false);
        array2[35] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, -27273042329613L, 100000L, false);
        array2[36] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329613L, 100000L, false);
        array2[37] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329621L, 100000L, false);
        array2[38] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329622L, 100000L, false);
        array2[39] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329623L, 100000L, false);
        array2[40] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329625L, 100000L, false);
        array2[41] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329626L, 100000L, false);
        array2[42] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329627L, 100000L, false);
        array2[43] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329628L, 100000L, false);
        array2[44] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329629L, 100000L, false);
        array2[45] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329630L, 100000L, false);
        array2[46] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, -27273042329631L, 100000L, false);
        // The last three tokens scale one shared operand by 3/4, 1/2 and 1/4 and are the only
        // tokens built with the final flag set to true.
        array2[47] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true);
        array2[48] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true);
        array2[49] = new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true);
        FormulaToken5[] formulas = array2;
        // Four connection entries; the last is the only one whose third argument is 0 rather than
        // a negative value.
        ArchiveEntry2[] array3 = new ArchiveEntry2[4];
        array3[0] = new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329659L);
        array3[1] = new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329660L);
        array3[2] = new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329661L);
        array3[3] = new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L);
        ArchiveEntry2[] connections = array3;
        FontMetricsData[] array4 = new FontMetricsData[1];
        // Besides the pair shared with token 0, three of this handle's slots receive
        // long.MaxValue.
        array4[0] = new FontMetricsData(false, 27273042316901L, 12500L, 46875L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329646L, -27273042329607L);
        FontMetricsData[] handles = array4;
        PathGeometry[] array5 = new PathGeometry[1];
        // One path of 35 commands: eight figures of MoveTo, LineTo, LineTo, Close, then one
        // MoveTo, ArcTo, Close figure; its value list holds 54 entries.
        array5[0] = new PathGeometry(new PathPointType[]
        {
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.LineTo,
            PathPointType.LineTo,
            PathPointType.Close,
            PathPointType.MoveTo,
            PathPointType.ArcTo,
            PathPointType.Close
        }, new long[]
        {
            -27273042329610L,
            -27273042329607L,
            -27273042329642L,
            -27273042329658L,
            -27273042329642L,
            -27273042329654L,
            -27273042329632L,
            -27273042329633L,
            -27273042329643L,
            -27273042329653L,
            -27273042329644L,
            -27273042329652L,
            -27273042329606L,
            -27273042329609L,
            -27273042329645L,
            -27273042329651L,
            -27273042329641L,
            -27273042329651L,
            -27273042329634L,
            -27273042329633L,
            -27273042329640L,
            -27273042329652L,
            -27273042329639L,
            -27273042329653L,
            -27273042329608L,
            -27273042329607L,
            -27273042329638L,
            -27273042329654L,
            -27273042329638L,
            -27273042329658L,
            -27273042329634L,
            -27273042329635L,
            -27273042329639L,
            -27273042329657L,
            -27273042329640L,
            -27273042329656L,
            -27273042329606L,
            -27273042329611L,
            -27273042329641L,
            -27273042329655L,
            -27273042329645L,
            -27273042329655L,
            -27273042329632L,
            -27273042329635L,
            -27273042329644L,
            -27273042329656L,
            -27273042329643L,
            -27273042329657L,
            -27273042329646L,
            -27273042329607L,
            -27273042329647L,
            -27273042329648L,
            -27273042329660L,
            21600000L
        }, 0L, 0L, FillMode2.Normal, true, true);
        // Combines all parts, with two SegmentBounds as the last two arguments, into one
        // PresetGeometry; Kind is then called with RenderFlags.None before any paths are built.
        PresetGeometry geometry = new PresetGeometry(adjustValues, formulas, connections, handles, array5, new SegmentBounds(-27273042329637L, -27273042329650L), new SegmentBounds(-27273042329636L, -27273042329649L));
        geometry.Kind(RenderFlags.None);
        // Position comes from OriginalLeft/OriginalTop and size from Shape.GetBounds(); the
        // bounds' own X and Y are not used.
        float num3 = this.OriginalLeft;
        float num4 = this.OriginalTop;
        RectangleF rectangleF = this.Shape.GetBounds();
        float width = rectangleF.Width;
        rectangleF = this.Shape.GetBounds();
        float height = rectangleF.Height;
        RectangleF rectF = new RectangleF(num3, num4, width, height);
        // The current smoothing mode is saved so it can be reset once the paths and the label are
        // drawn.
        SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        // One pen is created from the line settings before the loop and reused for every path.
        Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
        // BuildPaths receives the rectangle built above, so the paths are laid out at the shape's
        // position in canvas coordinates.
        GraphicsPath[] array6 = geometry.BuildPaths(rectF.X, rectF.Y, rectF.Width, rectF.Height);
        int num5 = array6.Length;
        // An empty result returns here, so no label is drawn for it.
        if (num5 == 0)
        {
            return;
        }
        for (int i = 0; i < num5; i++)
        {
            // Fill and line are checked for each path, so a shape with neither still runs the loop
            // but draws nothing.
            if (!this.Shape.GetFill().IsNoFill())
            {
                // A brush is created for each path from the fill and that path, so each fill is
                // built against its own path.
                Brush brush = CapRenderer.CreatePathBrush(this.Shape.GetFill(), array6[i]);
                this.Canvas.FillPath(brush, array6[i]);
            }
            if (!this.Shape.GetLine().IsNoLine())
            {
                // Stroking after filling leaves the outline drawn over the fill.
                this.Canvas.DrawPath(pen, array6[i]);
            }
        }
        // The label is drawn after every path so it sits on top of the shape.
        base.DrawLabel();
        // Restores the mode saved before drawing, leaving the canvas as the caller had set it.
        this.Canvas.SetSmoothingMode(smoothingMode);
    }
}
