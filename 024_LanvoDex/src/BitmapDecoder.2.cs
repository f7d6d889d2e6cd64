internal partial class BitmapDecoder
{
	/// <summary>
	/// Used by RenderLookupRow, which reads every component of a pixel from one dataOffset, unlike
	/// WideRowRenderer, which gets a separate offset for each channel.
	/// </summary>
	public delegate void RowRenderer(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkip);
	public delegate bool RowFilter(BitmapDecoder decoder, int[] pixels, int offset, int length, int row);
	public delegate void WideRowRenderer(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip);

	/// <summary>
	/// Copies height rows of width pixels from three channel planes into pixels, passing each
	/// triple to kwp. Each channel offset moves one byte per pixel. dataSkip is added to every
	/// channel offset after a row and pixelSkip to the output offset, so both are the gaps between
	/// rows, not full strides.
	/// </summary>
	private static void RenderRgbRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		while (height-- > 0)
		{
			int remaining = width;
			// Eight pixels per pass, then the rest one at a time; for width 13 that is one block
			// of 8 followed by 5 single pixels.
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelOffset++] = kwp(data[c0Offset++], data[c1Offset++], data[c2Offset++]);
				}
				remaining -= 8;
			}
			while (remaining > 0)
			{
				pixels[pixelOffset++] = kwp(data[c0Offset++], data[c1Offset++], data[c2Offset++]);
				remaining--;
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Same row walk as RenderRgbRow, with a fourth plane at c3Offset supplying the fourth value to
	/// kwp.
	/// </summary>
	private static void RenderRgbaRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		while (height-- > 0)
		{
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelOffset++] = kwp(data[c0Offset++], data[c1Offset++], data[c2Offset++], data[c3Offset++]);
				}
				remaining -= 8;
			}
			while (remaining > 0)
			{
				pixels[pixelOffset++] = kwp(data[c0Offset++], data[c1Offset++], data[c2Offset++], data[c3Offset++]);
				remaining--;
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			c3Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Multiplies each color channel by the alpha byte from c3Offset before packing with kwp.
	/// </summary>
	private static void RenderPremultipliedRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				int alpha = data[c3Offset];
				// Adding 127 before dividing by 255 rounds to nearest; a channel of 200 with alpha
				// 128 gives (25600 + 127) / 255 = 100, and alpha 255 leaves the channel unchanged.
				int red = (data[c0Offset] * alpha + 127) / 255;
				int green = (data[c1Offset] * alpha + 127) / 255;
				int blue = (data[c2Offset] * alpha + 127) / 255;
				pixels[pixelOffset] = kwp(red, green, blue, alpha);
				pixelOffset++;
				c0Offset++;
				c1Offset++;
				c2Offset++;
				c3Offset++;
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			c3Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Converts the whole data array to shorts with hzz on every call, then walks three planes of
	/// those samples.
	/// </summary>
	private static void RenderIndexedRgbRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		short[] samples = ByteToShortConverter.hzz(data, 0, data.Length);
		// The offsets come in as byte positions; halving them turns them into indices into the
		// samples array, two bytes per sample.
		c0Offset /= 2;
		c1Offset /= 2;
		c2Offset /= 2;
		while (height-- > 0)
		{
			for (x = 0; x < width; x++)
			{
				pixels[pixelOffset++] = kwp(samples[c0Offset++], samples[c1Offset++], samples[c2Offset++]);
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Four-plane version of RenderIndexedRgbRow, with the fourth sample array value passed to kwp
	/// as well.
	/// </summary>
	private static void RenderIndexedRgbaRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		short[] samples = ByteToShortConverter.hzz(data, 0, data.Length);
		c0Offset /= 2;
		c1Offset /= 2;
		c2Offset /= 2;
		c3Offset /= 2;
		while (height-- > 0)
		{
			for (x = 0; x < width; x++)
			{
				pixels[pixelOffset++] = kwp(samples[c0Offset++], samples[c1Offset++], samples[c2Offset++], samples[c3Offset++]);
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			c3Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Premultiplies sample-based channels as RenderPremultipliedRow does, first passing each raw
	/// sample through single-argument kwp.
	/// </summary>
	private static void RenderIndexedPremultipliedRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		short[] samples = ByteToShortConverter.hzz(data, 0, data.Length);
		c0Offset /= 2;
		c1Offset /= 2;
		c2Offset /= 2;
		c3Offset /= 2;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				int alpha = kwp(samples[c3Offset]);
				int red = (kwp(samples[c0Offset]) * alpha + 127) / 255;
				int green = (kwp(samples[c1Offset]) * alpha + 127) / 255;
				int blue = (kwp(samples[c2Offset]) * alpha + 127) / 255;
				pixels[pixelOffset] = kwp(red, green, blue, alpha);
				pixelOffset++;
				c0Offset++;
				c1Offset++;
				c2Offset++;
				c3Offset++;
			}
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			c3Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Reads four bytes per pixel at dataOffset through dataOffset + 3 and inverts them into color:
	/// each channel is (255 - k) * (255 - c) / 255. Each result is then mapped through
	/// decoder.lookupTable.
	/// </summary>
	private static void RenderLookupRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int preferredColorCompCount = decoder.scaleFactor;
		byte[] coonrTable = decoder.lookupTable;
		// dataSkip arrives as a pixel count and is scaled here to bytes, since each pixel spans
		// decoder.scaleFactor bytes.
		dataSkip *= preferredColorCompCount;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				short inverseBlack = (short)(255 - data[dataOffset + 3]);
				// With c = 51 and k = 0 this gives 255 * 204 / 255 = 204; results stay in 0 to
				// 255, so lookupTable needs at least 256 entries.
				short red = (short)(inverseBlack * (255 - data[dataOffset]) / 255);
				short green = (short)(inverseBlack * (255 - data[dataOffset + 1]) / 255);
				short blue = (short)(inverseBlack * (255 - data[dataOffset + 2]) / 255);
				pixels[pixelOffset] = kwp((int)coonrTable[red], coonrTable[green], coonrTable[blue]);
				pixelOffset++;
				dataOffset += preferredColorCompCount;
			}
			dataOffset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Passes each three-plane triple through decoder.colorTransform.asiw and packs the three
	/// outputs with kwp.
	/// </summary>
	private static void RenderTransformedRow(BitmapDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int x, int y, int width, int height, byte[] data, int c0Offset, int c1Offset, int c2Offset, int c3Offset, int dataSkip)
	{
		int rint;
		int gint;
		int bint;
		while (height-- > 0)
		{
			x = width;
			// The do-while converts one pixel before testing, so each row handles width pixels
			// when width is at least one.
			do
			{
				decoder.colorTransform.asiw((int)data[c0Offset], (int)data[c1Offset], (int)data[c2Offset], out rint, out gint, out bint);
				pixels[pixelOffset] = kwp(rint, gint, bint);
				pixelOffset++;
				c0Offset++;
				c1Offset++;
				c2Offset++;
			}
			while (--x != 0);
			c0Offset += dataSkip;
			c1Offset += dataSkip;
			c2Offset += dataSkip;
			pixelOffset += pixelSkip;
		}
	}

	/// <summary>
	/// Builds the shared static colorSpace once, when the type is first initialized, from three
	/// float rows and fifteen scalar arguments.
	/// </summary>
	static BitmapDecoder()
	{
		colorSpace = new ColorSpace2(new float[3]
		{
			3.241f,
			-1.5374f,
			-0.4986f
		}, new float[3]
		{
			-0.9692f,
			1.876f,
			0.0416f
		}, new float[3]
		{
			0.0556f,
			-0.204f,
			1.057f
		}, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
	}
}
