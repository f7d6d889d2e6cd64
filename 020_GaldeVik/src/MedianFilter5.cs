/*
 * Applies a 3×3 rank filter to a grayscale image. A pixel that equals the minimum of its
 * neighbourhood becomes the second-smallest value, and one that equals the maximum becomes the
 * second-largest; any other pixel is copied unchanged. The one-pixel border is never written, so
 * it stays zero in the result. The new pixels replace the image's own data, and the same instance
 * is returned.
 */
using System;

internal class MedianFilter5 : IFilter
{
	private const int KernelSize = 3;

	public MedianFilter5()
	{
	}

	public GrayscaleImage Apply(GrayscaleImage image)
	{
		return Filter(image);
	}

	GrayscaleImage IFilter.ᜀ(GrayscaleImage image)
	{
		return Apply(image);
	}

	private GrayscaleImage Filter(GrayscaleImage image)
	{
		if (image == null)
		{
			throw new ArgumentNullException("");
		}
		// Writing to a separate buffer keeps every window reading the original, unfiltered pixels.
		byte[] result = new byte[image.ᜁ().Length];
		int startX = 0;
		int startY = 0;
		int endX = startX + image.ᜂ();
		int endY = startY + image.ᜀ();
		byte[] window = new byte[9];
		int width = image.ᜂ();
		int height = image.ᜀ();
		byte[] source = image.ᜁ();
		// Clamping to one pixel inside each edge keeps all nine neighbour indexes within the
		// source array.
		if (startX < 1)
		{
			startX = 1;
		}
		if (startY < 1)
		{
			startY = 1;
		}
		if (endX >= width)
		{
			endX = width - 1;
		}
		if (endY >= height)
		{
			endY = height - 1;
		}
		for (int y = startY; y < endY; y++)
		{
			for (int x = startX; x < endX; x++)
			{
				int left = x - 1;
				int top = y - 1;
				int right = x + 1;
				int bottom = y + 1;
				window[0] = source[top * width + left];
				window[1] = source[top * width + x];
				window[2] = source[top * width + right];
				window[3] = source[y * width + left];
				window[4] = source[y * width + x];
				window[5] = source[y * width + right];
				window[6] = source[bottom * width + left];
				window[7] = source[bottom * width + x];
				window[8] = source[bottom * width + right];
				// Once sorted, window[0] is the minimum and window[8] the maximum.
				Array.Sort(window, 0, window.Length);
				int index = y * width + x;
				// Example: for the sorted window 10,20,…,90 and a centre of 10, the result is 20.
				if (source[index] == window[0])
				{
					result[index] = window[1];
				}
				else if (source[index] == window[8])
				{
					result[index] = window[7];
				}
				else
				{
					result[index] = source[index];
				}
			}
		}
		image.SetGrayPixels(result);
		return image;
	}
}
