/*
 * Turns a raw stream of packed 4-bit samples into a 4bpp indexed bitmap row by row, and separately
 * unpacks 12-bit RGB pixels, two per three bytes, from a byte array.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal class RawImageDecoder
{
	private Stream stream;

	private int width;

	private int height;

	public RawImageDecoder(Stream stream, int width, int height)
	{
		this.width = width;
		this.stream = stream;
		this.height = height;
	}

	private Color GetPixelColor(byte[] data, int x, int y)
	{
		Color empty = Color.Empty;
		int num = y * width + x;
		int red;
		int green;
		int blue;
		// Odd and even pixels split a three-byte pair differently; each nibble times 16 gives 0 to
		// 240.
		if (num % 2 != 0)
		{
			// Truncation lands odd pixel 1 at byte 1 (low nibble) plus byte 2, while even pixel 2
			// starts at byte 3.
			num = (int)(num * 1.5);
			red = (data[num] & 0xF) * 16;
			green = (data[num + 1] >> 4) * 16;
			blue = (data[num + 1] & 0xF) * 16;
		}
		else
		{
			num = num * 3 / 2;
			red = (data[num] >> 4) * 16;
			green = (data[num] & 0xF) * 16;
			blue = (data[num + 1] >> 4) * 16;
		}
		return Color.FromArgb(red, green, blue);
	}

	public Image DecodeImage()
	{
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		Bitmap result = new Bitmap(width, height, PixelFormat.Format4bppIndexed);
		BitmapData bitmapData = result.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, result.PixelFormat);
		int stride = bitmapData.Stride;
		// Source rows are packed with no padding, two pixels per byte, so width 5 takes 3 bytes
		// per row.
		int num3 = (width + 1) / 2;
		int num = 0;
		long num2 = bitmapData.Scan0.ToInt64();
		for (int num4 = 0; num4 < height; num4++)
		{
			// The destination advances by Stride, which can exceed the row size because of
			// padding, while the source advances only by the packed row length.
			Marshal.Copy(array, num, new IntPtr(num2), num3);
			num += num3;
			num2 += stride;
		}
		result.UnlockBits(bitmapData);
		return result;
	}
}
