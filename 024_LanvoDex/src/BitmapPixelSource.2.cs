/*
 * Turns a GDI+ bitmap into raw pixel arrays for the ImageSource base. The constructor first
 * redraws any bitmap that is not 24bppRgb, 32bppRgb or 32bppArgb onto a bitmap from
 * BitmapFactory.iqp and caches the resulting format. Only then does it extract pixels, because
 * every format test reads that cached value. Extraction saves the bitmap as BMP in memory and
 * reads its rows top-down. It fills lbt with packed indices or RGB bytes, lbu with one alpha byte
 * per pixel when the format or palette carries alpha, and lbv with the palette.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPixelSource : ImageSource
{
	/// <summary>
	/// Starts as the caller's bitmap and is replaced by the redrawn copy when its format is
	/// redrawn; GetImage returns whichever is current.
	/// </summary>
	private Bitmap sourceBitmap;
	/// <summary>
	/// Set once after conversion; HasTransparency, IsIndexedFormat and GetBitsPerComponent all read
	/// it, so it must be set before ExtractPixels runs.
	/// </summary>
	private PixelFormat pixelFormat;
	/// <summary>
	/// Set true during extraction when any pixel or palette alpha is below 255, and never reset.
	/// </summary>
	private bool hasTransparentPixels;

	private BitmapPixelSource()
	{
	}
	internal BitmapPixelSource(Bitmap bitmap)
	{
		this.sourceBitmap = bitmap;
		this.ConvertToSupportedFormat();
		this.ExtractPixels();
	}
	private void ConvertToSupportedFormat()
	{
		Graphics graphics = null;
		// The redraw keeps width and height, and the new bitmap's format then decides whether
		// indexed or RGB reading follows.
		if (this.sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb && this.sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb && this.sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap bitmap = BitmapFactory.iqp(this.sourceBitmap.Width, this.sourceBitmap.Height);
			graphics = Graphics.FromImage(bitmap);
			try
			{
				graphics.DrawImage(this.sourceBitmap, 0, 0);
				this.sourceBitmap = bitmap;
			}
			finally
			{
				if (graphics != null)
				{
					((IDisposable)graphics).Dispose();
				}
			}
		}
		this.pixelFormat = this.sourceBitmap.PixelFormat;
	}
	private void ExtractPixels()
	{
		if (this.IsIndexedFormat())
		{
			this.ReadIndexedPixels();
			return;
		}
		this.ReadRgbPixels();
	}
	/// <summary>
	/// Returns the pixel data as BMP stores it, with each row padded to a multiple of four bytes,
	/// but reordered top row first. For example, width 3 at 24 bits is 9 bytes padded to 12, so
	/// height 2 gives 24 bytes and stride 12.
	/// </summary>
	internal static void ReadBmpPixelRows(Bitmap bitmap, out byte[] pixels, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		// Skips the two-byte signature; the next int is the file size, then four reserved bytes,
		// then the offset where pixel data starts.
		binaryReader.ReadBytes(2);
		int num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int num2 = binaryReader.ReadInt32();
		// These info-header fields are read only to be discarded, since the seek below locates the
		// pixels by the offset alone.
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
		memoryStream.Position = (long)num2;
		// Everything from the pixel offset to the file end is pixel data, so dividing by height
		// gives the padded row length.
		pixels = new byte[num - num2];
		stride = pixels.Length / bitmap.Height;
		// BMP stores rows bottom-up, so the first row read from the stream fills the last slot.
		for (int i = bitmap.Height - 1; i >= 0; i--)
		{
			memoryStream.Read(pixels, i * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}
	private void ReadRgbPixels()
	{
		// lbt holds three bytes per pixel in R, G, B order with no row padding.
		int num = this.sourceBitmap.Width * this.sourceBitmap.Height * 3;
		this.lbt = new byte[num];
		// Only alpha formats get an alpha plane; 24bppRgb and 32bppRgb get an empty one.
		if (this.HasTransparency())
		{
			num = this.sourceBitmap.Width * this.sourceBitmap.Height;
		}
		else
		{
			num = 0;
		}
		this.lbu = new byte[num];
		this.lbv = new Color[0];
		byte[] array = new byte[0];
		int stride = 0;
		BitmapPixelSource.ReadBmpPixelRows(this.sourceBitmap, out array, out stride);
		int i = (stride < 0) ? (this.lbt.Length - this.sourceBitmap.Width * 3) : 0;
		int num2 = (stride < 0) ? (this.lbu.Length - this.sourceBitmap.Width) : 0;
		int j = 0;
		int num4 = 0;
		while (num4 < this.sourceBitmap.Height)
		{
			int num5 = 0;
			while (num5 < this.sourceBitmap.Width)
			{
				// BMP stores blue, green, red, so the first byte goes to slot i+2 and the third to
				// slot i.
				this.lbt[i + 2] = array[j++];
				this.lbt[i + 1] = array[j++];
				this.lbt[i] = array[j++];
				i += 3;
				// 24bppRgb rows have no fourth byte; a 32bppRgb fourth byte is skipped, while an
				// alpha format's fourth byte is its alpha.
				if (this.sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
				{
					if (this.HasTransparency())
					{
						byte b = array[j++];
						if (b < 255)
						{
							this.hasTransparentPixels = true;
						}
						this.lbu[num2++] = b;
					}
				}
				else
				{
					j++;
				}
				num5++;
			}
			if (stride < 0)
			{
				j -= this.sourceBitmap.Width * 3 * 2;
			}
			else
			{
				// Jumping to the next row's start skips the padding: width 3 at 24 bits reads
				// bytes 0 to 8, then continues at 12.
				j = (num4 + 1) * stride;
			}
			num4++;
		}
	}
	private void ReadIndexedPixels()
	{
		// Unpadded bytes per row of packed indices: width 10 at 4 bits gives 5, and at 1 bit gives
		// ceil(1.25) = 2.
		int num = (int)Math.Ceiling((double)((float)this.sourceBitmap.Width * (float)this.GetBitsPerComponent() / 8f));
		int num2 = num * this.sourceBitmap.Height;
		this.lbt = new byte[num2];
		if (this.HasTransparency())
		{
			num2 = this.sourceBitmap.Width * this.sourceBitmap.Height;
		}
		else
		{
			num2 = 0;
		}
		this.lbu = new byte[num2];
		this.lbv = this.sourceBitmap.Palette.Entries;
		int num4 = 0;
		int num5 = 0;
		byte[] array = new byte[0];
		int stride = 0;
		BitmapPixelSource.ReadBmpPixelRows(this.sourceBitmap, out array, out stride);
		// Padding bytes per row: width 10 at 1 bit has stride 4 and 2 data bytes, so 2 bytes are
		// skipped.
		int num6 = stride - num;
		if (this.HasTransparency())
		{
			int num3 = 0;
			// Indices are unpacked from the high bits first: at 4 bits the mask is 15 and the
			// shifts are 4 then 0.
			int mask = (1 << this.GetBitsPerComponent()) - 1;
			int num9 = 0;
			while (num9 < this.sourceBitmap.Height)
			{
				int column = 0;
				int num10 = 0;
				while (num10 < num)
				{
					this.lbt[num4] = array[num5++];
					int shift = 8 - this.GetBitsPerComponent();
					// Stopping at the width drops the unused low bits of a row's last byte, so lbu
					// gets exactly one alpha per pixel.
					while (shift >= 0 && column < this.sourceBitmap.Width)
					{
						int index = this.lbt[num4] >> shift & mask;
						Color color = this.lbv[index];
						this.lbu[num3++] = color.A;
						if (color.A < 255)
						{
							this.hasTransparentPixels = true;
						}
						column++;
						shift -= this.GetBitsPerComponent();
					}
					num4++;
					num10++;
				}
				num5 += num6;
				num9++;
			}
			return;
		}
		int num7 = 0;
		while (num7 < this.sourceBitmap.Height)
		{
			int num8 = 0;
			while (num8 < num)
			{
				this.lbt[num4++] = array[num5++];
				num8++;
			}
			num5 += num6;
			num7++;
		}
	}
	internal override Image GetImage()
	{
		return this.sourceBitmap;
	}
	internal override int GetWidth()
	{
		return this.sourceBitmap.Width;
	}
	internal override int GetHeight()
	{
		return this.sourceBitmap.Height;
	}
	/// <summary>
	/// Gives bits per palette index or per channel; any format not listed, such as 16bpp RGB,
	/// throws.
	/// </summary>
	internal override int GetBitsPerComponent()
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
		}
		Exception ex = new Exception(LanvoDex.Actions.PdfNamedAction.b("⌭驯ꊱ嫳헵컷苹璻⃽䂿ⶁ緃", 4));
		throw ex;
	}
	internal override LabelPair GetColorSpace()
	{
		if (this.IsIndexedFormat())
		{
			return LabelPair.Extended();
		}
		return LabelPair.Compact();
	}
	/// <summary>
	/// Returns true only when extraction found an alpha below 255, so a fully opaque image yields
	/// false.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsOpaque()
	{
		return this.hasTransparentPixels;
	}
	/// <summary>
	/// Needs unpadded data under 4096 bytes and no alpha below 255: 32x32 at 24 bits is 3072 bytes
	/// and qualifies, while 40x40 is 4800 and does not.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsCompact()
	{
		return this.GetRawByteCount() < 4096 && !this.hasTransparentPixels;
	}
	/// <summary>
	/// Indexed formats count only if their palette sets the GDI+ HasAlpha flag, value 1.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasTransparency()
	{
		if (Image.IsAlphaPixelFormat(this.pixelFormat))
		{
			return true;
		}
		if (!this.IsIndexedFormat())
		{
			return false;
		}
		return (this.sourceBitmap.Palette.Flags & 1) == 1;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsIndexedFormat()
	{
		return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}
	/// <summary>
	/// Divides after the product and truncates, so 10x10 at 1 bit gives 100/8 = 12.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetRawByteCount()
	{
		return this.sourceBitmap.Width * this.sourceBitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
	}
}
