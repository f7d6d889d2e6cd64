/*
 * Wraps an image as an EmbeddedImage held in lot and returned by Image. An existing EmbeddedImage
 * is stored as is, a stream is decoded to a Bitmap and re-encoded as BMP bytes, and a Bitmap
 * passes through the base constructor and is encoded as PNG or JPEG. Each new EmbeddedImage sits
 * at the origin.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : sprᵲ, sprᮣ
{
	public override object Image
	{
		get
		{
			return lot;
		}
	}

	public BitmapImage(EmbeddedImage image)
	{
		if (image == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 7));
		}
		lot = image;
	}

	public BitmapImage(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 2));
		}
		Bitmap bitmap = LoadBitmap(stream);
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		EmbeddedImage embeddedImage = new EmbeddedImage(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
		lot = embeddedImage;
	}

	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool keepLossless)
		: base(bitmap, colorSpace, keepLossless)
	{
		byte[] array;
		// Flag bit 2 is ImageFlags.HasAlpha, so bitmaps with an alpha channel take the PNG path,
		// which keeps alpha that JPEG cannot store.
		if (keepLossless || (bitmap.Flags & 2) > 0)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				array = memoryStream.ToArray();
			}
		}
		else
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Jpeg);
				array = memoryStream.ToArray();
			}
		}
		EmbeddedImage embeddedImage = new EmbeddedImage(new PointF(0f, 0f), new SizeF(ᜈ(), ᜇ()), array);
		lot = embeddedImage;
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}
}
