/*
 * ImageObjectWriter writes an ImageData2 as a stand-alone image object. WriteObject emits the
 * dictionary entries and, as side effects, may create a palette stream (through WriteColorSpace)
 * and a mask stream. WriteTo then fills the content buffer, writes this object through the base
 * class, and afterwards writes any of those child streams. The context's Primary settings,
 * together with the mask flag, decide whether the data is re-encoded as JPEG and which colour
 * space and bit depth are declared. WriteImageHeader is a separate static path that writes an
 * image straight into a content writer.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageObjectWriter : XObjectContentWriter
{
	internal ImageObjectWriter(RenderContext renderContext, ImageData2 image) : this(renderContext, image, false)
	{
	}

	/// <summary>
	/// When mask is true, the writer uses the kkt() bytes instead of kks(), declares
	/// LabelPair2.Basic() and 8 bits per component, and never re-encodes.
	/// </summary>
	internal ImageObjectWriter(RenderContext renderContext, ImageData2 image, bool mask) : base(renderContext)
	{
		this.imageData = image;
		this.isMask = mask;
	}

	/// <summary>
	/// The mask stream and the palette writer are created only here, so WriteTo writes them only if
	/// this method has already run.
	/// </summary>
	internal override void WriteObject(XrefWriter writer)
	{
		writer.WriteNamedValue(PdfNamedAction.b("阼퉈늴틶㡸⹺⡼⡾㹀", 13), PdfNamedAction.b("阬퉐늾틸㡺⹼⡾⡀", 13));
		writer.WriteNamedValue(PdfNamedAction.b("阼퉈늴틶㡸⹺⡼⡾㹀", 13), PdfNamedAction.b("阥퉕늳틧㡪⹬⡮⡰㹲", 13));
		writer.WriteNamedInt(PdfNamedAction.b("阧퉇늳틶㡺⹼⡾⡀", 13), this.imageData.__n4b227777d4dd1fc61c6f884f());
		writer.WriteNamedInt(PdfNamedAction.b("阧퉇늳틶㡺⹼⡾⡀", 13), this.imageData.__nd4735e3a265e16eee03f5971());
		this.WriteColorSpace(writer);
		writer.WriteNamedInt(PdfNamedAction.b("阓퉃늬틼㡺⹸⡺⡼㹾", 13), this.GetBitsPerComponent());
		if (this.imageData.__n5feceb66ffc86f38d952786c())
		{
			this.maskStream = new RawStreamData(this.context, this.imageData.kkt(), this.imageData.__n4b227777d4dd1fc61c6f884f(), this.imageData.__nd4735e3a265e16eee03f5971());
			writer.WriteNamedValue(PdfNamedAction.b("阼퉈늴틶㡸⹺⡼⡾㹀", 13), this.maskStream.Key());
		}
	}

	public override void WriteTo(XrefWriter writer)
	{
		// Re-encoded JPEG output goes into the content buffer. Otherwise the mask or image bytes
		// are copied as they stand.
		if (this.CanReencode())
		{
			this.WriteJpegData();
		}
		else
		{
			byte[] data = this.isMask ? this.imageData.kkt() : this.imageData.kks();
			this.WriteBytes(data, 0, data.Length);
		}
		// The child streams referenced by key in the dictionary are written after this object's
		// own data.
		base.Write(writer);
		if (this.paletteWriter != null)
		{
			this.paletteWriter.WriteTo(writer);
		}
		if (this.maskStream != null)
		{
			this.maskStream.WriteTo(writer);
		}
	}

	/// <summary>
	/// Any colour space other than LabelPair2.Relaxed() is written directly by its label. Relaxed
	/// builds the palette and writes a formatted entry made of the label, the highest palette
	/// index, and the palette stream key. For example, 256 colours give a highest index of 255.
	/// </summary>
	private void WriteColorSpace(XrefWriter writer)
	{
		LabelPair2 colorSpace = this.GetColorSpace();
		if (colorSpace != LabelPair2.Relaxed())
		{
			writer.WriteNamedValue(PdfNamedAction.b("隯퉣늝틪㡾⹠", 6), string.Format(PdfNamedAction.b("隝퉂늴틫㡵⹠", 6), colorSpace.Label()));
			return;
		}
		this.BuildPalette();
		writer.WriteNamedValue(PdfNamedAction.b("隯퉣늝틪㡾⹠", 6), string.Format(PdfNamedAction.b("除퉍늼틼㡾⹪⡶⡳㹦㭂❀☂☈☀☐㡆⽈╊⌌▎㑐㕒すㅔ㍖単㕚㝜㝞㝠生㝤", 6), new object[]
		{
			colorSpace.Label(),
			this.imageData.kku().Length - 1,
			this.paletteWriter.Key()
		}));
	}

	/// <summary>
	/// The quality value is passed as a long to Encoder.Quality, which GDI+ reads on a 0–100 scale.
	/// </summary>
	public static void SaveJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo imageCodecInfo = ImageObjectWriter.GetEncoder(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
		image.Save(stream, imageCodecInfo, encoderParameters);
	}

	/// <summary>
	/// The codec is found by a linear search comparing FormatID with the format's Guid. If no
	/// installed encoder matches, it throws ArgumentException.
	/// </summary>
	private static ImageCodecInfo GetEncoder(ImageFormat format)
	{
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].FormatID == format.Guid)
			{
				return imageEncoders[i];
			}
		}
		throw new ArgumentException(PdfNamedAction.b("둜늿틧㡢⹺⡼㨾㲾３した渾㍸㞺", 6) + format + PdfNamedAction.b("탚ﺜ幾帠㠢㡤㡦㨨⤪㨬㴮㤰户⌲䜴收紸㠺ポ㬼⤾㰀㬂❄⽆嵈㬊❌⬎㐐敒ね∖㐘", 6));
	}

	/// <summary>
	/// Re-encoding needs ajwt() to be Jpeg. Any other compression setting throws. The JPEG quality
	/// comes from ajwu().
	/// </summary>
	private void WriteJpegData()
	{
		PdfImageCompressionCore pdfImageCompressionCore = this.context.Primary.ajwt();
		if (pdfImageCompressionCore == PdfImageCompressionCore.Jpeg)
		{
			ImageObjectWriter.SaveJpeg(this.imageData.__n6b86b273ff34fce19d6b804e(), this.ContentBuffer(), this.context.Primary.ajwu());
			return;
		}
		throw new Exception(PdfNamedAction.b("隶퉿늧티㡴⹶ニ㐾ぬ㔰しヲ㐾ぼ", 9));
	}

	/// <summary>
	/// The palette is written as three bytes per entry in R, G, B order, with no alpha. For
	/// example, four colours give 12 bytes.
	/// </summary>
	private void BuildPalette()
	{
		this.paletteWriter = new PdfContentWriter(this.context);
		for (int i = 0; i < this.imageData.kku().Length; i++)
		{
			this.paletteWriter.WriteByte(this.imageData.kku()[i].R);
			this.paletteWriter.WriteByte(this.imageData.kku()[i].G);
			this.paletteWriter.WriteByte(this.imageData.kku()[i].B);
		}
	}

	/// <summary>
	/// This writes the kks() bytes framed by operators, after operand entries taken from the
	/// image's own values and colour space code.
	/// </summary>
	internal static void WriteImageHeader(PdfContentWriter writer, ImageData2 image)
	{
		writer.WriteRawOperator(spr5265.xxi());
		writer.WriteOperator2(PdfNamedAction.b("阹퉙늞틲㡬⹶⡾", 19), image.__n4b227777d4dd1fc61c6f884f());
		writer.WriteOperator2(PdfNamedAction.b("阹퉙늞틲㡬⹶⡾", 19), image.__nd4735e3a265e16eee03f5971());
		writer.WriteOperator2(PdfNamedAction.b("阹퉙늞틲㡬⹶⡾", 19), image.__nef2d127de37b942baad06145().Code());
		writer.WriteOperandPair(PdfNamedAction.b("阳퉝늜틯㡮⹰⡲⡴", 19), image.__n4e07408562bedb8b60ce05c1());
		writer.WriteOperator(spr5266.xxk());
		writer.WriteBytes(image.kks(), 0, image.kks().Length);
		writer.WriteOperator(spr5267.xxm());
		writer.WriteRawOperator(spr5268.xxo());
	}

	/// <summary>
	/// The checks run in order of precedence: a mask first, then the CCITTFaxDecode filter, then
	/// re-encodability. Only if none of these applies is the image's own colour space used.
	/// </summary>
	private LabelPair2 GetColorSpace()
	{
		if (this.isMask)
		{
			return LabelPair2.Basic();
		}
		if (this.context.Primary.ajwz() == PdfFilterType.CCITTFaxDecode)
		{
			return LabelPair2.Basic();
		}
		if (this.CanReencode())
		{
			return LabelPair2.Extended();
		}
		return this.imageData.__nef2d127de37b942baad06145();
	}

	/// <summary>
	/// Bit depth follows the same precedence: 8 for a mask, 1 under CCITTFaxDecode, and otherwise
	/// the image's own value, even when the data is re-encoded.
	/// </summary>
	private int GetBitsPerComponent()
	{
		if (this.isMask)
		{
			return 8;
		}
		if (this.context.Primary.ajwz() != PdfFilterType.CCITTFaxDecode)
		{
			return this.imageData.__n4e07408562bedb8b60ce05c1();
		}
		return 1;
	}

	protected override bool IsAvailable()
	{
		return true;
	}

	/// <summary>
	/// Re-encoding needs three things: the writer is not writing a mask, ajwx() is enabled, and the
	/// image returns a non-null value from __n6b86b273ff34fce19d6b804e.
	/// </summary>
	private bool CanReencode()
	{
		if (this.isMask)
		{
			return false;
		}
		if (!this.context.Primary.ajwx())
		{
			return false;
		}
		return this.imageData.__n6b86b273ff34fce19d6b804e() != null;
	}

	private ImageData2 imageData;

	private bool isMask;

	/// <summary>
	/// This stays null unless WriteObject found that the image carries mask data.
	/// </summary>
	private RawStreamData maskStream;

	/// <summary>
	/// This stays null unless WriteColorSpace took the Relaxed palette branch.
	/// </summary>
	private PdfContentWriter paletteWriter;
}
