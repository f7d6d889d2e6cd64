/*
 * Wraps an image as PdfImageData, which is stored in vet and handed out by GetImageSource. Ready
 * PdfImageData is kept as it is given. A stream is decoded into a Bitmap and re-encoded as BMP
 * bytes. A Bitmap is encoded as PNG or JPEG. Both encoding paths place the image at (0, 0).
 */
using System;
using System.Drawing;
using System.IO;

using LanvoDex.General.Render;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exceptions;
using LanvoDex.Exporting;
using LanvoDex.Primitives;
using LanvoDex.Conversion;
using LanvoDex;

/// <summary> 
/// wrap .net bitmap image, and to a pdf image
/// </summary>
internal partial class BitmapImage : PdfImageBase, IPdfImageSource
{

	public BitmapImage(PdfImageData imageData)
	{
		if (imageData == null) {
			throw new System.ArgumentNullException(ExceptionMessages.ArgumentNull);
		}
		this.vet = imageData;
	} // End Sub 


	public BitmapImage(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException(ExceptionMessages.ArgumentNull);
		}
		// The Bitmap may keep reading from the stream after construction, so the stream has to
		// stay open until the bytes below have been saved.
		Bitmap bitmap = BitmapImage.LoadBitmap(stream);
		byte[] array;
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			// Whatever format the stream held is re-encoded as BMP. The size passed along is the
			// bitmap's pixel size, so a 200x100 image gives SizeF(200, 100).
			bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
			array = memoryStream.ToArray();
		}
		PdfImageData imageData = new PdfImageData(new PointF(0f, 0f), new SizeF((float)bitmap.Width, (float)bitmap.Height), array);
		this.vet = imageData;
	} // End Sub 

	public BitmapImage(System.Drawing.Bitmap bitmap)
		: this(bitmap, null, false)
	{ 

	} 

	public BitmapImage(System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool lossless) : base(bitmap, colorSpace, lossless)
	{
		byte[] array;
		// Lossless requests and bitmaps whose flags report alpha are saved as PNG, which keeps
		// exact pixels and transparency. Everything else is saved as JPEG, so a 24-bit photo with
		// lossless false ends up lossy.
		if (lossless || (bitmap.Flags & (int)System.Drawing.Imaging.ImageFlags.HasAlpha) > 0)
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
				array = memoryStream.ToArray();
			}
		}
		else
		{
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);
				array = memoryStream.ToArray();
			}
		}

		// The size comes from the two inherited methods rather than from bitmap.Width and
		// bitmap.Height.
		PdfImageData imageData = new PdfImageData(new PointF(0f, 0f), new SizeF((float)__nb7a56873cd771f2c446d369b(), (float)__nc2356069e9d1e79ca9243781()), array);
		this.vet = imageData;
	}


	public static Bitmap LoadBitmap(Stream stream)
	{ 
		return new Bitmap( stream );
	}

	public override object GetImageSource() {
		return this.vet;
	}
} // End Class 
