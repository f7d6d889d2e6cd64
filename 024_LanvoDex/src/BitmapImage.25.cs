/*
 * Wraps an image as an ImageData with a zero origin, a size and encoded bytes, kept in tfz and
 * returned by Payload. It accepts ready ImageData, a stream decoded into a Bitmap and re-encoded
 * as BMP, or a Bitmap handed to the base class and encoded as PNG or JPEG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

#pragma warning disable 1591

internal class BitmapImage : ImageBase, IImageSource
{
	public BitmapImage(ImageData data)
	{
		if (data == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		tfz = data;
	}

	public BitmapImage(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		Bitmap bitmap = FromStream(stream);
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		tfz = new ImageData(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), array);
	}

	/// <summary>
	/// This passes no colour space and lossless false, so only the bitmap's alpha flag decides
	/// between PNG and JPEG.
	/// </summary>
	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless)
		: base(bitmap, colorSpace, lossless)
	{
		byte[] array;
		// PNG is used when lossless is requested or when bit 2 of Image.Flags
		// (ImageFlags.HasAlpha) is set, because JPEG drops transparency; an opaque bitmap with
		// lossless false becomes JPEG.
		if (lossless)
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				// MemoryStream.ToArray still returns the written bytes after Close, so reading
				// them after closing works.
				memoryStream.Close();
				array = memoryStream.ToArray();
			}
			finally
			{
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
		else if ((bitmap.Flags & 2) > 0)
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				bitmap.Save(memoryStream, ImageFormat.Png);
				memoryStream.Close();
				array = memoryStream.ToArray();
			}
			finally
			{
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
		else
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				bitmap.Save(memoryStream, ImageFormat.Jpeg);
				memoryStream.Close();
				array = memoryStream.ToArray();
			}
			finally
			{
				if (memoryStream != null)
				{
					((IDisposable)memoryStream).Dispose();
				}
			}
		}
		// The size here comes from two inherited methods, while the stream constructor takes
		// bitmap.Width and Height directly.
		ImageData data = new ImageData(new PointF(0f, 0f), new SizeF((float)__n624b60c58c9d8bfb6ff1886c(), (float)__n35135aaa6cc23891b40cb3f3()), array);
		tfz = data;
	}

	public static Bitmap FromStream(Stream stream)
	{
		return new Bitmap(stream);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Payload()
	{
		return tfz;
	}
}
