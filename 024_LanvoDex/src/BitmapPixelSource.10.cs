/*
 * Wraps a GDI+ bitmap and unpacks its pixels into the inherited buffers: krz for color or
 * palette-index bytes, ksa for per-pixel alpha and ksb for the palette. The constructor first
 * redraws any bitmap not in 24bppRgb, 32bppRgb or 32bppArgb onto a new bitmap. It then reads the
 * pixels through ExtractBmpRows, which saves the bitmap as BMP and returns its rows top-down. Any
 * alpha value below 255 seen while reading sets hasTransparency, which IsTransparent and
 * IsSmallOpaque report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapPixelSource : ImageSourceBase
{
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	private bool hasTransparency;

	private BitmapPixelSource()
	{

    }

	internal BitmapPixelSource(Bitmap source)
	{
		bitmap = source;
		// Must run before ReadPixelData because it sets pixelFormat, which IsIndexed, HasAlphaData
		// and BitsPerComponent read.
		NormalizeFormat();
		ReadPixelData();
	}

	private void NormalizeFormat()
	{
        if(bitmap.PixelFormat != PixelFormat.Format32bppArgb
            && bitmap.PixelFormat != PixelFormat.Format24bppRgb
            && bitmap.PixelFormat != PixelFormat.Format32bppRgb
            )
        {
            Bitmap converted = BitmapFactory.igw(bitmap.Width, bitmap.Height);
            Graphics graphics = Graphics.FromImage(converted);
            try
            {
                graphics.DrawImage(bitmap, 0, 0);
                // The redrawn copy replaces the field, so Image() returns the converted bitmap,
                // not the caller's.
                bitmap = converted;
            }
            finally
            {
                if(graphics != null)
                {
					((IDisposable)graphics).Dispose();
                }
            }
        }
        pixelFormat = bitmap.PixelFormat;
    }

	private void ReadPixelData()
	{
		if (!IsIndexed())
		{
			ReadRgbData();
			return;
        }
        else
        {
			ReadIndexedData();
        }
	}

	/// <summary>
	/// Returns the BMP pixel array with rows reordered top-down; stride is the padded row length,
	/// found by dividing the pixel-array size by the height.
	/// </summary>
	internal static void ExtractBmpRows(Bitmap source, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		source.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		// The file size follows the two-byte signature; the pixel-data offset follows the four
		// reserved bytes.
		int num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int num2 = binaryReader.ReadInt32();
		// These reads step over the 40-byte info header; only the two values above are kept.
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
		// Example: 3 pixels at 24 bits need 9 bytes, padded to 12; with height 2 the array is 24
		// bytes and stride is 12.
		stride = data.Length / source.Height;
		// BMP stores the bottom row first, so filling from the last row slot upward yields
		// top-down rows.
		int i = source.Height - 1;
		while (i >= 0)
		{
			memoryStream.Read(data, i * stride, stride);
            i--;
        }
		memoryStream.Close();
		memoryStream = null;
	}

	/// <summary>
	/// Fills krz with 3 bytes per pixel in R,G,B order, swapping the B,G,R order BMP uses, and ksa
	/// with one alpha byte per pixel for alpha formats.
	/// </summary>
	private void ReadRgbData()
	{
		int num = bitmap.Width * bitmap.Height * 3;
		krz = new byte[num];
		int alphaLength = HasAlphaData() ? bitmap.Width * bitmap.Height : 0;
		ksa = new byte[alphaLength];
		ksb = new Color[0];
		byte[] array = new byte[0];
		int stride = 0;
		ExtractBmpRows(bitmap, out array, out stride);
		int colorIndex = stride < 0 ? krz.Length - bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? ksa.Length - bitmap.Width : 0;
		int sourceIndex = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				krz[colorIndex + 2] = array[sourceIndex++];
				krz[colorIndex + 1] = array[sourceIndex++];
				krz[colorIndex] = array[sourceIndex++];
				colorIndex += 3;
				// 32bppRgb carries an unused fourth byte per pixel, which is skipped; 32bppArgb
				// carries alpha there.
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (HasAlphaData())
				{
					byte b = array[sourceIndex++];
					if (b < byte.MaxValue)
					{
						hasTransparency = true;
					}
					ksa[alphaIndex++] = b;
				}
			}
			if (stride < 0)
			{
				sourceIndex -= bitmap.Width * 3 * 2;
			}
			else
			{
				// Jumps to the start of the next padded row; for width 3 at 24 bits, 9 bytes are
				// read and the next row starts at 12.
				sourceIndex = (row + 1) * stride;
			}
		}
	}

	/// <summary>
	/// Copies packed palette indices into krz without row padding and takes the palette as ksb;
	/// alpha comes from palette entries only when HasAlphaData is true.
	/// </summary>
	private void ReadIndexedData()
	{
		// Packed bytes per row, rounded up: width 10 gives 5 at 4 bits and 2 at 1 bit.
		int num = (int)Math.Ceiling((float)bitmap.Width * (float)BitsPerComponent() / 8f);
		int num2 = num * bitmap.Height;
		krz = new byte[num2];
		int alphaLength = HasAlphaData() ? bitmap.Width * bitmap.Height : 0;
		ksa = new byte[alphaLength];
		ksb = bitmap.Palette.Entries;
		int num3 = 0;
		int num4 = 0;
		byte[] array;
		int stride;
		ExtractBmpRows(bitmap, out array, out stride);
		// Padding bytes at the end of each BMP row, skipped after each row is copied.
		int num5 = stride - num;
		if (HasAlphaData())
		{
			int alphaIndex = 0;
			int mask = (1 << BitsPerComponent()) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				int column = 0;
				for (int j = 0; j < num; j++)
				{
					krz[num3] = array[num4++];
					// Unpacks indices from the high bits down; at 4 bits the byte 0x3A yields
					// index 3, then 10. The column check stops at the row width, so padding bits
					// in the last byte get no alpha entry.
					for (int shift = 8 - BitsPerComponent(); shift >= 0 && column < bitmap.Width; shift -= BitsPerComponent())
					{
						Color color = ksb[krz[num3] >> shift & mask];
						ksa[alphaIndex++] = color.A;
						if (color.A < byte.MaxValue)
						{
							hasTransparency = true;
						}
						column++;
					}
					num3++;
				}
				num4 += num5;
			}
		}
		else
		{
			for (int i = 0; i < bitmap.Height; i++)
			{
				for (int j = 0; j < num; j++)
				{
					krz[num3++] = array[num4++];
				}
				num4 += num5;
			}
		}
    }

	internal override Image Image()
	{
		return bitmap;
	}

	internal override int Width()
	{
		return bitmap.Width;
	}

	internal override int Height()
	{
		return bitmap.Height;
	}

	/// <summary>
	/// Bits per channel for direct formats and bits per index for indexed ones, which
	/// ReadIndexedData uses to unpack bytes; other formats throw.
	/// </summary>
	internal override int BitsPerComponent()
	{
		switch (pixelFormat)
		{
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format8bppIndexed:
				return 8;
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
			case PixelFormat.Format48bppRgb:
				return 16;
			case PixelFormat.Format4bppIndexed:
				return 4;
			case PixelFormat.Format1bppIndexed:
				return 1;
			default:
				throw new Exception(PdfNamedAction.b("", 7));
		}
	}

	internal override PixelColorModel ColorModel()
	{
		if (!IsIndexed())
		{
			return PixelColorModel.xzw();
		}
		return PixelColorModel.xzy();
	}

	internal override bool IsTransparent()
	{
		return hasTransparency;
	}

	/// <summary>
	/// 32x32 at 24 bits is 3072 bytes and can qualify, while 32x32 at 32 bits is exactly 4096 bytes
	/// and cannot.
	/// </summary>
	internal override bool IsSmallOpaque()
	{
		if (PixelDataSize() < 4096)
		{
			return !hasTransparency;
		}
		return false;
	}

	internal bool HasAlphaData()
	{
		if (System.Drawing.Image.IsAlphaPixelFormat(pixelFormat))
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

	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int PixelDataSize()
	{
		// Unpadded size with integer division, so a 3x1 bitmap at 1 bit per pixel reports 0.
		return bitmap.Width * bitmap.Height * System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
