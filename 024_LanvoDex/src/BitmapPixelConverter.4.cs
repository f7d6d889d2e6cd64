/*
 * Turns a GDI+ Bitmap into raw pixel bytes, a per-pixel alpha array and a palette. The constructor
 * first redraws unsupported formats onto a new bitmap, then takes the bitmap's standard BMP
 * encoding and copies its pixel rows top-down. Non-indexed data is reordered from BGR to RGB, and
 * indexed data is copied as packed palette indices without row padding. The pixelFormat field set
 * by NormalizeFormat drives every later format check, so it must be set before any pixel
 * conversion.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;


internal class BitmapPixelConverter : BitmapSourceBase
{
	/// <summary>
	/// Replaced by the redrawn copy when the source format is not one of the three direct formats.
	/// </summary>
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	/// <summary>
	/// Set during conversion once any alpha value below 255 is seen.
	/// </summary>
	private bool hasTransparentPixels;

	private BitmapPixelConverter()
	{
	}

	internal BitmapPixelConverter(Bitmap A_0)
	{
		this.bitmap = A_0;
		// Must come before ConvertPixels, because IsIndexedFormat and HasAlphaChannel read the
		// pixelFormat assigned here.
		this.NormalizeFormat();
		this.ConvertPixels();
	}

	private void NormalizeFormat()
	{
		Bitmap converted = null;
		if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
			&& this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
			&& this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			converted = BitmapFactory.iio(this.bitmap.Width, this.bitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			try
			{
				graphics.DrawImage(this.bitmap, 0, 0);
				// Swapped only after DrawImage returns, so a failed draw leaves the original
				// bitmap in place.
				this.bitmap = converted;
			}
			finally
			{
				if (graphics != null)
				{
					((IDisposable)graphics).Dispose();
				}
			}
		}
		this.pixelFormat = this.bitmap.PixelFormat;
	}

	private void ConvertPixels()
	{
		if (!this.IsIndexedFormat())
		{
			this.ConvertRgb();
			return;
		}
		this.ConvertIndexed();
	}

	/// <summary>
	/// Reads the BMP file header (signature, file size, reserved, data offset) and skips the
	/// 40-byte info header, then seeks to the pixel data. The stride is the data length divided by
	/// height, for example 5 rows of 32 bytes (10 pixels × 3 bytes padded to 32) give 160 / 5 = 32.
	/// BMP stores rows bottom-up, so the loop fills the rows from last to first and row 0 ends up
	/// as the top row.
	/// </summary>
	internal static void ReadRawPixels(Bitmap A_0, out byte[] A_1, out int A_2)
	{
		MemoryStream memoryStream = new MemoryStream();
		A_0.Save(memoryStream, ImageFormat.Bmp);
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
		memoryStream.Position = (long)dataOffset;
		A_1 = new byte[fileSize - dataOffset];
		A_2 = A_1.Length / A_0.Height;
		for (int row = A_0.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(A_1, row * A_2, A_2);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void ConvertRgb()
	{
		ktm = new byte[this.bitmap.Width * this.bitmap.Height * 3];
		int alphaSize = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
		ktn = new byte[alphaSize];
		kto = new Color[0];
		byte[] data = new byte[0];
		int stride = 0;
		ReadRawPixels(this.bitmap, out data, out stride);
		int target = stride < 0 ? ktm.Length - this.bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? ktn.Length - this.bitmap.Width : 0;
		int source = 0;
		for (int y = 0; y < this.bitmap.Height; y++)
		{
			for (int x = 0; x < this.bitmap.Width; x++)
			{
				// BMP stores bytes in B, G, R order, so they are written back reversed to give R,
				// G, B.
				ktm[target + 2] = data[source++];
				ktm[target + 1] = data[source++];
				ktm[target] = data[source++];
				target += 3;
				if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// The fourth byte of 32bppRgb is unused and is skipped.
					source++;
				}
				else if (this.HasAlphaChannel())
				{
					byte alpha = data[source++];
					if (alpha < 255)
					{
						this.hasTransparentPixels = true;
					}
					ktn[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				source -= this.bitmap.Width * 3 * 2;
			}
		}
	}

	private void ConvertIndexed()
	{
		// Packed bytes per row. For example, 10 pixels at 4 bits give ceil(40 / 8) = 5, and at 1
		// bit give ceil(10 / 8) = 2.
		int rowLength = (int)Math.Ceiling((double)((float)this.bitmap.Width * (float)this.__n4e07408562bedb8b60ce05c1() / 8f));
		ktm = new byte[rowLength * this.bitmap.Height];
		int alphaSize = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
		ktn = new byte[alphaSize];
		kto = this.bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] data;
		int stride;
		ReadRawPixels(this.bitmap, out data, out stride);
		// Bytes past the packed row up to the stride, skipped after each row.
		int padding = stride - rowLength;
		if (this.HasAlphaChannel())
		{
			int alphaIndex = 0;
			int mask = (1 << this.__n4e07408562bedb8b60ce05c1()) - 1;
			for (int y = 0; y < this.bitmap.Height; y++)
			{
				int column = 0;
				for (int x = 0; x < rowLength; x++)
				{
					ktm[target] = data[source++];
					// Unpacks indices from the high bits down. For 4 bits, byte 0xAB gives index
					// 0xA at shift 4 and 0xB at shift 0. The column check stops at the width, so
					// trailing bits in the last byte add no alpha entries.
					for (int shift = 8 - this.__n4e07408562bedb8b60ce05c1(); shift >= 0 && column < this.bitmap.Width; shift -= this.__n4e07408562bedb8b60ce05c1())
					{
						Color color = kto[ktm[target] >> shift & mask];
						ktn[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							this.hasTransparentPixels = true;
						}
						column++;
					}
					target++;
				}
				source += padding;
			}
			return;
		}
		for (int y = 0; y < this.bitmap.Height; y++)
		{
			for (int x = 0; x < rowLength; x++)
			{
				ktm[target++] = data[source++];
			}
			source += padding;
		}
	}

	internal override Image GetImage()
	{
		return this.bitmap;
	}

	internal override int GetWidth()
	{
		return this.bitmap.Width;
	}

	internal override int GetHeight()
	{
		return this.bitmap.Height;
	}

	/// <summary>
	/// Bits per colour component for each pixel format. Formats not listed here throw.
	/// </summary>
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		switch (this.pixelFormat)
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
			throw new Exception(PdfNamedAction.b("ʹO\u0032¾3Å°ò͎ñ\u00adSȚ\u0010Î\u0015Ig\u0011ɉJͮ7\u008dqAȠ\u0000˔üD\u0012᜶ÛЌö\nĕȈÂ\u0010d3ѫ\u0019YH¯\u0011?\u00175º\u0001ä", 6));
		}
	}

	internal override ColorSpaceInfo __nef2d127de37b942baad06145()
	{
		if (!this.IsIndexedFormat())
		{
			return ColorSpaceInfo.yfe();
		}
		return ColorSpaceInfo.yfg();
	}

	internal override bool IsConverted()
	{
		return this.hasTransparentPixels;
	}

	internal override bool IsSmallBuffer()
	{
		// For example, 32×32 at 24 bits is 3072 bytes and passes if opaque, while 32×32 at 32 bits
		// is exactly 4096 and fails.
		if (this.GetImageByteSize() < 4096)
		{
			return !this.hasTransparentPixels;
		}
		return false;
	}

	internal bool HasAlphaChannel()
	{
		if (Image.IsAlphaPixelFormat(this.pixelFormat))
		{
			return true;
		}
		if (!this.IsIndexedFormat())
		{
			return false;
		}
		// For indexed formats, bit 1 of the palette flags marks a palette that carries alpha.
		return (this.bitmap.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexedFormat()
	{
		return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetImageByteSize()
	{
		// Multiplies before dividing, so 10×10 at 1 bit gives 100 / 8 = 12 rather than 0.
		return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
	}
}
