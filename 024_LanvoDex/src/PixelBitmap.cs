/*
 * Wraps a GDI+ Bitmap and decodes its pixels into the inherited buffers hdh (colour or index
 * bytes), hdi (per-pixel alpha) and hdj (palette). Before loading, the constructor redraws any
 * bitmap not in 24bppRgb, 32bppRgb or 32bppArgb onto a bitmap from BitmapFactory.fpp, so every
 * later query sees the converted bitmap. Pixel bytes come from saving the bitmap as an in-memory
 * BMP. Loading also records whether any alpha value is below 255.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class PixelBitmap : PixelSourceBase
{
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	private bool hasTransparency;

	private PixelBitmap()
	{
	}

	internal PixelBitmap(Bitmap source)
	{
		bitmap = source;
		// Conversion must come first, because LoadPixels and HasAlpha branch on the format it
		// records.
		EnsureSupportedFormat();
		LoadPixels();
	}

	private void EnsureSupportedFormat()
	{
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
			&& bitmap.PixelFormat != PixelFormat.Format24bppRgb
			&& bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.fpp(bitmap.Width, bitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			graphics.DrawImage(bitmap, 0, 0);
			bitmap = converted;
		}
		pixelFormat = bitmap.PixelFormat;
	}

	private void LoadPixels()
	{
		if (!IsIndexed())
		{
			ReadDirectPixels();
		}
		else
		{
			ReadIndexedPixels();
		}
	}

	/// <summary>
	/// Reads the pixel-array offset from the BMP file header and skips the 40-byte info header. It
	/// then copies the pixel array with its rows reversed, since BMP stores rows bottom-up.
	/// Example: a row of 3 pixels at 24 bits is 9 bytes padded to 12, so two rows give a stride of
	/// 12.
	/// </summary>
	internal static void ReadBmpPixelData(Bitmap image, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		image.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		int fileSize = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int dataOffset = binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt16();
		binaryReader.ReadInt16();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		binaryReader.ReadInt32();
		memoryStream.Position = dataOffset;
		data = new byte[fileSize - dataOffset];
		stride = data.Length / image.Height;
		for (int row = image.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(data, row * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void ReadDirectPixels()
	{
		byte[] data;
		int stride;
		hdh = new byte[bitmap.Width * bitmap.Height * 3];
		hdi = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
		hdj = new Color[0];
		ReadBmpPixelData(bitmap, out data, out stride);
		int colorIndex = stride < 0 ? hdh.Length - bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? hdi.Length - bitmap.Width : 0;
		int source = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				// BMP stores each pixel as blue, green, red, so the bytes are written back to
				// front.
				hdh[colorIndex + 2] = data[source++];
				hdh[colorIndex + 1] = data[source++];
				hdh[colorIndex] = data[source++];
				colorIndex += 3;
				// The unused fourth byte of 32bppRgb is skipped; in alpha formats that byte is the
				// alpha value.
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					source++;
				}
				else if (HasAlpha())
				{
					byte alpha = data[source++];
					if (alpha < 255)
					{
						hasTransparency = true;
					}
					hdi[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				source -= bitmap.Width * 3 * 2;
			}
		}
	}

	private void ReadIndexedPixels()
	{
		int bitsPerComponent = GetBitsPerComponent();
		// Packed bytes per row, rounded up: 10 pixels at 1 bit need 2 bytes, and at 4 bits they
		// need 5 bytes.
		int rowLength = (int)Math.Ceiling((double)((float)bitmap.Width * (float)bitsPerComponent / 8f));
		hdh = new byte[rowLength * bitmap.Height];
		hdi = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
		hdj = bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] data;
		int stride;
		ReadBmpPixelData(bitmap, out data, out stride);
		int padding = stride - rowLength;
		if (HasAlpha())
		{
			int alphaIndex = 0;
			int mask = (1 << bitsPerComponent) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				int column = 0;
				for (int i = 0; i < rowLength; i++)
				{
					hdh[target] = data[source++];
					// Bits are unpacked high-order first: at 4 bits, 0x3A yields palette indices 3
					// and 10. The column check skips the trailing bits in a row's last byte.
					for (int shift = 8 - bitsPerComponent; shift >= 0 && column < bitmap.Width; shift -= bitsPerComponent)
					{
						Color color = hdj[hdh[target] >> shift & mask];
						hdi[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							hasTransparency = true;
						}
						column++;
					}
					target++;
				}
				source += padding;
			}
			return;
		}
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int i = 0; i < rowLength; i++)
			{
				hdh[target++] = data[source++];
			}
			source += padding;
		}
	}

	internal override Image GetImage()
	{
		return bitmap;
	}

	internal override int GetWidth()
	{
		return bitmap.Width;
	}

	internal override int GetHeight()
	{
		return bitmap.Height;
	}

	internal override int GetBitsPerComponent()
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
			return 1;
		case PixelFormat.Format4bppIndexed:
			return 4;
		case PixelFormat.Format8bppIndexed:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format32bppArgb:
			return 8;
		case PixelFormat.Format48bppRgb:
		case PixelFormat.Format64bppPArgb:
		case PixelFormat.Format64bppArgb:
			return 16;
		default:
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
	}

	internal override PixelFormatInfo GetPixelFormatInfo()
	{
		if (!IsIndexed())
		{
			return PixelFormatInfo.qdt();
		}
		return PixelFormatInfo.qdv();
	}

	internal override bool HasTransparency()
	{
		return hasTransparency;
	}

	internal override bool IsCacheable()
	{
		// Example: a 32x32 image at 24 bits is 3072 bytes and is cacheable if it is opaque; at 32
		// bits it is 4096 bytes and is not cacheable.
		return GetDataSize() < 4096 && !hasTransparency;
	}

	internal bool HasAlpha()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// An indexed image counts as having alpha when the lowest bit of its palette flags, the
		// HasAlpha flag, is set.
		return (bitmap.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetDataSize()
	{
		return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
