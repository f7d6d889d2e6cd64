/*
 * Decodes a stream into a System.Drawing bitmap and turns its pixels into a PixelCanvas, maps
 * indexed sample bytes to a Color through a PDF color space, and parses whitespace-separated text
 * into a PdfArray. Both decoders follow the same order: lock the bitmap, copy a length bounded by
 * LockedLength into a managed array, unlock, then walk the array and write each pixel with hcm.
 * ResolveName reads one dictionary entry and passes it on to ResolveColorSpaceName.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
		/// <summary>
		/// The rectangle is built from the width and height parameters, so they must fit inside the
		/// decoded bitmap, or LockBits throws.
		/// </summary>
		internal PixelCanvas DecodeImage(PDFColorSpace colorSpace, System.IO.Stream stream, int width, int height, bool asAlpha)
		{
			byte[] rgb = new byte[3];
			System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
			System.IntPtr scan = bitmapData.Scan0;
			int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
			int bytesPerPixel = bitsPerPixel/8;
			int rowLength = bytesPerPixel*width;
			// Formats under 8 bits per pixel give a bytesPerPixel of 0, so the row length is
			// rounded up to whole bytes: width 10 at 1 bit gives 10/8 = 1, plus 1 for the
			// remainder, which is 2 bytes.
			if (bytesPerPixel == 0)
			{
				rowLength = width*bitsPerPixel/8;
				if (width*bitsPerPixel%8 != 0)
				{
					rowLength++;
				}
			}
			else if (bytesPerPixel == 1)
			{
				rowLength = width;
			}
			byte[] data = new byte[rowLength*height];
			// The copy length is the smaller of the packed buffer size and the locked region's
			// size, so Marshal.Copy stays within the locked memory.
			System.Runtime.InteropServices.Marshal.Copy(scan, data, 0, ImageDecoder.LockedLength(bitmapData, data.Length));
			// Unlocking straight after the copy releases the bitmap; every later read uses the
			// managed array.
			bitmap.UnlockBits(bitmapData);
			PixelCanvas canvas = new PixelCanvas(width, height);
			for (int y = 0; y < height; y++)
			{
				int accumulator = 0;
				int position = 0;
				for (int x = 0; x < width; x++)
				{
					byte current = data[position++];
					if (bytesPerPixel == 0)
					{
						for (int bit = 0; bit < 8; bit++)
						{
							// Each source byte holds eight 1-bit samples, and bit 0 of the loop is
							// the byte's most significant bit; the x + bit test drops positions
							// past the row's width.
							if (x + bit < width)
							{
								byte value = (byte)((current >> (7 - bit)) & 1);
								float[] converted = colorSpace.ToRGB(new float[]
								{
									this.NormalizeByte(value)
								});
								// The single bit is normalized, converted through the color space,
								// and each resulting channel is scaled to 0..255, with alpha
								// always opaque.
								rgb[0] = (byte)(converted[0]*255.0f);
								rgb[1] = (byte)(converted[1]*255.0f);
								rgb[2] = (byte)(converted[2]*255.0f);
								canvas.hcm(x + bit, y, rgb[0], rgb[1], rgb[2], byte.MaxValue);
							}
						}
					}
					else if (bytesPerPixel == 1)
					{
						if (position < this.ColorComponents())
						{
							accumulator <<= 8;
							// The BT.601 luma weights 0.299, 0.587 and 0.114 fold three
							// consecutive bytes into one gray byte; for example, 255, 0, 0 gives
							// 76.
							byte gray = (byte)(0.299*(double)current + 0.587*(double)data[position++] + 0.114*(double)data[position++]);
							accumulator |= (int)gray;
							position += 8;
						}
						byte level = (byte)(accumulator >> position - this.ColorComponents());
						accumulator ^= (int)level << position - this.ColorComponents();
						position -= this.ColorComponents();
						Color color;
						if (asAlpha)
						{
							color = Color.FromArgb((int)level, 255, 255, 255);
						}
						else
						{
							color = Color.FromArgb(255, (int)level, (int)level, (int)level);
						}
						canvas.hcm(x, y, color.R, color.G, color.B, 255);
					}
				}
			}
			return canvas;
		}

		/// <summary>
		/// Width and height come from ImageDpi and Scale, truncated to int, and the buffer assumes
		/// one byte per pixel; ColorComponents serves as the number of bits taken per sample.
		/// </summary>
		internal PixelCanvas DecodeGrayImage(System.IO.Stream stream, bool asAlpha)
		{
			int width = (int)this.ImageDpi();
			int height = (int)this.Scale();
			System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
			System.IntPtr scan = bitmapData.Scan0;
			byte[] data = new byte[width*height];
			System.Runtime.InteropServices.Marshal.Copy(scan, data, 0, ImageDecoder.LockedLength(bitmapData, data.Length));
			bitmap.UnlockBits(bitmapData);
			int bits = this.ColorComponents();
			PixelCanvas canvas = new PixelCanvas(width, height);
			// Any exception thrown while walking the pixels is caught and ignored, so the returned
			// canvas may be filled only up to the failing pixel.
			try
			{
				for (int y = 0; y < height; y++)
				{
					int accumulator = 0;
					int position = 0;
					for (int x = 0; x < width; x++)
					{
						if (position < bits)
						{
							accumulator <<= 8;
							byte gray = (byte)(0.299*(double)data[position++] + 0.587*(double)data[position++] + 0.114*(double)data[position++]);
							accumulator |= (int)gray;
							position += 8;
						}
						byte level = (byte)(accumulator >> position - bits);
						accumulator ^= (int)level << position - bits;
						position -= bits;
						Color color;
						if (asAlpha)
						{
							color = Color.FromArgb((int)level, 255, 255, 255);
						}
						else
						{
							color = Color.FromArgb(255, (int)level, (int)level, (int)level);
						}
						canvas.hcm(x, y, color.R, color.G, color.B, 255);
					}
				}
			}
			catch (System.Exception)
			{
			}
			return canvas;
		}

		/// <summary>
		/// The result is bounded by |Stride| times Height, the size of the locked buffer; Abs
		/// allows for bottom-up bitmaps whose stride is negative. With stride 12 and height 4 the
		/// limit is 48, so a request of 40 stays 40 and a request of 60 becomes 48.
		/// </summary>
		private static int LockedLength(System.Drawing.Imaging.BitmapData bitmapData, int requested)
		{
			long available = (long)Math.Abs(bitmapData.Stride)*(long)bitmapData.Height;
			return (int)Math.Max(0L, Math.Min((long)requested, available));
		}

		private string ResolveName(PdfDictionary dictionary, bool nested)
		{
			// An empty string is the result both for a null dictionary and for a dictionary
			// without the looked-up key.
			string name = string.Empty;
			if (dictionary == null)
			{
				return name;
			}
			if (!dictionary.jfx(PdfNamedAction.b("\n?!", 10)))
			{
				return name;
			}
			return this.ResolveColorSpaceName(dictionary.jfm(PdfNamedAction.b("\n?!", 10)), true);
		}

		private static Color ToColor(byte[] data, PDFColorSpace colorSpace, int index)
		{
			if (colorSpace == null)
			{
				// With no color space the result is default(Color), which has all four channels at
				// zero.
				return default(Color);
			}
			float red = 0f;
			float green = 0f;
			float blue = 0f;
			float[] components;
			float[] converted;
			switch (colorSpace.ColorSpace)
			{
			case ColorSpaceType.Gray:
				components = new float[]
				{
					(float)((int)data[index])
				};
				converted = colorSpace.ToRGB(components);
				// The converted values go in reverse order: converted[2] becomes red and
				// converted[0] becomes blue. Gray and RGB results are cast to byte without the 255
				// scaling the CMYK case uses.
				red = converted[2];
				green = converted[1];
				blue = converted[0];
				break;
			case ColorSpaceType.RGB:
				components = new float[]
				{
					(float)((int)data[index*3]),
					(float)((int)data[index*3 + 1]),
					(float)((int)data[index*3 + 2])
				};
				converted = colorSpace.ToRGB(components);
				red = converted[2];
				green = converted[1];
				blue = converted[0];
				break;
			case ColorSpaceType.CMYK:
			{
				int length = 4;
				if (colorSpace is AlternateColorSpace)
				{
					PDFFunction function = (colorSpace as AlternateColorSpace).Function;
					// An alternate color space takes as many inputs as half its function's Domain
					// length, since each input has a min and a max; the index is rescaled to
					// match. For example, a 6-value Domain gives 3 inputs, and index 8 becomes
					// 8*3/4 = 6.
					length = function.Domain.Length/2;
					index = index*length/4;
				}
				if (length == 3)
				{
					// If the sample would run past the data, the last three bytes are reused; a
					// fourth component of 1 is appended.
					if (index*3 + 2 < data.Length)
					{
						components = new float[]
						{
							(float)((int)data[index*3]),
							(float)((int)data[index*3 + 1]),
							(float)((int)data[index*3 + 2]),
							1f
						};
					}
					else
					{
						components = new float[]
						{
							(float)((int)data[data.Length - 3]),
							(float)((int)data[data.Length - 2]),
							(float)((int)data[data.Length - 1]),
							1f
						};
					}
					// Three-input values are divided by 255 only when one of them exceeds 1, so
					// data already in 0..1 passes through unchanged; four-component data is always
					// divided.
					if (components[0] > 1f || components[1] > 1f || components[2] > 1f)
					{
						components[0] = components[0]/255.0f;
						components[1] = components[1]/255.0f;
						components[2] = components[2]/255.0f;
					}
				}
				else
				{
					if (index*4 + 3 < data.Length)
					{
						components = new float[]
						{
							(float)((int)data[index*4]),
							(float)((int)data[index*4 + 1]),
							(float)((int)data[index*4 + 2]),
							(float)((int)data[index*4 + 3])
						};
					}
					else
					{
						components = new float[]
						{
							(float)((int)data[data.Length - 4]),
							(float)((int)data[data.Length - 3]),
							(float)((int)data[data.Length - 2]),
							(float)((int)data[data.Length - 1])
						};
					}
					components[0] = components[0]/255.0f;
					components[1] = components[1]/255.0f;
					components[2] = components[2]/255.0f;
					components[3] = components[3]/255.0f;
				}
				converted = colorSpace.ToRGB(components);
				// For CMYK the converted 0..1 values are scaled back to 0..255 before the byte
				// cast.
				red = converted[2]*255.0f;
				green = converted[1]*255.0f;
				blue = converted[0]*255.0f;
				break;
			}
			}
			return Color.FromArgb(255, (int)((byte)red), (int)((byte)green), (int)((byte)blue));
		}

		private PdfArray ParseObjectList(string text)
		{
			PdfArray list = new PdfArray();
			// Repeated separators produce empty tokens, which are skipped. The prefix tests run in
			// order, and the first one that matches decides the token's type.
			string[] tokens = text.Split(new char[]
			{
				' ',
				'\n'
			});
			int index = 0;
			while (index < tokens.Length)
			{
				string token = tokens[index];
				if (token != "")
				{
					if (token.StartsWith(PdfNamedAction.b("ŒŌ\u0139ç_", 0)))
					{
						list.Add(new PdfName(token.Substring(1)));
					}
					else if (token.StartsWith(PdfNamedAction.b("uŏ", 0)) && token.EndsWith(PdfNamedAction.b("ĊŎ", 0)))
					{
						list.Add(new PdfString(token.Substring(1, token.Length - 2)));
					}
					else if (char.IsNumber(token[0]))
					{
						// Only the first character is checked, so float.Parse throws on tokens
						// such as "1a", and a leading '-' or '.' does not count as a number here.
						list.Add(new PdfNumber(float.Parse(token)));
					}
					else if (token.StartsWith(PdfNamedAction.b("ĎŎ\u0137êd", 0)) && token.EndsWith(PdfNamedAction.b("ŒŇ", 0)))
					{
						string hex = token.Substring(1, token.Length - 2);
						string decoded = "";
						int position = 0;
						// The body between the first and last characters is read two hex digits at
						// a time, one char each, and an odd trailing digit is ignored; "48656C"
						// gives three chars with codes 0x48, 0x65 and 0x6C.
						while (position <= hex.Length - 2)
						{
							string value = hex.Substring(position, 2);
							decoded += (char)long.Parse(value, System.Globalization.NumberStyles.HexNumber);
							position += 2;
						}
						list.Add(new PdfString(decoded));
					}
				}
				index++;
			}
			return list;
		}
}
