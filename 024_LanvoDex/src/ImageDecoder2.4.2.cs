/*
 * Turns raw image sample bytes into drawable pixels: 32-bit ARGB bitmaps in DecodeImageData and
 * DecodeMonochromeImage, PixelCanvas rasters in ReadRaster and ConvertToRaster. DecodeImageData
 * and ReadRaster unpack samples most-significant-bit first through a shift buffer that is reset at
 * each row, so every row starts on a byte boundary and leftover bits are dropped. Bitmap writes go
 * through LockBits, so each pixel's bytes land in memory as B, G, R, A. GetOpacityColor stands
 * apart and only builds a color from the context or an opacity.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;
using Color = System.Drawing.Color;

    internal partial class ImageDecoder2
	{
		private unsafe System.Drawing.Image DecodeImageData(int width, int height, int bitsPerComponent, byte[] data, byte[] decode, int colorSpaceType)
		{
			// Only one byte is fetched per sample, so unpacking assumes bitsPerComponent of 8 or
			// less.
			Bitmap bitmap = new Bitmap(width, height);
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* scan0 = (byte*)(void*)bitmapData.Scan0;
			bool hasMask = false;
			PdfArray maskRange = null;
			if (resources.ContainsName(LanvoDex.Annotations.Pdf3DActivation.b("", 3)))
			{
				hasMask = true;
				maskRange = resources.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 3)) as PdfArray;
			}
			PDFColorSpace colorSpace = null;
			switch (colorSpaceType)
			{
				case 0:
					colorSpace = PDFColorSpace.GetColorSpace(LanvoDex.Annotations.Pdf3DActivation.b("", 3));
					break;
				case 1:
					colorSpace = PDFColorSpace.GetColorSpace(LanvoDex.Annotations.Pdf3DActivation.b("", 3));
					break;
				case 2:
				case 3:
					colorSpace = PDFColorSpace.GetColorSpace(LanvoDex.Annotations.Pdf3DActivation.b("", 3));
					break;
				case 4:
					colorSpace = new AlternateColorSpace(alternateColorSpace, adrg);
					break;
			}
			int index = 0;
			for (int y = 0; y < height; y++)
			{
				int buffer = 0;
				int bitCount = 0;
				for (int x = 0; x < width; x++)
				{
					// Worked case with 4 bits and byte 0xA7: buffer 0xA7, bitCount 8, value 0xA,
					// buffer becomes 0x07 and bitCount 4; the next pixel reads no byte and yields
					// 7.
					if (bitCount < bitsPerComponent)
					{
						buffer = buffer << 8;
						buffer = buffer | data[index++];
						bitCount = bitCount + 8;
					}
					int value = buffer >> bitCount - bitsPerComponent;
					// XOR clears the bits just taken, leaving only unread bits in buffer.
					buffer = buffer ^ value << bitCount - bitsPerComponent;
					bitCount = bitCount - bitsPerComponent;
					Color color = Color.Empty;
					bool masked = false;
					// With a two-entry range, a sample inside [min, max] is masked and keeps
					// Color.Empty, so all four bytes are written as zero.
					if (hasMask && maskRange != null && maskRange.GetCount() == 2
						&& value >= (maskRange.GetItem(0) as PdfNumber).FloatValue()
						&& value <= (maskRange.GetItem(1) as PdfNumber).FloatValue())
					{
						masked = true;
					}
					else if (hasMask && maskRange != null && index <= maskRange.GetCount() / 2
						&& value >= (maskRange.GetItem((index - 1) * 2) as PdfNumber).FloatValue()
						&& value <= (maskRange.GetItem((index - 1) * 2 + 1) as PdfNumber).FloatValue())
					{
						masked = true;
					}
					if (!masked)
					{
						color = ConvertComponentsToColor(decode, colorSpace, value);
					}
					// Stride is used for the row offset because rows can be padded past width * 4
					// bytes.
					byte* pixel = scan0 + y * bitmapData.Stride + x * 4;
					pixel[2] = color.R;
					pixel[1] = color.G;
					pixel[0] = color.B;
					pixel[3] = color.A;
				}
			}
			// Unlocking commits the written pixels; the bitmap is returned to the caller.
			bitmap.UnlockBits(bitmapData);
			return bitmap;
		}

		private unsafe System.Drawing.Image DecodeMonochromeImage(PdfDictionary dictionary, int width, int height, byte[] data)
		{
			// A 100x10 image needs 1000 / 8 = 125 bytes; shorter data returns null only when
			// Source() yields a non-empty string.
			if (data.Length < width * height / 8 && Source() != "")
			{
				return null;
			}
			// Bit 0 draws black and bit 1 white unless the decode array's first value is 1.
			Color zeroColor = Color.Black;
			Color oneColor = Color.White;
			PdfArray decodeArray = null;
			if (dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) is PdfArray)
			{
				decodeArray = dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) as PdfArray;
			}
			if (dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) is PdfArray)
			{
				decodeArray = dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) as PdfArray;
			}
			if (decodeArray != null && decodeArray.GetCount() > 0)
			{
				PdfObject first = decodeArray.GetItem(0);
				if (first is PdfArray)
				{
					PdfArray inner = first as PdfArray;
					// A nested first entry of 1 makes zero bits white; one bits take an ARGB
					// integer from the dictionary when it holds a number, otherwise black.
					if (inner.GetCount() > 0 && inner.GetItem(0) is PdfNumber && (inner.GetItem(0) as PdfNumber).IntValue == 1)
					{
						zeroColor = Color.White;
						if (dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) is PdfNumber)
						{
							oneColor = Color.FromArgb((dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 0)) as PdfNumber).IntValue);
						}
						else
						{
							oneColor = Color.Black;
						}
					}
				}
				else if (first is PdfNumber && (first as PdfNumber).IntValue == 1)
				{
					zeroColor = Color.White;
					oneColor = Color.Black;
				}
			}
			System.Drawing.Image result = null;
			Bitmap bitmap = new Bitmap(width, height);
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			try
			{
				int index = 0;
				byte* scan0 = (byte*)(void*)bitmapData.Scan0;
				// Colors are kept as R, G, B, A and written to offsets 2, 1, 0, 3 to match the
				// bitmap's byte order.
				byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
				byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
				for (int y = 0; y < height; y++)
				{
					// Each byte covers eight pixels, and each row starts on a fresh byte.
					for (int x = 0; x < width; x += 8)
					{
						// Once the data runs out, the remaining pixels are skipped without
						// reading.
						if (index > data.Length - 1)
						{
							continue;
						}
						byte current = data[index++];
						for (int bit = 0; bit < 8; bit++)
						{
							// Bits past the row's width are padding and ignored.
							if (x + bit >= width)
							{
								continue;
							}
							// Bits are read from the high bit down, so bit 0 of the loop is the
							// leftmost pixel.
							byte[] rgba = (current >> 7 - bit & 1) == 0 ? zeroBytes : oneBytes;
							byte* pixel = scan0 + y * bitmapData.Stride + (x + bit) * 4;
							pixel[2] = rgba[0];
							pixel[1] = rgba[1];
							pixel[0] = rgba[2];
							pixel[3] = rgba[3];
						}
					}
				}
				bitmap.UnlockBits(bitmapData);
				result = bitmap;
			}
			catch (Exception)
			{
				// If the pixel loop throws, the ARGB bitmap is released and a 1-bit indexed bitmap
				// is built instead. Its size comes from Width() and Opacity(), and at most stride
				// * height bytes are copied.
				bitmap.UnlockBits(bitmapData);
				bitmap.Dispose();
				Bitmap indexed = new Bitmap((int)Width(), (int)Opacity(), PixelFormat.Format1bppIndexed);
				BitmapData indexedData = indexed.LockBits(new Rectangle(0, 0, (int)Width(), (int)Opacity()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
				try
				{
					int copyLength = Math.Min(data.Length, Math.Abs(indexedData.Stride) * indexedData.Height);
					Marshal.Copy(data, 0, indexedData.Scan0, copyLength);
				}
				finally
				{
					indexed.UnlockBits(indexedData);
				}
				ColorPalette palette = indexed.Palette;
				// Palette entries 0 and 1 map the raw bits to the same two colors as the main
				// path.
				palette.Entries[0] = zeroColor;
				palette.Entries[1] = oneColor;
				indexed.Palette = palette;
				result = indexed;
			}
			// The flag is set whichever path produced the image.
			adrd = true;
			return result;
		}

		public virtual Color GetOpacityColor(double opacity)
		{
			// A non-empty context color wins and is returned fully opaque, ignoring opacity.
			if (context.GetColor() != Color.Empty)
			{
				return Color.FromArgb(255, context.GetColor());
			}
			// Adding 0.5 rounds to nearest, so opacity 0.5 gives 127.5 + 0.5 = 128.
			byte alpha = (byte)(255.0 * opacity + 0.5);
			return Color.FromArgb(alpha, 0, 0, 0);
		}

		internal PixelCanvas ReadRaster(Stream stream, bool asMask)
		{
			int width = (int)Width();
			int height = (int)Opacity();
			// ComponentCount() supplies the bits per sample used by the unpacker.
			int bitsPerComponent = ComponentCount();
			PixelCanvas canvas = new PixelCanvas(width, height);
			PdfArray decodeArray = null;
			PdfDictionary dictionary = resources;
			if (dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfArray)
			{
				decodeArray = dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfArray;
			}
			if (dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) is PdfArray)
			{
				decodeArray = dictionary.GetValue(LanvoDex.Annotations.Pdf3DActivation.b("", 8)) as PdfArray;
			}
			bool decodeInverted = false;
			// A decode array whose first item is 1 marks the samples as inverted, which only
			// matters in mask mode.
			if (decodeArray != null && PdfNumbers.Resolve(decodeArray.GetItem(0)).IntValue() == 1)
			{
				decodeInverted = true;
			}
			bool isImageMask = CheckImageMask();
			for (int y = 0; y < height; y++)
			{
				int buffer = 0;
				int bitCount = 0;
				for (int x = 0; x < width; x++)
				{
					if (bitCount < bitsPerComponent)
					{
						buffer <<= 8;
						buffer |= stream.ReadByte();
						bitCount += 8;
					}
					byte value = (byte)(buffer >> bitCount - bitsPerComponent);
					buffer ^= value << bitCount - bitsPerComponent;
					bitCount -= bitsPerComponent;
					// One-bit samples are widened so a set bit becomes full intensity 255.
					if (bitsPerComponent == 1 && value > 0)
					{
						value = 255;
					}
					// In mask mode, an image mask or an inverted decode flips the value; a set bit
					// then becomes 0, that is, transparent.
					if (asMask && isImageMask)
					{
						value = (byte)(255 - value);
					}
					else if (asMask && decodeInverted)
					{
						value = (byte)(255 - value);
					}
					// Mask output stores the sample as the alpha of white; otherwise it is an
					// opaque gray.
					Color color = asMask ? Color.FromArgb(value, 255, 255, 255) : Color.FromArgb(255, value, value, value);
					canvas.SetPixel(x, y, color.R, color.G, color.B, color.A);
				}
			}
			return canvas;
		}

		internal PixelCanvas ConvertToRaster(PDFColorSpace colorSpace, Stream stream, int width, int height, bool asMask)
		{
			byte[] rgb = new byte[3];
			// The stream is decoded by GDI+, and the requested width and height rectangle is
			// locked in the bitmap's native format.
			Bitmap bitmap = System.Drawing.Image.FromStream(stream) as Bitmap;
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
			IntPtr scan0 = bitmapData.Scan0;
			int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
			int bytesPerPixel = bitsPerPixel / 8;
			int rowLength = bytesPerPixel * width;
			// Sub-byte formats round the row length up, so width 10 at 1 bit gives 10 / 8 = 1 plus
			// 1, making 2 bytes.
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
			Marshal.Copy(scan0, pixels, 0, pixels.Length);
			bitmap.UnlockBits(bitmapData);
			PixelCanvas canvas = new PixelCanvas(width, height);
			for (int y = 0; y < height; y++)
			{
				int buffer = 0;
				int position = 0;
				for (int x = 0; x < width; x++)
				{
					byte current = pixels[position++];
					// Only 0 and 1 bytes per pixel are handled; other formats leave the canvas
					// unset.
					switch (bytesPerPixel)
					{
						case 0:
							for (int bit = 0; bit < 8; bit++)
							{
								if (x + bit >= width)
								{
									continue;
								}
								byte value = (byte)(current >> 7 - bit & 1);
								// Each bit is normalized and mapped through the color space to
								// RGB, then scaled to 0 to 255.
								float[] components = colorSpace.ToRGB(new float[] { NormalizeByte(value) });
								rgb[0] = (byte)(components[0] * 255f);
								rgb[1] = (byte)(components[1] * 255f);
								rgb[2] = (byte)(components[2] * 255f);
								canvas.SetPixel(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
							}
							break;
						case 1:
							if (position < ComponentCount())
							{
								buffer <<= 8;
								// Gray uses the 0.299, 0.587 and 0.114 luminance weights over this
								// byte and the next two.
								byte gray = (byte)(0.299 * current + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
								buffer |= gray;
								position += 8;
							}
							byte sample = (byte)(buffer >> position - ComponentCount());
							buffer ^= sample << position - ComponentCount();
							position -= ComponentCount();
							Color color = asMask ? Color.FromArgb(sample, 255, 255, 255) : Color.FromArgb(255, sample, sample, sample);
							// Alpha is forced to 255 here, so the mask color's alpha is not kept.
							canvas.SetPixel(x, y, color.R, color.G, color.B, (byte)255);
							break;
					}
				}
			}
			return canvas;
		}
	}
