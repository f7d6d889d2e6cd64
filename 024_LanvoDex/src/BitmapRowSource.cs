/*
 * Copies a bitmap's pixels into flat arrays: color bytes in kum, per-pixel alpha in kun and any
 * palette in kuo. The constructor first redraws unsupported formats and records the final format
 * in ukf. It then renders the bitmap to an in-memory BMP and copies the rows top-down. The getters
 * report size, bit depth, color space and whether any pixel is partly transparent.
 */
using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapRowSource : spr1867
{
	private BitmapRowSource()
	{
	}

	internal BitmapRowSource(Bitmap bitmap)
	{
		this.uke = bitmap;
		// NormalizeFormat must run first, because it sets ukf, which IsIndexed, HasAlphaChannel
		// and BitsPerComponent all read.
		this.NormalizeFormat();
		this.ReadPixels();
	}

	private void NormalizeFormat()
	{
		PixelFormat format = this.uke.PixelFormat;
		// Only 24bpp RGB and the two 32bpp formats are kept; any other format, indexed ones
		// included, is redrawn onto a new bitmap from spr4039.ijv.
		if (format != PixelFormat.Format32bppArgb && format != PixelFormat.Format24bppRgb && format != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = spr4039.ijv(this.uke.Width, this.uke.Height);
			using (Graphics graphics = Graphics.FromImage(converted))
			{
				graphics.DrawImage(this.uke, 0, 0);
				this.uke = converted;
			}
		}
		this.ukf = this.uke.PixelFormat;
	}

	private void ReadPixels()
	{
		if (!this.IsIndexed())
		{
			this.ReadDirect();
			return;
		}
		this.ReadIndexed();
	}

	internal static void ReadBmpRows(Bitmap bitmap, out byte[] rows, out int stride)
	{
		MemoryStream stream = new MemoryStream();
		bitmap.Save(stream, ImageFormat.Bmp);
		stream.Position = 0L;
		BinaryReader reader = new BinaryReader(stream);
		// Parses the 14-byte BMP file header: skip the 2-byte signature, read the file size, skip
		// 4 reserved bytes, then read the pixel-data offset.
		reader.ReadBytes(2);
		int fileSize = reader.ReadInt32();
		reader.ReadBytes(4);
		int dataOffset = reader.ReadInt32();
		stream.Position = dataOffset;
		rows = new byte[fileSize - dataOffset];
		// Stride includes row padding; for example, a 3-pixel-wide 24bpp image of height 2 with 24
		// data bytes gets stride 12 for 9 pixel bytes.
		stride = rows.Length / bitmap.Height;
		// BMP stores rows bottom-up, so the first row read fills the last slot and the rows end up
		// top-down.
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			stream.Read(rows, row * stride, stride);
		}
		stream.Close();
	}

	private void ReadDirect()
	{
		int width = this.uke.Width;
		int height = this.uke.Height;
		this.kum = new byte[width * height * 3];
		this.kun = new byte[this.HasAlphaChannel() ? width * height : 0];
		this.kuo = new Color[0];
		byte[] rows = new byte[0];
		int stride = 0;
		ReadBmpRows(this.uke, out rows, out stride);
		int colorIndex = stride < 0 ? this.kum.Length - width * 3 : 0;
		int alphaIndex = stride < 0 ? this.kun.Length - width : 0;
		int sourceIndex = 0;
		for (int y = 0; y < height; y++)
		{
			int rowStart = sourceIndex;
			for (int x = 0; x < width; x++)
			{
				// BMP pixels are stored blue, green, red, so the bytes are written back to front
				// to give RGB triples.
				this.kum[colorIndex + 2] = rows[sourceIndex++];
				this.kum[colorIndex + 1] = rows[sourceIndex++];
				this.kum[colorIndex] = rows[sourceIndex++];
				colorIndex += 3;
				// 32bppRgb has an unused fourth byte; alpha formats store that byte in kun and set
				// ukg when any value is below 255.
				if (this.uke.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (this.HasAlphaChannel())
				{
					byte alpha = rows[sourceIndex++];
					if (alpha < 255)
					{
						this.ukg = true;
					}
					this.kun[alphaIndex++] = alpha;
				}
			}
			if (stride >= 0)
			{
				// Moves to the next row start and skips the padding, which is 3 bytes of a 12-byte
				// stride at width 3.
				sourceIndex = rowStart + stride;
			}
			else
			{
				sourceIndex -= width * 3 * 2;
			}
		}
	}

	private void ReadIndexed()
	{
		int width = this.uke.Width;
		int height = this.uke.Height;
		int bitsPerComponent = this.BitsPerComponent();
		// Packed row length in bytes: width 10 at 4 bits gives 40 bits, which is 5 bytes; kum
		// keeps the indices packed.
		int rowLength = (int)Math.Ceiling((double)((float)width * (float)bitsPerComponent / 8f));
		this.kum = new byte[rowLength * height];
		this.kun = new byte[this.HasAlphaChannel() ? width * height : 0];
		this.kuo = this.uke.Palette.Entries;
		int targetIndex = 0;
		int sourceIndex = 0;
		byte[] rows;
		int stride;
		ReadBmpRows(this.uke, out rows, out stride);
		int padding = stride - rowLength;
		if (this.HasAlphaChannel())
		{
			int alphaIndex = 0;
			int mask = (1 << bitsPerComponent) - 1;
			for (int y = 0; y < height; y++)
			{
				int column = 0;
				for (int x = 0; x < rowLength; x++)
				{
					this.kum[targetIndex] = rows[sourceIndex++];
					// Unpacks indices from the high bits down; column < width stops at trailing
					// bits, so at 1bpp and width 10 the second byte yields only 2 indices.
					for (int shift = 8 - bitsPerComponent; shift >= 0 && column < width; shift -= bitsPerComponent)
					{
						Color entry = this.kuo[(this.kum[targetIndex] >> shift) & mask];
						this.kun[alphaIndex++] = entry.A;
						if (entry.A < 255)
						{
							this.ukg = true;
						}
						column++;
					}
					targetIndex++;
				}
				sourceIndex += padding;
			}
			return;
		}
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < rowLength; x++)
			{
				this.kum[targetIndex++] = rows[sourceIndex++];
			}
			sourceIndex += padding;
		}
	}

	internal override Image SourceImage()
	{
		return this.uke;
	}

	internal override int Width()
	{
		return this.uke.Width;
	}

	internal override int Height()
	{
		return this.uke.Height;
	}

	internal override int BitsPerComponent()
	{
		switch (this.ukf)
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
			throw new Exception(PdfNamedAction.b("bi0|veb=iov\u007fu0c\u007f`i3y|e]O\\z\u007fx4\u007eaRPb39;44UbqmAn>\u000617<8ny|}Gb:\u000412?&a{\u007fx|Bn070\0010rq?$",
				5));
		}
	}

	internal override spr4935 ColorSpace()
	{
		if (!this.IsIndexed())
		{
			return spr4935.ygf();
		}
		return spr4935.ygh();
	}

	internal override bool HasTransparency()
	{
		return this.ukg;
	}

	internal override bool IsCompact()
	{
		// An image is compact when it has under 4096 bytes of pixel data and no partly transparent
		// pixel; a 32x32 24bpp image is 3072 bytes.
		if (this.GetDataSize() < 4096)
		{
			return !this.ukg;
		}
		return false;
	}

	internal bool HasAlphaChannel()
	{
		if (Image.IsAlphaPixelFormat(this.ukf))
		{
			return true;
		}
		if (!this.IsIndexed())
		{
			return false;
		}
		// An indexed image counts as having alpha when palette flag bit 1 is set, which GDI+ uses
		// to mark a palette that carries alpha.
		return (this.uke.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (this.ukf & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetDataSize()
	{
		return this.uke.Width * this.uke.Height * Image.GetPixelFormatSize(this.ukf) / 8;
	}
}
