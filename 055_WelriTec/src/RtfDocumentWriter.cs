/*
 * Turns a DocPicture into text markup. BuildPictureMarkup writes the shape block: character style,
 * computed size and position, header flag, origins, wrapping, layering, property pairs and
 * alignment. BuildPictureFormatMarkup writes the picture payload. Every piece is built with
 * TextBuilder from strings returned by BookmarkStart.b, joined by the instance Separator and ended
 * with Environment.NewLine. Name/value entries use BuildPairMarkup. The enum helpers return
 * string.Empty for unlisted values, so unmatched cases add nothing. Image bytes are written one at
 * a time, and a non-metafile image is first rendered to WMF bits through GDI+.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class RtfDocumentWriter : DocumentWriterBase
{
    /// <summary>
    /// Appends fragments in a fixed sequence, and that sequence is the order in the output, so
    /// moving a step moves its text. The sequence is: character style, opening fragments, position
    /// and size, header flag, horizontal and vertical origin, wrapping, the under-text flag, a run
    /// of name/value pairs, alignment and origin tokens, then a closing fragment and a newline.
    /// </summary>
    private string BuildPictureMarkup(WelriTec.Fields.DocPicture docPicture)
    {
        RtfDocumentWriter.TextBuilder builder = new RtfDocumentWriter.TextBuilder();
        builder.Append(WelriTec.BookmarkStart.b("super", 13));
        // The picture's character formatting comes first, ahead of any size or position data.
        builder.Append(this.BuildCharacterStyle(docPicture.PictureCharacterFormat));
        builder.Append(WelriTec.BookmarkStart.b("super", 13) + this.Separator + WelriTec.BookmarkStart.b("super", 13));
        builder.Append(string.Concat(new string[]
        {
            WelriTec.BookmarkStart.b("super", 13),
            this.Separator,
            WelriTec.BookmarkStart.b("super", 13),
            this.Separator,
            WelriTec.BookmarkStart.b("super", 13)
        }));
        // Width × 20 is scaled by the percentage WidthScale in float, rounded with Math.Round's
        // default half-to-even rule, then cast to int. Example: Width 36 at WidthScale 50 gives 36
        // × 20 × 50 / 100 = 360. Width 0.125 at scale 100 gives 2.5, which rounds to 2, not 3.
        int width = (int)Math.Round((double)(docPicture.Width * 20f * docPicture.WidthScale / 100f));
        int height = (int)Math.Round((double)(docPicture.Height * 20f * docPicture.HeightScale / 100f));
        builder.Append(this.PositionAndSizeToken(docPicture.HorizontalPosition, docPicture.VerticalPosition, width, height));
        // IsHeaderPicture chooses which of two fragments is written, so one is always present.
        if (docPicture.IsHeaderPicture)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        // Only Page, Margin and Column add a fragment here; any other HorizontalOrigin adds
        // nothing at this step, though HorizontalOriginToken still runs near the end.
        if (docPicture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Page)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else if (docPicture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Margin)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else if (docPicture.HorizontalOrigin == WelriTec.Documents.HorizontalOrigin.Column)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        // Same for the vertical origin: only Page, Margin and Paragraph add a fragment here.
        if (docPicture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Page)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else if (docPicture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Margin)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else if (docPicture.VerticalOrigin == WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        // Can be empty when GetTextWrapMarkup does not list the style.
        builder.Append(this.GetTextWrapMarkup(docPicture.TextWrappingStyle, docPicture.TextWrappingType));
        // IsUnderText picks one of two fragments, so the layering flag is always written.
        if (docPicture.IsUnderText)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        else
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("super", 13));
        }
        builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), WelriTec.BookmarkStart.b("super", 13)));
        // LayoutInCell selects which of two pair entries is written.
        if (!docPicture.LayoutInCell)
        {
            builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), WelriTec.BookmarkStart.b("super", 13)));
        }
        else
        {
            builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), WelriTec.BookmarkStart.b("super", 13)));
        }
        // The value of this pair is the whole multi-line output of BuildScaleAndSizeMarkup, which
        // includes every byte of ImageBytes. The pair can therefore be large and span lines.
        builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), this.BuildScaleAndSizeMarkup(docPicture)));
        // All four chained checks on PictureShape must return true to write the first pair;
        // otherwise the second is written. The && chain evaluates left to right and stops at the
        // first false.
        if (docPicture.PictureShape.ᜊ().ᜂ().ᜀ() && docPicture.PictureShape.ᜊ().ᜃ().ᜀ() && docPicture.PictureShape.ᜊ().ᜈ().ᜀ() && docPicture.PictureShape.ᜊ().ᜇ().ᜀ())
        {
            builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), WelriTec.BookmarkStart.b("super", 13)));
        }
        else
        {
            builder.Append(this.BuildPairMarkup(WelriTec.BookmarkStart.b("super", 13), WelriTec.BookmarkStart.b("super", 13)));
        }
        // The alignment helpers may return string.Empty, but the origin tokens after each of them
        // are appended regardless.
        builder.Append(this.GetHorizontalAlignmentMarkup(docPicture.HorizontalAlignment));
        builder.Append(this.HorizontalOriginToken(docPicture.HorizontalOrigin));
        builder.Append(this.GetVerticalAlignmentMarkup(docPicture.VerticalAlignment));
        builder.Append(this.VerticalOriginToken(docPicture.VerticalOrigin));
        builder.Append(WelriTec.BookmarkStart.b("super", 13));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// A metafile is written once, through BuildPictureDataMarkup, using its stored bytes. Any
    /// other image is written twice, each time wrapped in its own opening and closing fragments.
    /// The first copy comes from BuildScaleAndSizeMarkup with the raw ImageBytes; the second comes
    /// from BuildPictureDataMarkup with bytes produced by ConvertImageToWmf.
    /// </summary>
    private string BuildPictureFormatMarkup(WelriTec.Fields.DocPicture docPicture)
    {
        RtfDocumentWriter.TextBuilder builder = new RtfDocumentWriter.TextBuilder();
        int stringKey = 4;
        builder.Append(WelriTec.BookmarkStart.b("sub", stringKey));
        builder.Append(this.BuildCharacterStyle(docPicture.PictureCharacterFormat));
        if (!docPicture.IsMetaFile)
        {
            builder.Append(WelriTec.BookmarkStart.b("sub", stringKey) + this.Separator + WelriTec.BookmarkStart.b("sub", stringKey));
            builder.Append(this.BuildScaleAndSizeMarkup(docPicture));
            builder.Append(WelriTec.BookmarkStart.b("sub", stringKey));
            builder.Append(WelriTec.BookmarkStart.b("sub", stringKey) + this.Separator + WelriTec.BookmarkStart.b("sub", stringKey));
            builder.Append(this.BuildPictureDataMarkup(docPicture));
            builder.Append(WelriTec.BookmarkStart.b("sub", stringKey));
        }
        else
        {
            builder.Append(this.BuildPictureDataMarkup(docPicture));
        }
        // This closing fragment is appended in both branches.
        builder.Append(WelriTec.BookmarkStart.b("sub", stringKey));
        return builder.ToString();
    }

    /// <summary>
    /// Writes six rounded values, each preceded by Separator, then the image bytes. The values are
    /// WidthScale, HeightScale, Width × 20, Height × 20, Width × DocumentWriterBase.ᜃ and Height ×
    /// DocumentWriterBase.ᜃ. Example: Width 72 gives 1440 for the third value.
    /// </summary>
    private string BuildScaleAndSizeMarkup(WelriTec.Fields.DocPicture docPicture)
    {
        RtfDocumentWriter.TextBuilder builder = new RtfDocumentWriter.TextBuilder();
        int stringKey = 8;
        builder.Append(WelriTec.BookmarkStart.b("shapeWidthScale", stringKey) + this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        // Rounding is half-to-even, so a scale of 33.5 becomes 34 and 32.5 becomes 32.
        builder.Append(Math.Round((double)docPicture.WidthScale));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Math.Round((double)docPicture.HeightScale));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Math.Round((double)(docPicture.Width * 20f)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Math.Round((double)(docPicture.Height * 20f)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Math.Round((double)(docPicture.Width * DocumentWriterBase.ᜃ)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Math.Round((double)(docPicture.Height * DocumentWriterBase.ᜃ)));
        // A fragment chosen by IsMetaFile comes before the byte run.
        if (docPicture.IsMetaFile)
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        }
        else
        {
            builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        }
        builder.Append(WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        // ImageBytes must not be null, or reading Length throws. An empty array writes only the
        // surrounding fragments. Each byte goes through byte.ToString with the same format string,
        // so output length grows in step with the image size.
        for (int index = 0; index < docPicture.ImageBytes.Length; index++)
        {
            builder.Append(docPicture.ImageBytes[index].ToString(WelriTec.BookmarkStart.b("shapeWidthScale", stringKey)));
        }
        builder.Append(WelriTec.BookmarkStart.b("shapeWidthScale", stringKey));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// Writes the same six header values as BuildScaleAndSizeMarkup, then the image bytes. For a
    /// metafile these are the stored ImageBytes; otherwise they are the WMF bits that
    /// ConvertImageToWmf produces from docPicture.Image.
    /// </summary>
    private string BuildPictureDataMarkup(WelriTec.Fields.DocPicture docPicture)
    {
        RtfDocumentWriter.TextBuilder builder = new RtfDocumentWriter.TextBuilder();
        int stringKey = 13;
        builder.Append(WelriTec.BookmarkStart.b("shapeHeight", stringKey) + this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)docPicture.WidthScale));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)docPicture.HeightScale));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)(docPicture.Width * 20f)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)(docPicture.Height * 20f)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)(docPicture.Width * DocumentWriterBase.ᜃ)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Math.Round((double)(docPicture.Height * DocumentWriterBase.ᜃ)));
        builder.Append(this.Separator + WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        byte[] array = null;
        if (docPicture.IsMetaFile)
        {
            array = docPicture.ImageBytes;
        }
        else
        {
            // The result is not cached, so every call re-renders a non-metafile image.
            array = this.ConvertImageToWmf(docPicture.Image);
        }
        // A null array leaves the byte run empty, but the closing fragment and newline are still
        // written.
        if (array != null)
        {
            for (int index = 0; index < array.Length; index++)
            {
                builder.Append(array[index].ToString(WelriTec.BookmarkStart.b("shapeHeight", stringKey)));
            }
        }
        builder.Append(WelriTec.BookmarkStart.b("shapeHeight", stringKey));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// Records the image into an enhanced metafile held in memoryStream, then returns that metafile
    /// converted to WMF bytes by GdipEmfToWmfBits.
    /// </summary>
    private byte[] ConvertImageToWmf(Image imageSource)
    {
        byte[] result = null;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // The bitmap only supplies the reference device context for the new metafile; it has
            // the source's pixel size and is never drawn on.
            using (Bitmap bitmap = new Bitmap(imageSource.Width, imageSource.Height, PixelFormat.Format32bppArgb))
            {
                Metafile metafile;
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // The HDC is released right after the Metafile is created, because GDI+
                    // rejects calls on a Graphics while its HDC is held. The metafile keeps
                    // recording into memoryStream after the bitmap's Graphics is disposed.
                    IntPtr hdc = graphics.GetHdc();
                    metafile = new Metafile(memoryStream, hdc);
                    graphics.ReleaseHdc(hdc);
                }
                using (metafile)
                {
                    // Disposing graphics2 ends recording. This must happen before GetHenhmetafile,
                    // or the handle would hold an unfinished picture.
                    using (Graphics graphics2 = Graphics.FromImage(metafile))
                    {
                        // The image is drawn at the origin at its own pixel width and height.
                        graphics2.DrawImage(imageSource, new Rectangle(0, 0, imageSource.Width, imageSource.Height));
                    }
                    // After GetHenhmetafile the Metafile object can no longer be used through
                    // GDI+, so only the handle is used from here on.
                    IntPtr henhmetafile = metafile.GetHenhmetafile();
                    // The first call, with a null buffer and size 0, returns the needed byte
                    // count; the second fills a buffer of exactly that size. Both calls pass the
                    // same mapping argument and flags, so the count matches what is written.
                    uint byteCount = RtfDocumentWriter.GdipEmfToWmfBits(henhmetafile, 0u, null, 8, DocumentWriterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
                    byte[] array = new byte[(long)((ulong)byteCount)];
                    RtfDocumentWriter.GdipEmfToWmfBits(henhmetafile, byteCount, array, 8, DocumentWriterBase.EmfToWmfBitsFlags.EmfToWmfBitsFlagsDefault);
                    result = array;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Square and Tight append the style fragment plus the wrapping-type fragment. TopAndBottom,
    /// InFrontOfText, Behind and Through append only their style fragment. Any other style returns
    /// string.Empty.
    /// </summary>
    private string GetTextWrapMarkup(WelriTec.Documents.TextWrappingStyle textWrappingStyle, WelriTec.Documents.TextWrappingType textWrappingType)
    {
        switch (textWrappingStyle)
        {
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                return this.Separator + WelriTec.BookmarkStart.b("super", 9);
            case WelriTec.Documents.TextWrappingStyle.Square:
                return this.Separator + WelriTec.BookmarkStart.b("super", 9) + this.GetWrappingTypeMarkup(textWrappingType);
            case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
            case WelriTec.Documents.TextWrappingStyle.Behind:
                return this.Separator + WelriTec.BookmarkStart.b("super", 9);
            case WelriTec.Documents.TextWrappingStyle.Tight:
                return this.Separator + WelriTec.BookmarkStart.b("super", 9) + this.GetWrappingTypeMarkup(textWrappingType);
            case WelriTec.Documents.TextWrappingStyle.Through:
                return this.Separator + WelriTec.BookmarkStart.b("super", 9);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Both, Left, Right and Largest each map to a fragment. Any other type returns string.Empty,
    /// so Square or Tight then emit only their style fragment.
    /// </summary>
    private string GetWrappingTypeMarkup(WelriTec.Documents.TextWrappingType textWrappingType)
    {
        switch (textWrappingType)
        {
            case WelriTec.Documents.TextWrappingType.Both:
                return this.Separator + WelriTec.BookmarkStart.b("super", 10);
            case WelriTec.Documents.TextWrappingType.Left:
                return this.Separator + WelriTec.BookmarkStart.b("super", 10);
            case WelriTec.Documents.TextWrappingType.Right:
                return this.Separator + WelriTec.BookmarkStart.b("super", 10);
            case WelriTec.Documents.TextWrappingType.Largest:
                return this.Separator + WelriTec.BookmarkStart.b("super", 10);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Places name and value between fixed fragments and ends with a newline. Neither argument is
    /// altered here, so value can carry nested markup such as the output of
    /// BuildScaleAndSizeMarkup.
    /// </summary>
    private string BuildPairMarkup(string name, string value)
    {
        RtfDocumentWriter.TextBuilder builder = new RtfDocumentWriter.TextBuilder();
        builder.Append(WelriTec.BookmarkStart.b("title", 0) + this.Separator + WelriTec.BookmarkStart.b("title", 0));
        builder.Append(WelriTec.BookmarkStart.b("title", 0) + this.Separator + WelriTec.BookmarkStart.b("title", 0));
        builder.Append(name);
        builder.Append(WelriTec.BookmarkStart.b("title", 0));
        builder.Append(WelriTec.BookmarkStart.b("title", 0) + this.Separator + WelriTec.BookmarkStart.b("title", 0));
        builder.Append(value);
        builder.Append(WelriTec.BookmarkStart.b("title", 0));
        builder.Append(Environment.NewLine);
        return builder.ToString();
    }

    /// <summary>
    /// Left, Center, Right, Inside and Outside each return one BuildPairMarkup entry; any other
    /// value returns string.Empty.
    /// </summary>
    private string GetHorizontalAlignmentMarkup(WelriTec.ShapeHorizontalAlignment horizontalAlignment)
    {
        switch (horizontalAlignment)
        {
            case WelriTec.ShapeHorizontalAlignment.Left:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeHorizontalAlignment.Center:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeHorizontalAlignment.Right:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeHorizontalAlignment.Inside:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeHorizontalAlignment.Outside:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Top, Center, Bottom, Inside and Outside each return one BuildPairMarkup entry; any other
    /// value returns string.Empty, and the caller then appends nothing.
    /// </summary>
    private string GetVerticalAlignmentMarkup(WelriTec.ShapeVerticalAlignment verticalAlignment)
    {
        switch (verticalAlignment)
        {
            case WelriTec.ShapeVerticalAlignment.Top:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeVerticalAlignment.Center:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeVerticalAlignment.Bottom:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeVerticalAlignment.Inside:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            case WelriTec.ShapeVerticalAlignment.Outside:
                return this.BuildPairMarkup(WelriTec.BookmarkStart.b("alignmentOutside", 19), WelriTec.BookmarkStart.b("alignmentOutside", 19));
            default:
                return string.Empty;
        }
    }
}
