/*
 * Writes an ImageSource as an image object for export. WriteContent emits the header entries and
 * the filter, and it may create a palette writer and a nested writer. The other override then
 * writes the pixel data, either compressed or raw, followed by those two writers, so WriteContent
 * has to run first. The jsa flag, fixed at construction, selects the hll() bytes, 8 bits per
 * component, the rpk() filter and no compression.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ImageContentWriter : ImageWriterBase
{
	internal ImageContentWriter(RenderContext A_0, ImageSource A_1)
		: this(A_0, A_1, false)
	{
	}

	internal ImageContentWriter(RenderContext A_0, ImageSource A_1, bool A_2)
		: base(A_0)
	{
		jry = A_1;
		jsa = A_2;
	}

	internal override void WriteContent(ContentWriter A_0)
	{
		A_0.tvh("DefaultDecodeArray", "Decode");
		A_0.tvh("DefaultDecodeArray", "IsImageMask");
		A_0.tvg("DefaultDecodeArray", jry.__nef2d127de37b942baad06145());
		A_0.tvg("DefaultDecodeArray", jry.__n4b227777d4dd1fc61c6f884f());
		WriteFilter(A_0);
		A_0.tvg("DefaultDecodeArray", GetBitsPerComponent());
		// When the source reports true, a nested writer over hll() is built and its jqt() value is
		// written here. Its own data is flushed after the main image.
		if (jry.__n5feceb66ffc86f38d952786c())
		{
			jsb = new NestedImageWriter(jqp, jry.hll(), jry.__nef2d127de37b942baad06145(), jry.__n4b227777d4dd1fc61c6f884f());
			A_0.tvh("DefaultDecodeArray", jsb.jqt());
		}
	}

	public override void __n5feceb66ffc86f38d952786c(ContentWriter A_0)
	{
		if (UsesImageCompression())
		{
			WriteCompressedImage();
		}
		else
		{
			byte[] array = (jsa ? jry.hll() : jry.hlk());
			jrb(array, 0, array.Length);
		}
		base.jrb(A_0);
		// WriteContent is the only place that sets jrz and jsb, so they stay null unless it ran
		// and took those paths.
		if (jrz != null)
		{
			jrz.__n5feceb66ffc86f38d952786c(A_0);
		}
		if (jsb != null)
		{
			jsb.__n5feceb66ffc86f38d952786c(A_0);
		}
	}

	private void WriteFilter(ContentWriter A_0)
	{
		ImageFilterKind filterKind = GetFilter();
		if (filterKind != ImageFilterKind.rpn())
		{
			A_0.tvh("DefaultDecodeArray", $"<</Type /XObject /Subtype /Image /Alternates [{filterKind.rpp()}]");
			return;
		}
		// The palette is written first so that jrz exists when its jqt() value is read. The count
		// written is the palette length minus one, so 256 entries give 255.
		WritePalette();
		A_0.tvh("DefaultDecodeArray", $" <</Type /XObject /Subtype /Image /Alternates [{filterKind.rpp()} {jry.hlm().Length - 1} {jrz.jqt()}]");
	}

	public static void SaveJpeg(Image A_0, Stream A_1, int A_2)
	{
		ImageCodecInfo encoder = GetEncoder(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		// The long cast picks the single-value long overload, the form the JPEG quality parameter
		// takes.
		encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)A_2);
		A_0.Save(A_1, encoder, encoderParameters);
	}

	private static ImageCodecInfo GetEncoder(ImageFormat A_0)
	{
		ImageCodecInfo[] imageEncoders = ImageCodecInfo.GetImageEncoders();
		for (int i = 0; i < imageEncoders.Length; i++)
		{
			if (imageEncoders[i].FormatID == A_0.Guid)
			{
				return imageEncoders[i];
			}
		}
		throw new ArgumentException("XpsCommon.ImageUtility." + A_0);
	}

	private void WriteCompressedImage()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore pdfImageCompressionCore = jqp.afpq().acgu();
		// Only the Jpeg setting is handled; it saves to jra() at quality acgv(). Any other setting
		// throws.
		if (pdfImageCompressionCore == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg)
		{
			SaveJpeg(jry.__n6b86b273ff34fce19d6b804e(), jra(), jqp.afpq().acgv());
			return;
		}
		throw new Exception("XpsCommon.ExportCenter.");
	}

	private void WritePalette()
	{
		jrz = new StreamDataWriter(jqp);
		// Each palette entry adds three bytes, in R, G, B order.
		for (int i = 0; i < jry.hlm().Length; i++)
		{
			jrz.jrb(jry.hlm()[i].R);
			jrz.jrb(jry.hlm()[i].G);
			jrz.jrb(jry.hlm()[i].B);
		}
	}

	internal static void WriteImageStream(StreamDataWriter A_0, ImageSource A_1)
	{
		A_0.jrd("/DeviceRGB");
		A_0.jrc("/DeviceRGB", A_1.__nef2d127de37b942baad06145());
		A_0.jrc("/DeviceRGB", A_1.__n4b227777d4dd1fc61c6f884f());
		A_0.jrc("/DeviceRGB", A_1.__ne7f6c011776e8db7cd330b54().rpq());
		A_0.jre("/DeviceRGB", A_1.__n4e07408562bedb8b60ce05c1());
		A_0.jrc("/DeviceRGB");
		A_0.jrb(A_1.hlk(), 0, A_1.hlk().Length);
		A_0.jrc("/DeviceRGB");
		A_0.jrd("/DeviceRGB");
	}

	private ImageFilterKind GetFilter()
	{
		// The checks run in a fixed order: jsa, then the CCITTFaxDecode setting, then compression,
		// and otherwise the source's own kind.
		if (jsa)
		{
			return ImageFilterKind.rpk();
		}
		if (jqp.afpq().acha() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
		{
			return ImageFilterKind.rpk();
		}
		if (UsesImageCompression())
		{
			return ImageFilterKind.rpl();
		}
		return jry.__ne7f6c011776e8db7cd330b54();
	}

	private int GetBitsPerComponent()
	{
		if (jsa)
		{
			return 8;
		}
		if (jqp.afpq().acha() == LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode)
		{
			return 1;
		}
		return jry.__n4e07408562bedb8b60ce05c1();
	}

	protected override bool ShouldEmitContent()
	{
		return true;
	}

	private bool UsesImageCompression()
	{
		if (jsa)
		{
			return false;
		}
		// Compression requires both the acgy() setting and a non-null image from the source.
		if (jqp.afpq().acgy())
		{
			return !(jry.__n6b86b273ff34fce19d6b804e() == null);
		}
		return false;
	}
}
