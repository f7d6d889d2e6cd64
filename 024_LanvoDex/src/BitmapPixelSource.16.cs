/*
 * Wraps a Bitmap and flattens its pixels into byte arrays. The constructor first normalizes the
 * pixel format, then fills hda with pixel bytes, hdb with per-pixel alpha, and hdc with the
 * palette. Pixel bytes come from the bitmap's own BMP encoding, which ExtractBmpRows parses into
 * top-down rows. The getters report size, bit depth, color model and whether any pixel is less
 * than fully opaque.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class BitmapPixelSource : BaseImageSource
{
	private Bitmap image;

	private PixelFormat pixelFormat;

	/// <summary>
	/// Set only when extraction sees an alpha value below 255.
	/// </summary>
	private bool hasAlpha;

	private BitmapPixelSource()
	{
	}

	internal BitmapPixelSource(Bitmap image)
	{
		this.image = image;
		// Must run before extraction, because ExtractPixels, IsIndexed and HasTransparency all
		// read pixelFormat.
		NormalizeFormat();
		ExtractPixels();
	}

	private void NormalizeFormat()
	{
		if (image.PixelFormat == PixelFormat.Format32bppArgb || image.PixelFormat == PixelFormat.Format24bppRgb || image.PixelFormat == PixelFormat.Format32bppRgb)
		{
			pixelFormat = image.PixelFormat;
			return;
		}
		// Any other format, indexed ones included, is redrawn onto the bitmap returned by fph, and
		// pixelFormat then takes that bitmap's format.
		Bitmap bitmap = BitmapFactory2.fph(image.Width, image.Height);
		Graphics.FromImage(bitmap).DrawImage(image, 0, 0);
		image = bitmap;
		pixelFormat = image.PixelFormat;
	}

	private void ExtractPixels()
	{
		if (!IsIndexed())
		{
			ExtractRgbData();
			return;
		}
		ExtractIndexedData();
	}

	internal static void ExtractBmpRows(Bitmap A_0, out byte[] A_1, out int A_2)
	{
		using MemoryStream memoryStream = new MemoryStream();
		A_0.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		// Skips the two-byte signature, then reads the file size and, after four reserved bytes,
		// the pixel data offset; the remaining header fields are read and discarded.
		binaryReader.ReadBytes(2);
		long num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		long num2 = binaryReader.ReadInt32();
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
		// Each row's length is the pixel array size divided by the height, e.g. width 3 at 24 bits
		// gives 9 bytes padded to 12.
		A_1 = new byte[num - num2];
		A_2 = A_1.Length / A_0.Height;
		// BMP stores rows bottom-up, so the first row read is placed at the last slot, giving
		// top-down order.
		for (int num3 = A_0.Height - 1; num3 >= 0; num3--)
		{
			memoryStream.Read(A_1, num3 * A_2, A_2);
		}
	}

	private void ExtractRgbData()
	{
		int num = image.Width * image.Height * 3;
		hda = new byte[num];
		int alphaLength = HasTransparency() ? image.Width * image.Height : 0;
		hdb = new byte[alphaLength];
		hdc = new Color[0];
		byte[] rows;
		int stride;
		ExtractBmpRows(image, out rows, out stride);
		int target = (stride < 0) ? (hda.Length - image.Width * 3) : 0;
		int alphaIndex = (stride < 0) ? (hdb.Length - image.Width) : 0;
		int source = 0;
		for (int y = 0; y < image.Height; y++)
		{
			int rowStart = source;
			for (int x = 0; x < image.Width; x++)
			{
				// BMP pixels are stored blue, green, red, so the bytes are written in reverse to
				// yield RGB.
				hda[target + 2] = rows[source++];
				hda[target + 1] = rows[source++];
				hda[target] = rows[source++];
				target += 3;
				if (image.PixelFormat == PixelFormat.Format32bppRgb)
				{
					// The fourth byte of a 32bppRgb pixel carries no alpha and is skipped.
					source++;
				}
				else if (HasTransparency())
				{
					byte alpha = rows[source++];
					if (alpha < 255)
					{
						hasAlpha = true;
					}
					hdb[alphaIndex++] = alpha;
				}
			}
			if (stride < 0)
			{
				source -= image.Width * 3 * 2;
			}
			else
			{
				// Jumping by stride skips the row's padding bytes.
				source = rowStart + stride;
			}
		}
	}

	private void ExtractIndexedData()
	{
		// Packed bytes per row, e.g. width 10 at 4 bits gives ceil(40 / 8) = 5.
		int num = (int)Math.Ceiling((float)image.Width * (float)GetBitsPerComponent() / 8f);
		int num2 = num * image.Height;
		hda = new byte[num2];
		int alphaLength = HasTransparency() ? image.Width * image.Height : 0;
		hdb = new byte[alphaLength];
		hdc = image.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] rows;
		int stride;
		ExtractBmpRows(image, out rows, out stride);
		// Bytes to skip after each row, e.g. stride 8 minus 5 gives 3.
		int padding = stride - num;
		if (HasTransparency())
		{
			int alphaIndex = 0;
			// Mask that isolates one palette index, e.g. 15 for 4 bits.
			int mask = (1 << GetBitsPerComponent()) - 1;
			for (int y = 0; y < image.Height; y++)
			{
				for (int x = 0; x < num; x++)
				{
					hda[target] = rows[source++];
					for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
					{
						// The palette entry's alpha becomes the pixel's alpha.
						Color color = hdc[(hda[target] >> shift) & mask];
						hdb[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							hasAlpha = true;
						}
					}
					target++;
				}
				source += padding;
			}
			return;
		}
		for (int i = 0; i < image.Height; i++)
		{
			for (int j = 0; j < num; j++)
			{
				hda[target++] = rows[source++];
			}
			source += padding;
		}
	}

	internal override Image GetImage()
	{
		return image;
	}

	internal override int GetWidth()
	{
		return image.Width;
	}

	internal override int GetHeight()
	{
		return image.Height;
	}

	internal override int GetBitsPerComponent()
	{
		return pixelFormat switch
		{
			PixelFormat.Format1bppIndexed => 1, 
			PixelFormat.Format4bppIndexed => 4, 
			PixelFormat.Format8bppIndexed => 8, 
			PixelFormat.Format24bppRgb => 8, 
			PixelFormat.Format32bppRgb => 8, 
			PixelFormat.Format32bppArgb => 8, 
			PixelFormat.Format32bppPArgb => 8, 
			PixelFormat.Format48bppRgb => 16, 
			PixelFormat.Format64bppArgb => 16, 
			PixelFormat.Format64bppPArgb => 16, 
			_ => throw new Exception("Unsupported pixel format"), 
		};
	}

	internal override ColorModel GetColorModel()
	{
		if (!IsIndexed())
		{
			return ColorModel.qcy();
		}
		return ColorModel.qda();
	}

	internal override bool HasAlpha()
	{
		return hasAlpha;
	}

	internal override bool IsSmallAndOpaque()
	{
		// For example, 32 by 32 pixels at 32 bits is 4096 bytes, so it is not counted as small.
		if (GetDataSize() >= 4096)
		{
			return false;
		}
		return !hasAlpha;
	}

	internal bool HasTransparency()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// Palette flag bit 1 marks a palette whose entries carry alpha.
		return (image.Palette.Flags & 1) == 1;
	}

	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	internal int GetDataSize()
	{
		return image.Width * image.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
