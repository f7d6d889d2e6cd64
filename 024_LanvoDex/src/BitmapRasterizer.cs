/*
 * Turns a Bitmap into raw sample buffers: lug gets RGB triples or packed palette indices, luh gets
 * per-pixel alpha when the format or palette carries it, and lui holds the palette. The
 * constructor first redraws unsupported formats and records the kept format in wnu, then reads
 * pixels, so every query that checks wnu (IsIndexed, BitsPerPixel, UsesTransparentPalette) sees
 * the final format. Pixel bytes come from a BMP encoding of the bitmap, reordered top-down by
 * ExtractBmpPixels. wnv is set while reading whenever an alpha below 255 is met, and backs
 * HasTransparency and IsSmallOpaque.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapRasterizer : PatternBrush2 
{
	private BitmapRasterizer()
	{
	}

	internal BitmapRasterizer(Bitmap bitmap)
	{
		this.wnt = bitmap;
		this.NormalizePixelFormat();
		this.ReadPixels();
	}

	private void NormalizePixelFormat()
	{
		// Formats other than 32bpp ARGB, 24bpp RGB and 32bpp RGB, indexed ones included, are
		// redrawn at the same size onto a bitmap from ImageFormatHelper.CreateBitmap.
		if (this.wnt.PixelFormat != PixelFormat.Format32bppArgb
			&& this.wnt.PixelFormat != PixelFormat.Format24bppRgb
			&& this.wnt.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = ImageFormatHelper.CreateBitmap(this.wnt.Width, this.wnt.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(this.wnt, 0, 0);
				this.wnt = converted;
			}
		}
		this.wnu = this.wnt.PixelFormat;
	}

	private void ReadPixels()
	{
		if (!this.IsIndexed())
		{
			this.ReadDirectColorPixels();
			return;
		}
		this.ReadIndexedPixels();
	}

	internal static void ExtractBmpPixels(Bitmap bitmap, out byte[] data, out int stride)
	{
		// Encodes as BMP and reads the 14-byte file header for the total size and the pixel data
		// offset; the 40 bytes of info-header fields after it are read and discarded, and the
		// stream then seeks to the offset.
		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream, ImageFormat.Bmp);
		stream.Position = 0L;
		BinaryReader reader = new BinaryReader(stream);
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
		stream.Position = (long)dataOffset;
		// Everything after the offset is pixel data, so stride is the padded row length: width 3
		// at 24bpp gives 9 bytes padded to 12, and height 2 gives 24 bytes with stride 12.
		data = new byte[fileSize - dataOffset];
		stride = data.Length / bitmap.Height;
		// BMP rows are stored bottom-up, so the first row read goes into the last slot and data
		// ends up top-down.
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			stream.Read(data, row * stride, stride);
		}
		stream.Close();
	}

	private void ReadDirectColorPixels()
	{
		int colorLength = this.wnt.Width * this.wnt.Height * 3;
		this.lug = new byte[colorLength];
		int alphaLength = this.UsesTransparentPalette() ? this.wnt.Width * this.wnt.Height : 0;
		this.luh = new byte[alphaLength];
		this.lui = new Color[0];
		byte[] data = new byte[0];
		int stride = 0;
		ExtractBmpPixels(this.wnt, out data, out stride);
		int colorIndex = stride < 0 ? this.lug.Length - this.wnt.Width * 3 : 0;
		int alphaIndex = stride < 0 ? this.luh.Length - this.wnt.Width : 0;
		int dataIndex = 0;
		for (int row = 0; row < this.wnt.Height; row++)
		{
			int rowStart = dataIndex;
			for (int column = 0; column < this.wnt.Width; column++)
			{
				// BMP stores each pixel as blue, green, red, so the bytes are written back to
				// front to give RGB order in lug.
				this.lug[colorIndex + 2] = data[dataIndex++];
				this.lug[colorIndex + 1] = data[dataIndex++];
				this.lug[colorIndex] = data[dataIndex++];
				colorIndex += 3;
				// 32bpp RGB carries an unused fourth byte that is skipped; alpha formats copy that
				// byte to luh instead.
				if (this.wnt.PixelFormat == PixelFormat.Format32bppRgb)
				{
					dataIndex++;
				}
				else if (this.UsesTransparentPalette())
				{
					byte alpha = data[dataIndex++];
					if (alpha < 255)
					{
						this.wnv = true;
					}
					this.luh[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				dataIndex -= this.wnt.Width * 3 * 2;
			}
			else
			{
				// Jumping from the row start by stride skips the row's padding bytes.
				dataIndex = rowStart + stride;
			}
		}
	}

	private void ReadIndexedPixels()
	{
		// Packed row length in bytes, rounded up: width 10 gives 5 bytes at 4 bits per index and 2
		// bytes at 1 bit.
		int rowLength = (int)Math.Ceiling((double)((float)this.wnt.Width * (float)this.BitsPerPixel() / 8f));
		this.lug = new byte[rowLength * this.wnt.Height];
		int alphaLength = this.UsesTransparentPalette() ? this.wnt.Width * this.wnt.Height : 0;
		this.luh = new byte[alphaLength];
		this.lui = this.wnt.Palette.Entries;
		int colorIndex = 0;
		int dataIndex = 0;
		byte[] data;
		int stride;
		ExtractBmpPixels(this.wnt, out data, out stride);
		// The padding is skipped after each row, so lug holds packed rows with no padding.
		int padding = stride - rowLength;
		if (this.UsesTransparentPalette())
		{
			int alphaIndex = 0;
			// Palette indices are unpacked from each byte with this mask to look up the alpha of
			// their palette entry for luh.
			int mask = (1 << this.BitsPerPixel()) - 1;
			for (int row = 0; row < this.wnt.Height; row++)
			{
				for (int column = 0; column < rowLength; column++)
				{
					this.lug[colorIndex] = data[dataIndex++];
					for (int shift = 8 - this.BitsPerPixel(); shift > 0; shift -= this.BitsPerPixel())
					{
						Color entry = this.lui[this.lug[colorIndex] >> shift & mask];
						this.luh[alphaIndex++] = entry.A;
						if (entry.A < 255)
						{
							this.wnv = true;
						}
					}
					colorIndex++;
				}
				dataIndex += padding;
			}
			return;
		}
		for (int row = 0; row < this.wnt.Height; row++)
		{
			for (int column = 0; column < rowLength; column++)
			{
				this.lug[colorIndex++] = data[dataIndex++];
			}
			dataIndex += padding;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override Image Source()
	{
		return this.wnt;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int Width()
	{
		return this.wnt.Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int Height()
	{
		return this.wnt.Height;
	}

	/// <summary>
	/// Gives bits per color component or palette index, not per pixel, so the 24bpp and 32bpp
	/// formats both return 8.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int BitsPerPixel()
	{
		switch (this.wnu)
		{
		case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
			return 1;
		case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
			return 4;
		case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
		case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
			return 8;
		case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
		case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
		case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
			return 16;
		default:
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override NamedValue ColorType()
	{
		if (!this.IsIndexed())
		{
			return NamedValue.GetBold();
		}
		return NamedValue.GetUnderline();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool HasTransparency()
	{
		return this.wnv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsSmallOpaque()
	{
		// 32x32 at 24bpp is 3072 bytes, so an opaque bitmap of that size counts as small.
		return this.RawByteCount() < 4096 && !this.wnv;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool UsesTransparentPalette()
	{
		if (this.IsIndexed())
		{
			// Bit 1 of the palette flags marks a palette that has alpha entries.
			return (this.wnt.Palette.Flags & 1) == 1;
		}
		return System.Drawing.Image.IsAlphaPixelFormat(this.wnu);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsIndexed()
	{
		return (this.wnu & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int RawByteCount()
	{
		// Size of all pixels without row padding: 100x10 at 32bpp gives 4000 bytes.
		return this.wnt.Width * this.wnt.Height * System.Drawing.Image.GetPixelFormatSize(this.wnu) / 8;
	}
}
