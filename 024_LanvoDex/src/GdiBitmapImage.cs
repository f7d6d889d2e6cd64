/*
 * Wraps a GDI+ bitmap and unpacks its pixels into byte arrays. The constructor first swaps
 * unsupported pixel formats for a redrawn copy, then saves the bitmap as BMP and reads the rows
 * back top-down. Colour images give RGB triples, indexed images give packed palette indices, and
 * an optional alpha array comes with each. Size, alpha and index-bit queries all work from the
 * stored bitmap and its cached format.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal class GdiBitmapImage : spr1911
{
	private GdiBitmapImage()
	{
	}

	internal GdiBitmapImage(Bitmap bitmap)
	{
		this.uwx = bitmap;
		// This must run before ReadPixels, which relies on the cached format it sets.
		this.NormalizeFormat();
		this.ReadPixels();
	}

	private void NormalizeFormat()
	{
		// Any format other than these three is drawn onto a new bitmap of the same size. The
		// format is cached after the swap, so later checks see the replacement.
		if (this.uwx.PixelFormat != PixelFormat.Format32bppArgb
			&& this.uwx.PixelFormat != PixelFormat.Format24bppRgb
			&& this.uwx.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap bitmap = ImageUtils.ikn(this.uwx.Width, this.uwx.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(this.uwx, 0, 0);
				this.uwx = bitmap;
			}
		}
		this.uwy = this.uwx.PixelFormat;
	}

	private void ReadPixels()
	{
		if (!this.IsIndexed())
		{
			this.ReadColorPixels();
			return;
		}
		this.ReadIndexedPixels();
	}

	/// <summary>
	/// Saves the bitmap as BMP and reads back only the data offset and file size from the headers.
	/// BMP stores the bottom row first, so filling rows from the last one upward leaves the buffer
	/// top-down.
	/// </summary>
	internal static void ReadBmpPixels(Bitmap bitmap, out byte[] pixels, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Bmp);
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
		pixels = new byte[fileSize - dataOffset];
		// For example, a 3-pixel-wide 24bpp row uses 9 bytes and is padded to 12, so stride is 12.
		stride = pixels.Length / bitmap.Height;
		for (int row = bitmap.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(pixels, row * stride, stride);
		}
		memoryStream.Close();
	}

	private void ReadColorPixels()
	{
		int colorLength = this.uwx.Width * this.uwx.Height * 3;
		this.kwb = new byte[colorLength];
		int alphaLength = this.HasAlpha() ? this.uwx.Width * this.uwx.Height : 0;
		this.kwc = new byte[alphaLength];
		this.kwd = new Color[0];
		byte[] pixels = new byte[0];
		int stride = 0;
		ReadBmpPixels(this.uwx, out pixels, out stride);
		int colorIndex = (stride < 0) ? this.kwb.Length - this.uwx.Width * 3 : 0;
		int alphaIndex = (stride < 0) ? this.kwc.Length - this.uwx.Width : 0;
		int sourceIndex = 0;
		for (int y = 0; y < this.uwx.Height; y++)
		{
			for (int x = 0; x < this.uwx.Width; x++)
			{
				// BMP stores blue, green, red; these writes reverse them into RGB order.
				this.kwb[colorIndex + 2] = pixels[sourceIndex++];
				this.kwb[colorIndex + 1] = pixels[sourceIndex++];
				this.kwb[colorIndex] = pixels[sourceIndex++];
				colorIndex += 3;
				if (this.uwx.PixelFormat == PixelFormat.Format32bppRgb)
				{
					sourceIndex++;
				}
				else if (this.HasAlpha())
				{
					byte alpha = pixels[sourceIndex++];
					if (alpha < 255)
					{
						// Any alpha below 255 marks the image as translucent.
						this.uwz = true;
					}
					this.kwc[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				sourceIndex -= this.uwx.Width * 3 * 2;
			}
		}
	}

	private void ReadIndexedPixels()
	{
		// Bytes needed for one unpadded row of packed indices. For example, a width of 10 at 4
		// bits gives 5 bytes.
		int rowLength = (int)Math.Ceiling((double)((float)this.uwx.Width * (float)this.__n4e07408562bedb8b60ce05c1() / 8f));
		int dataLength = rowLength * this.uwx.Height;
		this.kwb = new byte[dataLength];
		int alphaLength = this.HasAlpha() ? this.uwx.Width * this.uwx.Height : 0;
		this.kwc = new byte[alphaLength];
		this.kwd = this.uwx.Palette.Entries;
		int targetIndex = 0;
		int sourceIndex = 0;
		byte[] pixels;
		int stride;
		ReadBmpPixels(this.uwx, out pixels, out stride);
		// The number of padding bytes each BMP row has beyond the packed data; they are skipped
		// after every row.
		int padding = stride - rowLength;
		if (this.HasAlpha())
		{
			int alphaIndex = 0;
			// Masks one packed index. For example, 4 bits gives 0x0F.
			int mask = (1 << this.__n4e07408562bedb8b60ce05c1()) - 1;
			for (int y = 0; y < this.uwx.Height; y++)
			{
				for (int x = 0; x < rowLength; x++)
				{
					this.kwb[targetIndex] = pixels[sourceIndex++];
					for (int shift = 8 - this.__n4e07408562bedb8b60ce05c1(); shift > 0; shift -= this.__n4e07408562bedb8b60ce05c1())
					{
						// Looks up the palette entry addressed by the packed index so its alpha
						// can be recorded.
						int paletteIndex = this.kwb[targetIndex] >> shift & mask;
						Color color = this.kwd[paletteIndex];
						this.kwc[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							this.uwz = true;
						}
					}
					targetIndex++;
				}
				sourceIndex += padding;
			}
			return;
		}
		for (int y = 0; y < this.uwx.Height; y++)
		{
			for (int x = 0; x < rowLength; x++)
			{
				this.kwb[targetIndex++] = pixels[sourceIndex++];
			}
			sourceIndex += padding;
		}
	}

	internal override Image __n6b86b273ff34fce19d6b804e()
	{
		return this.uwx;
	}

	internal override int __n4b227777d4dd1fc61c6f884f()
	{
		return this.uwx.Width;
	}

	internal override int __nd4735e3a265e16eee03f5971()
	{
		return this.uwx.Height;
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		// Unlisted formats fall through to the exception below.
		switch (this.uwy)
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
		throw new Exception(PdfNamedAction.b("", 6));
	}

	internal override spr5032 __nef2d127de37b942baad06145()
	{
		if (!this.IsIndexed())
		{
			return spr5032.zas();
		}
		return spr5032.zau();
	}

	internal override bool uxc()
	{
		return this.uwz;
	}

	internal override bool __ne7f6c011776e8db7cd330b54()
	{
		// True only for data under 4096 bytes with no translucent alpha found. For example, 32x32
		// at 24bpp is 3072 bytes.
		if (this.GetDataSize() < 4096)
		{
			return !this.uwz;
		}
		return false;
	}

	internal bool HasAlpha()
	{
		if (Image.IsAlphaPixelFormat(this.uwy))
		{
			return true;
		}
		if (!this.IsIndexed())
		{
			return false;
		}
		// Bit 1 of the palette flags marks a palette carrying alpha.
		return (this.uwx.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (this.uwy & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetDataSize()
	{
		// For example, 100x50 at 1 bit per pixel gives 625 bytes.
		return this.uwx.Width * this.uwx.Height * Image.GetPixelFormatSize(this.uwy) / 8;
	}
}
