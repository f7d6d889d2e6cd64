/*
 * Writes an image as a PDF object. WriteActions emits the dictionary entries: two values taken
 * from the image, the color space, the bits per component and an optional mask reference. The body
 * method then writes the pixel or JPEG data, followed by the palette and mask streams. The color
 * space and bit depth are decided in turn by the raw-pixel flag, a CCITT fax filter setting and
 * whether JPEG encoding applies. WriteActions must run before the body method, because it creates
 * the palette and mask writers that the body writes out. WriteInlineImage is a separate static
 * path that writes the image straight into a ByteStreamWriter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageStreamWriter : PdfObjectBase
{
    private ImageSource image;
    private ByteStreamWriter palette;
    private ChildImageWriter maskWriter;
    /// <summary>
    /// When true, the raw pixels from kpm are written with 8 bits per component and the color model
    /// from xqe, and JPEG encoding is never used.
    /// </summary>
    private bool useRawPixels;

    /// <summary>
    /// Defaults to the kpl pixel path rather than raw pixels.
    /// </summary>
    internal ImageStreamWriter(DocumentContext2 context, ImageSource source)
        : this(context, source, false)
    {
    }

    internal ImageStreamWriter(DocumentContext2 context, ImageSource source, bool rawPixels)
        : base(context)
    {
        image = source;
        useRawPixels = rawPixels;
    }

    internal override void WriteActions(ActionWriter writer)
    {
        writer.aaeh("\x5", "\x0b");
        writer.aaeh("\x4", "\x0c");
        writer.aaeg("\x1b", image.__n4b227777d4dd1fc61c6f884f());
        writer.aaeg("\x1c", image.__nd4735e3a265e16eee03f5971());
        WriteColorSpace(writer);
        writer.aaeg("\x0d", GetBitsPerComponent());
        // The mask writer is created only here, so the body method writes a mask stream only if
        // WriteActions ran first for a masked image. The mask gets the image's raw pixels and the
        // same two values written above.
        if (image.__n5feceb66ffc86f38d952786c())
        {
            maskWriter = new ChildImageWriter(naz, image.kpm(), image.__n4b227777d4dd1fc61c6f884f(), image.__nd4735e3a265e16eee03f5971());
            writer.aaeh("\x06", maskWriter.nbd());
        }
    }

    public override void __n5feceb66ffc86f38d952786c(ActionWriter writer)
    {
        if (UseJpegEncoding)
        {
            WriteJpegData();
        }

        else
        {
            byte[] data;
            // The non-JPEG branch writes the whole array: the kpl bytes unless raw pixels were
            // requested.
            if (useRawPixels)
                data = image.kpm();
            else
                data = image.kpl();
            nbl(data, 0, data.Length);
        }
        base.nbl(writer);
        if (palette != null)
        {
            palette.__n5feceb66ffc86f38d952786c(writer);
        }
        if (maskWriter != null)
        {
            maskWriter.__n5feceb66ffc86f38d952786c(writer);
        }
    }

    private void WriteColorSpace(ActionWriter writer)
    {
        ColorModel model = GetColorModel();
        // Compared by reference, so only the exact instance returned by xqh selects the palette
        // branch.
        if (ReferenceEquals(model, ColorModel.xqh()))
        {
            // The palette must exist before its reference is formatted into the entry, and the
            // body method writes the same writer out later. The second argument is the highest
            // palette index, e.g. 255 for a 256-entry palette.
            BuildPalette();
            writer.aaeh("\x15", string.Format("\x10", model.xqj(), image.kpn().Length - 1, palette.nbd()));
        }
        else
        {
            writer.aaeh("\x07", string.Format("\x15", model.xqj()));
        }
    }

    public static void SaveJpeg(System.Drawing.Image source, System.IO.Stream stream, int quality)
    {
        System.Drawing.Imaging.ImageCodecInfo codec;

        codec = GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
        System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1);
        // Quality is passed as a long, which is the type the GDI+ quality parameter takes.
        parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        source.Save(stream, codec, parameters);
    }

    private static System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
    {
        System.Drawing.Imaging.ImageCodecInfo[] encoders;
        encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();

        // Linear search over the installed GDI+ encoders by format GUID; if nothing matches,
        // ArgumentException is thrown.
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }

        throw new ArgumentException("\x5" + format + "\x14");
    }

    private void WriteJpegData()
    {
        // Only the Jpeg compression setting is accepted; any other value throws before any data is
        // written.
        switch (naz.anux().ajvt())
        {
            case PdfImageCompressionCore.Jpeg:
                break;

            default:
                throw new Exception("\x0e");
        }

        // The image is JPEG-encoded by GDI+ at the quality from ajvu, directly into the stream
        // returned by nbk.
        SaveJpeg(image.__n6b86b273ff34fce19d6b804e(), nbk(), naz.anux().ajvu());
    }

    private void BuildPalette()
    {
        int j;
        palette = new ByteStreamWriter(naz);
        // Each palette entry becomes three bytes in R, G, B order, so a 16-entry palette yields 48
        // bytes; alpha is not written.
        for (j = 0; j < image.kpn().Length; j++)
        {
            palette.nbl(image.kpn()[j].R);
            palette.nbl(image.kpn()[j].G);
            palette.nbl(image.kpn()[j].B);
        }
    }

    internal static void WriteInlineImage(ByteStreamWriter writer, ImageSource source)
    {
        // Writes entries from the image, then its full kpl bytes between two marker writes. Unlike
        // the object path, it uses the image's own color model and bit depth without the
        // raw-pixel, CCITT or JPEG overrides.
        writer.nbn("\x01");
        writer.nbm("\x02", source.__n4b227777d4dd1fc61c6f884f());
        writer.nbm("\x03", source.__nd4735e3a265e16eee03f5971());
        writer.nbm("\x04", source.__nef2d127de37b942baad06145().xqk());
        writer.nbo("\x05", source.__n4e07408562bedb8b60ce05c1());
        writer.nbm("\x06");
        writer.nbl(source.kpl(), 0, source.kpl().Length);
        writer.nbm("\x07");
        writer.nbn("\x08");
    }

    private ColorModel GetColorModel()
    {
        // Order matters: the raw-pixel flag wins over the CCITT filter, which wins over JPEG; only
        // after these does the image's own model apply.
        if (useRawPixels)
        {
            return ColorModel.xqe();
        }

        if (naz.anux().ajvz() == PdfFilterType.CCITTFaxDecode)
        {
            return ColorModel.xqe();
        }

        if (UseJpegEncoding)
        {
            return ColorModel.xqf();
        }

        return image.__nef2d127de37b942baad06145();
    }

    private int GetBitsPerComponent()
    {
        if (useRawPixels)
        {
            return 8;
        }

        // A CCITT fax filter forces 1 bit per component, matching the color model chosen for that
        // filter in GetColorModel.
        if (naz.anux().ajvz() == PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }

        return image.__n4e07408562bedb8b60ce05c1();
    }

    protected override bool IsInline
    {
        get
        {
            return true;
        }
    }

    private bool UseJpegEncoding
    {
        get
        {
            if (useRawPixels)
            {
                return false;
            }

            if (!naz.anux().ajvx())
            {
                return false;
            }

            // JPEG applies only when ajvx on the settings is true and the image supplies a
            // System.Drawing.Image for SaveJpeg to encode.
            return !(image.__n6b86b273ff34fce19d6b804e() == null);
        }
    }
}
