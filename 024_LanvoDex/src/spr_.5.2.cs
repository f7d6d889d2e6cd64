internal partial class spr᷿
{
	/// <summary>
	/// The three delegate shapes differ in how source data is located: je takes only the pixel
	/// buffer and its size, jc takes one data offset, and jd takes four offsets; the first seven
	/// converters below match jd and the last matches jc.
	/// </summary>
	public delegate bool je(spr᷿ converter, int[] pixels, int pixelIndex, int width, int height);

	public delegate void jc(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset, int sourceSkip);

	public delegate void jd(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip);

	/// <summary>
	/// Runs once before any static member of the type is used, so hqo is set before it is first
	/// read.
	/// </summary>
	static spr᷿()
	{
		hqo = new alo(new float[3]{ 3.241f, -1.5374f, -0.4986f }, new float[3]{ -0.9692f, 1.876f, 0.0416f }, new float[3] { 0.0556f, -0.204f, 1.057f }, 100f, 100f, 100f, 255, 255, 255, 1f, 1f, 1f, 2.4f, 2.4f, 2.4f);
	}

	private static void ᜆ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		while (height-- > 0)
		{
			// Each row is written eight pixels per inner block and then the width % 8 leftovers;
			// width 19 gives two blocks and three single pixels.
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = ᜀ((int)data[offset1], (int)data[offset2], (int)data[offset3]);
					pixelIndex++;
					offset1++;
					offset2++;
					offset3++;
				}
				remaining -= 8;
			}
			for (int i = remaining; i > 0; i--)
			{
				pixels[pixelIndex] = ᜀ((int)data[offset1], (int)data[offset2], (int)data[offset3]);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
			}
			// Every channel offset moves one byte per pixel, so each channel sits in its own
			// plane; after a row, sourceSkip skips source padding and pixelSkip skips output
			// padding.
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	/// <summary>
	/// Follows the same row walk as ᜆ with a fourth plane, whose byte goes unscaled to the
	/// four-argument ᜀ.
	/// </summary>
	private static void ᜅ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		while (height-- > 0)
		{
			int remaining = width;
			while (remaining >= 8)
			{
				for (int i = 0; i < 8; i++)
				{
					pixels[pixelIndex] = ᜀ((int)data[offset1], (int)data[offset2], (int)data[offset3], (int)data[offset4]);
					pixelIndex++;
					offset1++;
					offset2++;
					offset3++;
					offset4++;
				}
				remaining -= 8;
			}
			for (int i = remaining; i > 0; i--)
			{
				pixels[pixelIndex] = ᜀ((int)data[offset1], (int)data[offset2], (int)data[offset3], (int)data[offset4]);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
				offset4++;
			}
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			offset4 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	private static void ᜄ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		while (height-- > 0)
		{
			int column = width;
			while (column-- > 0)
			{
				// The fourth plane's byte scales the colours with rounding to nearest: red 200 at
				// alpha 128 gives (25600 + 127) / 255 = 100, alpha 255 keeps 200 and alpha 0
				// yields 0.
				int alpha = data[offset4];
				int red = (data[offset1] * alpha + 127) / 255;
				int green = (data[offset2] * alpha + 127) / 255;
				int blue = (data[offset3] * alpha + 127) / 255;
				pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
				offset4++;
			}
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			offset4 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	private static void ᜃ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		short[] samples = sprÅ.ᜂ(data, 0, data.Length);
		// Offsets arrive counted in bytes and are halved to index samples, so an odd offset rounds
		// down; sourceSkip is not halved and is added as a count of samples.
		offset1 /= 2;
		offset2 /= 2;
		offset3 /= 2;
		while (height-- > 0)
		{
			for (int column = 0; column < width; column++)
			{
				pixels[pixelIndex] = ᜀ(samples[offset1], samples[offset2], samples[offset3]);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
			}
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	/// <summary>
	/// Same sample walk as ᜃ with a fourth halved offset passed straight to the four-argument ᜀ.
	/// </summary>
	private static void ᜂ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		short[] samples = sprÅ.ᜂ(data, 0, data.Length);
		offset1 /= 2;
		offset2 /= 2;
		offset3 /= 2;
		offset4 /= 2;
		while (height-- > 0)
		{
			for (int column = 0; column < width; column++)
			{
				pixels[pixelIndex] = ᜀ(samples[offset1], samples[offset2], samples[offset3], samples[offset4]);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
				offset4++;
			}
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			offset4 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	private static void ᜁ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		short[] samples = sprÅ.ᜂ(data, 0, data.Length);
		offset1 /= 2;
		offset2 /= 2;
		offset3 /= 2;
		offset4 /= 2;
		while (height-- > 0)
		{
			int column = width;
			while (column-- > 0)
			{
				// Each sample first goes through the one-argument ᜀ, and the results get the same
				// rounded alpha scaling as ᜄ.
				int alpha = ᜀ(samples[offset4]);
				int red = (ᜀ(samples[offset1]) * alpha + 127) / 255;
				int green = (ᜀ(samples[offset2]) * alpha + 127) / 255;
				int blue = (ᜀ(samples[offset3]) * alpha + 127) / 255;
				pixels[pixelIndex] = ᜀ(red, green, blue, alpha);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
				offset4++;
			}
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			offset4 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	private static void ᜀ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset1, int offset2, int offset3, int offset4, int sourceSkip)
	{
		int red;
		int green;
		int blue;
		while (height-- > 0)
		{
			int column = width;
			do
			{
				// Of the four-offset converters only this one reads state from converter: each
				// byte triple goes through its hqm, and the three outputs are packed without a
				// fourth value.
				converter.hqm.ᜀ((int)data[offset1], (int)data[offset2], (int)data[offset3], out red, out green, out blue);
				pixels[pixelIndex] = ᜀ(red, green, blue);
				pixelIndex++;
				offset1++;
				offset2++;
				offset3++;
			}
			while (--column != 0);
			offset1 += sourceSkip;
			offset2 += sourceSkip;
			offset3 += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}

	private static void ᜀ(spr᷿ converter, int[] pixels, int pixelIndex, int pixelSkip, int x, int y, int width, int height, byte[] data, int offset, int sourceSkip)
	{
		// Source pixels are interleaved: offset steps by bytesPerPixel per pixel, and sourceSkip
		// is multiplied by it, so row padding is counted in pixels rather than bytes.
		int bytesPerPixel = converter.hpz;
		byte[] table = converter.hqj;
		sourceSkip *= bytesPerPixel;
		while (height-- > 0)
		{
			int column = width;
			while (column-- > 0)
			{
				// The fourth byte is inverted and scales each inverted first-three byte with
				// truncating division, so results stay in 0..255 and table needs at least 256
				// entries; bytes 0, 255, 51, 102 give white 153 and red 153, green 0, blue 31212 /
				// 255 = 122 before lookup.
				short white = (short)(255 - data[offset + 3]);
				short red = (short)(white * (255 - data[offset]) / 255);
				short green = (short)(white * (255 - data[offset + 1]) / 255);
				short blue = (short)(white * (255 - data[offset + 2]) / 255);
				pixels[pixelIndex] = ᜀ((int)table[red], (int)table[green], (int)table[blue]);
				pixelIndex++;
				offset += bytesPerPixel;
			}
			offset += sourceSkip;
			pixelIndex += pixelSkip;
		}
	}
}
