/*
 * Turns one image into a PDF-style image object and its stream. The constructor stores the image
 * data in nyw and the alpha-only flag in nyy. WriteImageObject fills the object dictionary with
 * the size values, colour space and bits per component, and may create a SoftMask. WriteStreamBody
 * then writes the pixel bytes, followed by the palette buffer and the soft mask. WriteImageObject
 * must run first, because the palette (nyx) and the soft mask (nyz) are created there; if it has
 * not run, both are null and are skipped.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal partial class ImageObjectWriter : ImageObjectBase
{
    internal ImageObjectWriter(ObjectContext context, ImageData imageData)
        : this(context, imageData, false)
    {
    }

    /// <summary>
    /// Setting alphaOnly makes the writer stream the lgk bytes instead of the lgj bytes, forces 8
    /// bits per component and the aagn colour model, and turns off JPEG output.
    /// </summary>
    internal ImageObjectWriter(ObjectContext context, ImageData imageData, bool alphaOnly)
        : base(context)
    {
        this.nyw = imageData;
        this.nyy = alphaOnly;
    }

    internal override void WriteImageObject(PdfDictionary dictionary)
    {
        dictionary.acyx(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        dictionary.acyx(PdfNamedAction.b("", 7), PdfNamedAction.b("", 7));
        dictionary.acyw(PdfNamedAction.b("", 7), this.nyw.__n4b227777d4dd1fc61c6f884f());
        dictionary.acyw(PdfNamedAction.b("", 7), this.nyw.__nd4735e3a265e16eee03f5971());
        this.WriteColorSpace(dictionary);
        dictionary.acyw(PdfNamedAction.b("", 7), this.GetBitsPerComponent());
        // The soft mask uses the lgk bytes and the same two size values written above, and the
        // dictionary refers to it through nyz.nxq().
        if (this.nyw.__n5feceb66ffc86f38d952786c())
        {
            this.nyz = new SoftMask(this.nxm, this.nyw.lgk(), this.nyw.__n4b227777d4dd1fc61c6f884f(), this.nyw.__nd4735e3a265e16eee03f5971());
            dictionary.acyx(PdfNamedAction.b("", 7), this.nyz.nxq());
        }
    }

    public override void WriteStreamBody(PdfDictionary dictionary)
    {
        byte[] data;
        // These branches cannot overlap, because IsJpegCompressed is already false whenever nyy is
        // set.
        if (this.IsJpegCompressed)
        {
            this.WriteJpegData();
        }
        else if (this.nyy)
        {
            data = this.nyw.lgk();
            this.nxy(data, 0, data.Length);
        }
        else
        {
            data = this.nyw.lgj();
            this.nxy(data, 0, data.Length);
        }
        base.nxy(dictionary);
        // nyx is non-null only after WriteColorSpace has taken the palette branch.
        if (this.nyx != null)
        {
            this.nyx.WriteStreamBody(dictionary);
        }
        if (this.nyz != null)
        {
            this.nyz.WriteStreamBody(dictionary);
        }
    }

    private void WriteColorSpace(PdfDictionary dictionary)
    {
        ColorModel colorModel = this.GetColorModel();
        // Every colour model except the palette model writes one formatted value. The palette
        // model first builds the palette and also passes the highest palette index, so 256 entries
        // give 255.
        if (colorModel != ColorModel.aagq())
        {
            dictionary.acyx(PdfNamedAction.b("", 17), string.Format(PdfNamedAction.b("", 17), colorModel.aags()));
        }
        else
        {
            this.BuildPalette();
            dictionary.acyx(PdfNamedAction.b("", 17), string.Format(PdfNamedAction.b("", 17), colorModel.aags(), this.nyw.lgl().Length - 1, this.nyx.nxq()));
        }
    }

    public static void SaveAsJpeg(System.Drawing.Image image, System.IO.Stream stream, int quality)
    {
        System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = ImageObjectWriter.GetEncoderInfo(System.Drawing.Imaging.ImageFormat.Jpeg);
        System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
        // GDI+ takes the JPEG quality value as a long, so the int is widened here.
        encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        image.Save(stream, imageCodecInfo, encoderParameters);
    }

    /// <summary>
    /// Searches the installed encoders linearly for one whose FormatID matches the format's Guid,
    /// and throws ArgumentException when none matches.
    /// </summary>
    private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
    {
        System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < imageEncoders.Length; i++)
        {
            if (imageEncoders[i].FormatID == format.Guid)
            {
                return imageEncoders[i];
            }
        }
        throw new ArgumentException(PdfNamedAction.b("", 4) + format + PdfNamedAction.b("", 4));
    }

    private void WriteJpegData()
    {
        // Only the Jpeg compression setting is supported, and any other setting throws. The
        // encoder writes straight into the stream returned by nxx(), using the quality value from
        // aodn().
        switch (this.nxm.asnx().aodm())
        {
            case PdfImageCompressionCore.Jpeg:
                ImageObjectWriter.SaveAsJpeg(this.nyw.__n6b86b273ff34fce19d6b804e(), this.nxx(), this.nxm.asnx().aodn());
                return;
            default:
                throw new Exception(PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Writes three values per palette entry, in R, G, B order, so a 256-entry palette gives 768
    /// values.
    /// </summary>
    private void BuildPalette()
    {
        this.nyx = new StreamBuffer(this.nxm);
        for (int i = 0; i < this.nyw.lgl().Length; i++)
        {
            this.nyx.nxy(this.nyw.lgl()[i].R);
            this.nyx.nxy(this.nyw.lgl()[i].G);
            this.nyx.nxy(this.nyw.lgl()[i].B);
        }
    }

    /// <summary>
    /// Uses no instance state and always writes the lgj bytes between the dictionary entries, so
    /// the alpha-only path never affects its output.
    /// </summary>
    internal static void WriteImageDictionary(StreamBuffer buffer, ImageData imageData)
    {
        buffer.nya(PdfNamedAction.b("", 8));
        buffer.nxz(PdfNamedAction.b("", 8), imageData.__n4b227777d4dd1fc61c6f884f());
        buffer.nxz(PdfNamedAction.b("", 8), imageData.__nd4735e3a265e16eee03f5971());
        buffer.nxz(PdfNamedAction.b("", 8), imageData.__nef2d127de37b942baad06145().aagt());
        buffer.nyb(PdfNamedAction.b("", 8), imageData.__n4e07408562bedb8b60ce05c1());
        buffer.nxz(PdfNamedAction.b("", 8));
        buffer.nxy(imageData.lgj(), 0, imageData.lgj().Length);
        buffer.nxz(PdfNamedAction.b("", 8));
        buffer.nya(PdfNamedAction.b("", 8));
    }

    /// <summary>
    /// Checks run in order of precedence: the CCITTFaxDecode filter, then alpha-only, both giving
    /// aagn; then JPEG, giving aago; otherwise the image's own colour model.
    /// </summary>
    private ColorModel GetColorModel()
    {
        if (this.nxm.asnx().aods() == PdfFilterType.CCITTFaxDecode)
        {
            return ColorModel.aagn();
        }
        if (this.nyy)
        {
            return ColorModel.aagn();
        }
        if (this.IsJpegCompressed)
        {
            return ColorModel.aago();
        }
        return this.nyw.__nef2d127de37b942baad06145();
    }

    private int GetBitsPerComponent()
    {
        // Alpha-only is checked before CCITT, so an alpha-only image with the CCITTFaxDecode
        // filter gets 8 bits rather than 1.
        if (this.nyy)
        {
            return 8;
        }
        if (this.nxm.asnx().aods() == PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }
        return this.nyw.__n4e07408562bedb8b60ce05c1();
    }

    protected override bool UsesDefaultEncoding
    {
        get
        {
            return true;
        }
    }

    private bool IsJpegCompressed
    {
        get
        {
            // JPEG needs three conditions at once: aodq() is true, the writer is not alpha-only,
            // and an image object is present.
            return this.nxm.asnx().aodq() && !this.nyy && !(this.nyw.__n6b86b273ff34fce19d6b804e() == null);
        }
    }
}
