/*
 * Writes an image as a PDF object: WriteActions emits its entries, color space and bits per
 * component, and WriteContents emits the pixel bytes or a JPEG re-encoding, followed by any
 * palette and mask objects. WriteActions must run first, because only it creates paletteWriter
 * (through WriteColorSpace) and maskImage, which WriteContents then writes. Inline images skip
 * JPEG handling and always get color space aaas at 8 bits.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class PdfImageObject : PdfObjectBase
{
    #region Fields...

    private BitmapSourceBase imageData;
    /// <summary>
    /// Set only by CreatePalette when the color space is the aaav instance; otherwise it stays null
    /// and WriteContents skips it.
    /// </summary>
    private PaletteWriter paletteWriter;
    private bool isInline;
    private MaskImage maskImage;

    #endregion

    #region Constructors...

    internal PdfImageObject(Page2 page, BitmapSourceBase image)
        : this(page, image, false)
    {
    }

    internal PdfImageObject(Page2 page, BitmapSourceBase image, bool inline)
        : base(page)
    {
        imageData = image;
        isInline = inline;
    }

    #endregion

    #region PdfObjectBase Members

    internal override void WriteActions(ActionWriter2 writer)
    {
        writer.acte(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        writer.acte(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
        writer.actd(PdfNamedAction.b("", 6), imageData.__n4b227777d4dd1fc61c6f884f());
        writer.actd(PdfNamedAction.b("", 6), imageData.__nd4735e3a265e16eee03f5971());
        WriteColorSpace(writer);
        writer.actd(PdfNamedAction.b("", 6), GetBitsPerComponent());

        if (imageData.__n5feceb66ffc86f38d952786c())
        {
            // The mask gets the lcq() bytes plus the same two image values written above, and its
            // ntv() result is recorded as an entry.
            maskImage = new MaskImage(ntr, imageData.lcq(), imageData.__n4b227777d4dd1fc61c6f884f(), imageData.__nd4735e3a265e16eee03f5971());
            writer.acte(PdfNamedAction.b("", 6), maskImage.ntv());
        }
    }

    public override void WriteContents(ActionWriter2 writer)
    {
        if (IsJpegEncoded)
        {
            WriteJpegData();
        }
        else
        {
            // Inline images take their bytes from lcq(), others from lcp().
            byte[] data = isInline ? imageData.lcq() : imageData.lcp();
            nud(data, 0, data.Length);
        }

        // Own data goes first, then base.nud, then palette and mask, each only if WriteActions
        // created it.
        base.nud(writer);

        if (paletteWriter != null)
        {
            paletteWriter.WriteContents(writer);
        }

        if (maskImage != null)
        {
            maskImage.WriteContents(writer);
        }
    }

    protected override bool IsFilterRequired
    {
        get
        {
            return true;
        }
    }

    #endregion

    private void WriteColorSpace(ActionWriter2 writer)
    {
        BrushStyle colorSpace = GetColorSpace();

        // This is a reference comparison: any color space other than the aaav instance is written
        // as one formatted value, with no palette.
        if (!object.ReferenceEquals(colorSpace, BrushStyle.aaav()))
        {
            writer.acte(PdfNamedAction.b("", 5), string.Format(PdfNamedAction.b("", 5), colorSpace.aaax()));
            return;
        }

        CreatePalette();
        // The middle argument is the highest palette index, so 256 colors give 255.
        writer.acte(PdfNamedAction.b("", 5), string.Format(PdfNamedAction.b("", 5), colorSpace.aaax(), imageData.lcr().Length - 1, paletteWriter.ntv()));
    }

    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo codec = GetEncoderInfo(ImageFormat.Jpeg);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
        image.Save(stream, codec, parameters);
    }

    private static ImageCodecInfo GetEncoderInfo(ImageFormat format)
    {
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

        // Matches installed encoders by format GUID; an unmatched format throws ArgumentException
        // instead of returning null.
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }

        throw new ArgumentException(string.Concat(PdfNamedAction.b("", 11), format, PdfNamedAction.b("", 11)));
    }

    private void WriteJpegData()
    {
        PdfImageCompressionCore compression = ntr.ashv().anxk();

        // IsJpegEncoded checks only anxo() and the image, so when it is true but the compression
        // setting is not Jpeg, this throws instead of writing raw bytes.
        if (compression == PdfImageCompressionCore.Jpeg)
        {
            SaveJpeg(imageData.__n6b86b273ff34fce19d6b804e(), nuc(), ntr.ashv().anxl());
            return;
        }

        throw new Exception(PdfNamedAction.b("", 17));
    }

    private void CreatePalette()
    {
        paletteWriter = new PaletteWriter(ntr);

        // Writes three bytes per color in R, G, B order, so a 16-color palette writes 48 bytes.
        for (int i = 0; i < imageData.lcr().Length; i++)
        {
            paletteWriter.nud(imageData.lcr()[i].R);
            paletteWriter.nud(imageData.lcr()[i].G);
            paletteWriter.nud(imageData.lcr()[i].B);
        }
    }

    internal static void WriteImageParameters(PaletteWriter writer, BitmapSourceBase image)
    {
        writer.nuf(PdfNamedAction.b("", 8));
        writer.nue(PdfNamedAction.b("", 8), image.__n4b227777d4dd1fc61c6f884f());
        writer.nue(PdfNamedAction.b("", 8), image.__nd4735e3a265e16eee03f5971());
        writer.nue(PdfNamedAction.b("", 8), image.__nef2d127de37b942baad06145().aaay());
        writer.nug(PdfNamedAction.b("", 8), image.__n4e07408562bedb8b60ce05c1());
        writer.nue(PdfNamedAction.b("", 8));
        // The full lcp() bytes sit between the two single-argument nue calls.
        writer.nud(image.lcp(), 0, image.lcp().Length);
        writer.nue(PdfNamedAction.b("", 8));
        writer.nuf(PdfNamedAction.b("", 8));
    }

    private BrushStyle GetColorSpace()
    {
        // Checks run in priority order: inline, then the CCITTFaxDecode filter, then JPEG, then
        // the image's own color space. GetBitsPerComponent repeats the first two checks, giving 8
        // or 1 bits.
        if (isInline)
        {
            return BrushStyle.aaas();
        }

        if (ntr.ashv().anxq() == PdfFilterType.CCITTFaxDecode)
        {
            return BrushStyle.aaas();
        }

        if (IsJpegEncoded)
        {
            return BrushStyle.aaat();
        }

        return imageData.__nef2d127de37b942baad06145();
    }

    private int GetBitsPerComponent()
    {
        if (isInline)
        {
            return 8;
        }

        if (ntr.ashv().anxq() == PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }

        return imageData.__n4e07408562bedb8b60ce05c1();
    }

    private bool IsJpegEncoded
    {
        get
        {
            // True only for a non-inline image when anxo() is set and the image has a non-null
            // __n6b86b273ff34fce19d6b804e result to re-encode.
            if (isInline)
            {
                return false;
            }

            if (!ntr.ashv().anxo())
            {
                return false;
            }

            return imageData.__n6b86b273ff34fce19d6b804e() != null;
        }
    }
}
