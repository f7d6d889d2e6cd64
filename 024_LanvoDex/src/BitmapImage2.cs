/*
 * Wraps one GDI+ Bitmap that the instance owns, and routes loading, resampling, saving and pixel
 * extraction through it. Every constructor ends in SetBitmap, which turns CMYK or YCCK images into
 * 24bpp RGB and records the file format. The ignoreResolution flag is set while decoding. It makes
 * the DPI accessors report 96, and it makes each SaveAs method first rebuild the bitmap at 96 DPI.
 * Pixel extraction locks the bitmap in a supported format and repacks its rows into tight RGB,
 * alpha or palette-index arrays. The color-mode and attribute methods replace the bitmap with a
 * redrawn copy and dispose the old one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Images;
using ImageColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;

[SecuritySafeCritical]
internal class BitmapImage2 : IDisposable
{
	/// <summary>
	/// Divisor that turns dots per inch into the pixels-per-meter values that WritePngWithDpi
	/// writes.
	/// </summary>
	private const double MetersPerInch = 0.0254;

	private const int PaletteHasAlpha = 1;

	private const int PaletteGrayScale = 2;

	private const int PaletteHalftone = 4;

	private const int Cmyk32PixelFormat = 8207;

	/// <summary>
	/// Owned image. It becomes null after ReleaseBitmap or Dispose, and also when a temporary
	/// wrapper hands its bitmap to another instance.
	/// </summary>
	private Bitmap bitmap;

	/// <summary>
	/// Taken from the bitmap's RawFormat in SetBitmap. Bitmaps created in memory have a RawFormat
	/// that GetFileFormat maps to Unknown.
	/// </summary>
	private FileFormat format;

	/// <summary>
	/// While set, the DPI accessors return 96, and the next save rewrites the bitmap at 96 DPI and
	/// then clears the flag.
	/// </summary>
	private bool ignoreResolution;

	public BitmapImage2(int width, int height)
		: this(width, height, 96f, 96f)
	{
	}

	public BitmapImage2(int width, int height, float dpiX, float dpiY)
		: this(width, height, dpiX, dpiY, PixelFormat.Format32bppArgb)
	{
	}

	/// <summary>
	/// Indexed formats are replaced by 32bpp ARGB because GDI+ cannot create a Graphics on an
	/// indexed bitmap, and CropToRegion, Resample and the conversions all draw into bitmaps made
	/// here. Formats that GetColorModel does not list make it throw InvalidOperationException.
	/// </summary>
	public BitmapImage2(int width, int height, float dpiX, float dpiY, PixelFormat pixelFormat)
	{
		if (GetColorModel(pixelFormat) == ImageColorModel.Indexed)
		{
			pixelFormat = PixelFormat.Format32bppArgb;
		}
		Bitmap image = new Bitmap(width, height, pixelFormat);
		image.SetResolution(dpiX, dpiY);
		SetBitmap(image);
	}

	/// <summary>
	/// Builds a bitmap from raw pixel bytes. On any failure the partly built bitmap is disposed and
	/// the exception is rethrown.
	/// </summary>
	public BitmapImage2(int width, int height, int stride, PixelFormat pixelFormat, byte[] pixels, ColorValue2[] palette)
	{
		Bitmap image = new Bitmap(width, height, pixelFormat);
		try
		{
			if (palette != null)
			{
				// GDI+ hands out Palette as a copy, so the entries are edited on that copy and
				// then assigned back. Only the shorter of the two lengths is copied: a 4-entry
				// palette put into a 256-entry 8bpp palette fills entries 0 to 3 and leaves the
				// rest as they were.
				System.Drawing.Imaging.ColorPalette bitmapPalette = image.Palette;
				for (int i = 0; i < palette.Length && i < bitmapPalette.Entries.Length; i++)
				{
					bitmapPalette.Entries[i] = palette[i].aaog();
				}
				// Non-indexed formats have an empty palette, so nothing is assigned back for them.
				if (bitmapPalette.Entries.Length > 0)
				{
					image.Palette = bitmapPalette;
				}
			}
			Rectangle rectangle = new Rectangle(0, 0, width, height);
			System.Drawing.Imaging.BitmapData bitmapData = image.LockBits(rectangle, ImageLockMode.WriteOnly, pixelFormat);
			try
			{
				// The whole array is copied as one block starting at Scan0. Its rows must
				// therefore already use the locked buffer's stride, and it must be no longer than
				// stride times height.
				Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
			}
			finally
			{
				image.UnlockBits(bitmapData);
			}
			SetBitmap(image);
		}
		catch
		{
			image.Dispose();
			throw;
		}
	}

	public BitmapImage2(byte[] data)
	{
		// Decoding is tried directly first. On ArgumentException the data is converted by
		// BitmapFactory.iqq, but only when BitmapFactory.irl accepts it; otherwise the original
		// exception propagates.
		try
		{
			SetBitmap(new Bitmap(new MemoryStream(data)));
		}
		catch (ArgumentException)
		{
			if (!BitmapFactory.irl(data))
			{
				throw;
			}
			BinaryReader reader = new BinaryReader(new MemoryStream(data));
			data = BitmapFactory.iqq(reader, data.Length);
			SetBitmap(new Bitmap(new MemoryStream(data)));
		}
		// Runs after the catch block, so when a conversion happened it inspects the converted
		// bytes rather than the input.
		ignoreResolution = BitmapFactory.iqu(data).isf();
	}

	/// <summary>
	/// Accepts only sources whose rcq() reports a texture brush. Anything else throws
	/// ArgumentException before a brush is created.
	/// </summary>
	public BitmapImage2(ImageSource2 source)
	{
		int messageIndex = 1;
		if (source.rcq() != PsBrushType.Texture)
		{
			throw new ArgumentException(PdfNamedAction.b("", messageIndex));
		}
		TextureBrush textureBrush = (TextureBrush)BrushFactory.CreateBrush((BrushBase2)source);
		try
		{
			// ignoreResolution is set when either BitmapFactory check on the source's rdb() data
			// passes.
			SetBitmap((Bitmap)textureBrush.Image);
			ignoreResolution = BitmapFactory.iqu(source.rdb()).isf() || BitmapFactory.iqp(source.rdb());
		}
		finally
		{
			if (textureBrush != null)
			{
				((IDisposable)textureBrush).Dispose();
			}
		}
	}

	/// <summary>
	/// Used by SaveImage to wrap a caller's bitmap briefly. It leaves ignoreResolution false, so
	/// NormalizeResolution will not replace that bitmap.
	/// </summary>
	private BitmapImage2(Bitmap image)
	{
		SetBitmap(image);
	}

	/// <summary>
	/// Every constructor ends here. The format is read after any CMYK conversion, so it comes from
	/// whichever bitmap the field holds at that point.
	/// </summary>
	private void SetBitmap(Bitmap image)
	{
		bitmap = image;
		if (IsCmyk())
		{
			ConvertTo24bpp();
		}
		format = GetFileFormat(bitmap.RawFormat);
	}

	/// <summary>
	/// A second call has no further effect because ReleaseBitmap checks for null. After disposal,
	/// every member that touches the bitmap throws NullReferenceException.
	/// </summary>
	public void Dispose()
	{
		ReleaseBitmap();
		GC.SuppressFinalize(this);
	}

	public void ReleaseBitmap()
	{
		if (bitmap != null)
		{
			bitmap.Dispose();
			bitmap = null;
		}
	}

	public int Width()
	{
		return bitmap.Width;
	}

	public int Height()
	{
		return bitmap.Height;
	}

	/// <summary>
	/// Returns 96 instead of the stored value while ignoreResolution is set, so callers see the
	/// same DPI that NormalizeResolution will write at save time.
	/// </summary>
	public float HorizontalDpi()
	{
		if (ignoreResolution)
		{
			return 96f;
		}
		return bitmap.HorizontalResolution;
	}

	public float VerticalDpi()
	{
		if (ignoreResolution)
		{
			return 96f;
		}
		return bitmap.VerticalResolution;
	}

	public FileFormat Format()
	{
		return format;
	}

	/// <summary>
	/// Reports the model of the format the bitmap would be locked in for extraction. For example,
	/// 48bpp RGB maps to 24bpp RGB and so to Rgb.
	/// </summary>
	public ImageColorModel ColorModel()
	{
		return GetColorModel(ToSupportedPixelFormat(bitmap.PixelFormat));
	}

	/// <summary>
	/// Returns the owned bitmap itself, not a copy; disposing it leaves this instance without a
	/// usable image.
	/// </summary>
	public Bitmap ToBitmap()
	{
		return bitmap;
	}

	/// <summary>
	/// GDI+ SetPixel throws for indexed formats, which can reach this class through the byte-array
	/// and pixel-data constructors.
	/// </summary>
	public void SetPixelColor(int x, int y, ColorValue2 color)
	{
		bitmap.SetPixel(x, y, color.aaog());
	}

	public int GetPixelArgb(int x, int y)
	{
		return bitmap.GetPixel(x, y).ToArgb();
	}

	/// <summary>
	/// Scales sourceRegion to fill targetRegion using high-quality bicubic interpolation. The
	/// target must not be indexed, because Graphics.FromImage rejects indexed bitmaps.
	/// </summary>
	public void DrawRegionTo(Rectangle sourceRegion, BitmapImage2 target, Rectangle targetRegion)
	{
		Graphics graphics = Graphics.FromImage(target.bitmap);
		try
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(bitmap, targetRegion, sourceRegion, GraphicsUnit.Pixel);
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
	}

	public BitmapImage2 CropToRegion(Rectangle region)
	{
		// The new image takes this one's reported DPI and pixel format (the constructor turns
		// indexed into ARGB) and is exactly the region's size, so the region is drawn at 1:1.
		BitmapImage2 result = new BitmapImage2(region.Width, region.Height, HorizontalDpi(), VerticalDpi(), bitmap.PixelFormat);
		DrawRegionTo(region, result, result.Bounds());
		return result;
	}

	public BitmapImage2 Resample(int width, int height, float dpiX, float dpiY)
	{
		// Scales the whole image into a bitmap of the given size. For example, 200×100 resampled
		// to 100×50 halves each axis with bicubic filtering.
		BitmapImage2 result = new BitmapImage2(width, height, dpiX, dpiY, bitmap.PixelFormat);
		DrawRegionTo(Bounds(), result, result.Bounds());
		return result;
	}

	public Rectangle Bounds()
	{
		return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
	}

	public void SaveToFile(string path, FileFormat fileFormat)
	{
		// The file is created or truncated before encoding, so an unsupported format still leaves
		// an empty file behind.
		Stream stream = File.Create(path);
		try
		{
			SaveToStream(stream, fileFormat);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	public void SaveToStream(Stream stream, FileFormat fileFormat)
	{
		// Jpeg is saved at quality 80 and Tiff with LZW compression. Gif, Emf, Wmf and Unknown
		// fall to the default case and throw InvalidOperationException.
		switch (fileFormat)
		{
		case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
			SaveAsJpeg(stream, 80);
			break;
		case LanvoDex.General.Paper.Base.FileFormat.Png:
			SaveAsPng(stream);
			break;
		case LanvoDex.General.Paper.Base.FileFormat.Bmp:
			SaveAsBmp(stream);
			break;
		case LanvoDex.General.Paper.Base.FileFormat.Tiff:
			SaveAsTiff(stream, TiffCompressionCore.Lzw);
			break;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 0));
		}
	}

	public void SaveAsJpeg(Stream stream, int quality)
	{
		// Each SaveAs method normalizes resolution first, and this can replace the bitmap field.
		NormalizeResolution();
		SaveJpeg(bitmap, stream, quality);
	}

	public void SaveAsPng(Stream stream)
	{
		NormalizeResolution();
		// When EnvironmentHelper.apvd() returns zero, the encoder writes straight to the stream.
		// Otherwise the output is buffered in memory and copied chunk by chunk through
		// WritePngWithDpi with the current DPI.
		if ((int)EnvironmentHelper.apvd() == 0)
		{
			SavePng(bitmap, stream);
			return;
		}
		MemoryStream memoryStream = new MemoryStream();
		SavePng(bitmap, memoryStream);
		WritePngWithDpi(memoryStream, stream, (double)HorizontalDpi(), (double)VerticalDpi());
	}

	public void SaveAsBmp(Stream stream)
	{
		NormalizeResolution();
		SaveBmp(bitmap, stream);
	}

	public void SaveAsTiff(Stream stream, TiffCompressionCore compression)
	{
		NormalizeResolution();
		TiffWriter writer = new TiffWriter();
		try
		{
			// The writer receives the bitmap, the stream, the compression and a false flag, and it
			// is disposed even if writing fails.
			writer.__n5feceb66ffc86f38d952786c(bitmap, stream, compression, false);
		}
		finally
		{
			if (writer != null)
			{
				((IDisposable)writer).Dispose();
			}
		}
	}

	private static void SaveJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo imageCodecInfo = CodecLocator.apwk(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters(1);
		// Quality is passed as a long because the GDI+ Quality encoder parameter takes that type.
		encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
		try
		{
			image.Save(stream, imageCodecInfo, encoderParameters);
		}
		catch (ExternalException)
		{
			// When GDI+ fails to encode the bitmap directly, the stream is rewound and a fresh
			// Bitmap copy is encoded instead. This assumes a seekable stream whose image starts at
			// position 0.
			stream.Position = 0L;
			Bitmap copy = new Bitmap(image);
			try
			{
				copy.Save(stream, imageCodecInfo, encoderParameters);
			}
			finally
			{
				if (copy != null)
				{
					((IDisposable)copy).Dispose();
				}
			}
		}
	}

	private static void SavePng(Image image, Stream stream)
	{
		// Passing null parameters makes the codec use its defaults.
		image.Save(stream, CodecLocator.apwk(ImageFormat.Png), null);
	}

	private static void SaveBmp(Image image, Stream stream)
	{
		image.Save(stream, CodecLocator.apwk(ImageFormat.Bmp), null);
	}

	/// <summary>
	/// Writes the 96 DPI that the accessors report into a copy of the bitmap, disposes the old
	/// bitmap and clears the flag, so it acts at most once per flagged image.
	/// </summary>
	private void NormalizeResolution()
	{
		if (!ignoreResolution)
		{
			return;
		}
		Bitmap copy = new Bitmap(bitmap);
		copy.SetResolution(96f, 96f);
		bitmap.Dispose();
		bitmap = copy;
		ignoreResolution = false;
	}

	/// <summary>
	/// Rewrites 16-bit BMP data by drawing a flipped copy of the image over a clone of it. When
	/// EnvironmentHelper.apvd() returns zero, or the data is not a 16-bit BMP, the input array is
	/// returned unchanged.
	/// </summary>
	public static byte[] NormalizeOrientation(byte[] data)
	{
		if ((int)EnvironmentHelper.apvd() == 0)
		{
			return data;
		}
		// BMP data starts with the two signature bytes checked here, so the input must be at least
		// two bytes long.
		bool isBmp = data[0] == 66 && data[1] == 77;
		if (!isBmp)
		{
			return data;
		}
		// Reads the pixel-data offset at byte 10 and the info-header size at byte 14. A 12-byte
		// core header keeps bits per pixel at byte 24; other headers keep it at byte 28.
		uint pixelOffset = BitConverter.ToUInt16(data, 10);
		uint headerSize = BitConverter.ToUInt32(data, 14);
		bool isCoreHeader = headerSize == 12;
		uint bitsPerPixel = BitConverter.ToUInt16(data, isCoreHeader ? 24 : 28);
		if (bitsPerPixel != 16)
		{
			return data;
		}
		Image source = Image.FromStream(new MemoryStream(data));
		try
		{
			Image image = (Image)source.Clone();
			try
			{
				Graphics graphics = GraphicsFactory2.amqa(image);
				try
				{
					// Rotate180FlipX flips the source vertically. The source is then drawn onto
					// the clone at an offset chosen by the pixel-data offset; any other offset
					// draws nothing and only re-encodes the clone.
					source.RotateFlip(RotateFlipType.Rotate180FlipX);
					if (pixelOffset == 54)
					{
						graphics.DrawImage(source, new Point(-(source.Width - 6), -1));
						graphics.DrawImage(source, new Point(6, 0));
					}
					else if (pixelOffset == 70)
					{
						graphics.DrawImage(source, new Point(source.Width - 8, 1));
						graphics.DrawImage(source, new Point(-8, 0));
					}
					else if (pixelOffset == 66)
					{
						graphics.DrawImage(source, Point.Empty);
					}
					// The result is re-encoded as BMP even when nothing was drawn onto the clone.
					MemoryStream memoryStream = new MemoryStream();
					SaveBmp(image, memoryStream);
					return memoryStream.ToArray();
				}
				finally
				{
					if (graphics != null)
					{
						((IDisposable)graphics).Dispose();
					}
				}
			}
			finally
			{
				if (image != null)
				{
					((IDisposable)image).Dispose();
				}
			}
		}
		finally
		{
			if (source != null)
			{
				((IDisposable)source).Dispose();
			}
		}
	}

	public ColorValue2[] GetPalette()
	{
		// A bitmap whose palette has no entries yields an empty array.
		Color[] entries = bitmap.Palette.Entries;
		ColorValue2[] array = new ColorValue2[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			array[i] = ColorValue2.aaof(entries[i]);
		}
		return array;
	}

	public RawImageData ToRawImage(bool monochrome, bool compositeOnWhite)
	{
		// Same as ExtractPixelDataWithMask with no mask.
		return ExtractPixelDataWithMask(monochrome, compositeOnWhite, null);
	}

	public RawImageData ExtractPixelDataWithMask(bool monochrome, bool compositeOnWhite, PixelMask mask)
	{
		int messageIndex = 7;
		// Monochrome output skips locking and returns BitmapEncoder2's bytes as 1-bit grayscale.
		// Otherwise the bitmap is locked read-only in the supported format, which lets GDI+
		// convert on the fly, and the finally block unlocks it however the method exits.
		if (monochrome)
		{
			BitmapEncoder2 encoder = new BitmapEncoder2();
			byte[] encoded = encoder.aczy(bitmap);
			return new RawImageData(encoded, null, false, ImageColorModel.GrayScale, 1);
		}
		System.Drawing.Imaging.BitmapData bitmapData = null;
		try
		{
			PixelFormat pixelFormat = ToSupportedPixelFormat(bitmap.PixelFormat);
			bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, pixelFormat);
			ImageColorModel colorModel = GetColorModel(pixelFormat);
			switch (colorModel)
			{
			case ImageColorModel.Rgb:
				return ExtractRgbData(bitmapData, compositeOnWhite, mask);
			case ImageColorModel.Indexed:
				return ExtractIndexedData(bitmapData, bitmap.Palette, mask);
			case ImageColorModel.GrayScale:
				throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
			}
		}
		finally
		{
			if (bitmapData != null)
			{
				bitmap.UnlockBits(bitmapData);
			}
		}
	}

	public RawImageData ExtractPixelDataCopy()
	{
		BitmapImage2 image = null;
		try
		{
			// Works from a 32bpp ARGB version so that the RGB path with its alpha handling
			// applies. A converted copy is disposed afterwards, but this instance never is.
			image = ToArgbImage();
			return image.ToRawImage(false, false);
		}
		finally
		{
			if (image != this && image != null)
			{
				image.Dispose();
			}
		}
	}

	/// <summary>
	/// Maps each format to one the extraction code can read. 16bpp RGB, 16bpp grayscale and 48bpp
	/// RGB become 24bpp RGB; the listed 24bpp, 32bpp and indexed formats pass through unchanged;
	/// everything else, such as 64bpp ARGB or 16bpp ARGB1555, becomes 32bpp ARGB.
	/// </summary>
	private static PixelFormat ToSupportedPixelFormat(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format16bppGrayScale:
		case PixelFormat.Format48bppRgb:
			return PixelFormat.Format24bppRgb;
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format32bppArgb:
			return pixelFormat;
		default:
			return PixelFormat.Format32bppArgb;
		}
	}

	/// <summary>
	/// Formats not listed here, such as Cmyk32PixelFormat, throw InvalidOperationException.
	/// </summary>
	private static ImageColorModel GetColorModel(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format16bppArgb1555:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format48bppRgb:
		case PixelFormat.Format64bppPArgb:
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format64bppArgb:
			return ImageColorModel.Rgb;
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
			return ImageColorModel.Indexed;
		case PixelFormat.Format16bppGrayScale:
			return ImageColorModel.GrayScale;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 16));
		}
	}

	/// <summary>
	/// Repacks locked 24bpp or 32bpp rows into a tight R,G,B array and, when needed, an alpha array
	/// with one byte per pixel. Buffers stored bottom-up (negative stride) are rejected.
	/// </summary>
	private static RawImageData ExtractRgbData(System.Drawing.Imaging.BitmapData bitmapData, bool compositeOnWhite, PixelMask mask)
	{
		int messageIndex = 1;
		PixelFormat pixelFormat = bitmapData.PixelFormat;
		if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppRgb && pixelFormat != PixelFormat.Format32bppPArgb && pixelFormat != PixelFormat.Format32bppArgb)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
		}
		if (bitmapData.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
		}
		byte[] rgb = new byte[bitmapData.Width * bitmapData.Height * 3];
		bool hasAlphaChannel = (bitmapData.PixelFormat & PixelFormat.Alpha) != 0;
		// The alpha array is allocated only when the format carries alpha or a mask can clear
		// pixels. Otherwise it stays empty and no transparency is reported.
		bool needsAlpha = hasAlphaChannel || mask != null;
		byte[] alpha = new byte[needsAlpha ? bitmapData.Width * bitmapData.Height : 0];
		bool hasTransparency = false;
		int rgbIndex = 0;
		int alphaIndex = 0;
		// Each row is copied whole into a managed buffer and then read left to right. rowAddress
		// advances by the stride, so row padding is never read as pixels.
		byte[] row = new byte[bitmapData.Stride];
		long rowAddress = bitmapData.Scan0.ToInt64();
		bool skipPadding = bitmapData.PixelFormat == PixelFormat.Format32bppRgb;
		for (int y = 0; y < bitmapData.Height; y++)
		{
			Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
			int offset = 0;
			for (int x = 0; x < bitmapData.Width; x++)
			{
				// GDI+ stores pixels in memory as B,G,R(,A), and they are written out in R,G,B
				// order. For example, bytes 10, 20, 30 become red 30, green 20, blue 10.
				byte blue = row[offset++];
				byte green = row[offset++];
				byte red = row[offset++];
				rgb[rgbIndex + 2] = blue;
				rgb[rgbIndex + 1] = green;
				rgb[rgbIndex] = red;
				rgbIndex += 3;
				byte alphaValue = byte.MaxValue;
				if (hasAlphaChannel)
				{
					// 32bppRgb has a fourth, unused byte that must be skipped to stay aligned; a
					// 24bpp pixel takes exactly three bytes.
					alphaValue = row[offset++];
				}
				else if (skipPadding)
				{
					offset++;
				}
				if (needsAlpha)
				{
					// A mask match makes the pixel fully transparent, whatever its own alpha was.
					if (mask != null && mask.ohb(red, green, blue))
					{
						alphaValue = 0;
					}
					if (alphaValue < byte.MaxValue)
					{
						hasTransparency = true;
					}
					alpha[alphaIndex++] = alphaValue;
				}
			}
			rowAddress += bitmapData.Stride;
		}
		// hadTransparency keeps the answer from before compositing, because compositing clears
		// hasTransparency.
		bool hadTransparency = hasTransparency;
		if (compositeOnWhite && hasTransparency)
		{
			for (int i = 0; i < alpha.Length; i++)
			{
				// For a byte, alpha XOR 255 equals 255 minus alpha, so opacity equals alpha/255.
				// For example, alpha 128 gives 1 − 127/255 ≈ 0.502. ColorValue2.aaof then combines
				// each channel with white (255) at that opacity.
				float opacity = 1f - (float)(alpha[i] ^ byte.MaxValue) / 255f;
				int index = i * 3;
				rgb[index] = (byte)ColorValue2.aaof(byte.MaxValue, rgb[index], opacity);
				rgb[index + 1] = (byte)ColorValue2.aaof(byte.MaxValue, rgb[index + 1], opacity);
				rgb[index + 2] = (byte)ColorValue2.aaof(byte.MaxValue, rgb[index + 2], opacity);
			}
			// No alpha is left to return after compositing, so an empty array replaces it.
			alpha = EmptyArrays.aiza;
			hasTransparency = false;
		}
		return new RawImageData(rgb, alpha, hasTransparency, hadTransparency, ImageColorModel.Rgb, 8);
	}

	/// <summary>
	/// Copies packed palette indices for 1, 4 or 8bpp and drops row padding so the rows are
	/// contiguous. Other indexed formats and bottom-up buffers throw.
	/// </summary>
	private static RawImageData ExtractIndexedData(System.Drawing.Imaging.BitmapData bitmapData, System.Drawing.Imaging.ColorPalette palette, PixelMask mask)
	{
		int messageIndex = 14;
		int bitsPerPixel;
		if (bitmapData.PixelFormat == PixelFormat.Format1bppIndexed)
		{
			bitsPerPixel = 1;
		}
		else if (bitmapData.PixelFormat == PixelFormat.Format4bppIndexed)
		{
			bitsPerPixel = 4;
		}
		else if (bitmapData.PixelFormat == PixelFormat.Format8bppIndexed)
		{
			bitsPerPixel = 8;
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
		}
		if (bitmapData.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageIndex));
		}
		// Bytes per row of packed indices. A width of 10 at 4bpp is 40 bits, or 5 bytes; a width
		// of 10 at 1bpp is ceil(1.25) = 2 bytes.
		int rowLength = (int)Math.Ceiling((float)bitmapData.Width * (float)bitsPerPixel / 8f);
		byte[] indices = new byte[rowLength * bitmapData.Height];
		// Per-pixel alpha is built only when a mask is given or some palette entry is not fully
		// opaque.
		bool needsAlpha = mask != null || HasTransparentEntries(palette);
		byte[] alpha = new byte[needsAlpha ? bitmapData.Width * bitmapData.Height : 0];
		int alphaIndex = 0;
		bool hasTransparency = false;
		int rowOffset = 0;
		long rowAddress = bitmapData.Scan0.ToInt64();
		for (int y = 0; y < bitmapData.Height; y++)
		{
			// Only rowLength bytes are taken from each source row, so the rows sit back to back in
			// indices while rowAddress steps by the full stride.
			Marshal.Copy(new IntPtr(rowAddress), indices, rowOffset, rowLength);
			if (needsAlpha)
			{
				for (int x = 0; x < bitmapData.Width; x++)
				{
					// The alpha byte comes from the palette entry's color, and a mask match
					// overrides it with zero.
					ColorValue2 color = GetPaletteColor(indices, bitsPerPixel, palette, rowOffset, x);
					byte alphaValue = (byte)color.aaoa();
					if (mask != null && mask.ohb(color))
					{
						alphaValue = 0;
					}
					alpha[alphaIndex++] = alphaValue;
					if (alphaValue < byte.MaxValue)
					{
						hasTransparency = true;
					}
				}
			}
			rowOffset += rowLength;
			rowAddress += bitmapData.Stride;
		}
		return new RawImageData(indices, alpha, hasTransparency, ImageColorModel.Indexed, bitsPerPixel);
	}

	private static bool HasTransparentEntries(System.Drawing.Imaging.ColorPalette palette)
	{
		// Returns at the first entry whose alpha is not 255; an empty palette gives false.
		Color[] entries = palette.Entries;
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].A != byte.MaxValue)
			{
				return true;
			}
		}
		return false;
	}

	private static ColorValue2 GetPaletteColor(byte[] indices, int bitsPerPixel, System.Drawing.Imaging.ColorPalette palette, int rowOffset, int x)
	{
		// Picks byte floor(x·bpp/8), masks bpp bits at shift (x·bpp) mod 8 and shifts them down.
		// For 4bpp and x = 3 that is byte 1, shift 4 and mask 0xF0, so the high nibble is the
		// index. For 8bpp the shift is always 0 and the whole byte is the index.
		return ColorValue2.aaof(palette.Entries[(indices[rowOffset + (int)Math.Floor((float)x * (float)bitsPerPixel / 8f)] & (((1 << bitsPerPixel) - 1) << x * bitsPerPixel % 8)) >> x * bitsPerPixel % 8]);
	}

	public static Image LoadImage(Stream stream)
	{
		// The caller owns the returned image. GDI+ expects the stream to stay open for as long as
		// the image is used.
		return Image.FromStream(stream);
	}

	public static void SaveImage(Image image, Stream stream)
	{
		// Metafiles are re-recorded and JPEGs are re-encoded at quality 80; every other format,
		// including BMP, TIFF and GIF, is written as PNG. Other images are cast to Bitmap, so
		// Image types that are not bitmaps throw InvalidCastException.
		FileFormat imageFormat = GetFileFormat(image.RawFormat);
		switch (imageFormat)
		{
		case LanvoDex.General.Paper.Base.FileFormat.Emf:
		case LanvoDex.General.Paper.Base.FileFormat.Wmf:
			SaveMetafile((Metafile)image, stream);
			return;
		case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
		{
			// The wrapper's field is set to null after saving so the caller's image is not
			// disposed with the wrapper. If the image is CMYK, however, SetBitmap has already
			// disposed it and the saved data comes from a 24bpp copy.
			BitmapImage2 jpegImage = new BitmapImage2((Bitmap)image);
			jpegImage.SaveAsJpeg(stream, 80);
			jpegImage.bitmap = null;
			return;
		}
		default:
		{
			BitmapImage2 pngImage = new BitmapImage2((Bitmap)image);
			pngImage.SaveAsPng(stream);
			pngImage.bitmap = null;
			return;
		}
		}
	}

	private static void SaveMetafile(Metafile metafile, Stream stream)
	{
		// Records a new EMF+ dual metafile onto the stream. A 1×1 bitmap set to the source's DPI
		// serves as the reference device, and the source is drawn unscaled at its header bounds.
		using (BitmapImage2 reference = new BitmapImage2(1, 1))
		{
			reference.ToBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
			using (Graphics graphics = GraphicsFactory2.amqa(reference.ToBitmap()))
			{
				// The device context has to be released before graphics is disposed. The finally
				// block releases it after the new metafile has been closed.
				IntPtr hdc = graphics.GetHdc();
				try
				{
					using (Metafile target = new Metafile(stream, hdc, EmfType.EmfPlusDual))
					{
						using (Graphics targetGraphics = GraphicsFactory2.amqa(target))
						{
							Rectangle bounds = metafile.GetMetafileHeader().Bounds;
							targetGraphics.DrawImageUnscaled(metafile, bounds);
						}
						stream.Flush();
					}
				}
				finally
				{
					graphics.ReleaseHdc(hdc);
				}
			}
		}
	}

	private static void WritePngWithDpi(Stream source, Stream target, double dpiX, double dpiY)
	{
		int messageIndex = 14;
		// Rewinds the PNG buffer and copies the 8-byte signature. It then copies each chunk's
		// length, type, data and CRC in order until it reaches the chunk whose type ends the loop.
		source.Position = 0L;
		ChunkReader reader = new ChunkReader(source);
		FontWriter2 writer = new FontWriter2(target);
		byte[] signature = reader.aayq(8);
		writer.aayg(signature, 0, 8);
		bool resolutionWritten = false;
		while (true)
		{
			uint length = reader.aayn();
			byte[] typeBytes = reader.aayq(4);
			byte[] chunkData = reader.aayq((int)length);
			uint crc = reader.aayn();
			string chunkType = System.Text.Encoding.ASCII.GetString(typeBytes);
			if (chunkType == PdfNamedAction.b("", messageIndex))
			{
				resolutionWritten = true;
			}
			// A 9-byte chunk holding two 32-bit pixels-per-meter values and one unit byte goes
			// ahead of the current chunk. resolutionWritten ensures it is inserted at most once.
			if (chunkType == PdfNamedAction.b("", messageIndex) && !resolutionWritten)
			{
				writer.aayg(9u);
				writer.aayg(new byte[]
				{
					112,
					72,
					89,
					115
				}, 0, 4);
				// For example, 96 dpi / 0.0254 ≈ 3779.53, which rounds to 3780 pixels per meter;
				// 300 dpi gives 11811.
				writer.aayg(Convert.ToUInt32(Math.Round(dpiX / MetersPerInch)));
				writer.aayg(Convert.ToUInt32(Math.Round(dpiY / MetersPerInch)));
				writer.aayg((byte)1);
				writer.aayg(0u);
				resolutionWritten = true;
			}
			writer.aayg(length);
			writer.aayg(typeBytes, 0, 4);
			writer.aayg(chunkData, 0, (int)length);
			writer.aayg(crc);
			if (chunkType == PdfNamedAction.b("", messageIndex))
			{
				break;
			}
		}
		writer.aayi();
	}

	private void ConvertTo24bpp()
	{
		// Draws the image into a new 24bpp RGB bitmap and takes over that bitmap. Setting
		// converted.bitmap to null keeps the temporary wrapper from owning it.
		BitmapImage2 converted = new BitmapImage2(Width(), Height(), HorizontalDpi(), VerticalDpi(), PixelFormat.Format24bppRgb);
		Rectangle rectangle = Bounds();
		DrawRegionTo(rectangle, converted, rectangle);
		bitmap.Dispose();
		bitmap = converted.bitmap;
		converted.bitmap = null;
	}

	private BitmapImage2 ToArgbImage()
	{
		// Returns this when the bitmap is already 32bpp ARGB, so callers must check identity
		// before disposing the result, as ExtractPixelDataCopy does.
		if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
		{
			return this;
		}
		BitmapImage2 converted = new BitmapImage2(Width(), Height(), HorizontalDpi(), VerticalDpi(), PixelFormat.Format32bppArgb);
		Rectangle rectangle = Bounds();
		DrawRegionTo(rectangle, converted, rectangle);
		return converted;
	}

	public void ApplyColorMask(PixelMask mask)
	{
		// Replaces the image with a 32bpp ARGB stencil: pixels the mask matches become fully
		// transparent and all others opaque black, so the original colors are lost.
		Color transparent = Color.FromArgb(0, 0, 0, 0);
		Color color = Color.Black;
		BitmapImage2 result = new BitmapImage2(Width(), Height(), HorizontalDpi(), VerticalDpi(), PixelFormat.Format32bppArgb);
		for (int i = 0; i < bitmap.Width; i++)
		{
			for (int j = 0; j < bitmap.Height; j++)
			{
				ColorValue2 pixel = ColorValue2.aaof(bitmap.GetPixel(i, j));
				Color color2 = ((!mask.ohb(pixel)) ? color : transparent);
				result.bitmap.SetPixel(i, j, color2);
			}
		}
		bitmap.Dispose();
		bitmap = result.bitmap;
		result.bitmap = null;
	}

	public void ApplyAttributes(ImageAttributeSet attributes)
	{
		// DrawWithAttributes disposes the current bitmap and returns a new one.
		bitmap = DrawWithAttributes(bitmap, attributes);
	}

	public bool IsCmyk()
	{
		// True for the CMYK or YCCK color-space flags, or when the pixel format equals
		// Cmyk32PixelFormat. SetBitmap converts any such image to 24bpp.
		ImageFlags flags = (ImageFlags)bitmap.Flags;
		if ((flags & ImageFlags.ColorSpaceCmyk) != ImageFlags.ColorSpaceCmyk)
		{
			if ((flags & ImageFlags.ColorSpaceYcck) != ImageFlags.ColorSpaceYcck)
			{
				return bitmap.PixelFormat == (PixelFormat)Cmyk32PixelFormat;
			}
		}
		return true;
	}

	private static System.Drawing.Imaging.ColorMap[] ToColorMaps(ColorMapEntry[] entries)
	{
		System.Drawing.Imaging.ColorMap[] array = new System.Drawing.Imaging.ColorMap[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			System.Drawing.Imaging.ColorMap colorMap = new System.Drawing.Imaging.ColorMap();
			colorMap.OldColor = entries[i].amqd().aaog();
			colorMap.NewColor = entries[i].amqe().aaog();
			array[i] = colorMap;
		}
		return array;
	}

	private static void ApplyColorKey(System.Drawing.Imaging.ImageAttributes attributes, PixelMask mask)
	{
		// The mask's two colors become the low and high bounds of the GDI+ color key, so colors
		// within that range are drawn transparent.
		attributes.SetColorKey(mask.ogz().aaog(), mask.oha().aaog());
	}

	private static System.Drawing.Imaging.ColorMatrix ToColorMatrix(ColorMatricydaRel source)
	{
		// Copies all 25 cells of the 5×5 matrix one by one.
		System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix();
		for (int i = 0; i < 5; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				colorMatrix[i, j] = source.ljw(i, j);
			}
		}
		return colorMatrix;
	}

	public void ApplyColorMode(ColorModeOptions options)
	{
		// Returns early, with the bitmap untouched, when BitmapFactory.iqq accepts the dimensions.
		// For black-and-white, brightness and contrast are applied before the 0.5 threshold, so
		// they change which pixels cross it. For the other modes they are applied after the
		// conversion.
		if (BitmapFactory.iqq(bitmap.Width, bitmap.Height))
		{
			return;
		}
		bool isBlackAndWhite = options.lka() == ImageColorModeCore.BlackAndWhite;
		if (isBlackAndWhite)
		{
			// lkc() is passed as brightness and lkb() as contrast. Each step disposes its input
			// whenever it produces a new bitmap.
			Bitmap adjusted = AdjustBrightnessContrast(bitmap, options.lkc(), options.lkb());
			bitmap = ConvertColorMode(adjusted, options.lka());
			return;
		}
		Bitmap converted = ConvertColorMode(bitmap, options.lka());
		bitmap = AdjustBrightnessContrast(converted, options.lkc(), options.lkb());
	}

	private static Bitmap ConvertColorMode(Bitmap image, ImageColorModeCore colorMode)
	{
		// None returns the same instance and Grayscale applies the ColorMatrixFactory.rdk()
		// matrix. BlackAndWhite applies that matrix plus a 0.5 threshold, and any other value
		// throws.
		switch (colorMode)
		{
		case ImageColorModeCore.None:
			return image;
		case ImageColorModeCore.Grayscale:
		{
			ImageAttributeSet attributes = new ImageAttributeSet();
			attributes.apwd(ColorMatrixFactory.rdk());
			return DrawWithAttributes(image, attributes);
		}
		case ImageColorModeCore.BlackAndWhite:
		{
			ImageAttributeSet attributes = new ImageAttributeSet();
			attributes.apwd(ColorMatrixFactory.rdk());
			attributes.apwd(0.5f);
			return DrawWithAttributes(image, attributes);
		}
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 17));
		}
	}

	private static Bitmap AdjustBrightnessContrast(Bitmap image, float brightness, float contrast)
	{
		// Returns the input unchanged when both ColorModeOptions.lkd(contrast) and lkb(brightness)
		// hold. Otherwise the image is drawn through the matrix from
		// ColorMatrixFactory.rdk(brightness, contrast).
		if (ColorModeOptions.lkd(contrast) && ColorModeOptions.lkb(brightness))
		{
			return image;
		}
		ImageAttributeSet attributes = new ImageAttributeSet();
		attributes.apwd(ColorMatrixFactory.rdk(brightness, contrast));
		return DrawWithAttributes(image, attributes);
	}

	private static Bitmap DrawWithAttributes(Bitmap image, ImageAttributeSet attributeSet)
	{
		// Draws the image through the attributes into a new bitmap of the same size and DPI, in
		// the default 32bpp ARGB format. It then disposes the input, so callers must not use the
		// input afterwards.
		ImageAttributes attributes = CreateImageAttributes(attributeSet);
		Bitmap result = new Bitmap(image.Width, image.Height);
		result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = GraphicsFactory2.amqa(result);
		try
		{
			graphics.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
		image.Dispose();
		return result;
	}

	private static ImageAttributes CreateImageAttributes(ImageAttributeSet attributeSet)
	{
		// Each attribute is set only when the set supplies it. The threshold depends on apwd(),
		// the remap table needs a non-empty list, the matrix is skipped when apwg().ljw() is true,
		// and the color key is skipped when apwh() is null.
		ImageAttributes imageAttributes = new ImageAttributes();
		if (attributeSet.apwd())
		{
			imageAttributes.SetThreshold(attributeSet.apwe());
		}
		if (attributeSet.apwf().Length > 0)
		{
			imageAttributes.SetRemapTable(ToColorMaps(attributeSet.apwf()));
		}
		if (!attributeSet.apwg().ljw())
		{
			imageAttributes.SetColorMatrix(ToColorMatrix(attributeSet.apwg()));
		}
		if (attributeSet.apwh() != null)
		{
			ApplyColorKey(imageAttributes, attributeSet.apwh());
		}
		return imageAttributes;
	}

	private static FileFormat GetFileFormat(ImageFormat imageFormat)
	{
		// Compares with ImageFormat.Equals, which matches on the format GUID. Any other format,
		// including in-memory bitmaps, maps to Unknown.
		if (imageFormat.Equals(ImageFormat.Jpeg))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Jpeg;
		}
		if (imageFormat.Equals(ImageFormat.Png))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Png;
		}
		if (imageFormat.Equals(ImageFormat.Bmp))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Bmp;
		}
		if (imageFormat.Equals(ImageFormat.Tiff))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Tiff;
		}
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Emf;
		}
		if (imageFormat.Equals(ImageFormat.Wmf))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Wmf;
		}
		if (imageFormat.Equals(ImageFormat.Gif))
		{
			return LanvoDex.General.Paper.Base.FileFormat.Gif;
		}
		return LanvoDex.General.Paper.Base.FileFormat.Unknown;
	}
}
