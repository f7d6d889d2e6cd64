/*
 * Wraps a GDI+ bitmap and splits its pixels into a color array (laa), a per-pixel alpha array
 * (lab) and a palette (lac). The constructor must redraw an unsupported bitmap before recording
 * its format in vil, because every later step reads vil. Pixel rows come from saving the bitmap as
 * an in-memory BMP. The vim flag is set once any alpha below 255 is seen, and it drives
 * HasOpaquePixels and ShouldUseFallback.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapSource : ImageSourceBase
{
	private BitmapSource()
	{
	}

	internal BitmapSource(Bitmap bitmap)
	{
		this.vik = bitmap;
		this.NormalizeFormat();
		this.ExtractData();
	}

	private void NormalizeFormat()
	{
		PixelFormat format = this.vik.PixelFormat;
		// Any format other than 32bppArgb, 24bppRgb or 32bppRgb is drawn onto a new bitmap of the
		// same size, which then replaces the source.
		if (format != PixelFormat.Format32bppArgb
			&& format != PixelFormat.Format24bppRgb
			&& format != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory.iot(this.vik.Width, this.vik.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(this.vik, 0, 0);
				this.vik = converted;
			}
		}
		this.vil = this.vik.PixelFormat;
	}

	private void ExtractData()
	{
		if (!this.IsIndexed())
		{
			this.ExtractRgbData();
			return;
		}
		this.ExtractIndexedData();
	}

	/// <summary>
	/// Returns the pixel rows top-down together with their padded stride. BMP stores rows
	/// bottom-up, so the loop fills the last output row first. Example: a 3x2 24bpp image has
	/// 9-byte rows padded to 12, so data is 24 bytes and stride is 12.
	/// </summary>
	internal static void ExtractBmpRows(Bitmap bitmap, out byte[] data, out int stride)
	{
		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream, ImageFormat.Bmp);
		stream.Position = 0L;
		BinaryReader reader = new BinaryReader(stream);
		// Every header field is read only to move past it. Only the file size and the pixel-data
		// offset are kept, and the stream is then moved to that offset.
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
		data = new byte[fileSize - dataOffset];
		stride = data.Length / bitmap.Height;
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			stream.Read(data, row * stride, stride);
		}
		stream.Close();
		stream = null;
	}

	private void ExtractRgbData()
	{
		int colorLength = this.vik.Width * this.vik.Height * 3;
		this.laa = new byte[colorLength];
		int alphaLength;
		if (this.HasAlphaChannel())
		{
			alphaLength = this.vik.Width * this.vik.Height;
		}
		else
		{
			alphaLength = 0;
		}
		this.lab = new byte[alphaLength];
		this.lac = new Color[0];
		byte[] rows = new byte[0];
		int stride = 0;
		ExtractBmpRows(this.vik, out rows, out stride);
		int colorIndex;
		if (stride < 0)
		{
			colorIndex = this.laa.Length - this.vik.Width * 3;
		}
		else
		{
			colorIndex = 0;
		}
		int alphaIndex;
		if (stride < 0)
		{
			alphaIndex = this.lab.Length - this.vik.Width;
		}
		else
		{
			alphaIndex = 0;
		}
		int sourceIndex = 0;
		for (int y = 0; y < this.vik.Height; y++)
		{
			int rowStart = sourceIndex;
			for (int x = 0; x < this.vik.Width; x++)
			{
				// BMP pixels are stored as B,G,R, so the bytes are written in reverse order to
				// leave laa holding R,G,B.
				this.laa[colorIndex + 2] = rows[sourceIndex++];
				this.laa[colorIndex + 1] = rows[sourceIndex++];
				this.laa[colorIndex] = rows[sourceIndex++];
				colorIndex += 3;
				// 32bppRgb has an unused fourth byte, which is skipped. In an alpha format the
				// fourth byte is kept as alpha.
				if (this.vik.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (this.HasAlphaChannel())
				{
					byte alpha = rows[sourceIndex++];
					if (alpha < 255)
					{
						this.vim = true;
					}
					this.lab[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				sourceIndex -= this.vik.Width * 3 * 2;
			}
			else
			{
				// Restarting from the row start plus stride skips the padding. For a 3-pixel 24bpp
				// row, 9 bytes are read and the next row begins at byte 12.
				sourceIndex = rowStart + stride;
			}
		}
	}

	private void ExtractIndexedData()
	{
		// Packed bytes per row, rounded up: 10 pixels at 4 bits give ceil(40/8) = 5 bytes. Any
		// bytes beyond this in a BMP row are padding and are skipped.
		int rowLength = (int)Math.Ceiling((double)((float)this.vik.Width * (float)this.__n4e07408562bedb8b60ce05c1() / 8f));
		int dataLength = rowLength * this.vik.Height;
		this.laa = new byte[dataLength];
		int alphaLength;
		if (this.HasAlphaChannel())
		{
			alphaLength = this.vik.Width * this.vik.Height;
		}
		else
		{
			alphaLength = 0;
		}
		this.lab = new byte[alphaLength];
		this.lac = this.vik.Palette.Entries;
		int dataIndex = 0;
		int sourceIndex = 0;
		byte[] rows;
		int stride;
		ExtractBmpRows(this.vik, out rows, out stride);
		int padding = stride - rowLength;
		if (this.HasAlphaChannel())
		{
			int alphaIndex = 0;
			// Selects one palette index from a packed byte; at 4 bits per pixel the mask is 15.
			int mask = (1 << this.__n4e07408562bedb8b60ce05c1()) - 1;
			for (int y = 0; y < this.vik.Height; y++)
			{
				for (int x = 0; x < rowLength; x++)
				{
					this.laa[dataIndex] = rows[sourceIndex++];
					for (int shift = 8 - this.__n4e07408562bedb8b60ce05c1(); shift > 0; shift -= this.__n4e07408562bedb8b60ce05c1())
					{
						int paletteIndex = this.laa[dataIndex] >> shift & mask;
						Color color = this.lac[paletteIndex];
						this.lab[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							this.vim = true;
						}
					}
					dataIndex++;
				}
				sourceIndex += padding;
			}
			return;
		}
		for (int y = 0; y < this.vik.Height; y++)
		{
			for (int x = 0; x < rowLength; x++)
			{
				this.laa[dataIndex++] = rows[sourceIndex++];
			}
			sourceIndex += padding;
		}
	}

	internal override Image GetImage()
	{
		return this.vik;
	}

	internal override int GetWidth()
	{
		return this.vik.Width;
	}

	internal override int GetHeight()
	{
		return this.vik.Height;
	}

	/// <summary>
	/// Maps the recorded format to bits per component: 1 or 4 for low-depth indexed formats, 8 for
	/// 8bpp indexed and the 24- and 32-bit formats, and 16 for the 48- and 64-bit formats. Any
	/// other format throws.
	/// </summary>
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		switch (this.vil)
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
				throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
	}

	internal override ImageDataType __nef2d127de37b942baad06145()
	{
		if (!this.IsIndexed())
		{
			return ImageDataType.zol();
		}
		return ImageDataType.zon();
	}

	internal override bool HasOpaquePixels()
	{
		return this.vim;
	}

	/// <summary>
	/// True only when the raw size is under 4096 bytes and no alpha below 255 was seen. A 32x32
	/// 24bpp image is 3072 bytes and qualifies.
	/// </summary>
	internal override bool ShouldUseFallback()
	{
		if (this.GetRawByteCount() < 4096)
		{
			return !this.vim;
		}
		return false;
	}

	internal bool HasAlphaChannel()
	{
		if (Image.IsAlphaPixelFormat(this.vil))
		{
			return true;
		}
		if (!this.IsIndexed())
		{
			return false;
		}
		// Flag value 1 is GDI+'s PaletteFlags.HasAlpha, so an indexed image counts as having alpha
		// only when its palette says so.
		return (this.vik.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (this.vil & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetRawByteCount()
	{
		// Example: 100x50 pixels at 24 bits each gives 100*50*24/8 = 15000 bytes.
		return this.vik.Width * this.vik.Height * Image.GetPixelFormatSize(this.vil) / 8;
	}
}
