/*
 * Builds text descriptions of a DocPicture out of fixed pieces from ClipboardData.b joined with
 * controlPrefix. PictureToString writes positioning name/value lines, scale and size numbers, a
 * metafile flag and an optional order index, then the image bytes one by one.
 * PictureDetailsToString writes the same numbers without positioning and, for non-metafile
 * pictures, converts the image through ImageToWmfBytes first. WrapBetween builds every name/value
 * line, shared with the alignment and origin helpers. The wrapping helpers add a wrapping-type
 * piece only for Square and Tight.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    /// <summary>
    /// Output order is fixed: header pieces, layout-in-cell pair, one of two pairs chosen by the
    /// shape checks, the four alignment and origin lines, sizes, the metafile flag, the optional
    /// order index, a newline, the byte text and a closing piece.
    /// </summary>
    private string PictureToString(DocPicture picture)
    {
        const int key = 9;
        byte[] bytes;
        // 5000 is only the starting capacity; the byte loop below can grow the text far past it.
        using (TextBuffer buffer = new TextBuffer(5000))
        {
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key)));
            string name = ClipboardData.b("", key);
            // The same name is written with one of two values depending on LayoutInCell.
            string value = picture.LayoutInCell ? ClipboardData.b("", key) : ClipboardData.b("", key);
            buffer.AppendText(WrapBetween(name, value));

            // The first pair is written only when all four checks return true; && stops at the
            // first false, so the later vnl() chains are not evaluated then.
            if (picture.PictureShape.vnl().qaf().noa()
                && picture.PictureShape.vnl().qag().noa()
                && picture.PictureShape.vnl().qah().noa()
                && picture.PictureShape.vnl().qai().noa())
            {
                buffer.AppendText(WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key)));
            }
            else
            {
                buffer.AppendText(WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key)));
            }

            // Each helper returns an empty string for an enum value it does not list, so that line
            // is simply absent from the output.
            buffer.AppendText(HorizontalAlignmentToString(picture.HorizontalAlignment));
            buffer.AppendText(HorizontalOriginToString(picture.HorizontalOrigin));
            buffer.AppendText(VerticalAlignmentToString(picture.VerticalAlignment));
            buffer.AppendText(VerticalOriginToString(picture.VerticalOrigin));
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            // The float is widened to double and rounded to the nearest whole number, with halves
            // going to the even neighbour: 99.5 gives 100 and 100.5 also gives 100.
            buffer.AppendDouble(Math.Round((double)picture.WidthScale));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)picture.HeightScale));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            // The product is computed in float before widening: a width of 72 gives 1440, and
            // 10.55 gives 211.
            buffer.AppendDouble(Math.Round((double)(picture.Width * 20f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Height * 20f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            // A width of 72 gives 72 × 35.3 = 2541.6, written as 2542.
            buffer.AppendDouble(Math.Round((double)(picture.Width * 35.3f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Height * 35.3f)));

            // Exactly one of two pieces is written, so a reader of the text can tell metafile
            // pictures from others.
            if (picture.IsMetaFile)
            {
                buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            }
            else
            {
                buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            }

            // A zero index writes nothing; any other value, negative included, is written after
            // its piece in the default ToString form.
            if (picture.OrderIndex != 0L)
            {
                buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key), picture.OrderIndex.ToString()));
            }

            buffer.AppendText(Environment.NewLine);
            // Stored bytes are written as they are, with no conversion, whether or not the picture
            // is a metafile.
            bytes = picture.ImageBytes;
            if (bytes != null)
            {
                int length = bytes.Length;
                // Each byte is formatted with the same format string and appended with no
                // separator, so the text grows with every byte of the image.
                for (int i = 0; i < length; i++)
                {
                    buffer.AppendText(bytes[i].ToString(ClipboardData.b("", key)));
                }
                bytes = null;
            }

            // The closing piece and newline are written even when ImageBytes is null and no byte
            // text precedes them.
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Writes the scale and size values in the same order and with the same rounding as
    /// PictureToString, then one extra prefixed piece, the optional order index and the picture
    /// data as formatted bytes.
    /// </summary>
    private string PictureDetailsToString(DocPicture picture)
    {
        const int key = 17;
        byte[] bytes;
        using (TextBuffer buffer = new TextBuffer(5000))
        {
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)picture.WidthScale));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)picture.HeightScale));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Width * 20f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Height * 20f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Width * 35.3f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));
            buffer.AppendDouble(Math.Round((double)(picture.Height * 35.3f)));
            buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key)));

            if (picture.OrderIndex != 0L)
            {
                buffer.AppendText(string.Concat(controlPrefix, ClipboardData.b("", key), picture.OrderIndex.ToString()));
            }

            buffer.AppendText(Environment.NewLine);
            // Reset so that a picture with no data yields null and the byte loop is skipped.
            bytes = null;
            if (picture.IsMetaFile)
            {
                bytes = picture.ImageBytes;
            }
            else
            {
                // A null Image throws at image.Width inside ImageToWmfBytes before any bytes are
                // produced.
                bytes = ImageToWmfBytes(picture.Image);
            }

            // If the conversion returns an empty array, the loop writes nothing, but the closing
            // piece still follows.
            if (bytes != null)
            {
                int length = bytes.Length;
                for (int i = 0; i < length; i++)
                {
                    buffer.AppendText(bytes[i].ToString(ClipboardData.b("", key)));
                }
                bytes = null;
            }

            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Records the image into an enhanced metafile backed by a memory stream, then converts that
    /// metafile to Windows Metafile bytes with two calls to GdipEmfToWmfBits.
    /// </summary>
    private byte[] ImageToWmfBytes(Image image)
    {
        MemoryStream stream = null;
        Graphics graphics = null;
        Metafile metafile = null;
        try
        {
            stream = new MemoryStream();
            // The bitmap only supplies a reference device context for the metafile; nothing is
            // drawn on it.
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            using (graphics = Graphics.FromImage(bitmap))
            {
                // The HDC is held only for the Metafile constructor and released at once, since a
                // Graphics with an outstanding HDC cannot be used for other work.
                IntPtr hdc = graphics.GetHdc();
                metafile = new Metafile(stream, hdc);
                graphics.ReleaseHdc(hdc);
            }
            // Disposing this Graphics ends recording, so the handle taken next reflects the
            // complete drawing.
            using (graphics = Graphics.FromImage(metafile))
            {
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }
            IntPtr handle = metafile.GetHenhmetafile();
            // The first call passes a zero size and a null buffer to learn the byte count; the
            // second fills an array of exactly that size, with the same arguments so both calls
            // agree.
            uint size = GdipEmfToWmfBits(handle, 0u, null, 8, ExporterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
            byte[] result = new byte[size];
            GdipEmfToWmfBits(handle, size, result, 8, ExporterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
            return result;
        }
        finally
        {
            // Cleanup runs on success and on exceptions; the result array is already filled, so
            // closing the stream does not affect it.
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
    }

    /// <summary>
    /// Only Square and Tight append the wrapping-type piece; the other listed styles ignore the
    /// type, and InFrontOfText, Behind and any unlisted style share the default piece.
    /// </summary>
    private string WrappingStyleToString(TextWrappingStyle style, TextWrappingType type)
    {
        const int key = 19;
        switch (style)
        {
            case TextWrappingStyle.TopAndBottom:
                return controlPrefix + ClipboardData.b("", key);
            case TextWrappingStyle.Square:
                return controlPrefix + ClipboardData.b("", key) + WrappingTypeToString(type);
            case TextWrappingStyle.Tight:
                return controlPrefix + ClipboardData.b("", key) + WrappingTypeToString(type);
            case TextWrappingStyle.Through:
                return controlPrefix + ClipboardData.b("", key);
            case TextWrappingStyle.InFrontOfText:
            case TextWrappingStyle.Behind:
            default:
                return controlPrefix + ClipboardData.b("", key);
        }
    }

    /// <summary>
    /// An unlisted type returns an empty string, so Square or Tight then produce only the style
    /// piece.
    /// </summary>
    private string WrappingTypeToString(TextWrappingType type)
    {
        const int key = 11;
        switch (type)
        {
            case TextWrappingType.Both:
                return controlPrefix + ClipboardData.b("", key);
            case TextWrappingType.Left:
                return controlPrefix + ClipboardData.b("", key);
            case TextWrappingType.Right:
                return controlPrefix + ClipboardData.b("", key);
            case TextWrappingType.Largest:
                return controlPrefix + ClipboardData.b("", key);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Produces one complete line: the name and value each sit between fixed pieces, and a newline
    /// ends it, so callers can append lines one after another.
    /// </summary>
    private string WrapBetween(string name, string value)
    {
        const int key = 8;
        using (TextBuffer buffer = new TextBuffer())
        {
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(name);
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(string.Concat(ClipboardData.b("", key), controlPrefix, ClipboardData.b("", key)));
            buffer.AppendText(value);
            buffer.AppendText(ClipboardData.b("", key));
            buffer.AppendText(Environment.NewLine);
            return buffer.ToString();
        }
    }

    /// <summary>
    /// Each listed alignment maps to its own name/value line built by WrapBetween.
    /// </summary>
    private string HorizontalAlignmentToString(ShapeHorizontalAlignment alignment)
    {
        const int key = 17;
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Left:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeHorizontalAlignment.Center:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeHorizontalAlignment.Right:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeHorizontalAlignment.Inside:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeHorizontalAlignment.Outside:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            default:
                return string.Empty;
        }
    }

    private string VerticalAlignmentToString(ShapeVerticalAlignment alignment)
    {
        const int key = 15;
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeVerticalAlignment.Center:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeVerticalAlignment.Bottom:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeVerticalAlignment.Inside:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case ShapeVerticalAlignment.Outside:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Uses the same pattern as the alignment helpers: listed values map to a fixed line, and
    /// others return an empty string.
    /// </summary>
    private string HorizontalOriginToString(HorizontalOrigin origin)
    {
        const int key = 11;
        switch (origin)
        {
            case HorizontalOrigin.Margin:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case HorizontalOrigin.Page:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case HorizontalOrigin.Column:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case HorizontalOrigin.Character:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Paragraph and Line have no horizontal counterpart; any unlisted origin returns an empty
    /// string.
    /// </summary>
    private string VerticalOriginToString(VerticalOrigin origin)
    {
        const int key = 13;
        switch (origin)
        {
            case VerticalOrigin.Margin:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case VerticalOrigin.Page:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case VerticalOrigin.Paragraph:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            case VerticalOrigin.Line:
                return WrapBetween(ClipboardData.b("", key), ClipboardData.b("", key));
            default:
                return string.Empty;
        }
    }
}
