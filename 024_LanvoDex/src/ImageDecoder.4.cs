/*
 * Turns image sample bytes into drawable bitmaps. DecodeSampledImage unpacks samples of a given
 * bit width row by row and tests each against ranges in the asep mask array. It converts unmasked
 * samples through a colour space, with a colour cache that lasts for one call. DecodeStencilImage
 * paints one-bit data in two colours picked from a decode array, and if the 32-bit write throws it
 * falls back to a 1bpp indexed bitmap. DecodePredictedImage reverses a horizontal difference
 * predictor into a grey PixelCanvas, and GetStencilColor gives a stencil colour from the renderer
 * tint or an alpha level.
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

	/// <summary>
	/// Samples are read most significant bit first, loading at most one data byte per sample. For
	/// example, with 4 bits per component and byte 0xA7, the first pixel gets 0xA and leaves 0x07
	/// in the buffer, and the next pixel gets 7 without reading a new byte.
	/// </summary>
	private unsafe Image DecodeSampledImage(int width, int height, int bitsPerComponent, byte[] data, byte[] lookup, int colorSpaceKind)
	{
		Bitmap bitmap = new Bitmap(width, height);
		// Passed to ConvertPixelToColor for every unmasked pixel and dropped when the method
		// returns.
		Dictionary<int, Color> colorCache = new Dictionary<int, Color>();
		// Format32bppArgb stores each pixel in memory as B, G, R, A, which is why the channel
		// writes below use offsets 2, 1, 0, 3.
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		byte* scan = (byte*)bitmapData.Scan0;
		bool hasMask = false;
		PdfArray mask = null;
		if (asep.ContainsKey2(PdfNamedAction.b("", 6)))
		{
			hasMask = true;
			mask = asep.kiu(PdfNamedAction.b("", 6)) as PdfArray;
		}
		PDFColorSpace colorSpace = null;
		switch (colorSpaceKind)
		{
			case 0:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 6));
				break;
			case 1:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 6));
				break;
			case 2:
			case 3:
				colorSpace = PDFColorSpace.GetColorSpace(PdfNamedAction.b("", 6));
				break;
			case 4:
				colorSpace = new AlternateColorSpace(asfg, asff);
				break;
		}
		int dataIndex = 0;
		for (int y = 0; y < height; y++)
		{
			// Reset for each row, so every row starts on a fresh byte boundary.
			int bitBuffer = 0;
			int bitCount = 0;
			for (int x = 0; x < width; x++)
			{
				if (bitCount < bitsPerComponent)
				{
					bitBuffer = (bitBuffer << 8) | data[dataIndex++];
					bitCount += 8;
				}
				int sample = bitBuffer >> (bitCount - bitsPerComponent);
				// Clears the bits just taken so that only the unread low bits stay in the buffer.
				bitBuffer ^= sample << (bitCount - bitsPerComponent);
				bitCount -= bitsPerComponent;
				// Masked pixels keep Color.Empty, whose four channels are all zero, so they come
				// out fully transparent.
				Color color = Color.Empty;
				// A two-element mask array is one inclusive range, and a sample from min to max,
				// such as 3 in [2, 5], is masked.
				bool masked = hasMask && mask != null && mask.apoi() == 2
					&& sample >= (mask.apoh(0) as PdfNumber).aedt()
					&& sample <= (mask.apoh(1) as PdfNumber).aedt();
				// Otherwise the range pair picked by dataIndex - 1 is checked, but only while
				// dataIndex is at most half the array length.
				if (!masked && hasMask && mask != null && dataIndex <= mask.apoi() / 2
					&& sample >= (mask.apoh((dataIndex - 1) * 2) as PdfNumber).aedt()
					&& sample <= (mask.apoh((dataIndex - 1) * 2 + 1) as PdfNumber).aedt())
				{
					masked = true;
				}
				if (!masked)
				{
					color = ConvertPixelToColor(lookup, colorSpace, sample, colorCache);
				}
				byte* pixel = scan + y * bitmapData.Stride + x * 4;
				pixel[2] = color.R;
				pixel[1] = color.G;
				pixel[0] = color.B;
				pixel[3] = color.A;
			}
		}
		bitmap.UnlockBits(bitmapData);
		return bitmap;
	}

	private unsafe Image DecodeStencilImage(PdfDictionary dictionary, int width, int height, byte[] data)
	{
		// Returns null before any bitmap is made when data is shorter than width * height / 8 and
		// asft() is not empty, or when asft() equals the checked name.
		if (data.Length < width * height / 8 && asft() != "")
		{
			return null;
		}
		if (asft() == PdfNamedAction.b("", 12))
		{
			return null;
		}
		Color zeroColor = Color.Black;
		Color oneColor = Color.White;
		PdfArray decode = null;
		if (dictionary.kiu(PdfNamedAction.b("", 12)) != null && dictionary.kiu(PdfNamedAction.b("", 12)) is PdfArray)
		{
			decode = dictionary.kiu(PdfNamedAction.b("", 12)) as PdfArray;
		}
		if (dictionary.kiu(PdfNamedAction.b("", 12)) != null && dictionary.kiu(PdfNamedAction.b("", 12)) is PdfArray)
		{
			decode = dictionary.kiu(PdfNamedAction.b("", 12)) as PdfArray;
		}
		// A nested [1 0] range makes 0 bits transparent and 1 bits take the dictionary number
		// colour, or black. A nested [0 1] range does the reverse, and a plain leading 1 swaps
		// black and white.
		if (decode != null && decode.apoi() > 0)
		{
			PdfObject first = decode.apoh(0);
			if (first is PdfArray)
			{
				PdfArray range = first as PdfArray;
				if (range != null && range.apoi() > 0 && range.apoh(0) is PdfNumber)
				{
					int low = (range.apoh(0) as PdfNumber).aeds();
					int high = (range.apoh(1) as PdfNumber).aeds();
					if (low == 1 && high == 0)
					{
						zeroColor = Color.FromArgb(0, 255, 255, 255);
						if (dictionary.kiu(PdfNamedAction.b("", 12)) != null && dictionary.kiu(PdfNamedAction.b("", 12)) is PdfNumber)
						{
							// FromArgb(int) reads a packed ARGB value, so the number's high byte
							// becomes the alpha.
							oneColor = Color.FromArgb((dictionary.kiu(PdfNamedAction.b("", 12)) as PdfNumber).aeds());
						}
						else
						{
							oneColor = Color.Black;
						}
					}
					else if (low == 0 && high == 1)
					{
						if (dictionary.kiu(PdfNamedAction.b("", 12)) != null && dictionary.kiu(PdfNamedAction.b("", 12)) is PdfNumber)
						{
							zeroColor = Color.FromArgb((dictionary.kiu(PdfNamedAction.b("", 12)) as PdfNumber).aeds());
						}
						else
						{
							zeroColor = Color.Black;
						}
						oneColor = Color.FromArgb(0, 255, 255, 255);
					}
				}
			}
			else if (decode.apoh(0) is PdfNumber && (decode.apoh(0) as PdfNumber).aeds() == 1)
			{
				zeroColor = Color.White;
				oneColor = Color.Black;
			}
		}
		Image result = null;
		Bitmap bitmap = new Bitmap(width, height);
		BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
		try
		{
			int dataIndex = 0;
			byte* scan = (byte*)bitmapData.Scan0;
			// Both byte arrays are in R, G, B, A order and are written into the BGRA memory at
			// offsets 2, 1, 0, 3.
			byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
			byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
			for (int y = 0; y < height; y++)
			{
				// Each data byte covers 8 pixels, unless the last aser entry matches and asfq()
				// returns 2, in which case x advances by 4 per byte.
				int step = 8;
				asfq();
				if (aser.Length >= 1 && aser[aser.Length - 1] == PdfNamedAction.b("", 12))
				{
					step = asfq() == 2 ? 4 : 8;
				}
				for (int x = 0; x < width; x += step)
				{
					// Once the data runs out, the remaining positions are skipped instead of
					// reading past the array.
					if (dataIndex > data.Length - 1)
					{
						continue;
					}
					byte bits = data[dataIndex++];
					for (int bit = 0; bit < 8; bit++)
					{
						// Bits past the row end in the last byte are ignored. For example, a width
						// of 10 uses 2 bytes per row and drops the low 6 bits of the second byte.
						if (x + bit >= width)
						{
							continue;
						}
						byte[] rgba = ((bits >> (7 - bit)) & 1) == 0 ? zeroBytes : oneBytes;
						byte* pixel = scan + y * bitmapData.Stride + (x + bit) * 4;
						pixel[2] = rgba[0];
						pixel[1] = rgba[1];
						pixel[0] = rgba[2];
						pixel[3] = rgba[3];
					}
				}
			}
			result = bitmap;
			bitmap.UnlockBits(bitmapData);
		}
		catch (Exception)
		{
			bitmap.UnlockBits(bitmapData);
			bitmap.Dispose();
			Bitmap indexed = new Bitmap((int)asfy(), (int)asfo(), PixelFormat.Format1bppIndexed);
			BitmapData indexedData = indexed.LockBits(new Rectangle(0, 0, (int)asfy(), (int)asfo()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
			try
			{
				int capacity = Math.Abs(indexedData.Stride) * indexedData.Height;
				Marshal.Copy(data, 0, indexedData.Scan0, Math.Min(data.Length, capacity));
			}
			finally
			{
				indexed.UnlockBits(indexedData);
			}
			// Palette entry 0 maps to zero bits and entry 1 to one bits, matching the 32-bit path.
			ColorPalette palette = indexed.Palette;
			palette.Entries[0] = zeroColor;
			palette.Entries[1] = oneColor;
			indexed.Palette = palette;
			result = indexed;
		}
		// Set on both the normal and the fallback path, but not on the early null returns.
		isComplete = true;
		return result;
	}

	/// <summary>
	/// With a tint set, the colour is opaque, preferring PageRenderer2's current colour when it has
	/// a current state. Otherwise it is black with alpha rounded to a byte, so 0.5 gives 128, and
	/// alpha is expected in 0 to 1.
	/// </summary>
	public virtual Color GetStencilColor(double alpha)
	{
		if (asel.get_Tint() != Color.Empty)
		{
			if (asel is PageRenderer2 && (asel as PageRenderer2).CurrentState() != null)
			{
				return Color.FromArgb(255, (asel as PageRenderer2).CurrentColor());
			}
			return Color.FromArgb(255, asel.get_Tint());
		}
		byte level = (byte)(255d * alpha + 0.5);
		return Color.FromArgb(level, 0, 0, 0);
	}

	internal PixelCanvas DecodePredictedImage(Stream stream)
	{
		int bitsPerComponent = asfq();
		int colors = asfs();
		int columns = asfr();
		int width = (int)asfy();
		int height = (int)asfo();
		byte[] pixels = new byte[height * width];
		byte[] row = new byte[width];
		// The first read fills pixels from the start of the stream, then the stream is rewound so
		// the per-row reads also begin at offset 0.
		stream.Position = 0L;
		stream.Read(pixels, 0, height * width);
		stream.Position = 0L;
		int index = 0;
		long outIndex = 0L;
		int bitBuffer = 0;
		int packed = 0;
		int bitCount = 0;
		int packedBits = 0;
		if (bitsPerComponent == 1)
		{
			byte value = row[index];
			bitBuffer = bitBuffer << 8 | value;
			pixels[outIndex++] = (byte)((value ^ bitBuffer >> colors) & 255);
			bitBuffer &= 65535;
		}
		else if (bitsPerComponent == 8)
		{
			for (int rowIndex = 0; rowIndex < height; rowIndex++)
			{
				stream.Read(row, 0, width);
				// The first colors bytes of each row are copied as they are, because they have no
				// left neighbour.
				for (index = 0; index < colors; index++)
				{
					pixels[outIndex++] = row[index];
				}
				for (; index < width; index++)
				{
					// Each later byte adds the output colors positions back, wrapping mod 256.
					// With colors 1, a row of 10, 5, 3 becomes 10, 15, 18.
					pixels[outIndex] = (byte)(pixels[outIndex - colors] + row[index]);
					outIndex++;
				}
			}
		}
		else
		{
			int[] sums = new int[colors + 1];
			int sampleMask = (1 << bitsPerComponent) - 1;
			int rowPos = 0;
			long writeIndex = outIndex;
			for (index = 0; index < columns; index++)
			{
				for (int component = 0; component < colors; component++)
				{
					if (bitCount < bitsPerComponent)
					{
						bitBuffer = bitBuffer << 8 | row[rowPos++] & 255;
						bitCount += 8;
					}
					// Because + binds tighter than &, the running sum wraps within the sample
					// width. With 2 bits, a sum of 3 plus a sample of 2 gives 5 & 3, which is 1.
					sums[component] = sums[component] + (bitBuffer >> bitCount - bitsPerComponent) & sampleMask;
					bitCount -= bitsPerComponent;
					packed = packed << bitsPerComponent | sums[component];
					packedBits += bitsPerComponent;
					if (packedBits >= 8)
					{
						// Whole output bytes are emitted as soon as 8 packed bits are ready.
						pixels[writeIndex++] = (byte)(packed >> packedBits - 8 & 255);
						packedBits -= 8;
					}
				}
			}
			if (packedBits > 0)
			{
				// Any leftover packed bits are shifted into the high end of one last byte, and the
				// low end is filled from the bit buffer.
				pixels[writeIndex++] = (byte)((packed << 8 - packedBits) + (bitBuffer & (1 << 8 - packedBits) - 1));
			}
		}
		// The stream is left at position 0 for the caller.
		stream.Position = 0L;
		PixelCanvas canvas = new PixelCanvas(width, height);
		int pixelIndex = 0;
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// Each byte becomes one opaque grey pixel with R, G and B equal, read in row
				// order.
				canvas.iao(x, y, Color.FromArgb(255, pixels[pixelIndex], pixels[pixelIndex], pixels[pixelIndex]));
				pixelIndex++;
			}
		}
		return canvas;
	}

}
