/*
 * Computes one output pixel of a convolution over an int buffer with four entries per pixel. Each
 * channel sums its kernel-weighted neighbours, divides by divisor, adds the scaled bias and clamps
 * to 0..255. The edge mode decides how neighbours outside the image are treated: clamped to the
 * border, wrapped around, or skipped.
 */
using System;
using System.Collections;

internal class ConvolutionFilter {
	private ArrayList items;

	public ConvolutionFilter() {
		items = new ArrayList();
	}

	private static int Clamp(int value, int size) {
		value = Math.Max(value, 0);
		return Math.Min(value, size - 1);
	}

	private static int Wrap(int value, int size) {
		if(size <= 0) return 0;
		// The second modulo keeps negatives in range, e.g. value -1, size 5 gives ((-1 % 5) + 5) %
		// 5 = 4.
		return ((value % size) + size) % size;
	}

	internal static void ConvolvePixels(int[] source, int[] target, int width, int height, int stride, int x, int y, int edgeMode, float[] kernel, float divisor, float bias, bool preserveAlpha, int kernelWidth, int kernelHeight, int targetX, int targetY) {
		float[] sums = new float[4];
		// Scales bias by 255 so it adds in the same units as channel values.
		bias *= 255f;
		int[] channels = new int[] {2, 1, 0, 3};
		// With preserveAlpha only three channels are summed; alpha is copied unchanged below.
		int channelCount = preserveAlpha ? 3 : 4;
		for(int row = 0; row < kernelHeight; row++)
		{
			// targetY is the kernel row aligned with the pixel, e.g. y=10, targetY=1, row=0 reads
			// sourceY=9.
			int sourceY = y + row - targetY;
			bool outsideY = sourceY < 0 || sourceY >= height;
			for(int column = 0; column < kernelWidth; column++)
			{
				int sourceX = x + column - targetX;
				bool outsideX = sourceX < 0 || sourceX >= width;
				for(int channel = 0; channel < channelCount; channel++)
				{
					// Outside neighbours under EDGEMODE_NONE or any unlisted mode add nothing.
					if(!outsideY && !outsideX) {
						sums[channel] += source[sourceY * stride + 4 * sourceX + channels[channel]] * kernel[kernelWidth * row + column];
					}
					else if(edgeMode == (int)Mode.EDGEMODE_DUPLICATE) {
						sums[channel] += source[Clamp(sourceY, height) * stride + Clamp(sourceX, width) * 4 + channels[channel]] * kernel[kernelWidth * row + column];
					}
					else if(edgeMode == (int)Mode.EDGEMODE_WRAP) {
						sums[channel] += source[Wrap(sourceY, height) * stride + Wrap(sourceX, width) * 4 + channels[channel]] * kernel[kernelWidth * row + column];
					}
				}
			}
		}
		for(int channel = 0; channel < channelCount; channel++)
		{
			// Clamp with size 256 bounds results to 0..255, e.g. 300 becomes 255 and -5 becomes 0.
			target[y * stride + 4 * x + channels[channel]] = Clamp((int)(sums[channel] / divisor + bias), 256);
		}
		if(preserveAlpha) {
			target[y * stride + 4 * x + 3] = source[y * stride + 4 * x + 3];
		}
	}

	private enum Mode {
		EDGEMODE_DUPLICATE = 0,
		EDGEMODE_WRAP = 1,
		EDGEMODE_NONE = 2
	}
}
