/*
 * Wraps an image as an ElementSource held in imageData, which GetImageSource hands back. Each
 * constructor fills imageData in its own way. An existing ElementSource is stored as is. A stream
 * is decoded and re-encoded as BMP bytes. A Bitmap is re-encoded as PNG or JPEG bytes. In the
 * stream and Bitmap cases the ElementSource gets a zero origin and the image size.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapImage : ImageBase, IImageSource
{
	public BitmapImage(ElementSource source)
	{
		int messageId = 5;
		if (source == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", messageId));
		}
		imageData = source;
	}

	public BitmapImage(Stream stream)
	{
		int messageId = 3;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", messageId));
		}
		// The BMP bytes and the recorded width and height both come from this one decoded bitmap,
		// so the size always matches the stored pixels.
		Bitmap bitmap = LoadBitmap(stream);
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		ElementSource elementSource = new ElementSource(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
		imageData = elementSource;
	}

	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless)
		: base(bitmap, colorSpace, lossless)
	{
		byte[] buffer;
		// PNG is chosen when lossless is requested or when bit 2 of Bitmap.Flags
		// (ImageFlags.HasAlpha in System.Drawing) is set; JPEG would drop transparency. Example:
		// Flags 0x2 with lossless false still yields PNG.
		if (lossless || (bitmap.Flags & 2) > 0)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				buffer = memoryStream.ToArray();
			}
		}
		else
		{
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				bitmap.Save(memoryStream2, ImageFormat.Jpeg);
				buffer = memoryStream2.ToArray();
			}
		}
		ElementSource elementSource = new ElementSource(new PointF(0f, 0f), new SizeF(__nb7a56873cd771f2c446d369b(), __nc2356069e9d1e79ca9243781()), buffer);
		imageData = elementSource;
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object GetImageSource()
	{
		return imageData;
	}
}
