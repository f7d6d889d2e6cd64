/*
 * Writes an image as a PDF stream object and includes two helper classes. WriteBody emits
 * dictionary entries from the source and may create a second stream in nut. WriteColorSpace may
 * also fill a palette buffer in nur. WriteStream then writes the pixel bytes, the base stream, the
 * palette and the second stream, in that order. CompressedImageRenderer re-encodes its image only
 * when a layout option asks for it, and uses the base rendering otherwise. DashPattern2 turns its
 * segment list into a custom dash array.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal partial class SmoothImageWriter : PdfStreamObject
{
    /// <summary>
    /// Passes isMask as false, so the source is written as an ordinary image and not as a mask.
    /// </summary>
    internal SmoothImageWriter(PdfWriteContext context, ImageSource source)
        : this(context, source, false)
    {
    }

    /// <summary>
    /// Every writing method reads nuq and nus, so both must be set before WriteBody or WriteStream
    /// runs.
    /// </summary>
    internal SmoothImageWriter(PdfWriteContext context, ImageSource source, bool isMask)
        : base(context)
    {
        this.nuq = source;
        this.nus = isMask;
    }

    /// <summary>
    /// Must run before WriteStream, because it is where nut is created and where WriteColorSpace
    /// may create nur. WriteStream writes each of them only when it is not null.
    /// </summary>
    internal override void WriteBody(ContentWriter writer)
    {
        int key = 11;
        writer.acss(PdfNamedAction.b("enp^xK,|\\", key), PdfNamedAction.b("enp^xK,|\\", key));
        writer.acss(PdfNamedAction.b("W@RU[K", key), PdfNamedAction.b("enp^xK,|\\", key));
        writer.acsr(PdfNamedAction.b("~JajeVn[", key), this.nuq.__n4b227777d4dd1fc61c6f884f());
        writer.acsr(PdfNamedAction.b("~Jief[mx", key), this.nuq.__nd4735e3a265e16eee03f5971());
        this.WriteColorSpace(writer);
        writer.acsr(PdfNamedAction.b("eM>S\\W*X", key), this.GetBitsPerComponent());

        // Only when this source flag holds is a second stream built, from lcc and the same two
        // integers as above. The dictionary entry then refers to that stream through its ntj
        // value.
        if (this.nuq.__n5feceb66ffc86f38d952786c())
        {
            this.nut = new EmbeddedStream(this.ntf, this.nuq.lcc(), this.nuq.__n4b227777d4dd1fc61c6f884f(), this.nuq.__nd4735e3a265e16eee03f5971());
            writer.acss(PdfNamedAction.b("tWh\\pNpKv^", key), this.nut.ntj());
        }
    }

    public override void WriteStream(ContentWriter writer)
    {
        // Takes the JPEG path only when IsJpegEncoded passes all of its checks. Any other image
        // writes its raw bytes directly.
        if (this.IsJpegEncoded())
        {
            this.WriteJpegData();
        }
        else
        {
            // A mask writes the bytes from lcc and an ordinary image writes the bytes from lcb.
            byte[] data = this.nus ? this.nuq.lcc() : this.nuq.lcb();
            this.nts(data, 0, data.Length);
        }

        base.nts(writer);

        if (this.nur != null)
        {
            this.nur.WriteStream(writer);
        }

        if (this.nut != null)
        {
            this.nut.WriteStream(writer);
        }
    }

    private void WriteColorSpace(ContentWriter writer)
    {
        int key = 10;
        // GetColorModel can override the source's own model for masks, for the CCITT filter and
        // for JPEG images.
        ColorModelKind colorModel = this.GetColorModel();
        // Any model other than aaai writes one formatted entry and returns without creating nur,
        // so WriteStream writes no palette.
        if (colorModel != ColorModelKind.aaai())
        {
            writer.acss(PdfNamedAction.b("\\,I\u0001S\u0013", key), string.Format(PdfNamedAction.b("m/¿S¯jcUÉ\"á!ã]<\u0003Ñ@Qâ", key), colorModel.aaak()));
            return;
        }

        this.BuildPalette();
        // The count is one less than the palette length; for example, 256 entries give 255.
        writer.acss(PdfNamedAction.b("?\":Þ]º!Õ#", key), string.Format(PdfNamedAction.b("<×N_̪ÛÕ", key),
            colorModel.aaak(),
            this.nuq.lcd().Length - 1,
            this.nur.ntj()));
    }

    public static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo codec = SmoothImageWriter.GetEncoder(ImageFormat.Jpeg);
        EncoderParameters parameters = new EncoderParameters(1);
        // The value is cast to long because the GDI+ Quality parameter holds a 64-bit integer.
        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
        image.Save(stream, codec, parameters);
    }

    /// <summary>
    /// Does a linear search of the installed encoders for one whose FormatID matches the format's
    /// Guid. It throws ArgumentException when no encoder matches.
    /// </summary>
    private static ImageCodecInfo GetEncoder(ImageFormat format)
    {
        int key = 17;
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].FormatID == format.Guid)
            {
                return encoders[i];
            }
        }

        throw new ArgumentException(string.Concat(PdfNamedAction.b("L/l6Ñ2ïæ¶ì=íÙî@", key), format, PdfNamedAction.b("z³Ò", key)));
    }

    private void WriteJpegData()
    {
        int key = 19;
        // JPEG output needs the compression setting to be Jpeg, otherwise this method throws. It
        // saves the source image into the ntr stream at the quality given by anxn.
        PdfImageCompressionCore compression = this.ntf.ashx().anxm();
        if (compression == PdfImageCompressionCore.Jpeg)
        {
            SmoothImageWriter.SaveJpeg(this.nuq.__n6b86b273ff34fce19d6b804e(), this.ntr(), this.ntf.ashx().anxn());
            return;
        }

        throw new Exception(PdfNamedAction.b("¿ùÚfcz¯õ·Ê/¸D·òÅ&#cÕﬁ", key));
    }

    /// <summary>
    /// Writes three bytes per palette colour in R, G, B order, so two colours produce six bytes.
    /// </summary>
    private void BuildPalette()
    {
        this.nur = new StreamBuffer(this.ntf);
        for (int a = 0; a < this.nuq.lcd().Length; a++)
        {
            this.nur.nts(this.nuq.lcd()[a].R);
            this.nur.nts(this.nuq.lcd()[a].G);
            this.nur.nts(this.nuq.lcd()[a].B);
        }
    }

    /// <summary>
    /// Writes into a caller's buffer instead of this object. It writes a text header, then the two
    /// integers, the colour model's aaal value and the bits value, and then the raw lcb bytes
    /// between two text markers.
    /// </summary>
    internal static void WriteImageDictionary(StreamBuffer buffer, ImageSource source)
    {
        int key = 19;
        buffer.ntu(PdfNamedAction.b("" + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27) + ((char)27), key));
        buffer.ntt(PdfNamedAction.b("?108<96:0+0", key), source.__n4b227777d4dd1fc61c6f884f());
        buffer.ntt(PdfNamedAction.b("?1081*0+", key), source.__nd4735e3a265e16eee03f5971());
        buffer.ntt(PdfNamedAction.b("x\\oajY\\dܽ\ndK~eSqO`E|tl]mr", key), source.__nef2d127de37b942baad06145().aaal());
        buffer.ntv(PdfNamedAction.b("日\\oan_oϜύ¹Շԡݤרڢԩ", key), source.__n4e07408562bedb8b60ce05c1());
        buffer.ntt(PdfNamedAction.b(", 6'5@`lP!e", key));
        buffer.nts(source.lcb(), 0, source.lcb().Length);
        buffer.ntt(PdfNamedAction.b("U\\uju{\\qid\u200B", key));
        buffer.ntu(PdfNamedAction.b("c'r\u000Ep|r\u000Ep|c&c'r\u000Ep|r\u000Ep|c>c\u001Da|k\u0004ī\u0007ô\u0012ę\u0010Ō\r", key));
    }

    /// <summary>
    /// The checks run in a fixed order: mask first, then the CCITT filter, then JPEG, then the
    /// source's own model. A mask therefore gets aaaf even when the filter or JPEG settings apply.
    /// </summary>
    private ColorModelKind GetColorModel()
    {
        if (this.nus)
        {
            return ColorModelKind.aaaf();
        }

        if (this.ntf.ashx().anxs() == PdfFilterType.CCITTFaxDecode)
        {
            return ColorModelKind.aaaf();
        }

        if (this.IsJpegEncoded())
        {
            return ColorModelKind.aaag();
        }

        return this.nuq.__nef2d127de37b942baad06145();
    }

    /// <summary>
    /// This follows the same order as GetColorModel, so a mask always gets 8 bits even under
    /// CCITTFaxDecode, which would otherwise give 1.
    /// </summary>
    private int GetBitsPerComponent()
    {
        if (this.nus)
        {
            return 8;
        }

        if (this.ntf.ashx().anxs() == PdfFilterType.CCITTFaxDecode)
        {
            return 1;
        }

        return this.nuq.__n4e07408562bedb8b60ce05c1();
    }

    protected override bool IsStreamRequired()
    {
        return true;
    }

    /// <summary>
    /// A mask is never JPEG-encoded. Any other image is JPEG only when the anxq setting is on and
    /// the source image is not null.
    /// </summary>
    private bool IsJpegEncoded()
    {
        if (this.nus)
        {
            return false;
        }

        if (!this.ntf.ashx().anxq())
        {
            return false;
        }

        return this.nuq.__n6b86b273ff34fce19d6b804e() != null;
    }
}

internal class CompressedImageRenderer : ImageRenderer
{
    public CompressedImageRenderer(RenderContext2 context, RenderOptions options)
        : base(context, options)
    {
    }

    /// <summary>
    /// Uses the base rendering when option anzs is off or when the encoder returns null. Otherwise
    /// it renders through a new renderer built by lel from the encoded bytes and lei.
    /// </summary>
    public override ChartElement ComposeImage(SizeF size, LayoutOptions options)
    {
        byte[] data = null;
        if (!options.anzs())
        {
            return base.lek(size, options);
        }

        ImageEncoder2 encoder = new ImageEncoder2(this.lek());
        data = encoder.lef();
        if (data == null)
        {
            return base.lek(size, options);
        }

        ImageRenderer renderer = ImageRenderer.lel(data, this.lei);
        return renderer.lek(size, options);
    }

    protected override ChartElement BuildImage(SizeF size, LayoutOptions options)
    {
        // The builder receives the same lek image and lei as ComposeImage, together with the
        // option anzt.
        ImageLayoutBuilder builder = new ImageLayoutBuilder(this.lek(), this.lei);
        return builder.lcp(size, options.anzt());
    }
}

internal partial class DashPattern2 : IStrokeSource
{
    /// <summary>
    /// Creates the list on first use so callers never get null. Every caller shares the same list
    /// instance.
    /// </summary>
    public ArrayList GetItems()
    {
        if (this.nyv == null)
        {
            this.nyv = new ArrayList();
        }

        return this.nyv;
    }

    /// <summary>
    /// Stores the reference as given. If null is stored, the next GetItems call replaces it with an
    /// empty list.
    /// </summary>
    public void SetItems(ArrayList value)
    {
        this.nyv = value;
    }

    public override void ApplyDash(LineStyle style)
    {
        // Each segment fills two slots, aacc at the even index and aacd at the odd one. For
        // example, segments (3,1) and (5,2) give [3,1,5,2], and an empty list gives an empty
        // array.
        float[] pattern = new float[this.GetItems().Count * 2];
        for (int i = 0; i < this.GetItems().Count; i++)
        {
            DashSegment segment = (DashSegment)this.GetItems()[i];
            pattern[i * 2] = (float)segment.aacc().aifb();
            pattern[i * 2 + 1] = (float)segment.aacd().aifb();
        }

        style.ygf(DashStyle.Custom);
        style.ygi(pattern);
    }

    /// <summary>
    /// Gives the copy its own list and fills it with each segment's aace result, so the copy and
    /// the original do not share the list.
    /// </summary>
    public override IStrokeSource Clone()
    {
        DashPattern2 copy = new DashPattern2();
        copy.SetItems(new ArrayList(this.GetItems().Count));
        for (int i = 0; i < this.GetItems().Count; i++)
        {
            copy.GetItems().Add(((DashSegment)this.GetItems()[i]).aace());
        }

        return copy;
    }

    public DashPattern2()
    {
    }
}
