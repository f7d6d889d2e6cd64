internal partial class PixelRowDecoder
{
	/// <summary>
	/// Reads three bytes per pixel and skips the rest of each bytesPerPixel stride. dataSkip
	/// arrives in pixels and becomes bytes here. Both branches of the inner loop decode pixels the
	/// same way, so the output is the same as a plain loop over width; a row of width 11 runs as a
	/// chunk of 8 and then a chunk of 3.
	/// </summary>
	private static void DecodeRgb24Row(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		int chunk;
		while (height-- > 0)
		{
			for (int left = width; left > 0; left -= chunk)
			{
				if (left >= 8)
				{
					chunk = 8;
					for (int i = 0; i < chunk; i++)
					{
						pixels[pixelOffset] = fro((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2]);
						pixelOffset++;
						dataOffset += step;
					}
				}
				else
				{
					chunk = left;
					for (int i = 0; i < chunk; i++)
					{
						pixels[pixelOffset] = fro((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2]);
						pixelOffset++;
						dataOffset += step;
					}
				}
			}
			// pixelSkip is counted in output ints and dataSkip in bytes, so each row's padding is
			// skipped in the units of its own array.
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// Same walk as DecodeRgb24Row, but each pixel passes a fourth byte at offset 3 to fro with the
	/// first three.
	/// </summary>
	private static void DecodeRgba32Row(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		int chunk;
		while (height-- > 0)
		{
			for (int left = width; left > 0; left -= chunk)
			{
				if (left >= 8)
				{
					chunk = 8;
					for (int i = 0; i < chunk; i++)
					{
						pixels[pixelOffset] = fro((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2], (int)data[dataOffset + 3]);
						pixelOffset++;
						dataOffset += step;
					}
				}
				else
				{
					chunk = left;
					for (int i = 0; i < chunk; i++)
					{
						pixels[pixelOffset] = fro((int)data[dataOffset], (int)data[dataOffset + 1], (int)data[dataOffset + 2], (int)data[dataOffset + 3]);
						pixelOffset++;
						dataOffset += step;
					}
				}
			}
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// Scales each color byte by alpha/255 and rounds to the nearest value: red 200 with alpha 128
	/// gives (25600 + 127) / 255 = 100. Alpha 0 yields zero color, and alpha 255 leaves the color
	/// bytes unchanged. The scaled color and the original alpha are passed to fro.
	/// </summary>
	private static void UnpremultiplyRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		while (height-- > 0)
		{
			// The remaining argument is overwritten for each row, so the value the caller passes
			// has no effect here.
			remaining = width;
			while (remaining-- > 0)
			{
				int alpha = data[dataOffset + 3];
				int red = (data[dataOffset] * alpha + 127) / 255;
				int green = (data[dataOffset + 1] * alpha + 127) / 255;
				int blue = (data[dataOffset + 2] * alpha + 127) / 255;
				pixels[pixelOffset] = fro(red, green, blue, alpha);
				pixelOffset++;
				dataOffset += step;
			}
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// The samples come from ErrorLogger2.dyg, starting at dataOffset. index counts array elements
	/// of that result, not bytes, and starts at 0. dataSkip is scaled by bytesPerPixel, so padding
	/// is skipped in samples.
	/// </summary>
	private static void DecodePalette16Row(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		short[] samples = ErrorLogger2.dyg(data, dataOffset, data.Length);
		int index = 0;
		while (height-- > 0)
		{
			remaining = width;
			while (remaining-- > 0)
			{
				pixels[pixelOffset] = fro(samples[index], samples[index + 1], samples[index + 2]);
				pixelOffset++;
				index += step;
			}
			pixelOffset += pixelSkip;
			index += dataSkip;
		}
	}

	/// <summary>
	/// Same walk as DecodePalette16Row, with a fourth sample per pixel passed to fro.
	/// </summary>
	private static void DecodePalette32Row(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		short[] samples = ErrorLogger2.dyg(data, dataOffset, data.Length);
		int index = 0;
		dataSkip *= step;
		while (height-- > 0)
		{
			remaining = width;
			while (remaining-- > 0)
			{
				pixels[pixelOffset] = fro(samples[index], samples[index + 1], samples[index + 2], samples[index + 3]);
				pixelOffset++;
				index += step;
			}
			pixelOffset += pixelSkip;
			index += dataSkip;
		}
	}

	/// <summary>
	/// Each sample is passed through the one-argument fro before use. Color is then scaled by alpha
	/// with the same round-to-nearest rule as UnpremultiplyRow, so the original alpha is kept and
	/// the colors shrink with it.
	/// </summary>
	private static void DecodePaletteAlphaRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		short[] samples = ErrorLogger2.dyg(data, dataOffset, data.Length);
		int index = 0;
		dataSkip *= step;
		while (height-- > 0)
		{
			remaining = width;
			while (remaining-- > 0)
			{
				int alpha = fro(samples[index + 3]);
				int red = (fro(samples[index]) * alpha + 127) / 255;
				int green = (fro(samples[index + 1]) * alpha + 127) / 255;
				int blue = (fro(samples[index + 2]) * alpha + 127) / 255;
				pixels[pixelOffset] = fro(red, green, blue, alpha);
				pixelOffset++;
				index += step;
			}
			pixelOffset += pixelSkip;
			index += dataSkip;
		}
	}

	/// <summary>
	/// Bytes 0 to 2 of each pixel are C, M and Y, and byte 3 is K. Each channel is (255 - K) * (255
	/// - C) / 255, truncated: C 51 and K 51 give 204 * 204 / 255 = 163. All-zero bytes give white,
	/// and K 255 gives black whatever the other bytes are.
	/// </summary>
	private static void DecodeCmykRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		int step = decoder.bytesPerPixel;
		dataSkip *= step;
		int chunk;
		while (height-- > 0)
		{
			for (int left = width; left > 0; left -= chunk)
			{
				if (left >= 8)
				{
					chunk = 8;
					for (int i = 0; i < chunk; i++)
					{
						short black = (short)(255 - data[dataOffset + 3]);
						short red = (short)(black * (255 - data[dataOffset]) / 255);
						short green = (short)(black * (255 - data[dataOffset + 1]) / 255);
						short blue = (short)(black * (255 - data[dataOffset + 2]) / 255);
						pixels[pixelOffset] = fro((int)red, (int)green, (int)blue);
						pixelOffset++;
						dataOffset += step;
					}
				}
				else
				{
					chunk = left;
					for (int i = 0; i < chunk; i++)
					{
						short black = (short)(255 - data[dataOffset + 3]);
						short red = (short)(black * (255 - data[dataOffset]) / 255);
						short green = (short)(black * (255 - data[dataOffset + 1]) / 255);
						short blue = (short)(black * (255 - data[dataOffset + 2]) / 255);
						pixels[pixelOffset] = fro((int)red, (int)green, (int)blue);
						pixelOffset++;
						dataOffset += step;
					}
				}
			}
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// The stride is a fixed three bytes per pixel, and bytesPerPixel is not read. The second and
	/// third bytes are cast through sbyte, so 0x80 reaches wtp as -128. The first wtp overload
	/// yields three floats, and the second maps them to integer red, green and blue.
	/// </summary>
	private static void DecodeYCbCrRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		dataSkip *= 3;
		while (height-- > 0)
		{
			remaining = width;
			while (remaining-- > 0)
			{
				decoder.converter.wtp((int)data[dataOffset], (int)(sbyte)data[dataOffset + 1], (int)(sbyte)data[dataOffset + 2], out float first, out float second, out float third);
				decoder.converter.wtp(first, second, third, out int red, out int green, out int blue);
				pixels[pixelOffset] = fro(red, green, blue);
				pixelOffset++;
				dataOffset += 3;
			}
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}

	/// <summary>
	/// Each 6-byte group covers a 2x2 block: bytes 0 and 1 are the upper row's two values, bytes 2
	/// and 3 the lower row's, and bytes 4 and 5 are shared by all four pixels. Rows are written in
	/// pairs through pixelOffset and nextRowOffset. dataSkip is halved and then counted as 6 bytes
	/// per group, so 5 becomes 12.
	/// </summary>
	private static void DecodeDoubledRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		dataSkip = dataSkip / 2 * 6;
		int nextRowOffset = pixelOffset + width + pixelSkip;
		while (height >= 2)
		{
			remaining = width;
			while (remaining >= 2)
			{
				int chromaBlue = data[dataOffset + 4];
				int chromaRed = data[dataOffset + 5];
				decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], chromaBlue, chromaRed);
				decoder.fro(out pixels[pixelOffset + 1], (int)data[dataOffset + 1], chromaBlue, chromaRed);
				decoder.fro(out pixels[nextRowOffset], (int)data[dataOffset + 2], chromaBlue, chromaRed);
				decoder.fro(out pixels[nextRowOffset + 1], (int)data[dataOffset + 3], chromaBlue, chromaRed);
				pixelOffset += 2;
				nextRowOffset += 2;
				dataOffset += 6;
				remaining -= 2;
			}
			// An odd width uses only the left column of the last group, but still consumes all six
			// bytes.
			if (remaining == 1)
			{
				int chromaBlue = data[dataOffset + 4];
				int chromaRed = data[dataOffset + 5];
				decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], chromaBlue, chromaRed);
				decoder.fro(out pixels[nextRowOffset], (int)data[dataOffset + 2], chromaBlue, chromaRed);
				pixelOffset++;
				nextRowOffset++;
				dataOffset += 6;
			}
			// pixelOffset has already moved width past its row start, so adding width and two
			// skips passes the lower row. With width 4 and pixelSkip 1, row starts are 0, 5 and
			// 10, and 4 + 2 + 4 = 10.
			pixelOffset += pixelSkip * 2 + width;
			nextRowOffset += pixelSkip * 2 + width;
			dataOffset += dataSkip;
			height -= 2;
		}
		// With an odd height, one row remains, and only bytes 0 and 1 of each group are written.
		if (height != 1)
		{
			return;
		}
		remaining = width;
		while (remaining >= 2)
		{
			int chromaBlue = data[dataOffset + 4];
			int chromaRed = data[dataOffset + 5];
			decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], chromaBlue, chromaRed);
			decoder.fro(out pixels[pixelOffset + 1], (int)data[dataOffset + 1], chromaBlue, chromaRed);
			pixelOffset += 2;
			nextRowOffset += 2;
			dataOffset += 6;
			remaining -= 2;
		}
		if (remaining == 1)
		{
			int lastBlue = data[dataOffset + 4];
			int lastRed = data[dataOffset + 5];
			decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], lastBlue, lastRed);
		}
	}

	/// <summary>
	/// Each 4-byte group holds two values for adjacent pixels, followed by the two shared values at
	/// offsets 2 and 3. dataSkip is doubled into bytes, matching 2 bytes per pixel.
	/// </summary>
	private static void DecodePackedRow(PixelRowDecoder decoder, int[] pixels, int pixelOffset, int pixelSkip, int remaining, int rowIndex, int width, int height, byte[] data, int dataOffset, int dataSkip)
	{
		dataSkip = dataSkip * 4 / 2;
		while (height-- > 0)
		{
			int pairs = width >> 1;
			while (pairs-- > 0)
			{
				int chromaBlue = data[dataOffset + 2];
				int chromaRed = data[dataOffset + 3];
				decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], chromaBlue, chromaRed);
				decoder.fro(out pixels[pixelOffset + 1], (int)data[dataOffset + 1], chromaBlue, chromaRed);
				pixelOffset += 2;
				dataOffset += 4;
			}
			// An odd width writes only the first pixel of the last group, but still advances by
			// the full four bytes.
			if ((width & 1) != 0)
			{
				int chromaBlue = data[dataOffset + 2];
				int chromaRed = data[dataOffset + 3];
				decoder.fro(out pixels[pixelOffset], (int)data[dataOffset], chromaBlue, chromaRed);
				pixelOffset++;
				dataOffset += 4;
			}
			pixelOffset += pixelSkip;
			dataOffset += dataSkip;
		}
	}
}
