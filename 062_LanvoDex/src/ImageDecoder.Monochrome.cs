/*
 * Decodes image streams through System.Drawing into a BitmapCanvas, resolves an action name from a
 * PDF dictionary, and maps one sample of a byte buffer to a Color through a PDFColorSpace. Both
 * decoders follow the same order: load the stream as a Bitmap, lock it, copy its raw bytes into a
 * managed array, unlock and dispose it, then fill a new canvas pixel by pixel. The pixel loops
 * read only that copied array.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
	internal BitmapCanvas DecodeImage(PDFColorSpace colorSpace, Stream stream, int width, int height, bool asAlpha)
	{
		byte[] rgb = new byte[3];
		Bitmap bitmap = Image.FromStream(stream) as Bitmap;
		Rectangle rect = new Rectangle(0, 0, width, height);
		BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan0 = data.Scan0;
		int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
		int bytesPerPixel = bitsPerPixel / 8;
		// Row length in bytes. When a pixel is smaller than a byte, bytesPerPixel is 0, so the
		// length is rounded up instead. For example, width 10 at 1 bit gives 10 / 8 = 1 with
		// remainder 2, so the row takes 2 bytes.
		int rowLength = bytesPerPixel * width;
		if (bytesPerPixel == 0)
		{
			rowLength = width * bitsPerPixel / 8;
			if (width * bitsPerPixel % 8 != 0)
			{
				rowLength++;
			}
		}
		else if (bytesPerPixel == 1)
		{
			rowLength = width;
		}

		byte[] pixels = new byte[rowLength * height];
		// The copy is capped at the smaller of the buffer size and |Stride| × height, so neither
		// the array nor the locked region is overrun.
		Marshal.Copy(scan0, pixels, 0, (int)Math.Min(pixels.Length, (long)Math.Abs(data.Stride) * height));
		// The bitmap is released here because every later step reads only the pixels array.
		bitmap.UnlockBits(data);
		bitmap.Dispose();
		BitmapCanvas image = new BitmapCanvas(width, height);

		for (int row = 0; row < height; row++)
		{
			int bits = 0;
			int offset = 0;
			for (int col = 0; col < width; col++)
			{
				byte current = pixels[offset++];
				switch (bytesPerPixel)
				{
					// Each byte holds eight pixels, read from the most significant bit down. Bits
					// past the right edge are skipped.
					case 0:
						for (int bit = 0; bit < 8; bit++)
						{
							if (col + bit >= width)
							{
								continue;
							}

							// A set bit becomes 255 and a clear bit becomes 0. That value goes
							// through SrgbToLinear, then the colour space, and the result is
							// scaled back to 0–255.
							byte value = (byte)((current >> 7 - bit & 1) * 255);
							float[] color = colorSpace.ToRGB(new float[] { this.SrgbToLinear(value) });
							rgb[0] = (byte)(color[0] * 255f);
							rgb[1] = (byte)(color[1] * 255f);
							rgb[2] = (byte)(color[2] * 255f);
							image.SetPixel(col + bit, row, rgb[0], rgb[1], rgb[2], 255);
						}

						// Together with the loop's increment, this moves col by 8, one whole
						// source byte.
						col += 7;
						break;
					case 1:
						// bits works as a bit buffer. When fewer than ComponentCount bits remain,
						// a luma byte (weights 0.299, 0.587 and 0.114) is shifted in. The top
						// ComponentCount bits are then taken as the level and cleared.
						if (offset < ComponentCount)
						{
							bits <<= 8;
							byte gray = (byte)(0.299 * current + 0.587 * pixels[offset++] + 0.114 * pixels[offset++]);
							bits |= gray;
							offset += 8;
						}

						byte level = (byte)(bits >> offset - ComponentCount);
						bits ^= level << offset - ComponentCount;
						offset -= ComponentCount;
						// With asAlpha set, the level goes into the Color's alpha over white.
						// SetPixel receives only that Color's R, G and B, with opacity 255.
						Color pixel = asAlpha
							? Color.FromArgb(level, 255, 255, 255)
							: Color.FromArgb(255, level, level, level);
						image.SetPixel(col, row, pixel.R, pixel.G, pixel.B, 255);
						break;
				}
			}
		}

		return image;
	}

	internal BitmapCanvas DecodeMonochromeImage(Stream stream, bool asAlpha)
	{
		// Gamma and Scale are used directly as the width and height of the locked region and the
		// canvas.
		int width = (int)Gamma;
		int height = (int)Scale;
		Bitmap bitmap = Image.FromStream(stream) as Bitmap;
		Rectangle rect = new Rectangle(0, 0, width, height);
		BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan0 = data.Scan0;
		byte[] pixels = new byte[width * height];
		Marshal.Copy(scan0, pixels, 0, (int)Math.Min(pixels.Length, (long)Math.Abs(data.Stride) * height));
		bitmap.UnlockBits(data);
		bitmap.Dispose();
		int componentCount = ComponentCount;
		BitmapCanvas image = new BitmapCanvas(width, height);
		try
		{
			for (int row = 0; row < height; row++)
			{
				int bits = 0;
				int offset = 0;
				for (int col = 0; col < width; col++)
				{
					if (offset < componentCount)
					{
						bits <<= 8;
						byte gray = (byte)(0.299 * pixels[offset++] + 0.587 * pixels[offset++] + 0.114 * pixels[offset++]);
						bits |= gray;
						offset += 8;
					}

					byte level = (byte)(bits >> offset - componentCount);
					bits ^= level << offset - componentCount;
					offset -= componentCount;
					Color pixel = asAlpha
						? Color.FromArgb(level, 255, 255, 255)
						: Color.FromArgb(255, level, level, level);
					image.SetPixel(col, row, pixel.R, pixel.G, pixel.B, 255);
				}
			}
		}
		catch (Exception)
		{
		}

		return image;
	}

	private string ResolveActionName(PdfDictionary dictionary, bool nested)
	{
		int key = 8;
		// A null dictionary, or one without the looked-up key, yields an empty string. Otherwise
		// the entry is dereferenced and the method recurses on it, so each level returns either
		// empty or the result one level deeper.
		if (dictionary == null || !dictionary.ContainsKey(PdfNamedAction.DecryptString("", key)))
		{
			return string.Empty;
		}

		return this.ResolveActionName(PdfCrossTable.Dereference(dictionary.GetItem(PdfNamedAction.DecryptString("", key))) as PdfDictionary, true);
	}

	private static Color GetPixelColor(byte[] data, PDFColorSpace colorSpace, int index)
	{
		// Without a colour space the result is default(Color).
		if (colorSpace == null)
		{
			return default(Color);
		}

		float[] components;
		float[] rgb;
		float red = 0f;
		float green = 0f;
		float blue = 0f;
		switch (colorSpace.ColorSpace)
		{
			case ColorSpaceType.Gray:
				components = new float[] { data[index] };
				rgb = colorSpace.ToRGB(components);
				red = rgb[2];
				green = rgb[1];
				blue = rgb[0];
				break;
			case ColorSpaceType.RGB:
				components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2] };
				rgb = colorSpace.ToRGB(components);
				red = rgb[2];
				green = rgb[1];
				blue = rgb[0];
				break;
			case ColorSpaceType.CMYK:
				int count = 4;
				AlternateColorSpace alternate = colorSpace as AlternateColorSpace;
				if (alternate != null)
				{
					// The function's Domain holds a min/max pair per input, so half its length is
					// the input count. The index is rescaled to match: with 3 inputs, index 8
					// becomes 8 × 3 / 4 = 6.
					count = alternate.Function.Domain.Length / 2;
					index = index * count / 4;
				}

				if (count == 3)
				{
					// An index past the end of the data falls back to the last complete sample.
					if (index * 3 + 2 < data.Length)
					{
						components = new float[] { data[index * 3], data[index * 3 + 1], data[index * 3 + 2], 1f };
					}
					else
					{
						components = new float[] { data[data.Length - 3], data[data.Length - 2], data[data.Length - 1], 1f };
					}

					// Components above 1 are taken to be on a 0–255 scale and are normalised to
					// 0–1.
					if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
					{
						components[0] = components[0] / 255f;
						components[1] = components[1] / 255f;
						components[2] = components[2] / 255f;
					}
				}
				else
				{
					if (index * 4 + 3 < data.Length)
					{
						components = new float[] { data[index * 4], data[index * 4 + 1], data[index * 4 + 2], data[index * 4 + 3] };
					}
					else
					{
						components = new float[] { data[data.Length - 4], data[data.Length - 3], data[data.Length - 2], data[data.Length - 1] };
					}

					components[0] = components[0] / 255f;
					components[1] = components[1] / 255f;
					components[2] = components[2] / 255f;
					components[3] = components[3] / 255f;
				}

				rgb = colorSpace.ToRGB(components);
				red = rgb[2] * 255f;
				green = rgb[1] * 255f;
				blue = rgb[0] * 255f;
				break;
		}

		// Each channel is truncated to a byte before the Color is built, with alpha fixed at 255.
		return Color.FromArgb(255, (int)(byte)red, (int)(byte)green, (int)(byte)blue);
	}
}
