/*
 * Wraps a bitmap as an EmbeddedImage with a zero origin and a pixel size, and GetContent returns
 * that object as the image content. When built from a Bitmap, the pixels are encoded as PNG if
 * lossless output is asked for or the bitmap flags alpha, and as JPEG otherwise. A ready
 * EmbeddedImage can also be passed in as it is.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
class BitmapImage
	: BitmapImageBase
	, IPdfImageSource
{
	/// <summary>
	/// Set by every constructor and returned unchanged by GetContent.
	/// </summary>
	EmbeddedImage embeddedImage;

	public BitmapImage(
		EmbeddedImage image
	)
	{
		int num = 6;
		if (image == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		embeddedImage = image;
	}

	public BitmapImage(
		Stream stream
	)
	{
		int num = 4;
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", num));
		}
		Bitmap bitmap = LoadBitmap(stream);
		bitmap.Save(stream, ImageFormat.Bmp);
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		EmbeddedImage image =  new EmbeddedImage(  new PointF(0, 0), new SizeF(  bitmap.Width, bitmap.Height), array);
		this.embeddedImage = image;
	}

	/// <summary>
	/// Uses no color space and lossy output, so this bitmap becomes JPEG unless it flags alpha.
	/// </summary>
	public BitmapImage(
		Bitmap bitmap
	)
		:this(
			bitmap,
			null,
			false
		)
	{
	}

	public BitmapImage(
		Bitmap from,
		IColorSpace colorSpace,
		bool lossless
	) : base(from, colorSpace, lossless)
	{
		byte[] array;
		// PNG keeps alpha and exact pixels; JPEG is chosen only when neither is needed.
		if (lossless || (from.Flags & (int)ImageFlags.HasAlpha) != 0)
		{
			MemoryStream memoryStream2 = new MemoryStream();
			try
			{
				from.Save(memoryStream2, ImageFormat.Png);
				array = memoryStream2.ToArray();
			}
			finally
			{
				if (memoryStream2 != null)
				{
					memoryStream2.Dispose();
				}
			}
		}
		else
		{
			MemoryStream memoryStream = new MemoryStream();
			try
			{
				from.Save(memoryStream, ImageFormat.Jpeg);
				array = memoryStream.ToArray();

			}
			finally
			{
				if (memoryStream != null)
				{
					memoryStream.Dispose();
				}
			}
		}
		// Width and Height here are the base class's properties, not read from the bitmap.
		EmbeddedImage image =  new EmbeddedImage(  new PointF(0, 0), new SizeF(  Width, Height), array);
		this.embeddedImage = image;
	}

	public static Bitmap LoadBitmap(
		Stream stream
	)
	{
		return new Bitmap(stream);
	}
	public override object GetContent()
	{
		return embeddedImage;
	}
}
