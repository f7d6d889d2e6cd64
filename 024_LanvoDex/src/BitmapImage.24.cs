/*
 * Wraps image data as an ImageObject placed at (0,0) and stored in base.Content, which GetContent
 * returns. Callers supply an existing ImageObject, a stream that is decoded to a Bitmap and
 * re-encoded as BMP bytes, or a Bitmap that is encoded as PNG when lossless is requested or the
 * bitmap has alpha, and as JPEG otherwise.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

internal class BitmapImage : ImageBase, IImage
{
	public BitmapImage(ImageObject image)
	{
		bool flag = image == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 12));
		}
		base.Content = image;
	}

	public BitmapImage(Stream stream)
	{
		bool flag = stream == null;
		if (flag)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		Bitmap bitmap = BitmapImage.LoadBitmap(stream);
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		ImageObject value = new ImageObject(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), array);
		base.Content = value;
	}

	public BitmapImage(Bitmap bitmap) : this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool lossless) : base(bitmap, colorSpace, lossless)
	{
		byte[] array;
		// PNG keeps exact pixels and transparency while JPEG is lossy and drops alpha, so JPEG is
		// chosen only for opaque bitmaps when lossless is false.
		if (lossless || (bitmap.Flags & (int)ImageFlags.HasAlpha) > 0)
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
		ImageObject value = new ImageObject(new PointF(0f, 0f), new SizeF((float)base.GetWidth(), (float)base.GetHeight()), array);
		base.Content = value;
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	[SpecialName]
	public override object GetContent()
	{
		return base.Content;
	}
}
