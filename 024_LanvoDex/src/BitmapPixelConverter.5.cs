/*
 * Turns a Bitmap into flat pixel buffers for later encoding: an RGB byte array (or packed palette
 * indices), an optional per-pixel alpha array and a palette. The constructor first redraws any
 * bitmap not already 24bpp RGB, 32bpp RGB or 32bpp ARGB onto a new bitmap and records the
 * resulting format. It then takes the indexed or the direct loader; both get raw rows from
 * ExtractPixelData, which saves the bitmap as BMP in memory. While loading, the class notes
 * whether any pixel has alpha below 255, which HasTransparency and IsSmallOpaque report.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class BitmapPixelConverter : PixelSourceBase
{
	private BitmapPixelConverter()
	{
	}

	internal BitmapPixelConverter(Bitmap bitmap)
	{
		sourceBitmap = bitmap;
		// The format must be settled first, because LoadPixels branches on sourcePixelFormat
		// through IsIndexed and HasAlphaChannel.
		NormalizePixelFormat();
		LoadPixels();
	}

	private void NormalizePixelFormat()
	{
		switch (sourceBitmap.PixelFormat)
		{
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
				break;
			default:
				{
					Bitmap bitmap = spr2952.iee(sourceBitmap.Width, sourceBitmap.Height);
					Graphics graphics = Graphics.FromImage(bitmap);
					try
					{
						graphics.DrawImage(sourceBitmap, 0, 0);
						// The format is read after the redraw, so later checks see the drawn
						// bitmap rather than the one passed in.
						sourceBitmap = bitmap;
					}
					finally
					{
						if (graphics != null)
						{
							((IDisposable)graphics).Dispose();
						}
					}
					break;
				}
		}
		sourcePixelFormat = sourceBitmap.PixelFormat;
	}

	private void LoadPixels()
	{
		if (IsIndexed())
		{
			LoadIndexedPixels();
		}
		else
		{
			LoadDirectPixels();
		}
	}

	/// <summary>
	/// Reads the BMP header's file size at offset 2 and its pixel data offset at offset 10; the
	/// pixel area is the bytes between them, and the stride is that length divided by the height.
	/// </summary>
	internal static void ExtractPixelData(Bitmap bitmap, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream);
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

		// BMP stores the bottom row first, so rows are written from the last slot back to slot 0,
		// leaving the top row at index 0.
		for (int i = bitmap.Height - 1; i >= 0; i--)
		{
			memoryStream.Read(data, i * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void LoadDirectPixels()
	{
		int num = sourceBitmap.Width * sourceBitmap.Height * 3;
		rgbBuffer = new byte[num];
		int num2 = 0;
		if (HasAlphaChannel())
		{
			num2 = sourceBitmap.Width * sourceBitmap.Height;
		}
		alphaBytes = new byte[num2];
		palette = new Color[0];
		// The output is 3 bytes per pixel, with one alpha byte per pixel only for alpha formats.
		ExtractPixelData(sourceBitmap, out var data, out var stride);

		int rgbIndex = (stride < 0) ? rgbBuffer.Length - sourceBitmap.Width * 3 : 0;
		int alphaIndex = (stride < 0) ? alphaBytes.Length - sourceBitmap.Width : 0;
		int dataIndex = 0;
		int bytesPerPixel = (sourceBitmap.PixelFormat == PixelFormat.Format24bppRgb) ? 3 : 4;

		for (int y = 0; y < sourceBitmap.Height; y++)
		{
			for (int x = 0; x < sourceBitmap.Width; x++)
			{
				// BMP pixels are in blue, green, red order, so the bytes are reversed into R, G,
				// B.
				rgbBuffer[rgbIndex + 2] = data[dataIndex++];
				rgbBuffer[rgbIndex + 1] = data[dataIndex++];
				rgbBuffer[rgbIndex] = data[dataIndex++];
				rgbIndex += 3;

				if (sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// For 32bpp RGB the fourth byte carries no alpha and is skipped.
					dataIndex++;
				}
				else if (HasAlphaChannel())
				{
					byte alpha = data[dataIndex++];
					if (alpha < 255)
					{
						hasTransparentPixels = true;
					}
					alphaBytes[alphaIndex++] = alpha;
				}
			}

			if (stride < 0)
			{
				dataIndex -= sourceBitmap.Width * 3 * 2;
			}
			else
			{
				// Skips the row padding; for example, width 3 at 24bpp uses 9 bytes, and with a
				// stride of 12 this skips 3.
				dataIndex += stride - sourceBitmap.Width * bytesPerPixel;
			}
		}
	}

	private void LoadIndexedPixels()
	{
		// Bytes per row of packed indices: width 5 at 4 bits gives ceil(20 / 8) = 3.
		int num = (int)Math.Ceiling(sourceBitmap.Width * __n4e07408562bedb8b60ce05c1() / 8f);
		int num2 = num * sourceBitmap.Height;
		rgbBuffer = new byte[num2];
		int num3 = 0;
		if (HasAlphaChannel())
		{
			num3 = sourceBitmap.Width * sourceBitmap.Height;
		}
		alphaBytes = new byte[num3];
		palette = sourceBitmap.Palette.Entries;
		int rgbIndex = 0;
		int dataIndex = 0;
		ExtractPixelData(sourceBitmap, out var data, out var stride);
		int padding = stride - num;

		if (!HasAlphaChannel())
		{
			for (int y = 0; y < sourceBitmap.Height; y++)
			{
				for (int j = 0; j < num; j++)
				{
					// Without alpha the packed index bytes are copied as they are, minus the row
					// padding.
					rgbBuffer[rgbIndex++] = data[dataIndex++];
				}
				dataIndex += padding;
			}
			return;
		}

		int alphaIndex = 0;
		int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
		for (int y = 0; y < sourceBitmap.Height; y++)
		{
			int x = 0;
			for (int j = 0; j < num; j++)
			{
				rgbBuffer[rgbIndex] = data[dataIndex++];
				// Indices are unpacked from the high bits down; at 4 bits the shifts are 4, then
				// 0. Stopping at the width keeps the unused bits in a row's last byte out of the
				// alpha array.
				for (int shift = 8 - __n4e07408562bedb8b60ce05c1(); shift >= 0 && x < sourceBitmap.Width; shift -= __n4e07408562bedb8b60ce05c1())
				{
					Color color = palette[(rgbBuffer[rgbIndex] >> shift) & mask];
					alphaBytes[alphaIndex++] = color.A;
					if (color.A < 255)
					{
						hasTransparentPixels = true;
					}
					x++;
				}
				rgbIndex++;
			}
			dataIndex += padding;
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
	/// Bits per palette index or per channel for the recorded format; any other format throws.
	/// </summary>
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		PixelFormat pixelFormat = sourcePixelFormat;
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
			case PixelFormat.Format64bppPArgb:
			case PixelFormat.Format64bppArgb:
				return 16;
			default:
				throw new Exception("");
		}
	}


	internal override ColorSpaceInfo __nef2d127de37b942baad06145()
	{
		if (!IsIndexed())
		{
			return ColorSpaceInfo.xrb();
		}
		return ColorSpaceInfo.xrd();
	}


	internal override bool HasTransparency()
	{
		return hasTransparentPixels;
	}


	internal override bool IsSmallOpaque()
	{
		// For example, 32 × 32 at 32bpp is 4096 bytes, so it is not small.
		if (ComputeDataSize() >= 4096)
		{
			return false;
		}

		return !hasTransparentPixels;
	}

	internal bool HasAlphaChannel()
	{
		if (Image.IsAlphaPixelFormat(sourcePixelFormat))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// Bit 1 of the palette flags is the GDI+ flag for a palette that holds alpha values.
		return (sourceBitmap.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (sourcePixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int ComputeDataSize()
	{
		// For example, 10 × 10 at 24 bits gives 300 bytes.
		return sourceBitmap.Width * sourceBitmap.Height * Image.GetPixelFormatSize(sourcePixelFormat) / 8;
	}

}
