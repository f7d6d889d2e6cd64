/*
 * Converts an image into Windows Metafile bytes through GDI+, and builds the text fragments that
 * describe a text box's shape properties: wrapping, alignment, anchoring origin, position and
 * size, border, line style and fill. Most helpers map one enum value to one fragment, either built
 * with BuildRtfGroup or joined directly to the separator field, and return an empty string for
 * values they do not list. WriteTextBox pulls these helpers together in a fixed order into one
 * buffer and hands it to EndnoteBuffer. It then writes the box's body items and appends a closing
 * fragment to EndnoteBuffer afterwards.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class DocumentTextExporter : LayoutConstants, IDisposable
{
    // Methods
    private byte[] ConvertImageToWmf(System.Drawing.Image source)
    {
        // Locals are declared outside the try so the finally block can release whichever objects
        // were created before a failure; any exception still propagates, so the method either
        // returns the converted bytes or throws.
        byte[] buffer = null;
        MemoryStream stream = null;
        Graphics graphics = null;
        Metafile metafile = null;
        try
        {
            stream = new MemoryStream();
            // The bitmap only supplies a device context for the metafile to be recorded against;
            // its pixels are never drawn to.
            Bitmap image = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            using (graphics = Graphics.FromImage(image))
            {
                IntPtr hdc = graphics.GetHdc();
                metafile = new Metafile(stream, hdc);
                // The device context is released before the Graphics object is disposed, because
                // the Graphics cannot be used or disposed while it still holds the context.
                graphics.ReleaseHdc(hdc);
            }
            // The source is drawn at its own pixel size, so a 300x200 image is recorded into a
            // 300x200 rectangle; disposing this Graphics at the end of the using block ends the
            // recording before the handle is taken.
            using (graphics = Graphics.FromImage(metafile))
            {
                graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height));
            }
            IntPtr henhmetafile = metafile.GetHenhmetafile();
            // The first call passes a zero size and no buffer, which only asks GDI+ how many bytes
            // the WMF data needs; the second call fills an array of exactly that size.
            uint size = GdipEmfToWmfBits(henhmetafile, 0, null, 8, OptionFlags.Default);
            byte[] dst = new byte[size];
            GdipEmfToWmfBits(henhmetafile, size, dst, 8, OptionFlags.Default);
            buffer = dst;
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (metafile != null)
            {
                metafile.Dispose();
            }
            if (stream != null)
            {
                stream.Close();
            }
        }
        return buffer;
    }

    private string WrappingToRtf(WelriTec.Documents.TextWrappingStyle style, WelriTec.Documents.TextWrappingType type)
    {
        switch (style)
        {
            case WelriTec.Documents.TextWrappingStyle.Square:
            case WelriTec.Documents.TextWrappingStyle.Tight:
                // Only Square and Tight wrapping add the wrap-side fragment from
                // WrappingTypeToRtf; every other style, including values not listed, returns the
                // shorter fixed fragment.
                return this.separator + "\x0018/wx:pBdr>" + this.WrappingTypeToRtf(type);

            case WelriTec.Documents.TextWrappingStyle.Through:
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
            case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
            case WelriTec.Documents.TextWrappingStyle.Behind:
            default:
                return this.separator + "\x000b>";
        }
    }

    /// <summary>
    /// Left and Right share one fragment, and Both and Largest share another; any other value adds
    /// nothing.
    /// </summary>
    private string WrappingTypeToRtf(WelriTec.Documents.TextWrappingType type)
    {
        switch (type)
        {
            case WelriTec.Documents.TextWrappingType.Left:
            case WelriTec.Documents.TextWrappingType.Right:
                return this.separator + "\x0010\n";

            case WelriTec.Documents.TextWrappingType.Both:
            case WelriTec.Documents.TextWrappingType.Largest:
                return this.separator + "\x0010\f";
        }
        return string.Empty;
    }

    /// <summary>
    /// Appends the separator twice, with a literal backslash-x between them, then the name, the
    /// separator and the value, ending with a newline. For name "a" and value "b" the result is
    /// separator, separator, \x, a, separator, b, newline; the empty-string appends add nothing.
    /// </summary>
    private string BuildRtfGroup(string name, string value)
    {
        OutputBuffer buffer = new OutputBuffer();
        buffer.Append("" + this.separator + "");
        buffer.Append("" + this.separator + @"\x");
        buffer.Append(name);
        buffer.Append("");
        buffer.Append("" + this.separator + "");
        buffer.Append(value);
        buffer.Append("");
        buffer.Append(Environment.NewLine);
        return buffer.ToString();
    }

    /// <summary>
    /// Same layout as BuildRtfGroup, but an extra marker follows the name and a whole buffer is
    /// nested in place of a single value, closed by "0" and a newline.
    /// </summary>
    private OutputBuffer WrapInGroup(string name, OutputBuffer content)
    {
        OutputBuffer buffer = new OutputBuffer();
        buffer.Append("" + this.separator + "");
        buffer.Append("" + this.separator + @"\x");
        buffer.Append(name);
        buffer.Append("\x000b");
        buffer.Append("" + this.separator + "");
        buffer.Append(content);
        buffer.Append("0");
        buffer.Append(Environment.NewLine);
        return buffer;
    }

    /// <summary>
    /// Each listed alignment passes the same string as both name and value; unlisted values yield
    /// an empty string, so the caller's output simply lacks the group.
    /// </summary>
    private string HorizontalAlignmentToRtf(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Inside:
                return this.BuildRtfGroup("\x0005", "\x0005");

            case ShapeHorizontalAlignment.Center:
                return this.BuildRtfGroup("\x0006", "\x0006");

            case ShapeHorizontalAlignment.Right:
                return this.BuildRtfGroup("\a", "\a");

            case ShapeHorizontalAlignment.Outside:
                return this.BuildRtfGroup("\b", "\b");

            case ShapeHorizontalAlignment.Left:
                return this.BuildRtfGroup("\t", "\t");
        }
        return string.Empty;
    }

    private string VerticalAlignmentToRtf(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Inside:
                return this.BuildRtfGroup("\n", "\n");

            case ShapeVerticalAlignment.Center:
                return this.BuildRtfGroup("\v", "\v");

            case ShapeVerticalAlignment.Bottom:
                return this.BuildRtfGroup("\f", "\f");

            case ShapeVerticalAlignment.Outside:
                return this.BuildRtfGroup("\r", "\r");

            case ShapeVerticalAlignment.Top:
                return this.BuildRtfGroup("\x0004", "\x0004");
        }
        return string.Empty;
    }

    private string HorizontalOriginToRtf(WelriTec.Documents.HorizontalOrigin origin)
    {
        switch (origin)
        {
            case WelriTec.Documents.HorizontalOrigin.Column:
                return this.BuildRtfGroup("", "");

            case WelriTec.Documents.HorizontalOrigin.Page:
                return this.BuildRtfGroup("", "");

            case WelriTec.Documents.HorizontalOrigin.Character:
                return this.BuildRtfGroup("", "");

            case WelriTec.Documents.HorizontalOrigin.Margin:
                return this.BuildRtfGroup("", "");
        }
        return string.Empty;
    }

    private string VerticalOriginToRtf(WelriTec.Documents.VerticalOrigin origin)
    {
        switch (origin)
        {
            case WelriTec.Documents.VerticalOrigin.Paragraph:
                return this.BuildRtfGroup("\x0010", "\x0010");

            case WelriTec.Documents.VerticalOrigin.Page:
                return this.BuildRtfGroup("\x0010", "\x0010");

            case WelriTec.Documents.VerticalOrigin.Line:
                return this.BuildRtfGroup("\x0010", "\x0010");

            case WelriTec.Documents.VerticalOrigin.Margin:
                return this.BuildRtfGroup("\x0010", "\x0010");
        }
        return string.Empty;
    }

    /// <summary>
    /// Scales left and top by 20 but uses width and height as given, so callers must pass width and
    /// height already scaled. Example: left 10, top 5, width 2000, height 1000 writes 200, 100,
    /// 2200 and 1100, which are the two corners of the box.
    /// </summary>
    private OutputBuffer PositionToRtf(float left, float top, int width, int height)
    {
        OutputBuffer buffer = new OutputBuffer();
        // A position of exactly 0,0 is treated as no offset, and only the width and height are
        // written.
        if (left != 0f || top != 0f)
        {
            buffer.Append(this.separator + "\x0005");
            buffer.Append(left * 20f);
            buffer.Append(this.separator + "\x0005");
            buffer.Append(top * 20f);
            buffer.Append(this.separator + "\x0005");
            buffer.Append((left * 20f) + width);
            buffer.Append(this.separator + "\x0005");
            buffer.Append((top * 20f) + height);
        }
        else
        {
            buffer.Append(this.separator + "\x0005");
            buffer.Append(width);
            buffer.Append(this.separator + "\x0005");
            buffer.Append(height);
        }
        return buffer;
    }

    private void WriteTextBox(TextBox textBox)
    {
        OutputBuffer buffer = new OutputBuffer();
        buffer.Append("\x0010");
        buffer.Append(this.WriteCharacterFormat(textBox.CharacterFormat));
        buffer.Append("\x0010" + this.separator + "\x0010");
        buffer.Append("\x0010" + this.separator + "\x0010" + this.separator + "\x0010");
        // Width and height are cast to int before scaling, so fractions are dropped: a width of
        // 72.9 becomes 72 and then 1440.
        buffer.Append(this.PositionToRtf(textBox.Format.HorizontalPosition, textBox.Format.VerticalPosition, ((int)textBox.Format.Width) * 20, ((int)textBox.Format.Height) * 20));
        if (!textBox.Format.IsHeaderTextBox)
        {
            buffer.Append(this.separator + "\x0010");
        }
        else
        {
            buffer.Append(this.separator + "\x0010");
        }
        // Origins other than Page, Margin and Column, such as Character, add no fragment here.
        switch (textBox.Format.HorizontalOrigin)
        {
            case WelriTec.Documents.HorizontalOrigin.Page:
                buffer.Append(this.separator + "\x0010");
                break;

            case WelriTec.Documents.HorizontalOrigin.Margin:
                buffer.Append(this.separator + "\x0010");
                break;

            case WelriTec.Documents.HorizontalOrigin.Column:
                buffer.Append(this.separator + "\x0010");
                break;
        }
        // The Line vertical origin, and any value not listed, adds no fragment.
        switch (textBox.Format.VerticalOrigin)
        {
            case WelriTec.Documents.VerticalOrigin.Page:
                buffer.Append(this.separator + "\x0010");
                break;

            case WelriTec.Documents.VerticalOrigin.Margin:
                buffer.Append(this.separator + "\x0010");
                break;

            case WelriTec.Documents.VerticalOrigin.Paragraph:
                buffer.Append(this.separator + "\x0010");
                break;
        }
        buffer.Append(this.WrappingToRtf(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType));
        if (textBox.Format.IsBelowText)
        {
            buffer.Append(this.separator + "\x0010");
        }
        else
        {
            buffer.Append(this.separator + "\x0010");
        }
        buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
        if (textBox.Format.NoLine)
        {
            buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
        }
        if (textBox.Format.IsBelowText)
        {
            buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
        }
        else
        {
            buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
        }
        // Alignments not listed in this switch add no group.
        switch (textBox.Format.HorizontalAlignment)
        {
            case ShapeHorizontalAlignment.Left:
                buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
                break;

            case ShapeHorizontalAlignment.Center:
                buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
                break;

            case ShapeHorizontalAlignment.Right:
                buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
                break;

            case ShapeHorizontalAlignment.Inside:
                buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
                break;

            case ShapeHorizontalAlignment.Outside:
                buffer.Append(this.BuildRtfGroup("\x0010", "\x0010"));
                break;
        }
        // The border, line style and fill fragments follow the alignment groups, and the closing
        // marker follows them.
        buffer.Append(this.BuildBorderLine(textBox.Format.LineColor, textBox.Format.LineDashing, textBox.Format.LineWidth));
        buffer.Append(this.LineStyleToRtf(textBox.Format.LineStyle));
        buffer.Append(this.BuildBackground(textBox.Format.FillEfects));
        buffer.Append("\x0010" + this.separator + "\x0010");
        // The header is handed to EndnoteBuffer before the body items are written, and the closing
        // fragment after them, so reordering these three steps would move the box's content out
        // from between its opening and closing parts.
        this.EndnoteBuffer().AppendBuffer(buffer);
        this.WriteBodyItems(textBox.Body.Items);
        // A new buffer is needed for the closing fragment because the first one has already been
        // appended.
        buffer = new OutputBuffer();
        buffer.Append("\x0010");
        buffer.Append(Environment.NewLine);
        this.EndnoteBuffer().AppendBuffer(buffer);
    }

    private string LineStyleToRtf(WelriTec.Documents.TextBoxLineStyle lineStyle)
    {
        switch (lineStyle)
        {
            // Double and Triple share one group. ThickThin, ThinThick and any unlisted style fall
            // through to the other group, so no style produces an empty result.
            case WelriTec.Documents.TextBoxLineStyle.Double:
            case WelriTec.Documents.TextBoxLineStyle.Triple:
                return this.BuildRtfGroup("\r", "\r");

            case WelriTec.Documents.TextBoxLineStyle.ThickThin:
            case WelriTec.Documents.TextBoxLineStyle.ThinThick:
            default:
                return this.BuildRtfGroup("\x0006", "\x0006");
        }
    }
}
