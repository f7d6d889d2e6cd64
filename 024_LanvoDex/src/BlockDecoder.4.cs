internal partial class BlockDecoder
{
	/// <summary>
	/// Copies one pixel per source pixel from its first three bytes, moving bytesPerPixel bytes
	/// each time, so any bytes past those three are skipped. The inner block of 8 gives the same
	/// result as one pixel at a time: with width 13, one block of 8 runs and the remainder loop
	/// runs 5 times.
	/// </summary>
	private static void DecodeRgb(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		// dataSkip counts pixels, so it is scaled to bytes here. After each row, pixelSkip is
		// added to the output index and this scaled value to the source index.
		dataSkip *= step;
		while (rows-- > 0)
		{
			int i = width;
			while (i >= 8)
			{
				for (int j = 0; j < 8; j++)
				{
					pixels[pixelIndex] = kdc((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
					pixelIndex++;
					dataIndex += step;
				}
				i -= 8;
			}
			for (; i > 0; i--)
			{
				pixels[pixelIndex] = kdc((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
				pixelIndex++;
				dataIndex += step;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Same row walk as DecodeRgb, but reads four bytes per pixel; bytesPerPixel must be at least
	/// 4.
	/// </summary>
	private static void DecodeRgba(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		while (rows-- > 0)
		{
			int i = width;
			while (i >= 8)
			{
				for (int j = 0; j < 8; j++)
				{
					pixels[pixelIndex] = kdc((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
					pixelIndex++;
					dataIndex += step;
				}
				i -= 8;
			}
			for (; i > 0; i--)
			{
				pixels[pixelIndex] = kdc((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
				pixelIndex++;
				dataIndex += step;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Scales each colour byte by alpha and rounds to the nearest value. Adding 127 before dividing
	/// by 255 does the rounding: colour 200 with alpha 128 gives (25600+127)/255 = 100, and colour
	/// 255 with alpha 255 stays 255.
	/// </summary>
	private static void DecodePremultipliedRgba(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		while (rows-- > 0)
		{
			count = width;
			while (count-- > 0)
			{
				int alpha = data[dataIndex + 3];
				int r = (data[dataIndex] * alpha + 127) / 255;
				int g = (data[dataIndex + 1] * alpha + 127) / 255;
				int b = (data[dataIndex + 2] * alpha + 127) / 255;
				pixels[pixelIndex] = kdc(r, g, b, alpha);
				pixelIndex++;
				dataIndex += step;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Reads from the short array that PdfByteHelper.hgk returns for data from dataIndex, indexed
	/// from zero. Here step and the scaled dataSkip count shorts, not bytes.
	/// </summary>
	private static void DecodeRgbFromShorts(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		short[] samples = PdfByteHelper.hgk(data, dataIndex, data.Length);
		int sampleIndex = 0;
		while (rows-- > 0)
		{
			count = width;
			while (count-- > 0)
			{
				pixels[pixelIndex] = kdc(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2]);
				pixelIndex++;
				sampleIndex += step;
			}
			pixelIndex += pixelSkip;
			sampleIndex += dataSkip;
		}
	}

	private static void DecodeRgbaFromShorts(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		// The short array is indexed from zero, so sampleIndex starts at 0 rather than dataIndex.
		short[] samples = PdfByteHelper.hgk(data, dataIndex, data.Length);
		int sampleIndex = 0;
		dataSkip *= step;
		while (rows-- > 0)
		{
			count = width;
			while (count-- > 0)
			{
				pixels[pixelIndex] = kdc(samples[sampleIndex], samples[sampleIndex + 1], samples[sampleIndex + 2], samples[sampleIndex + 3]);
				pixelIndex++;
				sampleIndex += step;
			}
			pixelIndex += pixelSkip;
			sampleIndex += dataSkip;
		}
	}

	private static void DecodePremultipliedShorts(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		short[] samples = PdfByteHelper.hgk(data, dataIndex, data.Length);
		int sampleIndex = 0;
		while (rows-- > 0)
		{
			count = width;
			while (count-- > 0)
			{
				// Each short sample goes through kdc before the same rounded alpha scaling as
				// DecodePremultipliedRgba.
				int alpha = kdc(samples[sampleIndex + 3]);
				int r = (kdc(samples[sampleIndex]) * alpha + 127) / 255;
				int g = (kdc(samples[sampleIndex + 1]) * alpha + 127) / 255;
				int b = (kdc(samples[sampleIndex + 2]) * alpha + 127) / 255;
				pixels[pixelIndex] = kdc(r, g, b, alpha);
				pixelIndex++;
				sampleIndex += step;
			}
			pixelIndex += pixelSkip;
			sampleIndex += dataSkip;
		}
	}

	/// <summary>
	/// Converts four-byte C, M, Y, K pixels to RGB. K sets a white level, and each colour channel
	/// is that level scaled by the inverse of its ink, with integer truncation. C=0, M=255, Y=255,
	/// K=0 gives white 255 and RGB 255, 0, 0.
	/// </summary>
	private static void DecodeCmyk(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		while (rows-- > 0)
		{
			int i = width;
			while (i >= 8)
			{
				for (int j = 0; j < 8; j++)
				{
					short white = (short)(255 - data[dataIndex + 3]);
					short red = (short)(white * (255 - data[dataIndex]) / 255);
					short green = (short)(white * (255 - data[dataIndex + 1]) / 255);
					short blue = (short)(white * (255 - data[dataIndex + 2]) / 255);
					pixels[pixelIndex] = kdc((int)red, (int)green, (int)blue);
					pixelIndex++;
					dataIndex += step;
				}
				i -= 8;
			}
			for (; i > 0; i--)
			{
				short white = (short)(255 - data[dataIndex + 3]);
				short red = (short)(white * (255 - data[dataIndex]) / 255);
				short green = (short)(white * (255 - data[dataIndex + 1]) / 255);
				short blue = (short)(white * (255 - data[dataIndex + 2]) / 255);
				pixels[pixelIndex] = kdc((int)red, (int)green, (int)blue);
				pixelIndex++;
				dataIndex += step;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	private static void DecodeYCbCr(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		// bytesPerPixel is not used here. Each pixel is always 3 bytes, so the skip is scaled by
		// 3.
		dataSkip *= 3;
		while (rows-- > 0)
		{
			for (int i = width; i > 0; i--)
			{
				// Luma is read unsigned, but both chroma bytes are cast to sbyte, so they count as
				// signed values from -128 to 127. The first transformer call yields floats, and
				// the second turns them into integer RGB.
				decoder.transformer.ajha((int)data[dataIndex], (int)(sbyte)data[dataIndex + 1], (int)(sbyte)data[dataIndex + 2], out float first, out float second, out float third);
				decoder.transformer.ajha(first, second, third, out int red, out int green, out int blue);
				pixels[pixelIndex] = kdc(red, green, blue);
				pixelIndex++;
				dataIndex += 3;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Decodes 6-byte groups that cover a 2×2 block. Bytes 0 and 1 are luma for the current row,
	/// bytes 2 and 3 are luma for the row below, and bytes 4 and 5 are the Cb and Cr shared by all
	/// four pixels.
	/// </summary>
	private static void DecodeSubsampled(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		// Converts a pixel skip to bytes: each 2 columns take one 6-byte group, so a skip of 4
		// becomes 12 bytes.
		dataSkip = dataSkip / 2 * 6;
		// nextRowIndex points one output row below pixelIndex.
		int nextRowIndex = pixelIndex + width + pixelSkip;
		while (rows >= 2)
		{
			count = width;
			while (count >= 2)
			{
				int cb = data[dataIndex + 4];
				int cr = data[dataIndex + 5];
				decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
				decoder.kdc(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
				decoder.kdc(out pixels[nextRowIndex], (int)data[dataIndex + 2], cb, cr);
				decoder.kdc(out pixels[nextRowIndex + 1], (int)data[dataIndex + 3], cb, cr);
				pixelIndex += 2;
				nextRowIndex += 2;
				dataIndex += 6;
				count -= 2;
			}
			// With an odd width, the last group gives only its left-column luma, bytes 0 and 2,
			// but still uses all 6 bytes.
			if (count == 1)
			{
				int cb = data[dataIndex + 4];
				int cr = data[dataIndex + 5];
				decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
				decoder.kdc(out pixels[nextRowIndex], (int)data[dataIndex + 2], cb, cr);
				pixelIndex++;
				nextRowIndex++;
				dataIndex += 6;
			}
			// Each inner pass already moved both indices by width. Adding two skips and one more
			// width moves them down two rows.
			pixelIndex += pixelSkip * 2 + width;
			nextRowIndex += pixelSkip * 2 + width;
			dataIndex += dataSkip;
			rows -= 2;
		}
		// An odd row count leaves one final row, decoded below from bytes 0 and 1 of each group;
		// bytes 2 and 3 are passed over.
		if (rows != 1)
		{
			return;
		}
		count = width;
		while (count >= 2)
		{
			int cb = data[dataIndex + 4];
			int cr = data[dataIndex + 5];
			decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
			decoder.kdc(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
			pixelIndex += 2;
			nextRowIndex += 2;
			dataIndex += 6;
			count -= 2;
		}
		if (count == 1)
		{
			int cb = data[dataIndex + 4];
			int cr = data[dataIndex + 5];
			decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
		}
	}

	/// <summary>
	/// Decodes 4-byte groups that cover two horizontal pixels: two luma bytes, then the Cb and Cr
	/// they share.
	/// </summary>
	private static void DecodePacked(BlockDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int count, int reserved, int width, int rows, byte[] data, int dataIndex, int dataSkip)
	{
		// Each pixel takes 2 bytes in this layout, so a pixel skip of 6 becomes 12 bytes.
		dataSkip = dataSkip * 4 / 2;
		// The body runs before rows is tested, so the first row is decoded before any count check.
		// The loop stops once the decremented count reaches zero.
		do
		{
			for (count = width >> 1; count > 0; count--)
			{
				int cb = data[dataIndex + 2];
				int cr = data[dataIndex + 3];
				decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
				decoder.kdc(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], cb, cr);
				pixelIndex += 2;
				dataIndex += 4;
			}
			// With an odd width, the last pixel takes a whole 4-byte group but uses only its first
			// luma byte.
			if ((width & 1) != 0)
			{
				int cb = data[dataIndex + 2];
				int cr = data[dataIndex + 3];
				decoder.kdc(out pixels[pixelIndex], (int)data[dataIndex], cb, cr);
				pixelIndex++;
				dataIndex += 4;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
		while (--rows != 0);
	}
}
