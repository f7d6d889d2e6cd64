/*
 * Wraps a GDI+ bitmap and unpacks its pixels into the inherited imageData, alphaData and palette
 * arrays. The constructor first redraws any bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp RGB
 * into a new bitmap, then decodes either RGB triples with an optional separate alpha plane or
 * packed palette indices. Pixel rows come from saving the bitmap as BMP in memory and reading its
 * pixel area. The translucent flag, set while decoding whenever an alpha below 255 is seen, drives
 * IsDecoded and NeedsPixelCopy.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

internal class PageCache : ImageData2 {
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	private bool translucent;

	private PageCache()
	{
	}

	internal PageCache(Bitmap A_0)
	{
		bitmap = A_0;
		// NormalizeFormat must run first because Decode and every format query read the
		// pixelFormat field it sets.
		NormalizeFormat();
		Decode();
	}

	private void NormalizeFormat()
	{
		PixelFormat format = bitmap.PixelFormat;
		if (format != PixelFormat.Format32bppArgb && format != PixelFormat.Format24bppRgb && format != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = ImageFileHelper.CreateBitmap(bitmap.Width, bitmap.Height);
			using (Graphics g = Graphics.FromImage(converted))
			{
				g.DrawImage(bitmap, 0, 0);
				bitmap = converted;
			}
		}
		pixelFormat = bitmap.PixelFormat;
	}

	private void Decode()
	{
		if (!IsIndexed())
		{
			ReadRgbPixels();
			return;
		}
		ReadIndexedPixels();
	}

	/// <summary>
	/// BMP stores rows bottom-up, so the loop fills the last row slot first and the output ends up
	/// top-down. The stride is total pixel bytes divided by height, so it includes the padding of
	/// each row to four bytes: width 3 at 24bpp gives 9 bytes padded to 12, so height 2 yields 24
	/// bytes and stride 12.
	/// </summary>
	internal static void ExtractBmpRows(Bitmap A_0, out byte[] A_1, out int A_2)
	{
		MemoryStream memoryStream = new MemoryStream();
		A_0.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader reader = new BinaryReader(memoryStream);
		// Skips the two-byte signature, reads the file size, skips the four reserved bytes and
		// reads the pixel data offset.
		reader.ReadBytes(2);
		int fileSize = reader.ReadInt32();
		reader.ReadBytes(4);
		int dataOffset = reader.ReadInt32();
		// Reads past the 40-byte info header; the values are discarded because the stream is
		// repositioned to the data offset.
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
		memoryStream.Position = dataOffset;
		// Assumes the pixel data runs to the end of the file.
		A_1 = new byte[fileSize - dataOffset];
		A_2 = A_1.Length / A_0.Height;
		for (int row = A_0.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(A_1, row * A_2, A_2);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void ReadRgbPixels()
	{
		imageData = new byte[bitmap.Width * bitmap.Height * 3];
		int alphaLength = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
		alphaData = new byte[alphaLength];
		palette = new Color[0];
		byte[] rows;
		int stride;
		ExtractBmpRows(bitmap, out rows, out stride);
		int rgbIndex = stride < 0 ? imageData.Length - bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? alphaData.Length - bitmap.Width : 0;
		int rowIndex = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			int rowStart = rowIndex;
			for (int column = 0; column < bitmap.Width; column++)
			{
				// BMP stores each pixel as blue, green, red, so the bytes are written back in
				// reverse to give RGB order.
				imageData[rgbIndex + 2] = rows[rowIndex++];
				imageData[rgbIndex + 1] = rows[rowIndex++];
				imageData[rgbIndex] = rows[rowIndex++];
				rgbIndex += 3;
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// The fourth byte of a 32bpp RGB pixel carries no alpha and is skipped.
					rowIndex++;
				}
				else if (HasTransparency())
				{
					byte alpha = rows[rowIndex++];
					if (alpha < 255)
					{
						translucent = true;
					}
					alphaData[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				rowIndex -= bitmap.Width * 3 * 2;
			}
			else
			{
				// Jumping from the row start by the stride skips the row padding.
				rowIndex = rowStart + stride;
			}
		}
	}

	private void ReadIndexedPixels()
	{
		// Packed bytes per row, rounded up: width 10 at 4 bits gives ceil(40 / 8) = 5 bytes.
		int rowLength = (int)Math.Ceiling((float)bitmap.Width * (float)BitsPerComponent() / 8f);
		imageData = new byte[rowLength * bitmap.Height];
		int alphaLength = HasTransparency() ? bitmap.Width * bitmap.Height : 0;
		alphaData = new byte[alphaLength];
		palette = bitmap.Palette.Entries;
		int dataIndex = 0;
		int rowIndex = 0;
		byte[] rows;
		int stride;
		ExtractBmpRows(bitmap, out rows, out stride);
		int padding = stride - rowLength;
		if (HasTransparency())
		{
			int alphaIndex = 0;
			// Selects one index field, such as 15 for 4-bit indices.
			int mask = (1 << BitsPerComponent()) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				for (int column = 0; column < rowLength; column++)
				{
					imageData[dataIndex] = rows[rowIndex++];
					for (int shift = 8 - BitsPerComponent(); shift > 0; shift -= BitsPerComponent())
					{
						// For each shift the loop visits, the index is masked out and that palette
						// entry's alpha is recorded.
						int paletteIndex = imageData[dataIndex] >> shift & mask;
						Color color = palette[paletteIndex];
						alphaData[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							translucent = true;
						}
					}
					dataIndex++;
				}
				rowIndex += padding;
			}
			return;
		}
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < rowLength; column++)
			{
				imageData[dataIndex++] = rows[rowIndex++];
			}
			rowIndex += padding;
		}
	}

	[SpecialName]
	internal override Image SourceImage()
	{
		return bitmap;
	}

	[SpecialName]
	internal override int PixelWidth()
	{
		return bitmap.Width;
	}

	[SpecialName]
	internal override int PixelHeight()
	{
		return bitmap.Height;
	}

	[SpecialName]
	internal override int BitsPerComponent()
	{
		// Unrecognised formats throw rather than return a depth.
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
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
	}

	[SpecialName]
	internal override LabelPair2 ColorSpace()
	{
		if (IsIndexed())
		{
			return LabelPair2.Relaxed;
		}
		return LabelPair2.Extended;
	}

	[SpecialName]
	internal override bool IsDecoded()
	{
		return translucent;
	}

	[SpecialName]
	internal override bool NeedsPixelCopy()
	{
		// True only for images under 4096 bytes of pixel data with no translucency; a 30 by 30
		// 24bpp image holds 2700 bytes.
		if (DataLength() < 4096)
		{
			return !translucent;
		}
		return false;
	}

	[SpecialName]
	internal bool HasTransparency()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// Bit 1 of the palette flags is the GDI+ HasAlpha flag.
		return (bitmap.Palette.Flags & 1) == 1;
	}

	[SpecialName]
	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	[SpecialName]
	internal int DataLength()
	{
		// Size in bytes at the format's bit depth, without row padding: 10 by 10 at 32bpp gives
		// 400.
		return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
