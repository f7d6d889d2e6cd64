/*
 * Turns a GDI+ bitmap into one gray byte per pixel and a 256-bin histogram of those bytes. Invoke
 * takes the BitmapImage from the processing context, checks its pixel format, copies the locked
 * rows into a managed array and sends them to the converter for that format. Every converter
 * writes pixel (x, y) to destination[y * width + x], clamps the value to 0..255 and adds one to
 * the histogram bin of that value. The gray buffer and histogram are then stored back on the
 * context.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapGrayscaleConverter : AsyncOperation
{
	/// <summary>
	/// Converts each bit through the palette's brightness. The palette needs at least two entries,
	/// because a set bit reads levels[1].
	/// </summary>
	private static void Convert1bppIndexed(byte[] destination, byte[] source, int stride, int width, int height, Color[] palette, long[] histogram)
	{
		int[] levels = new int[palette.Length];
		for (int index = 0; index < palette.Length; index++)
		{
			// GetBrightness returns 0..1, so each palette colour becomes a level from 0 to 255,
			// for example 255 for white.
			levels[index] = (int)(palette[index].GetBrightness() * 255f);
		}
		// masks[bit] selects pixel bit within a byte, most significant first (128, 64, ... 1), as
		// 1bpp rows store the leftmost pixel in the top bit.
		byte[] masks = new byte[8];
		byte mask = 128;
		for (int bit = 0; bit < 8; bit++)
		{
			masks[bit] = mask;
			mask /= 2;
		}
		// Lookup index is (byte << 3) | bit, 256 * 8 entries. For byte 0xA0 and bit 2, the index
		// is 1282, and 0xA0 & 32 is nonzero, so the entry is levels[1].
		int[] lookup = new int[2048];
		for (int value = 0; value < 256; value++)
		{
			for (int bit = 0; bit < 8; bit++)
			{
				lookup[(value << 3) | bit] = levels[((value & masks[bit & 7]) == 0) ? 0 : 1];
			}
		}
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				// Eight pixels share a byte, so x >> 3 picks the byte and x & 7 picks the bit
				// inside it.
				int offset = y * stride + (x >> 3);
				int gray = lookup[(source[offset] << 3) | (x & 7)];
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Averages three 16-bit channels, so any average above 255 clamps to 255. For example,
	/// channels of 1000 give 255.
	/// </summary>
	private static void Convert48bppRgb(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + x * 6;
				// The three channels sit in order blue, green, red, two bytes each, inside a
				// six-byte pixel.
				int size = Marshal.SizeOf(typeof(ushort));
				ushort blue = BitConverter.ToUInt16(source, offset);
				offset += size;
				ushort green = BitConverter.ToUInt16(source, offset);
				offset += size;
				ushort red = BitConverter.ToUInt16(source, offset);
				int gray = (blue + green + red) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Uses the 16-bit channel average, then blends it toward white by the 16-bit alpha read after
	/// red.
	/// </summary>
	private static void Convert64bppArgb(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + x * 8;
				int size = Marshal.SizeOf(typeof(ushort));
				ushort blue = BitConverter.ToUInt16(source, offset);
				offset += size;
				ushort green = BitConverter.ToUInt16(source, offset);
				offset += size;
				ushort red = BitConverter.ToUInt16(source, offset);
				offset += size;
				ushort alpha = BitConverter.ToUInt16(source, offset);
				int gray = (blue + green + red) / 3;
				// The blend computes 255 - (255 - gray) * alpha / 255, so lower alpha moves the
				// pixel toward white.
				gray = 255 - gray;
				gray = gray * alpha / 255;
				gray = 255 - gray;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	private static void Convert24bppRgb(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				// Three bytes per pixel, stored blue, green, red.
				int offset = y * stride + (x + x + x);
				int blue = source[offset++];
				int green = source[offset++];
				int red = source[offset];
				int gray = (blue + green + red) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// The fourth byte of each pixel is not read.
	/// </summary>
	private static void Convert32bppRgb(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + x * 4;
				int blue = source[offset];
				int green = source[offset + 1];
				int red = source[offset + 2];
				int gray = (red + green + blue) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Blends toward white by alpha. For gray 55 and alpha 128: 255 - 55 = 200, 200 * 128 / 255 =
	/// 100, 255 - 100 = 155. Alpha 0 gives 255.
	/// </summary>
	private static void Convert32bppArgb(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + x * 4;
				int blue = source[offset];
				int green = source[offset + 1];
				int red = source[offset + 2];
				int alpha = source[offset + 3];
				int gray = (red + green + blue) / 3;
				gray = 255 - gray;
				gray = gray * alpha / 255;
				gray = 255 - gray;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Reads the 16-bit value as three 5-bit fields at bits 0, 5 and 10, scaled by 8, 4 and 8. For
	/// 0x7FFF this gives 248, 124 and 248, which average to 206.
	/// </summary>
	private static void Convert16bppGrayScale(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + (x << 1);
				int value = BitConverter.ToUInt16(source, offset);
				int low = (value & 0x1F) << 3;
				value >>= 5;
				int middle = (value & 0x1F) << 2;
				value >>= 5;
				int high = (value & 0x1F) << 3;
				int gray = (low + middle + high) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Reads only bits 0 to 14, so for Format16bppArgb1555 (also sent here) the top alpha bit is
	/// ignored. Each 5-bit field is scaled by 8, so its maximum is 248.
	/// </summary>
	private static void Convert16bppRgb555(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + (x << 1);
				int value = BitConverter.ToUInt16(source, offset);
				int blue = (value & 0x1F) << 3;
				value >>= 5;
				int green = (value & 0x1F) << 3;
				value >>= 5;
				int red = (value & 0x1F) << 3;
				int gray = (blue + green + red) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	/// <summary>
	/// Green has 6 bits scaled by 4, and blue and red have 5 bits scaled by 8. For 0xFFFF this
	/// gives 248, 252 and 248, which average to 249.
	/// </summary>
	private static void Convert16bppRgb565(byte[] destination, byte[] source, int stride, int width, int height, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + (x << 1);
				int value = BitConverter.ToUInt16(source, offset);
				int blue = (value & 0x1F) << 3;
				value >>= 5;
				int green = (value & 0x3F) << 2;
				value >>= 6;
				int red = (value & 0x1F) << 3;
				int gray = (blue + green + red) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	private static void Convert4bppIndexed(byte[] destination, byte[] source, int stride, int width, int height, Color[] palette, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				// Two pixels share a byte. Even x takes the high nibble and odd x takes the low
				// nibble.
				int offset = y * stride + (x >> 1);
				byte value = source[offset];
				Color color = palette[value & 0xF];
				if ((x & 1) == 0)
				{
					color = palette[value >> 4];
				}
				int red = color.R;
				int green = color.G;
				int blue = color.B;
				int gray = (red + green + blue) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	private static void Convert8bppIndexed(byte[] destination, byte[] source, int stride, int width, int height, Color[] palette, long[] histogram)
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				int offset = y * stride + x;
				Color color = palette[source[offset]];
				int red = color.R;
				int green = color.G;
				int blue = color.B;
				int gray = (red + green + blue) / 3;
				destination[y * width + x] = (byte)((gray > 255) ? 255 : ((gray > 0) ? gray : 0));
				histogram[destination[y * width + x]]++;
			}
		}
	}

	internal BitmapGrayscaleConverter()
	{
	}

	/// <summary>
	/// Does nothing when the context image is not a BitmapImage. Throws ReaderException for a
	/// format the converters do not handle, before any bits are locked.
	/// </summary>
	internal override void Invoke(ImageProcessingContext context)
	{
		int messageId = 19;
		BitmapImage image = context.GetImage() as BitmapImage;
		if (image == null)
		{
			return;
		}
		Bitmap bitmap = image.Picture;
		// The bounds size sets both the output buffer size and the locked area, which always
		// starts at (0, 0).
		Rectangle bounds = context.GetBounds();
		int boundsWidth = bounds.Width;
		Rectangle heightBounds = context.GetBounds();
		byte[] grayscale = new byte[boundsWidth * heightBounds.Height];
		Rectangle widthSource = context.GetBounds();
		int width = widthSource.Width;
		Rectangle heightSource = context.GetBounds();
		int height = heightSource.Height;
		long[] histogram = new long[256];
		// IsSupportedFormat and the switch below list the same fourteen formats, so a format added
		// to one must be added to the other.
		if (!IsSupportedFormat(bitmap.PixelFormat))
		{
			throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString(string.Empty, messageId));
		}
		BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
		int stride = data.Stride;
		// Copies all locked rows, padding included, so the converters can index with y * stride.
		int length = Math.Abs(stride) * height;
		byte[] pixels = new byte[length];
		Marshal.Copy(data.Scan0, pixels, 0, length);
		PixelFormat format = bitmap.PixelFormat;
		switch (format)
		{
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format32bppPArgb:
			Convert32bppArgb(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format64bppArgb:
		case PixelFormat.Format64bppPArgb:
			Convert64bppArgb(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format48bppRgb:
			Convert48bppRgb(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format16bppArgb1555:
		case PixelFormat.Format16bppRgb555:
			Convert16bppRgb555(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format16bppGrayScale:
			Convert16bppGrayScale(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format16bppRgb565:
			Convert16bppRgb565(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format24bppRgb:
			Convert24bppRgb(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format32bppRgb:
			Convert32bppRgb(grayscale, pixels, stride, width, height, histogram);
			break;
		case PixelFormat.Format1bppIndexed:
			Convert1bppIndexed(grayscale, pixels, stride, width, height, bitmap.Palette.Entries, histogram);
			break;
		case PixelFormat.Format4bppIndexed:
			Convert4bppIndexed(grayscale, pixels, stride, width, height, bitmap.Palette.Entries, histogram);
			break;
		case PixelFormat.Format8bppIndexed:
			Convert8bppIndexed(grayscale, pixels, stride, width, height, bitmap.Palette.Entries, histogram);
			break;
		default:
			throw new ReaderException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString(string.Empty, messageId));
		}
		// The converters work on the copied array, so the bitmap is unlocked only after conversion
		// and before the results are published.
		bitmap.UnlockBits(data);
		context.SetPixels(new PixelBuffer(grayscale, width, height));
		context.SetHistogram(histogram);
	}

	/// <summary>
	/// Lists the formats with a converter case in Invoke.
	/// </summary>
	private static bool IsSupportedFormat(PixelFormat format)
	{
		return format == PixelFormat.Format32bppArgb
			|| format == PixelFormat.Format32bppPArgb
			|| format == PixelFormat.Format1bppIndexed
			|| format == PixelFormat.Format64bppArgb
			|| format == PixelFormat.Format64bppPArgb
			|| format == PixelFormat.Format48bppRgb
			|| format == PixelFormat.Format16bppArgb1555
			|| format == PixelFormat.Format16bppRgb555
			|| format == PixelFormat.Format16bppRgb565
			|| format == PixelFormat.Format16bppGrayScale
			|| format == PixelFormat.Format32bppRgb
			|| format == PixelFormat.Format24bppRgb
			|| format == PixelFormat.Format4bppIndexed
			|| format == PixelFormat.Format8bppIndexed;
	}

	internal override AsyncOperationBase Clone()
	{
		return new BitmapPixelReader();
	}
}
