/*
 * Converts image samples into an int pixel buffer, with one static method for each sample layout.
 * Each method walks height rows of width pixels. Per pixel, it advances the destination by one and
 * the source by one step. After each row, it adds pixelRowGap to the destination and sampleRowGap
 * to the source, so either buffer may carry padding between rows. The planar delegate fits the
 * methods that take a separate start offset for each component. The interleaved delegate fits the
 * CMYK method, which reads adjacent components from a single offset. The static constructor builds
 * the shared hsv value once, before the type is first used.
 */
using Spire.License;
internal partial class ImageRowConverter
{
	/// <summary>
	/// No implementation of this check appears alongside it.
	/// </summary>
	public delegate bool PixelRowCheck(ImageRowConverter converter, int[] pixels, int pixelIndex, int count, int value);
	public delegate void InterleavedRowConverter(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int sampleIndex, int sampleRowGap);
	/// <summary>
	/// first through fourth are independent start offsets, one per component, each advanced by one
	/// per pixel.
	/// </summary>
	public delegate void PlanarRowConverter(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap);
	private static void ConvertRgb8(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		while (height-- > 0)
		{
			int remaining = width;
			// Blocks of eight pixels are handled first; the loop below finishes the remaining zero
			// to seven. For example, width 21 gives two blocks and five leftovers.
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = ᜀ((int)samples[first], (int)samples[second], (int)samples[third]);
					pixelIndex++;
					first++;
					second++;
					third++;
				}
				remaining -= 8;
			}
			for (int count = remaining; count > 0; count--)
			{
				pixels[pixelIndex] = ᜀ((int)samples[first], (int)samples[second], (int)samples[third]);
				pixelIndex++;
				first++;
				second++;
				third++;
			}
			// The row gap is added to every component offset, so all planes must share the same
			// padding.
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertRgba8(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		while (height-- > 0)
		{
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = ᜀ((int)samples[first], (int)samples[second], (int)samples[third], (int)samples[fourth]);
					pixelIndex++;
					first++;
					second++;
					third++;
					fourth++;
				}
				remaining -= 8;
			}
			for (int count = remaining; count > 0; count--)
			{
				pixels[pixelIndex] = ᜀ((int)samples[first], (int)samples[second], (int)samples[third], (int)samples[fourth]);
				pixelIndex++;
				first++;
				second++;
				third++;
				fourth++;
			}
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			fourth += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	/// <summary>
	/// Alpha is applied to each color before packing, with rounding.
	/// </summary>
	private static void ConvertPremultipliedRgba8(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		while (height-- > 0)
		{
			column = width;
			while (column-- > 0)
			{
				int alpha = samples[fourth];
				// Adding 127 rounds the product to the nearest value: sample 200 with alpha 128
				// gives (25600 + 127) / 255 = 100.
				int red = (samples[first] * alpha + 127) / 255;
				int green = (samples[second] * alpha + 127) / 255;
				int blue = (samples[third] * alpha + 127) / 255;
				pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
				pixelIndex++;
				first++;
				second++;
				third++;
				fourth++;
			}
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			fourth += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertRgb16(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		short[] values = sprK.ᜂ(samples, 0, samples.Length);
		// Offsets are halved before indexing values, so callers pass them in bytes at two bytes
		// per element. sampleRowGap is not halved and counts values elements.
		first /= 2;
		second /= 2;
		third /= 2;
		while (height-- > 0)
		{
			for (column = 0; column < width; column++)
			{
				pixels[pixelIndex] = ᜀ(values[first], values[second], values[third]);
				pixelIndex++;
				first++;
				second++;
				third++;
			}
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertRgba16(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		short[] values = sprK.ᜂ(samples, 0, samples.Length);
		first /= 2;
		second /= 2;
		third /= 2;
		fourth /= 2;
		while (height-- > 0)
		{
			for (column = 0; column < width; column++)
			{
				pixels[pixelIndex] = ᜀ(values[first], values[second], values[third], values[fourth]);
				pixelIndex++;
				first++;
				second++;
				third++;
				fourth++;
			}
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			fourth += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertPremultipliedRgba16(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		short[] values = sprK.ᜂ(samples, 0, samples.Length);
		first /= 2;
		second /= 2;
		third /= 2;
		fourth /= 2;
		while (height-- > 0)
		{
			column = width;
			while (column-- > 0)
			{
				// Each 16-bit value passes through ᜀ before the same rounded alpha multiply as the
				// 8-bit version.
				int alpha = ᜀ(values[fourth]);
				int red = (ᜀ(values[first]) * alpha + 127) / 255;
				int green = (ᜀ(values[second]) * alpha + 127) / 255;
				int blue = (ᜀ(values[third]) * alpha + 127) / 255;
				pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
				pixelIndex++;
				first++;
				second++;
				third++;
				fourth++;
			}
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			fourth += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertThroughTransform(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int first, int second, int third, int fourth, int sampleRowGap)
	{
		int red, green, blue;
		while (height-- > 0)
		{
			column = width;
			do
			{
				// converter.hst maps each source triple to output red, green and blue, which are
				// then packed into the pixel.
				converter.hst.ᜀ((int)samples[first], (int)samples[second], (int)samples[third], out red, out green, out blue);
				pixels[pixelIndex] = ᜀ(red, green, blue);
				pixelIndex++;
				first++;
				second++;
				third++;
			}
			while (--column != 0);
			first += sampleRowGap;
			second += sampleRowGap;
			third += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	private static void ConvertCmykThroughTable(ImageRowConverter converter, int[] pixels, int pixelIndex, int pixelRowGap, int column, int reserved, int width, int height, byte[] samples, int sampleIndex, int sampleRowGap)
	{
		int componentCount = converter.hsg;
		byte[] table = converter.hsq;
		// The gap arrives in pixels and becomes a sample count by multiplying with the component
		// stride. Components sit at offsets 0 to 3 of each pixel, and the stride may be larger
		// than four.
		sampleRowGap *= componentCount;
		while (height-- > 0)
		{
			column = width;
			while (column-- > 0)
			{
				// Color is computed as inverted black times inverted component over 255. For C=0,
				// M=255, Y=0, K=55, inverseBlack is 200, giving red 200, green 0 and blue 200.
				short inverseBlack = (short)(255 - samples[sampleIndex + 3]);
				short red = (short)(inverseBlack * (255 - samples[sampleIndex]) / 255);
				short green = (short)(inverseBlack * (255 - samples[sampleIndex + 1]) / 255);
				short blue = (short)(inverseBlack * (255 - samples[sampleIndex + 2]) / 255);
				// Each computed channel lies in 0 to 255, so table needs at least 256 entries.
				pixels[pixelIndex] = ᜀ((int)table[red], (int)table[green], (int)table[blue]);
				pixelIndex++;
				sampleIndex += componentCount;
			}
			sampleIndex += sampleRowGap;
			pixelIndex += pixelRowGap;
		}
	}
	static ImageRowConverter()
	{
		// Passes three three-element rows followed by three triples of scalars; the instance is
		// shared by every converter.
		hsv = new alh(new float[]{3.241f, -1.5374f, -0.4986f}, new float[]{-0.9692f, 1.876f, 0.0416f}, new float[]{0.0556f, -0.204f, 1.057f}, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
	}
}
