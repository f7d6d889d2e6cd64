/*
 * Turns image data into System.Drawing images. DecodeImage hands data whose length matches three
 * or four bytes per pixel (optionally plus one byte) to DecodeRawImage. Otherwise it builds the
 * image from an attached one-bit mask object. BuildBitmap unpacks packed components into a 32-bit
 * ARGB bitmap and converts them through a colour space or palette. DecodeImageObject expands
 * one-bit data into two chosen colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
	#region Private API

	/// <summary>
	/// Returns null when no path applies: there is no ImageObject mask, or the mask does not have
	/// one bit per component and the expected colour-space name.
	/// </summary>
	private Image DecodeImage(Stream image)
	{
		int width = (int)GetWidth();
		int height = (int)GetHeight();
		if (image.Length == width * height * 3)
		{
			return DecodeRawImage(image);
		}
		if (image.Length == width * height * 4)
		{
			return DecodeRawImage(image);
		}
		if (image.Length == width * height * 3 + 1)
		{
			return DecodeRawImage(image);
		}
		if (image.Length == width * height * 4 + 1)
		{
			return DecodeRawImage(image);
		}
		if (image.Length == width * height && GetColorSpaceName() == PdfNamedAction.b("", 14))
		{
			return DecodeRawImage(image);
		}

		// Any length that does not match a raw layout falls through to the mask object, which must
		// be an ImageObject.
		if (GetMaskObject() == null || !(GetMaskObject() is ImageObject))
		{
			return null;
		}
		ImageDecoder maskDecoder = new ImageDecoder(colorSource, GetMaskObject());
		if (maskDecoder.GetBitsPerComponent() != 1)
		{
			return null;
		}
		if (maskDecoder.GetColorSpaceName() != PdfNamedAction.b("", 14))
		{
			return null;
		}
		// When the mask's filter matches this name, the mask decoder sets armr and renders itself
		// through GetImage instead of the manual bit expansion below.
		if (maskDecoder.GetFilterName() == PdfNamedAction.b("", 14))
		{
			maskDecoder.armr = true;
			return maskDecoder.GetImage();
		}

		// Mask pixels default to opaque black. A matching colour space with armi == 3 and a
		// six-entry armg uses armg's first three entries as RGB instead.
		Color maskColor = Color.FromArgb(255, 0, 0, 0);
		if (GetColorSpaceName() == PdfNamedAction.b("", 14) && armi == 3 && armg != null && armg.Length == 6)
		{
			maskColor = Color.FromArgb(255, armg[0], armg[1], armg[2]);
		}

		// Initialize must run before DecodeImage on the mask decoder. The stream is rewound
		// because its position after decoding is not relied on.
		maskDecoder.Initialize();
		Stream maskStream = maskDecoder.DecodeImage();
		maskStream.Position = 0L;
		int length = (int)maskStream.Length;
		byte[] buffer = new byte[length];
		maskStream.Read(buffer, 0, length);

		// one byte per bit, most significant bit first
		byte[] bits = new byte[length * 8];
		for (int index = 0; index < length; index++)
		{
			byte value = buffer[index];
			for (int bit = 7; bit >= 0; bit--)
			{
				bits[index * 8 + bit] = (byte)(value & 1);
				value >>= 1;
			}
		}

		int maskWidth = (int)maskDecoder.GetWidth();
		int maskHeight = (int)maskDecoder.GetHeight();
		// Row length comes from the unpacked bit count, not the mask width, so row padding is
		// skipped. For example, a 10x2 mask in 4 bytes gives 32 bits, so rowLength is 16 and row 1
		// starts at bit 16.
		int rowLength = bits.Length / maskHeight;
		PixelBuffer pixels = new PixelBuffer(maskWidth, maskHeight);
		for (int y = 0; y < maskHeight; y++)
		{
			for (int x = 0; x < maskWidth; x++)
			{
				int position = y * rowLength + x;
				// Pixels whose three-bit window would run past the end of the bit array are left
				// unset.
				if (position + 2 >= bits.Length)
				{
					continue;
				}
				// A pixel gets the mask colour only when its bit and the next two are all 1.
				// Otherwise it becomes fully transparent white.
				if (bits[position] == 1 && bits[position + 1] == 1 && bits[position + 2] == 1)
				{
					pixels.SetPixel(x, y, maskColor);
				}
				else
				{
					pixels.SetPixel(x, y, Color.FromArgb(0, 255, 255, 255));
				}
			}
		}

		// The image is created from the buffer's stream before the pixel buffer is released.
		Image result = Image.FromStream((Stream)pixels.ToStream());
		pixels.Release();
		return result;
	}

	private unsafe Image BuildBitmap(int width, int height, int bitsPerComponent, byte[] data, byte[] palette, int colorMode)
	{
		// The cache is shared by every ConvertPixelColor call for this bitmap, so repeated
		// component values are converted once.
		Bitmap outBitmap = new Bitmap(width, height);
		Dictionary<int, Color> cache = new Dictionary<int, Color>();
		BitmapData imageData = outBitmap.LockBits(new Rectangle(0, 0, outBitmap.Width, outBitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		byte* scan = (byte*)imageData.Scan0;
		bool hasMaskRange = false;
		PdfArray maskRange = null;
		if (resources.ContainsKey(PdfNamedAction.b("", 3)))
		{
			hasMaskRange = true;
			maskRange = resources.GetValue(PdfNamedAction.b("", 3)) as PdfArray;
		}

		PDFColorSpace colorSpace = null;
		// Modes 0 to 3 all fetch the same named colour space, and mode 4 builds an
		// AlternateColorSpace from armq and armp. Any other mode leaves colorSpace null.
		switch (colorMode)
		{
			case 0:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 3));
				break;
			case 1:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 3));
				break;
			case 2:
			case 3:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 3));
				break;
			case 4:
				colorSpace = new AlternateColorSpace(armq, armp);
				break;
		}

		int index = 0;
		for (int row = 0; row < height; row++)
		{
			// The bit reader restarts on every row, so each row begins on a byte boundary.
			int buffer = 0;
			int bits = 0;
			for (int column = 0; column < width; column++)
			{
				// At most one byte is pulled per pixel. With bitsPerComponent 4 and byte 0xA7,
				// value is 0xA, buffer becomes 0x07 with 4 bits left, and the next pixel reads 0x7
				// without fetching.
				if (bits < bitsPerComponent)
				{
					buffer = (buffer << 8) | data[index++];
					bits += 8;
				}
				int value = buffer >> (bits - bitsPerComponent);
				buffer = buffer ^ (value << (bits - bitsPerComponent));
				bits -= bitsPerComponent;
				Color color = Color.Empty;

				bool masked = false;
				// A two-entry range masks any value inside it. A masked pixel keeps Color.Empty,
				// which is written as all-zero, fully transparent black.
				if (hasMaskRange && maskRange != null && maskRange.GetCount() == 2)
				{
					masked = value >= (maskRange.GetItem(0) as PdfNumber).FloatValue
						&& value <= (maskRange.GetItem(1) as PdfNumber).FloatValue;
				}
				// This check compares against the range pair selected by index, the count of data
				// bytes consumed so far.
				if (!masked && hasMaskRange && maskRange != null && index <= maskRange.GetCount() / 2)
				{
					masked = value >= (maskRange.GetItem((index - 1) * 2) as PdfNumber).FloatValue
						&& value <= (maskRange.GetItem((index - 1) * 2 + 1) as PdfNumber).FloatValue;
				}
				if (!masked)
				{
					color = ConvertPixelColor(palette, colorSpace, value, cache);
				}

				// Format32bppArgb is stored as blue, green, red, alpha in memory, hence the
				// reversed byte offsets.
				byte* target = scan + row * imageData.Stride + column * 4;
				target[2] = color.R;
				target[1] = color.G;
				target[0] = color.B;
				target[3] = color.A;
			}
		}

		outBitmap.UnlockBits(imageData);
		return outBitmap;
	}

	private unsafe Image DecodeImageObject(PdfDictionary dictionary, int width, int height, byte[] data)
	{
		// Returns null when a filter is named and the data holds fewer bytes than width*height/8,
		// or when the filter matches the excluded name.
		if (data.Length < width * height / 8 && GetFilterName() != "")
		{
			return null;
		}
		if (GetFilterName() == PdfNamedAction.b("", 10))
		{
			return null;
		}

		Color zeroColor = Color.Black;
		Color oneColor = Color.White;
		PdfArray decode = null;
		if (dictionary.GetValue(PdfNamedAction.b("", 10)) != null && dictionary.GetValue(PdfNamedAction.b("", 10)) is PdfArray)
		{
			decode = dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfArray;
		}
		if (dictionary.GetValue(PdfNamedAction.b("", 10)) != null && dictionary.GetValue(PdfNamedAction.b("", 10)) is PdfArray)
		{
			decode = dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfArray;
		}

		// A nested [1 0] range makes zero bits transparent and one bits a colour taken from the
		// dictionary, or black. A nested [0 1] range does the opposite. A plain leading 1 swaps
		// black and white.
		if (decode != null && decode.GetCount() > 0)
		{
			PdfObject first = decode.GetItem(0);
			if (first is PdfArray)
			{
				PdfArray range = first as PdfArray;
				if (range != null && range.GetCount() > 0 && range.GetItem(0) is PdfNumber)
				{
					int low = (range.GetItem(0) as PdfNumber).IntValue;
					int high = (range.GetItem(1) as PdfNumber).IntValue;
					if (low == 1 && high == 0)
					{
						zeroColor = Color.FromArgb(0, 255, 255, 255);
						if (dictionary.GetValue(PdfNamedAction.b("", 10)) != null && dictionary.GetValue(PdfNamedAction.b("", 10)) is PdfNumber)
						{
							oneColor = Color.FromArgb((dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfNumber).IntValue);
						}
						else
						{
							oneColor = Color.Black;
						}
					}
					else if (low == 0 && high == 1)
					{
						if (dictionary.GetValue(PdfNamedAction.b("", 10)) != null && dictionary.GetValue(PdfNamedAction.b("", 10)) is PdfNumber)
						{
							zeroColor = Color.FromArgb((dictionary.GetValue(PdfNamedAction.b("", 10)) as PdfNumber).IntValue);
						}
						else
						{
							zeroColor = Color.Black;
						}
						oneColor = Color.FromArgb(0, 255, 255, 255);
					}
				}
			}
			else if (decode.GetItem(0) is PdfNumber && (decode.GetItem(0) as PdfNumber).IntValue == 1)
			{
				zeroColor = Color.White;
				oneColor = Color.Black;
			}
		}

		Bitmap outImage = null;
		Bitmap outBitmap = new Bitmap(width, height);
		BitmapData imageData = outBitmap.LockBits(new Rectangle(0, 0, outBitmap.Width, outBitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		try
		{
			int index = 0;
			byte* scan = (byte*)imageData.Scan0;
			byte[] zeroPixel = new byte[4] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
			byte[] onePixel = new byte[4] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
			for (int row = 0; row < height; row++)
			{
				// Columns advance by 4 instead of 8 when armb's last entry matches the name and
				// there are two bits per component. Each byte still expands into eight pixels from
				// the current column.
				int step = 8;
				if (armb.Length >= 1 && armb[armb.Length - 1] == PdfNamedAction.b("", 10) && GetBitsPerComponent() == 2)
				{
					step = 4;
				}
				for (int column = 0; column < width; column += step)
				{
					// index is not reset per row, so data is read as one continuous run. Once it
					// is exhausted, remaining pixels stay unwritten.
					if (index > data.Length - 1)
					{
						continue;
					}
					byte value = data[index++];
					for (int bit = 0; bit < 8; bit++)
					{
						// Bits past the row's width are dropped. For width 10, the byte at column
						// 8 writes only two pixels.
						if (column + bit >= width)
						{
							continue;
						}
						byte[] pixel = ((value >> (7 - bit)) & 1) == 0 ? zeroPixel : onePixel;
						byte* target = scan + row * imageData.Stride + (column + bit) * 4;
						target[2] = pixel[0];
						target[1] = pixel[1];
						target[0] = pixel[2];
						target[3] = pixel[3];
					}
				}
			}
			outImage = outBitmap;
			outBitmap.UnlockBits(imageData);
		}
		catch (Exception)
		{
			outBitmap.UnlockBits(imageData);
			outBitmap.Dispose();
			outImage = new Bitmap((int)GetWidth(), (int)GetHeight(), PixelFormat.Format1bppIndexed);
			BitmapData bitData = outImage.LockBits(new Rectangle(0, 0, (int)GetWidth(), (int)GetHeight()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			try
			{
				int copyLength = Math.Min(data.Length, Math.Abs(bitData.Stride) * bitData.Height);
				Marshal.Copy(data, 0, bitData.Scan0, copyLength);
			}
			finally
			{
				outImage.UnlockBits(bitData);
			}
			ColorPalette cp = outImage.Palette;
			cp.Entries[0] = zeroColor;
			cp.Entries[1] = oneColor;
			outImage.Palette = cp;
		}
		// armm is set on both the normal and the fallback path.
		armm = true;
		return outImage;
	}

	#endregion
}
