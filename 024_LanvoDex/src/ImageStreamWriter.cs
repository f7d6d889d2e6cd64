/*
 * Writes an image as a stream object: WriteEntries emits width, height, colour space, bits per
 * component and an optional soft-mask reference, then WriteData emits the pixel bytes followed by
 * any palette and soft-mask streams. WriteEntries must run before WriteData, because it creates
 * the palette (through WriteColorSpace) and the soft mask, and WriteData writes them only when
 * they exist. A flag switches the writer into a mode that emits the image's soft-mask bytes as an
 * 8-bit gray image instead of its colour data.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageStreamWriter : FormContentBuffer
{
    private ImageBase _image;
    /// <summary>
    /// Filled only for an indexed colour space by BuildPalette, otherwise null.
    /// </summary>
    private ContentBuilder _palette;
    /// <summary>
    /// When true, the output is the soft-mask data as 8-bit gray and JPEG is never used.
    /// </summary>
    private bool _drawImage;
    /// <summary>
    /// Created in WriteEntries so its reference can be written there; its own data is written after
    /// this stream's content.
    /// </summary>
    private EmbeddedImageStream _softMask;

    internal ImageStreamWriter(ContextWrapper doc, ImageBase image)
        : this(doc, image, false)
    {

    }

    internal ImageStreamWriter(ContextWrapper doc, ImageBase image, bool r)
        : base(doc)
    {
        this._image = image;
        this._drawImage = r;
    }

    protected override bool ShouldWriteBody
    {
        get { return true; }
    }

    /// <summary>
    /// True only when not in mask mode, the settings ask for JPEG conversion and the image holds a
    /// drawable Image.
    /// </summary>
    private bool UseJpeg
    {
        get
        {
            if (_drawImage)
            {
                return false;
            }
            if (!Context.Primary.ConvertToJpeg)
            {
                return false;
            }
            return _image.Image != null;
        }
    }

    internal override void WriteEntries(XrefTableWriter writer)
    {
        int key = 14;
        writer.WriteEntry(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
        writer.WriteEntry(Pdf3DActivation.b("", key), Pdf3DActivation.b("", key));
        writer.WriteIntEntry(Pdf3DActivation.b("", key), _image.Width);
        writer.WriteIntEntry(Pdf3DActivation.b("", key), _image.Height);
        WriteColorSpace(writer);
        writer.WriteIntEntry(Pdf3DActivation.b("", key), GetBitsPerComponent());
        // The mask gets its own stream sized to the image; only its reference goes into this
        // dictionary.
        if (_image.HasSoftMask)
        {
            _softMask = new EmbeddedImageStream(Context, _image.GetSoftMaskData(), _image.Width, _image.Height);
            writer.WriteEntry(Pdf3DActivation.b("", key), _softMask.GetReference());
        }
    }

    public override void WriteData(XrefTableWriter writer)
    {
        if (UseJpeg)
        {
            WriteJpeg();
        }
        else
        {
            // Mask mode writes the soft-mask bytes so the body matches the Gray, 8-bit entries
            // written earlier.
            byte[] data = _drawImage ? _image.GetSoftMaskData() : _image.GetData();
            WriteBytes(data, 0, data.Length);
        }
        // The body is buffered first and flushed here; palette and mask streams follow as separate
        // objects.
        base.WriteContent(writer);
        if (_palette != null)
        {
            _palette.WriteData(writer);
        }
        if (_softMask != null)
        {
            _softMask.WriteData(writer);
        }
    }

    private void WriteColorSpace(XrefTableWriter writer)
    {
        int key = 4;
        ImageDataKind kind = GetColorSpaceKind();
        if (kind != ImageDataKind.Indexed)
        {
            writer.WriteEntry(Pdf3DActivation.b("", key), string.Format(Pdf3DActivation.b("", key), kind.Name));
            return;
        }
        BuildPalette();
        // The index range is palette length minus one, so a 256-entry palette gives 255.
        writer.WriteEntry(Pdf3DActivation.b("", key), string.Format(Pdf3DActivation.b("", key), kind.Name, _image.GetPalette().Length - 1, _palette.GetReference()));
    }

    /// <summary>
    /// Quality is passed as a long, as the GDI+ Quality parameter requires.
    /// </summary>
    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo codec = GetEncoder(ImageFormat.Jpeg);
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
        image.Save(stream, codec, parameters);
    }

    /// <summary>
    /// Linear search matching each encoder's FormatID to the format's Guid; throws
    /// ArgumentException when no encoder matches.
    /// </summary>
    private static ImageCodecInfo GetEncoder(ImageFormat format)
    {
        int key = 16;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }
        throw new ArgumentException(string.Concat(Pdf3DActivation.b("", key), format, Pdf3DActivation.b("", key)));
    }

    /// <summary>
    /// Encodes straight into the content stream; any compression setting other than Jpeg throws.
    /// </summary>
    private void WriteJpeg()
    {
        int key = 19;
        PdfImageCompressionCore compression = Context.Primary.ImageCompression;
        if (compression == PdfImageCompressionCore.Jpeg)
        {
            SaveJpeg(_image.Image, GetContentStream(), Context.Primary.JpegQuality);
            return;
        }
        throw new Exception(Pdf3DActivation.b("", key));
    }

    /// <summary>
    /// Three bytes per entry in R, G, B order with alpha dropped, so 16 colours give 48 bytes.
    /// </summary>
    private void BuildPalette()
    {
        _palette = new ContentBuilder(Context);
        for (int i = 0; i < _image.GetPalette().Length; i++)
        {
            _palette.WriteByte(_image.GetPalette()[i].R);
            _palette.WriteByte(_image.GetPalette()[i].G);
            _palette.WriteByte(_image.GetPalette()[i].B);
        }
    }

    /// <summary>
    /// Writes the image inline into a content builder: width, height, data-kind short name and bits
    /// per component, then the raw data between two operands, with no mask or JPEG handling.
    /// </summary>
    internal static void WriteImageHeader(ContentBuilder builder, ImageBase image)
    {
        int key = 17;
        builder.WriteFormatted(Pdf3DActivation.b("", key));
        builder.WriteOperand(Pdf3DActivation.b("", key), image.Width);
        builder.WriteOperand(Pdf3DActivation.b("", key), image.Height);
        builder.WriteOperand(Pdf3DActivation.b("", key), image.DataKind.ShortName);
        builder.WriteFormatted(Pdf3DActivation.b("", key), image.BitsPerComponent);
        builder.WriteOperand(Pdf3DActivation.b("", key));
        builder.WriteBytes(image.GetData(), 0, image.GetData().Length);
        builder.WriteOperand(Pdf3DActivation.b("", key));
        builder.WriteFormatted(Pdf3DActivation.b("", key));
    }

    /// <summary>
    /// Precedence is mask mode, then the CCITT fax filter, then JPEG, then the image's own kind.
    /// </summary>
    private ImageDataKind GetColorSpaceKind()
    {
        if (_drawImage)
        {
            return ImageDataKind.Gray;
        }
        if (Context.Primary.FilterType == PdfFilterType.CCITTFaxDecode)
        {
            return ImageDataKind.Gray;
        }
        if (UseJpeg)
        {
            return ImageDataKind.Rgb;
        }
        return _image.DataKind;
    }

    /// <summary>
    /// Mirrors GetColorSpaceKind: 8 bits in mask mode, 1 bit for CCITT fax, else the image's own
    /// depth.
    /// </summary>
    private int GetBitsPerComponent()
    {
        if (_drawImage)
        {
            return 8;
        }
        if (Context.Primary.FilterType == PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }
        return _image.BitsPerComponent;
    }
}
