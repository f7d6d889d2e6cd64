/*
 * Turns an image into a 1-bit bitmap by adaptive thresholding: pixel brightness is averaged over 4
 * by 4 blocks, and each pixel becomes a set bit when brighter than its block's mean. A 32-bit ARGB
 * copy is made first when needed so every pixel spans four bytes in the extracted array.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class MonochromeConverter
{
	internal static Bitmap ConvertToMonochrome(Bitmap image)
	{
		Bitmap source = null;
		if (image.PixelFormat == PixelFormat.Format32bppArgb)
		{
			source = image;
		}
		else
		{
			source = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			source.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			Graphics graphics = Graphics.FromImage(source);
			try
			{
				graphics.DrawImageUnscaled(image, 0, 0);
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
			}
		}

		byte[] pixels;
		int stride = 0;
		BmpPixelIo.ExtractPixelData(source, out pixels, out stride);
		// Each side is rounded up to an even number, 5 becoming 6 and 4 staying 4; the extra row
		// or column stays zero.
		Bitmap result = new Bitmap((int)(source.Width + 1.99f) / 2 * 2, (int)(source.Height + 1.99f) / 2 * 2, PixelFormat.Format1bppIndexed);
		result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		BitmapData bitmapData = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
		int size = bitmapData.Stride * bitmapData.Height;
		byte[] output = new byte[size];
		int height = source.Height;
		int width = source.Width;
		float[,] blockSums = new float[(width + 3) / 4, (height + 3) / 4];

		for (int row = 0; row < height; row++)
		{
			int offset = row * stride;
			for (int column = 0; column < width; column++)
			{
				// Sums bytes 1 to 3 of each four-byte pixel, giving 0 to 765.
				int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
				blockSums[column / 4, row / 4] += brightness;
				offset += 4;
			}
		}

		for (int blockRow = 0; blockRow < (height + 3) / 4; blockRow++)
		{
			for (int blockColumn = 0; blockColumn < (width + 3) / 4; blockColumn++)
			{
				int blockHeight = blockRow > height / 4 * 4 ? height % 4 : 4;
				int blockWidth = blockColumn > width / 4 * 4 ? width % 4 : 4;
				int threshold = (int)blockSums[blockColumn, blockRow] / (blockHeight * blockWidth);
				// Clamping the mean into 1..764 keeps a pure black pixel clear and a pure white
				// pixel set even in uniform blocks.
				if (threshold == 0)
				{
					threshold = 1;
				}
				if (threshold == 765)
				{
					threshold = 764;
				}
				// The sums array is reused to hold each block's threshold.
				blockSums[blockColumn, blockRow] = threshold;
			}
		}

		for (int row = 0; row < height; row++)
		{
			int offset = row * stride;
			int target = row * bitmapData.Stride;
			byte bits = 0;
			int mask = 128;
			// Bits are packed most significant first, eight pixels per byte; a partial last byte
			// is flushed after the row.
			for (int column = 0; column < width; column++)
			{
				int brightness = pixels[offset + 1] + pixels[offset + 2] + pixels[offset + 3];
				int threshold = (int)blockSums[column / 4, row / 4];
				if (brightness > threshold)
				{
					bits += (byte)mask;
				}
				if (mask == 1)
				{
					output[target] = bits;
					target++;
					bits = 0;
					mask = 128;
				}
				else
				{
					mask >>= 1;
				}
				offset += 4;
			}
			if (mask != 128)
			{
				output[target] = bits;
			}
		}

		Marshal.Copy(output, 0, bitmapData.Scan0, size);
		result.UnlockBits(bitmapData);
		// Only the temporary 32-bit copy is disposed; the caller's image is left alive.
		if (source != image)
		{
			source.Dispose();
		}
		return result;
	}
}
