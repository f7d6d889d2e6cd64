using System;

///<summary>
/// Represents jpeg image object.
///</summary>
internal partial class EmbeddedImageWriter : XObjectStreamWriter
{
    #region Constructors

    /// <summary>
    /// Creates an image writer that does not write the image inline.
    /// </summary>
    ///<param name="context"></param>
    ///<param name="image"></param>
    internal EmbeddedImageWriter(PdfWriterContext context, BrushImageBase image)
        : this(context, image, false)
    {
    }

    /// <summary>
    /// Creates an image writer.
    /// </summary>
    ///<param name="context"></param>
    ///<param name="image"></param>
    ///<param name="inline"></param>
    internal EmbeddedImageWriter(PdfWriterContext context, BrushImageBase image, bool inline)
        : base(context)
    {

        imageSource = image;

        isInline = inline;

    }

    #endregion

    #region Implementation
    /// <summary>
    /// internal 
    /// </summary>
    internal override void WriteContents(ContentWriter writer)
    {
        int id = 19;
        writer.SetName(LanvoDex.Actions.PdfNamedAction.b("", id), LanvoDex.Actions.PdfNamedAction.b("", id));
        writer.SetName(LanvoDex.Actions.PdfNamedAction.b("", id), LanvoDex.Actions.PdfNamedAction.b("", id));
        writer.SetNumber(LanvoDex.Actions.PdfNamedAction.b("", id), imageSource.Width());
        writer.SetNumber(LanvoDex.Actions.PdfNamedAction.b("", id), imageSource.Height());
        WriteColorSpace(writer);
        writer.SetNumber(LanvoDex.Actions.PdfNamedAction.b("", id), GetBitsPerComponent());
        if (imageSource.HasAlpha())
        {
            jpegEncoder = new JpegEncoder(m_page, imageSource.GetMaskData(), imageSource.Width(), imageSource.Height());
            writer.SetName(LanvoDex.Actions.PdfNamedAction.b("", id), jpegEncoder.Reference());
        }
    }

    /// <summary>
    /// Writes the image data and the streams that belong to it.
    /// </summary>
    public override void WriteData(ContentWriter writer)
    {
        if (HasSoftMask)
        {
            CompressImage();
        }
        else
        {
            byte[] data;
            if (isInline)
            {
                data = imageSource.GetMaskData();
            }
            else
            {
                data = imageSource.GetData();
            }
            WriteBytes(data, 0, data.Length);
        }
        base.Write(writer);
        if (outputStream != null) { outputStream.WriteData(writer); }
        if (jpegEncoder != null) { jpegEncoder.WriteData(writer); }
    }

    private void WriteColorSpace(ContentWriter writer)
    {
        int id = 7; ColorModel3 model = GetColorModel();
        if (model != ColorModel3.Indexed())
        {
            writer.SetName(LanvoDex.Actions.PdfNamedAction.b("", id), string.Format(LanvoDex.Actions.PdfNamedAction.b("", id), model.Name()));
        }
        else
        {
            BuildPalette();
            writer.SetName(LanvoDex.Actions.PdfNamedAction.b("", id), string.Format(LanvoDex.Actions.PdfNamedAction.b("", id), model.Name(), imageSource.Palette().Length - 1, outputStream.Reference()));
        }
    }

    #endregion
    /// <summary>
    /// Saves an image to a stream as JPEG with the given quality.
    /// </summary>
    ///<param name="image"></param>
    ///<param name="stream"></param>
    ///<param name="quality"></param>
    public static void SaveJpeg(System.Drawing.Image image, System.IO.Stream stream, int quality)
    {
        //get jpeg encoder info
        System.Drawing.Imaging.ImageCodecInfo clsImageDecoderInfo = GetEncoderInfo(System.Drawing.Imaging.ImageFormat.Jpeg);
        // Create an Encoder object based on the GUID for the Quality parameter category.
        System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
        // Create an EncoderParameters object. An EncoderParameters object has an array of EncoderParameter objects.
        System.Drawing.Imaging.EncoderParameters myEncoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
        // Save the image as a jpeg file with quality level.
        myEncoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(myEncoder, (long)quality);
        image.Save(stream, clsImageDecoderInfo, myEncoderParameters);
    }
    /// <summary>
    /// Finds the installed encoder for an image format.
    /// </summary>
    ///<param name="format"></param>
    private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat format)
    {
        int id = 10; System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", id) + format + LanvoDex.Actions.PdfNamedAction.b("", id));
    }
    private void CompressImage()
    {
        LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore compression = m_page.Options().ImageCompression();
        if (compression == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg)
        {
            //compress image using jpeg encoder.
            SaveJpeg(imageSource.GetImage(), ContentStream(), m_page.Options().ImageQuality());
        }
        else
        {
            int id = 3; throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", id));
        }
    }

    private void BuildPalette()
    {
        outputStream = new ContentStreamWriter2(m_page);
        for (int i = 0; i < imageSource.Palette().Length; i++)
        {
            // Retrieve the image palette
            outputStream.WriteByte(imageSource.Palette()[i].R);
            outputStream.WriteByte(imageSource.Palette()[i].G);
            outputStream.WriteByte(imageSource.Palette()[i].B);
        }
    }
    /// <summary>
    /// Writes a jpeg to the output stream.
    /// </summary>
    ///<param name="stream"></param>
    ///<param name="image"></param>
    internal static void WriteImageHeader(ContentStreamWriter2 stream, BrushImageBase image)
    {
        int id = 9;
        stream.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", id));
        //Width
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", id), image.Width());
        //Height
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", id), image.Height());
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", id), image.ColorModel().Code());
        stream.WriteOperator2(LanvoDex.Actions.PdfNamedAction.b("", id), image.BitsPerComponent());
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", id));
        stream.WriteBytes(image.GetData(), 0, image.GetData().Length);
        stream.WriteOperator(LanvoDex.Actions.PdfNamedAction.b("", id));
        stream.WriteRaw(LanvoDex.Actions.PdfNamedAction.b("", id));

    }

    private ColorModel3 GetColorModel()
    {
        if (m_page.Options().Filter() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
        {
            return ColorModel3.Gray();
        }
        if (isInline)
        {
            return ColorModel3.Gray();
        }
        if (this.HasSoftMask)
        {
            return ColorModel3.Rgb();
        }

        return imageSource.ColorModel();
    }

    private int GetBitsPerComponent()
    {
        if (isInline)
        {
            return 8;
        }
        if (m_page.Options().Filter() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }
        return imageSource.BitsPerComponent();
    }
    #region Overrides
    /// <summary>
    /// Gets whether the data is already encoded.
    /// </summary>
    protected override bool IsEncoded
    {
        get
        {
            return true;
        }
    }

    #endregion

    /// <summary>
    /// Checks whether PDF Jpeg image has SMask in Alpha channel 
    /// </summary>
    private bool HasSoftMask
    {
        get
        {
            if (m_page.Options().AllowSoftMask() && isInline == false)
            {
                return imageSource.GetImage() == null ? false : true;
            }
            return false;
        }
    }
}
