/*
 * Turns a DocPicture into a text block made of fixed tokens, labeled name/value pairs and the
 * picture's image bytes written one by one as text. SerializePicture writes layout, alignment,
 * origin, scale, size and metafile details before the bytes. SerializePictureData writes only
 * scale and size, then metafile bytes, running non-metafile images through ConvertImageToWmf
 * first. ComposeLabeledValue is the shared building block for every labeled property, and the
 * wrapping formatters return strings for a caller to append.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

using CD = Spire.CompoundFile.Doc.ClipboardData;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
    /// <summary>
    /// Output order is fixed: header tokens, labeled layout and shape values, the four alignment
    /// and origin pairs, scale and size lines, the metafile marker, an optional order index, a line
    /// break, the image bytes, then a closing token.
    /// </summary>
    private string SerializePicture(DocPicture picture)
    {
        byte[] bytes = null;
        int index = 0;
        int count = 0;
        string result;
        // The string is taken from the buffer inside the using block, so it is still valid after
        // the buffer is disposed.
        using (TextBuffer buffer = new TextBuffer(5000))
        {
            buffer.Append(CD.b("", 7) + newLine + CD.b("", 7));
            buffer.Append(CD.b("", 7) + newLine + CD.b("", 7) + newLine + CD.b("", 7));
            buffer.Append(this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7)));
            string layoutName = CD.b("", 7);
            string layoutValue;
            // Both branches write under the same label, and only the value differs with
            // LayoutInCell.
            if (picture.LayoutInCell)
            {
                layoutValue = CD.b("", 7);
            }
            else
            {
                layoutValue = CD.b("", 7);
            }
            buffer.Append(this.ComposeLabeledValue(layoutName, layoutValue));
            // The first pair is written only when all four checks return true. Because &&
            // short-circuits, the later calls are skipped as soon as one returns false, and the
            // else pair is written.
            if (picture.PictureShape.vmw().pzq().nnl()
                && picture.PictureShape.vmw().pzr().nnl()
                && picture.PictureShape.vmw().pzs().nnl()
                && picture.PictureShape.vmw().pzt().nnl())
            {
                buffer.Append(this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7)));
            }
            else
            {
                buffer.Append(this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7)));
            }
            // Each formatter returns an empty string for enum values outside its cases, so that
            // property is simply absent from the output rather than causing an error.
            buffer.Append(this.FormatHorizontalAlignment(picture.HorizontalAlignment));
            buffer.Append(this.FormatHorizontalOrigin(picture.HorizontalOrigin));
            buffer.Append(this.FormatVerticalAlignment(picture.VerticalAlignment));
            buffer.Append(this.FormatVerticalOrigin(picture.VerticalOrigin));
            buffer.Append(CD.b("", 7));
            buffer.Append(newLine + CD.b("", 7));
            // Math.Round here rounds half to even, so a scale of 50.5 becomes 50 while 51.5
            // becomes 52.
            buffer.Append(Math.Round(picture.WidthScale));
            buffer.Append(newLine + CD.b("", 7));
            buffer.Append(Math.Round(picture.HeightScale));
            buffer.Append(newLine + CD.b("", 7));
            // The same width is written in two integer forms. For a width of 72, 72 * 20 gives
            // 1440 and 72 * 35.3 gives 2541.6, which is written as 2542.
            buffer.Append(Math.Round(picture.Width * 20f));
            buffer.Append(newLine + CD.b("", 7));
            buffer.Append(Math.Round(picture.Height * 20f));
            buffer.Append(newLine + CD.b("", 7));
            buffer.Append(Math.Round(picture.Width * 35.3f));
            buffer.Append(newLine + CD.b("", 7));
            buffer.Append(Math.Round(picture.Height * 35.3f));
            if (picture.IsMetaFile)
            {
                buffer.Append(newLine + CD.b("", 7));
            }
            else
            {
                buffer.Append(newLine + CD.b("", 7));
            }
            // A zero order index writes nothing, so readers of this text must treat a missing line
            // as zero.
            if (picture.OrderIndex != 0L)
            {
                buffer.Append(newLine + CD.b("", 7) + picture.OrderIndex);
            }
            buffer.Append(System.Environment.NewLine);
            // The stored bytes are written unchanged whatever their format, unlike
            // SerializePictureData, which converts non-metafile images first.
            bytes = picture.ImageBytes;
            if (bytes != null)
            {
                index = 0;
                count = bytes.Length;
                while (index < count)
                {
                    // Every byte uses the same format string and nothing is placed between bytes,
                    // so the text grows in direct proportion to the image size.
                    buffer.Append(bytes[index].ToString(CD.b("", 7)));
                    index++;
                }
                bytes = null;
            }
            // The closing token and line break are written even when ImageBytes is null, so the
            // block stays terminated with no byte data.
            buffer.Append(CD.b("", 7));
            buffer.Append(System.Environment.NewLine);
            result = buffer.ToString();
        }
        return result;
    }

    /// <summary>
    /// Produces a shorter block than SerializePicture, with no layout, alignment, origin or
    /// metafile marker lines. It always tries to emit metafile bytes as the image data.
    /// </summary>
    private string SerializePictureData(DocPicture picture)
    {
        byte[] bytes = null;
        int index = 0;
        int count = 0;
        string result;
        using (TextBuffer buffer = new TextBuffer(5000))
        {
            buffer.Append(CD.b("", 18) + newLine + CD.b("", 18));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.WidthScale));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.HeightScale));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.Width * 20f));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.Height * 20f));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.Width * 35.3f));
            buffer.Append(newLine + CD.b("", 18));
            buffer.Append(Math.Round(picture.Height * 35.3f));
            buffer.Append(newLine + CD.b("", 18));
            if (picture.OrderIndex != 0L)
            {
                buffer.Append(newLine + CD.b("", 18) + picture.OrderIndex);
            }
            buffer.Append(System.Environment.NewLine);
            bytes = null;
            // Metafile pictures keep their stored bytes, and any other image is redrawn and
            // converted, which costs a GDI+ round trip per call.
            if (picture.IsMetaFile)
            {
                bytes = picture.ImageBytes;
            }
            else
            {
                bytes = this.ConvertImageToWmf(picture.Image);
            }
            if (bytes != null)
            {
                index = 0;
                count = bytes.Length;
                while (index < count)
                {
                    buffer.Append(bytes[index].ToString(CD.b("", 18)));
                    index++;
                }
                bytes = null;
            }
            buffer.Append(CD.b("", 18));
            buffer.Append(System.Environment.NewLine);
            result = buffer.ToString();
        }
        return result;
    }

    /// <summary>
    /// Records the image into an in-memory enhanced metafile, then asks GDI+ to convert it to WMF
    /// bytes. The returned array is sized exactly to what the conversion reports.
    /// </summary>
    private byte[] ConvertImageToWmf(Image image)
    {
        byte[] result = null;
        MemoryStream stream = null;
        Graphics graphics = null;
        Metafile metafile = null;
        try
        {
            stream = new MemoryStream();
            // The bitmap only supplies a reference device context for creating the metafile. Its
            // pixels are never drawn on.
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (graphics = Graphics.FromImage(bitmap))
            {
                // The device context is released straight after the Metafile is built, because the
                // Graphics that owns it cannot be used while the handle is held.
                IntPtr hdc = graphics.GetHdc();
                metafile = new Metafile(stream, hdc);
                graphics.ReleaseHdc(hdc);
            }
            // Drawing into a Graphics made from the metafile records the draw command at the
            // image's own pixel size, not a rendered copy.
            using (graphics = Graphics.FromImage(metafile))
            {
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }
            IntPtr henhmetafile = metafile.GetHenhmetafile();
            // The first call passes a zero size and a null buffer to learn the required size. The
            // second call fills an array of exactly that size with the same mapping and flag
            // arguments.
            uint size = GdipEmfToWmfBits(henhmetafile, 0U, null, 8, ExporterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
            byte[] data = new byte[size];
            GdipEmfToWmfBits(henhmetafile, size, data, 8, ExporterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
            result = data;
        }
        finally
        {
            // The cleanup runs even if creation or conversion throws. The exception then
            // propagates, so callers get no partial result.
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
        return result;
    }

    /// <summary>
    /// Square and Tight add the wrapping-type text after the fixed piece. Through, TopAndBottom and
    /// any other style return only the fixed piece.
    /// </summary>
    private string FormatTextWrapping(TextWrappingStyle style, TextWrappingType type)
    {
        switch (style)
        {
            case TextWrappingStyle.Square:
                return newLine + CD.b("", 12) + this.FormatWrappingType(type);
            case TextWrappingStyle.Tight:
                return newLine + CD.b("", 12) + this.FormatWrappingType(type);
            case TextWrappingStyle.Through:
                return newLine + CD.b("", 12);
            case TextWrappingStyle.TopAndBottom:
                return newLine + CD.b("", 12);
            default:
                return newLine + CD.b("", 12);
        }
    }

    /// <summary>
    /// Left, Right, Largest and Both each return a line break plus a token. Any other type returns
    /// an empty string, so the caller adds nothing.
    /// </summary>
    private string FormatWrappingType(TextWrappingType type)
    {
        switch (type)
        {
            case TextWrappingType.Left:
                return newLine + CD.b("", 5);
            case TextWrappingType.Right:
                return newLine + CD.b("", 5);
            case TextWrappingType.Largest:
                return newLine + CD.b("", 5);
            case TextWrappingType.Both:
                return newLine + CD.b("", 5);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Builds one self-contained entry: opening tokens, the name, a separator, the value, a closing
    /// token and Environment.NewLine. Callers can then append entries back to back without adding
    /// their own breaks.
    /// </summary>
    private string ComposeLabeledValue(string name, string value)
    {
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.Append(CD.b("", 18) + newLine + CD.b("", 18));
            buffer.Append(CD.b("", 18) + newLine + CD.b("", 18));
            buffer.Append(name);
            buffer.Append(CD.b("", 18));
            buffer.Append(CD.b("", 18) + newLine + CD.b("", 18));
            buffer.Append(value);
            buffer.Append(CD.b("", 18));
            buffer.Append(System.Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Maps each of the five alignments to a labeled entry through ComposeLabeledValue.
    /// </summary>
    private string FormatHorizontalAlignment(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Left:
                return this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7));
            case ShapeHorizontalAlignment.Center:
                return this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7));
            case ShapeHorizontalAlignment.Right:
                return this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7));
            case ShapeHorizontalAlignment.Inside:
                return this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7));
            case ShapeHorizontalAlignment.Outside:
                return this.ComposeLabeledValue(CD.b("", 7), CD.b("", 7));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same shape as the horizontal version: five alignments each map to a labeled entry, and
    /// anything else yields an empty string.
    /// </summary>
    private string FormatVerticalAlignment(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return this.ComposeLabeledValue(CD.b("", 13), CD.b("", 13));
            case ShapeVerticalAlignment.Center:
                return this.ComposeLabeledValue(CD.b("", 13), CD.b("", 13));
            case ShapeVerticalAlignment.Bottom:
                return this.ComposeLabeledValue(CD.b("", 13), CD.b("", 13));
            case ShapeVerticalAlignment.Inside:
                return this.ComposeLabeledValue(CD.b("", 13), CD.b("", 13));
            case ShapeVerticalAlignment.Outside:
                return this.ComposeLabeledValue(CD.b("", 13), CD.b("", 13));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Margin, Page, Column and Character each map to a labeled entry, and other origins produce
    /// nothing.
    /// </summary>
    private string FormatHorizontalOrigin(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Margin:
                return this.ComposeLabeledValue(CD.b("", 9), CD.b("", 9));
            case HorizontalOrigin.Page:
                return this.ComposeLabeledValue(CD.b("", 9), CD.b("", 9));
            case HorizontalOrigin.Column:
                return this.ComposeLabeledValue(CD.b("", 9), CD.b("", 9));
            case HorizontalOrigin.Character:
                return this.ComposeLabeledValue(CD.b("", 9), CD.b("", 9));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Margin, Page, Paragraph and Line each map to a labeled entry, and any other origin returns
    /// an empty string.
    /// </summary>
    private string FormatVerticalOrigin(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Margin:
                return this.ComposeLabeledValue(CD.b("", 19), CD.b("", 19));
            case VerticalOrigin.Page:
                return this.ComposeLabeledValue(CD.b("", 19), CD.b("", 19));
            case VerticalOrigin.Paragraph:
                return this.ComposeLabeledValue(CD.b("", 19), CD.b("", 19));
            case VerticalOrigin.Line:
                return this.ComposeLabeledValue(CD.b("", 19), CD.b("", 19));
            default:
                return string.Empty;
        }
    }
}
