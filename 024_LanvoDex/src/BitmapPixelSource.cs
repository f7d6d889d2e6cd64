/*
 * Wraps a GDI+ bitmap and unpacks its pixels into byte arrays for a BitmapSourceBase consumer. The
 * constructor first redraws any bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp RGB onto a new
 * bitmap, then records the format and fills the arrays once. Both fill paths get pixel rows by
 * saving the bitmap as BMP in memory. Later queries such as HasAlpha and IsInlineCandidate read
 * state computed in the constructor.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal class BitmapPixelSource : BitmapSourceBase
{
	private Bitmap sourceBitmap;

	private PixelFormat pixelFormat;

	/// <summary>
	/// Set only when some pixel has alpha below 255, so a fully opaque alpha channel leaves it
	/// false.
	/// </summary>
	private bool hasAlpha;

	/// <summary>
	/// Non-indexed images hold three bytes per pixel in R, G, B order; indexed images hold packed
	/// index rows with the BMP row padding removed.
	/// </summary>
	private byte[] rawPixels;

	/// <summary>
	/// One alpha byte per pixel, or empty when HasAlphaChannel is false.
	/// </summary>
	private byte[] convertedPixels;

	private Color[] palette;

	private BitmapPixelSource()
	{
	}

	internal BitmapPixelSource(Bitmap b)
	{
		sourceBitmap = b;
		// Must run before PopulatePixels, since both fill paths and GetBitsPerPixel use the
		// pixelFormat it records.
		MakeTypicalFormatIfPossible();
		PopulatePixels();
	}

	private void MakeTypicalFormatIfPossible()
	{
		if (sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb
			&& sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb
			&& sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			var copy = ImageFormatDetector.CreateBitmap(sourceBitmap.Width, sourceBitmap.Height);
			using (var g = Graphics.FromImage(copy))
			{
				g.DrawImage(sourceBitmap, 0, 0);
				sourceBitmap = copy;
			}
		}

		pixelFormat = sourceBitmap.PixelFormat;
	}

	void PopulatePixels()
	{
		if (IsIndexed())
			PopulateIndexedImage();
		else
			PopulateNonIndexedImage();
	}

	/// <summary>
	/// Reads the pixel array from an in-memory BMP encoding. After the 14-byte file header it skips
	/// the 40-byte info header and seeks to the data offset. Stride is the data size divided by the
	/// height, so it includes the padding of each row to four bytes.
	/// </summary>
	internal static void ExtractBmpData(Bitmap bmp, out byte[] bytes, out int stride)
	{
		var temp = new MemoryStream();
		bmp.Save(temp, ImageFormat.Bmp);
		temp.Position = 0;

		var reader = new BinaryReader(temp);
		reader.ReadBytes(2);
		var fileSize = reader.ReadInt32();
		reader.ReadBytes(4);
		var dataStart = reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt16();
		reader.ReadInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		reader.ReadInt32();
		temp.Position = (long)dataStart;
		bytes = new byte[fileSize - dataStart];
		stride = bytes.Length / bmp.Height;

		// BMP stores rows bottom-up, so writing the last file row first leaves row 0 of bytes as
		// the top image row.
		for (var i = bmp.Height - 1; i != -1; i--)
		{
			temp.Read(bytes, i * stride, stride);
		}
		temp.Close();
		temp = null;
	}

	private void PopulateNonIndexedImage()
	{
		int length = sourceBitmap.Width * sourceBitmap.Height * 3;
		rawPixels = new byte[length];
		int alphaLength = HasAlphaChannel() ? sourceBitmap.Width * sourceBitmap.Height : 0;
		convertedPixels = new byte[alphaLength];
		palette = new Color[0];

		byte[] rgb = new byte[0];
		int stride = 0;
		ExtractBmpData(sourceBitmap, out rgb, out stride);
		int nPix = stride < 0 ? rawPixels.Length - sourceBitmap.Width * 3 : 0;
		int nAlpha = stride < 0 ? convertedPixels.Length - sourceBitmap.Width : 0;
		int nCurByte = 0;
		for (int i = 0; i < sourceBitmap.Height; i++)
		{
			for (int j = 0; j < sourceBitmap.Width; j++)
			{
				// BMP stores pixels as B, G, R, so the bytes are written in reverse to give R, G,
				// B.
				rawPixels[nPix + 2] = rgb[nCurByte++];
				rawPixels[nPix + 1] = rgb[nCurByte++];
				rawPixels[nPix] = rgb[nCurByte++];
				nPix += 3;

				if (sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// The fourth byte of 32bpp RGB carries no alpha and is skipped.
					nCurByte++;
				}
				else if (HasAlphaChannel())
				{
					byte alpha = rgb[nCurByte++];
					if (alpha < 255)
						hasAlpha = true;
					convertedPixels[nAlpha++] = alpha;
				}
			}
			if (stride < 0)
				nCurByte -= sourceBitmap.Width * 3 * 2;
		}
	}

	private void PopulateIndexedImage()
	{
		int nPixelFormatSize = GetBitsPerPixel();
		// Packed row length in bytes, e.g. width 10 at 4 bits gives ceil(40 / 8) = 5.
		int nPitch = (int)Math.Ceiling((float)sourceBitmap.Width * nPixelFormatSize / 8.0f);
		rawPixels = new byte[nPitch * sourceBitmap.Height];
		int alphaLength = HasAlphaChannel() ? sourceBitmap.Width * sourceBitmap.Height : 0;
		convertedPixels = new byte[alphaLength];
		palette = sourceBitmap.Palette.Entries;

		int nCurByte = 0;
		int nPix = 0;
		byte[] rawIndexedImage;
		int nPitch32Bit;
		ExtractBmpData(sourceBitmap, out rawIndexedImage, out nPitch32Bit);
		// Row padding dropped after each row: for width 10 at 4 bits the BMP row is 8 bytes, so
		// skip is 3.
		int skip = nPitch32Bit - nPitch;

		if (!HasAlphaChannel())
		{
			for (int i = 0; i < sourceBitmap.Height; i++)
			{
				for (int j = 0; j < nPitch; j++)
				{
					rawPixels[nCurByte++] = rawIndexedImage[nPix++];
				}
				nPix += skip;
			}
			return;
		}

		int nAlpha = 0;
		// Selects one index from a packed byte, e.g. 15 for 4-bit pixels.
		int mask = (1 << GetBitsPerPixel()) - 1;
		for (int i = 0; i < sourceBitmap.Height; i++)
		{
			for (int j = 0; j < nPitch; j++)
			{
				rawPixels[nCurByte] = rawIndexedImage[nPix++];
				for (int shift = 8 - GetBitsPerPixel(); shift > 0; shift -= GetBitsPerPixel())
				{
					Color curColor = palette[(rawPixels[nCurByte] >> shift) & mask];
					convertedPixels[nAlpha++] = curColor.A;
					if (curColor.A < 255)
						hasAlpha = true;
				}
				nCurByte++;
			}
			nPix += skip;
		}
	}

	internal override Image GetImage()
	{
		return sourceBitmap;
	}

	internal override int GetWidth()
	{
		return sourceBitmap.Width;
	}

	internal override int GetHeight()
	{
		return sourceBitmap.Height;
	}

	/// <summary>
	/// Gives bits per channel for direct-colour formats and bits per index for indexed ones, e.g. 8
	/// for 24bpp RGB and 4 for 4bpp indexed; any other format throws.
	/// </summary>
	internal override int GetBitsPerPixel()
	{

		switch(pixelFormat)
		{
			case PixelFormat.Format8bppIndexed:
				return 8;
			case PixelFormat.Format1bppIndexed:
				return 1;
			case PixelFormat.Format32bppRgb:
				return 8;
			case PixelFormat.Format24bppRgb:
				return 8;
			case PixelFormat.Format32bppArgb:
				return 8;
			case PixelFormat.Format64bppArgb:
				return 16;
			case PixelFormat.Format32bppPArgb:
				return 8;
			case PixelFormat.Format64bppPArgb:
				return 16;
			case PixelFormat.Format48bppRgb:
				return 16;
			case PixelFormat.Format4bppIndexed:
				return 4;
			default:
				string msg = "Unknown pixel format " + pixelFormat;
				throw new Exception(msg);
		}
	}

	internal override ActionKind GetCompressionInfo()
	{
		if (!IsIndexed())
			return ActionKind.PreviousPage();
		return ActionKind.LastPage();
	}

	internal override bool HasAlpha()
	{
		return hasAlpha;
	}

	internal override bool IsInlineCandidate()
	{
		// Example: a 32 by 32 bitmap at 32 bits is exactly 4096 bytes, so it is not a candidate.
		if (GetRawByteCount() < 4096)
			return !hasAlpha;
		return false;
	}

	internal bool HasAlphaChannel()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
			return true;
		if (!IsIndexed())
			return false;
		// Bit 1 of the GDI+ palette flags marks a palette whose entries carry alpha.
		return (sourceBitmap.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return ((pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed);
	}

	internal int GetRawByteCount()
	{
		// Uses the full pixel format size rather than GetBitsPerPixel, e.g. 10 by 10 at 24 bits
		// gives 300 bytes.
		return sourceBitmap.Width * sourceBitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}

}
