/*
 * Turns a System.Drawing bitmap into raw pixel bytes, an alpha mask and a palette held in the base
 * class fields. The constructor first normalizes the pixel format, which may swap the bitmap for a
 * redrawn copy, and then dispatches on the resulting format. Both readers get their bytes from
 * ExtractBmpPixels, which saves the bitmap as BMP and returns the rows top-down. The
 * hasTransparency flag set while reading drives IsAnimated and IsIndexed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;

#pragma warning disable 1591

internal class BitmapPixelReader : ImageDataSource
	{
		private const int BitDepthOne = 1;
		private const int BitDepthTwo = 2;
		private const int BitDepthFour = 4;
		private System.Drawing.Bitmap bitmap;
		private System.Drawing.Imaging.PixelFormat pixelFormat;
		private bool hasTransparency;

		private BitmapPixelReader()
			: base() {}

		internal BitmapPixelReader(System.Drawing.Bitmap source)
			: base()
		{
			// Normalizing must run before reading: it fixes the pixelFormat field that IsIndexed2,
			// HasTransparentPalette and GetBitsPerPixel all consult.
			this.bitmap = source;
			this.NormalizePixelFormat();
			this.ReadPixels();
		}

		private void NormalizePixelFormat()
		{
			if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
				&& this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
				&& this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
			{
				// Any format other than these three is redrawn onto a fresh bitmap, and
				// pixelFormat then takes that bitmap's format.
				Bitmap converted = ImageLoader.CreateBitmap(this.bitmap.Width, this.bitmap.Height);
				using (Graphics graphics = Graphics.FromImage(converted))
				{
					graphics.DrawImage(this.bitmap, 0, 0);
					this.bitmap = converted;
				}
			}
			this.pixelFormat = this.bitmap.PixelFormat;
		}

		private void ReadPixels()
		{
			if (!this.IsIndexed2())
			  this.ReadRgbPixels();
			else
			  this.ReadIndexedPixels();
		}

		internal static void ExtractBmpPixels(Bitmap source, out byte[] pixels, out int stride)
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
			  source.Save(memoryStream, ImageFormat.Bmp);
			  memoryStream.Position = 0L;
			  using (BinaryReader binaryReader = new BinaryReader(memoryStream))
			  {
				// Steps through the standard BMP file header and the 40-byte info header, keeping
				// only the file size and the pixel data offset.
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
				memoryStream.Position = (long) dataOffset;
				// The stride is the BMP row size including padding; for example, width 3 at 24 bpp
				// gives 9 bytes padded to 12, so height 2 yields 24 bytes and a stride of 12.
				pixels = new byte[fileSize - dataOffset];
				stride = pixels.Length / source.Height;
				// BMP stores rows bottom-up, so the first stored row fills the last slot and the
				// output ends up top-down.
				for (int row = source.Height - 1; row >= 0; row--)
				{
				  memoryStream.Read(pixels, row * stride, stride);
				}
			  }
			}
		}

		private void ReadRgbPixels()
		{
			int dataSize = this.bitmap.Width * this.bitmap.Height * 3;
			this.data = new byte[dataSize];
			int maskSize = this.HasTransparentPalette() ? this.bitmap.Width * this.bitmap.Height : 0;
			this.mask = new byte[maskSize];
			this.palette = new Color[0];
			byte[] pixels = new byte[0];
			int stride = 0;
			ExtractBmpPixels(this.bitmap, out pixels, out stride);
			// With a non-negative stride both write positions start at zero.
			int dataIndex = stride < 0 ? this.data.Length - this.bitmap.Width * 3 : 0;
			int maskIndex = stride < 0 ? this.mask.Length - this.bitmap.Width : 0;
			int pixelIndex = 0;
			for (int row = 0; row < this.bitmap.Height; row++)
			{
				for (int column = 0; column < this.bitmap.Width; column++)
				{
					// BMP pixel bytes come in B, G, R order; writing them at +2, +1 and +0 stores
					// them as R, G, B.
					this.data[dataIndex + 2] = pixels[pixelIndex++];
					this.data[dataIndex + 1] = pixels[pixelIndex++];
					this.data[dataIndex] = pixels[pixelIndex++];
					dataIndex += 3;
					if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
					{
						// The unused fourth byte of 32bppRgb is skipped.
						pixelIndex++;
					}
					else if (this.HasTransparentPalette())
					{
						// For alpha formats the fourth byte is the alpha, copied into the mask;
						// any value under 255 marks the image as transparent.
						byte alpha = pixels[pixelIndex++];
						if (alpha < 255)
							this.hasTransparency = true;
						this.mask[maskIndex++] = alpha;
					}
				}
				if (stride < 0)
					pixelIndex -= this.bitmap.Width * 3 * 2;
				else
					pixelIndex = (row + 1) * stride;
			}
		}

		private void ReadIndexedPixels()
		{
			// Packed row length, rounded up: width 10 at 4 bpp gives 5 bytes, and at 1 bpp
			// ceil(1.25) gives 2.
			int rowBytes = (int) Math.Ceiling((double) ((float) this.bitmap.Width * (float) this.GetBitsPerPixel() / 8f));
			this.data = new byte[rowBytes * this.bitmap.Height];
			int maskSize = this.HasTransparentPalette() ? this.bitmap.Width * this.bitmap.Height : 0;
			this.mask = new byte[maskSize];
			this.palette = this.bitmap.Palette.Entries;
			int dataIndex = 0;
			int pixelIndex = 0;
			byte[] pixels;
			int stride;
			ExtractBmpPixels(this.bitmap, out pixels, out stride);
			int padding = stride - rowBytes;
			if (this.HasTransparentPalette())
			{
				int maskIndex = 0;
				// For 4 bpp this is 15, so a byte 0xA3 at shift 4 yields palette index 10, whose
				// alpha goes into the mask.
				int colorMask = (1 << this.GetBitsPerPixel()) - 1;
				for (int row = 0; row < this.bitmap.Height; row++)
				{
					for (int column = 0; column < rowBytes; column++)
					{
						this.data[dataIndex] = pixels[pixelIndex++];
						for (int shift = 8 - this.GetBitsPerPixel(); shift > 0; shift -= this.GetBitsPerPixel())
						{
							Color color = this.palette[this.data[dataIndex] >> shift & colorMask];
							this.mask[maskIndex++] = color.A;
							if (color.A < 255)
								this.hasTransparency = true;
						}
						dataIndex++;
					}
					pixelIndex += padding;
				}
			}
			else
			{
				for (int row = 0; row < this.bitmap.Height; row++)
				{
					for (int column = 0; column < rowBytes; column++)
					{
						this.data[dataIndex++] = pixels[pixelIndex++];
					}
					pixelIndex += padding;
				}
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
		/// Returns bits per sample rather than per pixel: 8 for the 24- and 32-bit formats, 16 for
		/// the 48- and 64-bit ones; unlisted formats throw.
		/// </summary>
		internal override int GetBitsPerPixel()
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
					throw new Exception(PdfNamedAction.DecryptString("", 12));
			}
		}

		internal override PdfPreset GetFormat()
		{
			if (!this.IsIndexed2())
			  return PdfPreset.Compact();
			return PdfPreset.Legacy();
		}

		internal override bool IsAnimated()
		{
			return this.hasTransparency;
		}

		internal override bool IsIndexed()
		{
			// GetPixelDataSize counts whole pixels, so a 32x32 image at 32 bpp gives exactly 4096
			// and falls through to false.
			if (this.GetPixelDataSize() < 4096)
			  return !this.hasTransparency;
			return false;
		}

		internal bool HasTransparentPalette()
		{
			if (Image.IsAlphaPixelFormat(this.pixelFormat))
			  return true;
			if (!this.IsIndexed2())
			  return false;
			// In GDI+ palette flags, bit value 1 marks a palette whose entries carry alpha.
			return (this.bitmap.Palette.Flags & 1) == 1;
		}

		internal bool IsIndexed2()
		{
			return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
		}

		internal int GetPixelDataSize()
		{
			return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
		}
	}
