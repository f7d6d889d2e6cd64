/*
 * Writes a bitmap as a PDF image object. WriteEntries emits the dictionary entries, including
 * color space and bits per component, and may create a palette stream and a separate mask stream.
 * WriteTo then writes the pixel data, as JPEG when allowed or as raw bytes, followed by the base
 * object and those extra streams. Encoding settings come from resourceOwner.antj(). The isMask
 * flag makes the object write the image's kkr() bytes with a fixed color space and 8 bits per
 * component.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class PdfImageObject : ImageWriterBase
{
	/// <summary>
	/// Defaults to a normal, non-mask image.
	/// </summary>
	internal PdfImageObject(PdfPageContext context, BitmapDecoderBase item) : this(context, item, false)
	{
	}

	internal PdfImageObject(PdfPageContext context, BitmapDecoderBase item, bool mask) : base(context)
	{
		this.image = item;
		this.isMask = mask;
	}

	internal override void WriteEntries(PdfWriter writer)
	{
		writer.aabd(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
		writer.aabd(PdfNamedAction.b("", 19), PdfNamedAction.b("", 19));
		writer.aabc(PdfNamedAction.b("", 19), this.image.__n4b227777d4dd1fc61c6f884f());
		writer.aabc(PdfNamedAction.b("", 19), this.image.__nd4735e3a265e16eee03f5971());
		this.WriteColorSpace(writer);
		writer.aabc(PdfNamedAction.b("", 19), this.GetBitsPerComponent());
		// When this holds, the kkr() bytes are wrapped in their own stream and referenced by id
		// here; WriteTo later writes that stream.
		if (this.image.__n5feceb66ffc86f38d952786c())
		{
			this.maskStream = new StreamEncoder(this.resourceOwner, this.image.kkr(), this.image.__n4b227777d4dd1fc61c6f884f(), this.image.__nd4735e3a265e16eee03f5971());
			writer.aabd(PdfNamedAction.b("", 19), this.maskStream.IdText());
		}
	}

	public override void WriteTo(PdfWriter writer)
	{
		if (this.CanEncodeJpeg)
		{
			this.WriteJpegData();
		}
		else
		{
			// A mask object writes kkr() bytes, the same data used for the mask stream; a normal
			// object writes kkq().
			byte[] data = this.isMask ? this.image.kkr() : this.image.kkq();
			this.WriteBytesRange(data, 0, data.Length);
		}
		base.Write(writer);
		// Both streams are created only inside WriteEntries, so they are written here only if
		// WriteEntries ran first.
		if (this.paletteStream != null)
		{
			this.paletteStream.WriteTo(writer);
		}
		if (this.maskStream != null)
		{
			this.maskStream.WriteTo(writer);
		}
	}

	private void WriteColorSpace(PdfWriter writer)
	{
		NamedToken colorSpace = this.GetColorSpace();
		if (object.ReferenceEquals(colorSpace, NamedToken.Compact()))
		{
			this.BuildPalette();
			// The count argument is the highest palette index, so a 256-entry palette gives 255.
			// BuildPalette must run before this so that paletteStream has an id.
			writer.aabd(PdfNamedAction.b("", 7), string.Format(PdfNamedAction.b("", 7), colorSpace.Key(), this.image.kks().Length - 1, this.paletteStream.IdText()));
			return;
		}
		writer.aabd(PdfNamedAction.b("", 7), string.Format(PdfNamedAction.b("", 7), colorSpace.Key()));
	}

	public static void SaveJpeg(System.Drawing.Image image, System.IO.Stream stream, int quality)
	{
		System.Drawing.Imaging.ImageCodecInfo codec = PdfImageObject.GetEncoder(System.Drawing.Imaging.ImageFormat.Jpeg);
		System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
		// The quality is passed as a long because the Encoder.Quality parameter takes that type.
		encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
		image.Save(stream, codec, encoderParameters);
	}

	private static System.Drawing.Imaging.ImageCodecInfo GetEncoder(System.Drawing.Imaging.ImageFormat format)
	{
		System.Drawing.Imaging.ImageCodecInfo[] imageEncoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].FormatID == format.Guid)
			{
				return imageEncoders[i];
			}
		}
		// Thrown when GDI+ has no installed encoder for the format.
		throw new ArgumentException(PdfNamedAction.b("", 5) + format + PdfNamedAction.b("", 5));
	}

	private void WriteJpegData()
	{
		PdfImageCompressionCore compression = this.resourceOwner.antj().ajtk();
		// CanEncodeJpeg does not check the compression setting, so any other setting reaches the
		// throw below.
		if (compression == PdfImageCompressionCore.Jpeg)
		{
			PdfImageObject.SaveJpeg(this.image.__n6b86b273ff34fce19d6b804e(), this.Output(), this.resourceOwner.antj().ajtl());
			return;
		}
		throw new Exception(PdfNamedAction.b("", 12));
	}

	private void BuildPalette()
	{
		this.paletteStream = new ContentStream(this.resourceOwner);
		// Writes three bytes per palette entry, so 256 entries produce 768 bytes.
		for (int i = 0; i < this.image.kks().Length; i++)
		{
			this.paletteStream.WriteByte(this.image.kks()[i].R);
			this.paletteStream.WriteByte(this.image.kks()[i].G);
			this.paletteStream.WriteByte(this.image.kks()[i].B);
		}
	}

	/// <summary>
	/// Writes an image straight into a content stream: header values, then the kkq() bytes between
	/// two text markers.
	/// </summary>
	internal static void WriteImageHeader(ContentStream stream, BitmapDecoderBase source)
	{
		stream.WriteRaw(PdfNamedAction.b("", 3));
		stream.WriteTextWithOperand(PdfNamedAction.b("", 3), source.__n4b227777d4dd1fc61c6f884f());
		stream.WriteTextWithOperand(PdfNamedAction.b("", 3), source.__nd4735e3a265e16eee03f5971());
		stream.WriteTextWithOperand(PdfNamedAction.b("", 3), source.__nef2d127de37b942baad06145().Value());
		stream.WriteRawWithOperand(PdfNamedAction.b("", 3), source.__n4e07408562bedb8b60ce05c1());
		stream.WriteText(PdfNamedAction.b("", 3));
		stream.WriteBytesRange(source.kkq(), 0, source.kkq().Length);
		stream.WriteText(PdfNamedAction.b("", 3));
		stream.WriteRaw(PdfNamedAction.b("", 3));
	}

	/// <summary>
	/// Precedence runs mask, then CCITTFaxDecode filter, then JPEG, then the image's own color
	/// space; the CCITT check comes before the JPEG check.
	/// </summary>
	private NamedToken GetColorSpace()
	{
		if (this.isMask)
		{
			return NamedToken.Standard();
		}
		if (this.resourceOwner.antj().ajtq() == PdfFilterType.CCITTFaxDecode)
		{
			return NamedToken.Standard();
		}
		if (this.CanEncodeJpeg)
		{
			return NamedToken.Alternate();
		}
		return this.image.__nef2d127de37b942baad06145();
	}

	private int GetBitsPerComponent()
	{
		// The cases follow the same order as GetColorSpace, so the color space and the bit depth
		// always come from the same case.
		if (this.isMask)
		{
			return 8;
		}
		if (this.resourceOwner.antj().ajtq() == PdfFilterType.CCITTFaxDecode)
		{
			return 1;
		}
		return this.image.__n4e07408562bedb8b60ce05c1();
	}

	protected override bool HasContentFilter
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// JPEG requires a non-mask image, the setting from ajto(), and a non-null image from the
	/// decoder to pass to SaveJpeg.
	/// </summary>
	private bool CanEncodeJpeg
	{
		get
		{
			if (this.isMask)
			{
				return false;
			}
			if (!this.resourceOwner.antj().ajto())
			{
				return false;
			}
			return this.image.__n6b86b273ff34fce19d6b804e() != null;
		}
	}

	private BitmapDecoderBase image;

	private ContentStream paletteStream;

	private bool isMask;

	private StreamEncoder maskStream;
}
