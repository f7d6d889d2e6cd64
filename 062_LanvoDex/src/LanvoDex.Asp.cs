/*
 * Turns an image source into a PDF image object with optional palette and mask objects.
 * WriteContent writes the dictionary entries: width, height, colour space, bits per component and,
 * for animated sources, a mask reference. Write then emits the stream body, either JPEG-encoded or
 * raw bytes, followed by the palette and mask objects. The palette and mask are created only
 * inside WriteContent and WriteColorSpace, so Write emits them only when those have already run on
 * this instance. GetColorSpace, GetBitsPerComponent and UseJpeg all check forceStandard first, so
 * that flag overrides the catalog settings.
 */
using System;

internal class PdfImageResource : sprᾼ
{
    private sprὈ image;
    /// <summary>
    /// Null until BuildPalette runs on the palette branch of WriteColorSpace; holds three bytes per
    /// palette entry.
    /// </summary>
    private sprᴖ palette;
    /// <summary>
    /// When true, the body is the source's mask bytes in the Standard colour space at 8 bits, and
    /// JPEG is never used.
    /// </summary>
    private bool forceStandard;
    /// <summary>
    /// Replaced on each WriteContent call for an animated source; otherwise stays null and is not
    /// written.
    /// </summary>
    private sprᩧ mask;

    /// <summary>
    /// Same as the three-argument constructor with forceStandard set to false.
    /// </summary>
    internal PdfImageResource(FontContext2 document, sprὈ source)
        : this(document, source, false)
    {
    }

    internal PdfImageResource(FontContext2 document, sprὈ source, bool standard)
        : base(document)
    {
        image = source;
        forceStandard = standard;
    }

    internal override void WriteContent(CrossReferenceWriter writer)
    {
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), LanvoDex.Actions.PdfNamedAction.DecryptString("",9));
        writer.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), LanvoDex.Actions.PdfNamedAction.DecryptString("",9));
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), image.GetWidth());
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), image.GetHeight());
        WriteColorSpace(writer);
        writer.ᜀ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), GetBitsPerComponent());
        if (image.IsAnimated())
        {
            // The mask is built from the source's mask bytes at the image's own width and height.
            mask = new sprᩧ(owner, image.GetMask(), image.GetWidth(), image.GetHeight());
            writer.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("",9), mask.ResourceKey);
        }
    }

    public override void Write(CrossReferenceWriter writer)
    {
        if (UseJpeg)
        {
            EncodeJpeg();
        }
        else
        {
            // This choice matches GetColorSpace and GetBitsPerComponent, which also switch on
            // forceStandard.
            byte[] data = forceStandard ? image.GetMask() : image.GetData();
            WriteByteRange(data, 0, data.Length);
        }
        base.Write(writer);
        if (palette != null)
        {
            ((PdfObject2)palette).Write(writer);
        }
        if (mask != null)
        {
            ((PdfObject2)mask).Write(writer);
        }
    }

    private void WriteColorSpace(CrossReferenceWriter writer)
    {
        PdfPreset colorSpace = this.GetColorSpace();
        // The casts to object make this a reference comparison against the Legacy instance, so any
        // overloaded equality operator is bypassed.
        if ((object)colorSpace != (object)PdfPreset.Legacy())
        {
            writer.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("",0), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("",0), (object)colorSpace.Primary()));
        }
        else
        {
            this.BuildPalette();
            // The second argument is the highest palette index: a 256-entry palette gives 255.
            writer.ᜁ(LanvoDex.Actions.PdfNamedAction.DecryptString("",0), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("",0), (object)colorSpace.Primary(), (object)(image.GetPalette().Length - 1), (object)palette.ResourceKey));
        }
    }

    public static void SaveJpeg(System.Drawing.Image picture, System.IO.Stream stream, int quality)
    {
        System.Drawing.Imaging.ImageCodecInfo encoder = PdfImageResource.GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
        System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
        // Encoder.Quality expects a long value, hence the cast; this is the only encoder parameter
        // set.
        encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        picture.Save(stream, encoder, encoderParameters);
    }

    private static System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
    {
        System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
        // Linear search over the installed encoders, matching each codec's FormatID to the
        // format's Guid.
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }
        // Reached only when no installed encoder handles the format.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("",17) + format + LanvoDex.Actions.PdfNamedAction.DecryptString("",17));
    }

    private void EncodeJpeg()
    {
        // JPEG output also needs the catalog's compression setting to be Jpeg; UseJpeg does not
        // check this, so a mismatch throws below.
        if (owner.Catalog().ᜍ() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg)
        {
            PdfImageResource.SaveJpeg(image.GetImage(), this.GetContentStream(), owner.Catalog().ᜃ());
            return;
        }
        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("",12));
    }

    private void BuildPalette()
    {
        palette = new sprᴖ(owner);
        // Writes R, G and B for each entry in order, so a 16-entry palette gives 48 bytes.
        for (int i = 0; i < image.GetPalette().Length; i++)
        {
            palette.WriteByte(image.GetPalette()[i].R);
            palette.WriteByte(image.GetPalette()[i].G);
            palette.WriteByte(image.GetPalette()[i].B);
        }
    }

    /// <summary>
    /// Static and independent of instance state: writes the source's width, height, format, bit
    /// depth and data straight into the given stream.
    /// </summary>
    internal static void WriteImageDictionary(sprᴖ stream, sprὈ source)
    {
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("",19));
        stream.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.DecryptString("",19), (object)source.GetWidth());
        stream.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.DecryptString("",19), (object)source.GetHeight());
        stream.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.DecryptString("",19), (object)source.GetFormat().Secondary());
        stream.WriteKeyValue(LanvoDex.Actions.PdfNamedAction.DecryptString("",19), (object)source.GetBitsPerPixel());
        stream.WriteName(LanvoDex.Actions.PdfNamedAction.DecryptString("",19));
        stream.WriteByteRange(source.GetData(), 0, source.GetData().Length);
        stream.WriteName(LanvoDex.Actions.PdfNamedAction.DecryptString("",19));
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.DecryptString("",19));
    }

    private PdfPreset GetColorSpace()
    {
        // Precedence: forceStandard, then the CCITT filter, then JPEG (Compact), otherwise the
        // source's own format.
        if (forceStandard)
        {
            return PdfPreset.Standard();
        }
        if (owner.Catalog().ᜅ() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
        {
            return PdfPreset.Standard();
        }
        if (this.UseJpeg)
        {
            return PdfPreset.Compact();
        }
        return image.GetFormat();
    }

    private int GetBitsPerComponent()
    {
        if (forceStandard)
        {
            return 8;
        }
        if (owner.Catalog().ᜅ() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
        {
            // The CCITT fax filter gives 1 bit per component.
            return 1;
        }
        return image.GetBitsPerPixel();
    }

    protected override bool IsEncoded
    {
        get
        {
            // Always true for image resources.
            return true;
        }
    }

    private bool UseJpeg
    {
        get
        {
            if (forceStandard)
            {
                return false;
            }
            // JPEG is used only when the catalog enables it and the source supplies a non-null
            // image to encode.
            if (!owner.Catalog().myp())
            {
                return false;
            }
            return !(image.GetImage() == null);
        }
    }
}
