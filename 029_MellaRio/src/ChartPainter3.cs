/// <summary>
/// Static helpers that paint chart shapes with System.Drawing and work out how much room they need.
/// Fill specs become brushes and line styles become pens with dash patterns, compound bands and
/// arrow caps. Axis labels are drawn straight or rotated. MeasureText finds a tight text width by
/// drawing the text into a small bitmap and scanning its pixels. The bounds helpers grow a shape's
/// rectangle for stroke weight, arrowheads and adjustment parameters given as fractions of 21600.
/// Every brush, pen and rectangle is built fresh from its arguments, and DefaultFont is the only
/// shared state.
/// </summary>
internal struct ChartPainter3
{
    /// <summary>
    /// Created once, when the type is first used, and shared by every caller. It is an 8-point font
    /// whose family name comes from the lookup call, so disposing it would break all later users.
    /// </summary>
    internal static System.Drawing.Font DefaultFont = new System.Drawing.Font(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), 8f);

    /// <summary>
    /// Each brush helper checks in the same order: no fill, then gradient, then plain color. A
    /// no-fill spec gets a brush of Color.Empty, whose alpha is 0, so filling with it leaves the
    /// target unchanged. The caller owns the returned brush and should dispose it.
    /// </summary>
    internal static System.Drawing.Brush CreatePathBrush(FillSpec2 fill, System.Drawing.Drawing2D.GraphicsPath path)
    {
        if (fill.IsNoFill())
        {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }
        if (fill.IsGradient())
        {
            // The gradient brush is built over the path itself, so its extent follows the path's
            // geometry and not a separate rectangle.
            return fill.Gradient().CreateBrush(path, (System.Drawing.Pen)null, false, 1f);
        }
        return new System.Drawing.SolidBrush(fill.Color());
    }

    /// <summary>
    /// Like CreatePathBrush, but the gradient receives the fill spec together with the factor and
    /// offset, so it can size or shade itself. A plain color is used unshaded here.
    /// </summary>
    internal static System.Drawing.Brush CreateSizedPathBrush(FillSpec2 fill, System.Drawing.Drawing2D.GraphicsPath path, float factor, float offset)
    {
        if (fill.IsNoFill())
        {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }
        if (fill.IsGradient())
        {
            // Only this gradient overload receives factor and offset. The solid branch below
            // ignores both.
            return fill.Gradient().CreateBrush(fill, path, factor, offset);
        }
        return new System.Drawing.SolidBrush(fill.Color());
    }

    /// <summary>
    /// Rectangle form of the brush choice. The gradient is laid out over rect, so two shapes of
    /// different size but the same fill get differently stretched gradients.
    /// </summary>
    internal static System.Drawing.Brush CreateRectBrush(FillSpec2 fill, System.Drawing.RectangleF rect)
    {
        if (fill.IsNoFill())
        {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }
        if (fill.IsGradient())
        {
            return fill.Gradient().CreateBrush(rect);
        }
        return new System.Drawing.SolidBrush(fill.Color());
    }

    /// <summary>
    /// For a gradient, factor and offset are not used. Only a solid color is shaded, via
    /// GetShadedColor. For example, color (200,100,50) with offset 20 and factor 0.5 becomes
    /// (110,60,35).
    /// </summary>
    internal static System.Drawing.Brush CreateSizedRectBrush(FillSpec2 fill, System.Drawing.RectangleF rect, float factor, float offset)
    {
        if (fill.IsNoFill())
        {
            return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
        }
        if (fill.IsGradient())
        {
            return fill.Gradient().CreateBrush(rect);
        }
        return new System.Drawing.SolidBrush(GetShadedColor(fill, factor, offset));
    }

    /// <summary>
    /// Builds a pen from a line style in four steps: color and width, dash pattern, compound bands,
    /// arrow caps. A style that is none gives a pen of transparent Color.Empty, so drawing with it
    /// shows nothing, and callers need no null check.
    /// </summary>
    internal static System.Drawing.Pen CreateLinePen(LineStyle3 lineStyle)
    {
        if (lineStyle.IsNone())
        {
            return new System.Drawing.Pen(System.Drawing.Color.Empty);
        }
        System.Drawing.Color color = GeometryHelper3.ToColor(lineStyle.ForeColor());
        // Weight becomes the pen width in the Graphics unit of whatever surface the pen is used
        // on.
        System.Drawing.Pen pen = new System.Drawing.Pen(color, lineStyle.Weight());
        // Dash patterns are applied only when DashMode returns 0. For any other mode the pen keeps
        // its default solid style.
        if (lineStyle.DashMode() == 0)
        {
            switch (lineStyle.DashKind())
            {
                case LineDashKind.Dash:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    // GDI+ custom dash lengths are multiples of pen width. With a 2-unit pen,
                    // {4,4} gives 8-unit dashes with 8-unit gaps.
                    pen.DashPattern = new float[] { 4f, 4f };
                    break;
                case LineDashKind.DashDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    // Dash-dot pattern: a 4-width dash, a 3-width gap, a 1-width dot and a 3-width
                    // gap, then it repeats.
                    pen.DashPattern = new float[] { 4f, 3f, 1f, 3f };
                    break;
                case LineDashKind.Dot:
                case LineDashKind.SquareDot:
                case LineDashKind.LongDash:
                case LineDashKind.LongDashDot:
                    // Four distinct dash kinds all fall back to the plain GDI+ dot style, so they
                    // look the same on screen.
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
                case LineDashKind.RoundDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    // A round dash cap turns each dot into a round dot. It is the only dash kind
                    // that changes DashCap.
                    pen.DashCap = System.Drawing.Drawing2D.DashCap.Round;
                    break;
                case LineDashKind.Solid:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
            }
        }
        // A compound array lists start and end positions of the bands, as fractions of pen width
        // from 0 to 1. Kinds not listed keep one solid band.
        switch (lineStyle.CompoundKind())
        {
            case LineCompoundKind.Triple:
                // Triple: three bands of 1/6 width each, at 0–1/6, 1/3–2/3 and 5/6–1, with gaps of
                // 1/6 between them.
                pen.CompoundArray = new float[] { 0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                break;
            case LineCompoundKind.ThinThick:
                pen.CompoundArray = new float[] { 0f, 0.2f, 0.4f, 1f };
                // ThinThick: a thin band from 0 to 0.2, a gap to 0.4, then a thick band to 1.
                // ThickThin below is the mirror image, with a thick band from 0 to 0.6 and a thin
                // one from 0.8 to 1.
                break;
            case LineCompoundKind.ThickThin:
                pen.CompoundArray = new float[] { 0f, 0.6f, 0.8f, 1f };
                break;
            case LineCompoundKind.Double:
                // Double: two bands, each a third of the width, with a one-third gap between them.
                pen.CompoundArray = new float[] { 0f, 0.33333334f, 0.6666667f, 1f };
                break;
        }
        // Caps come last because they depend on the line weight and on the arrow settings, not on
        // the dash or compound setup.
        ApplyArrowCaps(pen, lineStyle);
        return pen;
    }

    /// <summary>
    /// Each end is capped on its own. An end with no arrow keeps the pen's default cap, and isStart
    /// chooses whether CustomStartCap or CustomEndCap is set.
    /// </summary>
    private static void ApplyArrowCaps(System.Drawing.Pen pen, LineStyle3 lineStyle)
    {
        if (lineStyle.BeginArrow() != ArrowStyle.None)
        {
            ApplyArrowCap(pen, lineStyle.BeginArrow(), lineStyle.BeginArrowWidth(), lineStyle.BeginArrowLength(), true, lineStyle);
        }
        if (lineStyle.EndArrow() != ArrowStyle.None)
        {
            ApplyArrowCap(pen, lineStyle.EndArrow(), lineStyle.EndArrowWidth(), lineStyle.EndArrowLength(), false, lineStyle);
        }
    }

    /// <summary>
    /// If the shape has child items, the whole label goes through DrawTextLayout, and text, font,
    /// color, orientation and the two alignments are all ignored. Otherwise null or empty text
    /// draws nothing.
    /// </summary>
    internal static void DrawAxisLabel(Canvas context, DiagramShape shape, System.Drawing.RectangleF bounds, string text, BorderStyle8 orientation, System.Drawing.Font font, System.Drawing.Color color, ShapeKind2 alignment, ShapeKind2 lineAlignment)
    {
        if (shape.Children().Count > 0)
        {
            DrawTextLayout(context, shape, bounds);
            return;
        }
        if (text == null || text == "")
        {
            return;
        }
        int angle;
        // Upward maps to -90 and Downward to 90. DrawRotatedText then rotates by the negated
        // angle, so upward text is turned +90 degrees in the end. Any other orientation draws
        // unrotated.
        switch (orientation)
        {
            case BorderStyle8.Upward:
                angle = -90;
                break;
            case BorderStyle8.Downward:
                angle = 90;
                break;
            default:
                angle = 0;
                break;
        }
        DrawRotatedText(context, shape, bounds, text, angle, font, color, alignment, lineAlignment);
    }

    /// <summary>
    /// Lays out the shape's child items through CellTextLayout. The string-format settings come
    /// from the shape's fill, alignment and anchor, and the shape's Weight is passed on as the
    /// trimming value. For the two rotated orientations, a rotation about the bounds' center plus
    /// an anchor-specific shift is applied to the context before rendering.
    /// </summary>
    private static void DrawTextLayout(Canvas context, DiagramShape shape, System.Drawing.RectangleF bounds)
    {
        StringFormatSettings options = new StringFormatSettings();
        options.Set(shape.Fill());
        options.HorizontalAlignment = ToStringAlignment(shape.Alignment());
        options.Trimming = shape.Weight();
        options.VerticalAlignment = ToStringAlignment(shape.Anchor());
        // For Downward text the box is narrowed to the measured one-line width of the shape's
        // text, keeping its height.
        if (shape.Weight() == BorderStyle8.Downward)
        {
            // A max size near int.MaxValue on both axes means no wrapping, so the width returned
            // is that of a single line.
            System.Drawing.SizeF textSize = MeasureText(context, shape.Text(), shape.Font(), new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f));
            bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, textSize.Width, bounds.Height);
        }
        CellTextLayout layout = new CellTextLayout(bounds, options, shape.Children(), shape.Font());
        ShapeKind2 anchor = shape.Anchor();
        ShapeKind2 alignment = shape.Alignment();
        if (shape.Weight() == BorderStyle8.Downward || shape.Weight() == BorderStyle8.Upward)
        {
            // Upward rotates by +90 and Downward by -90. This is the same net direction
            // DrawRotatedText reaches through its negated angle.
            float angle = shape.Weight() == BorderStyle8.Upward ? 90f : -90f;
            // The center is cut to whole pixels, so odd-sized bounds rotate about a point up to
            // one unit off the true center.
            System.Drawing.Point center = new System.Drawing.Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            // Matrix.Translate prepends by default, so every shift below runs in the text's own
            // unrotated axes before the rotation is applied. A y shift here moves the text along
            // the page's x axis once it is turned by 90 degrees.
            matrix.RotateAt(angle, new System.Drawing.PointF(center.X, center.Y));
            float width = shape.Width();
            float height = shape.Height();
            // Each anchor and alignment pair picks its own shift. A pair not listed, for example
            // an anchor outside Top, Center, Bottom and Justify, gets only the rotation. Example
            // for Center/Center: bounds X 100 and width 40 give center.X 120; with shape width 40,
            // the shift is -(120 - 20) = -100.
            if (anchor == ShapeKind2.Center && alignment == ShapeKind2.Center)
            {
                matrix.Translate(0f, -(center.X - width / 2f));
            }
            else if (anchor == ShapeKind2.Top && alignment == ShapeKind2.Center)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - width / 2f) - 5f);
            }
            else if (anchor == ShapeKind2.Top && alignment == ShapeKind2.Left)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
            }
            else if (anchor == ShapeKind2.Top && alignment == ShapeKind2.Right)
            {
                // Whether the text is wider than the box flips the sign of the half-width term,
                // and so the side the text runs toward.
                if (width > bounds.Width)
                {
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, height / 2f + width / 2f);
                }
                else
                {
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, height / 2f - width / 2f);
                }
            }
            else if (anchor == ShapeKind2.Top && alignment == ShapeKind2.Justify)
            {
                matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
            }
            else if (anchor == ShapeKind2.Center && alignment == ShapeKind2.Left)
            {
                matrix.Translate(0f, -(center.X - bounds.Left));
            }
            else if (anchor == ShapeKind2.Center && alignment == ShapeKind2.Right)
            {
                matrix.Translate(0f, -(center.X - width + bounds.Left));
            }
            else if (anchor == ShapeKind2.Center && alignment == ShapeKind2.Justify)
            {
                matrix.Translate(0f, -(center.X - bounds.Left));
            }
            else if (anchor == ShapeKind2.Bottom && alignment == ShapeKind2.Left)
            {
                // In the Bottom rows, the case split is whether the shape is narrower than bounds.
                // That decides whether the shape width or the bounds width sets the perpendicular
                // shift.
                if (bounds.Width > width)
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + width));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
            }
            else if (anchor == ShapeKind2.Bottom && alignment == ShapeKind2.Center)
            {
                if (bounds.Width > width)
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + width / 2f - bounds.Left));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (width / 2f - bounds.Width / 2f) - bounds.Left));
                }
            }
            else if (anchor == ShapeKind2.Bottom && alignment == ShapeKind2.Right)
            {
                if (bounds.Width > width)
                {
                    matrix.Translate(-(bounds.Height / 2f - width), -(bounds.Height / 2f + width / 2f + bounds.Left));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - (width - bounds.Width + 10f)), -(bounds.Height / 2f - width / 2f - bounds.Left));
                }
            }
            else if (anchor == ShapeKind2.Bottom && alignment == ShapeKind2.Justify)
            {
                if (bounds.Width > width)
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + width));
                }
                else
                {
                    matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
            }
            else if (anchor == ShapeKind2.Justify && alignment == ShapeKind2.Left)
            {
                matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
            }
            else if (anchor == ShapeKind2.Justify && alignment == ShapeKind2.Center)
            {
                if (width < bounds.Width)
                {
                    matrix.Translate(center.X - bounds.Height / 2f, center.Y - width / 2f);
                }
                else
                {
                    // When the shape is wider than bounds, a quarter of the overflow moves the
                    // text back on one axis and forward on the other. Example: width 60 and bounds
                    // width 40 give a shift of 5.
                    float shift = (width - bounds.Width) / 4f;
                    matrix.Translate(center.X - bounds.Height / 2f - shift, center.Y + shift);
                }
            }
            else if (anchor == ShapeKind2.Justify && alignment == ShapeKind2.Right)
            {
                if (width < bounds.Width)
                {
                    matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + width / 2f);
                }
                else
                {
                    // The full overflow is taken off the x shift, and half the shape width is
                    // added to y.
                    float overflow = width - bounds.Width;
                    matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + width / 2f);
                }
            }
            else if (anchor == ShapeKind2.Justify && alignment == ShapeKind2.Justify)
            {
                matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
            }
            // MultiplyTransform copies the matrix values into the context, which is why the matrix
            // can be disposed at once.
            context.MultiplyTransform(matrix);
            matrix.Dispose();
        }
        // Rendering happens under whatever transform is now on the context. Unrotated layouts
        // render with the caller's transform unchanged.
        layout.Render(context);
    }

    /// <summary>
    /// Draws a plain string at angle 0, at ±90, or at any other angle. Stacked text is first
    /// squeezed into a 12-unit column placed by the alignment pair. Every rotated path ends with
    /// ResetTransform, which also removes any transform the caller set before the call.
    /// </summary>
    private static void DrawRotatedText(Canvas context, DiagramShape shape, System.Drawing.RectangleF bounds, string text, int angle, System.Drawing.Font font, System.Drawing.Color color, ShapeKind2 alignment, ShapeKind2 lineAlignment)
    {
        System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        // The unwrapped one-line size is measured once, up front. Its width drives both the
        // stacked height and the ±90 edge shifts.
        System.Drawing.SizeF textSize = MeasureText(context, text, font, new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f));
        if (shape.Weight() == BorderStyle8.Stacked)
        {
            float columnWidth = 12f;
            int length = text.Length;
            // Stacked rows count characters plus the gaps between them. For n characters that is
            // 2n - 1, so "ABC" takes 5 rows.
            int rows = length * 2 - 1;
            // Row height is the average character width. "ABC" measuring 30 wide gives 10 per row
            // and a stack 50 high. A zero length avoids dividing by zero.
            float stackHeight = length == 0 ? 0f : textSize.Width / length * rows;
            // In stacked mode the format keeps its default Near alignments. Placement comes only
            // from where the narrow column is moved.
            if (lineAlignment == ShapeKind2.Center && alignment == ShapeKind2.Center)
            {
                bounds = new System.Drawing.RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Top && alignment == ShapeKind2.Left)
            {
                bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Top && alignment == ShapeKind2.Center)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Top && alignment == ShapeKind2.Right)
            {
                bounds = new System.Drawing.RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Top && alignment == ShapeKind2.Justify)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Center && alignment == ShapeKind2.Left)
            {
                bounds = new System.Drawing.RectangleF(bounds.X, bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Center && alignment == ShapeKind2.Right)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth / 2f, bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Center && alignment == ShapeKind2.Justify)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth, bounds.Height / 2f - stackHeight / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Bottom && alignment == ShapeKind2.Left)
            {
                bounds = new System.Drawing.RectangleF(bounds.X, bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Bottom && alignment == ShapeKind2.Center)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width / 2f - columnWidth / 2f, bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Bottom && alignment == ShapeKind2.Right)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth / 2f, bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Bottom && alignment == ShapeKind2.Justify)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth, bounds.Height / 2f, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Justify && alignment == ShapeKind2.Left)
            {
                bounds = new System.Drawing.RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Justify && alignment == ShapeKind2.Center)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Justify && alignment == ShapeKind2.Right)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
            }
            else if (lineAlignment == ShapeKind2.Justify && alignment == ShapeKind2.Justify)
            {
                bounds = new System.Drawing.RectangleF(bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
        }
        else
        {
            // Only non-stacked text uses the StringFormat alignments to place itself within
            // bounds.
            format.Alignment = ToStringAlignment(alignment);
            format.LineAlignment = ToStringAlignment(lineAlignment);
        }
        int absoluteAngle = System.Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
            return;
        }
        // The ±90 path moves the origin to the center and rotates by -angle. Top or Bottom then
        // shift the text along the rotated x axis by bounds.Height - textWidth + 10, in opposite
        // directions. Bounds are rebuilt with width and height swapped and centered on the origin.
        if (absoluteAngle == 90)
        {
            System.Drawing.Point center = new System.Drawing.Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            context.TranslateTransform(center.X, center.Y);
            context.RotateTransform(-angle);
            if (lineAlignment == ShapeKind2.Bottom)
            {
                context.TranslateTransform(-(bounds.Height - textSize.Width + 10f), 0f);
            }
            else if (lineAlignment == ShapeKind2.Top)
            {
                context.TranslateTransform(bounds.Height - textSize.Width + 10f, 0f);
            }
            bounds = new System.Drawing.RectangleF(-(bounds.Height / 2f), -(bounds.Width / 2f), bounds.Height, bounds.Width);
            context.DrawString(text, font, new System.Drawing.SolidBrush(color), bounds, format);
            context.ResetTransform();
            return;
        }
        // Any other angle uses the box's diagonal as the widest line allowed. Example: bounds 30
        // by 40 give a diagonal of 50.
        double diagonal = System.Math.Sqrt(System.Math.Pow(bounds.Width, 2d) + System.Math.Pow(bounds.Height, 2d));
        // Assigning rather than OR-ing replaces every flag taken over from GenericTypographic with
        // NoWrap alone.
        format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
        System.Drawing.SizeF size = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        context.RotateTransform(-angle);
        // The text rectangle is centered on the rotated origin, so the string turns about the
        // middle of bounds and can stick out past them.
        System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
        context.DrawString(text, font, new System.Drawing.SolidBrush(color), textBounds, format);
        context.ResetTransform();
    }

    /// <summary>
    /// Maps alignment kinds to StringAlignment. Center maps to Center, Left and Top to Near, Bottom
    /// and Right to Far. Every other kind, Justify included, falls back to Near.
    /// </summary>
    public static System.Drawing.StringAlignment ToStringAlignment(ShapeKind2 kind)
    {
        if (kind == ShapeKind2.Center)
        {
            return System.Drawing.StringAlignment.Center;
        }
        if (kind == ShapeKind2.Left)
        {
            return System.Drawing.StringAlignment.Near;
        }
        if (kind == ShapeKind2.Top)
        {
            return System.Drawing.StringAlignment.Near;
        }
        if (kind == ShapeKind2.Bottom)
        {
            return System.Drawing.StringAlignment.Far;
        }
        if (kind == ShapeKind2.Right)
        {
            return System.Drawing.StringAlignment.Far;
        }
        return System.Drawing.StringAlignment.Near;
    }

    /// <summary>
    /// Truncating casts. A value beyond the int range does not throw outside a checked context.
    /// </summary>
    internal static int CeilToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    /// <summary>
    /// Adds 0.5 and truncates toward zero, so positive halves round up and negatives round toward
    /// zero. 2.5 becomes 3, -2.5 becomes -2 and -1.7 becomes -1.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    /// <summary>
    /// Returns a tight text size. Height comes from GDI+ measuring, and width from a pixel scan of
    /// the rendered text. The font's line height, rounded up, is the floor for empty input and the
    /// test for single-line text. Text the regex matches, either whole or by its last character,
    /// goes through a marker-wrapping branch. All other text is drawn right-aligned into a small
    /// bitmap, and blank trailing columns are cut off.
    /// </summary>
    public static System.Drawing.SizeF MeasureText(Canvas context, string text, System.Drawing.Font font, System.Drawing.SizeF maxSize)
    {
        int lineHeight = CeilToInt(context.FontMetrics().GetHeight(font));
        if (text == null || text.Length == 0)
        {
            // Empty or null text still reports one line of height, so layouts keep a row for it.
            return new System.Drawing.SizeF(0f, lineHeight);
        }
        System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        // The Substring call is safe here because empty text has already returned.
        if (pattern.IsMatch(text) || pattern.IsMatch(text.Substring(text.Length - 1)))
        {
            System.Drawing.SizeF trailingSize = context.MeasureString(text, font, new System.Drawing.PointF(0f, 0f), new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.MeasureTrailingSpaces));
            // More than 1.5 line heights means the text wrapped or spans lines. That measured size
            // is returned as is.
            if (trailingSize.Height > lineHeight * 1.5f)
            {
                return trailingSize;
            }
            string marker = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            // The text is put between two markers and measured. Twice the width of a lone marker
            // is then taken off, which leaves the text's own width including the characters the
            // regex matched.
            string wrapped = string.Concat(marker, text, marker);
            System.Drawing.SizeF unlimited = new System.Drawing.SizeF(2.1474836E+09f, 2.1474836E+09f);
            System.Drawing.SizeF markerSize = MeasureText(context, marker, font, unlimited);
            System.Drawing.SizeF wrappedSize = MeasureText(context, wrapped, font, unlimited);
            float width;
            if (wrappedSize.Width - 2f * markerSize.Width > 0f)
            {
                width = wrappedSize.Width - 2f * markerSize.Width;
            }
            else
            {
                // If the subtraction is zero or negative, a fifth of a line height is used, so the
                // result never has zero or negative width.
                width = lineHeight / 5f;
            }
            return new System.Drawing.SizeF(width, trailingSize.Height);
        }
        System.Drawing.StringFormat format = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
        // MeasureTrailingSpaces keeps trailing blanks in the width, which the pixel scan below
        // cannot see.
        format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
        System.Drawing.SizeF size = context.MeasureString(text, font, maxSize, format);
        bool padded = false;
        // For single-line text a marker is appended, and the width limit grows by one line height
        // so the marker cannot force a wrap. The padded flag switches the scan below to a
        // middle-row search.
        if (size.Height < lineHeight * 1.5f)
        {
            text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            maxSize.Width += lineHeight;
            size = context.MeasureString(text, font, maxSize, format);
            padded = true;
        }
        int height = CeilToInt(size.Height);
        // A degenerate size, under 1 unit in either direction, skips the bitmap step and is
        // returned as measured.
        if (height < 1 || size.Width < 1f)
        {
            return size;
        }
        // The bitmap only needs to cover the right end of the text. It is 10% of the measured
        // width, at least 10 columns: a 250-wide text gets 25 columns and a 60-wide text gets 10.
        int bitmapWidth = (int)(size.Width * 0.1);
        if (bitmapWidth < 10)
        {
            bitmapWidth = 10;
        }
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(bitmapWidth, height);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
        // The width is rounded up before the scan. Each column the scan walks past then takes one
        // unit off it.
        float textWidth = CeilToInt(size.Width);
        if (padded)
        {
            graphics.Clear(System.Drawing.Color.White);
            // The text is drawn ending at the bitmap's right edge, so only its tail falls inside
            // the bitmap.
            graphics.DrawString(text, font, System.Drawing.Brushes.Black, bitmapWidth - textWidth, 0f, format);
            // Padded scan: looks only along the middle row of the first line, lineHeight / 2. The
            // decrement comes before the test, so the first inked column is taken off as well.
            // Example: 80 with columns 9 and 8 white and column 7 inked gives 77.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                textWidth--;
                if (bitmap.GetPixel(column, lineHeight / 2).R != 255)
                {
                    break;
                }
            }
        }
        else
        {
            graphics.Clear(System.Drawing.Color.White);
            System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(bitmapWidth - textWidth, 0f, textWidth, height);
            graphics.DrawString(text, font, System.Drawing.Brushes.Black, textRect, format);
            // Unpadded scan: a column counts as blank only if every row is white. The first column
            // with ink is given back, so 80 with two blank columns gives 78. A bitmap with no ink
            // at all takes the full bitmap width off.
            for (int column = bitmapWidth - 1; column >= 0; column--)
            {
                textWidth--;
                int row = 0;
                while (row < height && bitmap.GetPixel(column, row).R == 255)
                {
                    row++;
                }
                if (row < height)
                {
                    textWidth++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        graphics.Dispose();
        // The height returned is the rounded-up measured height, from the padded measure where
        // padding was added.
        return new System.Drawing.SizeF(textWidth, height);
    }

    /// <summary>
    /// A quarter of the font's em size: 8 points give 2.
    /// </summary>
    internal static float GetFontScale(System.Drawing.Font font)
    {
        return font.Size / 4f;
    }

    /// <summary>
    /// Bounding box of a line-like shape, including its stroke and arrowheads. It starts from the
    /// four frame corners. It then adds two points across the line at each end, spaced by arrow
    /// width or line weight, and for diamond and oval heads adds points past the corner.
    /// SubShapeIndex 1 to 4 picks which corner the line starts from.
    /// </summary>
    internal static System.Drawing.RectangleF CalculateSeriesBounds(DiagramShape shape)
    {
        LineStyle3 lineStyle = shape.Spacing();
        System.Collections.ArrayList points = new System.Collections.ArrayList();
        points.Add(new System.Drawing.PointF(shape.X(), shape.Y()));
        points.Add(new System.Drawing.PointF(shape.X(), shape.Bounds().Bottom));
        points.Add(new System.Drawing.PointF(shape.Bounds().Right, shape.Y()));
        points.Add(new System.Drawing.PointF(shape.Bounds().Right, shape.Bounds().Bottom));
        if (lineStyle.IsNone())
        {
            // With no line, the plain frame corners are the whole box.
            return GetBoundingRectangle(ToPointArray(points));
        }
        float weight = lineStyle.Weight();
        float beginWidth = 0f;
        float beginLength = 0f;
        // Arrow length and width are 2, 3 or 5 times the weight by size kind. A kind not listed
        // leaves 0.
        switch (lineStyle.BeginArrowLength())
        {
            case MarkerKind.Short:
                beginLength = 2f * weight;
                break;
            case MarkerKind.Medium:
                beginLength = 3f * weight;
                break;
            case MarkerKind.Long:
                beginLength = 5f * weight;
                break;
        }
        switch (lineStyle.BeginArrowWidth())
        {
            case ArrowSizeKind.Narrow:
                beginWidth = 2f * weight;
                break;
            case ArrowSizeKind.Medium:
                beginWidth = 3f * weight;
                break;
            case ArrowSizeKind.Wide:
                beginWidth = 5f * weight;
                break;
        }
        // Open arrows get 2×weight extra on both sizes, which leaves room for their stroked
        // outline.
        if (lineStyle.BeginArrow() == ArrowStyle.Open)
        {
            beginWidth += 2f * weight;
            beginLength += 2f * weight;
        }
        double diagonal = System.Math.Sqrt(System.Math.Pow(shape.Width(), 2d) + System.Math.Pow(shape.Height(), 2d));
        double insetX = 0d;
        double insetY = 0d;
        switch (lineStyle.BeginArrow())
        {
            case ArrowStyle.Triangle:
            case ArrowStyle.Stealth:
            case ArrowStyle.Open:
                // Pointed heads sit inward along the diagonal, each component in proportion to
                // that side. A 30 by 40 shape has a diagonal of 50, so a length of 10 gives insets
                // of 6 and 8.
                insetX = shape.Width() * beginLength / diagonal;
                insetY = shape.Height() * beginLength / diagonal;
                break;
        }
        // Index 1 or 2 puts the start on the left, and 1 or 4 puts it on the top. The tip is moved
        // inward from that corner.
        double tipX = (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 2) ? shape.X() + insetX : shape.Bounds().Right - insetX;
        double tipY = (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 4) ? shape.Y() + insetY : shape.Bounds().Bottom - insetY;
        double fromX, fromY, toX, toY;
        // These points fix the line's direction for the perpendicular. Index 1 and any unlisted
        // index run from the top-left corner to the bottom-right one.
        switch (shape.SubShapeIndex)
        {
            case 2:
                fromX = shape.Bounds().X;
                fromY = shape.Bounds().Bottom;
                toX = shape.Bounds().Right;
                toY = shape.Bounds().Y;
                break;
            case 3:
                fromX = shape.Bounds().Right;
                fromY = shape.Bounds().Bottom;
                toX = shape.Bounds().X;
                toY = shape.Bounds().Y;
                break;
            case 4:
                fromX = shape.Bounds().Right;
                fromY = shape.Bounds().Y;
                toX = shape.Bounds().X;
                toY = shape.Bounds().Bottom;
                break;
            default:
                fromX = shape.Bounds().X;
                fromY = shape.Bounds().Y;
                toX = shape.Bounds().Right;
                toY = shape.Bounds().Bottom;
                break;
        }
        System.Drawing.PointF[] beginPoints;
        if (lineStyle.BeginArrow() != ArrowStyle.None)
        {
            beginPoints = GetPerpendicularPoints(fromX, fromY, tipX, tipY, beginWidth, toX, toY);
        }
        else
        {
            // Without an arrow, the spread is the line weight itself at the start point, which
            // covers the stroke's width at the line end.
            beginPoints = GetPerpendicularPoints(fromX, fromY, fromX, fromY, weight, toX, toY);
        }
        points.AddRange(beginPoints);
        if (lineStyle.BeginArrow() == ArrowStyle.Diamond || lineStyle.BeginArrow() == ArrowStyle.Oval)
        {
            // Diamond and oval heads stick out past the end. A point half the head length beyond
            // the corner, along the diagonal, is added.
            double halfLength = beginLength / 2f;
            insetX = shape.Width() * halfLength / diagonal;
            insetY = shape.Height() * halfLength / diagonal;
            double cornerX = (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 2) ? shape.X() - insetX : shape.Bounds().Right + insetX;
            double cornerY = (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 4) ? shape.Y() - insetY : shape.Bounds().Bottom + insetY;
            points.Add(new System.Drawing.PointF((float)cornerX, (float)cornerY));
        }
        float endWidth = 0f;
        float endLength = 0f;
        switch (lineStyle.EndArrowLength())
        {
            case MarkerKind.Short:
                endLength = 2f * weight;
                break;
            case MarkerKind.Medium:
                endLength = 3f * weight;
                break;
            case MarkerKind.Long:
                endLength = 5f * weight;
                break;
        }
        switch (lineStyle.EndArrowWidth())
        {
            case ArrowSizeKind.Narrow:
                endWidth = 2f * weight;
                break;
            case ArrowSizeKind.Medium:
                endWidth = 3f * weight;
                break;
            case ArrowSizeKind.Wide:
                endWidth = 5f * weight;
                break;
        }
        if (lineStyle.EndArrow() == ArrowStyle.Open)
        {
            endWidth += 2f * weight;
            endLength += 2f * weight;
        }
        insetX = 0d;
        insetY = 0d;
        switch (lineStyle.EndArrow())
        {
            case ArrowStyle.Triangle:
            case ArrowStyle.Stealth:
            case ArrowStyle.Open:
                insetX = shape.Width() * endLength / diagonal;
                insetY = shape.Height() * endLength / diagonal;
                break;
        }
        // The end corner mirrors the start. Index 3 or 4 puts the end on the left, and 3 or 2 puts
        // it on the top.
        double endTipX = (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 4) ? shape.X() + insetX : shape.Bounds().Right - insetX;
        double endTipY = (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 2) ? shape.Y() + insetY : shape.Bounds().Bottom - insetY;
        double endFromX, endFromY, endToX, endToY;
        switch (shape.SubShapeIndex)
        {
            case 1:
                endFromX = shape.Bounds().Right;
                endFromY = shape.Bounds().Bottom;
                endToX = shape.X();
                endToY = shape.Y();
                break;
            case 2:
                endFromX = shape.Bounds().Right;
                endFromY = shape.Y();
                endToX = shape.X();
                endToY = shape.Bounds().Bottom;
                break;
            case 4:
                endFromX = shape.X();
                endFromY = shape.Bounds().Bottom;
                endToX = shape.Bounds().Right;
                endToY = shape.Y();
                break;
            default:
                endFromX = shape.X();
                endFromY = shape.Y();
                endToX = shape.Bounds().Right;
                endToY = shape.Bounds().Bottom;
                break;
        }
        System.Drawing.PointF[] endPoints;
        if (lineStyle.EndArrow() != ArrowStyle.None)
        {
            endPoints = GetPerpendicularPoints(endFromX, endFromY, endTipX, endTipY, endWidth, endToX, endToY);
        }
        else
        {
            endPoints = GetPerpendicularPoints(endFromX, endFromY, endFromX, endFromY, weight, endToX, endToY);
        }
        points.AddRange(endPoints);
        if (lineStyle.EndArrow() == ArrowStyle.Diamond || lineStyle.EndArrow() == ArrowStyle.Oval)
        {
            double halfLength = endLength / 2f;
            insetX = shape.Width() * halfLength / diagonal;
            insetY = shape.Height() * halfLength / diagonal;
            double cornerX = (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 4) ? shape.X() - insetX : shape.Bounds().Right + insetX;
            double cornerY = (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 2) ? shape.Y() - insetY : shape.Bounds().Bottom + insetY;
            points.Add(new System.Drawing.PointF((float)cornerX, (float)cornerY));
            if (lineStyle.EndArrow() == ArrowStyle.Oval)
            {
                // Oval ends add four more points, half the length across x and half the width
                // across y, around the end's from-point.
                points.Add(new System.Drawing.PointF((float)(endFromX - endLength / 2f), (float)endFromY));
                points.Add(new System.Drawing.PointF((float)(endFromX + endLength / 2f), (float)endFromY));
                points.Add(new System.Drawing.PointF((float)endFromX, (float)(endFromY - endWidth / 2f)));
                points.Add(new System.Drawing.PointF((float)endFromX, (float)(endFromY + endWidth / 2f)));
            }
        }
        return GetBoundingRectangle(ToPointArray(points));
    }

    /// <summary>
    /// Returns the two points at distance length/2 from the center, on the line through the center
    /// perpendicular to start→end. A horizontal direction gives a vertical pair and a vertical
    /// direction gives a horizontal pair. Equal start and end points also give the vertical pair.
    /// </summary>
    private static System.Drawing.PointF[] GetPerpendicularPoints(double startX, double startY, double centerX, double centerY, double length, double endX, double endY)
    {
        if (endY == startY)
        {
            return new System.Drawing.PointF[]
            {
                new System.Drawing.PointF((float)centerX, (float)(centerY - length / 2d)),
                new System.Drawing.PointF((float)centerX, (float)(centerY + length / 2d))
            };
        }
        if (endX == startX)
        {
            return new System.Drawing.PointF[]
            {
                new System.Drawing.PointF((float)(centerX - length / 2d), (float)centerY),
                new System.Drawing.PointF((float)(centerX + length / 2d), (float)centerY)
            };
        }
        double slope = (endY - startY) / (endX - startX);
        double normalSlope = -1d / slope;
        double intercept = centerY - normalSlope * centerX;
        double quadA = 1d + normalSlope * normalSlope;
        double quadB = 2d * normalSlope * intercept - 2d * centerX - 2d * centerY * normalSlope;
        // The quadratic comes from putting the normal line into the circle around the center. For
        // start (0,0), end (10,10), center (5,5) and length 2√2: normal slope -1, intercept 10,
        // A=2, B=-20, C=48, which gives x=4 and x=6, so the points are (4,6) and (6,4).
        double quadC = centerX * centerX + centerY * centerY + intercept * intercept - length / 2d * length / 2d - 2d * centerY * intercept;
        double firstX = (-quadB - System.Math.Sqrt(quadB * quadB - 4d * quadA * quadC)) / (2d * quadA);
        double secondX = (-quadB + System.Math.Sqrt(quadB * quadB - 4d * quadA * quadC)) / (2d * quadA);
        double firstY = normalSlope * firstX + intercept;
        double secondY = normalSlope * secondX + intercept;
        return new System.Drawing.PointF[]
        {
            new System.Drawing.PointF((float)firstX, (float)firstY),
            new System.Drawing.PointF((float)secondX, (float)secondY)
        };
    }

    /// <summary>
    /// Whole-unit box around the points. An empty array gives (0,0,1,1). After the first point, any
    /// point equal to PointF.Empty, that is (0,0), is skipped.
    /// </summary>
    internal static System.Drawing.RectangleF GetBoundingRectangle(System.Drawing.PointF[] points)
    {
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        if (points.Length > 0)
        {
            minX = points[0].X;
            maxX = points[0].X;
            minY = points[0].Y;
            maxY = points[0].Y;
        }
        for (int index = 1; index < points.Length; index++)
        {
            System.Drawing.PointF point = points[index];
            if (point == System.Drawing.PointF.Empty)
            {
                continue;
            }
            if (point.X < minX)
            {
                minX = point.X;
            }
            if (point.X > maxX)
            {
                maxX = point.X;
            }
            if (point.Y < minY)
            {
                minY = point.Y;
            }
            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
        // Left and top are cut toward zero and the span is rounded up. Points (2.7,3.2) and
        // (10.1,8.9) give left 2, top 3, width 9, height 6.
        float left = (int)minX;
        float top = (int)minY;
        float width = (int)System.Math.Ceiling(maxX - left);
        // A zero span grows to 1, so a flat or single-point shape still has area.
        if (width == 0f)
        {
            width = 1f;
        }
        float height = (int)System.Math.Ceiling(maxY - top);
        if (height == 0f)
        {
            height = 1f;
        }
        return new System.Drawing.RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Removes null entries from the caller's list in place, then unboxes the rest. Any entry that
    /// is not a PointF throws InvalidCastException.
    /// </summary>
    internal static System.Drawing.PointF[] ToPointArray(System.Collections.ArrayList list)
    {
        for (int index = 0; index < list.Count; index++)
        {
            if (list[index] == null)
            {
                list.RemoveAt(index);
                // Stepping the index back makes the loop re-check the entry that moved into the
                // removed slot, so runs of nulls all go.
                index--;
            }
        }
        System.Drawing.PointF[] result = new System.Drawing.PointF[list.Count];
        for (int index = 0; index < list.Count; index++)
        {
            result[index] = (System.Drawing.PointF)list[index];
        }
        return result;
    }

    /// <summary>
    /// Sets the shape's Offset to the line's start and its Pivot to its end inside the current
    /// frame. Ends with arrows are pulled in along the diagonal. Ends without them are moved half
    /// the weight perpendicular to the diagonal. A style of none leaves both untouched.
    /// </summary>
    internal static void PositionElementLabels(DiagramShape shape)
    {
        LineStyle3 lineStyle = shape.Spacing();
        if (lineStyle.IsNone())
        {
            return;
        }
        float weight = lineStyle.Weight();
        System.Drawing.RectangleF frame = shape.CurrentFrame();
        // This is the angle of the diagonal. A 30 by 40 frame gives atan(4/3): sin 0.8 and cos
        // 0.6, so weight 2 moves the end by 0.8 and 0.6. Zero width with positive height gives
        // π/2.
        double slope = System.Math.Atan(frame.Height / frame.Width);
        double diagonal = System.Math.Sqrt(System.Math.Pow(frame.Width, 2d) + System.Math.Pow(frame.Height, 2d));
        double offsetX = weight / 2f * System.Math.Sin(slope);
        double offsetY = weight / 2f * System.Math.Cos(slope);
        double beginInset = 0d;
        switch (lineStyle.BeginArrow())
        {
            case ArrowStyle.Triangle:
            case ArrowStyle.Stealth:
            case ArrowStyle.Diamond:
            case ArrowStyle.Open:
                beginInset = weight;
                break;
            case ArrowStyle.Oval:
                // An oval head's inset is √2 × weight, and the other pointed heads use the weight
                // itself. With weight 2 on a 30 by 40 frame, a triangle moves the end in by 1.2
                // and 1.6.
                beginInset = System.Math.Sqrt(2d) * weight;
                break;
        }
        double beginInsetX = frame.Width * beginInset / diagonal;
        double beginInsetY = frame.Height * beginInset / diagonal;
        double startX, startArrowX, startY, startArrowY;
        if (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 2)
        {
            startX = frame.X + offsetX;
            startArrowX = frame.X + beginInsetX;
        }
        else
        {
            startX = frame.Right - offsetX;
            startArrowX = frame.Right - beginInsetX;
        }
        if (shape.SubShapeIndex == 1 || shape.SubShapeIndex == 4)
        {
            startY = frame.Y + offsetY;
            startArrowY = frame.Y + beginInsetY;
        }
        else
        {
            startY = frame.Bottom - offsetY;
            startArrowY = frame.Bottom - beginInsetY;
        }
        if (lineStyle.BeginArrow() != ArrowStyle.None)
        {
            shape.Offset = new System.Drawing.PointF((float)startArrowX, (float)startArrowY);
        }
        else
        {
            shape.Offset = new System.Drawing.PointF((float)startX, (float)startY);
        }
        double endInset = 0d;
        switch (lineStyle.EndArrow())
        {
            case ArrowStyle.Triangle:
            case ArrowStyle.Stealth:
            case ArrowStyle.Diamond:
            case ArrowStyle.Open:
                endInset = weight;
                break;
            case ArrowStyle.Oval:
                endInset = System.Math.Sqrt(2d) * weight;
                break;
        }
        double endInsetX = frame.Width * endInset / diagonal;
        double endInsetY = frame.Height * endInset / diagonal;
        double endX, endArrowX, endY, endArrowY;
        if (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 4)
        {
            endX = frame.X + offsetX;
            endArrowX = frame.X + endInsetX;
        }
        else
        {
            endX = frame.Right - offsetX;
            endArrowX = frame.Right - endInsetX;
        }
        if (shape.SubShapeIndex == 3 || shape.SubShapeIndex == 2)
        {
            endY = frame.Y + offsetY;
            endArrowY = frame.Y + endInsetY;
        }
        else
        {
            endY = frame.Bottom - offsetY;
            endArrowY = frame.Bottom - endInsetY;
        }
        if (lineStyle.EndArrow() != ArrowStyle.None)
        {
            shape.Pivot = new System.Drawing.PointF((float)endArrowX, (float)endArrowY);
        }
        else
        {
            shape.Pivot = new System.Drawing.PointF((float)endX, (float)endY);
        }
    }

    /// <summary>
    /// Frame for a shape with two adjustment values, read as fractions of 21600 of width and
    /// height. Tokens with Code 327 and 328 set them, and the last matching token wins. The default
    /// factors 0.051435184 and 1.2056018 equal 1111/21600 and 26041/21600. The sign pattern decides
    /// whether each extent replaces the frame size or is added to it.
    /// </summary>
    internal static System.Drawing.RectangleF GetRotatedBounds(DiagramShape shape)
    {
        float extentX;
        float extentY;
        float adjustX = 1111f;
        float adjustY = 26041f;
        System.Collections.ArrayList adjustments = shape.Parameters.Items;
        if (adjustments.Count <= 0)
        {
            adjustX = 1111f;
            adjustY = 26041f;
            extentX = System.Math.Abs(shape.Width() * 0.051435184f);
            extentY = System.Math.Abs(shape.Height() * 1.2056018f);
        }
        else
        {
            foreach (PathToken property in adjustments)
            {
                if (property.Code == 327)
                {
                    adjustX = System.Convert.ToSingle(property.Value);
                }
                if (property.Code == 328)
                {
                    adjustY = System.Convert.ToSingle(property.Value);
                }
            }
            // Example: width 100 and a value of 32400 give an extent of 150. That exceeds the
            // width, so the first sign case uses 150 as the width.
            extentX = System.Math.Abs(shape.Width() * (adjustX / 21600f));
            extentY = System.Math.Abs(shape.Height() * (adjustY / 21600f));
        }
        System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
        if (adjustX > 0f && adjustY > 0f)
        {
            if (extentX > shape.Width() && extentY > shape.Height())
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX, extentY);
            }
            else if (extentX > shape.Width() && extentY < shape.Height())
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX, shape.Bounds().Height);
            }
            else if (extentX < shape.Width() && extentY > shape.Height())
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), shape.Bounds().Width, extentY);
            }
            else if (extentX < shape.Width() && extentY < shape.Height())
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), shape.Bounds().Width, shape.Bounds().Height);
            }
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            // A negative X value puts the extent on the far side. Its absolute size is added to
            // the frame width, plus 1.
            if (extentY > shape.Height())
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX + shape.Bounds().Width + 1f, extentY);
            }
            else
            {
                result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX + shape.Bounds().Width + 1f, shape.Bounds().Height);
            }
        }
        else if (adjustX < 0f && adjustY < 0f)
        {
            result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX + shape.Bounds().Width + 1f, extentY + shape.Bounds().Height);
        }
        else if (extentX > shape.Width())
        {
            result = new System.Drawing.RectangleF(shape.X(), shape.Y(), extentX, extentY + shape.Bounds().Height + 1f);
        }
        else
        {
            result = new System.Drawing.RectangleF(shape.X(), shape.Y(), shape.Bounds().Width, extentY + shape.Bounds().Height + 1f);
        }
        // The frame grows by the stroke weight on every side, so the width and height each gain
        // 2×weight.
        result.Inflate(shape.Spacing().Weight(), shape.Spacing().Weight());
        return result;
    }

    /// <summary>
    /// Offset is cut to whole steps, added to each RGB channel and clamped to 0–255, then
    /// multiplied by factor. Alpha is kept. A factor above 1 can push a channel past 255, and
    /// Color.FromArgb throws ArgumentException for that.
    /// </summary>
    private static System.Drawing.Color GetShadedColor(FillSpec2 fill, float factor, float offset)
    {
        System.Drawing.Color color = fill.Color();
        float alpha = color.A;
        float red = color.R + (int)offset;
        red = System.Math.Max(0f, System.Math.Min(red, 255f)) * factor;
        float green = color.G + (int)offset;
        green = System.Math.Max(0f, System.Math.Min(green, 255f)) * factor;
        float blue = color.B + (int)offset;
        blue = System.Math.Max(0f, System.Math.Min(blue, 255f)) * factor;
        return System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    private static void ApplyArrowCap(System.Drawing.Pen pen, ArrowStyle style, ArrowSizeKind widthKind, MarkerKind lengthKind, bool isStart, LineStyle3 lineStyle)
    {
        float width = 0f;
        float length = 0f;
        // For weights of 1 or less, sizes come from a fixed table keyed by style and length kind,
        // and the width kind is not used. Heavier lines get 3 or 5 from the two size kinds. GDI+
        // scales caps with the pen width.
        if (lineStyle.Weight() <= 1f)
        {
            switch (style)
            {
                case ArrowStyle.Triangle:
                case ArrowStyle.Stealth:
                case ArrowStyle.Diamond:
                case ArrowStyle.Oval:
                    width = 4f;
                    break;
                case ArrowStyle.Open:
                    width = 8f;
                    break;
            }
            if (lengthKind == MarkerKind.Short)
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 4f;
                        break;
                    case ArrowStyle.Open:
                        length = 8f;
                        break;
                }
            }
            else if (lengthKind == MarkerKind.Medium)
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                        length = 6f;
                        break;
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 4f;
                        break;
                    case ArrowStyle.Open:
                        length = 10f;
                        break;
                }
            }
            else
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 6f;
                        break;
                    case ArrowStyle.Open:
                        length = 10f;
                        break;
                }
            }
        }
        else
        {
            width = (widthKind == ArrowSizeKind.Narrow || widthKind == ArrowSizeKind.Medium) ? 3f : 5f;
            length = (lengthKind == MarkerKind.Short || lengthKind == MarkerKind.Medium) ? 3f : 5f;
        }
        switch (style)
        {
            case ArrowStyle.Triangle:
            {
                // An AdjustableArrowCap gives a filled triangle, width across and length along the
                // line.
                System.Drawing.Drawing2D.AdjustableArrowCap cap = new System.Drawing.Drawing2D.AdjustableArrowCap(width, length);
                if (isStart)
                {
                    pen.CustomStartCap = cap;
                }
                else
                {
                    pen.CustomEndCap = cap;
                }
                break;
            }
            case ArrowStyle.Stealth:
            {
                System.Drawing.Drawing2D.AdjustableArrowCap cap = new System.Drawing.Drawing2D.AdjustableArrowCap(width, length);
                // A middle inset of 0.9 cuts a deep notch into the base, which gives the
                // swept-back stealth shape.
                cap.MiddleInset = 0.9f;
                if (isStart)
                {
                    pen.CustomStartCap = cap;
                }
                else
                {
                    pen.CustomEndCap = cap;
                }
                break;
            }
            case ArrowStyle.Diamond:
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.PointF[] corners = new System.Drawing.PointF[]
                {
                    new System.Drawing.PointF(-width / 2f, 0f),
                    new System.Drawing.PointF(0f, -length / 2f),
                    new System.Drawing.PointF(width / 2f, 0f),
                    new System.Drawing.PointF(0f, length / 2f)
                };
                path.AddPolygon(corners);
                // The diamond is a fill path centered on the line end, so half of it overlaps the
                // line.
                System.Drawing.Drawing2D.CustomLineCap cap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
                if (isStart)
                {
                    pen.CustomStartCap = cap;
                }
                else
                {
                    pen.CustomEndCap = cap;
                }
                break;
            }
            case ArrowStyle.Oval:
            {
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                System.Drawing.RectangleF ellipse = new System.Drawing.RectangleF(-width / 2f, -length / 2f, width, length);
                path.AddEllipse(ellipse);
                System.Drawing.Drawing2D.CustomLineCap cap = new System.Drawing.Drawing2D.CustomLineCap(path, null);
                if (isStart)
                {
                    pen.CustomStartCap = cap;
                }
                else
                {
                    pen.CustomEndCap = cap;
                }
                break;
            }
            case ArrowStyle.Open:
            {
                // Adding 0.5 on both axes leaves room for the round stroke ends of the open head.
                width += 0.5f;
                length += 0.5f;
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddLine(new System.Drawing.PointF(width / 2f, -length), new System.Drawing.PointF(0f, 0f));
                path.AddLine(new System.Drawing.PointF(-width / 2f, -length), new System.Drawing.PointF(0f, 0f));
                // Open heads are a stroke path, two lines meeting at the tip, not a fill. The flat
                // base cap keeps the line from showing past the tip.
                System.Drawing.Drawing2D.CustomLineCap cap = new System.Drawing.Drawing2D.CustomLineCap(null, path);
                cap.BaseCap = System.Drawing.Drawing2D.LineCap.Flat;
                cap.StrokeJoin = System.Drawing.Drawing2D.LineJoin.Round;
                cap.SetStrokeCaps(System.Drawing.Drawing2D.LineCap.Round, System.Drawing.Drawing2D.LineCap.Round);
                if (isStart)
                {
                    pen.CustomStartCap = cap;
                }
                else
                {
                    pen.CustomEndCap = cap;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Bounds for a legend line with arrows. The end arrow wins over the begin arrow, and no arrow
    /// at all falls back to Triangle. For weights above 1 an empty rectangle is returned. Lines no
    /// thicker than the weight count as flat or upright and get a fixed cross size of 9 or 12 ×
    /// weight.
    /// </summary>
    internal static System.Drawing.RectangleF GetLegendEntryBounds(DiagramShape shape)
    {
        System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
        bool hasBeginArrow = false;
        bool hasEndArrow = false;
        ArrowStyle arrow = ArrowStyle.Triangle;
        if (shape.Spacing().BeginArrow() != ArrowStyle.None)
        {
            arrow = shape.Spacing().BeginArrow();
            hasBeginArrow = true;
        }
        if (shape.Spacing().EndArrow() != ArrowStyle.None)
        {
            arrow = shape.Spacing().EndArrow();
            hasEndArrow = true;
        }
        float weight = shape.Spacing().Weight();
        if (!(weight <= 1f))
        {
            return result;
        }
        bool bothArrows = hasBeginArrow && hasEndArrow;
        System.Drawing.RectangleF bounds = shape.Bounds();
        float x = shape.X();
        float y = shape.Y();
        switch (arrow)
        {
            case ArrowStyle.Stealth:
                if (bounds.Height <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, 9f * weight);
                }
                else if (bounds.Width <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, 9f * weight, bounds.Height);
                }
                else if (shape.Width() > shape.Height())
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * weight));
                }
                else if (shape.Width() < shape.Height())
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
                }
                else
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
                }
                break;
            case ArrowStyle.Diamond:
                if (bounds.Height <= weight)
                {
                    float size = 12f * weight;
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f * 2f, size);
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f, size);
                    }
                }
                else if (bounds.Width <= weight)
                {
                    float size = 12f * weight;
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight * 2f);
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight);
                    }
                }
                else
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height + 2f * (4f * weight));
                }
                break;
            case ArrowStyle.Oval:
                if (bounds.Height <= weight)
                {
                    float size = 12f * weight;
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f * 2f, size);
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + weight * 5f, size);
                    }
                }
                else if (bounds.Width <= weight)
                {
                    float size = 12f * weight;
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight * 2f);
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, size, bounds.Height + 5f * weight);
                    }
                }
                else
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (5f * weight), bounds.Height + 2f * (5f * weight));
                }
                break;
            case ArrowStyle.Open:
                if (bounds.Height <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, 12f * weight);
                }
                else if (bounds.Width <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, 12f * weight, bounds.Height + weight / 2f + 1f);
                }
                else if (shape.Width() > shape.Height())
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * weight));
                }
                else if (shape.Width() < shape.Height())
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
                }
                else
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
                }
                break;
            case ArrowStyle.Triangle:
            default:
                if (bounds.Height <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width + weight / 2f + 1f, 9f * weight);
                }
                else if (bounds.Width <= weight)
                {
                    result = new System.Drawing.RectangleF(x, y, 9f * weight, bounds.Height);
                }
                else if (shape.Width() > shape.Height())
                {
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * weight));
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height + 4f * weight);
                    }
                }
                else if (shape.Width() < shape.Height())
                {
                    if (bothArrows)
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + 2f * (4f * weight), bounds.Height);
                    }
                    else
                    {
                        result = new System.Drawing.RectangleF(x, y, bounds.Width + 4f * weight, bounds.Height);
                    }
                }
                else
                {
                    result = new System.Drawing.RectangleF(x, y, bounds.Width, bounds.Height);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Frame for a connector with one adjustment, centered on 10800 out of 21600. It is used only
    /// if the first parameter has Code 327. The offset is a signed share of the larger side: extent
    /// 200 and value 16200 give 50. Room for arrows is added across the main direction, and room
    /// for the offset along it.
    /// </summary>
    internal static System.Drawing.RectangleF GetAxisTitleBounds(DiagramShape shape)
    {
        float beginLength = 0f;
        float arrowWidth = 0f;
        float endLength = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset = 0f;
        if (shape.Parameters.Items.Count > 0 && ((PathToken)shape.Parameters.Items[0]).Code == 327)
        {
            float extent = shape.Width() > shape.Height() ? shape.Width() : shape.Height();
            offset = extent * (System.Convert.ToSingle(((PathToken)shape.Parameters.Items[0]).Value) - 10800f) / 21600f;
        }
        if (shape.Spacing().BeginArrow() != ArrowStyle.None)
        {
            GetArrowSize(shape.Spacing().BeginArrow(), shape.Spacing().BeginArrowWidth(), shape.Spacing().BeginArrowLength(), shape.Spacing(), ref arrowWidth, ref beginLength);
        }
        if (shape.Spacing().EndArrow() != ArrowStyle.None)
        {
            // Both calls share arrowWidth by reference, so the end arrow's width overwrites the
            // begin arrow's. Only the lengths are kept apart.
            GetArrowSize(shape.Spacing().EndArrow(), shape.Spacing().EndArrowWidth(), shape.Spacing().EndArrowLength(), shape.Spacing(), ref arrowWidth, ref endLength);
        }
        if (shape.Width() > shape.Height())
        {
            float weight = shape.Spacing().Weight();
            // If an arrowhead is longer than the shape is high, twice the longer head is reserved
            // in place of the sum of both.
            if (shape.Height() < beginLength || shape.Height() < endLength)
            {
                extraHeight = extraHeight + (weight + 2f * (beginLength > endLength ? beginLength : endLength));
            }
            else
            {
                extraHeight += weight + beginLength + endLength + 1f;
            }
            if (offset > shape.Width() / 2f || offset < -shape.Width() / 2f)
            {
                // An offset beyond half the width adds its overflow plus half the weight. Width
                // 80, offset 50 and weight 2 add 11.
                extraWidth += System.Math.Abs(offset) - shape.Width() / 2f + weight / 2f;
            }
        }
        else
        {
            float weight = shape.Spacing().Weight();
            extraWidth += weight + beginLength + endLength;
            if (offset > shape.Height() / 2f || offset < -shape.Height() / 2f)
            {
                extraHeight += System.Math.Abs(offset) - shape.Height() / 2f + weight / 2f;
            }
        }
        return new System.Drawing.RectangleF(shape.X(), shape.Y(), shape.Bounds().Width + extraWidth, shape.Bounds().Height + extraHeight);
    }

    /// <summary>
    /// Size of the shape's axis-aligned box after turning it by Angle degrees: width |w·cos a| +
    /// |h·sin a| and height |w·sin a| + |h·cos a|. At 30° a 100 by 50 shape gives about 111.6 by
    /// 93.3, before growing by the weight on each side.
    /// </summary>
    internal static System.Drawing.RectangleF GetRotatedRectangle(DiagramShape shape)
    {
        double angle = AngleConverter.ToRadians(shape.Angle());
        double complement = AngleConverter.ToRadians(90 - shape.Angle());
        float widthRise = (float)(shape.Width() * System.Math.Sin(angle));
        float widthRun = (float)(shape.Width() * System.Math.Cos(angle));
        float heightRun = (float)(shape.Height() * System.Math.Cos(complement));
        float heightRise = (float)(shape.Height() * System.Math.Sin(complement));
        float width = System.Math.Abs(widthRun) + System.Math.Abs(heightRun);
        float height = System.Math.Abs(widthRise) + System.Math.Abs(heightRise);
        System.Drawing.RectangleF result = new System.Drawing.RectangleF(shape.X(), shape.Y(), width, height);
        result.Inflate(shape.Spacing().Weight(), shape.Spacing().Weight());
        return result;
    }

    internal static System.Drawing.RectangleF GetSegmentBounds(DiagramShape shape)
    {
        float beginLength = 0f;
        float arrowWidth = 0f;
        float endLength = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset;
        float weight = shape.Spacing().Weight();
        float extent = shape.Width() > shape.Height() ? shape.Width() : shape.Height();
        // A non-null Parameters must hold at least one item, as the first is read without checking
        // its Code. Null Parameters gives an offset of half the extent.
        if (shape.Parameters != null)
        {
            offset = extent * (System.Convert.ToSingle(((PathToken)shape.Parameters.Items[0]).Value) - 10800f) / 21600f;
        }
        else
        {
            offset = extent * 10800f / 21600f;
        }
        if (shape.Spacing().BeginArrow() != ArrowStyle.None)
        {
            GetArrowSize(shape.Spacing().BeginArrow(), shape.Spacing().BeginArrowWidth(), shape.Spacing().BeginArrowLength(), shape.Spacing(), ref arrowWidth, ref beginLength);
        }
        if (shape.Spacing().EndArrow() != ArrowStyle.None)
        {
            GetArrowSize(shape.Spacing().EndArrow(), shape.Spacing().EndArrowWidth(), shape.Spacing().EndArrowLength(), shape.Spacing(), ref arrowWidth, ref endLength);
        }
        if (shape.Width() > shape.Height())
        {
            extraHeight += weight + beginLength + endLength;
            // Unlike GetAxisTitleBounds, an offset of exactly half the side already counts as
            // overflow.
            if (System.Math.Abs(offset) >= shape.Width() / 2f)
            {
                extraWidth += weight / 2f + System.Math.Abs(offset) - shape.Width() / 2f;
            }
        }
        else
        {
            extraWidth = weight + beginLength + endLength;
            if (System.Math.Abs(offset) >= shape.Height() / 2f)
            {
                extraHeight += weight / 2f + System.Math.Abs(offset) - shape.Height() / 2f;
            }
        }
        return new System.Drawing.RectangleF(shape.X(), shape.Y(), shape.Bounds().Width + extraWidth, shape.Bounds().Height + extraHeight);
    }

    /// <summary>
    /// Fills width and length using the same table as ApplyArrowCap. For weights of 1 or less, a
    /// style not listed leaves the ref values as they were. Heavier lines always overwrite both.
    /// </summary>
    private static void GetArrowSize(ArrowStyle style, ArrowSizeKind widthKind, MarkerKind lengthKind, LineStyle3 lineStyle, ref float width, ref float length)
    {
        if (lineStyle.Weight() <= 1f)
        {
            switch (style)
            {
                case ArrowStyle.Triangle:
                case ArrowStyle.Stealth:
                case ArrowStyle.Diamond:
                case ArrowStyle.Oval:
                    width = 4f;
                    break;
                case ArrowStyle.Open:
                    width = 8f;
                    break;
            }
            if (lengthKind == MarkerKind.Short)
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 4f;
                        break;
                    case ArrowStyle.Open:
                        length = 8f;
                        break;
                }
            }
            else if (lengthKind == MarkerKind.Medium)
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                        length = 6f;
                        break;
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 4f;
                        break;
                    case ArrowStyle.Open:
                        length = 10f;
                        break;
                }
            }
            else
            {
                switch (style)
                {
                    case ArrowStyle.Triangle:
                    case ArrowStyle.Stealth:
                    case ArrowStyle.Diamond:
                    case ArrowStyle.Oval:
                        length = 6f;
                        break;
                    case ArrowStyle.Open:
                        length = 10f;
                        break;
                }
            }
        }
        else
        {
            width = (widthKind == ArrowSizeKind.Narrow || widthKind == ArrowSizeKind.Medium) ? 3f : 5f;
            length = (lengthKind == MarkerKind.Short || lengthKind == MarkerKind.Medium) ? 3f : 5f;
        }
    }

    /// <summary>
    /// Reads four adjustments as fractions of 21600, two of the width and two of the height. Any
    /// parameters at all means four are required. Only when all are positive and both height values
    /// go past the shape does the height become the first one plus the weight. Example: height 50
    /// and a value of 32400 give 75, so the height is 75 + weight.
    /// </summary>
    internal static System.Drawing.RectangleF GetValueBounds(DiagramShape shape)
    {
        float left = 0f;
        float top = 0f;
        float right = 0f;
        float bottom = 0f;
        float width = shape.Width();
        float height = shape.Height();
        float weight = shape.Spacing().Weight();
        if (shape.Parameters.Items.Count > 0)
        {
            left = ((PathToken)shape.Parameters.Items[0]).Value / 21600f * width;
            top = ((PathToken)shape.Parameters.Items[1]).Value / 21600f * height;
            right = ((PathToken)shape.Parameters.Items[2]).Value / 21600f * width;
            bottom = ((PathToken)shape.Parameters.Items[3]).Value / 21600f * height;
        }
        if (left > 0f && top > 0f && right > 0f && bottom > 0f && top > height && bottom > height)
        {
            width += weight;
            height = top + weight;
        }
        return new System.Drawing.RectangleF(shape.X(), shape.Y(), width, height);
    }
}
