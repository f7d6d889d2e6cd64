/*
 * Wraps a GDI+ Bitmap that the instance owns. The bitmap can be built from a size, from raw pixel
 * bytes, from encoded bytes or from a texture brush, and Initialize turns CMYK input into 24-bit
 * RGB on the way in. Saving goes through per-format methods that first call EnsureDpi, so a bitmap
 * flagged as having default resolution is rewritten at 96 dpi before it is encoded. ToImageData
 * locks the pixels in a format the readers accept and unpacks them into RGB or packed index bytes,
 * plus an optional alpha plane. Color effects are applied by redrawing through ImageAttributes
 * built from a Layer, and each step disposes the bitmap it replaces.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// The instance owns m_bitmap. Methods that replace it (EnsureDpi, ConvertTo24Bit, ApplyMask,
/// ApplyEffect, ApplyTransform) can dispose the previous bitmap, so a Bitmap obtained earlier from
/// GetBitmap must not be used after such a call.
/// </summary>
[SecuritySafeCritical]
internal class RasterImage : IDisposable
{
	/// <summary>
	/// Converts dots per inch to pixels per meter for the PNG resolution chunk: 96 dpi gives 96 /
	/// 0.0254 ≈ 3779.5, which rounds to 3780.
	/// </summary>
	const double MetersPerInch = 0.0254;
	const int OneBitPerPixel = 1;
	const int TwoBitsPerPixel = 2;
	const int FourBitsPerPixel = 4;
	/// <summary>
	/// IsCmyk compares the bitmap's raw pixel format against this value as the last of its three
	/// tests.
	/// </summary>
	const int CmykPixelFormat = 8207;

	Bitmap m_bitmap;
	FileFormat m_format;
	/// <summary>
	/// When true, DpiX and DpiY report 96 whatever the bitmap stores, and EnsureDpi writes that
	/// value into the bitmap before any save.
	/// </summary>
	bool m_wpfResolution;

	public RasterImage(int width, int height)
		: this(width, height, 96F, 96F)
	{
	}

	public RasterImage(int width, int height, float xDpi, float yDpi)
		: this(width, height, xDpi, yDpi, PixelFormat.Format32bppArgb)
	{
	}

	public RasterImage(int width, int height, float xDpi, float yDpi, PixelFormat pixelFormat)
	{
		// Indexed formats are replaced with 32bpp ARGB because Graphics.FromImage cannot draw onto
		// an indexed bitmap, and DrawScaled draws into images made here, for example by Crop or
		// CloneWithSize of an indexed source. A format that GetColorModel does not list throws
		// before any bitmap is allocated.
		if (GetColorModel(pixelFormat) == ColorModel.Indexed)
		{
			pixelFormat = PixelFormat.Format32bppArgb;
		}
		Bitmap bitmap = new Bitmap(width, height, pixelFormat);
		bitmap.SetResolution(xDpi, yDpi);
		Initialize(bitmap);
	}

	public RasterImage(int width, int height, int stride, PixelFormat pixelFormat, byte[] pixels,
	                 Color2[] palette)
	{
		Bitmap bitmap = new Bitmap(width, height, pixelFormat);
		try
		{
			if (palette != null)
			{
				// Bitmap.Palette returns a copy, so the edited palette only takes effect once it
				// is assigned back below. Entries beyond the shorter of the two palettes are left
				// as they were.
				ColorPalette colorPalette = bitmap.Palette;
				for (int i = 0; i < colorPalette.Entries.Length && i < palette.Length; i++)
				{
					colorPalette.Entries[i] = palette[i].ToColor();
				}
				bitmap.Palette = colorPalette;
			}

			// The pixel bytes are copied straight into the locked buffer. They must already follow
			// this format's row layout and must not be longer than the locked buffer.
			BitmapData targets = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, pixelFormat);
			try
			{
				Marshal.Copy(pixels, 0, targets.Scan0, pixels.Length);
			}
			finally
			{
				bitmap.UnlockBits(targets);
			}
			Initialize(bitmap);
		}
		catch
		{
			// On any failure the half-built bitmap is disposed before the exception is rethrown,
			// since no instance has taken ownership of it yet.
			bitmap.Dispose();
			throw;
		}
	}

	public RasterImage(byte[] b)
	{
		try
		{
			// The MemoryStream is left open because GDI+ may read from the stream for as long as
			// the Bitmap built over it exists.
			Initialize(new Bitmap(new MemoryStream(b)));
		}
		catch (ArgumentException)
		{
			// Only data recognised as a placeable metafile gets a second attempt, in which its
			// image payload is extracted and decoded. Any other ArgumentException propagates.
			if (ImageFormatDetector.IsPlaceableMetafile(b))
			{
				BinaryReader r = new BinaryReader(new MemoryStream(b));
				b = ImageFormatDetector.ReadPlaceableImage(r, b.Length);
				Initialize(new Bitmap(new MemoryStream(b)));
			}
			else
				throw;
		}

		// This uses b after any extraction above, so the flag reflects the bytes that were
		// actually decoded.
		m_wpfResolution = ImageFormatDetector.LoadImageFromBytes(b).IsDefaultResolution();
	}

	public RasterImage(PsTextureBrush brush)
	{
		// Only texture brushes carry an image to wrap, so every other brush type is rejected.
		if (brush.GetBrushType() != LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
		{
			throw new ArgumentException(PdfNamedAction.Decode("", 9));
		}
		TextureBrush textureBrush = (TextureBrush)BrushFactory.CreateBrush(brush);
		using (textureBrush)
		{
			Initialize((Bitmap)textureBrush.Image);
			// The flag is set when the brush image reports default resolution, or when
			// ImageFormatDetector.IsFormatDetected accepts the brush's image data.
			m_wpfResolution = ImageFormatDetector.LoadImageFromBytes(brush.GetImageData()).IsDefaultResolution()
				|| ImageFormatDetector.IsFormatDetected(brush.GetImageData());
		}
	}

	/// <summary>
	/// Wraps an existing Bitmap without copying it and leaves m_wpfResolution false. This lets
	/// WriteImage save through the instance methods without EnsureDpi replacing the caller's image.
	/// </summary>
	RasterImage(Bitmap bitmap)
	{
		Initialize(bitmap);
	}

	void Initialize(Bitmap bitmap)
	{
		m_bitmap = bitmap;
		// The CMYK check runs before the format is read, so later pixel paths see an RGB bitmap.
		// The file format is then taken from whichever bitmap ends up in m_bitmap.
		if (IsCmyk())
		{
			ConvertTo24Bit();
		}
		m_format = GetFileFormat(m_bitmap.RawFormat);
	}

	public void Dispose()
	{
		ReleaseBitmap();
		GC.SuppressFinalize(this);
	}

	public void ReleaseBitmap()
	{
		// Calling this again does nothing, because the field is cleared after disposal.
		if (m_bitmap != null)
		{
			m_bitmap.Dispose();
			m_bitmap = null;
		}
	}

	public int Width { get { return m_bitmap.Width; } }
	public int Height { get { return m_bitmap.Height; } }
	public float DpiX { get { return m_wpfResolution ? 96 : m_bitmap.HorizontalResolution; } }
	public float DpiY { get { return m_wpfResolution ? 96 : m_bitmap.VerticalResolution; } }
	public FileFormat FileFormat { get { return m_format; } }

	public ColorModel GetColorModel()
	{
		return GetColorModel(GetSourcePixelFormat(m_bitmap.PixelFormat));
	}

	public Bitmap GetBitmap()
	{
		return m_bitmap;
	}

	public void SetPixelColor(int x, int y, Color2 argb)
	{
		m_bitmap.SetPixel(x, y, argb.ToColor());
	}

	public int GetPixelArgb(int x, int y)
	{
		return m_bitmap.GetPixel(x, y).ToArgb();
	}

	/// <summary>
	/// srcRect is in this image's pixels and destRect in the destination's pixels. When their sizes
	/// differ, the source is resampled with high-quality bicubic interpolation. The destination
	/// bitmap must not be indexed, since Graphics.FromImage is used on it.
	/// </summary>
	public void DrawScaled(Rectangle srcRect, RasterImage destBitmap, Rectangle destRect)
	{
		using (Graphics g = Graphics.FromImage(destBitmap.m_bitmap))
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(m_bitmap, destRect, srcRect, GraphicsUnit.Pixel);
		}
	}

	/// <summary>
	/// Copies the destRect region one to one into a new image of that size. The copy keeps this
	/// image's reported resolution and its pixel format, except that indexed formats become 32bpp
	/// ARGB in the constructor.
	/// </summary>
	public RasterImage Crop(Rectangle destRect)
	{
		RasterImage thumbnail = new RasterImage(destRect.Width, destRect.Height, DpiX, DpiY, m_bitmap.PixelFormat);
		DrawScaled(destRect, thumbnail, thumbnail.GetBounds());
		return thumbnail;
	}

	/// <summary>
	/// Draws the whole image stretched to the new pixel size. The new DPI values only set metadata
	/// and do not change the scaling.
	/// </summary>
	public RasterImage CloneWithSize(int newWidth, int newHeight, float newXDpi, float newYDpi)
	{
		RasterImage result = new RasterImage(newWidth, newHeight, newXDpi, newYDpi, m_bitmap.PixelFormat);
		DrawScaled(GetBounds(), result, result.GetBounds());
		return result;
	}

	public Rectangle GetBounds()
	{
		return new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height);
	}

	public void Save(string fileName, FileFormat format)
	{
		using (Stream stream = File.Create(fileName))
		{
			Save(stream, format);
		}
	}

	public void Save(Stream stream, FileFormat format)
	{
		// JPEG is written at quality 80 and TIFF with LZW compression. Formats without a case
		// here, such as Gif, Emf, Wmf and Unknown, fall through to the exception.
		switch (format)
		{
			case FileFormat.Jpeg:
				SaveJpeg(stream, 80);
				return;
			case FileFormat.Png:
				SavePng(stream);
				return;
			case FileFormat.Bmp:
				SaveBmp(stream);
				return;
			case FileFormat.Tiff:
				SaveTiff(stream, TiffCompressionCore.Lzw);
				return;
		}
		throw new InvalidOperationException(PdfNamedAction.Decode("RGfLHxnXeoCLWP1BvjYRbothtVaaJc17CSq1MpyzsC9oj2Bv68XOk4Y6eYGMcKfERj0SlTOF9xTeyL40VyUKUzUOfLeLh2wR2aR5e8rfqcj3Jl9x3vbDEawtNTQF7Ziw6CA4TFpUuKhbNULrAtcWEdSq7noX0hvz6fAnUWbz5dJigBIfKEaVcOlK3gephzjgL3YyZSTWiPyixQjfV4IVdAJjEEIAV88X9RgHzKIjk8axdrmU7ujxoZRhRQ0IQzonvlsV6usJA76B53lIcpQhXoUv2Mesk5mYTcnia0ySqqCoXFlf7eta24gU2V6Y6Ss7QBiWHJu6O46zIBkpGKdupxaGVdkgaDbYAG7j4UdrQNKYlS3IA2bkwpXJGeLe4lpaYd6oIrURZohdXWf3xxMHgQn8inWWCTn2YfCFbmohxMSVZKIPCHmLn7vHA1KSBQynHqeGe2Q655wbKyvwyyjs9wMtbBdC1WQz3RyJY4hdnEzMs3aLwjzNDCIVOopZ0Bz41Ixpdqs1JvBjmamXjRM3AhpLISHxabF5K9hIRQgyRHxSD7zD2EOFFruubXKxU3Le2o5ogcJyHpPm3W3sONsBWBbsHLoUJOjpexjz23QeL3VRo8DxCEdJcIHZwEyKt6DtMVClayL8PQSOwwno4DqqHxFXGHzVz0kK65yzW9ymRnc68U0ihvAY2iNuSbNKbnSboV0JsQx4FcyGlNWv0RLin2J88Qw3E5eYXiCyuufhkxJ51BUN2dnhX5dBBMTwvlpWgpb63F7I35PmqvylX2SZoCQnab9mIxzJxPZTb0RoutCNzr5YhcVw0I7TOJwlgVcaABg0L2JMME2i8iBzZnVxG02WHGknhy2UOruOj8KbOaSWdKFGyYdpe1MjPuGa8IJAvFdkuBbSXFvsikCWpVbtXK7xBPZ8eb1hRQZjm3D1rxXqpmX8Zobz9GlwBHFJqsEmZRmR8KteWrUY82UT16pS3IqH6QwrFQnbg9STc0DorEqwfJixa36bthK4BQP2VBd0aRLRUPdi451xzXYLxa1RLvroVj88kik6jhRqoWAn6VSRy58NIWDdAIMAZ4mwVXCaOMJvrSLWXwJk6Plp8kIeIyTQ1dviVVVjROZQLBLaYJhormuY6ls8Rqr9Y2doL7B2sq3qWyolDpfGUfWgC4ckq1wuIs6vUc1Yg2qQGUlRzxzLKMfZsklnLIXktpSr4yi3X9EtC0yPfvlwWwkQpk6EJmgSHMCGUvz7RCVLpf5VMeVrhy6HvdkekYx6A9GC0uOcLN5n3qxMRlSpVJ6nTvg8Vm2P1DVydBqfY1iaF4JfQ0q1bBNtHz0pWUBlsSXL3vD3j6NEVMfXSe1PzagiMHZRX9nSR30VUhxOFOrhexkkLacUldHDQSoY5nr08HE2NPp09sJI0vcoGtLhif6uxsBfCKuI9cStvIrtIkV57060nlzEYZmbd7D0FxiumClX9W8tLfhoiTnh2QWEhEKKSWoq3dBbyGDOeKkffvxwTRLIpdhOLOaunMffpjuA6un148n9p9tzWURpAK7TjYK3xMWMRAC650m4KvEyTldyJhV2ih", 14));
	}

	public void SaveJpeg(Stream stream, int quality)
	{
		EnsureDpi();
		SaveJpeg(m_bitmap, stream, quality);
	}

	public void SavePng(Stream stream)
	{
		EnsureDpi();
		// On platform 0 the PNG is saved directly. On other platforms it is encoded to memory
		// first and then copied to the target with a resolution chunk built from DpiX and DpiY.
		if (EnvironmentHelper.GetPlatform() == 0)
		{
			SavePng(m_bitmap, stream);
		}
		else
		{
			MemoryStream ms = new MemoryStream();
			SavePng(m_bitmap, ms);
			WritePngWithDpi(ms, stream, DpiX, DpiY);
		}
	}

	public void SaveBmp(Stream stream)
	{
		EnsureDpi();
		SaveBmp(m_bitmap, stream);
	}

	public void SaveTiff(Stream stream, TiffCompressionCore compression)
	{
		EnsureDpi();
		using (TiffEncoder encoder = new TiffEncoder())
		{
			encoder.Save(m_bitmap, stream, compression, false);
		}
	}

	static void SaveJpeg(Image bitmap, Stream stream, int quality)
	{
		ImageCodecInfo codecInfo = ImageCodecs.GetEncoder(ImageFormat.Jpeg);
		EncoderParameters ep = new EncoderParameters();
		ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

		try
		{
			bitmap.Save(stream, codecInfo, ep);
		}
		catch (ExternalException)
		{
			// If GDI+ fails on the image as it is, the encode is retried on a fresh Bitmap copy of
			// it. The stream is rewound first, so it must be seekable and is expected to have
			// started at position 0.
			stream.Position = 0;

			using (Bitmap bmp = new Bitmap(bitmap))
				bmp.Save(stream, codecInfo, ep);
		}
	}

	static void SavePng(Image bitmap, Stream stream)
	{
		bitmap.Save(stream, ImageCodecs.GetEncoder(ImageFormat.Png), null);
	}

	static void SaveBmp(Image bitmap, Stream stream)
	{
		bitmap.Save(stream, ImageCodecs.GetEncoder(ImageFormat.Bmp), null);
	}

	void EnsureDpi()
	{
		// Runs at most once. The bitmap is replaced by a copy stamped 96×96 dpi, the old one is
		// disposed and the flag is cleared, after which DpiX and DpiY read the stored values,
		// which now match.
		if (m_wpfResolution)
		{
			Bitmap converted = new Bitmap(m_bitmap);
			converted.SetResolution(96f, 96f);
			m_bitmap.Dispose();
			m_bitmap = converted;
			m_wpfResolution = false;
		}
	}

	/// <summary>
	/// The input is returned untouched on platform 0, for data that does not start with the two
	/// bytes checked as the BMP signature, and for any bit depth other than 16. Only those 16-bit
	/// images are decoded, redrawn and re-encoded.
	/// </summary>
	public static byte[] NormalizeBitmapBytes(byte[] b)
	{
		if (EnvironmentHelper.GetPlatform() == 0)
		{
			return b;
		}
		bool isBmp = b[0] == 66 && b[1] == 77;
		if (!isBmp)
		{
			return b;
		}
		// The offsets follow the BMP file header: the pixel data offset at 10, the info header
		// size at 14, and the bit count at 24 for a 12-byte core header or at 28 for larger
		// headers.
		uint pixelOffset = BitConverter.ToUInt16(b, 10);
		uint headerSize = BitConverter.ToUInt32(b, 14);
		bool coreHeader = headerSize == 12u;
		uint bitCount = BitConverter.ToUInt16(b, coreHeader ? 24 : 28);
		if (bitCount != 16u)
		{
			return b;
		}

		using (Image original = Image.FromStream(new MemoryStream(b)))
		using (Image corrected = (Image)original.Clone())
		using (Graphics g = ImageFormatHelper.CreateGraphics(corrected))
		{
			// The clone was taken before this flip, so corrected still holds the unflipped pixels.
			// Rotate180FlipX flips original vertically, and the draws below paint it over the
			// clone.
			original.RotateFlip(RotateFlipType.Rotate180FlipX);
			if (pixelOffset == 54u)
			{
				// For offset 54 the flipped image is drawn shifted 6 pixels right. Its right-hand
				// part, which is cut off, is drawn again at the left edge one row higher, giving a
				// horizontal wrap-around shift.
				g.DrawImage(original, new Point(-(original.Width - 6), -1));
				g.DrawImage(original, new Point(6, 0));
			}
			else if (pixelOffset == 66u)
			{
				// For offset 66 the flipped image is drawn over the clone with no shift.
				g.DrawImage(original, Point.Empty);
			}
			else if (pixelOffset == 70u)
			{
				// For offset 70 the shift goes the other way: the image is drawn 8 pixels left,
				// and its first 8 columns are wrapped to the right edge one row lower. Offsets
				// other than 54, 66 and 70 re-encode the unflipped clone.
				g.DrawImage(original, new Point(original.Width - 8, 1));
				g.DrawImage(original, new Point(-8, 0));
			}
			MemoryStream stream = new MemoryStream();
			SaveBmp(corrected, stream);
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Copies the palette entries as Color2 values in their original order.
	/// </summary>
	public Color2[] GetPalette()
	{
		Color[] pixels = m_bitmap.Palette.Entries;
		Color2[] result = new Color2[pixels.Length];
		for (int i = 0; i < pixels.Length; ++i)
		{
			result[i] = Color2.FromColor(pixels[i]);
		}
		return result;
	}

	public ImageData ToImageData(bool monochrome, bool flattenAlpha)
	{
		return ToImageData(monochrome, flattenAlpha, null);
	}

	/// <summary>
	/// The monochrome path skips pixel locking and returns a one-bit grayscale buffer from
	/// MonochromeConverter with no alpha plane.
	/// </summary>
	public ImageData ToImageData(bool monochrome, bool flattenAlpha, ColorKeyRange colorKey)
	{
		if (monochrome)
		{
			MonochromeConverter encoder = new MonochromeConverter();
			byte[] bits = encoder.ToBytes(m_bitmap);
			return new ImageData(bits, null, false, ColorModel.GrayScale, 1);
		}

		BitmapData sourceData = null;
		try
		{
			// Locking in the mapped format makes GDI+ convert formats the readers cannot parse.
			// For example, 48bpp RGB arrives as 24bpp and 64bpp ARGB arrives as 32bpp ARGB, so the
			// lock always yields a format that ReadRgbData or ReadIndexedData accepts.
			PixelFormat sourcePixelFormat = GetSourcePixelFormat(m_bitmap.PixelFormat);
			sourceData = m_bitmap.LockBits(new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height), ImageLockMode.ReadOnly, sourcePixelFormat);
			switch (GetColorModel(sourcePixelFormat))
			{
				case ColorModel.Rgb:
					return ReadRgbData(sourceData, flattenAlpha, colorKey);
				case ColorModel.Indexed:
					return ReadIndexedData(sourceData, m_bitmap.Palette, colorKey);
				case ColorModel.GrayScale:
					throw new InvalidOperationException(PdfNamedAction.Decode("IP9JsTpCcaxVdQvLAoxviyzQ8yjgc90Ba7fEPwyTx1mhTrlRmOXQBmM9gcxfNNR55s6bYnDD2j46nphgq16CPJ2b3sGog95S7vV3uygqn3m28tdJYLbEsUAwhdG4Dun6endWcSulu4m6j0K6NdfijTXA2pAd1LSmkK6RlLLOLOmykK1EvszL32fwPEFQN5W1lfYSK4B7YsXTGLmRPXt02zQTBPgyP1mgZVoEmLxFz2RLX8V37y8ghWR7Vb10XH7Grav7U7A57JFCGTL7rG4w7T6CvPwlLZhRJW6bHXNK8MT8CMVcdL6RPB0C2cLlc5roVssMhGFdMB3t5qXTl2RF4TsyXfHdJeNyW9iMsYArSiDbH6kWrgeiwXRZyDvnhipn3ckA641dIAvrCv1EqNVsmtVmyTH1flLeBxPrjxyM4GFIc7RhEvclODtJ8MA10feN2UF85NMTMGVQ4BdoaizxmgLniTW5GixEN5ZolLPu7Ljey07oisEQsrmlBazAacyTLjU8K306zGDAKSHwIgZFhWdF527yaUkNLOrR1D2brZiyD8XQxG4ZFEUiurEDV8S8CSQhhuB7D3Wug2lQIqJK22BjlcoTwl5kHHgPeY5j9fNJ2ftVNOm5Ybfsn1PUsmy9CK3RplIXt1M6lBjHYs7WwHBGTLFxyt6sQRDG8orzp9MkNZzwiFRXuN9E2YwzCQGQBeeXJVFYiQhmZalneNor8V1pjX8HCXyKmpl6GjdinoLIexuTYGSM5Y32LRRYm37WYQw7Ln9E5fT2xhkyKroGOBqdQJxavYoQvKvCTwgGIbYjJ4TaYvxMByxuLtfNlx1bL8ku1f3RGhV9iaGdt4Ms0AqTwU08vDX58R5RWrYBC99QOhyW2HmoW0VpCEfw4uY0XLE7wI8cBjXESTImyUTNTPweIgF0z9eJEjXZYkFj0d8ottdrh3elQCqrqXF6VSB5JpCbkpvaqqgiXRIdcAG51uRwh6XC2qugjo4VY0rvseKASgiylUfBcgsF2mHyNB53eNUgnS2DcepeHRMX1kNwwTz8XNQaKnwQ9iMIZkMAB5Ank59jGxIKncq7dzn6iAzi6ugbGWDOHzV57cCAHUEU3VJpKyZpsE5qALZfk5NJLEkB7M2dF8m9cs7EBhkhJt9TEA203dPYduDFHy3vMkh8YJHDijXmt701BUKQxTldR6loZA4DyJotz97EszE3SZIPcenj6TPv5SmqfFBuxv84XZSi0boOx4Cso3ZRCc2lDic25KxnkQIvtgNYb6vuFqqNOedi5MSoQcZ1NA8jzq5Or6kvjaQ2KrItBspMfFbO4NdL1XWRUoxFhO38S9lHjiHl58C3BE2pRIrmYjps7yCjZnZM5jRzaJTE6xeVH6wSEWSHQnOg1DzR5eeO5ISVksxDO9CXcwPmIlgeXfEKAbTqhF3owpCnwUZYY2m1LYQu68LloHRDtLCHcu1NRiYSkWOw80RghI75FxBWvNrYqHoqW49tIw1wEk1XYDLxjPol2iJ3z6qjjwJO8bLyrEFZvumJrWc3kSUkz6E7Mm1LGbW2S591VmxrUjCVCidWcq6JeyNOQ9H7QjyujxSkPt2LFXJO8PyqotOnwRP8pq2drchyyfzt57mO1dF0KLuwoCaGC8fEInhcMTKCvqINWxjdfR8SzACT1ZFyGza0UlFiM5vw5NBQRr0UOdrhQ37g3BCtlLTP8jtNBjLHVLfjqIgll7pcF00WchVP8cdZR0r2dVPHM2u1eBNoCfo1KwZH3Zihdp0WlSUpQFIuwC7CzHvFzm0LPd8DR8olgIaSgDRdqH2QIKVgk7jXYistdUK26tbbZlHk9bqCl8Q8nH9cvdTYhCfxTZQesrEIMkzqiwVS4wYfLY2jG8MlgJE0bLDrRJqire34vzjLNpSblpgxBwKFj52cTlPzPteGM3Cj4Mh2AkwL8EmNhKvIk7MEaKLtpLv3bMFWIVQtRWlFJUCw4NpZahBMzJMYyqELyEASFSgnVIEE5wSwbJmvmglG5ZDM4tyRzHzuG41vE2JNELxKSK3O5FgBALgEgme2Ca2XQe7iAPNifmqgvFj7y5xqQDleT8pYmTaYwGsdf1KlB2dFTsopMl78z3p1C2XtRQ7Q5YAXuHY62vnNWUr7sVnPLBXkVO3XV1bNeqG8ibu2ysvPjxofUd4wwHpVPK69hw", 1));
				default:
					throw new InvalidOperationException(PdfNamedAction.Decode("mmDTrD23VjRlip4G8Qy65c1m9EF2BoKNdRgYT9UgfNC4WIz5IysbKogsPPRsffQQzVfeeCRLEaEZWlzs2oUvZKjAA22aAyAiPCOWIYgyLcHA95Qm9uSVILjFpmfllzGvq5d8ABn3SmUbrwY60thD7VDaBfwrtRNVKHp5MMaLOrNG24Rby118m1NyBq56DUQ8pZxNOONeCd5B4Y4NPLh7KEiADYRhtokzS1Yij7z9P5sIid9iQ1n2CqCFDO83UtLozUmKXTRxzwMRNbwsnQUtuE6tAPMEHytIvX9zTgv7Y45clVhbkLCAYpb4r9qXwGd3AYHGPuBzlojKJKymympj3ynVGd00HI6vySLUAJZYlrrjHeUNrEtQ4NIg5WCUPCikhxCZ6sAnENZRjE47F18EqlOvoNdEAEf31BsZrTtwTqVi2TxkQuY18a2cfMII3wmv5coE8D1kh0GbojX137Q4c9fqzK3JWa2GO2vI3HLy2P6OfHCMwjRSjm2yjQtsQDoCSx5DP88IeC0mGrmK5umzhP2AD3psrTOJBg4hD7JNb59Wg2m6Etpq6ttZ47KQkMfZp2pfKcrNlV5ahHL8oosDlbUrY62lKYHsdHOSFs1PnwTNE1T91ODQ2zdYHmpGAGK7WpmTfZmkx4GFydfXsHHF1sZYigKDzVGP7V02M6CXrSrb8w1N9qLopICO5UTVUoY5kPSJbs76EwaBaCdS4xUbAozPEno9HXBCMOjydc8UB2hiWh0fQLSdvKTOtJaSXvu3LrDf5nW6s8MRKRQWQzorSQTFgLR38vPwzYlvQ8I7bpXkcU6XfzviJAO9XwIhliGZ1gTSC8cLthAVKYtrY385xvgM617WMceoUdhezxfU6yaBwEO1UiNUGw4xcgHvZVUmspCackRVAdO47paI88i7q2ddJJHsHgMxuKMF7CG1NOgGc995GJ9eCIU7DWn6TfLk2UZdNe7zOnrNDFxLjN7DQnj6CybRYouwsXMXR9zXOxHnykFoYScPrP8dSUdi2UdNvH9d0lLGRmU7p3NTXTEbUQxOc0ZMFVKBj8f6LN3cRj8wjYh5qYedNho1QUf3z5YYhUYRkekaEeRnchD7xzRaa5upl6qti17aoIRfxX17uciyDD8Ml5N4bVHXuz8WfwlvegI7Myq9imULIWuAkbEUgcad8vu0oCzMkrnf2SVH63iuQDnAmVFk9Ft9B10TH8yoCS9bzSXQyM5CP4ZkKS6ijHjFcSDqZdgiMqJk4Nd9PAbpRupLn4tachvuLNrDJTUA5vz8H5ctmNe5E8LYLmmV8ZpFvV0imohzz6crmBPQ5IYVwvjy83XineqnMAKEjGCdQcbf4DUIdAd2oHGwfla4cvujgzZm8n2PuDIw3NCUwrt9XfNGVsMBeOO1Zr88mERf73I3GCF7Yjw8Sr2MdHz4ChMxBQi7wQuMXD2eDA447CbIJXW5rjQB6L9w1bKKUtWf3CHR7ZEd6bSdmYvQ9cMk5fNMNC5yx4tfygOPB8TWH9TwV5QJ2nfYUKlkCUugc3EcoyqOSHzbmnDgvI4Ln0uOtYLEpyUvoerIEgLqZBG4KqFc6e93wG48X0ZA2dHk5fQSEweiSCQ37LqcjuwskTGPwRMPTSSoSiDbiI6MiPWb7NaIt9Evi7WFUojm33bvSviP5iEcfFGJPgfUl8bEcXM9fu3brBl2f8wqIyJlmokMRAT4GzJa2Qlj70651MstxA4n4wyMBk4y3MyMNGG0XluemymE18yRaoINGsmHzZceADVwv5qq9iSg5zYMuKU2cXiq3XmhSYPjRJR3nE6YstHEO3sbTwtmMVlH9BPaz0GrrSilORk7gWlZuR15Hv4Lwra8AID445ky6Phz1Duche8mN5hhTVBgFuxHw2LWlePB27EU4ODYo6ds75Byr9JqRzXgdVGi3H7NHWuuXv0iT4HDA7JcPx6VY6KXWAu2pv31BidQN8NSrSpw33HXdBHZOnfcLWpGjvhQarxbX911DXc4v3UUWCdvfLZhToBvUp7bbs5x0kT7NG9r17igTgqyWmJlSrJi4C6UlT6qVMMO7OaA01fKkkFRSD7Ne7oUI9zImnXltOZKXmJ8DUdHsjrrgos9A8TZba9JRS6ZeOiqzAesMRviWgL3iIl3Cusv6swVQObhcMLD7FQWO6dQiFgaH1YSZw7OhZfJG2g0iosIKf4YhaR8XzZB8ex8E0HJAYAAlpCAfVlyRkKhUiiZb8xwrjYakocvKRILkjLEWS78lCtHN5VwUEhcLjvZAssCsvStvh", 1));
			}
		}
		finally
		{
			// sourceData stays null if LockBits threw, so only a successful lock is undone.
			if (sourceData != null)
			{
				m_bitmap.UnlockBits(sourceData);
			}
		}
	}

	public ImageData CloneAsImageData()
	{
		RasterImage argb = null;
		ImageData result;
		try
		{
			// EnsureArgb returns either this instance or a new 32bpp ARGB copy. Only a copy is
			// disposed, never this instance, and the ImageData built from it remains usable
			// afterwards.
			argb = EnsureArgb();
			result = argb.ToImageData(false, false);
		}
		finally
		{
			if ((object)argb != (object)this && argb != null)
			{
				argb.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Maps a bitmap format to the format used to lock it. Formats the readers parse pass through
	/// unchanged. 16-bit RGB, 48-bit RGB and 16-bit grayscale become 24bpp RGB, and everything
	/// else, including 16bpp ARGB1555 and the 64-bit formats, becomes 32bpp ARGB.
	/// </summary>
	static PixelFormat GetSourcePixelFormat(PixelFormat sourceFormat)
	{
		switch (sourceFormat)
		{
			case PixelFormat.Format1bppIndexed:
			case PixelFormat.Format4bppIndexed:
			case PixelFormat.Format8bppIndexed:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppPArgb:
			case PixelFormat.Format32bppArgb:
				return sourceFormat;
			case PixelFormat.Format16bppRgb555:
			case PixelFormat.Format16bppRgb565:
			case PixelFormat.Format48bppRgb:
			case PixelFormat.Format16bppGrayScale:
				return PixelFormat.Format24bppRgb;
			default:
				return PixelFormat.Format32bppArgb;
		}
	}

	/// <summary>
	/// Sorts formats into indexed, grayscale or RGB. Any format not listed throws.
	/// </summary>
	static ColorModel GetColorModel(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
			case PixelFormat.Format1bppIndexed:
			case PixelFormat.Format4bppIndexed:
			case PixelFormat.Format8bppIndexed:
				return ColorModel.Indexed;

			case PixelFormat.Format16bppGrayScale:
				return ColorModel.GrayScale;

			case PixelFormat.Format16bppRgb555:
			case PixelFormat.Format16bppRgb565:
			case PixelFormat.Format16bppArgb1555:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format48bppRgb:
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return ColorModel.Rgb;
		}
		throw new InvalidOperationException(PdfNamedAction.Decode("abwnaIA4SRZlt2je3EYwHe3PFa1IA5M4MR0nVS7LB4qYGHTkdN9IJdSNFyvwdUQluoCzc9YLQsm04S76Y9v9FYpR1fxzFjvL8OgsgvxSEOP6EycCOJzWCw6TyAaTy3bSvcI5y3LUSwbpTf6GNcou69aR44CsYJZIAbv9xm8MJjiWyvurDvj2XENS8EAvpstYINDBJxHhTeIe1hHcea3S8iQqsLfRuowTK5oQ3ksiX3YofVm5LmIoLZF5DEppikjd40Q5qiWcWEhF6WubrQuAVAUnlUMjX7N9Leq8rWXOVF0u3VGKAbKb2ANwvJuHuPH09Ej7bBsccKSwygNSeFWgDOkXKOt3m0mCVT5GjqeewyVaeJKSw2GSxbs03m6MADHJNBafU9iWZUZAB4O9kHnSqnzcXJvTNs5abb6rACNWyuiWSiiBrIIDZCdn13K33NnN9ydySssz7doBaCyc2KAj6AlivaCdnDyXxFaeRsD2YTQ2gdF6SL1wyUOsao5LKl4tIqQIZH5iJHaq3YiR3owyDM8QQjtX7mo0OYNLjP2KxvuOG3jWPGily364yLkdTSOytSmmFD8Q3sCL16Jh3AUXhx4Ph0vp1sLVUx3w9m1RmXpTfuAbDolEXYZGrSRQCpcgK4vbQ0GIaSDOvnxV8X25rWtMc731KgYUS3UEAvepnxRS6Ldh7blwVRqSC6M57ORpF9HqBAJ9xHULT7P7vEuVDKUwrwaL6Wtwq            ISNaGanVfUYtFig7b90hiivEr2KVbZdMLwcVqWWQ9WVaMjwBPWkzolYoDXgN5eZjiAlFe7QMLrxOuARPLVHKzJdUjLlQXyVlzhZ7mpgbczyHcd9NHFSahVG92MNKwSYy6pBxeSGvSPSz8ZdhUTOaAnF7VgasUE5zWquCSuT08nOZbH8bJG5tJIMehRm8JEBN3gHPVmeDxgBNVRR8zEbZksFCCH0Ja2ROtjuAZS5uAT6IstGBOx5wP8T2vFEsLOk5nhgvzfYYNQsR9jYLDySK8J18YDLqgRyj1sVDFYlZdZjkO8szKDCGCBeKJqgXL4B44x8nLYzzMpjhLv9RmV0z9pJ63ItZebhfFeFjtFzVCr0eHIwNut4MLkdWdbfV51QboH36XNdoiWd2EfCudtAVAgRx9WI6lwTjZNIXQcJaUNLlDfx89FNQhyMOGkantrTJhsu4DWvHpdhfxOrsqiSbnkWaXgeaxYShlfPK7useY6uBX2Zh3hy3rKFMCG6RgFT25Fxl0giuaVJ8oW9Eep7vSlAiOX94yrsvu4hyfuYMGMeFlNDrffIW0KMOHwyStSaD8UzVUTt2DbTpexe6TcpCofMdOOnAql8PMY0ywyJq", 1));
	}

	static ImageData ReadRgbData(BitmapData data, bool flattenAlpha, ColorKeyRange colorKey)
	{
		// Only the four byte-aligned 24-bit and 32-bit layouts are read. A negative stride,
		// meaning bottom-up rows, is also rejected, because rows are walked from Scan0 by adding
		// the stride.
		PixelFormat format = data.PixelFormat;
		if (format != PixelFormat.Format24bppRgb && format != PixelFormat.Format32bppRgb
			&& format != PixelFormat.Format32bppPArgb && format != PixelFormat.Format32bppArgb)
		{
			throw new InvalidOperationException(PdfNamedAction.Decode("", 13));
		}
		if (data.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.Decode("", 13));
		}

		// The output is packed RGB, three bytes per pixel with no row padding. An alpha byte per
		// pixel is added only when the source has alpha or a color key is given.
		byte[] rgb = new byte[data.Width * data.Height * 3];
		bool hasAlphaChannel = (data.PixelFormat & PixelFormat.Alpha) != 0;
		bool needsAlpha = hasAlphaChannel || colorKey != null;
		byte[] alpha = new byte[needsAlpha ? data.Width * data.Height : 0];
		bool hasTransparency = false;
		int rgbIndex = 0;
		int alphaIndex = 0;
		byte[] row = new byte[data.Stride];
		long rowAddress = data.Scan0.ToInt64();
		// 32bpp RGB carries an unused fourth byte per pixel, which must be skipped to stay
		// aligned. 24bpp pixels are three bytes, and any row padding is dropped by stepping
		// rowAddress by the stride.
		bool hasPadding = data.PixelFormat == PixelFormat.Format32bppRgb;

		for (int y = 0; y < data.Height; y++)
		{
			// Each whole stride-wide row is copied into a reused managed buffer before it is
			// unpacked.
			Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
			int offset = 0;
			for (int x = 0; x < data.Width; x++)
			{
				// GDI+ stores pixels in memory as blue, green, red, then alpha, so the channels
				// are reordered into RGB order for the output.
				byte blue = row[offset++];
				byte green = row[offset++];
				byte red = row[offset++];
				rgb[rgbIndex + 2] = blue;
				rgb[rgbIndex + 1] = green;
				rgb[rgbIndex] = red;
				rgbIndex += 3;

				byte alphaValue = 255;
				if (hasAlphaChannel)
				{
					alphaValue = row[offset++];
				}
				else if (hasPadding)
				{
					offset++;
				}

				if (needsAlpha)
				{
					// A pixel whose color falls in the key range becomes fully transparent.
					// hasTransparency records whether any alpha value ended up below 255.
					if (colorKey != null && colorKey.Contains(red, green, blue))
					{
						alphaValue = 0;
					}
					if (alphaValue < 255)
					{
						hasTransparency = true;
					}
					alpha[alphaIndex++] = alphaValue;
				}
			}
			rowAddress += data.Stride;
		}

		// hadTransparency keeps the answer from before flattening, so the result still says the
		// source was transparent after the alpha plane is discarded.
		bool hadTransparency = hasTransparency;
		if (flattenAlpha && hasTransparency)
		{
			for (int i = 0; i < alpha.Length; i++)
			{
				// XOR with 255 on a byte equals 255 minus that byte, so weight is alpha / 255. For
				// example, alpha 51 gives 1 - 204/255 = 0.2, alpha 255 gives 1 and alpha 0 gives
				// 0. Each channel is then interpolated with 255 as the other end, using that
				// weight.
				float weight = 1f - (alpha[i] ^ 255) / 255f;
				int index = i * 3;
				rgb[index] = (byte)Color2.Interpolate(255, rgb[index], weight);
				rgb[index + 1] = (byte)Color2.Interpolate(255, rgb[index + 1], weight);
				rgb[index + 2] = (byte)Color2.Interpolate(255, rgb[index + 2], weight);
			}
			// After flattening, the alpha plane is replaced with an empty array and the result
			// reports no transparency.
			alpha = ArrayHelper.EmptyBytes;
			hasTransparency = false;
		}
		return new ImageData(rgb, alpha, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
	}

	static ImageData ReadIndexedData(BitmapData data, ColorPalette palette, ColorKeyRange colorKey)
	{
		int pixelSize;
		switch (data.PixelFormat)
		{
			case PixelFormat.Format1bppIndexed:
				pixelSize = 1;
				break;
			case PixelFormat.Format4bppIndexed:
				pixelSize = 4;
				break;
			case PixelFormat.Format8bppIndexed:
				pixelSize = 8;
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.Decode("", 6));
		}
		if (data.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.Decode("", 6));
		}

		// Rows are packed to whole bytes. Width 10 at 4 bits gives 40 / 8 = 5 bytes, and width 10
		// at 1 bit gives ceil(1.25) = 2 bytes.
		int rowBytes = (int)Math.Ceiling((float)data.Width * pixelSize / 8f);
		byte[] pixels = new byte[rowBytes * data.Height];
		// Per-pixel alpha is built only when a color key is given or some palette entry is not
		// fully opaque. Otherwise only the index bytes are copied and the alpha array stays empty.
		bool needsAlpha = colorKey != null ? true : HasTransparency(palette);
		byte[] alpha = new byte[needsAlpha ? data.Width * data.Height : 0];
		int alphaIndex = 0;
		bool hasTransparency = false;
		int rowStart = 0;
		long rowAddress = data.Scan0.ToInt64();

		for (int y = 0; y < data.Height; y++)
		{
			// Only the packed row width is copied from each stride-wide source row, so the output
			// rows sit back to back starting at rowStart.
			Marshal.Copy(new IntPtr(rowAddress), pixels, rowStart, rowBytes);
			if (needsAlpha)
			{
				for (int x = 0; x < data.Width; x++)
				{
					Color2 entry = GetPaletteEntry(pixels, pixelSize, palette, rowStart, x);
					byte alphaValue = (byte)entry.GetAlpha();
					if (colorKey != null && colorKey.Contains(entry))
					{
						alphaValue = 0;
					}
					alpha[alphaIndex++] = alphaValue;
					if (alphaValue < 255)
					{
						hasTransparency = true;
					}
				}
			}
			rowStart += rowBytes;
			rowAddress += data.Stride;
		}
		return new ImageData(pixels, alpha, hasTransparency, ColorModel.Indexed, pixelSize);
	}

	static bool HasTransparency(ColorPalette palette)
	{
		Color[] entries = palette.Entries;
		for (int i = 0; i < entries.Length; ++i)
		{
			Color color = entries[i];
			if (color.A != 255)
			{
				return true;
			}
		}
		return false;
	}

	static Color2 GetPaletteEntry(byte[] pixels, int pixelSize, ColorPalette palette, int rowStart, int x)
	{
		// Finds pixel x inside the packed row. At 4 bits, x = 3 gives byte index 1, shift 12 % 8 =
		// 4 and mask 15, so the value comes from bits 4 to 7 of that byte. That value then indexes
		// the palette.
		int index = (int)Math.Floor((float)x * pixelSize / 8);
		byte pixelGroup = pixels[rowStart + index];
		int shift = x * pixelSize % 8;
		int mask = (1 << pixelSize) - 1;
		int value = (pixelGroup & (mask << shift)) >> shift;
		return Color2.FromColor(palette.Entries[value]);
	}

	public static Image LoadImage(Stream stream)
	{
		return Image.FromStream(stream);
	}

	public static void WriteImage(Image image, Stream stream)
	{
		// Metafiles are re-recorded as metafiles, JPEG images stay JPEG at quality 80, and every
		// other format is written as PNG. Images that are not metafiles must be Bitmaps for the
		// casts to succeed.
		switch (GetFileFormat(image.RawFormat))
		{
			case FileFormat.Emf:
			case FileFormat.Wmf:
				SaveMetafile((Metafile)image, stream);
				return;
			case FileFormat.Jpeg:
				RasterImage jpegWrapper = new RasterImage((Bitmap)image);
				jpegWrapper.SaveJpeg(stream, 80);
				// Clearing the wrapper's field detaches the caller's image, which the wrapper
				// never disposes, so the caller keeps ownership of it.
				jpegWrapper.m_bitmap = null;
				return;
		}
		RasterImage wrapper = new RasterImage((Bitmap)image);
		wrapper.SavePng(stream);
		wrapper.m_bitmap = null;
	}

	static void SaveMetafile(Metafile image, Stream outStream)
	{
		// A 1×1 bitmap stamped with the source metafile's resolution provides the reference device
		// context that the new metafile is recorded against.
		using (RasterImage helper = new RasterImage(1, 1))
		{
			helper.GetBitmap().SetResolution(image.HorizontalResolution, image.VerticalResolution);
			using (Graphics g = ImageFormatHelper.CreateGraphics(helper.GetBitmap()))
			{
				IntPtr hdc = g.GetHdc();
				try
				{
					// The recording metafile is written to outStream as EMF+ dual. It is disposed
					// inside the try, so recording finishes before the reference context is
					// released in the finally.
					using (Metafile mf = new Metafile(outStream, hdc, EmfType.EmfPlusDual))
					{
						using (Graphics gfx = ImageFormatHelper.CreateGraphics(mf))
						{
							// The image is drawn unscaled at the source header's bounds, so the
							// copy keeps the original frame.
							Rectangle destRect = image.GetMetafileHeader().Bounds;
							gfx.DrawImageUnscaled(image, destRect);
						}
						outStream.Flush();
					}
				}
				finally
				{
					g.ReleaseHdc(hdc);
				}
			}
		}
	}

	static void WritePngWithDpi(Stream inStream, Stream outStream, double xDpi, double yDpi)
	{
		// inStream must hold a complete PNG. It is rewound and its 8-byte signature copied, then
		// each chunk is copied unchanged until the chunk whose signature matches the loop's final
		// decoded name has been written.
		inStream.Position = 0;
		BinaryValueReader r = new BinaryValueReader(inStream);
		BinaryOutput w = new BinaryOutput(outStream);

		byte[] head = r.ReadBytes(8);
		w.Write(head, 0, 8);
		bool dpiWritten = false;
		string sigstr;

		do
		{
			// a chunk consists of size(4), signature(4), data(size), checksum(4)
			uint size = r.ReadUnsignedInt();
			byte[] signature = r.ReadBytes(4);
			byte[] data = r.ReadBytes((int)size);
			uint chksum = r.ReadUnsignedInt();

			sigstr = Encoding.ASCII.GetString(signature);

			// Seeing the chunk that matches this name marks the resolution as already present, so
			// no resolution chunk is inserted later.
			if (sigstr == PdfNamedAction.Decode("", 15))
			{
				dpiWritten = true;
			}
			// Before the chunk that matches this name, and only if no resolution chunk has been
			// seen, a chunk with 9 data bytes is written. It holds horizontal and vertical pixels
			// per meter as 32-bit values and a unit byte of 1, followed by four trailing bytes.
			if (sigstr == PdfNamedAction.Decode("3yrBb2BeXbIWtfzHbVsRccGbL6tvhutSSggF7s4QchRpvpS3p26BCWEuQfoJMZZqby", 15) && !dpiWritten)
			{
				w.Write(9u);
				w.Write(new byte[] { 0x70, 0x48, 0x59, 0x73 }, 0, 4);
				// For example, 72 dpi gives 72 / 0.0254 ≈ 2834.6, which is stored as 2835.
				w.Write(Convert.ToUInt32(Math.Round(xDpi / MetersPerInch)));
				w.Write(Convert.ToUInt32(Math.Round(yDpi / MetersPerInch)));
				w.Write((byte)0x01);
				w.Write(0u);
				dpiWritten = true;
			}

			w.Write(size);
			w.Write(signature, 0, 4);
			w.Write(data, 0, (int)size);
			w.Write(chksum);
		} while (!(sigstr == PdfNamedAction.Decode("0MW2S0pWRWrs6fiYMrg7yzfxBT4Ud", 15)));

		w.Flush();
	}

	void ConvertTo24Bit()
	{
		// Redraws into a 24bpp RGB bitmap of the same size and reported resolution, then takes
		// over that bitmap. The helper's field is cleared so only this instance owns it, and any
		// alpha is dropped.
		RasterImage bitmap24 = new RasterImage(Width, Height, DpiX, DpiY, PixelFormat.Format24bppRgb);
		Rectangle bounds = GetBounds();
		DrawScaled(bounds, bitmap24, bounds);
		m_bitmap.Dispose();
		m_bitmap = bitmap24.m_bitmap;
		bitmap24.m_bitmap = null;
	}

	/// <summary>
	/// Returns this instance when the bitmap is already 32bpp ARGB. Otherwise it returns a new
	/// instance that the caller owns and must dispose.
	/// </summary>
	RasterImage EnsureArgb()
	{
		if (m_bitmap.PixelFormat == PixelFormat.Format32bppArgb)
		{
			return this;
		}
		RasterImage argb = new RasterImage(Width, Height, DpiX, DpiY, PixelFormat.Format32bppArgb);
		Rectangle bounds = GetBounds();
		DrawScaled(bounds, argb, bounds);
		return argb;
	}

	/// <summary>
	/// Replaces the image with a mask of the same size. Pixels whose color is in the key range
	/// become fully transparent and all others become opaque black, so the original colors are
	/// lost.
	/// </summary>
	public void ApplyMask(ColorKeyRange colorKey)
	{
		Color transparent = Color.FromArgb(0, 0, 0, 0);
		Color opaque = Color.Black;
		RasterImage mask = new RasterImage(Width, Height, DpiX, DpiY, PixelFormat.Format32bppArgb);
		for (int x = 0; x < m_bitmap.Width; x++)
		{
			for (int y = 0; y < m_bitmap.Height; y++)
			{
				Color2 color = Color2.FromColor(m_bitmap.GetPixel(x, y));
				mask.m_bitmap.SetPixel(x, y, colorKey.Contains(color) ? transparent : opaque);
			}
		}
		m_bitmap.Dispose();
		m_bitmap = mask.m_bitmap;
		mask.m_bitmap = null;
	}

	public void ApplyEffect(Layer layer)
	{
		// ApplyLayer disposes the current bitmap and returns a redrawn bitmap in the default 32bpp
		// ARGB format.
		m_bitmap = ApplyLayer(m_bitmap, layer);
	}

	public bool IsCmyk()
	{
		// Reports CMYK when the image flags mark a CMYK or YCCK color space, or when the pixel
		// format equals CmykPixelFormat.
		ImageFlags flags = (ImageFlags)m_bitmap.Flags;
		if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
		{
			return true;
		}
		if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
		{
			return true;
		}
		return m_bitmap.PixelFormat == (PixelFormat)CmykPixelFormat;
	}

	static ColorMap[] CreateColorMap(NodePair[] entries)
	{
		ColorMap[] result = new ColorMap[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			ColorMap map = new ColorMap();
			// Each entry remaps its Second color to its First color, so the order of the pair
			// decides which color is replaced.
			map.OldColor = entries[i].Second.ToColor();
			map.NewColor = entries[i].First.ToColor();
			result[i] = map;
		}
		return result;
	}

	static void SetColorKey(ImageAttributes to, ColorKeyRange colorKey)
	{
		to.SetColorKey(colorKey.GetLowColor().ToColor(), colorKey.GetHighColor().ToColor());
	}

	static ColorMatrix CreateColorMatrix(ColorMatrixData matrix)
	{
		ColorMatrix retVal = new ColorMatrix();
		// Copies all 25 cells of the 5×5 matrix.
		for (int row = 0; row < 5; ++row)
		{
			for (int col = 0; col < 5; ++col)
			{
				retVal[row, col] = matrix[row, col];
			}
		}
		return retVal;
	}

	public void ApplyTransform(ColorModeOptions transform)
	{
		// Images that ImageFormatDetector reports as too large are left unchanged.
		if (ImageFormatDetector.IsImageTooLarge(m_bitmap.Width, m_bitmap.Height))
		{
			return;
		}
		// The order matters because black-and-white mode thresholds the grayscale result.
		// Brightness and contrast are applied first here so they change which pixels cross the
		// threshold, whereas other modes adjust tone after the color change.
		if (transform.ColorMode == ImageColorModeCore.BlackAndWhite)
		{
			Bitmap adjusted = ApplyBrightnessContrast(m_bitmap, transform.Lightness, transform.Contrast);
			m_bitmap = ApplyColorMode(adjusted, transform.ColorMode);
		}
		else
		{
			Bitmap colored = ApplyColorMode(m_bitmap, transform.ColorMode);
			m_bitmap = ApplyBrightnessContrast(colored, transform.Lightness, transform.Contrast);
		}
	}

	static Bitmap ApplyColorMode(Bitmap bitmap, ImageColorModeCore colorMode)
	{
		switch (colorMode)
		{
			case ImageColorModeCore.None:
				return bitmap;
			case ImageColorModeCore.Grayscale:
				Layer grayscale = new Layer();
				grayscale.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
				return ApplyLayer(bitmap, grayscale);
			case ImageColorModeCore.BlackAndWhite:
				Layer blackAndWhite = new Layer();
				blackAndWhite.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
				// This opacity becomes the value passed to ImageAttributes.SetThreshold when the
				// layer reports its opacity as valid, so the grayscale result is split into black
				// and white.
				blackAndWhite.Opacity = 0.5f;
				return ApplyLayer(bitmap, blackAndWhite);
		}
		throw new InvalidOperationException(PdfNamedAction.Decode("", 16));
	}

	static Bitmap ApplyBrightnessContrast(Bitmap bitmap, float brightness, float contrast)
	{
		// When the ColorModeOptions checks report neutral contrast and brightness, the input is
		// returned as it is and nothing is disposed.
		if (ColorModeOptions.IsNearMidpoint(contrast) && ColorModeOptions.IsNearHalf(brightness))
		{
			return bitmap;
		}
		Layer layer = new Layer();
		layer.MergeTarget(ColorMatrixFactory.CreateToneMatrix(brightness, contrast));
		return ApplyLayer(bitmap, layer);
	}

	/// <summary>
	/// Draws the input through the attributes into a new default-format bitmap with the same size
	/// and resolution, then disposes the input. Callers must therefore replace every reference to
	/// the input with the result.
	/// </summary>
	static Bitmap ApplyLayer(Bitmap outBitmap, Layer layer)
	{
		ImageAttributes attributes = CreateImageAttributes(layer);
		Bitmap bitmap = new Bitmap(outBitmap.Width, outBitmap.Height);
		bitmap.SetResolution(outBitmap.HorizontalResolution, outBitmap.VerticalResolution);
		using (Graphics g = ImageFormatHelper.CreateGraphics(bitmap))
		{
			g.DrawImage(outBitmap,
				new Rectangle(0, 0, outBitmap.Width, outBitmap.Height),
				0, 0, outBitmap.Width, outBitmap.Height, GraphicsUnit.Pixel, attributes);
		}
		outBitmap.Dispose();
		return bitmap;
	}

	static ImageAttributes CreateImageAttributes(Layer layer)
	{
		ImageAttributes attributes = new ImageAttributes();
		// Each attribute is set only when the layer carries it: opacity as a threshold, color
		// pairs as a remap table, a non-identity matrix, and a handler's low and high colors as a
		// color key range.
		if (layer.IsOpacityValid)
		{
			attributes.SetThreshold(layer.Opacity);
		}
		if (layer.Elements.Length > 0)
		{
			attributes.SetRemapTable(CreateColorMap(layer.Elements));
		}
		if (!layer.Target.IsIdentity())
		{
			attributes.SetColorMatrix(CreateColorMatrix(layer.Target));
		}
		if (layer.Handler != null)
		{
			SetColorKey(attributes, layer.Handler);
		}
		return attributes;
	}

	static FileFormat GetFileFormat(ImageFormat imageFormat)
	{
		// ImageFormat equality compares format GUIDs. Raw formats not listed here, such as an
		// in-memory bitmap, map to Unknown.
		if (imageFormat.Equals(ImageFormat.Jpeg))
		{
			return FileFormat.Jpeg;
		}
		if (imageFormat.Equals(ImageFormat.Png))
		{
			return FileFormat.Png;
		}
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			return FileFormat.Emf;
		}
		if (imageFormat.Equals(ImageFormat.Wmf))
		{
			return FileFormat.Wmf;
		}
		if (imageFormat.Equals(ImageFormat.Bmp))
		{
			return FileFormat.Bmp;
		}
		if (imageFormat.Equals(ImageFormat.Gif))
		{
			return FileFormat.Gif;
		}
		if (imageFormat.Equals(ImageFormat.Tiff))
		{
			return FileFormat.Tiff;
		}
		return FileFormat.Unknown;
	}
}
