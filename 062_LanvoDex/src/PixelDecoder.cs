internal partial class PixelDecoder
{
	/// <summary>
	/// Expands one byte into two output pixels. Each data byte selects a palette entry, and
	/// elements 0 and 1 of that entry become two horizontally adjacent pixels. After each row,
	/// pixelSkip is added to the output index and the halved dataSkip to the input index.
	/// </summary>
	private static void UnpackPaletted(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int[][] palette = decoder.palettes;
		// One byte covers two pixels, so a skip counted in pixels becomes half as many bytes; an
		// odd skip rounds down, for example 5 becomes 2.
		dataSkip /= 2;
		while (height-- > 0)
		{
			int[] entry = null;
			int remaining = width;
			while (remaining >= 2)
			{
				entry = palette[(int)data[dataIndex]];
				dataIndex++;
				for (int k = 0; k < 2; k++)
				{
					pixels[pixelIndex] = entry[k];
					pixelIndex++;
				}
				remaining -= 2;
			}
			// For an odd width the last byte still costs a whole byte but yields only entry[0].
			// For example, width 5 reads three bytes and writes 2+2+1 pixels.
			if (remaining != 0)
			{
				entry = palette[(int)data[dataIndex]];
				dataIndex++;
				pixels[pixelIndex] = entry[0];
				pixelIndex++;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Reads the first three bytes of each pixel as the colour channels and steps by bytesPerPixel,
	/// so any bytes after the third are skipped. dataSkip is given in pixels and is scaled to
	/// bytes.
	/// </summary>
	private static void Unpack24Bit(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		while (height-- > 0)
		{
			int remaining = width;
			// Pixels are converted eight at a time, then the remainder one by one; the result is
			// the same as a plain per-pixel loop. For example, width 10 runs one group of 8 and
			// then 2 single pixels.
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = PackRgb((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
					pixelIndex++;
					dataIndex += bpp;
				}
				remaining -= 8;
			}
			for (int j = remaining; j > 0; j--)
			{
				pixels[pixelIndex] = PackRgb((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2]);
				pixelIndex++;
				dataIndex += bpp;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Same stride handling as Unpack24Bit, but the first four bytes of each pixel are passed to
	/// PackRgba.
	/// </summary>
	private static void Unpack32Bit(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		while (height-- > 0)
		{
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = PackRgba((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
					pixelIndex++;
					dataIndex += bpp;
				}
				remaining -= 8;
			}
			for (int j = remaining; j > 0; j--)
			{
				pixels[pixelIndex] = PackRgba((int)data[dataIndex], (int)data[dataIndex + 1], (int)data[dataIndex + 2], (int)data[dataIndex + 3]);
				pixelIndex++;
				dataIndex += bpp;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Scales each of the first three bytes by the fourth byte (alpha) over 255 and keeps alpha
	/// unchanged.
	/// </summary>
	private static void UnpackPremultipliedRgba(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				int alpha = (int)data[dataIndex + 3];
				// Adding 127 before the integer division rounds to the nearest value instead of
				// truncating. For example, 200*128 = 25600, plus 127 is 25727, and 25727/255 gives
				// 100.
				int r = ((int)data[dataIndex] * alpha + 127) / 255;
				int g = ((int)data[dataIndex + 1] * alpha + 127) / 255;
				int b = ((int)data[dataIndex + 2] * alpha + 127) / 255;
				pixels[pixelIndex] = PackRgba(r, g, b, alpha);
				pixelIndex++;
				dataIndex += bpp;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	private static void UnpackPlanarRgb(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		// The samples array starts at dataIndex, so from here on the index i starts at 0 and
		// dataIndex is no longer used.
		short[] samples = ByteArrayUtil.ToInt16Array(data, dataIndex, data.Length);
		int i = 0;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				pixels[pixelIndex] = PackRgb(samples[i], samples[i + 1], samples[i + 2]);
				pixelIndex++;
				// The step is bytesPerPixel counted in samples, not bytes. The row skip is also in
				// samples, because dataSkip was multiplied by bpp.
				i += bpp;
			}
			pixelIndex += pixelSkip;
			i += dataSkip;
		}
	}

	/// <summary>
	/// Like UnpackPlanarRgb, but four samples per pixel are passed to PackRgba.
	/// </summary>
	private static void UnpackPlanarRgba(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		short[] samples = ByteArrayUtil.ToInt16Array(data, dataIndex, data.Length);
		int i = 0;
		dataSkip *= bpp;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				pixels[pixelIndex] = PackRgba(samples[i], samples[i + 1], samples[i + 2], samples[i + 3]);
				pixelIndex++;
				i += bpp;
			}
			pixelIndex += pixelSkip;
			i += dataSkip;
		}
	}

	private static void UnpackPlanarPremultiplied(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		short[] samples = ByteArrayUtil.ToInt16Array(data, dataIndex, data.Length);
		int i = 0;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				// Each sample is passed through ScaleSample before the same rounded
				// multiply-by-alpha used in UnpackPremultipliedRgba; alpha itself is kept as
				// scaled.
				int alpha = ScaleSample(samples[i + 3]);
				int r = (ScaleSample(samples[i]) * alpha + 127) / 255;
				int g = (ScaleSample(samples[i + 1]) * alpha + 127) / 255;
				int b = (ScaleSample(samples[i + 2]) * alpha + 127) / 255;
				pixels[pixelIndex] = PackRgba(r, g, b, alpha);
				pixelIndex++;
				i += bpp;
			}
			pixelIndex += pixelSkip;
			i += dataSkip;
		}
	}

	private static void UnpackInvertedAlpha(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		int bpp = decoder.bytesPerPixel;
		dataSkip *= bpp;
		while (height-- > 0)
		{
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					// k is 255 minus the fourth byte. Each channel is k times (255 minus its byte)
					// over 255, truncated. For example, fourth byte 55 gives k = 200, and a
					// channel byte 55 gives 200*200/255 = 156. Results stay within 0..255, so the
					// short casts don't overflow. The fourth value is not written to the output.
					short k = (short)(255 - data[dataIndex + 3]);
					short r = (short)(k * (255 - data[dataIndex]) / 255);
					short g = (short)(k * (255 - data[dataIndex + 1]) / 255);
					short b = (short)(k * (255 - data[dataIndex + 2]) / 255);
					pixels[pixelIndex] = PackRgb((int)r, (int)g, (int)b);
					pixelIndex++;
					dataIndex += bpp;
				}
				remaining -= 8;
			}
			for (int j = remaining; j > 0; j--)
			{
				short k = (short)(255 - data[dataIndex + 3]);
				short r = (short)(k * (255 - data[dataIndex]) / 255);
				short g = (short)(k * (255 - data[dataIndex + 1]) / 255);
				short b = (short)(k * (255 - data[dataIndex + 2]) / 255);
				pixels[pixelIndex] = PackRgb((int)r, (int)g, (int)b);
				pixelIndex++;
				dataIndex += bpp;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Uses a fixed three bytes per pixel regardless of bytesPerPixel, so dataSkip is scaled by 3.
	/// </summary>
	private static void UnpackYuv444(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		dataSkip *= 3;
		while (height-- > 0)
		{
			x = width;
			while (x-- > 0)
			{
				float first;
				float second;
				float third;
				// The first byte is read unsigned (0..255), and the other two are cast through
				// sbyte, giving -128..127. The colour converter turns them into three floats, then
				// into r, g, b.
				decoder.colorConverter.LabToXyz((int)data[dataIndex], (int)((sbyte)data[dataIndex + 1]), (int)((sbyte)data[dataIndex + 2]), out first, out second, out third);
				int r;
				int g;
				int b;
				decoder.colorConverter.XyzToRgb(first, second, third, out r, out g, out b);
				pixels[pixelIndex] = PackRgb(r, g, b);
				pixelIndex++;
				dataIndex += 3;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}

	/// <summary>
	/// Decodes 2x2 pixel blocks from 6-byte groups. Bytes 0 and 1 are the top-left and top-right
	/// luma, bytes 2 and 3 the bottom-left and bottom-right, and bytes 4 and 5 are the u and v
	/// shared by all four pixels.
	/// </summary>
	private static void UnpackYuv420(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		// Converts a skip in pixels into bytes at six bytes per two pixels; odd values lose a
		// pixel, for example 5/2*6 = 12.
		dataSkip = dataSkip / 2 * 6;
		// nextRow always points at the output pixel directly below pixelIndex.
		int nextRow = pixelIndex + width + pixelSkip;
		while (height >= 2)
		{
			x = width;
			while (x >= 2)
			{
				int u = data[dataIndex + 4];
				int v = data[dataIndex + 5];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
				decoder.YuvToRgb(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], u, v);
				decoder.YuvToRgb(out pixels[nextRow], (int)data[dataIndex + 2], u, v);
				decoder.YuvToRgb(out pixels[nextRow + 1], (int)data[dataIndex + 3], u, v);
				pixelIndex += 2;
				nextRow += 2;
				dataIndex += 6;
				x -= 2;
			}
			// An odd final column uses only the left luma bytes, 0 and 2, but still consumes the
			// whole 6-byte group.
			if (x == 1)
			{
				int u = data[dataIndex + 4];
				int v = data[dataIndex + 5];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
				decoder.YuvToRgb(out pixels[nextRow], (int)data[dataIndex + 2], u, v);
				pixelIndex++;
				nextRow++;
				dataIndex += 6;
			}
			// pixelIndex has reached the end of the top row. Adding one skip, the width, and
			// another skip jumps past the row already filled through nextRow. For example, with
			// width 4, skip 0 and start 0, it goes from 4 to 8.
			pixelIndex += pixelSkip * 2 + width;
			nextRow += pixelSkip * 2 + width;
			dataIndex += dataSkip;
			height -= 2;
		}
		// An odd last row reads only the top luma bytes, 0 and 1, of each group; bytes 2 and 3 are
		// ignored.
		if (height == 1)
		{
			x = width;
			while (x >= 2)
			{
				int u = data[dataIndex + 4];
				int v = data[dataIndex + 5];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
				decoder.YuvToRgb(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], u, v);
				pixelIndex += 2;
				nextRow += 2;
				dataIndex += 6;
				x -= 2;
			}
			if (x == 1)
			{
				int u = data[dataIndex + 4];
				int v = data[dataIndex + 5];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
			}
		}
	}

	/// <summary>
	/// Decodes pairs of pixels from 4-byte groups. Bytes 0 and 1 are the two luma values, and bytes
	/// 2 and 3 are the shared u and v.
	/// </summary>
	private static void UnpackYuv422(PixelDecoder decoder, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int dataIndex, int dataSkip)
	{
		// Four bytes per two pixels means 2 bytes per skipped pixel.
		dataSkip = dataSkip * 4 / 2;
		while (height-- > 0)
		{
			x = width >> 1;
			while (x-- > 0)
			{
				int u = data[dataIndex + 2];
				int v = data[dataIndex + 3];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
				decoder.YuvToRgb(out pixels[pixelIndex + 1], (int)data[dataIndex + 1], u, v);
				pixelIndex += 2;
				dataIndex += 4;
			}
			// For an odd width, the last pixel uses byte 0 of a final group, and the full 4 bytes
			// are still advanced.
			if ((width & 1) != 0)
			{
				int u = data[dataIndex + 2];
				int v = data[dataIndex + 3];
				decoder.YuvToRgb(out pixels[pixelIndex], (int)data[dataIndex], u, v);
				pixelIndex++;
				dataIndex += 4;
			}
			pixelIndex += pixelSkip;
			dataIndex += dataSkip;
		}
	}
}
