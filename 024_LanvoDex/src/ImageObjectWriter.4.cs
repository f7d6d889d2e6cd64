/*
 * Writes a raster image as a PDF image XObject. WriteIccProfile emits the dictionary entries, and
 * WriteColorSpace may build a palette stream along the way. WriteStreamData then fills the stream
 * with either JPEG-encoded or raw pixel bytes and writes it, followed by the palette stream and
 * the extra BinaryBlock if they were created. WriteIccProfile must therefore run before
 * WriteStreamData, or the palette and extra block are never written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.ColorSpace;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageObjectWriter : PdfXObjectResource
{
	private PixelSourceBase imageData;
	private ContentBase streamWriter;
	private bool isInline;
	private BinaryBlock encoder;

	internal ImageObjectWriter(PdfDocument document, PixelSourceBase image)
		: this(document, image, false)
	{
	}

	internal ImageObjectWriter(PdfDocument document, PixelSourceBase image, bool inline)
		: base(document)
	{
		imageData = image;
		isInline = inline;
	}

	internal override void WriteIccProfile(PdfWriter writer)
	{
		int key = 9;
		writer.vuo(PdfICCColor.Decode("", key), PdfICCColor.Decode("", key));
		writer.vuo(PdfICCColor.Decode("", key), PdfICCColor.Decode("", key));
		writer.vun(PdfICCColor.Decode("", key), imageData.__n4b227777d4dd1fc61c6f884f());
		writer.vun(PdfICCColor.Decode("", key), imageData.__nd4735e3a265e16eee03f5971());
		WriteColorSpace(writer);
		writer.vun(PdfICCColor.Decode("", key), GetBitsPerComponent());
		// Only when the image reports this flag is the extra BinaryBlock built; otherwise encoder
		// stays null and WriteStreamData writes nothing extra.
		if (!imageData.__n5feceb66ffc86f38d952786c())
		{
			return;
		}
		encoder = new BinaryBlock(eob, imageData.nke(), imageData.__n4b227777d4dd1fc61c6f884f(), imageData.__nd4735e3a265e16eee03f5971());
		writer.vuo(PdfICCColor.Decode("", key), encoder.eof());
	}

	public override void WriteStreamData(PdfWriter writer)
	{
		if (UseJpeg)
		{
			EncodeJpeg();
		}
		else
		{
			// Inline images take their bytes from nke(), and all others from nkd().
			byte[] data = isInline ? imageData.nke() : imageData.nkd();
			eoo(data, 0, data.Length);
		}
		// The palette and extra block are written after the main stream, and only if earlier calls
		// created them.
		base.eoo(writer);
		if (streamWriter != null)
		{
			streamWriter.__n4523540f1504cd17100c4835(writer);
		}
		if (encoder != null)
		{
			encoder.WriteData(writer);
		}
	}

	private void WriteColorSpace(PdfWriter writer)
	{
		int key = 18;
		ColorModel model = GetColorModel();
		// Only the model returned by xhz() is written with a palette; every other model is written
		// by name alone.
		if (!ReferenceEquals(model, ColorModel.xhz()))
		{
			writer.vuo(PdfICCColor.Decode("", key), string.Format(PdfICCColor.Decode("", key), model.xib()));
			return;
		}
		BuildPalette();
		// The arguments are the model name, the highest palette index and the palette stream from
		// streamWriter.eof(). A 256-color palette gives 255 as the highest index. BuildPalette
		// must run first, because streamWriter is null until then.
		writer.vuo(PdfICCColor.Decode("", key), string.Format(PdfICCColor.Decode("", key), model.xib(), imageData.nkf().Length - 1, streamWriter.eof()));
	}

	public static void SaveAsJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo codec = GetEncoder(ImageFormat.Jpeg);
		EncoderParameters parameters = new EncoderParameters(1);
		// The cast is needed because the quality EncoderParameter overload used here takes a long.
		parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
		image.Save(stream, codec, parameters);
	}

	private static ImageCodecInfo GetEncoder(ImageFormat format)
	{
		int key = 9;
		ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
		// Searches the installed GDI+ encoders by format GUID and throws ArgumentException if none
		// matches.
		for (int i = 0; i < encoders.Length; i++)
		{
			if (encoders[i].FormatID == format.Guid)
			{
				return encoders[i];
			}
		}
		throw new ArgumentException(string.Concat(PdfICCColor.Decode("", key), format, PdfICCColor.Decode("", key)));
	}

	private void EncodeJpeg()
	{
		int key = 16;
		PdfImageCompressionCore compression = eob.abry().xfw();
		// Any compression setting other than Jpeg throws, so UseJpeg and this setting must agree.
		if (compression == PdfImageCompressionCore.Jpeg)
		{
			SaveAsJpeg(imageData.__n6b86b273ff34fce19d6b804e(), eon(), eob.abry().xfx());
			return;
		}
		throw new Exception(PdfICCColor.Decode("", key));
	}

	private void BuildPalette()
	{
		streamWriter = new ContentBase(eob);
		// Each palette color adds three bytes, R then G then B, with alpha dropped. Four colors,
		// for example, give a 12-byte stream.
		for (int i = 0; i < imageData.nkf().Length; i++)
		{
			streamWriter.eoo(imageData.nkf()[i].R);
			streamWriter.eoo(imageData.nkf()[i].G);
			streamWriter.eoo(imageData.nkf()[i].B);
		}
	}

	internal static void WriteIccHeader(ContentBase content, PixelSourceBase image)
	{
		// Writes an opening entry, four keyed values from the image, then the nkd() bytes between
		// two markers, then a closing entry.
		int key = 19;
		content.eoq(PdfICCColor.Decode("", key));
		content.eop(PdfICCColor.Decode("", key), (object)image.__n4b227777d4dd1fc61c6f884f());
		content.eop(PdfICCColor.Decode("", key), (object)image.__nd4735e3a265e16eee03f5971());
		content.eop(PdfICCColor.Decode("", key), (object)image.__nef2d127de37b942baad06145().xic());
		content.eor(PdfICCColor.Decode("", key), (object)image.__n4e07408562bedb8b60ce05c1());
		content.eop(PdfICCColor.Decode("", key));
		content.eoo(image.nkd(), 0, image.nkd().Length);
		content.eop(PdfICCColor.Decode("", key));
		content.eoq(PdfICCColor.Decode("", key));
	}

	private ColorModel GetColorModel()
	{
		// Inline images and CCITT fax filtering force the xhw() model, while the JPEG path forces
		// xhx(). Otherwise the image's own model is used.
		if (isInline)
		{
			return ColorModel.xhw();
		}
		if (eob.abry().xgc() == PdfFilterType.CCITTFaxDecode)
		{
			return ColorModel.xhw();
		}
		if (UseJpeg)
		{
			return ColorModel.xhx();
		}
		return imageData.__nef2d127de37b942baad06145();
	}

	private int GetBitsPerComponent()
	{
		// Inline images always use 8 bits per component, and CCITT fax images always use 1.
		if (isInline)
		{
			return 8;
		}
		if (eob.abry().xgc() == PdfFilterType.CCITTFaxDecode)
		{
			return 1;
		}
		return imageData.__n4e07408562bedb8b60ce05c1();
	}

	protected override bool ShouldCompress
	{
		get { return true; }
	}

	private bool UseJpeg
	{
		get
		{
			// JPEG is used only for non-inline images, only when setting xga() is on, and only
			// when the image supplies a drawable Image.
			if (isInline)
			{
				return false;
			}
			if (!eob.abry().xga())
			{
				return false;
			}
			return imageData.__n6b86b273ff34fce19d6b804e() != null;
		}
	}
}
