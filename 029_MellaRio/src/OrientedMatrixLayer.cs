/*
 * Draws a shape from two adjust values. When both values are small enough it draws a plain filled
 * and outlined rectangle; otherwise it builds a preset geometry from fixed formula, handle, guide
 * and path tables and draws the resulting paths. The constructor applies a flip transform to the
 * canvas first, based on the shape's flip kind. Both drawing routes finish by calling
 * RenderContent, which lays text into a box set by fixed fractions of the shape's offset bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OrientedMatrixLayer : ShapeRenderer3
{
    /// <summary>
    /// Uses the first two adjust values, and falls back to -20833 and 62500 when no values are
    /// present.
    /// </summary>
    internal void Draw()
    {
        long val = 0L;
        long num3 = 0L;
        // With no placement the rectangle test below is skipped, so the preset geometry is built
        // from the default values.
        if (Shape.placement == null)
        {
            val = -20833L;
            num3 = 62500L;
        }
        else
        {
            if (Shape.placement.AdjustValues.Count <= 0)
            {
                val = -20833L;
                num3 = 62500L;
            }
            else
            {
                val = Convert.ToInt64(Shape.placement.AdjustValues[0]);
                // A single adjust value keeps the second value at its default of 62500.
                num3 = Shape.placement.AdjustValues.Count > 1 ? Convert.ToInt64(Shape.placement.AdjustValues[1]) : 62500L;
            }
            // Each extent is half the content size plus the size times the adjust value's
            // magnitude, scaled by 1/100000. With the defaults, width gives 0.5W + 0.20833W =
            // 0.70833W, but height gives 0.5H + 0.625H = 1.125H.
            float num2 = Shape.ContentWidth() / 2f + Shape.ContentWidth() * Math.Abs((float)val / 100000f);
            float num5 = Shape.ContentHeight() / 2f + Shape.ContentHeight() * Math.Abs((float)num3 / 100000f);
            // The rectangle is taken only when both extents fit, which for positive sizes means
            // both magnitudes are at most 50000. The defaults fail this on height, so they reach
            // the preset geometry.
            if (num2 <= Shape.ContentWidth() && num5 <= Shape.ContentHeight())
            {
                if (!Shape.LayoutHandler().IsNoFill())
                {
                    // This path is built only so that CreateBrush can size the fill to the content
                    // rectangle.
                    GraphicsPath graphicsPath = new GraphicsPath();
                    graphicsPath.AddRectangle(new RectangleF(Shape.OffsetX(), Shape.OffsetY(), Shape.ContentWidth(), Shape.ContentHeight()));
                    Brush brush = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), graphicsPath);
                    Target.FillRectangle(brush, Shape.OffsetX(), Shape.OffsetY(), Shape.ContentWidth(), Shape.ContentHeight());
                }
                if (!Shape.PaddingCalc().IsNoLine())
                {
                    Pen pen = GeometryHelper3.CreatePen(Shape.PaddingCalc());
                    Target.DrawRectangle(pen, Shape.OffsetX(), Shape.OffsetY(), Shape.ContentWidth(), Shape.ContentHeight());
                }
                // Returns straight after drawing the text, so none of the geometry tables below is
                // built for this case.
                RenderContent();
                return;
            }
        }
        // The two adjust values reach the geometry here in their original sign, even though the
        // rectangle test used their magnitudes.
        NamedValue[] avlist = new NamedValue[2]
        {
            new NamedValue("", val),
            new NamedValue("", num3)
        };
        // Each entry has an operation kind and three operands. Operands of this large negative
        // form are passed through as they are. The last four entries carry a true flag, unlike the
        // others.
        FormulaToken5[] handles = new FormulaToken5[32]
        {
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 27273042316901L, 100000L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 27273042316902L, 100000L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329612L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329613L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329612L, -27273042329603L, 1L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, -27273042329602L, 1L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329616L, -27273042329617L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329618L, 660000L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329618L, 0L, 660000L, false),
            new FormulaToken5("", SegmentKind.Cos, -27273042329640L, -27273042329619L, 0L, false),
            new FormulaToken5("", SegmentKind.Sin, -27273042329641L, -27273042329619L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329621L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329622L, 0L, false),
            new FormulaToken5("", SegmentKind.Cos, -27273042329640L, -27273042329620L, 0L, false),
            new FormulaToken5("", SegmentKind.Sin, -27273042329641L, -27273042329620L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329625L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329621L, -27273042329622L, 0L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329625L, -27273042329626L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329630L, 0L, -27273042329629L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329631L, 21600000L, 0L, false),
            new FormulaToken5("", SegmentKind.IfElse, -27273042329631L, -27273042329631L, -27273042329632L, false),
            new FormulaToken5("", SegmentKind.Cos, -27273042329640L, 2700000L, 0L, false),
            new FormulaToken5("", SegmentKind.Sin, -27273042329641L, 2700000L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, 0L, -27273042329634L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329606L, -27273042329634L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329635L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329635L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329602L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        // These eight entries and the single guide below are handed unchanged to PresetGeometry.
        ArchiveEntry2[] varadjustHandles = new ArchiveEntry2[8]
        {
            new ArchiveEntry2(-27273042329606L, -27273042329609L, -27273042329642L),
            new ArchiveEntry2(-27273042329636L, -27273042329638L, -27273042329642L),
            new ArchiveEntry2(-27273042329636L, -27273042329639L, -27273042329643L),
            new ArchiveEntry2(-27273042329606L, -27273042329611L, -27273042329643L),
            new ArchiveEntry2(-27273042329637L, -27273042329639L, -27273042329643L),
            new ArchiveEntry2(-27273042329610L, -27273042329607L, 0L),
            new ArchiveEntry2(-27273042329637L, -27273042329638L, -27273042329642L),
            new ArchiveEntry2(-27273042329614L, -27273042329615L, -27273042329618L)
        };
        FontMetricsData[] shapeGuides = new FontMetricsData[1]
        {
            new FontMetricsData(false, 27273042316901L, -2147483647L, 2147483647L, 27273042316902L, -2147483647L, 2147483647L, -27273042329614L, -27273042329615L)
        };
        PathGeometry[] pathList = new PathGeometry[1];
        // Only the first three segment kinds are set, so the fourth entry keeps the enum's default
        // value.
        PathPointType[] array3 = new PathPointType[4];
        array3[0] = PathPointType.MoveTo;
        array3[1] = PathPointType.LineTo;
        array3[2] = PathPointType.ArcTo;
        // Operand list for the path segments above, in the same large negative form as the formula
        // operands.
        long[] avPiecewiseFunc = new long[8]
        {
            -27273042329614L, -27273042329615L, -27273042329623L, -27273042329624L,
            -27273042329640L, -27273042329641L, -27273042329629L, -27273042329633L
        };
        pathList[0] = new PathGeometry(array3, avPiecewiseFunc, 0L, 0L, FillMode2.Normal, true, true);
        // The two SegmentBounds pairs reuse operands that also appear in the handle entries above.
        PresetGeometry chartModel = new PresetGeometry(avlist, handles, varadjustHandles, shapeGuides, pathList, new SegmentBounds(-27273042329636L, -27273042329638L), new SegmentBounds(-27273042329637L, -27273042329639L));
        chartModel.Kind(RenderFlags.None);
        // The geometry box starts at the renderer's start point but takes its width and height
        // from the shape's offset bounds.
        float num8 = StartX;
        float num9 = StartY;
        RectangleF rectangleF2 = Shape.OffsetBounds();
        float width2 = rectangleF2.Width;
        RectangleF rectangleF3 = Shape.OffsetBounds();
        float height2 = rectangleF3.Height;
        RectangleF rectangleF = new RectangleF(num8, num9, width2, height2);
        // The current smoothing mode is saved here so it can be restored after anti-aliased
        // drawing.
        SmoothingMode smoothingMode = Target.SmoothingMode();
        Target.SetSmoothingMode(SmoothingMode.AntiAlias);
        // A single pen is created for outlining every path that BuildPaths returns.
        Pen pen2 = GeometryHelper3.CreatePen(Shape.PaddingCalc());
        GraphicsPath[] array = chartModel.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = array.Length;
        // When no paths are produced the method returns without drawing the text.
        if (count == 0)
        {
            return;
        }
        // Each path gets its own brush, so a gradient or pattern fill is fitted to that path
        // rather than to the whole shape.
        for (int num6 = 0; num6 < count; num6++)
        {
            if (!Shape.LayoutHandler().IsNoFill())
            {
                Brush brush2 = GeometryHelper3.CreateBrush(Shape.LayoutHandler(), array[num6]);
                Target.FillPath(brush2, array[num6]);
            }
            if (!Shape.PaddingCalc().IsNoLine())
            {
                Target.DrawPath(pen2, array[num6]);
            }
        }
        RenderContent();
        Target.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// The flip is applied to the canvas once, at construction, so it affects everything Draw
    /// renders later, text included.
    /// </summary>
    internal OrientedMatrixLayer(Canvas context, float startX, float startY, LayoutItem shape)
        : base(context, startX, startY, shape)
    {
        Matrix matrix;
        switch (Shape.FlipKind)
        {
            // Kind 3 negates both axes and shifts by the draw width and height, mapping (x, y) to
            // (W - x, H - y). For example, (0, 0) lands at (W, H).
            case 3:
                matrix = new Matrix(-1f, 0f, 0f, -1f, Shape.ResolveDrawBounds().Width, Shape.ResolveDrawBounds().Height);
                Target.MultiplyTransform(matrix);
                matrix.Dispose();
                break;
            // Kind 2 mirrors only the vertical axis and shifts by the height, mapping (x, y) to
            // (x, H - y).
            case 2:
                {
                    float m = 1f;
                    float m2 = 0f;
                    float m3 = 0f;
                    float m4 = -1f;
                    float dx = 0f;
                    RectangleF rectangleF = Shape.ResolveDrawBounds();
                    matrix = new Matrix(m, m2, m3, m4, dx, rectangleF.Height);
                    Target.MultiplyTransform(matrix);
                    matrix.Dispose();
                    break;
                }
            // Kind 4 mirrors only the horizontal axis, mapping (x, y) to (W - x, y). Any other
            // flip kind leaves the transform unchanged.
            case 4:
                matrix = new Matrix(-1f, 0f, 0f, 1f, Shape.ResolveDrawBounds().Width, 0f);
                Target.MultiplyTransform(matrix);
                matrix.Dispose();
                break;
        }
    }

    /// <summary>
    /// Places the text box at 17% of the width from the left and 21% of the height from the top,
    /// sized 65% by 60%. For bounds (0, 0, 200, 100) this gives (34, 21, 130, 60).
    /// </summary>
    internal override void RenderContent()
    {
        RectangleF rectangleF = Shape.OffsetBounds();
        float x2 = rectangleF.X;
        rectangleF = Shape.OffsetBounds();
        float r = x2 + rectangleF.Width * 0.17f;
        rectangleF = Shape.OffsetBounds();
        float y2 = rectangleF.Y;
        rectangleF = Shape.OffsetBounds();
        float t = y2 + rectangleF.Height * 0.21f;
        rectangleF = Shape.OffsetBounds();
        float width = rectangleF.Width * 0.65f;
        rectangleF = Shape.OffsetBounds();
        RectangleF textBounds = new RectangleF(r, t, width, rectangleF.Height * 0.6f);
        // When an outline is drawn, the box shrinks by half the line width on each side, so text
        // stays clear of the stroke. A 4-unit line turns (34, 21, 130, 60) into (36, 23, 126, 56).
        if (!Shape.PaddingCalc().IsNoLine())
        {
            textBounds.Inflate(-(Shape.PaddingCalc().LineWidth() / 2f), -(Shape.PaddingCalc().LineWidth() / 2f));
        }
        float num3 = GeometryHelper3.GetFontOffset(Shape.Font());
        // For left alignments the font offset moves the box right while keeping its width. For
        // right alignments it only narrows the box. Centred text gets no adjustment.
        if (Shape.Alignment() == ShapeKind2.Left || Shape.Alignment() == ShapeKind2.LeftIndent)
        {
            textBounds.X += num3;
        }
        else if (Shape.Alignment() == ShapeKind2.Right || Shape.Alignment() == ShapeKind2.RightIndent)
        {
            textBounds.Width -= num3;
        }
        // The marker's offsets are applied last, after padding and alignment, so they move the
        // finished box as a whole.
        textBounds.X += (float)Shape.Marker().DeltaX();
        textBounds.Y += (float)Shape.Marker().DeltaY();
        GeometryHelper3.DrawText(Target, Shape, textBounds, Shape.Text(), Shape.Orientation(), Shape.Font(), Shape.Color(), Shape.Alignment(), Shape.VerticalAlignment());
    }
}
