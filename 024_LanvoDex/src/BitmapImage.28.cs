/*
 * Wraps a System.Drawing Bitmap for loading, converting, resampling, pixel extraction and saving.
 * Every constructor funnels into Initialize, which turns CMYK or YCCK images into 24-bit RGB and
 * records the source file format. The wrapper owns its bitmap, and many operations (saving,
 * masking, colour adjustments) dispose it and swap in a new one. The useDefaultResolution flag
 * makes the resolution properties report 96 dpi, and the first save writes that value into the
 * bitmap. Pixel extraction locks the bitmap in a supported format and unpacks rows into RGB or
 * palette-index buffers with an optional alpha plane.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Images;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

[SecuritySafeCritical]
internal class BitmapImage : IDisposable
{
	/// <summary>
	/// Converts dots per inch to dots per metre by division, for example 96 / 0.0254 ≈ 3779.5,
	/// rounded to 3780.
	/// </summary>
	private const double MetersPerInch = 0.0254;
	private const int FlagScalable = 1;
	private const int FlagHasAlpha = 2;
	private const int FlagHasTranslucent = 4;
	private const int PixelFormat32bppCmyk = 8207;
	/// <summary>
	/// Owned by this instance. ConvertToRgb, NormalizeResolution, ApplyMask and the
	/// colour-adjustment methods dispose it and replace it, so a reference taken from GetBitmap can
	/// go stale.
	/// </summary>
	private Bitmap bitmap;
	private FileFormat fileFormat;
	/// <summary>
	/// When true, the resolution properties report 96 regardless of the bitmap's own values, until
	/// NormalizeResolution writes 96 into a copy and clears the flag.
	/// </summary>
	private bool useDefaultResolution;

	public BitmapImage(int width, int height) : this(width, height, 96f, 96f)
	{
	}

	public BitmapImage(int width, int height, float horizontalResolution, float verticalResolution) : this(width, height, horizontalResolution, verticalResolution, PixelFormat.Format32bppArgb)
	{
	}

	/// <summary>
	/// Indexed formats are replaced by 32bppArgb because Graphics.FromImage cannot draw into an
	/// indexed bitmap, and DrawImageInto would fail on this image as a target.
	/// </summary>
	public BitmapImage(int width, int height, float horizontalResolution, float verticalResolution, PixelFormat pixelFormat)
	{
		if (ToColorModel(pixelFormat) == ColorModel.Indexed)
		{
			pixelFormat = PixelFormat.Format32bppArgb;
		}
		Bitmap newBitmap = new Bitmap(width, height, pixelFormat);
		newBitmap.SetResolution(horizontalResolution, verticalResolution);
		this.Initialize(newBitmap);
	}

	/// <summary>
	/// The pixel buffer is copied in one block starting at Scan0, so it must already use the
	/// bitmap's own row stride and be no longer than stride times height. The stride argument is
	/// not read.
	/// </summary>
	public BitmapImage(int width, int height, int stride, PixelFormat pixelFormat, byte[] pixels, ArgbColor[] palette)
	{
		Bitmap newBitmap = new Bitmap(width, height, pixelFormat);
		try
		{
			if (palette != null)
			{
				ColorPalette colorPalette = newBitmap.Palette;
				// Copies only as many entries as both arrays hold, so a short palette leaves the
				// remaining bitmap entries unchanged and extra entries are dropped.
				for (int i = 0; i < palette.Length && i < colorPalette.Entries.Length; i++)
				{
					colorPalette.Entries[i] = palette[i].ydk();
				}
				// Non-indexed bitmaps have an empty palette, so the palette assignment is skipped
				// for them.
				if (colorPalette.Entries.Length > 0)
				{
					newBitmap.Palette = colorPalette;
				}
			}
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData bitmapData = newBitmap.LockBits(rect, ImageLockMode.WriteOnly, pixelFormat);
			try
			{
				Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
			}
			finally
			{
				newBitmap.UnlockBits(bitmapData);
			}
			this.Initialize(newBitmap);
		}
		catch
		{
			newBitmap.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Decodes an encoded image. If GDI+ rejects the bytes with an ArgumentException and
	/// ImageUtility.ifd accepts them, the data is converted by ImageUtility.iei and decoded again;
	/// otherwise the exception propagates.
	/// </summary>
	public BitmapImage(byte[] data)
	{
		try
		{
			// The MemoryStream is not disposed, because a Bitmap read from a stream needs that
			// stream for its whole lifetime.
			this.Initialize(new Bitmap(new MemoryStream(data)));
		}
		catch (ArgumentException)
		{
			if (ImageUtility.ifd(data))
			{
				BinaryReader reader = new BinaryReader(new MemoryStream(data));
				data = ImageUtility.iei(reader, data.Length);
				this.Initialize(new Bitmap(new MemoryStream(data)));
			}
			else
			{
				throw;
			}
		}
		// Evaluated on the converted bytes when the fallback path ran. It runs after Initialize,
		// so any CMYK conversion inside Initialize still saw the bitmap's own resolution.
		useDefaultResolution = ImageUtility.iem(data).ifx();
	}

	/// <summary>
	/// Only texture brushes are accepted. The bitmap is taken from the brush's image before the
	/// brush is disposed, and other brush types throw ArgumentException.
	/// </summary>
	public BitmapImage(ShadingObject brush)
	{
		if (brush.pvf() == PsBrushType.Texture)
		{
			TextureBrush textureBrush = (TextureBrush)TextureBrushFactory.wfi(brush);
			try
			{
				this.Initialize((Bitmap)textureBrush.Image);
				useDefaultResolution = ImageUtility.iem(brush.pvq()).ifx() || ImageUtility.ieh(brush.pvq());
				return;
			}
			finally
			{
				if (textureBrush != null)
				{
					((IDisposable)textureBrush).Dispose();
				}
			}
		}
		throw new ArgumentException("Only "+ PsBrushType.Texture.ToString() + " brushes can be converted to an image.");
	}

	private BitmapImage(Bitmap source)
	{
		this.Initialize(source);
	}

	/// <summary>
	/// Conversion must come before the file format is read, because ConvertToRgb replaces the
	/// bitmap with one created in memory.
	/// </summary>
	private void Initialize(Bitmap source)
	{
		bitmap = source;
		if (IsCmykJpeg())
		{
			this.ConvertToRgb();
		}
		// For a converted CMYK image, the in-memory bitmap's raw format matches none of the
		// formats ToFileFormat checks, so FileFormat ends up Unknown.
		fileFormat = ToFileFormat(bitmap.RawFormat);
	}

	public void Dispose()
	{
		ReleaseBitmap();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Safe to call more than once. After it runs, every member that reads the bitmap throws
	/// NullReferenceException.
	/// </summary>
	public void ReleaseBitmap()
	{
		if (bitmap != null)
		{
			bitmap.Dispose();
			bitmap = null;
		}
	}

	public int Width
	{
		get
		{
			return bitmap.Width;
		}
	}

	public int Height
	{
		get
		{
			return bitmap.Height;
		}
	}

	/// <summary>
	/// Reports 96 when useDefaultResolution is set. The same rule applies to VerticalResolution.
	/// </summary>
	public float HorizontalResolution
	{
		get
		{
			if (!useDefaultResolution)
			{
				return bitmap.HorizontalResolution;
			}
			return 96f;
		}
	}

	public float VerticalResolution
	{
		get
		{
			if (!useDefaultResolution)
			{
				return bitmap.VerticalResolution;
			}
			return 96f;
		}
	}

	public FileFormat FileFormat
	{
		get
		{
			return fileFormat;
		}
	}

	/// <summary>
	/// Passes the format through ToSupportedFormat first, so 16-bit grayscale reports Rgb (it maps
	/// to 24bppRgb) and unlisted formats report Rgb via 32bppArgb.
	/// </summary>
	public ColorModel GetColorModel()
	{
		return ToColorModel(ToSupportedFormat(bitmap.PixelFormat));
	}

	/// <summary>
	/// Returns the live bitmap, not a copy. Disposing it breaks this wrapper, and a later save or
	/// adjustment may dispose it.
	/// </summary>
	public Bitmap GetBitmap()
	{
		return bitmap;
	}

	public void SetPixel(int x, int y, ArgbColor color)
	{
		bitmap.SetPixel(x, y, color.ydk());
	}

	public int GetPixelArgb(int x, int y)
	{
		return bitmap.GetPixel(x, y).ToArgb();
	}

	/// <summary>
	/// Draws with bicubic interpolation, so a destination rectangle of a different size scales the
	/// source. The target bitmap must not be indexed, because Graphics.FromImage rejects indexed
	/// formats.
	/// </summary>
	public void DrawImageInto(Rectangle sourceRect, BitmapImage target, Rectangle destRect)
	{
		Graphics graphics = Graphics.FromImage(target.bitmap);
		try
		{
			graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(bitmap, destRect, sourceRect, GraphicsUnit.Pixel);
		}
		finally
		{
			if (graphics != null)
			{
				((IDisposable)graphics).Dispose();
			}
		}
	}

	/// <summary>
	/// The copy keeps this image's pixel format, except that the constructor widens an indexed
	/// format to 32bppArgb. It also keeps the reported resolution.
	/// </summary>
	public BitmapImage CopyRegion(Rectangle region)
	{
		BitmapImage image = new BitmapImage(region.Width, region.Height, HorizontalResolution, VerticalResolution, bitmap.PixelFormat);
		this.DrawImageInto(region, image, image.GetBounds());
		return image;
	}

	/// <summary>
	/// Scales the whole image into a new width-by-height image, for example 200×100 into 50×25,
	/// with the given resolution values stored on the result.
	/// </summary>
	public BitmapImage ResampleCopy(int width, int height, float horizontalResolution, float verticalResolution)
	{
		BitmapImage image = new BitmapImage(width, height, horizontalResolution, verticalResolution, bitmap.PixelFormat);
		this.DrawImageInto(GetBounds(), image, image.GetBounds());
		return image;
	}

	public Rectangle GetBounds()
	{
		return new Rectangle(0, 0, bitmap.Width, bitmap.Height);
	}

	public void SaveToFile(string path, FileFormat format)
	{
		Stream stream = File.Create(path);
		try
		{
			this.SaveToStream(stream, format);
		}
		finally
		{
			if (stream != null)
			{
				((IDisposable)stream).Dispose();
			}
		}
	}

	/// <summary>
	/// Jpeg is written at quality 80 and Tiff with LZW compression. Gif, Emf, Wmf and Unknown throw
	/// InvalidOperationException.
	/// </summary>
	public void SaveToStream(Stream stream, FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Jpeg:
			this.SaveAsJpeg(stream, 80);
			return;
		case FileFormat.Png:
			this.SaveAsPng(stream);
			return;
		case FileFormat.Bmp:
			this.SaveAsBmp(stream);
			return;
		case FileFormat.Tiff:
			this.SaveAsTiff(stream, TiffCompressionCore.Lzw);
			return;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 1));
		}
	}

	public void SaveAsJpeg(Stream stream, int quality)
	{
		// Each save path normalises first, so the written file carries 96 dpi when
		// useDefaultResolution was set.
		this.NormalizeResolution();
		WriteJpeg(bitmap, stream, quality);
	}

	public void SaveAsPng(Stream stream)
	{
		this.NormalizeResolution();
		// On platform value zero the encoder output is written directly. On any other platform the
		// PNG is buffered and then rewritten by WritePngWithResolution using the current
		// resolution.
		if ((int)EnvironmentHelper.GetPlatform() == 0)
		{
			WritePng(bitmap, stream);
			return;
		}
		Stream buffer = new MemoryStream();
		WritePng(bitmap, buffer);
		WritePngWithResolution(buffer, stream, HorizontalResolution, VerticalResolution);
	}

	public void SaveAsBmp(Stream stream)
	{
		this.NormalizeResolution();
		WriteBmp(bitmap, stream);
	}

	public void SaveAsTiff(Stream stream, TiffCompressionCore compression)
	{
		this.NormalizeResolution();
		using (TiffEncoder encoder = new TiffEncoder())
		{
			encoder.__n5feceb66ffc86f38d952786c(bitmap, stream, compression, false);
		}
	}

	/// <summary>
	/// Looks up the JPEG codec and passes quality as a long, which the Quality encoder parameter
	/// expects.
	/// </summary>
	private static void WriteJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo imageCodecInfo = ImageCodecs.alqg(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters();
		encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
		try
		{
			image.Save(stream, imageCodecInfo, encoderParameters);
		}
		catch (ExternalException)
		{
			// If GDI+ fails to encode the bitmap directly, the stream is rewound to position 0 and
			// a fresh Bitmap copy is encoded instead. The retry therefore expects the output to
			// begin at the start of the stream.
			stream.Position = 0L;
			using (Bitmap copy = new Bitmap(image))
			{
				copy.Save(stream, imageCodecInfo, encoderParameters);
			}
		}
	}

	private static void WritePng(Image image, Stream stream)
	{
		image.Save(stream, ImageCodecs.alqg(ImageFormat.Png), null);
	}

	private static void WriteBmp(Image image, Stream stream)
	{
		image.Save(stream, ImageCodecs.alqg(ImageFormat.Bmp), null);
	}

	/// <summary>
	/// Runs at most once per flag setting: it copies the bitmap, stamps 96×96 on the copy, disposes
	/// the old bitmap and clears the flag, so later reads of the bitmap's own resolution match what
	/// the properties reported.
	/// </summary>
	private void NormalizeResolution()
	{
		if (!useDefaultResolution)
		{
			return;
		}
		Bitmap copy = new Bitmap(bitmap);
		copy.SetResolution(96f, 96f);
		bitmap.Dispose();
		bitmap = copy;
		useDefaultResolution = false;
	}

	/// <summary>
	/// Returns the input untouched on platform value zero, for data whose first two bytes do not
	/// match the checked signature, or for images whose bit count is not 16. Arrays shorter than
	/// the header offsets read here cause an exception.
	/// </summary>
	public static byte[] ApplyExifOrientation(byte[] data)
	{
		if ((int)EnvironmentHelper.GetPlatform() == 0)
		{
			return data;
		}
		bool isBmp = data[0] == 66 && data[1] == 77;
		if (!isBmp)
		{
			return data;
		}
		// The pixel offset is read as 16 bits from offset 10. The header size at offset 14 chooses
		// where the bit count lives: offset 24 for a 12-byte core header, otherwise offset 28.
		uint pixelOffset = BitConverter.ToUInt16(data, 10);
		uint headerSize = BitConverter.ToUInt32(data, 14);
		bool isCoreHeader = headerSize == 12u;
		uint bitCount = BitConverter.ToUInt16(data, isCoreHeader ? 24 : 28);
		if (bitCount != 16u)
		{
			return data;
		}
		// The image is decoded once, and a clone is made to serve as the drawing target. The
		// original is then flipped in place and drawn onto the clone.
		Image image = Image.FromStream(new MemoryStream(data));
		try
		{
			using (Image copy = (Image)image.Clone())
			{
				using (Graphics graphics = GraphicsFactory.aixs(copy))
				{
					// The flipped copy is drawn at positions that depend on the pixel offset. For
					// any offset other than 54, 66 or 70, nothing is drawn and the re-encoded
					// clone equals the decoded image.
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
					if (pixelOffset == 54u)
					{
						graphics.DrawImage(image, new Point(-(image.Width - 6), -1));
						graphics.DrawImage(image, new Point(6, 0));
					}
					else if (pixelOffset == 66u)
					{
						graphics.DrawImage(image, Point.Empty);
					}
					else if (pixelOffset == 70u)
					{
						graphics.DrawImage(image, new Point(image.Width - 8, 1));
						graphics.DrawImage(image, new Point(-8, 0));
					}
					// The clone is re-encoded with the BMP codec, and the new bytes replace the
					// input.
					MemoryStream memoryStream = new MemoryStream();
					WriteBmp(copy, memoryStream);
					return memoryStream.ToArray();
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

	public ArgbColor[] GetPaletteColors()
	{
		Color[] entries = bitmap.Palette.Entries;
		ArgbColor[] colors = new ArgbColor[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			colors[i] = ArgbColor.ydj(entries[i]);
		}
		return colors;
	}

	public PixelData ExtractPixelData(bool grayscale, bool flattenAlpha)
	{
		return this.ExtractPixelDataMasked(grayscale, flattenAlpha, null);
	}

	/// <summary>
	/// Grayscale output comes from GrayscaleConverter with one component per pixel. Otherwise the
	/// bitmap is locked in its supported format (GDI+ converts on lock), and the format picks
	/// either RGB or indexed unpacking.
	/// </summary>
	public PixelData ExtractPixelDataMasked(bool grayscale, bool flattenAlpha, ColorKey colorKey)
	{
		if (grayscale)
		{
			GrayscaleConverter converter = new GrayscaleConverter();
			byte[] pixels = converter.aamd(bitmap);
			return new PixelData(pixels, null, false, ColorModel.GrayScale, 1);
		}
		BitmapData bitmapData = null;
		try
		{
			// ToSupportedFormat only yields indexed or 24/32-bit RGB formats, so ToColorModel here
			// returns Rgb or Indexed.
			PixelFormat pixelFormat = ToSupportedFormat(bitmap.PixelFormat);
			bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, pixelFormat);
			switch (ToColorModel(pixelFormat))
			{
			case ColorModel.Rgb:
				return ExtractRgbPixels(bitmapData, flattenAlpha, colorKey);
			case ColorModel.Indexed:
				return ExtractIndexedPixels(bitmapData, bitmap.Palette, colorKey);
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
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

	/// <summary>
	/// Extracts from a 32bppArgb image, converting a temporary copy when the format differs. Only
	/// that temporary is disposed, never this instance.
	/// </summary>
	public PixelData ExtractPixelDataCopy()
	{
		BitmapImage image = null;
		PixelData result;
		try
		{
			image = this.ToArgb32Image();
			result = image.ExtractPixelData(false, false);
		}
		finally
		{
			if (image != this && image != null)
			{
				image.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Maps formats that LockBits can deliver to the extraction code. Examples: 16-bit and 48-bit
	/// formats become 24bppRgb, 64-bit and 16bppArgb1555 become 32bppArgb, and indexed and
	/// 24/32-bit formats pass through.
	/// </summary>
	private static PixelFormat ToSupportedFormat(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format32bppPArgb:
			return pixelFormat;
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format16bppGrayScale:
		case PixelFormat.Format48bppRgb:
			return PixelFormat.Format24bppRgb;
		default:
			return PixelFormat.Format32bppArgb;
		}
	}

	/// <summary>
	/// Unlisted formats, including the CMYK value, throw InvalidOperationException.
	/// </summary>
	private static ColorModel ToColorModel(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format16bppArgb1555:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format48bppRgb:
		case PixelFormat.Format64bppArgb:
		case PixelFormat.Format64bppPArgb:
			return ColorModel.Rgb;
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
			return ColorModel.Indexed;
		case PixelFormat.Format16bppGrayScale:
			return ColorModel.GrayScale;
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 8));
		}
	}

	/// <summary>
	/// Unpacks each locked row from GDI+'s memory order (blue, green, red, then alpha or padding)
	/// into tightly packed red, green, blue bytes. Bottom-up bitmaps (negative stride) and formats
	/// other than 24/32-bit RGB are rejected.
	/// </summary>
	private static PixelData ExtractRgbPixels(BitmapData data, bool flattenAlpha, ColorKey colorKey)
	{
		PixelFormat pixelFormat = data.PixelFormat;
		if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppRgb && pixelFormat != PixelFormat.Format32bppArgb && pixelFormat != PixelFormat.Format32bppPArgb)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}
		if (data.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}
		// Output holds three bytes per pixel with no row padding. For example, a 10×2 image gives
		// 60 RGB bytes and, when alpha is collected, 20 alpha bytes.
		byte[] rgb = new byte[data.Width * data.Height * 3];
		bool hasAlpha = (data.PixelFormat & PixelFormat.Alpha) != 0;
		// An alpha plane is built when the source has alpha or a colour key may make pixels
		// transparent. Otherwise the alpha array is empty.
		bool collectAlpha = hasAlpha || colorKey != null;
		int alphaLength = collectAlpha ? data.Width * data.Height : 0;
		byte[] alpha = new byte[alphaLength];
		bool hasTransparency = false;
		int rgbIndex = 0;
		int alphaIndex = 0;
		// Each row copies a full stride, which can include padding past width times bytes per
		// pixel; the inner loop reads only the pixel bytes.
		byte[] row = new byte[data.Stride];
		long rowAddress = data.Scan0.ToInt64();
		bool skipPadding = data.PixelFormat == PixelFormat.Format32bppRgb;
		for (int y = 0; y < data.Height; y++)
		{
			Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
			int offset = 0;
			for (int x = 0; x < data.Width; x++)
			{
				// For 32bppArgb a pixel occupies four bytes, for example B=10, G=20, R=30, A=128,
				// which becomes RGB 30,20,10 with alpha 128. For 24bppRgb no fourth byte is read.
				byte blue = row[offset++];
				byte green = row[offset++];
				byte red = row[offset++];
				rgb[rgbIndex + 2] = blue;
				rgb[rgbIndex + 1] = green;
				rgb[rgbIndex] = red;
				rgbIndex += 3;
				byte alphaValue = 255;
				if (hasAlpha)
				{
					alphaValue = row[offset++];
				}
				else if (skipPadding)
				{
					offset++;
				}
				if (collectAlpha)
				{
					if (colorKey != null)
					{
						// A pixel matching the colour key becomes fully transparent. Any other
						// pixel keeps its own alpha, or 255 when the source has none.
						alphaValue = colorKey.nng((int)red, (int)green, (int)blue) ? (byte)0 : alphaValue;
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
		// Keeps the original transparency result, because flattening clears hasTransparency but
		// the result still reports that transparency existed.
		bool hadTransparency = hasTransparency;
		if (flattenAlpha && hasTransparency)
		{
			for (int i = 0; i < alpha.Length; i++)
			{
				// a XOR 255 equals 255 − a, so opacity is a / 255. For example, alpha 128 gives 1
				// − 127/255 ≈ 0.502, and each channel is combined with 255 at that opacity.
				float opacity = 1f - (alpha[i] ^ 255) / 255f;
				int index = i * 3;
				rgb[index] = (byte)ArgbColor.ydj(255, (int)rgb[index], opacity);
				rgb[index + 1] = (byte)ArgbColor.ydj(255, (int)rgb[index + 1], opacity);
				rgb[index + 2] = (byte)ArgbColor.ydj(255, (int)rgb[index + 2], opacity);
			}
			// After flattening, the per-pixel alpha plane is replaced by DefaultPixelData.afvm.
			alpha = DefaultPixelData.afvm;
			hasTransparency = false;
		}
		return new PixelData(rgb, alpha, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
	}

	/// <summary>
	/// Copies palette indices row by row into a buffer without stride padding. It builds an alpha
	/// plane from palette alpha and the colour key only when one of them can produce transparency.
	/// </summary>
	private static PixelData ExtractIndexedPixels(BitmapData data, ColorPalette palette, ColorKey colorKey)
	{
		PixelFormat pixelFormat = data.PixelFormat;
		int bitsPerPixel;
		if (pixelFormat == PixelFormat.Format1bppIndexed)
		{
			bitsPerPixel = 1;
		}
		else if (pixelFormat == PixelFormat.Format4bppIndexed)
		{
			bitsPerPixel = 4;
		}
		else if (pixelFormat == PixelFormat.Format8bppIndexed)
		{
			bitsPerPixel = 8;
		}
		else
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 4));
		}
		if (data.Stride < 0)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", 4));
		}
		// Bytes per packed row, rounded up. For example, width 10 needs 10 bytes at 8 bpp, 5 bytes
		// at 4 bpp and 2 bytes at 1 bpp.
		int rowLength = (int)Math.Ceiling((double)((float)data.Width * (float)bitsPerPixel / 8f));
		byte[] indices = new byte[rowLength * data.Height];
		// Without a colour key or a non-opaque palette entry, every pixel would be opaque, so the
		// alpha plane is skipped and left empty.
		bool collectAlpha = colorKey != null || HasTranslucentEntries(palette);
		int alphaLength = collectAlpha ? data.Width * data.Height : 0;
		byte[] alpha = new byte[alphaLength];
		int alphaIndex = 0;
		bool hasTransparency = false;
		int rowOffset = 0;
		long rowAddress = data.Scan0.ToInt64();
		for (int y = 0; y < data.Height; y++)
		{
			// Copies only rowLength bytes per row into consecutive positions, while rowAddress
			// advances by the full stride.
			Marshal.Copy(new IntPtr(rowAddress), indices, rowOffset, rowLength);
			if (collectAlpha)
			{
				for (int x = 0; x < data.Width; x++)
				{
					ArgbColor color = GetPaletteColor(indices, bitsPerPixel, palette, rowOffset, x);
					byte alphaValue = (byte)color.yde();
					if (colorKey != null)
					{
						alphaValue = colorKey.nng(color) ? (byte)0 : alphaValue;
					}
					alpha[alphaIndex++] = alphaValue;
					if (alphaValue < 255)
					{
						hasTransparency = true;
					}
				}
			}
			rowOffset += rowLength;
			rowAddress += data.Stride;
			}
		return new PixelData(indices, alpha, hasTransparency, ColorModel.Indexed, bitsPerPixel);
	}

	private static bool HasTranslucentEntries(ColorPalette palette)
	{
		Color[] entries = palette.Entries;
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].A != 255)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picks a pixel's palette entry from a packed row. byteOffset is floor(column × bpp / 8), and
	/// the shift is (column × bpp) mod 8.
	/// </summary>
	private static ArgbColor GetPaletteColor(byte[] indices, int bitsPerPixel, ColorPalette palette, int rowOffset, int column)
	{
		int byteOffset = (int)Math.Floor((double)((float)column * (float)bitsPerPixel / 8f));
		byte value = indices[rowOffset + byteOffset];
		int shift = column * bitsPerPixel % 8;
		int mask = (1 << bitsPerPixel) - 1;
		// Masks then shifts down. For example, at 4 bpp, column 3 reads byte 1 with shift 4 and
		// mask 15, taking the high nibble. At 1 bpp, column 9 reads byte 1, bit 1.
		int index = (value & (mask << shift)) >> shift;
		return ArgbColor.ydj(palette.Entries[index]);
	}

	public static Image LoadImage(Stream stream)
	{
		return Image.FromStream(stream);
	}

	/// <summary>
	/// Metafiles are re-recorded, JPEG images are saved as JPEG at quality 80, and every other
	/// format, including GIF, TIFF and BMP, is written as PNG. A non-metafile that is not a Bitmap
	/// fails the cast.
	/// </summary>
	public static void SaveImage(Image image, Stream stream)
	{
		switch (ToFileFormat(image.RawFormat))
		{
		case FileFormat.Emf:
		case FileFormat.Wmf:
			SaveMetafile((Metafile)image, stream);
			return;
		case FileFormat.Jpeg:
		{
			// The private constructor leaves useDefaultResolution false, so saving does not
			// replace the caller's image. Initialize still disposes and replaces a CMYK or YCCK
			// image.
			BitmapImage jpegImage = new BitmapImage((Bitmap)image);
			jpegImage.SaveAsJpeg(stream, 80);
			// Clearing the field detaches the caller's bitmap from this wrapper, so the wrapper
			// never disposes it.
			jpegImage.bitmap = null;
			return;
		}
		default:
		{
			BitmapImage pngImage = new BitmapImage((Bitmap)image);
			pngImage.SaveAsPng(stream);
			pngImage.bitmap = null;
			return;
		}
		}
	}

	/// <summary>
	/// Re-records the metafile as an EMF+ dual metafile into the stream. A 1×1 bitmap set to the
	/// metafile's resolution supplies the reference device context, and the source is drawn
	/// unscaled at its header bounds.
	/// </summary>
	private static void SaveMetafile(Metafile metafile, Stream stream)
	{
		using (BitmapImage reference = new BitmapImage(1, 1))
		{
			reference.GetBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
			using (Graphics referenceGraphics = GraphicsFactory.aixs(reference.GetBitmap()))
			{
				// The device context must be released in finally. The output metafile is disposed
				// inside the try, before ReleaseHdc runs.
				IntPtr hdc = referenceGraphics.GetHdc();
				try
				{
					using (Metafile output = new Metafile(stream, hdc, EmfType.EmfPlusDual))
					{
						using (Graphics outputGraphics = GraphicsFactory.aixs(output))
						{
							Rectangle bounds = metafile.GetMetafileHeader().Bounds;
							outputGraphics.DrawImageUnscaled(metafile, bounds);
						}
						stream.Flush();
					}
				}
				finally
				{
					referenceGraphics.ReleaseHdc(hdc);
				}
			}
		}
	}

	/// <summary>
	/// Rewinds the buffered PNG and copies its signature and chunks to the target. The loop ends
	/// only after copying the chunk whose name matches the looked-up string, after which the writer
	/// is flushed.
	/// </summary>
	private static void WritePngWithResolution(Stream source, Stream target, double horizontalResolution, double verticalResolution)
	{
		source.Position = 0L;
		TableReader reader = new TableReader(source);
		BigEndianWriter writer = new BigEndianWriter(target);
		// The 8-byte PNG signature is copied unchanged.
		byte[] signature = reader.ynt(8);
		writer.yni(signature, 0, 8);
		bool hasResolution = false;
		while (true)
		{
			// Each chunk is read as a 4-byte length, 4 type bytes, that many data bytes and a
			// 4-byte CRC, then written back in the same order.
			uint length = reader.ynq();
			byte[] type = reader.ynt(4);
			byte[] chunkData = reader.ynt((int)length);
			uint crc = reader.ynq();
			string chunkName = Encoding.ASCII.GetString(type);
			if (chunkName == PdfNamedAction.b("", 7))
			{
				hasResolution = true;
			}
			if (chunkName == PdfNamedAction.b("", 7) && !hasResolution)
			{
				writer.yni(9u);
				writer.yni(new byte[] { 112, 72, 89, 115 }, 0, 4);
				writer.yni(Convert.ToUInt32(Math.Round(horizontalResolution / MetersPerInch)));
				writer.yni(Convert.ToUInt32(Math.Round(verticalResolution / MetersPerInch)));
				writer.yni((byte)1);
				writer.yni(0u);
				hasResolution = true;
			}
			writer.yni(length);
			writer.yni(type, 0, 4);
			writer.yni(chunkData, 0, (int)length);
			writer.yni(crc);
			if (chunkName == PdfNamedAction.b("", 7))
			{
				writer.ynl();
				return;
			}
		}
	}

	/// <summary>
	/// Redraws the image into a 24bppRgb bitmap of the same size and resolution, then takes over
	/// that bitmap. Clearing converted.bitmap keeps the temporary wrapper from owning it.
	/// </summary>
	private void ConvertToRgb()
	{
		BitmapImage converted = new BitmapImage(Width, Height, HorizontalResolution, VerticalResolution, PixelFormat.Format24bppRgb);
		Rectangle bounds = GetBounds();
		this.DrawImageInto(bounds, converted, bounds);
		bitmap.Dispose();
		bitmap = converted.bitmap;
		converted.bitmap = null;
	}

	/// <summary>
	/// Returns this instance when the format already matches. Callers must not dispose the result
	/// in that case, as ExtractPixelDataCopy checks.
	/// </summary>
	private BitmapImage ToArgb32Image()
	{
		if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
		{
			BitmapImage converted = new BitmapImage(Width, Height, HorizontalResolution, VerticalResolution, PixelFormat.Format32bppArgb);
			Rectangle bounds = GetBounds();
			this.DrawImageInto(bounds, converted, bounds);
			return converted;
		}
		return this;
	}

	/// <summary>
	/// Replaces the image with a same-size 32bppArgb mask. Pixels matching the key become fully
	/// transparent and all others opaque black. The original bitmap is disposed.
	/// </summary>
	public void ApplyMask(ColorKey colorKey)
	{
		Color transparent = Color.FromArgb(0, 0, 0, 0);
		Color black = Color.Black;
		BitmapImage mask = new BitmapImage(Width, Height, HorizontalResolution, VerticalResolution, PixelFormat.Format32bppArgb);
		for (int x = 0; x < bitmap.Width; x++)
		{
			for (int y = 0; y < bitmap.Height; y++)
			{
				ArgbColor color = ArgbColor.ydj(bitmap.GetPixel(x, y));
				mask.bitmap.SetPixel(x, y, colorKey.nng(color) ? transparent : black);
			}
		}
		bitmap.Dispose();
		bitmap = mask.bitmap;
		mask.bitmap = null;
	}

	/// <summary>
	/// ApplyImageAttributes disposes the current bitmap and returns a new one drawn through the
	/// adjustments.
	/// </summary>
	public void ApplyAdjustments(ImageAdjustments adjustments)
	{
		bitmap = ApplyImageAttributes(bitmap, adjustments);
	}

	/// <summary>
	/// True for CMYK or YCCK colour-space flags, or for the pixel format value named
	/// PixelFormat32bppCmyk. Initialize uses this to trigger conversion to RGB.
	/// </summary>
	public bool IsCmykJpeg()
	{
		ImageFlags flags = (ImageFlags)bitmap.Flags;
		if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
		{
			return true;
		}
		if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
		{
			return true;
		}
		return bitmap.PixelFormat == (PixelFormat)PixelFormat32bppCmyk;
	}

	private static ColorMap[] ToColorMaps(ColorMapEntry[] entries)
	{
		ColorMap[] maps = new ColorMap[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			ColorMap map = new ColorMap();
			map.OldColor = entries[i].aixv().ydk();
			map.NewColor = entries[i].aixw().ydk();
			maps[i] = map;
		}
		return maps;
	}

	private static void SetColorKey(ImageAttributes attributes, ColorKey colorKey)
	{
		attributes.SetColorKey(colorKey.nne().ydk(), colorKey.nnf().ydk());
	}

	private static ColorMatrix ToColorMatrix(ColorMatricydaRel source)
	{
		ColorMatrix matrix = new ColorMatrix();
		for (int row = 0; row < 5; row++)
		{
			for (int column = 0; column < 5; column++)
			{
				matrix[row, column] = source.kvc(row, column);
			}
		}
		return matrix;
	}

	/// <summary>
	/// Does nothing when ImageUtility.iei accepts the dimensions. Each step below disposes its
	/// input bitmap and returns a new one.
	/// </summary>
	public void ApplyColorOptions(ImageOptions options)
	{
		if (ImageUtility.iei(bitmap.Width, bitmap.Height))
		{
			return;
		}
		// For black and white, brightness and contrast run before the threshold, so they change
		// which pixels fall on each side of it. Other modes convert colour first.
		bool blackAndWhite = options.kvg() == ImageColorModeCore.BlackAndWhite;
		if (blackAndWhite)
		{
			Bitmap adjusted = ApplyBrightnessContrast(bitmap, options.kvi(), options.kvh());
			bitmap = ApplyColorMode(adjusted, options.kvg());
		}
		else
		{
			Bitmap converted = ApplyColorMode(bitmap, options.kvg());
			bitmap = ApplyBrightnessContrast(converted, options.kvi(), options.kvh());
		}
	}

	/// <summary>
	/// None returns the same bitmap object, without copying or disposing it. Grayscale applies the
	/// ColorMatrices.pvz() matrix, and BlackAndWhite adds the value 0.5 to the same adjustments.
	/// </summary>
	private static Bitmap ApplyColorMode(Bitmap source, ImageColorModeCore colorMode)
	{
		switch (colorMode)
		{
		case ImageColorModeCore.None:
			return source;
		case ImageColorModeCore.Grayscale:
		{
			ImageAdjustments adjustments = new ImageAdjustments();
			adjustments.alpz(ColorMatrices.pvz());
			return ApplyImageAttributes(source, adjustments);
		}
		case ImageColorModeCore.BlackAndWhite:
		{
			ImageAdjustments adjustments = new ImageAdjustments();
			adjustments.alpz(ColorMatrices.pvz());
			adjustments.alpz(0.5f);
			return ApplyImageAttributes(source, adjustments);
		}
		default:
			throw new InvalidOperationException(PdfNamedAction.b("", 8));
		}
	}

	/// <summary>
	/// Returns the source itself when both ImageOptions checks pass, so no extra drawing pass is
	/// made.
	/// </summary>
	private static Bitmap ApplyBrightnessContrast(Bitmap source, float brightness, float contrast)
	{
		if (ImageOptions.kvj(contrast) && ImageOptions.kvh(brightness))
		{
			return source;
		}
		ImageAdjustments adjustments = new ImageAdjustments();
		adjustments.alpz(ColorMatrices.pvz(brightness, contrast));
		return ApplyImageAttributes(source, adjustments);
	}

	/// <summary>
	/// Draws the whole source through the attributes into a new bitmap of equal size and
	/// resolution, then disposes the source. Callers must use only the returned bitmap.
	/// </summary>
	private static Bitmap ApplyImageAttributes(Bitmap source, ImageAdjustments adjustments)
	{
		ImageAttributes attributes = CreateImageAttributes(adjustments);
		Bitmap result = new Bitmap(source.Width, source.Height);
		result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
		using (Graphics graphics = GraphicsFactory.aixs(result))
		{
			graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
		}
		source.Dispose();
		return result;
	}

	/// <summary>
	/// Adds a threshold, remap table, colour matrix and colour key only when the adjustments supply
	/// each one. With none of them, the attributes draw the image unchanged.
	/// </summary>
	private static ImageAttributes CreateImageAttributes(ImageAdjustments adjustments)
	{
		ImageAttributes attributes = new ImageAttributes();
		if (adjustments.alpz())
		{
			attributes.SetThreshold(adjustments.alqa());
		}
		if (adjustments.alqb().Length > 0)
		{
			attributes.SetRemapTable(ToColorMaps(adjustments.alqb()));
		}
		if (!adjustments.alqc().kvc())
		{
			attributes.SetColorMatrix(ToColorMatrix(adjustments.alqc()));
		}
		if (adjustments.alqd() != null)
		{
			SetColorKey(attributes, adjustments.alqd());
		}
		return attributes;
	}

	/// <summary>
	/// Anything not listed, including bitmaps created in memory, maps to Unknown.
	/// </summary>
	private static FileFormat ToFileFormat(ImageFormat format)
	{
		if (format.Equals(ImageFormat.Jpeg))
		{
			return FileFormat.Jpeg;
		}
		if (format.Equals(ImageFormat.Png))
		{
			return FileFormat.Png;
		}
		if (format.Equals(ImageFormat.Emf))
		{
			return FileFormat.Emf;
		}
		if (format.Equals(ImageFormat.Wmf))
		{
			return FileFormat.Wmf;
		}
		if (format.Equals(ImageFormat.Bmp))
		{
			return FileFormat.Bmp;
		}
		if (format.Equals(ImageFormat.Gif))
		{
			return FileFormat.Gif;
		}
		if (format.Equals(ImageFormat.Tiff))
		{
			return FileFormat.Tiff;
		}
		return FileFormat.Unknown;
	}
}
