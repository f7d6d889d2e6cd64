/*
 * Draws a preset shape from a geometry definition built in code. The definition has two adjustment
 * values, ten formulas, two handles and one path made of a move and three cubic Bezier segments.
 * The PresetGeometry turns these into GraphicsPaths sized to the shape's frame at its original
 * position. Each path is stroked with the line's pen under anti-aliasing, and then the label is
 * drawn. The previous smoothing mode is restored after the label.
 */
using System;
using System.Linq;
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing.Drawing2D;

class ShapePainter3 : ShapeRenderer7
{
    internal ShapePainter3(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }
    internal override void DrawShape()
    {
        int stringKey = 8;
        long firstAdjust;
        long secondAdjust;
        // Both adjustments default to 50000. If only one value is given, the second still defaults
        // to 50000.
        if (Shape.Adjustments == null || Shape.Adjustments.Values.Count <= 0)
        {
            firstAdjust = 50000L;
            secondAdjust = 50000L;
        }
        else
        {
            firstAdjust = System.Convert.ToInt64(Shape.Adjustments.Values[0]);
            secondAdjust = Shape.Adjustments.Values.Count > 1 ? System.Convert.ToInt64(Shape.Adjustments.Values[1]) : 50000L;
        }
        NamedValue[] values = new NamedValue[2];
        values[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), firstAdjust);
        values[1] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), secondAdjust);
        // Formulas 0 and 5 use MultiplyDivide with 100000 as their last operand. The other eight
        // use AddDivide with 2 as their last operand.
        FormulaToken5[] formulas = new FormulaToken5[10];
        formulas[0] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false);
        formulas[1] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329608L, -27273042329612L, 2L, false);
        formulas[2] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329610L, -27273042329612L, 2L, false);
        formulas[3] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329612L, -27273042329614L, 2L, false);
        formulas[4] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329614L, -27273042329610L, 2L, false);
        formulas[5] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false);
        formulas[6] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329609L, -27273042329617L, 2L, false);
        formulas[7] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329609L, -27273042329618L, 2L, false);
        formulas[8] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329618L, -27273042329617L, 2L, false);
        formulas[9] = new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("", stringKey), SegmentKind.AddDivide, -27273042329611L, -27273042329617L, 2L, false);
        // The first handle carries the same operand value as formula 0, and the second carries the
        // same value as formula 5.
        FontMetricsData[] handles = new FontMetricsData[2];
        handles[0] = new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329618L);
        handles[1] = new FontMetricsData(false, long.MaxValue, long.MaxValue, long.MaxValue, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329617L);
        PathGeometry[] pathGeometries = new PathGeometry[1];
        PathPointType[] pointTypes = new PathPointType[4];
        pointTypes[0] = PathPointType.MoveTo;
        pointTypes[1] = PathPointType.CubicBezierTo;
        pointTypes[2] = PathPointType.CubicBezierTo;
        pointTypes[3] = PathPointType.CubicBezierTo;
        // The coordinate array has 20 entries: two for each of the ten points needed by one MoveTo
        // and three cubic Bezier segments of three points each.
        pathGeometries[0] = new PathGeometry(pointTypes, new long[]{-27273042329608L, -27273042329609L, -27273042329613L, -27273042329609L, -27273042329612L, -27273042329619L, -27273042329612L, -27273042329618L, -27273042329612L
            , -27273042329620L, -27273042329615L, -27273042329617L, -27273042329614L, -27273042329617L, -27273042329616L, -27273042329617L, -27273042329610L, -27273042329621L, -27273042329610L
            , -27273042329611L}, 0L, 0L, FillMode2.Normal, true, true);
        PresetGeometry geometry = new PresetGeometry(values, formulas, null, handles, pathGeometries,
            new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
        geometry.Kind(RenderFlags.None);
        // The position comes from OriginalLeft and OriginalTop, and the size comes from the
        // shape's frame.
        float left = OriginalLeft;
        float top = OriginalTop;
        System.Drawing.RectangleF frame = Shape.GetFrame();
        float width = frame.Width;
        System.Drawing.RectangleF frame2 = Shape.GetFrame();
        float height = frame2.Height;
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(left, top, width, height);
        // The current smoothing mode is saved so it can be put back once the label has been drawn.
        SmoothingMode previousMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath fillPath = new GraphicsPath();
        fillPath.AddRectangle(rectangleF);
        CapRenderer.CreatePathBrush(Shape.GetFill(), fillPath);
        // One pen is built from the line style and reused for every path.
        System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLine());
        GraphicsPath[] paths = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = paths.Length;
        // When the geometry yields no paths, the method returns before drawing the label.
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            // The line check runs for each path, so a shape with no line strokes nothing but still
            // gets its label.
            if (!Shape.GetLine().IsNone())
            {
                Canvas.DrawPath(pen, paths[index]);
            }
        }
        // The label is drawn after every outline, so it appears over them.
        base.DrawLabel();
        Canvas.SetSmoothingMode(previousMode);
    }
}
