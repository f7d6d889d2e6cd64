/*
 * Wraps a GDI+ Bitmap with a format code read from its RawFormat, and writes it to streams as
 * JPEG, PNG or TIFF. Every constructor goes through SetBitmap, so the cached format is always
 * taken from the bitmap that was assigned. JPEG and TIFF encoding go to ImageSaver, and PNG goes
 * to Bitmap.Save. Release disposes the bitmap and sets it to null, after which the getters and
 * save methods dereference null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

/// <summary>
///	Represent an image, including :width,height, pixel format and file format
/// </summary>
internal class BitmapImage : IDisposable
{
	/// <summary>
	/// Owned by this instance; Release disposes it and clears it.
	/// </summary>
	private Bitmap bitmap;
	private ImageEncoding imageFormat;

	public BitmapImage(int width, int height)
	{
		SetBitmap(ImageHelper.CreateBlankBitmap(width, height));
	}

	public BitmapImage(byte[] imageBytes)
	{
		// The MemoryStream is left open because GDI+ needs a bitmap's source stream for as long as
		// the bitmap lives.
		SetBitmap(new System.Drawing.Bitmap(new System.IO.MemoryStream(imageBytes)));
	}

	public BitmapImage(TextureBrush brush)
	{
		// Throws InvalidCastException if the brush holds an image that is not a Bitmap, such as a
		// metafile.
		SetBitmap((System.Drawing.Bitmap) brush.Image);
	}

	private void SetBitmap(Bitmap image)
	{
		this.bitmap = image;
		// Read once here; SetPixel and other changes to the bitmap do not update it.
		this.imageFormat = ImageHelper.GetFormatCode(this.bitmap.RawFormat);
	}
	#region methods
	public void Dispose()
	{
		Release();
		GC.SuppressFinalize(this);
	}

	public void Release()
	{
		// The null check makes repeated Release or Dispose calls do nothing.
		if (bitmap != null)
		{
			this.bitmap.Dispose();
			this.bitmap = null;
		}
	}
	#endregion

	#region properties
	/// <summary>Gets the width of the image.</summary>
	/// <returns>The width of the image.</returns>
	public int GetWidth()
	{
		return bitmap.Width;
	}

	/// <summary>Gets the height of this image.</summary>
	/// <returns>The height of this image.</returns>
	public int GetHeight()
	{
		return bitmap.Height;
	}

	public ImageEncoding GetImageFormat()
	{
		return imageFormat;
	}

	/// <summary>Gets the pixel format for this Image.</summary>
	/// <returns>Returns <see cref="T:System.Drawing.Imaging.PixelFormat"></see> containing the pixel format for this Image.</returns>
	public PixelFormat GetPixelFormat()
	{
		return bitmap.PixelFormat;
	}

	public Bitmap GetBitmap()
	{
		return bitmap;
	}
	#endregion

	public void SetPixel(int x, int y, Color color)
	{
		bitmap.SetPixel(x, y, color);
	}
	public void SaveAs(Stream stream, ImageEncoding imageFormat)
	{
		// The parameter hides the field, so the requested format picks the encoder, not the format
		// the image was loaded with.
		switch (imageFormat)
		{
			case ImageEncoding.Jpeg:
				// JPEG uses a fixed quality of 80; SaveWithQuality lets the caller choose it.
				SaveJpeg(bitmap, stream,  80 );
				break;
			case ImageEncoding.Png:
				SavePng(bitmap, stream );
				break;
			case ImageEncoding.Tiff:
				// TIFF is written with LZW compression and no transparency; SaveWithOptions lets
				// the caller set both.
				SaveTiff(bitmap, stream, CompressionType.Lzw, false );
				break;
			default:
				throw new InvalidOperationException(
					MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) );
		}
	}

	public void SaveWithQuality(Stream stream, int quality)
	{
		SaveJpeg(bitmap, stream, quality);
	}

	public void SaveWithOptions(Stream stream, CompressionType imageFormat, bool transparent)
	{
		SaveTiff(bitmap, stream, imageFormat, transparent);
	}

	public static Image FromStream(Stream stream)
	{
		return Image.FromStream(stream);
	}

	public static void SaveImage(Image image, Stream stream)
	{
		// Unlike SaveAs, this never throws for a format it does not know: anything not detected as
		// JPEG is saved as PNG. The cast to Bitmap fails for images that are not bitmaps.
		switch (ImageHelper.GetFormatCode(image.RawFormat))
		{
			case ImageEncoding.Jpeg:
				SaveJpeg((Bitmap)image, stream,  80 );
				break;
			default:
				SavePng((Bitmap)image, stream );
				break;
		}
	}

	private static void SavePng(Bitmap image, Stream stream)
	{
		image.Save(stream, ImageFormat.Png);
	}

	private static void SaveJpeg(Bitmap image, Stream stream, int quality)
	{
		ImageSaver.SaveJpeg(image, stream, quality);
	}

	private static void SaveTiff(Bitmap image, Stream stream, CompressionType imageFormat, bool transparent)
	{
		ImageSaver.SaveTiff(image, stream, imageFormat, transparent);
	}

	/// <summary>
	/// Copies a PNG from one stream to another chunk by chunk, starting with the 8-byte signature,
	/// and stops after writing the chunk whose type matches the decoded marker.
	/// </summary>
	private static void SetPngResolution(Stream inImageStream, Stream outImageStream, double resolutionX, double resolutionY)
	{
		const byte headerLength = 8;
		byte[] header = new byte[headerLength];
		inImageStream.Position = 0;
		EndianReader reader = new EndianReader(inImageStream);
		EndianWriter writer = new EndianWriter(outImageStream);
		header = reader.ReadBytes(headerLength);
		writer.WriteBytes(header, 0, headerLength);
		bool wroteDpi = false;
		while (true)
		{
			//length of the chunk
			UInt32 cLength = reader.ReadUInt();
			//type of the chunk
			byte[] cType = reader.ReadBytes(4);
			// Rejects a length that cannot fit in an int or that exceeds the bytes left in the
			// input, before the chunk buffer is allocated.
			if (cLength > int.MaxValue || cLength > inImageStream.Length - inImageStream.Position)
			{
				throw new InvalidDataException("Invalid PNG chunk length.");
			}
			// chunk data
			byte[] cData = reader.ReadBytes((int)cLength);
			UInt32 cCRC = reader.ReadUInt();
			string chunkType = System.Text.Encoding.ASCII.GetString(cType);
			if (chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				wroteDpi = true;
			}
			if (!wroteDpi && chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				// The written chunk has a 9-byte data length (two 4-byte values plus a unit byte).
				// X and Y are converted from per inch to per metre, so 96 / 0.0254 rounds to 3780,
				// and the unit byte 1 means metres.
				writer.WriteUInt(9u);
				writer.WriteBytes(new byte[] { 0x70, 0x48, 0x59, 0x73 }, 0, 4);	//pHYs
				writer.WriteUInt(Convert.ToUInt32(Math.Round(resolutionX / 0.0254)));
				writer.WriteUInt(Convert.ToUInt32(Math.Round(resolutionY / 0.0254)));
				writer.WriteByte(1);
				writer.WriteUInt(0u);
				wroteDpi = true;
			}
			// Each chunk that is read is copied through with its original length, type, data and
			// CRC.
			writer.WriteUInt(cLength);
			writer.WriteBytes(cType, 0, 4);
			writer.WriteBytes(cData, 0, (int)cLength);
			writer.WriteUInt(cCRC);
			if (chunkType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
			{
				break;
			}
		}
		writer.Flush();
	}

	private const double inchToM = 0.0254;
	/// <summary>
	/// The values 1, 2 and 4 are distinct powers of two, so they can be combined as flags without
	/// overlap.
	/// </summary>
	private const int twipsOptimize = 1;
	private const int jpegOptimize = 2;
	private const int vbaOptimize = 4;
}
