/*
 * Turns raw image sample bytes into GDI+ bitmaps or a pixel canvas. DecodeSamples unpacks bpc-bit
 * samples row by row, maps each through a color space chosen by imageDataPosition, and writes
 * 32-bit pixels. Samples inside a Mask range are left as Color.Empty. DecodeMask expands one-bit
 * data into two colors taken from the dictionary, falls back to a 1bpp indexed bitmap if that
 * fails, and sets andm. ReadImage pulls samples from a stream into a grayscale or alpha-only
 * PixelCanvas.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
	private unsafe Image DecodeSamples(int width, int height, int bpc, byte[] buff, byte[] decodeArray, int imageDataPosition)
	{
		PDFColorSpace pImageColorSpace = null;
		Bitmap image = new Bitmap(width, height);
		BitmapData bmpData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		byte* imgData = (byte*)bmpData.Scan0;

		// Masked proccessing code
		bool hasMask = false;
		PdfArray pArrayMask = null;
		// hasMask only turns on range masking when the Mask entry is also an array; any other Mask
		// value leaves pArrayMask null.
		if (ancz.jfx("Mask"))
		{
			hasMask = true;
			pArrayMask = ancz.jfm("Mask") as PdfArray;
		}

		switch (imageDataPosition)
		{
		case 0:
			pImageColorSpace = PDFColorSpace.GetColorSpace("DeviceCMYK");
			break;
		case 1:
			pImageColorSpace = PDFColorSpace.GetColorSpace("DeviceGray");
			break;
		case 2:
		case 3:
			pImageColorSpace = PDFColorSpace.GetColorSpace("DeviceRGB");
			break;
		case 4:
			pImageColorSpace = new AlternateColorSpace(andq, andp);
			break;
		default:
			pImageColorSpace = null;
			break;
		}

		int component = 0;
		// The bit accumulator is reset for each row, so every row starts on a fresh byte.
		for (int y = 0; y < height; y++)
		{
			int color = 0;
			int mask = 0;
			for (int x = 0; x < width; x++)
			{
				// A byte is read only when fewer than bpc bits are left. For example, with bpc 4
				// and byte 0xAB, mask becomes 8 and ccolor is 0xA. The 0xB is kept for the next
				// pixel, which then needs no read.
				if (mask < bpc)
				{
					color = (color << 8) | buff[component++];
					mask += 8;
				}
				int ccolor = color >> (mask - bpc);
				// The XOR clears the bits just taken, so color holds only the bits not yet used.
				color = color ^ (ccolor << (mask - bpc));
				mask -= bpc;

				Color c = Color.Empty;
				bool masked = false;
				if (hasMask && pArrayMask != null)
				{
					// A two-entry Mask array is one range tested against every sample. Longer
					// arrays use the pair at (component - 1) * 2, where component is the running
					// byte count, and only while it is at most half the array length.
					if (pArrayMask.aksa() == 2
						&& ccolor >= (pArrayMask.akrz(0) as PdfNumber).aaww()
						&& ccolor <= (pArrayMask.akrz(1) as PdfNumber).aaww())
					{
						masked = true;
					}
					else if (component <= pArrayMask.aksa() / 2
						&& ccolor >= (pArrayMask.akrz((component - 1) * 2) as PdfNumber).aaww()
						&& ccolor <= (pArrayMask.akrz((component - 1) * 2 + 1) as PdfNumber).aaww())
					{
						masked = true;
					}
				}
				if (!masked)
					c = ToColor(decodeArray, pImageColorSpace, ccolor);

				// Format32bppArgb lays bytes out in memory as B, G, R, A, which sets the index
				// order below.
				byte* pp = imgData + (int)(y * bmpData.Stride) + (x * 4);
				pp[2] = c.R;
				pp[1] = c.G;
				pp[0] = c.B;
				pp[3] = c.A;
			}
		}

		image.UnlockBits(bmpData);
		return image;
	}

	private unsafe Image DecodeMask(PdfDictionary pDic, int width, int height, byte[] buff)
	{
		Color backgroundColor;
		Color maskColorStart;

		// Decoding continues only when FilterName is not empty and the buffer holds at least
		// width*height/8 bytes. For example, a 16x4 mask needs 8 bytes.
		if (buff.Length < width * height / 8)
		{
			if (FilterName() != "")
				return null;
		}
		if (FilterName() == "")
			return null;

		backgroundColor = Color.Black;
		maskColorStart = Color.White;
		PdfArray pArrayMask = null;
		if (pDic.jfm("Mask") != null)
		{
			if (pDic.jfm("Mask") is PdfArray)
				pArrayMask = pDic.jfm("Mask") as PdfArray;
		}
		if (pDic.jfm("") != null)
		{
			if (pDic.jfm("") is PdfArray)
				pArrayMask = pDic.jfm("") as PdfArray;
		}

		// When the first entry is 1, or is an array starting with 1, the colors swap: the
		// background becomes white and the mask color becomes black or a number from the
		// dictionary.
		if (pArrayMask != null && pArrayMask.aksa() > 0)
		{
			PdfObject first = pArrayMask.akrz(0);
			if (first is PdfArray)
			{
				PdfArray inner = first as PdfArray;
				if (inner != null && inner.aksa() > 0 && inner.akrz(0) is PdfNumber && (inner.akrz(0) as PdfNumber).aawv() == 1)
				{
					backgroundColor = Color.White;
					if (pDic.jfm("") != null && pDic.jfm("") is PdfNumber)
						maskColorStart = Color.FromArgb((pDic.jfm("") as PdfNumber).aawv());
					else
						maskColorStart = Color.Black;
				}
			}
			else if (first is PdfNumber && (first as PdfNumber).aawv() == 1)
			{
				backgroundColor = Color.White;
				maskColorStart = Color.Black;
			}
		}

		Bitmap image = null;
		Bitmap bitmap = new Bitmap(width, height);
		BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
			ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		try
		{
			int component = 0;
			byte mask = 0;
			byte* imgData = (byte*)bmpData.Scan0;
			// These arrays are in R, G, B, A order and are written out as B, G, R, A.
			byte[] backgroundColorArray = new byte[4] { backgroundColor.R, backgroundColor.G, backgroundColor.B, backgroundColor.A };
			byte[] maskColorArray = new byte[4] { maskColorStart.R, maskColorStart.G, maskColorStart.B, maskColorStart.A };

			for (int y = 0; y < height; y++)
			{
				// Each byte covers eight pixels, most significant bit first. Bits past the row
				// width are skipped, and pixels past the end of the buffer are not written.
				for (int x = 0; x < width; x += 8)
				{
					if (component > buff.Length - 1)
						continue;
					mask = buff[component++];
					for (int mm = 0; mm < 8; mm++)
					{
						if (x + mm >= width)
							continue;
						byte[] cc;
						if ((mask >> (7 - mm) & 0x01) == 0)
						{
							//The background color
							cc = backgroundColorArray;
						}
						else
						{
							//Mask data
							cc = maskColorArray;
						}
						byte* pc = imgData + (int)(y * bmpData.Stride) + ((x + mm) * 4);
						pc[2] = cc[0];
						pc[1] = cc[1];
						pc[0] = cc[2];
						pc[3] = cc[3];
					}
				}
			}
			bitmap.UnlockBits(bmpData);
			image = bitmap;
		}
		catch (Exception)
		{
			bitmap.UnlockBits(bmpData);
			bitmap.Dispose();
			// The fallback copies the raw bytes into a 1bpp bitmap sized by ImageDpi and Scale,
			// capped at the locked capacity.
			image = new Bitmap((int)ImageDpi(), (int)Scale(), System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			BitmapData bds = ((Bitmap)image).LockBits(new Rectangle(0, 0, (int)ImageDpi(), (int)Scale()), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			try
			{
				int capacity = Math.Abs(bds.Stride) * bds.Height;
				Marshal.Copy(buff, 0, bds.Scan0, Math.Min(buff.Length, capacity));
			}
			finally
			{
				((Bitmap)image).UnlockBits(bds);
			}
			// Palette returns a copy, so it is edited and assigned back. Entries 0 and 1 map bit
			// values to the background and mask colors.
			System.Drawing.Imaging.ColorPalette imagePalette = image.Palette;
			imagePalette.Entries[0] = backgroundColor;
			imagePalette.Entries[1] = maskColorStart;
			image.Palette = imagePalette;
		}

		// andm is set on both the normal and the fallback path.
		andm = true;
		return image;
	}

	public virtual Color GetFillColor(double alpha)
	{
		if (ancv.__n3fdba35f04dc8c462986c992() != Color.Empty)
			return Color.FromArgb(255, ancv.__n3fdba35f04dc8c462986c992());
		// A non-empty ancv color is returned fully opaque. Otherwise the result is black with a
		// rounded alpha; for example, alpha 0.5 gives 128.
		byte a = (byte)(255d * alpha + 0.5);
		return Color.FromArgb((int)a, 0, 0, 0);
	}

	internal PixelCanvas ReadImage(Stream stream, bool asAlpha)
	{
		int width = (int)ImageDpi();
		int height = (int)Scale();
		int bpc = ColorComponents();
		PixelCanvas canvas = new PixelCanvas(width, height);
		PdfArray decode = null;
		PdfDictionary pDic = ancz;

		if (pDic.jfm("") != null && pDic.jfm("") is PdfArray)
			decode = pDic.jfm("") as PdfArray;
		if (pDic.jfm("") != null && pDic.jfm("") is PdfArray)
			decode = pDic.jfm("") as PdfArray;

		// An inverted decode is detected when the first entry of the decode array equals 1.
		bool inverted = false;
		if (decode != null && PdfNumberHelper.ooh(decode.akrz(0)).aawv() == 1)
			inverted = true;

		bool transparent = HasTransparency();
		for (int y = 0; y < height; y++)
		{
			int bits = 0;
			int bitCount = 0;
			for (int x = 0; x < width; x++)
			{
				if (bitCount < bpc)
				{
					bits <<= 8;
					bits |= stream.ReadByte();
					bitCount += 8;
				}
				byte value = (byte)(bits >> (bitCount - bpc));
				bits ^= value << (bitCount - bpc);
				bitCount -= bpc;

				// One-bit samples are stretched to 255 so that a set bit gives full intensity.
				if (bpc == 1 && value > 0)
					value = 255;
				// Only alpha mode is flipped, for example 255 becomes 0.
				if (asAlpha && (transparent || inverted))
					value = (byte)(255 - value);

				// Alpha mode yields white with the sample as its alpha; the other mode yields an
				// opaque gray.
				Color color = asAlpha
					? Color.FromArgb((int)value, 255, 255, 255)
					: Color.FromArgb(255, (int)value, (int)value, (int)value);
				canvas.hcm(x, y, color.R, color.G, color.B, color.A);
			}
		}
		return canvas;
	}
}
