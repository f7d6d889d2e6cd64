/*
 * Converts images to Windows Metafile bytes and builds the shape-property text for text boxes that
 * the RTF exporter writes out. Each fragment is assembled from strings returned by BookmarkStart.b
 * and joined with this.separator. The small code helpers map one layout enum value to such a
 * fragment, usually through BuildBlock. WriteTextBox chains them in a fixed order and hands the
 * text to ColorBuffer() around the box's body items. ConvertImageToWmf stands alone and uses GDI+
 * to render an image into an enhanced metafile, then converts that to WMF bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    /// <summary>
    /// Renders the image into an in-memory enhanced metafile and returns its WMF form, sized at the
    /// image's pixel width and height.
    /// </summary>
    private byte[] ConvertImageToWmf(System.Drawing.Image image)
    {
        byte[] metaFileBytes = null;
        MemoryStream stream = null;
        Graphics graph = null;
        Metafile metafile = null;
        try
        {
            stream = new MemoryStream();
            // The bitmap is only a source for a device context; the metafile takes its reference
            // resolution from that context.
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (graph = Graphics.FromImage(bitmap))
            {
                // The HDC must be released before the Graphics object is used or disposed again,
                // so the metafile is created while the handle is held and ReleaseHdc follows at
                // once.
                IntPtr hdc = graph.GetHdc();
                metafile = new Metafile(stream, hdc);
                graph.ReleaseHdc(hdc);
            }
            // A second Graphics object is opened on the metafile itself, so DrawImage records
            // drawing commands rather than writing pixels.
            using (graph = Graphics.FromImage(metafile))
            {
                graph.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }

            IntPtr henhmetafile = metafile.GetHenhmetafile();

            // GdipEmfToWmfBits is called twice: first with a null buffer and zero size to learn
            // how many bytes are needed, then with a buffer of that size to receive the data.
            uint bufferSize = GdipEmfToWmfBits(henhmetafile, 0, null, 8, EmfToWmfOptions.EmfToWmfBitsFlagsDefault);
            byte[] buffer = new byte[bufferSize];
            GdipEmfToWmfBits(henhmetafile, bufferSize, buffer, 8, EmfToWmfOptions.EmfToWmfBitsFlagsDefault);
            metaFileBytes = buffer;
        }
        finally
        {
            if (graph != null)
            {
                graph.Dispose();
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
        return metaFileBytes;
    }
    /// <summary>
    /// Only Square and Tight wrapping add the wrap-side fragment from WrappingTypeCode; every other
    /// style, including values not listed, yields just the separator and the key-15 string.
    /// </summary>
    private string WrappingAttributes(TextWrappingStyle textdoc1, TextWrappingType textdoc2)
    {
        switch (textdoc1)
        {
            case TextWrappingStyle.TopAndBottom:
                return this.separator + BookmarkStart.b("", 15);
            case TextWrappingStyle.Square:
                return this.separator + BookmarkStart.b("", 15) + WrappingTypeCode(textdoc2);
            case TextWrappingStyle.InFrontOfText:
                return this.separator + BookmarkStart.b("", 15);
            case TextWrappingStyle.Tight:
                return this.separator + BookmarkStart.b("", 15) + WrappingTypeCode(textdoc2);
            case TextWrappingStyle.Through:
                return this.separator + BookmarkStart.b("", 15);
            case TextWrappingStyle.Behind:
                return this.separator + BookmarkStart.b("", 15);
        }
        return this.separator + BookmarkStart.b("", 15);
    }
    /// <summary>
    /// Wrap types outside the four listed return an empty string, so a Square or Tight box then
    /// carries only the style part.
    /// </summary>
    private string WrappingTypeCode(TextWrappingType textdoc)
    {
        switch (textdoc)
        {
            case TextWrappingType.Both:
                return this.separator + BookmarkStart.b("", 12);
            case TextWrappingType.Left:
                return this.separator + BookmarkStart.b("", 12);
            case TextWrappingType.Right:
                return this.separator + BookmarkStart.b("", 12);
            case TextWrappingType.Largest:
                return this.separator + BookmarkStart.b("", 12);
        }
        return string.Empty;
    }
    /// <summary>
    /// Lays out a name/value pair as fixed key-16 strings around value1 and value2, ending with a
    /// newline. Most position, alignment and line-style codes in this class are produced through
    /// it.
    /// </summary>
    private string BuildBlock(string value1, string value2)
    {
        RtfBuilder Shpb = new RtfBuilder();
        Shpb.AppendText(BookmarkStart.b("", 16) + this.separator + BookmarkStart.b("", 16));
        Shpb.AppendText(BookmarkStart.b("", 16) + this.separator + BookmarkStart.b("", 16));
        Shpb.AppendText(value1);
        Shpb.AppendText(BookmarkStart.b("", 16));
        Shpb.AppendText(BookmarkStart.b("", 16) + this.separator + BookmarkStart.b("", 16));
        Shpb.AppendText(value2);
        Shpb.AppendText(BookmarkStart.b("", 16));
        Shpb.AppendText(Environment.NewLine);
        return Shpb.ToString();
    }
    /// <summary>
    /// Same layout as BuildBlock but built from key-15 strings, and it splices an existing builder
    /// in as the value instead of a string.
    /// </summary>
    private RtfBuilder AppendBlock(string value1, RtfBuilder value2)
    {
        RtfBuilder Shpb = new RtfBuilder();
        Shpb.AppendText(BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
        Shpb.AppendText(BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
        Shpb.AppendText(value1);
        Shpb.AppendText(BookmarkStart.b("", 15));
        Shpb.AppendText(BookmarkStart.b("", 15) + this.separator + BookmarkStart.b("", 15));
        Shpb.AppendBuilder(value2);
        Shpb.AppendText(BookmarkStart.b("", 15));
        Shpb.AppendText(Environment.NewLine);
        return Shpb;
    }
    /// <summary>
    /// Alignment values not listed return an empty string, so the caller adds nothing for them.
    /// </summary>
    private string HorizontalAlignmentCode(ShapeHorizontalAlignment HorizontalAlignmentDoc)
    {
        switch (HorizontalAlignmentDoc)
        {
            case ShapeHorizontalAlignment.Left:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case ShapeHorizontalAlignment.Center:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case ShapeHorizontalAlignment.Right:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case ShapeHorizontalAlignment.Inside:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case ShapeHorizontalAlignment.Outside:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        return string.Empty;
    }
    private string VerticalAlignmentCode(ShapeVerticalAlignment VerticalAlignmentDoc)
    {
        switch (VerticalAlignmentDoc)
        {
            case ShapeVerticalAlignment.Top:
                return this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            case ShapeVerticalAlignment.Center:
                return this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            case ShapeVerticalAlignment.Bottom:
                return this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            case ShapeVerticalAlignment.Inside:
                return this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
            case ShapeVerticalAlignment.Outside:
                return this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        return string.Empty;
    }
    /// <summary>
    /// Character is the last origin handled here; any other value produces an empty string.
    /// </summary>
    private string HorizontalOriginCode(HorizontalOrigin value)
    {
        switch (value)
        {
            case HorizontalOrigin.Margin:
                return this.BuildBlock(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
            case HorizontalOrigin.Page:
                return this.BuildBlock(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
            case HorizontalOrigin.Column:
                return this.BuildBlock(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
            case HorizontalOrigin.Character:
                return this.BuildBlock(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
        }
        return string.Empty;
    }
    /// <summary>
    /// Line is the last vertical origin handled; other values give an empty string.
    /// </summary>
    private string VerticalOriginCode(VerticalOrigin textdoc)
    {
        switch (textdoc)
        {
            case VerticalOrigin.Margin:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case VerticalOrigin.Page:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case VerticalOrigin.Paragraph:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
            case VerticalOrigin.Line:
                return this.BuildBlock(BookmarkStart.b("", 3), BookmarkStart.b("", 3));
        }
        return string.Empty;
    }
    /// <summary>
    /// When either offset is non-zero, writes four numbers: both offsets scaled by 20, then each
    /// scaled offset plus the matching size. For example, offsets 10 and 5 with sizes 2000 and 1000
    /// write 200, 100, 2200 and 1100. The size arguments are added unscaled, so callers pass them
    /// already multiplied.
    /// </summary>
    private RtfBuilder PositionAttributes(float value1, float value2, int value3, int value4)
    {
        RtfBuilder Shpb = new RtfBuilder();
        if (value1 != 0f || value2 != 0f)
        {
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendFloat(value1 * 20f);
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendFloat(value2 * 20f);
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendFloat(value1 * 20f + value3);
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendFloat(value2 * 20f + value4);
        }
        else
        {
            // With both offsets at zero, only the two sizes are written, as integers.
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendInt(value3);
            Shpb.AppendText(this.separator + BookmarkStart.b("", 16));
            Shpb.AppendInt(value4);
        }
        return Shpb;
    }
    /// <summary>
    /// Writes one text box: a property header, then the box's body items, then a closing fragment.
    /// The header must reach ColorBuffer() before WriteBodyItems runs, so the box's properties
    /// precede its content in the output.
    /// </summary>
    private void WriteTextBox(TextBox value)
    {
        RtfBuilder builder = new RtfBuilder();
        builder.AppendText(BookmarkStart.b("", 0));
        builder.AppendText(BuildRunProperties(value.CharacterFormat));
        builder.AppendText(BookmarkStart.b("", 0) + this.separator + BookmarkStart.b("", 0));
        builder.AppendText(BookmarkStart.b("", 0) + this.separator + BookmarkStart.b("", 0) + this.separator + BookmarkStart.b("", 0));
        // Width and Height are cast to int before multiplying by 20, so fractions are dropped
        // first; a width of 72.6 becomes 1440.
        builder.AppendBuilder(PositionAttributes(value.Format.HorizontalPosition, value.Format.VerticalPosition, (int)value.Format.Width * 20, (int)value.Format.Height * 20));

        if (value.Format.IsHeaderTextBox)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }

        // Only Page, Margin and Column origins append a fragment here; Character appends nothing.
        if (value.Format.HorizontalOrigin == HorizontalOrigin.Page)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else if (value.Format.HorizontalOrigin == HorizontalOrigin.Margin)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else if (value.Format.HorizontalOrigin == HorizontalOrigin.Column)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }

        // Only Page, Margin and Paragraph are handled; a Line origin appends nothing at this
        // point.
        if (value.Format.VerticalOrigin == VerticalOrigin.Page)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else if (value.Format.VerticalOrigin == VerticalOrigin.Margin)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else if (value.Format.VerticalOrigin == VerticalOrigin.Paragraph)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }

        builder.AppendText(WrappingAttributes(value.Format.TextWrappingStyle, value.Format.TextWrappingType));

        if (value.Format.IsBelowText)
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        else
        {
            builder.AppendText(this.separator + BookmarkStart.b("", 0));
        }
        builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));

        // The extra block is added only when NoLine is set; otherwise the border and line-style
        // blocks that follow are the only line settings.
        if (value.Format.NoLine)
        {
            builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
        }

        if (value.Format.IsBelowText)
        {
            builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
        }
        else
        {
            builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
        }

        // Alignment values outside the five listed cases append nothing.
        switch (value.Format.HorizontalAlignment)
        {
            case ShapeHorizontalAlignment.Left:
                builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
                break;
            case ShapeHorizontalAlignment.Center:
                builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
                break;
            case ShapeHorizontalAlignment.Right:
                builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
                break;
            case ShapeHorizontalAlignment.Inside:
                builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
                break;
            case ShapeHorizontalAlignment.Outside:
                builder.AppendText(this.BuildBlock(BookmarkStart.b("", 0), BookmarkStart.b("", 0)));
                break;
        }

        // Border, line style and fill are appended last, after all position and wrapping
        // fragments.
        builder.AppendText(FormatBorder(value.Format.LineColor, value.Format.LineDashing, value.Format.LineWidth));
        builder.AppendText(LineStyleCode(value.Format.LineStyle));
        builder.AppendText(FormatBackground(value.Format.FillEfects));
        builder.AppendText(BookmarkStart.b("", 0) + this.separator + BookmarkStart.b("", 0));
        ColorBuffer().Add2(builder);
        // Body items are written through the shared output between the header and the closing
        // fragment, so a new builder is needed for the closing text.
        WriteBodyItems(value.Body.Items);
        builder = new RtfBuilder();
        builder.AppendText(BookmarkStart.b("", 0));
        builder.AppendText(Environment.NewLine);
        ColorBuffer().Add2(builder);
    }
    /// <summary>
    /// Unlisted line styles fall through to the final BuildBlock, so this method never returns an
    /// empty string, unlike the alignment and origin helpers.
    /// </summary>
    private string LineStyleCode(TextBoxLineStyle value)
    {
        switch (value)
        {
            case TextBoxLineStyle.Double:
                return this.BuildBlock(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            case TextBoxLineStyle.ThickThin:
                return this.BuildBlock(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            case TextBoxLineStyle.ThinThick:
                return this.BuildBlock(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
            case TextBoxLineStyle.Triple:
                return this.BuildBlock(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
        }
        return this.BuildBlock(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
    }
}
