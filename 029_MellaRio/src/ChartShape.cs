/*
 * Draws the shape as a stroked outline built from a preset geometry. The first adjust value
 * becomes the preset's only named adjust value, which it uses alongside five guide formulas and
 * one path made of a move and two cubic Bézier steps. The preset is evaluated over a rectangle at
 * the renderer's original left and top, sized from the shape bounds. Each resulting path is
 * stroked with the shape's line pen under anti-aliasing, and then the base label is drawn.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ChartShape : ShapeRenderer7
{
    internal ChartShape(Canvas canvas, float left, float top, ShapeStyle5 shape)
        : base(canvas, left, top, shape)
    {
    }

    internal override void DrawShape()
    {
        // The first adjust value is read as a whole number. When the shape has no geometry, or the
        // geometry has no adjust values, 50000 is used, so the preset always gets exactly one
        // adjust value.
        long num1 = 0;
        if (Shape.Geometry != null)
        {
            if (Shape.Geometry.AdjustValues.Count > 0)
                num1 = System.Convert.ToInt64(Shape.Geometry.AdjustValues[0]);
            else
                num1 = 50000L;
        }
        else
            num1 = 50000L;
        int index = 0;
        NamedValue[] adjustValues = new NamedValue[1];
        adjustValues[0] = new NamedValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*(');", index), num1);
        // Five guide formulas are declared in this order. Each takes a name, a segment kind, three
        // numeric operands and a flag, and only the last one passes true.
        FormulaToken5[] guides = new FormulaToken5[5]
        {
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*(';:", index), SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*!';:", index), SegmentKind.AddDivide, -27273042329608L, -27273042329612L, 2L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*\"';:", index), SegmentKind.AddDivide, -27273042329610L, -27273042329612L, 2L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*#';:", index), SegmentKind.MultiplyDivide, -27273042329603L, 3L, 4L, false),
            new FormulaToken5(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("');:(:*$';:", index), SegmentKind.MultiplyDivide, -27273042329603L, 1L, 4L, true)
        };
        // The single path pairs one MoveTo and two CubicBezierTo steps with 14 values. That count
        // matches two values for the start point plus six for each Bézier's three points (2 + 6 +
        // 6 = 14), so adding or removing a step needs a matching change to the values.
        PresetGeometry geometry = new PresetGeometry(adjustValues, guides, null, new FontMetricsData[1]
        {
            new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, long.MaxValue, long.MaxValue, long.MaxValue, -27273042329612L, -27273042329607L)
        }, new PathGeometry[1]
        {
            new PathGeometry(new PathPointType[3]
            {
                PathPointType.MoveTo,
                PathPointType.CubicBezierTo,
                PathPointType.CubicBezierTo
            }, new long[14]
            {
                -27273042329608L,
                -27273042329609L,
                -27273042329613L,
                -27273042329609L,
                -27273042329612L,
                -27273042329616L,
                -27273042329612L,
                -27273042329607L,
                -27273042329612L,
                -27273042329615L,
                -27273042329614L,
                -27273042329611L,
                -27273042329610L,
                -27273042329611L
            }, 0L, 0L, FillMode2.Normal, true, true)
        }, new SegmentBounds(-27273042329608L, -27273042329609L), new SegmentBounds(-27273042329610L, -27273042329611L));
        geometry.Kind(RenderFlags.None);
        // The rectangle starts at the renderer's original left and top rather than at the bounds'
        // location; only the width and height come from GetBounds.
        float left = this.OriginalLeft;
        float top = this.OriginalTop;
        float width = this.Shape.GetBounds().Width;
        float height = this.Shape.GetBounds().Height;
        RectangleF rectangle1 = new RectangleF(left, top, width, height);
        // The current smoothing mode is kept so that it can be put back once drawing under
        // anti-aliasing is done.
        SmoothingMode smoothingMode = this.Canvas.SmoothingMode();
        this.Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
        GraphicsPath path = new GraphicsPath();
        path.AddRectangle(rectangle1);
        CapRenderer.CreatePathBrush(this.Shape.GetFill(), path);
        Pen pen = CapRenderer.CreatePen(this.Shape.GetLine());
        GraphicsPath[] graphicsPathArray = geometry.BuildPaths(rectangle1.X, rectangle1.Y, rectangle1.Width, rectangle1.Height);
        int length = graphicsPathArray.Length;
        if (length == 0)
            return;
        // Each built path is only stroked, once per path, and only when the shape has a line.
        for (int index1 = 0; index1 < length; ++index1)
        {
            if (!Shape.GetLine().IsNone())
                Canvas.DrawPath(pen, graphicsPathArray[index1]);
        }
        base.DrawLabel();
        this.Canvas.SetSmoothingMode(smoothingMode);
    }
}
