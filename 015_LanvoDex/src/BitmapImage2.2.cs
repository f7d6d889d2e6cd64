/*
 * Wraps a GDI+ bitmap as an image source by turning its pixels into packed bytes: RGB triples or
 * raw palette indices, plus one alpha byte per pixel when the format or palette carries alpha. The
 * constructor first redraws bitmaps of other formats onto a new bitmap. It then saves the bitmap
 * as BMP in memory and copies the pixel area out row by row. These reads also set the transparency
 * flag that IsCompact uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

class BitmapImage2 : ImageSource
{
	private Bitmap bitmap;

	private PixelFormat pixelFormat;

	private bool hasTransparency;

	private BitmapImage2()
	{
	}

	internal BitmapImage2(Bitmap image)
	{
		bitmap = image;
		// Must run before LoadPixelData, because IsIndexed and HasAlpha test the pixelFormat field
		// and only ConvertToSupportedFormat sets it.
		ConvertToSupportedFormat();
		LoadPixelData();
	}

	private void ConvertToSupportedFormat()
	{
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb && bitmap.PixelFormat != PixelFormat.Format24bppRgb && bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = GraphicsFormatHelper.CreateBitmap(bitmap.Width, bitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			graphics.DrawImage(bitmap, 0, 0);
			bitmap = converted;
		}
		// Read after any redraw, so later format checks describe the bitmap actually read rather
		// than the one passed in.
		pixelFormat = bitmap.PixelFormat;
	}

	private void LoadPixelData()
	{
		if (!IsIndexed())
		{
			ReadRgbData();
			return;
		}
		ReadIndexedData();
	}

	/// <summary>
	/// Gets raw pixel rows in top-down order by saving the image as BMP; the stride is the
	/// pixel-area length divided by the height, so it includes each row's padding.
	/// </summary>
	internal static void ExtractPixelData(Bitmap image, out byte[] data, out int stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		image.Save(memoryStream, ImageFormat.Bmp);
		memoryStream.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		int fileSize = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		int dataOffset = binaryReader.ReadInt32();
		// These eleven reads skip the 40-byte info header, since only the data offset is needed to
		// position the stream.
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
		stride = data.Length / image.Height;
		// BMP stores the bottom row first, so filling from the last row upward leaves data in
		// top-down order.
		for (int row = image.Height - 1; row >= 0; row--)
		{
			memoryStream.Read(data, row * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}

	private void ReadRgbData()
	{
		int size = bitmap.Width * bitmap.Height * 3;
		pixelData = new byte[size];
		int alphaSize = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
		alphaData = new byte[alphaSize];
		paletteColors = new Color[0];
		byte[] data;
		int stride;
		ExtractPixelData(bitmap, out data, out stride);
		int target = stride < 0 ? pixelData.Length - bitmap.Width * 3 : 0;
		int alphaIndex = stride < 0 ? alphaData.Length - bitmap.Width : 0;
		int source = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				// BMP pixels are stored blue, green, red, so writing them at offsets 2, 1 and 0
				// gives red-green-blue order.
				pixelData[target + 2] = data[source++];
				pixelData[target + 1] = data[source++];
				pixelData[target] = data[source++];
				target += 3;
				// The fourth byte of a 32bpp pixel is padding for Format32bppRgb and alpha for
				// alpha formats; any alpha below 255 marks the image transparent.
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					source++;
				}
				else if (HasAlpha())
				{
					byte alpha = data[source++];
					if (alpha < 255)
					{
						hasTransparency = true;
					}
					alphaData[alphaIndex++] = alpha;
				}
			}
			// Jumping to the next stride boundary skips row padding: for example, width 3 at 24bpp
			// gives 9 data bytes in a 12-byte stride.
			if (stride >= 0)
			{
				source = (row + 1) * stride;
			}
			else
			{
				source -= bitmap.Width * 3 * 2;
			}
		}
	}

	private void ReadIndexedData()
	{
		// Packed index bytes per row: for example, width 10 at 4 bits gives ceil(40/8) = 5, and
		// width 10 at 1 bit gives ceil(1.25) = 2.
		int rowLength = (int)Math.Ceiling((float)bitmap.Width * (float)GetBitsPerComponent() / 8f);
		int size = rowLength * bitmap.Height;
		pixelData = new byte[size];
		int alphaSize = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
		alphaData = new byte[alphaSize];
		paletteColors = bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		byte[] data;
		int stride;
		ExtractPixelData(bitmap, out data, out stride);
		int padding = stride - rowLength;
		if (HasAlpha())
		{
			int alphaIndex = 0;
			// Each packed byte is unpacked from its high bits down; at 4 bits the shift goes 4
			// then 0 with mask 15, and the column < width test stops at unused bits in a row's
			// last byte.
			int mask = (1 << GetBitsPerComponent()) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				int column = 0;
				for (int index = 0; index < rowLength; index++)
				{
					pixelData[target] = data[source++];
					for (int shift = 8 - GetBitsPerComponent(); shift >= 0 && column < bitmap.Width; shift -= GetBitsPerComponent())
					{
						// Alpha comes from the palette entry each index selects.
						Color color = paletteColors[pixelData[target] >> shift & mask];
						alphaData[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							hasTransparency = true;
						}
						column++;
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
				for (int index = 0; index < rowLength; index++)
				{
					pixelData[target++] = data[source++];
				}
				source += padding;
			}
		}
	}

	[SpecialName]
	internal override Image GetImage()
	{
		return bitmap;
	}

	[SpecialName]
	internal override int GetWidth()
	{
		return bitmap.Width;
	}

	[SpecialName]
	internal override int GetHeight()
	{
		return bitmap.Height;
	}

	/// <summary>
	/// Bits per channel, or per palette index for indexed formats; formats not listed throw.
	/// </summary>
	[SpecialName]
	internal override int GetBitsPerComponent()
	{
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
			throw new Exception(PdfNamedAction.DecodeString("Dö!¨gÛ% ²®?,_3Ù\"¹B£$C´@Søà(éó³NñÕû$IÌØBÐûÙY{£ÉL/", 11));
		}
	}

	[SpecialName]
	internal override TokenPair GetColorSpace()
	{
		if (!IsIndexed())
		{
			return TokenPair.Normal();
		}
		return TokenPair.Bold();
	}

	[SpecialName]
	internal override bool HasTransparency()
	{
		return hasTransparency;
	}

	[SpecialName]
	internal override bool IsCompact()
	{
		// Compact only when opaque and under 4096 bytes; for example, 32x32 at 24bpp is 32*32*24/8
		// = 3072 bytes.
		if (GetDataSize() < 4096)
		{
			return !hasTransparency;
		}
		return false;
	}

	[SpecialName]
	internal bool HasAlpha()
	{
		if (Image.IsAlphaPixelFormat(pixelFormat))
		{
			return true;
		}
		if (!IsIndexed())
		{
			return false;
		}
		// An indexed format counts as having alpha when the palette's HasAlpha flag (value 1 of
		// PaletteFlags) is set.
		return (bitmap.Palette.Flags & 1) == 1;
	}

	[SpecialName]
	internal bool IsIndexed()
	{
		return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}

	[SpecialName]
	internal int GetDataSize()
	{
		return bitmap.Width * bitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
	}
}
