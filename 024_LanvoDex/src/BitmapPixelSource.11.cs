/*
 * Wraps a GDI+ bitmap as an image source and, at construction, copies its pixels into plain
 * arrays. NormalizePixelFormat runs first: any bitmap not in 24bpp RGB, 32bpp RGB or 32bpp ARGB is
 * redrawn onto a new bitmap, and the final format is cached in tym. ReadPixelData then branches on
 * that cached format. Both paths pull the rows through ReadBitmapRows, which saves the image as
 * BMP and reads the pixel block back in top-down order. Colour bytes go to kot, per-pixel alpha to
 * kou, the palette to kov, and tyn records whether any alpha is below 255.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapPixelSource : ImageSourceBase
{
	private BitmapPixelSource()
	{
	}

	internal BitmapPixelSource(Bitmap bitmap)
	{
		tyl = bitmap;
		// Must run before ReadPixelData, because the readers depend on the replaced bitmap and on
		// tym.
		NormalizePixelFormat();
		ReadPixelData();
	}

	private void NormalizePixelFormat()
	{
		Bitmap bitmap = null;
		if (tyl.PixelFormat != PixelFormat.Format32bppArgb && tyl.PixelFormat != PixelFormat.Format24bppRgb && tyl.PixelFormat != PixelFormat.Format32bppRgb)
		{
			// The original bitmap is drawn onto the new one at the origin, so the pixel content is
			// kept and only the storage format changes.
			bitmap = ImageFactory.ids(tyl.Width, tyl.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(tyl, 0, 0);
				tyl = bitmap;
			}
		}
		tym = tyl.PixelFormat;
	}

	private void ReadPixelData()
	{
		if (!IsIndexed())
		{
			ReadRgbData();
		}
		else
		{
			ReadIndexedData();
		}
	}

	/// <summary>
	/// Reads the BMP file header: the file size at offset 2 and the pixel-data offset at offset 10.
	/// The info-header fields that follow are read and discarded. Data length is file size minus
	/// pixel offset, and stride is that length split evenly over the rows, padding included.
	/// </summary>
	internal static void ReadBitmapRows(Bitmap bitmap, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		int num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int num2 = binaryReader.ReadInt32();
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
		memoryStream.Position = num2;
		data = new byte[num - num2];
		stride = data.Length / bitmap.Height;
		// BMP stores rows bottom-up, so the first row read lands in the last slot and the array
		// ends up top-down.
		for (int num3 = bitmap.Height - 1; num3 >= 0; num3--)
		{
			memoryStream.Read(data, num3 * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	/// <summary>
	/// Rewrites BMP's B,G,R byte order as R,G,B triplets in kot. The fourth byte is skipped for
	/// 32bpp RGB and kept as alpha for ARGB. Each row restarts at rowStart + stride so padding is
	/// skipped. For example, a 5-pixel 24bpp row holds 15 bytes inside a 16-byte stride.
	/// </summary>
	private void ReadRgbData()
	{
		int num = tyl.Width * tyl.Height * 3;
		kot = new byte[num];
		int alphaLength = HasAlpha() ? tyl.Width * tyl.Height : 0;
		kou = new byte[alphaLength];
		kov = new Color[0];
		byte[] data = new byte[0];
		int stride = 0;
		ReadBitmapRows(tyl, out data, out stride);
		int colorIndex = (stride < 0) ? (kot.Length - tyl.Width * 3) : 0;
		int alphaIndex = (stride < 0) ? (kou.Length - tyl.Width) : 0;
		int dataIndex = 0;
		for (int row = 0; row < tyl.Height; row++)
		{
			int rowStart = dataIndex;
			for (int column = 0; column < tyl.Width; column++)
			{
				kot[colorIndex + 2] = data[dataIndex++];
				kot[colorIndex + 1] = data[dataIndex++];
				kot[colorIndex] = data[dataIndex++];
				colorIndex += 3;
				if (tyl.PixelFormat == PixelFormat.Format32bppRgb)
				{
					dataIndex++;
				}
				else if (HasAlpha())
				{
					byte alpha = data[dataIndex++];
					if (alpha < 255)
					{
						tyn = true;
					}
					kou[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				dataIndex -= tyl.Width * 3 * 2;
			}
			else
			{
				dataIndex = rowStart + stride;
			}
		}
	}

	private void ReadIndexedData()
	{
		// Packed bytes per row, rounded up. For example, 10 pixels at 4 bits is 5 bytes.
		int num = (int)Math.Ceiling((float)tyl.Width * (float)__n4e07408562bedb8b60ce05c1() / 8f);
		int num2 = num * tyl.Height;
		kot = new byte[num2];
		int alphaLength = HasAlpha() ? tyl.Width * tyl.Height : 0;
		kou = new byte[alphaLength];
		kov = tyl.Palette.Entries;
		int num3 = 0;
		int num4 = 0;
		byte[] data;
		int stride;
		ReadBitmapRows(tyl, out data, out stride);
		int padding = stride - num;
		if (HasAlpha())
		{
			int alphaIndex = 0;
			// Isolates one palette index inside a packed byte. At 4 bits per pixel the mask is 15.
			int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
			for (int row = 0; row < tyl.Height; row++)
			{
				for (int column = 0; column < num; column++)
				{
					kot[num3] = data[num4++];
					for (int shift = 8 - __n4e07408562bedb8b60ce05c1(); shift > 0; shift -= __n4e07408562bedb8b60ce05c1())
					{
						// Alpha for indexed images comes from the palette entry of each packed
						// index, not from the pixel bytes.
						Color color = kov[(kot[num3] >> shift) & mask];
						kou[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							tyn = true;
						}
					}
					num3++;
				}
				num4 += padding;
			}
		}
		else
		{
			for (int row = 0; row < tyl.Height; row++)
			{
				for (int column = 0; column < num; column++)
				{
					kot[num3++] = data[num4++];
				}
				num4 += padding;
			}
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Image GetImage()
	{
		return tyl;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetWidth()
	{
		return tyl.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetHeight()
	{
		return tyl.Height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		switch (tym)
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
			throw new Exception(PdfNamedAction.b("XEZICRQbDBoKLxcBExQdBR40DgURFwkfIAADFwANDSgpHgoIBycJKAsdMFUeGBocKwwDFxcuDhMaFQUK", 12));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override PixelEncoding __nef2d127de37b942baad06145()
	{
		if (!IsIndexed())
		{
			return PixelEncoding.xra();
		}
		return PixelEncoding.xrc();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsTransparent()
	{
		return tyn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsWithinSizeLimit()
	{
		// True only for images under 4096 raw bytes that have no partially transparent pixel.
		if (GetRawByteCount() < 4096)
		{
			return !tyn;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasAlpha()
	{
		if (Image.IsAlphaPixelFormat(tym))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// Bit 1 of the palette flags is the GDI+ has-alpha flag.
		return (tyl.Palette.Flags & 1) == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsIndexed()
	{
		return (tym & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetRawByteCount()
	{
		// For example, 32×32 pixels at 24 bits is 3072 bytes.
		return tyl.Width * tyl.Height * Image.GetPixelFormatSize(tym) / 8;
	}
}
