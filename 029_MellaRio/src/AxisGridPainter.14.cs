/*
 * Lays out and draws the labels of a multi-level axis, and provides helpers for rotated, trimmed
 * and wrapped text drawing, for picking a side margin and for measuring labels. LayoutColumns
 * walks the label levels outward from the axis. For each item it centres the text over the width
 * its nested items span and marks the item's edge with a stroke call. When the direction is not
 * Horizontal it hands the children to LayoutItems for the finer edge marks. The three Draw*Text
 * helpers share one scheme: draw directly at 0°, rotate and swap the box at ±90°, and centre
 * unwrapped text measured against the box diagonal at other angles. MeasureColumns returns the
 * largest label size and also stores it on the scale.
 */
using System;
using System.Collections;
using System.Drawing;

#pragma warning disable 1591

internal partial struct AxisGridPainter
{
    #region Methods

    private static void LayoutColumns(Canvas context, ArrayList[] columns, float left, float top,
        float spacing, bool downward, AxisScale3 scale, double unitWidth, LabelStyle style, Alignment4 verticalAlignment, float lineStart,
        Rectangle bounds, bool vertical)
    {
        PageRenderer2 renderer = style.yzk().aoxq();
        int rotation = 0;
        float levelTop = top;
        // Each level is one row of labels, and levelTop moves by that row's text height plus
        // spacing after it is drawn.
        for (int level = 0; level < columns.Length; level++)
        {
            IList items = columns[level];
            SizeF available = new SizeF(0f, 0f);
            // The available box is split evenly among the level's items along the axis. Bounds are
            // integers, so the division truncates before the float cast: a width of 500 with 3
            // items gives 166, not 166.67.
            if (!vertical)
            {
                available.Width = (float)(bounds.Width / items.Count);
                available.Height = bounds.Height * 0.5f;
            }
            else
            {
                available.Height = (float)(bounds.Height / items.Count);
                available.Width = bounds.Width * 0.5f;
            }
            // One size is measured for the whole level and reused for every item, so all labels in
            // a row share the same box.
            Size textSize = MeasureTextBlock(context, items, rotation, style, available);
            float position = left;
            for (int index = 0; index < items.Count; index++)
            {
                LabelItem item = (LabelItem)items[index];
                string text = CellTextRenderer.FormatValue(renderer.PrintOptions(), item.__n5feceb66ffc86f38d952786c(),
                    item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
                int span = CountNestedItems((IEntry)item);
                // An item is as wide as unitWidth times the count from CountNestedItems. For
                // example, 3 nested items at a unitWidth of 20 give 60.
                float width = (float)(span * unitWidth);
                float x;
                // This centres the text over the item's span. Forward, with position 100, width 60
                // and text width 40, x = 100 + 30 − 20 = 110. Reversed, the span runs left from
                // position to 40, so x = 100 − 30 − 20 = 50.
                if (scale.IsReversed())
                    x = position - width / 2f - textSize.Width / 2;
                else
                    x = position + width / 2f - textSize.Width / 2;
                float y;
                // When drawing downward the text hangs below levelTop; otherwise its bottom edge
                // sits on levelTop.
                if (downward)
                    y = levelTop;
                else
                    y = levelTop - textSize.Height;
                RectangleF textBounds = new RectangleF(x, y, (float)textSize.Width, (float)textSize.Height);
                DrawTrimmedText(context, Rectangle.Round(textBounds), text, rotation, style.__n19581e27de7ced00ff1ce50b(),
                    style.__n6b86b273ff34fce19d6b804e(), Alignment4.Center, verticalAlignment);
                // The stroke call gets position as both x arguments, with lineStart and levelTop,
                // so it marks the leading edge of the item before the item is advanced past.
                scale.aoxs().aeiu(position, lineStart, position, levelTop);
                // Child entries sit one row further out, past this row's text and spacing, and
                // only their edges are marked.
                if (scale.__n3fdba35f04dc8c462986c992() != Direction.Horizontal)
                {
                    float childTop;
                    if (downward)
                        childTop = levelTop + (spacing + textSize.Height);
                    else
                        childTop = levelTop - (spacing + textSize.Height);
                    LayoutItems(context, item.__nef2d127de37b942baad06145(), position, lineStart, childTop, downward, scale, unitWidth);
                }
                // Advancing after drawing makes the next item start at this item's trailing edge.
                if (scale.IsReversed())
                    position -= width;
                else
                    position += width;
            }
            // This closes the level with a mark at the edge after its last item, since the loop
            // only marks leading edges.
            scale.aoxs().aeiu(position, lineStart, position, levelTop);
            if (!downward)
                levelTop -= spacing + textSize.Height;
            else
                levelTop += spacing + textSize.Height;
        }
    }

    private static void LayoutItems(Canvas context, IEntryList entries, float left, float lineStart, float lineEnd,
        bool downward, AxisScale3 scale, double unitWidth)
    {
        // Position starts at the parent's leading edge, which the caller has already marked.
        float position = left;
        for (int index = 0; index < entries.get_Count(); index++)
        {
            LabelItem item = (LabelItem)entries[index];
            int span = CountNestedItems((IEntry)item);
            float width = (float)(span * unitWidth);
            // The advance happens before the stroke call, so each call marks an item's trailing
            // edge. For example, with left at 100, spans of 1 and 2 and a unitWidth of 20, the
            // marks fall at 120 and 160.
            if (scale.IsReversed())
                position -= width;
            else
                position += width;
            scale.aoxs().aeiu(position, lineStart, position, lineEnd);
        }
    }

    internal static AxisScale3 ResolveCellStyle(AxisScale3 scale)
    {
        // This returns the renderer's margin object on the same side as the scale's mode. Any
        // other mode returns null, which callers must handle.
        if (scale.aoxr() == ScaleMode.Top)
            return scale.Renderer().TopMargin();
        if (scale.aoxr() == ScaleMode.Bottom)
            return scale.Renderer().BottomMargin();
        if (scale.aoxr() == ScaleMode.Left)
            return scale.Renderer().LeftMargin();
        if (scale.aoxr() == ScaleMode.Right)
            return scale.Renderer().RightMargin();
        return null;
    }

    public static void DrawRotatedText(Canvas context, Rectangle bounds, string text, int angle, Font font, Color color,
        Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
    {
        // Uses a default StringFormat, unlike the typographic one in the trimmed and wrapped
        // variants, so measurements include GDI+ padding.
        StringFormat format = new StringFormat();
        format.Alignment = TextMeasurer2.aedx(horizontalAlignment);
        format.LineAlignment = TextMeasurer2.aedx(verticalAlignment);
        int absoluteAngle = Math.Abs(angle);
        // The sign of the angle is only used in the rotation below; 0 and ±90 are matched on the
        // absolute value.
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            // This moves the origin to the box centre, using integer halves: a width of 31 gives
            // 15. The rotation is negated so that a positive angle turns the text
            // counter-clockwise on a y-down surface.
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            // Width and height are swapped because, after a quarter turn, the text runs along what
            // was the box's height, centred on the new origin.
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            // The transform is reset rather than restored, so any transform the caller had set on
            // the canvas is gone after this call.
            context.ResetTransform();
            format.Dispose();
            return;
        }
        // Other angles measure the text on one line, allowing up to the box diagonal. A 30×40 box
        // allows 50, and the measured text is centred on the box centre.
        double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));
        // Assigning, not OR-ing, replaces any earlier format flags with NoWrap alone.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF size = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF layout = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            context.DrawString(text, font, textBrush, layout, format);
        }
        context.ResetTransform();
        format.Dispose();
    }

    public static void DrawTrimmedText(Canvas context, Rectangle bounds, string text, int angle, Font font, Color color,
        Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
    {
        // GenericTypographic drops the padding the default format adds, so the text fills the
        // bounds more tightly.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aedx(horizontalAlignment);
        format.LineAlignment = TextMeasurer2.aedx(verticalAlignment);
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            // Only the quarter-turn case cuts text with an ellipsis. The 0° case clips at the box,
            // and other angles measure the full single-line string.
            format.Trimming = StringTrimming.EllipsisCharacter;
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            context.ResetTransform();
            format.Dispose();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF size = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF layout = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            context.DrawString(text, font, textBrush, layout, format);
        }
        context.ResetTransform();
        format.Dispose();
    }

    internal static void DrawAngledText(Canvas context, string text, PointF origin, SizeF available, int angle,
        Font font, Color color, AnchorMode anchor)
    {
        // Only non-zero angles from −90 to 90 are accepted; anything else throws before any
        // drawing.
        if (angle > 90 || angle < -90 || angle == 0)
            throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(
                "FmDuzO0GmtxtBuXPexD0/7JHswhmpi4XWM8KmMUFVM72haIslD0i9VqUvJ+wiHjA8SSY2zRZQw==#wXSzyVM2AO8=", 1));
        Brush brush = new SolidBrush(color);
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Trimming = StringTrimming.EllipsisCharacter;
        // Measuring at a point gives the unbounded single-line size of the text.
        SizeF size = context.MeasureString(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
        double radians = Math.Abs(angle) / 180d * Math.PI;
        // This is the horizontal extent of the text box after rotation. For example, a 100×10 box
        // at 60° has extent 100·0.5 + 10·0.866 ≈ 58.7.
        float rotatedWidth = (float)(size.Width * Math.Cos(radians) + size.Height * Math.Sin(radians));
        float textWidth;
        // If the rotated box is too wide, the text width is solved from w·cos + h·sin = available
        // width. An available width of 40 in the example gives (40 − 8.66) / 0.5 ≈ 62.7, and the
        // ellipsis trimming then shortens the text to fit.
        if (rotatedWidth <= available.Width)
            textWidth = size.Width;
        else
            textWidth = (float)((available.Width - size.Height * Math.Sin(radians)) / Math.Cos(radians));
        // Half of the height's horizontal projection: 10 · 0.866 / 2 ≈ 4.33 in the example. The
        // text is shifted by this along its rotated axis, away from the origin.
        float offset = (float)(size.Height * Math.Sin(radians)) / 2f;
        context.TranslateTransform(origin.X, origin.Y);
        context.RotateTransform((float)(-angle));
        RectangleF layout;
        // For Bottom, negative angles run the text forward from the origin with Near alignment,
        // and positive angles run it backward so that it ends at the origin with Far alignment.
        // Top mirrors this on the angle's sign.
        if (anchor == AnchorMode.Bottom)
        {
            if (angle <= 0)
            {
                layout = new RectangleF(0f, 0f, textWidth, size.Height);
                format.Alignment = StringAlignment.Near;
                context.TranslateTransform(offset, 0f);
            }
            else
            {
                layout = new RectangleF(-textWidth, 0f, textWidth, size.Height);
                format.Alignment = StringAlignment.Far;
                context.TranslateTransform(-offset, 0f);
            }
            // This centres the text line on the rotated axis through the origin.
            layout.Y -= size.Height / 2f;
        }
        else if (anchor == AnchorMode.Top)
        {
            if (angle >= 0)
            {
                layout = new RectangleF(0f, 0f, textWidth, size.Height);
                format.Alignment = StringAlignment.Near;
                context.TranslateTransform(offset, 0f);
            }
            else
            {
                layout = new RectangleF(-textWidth, 0f, textWidth, size.Height);
                format.Alignment = StringAlignment.Far;
                context.TranslateTransform(-offset, 0f);
            }
            layout.Y -= size.Height / 2f;
        }
        else if (anchor == AnchorMode.Left)
        {
            // Left always ends the text at the origin. The final branch, which also takes any
            // anchor not named here, always starts it there.
            layout = new RectangleF(-textWidth, -size.Height / 2f, textWidth, size.Height);
            format.Alignment = StringAlignment.Far;
            context.TranslateTransform(-offset, 0f);
        }
        else
        {
            layout = new RectangleF(0f, -size.Height / 2f, textWidth, size.Height);
            format.Alignment = StringAlignment.Near;
            context.TranslateTransform(offset, 0f);
        }
        // Adds 3 units of height beyond the measurement, in rotated coordinates, before drawing.
        layout.Height += 3f;
        context.DrawString(text, font, brush, layout, format);
        context.ResetTransform();
    }

    public static void DrawWrappedText(Canvas context, Rectangle bounds, string text, int angle, Font font, Color color,
        Alignment4 horizontalAlignment, Alignment4 verticalAlignment)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = TextMeasurer2.aedx(horizontalAlignment);
        format.LineAlignment = TextMeasurer2.aedx(verticalAlignment);
        // LineLimit shows only whole lines and EllipsisCharacter marks cut text. Together they let
        // wrapped text fill the box without a partly visible last line.
        format.FormatFlags |= StringFormatFlags.LineLimit;
        format.Trimming = StringTrimming.EllipsisCharacter;
        int absoluteAngle = Math.Abs(angle);
        if (absoluteAngle == 0)
        {
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            format.Dispose();
            return;
        }
        if (absoluteAngle == 90)
        {
            context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
            context.RotateTransform((float)(-angle));
            bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
            using (SolidBrush textBrush = new SolidBrush(color))
            {
                context.DrawString(text, font, textBrush, bounds, format);
            }
            context.ResetTransform();
            format.Dispose();
            return;
        }
        double diagonal = Math.Sqrt(Math.Pow(bounds.Width, 2) + Math.Pow(bounds.Height, 2));
        // Plain assignment drops the LineLimit set above, so angled text is drawn on one line, not
        // wrapped.
        format.FormatFlags = StringFormatFlags.NoWrap;
        SizeF size = context.MeasureString(text, font, (int)diagonal, format);
        context.TranslateTransform((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
        context.RotateTransform((float)(-angle));
        RectangleF layout = new RectangleF(-size.Width / 2f, -size.Height / 2f, size.Width, size.Height);
        using (SolidBrush textBrush = new SolidBrush(color))
        {
            context.DrawString(text, font, textBrush, layout, format);
        }
        context.ResetTransform();
        format.Dispose();
    }

    internal static void ResetCellBorders(PageRenderer2 renderer)
    {
        // Nothing is changed when this flag is set, or when Gap is zero or positive; only a
        // negative Gap reaches the resets.
        if (renderer.HeaderAccess().fyp())
            return;
        bool atLimit = renderer.TopMargin().__nf5ca38f748a1d6eaf726b8a4() == renderer.TopMargin().__n5f9c4ab08cac7457e9111a30();
        if (renderer.Gap() >= 0)
            return;
        // When the two top-margin values are equal, both the left and centre margins lose their
        // orientation and are also passed false.
        if (atLimit)
        {
            renderer.LeftMargin().aoxk(Orientation.None);
            renderer.CenterMargin().aoxk(Orientation.None);
            renderer.LeftMargin().__n4b227777d4dd1fc61c6f884f(false);
            renderer.CenterMargin().__n4b227777d4dd1fc61c6f884f(false);
            return;
        }
        // Otherwise the orientation is cleared only if the left margin is Low or the top margin's
        // flag is false; the false setter is not called here.
        if (renderer.LeftMargin().__n6f4b6612125fb3a0daecd279() == Orientation.Low || !renderer.TopMargin().__n2c624232cdd221771294dfbb())
        {
            renderer.LeftMargin().aoxk(Orientation.None);
            renderer.CenterMargin().aoxk(Orientation.None);
        }
    }

    internal static Size MeasureColumns(Canvas context, AxisScale3 scale, ArrayList values, Rectangle bounds)
    {
        // A scale with orientation None, or with no values, measures as empty, and then the stored
        // maxima are left untouched.
        if (scale.__n6f4b6612125fb3a0daecd279() == Orientation.None)
            return new Size(0, 0);
        if (values.Count == 0)
            return new Size(0, 0);
        LabelStyle style = scale.__ne7f6c011776e8db7cd330b54();
        int referenceWidth = 250;
        SizeF available = new SizeF(0f, 0f);
        scale.Renderer();
        int count = values.Count;
        // bounds.Width / count is integer division, done before the multiplication: 500 / 3 gives
        // 166, which is then scaled. The height allowance is half the bounds.
        available.Width = (float)(bounds.Width / count * scale.__n535fa30d7e25dd8a49f15367());
        available.Height = bounds.Height * 0.5f;
        int maxWidth = 0;
        int maxHeight = 0;
        for (int index = 0; index < values.Count; index++)
        {
            // The loop count comes from values, but the text comes from scale.aowv at the same
            // index, so that list must be at least as long.
            string text = FormatCellValue(scale, scale.aowv[index]);
            Size size = TextMeasurer2.aedy(context, text, style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(),
                available, Alignment4.Center, Alignment4.Center);
            // Width and height maxima are tracked separately, so the result can pair the width of
            // one label with the height of another.
            if (size.Width > maxWidth)
                maxWidth = size.Width;
            if (size.Height > maxHeight)
                maxHeight = size.Height;
            // On the first item only, a sample string is measured on the renderer's canvas against
            // the full bounds. The style value is then rescaled by that width over 250: a width of
            // 125 and a current value of 10 give 5.
            if (index == 0)
            {
                Size sample = TextMeasurer2.aedy(scale.Renderer().__nd59eced1ded07f84c145592f(),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11),
                    style.__nef2d127de37b942baad06145(), style.__n19581e27de7ced00ff1ce50b(), bounds.Size,
                    Alignment4.Center, Alignment4.Center);
                scale.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(
                    sample.Width * scale.__ne7f6c011776e8db7cd330b54().__n4b227777d4dd1fc61c6f884f() / referenceWidth);
            }
        }
        // The maxima are stored on the scale as well as returned, so later steps can read them
        // without measuring again.
        scale.aowp = maxWidth;
        scale.aowq = maxHeight;
        return new Size(maxWidth, maxHeight);
    }

    #endregion
}
#pragma warning restore
