/*
 * Reads a Bitmap into byte arrays of pixel data, alpha values and palette. The constructor redraws
 * any bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp RGB, records its format, then extracts
 * either RGB triples plus an alpha plane or packed palette indices. Both paths take raw bytes from
 * ReadRawPixels, which copies BMP rows top-down. The transparent flag set during extraction drives
 * IsTransparent and IsCacheable.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

    internal partial class PixelDataReader : ImageData
    {
		private PixelDataReader()
		{
		}

		/// <summary>
		/// NormalizeFormat must run first, because it sets pixelFormat, which ExtractPixels and the
		/// format checks it calls all read.
		/// </summary>
		internal PixelDataReader(Bitmap image)
		{
			bitmap = image;
			NormalizeFormat();
			ExtractPixels();
		}

		private void NormalizeFormat()
		{
			Graphics graphics = null;
			Bitmap converted = null;
			// Other formats, such as premultiplied ARGB or 8bpp indexed, are redrawn at the same
			// size onto a bitmap from BitmapFactory.Create.
			if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
				&& bitmap.PixelFormat != PixelFormat.Format24bppRgb
				&& bitmap.PixelFormat != PixelFormat.Format32bppRgb)
			{
				converted = BitmapFactory.Create(bitmap.Width, bitmap.Height);
				graphics = Graphics.FromImage(converted);
				try
				{
					graphics.DrawImage(bitmap, 0, 0);
					bitmap = converted;
				}
				finally
				{
					if (graphics != null)
					{
						graphics.Dispose();
					}
				}
			}
			pixelFormat = bitmap.PixelFormat;
		}

		private void ExtractPixels()
		{
			if (!IsIndexedFormat())
			{
				ExtractRgb();
			}
			else
			{
				ExtractIndexed();
			}
		}

		/// <summary>
		/// Saves the image to BMP in memory, keeps the file size and pixel data offset from the
		/// 14-byte file header, and reads past the 40-byte info header.
		/// </summary>
		internal static void ReadRawPixels(Bitmap image, out byte[] data, out int stride)
		{
			MemoryStream memoryStream = new MemoryStream();
			image.Save(memoryStream, ImageFormat.Bmp);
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
			memoryStream.Position = dataOffset;
			data = new byte[fileSize - dataOffset];
			// Stride includes the BMP padding of each row to 4 bytes: a 3-pixel 24bpp row holds 9
			// bytes but takes 12.
			stride = data.Length / image.Height;
			// BMP stores rows bottom-up, so the first row read goes into the last slot, leaving
			// data ordered top-down.
			for (int i = image.Height - 1; i >= 0; i--)
			{
				memoryStream.Read(data, i * stride, stride);
			}
			memoryStream.Close();
			memoryStream = null;
		}

		private void ExtractRgb()
		{
			// Three bytes per pixel in RGB order; alpha, when present, goes to a separate array
			// with one byte per pixel.
			pixelData = new byte[bitmap.Width * bitmap.Height * 3];
			int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
			alphaData = new byte[alphaLength];
			palette = new Color[0];
			byte[] raw = new byte[0];
			int stride = 0;
			ReadRawPixels(bitmap, out raw, out stride);
			int target = stride < 0 ? pixelData.Length - bitmap.Width * 3 : 0;
			int alphaIndex = stride < 0 ? alphaData.Length - bitmap.Width : 0;
			int source = 0;
			for (int row = 0; row < bitmap.Height; row++)
			{
				int rowStart = source;
				for (int column = 0; column < bitmap.Width; column++)
				{
					// BMP bytes come as blue, green, red, so they are written back to front.
					pixelData[target + 2] = raw[source++];
					pixelData[target + 1] = raw[source++];
					pixelData[target] = raw[source++];
					target += 3;
					if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
					{
						// The fourth byte of 32bpp RGB carries no alpha and is skipped.
						source++;
					}
					else if (HasAlphaChannel())
					{
						byte alpha = raw[source++];
						if (alpha < byte.MaxValue)
						{
							// One pixel below full opacity marks the whole image transparent.
							transparent = true;
						}
						alphaData[alphaIndex++] = alpha;
					}
				}
				if (stride >= 0)
				{
					// Jumping from the row start by stride skips the row's padding bytes.
					source = rowStart + stride;
				}
				else
				{
					source -= bitmap.Width * 3 * 2;
				}
			}
		}

		private void ExtractIndexed()
		{
			// Packed row length in bytes without padding: width 10 at 4 bits is 40 bits, or 5
			// bytes; at 1 bit, 1.25 rounds up to 2.
			int rowBytes = (int)Math.Ceiling((double)((float)bitmap.Width * (float)GetBitsPerComponent() / 8f));
			pixelData = new byte[rowBytes * bitmap.Height];
			int alphaLength = HasAlphaChannel() ? bitmap.Width * bitmap.Height : 0;
			alphaData = new byte[alphaLength];
			palette = bitmap.Palette.Entries;
			int target = 0;
			int source = 0;
			byte[] raw;
			int stride;
			ReadRawPixels(bitmap, out raw, out stride);
			int padding = stride - rowBytes;
			if (HasAlphaChannel())
			{
				int alphaIndex = 0;
				// Keeps the low bits of one palette index: 4 bits gives 15, 1 bit gives 1.
				int mask = (1 << GetBitsPerComponent()) - 1;
				for (int row = 0; row < bitmap.Height; row++)
				{
					for (int column = 0; column < rowBytes; column++)
					{
						pixelData[target] = raw[source++];
						for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
						{
							int paletteIndex = pixelData[target] >> shift & mask;
							Color color = palette[paletteIndex];
							alphaData[alphaIndex++] = color.A;
							if (color.A < byte.MaxValue)
							{
								transparent = true;
							}
						}
						target++;
					}
					source += padding;
				}
			}
			else
			{
				for (int row = 0; row < bitmap.Height; row++)
				{
					for (int column = 0; column < rowBytes; column++)
					{
						pixelData[target++] = raw[source++];
					}
					source += padding;
				}
			}
		}

		internal override Image GetImage()
		{
			return bitmap;
		}

		internal override int GetWidth()
		{
			return bitmap.Width;
		}

		internal override int GetHeight()
		{
			return bitmap.Height;
		}

		internal override int GetBitsPerComponent()
		{
			// Bits per colour component, not per pixel, so 24bpp and 32bpp formats both give 8;
			// any format not listed throws.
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
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return 16;
			default:
				throw new Exception(PdfNamedAction.b(":;3<02=?d?DH75H;f8@xnxlxhA;;;xxu~zzgdclje768;?l:b:e0b=8?;u-wgssdyssacqegiua\"!otu)u\".", 7));
			}
		}

		internal override ColorModel GetColorModel()
		{
			if (!IsIndexedFormat())
			{
				return ColorModel.CreateRgb();
			}
			return ColorModel.CreateIndexed();
		}

		internal override bool IsTransparent()
		{
			return transparent;
		}

		internal override bool IsCacheable()
		{
			// Only images under 4096 bytes without transparency qualify; a 32 by 32 image at 32
			// bits is exactly 4096 bytes and does not.
			if (GetDataSize() < 4096)
			{
				return !transparent;
			}
			return false;
		}

		internal bool HasAlphaChannel()
		{
			if (Image.IsAlphaPixelFormat(pixelFormat))
			{
				return true;
			}
			if (!IsIndexedFormat())
			{
				return false;
			}
			// Value 1 in the palette flags is the GDI+ HasAlpha flag.
			return (bitmap.Palette.Flags & 1) == 1;
		}

		internal bool IsIndexedFormat()
		{
			return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
		}

		internal int GetDataSize()
		{
			return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
		}
    }
