/// <summary>
/// Three renderers derived from ShapeRenderer7 turn a shape's bounds and adjust values into GDI+
/// drawing, with adjust values given in 1/100000 parts of a side. BlockArrowShape and HexagonShape
/// build an outline path in CreateBasePath, placing every point relative to
/// OriginalLeft/OriginalTop and using only the size of the bounds. HexagonShape also overrides
/// DrawLabel and reuses the inset it stored while building the path, so its path has to be built
/// before its label is laid out. ChartRenderer draws itself instead: its constructor may mirror the
/// canvas, and DrawShape builds a PresetGeometry from fixed tables and one adjust value, fills and
/// strokes every resulting path with antialiasing, draws the label, and then restores the smoothing
/// mode.
/// </summary>
internal class BlockArrowShape : ShapeRenderer7
{
    internal BlockArrowShape(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
    }

    /// <summary>
    /// Builds an arrow with a head at both the left and the right end. Adjust value 0 sets the
    /// shaft thickness as a fraction of the height, and adjust value 1 sets the head length. Only
    /// the width and height of bounds are read; points are offset by OriginalLeft/OriginalTop.
    /// </summary>
    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
    {
        float thickness = 1f;
        float headOffset = 1f;
        System.Drawing.PointF[] points = new System.Drawing.PointF[10];
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        if (Shape.AdjustValues != null && Shape.AdjustValues.Values.Count > 0)
        {
            // Example: a height of 100 and an adjust value of 50000 give a shaft 50 thick, centred
            // vertically.
            thickness = bounds.Height * System.Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f;
            float ratio = 1f;
            // Ratio stays 1 unless the box is wider than it is tall, so the head length works out
            // to min(width, height) * adj1 / 100000.
            if (bounds.Width > bounds.Height)
            {
                ratio = bounds.Width / bounds.Height;
            }
            // headOffset is the x distance from the left edge to the base of the right head, so
            // each head is width - headOffset long. Example: 200x100 with adj1 50000 gives ratio 2
            // and headOffset 200 * (1 - 0.25) = 150, so each head is 50 long. A missing second
            // value falls back to 50000.
            headOffset = bounds.Width * (1f - (Shape.AdjustValues.Values.Count > 1 ? System.Convert.ToSingle(Shape.AdjustValues.Values[1]) : 50000f) / (100000f * ratio));
        }
        else
        {
            // Without adjust values both settings use 50000. Here the ratio is always width/height
            // without the wide-box check, so the head length comes out as height/2 even when
            // height exceeds width.
            thickness = bounds.Height * 0.5f;
            headOffset = bounds.Width * (1f - 50000f / (100000f * (bounds.Width / bounds.Height)));
        }
        // With no shaft, two head lengths return early with special outlines. Any other head
        // length falls through to the full ten-point outline below.
        if (thickness <= 0f)
        {
            // A headOffset equal to the width means a zero head length. The result is a centre
            // line from the left edge plus a vertical line down the right edge, left open without
            // CloseFigure.
            if (headOffset == bounds.Width)
            {
                points[0] = new System.Drawing.PointF(OriginalLeft, bounds.Height / 2f + OriginalTop);
                points[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, OriginalTop);
                points[2] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
                points[3] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height + OriginalTop);
                graphicsPath.AddLine(points[0], points[2]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                return graphicsPath;
            }
            // A headOffset at or below zero means the head spans the whole width. The result is a
            // single right-pointing triangle whose third line returns to its start.
            if (headOffset <= 0f)
            {
                points[0] = new System.Drawing.PointF(OriginalLeft, OriginalTop);
                points[1] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
                points[2] = new System.Drawing.PointF(OriginalLeft, bounds.Height + OriginalTop);
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[0]);
                return graphicsPath;
            }
        }
        // Flip modes 1 through 4 share one layout. Going around the outline, the points run: left
        // tip, top corner of the left head, along the top of the shaft, top corner of the right
        // head, right tip, then back along the bottom in mirror order.
        switch (Shape.FlipMode)
        {
            case 1:
            case 2:
            case 3:
            case 4:
                points[0] = new System.Drawing.PointF(OriginalLeft, bounds.Height / 2f + OriginalTop);
                points[1] = new System.Drawing.PointF(bounds.Width - headOffset + OriginalLeft, OriginalTop);
                points[2] = new System.Drawing.PointF(bounds.Width - headOffset + OriginalLeft, (bounds.Height - thickness) / 2f + OriginalTop);
                points[3] = new System.Drawing.PointF(headOffset + OriginalLeft, (bounds.Height - thickness) / 2f + OriginalTop);
                points[4] = new System.Drawing.PointF(headOffset + OriginalLeft, OriginalTop);
                points[5] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
                points[6] = new System.Drawing.PointF(headOffset + OriginalLeft, bounds.Height + OriginalTop);
                points[7] = new System.Drawing.PointF(headOffset + OriginalLeft, (bounds.Height - thickness) / 2f + thickness + OriginalTop);
                points[8] = new System.Drawing.PointF(bounds.Width - headOffset + OriginalLeft, (bounds.Height - thickness) / 2f + thickness + OriginalTop);
                points[9] = new System.Drawing.PointF(bounds.Width - headOffset + OriginalLeft, bounds.Height + OriginalTop);
                break;
        }
        // Each point joins the next, and the last line returns to points[0] before the figure is
        // closed.
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[6]);
        graphicsPath.AddLine(points[6], points[7]);
        graphicsPath.AddLine(points[7], points[8]);
        graphicsPath.AddLine(points[8], points[9]);
        graphicsPath.AddLine(points[9], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }
}

internal class ChartRenderer : ShapeRenderer7
{
    internal ChartRenderer(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
        // Flip modes 1 and 4 mirror the drawing left to right, and every other mode leaves the
        // canvas transform as it is. The transform stays on the canvas after the constructor
        // returns, so DrawShape draws through it.
        switch (Shape.FlipMode)
        {
            case 1:
            case 4:
                {
                    // The matrix (-1, 0, 0, 1, W, 0) maps x to W - x with y unchanged. Example:
                    // with a layout width of 300, a point at x = 50 lands at 250.
                    System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, Shape.ComputeLayoutBounds.Width, 0f);
                    Canvas.MultiplyTransform(matrix);
                    matrix.Dispose();
                    break;
                }
        }
    }

    internal override void DrawShape()
    {
        // One adjust value feeds the geometry. It defaults to 50000 when the adjust list is
        // missing or empty. Convert.ToInt64 rounds a fractional value to the nearest integer, with
        // ties going to even.
        long adjustValue = 0L;
        if (Shape.AdjustValues != null)
        {
            if (Shape.AdjustValues.Values.Count > 0)
            {
                adjustValue = System.Convert.ToInt64(Shape.AdjustValues.Values[0]);
            }
            else
            {
                adjustValue = 50000L;
            }
        }
        else
        {
            adjustValue = 50000L;
        }
        NamedValue[] adjustments = new NamedValue[]
        {
            new NamedValue("", adjustValue)
        };
        // The formula table evaluated by PresetGeometry. Its first entry is a Pin with limits 0
        // and 87500, the same limits the single handle below declares.
        FormulaToken5[] formulas = new FormulaToken5[]
        {
            new FormulaToken5("", SegmentKind.Pin, 0L, 27273042316901L, 87500L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, -27273042329602L, -27273042329604L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329604L, 0L, -27273042329613L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, -27273042329613L, -27273042329615L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329604L, -27273042329615L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329617L, 2L, 1L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329618L, 0L, -27273042329616L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329619L, 0L, -27273042329613L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329620L, -27273042329602L, -27273042329604L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329619L, 1L, 2L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329622L, 0L, -27273042329613L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329623L, -27273042329646L, -27273042329604L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329624L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329624L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329613L, 9598L, 32768L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329627L, -27273042329602L, -27273042329604L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329604L, 0L, -27273042329627L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329604L, -27273042329604L, 1L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329629L, -27273042329629L, 1L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329630L, 0L, -27273042329631L, false),
            new FormulaToken5("", SegmentKind.SquareRoot, -27273042329632L, 0L, 0L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329633L, -27273042329646L, -27273042329604L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, 0L, -27273042329634L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329607L, -27273042329634L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329621L, 0L, -27273042329614L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329637L, 1L, 2L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329614L, -27273042329638L, -27273042329602L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329639L, -1L, 1L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329646L, -1L, 1L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329640L, -27273042329641L, 0L, false),
            new FormulaToken5("", SegmentKind.ArcTan2, -27273042329640L, -27273042329646L, 0L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329643L, 0L, 21600000L, false),
            new FormulaToken5("", SegmentKind.AddSubtract, -27273042329644L, 0L, -27273042329642L, false),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329603L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
            new FormulaToken5("", SegmentKind.MultiplyDivide, -27273042329601L, 1L, 4L, true)
        };
        ArchiveEntry2[] connections = new ArchiveEntry2[]
        {
            new ArchiveEntry2(-27273042329610L, -27273042329609L, -27273042329647L),
            new ArchiveEntry2(-27273042329608L, -27273042329607L, -27273042329648L),
            new ArchiveEntry2(-27273042329610L, -27273042329611L, -27273042329649L),
            new ArchiveEntry2(-27273042329614L, -27273042329607L, 0L)
        };
        FontMetricsData[] handles = new FontMetricsData[]
        {
            new FontMetricsData(false, 27273042316901L, 0L, 87500L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329614L, -27273042329607L)
        };
        // One path made of a move, two arc segments and a close. It reads its ten operands in
        // order from the long array and is filled in normal mode.
        PathGeometry[] paths = new PathGeometry[]
        {
            new PathGeometry(new PathPointType[]
                    {
                        PathPointType.MoveTo,
                        PathPointType.ArcTo,
                        PathPointType.ArcTo,
                        PathPointType.Close
                    }, new long[]
                    {
                        -27273042329610L,
                        -27273042329611L,
                        -27273042329602L,
                        -27273042329646L,
                        -27273042329649L,
                        -27273042329648L,
                        -27273042329638L,
                        -27273042329624L,
                        -27273042329642L,
                        -27273042329645L
                    }, 0L, 0L, FillMode2.Normal, true, true)
        };
        // Combines every table above with two SegmentBounds into a single geometry. BuildPaths
        // later turns that geometry into concrete GDI+ paths for a given rectangle.
        PresetGeometry geometry = new PresetGeometry(adjustments, formulas, connections, handles, paths, new SegmentBounds(-27273042329628L, -27273042329635L), new SegmentBounds(-27273042329614L, -27273042329636L));
        geometry.Kind(RenderFlags.None);
        // The target rectangle starts at OriginalLeft/OriginalTop and takes its size from the
        // shape bounds, the same offset convention the outline builders use.
        float x = OriginalLeft;
        float y = OriginalTop;
        float width = Shape.GetBounds().Width;
        float height = Shape.GetBounds().Height;
        System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(x, y, width, height);
        // The current smoothing mode is saved here and restored only after the label is drawn, so
        // the shape and its label are both antialiased.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        System.Drawing.Pen pen = CapRenderer.CreatePen(Shape.GetLineFormat());
        System.Drawing.Drawing2D.GraphicsPath[] graphicsPaths = geometry.BuildPaths(rectangleF.X, rectangleF.Y, rectangleF.Width, rectangleF.Height);
        int count = graphicsPaths.Length;
        // With no paths there is nothing to fill, stroke or label, and the method returns at once.
        if (count == 0)
        {
            return;
        }
        for (int i = 0; i < count; i++)
        {
            // Each path is filled before it is stroked, so the outline is drawn on top of the
            // fill. A separate brush is created from each path.
            if (!Shape.GetFill().IsNoFill())
            {
                System.Drawing.Brush brush = CapRenderer.CreatePathBrush(Shape.GetFill(), graphicsPaths[i]);
                Canvas.FillPath(brush, graphicsPaths[i]);
            }
            if (!Shape.GetLineFormat().IsNoLine())
            {
                Canvas.DrawPath(pen, graphicsPaths[i]);
            }
        }
        // The label is drawn after all the paths so that the text appears above the shape.
        base.DrawLabel();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}

internal class HexagonShape : ShapeRenderer7
{
    /// <summary>
    /// Horizontal distance from each side edge to the top and bottom corners. CreateBasePath sets
    /// it and DrawLabel reads it; it stays 0 until a path has been built.
    /// </summary>
    private float inset;

    internal HexagonShape(Canvas canvas, float left, float top, ShapeStyle5 style)
        : base(canvas, left, top, style)
    {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath CreateBasePath(System.Drawing.RectangleF bounds)
    {
        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
        if (Shape.AdjustValues != null)
        {
            if (Shape.AdjustValues.Values.Count > 0)
            {
                // Example: a 200x100 box with an adjust value of 24000 gives an inset of 100 *
                // 0.24 = 24. The 0.24 default yields the same result when no value is given.
                inset = (float)System.Math.Min(bounds.Width, bounds.Height) * System.Convert.ToSingle(Shape.AdjustValues.Values[0]) / 100000f;
            }
            else
            {
                inset = (float)System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
            }
        }
        else
        {
            inset = (float)System.Math.Min(bounds.Width, bounds.Height) * 0.24f;
        }
        // A zero or negative inset produces a plain rectangle. Unlike the polygon, that rectangle
        // is added from bounds with its own X and Y.
        if (inset <= 0f)
        {
            graphicsPath.AddRectangle(bounds);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
        // Six corners: the two ends of the top edge, the right point at mid-height, the two ends
        // of the bottom edge, and the left point at mid-height. With inset 24 on a 200-wide box,
        // the top edge runs from x 24 to 176 past the left offset.
        System.Drawing.PointF[] points = new System.Drawing.PointF[6];
        points[0] = new System.Drawing.PointF(inset + OriginalLeft, OriginalTop);
        points[1] = new System.Drawing.PointF(bounds.Width - inset + OriginalLeft, OriginalTop);
        points[2] = new System.Drawing.PointF(bounds.Width + OriginalLeft, bounds.Height / 2f + OriginalTop);
        points[3] = new System.Drawing.PointF(bounds.Width - inset + OriginalLeft, bounds.Height + OriginalTop);
        points[4] = new System.Drawing.PointF(inset + OriginalLeft, bounds.Height + OriginalTop);
        points[5] = new System.Drawing.PointF(OriginalLeft, bounds.Height / 2f + OriginalTop);
        graphicsPath.AddLine(points[0], points[1]);
        graphicsPath.AddLine(points[1], points[2]);
        graphicsPath.AddLine(points[2], points[3]);
        graphicsPath.AddLine(points[3], points[4]);
        graphicsPath.AddLine(points[4], points[5]);
        graphicsPath.AddLine(points[5], points[0]);
        graphicsPath.CloseFigure();
        return graphicsPath;
    }

    /// <summary>
    /// Lays the text out in the shape bounds after shrinking them for the line width, alignment
    /// padding, margins and the stored inset, then draws it through CapRenderer with the shape's
    /// rotation-aware text call.
    /// </summary>
    internal override void DrawLabel()
    {
        System.Drawing.RectangleF rectangleF = Shape.GetBounds();
        if (!Shape.GetLineFormat().IsNoLine())
        {
            // Negative inflation trims half the line width from each side. Example: a 4-wide line
            // removes 2 from each side, which is 4 from the width and 4 from the height.
            rectangleF.Inflate(-(Shape.GetLineFormat().GetWidth() / 2f), -(Shape.GetLineFormat().GetWidth() / 2f));
        }
        float padding = CapRenderer.MeasureFontPadding(Shape.GetFont());
        // Right and distributed alignment move the rectangle right by the padding. Left and
        // justify alignment trim the padding from the width. Other alignments keep the rectangle
        // unchanged.
        if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Right || Shape.GetHorizontalAlignment() == ShapeStyleKind.Distributed)
        {
            rectangleF.X += padding;
        }
        else if (Shape.GetHorizontalAlignment() == ShapeStyleKind.Left || Shape.GetHorizontalAlignment() == ShapeStyleKind.Justify)
        {
            rectangleF.Width -= padding;
        }
        // The inset shifts the left edge in, and the width loses twice the inset, which keeps text
        // between the slanted sides. Example: inset 24 on a width of 200 leaves 152 before the
        // margins and padding are applied.
        rectangleF.X += (float)Shape.GetMargins().GetLeft() + inset;
        rectangleF.Y += (float)Shape.GetMargins().GetTop();
        rectangleF.Width -= inset * 2f;
        // A rectangle shorter than one line of the font is grown to the font height around the
        // same centre. Example: height 10 with font height 16 gives num = 3, so Y moves up 3 and
        // the height becomes 16.
        if (rectangleF.Height < Shape.GetFont().Height)
        {
            float num = (Shape.GetFont().Height - rectangleF.Height) / 2f;
            rectangleF = new System.Drawing.RectangleF(rectangleF.X, rectangleF.Y - num, rectangleF.Width, Shape.GetFont().Height);
        }
        CapRenderer.DrawRotatedText(Canvas, Shape, rectangleF, Shape.GetText(), Shape.GetTextFormat(), Shape.GetFont(), Shape.GetFontColor(), Shape.GetHorizontalAlignment(), Shape.GetVerticalAlignment());
    }
}
