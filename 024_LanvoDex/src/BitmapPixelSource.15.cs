/*
 * Turns a GDI+ bitmap into separate colour, alpha and palette buffers that the base image source
 * exposes. The constructor first redraws any format other than 24bpp RGB, 32bpp RGB or 32bpp ARGB
 * onto a new bitmap, then reads the pixels by saving the bitmap as BMP and copying its pixel area.
 * Direct formats yield RGB triples plus an optional alpha byte per pixel, while indexed formats
 * keep packed palette indices and take alpha from palette entries. Both paths set alphaDetected,
 * which HasTransparency and IsOpaqueSmall report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPixelSource : ImageSourceBase
{
	private Bitmap sourceBitmap;
	private PixelFormat pixelFormat;
	private bool alphaDetected;

	private BitmapPixelSource()
	{
	}

	internal BitmapPixelSource(Bitmap bitmap)
	{
		sourceBitmap = bitmap;
		// Must run before ExtractPixels, because it sets pixelFormat, which NeedsAlphaMask and
		// IsIndexedFormat read.
		ConvertPixelFormat();
		ExtractPixels();
	}

	private void ConvertPixelFormat()
	{
		PixelFormat format = sourceBitmap.PixelFormat;
		// Every other format, indexed ones included, is redrawn onto a bitmap from BitmapFactory,
		// whose format then decides the path taken.
		if (format != PixelFormat.Format32bppArgb
			&& format != PixelFormat.Format24bppRgb
			&& format != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.CreateBitmap(sourceBitmap.Width, sourceBitmap.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(sourceBitmap, 0, 0);
				sourceBitmap = converted;
			}
		}
		pixelFormat = sourceBitmap.PixelFormat;
	}

	private void ExtractPixels()
	{
		if (!IsIndexedFormat())
		{
			ExtractDirectPixels();
			return;
		}
		ExtractIndexedPixels();
	}

	internal static void ReadRawPixels(Bitmap bitmap, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		// Skips the two-byte BMP signature; the next Int32 is the total file size.
		binaryReader.ReadBytes(2);
		int fileSize = binaryReader.ReadInt32();
		// Skips the four reserved bytes; the next Int32 is the offset of the pixel data.
		binaryReader.ReadBytes(4);
		int dataOffset = binaryReader.ReadInt32();
		// These reads step over the 40-byte BITMAPINFOHEADER, whose fields are not used.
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
		// Stride includes row padding, e.g. a 3-pixel 24bpp row holds 9 bytes padded to 12.
		stride = data.Length / bitmap.Height;
		// BMP stores rows bottom-up, so the first stored row lands at the last row index, giving
		// top-down order in data.
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(data, row * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void ExtractDirectPixels()
	{
		int width = sourceBitmap.Width;
		int height = sourceBitmap.Height;
		pixelData = new byte[width * height * 3];
		// Without an alpha mask the alpha buffer has length zero.
		int alphaSize = NeedsAlphaMask() ? width * height : 0;
		alphaData = new byte[alphaSize];
		palette = new Color[0];
		byte[] rawData;
		int stride;
		ReadRawPixels(sourceBitmap, out rawData, out stride);
		int colorIndex = stride < 0 ? pixelData.Length - width * 3 : 0;
		int alphaIndex = stride < 0 ? alphaData.Length - width : 0;
		int sourceIndex = 0;
		for (int row = 0; row < sourceBitmap.Height; row++)
		{
			for (int column = 0; column < sourceBitmap.Width; column++)
			{
				// BMP pixel bytes come in blue, green, red order; they are stored here as red,
				// green, blue.
				pixelData[colorIndex + 2] = rawData[sourceIndex++];
				pixelData[colorIndex + 1] = rawData[sourceIndex++];
				pixelData[colorIndex] = rawData[sourceIndex++];
				colorIndex += 3;
				// The fourth byte of 32bppRgb carries no alpha and is skipped.
				if (sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (NeedsAlphaMask())
				{
					byte alpha = rawData[sourceIndex++];
					if (alpha < 255)
					{
						alphaDetected = true;
					}
					alphaData[alphaIndex++] = alpha;
				}
			}
			if (stride >= 0)
			{
				// Jumps past row padding to the start of the next row, e.g. from byte 9 to byte
				// 12.
				sourceIndex = (row + 1) * stride;
			}
			else
			{
				sourceIndex -= sourceBitmap.Width * 3 * 2;
			}
		}
	}

	private void ExtractIndexedPixels()
	{
		int bitsPerComponent = GetBitsPerComponent();
		// Packed row length in bytes, rounded up, e.g. 10 pixels at 1 bit give 2 bytes.
		int rowSize = (int)Math.Ceiling(sourceBitmap.Width * (float)bitsPerComponent / 8f);
		pixelData = new byte[rowSize * sourceBitmap.Height];
		bool withAlpha = NeedsAlphaMask();
		int alphaSize = withAlpha ? sourceBitmap.Width * sourceBitmap.Height : 0;
		alphaData = new byte[alphaSize];
		palette = sourceBitmap.Palette.Entries;
		int targetIndex = 0;
		int sourceIndex = 0;
		byte[] rawData;
		int stride;
		ReadRawPixels(sourceBitmap, out rawData, out stride);
		// Bytes of BMP row padding beyond the packed indices, skipped after each row.
		int padding = stride - rowSize;
		if (withAlpha)
		{
			int alphaIndex = 0;
			// Keeps the low bitsPerComponent bits of a shifted byte, e.g. 15 for 4-bit indices.
			int mask = (1 << bitsPerComponent) - 1;
			for (int row = 0; row < sourceBitmap.Height; row++)
			{
				for (int column = 0; column < rowSize; column++)
				{
					pixelData[targetIndex] = rawData[sourceIndex++];
					for (int shift = 8 - bitsPerComponent; shift > 0; shift -= bitsPerComponent)
					{
						// Each index's alpha is the A channel of its palette colour.
						Color entry = palette[pixelData[targetIndex] >> shift & mask];
						alphaData[alphaIndex++] = entry.A;
						if (entry.A < 255)
						{
							alphaDetected = true;
						}
					}
					targetIndex++;
				}
				sourceIndex += padding;
			}
			return;
		}
		for (int row = 0; row < sourceBitmap.Height; row++)
		{
			for (int column = 0; column < rowSize; column++)
			{
				pixelData[targetIndex++] = rawData[sourceIndex++];
			}
			sourceIndex += padding;
		}
	}

	internal override Image GetSourceImage()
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

	internal override int GetBitsPerComponent()
	{
		// Unlisted formats throw.
		switch (pixelFormat)
		{
			case PixelFormat.Format1bppIndexed:
				return 1;
			case PixelFormat.Format4bppIndexed:
				return 4;
			case PixelFormat.Format8bppIndexed:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
				return 8;
			case PixelFormat.Format48bppRgb:
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return 16;
			default:
				throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
	}

	internal override ImageEncoding GetEncoding()
	{
		if (!IsIndexedFormat())
		{
			return ImageEncoding.CreateRgb();
		}
		return ImageEncoding.CreateIndexed();
	}

	internal override bool HasTransparency()
	{
		return alphaDetected;
	}

	internal override bool IsOpaqueSmall()
	{
		// At 4096 bytes or more the image never counts as small and opaque, e.g. 32×32 at 32 bits
		// is exactly 4096.
		if (GetDataSize() >= 4096)
		{
			return false;
		}
		return !alphaDetected;
	}

	internal bool NeedsAlphaMask()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
		{
			return true;
		}
		if (!IsIndexedFormat())
		{
			return false;
		}
		// In GDI+, bit 1 of the palette flags marks a palette whose entries carry alpha.
		return (sourceBitmap.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexedFormat()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetDataSize()
	{
		// E.g. 100×50 at 24 bits gives 15000 bytes.
		return sourceBitmap.Width * sourceBitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
