/*
 * Converts a GDI+ bitmap into raw sample arrays for the image source base. The constructor first
 * redraws any bitmap that is not 24bpp RGB, 32bpp RGB or 32bpp ARGB onto a new bitmap of the same
 * size, then decodes it. Both decode paths get pixel rows by saving the bitmap as a BMP in memory.
 * Colour bytes go to kph, alpha bytes to kpi and palette entries to kpj, and the transparency flag
 * is raised during decoding.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class ImageDecoder : ImageSourceBase
{
	private Bitmap bitmap;
	private PixelFormat pixelFormat;
	/// <summary>
	/// Set during decoding when any alpha value read is below 255; it is never cleared.
	/// </summary>
	private bool transparent;

	private ImageDecoder()
	{
	}

	internal ImageDecoder(Bitmap source)
	{
		bitmap = source;
		// This must run before Decode, because pixelFormat, which every format check reads, is set
		// only here.
		NormalizeFormat();
		Decode();
	}

	private void NormalizeFormat()
	{
		// Any other format, including indexed ones, is drawn onto a new bitmap that replaces the
		// reference, and pixelFormat then records that bitmap's format.
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
			&& bitmap.PixelFormat != PixelFormat.Format24bppRgb
			&& bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.iek(bitmap.Width, bitmap.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(bitmap, 0, 0);
				bitmap = converted;
			}
		}
		pixelFormat = bitmap.PixelFormat;
	}

	private void Decode()
	{
		if (!IsIndexed())
		{
			DecodeRgb();
			return;
		}
		DecodeIndexed();
	}

	internal static void ExtractPixelRows(Bitmap source, out byte[] data, out int stride)
	{
		MemoryStream stream = new MemoryStream();
		source.Save(stream, ImageFormat.Bmp);
		stream.Position = 0L;
		BinaryReader reader = new BinaryReader(stream);
		// BMP file header: skip the 2-byte signature, read the file size, skip 4 reserved bytes
		// and read the pixel data offset; the reads that follow skip the 40-byte info header.
		reader.ReadBytes(2);
		int fileSize = reader.ReadInt32();
		reader.ReadBytes(4);
		int dataOffset = reader.ReadInt32();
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
		stream.Position = dataOffset;
		data = new byte[fileSize - dataOffset];
		// Stride is the padded row length, for example 12 bytes for a 3-pixel 24bpp row of 9
		// bytes, when the pixel data fills the rest of the file.
		stride = data.Length / source.Height;
		// BMP rows are stored bottom-up, so filling from the last row backwards puts the top row
		// at offset 0.
		for (int row = source.Height - 1; row >= 0; row--)
		{
			stream.Read(data, row * stride, stride);
		}
		stream.Close();
		stream = null;
	}

	private void DecodeRgb()
	{
		kph = new byte[bitmap.Width * bitmap.Height * 3];
		kpi = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
		kpj = new Color[0];
		byte[] data;
		int stride;
		ExtractPixelRows(bitmap, out data, out stride);
		int target = stride < 0 ? kph.Length - bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? kpi.Length - bitmap.Width : 0;
		int source = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int x = 0; x < bitmap.Width; x++)
			{
				// BMP pixels are in B, G, R order and are written back as R, G, B.
				kph[target + 2] = data[source++];
				kph[target + 1] = data[source++];
				kph[target] = data[source++];
				target += 3;
				// The fourth byte of 32bpp RGB is skipped; for alpha formats it is the alpha
				// value.
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					source++;
				}
				else if (HasAlpha())
				{
					byte alpha = data[source++];
					if (alpha < 255)
					{
						transparent = true;
					}
					kpi[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				source -= bitmap.Width * 3 * 2;
			}
			else
			{
				// Jumping to the next row start skips the row padding bytes.
				source = (row + 1) * stride;
			}
		}
	}

	private void DecodeIndexed()
	{
		// Packed bytes per row: 10 pixels at 4 bits give 5 bytes, and at 1 bit give ceil(1.25) = 2
		// bytes.
		int rowBytes = (int)Math.Ceiling((float)bitmap.Width * (float)GetBitsPerComponent() / 8f);
		kph = new byte[rowBytes * bitmap.Height];
		kpi = new byte[HasAlpha() ? bitmap.Width * bitmap.Height : 0];
		kpj = bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] data;
		int stride;
		ExtractPixelRows(bitmap, out data, out stride);
		// This is the number of padding bytes skipped after each row's packed data.
		int padding = stride - rowBytes;
		if (HasAlpha())
		{
			int alphaIndex = 0;
			// The mask keeps one index, for example 15 for 4 bits, and each extracted index
			// selects the palette entry whose alpha is copied into kpi.
			int mask = (1 << GetBitsPerComponent()) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				for (int column = 0; column < rowBytes; column++)
				{
					kph[target] = data[source++];
					for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
					{
						int index = (kph[target] >> shift) & mask;
						Color color = kpj[index];
						kpi[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							transparent = true;
						}
					}
					target++;
				}
				source += padding;
			}
			return;
		}
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < rowBytes; column++)
			{
				kph[target++] = data[source++];
			}
			source += padding;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Image GetImage()
	{
		return bitmap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetWidth()
	{
		return bitmap.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetHeight()
	{
		return bitmap.Height;
	}

	/// <summary>
	/// Bits per sample for the recorded format; any format not listed throws.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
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

	[System.Runtime.CompilerServices.SpecialName]
	internal override ColorSpace GetColorSpace()
	{
		if (!IsIndexed())
		{
			return ColorSpace.xxd();
		}
		return ColorSpace.xxf();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsTransparent()
	{
		return transparent;
	}

	/// <summary>
	/// Caching happens only when the image is under 4096 bytes and not transparent: 32x32 at 24bpp
	/// is 3072 bytes and can be cached, while 64x64 is 12288 bytes and cannot.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool ShouldCache()
	{
		if (ComputeByteSize() >= 4096)
		{
			return false;
		}
		return !transparent;
	}

	/// <summary>
	/// True for alpha pixel formats, or for indexed formats whose palette has bit 0 of Flags set,
	/// which GDI+ uses to mark a palette with alpha.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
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
		return (bitmap.Palette.Flags & 1) == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ComputeByteSize()
	{
		return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
