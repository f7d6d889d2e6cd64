/*
 * Serialises pictures and their layout settings into text for the exporter. WritePicture is the
 * main path: it writes an opening fragment, the sizing text from BuildPictureSizing and an
 * optional order value from HashPosition, then the image bytes one formatted byte at a time.
 * Stored metafile bytes are used as they are, and other images are converted by ImageToWmfBytes.
 * The wrapping, alignment and origin formatters each map one enum value to a fixed fragment built
 * with controlPrefix, and WrapElement shapes the alignment and origin fragments as a name/value
 * pair. WritePosition gives either four coordinates or just width and height.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    // Methods
    private string PictureToText(DocPicture picture)
    {
        // Metafiles are checked first, so a picture flagged as a metafile never reaches header
        // detection.
        if (picture.IsMetaFile)
        {
            return BookmarkStart.b("", 14);
        }
        // DetectHeader inspects the raw ImageBytes, not the decoded Image, so the result depends
        // on the stored bytes.
        ImageFormatDetector.ImageFormat2 format = ImageFormatDetector.DetectHeader(picture.ImageBytes);
        if (format != ImageFormatDetector.ImageFormat2.Png)
        {
            return BookmarkStart.b("", 14);
        }
        return BookmarkStart.b("", 14);
    }

    /// <summary>
    /// Shifts a nonzero value away from zero by a fixed offset while keeping its sign, for example
    /// 5 becomes 780205835 and -5 becomes -780205835. Math.Abs throws OverflowException for
    /// long.MinValue, so that input never returns.
    /// </summary>
    private long HashPosition(long value)
    {
        long hash = 780205830L + Math.Abs(value);
        // Only a magnitude of exactly long.MaxValue minus the offset reaches this branch, and then
        // the plain magnitude is used without the offset.
        if (hash == long.MaxValue)
        {
            hash = Math.Abs(value);
        }
        if (value < 0L)
        {
            return -hash;
        }
        return hash;
    }

    /// <summary>
    /// A null array gives an empty writer rather than an exception. Otherwise each byte is appended
    /// in order, using the same format string for every byte.
    /// </summary>
    private BufferedTextWriter ToHexBuilder(byte[] bytes)
    {
        BufferedTextWriter result = new BufferedTextWriter();
        if (bytes != null)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                result.Append(bytes[i].ToString(BookmarkStart.b("", 18)));
            }
        }
        return result;
    }

    private void WritePicture(DocPicture picture, BufferedTextWriter writer)
    {
        // The opening fragment and the sizing text are written before any image data, so the
        // sizing keywords come ahead of the byte stream.
        writer.Append(BookmarkStart.b("", 6) + this.controlPrefix + BookmarkStart.b("", 6));
        writer.Append(this.BuildPictureSizing(picture));
        writer.Append(this.controlPrefix + BookmarkStart.b("", 6));
        // A zero OrderIndex writes nothing here. Any other value goes through HashPosition and is
        // appended as decimal text, so 5 is written as 780205835 after the keyword.
        if (picture.OrderIndex != 0L)
        {
            string prefix = this.controlPrefix;
            string keyword = BookmarkStart.b("", 6);
            long position = this.HashPosition(picture.OrderIndex);
            writer.Append(prefix + keyword + position.ToString());
        }
        writer.Append(Environment.NewLine);
        // Data stays null when the picture is not a metafile and has no Image. The byte loop is
        // then skipped, but the closing fragment and newline are still written.
        byte[] data = null;
        if (picture.IsMetaFile)
        {
            // Metafile pictures keep their stored bytes even if an Image is also present.
            data = picture.ImageBytes;
        }
        else if (picture.Image != null)
        {
            // The null check above is the only guard, since ImageToWmfBytes reads image.Width
            // without checking.
            data = this.ImageToWmfBytes(picture.Image);
        }
        if (data != null)
        {
            for (int i = 0; i < data.Length; i++)
            {
                // Bytes are appended directly to the shared writer rather than through
                // ToHexBuilder, so no intermediate writer is created.
                writer.Append(data[i].ToString(BookmarkStart.b("", 6)));
            }
        }
        writer.Append(BookmarkStart.b("", 6));
        writer.Append(Environment.NewLine);
    }

    /// <summary>
    /// Records the image into an in-memory metafile and then converts the recording to WMF bits.
    /// The bitmap exists only to supply a device context at the image's size, which the Metafile
    /// constructor needs as its reference.
    /// </summary>
    private byte[] ImageToWmfBytes(Image image)
    {
        MemoryStream stream = null;
        Graphics graphics = null;
        Metafile metafile = null;
        try
        {
            stream = new MemoryStream();
            Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
            Graphics bitmapGraphics = graphics = Graphics.FromImage(bitmap);
            try
            {
                // The HDC is released before the bitmap graphics is disposed, because GDI+ blocks
                // other operations on a Graphics while its HDC is held.
                IntPtr hdc = graphics.GetHdc();
                metafile = new Metafile(stream, hdc);
                graphics.ReleaseHdc(hdc);
            }
            finally
            {
                if (bitmapGraphics != null)
                {
                    bitmapGraphics.Dispose();
                }
            }
            // The graphics variable is reassigned so the outer finally still disposes whichever
            // Graphics was created last if a later step throws.
            Graphics metafileGraphics = graphics = Graphics.FromImage(metafile);
            try
            {
                // The whole image is drawn at its own pixel size at the origin, so the recorded
                // frame matches image.Width by image.Height.
                graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
            }
            finally
            {
                // Disposing the metafile graphics ends recording, which has to happen before
                // GetHenhmetafile reads the finished metafile.
                if (metafileGraphics != null)
                {
                    metafileGraphics.Dispose();
                }
            }
            IntPtr handle = metafile.GetHenhmetafile();
            // The first call passes a null buffer and size 0 to learn the required length. The
            // second call fills a buffer of exactly that length.
            uint length = GdipEmfToWmfBits(handle, 0u, null, 8, OptionFlags.None);
            byte[] buffer = new byte[length];
            GdipEmfToWmfBits(handle, length, buffer, 8, OptionFlags.None);
            return buffer;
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
    }

    /// <summary>
    /// Square and Tight append the side chosen by FormatWrappingType after their own keyword. The
    /// other listed styles and any unlisted value return a single keyword with no side.
    /// </summary>
    private string FormatWrapping(TextWrappingStyle style, TextWrappingType type)
    {
        switch (style)
        {
            case TextWrappingStyle.TopAndBottom:
                return (this.controlPrefix + BookmarkStart.b("", 6));

            case TextWrappingStyle.Square:
                return (this.controlPrefix + BookmarkStart.b("", 6) + this.FormatWrappingType(type));

            case TextWrappingStyle.Tight:
                return (this.controlPrefix + BookmarkStart.b("", 6) + this.FormatWrappingType(type));

            case TextWrappingStyle.Through:
                return (this.controlPrefix + BookmarkStart.b("", 6));

            case TextWrappingStyle.InFrontOfText:
            case TextWrappingStyle.Behind:
            default:
                return (this.controlPrefix + BookmarkStart.b("", 6));
        }
    }

    /// <summary>
    /// Values other than the four listed return an empty string, so Square or Tight then emit only
    /// their own keyword.
    /// </summary>
    private string FormatWrappingType(TextWrappingType type)
    {
        switch (type)
        {
            case TextWrappingType.Both:
                return (this.controlPrefix + BookmarkStart.b("", 11));

            case TextWrappingType.Left:
                return (this.controlPrefix + BookmarkStart.b("", 11));

            case TextWrappingType.Right:
                return (this.controlPrefix + BookmarkStart.b("", 11));

            case TextWrappingType.Largest:
                return (this.controlPrefix + BookmarkStart.b("", 11));
        }
        return string.Empty;
    }

    /// <summary>
    /// Builds a name/value fragment from fixed pieces around the name and value, ends it with a
    /// newline and returns it as a string. The alignment and origin formatters all share this
    /// shape.
    /// </summary>
    private string WrapElement(string name, string value)
    {
        BufferedTextWriter writer = new BufferedTextWriter();
        writer.Append(BookmarkStart.b("", 5) + this.controlPrefix + BookmarkStart.b("", 5));
        writer.Append(BookmarkStart.b("", 5) + this.controlPrefix + BookmarkStart.b("", 5));
        writer.Append(name);
        writer.Append(BookmarkStart.b("", 5));
        writer.Append(BookmarkStart.b("", 5) + this.controlPrefix + BookmarkStart.b("", 5));
        writer.Append(value);
        writer.Append(BookmarkStart.b("", 5));
        writer.Append(Environment.NewLine);
        return writer.ToString();
    }

    /// <summary>
    /// Has the same layout as WrapElement but takes ready-built content and returns the writer
    /// itself instead of a string, so callers can keep appending.
    /// </summary>
    private BufferedTextWriter WriteElement(string name, BufferedTextWriter content)
    {
        BufferedTextWriter writer = new BufferedTextWriter();
        writer.Append(BookmarkStart.b("", 10) + this.controlPrefix + BookmarkStart.b("", 10));
        writer.Append(BookmarkStart.b("", 10) + this.controlPrefix + BookmarkStart.b("", 10));
        writer.Append(name);
        writer.Append(BookmarkStart.b("", 10));
        writer.Append(BookmarkStart.b("", 10) + this.controlPrefix + BookmarkStart.b("", 10));
        writer.Append(content);
        writer.Append(BookmarkStart.b("", 10));
        writer.Append(Environment.NewLine);
        return writer;
    }

    /// <summary>
    /// Each listed alignment maps to one WrapElement fragment. An unlisted value returns an empty
    /// string, so the caller appends nothing.
    /// </summary>
    private string FormatHorizontalAlignment(ShapeHorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeHorizontalAlignment.Left:
                return this.WrapElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));

            case ShapeHorizontalAlignment.Center:
                return this.WrapElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));

            case ShapeHorizontalAlignment.Right:
                return this.WrapElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));

            case ShapeHorizontalAlignment.Inside:
                return this.WrapElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));

            case ShapeHorizontalAlignment.Outside:
                return this.WrapElement(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
        }
        return string.Empty;
    }

    private string FormatVerticalAlignment(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                return this.WrapElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));

            case ShapeVerticalAlignment.Center:
                return this.WrapElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));

            case ShapeVerticalAlignment.Bottom:
                return this.WrapElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));

            case ShapeVerticalAlignment.Inside:
                return this.WrapElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));

            case ShapeVerticalAlignment.Outside:
                return this.WrapElement(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        }
        return string.Empty;
    }

    /// <summary>
    /// Same pattern as the alignment formatters: listed origins give a fragment and anything else
    /// gives an empty string.
    /// </summary>
    private string FormatHorizontalOrigin(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Margin:
                return this.WrapElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));

            case HorizontalOrigin.Page:
                return this.WrapElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));

            case HorizontalOrigin.Column:
                return this.WrapElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));

            case HorizontalOrigin.Character:
                return this.WrapElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
        }
        return string.Empty;
    }

    private string FormatVerticalOrigin(VerticalOrigin origin)
    {
        switch (origin)
        {
            case VerticalOrigin.Margin:
                return this.WrapElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));

            case VerticalOrigin.Page:
                return this.WrapElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));

            case VerticalOrigin.Paragraph:
                return this.WrapElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));

            case VerticalOrigin.Line:
                return this.WrapElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        }
        return string.Empty;
    }

    /// <summary>
    /// x and y are multiplied by 20 but width and height are added unscaled. For x=3, y=2,
    /// width=100, height=50 the values are 60, 40, 160 and 90.
    /// </summary>
    private BufferedTextWriter WritePosition(float x, float y, int width, int height)
    {
        BufferedTextWriter writer = new BufferedTextWriter();
        // A nonzero x or y alone is enough to switch to the four-value form, and the four-value
        // form still writes 0 for whichever coordinate is zero.
        if (x != 0f || y != 0f)
        {
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(x * 20f);
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(y * 20f);
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(x * 20f + width);
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(y * 20f + height);
        }
        else
        {
            // At the origin only the size is written, with width and height appended as they are.
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(width);
            writer.Append(controlPrefix + BookmarkStart.b("", 5));
            writer.Append(height);
        }
        return writer;
    }
}
