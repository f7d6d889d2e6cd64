/*
 * Writes an ImageSource as an image object. WriteDictionary emits the dictionary entries, choosing
 * color space and bits per component from the encoding mode and the settings of nzb.aspo().
 * WriteStream then emits the pixel bytes and any palette or nested image stream. WriteStream
 * writes those extra streams only if WriteDictionary ran first, because only WriteDictionary sets
 * paletteStream and subImage. Pixel data takes one of three paths: JPEG re-encoding of the source
 * image, the lia() bytes in direct mode, or the lhz() bytes otherwise.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;

internal partial class ImageObjectWriter : ImageElementBase
{
	internal ImageObjectWriter(PdfPageContext context, ImageSource source) : this(context, source, false)
	{
	}

	internal ImageObjectWriter(PdfPageContext context, ImageSource source, bool directEncoding) : base(context)
	{
		this.image = source;
		this.useDirectEncoding = directEncoding;
	}

	internal override void WriteDictionary(ContentWriter writer)
	{
		writer.adaf(PdfNamedAction.b("Ä˃005b", 9), PdfNamedAction.b("ƅ0065", 9));
		writer.adaf(PdfNamedAction.b("Ƈȉɋ007f0081", 9), PdfNamedAction.b("ȍ0063", 9));
		writer.adae(PdfNamedAction.b("˻˽007f009d˿", 9), this.image.__n4b227777d4dd1fc61c6f884f());
		writer.adae(PdfNamedAction.b("̓̕007f009d˿", 9), this.image.__nd4735e3a265e16eee03f5971());
		this.WriteColorSpace(writer);
		writer.adae(PdfNamedAction.b("̗˲0089˴˶", 9), this.GetBitsPerComponent());
		// When the source reports this flag, a nested writer is built from the lia() bytes and the
		// same two size values, and its nzf() reference is written. WriteStream later writes its
		// stream.
		if (this.image.__n5feceb66ffc86f38d952786c())
		{
			this.subImage = new NestedImageWriter(this.nzb, this.image.lia(), this.image.__n4b227777d4dd1fc61c6f884f(), this.image.__nd4735e3a265e16eee03f5971());
			writer.adaf(PdfNamedAction.b("̙˹˲007f009f˿̛", 9), this.subImage.nzf());
		}
	}

	public override void WriteStream(ContentWriter writer)
	{
		// JPEG is checked first; IsJpegEncoded already returns false in direct mode, so the two
		// branches never overlap.
		if (this.IsJpegEncoded())
		{
			this.WriteJpegData();
		}
		else if (this.useDirectEncoding)
		{
			byte[] array = this.image.lia();
			base.nzn(array, 0, array.Length);
		}
		else
		{
			byte[] array2 = this.image.lhz();
			base.nzn(array2, 0, array2.Length);
		}
		base.nzn(writer);
		if (this.paletteStream != null)
		{
			this.paletteStream.WriteStream(writer);
		}
		if (this.subImage != null)
		{
			this.subImage.WriteStream(writer);
		}
	}

	private void WriteColorSpace(ContentWriter writer)
	{
		ColorSpace2 colorSpace = this.GetColorSpace();
		// A color space other than aaia() is written in the single-value form. aaia() needs a
		// palette whose highest index is lic().Length - 1, so 256 colors give 255.
		if (colorSpace != ColorSpace2.aaia())
		{
			writer.adaf(PdfNamedAction.b("̩˻ȍ0081̙˹˲", 16), string.Format(PdfNamedAction.b("̛#˄!̝ȵ̟˲˲0081$˦ȥ˲˲̩˻̫", 16), colorSpace.aaic()));
		}
		else
		{
			// The palette must exist before the format call, which reads paletteStream.nzf().
			this.CreatePalette();
			writer.adaf(PdfNamedAction.b("̩˻ȍ0081̙˹˲", 16), string.Format(PdfNamedAction.b("̟̭˼!̝ȵ̟˲˲0081$˦ȥ˲˲̩˻̫", 16), new object[]
			{
				colorSpace.aaic(),
				this.image.lic().Length - 1,
				this.paletteStream.nzf()
			}));
		}
	}

	public static void SaveJpeg(Image source, Stream output, int quality)
	{
		ImageCodecInfo encoder = ImageObjectWriter.GetEncoderInfo(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		// Encoder.Quality takes a long, so the int quality is widened.
		encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
		source.Save(output, encoder, encoderParameters);
	}

	private static ImageCodecInfo GetEncoderInfo(ImageFormat format)
	{
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		// Linear search by FormatID; an ArgumentException is thrown if no installed encoder
		// matches.
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].FormatID == format.Guid)
			{
				return imageEncoders[i];
			}
		}
		throw new ArgumentException(PdfNamedAction.b("̫̭0081˽\u0382˿̯̱̕耆˵̳̥˸𓥄˴˶", 19) + format + PdfNamedAction.b("̷̉˴̹p", 19));
	}

	private void WriteJpegData()
	{
		// Re-encoding is allowed only when aofc() selects Jpeg compression; any other setting
		// throws.
		if (base.nzb.aspo().aofc() == PdfImageCompressionCore.Jpeg)
		{
			ImageObjectWriter.SaveJpeg(this.image.__n6b86b273ff34fce19d6b804e(), base.nzm(), base.nzb.aspo().aofd());
			return;
		}
		throw new Exception(PdfNamedAction.b("̿́ȥ̫̭ȋȍ̓˲̹䉯溔̭˹˼˴ƅ˵˷炐˨˲˽#˨˺̷̫˲̙˹˲ƕ˵зȍ̩˻̃ẜ˽̏˼˼ȝ˦˴川̭˹˼˴̛", 11));
	}

	private void CreatePalette()
	{
		this.paletteStream = new LookupTableWriter(base.nzb);
		// Three bytes per color in R, G, B order, so 16 colors give 48 bytes.
		for (int i = 0; i < this.image.lic().Length; i++)
		{
			this.paletteStream.nzn(this.image.lic()[i].R);
			this.paletteStream.nzn(this.image.lic()[i].G);
			this.paletteStream.nzn(this.image.lic()[i].B);
		}
	}

	internal static void WriteImageInfo(LookupTableWriter writer, ImageSource source)
	{
		writer.nzp(PdfNamedAction.b("Ä˃005b", 10));
		writer.nzo(PdfNamedAction.b("ƅ0065", 10), source.__n4b227777d4dd1fc61c6f884f());
		writer.nzo(PdfNamedAction.b("Ƈȉɋ007f0081", 10), source.__nd4735e3a265e16eee03f5971());
		writer.nzo(PdfNamedAction.b("ȍ0063", 10), source.__nef2d127de37b942baad06145().aaid());
		writer.nzq(PdfNamedAction.b("ȏ005f", 10), source.__n4e07408562bedb8b60ce05c1());
		writer.nzo(PdfNamedAction.b("ȑ005f", 10));
		writer.nzn(source.lhz(), 0, source.lhz().Length);
		writer.nzo(PdfNamedAction.b("˓˕˗˙009d009f", 10));
		writer.nzp(PdfNamedAction.b("ƅ˵˷", 10));
	}

	private ColorSpace2 GetColorSpace()
	{
		// Direct mode and CCITTFaxDecode both force aahx(). Other non-JPEG output keeps the
		// source's own color space, and JPEG output uses aahy().
		if (this.useDirectEncoding)
		{
			return ColorSpace2.aahx();
		}
		if (base.nzb.aspo().aofi() == PdfFilterType.CCITTFaxDecode)
		{
			return ColorSpace2.aahx();
		}
		if (!this.IsJpegEncoded())
		{
			return this.image.__nef2d127de37b942baad06145();
		}
		return ColorSpace2.aahy();
	}

	private int GetBitsPerComponent()
	{
		// Direct mode gives 8, CCITTFaxDecode gives 1, and anything else takes the source's own
		// value.
		if (this.useDirectEncoding)
		{
			return 8;
		}
		if (base.nzb.aspo().aofi() != PdfFilterType.CCITTFaxDecode)
		{
			return this.image.__n4e07408562bedb8b60ce05c1();
		}
		return 1;
	}

	protected override bool IsFilterRequired()
	{
		return true;
	}

	private bool IsJpegEncoded()
	{
		// All three must hold: not direct mode, aofg() enabled, and a source image object
		// available to re-encode.
		return !this.useDirectEncoding && base.nzb.aspo().aofg() && this.image.__n6b86b273ff34fce19d6b804e() != null;
	}
}
