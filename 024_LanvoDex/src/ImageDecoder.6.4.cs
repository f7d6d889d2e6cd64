/*
 * Turns image data into an RGB canvas, passing each pixel's channel values through a PDF colour
 * space. ConvertImageBytes decodes encoded bytes, copies the locked pixel rows into an array and
 * reads 1-bit, 8-bit or 24-bit layouts. ConvertBitmapPixels does the same for a loaded bitmap
 * locked as 32-bit ARGB. Both scale bytes to 0..1 with NormalizeByte, scale the colour space
 * output back to 0..255, write opaque pixels and return the canvas as a stream.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
	private MemoryStream ConvertImageBytes(PDFColorSpace colorSpace, int width, int height, byte[] imageData)
	{
		byte[] rgb = new byte[3];
		Bitmap bitmap = Image.FromStream(new MemoryStream(imageData)) as Bitmap;
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Resolution, (int)Scale), ImageLockMode.ReadWrite, bitmap.PixelFormat);
		int stride = bitmapData.Stride;
		IntPtr scan0 = bitmapData.Scan0;
		int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
		int bytesPerPixel = bitsPerPixel / 8;
		// For 24-bit data a row is the absolute stride, which includes the padding at the end of
		// each row.
		int rowLength = bytesPerPixel == 3 ? Math.Abs(stride) : bytesPerPixel * (int)Resolution;

		// Formats below 8 bits give bytesPerPixel 0, so the row length rounds bits up to whole
		// bytes: Resolution 10 at 1 bit gives 10/8 = 1, plus 1 for the remainder, so 2 bytes.
		if (bytesPerPixel == 0)
		{
			rowLength = (int)Resolution * bitsPerPixel / 8;
			if ((int)Resolution * bitsPerPixel % 8 != 0)
			{
				rowLength++;
			}
		}
		else if (bytesPerPixel == 1)
		{
			rowLength = bitmap.Width;
			// 8-bit rows use the stride when padding makes it differ from the width.
			if (stride != rowLength)
			{
				rowLength = stride;
			}
		}

		byte[] pixels = new byte[rowLength * height];
		int lockedLength = Math.Abs(stride) * bitmapData.Height;
		// The copy length is capped at what the locked buffer holds.
		Marshal.Copy(scan0, pixels, 0, Math.Min(pixels.Length, lockedLength));
		bitmap.UnlockBits(bitmapData);
		bitmap.Dispose();

		int index = 0;
		PixelCanvas canvas = new PixelCanvas(width, height);
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// In 1-bit mode this is the byte that holds pixel x.
				index = (bytesPerPixel == 0 ? x / 8 : x * bytesPerPixel) + y * rowLength;
				byte value = pixels[index];
				float[] color;
				switch (bytesPerPixel)
				{
					case 0:
						// Only an x that starts a byte unpacks it, writing all eight pixels at
						// once, so the other seven x values are skipped.
						if (x % 8 != 0)
						{
							break;
						}
						for (int bit = 0; bit < 8; bit++)
						{
							if (x + bit >= width)
							{
								continue;
							}
							// Bits are read from the most significant bit first.
							byte bitValue = (byte)(value >> 7 - bit & 1);
							color = colorSpace.ToRGB(new float[] { NormalizeByte(bitValue) });
							rgb[0] = (byte)(color[0] * 255f);
							rgb[1] = (byte)(color[1] * 255f);
							rgb[2] = (byte)(color[2] * 255f);
							canvas.SetPixel(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
						}
						break;
					case 1:
						color = colorSpace.ToRGB(new float[] { NormalizeByte(value) });
						rgb[0] = (byte)(color[0] * 255f);
						rgb[1] = (byte)(color[1] * 255f);
						rgb[2] = (byte)(color[2] * 255f);
						canvas.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
						break;
					case 3:
						// Pixel bytes are stored blue, green, red, so they are passed in reverse
						// to give red, green, blue.
						color = colorSpace.ToRGB(new float[] { NormalizeByte(pixels[index + 2]), NormalizeByte(pixels[index + 1]), NormalizeByte(value) });
						rgb[0] = (byte)(color[0] * 255f);
						rgb[1] = (byte)(color[1] * 255f);
						rgb[2] = (byte)(color[2] * 255f);
						canvas.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
						break;
				}
			}
		}
		return canvas.ToStream();
	}

	private MemoryStream ConvertBitmapPixels(PDFColorSpace colorSpace, int width, int height, Bitmap bitmap)
	{
		byte[] rgb = new byte[3];
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, (int)Resolution, (int)Scale), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
		int stride = bitmapData.Stride;
		byte[] pixels = new byte[bitmapData.Stride * (int)Scale];
		Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
		bitmap.UnlockBits(bitmapData);

		PixelCanvas canvas = new PixelCanvas(width, height);
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// A pixel that throws is left unset and the loop goes on.
				try
				{
					// Each ARGB pixel takes four bytes, and alpha at index + 3 is not read.
					int index = y * stride + x * 4;
					float[] color = colorSpace.ToRGB(new float[] { NormalizeByte(pixels[index + 2]), NormalizeByte(pixels[index + 1]), NormalizeByte(pixels[index]) });
					rgb[0] = (byte)(color[0] * 255f);
					rgb[1] = (byte)(color[1] * 255f);
					rgb[2] = (byte)(color[2] * 255f);
					canvas.SetPixel(x, y, rgb[0], rgb[1], rgb[2], (byte)255);
				}
				catch (Exception)
				{
				}
			}
		}
		return canvas.ToStream();
	}

	private float NormalizeByte(byte value)
	{
		// Maps 0..255 to 0..1, so 128 becomes about 0.502.
		return value / 255f;
	}

	public Image LoadImage()
	{
		Image image = null;
		// If DataStream can't be decoded, null is returned.
		try
		{
			image = Image.FromStream(DataStream);
		}
		catch (Exception)
		{
		}
		return image;
	}
}
