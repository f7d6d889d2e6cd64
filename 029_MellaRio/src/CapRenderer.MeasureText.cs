/*
 * Measures the drawn size of a string in a font by refining a GDI+ measurement with a pixel scan.
 * Null or empty text gives zero width and one line of height. Text matching a pattern is measured
 * with padding on both sides, and the padding width is then subtracted. Other text is measured
 * typographically, drawn right-aligned into a small white bitmap, and its width is trimmed column
 * by column from the right until a non-white pixel appears.
 */
using System.Drawing;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;
internal partial struct CapRenderer
{
    public static SizeF MeasureText(Canvas canvas, string text, Font font, SizeF layoutSize)
    {
        // The line height is rounded up and serves both as the height for empty text and as the
        // single-line limit (1.5 lines).
        int lineHeight = CeilingToInt((double)canvas.Context().GetFontHeight(font));
        if (text == null)
        {
            return new SizeF(0, lineHeight);
        }
        if (text.Length == 0)
        {
            return new SizeF(0, lineHeight);
        }
        Regex regex = new Regex(RecordTableEnumerator.b("", 14));
        // The pattern comes from RecordTableEnumerator.b and is tested on the whole text and on
        // its last character.
        if (regex.IsMatch(text) || regex.IsMatch(text.Substring(text.Length - 1)))
        {
            SizeF c = canvas.MeasureString(text, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));
            // Anything taller than 1.5 lines is treated as multi-line, and the raw measurement is
            // returned.
            if (c.Height > lineHeight * 1.5f)
            {
                return c;
            }
            string padding = RecordTableEnumerator.b("", 14);
            string paddedText = padding + text + padding;
            SizeF maxSize = new SizeF(2.1474836E+09f, 2.1474836E+09f);
            SizeF paddingSize = MeasureText(canvas, padding, font, maxSize);
            SizeF paddedSize = MeasureText(canvas, paddedText, font, maxSize);
            float textWidth;
            // If the padded width minus both padding widths is not positive, a fifth of the line
            // height is used instead: a line height of 20 gives 4.
            if (paddedSize.Width - 2f * paddingSize.Width > 0f)
            {
                textWidth = paddedSize.Width - 2f * paddingSize.Width;
            }
            else
            {
                textWidth = lineHeight / 5f;
            }
            return new SizeF(textWidth, c.Height);
        }
        StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
        SizeF size = canvas.MeasureString(text, font, layoutSize, stringFormat);
        bool flag = false;
        // Single-line text gets a suffix and a layout one line height wider; the flag selects the
        // one-row scan below.
        if (size.Height < lineHeight * 1.5f)
        {
            text += RecordTableEnumerator.b("", 14);
            layoutSize.Width += lineHeight;
            size = canvas.MeasureString(text, font, layoutSize, stringFormat);
            flag = true;
        }
        int height = CeilingToInt((double)size.Height);
        if (height < 1)
        {
            return size;
        }
        if (size.Width < 1f)
        {
            return size;
        }
        // The bitmap is a tenth of the measured width but at least 10 pixels wide: a width of 250
        // gives 25. Drawing at num - width places only the text's right end inside it.
        int num = (int)(size.Width * 0.1);
        if (num < 10)
        {
            num = 10;
        }
        Bitmap bitmap = new Bitmap(num, height);
        Graphics gr = Graphics.FromImage(bitmap);
        float width = CeilingToInt((double)size.Width);
        if (flag)
        {
            gr.Clear(Color.White);
            gr.DrawString(text, font, Brushes.Black, num - width, 0f, stringFormat);
            // Each column subtracts one from width. Only the middle row is sampled, and the
            // decrement for the first inked column is kept.
            for (int column = num - 1; column >= 0; column--)
            {
                width--;
                Color pixel = bitmap.GetPixel(column, lineHeight / 2);
                if (pixel.R != 255)
                {
                    break;
                }
            }
        }
        else
        {
            gr.Clear(Color.White);
            RectangleF layoutRectangle = new RectangleF(num - width, 0f, width, height);
            gr.DrawString(text, font, Brushes.Black, layoutRectangle, stringFormat);
            // All rows are checked here; on finding ink, width is raised again so the inked column
            // counts.
            for (int column = num - 1; column >= 0; column--)
            {
                width--;
                int row = 0;
                while (row < height)
                {
                    Color pixel = bitmap.GetPixel(column, row);
                    if (pixel.R != 255)
                    {
                        break;
                    }
                    row++;
                }
                if (row < height)
                {
                    width++;
                    break;
                }
            }
        }
        bitmap.Dispose();
        gr.Dispose();
        return new SizeF(width, height);
    }

    internal static float MeasureFontPadding(Font font)
    {
        // The padding is a quarter of the font size: 12 gives 3.
        return font.Size / 4f;
    }
}
