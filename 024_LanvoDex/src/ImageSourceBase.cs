/*
 * Wraps a Bitmap and splits its pixels into the inherited buffers: kqf for color or index bytes,
 * kqg for per-pixel alpha and kqh for the palette. The constructor first redraws unsupported
 * formats onto a new bitmap, then reads pixels from an in-memory BMP encoding of it. The RGB path
 * reorders bytes per pixel and the indexed path copies each row without its padding. Either path
 * sets hasTransparency when it meets an alpha below 255, which HasTransparency and IsOpaque then
 * report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class ImageSourceBase : ImageBase
{
	private Bitmap bitmap;
	private PixelFormat pixelFormat;
	private bool hasTransparency;

	private ImageSourceBase() { }

	internal ImageSourceBase(Bitmap source)
	{
		bitmap = source;
		NormalizePixelFormat();
		ReadPixels();
	}

	private void NormalizePixelFormat()
	{
		// Only 32bpp ARGB, 24bpp RGB and 32bpp RGB are kept as they are; any other format is drawn
		// onto the bitmap from BitmapFactory2.ifk. The pixel format is read after that
		// replacement, so later methods see the converted format.
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb &&
			bitmap.PixelFormat != PixelFormat.Format24bppRgb &&
			bitmap.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap converted = BitmapFactory2.ifk(bitmap.Width, bitmap.Height);
			Graphics graphics = Graphics.FromImage(converted);
			try
			{
				graphics.DrawImage(bitmap, 0, 0);
				bitmap = converted;
			}
			finally
			{
				if (graphics != null)
					graphics.Dispose();
			}
		}
		pixelFormat = bitmap.PixelFormat;
	}
	private void ReadPixels()
	{
		if (!IsIndexed())
			ReadRgbPixels();
		else
			ReadIndexedPixels();
	}

	/// <summary>
	/// Reads the file size at byte 2 and the pixel-data offset at byte 10 of the BMP header, skips
	/// the info-header fields, and takes every byte from that offset to the end. Stride is total
	/// bytes over height, padding included. BMP rows are stored bottom-up, so writing them at
	/// descending row indices leaves the top row first.
	/// </summary>
	internal static void ExtractBmpPixels(Bitmap source, out Byte[] pixels, out Int32 stride)
	{
		MemoryStream memoryStream = new MemoryStream();
		source.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Bmp);
		memoryStream.Position = 0;
		BinaryReader binaryReader = new BinaryReader(memoryStream);
		binaryReader.ReadBytes(2);
		Int32 num = binaryReader.ReadInt32();
		binaryReader.ReadBytes(4);
		Int32 num2 = binaryReader.ReadInt32();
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
		memoryStream.Position = (long)num2;
		pixels = new byte[num - num2];
		stride = pixels.Length / source.Height;
		for (int i = source.Height - 1; i >= 0; i--)
		{
			memoryStream.Read(pixels, i * stride, stride);
		}
		memoryStream.Close();
		memoryStream = null;
	}
	private void ReadRgbPixels()
	{
		// Three bytes per pixel with no row padding; BMP stores blue, green, red, so the loop
		// writes them back to front to give red, green, blue.
		Int32 num = bitmap.Width * bitmap.Height * 3;
		kqf = new byte[num];
		// The alpha buffer gets one byte per pixel only for formats that carry alpha, and kqh is
		// empty because RGB data has no palette.
		Int32 alphaSize = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
		kqg = new byte[alphaSize];
		kqh = new Color[0];
		Byte[] array; Int32 num2; ExtractBmpPixels(bitmap, out array, out num2);
		int target = num2 < 0 ? kqf.Length - bitmap.Width * 3 : 0;
		int alphaTarget = num2 < 0 ? kqg.Length - bitmap.Width : 0;
		int source = 0;
		for (int row = 0; row < bitmap.Height; row++)
		{
			for (int column = 0; column < bitmap.Width; column++)
			{
				kqf[target + 2] = array[source++];
				kqf[target + 1] = array[source++];
				kqf[target] = array[source++];
				target += 3;
				// The fourth byte of 32bpp RGB is unused and skipped; in alpha formats it is the
				// alpha value.
				if (bitmap.PixelFormat == PixelFormat.Format32bppRgb)
				{
					source++;
				}
				else if (HasAlpha())
				{
					Byte b = array[source++];
					if (b < 255)
						hasTransparency = true;
					kqg[alphaTarget++] = b;
				}
			}
			if (num2 < 0)
				source -= bitmap.Width * 3 * 2;
		}
	}
	private void ReadIndexedPixels()
	{
		// Unpadded bytes per row. For example, a width of 10 at 4 bits gives ceil(40 / 8) = 5, so
		// a BMP stride of 8 leaves 3 padding bytes to skip per row.
		Int32 num = (Int32)Math.Ceiling((Single)bitmap.Width * (Single)BitsPerComponent() / 8f);
		Int32 num2 = num * bitmap.Height;
		kqf = new byte[num2];
		Int32 alphaSize = HasAlpha() ? bitmap.Width * bitmap.Height : 0;
		kqg = new byte[alphaSize];
		kqh = bitmap.Palette.Entries;
		int target = 0;
		int source = 0;
		Byte[] array; Int32 stride; ExtractBmpPixels(bitmap, out array, out stride);
		int padding = stride - num;
		if (HasAlpha())
		{
			int alphaTarget = 0;
			int mask = (1 << BitsPerComponent()) - 1;
			for (int row = 0; row < bitmap.Height; row++)
			{
				for (int column = 0; column < num; column++)
				{
					kqf[target] = array[source++];
					// Each index is taken by shifting the byte and masking with (1 << bits) - 1,
					// and the alpha of its palette entry is copied to kqg.
					for (int shift = 8 - BitsPerComponent(); shift > 0; shift -= BitsPerComponent())
					{
						Color color = kqh[kqf[target] >> shift & mask];
						kqg[alphaTarget++] = color.A;
						if (color.A < 255)
							hasTransparency = true;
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
				for (int column = 0; column < num; column++)
				{
					kqf[target++] = array[source++];
				}
				source += padding;
			}
		}
	}
	internal override System.Drawing.Image Image() => bitmap;

	internal override int Width() => bitmap.Width;

	internal override int Height() => bitmap.Height;

	internal override int BitsPerComponent()
	{
		// Gives bits per color component, not per pixel: 24bpp and 32bpp formats give 8. Any
		// format outside the listed cases throws.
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
				throw new Exception(PdfNamedAction.b("", 17));
		}
	}

	internal override PdfNames2 ColorSpace()
	{
		if (IsIndexed())
			return PdfNames2.xrq();
		return PdfNames2.xro();
	}

	internal override bool HasTransparency() => hasTransparency;

	/// <summary>
	/// True only for data under 4096 bytes with no alpha below 255; a 32x32 image at 32bpp is
	/// exactly 4096 bytes and so gives false.
	/// </summary>
	internal override bool IsOpaque()
	{
		return ByteSize() < 4096 && !hasTransparency;
	}

	internal bool HasAlpha()
	{
		if (System.Drawing.Image.IsAlphaPixelFormat(pixelFormat))
			return true;
		// Indexed images count as having alpha when bit 1 of the palette flags is set.
		if (IsIndexed())
			return (bitmap.Palette.Flags & 1) == 1;
		return false;
	}
	internal bool IsIndexed() => (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	/// <summary>
	/// Width times height times bits per pixel over 8; for example, 100x50 at 24bpp gives 15000.
	/// </summary>
	internal int ByteSize() => bitmap.Width * bitmap.Height * System.Drawing.Image.GetPixelFormatSize(pixelFormat) / 8;
}
