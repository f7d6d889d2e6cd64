/*
 * Turns a GDI+ bitmap into an 8-bit grayscale pixel buffer for one rectangle of it, together with
 * a 256-bin histogram of the gray levels. The constructor checks the rectangle and copies the
 * bitmap. It locks the whole bitmap's bits, copies them into a managed array and picks a converter
 * by pixel format. That converter fills a full-image gray buffer stored row by row, at index y *
 * width + x. The result is then cropped to the rectangle and the histogram is recomputed from the
 * cropped pixels, so the width, height and histogram all describe the rectangle. Callers can read
 * the buffer, replace it through SetGrayPixels, or write it back out as an image with
 * SaveGrayscale.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal sealed class GrayscaleImage
{
    /// <summary>
    /// These accessor methods return the same fields as the properties below; the arrays are handed
    /// out by reference, so changes a caller makes show up in this object.
    /// </summary>
    internal int GetWidth() { return width; }
    internal int GetHeight() { return height; }
    internal byte[] GetPixels() { return grayPixels; }
    internal long[] GetHistogram() { return histogram; }
    internal Bitmap GetImage() { return source; }

	/// <summary>
	/// Separate copy of the input bitmap made in the constructor, returned by Source and GetImage.
	/// </summary>
	private Bitmap source;
	/// <summary>
	/// Row-major gray levels of the cropped region, Width * Height bytes.
	/// </summary>
	private byte[] grayPixels;
	private int height;
	private int width;
	/// <summary>
	/// Count of pixels at each gray level 0..255 in grayPixels.
	/// </summary>
	private long[] histogram;
	public int Height
	{
		get
		{
			return height;
		}
	}
	public int Width
	{
		get
		{
			return width;
		}
	}
	/// <summary>
	/// For 1-bit images each palette entry's brightness (0..1) is scaled to 0..255. A 2048-entry
	/// table indexed by (byte &lt;&lt; 3) | bit position then gives the gray level of any pixel
	/// without per-pixel bit masking.
	/// </summary>
	private static void Convert1bppIndexed(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, Color[] palette, long[] histogram)
	{
		int count = palette.Length;
		int[] levels = new int[count];
		for (int i = 0; i < count; i++)
		{
			levels[i] = (int)(palette[i].GetBrightness() * 255f);
		}
		// Masks run 128, 64, ..., 1, so pixel 0 of a byte is its most significant bit.
		byte[] masks = new byte[8];
		byte mask = 128;
		for (int j = 0; j < 8; j++)
		{
			masks[j] = mask;
			mask = (byte)(mask / 2);
		}
		int[] lookup = new int[2048];
		int value = 0;
		while (value < 256)
		{
			for (int k = 0; k < 8; k++)
			{
				// Example: byte 0xA0 (160) at position 2 uses mask 32, and 160 & 32 is nonzero, so
				// levels[1] is used; at position 1, 160 & 64 is 0, so levels[0] is used.
				lookup[(value << 3) | k] = ((((value & masks[k & 7]) == 0) ? levels[0] : levels[1]));
			}
			value++;
		}
		for (int l = 0; l < width; l++)
		{
			for (int m = 0; m < height; m++)
			{
				// Eight pixels share a byte, so the byte column is x >> 3 and the bit position is
				// x & 7.
				int offset = (m + offsetY) * stride + ((l + offsetX) >> 3);
				int level = lookup[(data[offset] << 3) | (l & 7)];
				// Brightness * 255 never goes above 255 or below 0, so this clamp only guards the
				// byte cast.
				gray[m * width + l] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[m * width + l]]++;
			}
		}
	}
	/// <summary>
	/// Each pixel is three 16-bit channels, six bytes in all. Gray is HSL lightness, (max + min) /
	/// 2, taken from the raw 16-bit values.
	/// </summary>
	private static void Convert48bppRgb(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// (x << 1) + (x << 2) is x * 6; for example x = 3 gives 6 + 12 = 18 bytes into the
				// row.
				int offset = (j + offsetY) * stride + (((i + offsetX) << 1) + ((i + offsetX) << 2));
				offset += Marshal.SizeOf(typeof(ushort));
				ushort first = BitConverter.ToUInt16(data, offset);
				offset += Marshal.SizeOf(typeof(ushort));
				ushort second = BitConverter.ToUInt16(data, offset);
				offset += Marshal.SizeOf(typeof(ushort));
				ushort third = BitConverter.ToUInt16(data, offset);
				// Channel values here go up to 65535, so the clamp below saturates most non-dark
				// pixels. For example, 40000, 100 and 200 give (40000 + 100) / 2 = 20050, which
				// becomes 255.
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert64bppArgb(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// Eight bytes per pixel, so the byte column is x << 3.
				int offset = (j + offsetY) * stride + ((i + offsetX) << 3);
				offset += Marshal.SizeOf(typeof(ushort));
				ushort first = BitConverter.ToUInt16(data, offset);
				offset += Marshal.SizeOf(typeof(ushort));
				ushort second = BitConverter.ToUInt16(data, offset);
				offset += Marshal.SizeOf(typeof(ushort));
				ushort third = BitConverter.ToUInt16(data, offset);
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert24bppRgb(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// Three bytes per pixel. Lightness uses only max and min, so the channel order in
				// memory does not change the result.
				int offset = (j + offsetY) * stride + ((i + offsetX) + (i + offsetX) + (i + offsetX));
				int first = data[offset++];
				int second = data[offset++];
				int third = data[offset];
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert32bppRgb(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				int offset = (j + offsetY) * stride + ((i + offsetX) << 2);
				int first = data[offset];
				int second = data[++offset];
				int third = data[++offset];
				// Only the first three of the four bytes per pixel are read; the fourth does not
				// affect the gray level.
				int level = (Math.Max(Math.Max(third, second), first) + Math.Min(Math.Min(third, second), first)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert32bppArgb(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				int offset = j * stride + (i << 2);
				int first = data[offset];
				int second = data[++offset];
				int third = data[++offset];
				// Unlike the other converters, this uses the plain mean of three bytes; for
				// example 30, 60 and 90 give 60.
				int level = (third + second + first) / 3;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert16bppGrayScale(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// Two bytes per pixel, read as one 16-bit value in host byte order.
				int offset = (j + offsetY) * stride + ((i + offsetX) << 1);
				ushort value = BitConverter.ToUInt16(data, offset);
				int first = (value & 0x1F) << 3;
				value = (ushort)(value >> 5);
				int second = (value & 0x1F) << 2;
				value = (ushort)(value >> 5);
				int third = (value & 0x1F) << 3;
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert16bppRgb555(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				int offset = (j + offsetY) * stride + ((i + offsetX) << 1);
				ushort value = BitConverter.ToUInt16(data, offset);
				// Each 5-bit field is shifted left by 3, giving 0..248. For example 0x7FFF gives
				// 248 for every channel, so the level is 248.
				int first = (value & 0x1F) << 3;
				value = (ushort)(value >> 5);
				int second = (value & 0x1F) << 3;
				value = (ushort)(value >> 5);
				int third = (value & 0x1F) << 3;
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert16bppRgb565(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				int offset = (j + offsetY) * stride + ((i + offsetX) << 1);
				ushort value = BitConverter.ToUInt16(data, offset);
				int first = (value & 0x1F) << 3;
				value = (ushort)(value >> 5);
				int second = (value & 0x1F) << 2;
				value = (ushort)(value >> 5);
				int third = (value & 0x1F) << 3;
				int level = (Math.Max(Math.Max(first, second), third) + Math.Min(Math.Min(first, second), third)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert4bppIndexed(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, Color[] palette, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// Two pixels share a byte. Even x takes the high nibble and odd x the low nibble;
				// for example x = 5 reads byte 2 and uses its low nibble as the palette index.
				int offset = (j + offsetY) * stride + ((i + offsetX) >> 1);
				byte b = data[offset];
				Color color = ((i & 1) != 0) ? palette[b & 0xF] : palette[b >> 4];
				int r = color.R;
				int g = color.G;
				int blue = color.B;
				int level = (Math.Max(Math.Max(r, g), blue) + Math.Min(Math.Min(r, g), blue)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	private static void Convert8bppIndexed(byte[] gray, byte[] data, int stride, int offsetX, int offsetY, int width, int height, Color[] palette, long[] histogram)
	{
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// One byte per pixel, used directly as a palette index; gray is the lightness of
				// that palette color.
				int offset = (j + offsetY) * stride + (i + offsetX);
				Color color = palette[data[offset]];
				int r = color.R;
				int g = color.G;
				int blue = color.B;
				int level = (Math.Max(Math.Max(r, g), blue) + Math.Min(Math.Min(r, g), blue)) / 2;
				gray[j * width + i] = ((level <= 255) ? ((level > 0) ? ((byte)level) : (byte)0) : byte.MaxValue);
				histogram[gray[j * width + i]]++;
			}
		}
	}
	public GrayscaleImage(Bitmap bitmap, Rectangle region)
	{
		// Right and Bottom are exclusive, so a region ending exactly at the bitmap edge passes
		// these checks.
		if (region.X < 0)
		{
			throw new System.ArgumentException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
		}
		if (region.Y < 0)
		{
			throw new System.ArgumentException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
		}
		if (region.Right > bitmap.Width)
		{
			throw new System.ArgumentException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
		}
		if (region.Bottom > bitmap.Height)
		{
			throw new System.ArgumentException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
		}
		long[] counts = new long[256];
		int fullWidth = bitmap.Width;
		int fullHeight = bitmap.Height;
		// Both offsets stay 0: conversion always covers the whole bitmap, and the region is
		// applied afterwards by Crop.
		int offsetX = 0;
		int offsetY = 0;
		byte[] pixels = new byte[fullWidth * fullHeight];
		source = new Bitmap(bitmap);
		// The whole bitmap is locked in its own pixel format, so each converter reads the native
		// layout and stride.
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
		int stride = bitmapData.Stride;
		// The stride can be negative for bottom-up bitmaps, so its absolute value sizes the copy.
		int length = Math.Abs(stride) * fullHeight;
		byte[] data = new byte[length];
		Marshal.Copy(bitmapData.Scan0, data, 0, length);
		PixelFormat pixelFormat = bitmap.PixelFormat;
		switch (pixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
			Convert1bppIndexed(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, bitmap.Palette.Entries, counts);
			break;
		case PixelFormat.Format4bppIndexed:
			Convert4bppIndexed(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, bitmap.Palette.Entries, counts);
			break;
		case PixelFormat.Format8bppIndexed:
			Convert8bppIndexed(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, bitmap.Palette.Entries, counts);
			break;
		// The 1-bit alpha in Argb1555 sits above the three 5-bit fields, and the converter never
		// reads it. The same holds for the PArgb cases below, which share the plain Argb
		// converters.
		case PixelFormat.Format16bppArgb1555:
			Convert16bppRgb555(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format16bppRgb555:
			Convert16bppRgb555(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format16bppRgb565:
			Convert16bppRgb565(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format16bppGrayScale:
			Convert16bppGrayScale(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format24bppRgb:
			Convert24bppRgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format32bppRgb:
			Convert32bppRgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format32bppArgb:
			Convert32bppArgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format32bppPArgb:
			Convert32bppArgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format48bppRgb:
			Convert48bppRgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format64bppArgb:
			Convert64bppArgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		case PixelFormat.Format64bppPArgb:
			Convert64bppArgb(pixels, data, stride, offsetX, offsetY, fullWidth, fullHeight, counts);
			break;
		default:
			throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
		}
		bitmap.UnlockBits(bitmapData);
		grayPixels = pixels;
		histogram = counts;
		// Cropping replaces the full-image buffer, and the histogram is rebuilt so it counts only
		// pixels inside the region.
		grayPixels = Crop(pixels, fullWidth, fullHeight, region);
		histogram = ComputeHistogram(grayPixels);
		width = fullWidth;
		height = fullHeight;
		width = region.Width;
		height = region.Height;
	}
	/// <summary>
	/// The counts always sum to pixels.Length, which after cropping is region.Width *
	/// region.Height.
	/// </summary>
	private static long[] ComputeHistogram(byte[] pixels)
	{
		long[] counts = new long[256];
		for (int i = 0; i < pixels.Length; i++)
		{
			counts[pixels[i]]++;
		}
		return counts;
	}
	/// <summary>
	/// Every pixel of the full image is visited, and only those inside the region are copied. For
	/// example, with region (10, 5, 20, 8), full pixel (12, 7) lands at result index 2 * 20 + 2 =
	/// 42.
	/// </summary>
	private static byte[] Crop(byte[] pixels, int fullWidth, int fullHeight, Rectangle region)
	{
		byte[] result = new byte[region.Width * region.Height];
		int width = region.Width;
		int x = region.X;
		int y = region.Y;
		int row = 0;
		while (row < fullHeight)
		{
			int column = 0;
			while (column < fullWidth)
			{
				if (column >= region.X && column < region.Right && row >= region.Y && row < region.Bottom)
				{
					result[(row - y) * width + (column - x)] = pixels[row * fullWidth + column];
				}
				column++;
			}
			row++;
		}
		return result;
	}
	public Bitmap Source
	{
		get
		{
			return source;
		}
	}
	public byte[] GrayPixels
	{
		get
		{
			return grayPixels;
		}
	}
	/// <summary>
	/// The histogram is not recomputed here, so it keeps describing the old pixels. SaveGrayscale
	/// indexes the new array as Width * Height, so it must be at least that long.
	/// </summary>
	internal void SetGrayPixels(byte[] pixels)
	{
		grayPixels = pixels;
	}
	public long[] Histogram
	{
		get
		{
			return histogram;
		}
	}
	/// <summary>
	/// Each gray byte is written as an equal R, G and B color, one pixel at a time. The temporary
	/// bitmap is disposed even if saving throws.
	/// </summary>
	public void SaveGrayscale(string path)
	{
		Bitmap bitmap = new Bitmap(Width, Height);
		try
		{
			for (int i = 0; i < Width; i++)
			{
				for (int j = 0; j < Height; j++)
				{
					bitmap.SetPixel(i, j, Color.FromArgb(grayPixels[j * Width + i], grayPixels[j * Width + i], grayPixels[j * Width + i]));
				}
			}
			bitmap.Save(path);
		}
		finally
		{
			((System.IDisposable)bitmap)?.Dispose();
		}
	}
}
