/*
 * Turns a GDI+ bitmap into separate byte buffers: RGB or palette-index bytes in knd, per-pixel
 * alpha in kne and palette colors in knf. The constructor first redraws any bitmap whose format is
 * not 32bpp ARGB, 24bpp RGB or 32bpp RGB onto a bitmap from BitmapFactory.ich. It then records the
 * resulting format and extracts the buffers. Extraction reads pixels back through an in-memory BMP
 * encoding. The overridden getters report size, bit depth, color space, transparency and whether
 * the result may be cached.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
#pragma warning disable 1591

internal class BitmapImageSource : ImageSourceBase
{
	private Bitmap digBitmap;

	/// <summary>
	/// Format after NormalizeFormat; the format queries below read this value, so it must be set
	/// before any of them run.
	/// </summary>
	private PixelFormat digBitmapFormat;

	/// <summary>
	/// Set during extraction when any pixel has alpha below 255; stays false when the format
	/// carries no alpha.
	/// </summary>
	private bool hasTransparency;

	private BitmapImageSource()
	{
	}

	internal BitmapImageSource(Bitmap pdfBitmap)
	{
		digBitmap = pdfBitmap;
		// Must run first, because it sets digBitmapFormat, which decides ExtractData's branch and
		// buffer sizes.
		NormalizeFormat();
		ExtractData();
	}

	private void NormalizeFormat()
	{
		if (digBitmap.PixelFormat != PixelFormat.Format32bppArgb
			&& digBitmap.PixelFormat != PixelFormat.Format24bppRgb
			&& digBitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.ich(digBitmap.Width, digBitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			try
			{
				// Drawing at the origin copies the pixels into the new bitmap, which then replaces
				// the field; the graphics object is disposed whether or not drawing succeeds.
				graphics.DrawImage(digBitmap, 0, 0);
				digBitmap = converted;
			}
			finally
			{
				if (graphics != null)
				{
					((IDisposable)graphics).Dispose();
				}
			}
		}
		digBitmapFormat = digBitmap.PixelFormat;
	}

	private void ExtractData()
	{
		if (!IsIndexedFormat())
		{
			ExtractRgbData();
			return;
		}
		ExtractIndexedData();
	}

	/// <summary>
	/// Saves the bitmap as BMP and copies its pixel rows into content, top row first; stride is the
	/// padded row length. BMP stores rows bottom-up, so filling row slots in descending order
	/// restores top-down order. Example: width 10 at 24 bits gives 30 bytes padded to 32, so stride
	/// is 32.
	/// </summary>
	internal static void ExtractRawRows(Bitmap bitmap, out byte[] content, out int stride)
	{
		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream, ImageFormat.Bmp);
		stream.Seek(0, SeekOrigin.Begin);
		BinaryReader binaryReader = new BinaryReader(stream);
		// Header walk: 2-byte signature, file size, 4 reserved bytes and pixel data offset, then
		// the eleven fields of the 40-byte info header are read and discarded.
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
		stream.Position = dataOffset;
		// Everything after the offset is pixel data, so dividing its length by the height gives
		// the per-row length including padding.
		content = new byte[fileSize - dataOffset];
		stride = content.Length / bitmap.Height;
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			stream.Read(content, row * stride, stride);
		}
		stream.Close();
		stream = null;
	}

	/// <summary>
	/// Fills knd with 3 bytes per pixel in R,G,B order and, for alpha formats, kne with one alpha
	/// byte per pixel. BMP pixels are stored as B,G,R(,A), so the first byte read goes to index+2.
	/// </summary>
	private void ExtractRgbData()
	{
		int size = digBitmap.Width * digBitmap.Height * 3;
		knd = new byte[size];
		int alphaSize = HasAlphaPixelFormat() ? digBitmap.Width * digBitmap.Height : 0;
		kne = new byte[alphaSize];
		knf = new Color[0];
		byte[] content = new byte[0];
		int stride = 0;
		ExtractRawRows(digBitmap, out content, out stride);
		int index = stride < 0 ? knd.Length - digBitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? kne.Length - digBitmap.Width : 0;
		int sourceIndex = 0;
		for (int row = 0; row < digBitmap.Height; row++)
		{
			int rowStart = sourceIndex;
			for (int i = 0; i < digBitmap.Width; i++)
			{
				knd[index + 2] = content[sourceIndex++];
				knd[index + 1] = content[sourceIndex++];
				knd[index] = content[sourceIndex++];
				index += 3;
				// 32bpp RGB carries an unused fourth byte, which is skipped.
				if (digBitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (HasAlphaPixelFormat())
				{
					byte alpha = content[sourceIndex++];
					if (alpha < 255)
					{
						hasTransparency = true;
					}
					kne[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				sourceIndex -= digBitmap.Width * 3 * 2;
			}
			else
			{
				// Jumping by stride from the row start skips the row padding.
				sourceIndex = rowStart + stride;
			}
		}
	}

	/// <summary>
	/// Copies palette indices row by row into knd without padding. When the palette has alpha, it
	/// also fills kne with one alpha per pixel, looked up through knf.
	/// </summary>
	private void ExtractIndexedData()
	{
		// Packed index bytes per row, e.g. width 10 at 4 bits gives ceil(40/8) = 5 bytes; with
		// stride 8 the padding is 3.
		int rowBytes = (int)Math.Ceiling((float)digBitmap.Width * (float)GetBitsPerComponent() / 8f);
		int size = rowBytes * digBitmap.Height;
		knd = new byte[size];
		int alphaSize = HasAlphaPixelFormat() ? digBitmap.Width * digBitmap.Height : 0;
		kne = new byte[alphaSize];
		knf = digBitmap.Palette.Entries;
		int index = 0;
		int sourceIndex = 0;
		byte[] data;
		int stride;
		ExtractRawRows(digBitmap, out data, out stride);
		int padding = stride - rowBytes;
		if (!HasAlphaPixelFormat())
		{
			for (int row = 0; row < digBitmap.Height; row++)
			{
				for (int i = 0; i < rowBytes; i++)
				{
					knd[index++] = data[sourceIndex++];
				}
				sourceIndex += padding;
			}
			return;
		}
		int bitsPerPixel = GetBitsPerComponent();
		int alphaIndex = 0;
		int mask = (1 << bitsPerPixel) - 1;
		for (int row = 0; row < digBitmap.Height; row++)
		{
			int column = 0;
			for (int i = 0; i < rowBytes; i++)
			{
				knd[index] = data[sourceIndex++];
				// Unpacks pixels from the high bits down. The column check stops at the row width,
				// so filler bits in the last byte are ignored; e.g. 1-bit width 10 reads 8 pixels
				// from the first byte and 2 from the second.
				for (int shift = 8 - bitsPerPixel; shift >= 0 && column < digBitmap.Width; shift -= bitsPerPixel)
				{
					int bit = knd[index] >> shift & mask;
					Color color = knf[bit];
					kne[alphaIndex++] = color.A;
					if (color.A < 255)
					{
						hasTransparency = true;
					}
					column++;
				}
				index++;
			}
			sourceIndex += padding;
		}
	}

	[SpecialName]
	internal override Image GetImage()
	{
		return digBitmap;
	}

	[SpecialName]
	internal override int GetWidth()
	{
		return digBitmap.Width;
	}

	[SpecialName]
	internal override int GetHeight()
	{
		return digBitmap.Height;
	}

	/// <summary>
	/// Indexed formats report the index width; formats not listed, such as the 16-bit ones, throw.
	/// </summary>
	[SpecialName]
	internal override int GetBitsPerComponent()
	{
		switch (digBitmapFormat)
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
		}
		throw new Exception(PdfNamedAction.b("䟭၏ﺱﶳ퀵툷ᶹ䜻殽괿婁", 5));
	}

	[SpecialName]
	internal override ColorSpace GetColorSpace()
	{
		if (!IsIndexedFormat())
		{
			return ColorSpace.xod();
		}
		return ColorSpace.xof();
	}

	[SpecialName]
	internal override bool HasAlpha()
	{
		return hasTransparency;
	}

	/// <summary>
	/// Only images under 4096 bytes with no transparent pixel qualify, e.g. 32x32 at 24 bits is
	/// 3072 bytes.
	/// </summary>
	[SpecialName]
	internal override bool IsCacheable()
	{
		if (GetDataSize() < 4096)
		{
			return !hasTransparency;
		}
		return false;
	}

	[SpecialName]
	internal bool HasAlphaPixelFormat()
	{
		if (Image.IsAlphaPixelFormat(digBitmapFormat))
		{
			return true;
		}
		if (!IsIndexedFormat())
		{
			return false;
		}
		// Palette flag bit 1 marks palette colors that carry alpha information.
		return (digBitmap.Palette.Flags & 1) == 1;
	}

	[SpecialName]
	internal bool IsIndexedFormat()
	{
		return (digBitmapFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	[SpecialName]
	internal int GetDataSize()
	{
		// Unpadded size in bytes from the bit depth, e.g. 10x10 at 4 bits gives 50.
		return digBitmap.Width * digBitmap.Height * Image.GetPixelFormatSize(digBitmapFormat) / 8;
	}
}
