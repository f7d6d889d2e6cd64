/*
 * Measures and draws text that can be rotated, through a Canvas and GDI+ StringFormat objects.
 * Angles of 0 and 90 degrees (either sign) are handled by measuring or drawing inside the given
 * box, with width and height swapped for 90. Other angles measure the unwrapped text and grow its
 * size to the rotated bounding box, shrunk to fit the limit. The public methods convert
 * Rectangle/Size arguments to their float forms and pass them to the float overloads.
 * MeasureEllipsizedText refines a GDI+ width by rendering the text's right end into a small bitmap
 * and trimming blank pixel columns.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal struct RotatedTextHelper
{
    /// <summary>
    /// 绘制旋转文本(以Rectangle)
    /// </summary>
    /// <param name="g">绘图对象</param>
    /// <param name="rect">区域</param>
    /// <param name="str">字符串</param>
    /// <param name="angle">旋转度数</param>
    /// <param name="font">字体</param>
    /// <param name="color">颜色</param>
    /// <param name="halign">水平对齐</param>
    /// <param name="valign">垂直对齐</param>
    public static void DrawRotatedText(Canvas g, Rectangle rect, string str, int angle, Font font, Color color, PatternKind halign, PatternKind valign)
    {
        DrawRotatedTextBounds(g, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), str, angle, font, color, halign, valign);
    }

    /// <summary>
    /// 绘制旋转文本(以RectangleF)
    /// </summary>
    public static void DrawRotatedTextBounds(Canvas g, RectangleF rect, string str, int angle, Font font, Color color, PatternKind halign, PatternKind valign)
    {
        StringFormat sf = new StringFormat();
        sf.Alignment = ToStringAlignment(halign);
        sf.LineAlignment = ToStringAlignment(valign);
        int _angle = Math.Abs(angle);
        if (_angle == 0)
        {
            g.DrawString(str, font, new SolidBrush(color), rect, sf);
        }
        else if (_angle == 90)
        {
            // The branch is chosen by the absolute angle, but the rotation uses the signed angle,
            // so -90 turns the text the other way. Translating before rotating makes the rotation
            // pivot on the rectangle's center.
            g.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            g.RotateTransform(-angle);
            // Width and height are swapped and the box is centered on the new origin, so wrapping
            // and alignment follow the rotated extents.
            rect = new RectangleF(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);
            g.DrawString(str, font, new SolidBrush(color), rect, sf);
            g.ResetTransform();
        }
        else
        {
            // The diagonal is the longest straight run that fits in the box; for a 30×40 box it is
            // 50. It caps the width used to measure the text without wrapping.
            double size = Math.Sqrt(Math.Pow(rect.Width, 2) + Math.Pow(rect.Height, 2));
            sf.FormatFlags = StringFormatFlags.NoWrap;
            SizeF rectSize = g.MeasureString(str, font, (int)size, sf);
            g.TranslateTransform(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            g.RotateTransform(-angle);
            // The drawing box is the measured text size centered on the rotation point, so the
            // text is centered in the original rectangle at any angle.
            rect = new RectangleF(-rectSize.Width / 2, -rectSize.Height / 2, rectSize.Width, rectSize.Height);
            g.DrawString(str, font, new SolidBrush(color), rect, sf);
            g.ResetTransform();
        }
    }

    /// <summary>
    /// 获取包含旋转角文本的size
    /// </summary>
    public static Size MeasureRotatedText(Canvas g, string str, int angle, Font font, Size size, PatternKind halign, PatternKind valign)
    {
        SizeF sizeF = new SizeF(size.Width, size.Height);
        return MeasureRotatedTextArea(g, str, angle, font, sizeF, halign, valign);
    }

    /// <summary>
    /// 获取包含旋转角文本的size
    /// </summary>
    public static Size MeasureRotatedTextArea(Canvas g, string str, int angle, Font font, SizeF size, PatternKind halign, PatternKind valign)
    {
        // A string ending in a space gets one more space before any measurement here, in every
        // angle branch.
        if (str.EndsWith(" ")) str += " ";
        Size outsize = MeasureTextLines(g, str, font, size, halign, valign);
        int _angle = Math.Abs(angle);
        if (_angle == 0)
        {
            return outsize;
        }
        else if (_angle == 90)
        {
            // The limit is given with width and height swapped, and the result is swapped back,
            // giving the unrotated footprint of text laid out sideways.
            Size tempsize = MeasureTextLines(g, str, font, new SizeF((int)size.Height, (int)size.Width), halign, valign);
            return new Size(tempsize.Height, tempsize.Width);
        }
        else
        {
            // For other angles the text is measured with no width limit from the origin, and
            // FitRotatedSize then turns that size into a rotated bounding box.
            SizeF rectSize = g.MeasureString(str, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
            return FitRotatedSize(rectSize, size, Math.Abs(angle));
        }
    }

    /// <summary>
    /// 获取包含旋转角文本的size
    /// </summary>
    public static Size MeasureRotatedSize(Canvas g, string str, int angle, Font font, Size size, PatternKind halign, PatternKind valign)
    {
        SizeF sizeF = new SizeF(size.Width, size.Height);
        return MeasureRotatedArea(g, str, angle, font, sizeF, halign, valign);
    }

    /// <summary>
    /// 获取包含旋转角文本的size
    /// </summary>
    public static Size MeasureRotatedArea(Canvas g, string str, int angle, Font font, SizeF size, PatternKind halign, PatternKind valign)
    {
        // Unlike MeasureRotatedTextArea, this uses typographic formatting through MeasureTextBlock
        // and leaves trailing spaces untouched.
        int _angle = Math.Abs(angle);
        if (_angle == 0)
        {
            return MeasureTextBlock(g, str, font, size, halign, valign);
        }
        else if (_angle == 90)
        {
            Size tempsize = MeasureTextBlock(g, str, font, new SizeF((int)size.Height, (int)size.Width), halign, valign);
            return new Size(tempsize.Height, tempsize.Width);
        }
        else
        {
            SizeF rectSize = g.MeasureString(str, font, new PointF(0f, 0f), new StringFormat(StringFormat.GenericTypographic));
            return FitRotatedSize(rectSize, size, Math.Abs(angle));
        }
    }

    /// <summary>
    /// Returns the rounded-up bounding box of the text rotated by the angle, scaled down
    /// proportionally so it fits first the width and then the height of the limit. Example: text
    /// 100×20 at 30° gives 96.6 wide and 67.3 tall. With a limit 80 wide that becomes 80 by 55.75,
    /// rounded up to 80×56.
    /// </summary>
    private static Size FitRotatedSize(SizeF textSize, SizeF size, int angle)
    {
        // Only the angle modulo 90 is used, converted to radians; 120 acts as 30, and 180 acts as
        // 0, which leaves the size unrotated.
        double useAngle = (Math.Abs(angle % 90) / 180d) * Math.PI;
        double bw = textSize.Width * Math.Cos(useAngle) + textSize.Height * Math.Sin(useAngle);  //以角度a等于一个边角进行计算的宽 求最大宽度 bw为有旋转角的最大宽度
        double bh = textSize.Width * Math.Sin(useAngle) + textSize.Height * Math.Cos(useAngle);  //以角度a等于一个边角进行计算的高 求最大高度 bh 为有旋转角的最大高度
        if (bw > size.Width)
        {
            bh = (size.Width * bh) / bw;
            bw = size.Width;
        }
        if (bh > size.Height)
        {
            bw = (size.Height * bw) / bh;
            bh = size.Height;
        }

        return new Size(RenderHelpers.CeilingToInt(bw), RenderHelpers.CeilingToInt(bh));
    }

    /// <summary>
    /// 测量文本占用面积
    /// </summary>
    private static Size MeasureTextLines(Canvas g, string str, Font font, SizeF size, PatternKind halign, PatternKind valign)
    {
        StringFormat format = new StringFormat();
        format.Alignment = ToStringAlignment(halign);
        format.LineAlignment = ToStringAlignment(valign);
        SizeF rectSize = g.MeasureString(str, font, size, format);
        int width = RenderHelpers.CeilingToInt(rectSize.Width);
        int height = RenderHelpers.CeilingToInt(rectSize.Height);
        // For an EmfExporter canvas whose string passes this check, the size is rebuilt from the
        // split pieces: the widest piece's rounded width and the sum of the pieces' rounded
        // heights.
        if (g is EmfExporter && str != null && str.Contains(""))
        {
            width = 0;
            height = 0;
            string[] lines = str.Split("".ToCharArray());
            for (int ind = 0; ind < lines.Length; ind++)
            {
                SizeF lineSize = g.MeasureString(lines[ind], font, size, format);
                width = width < lineSize.Width ? RenderHelpers.CeilingToInt(lineSize.Width) : width;
                height += RenderHelpers.CeilingToInt(lineSize.Height);
            }
        }
        return new Size(width, height);
    }

    /// <summary>
    /// Uses the default StringFormat and no size limit, rounding each dimension up to a whole
    /// pixel.
    /// </summary>
    internal static Size MeasureTextSize(Canvas g, string str, Font font)
    {
        SizeF sizeF = g.MeasureString(str, font);
        int width = RenderHelpers.CeilingToInt(sizeF.Width);
        int height = RenderHelpers.CeilingToInt(sizeF.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// 测量文本占用面积
    /// </summary>
    private static Size MeasureTextBlock(Canvas g, string str, Font font, SizeF size, PatternKind halign, PatternKind valign)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.Alignment = ToStringAlignment(halign);
        format.LineAlignment = ToStringAlignment(valign);
        SizeF rectSize = g.MeasureString(str, font, size, format);
        int width = RenderHelpers.CeilingToInt(rectSize.Width);
        int height = RenderHelpers.CeilingToInt(rectSize.Height);
        return new Size(width, height);
    }

    /// <summary>
    /// A layout width of int.MaxValue keeps the text from wrapping. The float result holds whole
    /// numbers because each side is rounded up first.
    /// </summary>
    public static SizeF MeasureUnwrappedText(Canvas g, string str, Font font)
    {
        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        SizeF rectSize = g.MeasureString(str, font, int.MaxValue, format);
        int width = RenderHelpers.CeilingToInt(rectSize.Width);
        int height = RenderHelpers.CeilingToInt(rectSize.Height);
        return new SizeF(width, height);
    }

    /// <summary>
    /// 获取字符串占用面积
    /// </summary>
    /// <param name="str">字符串</param>
    /// <param name="font">字体</param>
    public static SizeF MeasureEllipsizedText(Canvas g, string str, Font font, Size size)
    {
        SizeF sizef = new SizeF(size.Width, size.Height);
        return MeasureEllipsizedText(g, str, font, sizef);
    }

    /// <summary>
    /// 获取字符串占用面积
    /// </summary>
    /// <param name="str">字符串</param>
    /// <param name="font">字体</param>
    public static SizeF MeasureEllipsizedText(Canvas g, string str, Font font, SizeF size)
    {
        size = new SizeF(size.Width, size.Height);
        // Null or empty text measures as zero width and one line of the font's height.
        int lineHeight = RenderHelpers.CeilingToInt(g.Context().GetFontHeight(font));
        if (str == null || str.Length == 0)
        {
            return new SizeF(0f, lineHeight);
        }

        // regOne matches any run of characters above U+00FF followed by one final character in
        // U+0000–U+00FF. regAll matches text that starts above U+00FF and holds exactly one
        // character in that low range.
        Regex regOne = new Regex("^[^\x00-\xff]*[\x00-\xff]$");
        Regex regAll = new Regex(@"^[^\x00-\xff][^\x00-\xff]*[\x00-\xff][^\x00-\xff]*$");
        if (!regAll.IsMatch(str) && regAll.IsMatch(str.Substring(str.Length - 1)))
        {
            str += "";
        }

        // This is taken for text that starts above U+00FF and has its single low-range character
        // somewhere other than the end.
        if (!regOne.IsMatch(str) && regAll.IsMatch(str))
        {
            SizeF tempRect = g.MeasureString(str, font, new PointF(0f, 0f), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // Text taller than one and a half lines is returned as measured, without the padding
            // step.
            if (tempRect.Height > lineHeight * 1.5f)
            {
                return tempRect;
            }
            string pad = "　";
            // The text is wrapped in the pad character on both sides, and twice the pad's width is
            // taken off. This keeps the width of edge spacing that measuring the bare string could
            // drop. If the difference is not positive, a fifth of the line height is used instead;
            // for a line height of 20 that is 4.
            string padded = string.Concat(pad, str, pad);
            SizeF maxSize = new SizeF(int.MaxValue, int.MaxValue);
            SizeF padSize = MeasureEllipsizedText(g, pad, font, maxSize);
            SizeF paddedSize = MeasureEllipsizedText(g, padded, font, maxSize);
            float textWidth = paddedSize.Width - 2f * padSize.Width > 0f ? paddedSize.Width - 2f * padSize.Width : lineHeight / 5f;
            return new SizeF(textWidth, tempRect.Height);
        }

        StringFormat format = new StringFormat(StringFormat.GenericTypographic);
        format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF rectSize = g.MeasureString(str, font, size, format);
        bool appended = false;
        // Single-line text gets the suffix appended and one line height of extra room, and is
        // measured again. The flag then picks the single-row scan below.
        if (rectSize.Height < lineHeight * 1.5f)
        {
            str += "";
            size.Width += lineHeight;
            rectSize = g.MeasureString(str, font, size, format);
            appended = true;
        }

        int height = RenderHelpers.CeilingToInt(rectSize.Height);
        // With a zero height or a width under one pixel, no bitmap is made; a Bitmap with a zero
        // dimension cannot be created.
        if (height < 1 || rectSize.Width < 1f)
        {
            return rectSize;
        }

        // Only the right tenth of the text is rendered, but at least 10 pixels: a width of 250
        // gives 25 columns, and a width of 60 gives 10.
        int bmpWidth = (int)(rectSize.Width * 0.1);
        if (bmpWidth < 10)
        {
            bmpWidth = 10;
        }
        Bitmap bitmap = new Bitmap(bmpWidth, height);
        Graphics graphics = Graphics.FromImage(bitmap);
        float width = RenderHelpers.CeilingToInt(rectSize.Width);
        if (appended)
        {
            graphics.Clear(Color.White);
            // Drawing at x = bmpWidth - width puts the text's right end at the bitmap's right
            // edge. The scan walks columns leftward on the middle row of the first line and takes
            // one pixel off for each column, including the first non-white one. Three blank
            // columns followed by ink reduce the width by 4.
            graphics.DrawString(str, font, Brushes.Black, bmpWidth - width, 0f, format);
            for (int col = bmpWidth - 1; col >= 0; col--)
            {
                width--;
                if (bitmap.GetPixel(col, lineHeight / 2).R != 255)
                {
                    break;
                }
            }
        }
        else
        {
            graphics.Clear(Color.White);
            // Here every row of each column is checked. The increment on finding ink gives back
            // that column, so three blank columns reduce the width by 3. A bitmap with no ink at
            // all reduces it by the full bitmap width.
            RectangleF bounds = new RectangleF(bmpWidth - width, 0f, width, height);
            graphics.DrawString(str, font, Brushes.Black, bounds, format);
            for (int col = bmpWidth - 1; col >= 0; col--)
            {
                width--;
                int row = 0;
                while (row < height && bitmap.GetPixel(col, row).R == 255)
                {
                    row++;
                }
                if (row < height)
                {
                    width++;
                    break;
                }
            }
        }

        if (bitmap != null)
        {
            bitmap.Dispose();
        }
        if (graphics != null)
        {
            graphics.Dispose();
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// 对齐方式换算
    /// </summary>
    public static StringAlignment ToStringAlignment(PatternKind align)
    {
        // Left and Top map to Near, Right and Bottom map to Far, and Center or any other value
        // maps to Center.
        switch (align)
        {
            case PatternKind.Center:
                return StringAlignment.Center;
            case PatternKind.Top:
            case PatternKind.Left:
                return StringAlignment.Near;
            case PatternKind.Right:
            case PatternKind.Bottom:
                return StringAlignment.Far;
            default:
                return StringAlignment.Center;
        }
    }

    public static float MeasureMaxLineWidth2(Canvas g, string str, Font font, bool cuteNL)
    {
        // Splitting on each \n or \r separately makes "\r\n" produce an empty piece between them.
        // A null string makes Regex.Split throw.
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"[\n\r]");
        string[] array = reg.Split(str);
        var fw = 0.0f;
        for (var ind = 0; ind < array.Length; ind++)
        {
            // With cuteNL each line goes through MeasureTextSize, which uses default formatting
            // and rounds up. Otherwise the raw MeasureString width is used.
            var rect = cuteNL ? RenderHelpers.ToSizeF(MeasureTextSize(g, array[ind], font)) : g.MeasureString(array[ind], font);
            if (rect.Width > fw)
                fw = rect.Width;
        }
        return fw;
    }   //获取文本准确宽度

    public static float MeasureMaxLineWidth(Canvas g, string str, Font font, bool cuteNL)
    {
        System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"[\n\r]");
        string[] array = reg.Split(str);
        var fw = 0.0f;
        for (var ind = 0; ind < array.Length; ind++)
        {
            // With cuteNL this variant uses MeasureUnwrappedText, which lays text out
            // typographically with no width limit, rather than the default format.
            var rect = cuteNL ? MeasureUnwrappedText(g, array[ind], font) : g.MeasureString(array[ind], font);
            if (rect.Width > fw)
                fw = rect.Width;
        }
        return fw;
    }   //获取文本准确宽度

    /// <summary>
    /// Returns how much the default rounded-up measurement exceeds the pixel-trimmed measurement
    /// from MeasureEllipsizedText in each dimension. Both measure without a practical size limit.
    /// </summary>
    public static SizeF MeasureTextSlack(Canvas g, string str, Font font)
    {
        Size s = new Size(int.MaxValue, int.MaxValue);
        var size = MeasureTextSize(g, str, font);
        var ws = MeasureEllipsizedText(g, str, font, s);
        return new SizeF(size.Width - ws.Width, size.Height - ws.Height);
    }         //多余宽度
}
