/*
 * Turns shape formatting into GDI+ drawing objects and works out how much extra room lines,
 * arrowheads, rotated text and labels need around a shape. Fill brushes and pens are built from
 * ShapeFormat3 and ShapeStyle3 values. Pens go through CreatePen, then ApplyArrowCaps, then
 * SetArrowCap, which attaches caps sized from the line width. Text is drawn through a TextLayout
 * when the shape carries items; otherwise the canvas is rotated and a string is drawn, and
 * MeasureTextSize corrects widths by rendering into a small bitmap. The bounds methods read a
 * shape's size, corner order (level), border width, arrow settings and the canvas adjustment list;
 * the only static state is DefaultFont, and UpdateConnectionPoints writes its results into the
 * shape's anchor and pivot fields.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
/// <summary>
/// Every member is static, so instances of this struct carry no data.
/// </summary>
internal struct GraphicsHelper
{
    /// <summary>
    /// One shared 8-point font, since the Font(string, float) constructor measures size in points.
    /// It is created when the type is first used and handed to every caller as the same instance,
    /// so no caller may dispose it.
    /// </summary>
    internal static Font DefaultFont = new Font(spr6787.vsg(10385), 8f);

    /// <summary>
    /// Picks the brush for filling a path. When IsVisible is true it returns a Color.Empty brush,
    /// whose alpha is zero, so it paints nothing. With no fill it falls back to a solid
    /// OutlineColor brush. Otherwise the fill object builds a brush fitted to the path. The caller
    /// owns the returned brush and must dispose it.
    /// </summary>
    internal static Brush CreateFillBrushForPath(ShapeFormat3 format, GraphicsPath path)
    {
        if (format.IsVisible)
            return new SolidBrush(Color.Empty);
        if (!format.HasFill())
            return new SolidBrush(format.OutlineColor);
        return format.Fill.GetBrush(path, null, false, 1f);
    }

    /// <summary>
    /// Makes the same three-way choice as CreateFillBrushForPath, but passes the format, factor and
    /// offset to the fill's own brush, so the fill handles any shading. The no-fill fallback here
    /// uses plain OutlineColor and ignores factor and offset.
    /// </summary>
    internal static Brush CreateFillBrushForPathScaled(ShapeFormat3 format, GraphicsPath path, float factor, float offset)
    {
        if (format.IsVisible)
            return new SolidBrush(Color.Empty);
        if (!format.HasFill())
            return new SolidBrush(format.OutlineColor);
        return format.Fill.GetBrush(format, path, factor, offset);
    }

    /// <summary>
    /// Rectangle version of the brush choice: the fill brush is fitted to rect instead of to a
    /// path.
    /// </summary>
    internal static Brush CreateFillBrushForRect(ShapeFormat3 format, RectangleF rect)
    {
        if (format.IsVisible)
            return new SolidBrush(Color.Empty);
        if (!format.HasFill())
            return new SolidBrush(format.OutlineColor);
        return format.Fill.GetBrush(rect);
    }

    /// <summary>
    /// Rectangle version with shading. Only the no-fill fallback applies factor and offset, through
    /// GetShadedColor. A real fill ignores both and gets the same brush that CreateFillBrushForRect
    /// would return.
    /// </summary>
    internal static Brush CreateFillBrushForRectScaled(ShapeFormat3 format, RectangleF rect, float factor, float offset)
    {
        if (format.IsVisible)
            return new SolidBrush(Color.Empty);
        if (!format.HasFill())
            return new SolidBrush(GetShadedColor(format, factor, offset));
        return format.Fill.GetBrush(rect);
    }

    /// <summary>
    /// Shifts and scales OutlineColor channel by channel and keeps its alpha. The offset is
    /// truncated to an integer and added, the sum is clamped to 0–255, then multiplied by factor
    /// and truncated. Example: R = 200, offset 80.7, factor 0.5 gives 200 + 80 = 280, clamped to
    /// 255, then 127.5, stored as 127. Color.FromArgb throws for channels outside 0–255, so factor
    /// must stay between 0 and 1.
    /// </summary>
    private static Color GetShadedColor(ShapeFormat3 format, float factor, float offset)
    {
        Color color = format.OutlineColor;
        float alpha = color.A;
        float red = color.R + (int)offset;
        red = Math.Max(0f, Math.Min(red, 255f)) * factor;
        float green = color.G + (int)offset;
        green = Math.Max(0f, Math.Min(green, 255f)) * factor;
        float blue = color.B + (int)offset;
        blue = Math.Max(0f, Math.Min(blue, 255f)) * factor;
        return Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
    }

    /// <summary>
    /// Builds the outline pen for a style. When IsActive is true it returns a Color.Empty pen,
    /// which draws nothing visible, and adds no dashes, compound bands or caps. Otherwise the
    /// colour goes through CapRenderer.BlendWithWhite and the width comes from BorderWidth. Dash
    /// style, compound array and arrow caps are then set in that order. The caller owns the
    /// returned pen and must dispose it.
    /// </summary>
    internal static Pen CreatePen(ShapeStyle3 style)
    {
        if (style.IsActive())
            return new Pen(Color.Empty);
        Color color = CapRenderer.BlendWithWhite(style.BorderColor());
        Pen pen = new Pen(color, style.BorderWidth());
        // Dash kinds apply only when the outline kind is Pen2.Style0; any other outline keeps the
        // pen's default solid style. GDI+ measures DashPattern entries in multiples of the pen
        // width, so {4, 4} means a dash and a gap each four line widths long.
        if (style.Outline() == Pen2.Style0)
        {
            switch (style.Kind())
            {
                case DashStyleKind.Dash:
                    pen.DashStyle = DashStyle.Custom;
                    pen.DashPattern = new float[2] { 4f, 4f };
                    break;
                case DashStyleKind.DashDot:
                    pen.DashStyle = DashStyle.Custom;
                    // Pattern: a dash of 4, a gap of 3, a dot of 1 and a gap of 3, all in line
                    // widths.
                    pen.DashPattern = new float[4] { 4f, 3f, 1f, 3f };
                    break;
                case DashStyleKind.Dot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                // SquareDot, LongDash and LongDashDot all use the built-in Dot style, so they
                // render the same. RoundDot differs only because it rounds the ends of each dot.
                case DashStyleKind.SquareDot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashStyleKind.LongDash:
                    pen.DashStyle = DashStyle.Dot;
                    break;
                case DashStyleKind.RoundDot:
                    pen.DashStyle = DashStyle.Dot;
                    pen.DashCap = DashCap.Round;
                    break;
                case DashStyleKind.Solid:
                    pen.DashStyle = DashStyle.Solid;
                    break;
                case DashStyleKind.LongDashDot:
                    pen.DashStyle = DashStyle.Dot;
                    break;
            }
        }
        // A compound array splits the pen width into bands. Its entries are start and end
        // fractions of the width, read in pairs. Triple gives 0–1/6, 1/3–2/3 and 5/6–1, which is
        // thin, thick, thin. ThinThick gives 0–0.2 and 0.4–1, and ThickThin mirrors it. Double
        // gives two one-third bands with a one-third gap. Any other kind keeps a single solid
        // band.
        switch (style.Fill())
        {
            case PivotFieldKind.Triple:
                pen.CompoundArray = new float[6] { 0.0f, 0.16666667f, 0.33333334f, 0.6666667f, 0.8333333f, 1f };
                break;
            case PivotFieldKind.ThinThick:
                pen.CompoundArray = new float[4] { 0.0f, 0.2f, 0.4f, 1f };
                break;
            case PivotFieldKind.ThickThin:
                pen.CompoundArray = new float[4] { 0.0f, 0.6f, 0.8f, 1f };
                break;
            case PivotFieldKind.Double:
                pen.CompoundArray = new float[4] { 0.0f, 0.33333334f, 0.6666667f, 1f };
                break;
        }
        // Caps are attached last, after the dash and compound settings are already on the pen.
        ApplyArrowCaps(pen, style);
        return pen;
    }

    /// <summary>
    /// Sets caps for both ends. Offset chooses the start head, sized by Target and Effect. Origin
    /// chooses the end head, sized by Source and Mask. A head of None leaves that end plain.
    /// </summary>
    private static void ApplyArrowCaps(Pen pen, ShapeStyle3 style)
    {
        if (style.Offset() != ArrowHead.None)
            SetArrowCap(pen, style.Offset(), style.Target(), style.Effect(), true, style);
        if (style.Origin() != ArrowHead.None)
            SetArrowCap(pen, style.Origin(), style.Source(), style.Mask(), false, style);
    }

    /// <summary>
    /// Creates one custom cap and puts it on the pen's start or end, according to isStart. For
    /// borders of 1 or less, the width depends only on the head kind and the height on kind and
    /// length. For thicker borders, width and height are 3 or 5, taken from anchor and length
    /// whatever the kind. Example: a Triangle with Medium length on a 1-unit line gets 4 × 6; on a
    /// 2-unit line with Medium anchor and length it gets 3 × 3. GDI+ scales cap geometry by the pen
    /// width.
    /// </summary>
    private static void SetArrowCap(Pen pen, ArrowHead kind, Anchor width, ArrowShapeKind length, bool isStart, ShapeStyle3 style)
    {
        float capWidth = 0f;
        float capHeight = 0f;
        if (style.BorderWidth() <= 1f)
        {
            switch (kind)
            {
                case ArrowHead.Triangle:
                case ArrowHead.Stealth:
                case ArrowHead.Diamond:
                case ArrowHead.Oval:
                    capWidth = 4f;
                    break;
                case ArrowHead.Open:
                    capWidth = 8f;
                    break;
            }
            // Any length that is neither Short nor Medium uses the last table.
            if (length == ArrowShapeKind.Short)
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        capHeight = 4f;
                        break;
                    case ArrowHead.Open:
                        capHeight = 8f;
                        break;
                }
            }
            else if (length == ArrowShapeKind.Medium)
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                        capHeight = 6f;
                        break;
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        capHeight = 4f;
                        break;
                    case ArrowHead.Open:
                        capHeight = 10f;
                        break;
                }
            }
            else
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        capHeight = 6f;
                        break;
                    case ArrowHead.Open:
                        capHeight = 10f;
                        break;
                }
            }
        }
        else
        {
            // Narrow and Medium anchors both give 3 and anything else gives 5. Lengths map the
            // same way just below.
            if (width == Anchor.Narrow)
                capWidth = 3f;
            else if (width == Anchor.Medium)
                capWidth = 3f;
            else
                capWidth = 5f;
            if (length == ArrowShapeKind.Short)
                capHeight = 3f;
            else if (length == ArrowShapeKind.Medium)
                capHeight = 3f;
            else
                capHeight = 5f;
        }

        // Kinds with no case here, including None, leave the pen's caps unchanged.
        switch (kind)
        {
            case ArrowHead.Triangle:
                {
                    // AdjustableArrowCap takes width, then height, and draws a filled triangle by
                    // default.
                    AdjustableArrowCap cap = new AdjustableArrowCap(capWidth, capHeight);
                    if (isStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                    return;
                }
            case ArrowHead.Stealth:
                {
                    AdjustableArrowCap cap = new AdjustableArrowCap(capWidth, capHeight);
                    // MiddleInset moves the base of the triangle 0.9 units toward the tip, which
                    // gives the notched, swept-back head.
                    cap.MiddleInset = 0.9f;
                    if (isStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                    return;
                }
            case ArrowHead.Diamond:
                {
                    // The diamond is a fill path with points left, top, right and bottom of the
                    // line end. It is centred on the end point instead of sitting beyond it.
                    GraphicsPath path = new GraphicsPath();
                    PointF[] ap = new PointF[4] {
                        new PointF(-capWidth / 2f, 0f), new PointF(0f, -capHeight / 2f),
                        new PointF(capWidth / 2f, 0f), new PointF(0f, capHeight / 2f)
                    };
                    path.AddPolygon(ap);
                    CustomLineCap cap = new CustomLineCap(path, null);
                    if (isStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                    return;
                }
            case ArrowHead.Oval:
                {
                    // The oval is a capWidth × capHeight ellipse centred on the line end, used as
                    // a fill path.
                    GraphicsPath path = new GraphicsPath();
                    RectangleF rect = new RectangleF(-capWidth / 2f, -capHeight / 2f, capWidth, capHeight);
                    path.AddEllipse(rect);
                    CustomLineCap cap = new CustomLineCap(path, null);
                    if (isStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                    return;
                }
            case ArrowHead.Open:
                {
                    // The open head is enlarged by half a unit each way and built as a stroke
                    // path, so it is outlined and not filled. The path is two lines meeting at the
                    // origin from (±w/2, −h). Example: a thin, Short open head grows from 8 × 8 to
                    // 8.5 × 8.5.
                    capWidth += 0.5f;
                    capHeight += 0.5f;
                    GraphicsPath path = new GraphicsPath();
                    path.AddLine(new PointF(capWidth / 2f, -capHeight), new PointF(0f, 0f));
                    path.AddLine(new PointF(-capWidth / 2f, -capHeight), new PointF(0f, 0f));
                    CustomLineCap cap = new CustomLineCap(null, path);
                    // A flat base cap plus round joins and round stroke ends give the two arms
                    // soft tips where they meet and where they end.
                    cap.BaseCap = LineCap.Flat;
                    cap.StrokeJoin = LineJoin.Round;
                    cap.SetStrokeCaps(LineCap.Round, LineCap.Round);
                    if (isStart)
                        pen.CustomStartCap = cap;
                    else
                        pen.CustomEndCap = cap;
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Draws a shape's text. A shape with any items is drawn by RenderLayout, and the text,
    /// orientation, font, colour and alignment arguments are then not used. Otherwise, null or
    /// empty text draws nothing. Orientation maps to a rotation: Upward 90, Downward −90, anything
    /// else 0. Stacked also passes 0; DrawTextAtAngle detects stacking from the shape's own
    /// alignment, not from this argument.
    /// </summary>
    internal static void DrawTextInBounds(Canvas canvas, Shape shape, RectangleF bounds, string text, ValueKind7 orientation, Font font, Color color, ShapeStyleKind horizontal, ShapeStyleKind vertical)
    {
        int angle;
        if (shape.getItems().Count > 0)
        {
            RenderLayout(canvas, shape, bounds);
            return;
        }
        if (text == null)
            return;
        if (text == "")
            return;
        // The default label sits in the middle of the switch, but C# takes it only when no other
        // label matches, so its position has no effect.
        switch (orientation)
        {
            case ValueKind7.Upward:
                angle = 90;
                break;
            default:
                angle = 0;
                break;
            case ValueKind7.Stacked:
                angle = 0;
                break;
            case ValueKind7.Downward:
                angle = -90;
                break;
            case ValueKind7.Horizontal:
                angle = 0;
                break;
        }
        DrawTextAtAngle(canvas, shape, bounds, text, angle, font, color, horizontal, vertical);
    }

    /// <summary>
    /// Renders the shape's items through a TextLayout. The shape's layout theme, alignment style
    /// and start and end caps, mapped to string alignments, are copied into a TextFormat2. For
    /// Upward text, the width of bounds is first narrowed to the measured width of the shape's
    /// label. For Upward and Downward text, a rotation about the centre of bounds and a translation
    /// chosen by the alignment pair are multiplied into the canvas transform before Render.
    /// </summary>
    private static void RenderLayout(Canvas canvas, Shape shape, RectangleF bounds)
    {
        TextFormat2 format = new TextFormat2();
        format.Theme = shape.getLayout();
        format.HorizontalAlignment = ToStringAlignment(shape.getStartCap());
        format.Style = shape.getAlignment();
        format.VerticalAlignment = ToStringAlignment(shape.getEndCap());
        if (shape.getAlignment() == ValueKind7.Upward)
        {
            // The layout size of about 2.1 billion on each side is effectively unbounded, so the
            // label is measured without wrapping.
            SizeF labelSize = MeasureTextSize(canvas, shape.getLabel(), shape.getFont(), new SizeF(2.1474836e+09f, 2.1474836e+09f));
            bounds = new RectangleF(bounds.X, bounds.Y, labelSize.Width, bounds.Height);
        }
        TextLayout layout = new TextLayout(bounds, format, shape.getItems(), shape.getFont());
        ShapeStyleKind vertical = shape.getEndCap();
        ShapeStyleKind horizontal = shape.getStartCap();
        if (shape.getAlignment() == ValueKind7.Upward || shape.getAlignment() == ValueKind7.Downward)
        {
            // Upward rotates by −90 degrees and Downward by +90. The rotation pivots on the centre
            // of bounds, truncated to whole numbers.
            float angle = -90f;
            if (shape.getAlignment() == ValueKind7.Downward)
                angle = 90f;
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            Matrix matrix = new Matrix();
            matrix.RotateAt(angle, new PointF(center.X, center.Y));
            float shapeWidth = shape.getWidth();
            float shapeHeight = shape.getHeight();
            // Matrix.Translate prepends by default, so each offset below is applied in the text's
            // own axes before the rotation. The offsets are fixed formulas per vertical and
            // horizontal pair, built from bounds, the shape's width and height, and the centre. A
            // pair with no matching branch gets the rotation only. Example: Center/Center on a
            // shape 200 wide with centre X 150 translates by −(150 − 100) = −50 along y.
            if (vertical == ShapeStyleKind.Center)
            {
                if (horizontal == ShapeStyleKind.Center)
                    matrix.Translate(0f, -(center.X - shapeWidth / 2f));
                else if (horizontal == ShapeStyleKind.Left)
                    matrix.Translate(0f, -(center.X - bounds.Left));
                else if (horizontal == ShapeStyleKind.Right)
                    matrix.Translate(0f, -(center.X - shapeWidth + bounds.Left));
                else if (horizontal == ShapeStyleKind.Justify)
                    matrix.Translate(0f, -(center.X - bounds.Left));
            }
            else if (vertical == ShapeStyleKind.Top)
            {
                if (horizontal == ShapeStyleKind.Center)
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, bounds.Height / 2f - (center.X - shapeWidth / 2f) - 5f);
                else if (horizontal == ShapeStyleKind.Left)
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
                else if (horizontal == ShapeStyleKind.Right)
                {
                    // Right alignment at the Top flips the sign of the half-width term depending
                    // on whether the shape is wider than bounds.
                    if (shapeWidth > bounds.Width)
                        matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, shapeHeight / 2f + shapeWidth / 2f);
                    else
                        matrix.Translate(bounds.Height / 2f - bounds.Width / 2f, shapeHeight / 2f - shapeWidth / 2f);
                }
                else if (horizontal == ShapeStyleKind.Justify)
                    matrix.Translate(bounds.Height / 2f - bounds.Width / 4f, bounds.Height / 2f - center.X - 5f);
            }
            else if (vertical == ShapeStyleKind.Bottom)
            {
                if (horizontal == ShapeStyleKind.Left)
                {
                    // At the Bottom, each horizontal alignment has two formulas, chosen by whether
                    // bounds is wider than the shape.
                    if (bounds.Width > shapeWidth)
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + shapeWidth));
                    else
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
                else if (horizontal == ShapeStyleKind.Center)
                {
                    if (bounds.Width > shapeWidth)
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + shapeWidth / 2f - bounds.Left));
                    else
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f - (shapeWidth / 2f - bounds.Width / 2f) - bounds.Left));
                }
                else if (horizontal == ShapeStyleKind.Right)
                {
                    if (bounds.Width > shapeWidth)
                        matrix.Translate(-(bounds.Height / 2f - shapeWidth), -(bounds.Height / 2f + shapeWidth / 2f + bounds.Left));
                    else
                        matrix.Translate(-(bounds.Height / 2f - (shapeWidth - bounds.Width + 10f)), -(bounds.Height / 2f - shapeWidth / 2f - bounds.Left));
                }
                else if (horizontal == ShapeStyleKind.Justify)
                {
                    if (bounds.Width > shapeWidth)
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + shapeWidth));
                    else
                        matrix.Translate(-(bounds.Height / 2f - bounds.Width / 2f), -(bounds.Height / 2f + bounds.Width / 2f - bounds.Left));
                }
            }
            else if (vertical == ShapeStyleKind.Justify)
            {
                if (horizontal == ShapeStyleKind.Left)
                    matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
                else if (horizontal == ShapeStyleKind.Center)
                {
                    if (shapeWidth < bounds.Width)
                        matrix.Translate(center.X - bounds.Height / 2f, center.Y - shapeWidth / 2f);
                    else
                    {
                        // When the shape is at least as wide as bounds, a quarter of the
                        // difference is subtracted from x and added to y. Example: a shape 120
                        // wide and bounds 80 wide give num = 10.
                        float num = (shapeWidth - bounds.Width) / 4f;
                        matrix.Translate(center.X - bounds.Height / 2f - num, center.Y + num);
                    }
                }
                else if (horizontal == ShapeStyleKind.Right)
                {
                    if (shapeWidth < bounds.Width)
                        matrix.Translate(center.X - bounds.Height / 2f, bounds.Height / 2f - bounds.Width / 2f + shapeWidth / 2f);
                    else
                    {
                        // Here the whole difference between shape width and bounds width shifts x,
                        // and y moves by half the shape width.
                        float overflow = shapeWidth - bounds.Width;
                        matrix.Translate(center.X - bounds.Height / 2f - overflow, center.Y + shapeWidth / 2f);
                    }
                }
                else if (horizontal == ShapeStyleKind.Justify)
                    matrix.Translate(center.X - bounds.Height / 2f, center.Y - bounds.Width / 2f);
            }
            // The matrix is combined with the canvas's current transform and then disposed.
            canvas.MultiplyTransform(matrix);
            matrix.Dispose();
        }
        // Render draws using whatever transform is on the canvas at this point, so rotated layouts
        // come out turned.
        layout.Render(canvas);
    }

    /// <summary>
    /// Draws a plain string inside bounds at 0 degrees, at ±90 degrees, or at any other angle. The
    /// string is measured once with an effectively unbounded size. Alignment is set from the
    /// horizontal and vertical kinds, except for stacked shapes, where bounds is instead narrowed
    /// to a 12-unit column placed by those kinds. Each path disposes its StringFormat and brush
    /// before returning, and the rotated paths reset the canvas transform after drawing.
    /// </summary>
    private static void DrawTextAtAngle(Canvas canvas, Shape shape, RectangleF bounds, string text, int angle, Font font, Color color, ShapeStyleKind horizontal, ShapeStyleKind vertical)
    {
        StringFormat strFormat = new StringFormat(StringFormat.GenericTypographic);
        SizeF textSize = MeasureTextSize(canvas, text, font, new SizeF(2.1474836e+09f, 2.1474836e+09f));
        // Stacked text keeps the typographic format's default Near alignment; the column rectangle
        // decides where it goes.
        if (shape.getAlignment() != ValueKind7.Stacked)
        {
            strFormat.Alignment = ToStringAlignment(horizontal);
            strFormat.LineAlignment = ToStringAlignment(vertical);
        }
        else
        {
            // The estimated stack height counts each character plus one gap between neighbours, so
            // slots = 2n − 1, each as wide as the average character. Example: "ABC" measuring 30
            // wide gives 10 per character and 5 slots, so 50 units. Left alignment with vertical
            // Center then starts at bounds.Height/2 − 25. The length check guards against dividing
            // by zero.
            float columnWidth = 12f;
            int length = text.Length;
            int slots = length * 2 - 1;
            float textHeight = length == 0 ? 0 : textSize.Width / length * slots;
            if (vertical == ShapeStyleKind.Center)
            {
                if (horizontal == ShapeStyleKind.Center)
                    bounds = new RectangleF(bounds.X + bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Left)
                    bounds = new RectangleF(bounds.X, bounds.Height / 2f - textHeight / 2f, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Right)
                    bounds = new RectangleF(bounds.Width - columnWidth / 2f, bounds.Height / 2f - textHeight / 2f, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Justify)
                    bounds = new RectangleF(bounds.Width - columnWidth, bounds.Height / 2f - textHeight / 2f, columnWidth, bounds.Height);
            }
            else if (vertical == ShapeStyleKind.Top || vertical == ShapeStyleKind.Justify)
            {
                if (horizontal == ShapeStyleKind.Left)
                    bounds = new RectangleF(bounds.X, bounds.Y, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Center)
                    bounds = new RectangleF(bounds.Width / 2f - columnWidth / 2f, bounds.Y, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Right)
                    bounds = new RectangleF(bounds.X + bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Justify)
                    bounds = new RectangleF(bounds.Width - columnWidth, bounds.Y, columnWidth, bounds.Height);
            }
            else if (vertical == ShapeStyleKind.Bottom)
            {
                if (horizontal == ShapeStyleKind.Left)
                    bounds = new RectangleF(bounds.X, bounds.Height / 2f, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Center)
                    bounds = new RectangleF(bounds.Width / 2f - columnWidth / 2f, bounds.Height / 2f, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Right)
                    bounds = new RectangleF(bounds.Width - columnWidth / 2f, bounds.Height / 2f, columnWidth, bounds.Height);
                else if (horizontal == ShapeStyleKind.Justify)
                    bounds = new RectangleF(bounds.Width - columnWidth, bounds.Height / 2f, columnWidth, bounds.Height);
            }
        }
        // Only the size of the angle chooses the path. 0 draws directly, 90 of either sign uses
        // the swapped-rectangle path, and any other angle uses the centred, non-wrapping path.
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, strFormat);
            }
            strFormat.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            // For ±90 the canvas origin moves to the centre of bounds and rotates by −angle, so an
            // angle of 90 turns the text to read from bottom to top. Top and Bottom then slide the
            // text along its own x axis by bounds.Height − textWidth + 10, in opposite directions.
            Point center = new Point((int)(bounds.Left + bounds.Width / 2f), (int)(bounds.Top + bounds.Height / 2f));
            canvas.TranslateTransform(center.X, center.Y);
            canvas.RotateTransform(-angle);
            if (vertical == ShapeStyleKind.Bottom)
                canvas.TranslateTransform(-(bounds.Height - textSize.Width + 10f), 0f);
            else if (vertical == ShapeStyleKind.Top)
                canvas.TranslateTransform(bounds.Height - textSize.Width + 10f, 0f);
            // The drawing rectangle swaps width and height and is centred on the new origin, so
            // after rotation it covers the original box.
            bounds = new RectangleF(-(bounds.Height / 2f), -(bounds.Width / 2f), bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, strFormat);
            }
            canvas.ResetTransform();
            strFormat.Dispose();
            return;
        }
        // For other angles, the wrap width is the diagonal of bounds, the longest straight line
        // that fits inside the box. NoWrap keeps the string on one line. Example: a 30 × 40 box
        // gives a width of 50.
        double num2 = Math.Sqrt(Math.Pow(bounds.Width, 2.0) + Math.Pow(bounds.Height, 2.0));
        strFormat.FormatFlags = StringFormatFlags.NoWrap;
        SizeF rotatedSize = canvas.MeasureString(text, font, (int)num2, strFormat);
        canvas.TranslateTransform(bounds.Left + bounds.Width / 2f, bounds.Top + bounds.Height / 2f);
        canvas.RotateTransform(-angle);
        // The measured rectangle is centred on the translated origin, so the text turns about the
        // centre of bounds.
        RectangleF target = new RectangleF(-rotatedSize.Width / 2f, -rotatedSize.Height / 2f, rotatedSize.Width, rotatedSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            canvas.DrawString(text, font, textBrush, target, strFormat);
        }
        canvas.ResetTransform();
        strFormat.Dispose();
    }

    /// <summary>
    /// Maps alignment kinds to StringAlignment: Left and Top to Near, Right and Bottom to Far,
    /// Center to Center. Justify and any other value fall back to Near.
    /// </summary>
    public static StringAlignment ToStringAlignment(ShapeStyleKind kind)
    {
        switch (kind)
        {
            case ShapeStyleKind.Center:
                return StringAlignment.Center;
            case ShapeStyleKind.Left:
            case ShapeStyleKind.Top:
                return StringAlignment.Near;
            case ShapeStyleKind.Bottom:
            case ShapeStyleKind.Right:
                return StringAlignment.Far;
            default:
                return StringAlignment.Near;
        }
    }

    internal static int CeilToInt(double value)
    {
        return (int)System.Math.Ceiling(value);
    }

    internal static int FloorToInt(double value)
    {
        return (int)System.Math.Floor(value);
    }

    /// <summary>
    /// Adds 0.5 and truncates toward zero. This rounds halves up for non-negative values, so 2.5
    /// gives 3 and 2.4 gives 2. Negative values move toward zero instead: −1.7 becomes −1.2, stored
    /// as −1.
    /// </summary>
    internal static int RoundToInt(double value)
    {
        return (int)(value + 0.5);
    }

    /// <summary>
    /// Returns the drawn width and height of text, with trailing spaces counted. Null or empty text
    /// gives width 0 and one line height. Text the regex matches, either whole or in its last
    /// character, is measured between two copies of a padding string, and twice the padding width
    /// is subtracted. Other text is measured typographically; its right edge is then found by
    /// drawing into a small white bitmap and scanning columns for dark pixels, which trims blank
    /// columns from the width.
    /// </summary>
    public static SizeF MeasureTextSize(Canvas canvas, string text, Font font, SizeF layoutSize)
    {
        // The line height, rounded up, is the unit for later tests: a measured height above 1.5
        // lines counts as multi-line.
        int lineHeight = CeilToInt(canvas.Context().GetFontHeight(font));
        if (text == null)
            return new SizeF(0f, lineHeight);
        if (text.Length == 0)
            return new SizeF(0f, lineHeight);
        Regex regex = new Regex(spr6787.vsg(217318));
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF measured = canvas.MeasureString(text, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // Multi-line results are returned as measured, with no padding correction.
            if (measured.Height > lineHeight * 1.5f)
                return measured;
            string padding = spr6787.vsg(217318);
            string paddedText = string.Concat(padding, text, padding);
            SizeF maxSize = new SizeF(2.1474836e+09f, 2.1474836e+09f);
            // Both measurements call this method again with an unbounded size, and the difference
            // gives the width of the text alone.
            SizeF paddingSize = MeasureTextSize(canvas, padding, font, maxSize);
            SizeF paddedSize = MeasureTextSize(canvas, paddedText, font, maxSize);
            float measuredWidth;
            // If removing the padding leaves no positive width, a fifth of the line height is
            // used. Example: a line height of 15 gives a width of 3.
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
                measuredWidth = paddedSize.Width - 2f * paddingSize.Width;
            else
                measuredWidth = lineHeight / 5f;
            return new SizeF(measuredWidth, measured.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF size = canvas.MeasureString(text, font, layoutSize, format);
        bool appended = false;
        // Single-line text gets the suffix appended, and the layout width grows by one line height
        // before remeasuring. appended tells the scan below which method to use.
        if (size.Height < lineHeight * 1.5f)
        {
            text += spr6787.vsg(217318);
            layoutSize.Width += lineHeight;
            size = canvas.MeasureString(text, font, layoutSize, format);
            appended = true;
        }
        // A height that rounds to zero, or a width under one unit, is returned without scanning,
        // so no bitmap is created for it.
        int height = CeilToInt(size.Height);
        if (height < 1)
            return size;
        if (size.Width < 1f)
            return size;
        // The bitmap covers only the rightmost tenth of the text, at least 10 pixels wide, so only
        // the last glyphs are examined.
        int sampleWidth = (int)(size.Width * 0.1);
        if (sampleWidth < 10)
            sampleWidth = 10;
        Bitmap bitmap = new Bitmap(sampleWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        float width = CeilToInt(size.Width);
        // The text is drawn with its right edge on the bitmap's right edge, at x = sampleWidth −
        // width. With the suffix, only the row at lineHeight / 2 is scanned, from the right. Width
        // drops by one for each column checked, including the first dark one. Example: width 100
        // with a dark pixel in the third column from the right gives 97.
        if (appended)
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, sampleWidth - width, 0f, format);
            for (int column = sampleWidth - 1; column >= 0; column--)
            {
                width--;
                if (bitmap.GetPixel(column, lineHeight / 2).R != 255)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            RectangleF area = new RectangleF(sampleWidth - width, 0f, width, height);
            graphics.DrawString(text, font, Brushes.Black, area, format);
            // Without the suffix, every row of each column is scanned. Width drops for each blank
            // column and gets one back when a column has ink, so it ends at the rightmost inked
            // column. Example: width 100 with ink two columns from the right gives 99. If no ink
            // is found at all, the width ends sampleWidth lower.
            for (int column = sampleWidth - 1; column >= 0; column--)
            {
                width--;
                bool found = false;
                for (int row = 0; row < height; row++)
                {
                    if (bitmap.GetPixel(column, row).R != 255)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    width++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        graphics.Dispose();
        return new SizeF(width, height);
    }

    /// <summary>
    /// Font size divided by 4, in the font's own unit.
    /// </summary>
    internal static float GetFontScale(Font font)
    {
        return font.Size / 4f;
    }

    /// <summary>
    /// Computes the bounding rectangle of a straight line drawn corner to corner across the shape's
    /// box, including the stroke and any arrowheads. It starts from the four corners; when IsActive
    /// is set, those corners alone decide the result. Otherwise, for each end it finds the arrow
    /// tip along the diagonal and adds two points half the arrow width apart, on a line at right
    /// angles to the diagonal. Diamond and oval heads also add a point beyond the corner.
    /// shape.level chooses the starting corner.
    /// </summary>
    internal static RectangleF CalculateTextBounds(Shape shape)
    {
        ShapeStyle3 style = shape.getHandleStyle();
        RectangleF bounds = shape.getBoundsRect();
        ArrayList points = new ArrayList();
        points.Add(new PointF(shape.getX(), shape.getY()));
        points.Add(new PointF(shape.getX(), bounds.Bottom));
        points.Add(new PointF(bounds.Right, shape.getY()));
        points.Add(new PointF(bounds.Right, bounds.Bottom));
        if (style.IsActive())
            return GetBoundingRect(ToPointArray(points));

        // Start arrow size is measured in line widths. Effect sets the length to 2, 3 or 5 widths,
        // Target sets the width the same way, and open heads add 2 widths to both. Example: Long,
        // Wide and Open on a 2-unit line give length 14 and width 14.
        float lineWidth = style.BorderWidth();
        float startWidth = 0f;
        float startLength = 0f;
        switch (style.Effect())
        {
            case ArrowShapeKind.Short:
                startLength = 2f * lineWidth;
                break;
            case ArrowShapeKind.Medium:
                startLength = 3f * lineWidth;
                break;
            case ArrowShapeKind.Long:
                startLength = 5f * lineWidth;
                break;
        }
        switch (style.Target())
        {
            case Anchor.Narrow:
                startWidth = 2f * lineWidth;
                break;
            case Anchor.Medium:
                startWidth = 3f * lineWidth;
                break;
            case Anchor.Wide:
                startWidth = 5f * lineWidth;
                break;
        }
        if (style.Offset() == ArrowHead.Open)
        {
            startWidth += 2f * lineWidth;
            startLength += 2f * lineWidth;
        }
        // The arrow length is projected onto x and y along the diagonal: offsetX = width × length
        // / diagonal. Example: a 30 × 40 shape with length 10 has diagonal 50 and offsets 6 and 8.
        // Only Triangle, Stealth and Open move the tip. A zero-size shape has diagonal 0, which
        // gives NaN offsets for those heads.
        double diagonal = Math.Sqrt(Math.Pow(shape.getWidth(), 2d) + Math.Pow(shape.getHeight(), 2d));
        double offsetX = 0d;
        double offsetY = 0d;
        switch (style.Offset())
        {
            case ArrowHead.Triangle:
            case ArrowHead.Stealth:
            case ArrowHead.Open:
                offsetX = shape.getWidth() * startLength / diagonal;
                offsetY = shape.getHeight() * startLength / diagonal;
                break;
        }
        // Levels 1 and 2 start at the left edge and levels 1 and 4 at the top edge; the tip moves
        // inward from that corner.
        double tipX;
        if (shape.level == 1 || shape.level == 2)
            tipX = shape.getX() + offsetX;
        else
            tipX = bounds.Right - offsetX;
        double tipY;
        if (shape.level == 1 || shape.level == 4)
            tipY = shape.getY() + offsetY;
        else
            tipY = bounds.Bottom - offsetY;
        double startX, startY, endX, endY;
        // Level 1 runs top-left to bottom-right, 2 bottom-left to top-right, 3 bottom-right to
        // top-left, and 4 top-right to bottom-left. Any other level is treated as 1.
        switch (shape.level)
        {
            case 1:
                startX = bounds.X;
                startY = bounds.Y;
                endX = bounds.Right;
                endY = bounds.Bottom;
                break;
            case 2:
                startX = bounds.X;
                startY = bounds.Bottom;
                endX = bounds.Right;
                endY = bounds.Y;
                break;
            case 3:
                startX = bounds.Right;
                startY = bounds.Bottom;
                endX = bounds.X;
                endY = bounds.Y;
                break;
            case 4:
                startX = bounds.Right;
                startY = bounds.Y;
                endX = bounds.X;
                endY = bounds.Bottom;
                break;
            default:
                startX = bounds.X;
                startY = bounds.Y;
                endX = bounds.Right;
                endY = bounds.Bottom;
                break;
        }
        PointF[] startPoints;
        // With no start head, the two side points are taken at the corner itself, one line width
        // apart, to cover the thickness of the stroke.
        if (style.Offset() == ArrowHead.None)
            startPoints = GetPerpendicularPoints(startX, startY, startX, startY, lineWidth, endX, endY);
        else
            startPoints = GetPerpendicularPoints(startX, startY, tipX, tipY, startWidth, endX, endY);
        points.AddRange(startPoints);
        // Diamond and oval heads are centred on the end point, so they reach half their length
        // beyond the corner, and that outer point is added. Example: length 6 on a 30 × 40 shape
        // moves the point 1.8 and 2.4 outward.
        if (style.Offset() == ArrowHead.Diamond || style.Offset() == ArrowHead.Oval)
        {
            double half = startLength / 2f;
            offsetX = shape.getWidth() * half / diagonal;
            offsetY = shape.getHeight() * half / diagonal;
            double cornerX;
            if (shape.level == 1 || shape.level == 2)
                cornerX = shape.getX() - offsetX;
            else
                cornerX = bounds.Right + offsetX;
            double cornerY;
            if (shape.level == 1 || shape.level == 4)
                cornerY = shape.getY() - offsetY;
            else
                cornerY = bounds.Bottom + offsetY;
            points.Add(new PointF((float)cornerX, (float)cornerY));
        }

        // The end side repeats the start calculation using Mask, Source and Origin, with the
        // corners swapped: levels 3 and 4 end on the left, and levels 3 and 2 end on the top.
        float endWidth = 0f;
        float endLength = 0f;
        switch (style.Mask())
        {
            case ArrowShapeKind.Short:
                endLength = 2f * lineWidth;
                break;
            case ArrowShapeKind.Medium:
                endLength = 3f * lineWidth;
                break;
            case ArrowShapeKind.Long:
                endLength = 5f * lineWidth;
                break;
        }
        switch (style.Source())
        {
            case Anchor.Narrow:
                endWidth = 2f * lineWidth;
                break;
            case Anchor.Medium:
                endWidth = 3f * lineWidth;
                break;
            case Anchor.Wide:
                endWidth = 5f * lineWidth;
                break;
        }
        if (style.Origin() == ArrowHead.Open)
        {
            endWidth += 2f * lineWidth;
            endLength += 2f * lineWidth;
        }
        // This is the same diagonal as above, computed again for the end side.
        double endDiagonal = Math.Sqrt(Math.Pow(shape.getWidth(), 2d) + Math.Pow(shape.getHeight(), 2d));
        double endOffsetX = 0d;
        double endOffsetY = 0d;
        switch (style.Origin())
        {
            case ArrowHead.Triangle:
            case ArrowHead.Stealth:
            case ArrowHead.Open:
                endOffsetX = shape.getWidth() * endLength / endDiagonal;
                endOffsetY = shape.getHeight() * endLength / endDiagonal;
                break;
        }
        double endTipX;
        if (shape.level == 3 || shape.level == 4)
            endTipX = shape.getX() + endOffsetX;
        else
            endTipX = bounds.Right - endOffsetX;
        double endTipY;
        if (shape.level == 3 || shape.level == 2)
            endTipY = shape.getY() + endOffsetY;
        else
            endTipY = bounds.Bottom - endOffsetY;
        double lineEndX, lineEndY, lineStartX, lineStartY;
        switch (shape.level)
        {
            case 1:
                lineEndX = bounds.Right;
                lineEndY = bounds.Bottom;
                lineStartX = shape.getX();
                lineStartY = shape.getY();
                break;
            case 2:
                lineEndX = bounds.Right;
                lineEndY = shape.getY();
                lineStartX = shape.getX();
                lineStartY = bounds.Bottom;
                break;
            case 3:
                lineEndX = shape.getX();
                lineEndY = shape.getY();
                lineStartX = bounds.Right;
                lineStartY = bounds.Bottom;
                break;
            case 4:
                lineEndX = shape.getX();
                lineEndY = bounds.Bottom;
                lineStartX = bounds.Right;
                lineStartY = shape.getY();
                break;
            default:
                lineEndX = shape.getX();
                lineEndY = shape.getY();
                lineStartX = bounds.Right;
                lineStartY = bounds.Bottom;
                break;
        }
        PointF[] endPoints;
        if (style.Origin() == ArrowHead.None)
            endPoints = GetPerpendicularPoints(lineEndX, lineEndY, lineEndX, lineEndY, lineWidth, lineStartX, lineStartY);
        else
            endPoints = GetPerpendicularPoints(lineEndX, lineEndY, endTipX, endTipY, endWidth, lineStartX, lineStartY);
        points.AddRange(endPoints);
        if (style.Origin() == ArrowHead.Diamond || style.Origin() == ArrowHead.Oval)
        {
            double half = endLength / 2f;
            endOffsetX = shape.getWidth() * half / endDiagonal;
            endOffsetY = shape.getHeight() * half / endDiagonal;
            double cornerX;
            if (shape.level == 3 || shape.level == 4)
                cornerX = shape.getX() - endOffsetX;
            else
                cornerX = bounds.Right + endOffsetX;
            double cornerY;
            if (shape.level == 3 || shape.level == 2)
                cornerY = shape.getY() - endOffsetY;
            else
                cornerY = bounds.Bottom + endOffsetY;
            points.Add(new PointF((float)cornerX, (float)cornerY));
            // An oval end head also adds four points around the line end: half its length to the
            // left and right, and half its width above and below.
            if (style.Origin() == ArrowHead.Oval)
            {
                points.Add(new PointF((float)(lineEndX - endLength / 2f), (float)lineEndY));
                points.Add(new PointF((float)(lineEndX + endLength / 2f), (float)lineEndY));
                points.Add(new PointF((float)lineEndX, (float)(lineEndY - endWidth / 2f)));
                points.Add(new PointF((float)lineEndX, (float)(lineEndY + endWidth / 2f)));
            }
        }
        return GetBoundingRect(ToPointArray(points));
    }

    /// <summary>
    /// Returns the two points at distance width/2 from (centerX, centerY) on the line through that
    /// centre at right angles to the segment from (endX, endY) to (otherX, otherY). Horizontal and
    /// vertical segments are handled directly, so a zero or infinite slope never occurs. Otherwise
    /// the normal line y = normal·x + intercept is intersected with a circle of radius width/2
    /// around the centre by solving a quadratic.
    /// </summary>
    private static PointF[] GetPerpendicularPoints(double endX, double endY, double centerX, double centerY, double width, double otherX, double otherY)
    {
        if (otherY == endY)
        {
            return new PointF[2] {
                new PointF((float)centerX, (float)(centerY - width / 2d)),
                new PointF((float)centerX, (float)(centerY + width / 2d))
            };
        }
        if (otherX == endX)
        {
            return new PointF[2] {
                new PointF((float)(centerX - width / 2d), (float)centerY),
                new PointF((float)(centerX + width / 2d), (float)centerY)
            };
        }
        // Example: segment (0,0)→(4,4), centre (0,0), width 2. The slope is 1 and the normal −1,
        // so A = 2, B = 0, C = −1, giving the points (−0.707, 0.707) and (0.707, −0.707).
        double slope = (otherY - endY) / (otherX - endX);
        double normal = -1d / slope;
        double intercept = centerY - normal * centerX;
        double quadA = 1d + normal * normal;
        double quadB = 2d * normal * intercept - 2d * centerX - 2d * centerY * normal;
        double quadC = centerX * centerX + centerY * centerY + intercept * intercept - width / 2d * width / 2d - 2d * centerY * intercept;
        double x1 = (-quadB - Math.Sqrt(quadB * quadB - 4d * quadA * quadC)) / (2d * quadA);
        double x2 = (-quadB + Math.Sqrt(quadB * quadB - 4d * quadA * quadC)) / (2d * quadA);
        double y1 = normal * x1 + intercept;
        double y2 = normal * x2 + intercept;
        return new PointF[2] {
            new PointF((float)x1, (float)y1),
            new PointF((float)x2, (float)y2)
        };
    }

    /// <summary>
    /// Builds the smallest whole-number rectangle around the points. The first point seeds the
    /// extremes. Left and top are truncated toward zero, and width and height are rounded up from
    /// them, with a minimum of 1 each. Example: (1.5, 2.2) and (4.1, 3) give left 1, top 2, width
    /// ceil(3.1) = 4 and height 1. An empty array gives (0, 0, 1, 1).
    /// </summary>
    internal static RectangleF GetBoundingRect(PointF[] points)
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
            PointF point = points[index];
            // Points after the first are skipped when they equal PointF.Empty, which is (0, 0). A
            // first point at the origin still counts.
            if (point == PointF.Empty)
                continue;
            if (point.X < minX)
                minX = point.X;
            if (point.X > maxX)
                maxX = point.X;
            if (point.Y < minY)
                minY = point.Y;
            if (point.Y > maxY)
                maxY = point.Y;
        }
        // Truncation toward zero turns a negative minimum such as −1.5 into −1.
        float left = (int)minX;
        float top = (int)minY;
        float width = (int)Math.Ceiling(maxX - left);
        if (width == 0f)
            width = 1f;
        float height = (int)Math.Ceiling(maxY - top);
        if (height == 0f)
            height = 1f;
        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Removes null entries from the caller's list in place, then unboxes the rest into an array.
    /// An element that is not a PointF makes the cast throw InvalidCastException.
    /// </summary>
    internal static PointF[] ToPointArray(ArrayList list)
    {
        for (int index = 0; index < list.Count; index++)
        {
            if (list[index] == null)
            {
                list.RemoveAt(index);
                // Stepping the index back makes sure the element that moved into this slot is
                // checked too.
                index--;
            }
        }
        PointF[] result = new PointF[list.Count];
        for (int index = 0; index < list.Count; index++)
            result[index] = (PointF)list[index];
        return result;
    }

    /// <summary>
    /// Sets shape.anchor and shape.pivot to the start and end points of a line across the shape's
    /// bounds. If the style IsActive, both are left unchanged. Each point sits half a stroke in
    /// from its corner or, when that end has an arrowhead, is inset along the diagonal by the
    /// head's size.
    /// </summary>
    internal static void UpdateConnectionPoints(Shape shape)
    {
        ShapeStyle3 style = shape.getHandleStyle();
        if (style.IsActive())
            return;
        float lineWidth = style.BorderWidth();
        RectangleF bounds = shape.GetBounds();
        // The half-stroke shift is split by the diagonal's angle θ = atan(h/w): shiftX = lw/2·sin
        // θ and shiftY = lw/2·cos θ. Example: a 40 × 30 box with a 2-unit line gives θ ≈ 36.87°,
        // so the shifts are 0.6 and 0.8. A zero width gives atan(∞) = 90°, which puts the whole
        // shift in x.
        double angle = Math.Atan(bounds.Height / bounds.Width);
        double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2d) + Math.Pow(bounds.Height, 2d));
        double shiftX = lineWidth / 2f * Math.Sin(angle);
        double shiftY = lineWidth / 2f * Math.Cos(angle);

        // An arrowhead insets the point by one line width, or by √2 widths for an oval, projected
        // onto x and y along the diagonal.
        double startInset = 0d;
        switch (style.Offset())
        {
            case ArrowHead.Triangle:
            case ArrowHead.Stealth:
            case ArrowHead.Diamond:
            case ArrowHead.Open:
                startInset = lineWidth;
                break;
            case ArrowHead.Oval:
                startInset = Math.Sqrt(2d) * lineWidth;
                break;
        }
        double startInsetX = bounds.Width * startInset / diagonal;
        double startInsetY = bounds.Height * startInset / diagonal;
        double lineStartX, startX;
        // The start corner follows the same rule as CalculateTextBounds: levels 1 and 2 on the
        // left, levels 1 and 4 on the top, with the point moved inward from there.
        if (shape.level == 1 || shape.level == 2)
        {
            lineStartX = bounds.X + shiftX;
            startX = bounds.X + startInsetX;
        }
        else
        {
            lineStartX = bounds.Right - shiftX;
            startX = bounds.Right - startInsetX;
        }
        double lineStartY, startY;
        if (shape.level == 1 || shape.level == 4)
        {
            lineStartY = bounds.Y + shiftY;
            startY = bounds.Y + startInsetY;
        }
        else
        {
            lineStartY = bounds.Bottom - shiftY;
            startY = bounds.Bottom - startInsetY;
        }
        // With a start head, the anchor is the arrow-inset point; without one, it is the
        // half-stroke point.
        if (style.Offset() != ArrowHead.None)
            shape.anchor = new PointF((float)startX, (float)startY);
        else
            shape.anchor = new PointF((float)lineStartX, (float)lineStartY);

        double endInset = 0d;
        switch (style.Origin())
        {
            case ArrowHead.Triangle:
            case ArrowHead.Stealth:
            case ArrowHead.Diamond:
            case ArrowHead.Open:
                endInset = lineWidth;
                break;
            case ArrowHead.Oval:
                endInset = Math.Sqrt(2d) * lineWidth;
                break;
        }
        double endInsetX = bounds.Width * endInset / diagonal;
        double endInsetY = bounds.Height * endInset / diagonal;
        double lineEndX, endX;
        // The end uses the opposite corner: levels 3 and 4 on the left, levels 3 and 2 on the top.
        if (shape.level == 3 || shape.level == 4)
        {
            lineEndX = bounds.X + shiftX;
            endX = bounds.X + endInsetX;
        }
        else
        {
            lineEndX = bounds.Right - shiftX;
            endX = bounds.Right - endInsetX;
        }
        double lineEndY, endY;
        if (shape.level == 3 || shape.level == 2)
        {
            lineEndY = bounds.Y + shiftY;
            endY = bounds.Y + endInsetY;
        }
        else
        {
            lineEndY = bounds.Bottom - shiftY;
            endY = bounds.Bottom - endInsetY;
        }
        // pivot is chosen the same way, using the end head from Origin.
        if (style.Origin() != ArrowHead.None)
            shape.pivot = new PointF((float)endX, (float)endY);
        else
            shape.pivot = new PointF((float)lineEndX, (float)lineEndY);
    }

    /// <summary>
    /// Builds a rectangle at the shape's position that covers both the shape and a label placed by
    /// two adjustment values. Codes 327 and 328 in the canvas adjustment list replace the x and y
    /// defaults. Each value is divided by 21600, multiplied by the shape's width or height, and
    /// made positive. With no adjustments, the factors 0.051435184 and 1.2056018 are the same
    /// defaults divided by 21600.
    /// </summary>
    internal static RectangleF GetLabelRectangle(Shape shape)
    {
        float labelWidth = 0f;
        float labelHeight = 0f;
        float adjustX = 1111f;
        float adjustY = 26041f;
        ArrayList adjustments = shape.canvas.adjustments;
        if (adjustments.Count > 0)
        {
            // foreach casts every element to PathToken, so any other element type throws
            // InvalidCastException. A later token with the same code overwrites an earlier one.
            // Example: a value of 10800 for code 327 on a shape 200 wide gives labelWidth 100.
            foreach (PathToken token in adjustments)
            {
                if (token.Code == 327)
                    adjustX = Convert.ToSingle(token.Value);
                if (token.Code == 328)
                    adjustY = Convert.ToSingle(token.Value);
            }
            labelWidth = Math.Abs(shape.getWidth() * (adjustX / 21600f));
            labelHeight = Math.Abs(shape.getHeight() * (adjustY / 21600f));
        }
        else
        {
            adjustX = 1111f;
            adjustY = 26041f;
            labelWidth = Math.Abs(shape.getWidth() * 0.051435184f);
            labelHeight = Math.Abs(shape.getHeight() * 1.2056018f);
        }
        RectangleF bounds = shape.getBoundsRect();
        RectangleF result = default(RectangleF);
        // The signs of the raw adjustments choose how sizes combine. If both are positive, each
        // side takes the larger of label and shape. Negative x with positive y adds label width
        // plus 1 to the shape width. If both are negative, both sides add. Any other pair,
        // including a zero, puts the label height plus 1 under the shape and keeps the wider
        // width.
        if (adjustX > 0f && adjustY > 0f)
        {
            // A label size exactly equal to the shape's matches none of these four tests, so the
            // result stays the empty default until the inflation below.
            if (labelWidth > shape.getWidth() && labelHeight > shape.getHeight())
                result = new RectangleF(shape.getX(), shape.getY(), labelWidth, labelHeight);
            else if (labelWidth > shape.getWidth() && labelHeight < shape.getHeight())
                result = new RectangleF(shape.getX(), shape.getY(), labelWidth, bounds.Height);
            else if (labelWidth < shape.getWidth() && labelHeight > shape.getHeight())
                result = new RectangleF(shape.getX(), shape.getY(), bounds.Width, labelHeight);
            else if (labelWidth < shape.getWidth() && labelHeight < shape.getHeight())
                result = new RectangleF(shape.getX(), shape.getY(), bounds.Width, bounds.Height);
        }
        else if (adjustX < 0f && adjustY > 0f)
        {
            if (labelHeight > shape.getHeight())
                result = new RectangleF(shape.getX(), shape.getY(), labelWidth + bounds.Width + 1f, labelHeight);
            else
                result = new RectangleF(shape.getX(), shape.getY(), labelWidth + bounds.Width + 1f, bounds.Height);
        }
        else if (adjustX < 0f && adjustY < 0f)
            result = new RectangleF(shape.getX(), shape.getY(), labelWidth + bounds.Width + 1f, labelHeight + bounds.Height);
        else if (labelWidth > shape.getWidth())
            result = new RectangleF(shape.getX(), shape.getY(), labelWidth, labelHeight + bounds.Height + 1f);
        else
            result = new RectangleF(shape.getX(), shape.getY(), bounds.Width, labelHeight + bounds.Height + 1f);
        // Inflate adds the border width on every side, so width and height each grow by twice that
        // width.
        result.Inflate(shape.getHandleStyle().BorderWidth(), shape.getHandleStyle().BorderWidth());
        return result;
    }

    internal static RectangleF GetDataLabelBounds(Shape shape)
    {
        RectangleF result = default(RectangleF);
        bool hasStartArrow = false;
        bool hasEndArrow = false;
        ArrowHead kind = ArrowHead.Triangle;
        if (shape.getHandleStyle().Offset() != ArrowHead.None)
        {
            kind = shape.getHandleStyle().Offset();
            hasStartArrow = true;
        }
        if (shape.getHandleStyle().Origin() != ArrowHead.None)
        {
            kind = shape.getHandleStyle().Origin();
            hasEndArrow = true;
        }
        float lineWidth = shape.getHandleStyle().BorderWidth();
        if (!(lineWidth <= 1f))
            return result;
        RectangleF bounds = shape.getBoundsRect();
        float x = shape.getX();
        float y = shape.getY();
        switch (kind)
        {
            case ArrowHead.Stealth:
                if (bounds.Height <= lineWidth)
                    result = new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                else if (bounds.Width <= lineWidth)
                    result = new RectangleF(x, y, 9f * lineWidth, bounds.Height);
                else if (shape.getWidth() > shape.getHeight())
                    result = new RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * lineWidth));
                else if (shape.getWidth() < shape.getHeight())
                    result = new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
                else
                    result = new RectangleF(x, y, bounds.Width, bounds.Height);
                break;
            case ArrowHead.Diamond:
                if (bounds.Height <= lineWidth)
                {
                    float capSize = 12f * lineWidth;
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, bounds.Width + lineWidth * 5f * 2f, capSize);
                    else
                        result = new RectangleF(x, y, bounds.Width + lineWidth * 5f, capSize);
                }
                else if (bounds.Width <= lineWidth)
                {
                    float capSize = 12f * lineWidth;
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, capSize, bounds.Height + 5f * lineWidth * 2f);
                    else
                        result = new RectangleF(x, y, capSize, bounds.Height + 5f * lineWidth);
                }
                else
                    result = new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height + 2f * (4f * lineWidth));
                break;
            case ArrowHead.Oval:
                if (bounds.Height <= lineWidth)
                {
                    float capSize = 12f * lineWidth;
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, bounds.Width + lineWidth * 5f * 2f, capSize);
                    else
                        result = new RectangleF(x, y, bounds.Width + lineWidth * 5f, capSize);
                }
                else if (bounds.Width <= lineWidth)
                {
                    float capSize = 12f * lineWidth;
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, capSize, bounds.Height + 5f * lineWidth * 2f);
                    else
                        result = new RectangleF(x, y, capSize, bounds.Height + 5f * lineWidth);
                }
                else
                    result = new RectangleF(x, y, bounds.Width + 2f * (5f * lineWidth), bounds.Height + 2f * (5f * lineWidth));
                break;
            // For a box wider than tall, open heads add a fixed 10 to the width and 2 plus 8 line
            // widths to the height.
            case ArrowHead.Open:
                if (bounds.Height <= lineWidth)
                    result = new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 12f * lineWidth);
                else if (bounds.Width <= lineWidth)
                    result = new RectangleF(x, y, 12f * lineWidth, bounds.Height + lineWidth / 2f + 1f);
                else if (shape.getWidth() > shape.getHeight())
                    result = new RectangleF(x, y, bounds.Width + 10f, bounds.Height + 2f + 2f * (4f * lineWidth));
                else if (shape.getWidth() < shape.getHeight())
                    result = new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
                else
                    result = new RectangleF(x, y, bounds.Width, bounds.Height);
                break;
            // Triangle, which is also used when no head is set, adds 4 widths across the line per
            // head, doubled when both ends have one. A square box keeps the shape's own size.
            case ArrowHead.Triangle:
            default:
                if (bounds.Height <= lineWidth)
                    result = new RectangleF(x, y, bounds.Width + lineWidth / 2f + 1f, 9f * lineWidth);
                else if (bounds.Width <= lineWidth)
                    result = new RectangleF(x, y, 9f * lineWidth, bounds.Height);
                else if (shape.getWidth() > shape.getHeight())
                {
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, bounds.Width, bounds.Height + 2f * (4f * lineWidth));
                    else
                        result = new RectangleF(x, y, bounds.Width, bounds.Height + 4f * lineWidth);
                }
                else if (shape.getWidth() < shape.getHeight())
                {
                    if (hasStartArrow && hasEndArrow)
                        result = new RectangleF(x, y, bounds.Width + 2f * (4f * lineWidth), bounds.Height);
                    else
                        result = new RectangleF(x, y, bounds.Width + 4f * lineWidth, bounds.Height);
                }
                else
                    result = new RectangleF(x, y, bounds.Width, bounds.Height);
                break;
        }
        return result;
    }

    /// <summary>
    /// Widens the shape's rectangle for a line with arrowheads and an offset. The offset comes from
    /// the first adjustment, but only when its code is 327; it equals (value − 10800) / 21600 of
    /// the larger side, so a value of 10800 means no offset. For a shape wider than tall, the
    /// height grows by the line width and head sizes, and the width grows only when the offset
    /// reaches past half the width. A tall shape does the reverse.
    /// </summary>
    internal static RectangleF GetLegendBounds(Shape shape)
    {
        float startHeight = 0f;
        float arrowWidth = 0f;
        float endHeight = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset = 0f;
        float lineWidth = 0f;
        float borderWidth = 0f;
        if (shape.canvas.adjustments.Count > 0 && ((PathToken)shape.canvas.adjustments[0]).Code == 327)
        {
            float size = shape.getWidth() > shape.getHeight() ? shape.getWidth() : shape.getHeight();
            // Example: a 200 × 50 shape with value 21600 gets offset 100. That is not beyond 100,
            // so no width is added.
            offset = size * (Convert.ToSingle(((PathToken)shape.canvas.adjustments[0]).Value) - 10800f) / 21600f;
        }
        ShapeStyle3 style = shape.getHandleStyle();
        // Head heights come back from GetArrowSize through ref, and both calls write the same
        // arrowWidth variable.
        if (style.Offset() != ArrowHead.None)
            GetArrowSize(style.Offset(), style.Target(), style.Effect(), style, ref arrowWidth, ref startHeight);
        if (style.Origin() != ArrowHead.None)
            GetArrowSize(style.Origin(), style.Source(), style.Mask(), style, ref arrowWidth, ref endHeight);
        if (shape.getWidth() > shape.getHeight())
        {
            lineWidth = style.BorderWidth();
            // If the shape is lower than either head, the height grows by the line width plus
            // twice the taller head. Otherwise it grows by the line width, both heads and 1.
            // Example: a 200 × 3 shape with 6-unit heads on a 1-unit line gets 13 more.
            if (shape.getHeight() < startHeight || shape.getHeight() < endHeight)
                extraHeight = extraHeight + (lineWidth + 2f * (startHeight > endHeight ? startHeight : endHeight));
            else
                extraHeight += lineWidth + startHeight + endHeight + 1f;
            // Only the part of the offset beyond half the width is added, plus half the line
            // width. Example: width 200 and offset −130 add 30 + lw/2.
            if (offset > shape.getWidth() / 2f || offset < -shape.getWidth() / 2f)
                extraWidth += Math.Abs(offset) - shape.getWidth() / 2f + lineWidth / 2f;
        }
        else
        {
            borderWidth = style.BorderWidth();
            extraWidth += borderWidth + startHeight + endHeight;
            if (offset > shape.getHeight() / 2f || offset < -shape.getHeight() / 2f)
                extraHeight += Math.Abs(offset) - shape.getHeight() / 2f + borderWidth / 2f;
        }
        RectangleF bounds = shape.getBoundsRect();
        return new RectangleF(shape.getX(), shape.getY(), bounds.Width + extraWidth, bounds.Height + extraHeight);
    }

    /// <summary>
    /// Computes the size of the upright box around the shape when it is turned by its angle,
    /// keeping the shape's top-left as the origin. Because sin(90° − a) = cos a and cos(90° − a) =
    /// sin a, width = |w cos a| + |h sin a| and height = |w sin a| + |h cos a|. Example: 100 × 50
    /// at 30° gives about 111.6 × 93.3. Inflate then adds the border width on every side, which
    /// also moves the origin up and left by that amount.
    /// </summary>
    internal static RectangleF GetRotatedBounds(Shape shape)
    {
        RectangleF rectangleF = default(RectangleF);
        double angle = AngleConverter4.DegreesToRadians(shape.getAngle());
        double complement = AngleConverter4.DegreesToRadians(90 - shape.getAngle());
        float widthSin = (float)((double)shape.getWidth() * System.Math.Sin(angle));
        float widthCos = (float)((double)shape.getWidth() * System.Math.Cos(angle));
        float heightCos = (float)((double)shape.getHeight() * System.Math.Cos(complement));
        float heightSin = (float)((double)shape.getHeight() * System.Math.Sin(complement));
        float width = System.Math.Abs(widthCos) + System.Math.Abs(heightCos);
        float height = System.Math.Abs(widthSin) + System.Math.Abs(heightSin);
        rectangleF = new RectangleF(shape.getX(), shape.getY(), width, height);
        rectangleF.Inflate(shape.getHandleStyle().BorderWidth(), shape.getHandleStyle().BorderWidth());
        return rectangleF;
    }

    /// <summary>
    /// Works like GetLegendBounds, except that whenever a canvas is present the offset comes from
    /// the first adjustment without checking its code. An empty adjustment list then makes the
    /// ArrayList indexer throw ArgumentOutOfRangeException. The offset test uses ≥, so an offset
    /// exactly at half the side already adds room. For a wide shape, the height always grows by the
    /// line width and both head heights.
    /// </summary>
    internal static RectangleF GetExtendedBounds(Shape shape)
    {
        float startHeight = 0f;
        float arrowWidth = 0f;
        float endHeight = 0f;
        float extraWidth = 0f;
        float extraHeight = 0f;
        float offset = 0f;
        float value = shape.getHandleStyle().BorderWidth();
        if (shape.canvas != null)
        {
            float size = shape.getWidth() > shape.getHeight() ? shape.getWidth() : shape.getHeight();
            offset = size * (Convert.ToSingle(((PathToken)shape.canvas.adjustments[0]).Value) - 10800f) / 21600f;
        }
        else
        {
            float size = shape.getWidth() > shape.getHeight() ? shape.getWidth() : shape.getHeight();
            // Without a canvas, the offset is half the larger side. Example: a 200 × 50 shape gets
            // offset 100, exactly half its width; the ≥ test counts that and adds half the line
            // width.
            offset = size * 10800f / 21600f;
        }
        ShapeStyle3 style = shape.getHandleStyle();
        if (style.Offset() != ArrowHead.None)
            GetArrowSize(style.Offset(), style.Target(), style.Effect(), style, ref arrowWidth, ref startHeight);
        if (style.Origin() != ArrowHead.None)
            GetArrowSize(style.Origin(), style.Source(), style.Mask(), style, ref arrowWidth, ref endHeight);
        if (shape.getWidth() > shape.getHeight())
        {
            extraHeight += value + startHeight + endHeight;
            if (System.Math.Abs(offset) >= shape.getWidth() / 2f)
                extraWidth += value / 2f + System.Math.Abs(offset) - shape.getWidth() / 2f;
        }
        else
        {
            extraWidth = value + startHeight + endHeight;
            if (System.Math.Abs(offset) >= shape.getHeight() / 2f)
                extraHeight += value / 2f + System.Math.Abs(offset) - shape.getHeight() / 2f;
        }
        RectangleF bounds = shape.getBoundsRect();
        return new RectangleF(shape.getX(), shape.getY(), bounds.Width + extraWidth, bounds.Height + extraHeight);
    }

    /// <summary>
    /// Looks up head sizes and writes them to the ref outputs. For borders of 1 or less, a Narrow
    /// or Medium anchor sets the width by kind. Any other anchor writes the height instead, which
    /// the length switch then overwrites, so the width output keeps the caller's value. On thin
    /// lines, a head of None leaves both outputs as they were. Thicker borders use 3 or 5 from
    /// anchor and length whatever the kind.
    /// </summary>
    private static void GetArrowSize(ArrowHead kind, Anchor width, ArrowShapeKind length, ShapeStyle3 style, ref float arrowWidth, ref float arrowHeight)
    {
        if (style.BorderWidth() <= 1f)
        {
            if (width == Anchor.Narrow || width == Anchor.Medium)
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        arrowWidth = 4f;
                        break;
                    case ArrowHead.Open:
                        arrowWidth = 8f;
                        break;
                }
            }
            else
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        arrowHeight = 4f;
                        break;
                    case ArrowHead.Open:
                        arrowHeight = 8f;
                        break;
                }
            }
            if (length == ArrowShapeKind.Short)
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        arrowHeight = 4f;
                        break;
                    case ArrowHead.Open:
                        arrowHeight = 8f;
                        break;
                }
            }
            else if (length == ArrowShapeKind.Medium)
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                        arrowHeight = 6f;
                        break;
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        arrowHeight = 4f;
                        break;
                    case ArrowHead.Open:
                        arrowHeight = 10f;
                        break;
                }
            }
            else
            {
                switch (kind)
                {
                    case ArrowHead.Triangle:
                    case ArrowHead.Stealth:
                    case ArrowHead.Diamond:
                    case ArrowHead.Oval:
                        arrowHeight = 6f;
                        break;
                    case ArrowHead.Open:
                        arrowHeight = 10f;
                        break;
                }
            }
        }
        else
        {
            if (width == Anchor.Narrow)
                arrowWidth = 3f;
            else if (width == Anchor.Medium)
                arrowWidth = 3f;
            else
                arrowWidth = 5f;
            if (length == ArrowShapeKind.Short)
                arrowHeight = 3f;
            else if (length == ArrowShapeKind.Medium)
                arrowHeight = 3f;
            else
                arrowHeight = 5f;
        }
    }

    /// <summary>
    /// Returns the shape's own size unless the adjustments describe something taller. If any
    /// adjustments exist, it reads the first four, so fewer than four makes the indexer throw. Each
    /// value is divided by 21600 and multiplied by the width or height. If all four are positive
    /// and both y values exceed the height, the width grows by the border width and the height
    /// becomes the first y value plus the border width.
    /// </summary>
    internal static RectangleF GetPaddedBounds(Shape shape)
    {
        float adjustX1 = 0f;
        float adjustY1 = 0f;
        float adjustX2 = 0f;
        float adjustY2 = 0f;
        float width = shape.getWidth();
        float height = shape.getHeight();
        float value = shape.getHandleStyle().BorderWidth();
        if (shape.canvas.adjustments.Count > 0)
        {
            adjustX1 = ((PathToken)shape.canvas.adjustments[0]).Value / 21600f * width;
            adjustY1 = ((PathToken)shape.canvas.adjustments[1]).Value / 21600f * height;
            adjustX2 = ((PathToken)shape.canvas.adjustments[2]).Value / 21600f * width;
            adjustY2 = ((PathToken)shape.canvas.adjustments[3]).Value / 21600f * height;
        }
        shape.getIsHidden();
        shape.getIsLocked();
        // Example: height 100 and a second adjustment of 32400 give adjustY1 = 150; if the other
        // three values are also positive and the fourth also exceeds 100, the height becomes 150
        // plus the border width.
        if (adjustX1 > 0f && adjustY1 > 0f && adjustX2 > 0f && adjustY2 > 0f && adjustY1 > height && adjustY2 > height)
        {
            width += value;
            height = adjustY1 + value;
        }
        return new RectangleF(shape.getX(), shape.getY(), width, height);
    }
}
