/*
 * Reads a GDI+ bitmap into flat pixel buffers: first any format other than 24bpp RGB, 32bpp RGB or
 * 32bpp ARGB is redrawn onto a new bitmap, then the bitmap is saved as an in-memory BMP and its
 * rows are copied out. Direct-colour pixels go to heh as RGB triples, with alpha bytes in hei when
 * the format carries alpha. Indexed pixels are copied packed, with the palette in hej. The
 * constructor's call order matters, because extraction reads pixelFormat, which only
 * NormalizeFormat sets.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Annotations;

internal class PixelExtractor : BitmapSourceBase
{
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	private bool hasTransparency;

	private PixelExtractor()
	{
	}

	internal PixelExtractor(Bitmap A_0)
	{
		this.bitmap = A_0;
		this.NormalizeFormat();
		this.ExtractPixels();
	}

	private void NormalizeFormat()
	{
		if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			// The bitmap is swapped only after DrawImage returns, so if drawing fails the original
			// is kept, and the Graphics object is still disposed.
			Bitmap converted = BitmapFactory.aesd(this.bitmap.Width, this.bitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			try
			{
				graphics.DrawImage(this.bitmap, 0, 0);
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

	private void ExtractPixels()
	{
		if (!this.IsIndexed)
		{
			this.ExtractRgb();
		}
		else
		{
			this.ExtractIndexed();
		}
	}

	/// <summary>
	/// Writes the bitmap as a BMP, reads the 14-byte file header for the file size and pixel-data
	/// offset, and skips the 40-byte info header. It returns the pixel data with rows reversed from
	/// BMP's bottom-up order. The stride is taken as data length divided by height: for example,
	/// width 3 at 24bpp has 9-byte rows padded to 12, so height 2 gives 24 bytes and a stride of
	/// 12.
	/// </summary>
	internal static void ExtractRawPixels(Bitmap A_0, out byte[] A_1, out int A_2)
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
		for (int i = A_0.Height - 1; i >= 0; i--)
		{
			// The first stored row is the image's bottom row, so it fills the last slot.
			memoryStream.Read(A_1, i * A_2, A_2);
		}
		memoryStream.Close();
	}

	private void ExtractRgb()
	{
		int dataSize = this.bitmap.Width * this.bitmap.Height * 3;
		this.heh = new byte[dataSize];
		int alphaSize = this.UsesAlphaPalette ? this.bitmap.Width * this.bitmap.Height : 0;
		this.hei = new byte[alphaSize];
		this.hej = new Color[0];
		byte[] raw;
		int stride;
		ExtractRawPixels(this.bitmap, out raw, out stride);
		// A negative stride starts writing at the last output row; a positive one starts at row 0.
		int target = (stride < 0) ? (this.heh.Length - this.bitmap.Width * 3) : 0;
		int alphaIndex = (stride < 0) ? (this.hei.Length - this.bitmap.Width) : 0;
		int source = 0;
		for (int y = 0; y < this.bitmap.Height; y++)
		{
			for (int x = 0; x < this.bitmap.Width; x++)
			{
				// BMP stores each pixel as blue, green, red, so the three bytes are written into
				// the triple in reverse order.
				this.heh[target + 2] = raw[source++];
				this.heh[target + 1] = raw[source++];
				this.heh[target] = raw[source++];
				target += 3;
				if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// The fourth byte of 32bpp RGB is skipped.
					source++;
				}
				else if (this.UsesAlphaPalette)
				{
					byte alpha = raw[source++];
					if (alpha < 255)
					{
						this.hasTransparency = true;
					}
					this.hei[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				source -= this.bitmap.Width * 3 * 2;
			}
		}
	}

	private void ExtractIndexed()
	{
		// Packed row width rounded up to whole bytes: 10 pixels at 4 bits give 5 bytes, and an
		// 8-byte stride leaves 3 padding bytes.
		int rowBytes = (int)Math.Ceiling((double)((float)this.bitmap.Width * (float)this.BitsPerComponent / 8f));
		int dataSize = rowBytes * this.bitmap.Height;
		this.heh = new byte[dataSize];
		int alphaSize = this.UsesAlphaPalette ? this.bitmap.Width * this.bitmap.Height : 0;
		this.hei = new byte[alphaSize];
		this.hej = this.bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] raw;
		int stride;
		ExtractRawPixels(this.bitmap, out raw, out stride);
		int padding = stride - rowBytes;
		if (this.UsesAlphaPalette)
		{
			int alphaIndex = 0;
			// Four bits give mask 15, with shifts of 4 and then 0 per byte. The pixel count stops
			// the last byte's leftover bits from being read.
			int mask = (1 << this.BitsPerComponent) - 1;
			for (int y = 0; y < this.bitmap.Height; y++)
			{
				int pixel = 0;
				for (int column = 0; column < rowBytes; column++)
				{
					this.heh[target] = raw[source++];
					for (int shift = 8 - this.BitsPerComponent; shift >= 0 && pixel < this.bitmap.Width; shift -= this.BitsPerComponent, pixel++)
					{
						int index = this.heh[target] >> shift & mask;
						Color color = this.hej[index];
						this.hei[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							this.hasTransparency = true;
						}
					}
					target++;
				}
				source += padding;
			}
			return;
		}
		for (int y = 0; y < this.bitmap.Height; y++)
		{
			for (int column = 0; column < rowBytes; column++)
			{
				this.heh[target++] = raw[source++];
			}
			source += padding;
		}
	}

	internal override Image Image
	{
		get
		{
			return this.bitmap;
		}
	}

	internal override int Width
	{
		get
		{
			return this.bitmap.Width;
		}
	}

	internal override int Height
	{
		get
		{
			return this.bitmap.Height;
		}
	}

	internal override int BitsPerComponent
	{
		get
		{
			// Every format listed maps to a bit depth, and any other format throws.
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
			throw new Exception(Pdf3DActivation.b(";H1Ry|K\"", 16));
		}
	}

	internal override ImageMode Mode
	{
		get
		{
			if (!this.IsIndexed)
			{
				return ImageMode.rwq();
			}
			return ImageMode.rws();
		}
	}

	internal override bool IsTransparent
	{
		get
		{
			return this.hasTransparency;
		}
	}

	/// <summary>
	/// True only for opaque images under 4096 bytes, so a 30×30 24bpp image, which is 2700 bytes,
	/// qualifies.
	/// </summary>
	internal override bool FitsInBuffer
	{
		get
		{
			if (this.ComputeByteSize() < 4096)
			{
				return !this.hasTransparency;
			}
			return false;
		}
	}

	internal bool UsesAlphaPalette
	{
		get
		{
			if (Image.IsAlphaPixelFormat(this.pixelFormat))
			{
				return true;
			}
			if (!this.IsIndexed)
			{
				return false;
			}
			// GDI+ sets palette flag 0x1 when palette entries carry alpha.
			return (this.bitmap.Palette.Flags & 1) == 1;
		}
	}

	internal bool IsIndexed
	{
		get
		{
			return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
		}
	}

	internal int ComputeByteSize()
	{
		// Uses the full bits per pixel, ignoring row padding.
		return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
	}
}
