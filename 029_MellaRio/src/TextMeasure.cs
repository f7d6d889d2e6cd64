/*
 * Measures and draws cell text through a Canvas with GDI+ string measurement, and rounds most
 * results up with DrawingUtils.RoundUp. The rotated entry points branch on the absolute angle. At
 * 0 they measure inside the bounds. At 90 they measure inside swapped bounds and swap the result
 * back. Other angles project the unwrapped typographic size through the rotation and shrink it to
 * fit the bounds. MeasureWrappedText refines a GDI+ measurement by drawing the text into a small
 * white bitmap and scanning pixel columns from the right for ink. DrawCharacters stacks single
 * characters downward inside a cell.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;



/// <summary>
/// Holds only static members, so no state is shared between calls.
/// </summary>
internal struct TextMeasure
{
    /// <summary>
    /// Measures with a default StringFormat plus MeasureTrailingSpaces, whereas MeasureRotatedText
    /// uses GenericTypographic, so the two can differ for the same text.
    /// </summary>
    public static Size MeasureRotatedSize(Canvas _page, string this_grid_cell_text_area,
        int rotation, Font font, SizeF bounds, PatternKind brh, PatternKind brv)
    {
        // Only the 0-degree branch returns this value, but it is computed on every call.
        Size alignedSize = MeasureAlignedSize(_page, this_grid_cell_text_area, font, bounds, brh, brv);
        // Negative angles behave like positive ones, so -90 takes the 90 branch;
        // Math.Abs(int.MinValue) throws OverflowException.
        rotation = Math.Abs(rotation);
        if (rotation == 0)
        {
            return alignedSize;
        }
        else if (rotation == 90)
        {
            // Lays the text out in a box whose width is the cell height, as it would read after
            // turning; the int casts drop any fractional part of the bounds.
            Size size = MeasureAlignedSize(_page, this_grid_cell_text_area, font, new SizeF((int)bounds.Height, (int)bounds.Width), brh, brv);
            return new Size(size.Height, size.Width);
        }
        else {
            Size size;
            // For 255 the width comes from a one-line measurement and no bounds apply.
            if(rotation == 255)
            {
                size = MeasureTextSize(_page, "", font);
                // Height is the character count times one line height, so 4 characters with a
                // 15-pixel line give 60.
                size.Height = this_grid_cell_text_area.Length * size.Height;
                return size;
            }
            else
            {
                // Measuring at a point gives no layout box, so nothing wraps; the fitting to the
                // bounds happens afterwards.
                SizeF size2 = _page.MeasureString(this_grid_cell_text_area, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
                return MeasureRotatedStringSize(size2, bounds, Math.Abs(rotation));
            }
        }
    }

    private static Size MeasureAlignedSize(Canvas _page, string this_grid_cell_text_area, Font font, SizeF bounds, PatternKind brh, PatternKind brv)
    {
        string realText = this_grid_cell_text_area;
        StringFormat format = new StringFormat();
        format.Alignment = ToStringAlignment(brh);
        format.LineAlignment = ToStringAlignment(brv);
        // Assigning replaces any flags, and trailing spaces count toward the width.
        format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
        //Applies font and string format to the text
        SizeF sizef = _page.MeasureString(realText, font, bounds, format);
        int width = DrawingUtils.RoundUp(sizef.Width);
        int height = DrawingUtils.RoundUp(sizef.Height);
        return new Size(width, height);
        
    }

    /// <summary>
    /// 根据旋转角度和边界框返回显示字符串所需的具体大小.
    /// </summary>
    private static Size MeasureRotatedStringSize(SizeF measuredSize, SizeF bounds, Int32 rotation)
    {
        Boolean done = false;
        // Taking the angle modulo 90 makes 135 behave as 45, and Abs after the modulo keeps
        // negative remainders positive.
        Double rads = (Math.Abs(rotation % 90) / 180.0) * Math.PI;
        // These are the sides of the box around the rotated rectangle: 100×20 at 30 degrees gives
        // w = 86.6 + 10 = 96.6 and h = 50 + 17.3 = 67.3.
        Double w = measuredSize.Width * Math.Cos(rads) + measuredSize.Height * Math.Sin(rads);
        Double h = measuredSize.Width * Math.Sin(rads) + measuredSize.Height * Math.Cos(rads);

        // Scales both sides by the same factor, keeping the aspect ratio. A width fit may leave
        // the height too large, and a height fit then only shrinks the width, so at most two
        // rescales occur. With bounds 80×100 the example becomes 80×55.7.
        while (!done)
        {
            if (w > bounds.Width)
            {
                h *= bounds.Width / w;
                w = bounds.Width;
                continue;
            }
            else if (h > bounds.Height)
            {
                w *= bounds.Height / h;
                h = bounds.Height;
                continue;
            }
            else
            {
                done = true;
            }
        }

        return new Size(DrawingUtils.RoundUp(w), DrawingUtils.RoundUp(h));
    }

    internal static Size MeasureTextSize(Canvas _page, String text, Font font)
    {
        SizeF sizef = _page.MeasureString(text, font);
        Int32 width = DrawingUtils.RoundUp(sizef.Width);
        Int32 height = DrawingUtils.RoundUp(sizef.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// 返回在(宽、高)对象中显示的字符串大小(已经过微调且不带有尾随空格符).
    /// </summary>
    public static Size MeasureRotatedText(Canvas _page, string this_grid_cell_text_area, int rotation, Font font, SizeF bounds, PatternKind brh, PatternKind brv)
    {
        rotation = Math.Abs(rotation);
        if (rotation == 0)
        {
            return MeasureAlignedText(_page, this_grid_cell_text_area, font, bounds, brh, brv);
        }
        else if (rotation == 90)
        {
            // Converting through Size truncates fractional bounds before measuring.
            Size size = MeasureAlignedTextInSize(_page, this_grid_cell_text_area, font, new Size((Int32)bounds.Height, (Int32)bounds.Width), brh, brv);
            return new Size(size.Height, size.Width);
        }
        else
        {
            SizeF sizef = _page.MeasureString(this_grid_cell_text_area, font, new PointF(0, 0), new StringFormat(StringFormat.GenericTypographic));
            return MeasureRotatedStringSize(sizef, bounds, Math.Abs(rotation));
        }
    }
    

    private static Size MeasureAlignedText(Canvas _page, string this_grid_cell_text_area, Font font,
        SizeF bounds, PatternKind brh, PatternKind brv)
    {
        // GenericTypographic without MeasureTrailingSpaces leaves trailing spaces out of the
        // width.
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = ToStringAlignment(brh);
        format.LineAlignment = ToStringAlignment(brv);
        //Applies font and string format to the text
        SizeF sizef = _page.MeasureString(this_grid_cell_text_area, font, bounds, format);
        int width = DrawingUtils.RoundUp(sizef.Width);
        int height = DrawingUtils.RoundUp(sizef.Height);

        return new Size(width, height);
    }

    /// <summary>
    /// 计算不换行时的文字显示大小 (已微调).
    /// </summary>
    public static SizeF MeasureUnwrappedText(Canvas _page, String text, Font font)
    {
        StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
        // A layout width of int.MaxValue stops wrapping, so each line is measured at full length.
        SizeF SizeF = _page.MeasureString(text, font, int.MaxValue, sf);
        int Width = DrawingUtils.RoundUp(SizeF.Width);
        int Height = DrawingUtils.RoundUp(SizeF.Height);
        return new SizeF(Width, Height);
    }
    
    /// <summary>
    /// 返回在(宽、高)对象中显示的字符串大小(微调).
    /// </summary>
    public static SizeF MeasureWrappedText(Canvas _page, string text, Font font, SizeF bounds)
    {
        bounds = new SizeF(bounds.Width, bounds.Height);
        // Line height sets the single-line threshold (1.5 lines), the empty-text height, the
        // widened bounds and the pixel row sampled later.
        int lineHeight = DrawingUtils.RoundUp(_page.Context().GetFontHeight(font));

        StringFormat sf;
        SizeF sizef;
        bool flag;

        // Null or empty text yields zero width and one line of height.
        if (text == null || text.Length == 0)
            return new SizeF(0, lineHeight);

        Regex lineBreakRegex = new Regex("");
        Regex paddingRegex = new Regex("");
        if (!paddingRegex.IsMatch(text) && paddingRegex.IsMatch(text.Substring(text.Length - 1)))
            text += "";

        if (!lineBreakRegex.IsMatch(text) && paddingRegex.IsMatch(text))
        {
            SizeF sizefx, sizefy;

            // More than 1.5 lines means the text is already multi-line, so that measurement is
            // returned unrefined.
            SizeF lineSize = _page.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            if (lineSize.Height > lineHeight * 1.5f)
                return lineSize;

            string padding = "";
            string Text2 = padding + text + padding;
            SizeF MaxSize = new SizeF(int.MaxValue, int.MaxValue); // 设置无边界框以测量最长、最右的字符.

            sizefx = MeasureWrappedText(_page, padding, font, MaxSize);
            sizefy = MeasureWrappedText(_page, Text2, font, MaxSize);

            // Subtracts the padding once per side: a padded width of 50 with padding 8 gives 34.
            float paddedWidth = sizefy.Width - 2f * sizefx.Width;
            // The negated test also catches NaN, which falls back to a fifth of the line height.
            if (!(paddedWidth > 0f))
                paddedWidth = lineHeight / 5f;
            return new SizeF(paddedWidth, lineSize.Height);
        }

        sf = new StringFormat(StringFormat.GenericTypographic);
        sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

        sizef = _page.MeasureString(text, font, bounds, sf);
        flag = false;
        // A single-line result is measured again with the bounds widened by one line height, and
        // the flag selects the one-row pixel scan below.
        if (sizef.Height < lineHeight * 1.5f)
        {
            text += "";
            bounds.Width += lineHeight;
            sizef = _page.MeasureString(text, font, bounds, sf);
            flag = true;
        }

        Bitmap bitmap;
        Graphics graphics;
        Int32 width, height;
        float fixedWidth;

        // An empty or sub-pixel measurement cannot be scanned, so it is returned as is.
        height = DrawingUtils.RoundUp(sizef.Height);
        if (height < 1)
            return sizef;

        if (sizef.Width < 1)
            return sizef;

        // The bitmap is a tenth of the measured width (at least 10 pixels), so only the right end
        // of the text is drawn into it.
        width = (Int32)(sizef.Width * 0.1);
        if (width < 10)
            width = 10;
        bitmap = new Bitmap(width, height);
        graphics = Graphics.FromImage(bitmap);
        // Drawing at x = width − fixedWidth puts the right edge of the text at the right edge of
        // the bitmap. For example, 200.3 measured gives a 20-pixel bitmap, and the text starts at
        // about −181.
        fixedWidth = DrawingUtils.RoundUp(sizef.Width);

        Color color;
        if (flag)
        {
            graphics.Clear(Color.White);
            graphics.DrawString(text, font, Brushes.Black, width - fixedWidth, 0, sf);
            // Scans leftward along the middle row of the first line. The decrement runs before the
            // ink test, so the column where ink is found is also subtracted.
            for (int startX = width - 1; startX >= 0; startX--)
            {
                fixedWidth--;
                color = bitmap.GetPixel(startX, lineHeight / 2);
                // Only the red channel is tested; black or antialiased text on white lowers it
                // below 255.
                if (color.R != 255)
                    break;
            }
        }
        else
        {
            graphics.Clear(Color.White);
            // Drawing into a rectangle of the rounded-up width keeps the same wrapping as the
            // measurement.
            RectangleF rect = new RectangleF(width - fixedWidth, 0, fixedWidth, height);
            graphics.DrawString(text, font, Brushes.Black, rect, sf);
            // Each column is scanned top to bottom. Finding ink adds back the decrement, so only
            // blank trailing columns are removed: three blank columns reduce the width by 3.
            for (int startX = width - 1; startX >= 0; startX--)
            {
                fixedWidth--;
                bool found = false;
                for (int startY = 0; startY < height; startY++)
                {
                    color = bitmap.GetPixel(startX, startY);
                    if (color.R != 255)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    fixedWidth++;
                    break;
                }
            }
        }

        bitmap.Dispose();
        graphics.Dispose();
        // Returns the pixel-refined width with the rounded-up measured height.
        return new SizeF(fixedWidth, height);
    }

    /// <summary>
    /// Returns true for a fixed set of kana and punctuation strings; DrawCharacters draws these
    /// with DirectionVertical.
    /// </summary>
    private static bool NeedsVerticalLayout(string text)
    {
        if (text != null)
        {
            switch (text)
            {
                case "に":
                case "た":
                case "。":
                case "，":
                case "（":
                case "(":
                case "“":
                case "\"":
                case "‘":
                case "‘‘":
                case "い":
                case "う":
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 计算各行文字显示大小中的最大宽度 (已微调).
    /// </summary>
    public static float MeasureWidestLine(Canvas _page, string text, Font font)
    {
        // Null text throws ArgumentNullException from Regex.Split; every piece is measured with
        // the default format and the largest width is kept.
        string[] text_splited = new Regex("").Split(text);
        Size size;
        float num = 0.0f;
        for (int index = 0; index < text_splited.Length; ++index)
        {
            size = TextMeasure.MeasureTextSize(_page, text_splited[index], font);
            if (size.Width > (double)num)
                num = size.Width;

        }
        return num;
    }

    /// <summary>
    /// 计算各行不换行时文字显示大小中的最大宽度 (已微调).
    /// </summary>
    public static float MeasureWidestUnwrappedLine(Canvas _page, string text, Font font)
    {
        // Same loop as MeasureWidestLine but uses the typographic, unwrapped, rounded-up
        // measurement.
        string[] text_splited =  new Regex("").Split(text);
        float preferred_width = 0.0f;
        for (int index = 0; index < text_splited.Length; ++index)
        {
            SizeF sf = TextMeasure.MeasureUnwrappedText(_page, text_splited[index], font);
            if ((double)sf.Width > (double)preferred_width)
                preferred_width = sf.Width;
        }
        return preferred_width;
    }

    /// <summary>
    /// 返回字符串测量结果去除尾随空格后的Size.
    /// </summary>
    public static SizeF MeasureTrailingSpace(Canvas _page, string text, Font font)
    {
        // An int.MaxValue box keeps the refined measurement from wrapping.
        Size size1 = new Size(int.MaxValue, int.MaxValue);
        Size size2 = TextMeasure.MeasureTextSize(_page, text, font);
        SizeF sizef = TextMeasure.MeasureWrappedTextInSize(_page, text, font, size1);
        // Returns the default measurement minus the pixel-refined one per axis: 120×18 against
        // 112×18 gives 8×0.
        return new SizeF(size2.Width - (Single)sizef.Width, size2.Height - (Single)sizef.Height);
    }

    /// <summary>
    /// 返回在(宽、高)中指定的旋转大小的字符串显示大小中经过微调的字符大小.
    /// </summary>
    public static Size MeasureRotatedSizeBox(Canvas _page, string this_grid_cell_text_area, int rotation, Font font, Size bounds, PatternKind brh, PatternKind brv)
    {
        // Only converts Size bounds to SizeF before delegating.
        return MeasureRotatedSize(_page, this_grid_cell_text_area, rotation, font, new SizeF(bounds.Width, bounds.Height), brh, brv);
    }

    /// <summary>
    /// 返回在(宽、高)中指定的旋转大小的字符串显示大小中经过微调的字符大小.
    /// </summary>
    public static Size MeasureRotatedTextInSize(Canvas _page, string this_grid_cell_text_area, int rotation, Font font, Size bounds, PatternKind brh, PatternKind brv)
    {
        return MeasureRotatedText(_page, this_grid_cell_text_area, rotation, font, new SizeF(bounds.Width, bounds.Height), brh, brv);
    }
    
    /// <summary>
    /// 返回在(宽、高)中显示的字符串大小(已经过微调且不带有尾随空格符).
    /// </summary>
    public static Size MeasureAlignedTextInSize(Canvas _page, string this_grid_cell_text_area, Font font, Size bounds, PatternKind brh, PatternKind brv)
    {
        return MeasureAlignedText(_page, this_grid_cell_text_area, font, new SizeF(bounds.Width, bounds.Height), brh, brv);
    }

    /// <summary>
    /// 返回字符串大小(已微调)
    /// </summary>
    public static SizeF MeasureWrappedTextInSize(Canvas _page, string text, Font font, Size bounds)
    {
        // Converts Size bounds to SizeF, so the pixel refinement of MeasureWrappedText applies.
        return MeasureWrappedText(_page, text, font, new SizeF(bounds.Width, bounds.Height));
    }

    public static void DrawCharacters(Canvas _page1, String text, Font font, Color color, Single x, Single y, Single cellWidth, Single cellHeight)
    {
        string this_grid_cell_text_area;
        // The first character sets the row height and the column width for every character; empty
        // text throws ArgumentOutOfRangeException from Substring.
        SizeF sizeWords = _page1.MeasureString(text.Substring(0, 1), font);
        using (Brush brush = new SolidBrush(color))
        {
            for (Int32 i = 0; i < text.Length; i++)
            {
                this_grid_cell_text_area = text.Substring(i, 1);
                SizeF size = _page1.MeasureString(this_grid_cell_text_area, font);

                // Stops before a character would pass the cell bottom: with 20-pixel rows and a
                // cell height of 70, three characters are drawn.
                if ((sizeWords.Height * (i + 1)) > cellHeight)
                    break;

                if (TextMeasure.NeedsVerticalLayout(this_grid_cell_text_area))
                {
                    StringFormat format = new StringFormat();
                    format.FormatFlags |= StringFormatFlags.DirectionVertical;
                    // The glyph is turned, so its height takes the place of its width when
                    // centering it on the first character's column.
                    _page1.DrawString(this_grid_cell_text_area, font, brush, (Single)(x - (size.Height - sizeWords.Width) / 2), y, format);
                }
                else
                {
                    // Offsets each character by half its width difference from the first
                    // character, centering them on one column.
                    _page1.DrawString(this_grid_cell_text_area, font, brush, (Single)(x - (size.Width - sizeWords.Width) / 2), y);
                }

                y += sizeWords.Height;
            }
        }
    }

    /// <summary>
    /// Serves both axes. Left and Top map to Near, and Right and Bottom map to Far. Center and
    /// every other kind map to Center.
    /// </summary>
    public static StringAlignment ToStringAlignment(PatternKind brh)
    {
        switch (brh)
        {
            case PatternKind.Center:
                {
                    return StringAlignment.Center;
                }
            case PatternKind.Left:
            case PatternKind.Top:
                {
                    return StringAlignment.Near;
                }
            case PatternKind.Bottom:
            case PatternKind.Right:
                {
                    return StringAlignment.Far;
                }
        }
        return StringAlignment.Center;
    }
}
