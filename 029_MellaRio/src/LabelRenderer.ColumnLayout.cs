/*
 * Lays out and paints hierarchical axis labels in rows. It also draws text at 0°, ±90° or any
 * other angle with GDI+ transforms, and sizes axis label cells. DrawColumnLayout walks each row of
 * nodes and centers each label over the width of its leaf span. It draws separator lines and,
 * unless the tick alignment is Compact, hands child separators to DrawItemSequence. The three
 * DrawRotated/DrawWrapped methods follow one pattern: a plain draw at 0°, a width/height swap
 * around a translated and rotated origin at ±90°, and otherwise single-line text measured against
 * the box diagonal and centered on the box. Every rotated path ends with ResetTransform, which
 * clears any transform the caller had set on the canvas.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core;using MellaRio.Core.Spreadsheet.Collections;

internal partial struct LabelRenderer
{
    /// <summary>
    /// Each entry of columns is one row of ModelNode labels. After each row, y moves by spacing
    /// plus that row's label height, down or up depending on downward. Within a row, x starts at
    /// left and moves by the node's leaf count times unitWidth, leftward when the axis FitToPage is
    /// true. Example: unitWidth 20 and a node with 3 leaves give width 60. With x 100 and label
    /// width 40, labelLeft is 100+30-20 = 110, which centers the label over 100..160.
    /// </summary>
    private static void DrawColumnLayout(Canvas canvas, ArrayList[] columns, float left, float top, float spacing, bool downward, LogarithmicAxis axis, double unitWidth, ItemTextFormat format, PatternKind verticalAlignment, float lineTop, Rectangle bounds, bool vertical)
    {
        PagePreview preview = format.GetContext().Owner2();
        // Rotation stays 0, so both MeasureMaxLabelSize and DrawRotatedTrimmedText take their
        // unrotated path.
        int rotation = 0;
        float y = top;
        for (int column = 0; column < columns.Length; column++)
        {
            IList items = columns[column];
            SizeF cellSize = new SizeF(0f, 0f);
            // Horizontal layout splits the bounds width among the row's items and allows half the
            // height; vertical layout swaps the two. The division is integer: 300/7 gives 42, and
            // an empty row throws DivideByZeroException.
            if (!vertical)
            {
                cellSize.Width = (bounds.Width / items.Count);
                cellSize.Height = bounds.Height * 0.5f;
            }
            else
            {
                cellSize.Height = (bounds.Height / items.Count);
                cellSize.Width = bounds.Width * 0.5f;
            }
            // One maximum size serves every label in the row, so all boxes match and the next
            // row's offset uses a single height.
            Size labelSize = MeasureMaxLabelSize(canvas, items, rotation, format, cellSize);
            float x = left;
            for (int index = 0; index < items.Count; index++)
            {
                ModelNode node = (ModelNode)items[index];
                string text = CellTextRenderer.FormatValue(preview.RendererHost(), node.GetValue(), node.GetName(), node.HasValue());
                int span = CountLeaves(node);
                float width = (float)(span * unitWidth);
                float labelLeft;
                // In the mirrored case x is the node's right edge, so the label center is x minus
                // half the width.
                if (axis.FitToPage())
                {
                    labelLeft = x - width / 2f - labelSize.Width / 2;
                }
                else
                {
                    labelLeft = x + width / 2f - labelSize.Width / 2;
                }
                // Going downward the label's top sits at y; going upward its bottom sits at y.
                float labelTop = downward ? y : y - labelSize.Height;
                RectangleF labelBounds = new RectangleF(labelLeft, labelTop, (float)labelSize.Width, (float)labelSize.Height);
                DrawRotatedTrimmedText(canvas, Rectangle.Round(labelBounds), text, rotation, format.Font(), format.ForeColor(), PatternKind.Center, verticalAlignment);
                // Separator at the node's starting edge, spanning from lineTop to the current row.
                axis.MajorAxis().DrawLine(x, lineTop, x, y);
                if (axis.TickAlignment() != PaneKind.Compact)
                {
                    // childTop is where the next row begins. The child separators run from lineTop
                    // down or up to it.
                    float childTop = downward ? y + (spacing + labelSize.Height) : y - (spacing + labelSize.Height);
                    DrawItemSequence(canvas, node.Children(), x, lineTop, childTop, downward, axis, unitWidth);
                }
                // Steps past this node so the next node starts at its far edge.
                if (axis.FitToPage())
                {
                    x -= width;
                }
                else
                {
                    x += width;
                }
            }
            // Closes the row with a line at the far edge of the last node.
            axis.MajorAxis().DrawLine(x, lineTop, x, y);
            if (!downward)
            {
                y -= spacing + labelSize.Height;
            }
            else
            {
                y += spacing + labelSize.Height;
            }
        }
    }

    /// <summary>
    /// Moves x before drawing, so each line marks a child's far edge and none is drawn at the start
    /// position left. Widths use the same leaf-count times unitWidth rule as the parent row, so
    /// child lines line up with the parent's span.
    /// </summary>
    private static void DrawItemSequence(Canvas canvas, ItemList2 items, float left, float top, float bottom, bool downward, LogarithmicAxis axis, double unitWidth)
    {
        float x = left;
        for (int index = 0; index < items.Count; index++)
        {
            ModelNode node = (ModelNode)(object)items[index];
            int span = CountLeaves(node);
            float width = (float)(span * unitWidth);
            if (axis.FitToPage())
            {
                x -= width;
            }
            else
            {
                x += width;
            }
            axis.MajorAxis().DrawLine(x, top, x, bottom);
        }
    }

    /// <summary>
    /// Maps the axis mode to the matching member of the owner. Any other mode returns null, so
    /// callers must handle a null axis.
    /// </summary>
    internal static LogarithmicAxis ResolveCellStyle(LogarithmicAxis axis)
    {
        switch (axis.Mode2())
        {
            case ElementKind.PrimaryCategory:
                return axis.Owner2().RulerTopHost();
            case ElementKind.PrimaryValue:
                return axis.Owner2().HorizontalBar();
            case ElementKind.SecondaryCategory:
                return axis.Owner2().RulerLeftHost();
            case ElementKind.SecondaryValue:
                return axis.Owner2().VerticalBar();
            default:
                return null;
        }
    }

    /// <summary>
    /// Brush and StringFormat are disposed on each of the three paths. RotateTransform receives
    /// -angle, so a positive angle turns the text counterclockwise on screen.
    /// </summary>
    public static void DrawRotatedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind horizontalAlignment, PatternKind verticalAlignment)
    {
        StringFormat format = new StringFormat();
        format.Alignment = RotatedTextHelper.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = RotatedTextHelper.ToStringAlignment(verticalAlignment);
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            // Moves the origin to the box center so the rotation pivots there.
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            // Swaps the box around the new origin. Example: bounds (10,20,40,100) translate to
            // (30,70), and the layout becomes (-50,-20,100,40), so the text runs along the
            // 100-unit side.
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            canvas.ResetTransform();
            format.Dispose();
            return;
        }
        // For other angles the measuring width is the box diagonal, 50 for a 30×40 box. Setting
        // NoWrap replaces the earlier flags, so the text stays on one line. The layout is the
        // text's own size centered on the box center and can reach past bounds.
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = canvas.MeasureString(text, font, (int)diagonal, format);
        canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        canvas.RotateTransform((-angle));
        RectangleF layout = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            canvas.DrawString(text, font, textBrush, layout, format);
        }
        canvas.ResetTransform();
        format.Dispose();
    }

    /// <summary>
    /// Same three paths as DrawRotatedText, but with GenericTypographic formatting. Ellipsis
    /// trimming is set only for ±90°.
    /// </summary>
    public static void DrawRotatedTrimmedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind horizontalAlignment, PatternKind verticalAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = RotatedTextHelper.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = RotatedTextHelper.ToStringAlignment(verticalAlignment);
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            format.Trimming = StringTrimming.EllipsisCharacter;
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            canvas.ResetTransform();
            format.Dispose();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = canvas.MeasureString(text, font, (int)diagonal, format);
        canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        canvas.RotateTransform((-angle));
        RectangleF layout = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            canvas.DrawString(text, font, textBrush, layout, format);
        }
        canvas.ResetTransform();
        format.Dispose();
    }

    /// <summary>
    /// Angles of 0 or beyond ±90 throw before anything is drawn.
    /// </summary>
    internal static void DrawAngledText(Canvas canvas, string text, PointF origin, SizeF area, int angle, Font font, Color color, AnchorKind2 anchor)
    {
        if (angle > 90 || angle < -90 || angle == 0)
        {
            throw new Exception(RecordTableEnumerator.Decrypt("", 18));
        }
        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Trimming = StringTrimming.EllipsisCharacter;
        // Measured unrotated, with a fresh typographic format that has no trimming.
        SizeF textSize = canvas.MeasureString(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
        double radians = Math.Abs(angle) / 180d * Math.PI;
        // Horizontal footprint of the rotated box is w·cos + h·sin. If it exceeds area.Width, the
        // width is shrunk until the footprint equals area.Width. Example: text 100×10 at 30° gives
        // 86.6+5 = 91.6; with area 60, width becomes (60-5)/0.866 ≈ 63.5, and the rest is trimmed
        // with an ellipsis.
        float extent = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
        float width;
        if (!(extent <= area.Width))
        {
            width = (float)((area.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
        }
        else
        {
            width = textSize.Width;
        }
        // Half of h·sin(angle), applied along the rotated x axis toward the side the text extends
        // to.
        float shift = (float)(textSize.Height * Math.Sin(radians)) / 2f;
        canvas.TranslateTransform(origin.X, origin.Y);
        canvas.RotateTransform((-angle));
        RectangleF layout;
        // For Top and Bottom, the sign of the angle picks the side of the origin the text extends
        // to. Far alignment on the negative side makes the text end at the origin. In each of
        // these branches the layout is centered vertically on the origin.
        if (anchor == AnchorKind2.Top)
        {
            if (angle <= 0)
            {
                layout = new RectangleF(0f, 0f, width, textSize.Height);
                format.Alignment = StringAlignment.Near;
                canvas.TranslateTransform(shift, 0f);
            }
            else
            {
                layout = new RectangleF(-width, 0f, width, textSize.Height);
                format.Alignment = StringAlignment.Far;
                canvas.TranslateTransform(-shift, 0f);
            }
            layout.Y -= textSize.Height / 2f;
        }
        else if (anchor == AnchorKind2.Bottom)
        {
            if (angle >= 0)
            {
                layout = new RectangleF(0f, 0f, width, textSize.Height);
                format.Alignment = StringAlignment.Near;
                canvas.TranslateTransform(shift, 0f);
            }
            else
            {
                layout = new RectangleF(-width, 0f, width, textSize.Height);
                format.Alignment = StringAlignment.Far;
                canvas.TranslateTransform(-shift, 0f);
            }
            layout.Y -= textSize.Height / 2f;
        }
        else if (anchor == AnchorKind2.Left)
        {
            layout = new RectangleF(-width, -textSize.Height / 2f, width, textSize.Height);
            format.Alignment = StringAlignment.Far;
            canvas.TranslateTransform(-shift, 0f);
        }
        else
        {
            layout = new RectangleF(0f, -textSize.Height / 2f, width, textSize.Height);
            format.Alignment = StringAlignment.Near;
            canvas.TranslateTransform(shift, 0f);
        }
        // Makes the layout 3 units taller than the measured line before drawing.
        layout.Height += 3f;
        canvas.DrawString(text, font, brush, layout, format);
        // Clears both translations and the rotation together.
        canvas.ResetTransform();
    }

    /// <summary>
    /// At 0° and ±90°, LineLimit shows only whole lines that fit, and the ellipsis trims the last
    /// one. For other angles the NoWrap assignment replaces those flags, so the text is drawn as
    /// one measured line.
    /// </summary>
    public static void DrawWrappedText(Canvas canvas, Rectangle bounds, string text, int angle, Font font, Color color, PatternKind horizontalAlignment, PatternKind verticalAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = RotatedTextHelper.ToStringAlignment(horizontalAlignment);
        format.LineAlignment = RotatedTextHelper.ToStringAlignment(verticalAlignment);
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            canvas.RotateTransform((-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                canvas.DrawString(text, font, textBrush, bounds, format);
            }
            canvas.ResetTransform();
            format.Dispose();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2d) + Math.Pow((double)bounds.Height, 2d));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF textSize = canvas.MeasureString(text, font, (int)diagonal, format);
        canvas.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        canvas.RotateTransform((-angle));
        RectangleF layout = new RectangleF(-textSize.Width / 2f, -textSize.Height / 2f, textSize.Width, textSize.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            canvas.DrawString(text, font, textBrush, layout, format);
        }
        canvas.ResetTransform();
        format.Dispose();
    }

    /// <summary>
    /// Changes the bars only when the overlay bounds are not empty and BorderSize is negative. If
    /// the top ruler's BottomMargin equals its Minimum, both bars are unanchored and hidden.
    /// </summary>
    internal static void ApplyBorderDefaults(PagePreview preview)
    {
        if (preview.OverlayHost().IsBoundsEmpty())
        {
            return;
        }
        bool hideBars = false;
        if (preview.RulerTopHost().BottomMargin() == preview.RulerTopHost().Minimum())
        {
            hideBars = true;
        }
        if (preview.BorderSize() >= 0)
        {
            return;
        }
        if (hideBars)
        {
            preview.HorizontalBar().Anchor(Alignment6.None);
            preview.CornerBarHost().Anchor(Alignment6.None);
            preview.HorizontalBar().IsVisible(false);
            preview.CornerBarHost().IsVisible(false);
            return;
        }
        // With bars kept, they are only unanchored, either when the horizontal bar's scaling is
        // Auto or when the top ruler is not FitToPage.
        if (preview.HorizontalBar().Scaling() == Alignment6.Auto || !preview.RulerTopHost().FitToPage())
        {
            preview.HorizontalBar().Anchor(Alignment6.None);
            preview.CornerBarHost().Anchor(Alignment6.None);
        }
    }

    /// <summary>
    /// Returns an empty size when scaling is None or there are no labels. Otherwise it returns the
    /// largest rotated label area and also stores it in the axis's leftMargin and topMargin.
    /// </summary>
    internal static Size MeasureCellSize(Canvas canvas, LogarithmicAxis axis, ArrayList labels, Rectangle bounds)
    {
        if (axis.Scaling() == Alignment6.None)
        {
            return new Size(0, 0);
        }
        if (labels.Count == 0)
        {
            return new Size(0, 0);
        }
        ItemTextFormat painter = axis.Painter();
        int baseWidth = 250;
        SizeF cellSize = new SizeF(0f, 0f);
        axis.Owner2();
        int count = labels.Count;
        // Integer arithmetic: bounds width 400, 8 labels and 2 copies give 400/8*2 = 100.
        cellSize.Width = (bounds.Width / count * axis.Copies());
        cellSize.Height = bounds.Height * 0.5f;
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < labels.Count; index++)
        {
            // labels supplies only the count. The text comes from axis.values at the same index,
            // so values needs at least labels.Count entries.
            string text = FormatAxisValue(axis, axis.values[index]);
            Size size = RotatedTextHelper.MeasureRotatedTextArea(canvas, text, painter.Depth(), painter.Font(), cellSize, PatternKind.Center, PatternKind.Center);
            if (size.Width > maxWidth)
            {
                maxWidth = size.Width;
            }
            if (size.Height > maxHeight)
            {
                maxHeight = size.Height;
            }
            if (index == 0)
            {
                // On the first pass only, a sample string is measured over the full bounds.
                // Painter Index is then set to its width scaled by painter Width over 250.
                // Example: sample width 50 and Width 500 give 100.
                Size sample = RotatedTextHelper.MeasureRotatedText(axis.Owner2().Canvas, RecordTableEnumerator.Decrypt("", 8), painter.Depth(), painter.Font(), bounds.Size, PatternKind.Center, PatternKind.Center);
                axis.Painter().Index = sample.Width * axis.Painter().Width() / baseWidth;
            }
        }
        axis.leftMargin = maxWidth;
        axis.topMargin = maxHeight;
        return new Size(maxWidth, maxHeight);
    }
}
