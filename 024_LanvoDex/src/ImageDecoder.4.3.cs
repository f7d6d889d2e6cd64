/*
 * Turns PDF image sample data into PixelBuffer grids of colors. DecodeBits copies raw bytes,
 * undoes per-row differencing and emits one gray pixel per byte. DecodeAlphaMask unpacks samples
 * packed most significant bit first, one row at a time, into opaque gray or white-with-alpha
 * pixels. DecodeColorSpaceImage and DecodeBitmap first decode the stream with GDI+ and lock its
 * bits, and LockedCopyLength caps each Marshal.Copy at the locked buffer's size. Width, height and
 * bits per component come from arnh(), army() and arna().
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
	/// <summary>
	/// A non-empty color from colorSource wins and is returned fully opaque, with hbx() used
	/// instead for a ColorIndexSpace whose hby() is non-null. Otherwise value becomes the alpha of
	/// black.
	/// </summary>
	public virtual Color ToGrayColor(double value)
	{
		if (colorSource.__n3fdba35f04dc8c462986c992() != Color.Empty)
		{
			if (colorSource is ColorIndexSpace && (colorSource as ColorIndexSpace).hby() != null)
			{
				return Color.FromArgb(255, (colorSource as ColorIndexSpace).hbx());
			}
			return Color.FromArgb(255, colorSource.__n3fdba35f04dc8c462986c992());
		}
		// Adding 0.5 before the cast rounds to nearest, e.g. 0.2 gives 51.5 and then 51.
		byte alpha = (byte)(255.0 * value + 0.5);
		return Color.FromArgb(alpha, 0, 0, 0);
	}

	internal PixelBuffer DecodeBits(Stream stream)
	{
		int bitsPerComponent = arna();
		int colors = arnc();
		int columns = arnb();
		int width = (int)arnh();
		int height = (int)army();
		// One byte per pixel. The first width*height stream bytes are read here, and the position
		// is reset so the branches below can read again.
		byte[] data = new byte[height * width];
		byte[] line = new byte[width];
		stream.Position = 0L;
		stream.Read(data, 0, height * width);
		stream.Position = 0L;
		int index = 0;
		long outIndex = 0L;
		int bitBuffer = 0;
		int pending = 0;
		int bitCount = 0;
		int pendingBits = 0;
		if (bitsPerComponent == 1)
		{
			byte current = line[index];
			bitBuffer = (bitBuffer << 8) | current;
			data[outIndex++] = (byte)((current ^ (bitBuffer >> colors)) & 0xFF);
			bitBuffer &= 0xFFFF;
		}
		else if (bitsPerComponent == 8)
		{
			// For 8-bit samples each row's first colors bytes are copied as they are, and each
			// later byte is added to the output byte colors positions earlier. With colors 3 and
			// row bytes 10, 20, 30, 5, the fourth output is 5+10 = 15.
			for (int row = 0; row < height; row++)
			{
				stream.Read(line, 0, width);
				index = 0;
				for (; index < colors; index++)
				{
					data[outIndex++] = line[index];
				}
				for (; index < width; index++)
				{
					data[outIndex] = (byte)(data[outIndex - colors] + line[index]);
					outIndex++;
				}
			}
		}
		else
		{
			// One running sum per component, each kept within mask. With 4 bits, mask is 15 and a
			// sum of 12+7 becomes 3. The sums are then packed back into whole bytes through
			// pending.
			int[] sums = new int[colors + 1];
			int mask = (1 << bitsPerComponent) - 1;
			int lineIndex = 0;
			long writeIndex = outIndex;
			for (index = 0; index < columns; index++)
			{
				for (int component = 0; component < colors; component++)
				{
					if (bitCount < bitsPerComponent)
					{
						bitBuffer = (bitBuffer << 8) | (line[lineIndex++] & 0xFF);
						bitCount += 8;
					}
					sums[component] = (sums[component] + (bitBuffer >> (bitCount - bitsPerComponent))) & mask;
					bitCount -= bitsPerComponent;
					pending = (pending << bitsPerComponent) | sums[component];
					pendingBits += bitsPerComponent;
					if (pendingBits >= 8)
					{
						data[writeIndex++] = (byte)((pending >> (pendingBits - 8)) & 0xFF);
						pendingBits -= 8;
					}
				}
			}
			// A trailing partial byte is shifted to the high bits and padded from the low bits of
			// bitBuffer.
			if (pendingBits > 0)
			{
				data[writeIndex++] = (byte)((pending << (8 - pendingBits)) + (bitBuffer & ((1 << (8 - pendingBits)) - 1)));
			}
		}
		stream.Position = 0L;
		// Each byte of data becomes an opaque gray pixel with R, G and B all equal to it.
		PixelBuffer result = new PixelBuffer(width, height);
		int pixel = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				result.hib(x, y, Color.FromArgb(255, data[pixel], data[pixel], data[pixel]));
				pixel++;
			}
		}
		return result;
	}

	internal PixelBuffer DecodeAlphaMask(Stream stream, bool asAlpha)
	{
		int width = (int)arnh();
		int height = (int)army();
		int bitsPerComponent = arna();
		PixelBuffer result = new PixelBuffer(width, height);
		PdfArray decode = null;
		PdfDictionary dictionary = resources;
		// The entry is only used as the decode array when it is a PdfArray.
		if (dictionary.jql(LanvoDex.Actions.PdfNamedAction.b("|r", 13)) is PdfArray)
		{
			decode = dictionary.jql(LanvoDex.Actions.PdfNamedAction.b("|r", 13)) as PdfArray;
		}
		bool decodeInverted = false;
		// A decode array whose first element reads as 1 marks the mask as inverted.
		if (decode != null && MemoryStreamHelper.pkk(decode.aovv(0)).adla() == 1)
		{
			decodeInverted = true;
		}
		bool inverted = arnj();
		for (int y = 0; y < height; y++)
		{
			// The bit state resets for each row, so every row starts on a byte boundary.
			int bitBuffer = 0;
			int bitCount = 0;
			for (int x = 0; x < width; x++)
			{
				if (bitCount < bitsPerComponent)
				{
					bitBuffer <<= 8;
					bitBuffer |= stream.ReadByte();
					bitCount += 8;
				}
				// Takes the top bitsPerComponent unread bits, then the XOR clears them. With 1 bit
				// and byte 0xA0, the first value is 1 and bitCount drops from 8 to 7.
				byte value = (byte)(bitBuffer >> (bitCount - bitsPerComponent));
				bitBuffer ^= value << (bitCount - bitsPerComponent);
				bitCount -= bitsPerComponent;
				// A 1-bit sample that is set is widened to full intensity.
				if (bitsPerComponent == 1 && value > 0)
				{
					value = 255;
				}
				// Inversion only applies in alpha mode, when either arnj() or the decode array
				// requests it.
				if (asAlpha && (inverted || decodeInverted))
				{
					value = (byte)(255 - value);
				}
				Color color = (asAlpha ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value));
				result.hib(x, y, color.R, color.G, color.B, color.A);
			}
		}
		return result;
	}

	internal PixelBuffer DecodeColorSpaceImage(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, Stream stream, int width, int height, bool asAlpha)
	{
		byte[] rgb = new byte[3];
		Bitmap bitmap = Image.FromStream(stream) as Bitmap;
		Rectangle rect = new Rectangle(0, 0, width, height);
		BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan = bitmapData.Scan0;
		// Formats below 8 bits per pixel give bytesPerPixel 0, so stride is rounded up to whole
		// bytes. With width 10 at 1 bit, 10/8 = 1 plus the remainder gives 2.
		int bitsPerPixel = Image.GetPixelFormatSize(bitmap.PixelFormat);
		int bytesPerPixel = bitsPerPixel / 8;
		int stride = bytesPerPixel * width;
		if (bytesPerPixel == 3)
		{
			stride = bytesPerPixel * width;
		}
		else if (bytesPerPixel == 0)
		{
			stride = width * bitsPerPixel / 8;
			if (width * bitsPerPixel % 8 != 0)
			{
				stride++;
			}
		}
		else if (bytesPerPixel == 1)
		{
			stride = width;
		}
		byte[] pixels = new byte[stride * height];
		Marshal.Copy(scan, pixels, 0, LockedCopyLength(bitmapData, pixels.Length));
		bitmap.UnlockBits(bitmapData);
		PixelBuffer result = new PixelBuffer(width, height);
		for (int y = 0; y < height; y++)
		{
			int bitBuffer = 0;
			int position = 0;
			int x = 0;
			while (x < width)
			{
				byte current = pixels[position++];
				switch (bytesPerPixel)
				{
				// Each byte gives up to 8 pixels, most significant bit first. Each bit is
				// normalized, passed through colorSpace.ToRGB and scaled to 0–255.
				case 0:
					for (int bit = 0; bit < 8; bit++)
					{
						if (x + bit < width)
						{
							byte sample = (byte)((current >> (7 - bit)) & 1);
							float[] components = colorSpace.ToRGB(new float[] { NormalizeComponent(sample) });
							rgb[0] = (byte)(components[0] * 255f);
							rgb[1] = (byte)(components[1] * 255f);
							rgb[2] = (byte)(components[2] * 255f);
							result.hib(x + bit, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
						}
					}
					break;
				case 1:
				{
					if (position < arna())
					{
						bitBuffer <<= 8;
						// Gray is the 0.299/0.587/0.114 weighted sum of three consecutive bytes.
						byte gray = (byte)(0.299 * current + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
						bitBuffer |= gray;
						position += 8;
					}
					byte value = (byte)(bitBuffer >> (position - arna()));
					bitBuffer ^= value << (position - arna());
					position -= arna();
					Color color = (asAlpha ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value));
					result.hib(x, y, color.R, color.G, color.B, byte.MaxValue);
					break;
				}
				}
				x++;
			}
		}
		return result;
	}

	internal PixelBuffer DecodeBitmap(Stream stream, bool asAlpha)
	{
		int width = (int)arnh();
		int height = (int)army();
		Bitmap bitmap = Image.FromStream(stream) as Bitmap;
		Rectangle rect = new Rectangle(0, 0, width, height);
		BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
		IntPtr scan = bitmapData.Scan0;
		byte[] pixels = new byte[width * height];
		Marshal.Copy(scan, pixels, 0, LockedCopyLength(bitmapData, pixels.Length));
		bitmap.UnlockBits(bitmapData);
		int bitsPerComponent = arna();
		PixelBuffer result = new PixelBuffer(width, height);
		// Any exception while unpacking is swallowed, and the buffer is returned with whatever was
		// written up to that point.
		try
		{
			for (int y = 0; y < height; y++)
			{
				int bitBuffer = 0;
				int position = 0;
				for (int x = 0; x < width; x++)
				{
					if (position < bitsPerComponent)
					{
						bitBuffer <<= 8;
						byte gray = (byte)(0.299 * pixels[position++] + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
						bitBuffer |= gray;
						position += 8;
					}
					byte value = (byte)(bitBuffer >> (position - bitsPerComponent));
					bitBuffer ^= value << (position - bitsPerComponent);
					position -= bitsPerComponent;
					Color color = (asAlpha ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value));
					result.hib(x, y, color.R, color.G, color.B, byte.MaxValue);
				}
			}
		}
		catch (Exception)
		{
		}
		return result;
	}

	private static int LockedCopyLength(BitmapData bitmapData, int requested)
	{
		// Math.Abs is needed because GDI+ reports a negative stride for bottom-up bitmaps. The
		// result is never negative, e.g. a request of 1000 with stride 40 and height 20 copies
		// 800.
		long available = (long)Math.Abs(bitmapData.Stride) * bitmapData.Height;
		return (int)Math.Max(0L, Math.Min(requested, available));
	}

	private string ResolveColorSpaceName(PdfDictionary dictionary, bool resolveNested)
	{
		// A null dictionary, or one without the entry, yields an empty string. Otherwise the entry
		// goes to ParseColorSpaceName with true.
		string result = string.Empty;
		if (dictionary != null && dictionary.jqw(LanvoDex.Actions.PdfNamedAction.b("a\u0007P\u001c", 9)))
		{
			result = ParseColorSpaceName(dictionary.jql(LanvoDex.Actions.PdfNamedAction.b("a\u0007P\u001c", 9)), true);
		}
		return result;
	}
}
