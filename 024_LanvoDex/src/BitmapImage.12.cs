/*
 * Wraps an image as an ImageData at origin (0, 0), kept in vfp and returned by GetImageData. The
 * Stream constructor decodes through LoadBitmap and stores BMP bytes sized from the bitmap's pixel
 * width and height. The Bitmap constructors first hand the bitmap to the base class, then store
 * PNG or JPEG bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class BitmapImage : BitmapImageBase, IImageSource
{
	public BitmapImage(ImageData data)
	{
		int num = 15;
		if (data == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
		}
		vfp = data;
	}

	public BitmapImage(Stream stream)
	{
		int num = 12;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b(string.Empty, num));
		}
		Bitmap bitmap = LoadBitmap(stream);
		byte[] data;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			data = memoryStream.ToArray();
		}
		ImageData value = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), data);
		vfp = value;
	}

	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool keepLossless)
		: base(bitmap, colorSpace, keepLossless)
	{
		byte[] data;
		// PNG is chosen when keepLossless is set or the bitmap flags report alpha, which JPEG
		// cannot hold; BitmapImage(Bitmap) passes false, so an opaque bitmap given that way is
		// stored as JPEG.
		if (keepLossless || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				data = memoryStream.ToArray();
			}
		}
		else
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				bitmap.Save(memoryStream, ImageFormat.Jpeg);
				data = memoryStream.ToArray();
			}
		}
		// Here the size comes from two base-class methods rather than bitmap.Width and Height.
		SizeF size = new SizeF((float)__nb7a56873cd771f2c446d369b(), (float)__nc2356069e9d1e79ca9243781());
		vfp = new ImageData(new PointF(0f, 0f), size, data);
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	public override object GetImageData
	{
		get
		{
			return vfp;
		}
	}
}
