/*
 * Turns image sample data into System.Drawing images in three ways. DecodeStream hands streams
 * whose length fits a plain 3- or 4-byte-per-pixel layout to DecodeRawBitmap. For other streams it
 * decodes a second, 1-bit ImageDecoder built over Source and paints the pixels whose bits are set
 * with one fill colour. RenderSampledImage unpacks packed samples into a 32-bit ARGB bitmap and
 * leaves masked pixels empty. CreateImageFromResources paints 1-bit data with two colours picked
 * from a decode array, and sets isDecoded when it returns a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
	private Image DecodeStream(Stream stream)
	{
		int width = (int)Resolution;
		int height = (int)Scale;
		// With width 10 and height 5, lengths 150, 200, 151 and 201 take the raw path, and 50 does
		// only when ImageName equals the empty string.
		if (stream.Length == width * height * 3
			|| stream.Length == width * height * 4
			|| stream.Length == width * height * 3 + 1
			|| stream.Length == width * height * 4 + 1
			|| (stream.Length == width * height && ImageName == ""))
		{
			return DecodeRawBitmap(stream);
		}
		if (Source == null || !(Source is PdfStream))
		{
			return null;
		}
		// A second decoder is built from asez and Source. It must have one bit per component and
		// an empty ImageName, or no image is returned.
		ImageDecoder mask = new ImageDecoder(asez, Source);
		if (mask.BitsPerComponent != 1)
		{
			return null;
		}
		if (mask.ImageName != "")
		{
			return null;
		}
		// With no filter name, the mask decoder returns its own image as a direct copy instead of
		// being painted here.
		if (mask.FilterName == "")
		{
			mask.isDirectCopy = true;
			return mask.GetImage();
		}
		Color fillColor = Color.FromArgb(255, 0, 0, 0);
		// The first three palette entries become the fill colour only for a six-entry palette with
		// bitDepth 3; otherwise it stays opaque black.
		if (ImageName == "" && bitDepth == 3 && palette != null && palette.Length == 6)
		{
			fillColor = Color.FromArgb(255, palette[0], palette[1], palette[2]);
		}
		_ = mask.Filters;
		Stream maskStream = mask.DecodeImageStream();
		maskStream.Position = 0L;
		int length = (int)maskStream.Length;
		byte[] raw = new byte[length];
		maskStream.Read(raw, 0, length);
		// Each byte expands to eight 0/1 entries, most significant bit first, so 0xA0 gives
		// 1,0,1,0,0,0,0,0.
		byte[] bits = new byte[length * 8];
		int bitIndex = 0;
		for (int i = 0; i < length; i++)
		{
			byte value = raw[i];
			for (int k = 0; k < 8; k++)
			{
				bits[bitIndex + k] = (byte)((value >> (7 - k)) & 1);
			}
			bitIndex += 8;
		}
		int columns = (int)mask.Resolution;
		int rows = (int)mask.Scale;
		// Stride counts bits per row from the total, so 40 bytes over 10 rows gives 320 / 10 = 32
		// entries per row.
		int stride = bits.Length / rows;
		PixelCanvas canvas = new PixelCanvas(columns, rows);
		for (int y = 0; y < rows; y++)
		{
			for (int x = 0; x < columns; x++)
			{
				int offset = y * stride + x;
				// Pixels whose three-entry window would run past the array are skipped and stay
				// unset.
				if (offset + 2 >= bits.Length)
				{
					continue;
				}
				// A pixel gets the fill colour only when it and the next two entries are all 1;
				// every other pixel becomes fully transparent white.
				if (bits[offset] == 1 && bits[offset + 1] == 1 && bits[offset + 2] == 1)
				{
					canvas.SetPixel(x, y, fillColor);
				}
				else
				{
					canvas.SetPixel(x, y, Color.FromArgb(0, 255, 255, 255));
				}
			}
		}
		Image image = Image.FromStream(canvas.GetStream());
		canvas.Dispose();
		return image;
	}

	/// <summary>
	/// colorSpaceType 0 to 4 picks the colour space; any other value leaves it null for
	/// DecodeColor.
	/// </summary>
	private unsafe Image RenderSampledImage(int width, int height, int bitsPerComponent, byte[] samples, byte[] lookup, int colorSpaceType)
	{
		Bitmap bitmap = new Bitmap(width, height);
		// The cache lives for this one call and is passed to DecodeColor for every pixel.
		Dictionary<int, Color> colorCache = new Dictionary<int, Color>();
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		byte* scan0 = (byte*)bitmapData.Scan0;
		bool hasMask = false;
		PdfArray maskRange = null;
		if (asfd.HasKey(""))
		{
			hasMask = true;
			maskRange = asfd.GetItem("") as PdfArray;
		}
		PDFColorSpace colorSpace = null;
		switch (colorSpaceType)
		{
		case 0:
			colorSpace = PDFColorSpace.GetColorSpace("");
			break;
		case 1:
			colorSpace = PDFColorSpace.GetColorSpace("");
			break;
		case 2:
		case 3:
			colorSpace = PDFColorSpace.GetColorSpace("");
			break;
		case 4:
			colorSpace = new AlternateColorSpace(alternateColorSpace, asft);
			break;
		}
		int index = 0;
		for (int y = 0; y < height; y++)
		{
			// Both the buffer and the bit count are reset per row, so each row starts on a byte
			// boundary of samples.
			int buffer = 0;
			int bufferedBits = 0;
			for (int x = 0; x < width; x++)
			{
				// With 4 bits per component and byte 0xB7, the first pixel takes 0xB7 >> 4 = 11.
				// The xor clears those bits, leaving 0x07 with 4 bits, so the next pixel reads 7
				// without a refill.
				if (bufferedBits < bitsPerComponent)
				{
					buffer = (buffer << 8) | samples[index++];
					bufferedBits += 8;
				}
				int value = buffer >> (bufferedBits - bitsPerComponent);
				buffer ^= value << (bufferedBits - bitsPerComponent);
				bufferedBits -= bitsPerComponent;
				// Masked pixels keep Color.Empty, whose channels are all zero, so they are written
				// fully transparent.
				Color color = Color.Empty;
				bool masked = false;
				// A two-entry range masks any sample value between its first and second numbers,
				// inclusive.
				if (hasMask && maskRange != null && maskRange.GetCount() == 2
					&& value >= (maskRange.GetItem(0) as PdfNumber).GetFloatValue()
					&& value <= (maskRange.GetItem(1) as PdfNumber).GetFloatValue())
				{
					masked = true;
				}
				else if (hasMask && maskRange != null && index <= maskRange.GetCount() / 2
					&& value >= (maskRange.GetItem((index - 1) * 2) as PdfNumber).GetFloatValue()
					&& value <= (maskRange.GetItem((index - 1) * 2 + 1) as PdfNumber).GetFloatValue())
				{
					masked = true;
				}
				if (!masked)
				{
					color = DecodeColor(lookup, colorSpace, value, colorCache);
				}
				// Format32bppArgb stores bytes as blue, green, red, alpha in memory, hence red at
				// offset 2.
				byte* pixel = scan0 + y * bitmapData.Stride + x * 4;
				pixel[2] = color.R;
				pixel[1] = color.G;
				pixel[0] = color.B;
				pixel[3] = color.A;
			}
		}
		bitmap.UnlockBits(bitmapData);
		return bitmap;
	}

	private unsafe Image CreateImageFromResources(PdfDictionary resources, int width, int height, byte[] data)
	{
		// The method goes on only with a non-empty FilterName and at least width*height/8 bytes of
		// data.
		if (data.Length < width * height / 8 && FilterName != "")
		{
			return null;
		}
		if (FilterName == "")
		{
			return null;
		}
		Color zeroColor = Color.Black;
		Color oneColor = Color.White;
		PdfArray decode = null;
		if (resources.GetItem("") != null && resources.GetItem("") is PdfArray)
		{
			decode = resources.GetItem("") as PdfArray;
		}
		if (resources.GetItem("") != null && resources.GetItem("") is PdfArray)
		{
			decode = resources.GetItem("") as PdfArray;
		}
		// A nested [1 0] makes zero bits transparent, [0 1] makes one bits transparent, and a
		// leading number 1 gives white zeros and black ones.
		if (decode != null && decode.GetCount() > 0)
		{
			PdfObject2 first = decode.GetItem(0);
			if (first is PdfArray)
			{
				PdfArray range = first as PdfArray;
				if (range != null && range.GetCount() > 0 && range.GetItem(0) is PdfNumber)
				{
					int low = (range.GetItem(0) as PdfNumber).GetIntValue();
					int high = (range.GetItem(1) as PdfNumber).GetIntValue();
					if (low == 1 && high == 0)
					{
						zeroColor = Color.FromArgb(0, 255, 255, 255);
						if (resources.GetItem("") != null && resources.GetItem("") is PdfNumber)
						{
							// Color.FromArgb with one int reads it as packed alpha, red, green and
							// blue.
							oneColor = Color.FromArgb((resources.GetItem("") as PdfNumber).GetIntValue());
						}
						else
						{
							oneColor = Color.Black;
						}
					}
					else if (low == 0 && high == 1)
					{
						if (resources.GetItem("") != null && resources.GetItem("") is PdfNumber)
						{
							zeroColor = Color.FromArgb((resources.GetItem("") as PdfNumber).GetIntValue());
						}
						else
						{
							zeroColor = Color.Black;
						}
						oneColor = Color.FromArgb(0, 255, 255, 255);
					}
				}
			}
			else if (decode.GetItem(0) is PdfNumber && (decode.GetItem(0) as PdfNumber).GetIntValue() == 1)
			{
				zeroColor = Color.White;
				oneColor = Color.Black;
			}
		}
		Bitmap result = null;
		Bitmap bitmap = new Bitmap(width, height);
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		try
		{
			int dataIndex = 0;
			byte* scan0 = (byte*)bitmapData.Scan0;
			// Both arrays are in R, G, B, A order, which the writes below swap into the bitmap's
			// B, G, R, A layout.
			byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
			byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
			for (int y = 0; y < height; y++)
			{
				// Each data byte still writes eight pixels. With a step of 4, consecutive bytes
				// overlap by four pixels and the later byte's bits win.
				int step = 8;
				_ = BitsPerComponent;
				if (asff.Length >= 1 && asff[asff.Length - 1] == "")
				{
					step = BitsPerComponent == 2 ? 4 : 8;
				}
				for (int x = 0; x < width; x += step)
				{
					if (dataIndex > data.Length - 1)
					{
						continue;
					}
					byte current = data[dataIndex++];
					for (int bit = 0; bit < 8; bit++)
					{
						// For width 10, the second byte starts at x = 8 and writes only its first
						// two bits.
						if (x + bit >= width)
						{
							continue;
						}
						byte[] pixel = ((current >> (7 - bit)) & 1) == 0 ? zeroBytes : oneBytes;
						byte* target = scan0 + y * bitmapData.Stride + (x + bit) * 4;
						target[2] = pixel[0];
						target[1] = pixel[1];
						target[0] = pixel[2];
						target[3] = pixel[3];
					}
				}
			}
			bitmap.UnlockBits(bitmapData);
			result = bitmap;
		}
		catch (Exception)
		{
			// If painting throws, the ARGB bitmap is discarded. The raw data is copied, up to the
			// buffer's capacity, into a Resolution by Scale 1bpp indexed bitmap whose two palette
			// entries get the chosen colours.
			bitmap.UnlockBits(bitmapData);
			bitmap.Dispose();
			result = new Bitmap((int)Resolution, (int)Scale, PixelFormat.Format1bppIndexed);
			BitmapData indexedData = result.LockBits(new Rectangle(0, 0, (int)Resolution, (int)Scale), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			try
			{
				int capacity = Math.Abs(indexedData.Stride) * indexedData.Height;
				Marshal.Copy(data, 0, indexedData.Scan0, Math.Min(data.Length, capacity));
			}
			finally
			{
				result.UnlockBits(indexedData);
			}
			ColorPalette colorPalette = result.Palette;
			colorPalette.Entries[0] = zeroColor;
			colorPalette.Entries[1] = oneColor;
			result.Palette = colorPalette;
		}
		isDecoded = true;
		return result;
	}
}
