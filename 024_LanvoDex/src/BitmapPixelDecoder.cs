/*
 * Decodes a GDI+ bitmap into raw byte arrays: a pixel buffer (RGB triples or packed palette
 * indices), an optional per-pixel alpha buffer and a palette. The constructor first redraws
 * unsupported formats into a new bitmap and records the resulting pixel format, which the decode
 * paths and format queries then read. Pixel bytes come from saving the bitmap as BMP in memory and
 * slicing out its row data. While decoding, any alpha below 255 sets a flag that the alpha and
 * small-opaque queries report.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class BitmapPixelDecoder : ImageSourceBase
{
	private BitmapPixelDecoder()
	{
	}

	internal BitmapPixelDecoder(System.Drawing.Bitmap A_0)
	{
		vgf = A_0;
		// Must run before decoding, because it may replace the bitmap and it stores the pixel
		// format that the decode step reads.
		ConvertToSupportedFormat();
		DecodePixels();
	}

	private void ConvertToSupportedFormat()
	{
		if (vgf.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb && vgf.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb && vgf.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb)
		{
			// Any format other than 32bpp ARGB, 24bpp RGB or 32bpp RGB is drawn at the origin onto
			// a new bitmap of the same size, and that bitmap replaces the stored one.
			System.Drawing.Bitmap bitmap = BitmapFactory.iml(vgf.Width, vgf.Height);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.DrawImage(vgf, 0, 0);
				vgf = bitmap;
			}
		}
		vgg = vgf.PixelFormat;
	}

	private void DecodePixels()
	{
		if (IsIndexed())
		{
			ReadIndexedPixels();
		}
		else
		{
			ReadDirectPixels();
		}
	}

	/// <summary>
	/// Reads the file size and the pixel data offset from the BMP header, then copies everything
	/// from the offset to the end. Row stride is that length divided by the height: a 3-pixel-wide
	/// 24bpp row of 9 bytes pads to 12, so height 2 gives 24 bytes and a stride of 12.
	/// </summary>
	internal static void ReadBmpPixelRows(System.Drawing.Bitmap A_0, out byte[] A_1, out int A_2)
	{
		byte[] array;
		System.IO.MemoryStream memoryStream;
		System.IO.BinaryReader binaryReader;
		int num;
		int num2;
		int num3;
		
		memoryStream = new System.IO.MemoryStream();
		A_0.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
		memoryStream.Position = 0L;
		binaryReader = new System.IO.BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		num2 = binaryReader.ReadInt32();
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
		// The remaining header fields are read only to move past them; the seek here sets the true
		// start of the pixel data.
		memoryStream.Position = num2;
		array = new byte[num - num2];
		A_2 = array.Length / A_0.Height;
		// BMP stores rows bottom-up, so the first row read fills the last slot and the array ends
		// up ordered top to bottom.
		for (num3 = A_0.Height - 1; num3 >= 0; num3--)
		{
			memoryStream.Read(array, num3 * A_2, A_2);
		}
		memoryStream.Close();
		memoryStream = null;
		A_1 = array;
	}

	private void ReadDirectPixels()
	{
		int colorLength = vgf.Width * vgf.Height * 3;
		kxt = new byte[colorLength];
		int alphaLength = HasTransparency() ? vgf.Width * vgf.Height : 0;
		kxu = new byte[alphaLength];
		kxv = new System.Drawing.Color[0];
		byte[] array = new byte[0];
		int byteLineSize = 0;
		ReadBmpPixelRows(vgf, out array, out byteLineSize);
		int colorIndex = 0;
		int alphaIndex = 0;
		int sourceIndex = 0;
		for (int row = 0; row < vgf.Height; row++)
		{
			// Each row restarts at its stride offset, so the padding bytes at the end of a row are
			// skipped.
			sourceIndex = row * byteLineSize;
			for (int column = 0; column < vgf.Width; column++)
			{
				// BMP stores blue, green, red; writing them in reverse makes each output triple
				// red, green, blue.
				kxt[colorIndex + 2] = array[sourceIndex++];
				kxt[colorIndex + 1] = array[sourceIndex++];
				kxt[colorIndex] = array[sourceIndex++];
				colorIndex += 3;
				if (vgf.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb)
				{
					// The fourth byte of 32bpp RGB is skipped and no alpha is recorded for it.
					sourceIndex++;
				}
				else if (HasTransparency())
				{
					byte alpha = array[sourceIndex++];
					if (alpha < 255)
					{
						vgh = true;
					}
					kxu[alphaIndex++] = alpha;
				}
			}
		}
	}

	private void ReadIndexedPixels()
	{
		// Bytes per packed row are width times bits per index, rounded up: width 10 at 4 bits
		// gives 40 bits, so 5 bytes.
		int rowLength = (int)Math.Ceiling((float)vgf.Width * (float)__n4e07408562bedb8b60ce05c1() / 8f);
		kxt = new byte[rowLength * vgf.Height];
		int alphaLength = HasTransparency() ? vgf.Width * vgf.Height : 0;
		kxu = new byte[alphaLength];
		kxv = vgf.Palette.Entries;
		int targetIndex = 0;
		int sourceIndex = 0;
		byte[] array;
		int byteLineSize;
		ReadBmpPixelRows(vgf, out array, out byteLineSize);
		// Stride minus the packed row length is the BMP row padding that is skipped after each
		// row.
		int padding = byteLineSize - rowLength;
		if (HasTransparency())
		{
			int alphaIndex = 0;
			// The mask isolates one index; at 4 bits it is 15.
			int mask = (1 << __n4e07408562bedb8b60ce05c1()) - 1;
			for (int row = 0; row < vgf.Height; row++)
			{
				for (int column = 0; column < rowLength; column++)
				{
					kxt[targetIndex] = array[sourceIndex++];
					// Indices are pulled from the packed byte by shifting right and masking, and
					// the alpha of each index's palette entry is copied into the alpha buffer.
					for (int shift = 8 - __n4e07408562bedb8b60ce05c1(); shift > 0; shift -= __n4e07408562bedb8b60ce05c1())
					{
						System.Drawing.Color color = kxv[(kxt[targetIndex] >> shift) & mask];
						kxu[alphaIndex++] = color.A;
						if (color.A < 255)
						{
							vgh = true;
						}
					}
					targetIndex++;
				}
				sourceIndex += padding;
			}
		}
		else
		{
			for (int row = 0; row < vgf.Height; row++)
			{
				for (int column = 0; column < rowLength; column++)
				{
					kxt[targetIndex++] = array[sourceIndex++];
				}
				sourceIndex += padding;
			}
		}
	}

	[SpecialName]
	internal override System.Drawing.Image GetCurrentImage()
	{
		return vgf;
	}

	[SpecialName]
	internal override int GetWidth()
	{
		return vgf.Width;
	}

	[SpecialName]
	internal override int GetHeight()
	{
		return vgf.Height;
	}

	/// <summary>
	/// Gives 1 or 4 for those indexed formats, 8 for 8bpp indexed and the 24- and 32-bit formats,
	/// and 16 for the 48- and 64-bit formats; any other format throws.
	/// </summary>
	[SpecialName]
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		System.Drawing.Imaging.PixelFormat pixelFormat;
		pixelFormat = vgg;
		if (pixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
		{
			return 1;
		}
		if (
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppPArgb
		)
		{
			return 8;
		}
		if (
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format48bppRgb ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppArgb ||
			pixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppPArgb
		)
		{
			return 16;
		}
		if (pixelFormat == System.Drawing.Imaging.PixelFormat.Format4bppIndexed)
		{
			return 4;
		}
		throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
	}

	/// <summary>
	/// Picks one of two ColorModel results, depending on whether the stored format is indexed.
	/// </summary>
	[SpecialName]
	internal override ColorModel __nef2d127de37b942baad06145()
	{
		if (IsIndexed())
		{
			return ColorModel.zmk();
		}
		return ColorModel.zmi();
	}

	[SpecialName]
	internal override bool HasAlphaData()
	{
		return vgh;
	}

	/// <summary>
	/// True only when the pixel data is under 4096 bytes and decoding saw no alpha below 255.
	/// </summary>
	[SpecialName]
	internal override bool IsSmallOpaqueImage()
	{
		if (GetPixelDataSize() < 4096)
		{
			return !vgh;
		}
		return false;
	}

	/// <summary>
	/// Indexed images count as transparent when the palette's has-alpha flag bit is set; other
	/// images when their format carries alpha.
	/// </summary>
	[SpecialName]
	internal bool HasTransparency()
	{
		if (IsIndexed())
		{
			return (vgf.Palette.Flags & 1) == 1;
		}
		if (System.Drawing.Image.IsAlphaPixelFormat(vgg))
		{
			return true;
		}
		return false;
	}

	[SpecialName]
	internal bool IsIndexed()
	{
		return (vgg & System.Drawing.Imaging.PixelFormat.Indexed) == System.Drawing.Imaging.PixelFormat.Indexed;
	}

	/// <summary>
	/// Width times height times bits per pixel, divided by 8: a 10 by 10 24bpp image gives 300.
	/// </summary>
	[SpecialName]
	internal int GetPixelDataSize()
	{
		return vgf.Width * vgf.Height * System.Drawing.Image.GetPixelFormatSize(vgg) / 8;
	}
}
