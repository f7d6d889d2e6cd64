/*
 * Stores an image as ImageData with origin (0,0), a pixel size and encoded bytes. One constructor
 * takes ImageData directly, one decodes a stream and re-encodes it as BMP, and the Bitmap
 * constructors re-encode as PNG. Source returns the stored ImageData.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal partial class BitmapImage : ImageResourceBase, IImageResource
{
	public BitmapImage(ImageData data)
	{
		if (data == null)
		{
			// Null data is rejected before anything is stored.
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ᇠᆯኢᄰၺဢᄰᄵᄎᅅᄸ", 2));
		}
		imageData = data;
	}

	public BitmapImage(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("ᇠᆯኢᄰၺဢᄰᄵᄎᅅᄸ", 10));
		}
		// The stream is decoded through GDI+, which throws ArgumentException if it holds no
		// readable image.
		Bitmap bitmap = LoadBitmap(stream);
		byte[] array;
		using (MemoryStream bmpStream = new MemoryStream())
		{
			bitmap.Save(bmpStream, ImageFormat.Bmp);
			array = bmpStream.ToArray();
		}
		// The size is taken from the decoded bitmap's pixel width and height.
		ImageData data = new ImageData(new PointF(0f, 0f), new SizeF(bitmap.Width, bitmap.Height), array);
		imageData = data;
	}

	/// <summary>
	/// Passes a null color space and false for the flag.
	/// </summary>
	public BitmapImage(Bitmap bitmap)
		: this(bitmap, null, false)
	{
	}

	public BitmapImage(Bitmap bitmap, IColorSpace colorSpace, bool flag)
		: base(bitmap, colorSpace, flag)
	{
		byte[] array;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			bitmap.Save(memoryStream, ImageFormat.Png);
			memoryStream.Close();
			// A MemoryStream's ToArray still returns its bytes after Close.
			array = memoryStream.ToArray();
		}
		// The size comes from the base class getters rather than from the bitmap itself.
		ImageData data = new ImageData(new PointF(0f, 0f), new SizeF(GetWidth(), GetHeight()), array);
		imageData = data;
	}

	public static Bitmap LoadBitmap(Stream stream)
	{
		return new Bitmap(stream);
	}

	public override object Source
	{
		get { return imageData; }
	}
}
