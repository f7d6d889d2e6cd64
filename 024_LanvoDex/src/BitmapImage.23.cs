/*
 * Holds an image as an ImageData value in tnv, with its origin at zero, a size and encoded bytes,
 * and GetSource returns that object. The ImageData constructor stores the given value as it is,
 * the Stream constructor decodes the stream and re-encodes it as BMP, and the Bitmap constructors
 * encode it as PNG or JPEG.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class BitmapImage : ImageBase, IImageSource
{
	public BitmapImage(ImageData data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		this.tnv = data;
	}

	public BitmapImage(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		Bitmap bitmap = LoadBitmap(stream);
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		ImageData o = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
		this.tnv = o;
	}

	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless)
		: base(bitmap, colorSpace, lossless)
	{
		byte[] array;
		ImageData obj;
		// Flag 2 is ImageFlags.HasAlpha, so images with transparency are saved as PNG, and other
		// images are saved as JPEG unless lossless is requested.
		if (lossless || (bitmap.Flags & 2) != 0)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				array = memoryStream.ToArray();
			}
		}
		else
		{
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				bitmap.Save(memoryStream2, ImageFormat.Jpeg);
				array = memoryStream2.ToArray();
			}
		}
		// The size comes from inherited members rather than from bitmap.Width and Height.
		obj = new ImageData(new PointF(0f, 0f), new SizeF(__n76a50887d8f1c2e930175542(), __n9f14025af0065b30e47e23eb()), array);
		this.tnv = obj;
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	public override object GetSource()
	{
		return this.tnv;
	}
}
