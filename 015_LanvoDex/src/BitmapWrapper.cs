/*
 * Wraps a System.Drawing bitmap so images can be loaded from bytes, raw pixel buffers or texture
 * brushes, transformed (cropped, resized, recoloured, tone-adjusted, colour-keyed) and saved as
 * JPEG, PNG, BMP or TIFF. Every constructor ends in SetBitmap, which converts CMYK or YCCK images
 * to 24-bit RGB and records the source file format. A flag set at load time makes the resolution
 * getters report 96 dpi until a save method writes that resolution into a fresh copy. ToBitmapData
 * and ToBitmapDataWithMask lock the pixels and unpack them into RGB or palette-index arrays with
 * an optional alpha mask. Static helpers re-encode arbitrary images and metafiles, and
 * WritePngWithResolution copies a PNG chunk stream with an added resolution chunk when the
 * platform value is not zero.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security;
using System.Runtime.CompilerServices;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using PsBrushType = LanvoDex.General.Paper.Drawing.PsBrushType;
using ColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;
using TiffCompressionCore = LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore;
using ImageColorModeCore = LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore;

[global::System.Security.SecuritySafeCritical]
internal class BitmapWrapper : IDisposable
{
	/// <summary>
	/// Converts dots per inch to dots per metre in WritePngWithResolution; for example 96 / 0.0254
	/// ≈ 3779.53, which rounds to 3780.
	/// </summary>
	private const double MetresPerInch = 0.0254;

	private const int BitFlag1 = 1;

	private const int BitFlag2 = 2;

	private const int BitFlag4 = 4;

	/// <summary>
	/// HasCmykColorSpace compares the bitmap's PixelFormat directly against this constant,
	/// alongside the CMYK and YCCK image flags.
	/// </summary>
	private const int CmykPixelFormat = 8207;

	/// <summary>
	/// The wrapper owns this bitmap: ReleaseBitmap, EnsureDefaultResolution, ConvertToRgb24,
	/// ApplyColorKeyMask and the attribute methods dispose it when they drop or replace it, so a
	/// reference taken from GetBitmap is invalid after any of those calls.
	/// </summary>
	private Bitmap bitmap;

	/// <summary>
	/// Set from RawFormat in SetBitmap; a bitmap created in memory reports none of the formats that
	/// GetFileFormat tests for, so it maps to Unknown.
	/// </summary>
	private FileFormat format;

	/// <summary>
	/// While true, HorizontalResolution and VerticalResolution report 96 instead of the stored
	/// values, and the first save replaces the bitmap with a 96 dpi copy and clears the flag.
	/// </summary>
	private bool useDefaultResolution;

	public BitmapWrapper(int width, int height) : this(width, height, 96f, 96f)
	{
	}

	public BitmapWrapper(int width, int height, float dpiX, float dpiY) : this(width, height, dpiX, dpiY, PixelFormat.Format32bppArgb)
	{
	}

	public BitmapWrapper(int width, int height, float dpiX, float dpiY, PixelFormat pixelFormat)
	{
		// Indexed formats are swapped for 32-bit ARGB because Graphics.FromImage cannot draw into
		// an indexed bitmap, and DrawInto, Crop and Resize draw into wrappers made here. A format
		// missing from GetColorModel's lists throws InvalidOperationException before any bitmap is
		// created.
		if (GetColorModel(pixelFormat) == ColorModel.Indexed)
		{
			pixelFormat = PixelFormat.Format32bppArgb;
		}
		Bitmap newBitmap = new Bitmap(width, height, pixelFormat);
		newBitmap.SetResolution(dpiX, dpiY);
		this.SetBitmap(newBitmap);
	}

	/// <summary>
	/// Builds a bitmap from raw pixel bytes in the given format; data is copied from its first byte
	/// to Scan0 in one block, so it must already use the locked buffer's row stride and must not be
	/// longer than that buffer.
	/// </summary>
	public BitmapWrapper(int width, int height, int stride, PixelFormat pixelFormat, byte[] data, ArgbColor[] palette)
	{
		Bitmap newBitmap = new Bitmap(width, height, pixelFormat);
		try
		{
			// Only as many entries as both palettes hold are copied, and the rest keep their
			// defaults; the palette is read, edited and assigned back, since edits take effect
			// only on assignment.
			if (palette != null)
			{
				ColorPalette colorPalette = newBitmap.Palette;
				for (int i = 0; i < palette.Length && i < colorPalette.Entries.Length; i++)
				{
					colorPalette.Entries[i] = palette[i].ToColor();
				}
				newBitmap.Palette = colorPalette;
			}
			Rectangle bounds = new Rectangle(0, 0, width, height);
			BitmapData bitmapData = newBitmap.LockBits(bounds, ImageLockMode.WriteOnly, pixelFormat);
			try
			{
				Marshal.Copy(data, 0, bitmapData.Scan0, data.Length);
			}
			finally
			{
				newBitmap.UnlockBits(bitmapData);
			}
			this.SetBitmap(newBitmap);
		}
		catch
		{
			// On any failure the new bitmap is disposed before rethrowing, so a half-built wrapper
			// never keeps it.
			newBitmap.Dispose();
			throw;
		}
	}

	public BitmapWrapper(byte[] data)
	{
		try
		{
			// Bitmap(Stream) throws ArgumentException when GDI+ cannot decode the data, which
			// triggers the fallback below.
			this.SetBitmap(new Bitmap(new MemoryStream(data)));
		}
		catch (ArgumentException)
		{
			// When the bytes pass IsDibHeaderBytes, a length-prefixed block is read out of them
			// and decoded instead; any other undecodable input rethrows the original exception.
			if (ImageFileHelper.IsDibHeaderBytes(data))
			{
				BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
				data = ImageFileHelper.ReadLengthPrefixedBlock(binaryReader, data.Length);
				this.SetBitmap(new Bitmap(new MemoryStream(data)));
			}
			else
			{
				throw;
			}
		}
		// Reads the resolution info from data after the fallback may have replaced it, so it
		// describes the block that was actually decoded.
		this.useDefaultResolution = ImageFileHelper.ReadImageInfoFromBytes(data).IsDefaultResolution();
	}

	public BitmapWrapper(PsTextureBrush brush)
	{
		// Only texture brushes are accepted; any other brush type throws ArgumentException.
		if (brush.BrushType() != PsBrushType.Texture)
		{
			throw new ArgumentException("");
		}
		TextureBrush textureBrush = (TextureBrush)BrushFactory.CreateBrush(brush);
		try
		{
			this.SetBitmap((Bitmap)textureBrush.Image);
			// The brush's raw image bytes decide the flag, which is also set when those bytes are
			// a metafile.
			this.useDefaultResolution = (ImageFileHelper.ReadImageInfoFromBytes(brush.GetImageData()).IsDefaultResolution() || ImageFileHelper.IsMetafileBytes(brush.GetImageData()));
		}
		finally
		{
			// The temporary brush is disposed whether or not taking its image succeeded.
			if (textureBrush != null)
			{
				textureBrush.Dispose();
			}
		}
	}

	/// <summary>
	/// Used by SaveImage to wrap a caller's bitmap directly in the field rather than building a new
	/// one.
	/// </summary>
	private BitmapWrapper(Bitmap source)
	{
		this.SetBitmap(source);
	}

	/// <summary>
	/// CMYK or YCCK images are converted to 24-bit RGB before any other member sees them, and the
	/// format is then read from whichever bitmap is held after conversion.
	/// </summary>
	private void SetBitmap(Bitmap source)
	{
		this.bitmap = source;
		if (this.HasCmykColorSpace())
		{
			this.ConvertToRgb24();
		}
		this.format = GetFileFormat(this.bitmap.RawFormat);
	}

	public void Dispose()
	{
		ReleaseBitmap();
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Clears the field after disposal, so a second call does nothing, but members that read the
	/// bitmap will fail afterwards.
	/// </summary>
	public void ReleaseBitmap()
	{
		if (this.bitmap != null)
		{
			this.bitmap.Dispose();
			this.bitmap = null;
		}
	}

	public int Width()
	{
		return this.bitmap.Width;
	}

	public int Height()
	{
		return this.bitmap.Height;
	}

	/// <summary>
	/// Returns 96 while the default-resolution flag is set, regardless of what the bitmap stores.
	/// </summary>
	public float HorizontalResolution()
	{
		if (!this.useDefaultResolution)
		{
			return this.bitmap.HorizontalResolution;
		}
		return 96f;
	}

	public float VerticalResolution()
	{
		if (!this.useDefaultResolution)
		{
			return this.bitmap.VerticalResolution;
		}
		return 96f;
	}

	public FileFormat Format()
	{
		return this.format;
	}

	public ColorModel GetColorModel()
	{
		return GetColorModel(NormalizePixelFormat(bitmap.PixelFormat));
	}

	public Bitmap GetBitmap()
	{
		return this.bitmap;
	}

	public void SetPixelColor(int x, int y, ArgbColor color)
	{
		this.bitmap.SetPixel(x, y, color.ToColor());
	}

	public int GetPixelArgb(int x, int y)
	{
		return this.bitmap.GetPixel(x, y).ToArgb();
	}

	/// <summary>
	/// Draws sourceRect of this bitmap into destRect of target with high-quality bicubic
	/// interpolation, scaling when the sizes differ; both rectangles are in pixels, and the target
	/// must not be indexed, since Graphics.FromImage rejects indexed formats.
	/// </summary>
	public void DrawInto(Rectangle sourceRect, BitmapWrapper target, Rectangle destRect)
	{
		using (Graphics graphics = Graphics.FromImage(target.bitmap))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(bitmap, destRect, sourceRect, GraphicsUnit.Pixel);
		}
	}

	/// <summary>
	/// Makes a wrapper the size of rect with this image's reported resolution and pixel format,
	/// then draws rect into its full bounds at 1:1; for example rect (10, 20, 100, 50) yields a
	/// 100×50 copy of that region. An indexed source gives a 32-bit ARGB result.
	/// </summary>
	public BitmapWrapper Crop(Rectangle rect)
	{
		BitmapWrapper result = new BitmapWrapper(rect.Width, rect.Height, HorizontalResolution(), VerticalResolution(), bitmap.PixelFormat);
		this.DrawInto(rect, result, result.GetBounds());
		return result;
	}

	/// <summary>
	/// Scales the whole image to width × height; dpiX and dpiY only set the result's stored
	/// resolution.
	/// </summary>
	public BitmapWrapper Resize(int width, int height, float dpiX, float dpiY)
	{
		BitmapWrapper result = new BitmapWrapper(width, height, dpiX, dpiY, bitmap.PixelFormat);
		this.DrawInto(this.GetBounds(), result, result.GetBounds());
		return result;
	}

	public Rectangle GetBounds()
	{
		return new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height);
	}

	public void SaveToFile(string path, FileFormat fileFormat)
	{
		using (Stream stream = File.Create(path))
		{
			this.SaveToStream(stream, fileFormat);
		}
	}

	/// <summary>
	/// Uses fixed defaults: JPEG quality 80 and TIFF LZW compression. Any other format, such as GIF
	/// or the metafile formats, throws InvalidOperationException.
	/// </summary>
	public void SaveToStream(Stream stream, FileFormat fileFormat)
	{
		switch (fileFormat)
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
		}
		throw new InvalidOperationException("cannot convert/save a bitmap to this format");
	}

	public void SaveAsJpeg(Stream stream, int quality)
	{
		// Each save method first applies the pending default resolution, which may replace and
		// dispose the current bitmap.
		this.EnsureDefaultResolution();
		BitmapWrapper.WriteJpeg(this.bitmap, stream, quality);
	}

	public void SaveAsPng(Stream stream)
	{
		this.EnsureDefaultResolution();
		// When GetPlatform returns 0, the encoder output is written directly; otherwise the PNG is
		// encoded into memory and copied chunk by chunk with a resolution chunk added, using the
		// stored resolution that EnsureDefaultResolution has just made final.
		if (EnvironmentHelper.GetPlatform() == 0)
		{
			BitmapWrapper.WritePng(bitmap, stream);
			return;
		}
		MemoryStream memoryStream = new MemoryStream();
		BitmapWrapper.WritePng(bitmap, memoryStream);
		BitmapWrapper.WritePngWithResolution(memoryStream, stream, (double)HorizontalResolution(), (double)VerticalResolution());
	}

	public void SaveAsBmp(Stream stream)
	{
		this.EnsureDefaultResolution();
		BitmapWrapper.WriteBmp(this.bitmap, stream);
	}

	public void SaveAsTiff(Stream stream, TiffCompressionCore compression)
	{
		this.EnsureDefaultResolution();
		using (TiffImageWriter writer = new TiffImageWriter())
		{
			writer.Save(this.bitmap, stream, compression, false);
		}
	}

	private static void WriteJpeg(Image image, Stream stream, int quality)
	{
		// The quality value travels as the only encoder parameter to the JPEG codec found by
		// CodecRegistry.
		ImageCodecInfo imageCodecInfo = CodecRegistry.FindEncoder(ImageFormat.Jpeg);
		EncoderParameters encoderParameters = new EncoderParameters();
		encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
		try
		{
			image.Save(stream, imageCodecInfo, encoderParameters);
		}
		catch (ExternalException)
		{
			stream.Position = 0L;
			using (Bitmap copy = new Bitmap(image))
			{
				copy.Save(stream, imageCodecInfo, encoderParameters);
			}
		}
	}

	private static void WritePng(Image image, Stream stream)
	{
		image.Save(stream, CodecRegistry.FindEncoder(ImageFormat.Png), null);
	}

	private static void WriteBmp(Image image, Stream stream)
	{
		image.Save(stream, CodecRegistry.FindEncoder(ImageFormat.Bmp), null);
	}

	/// <summary>
	/// Copies the bitmap, stamps 96 × 96 dpi on the copy, disposes the original and clears the
	/// flag, so the work happens at most once per wrapper.
	/// </summary>
	private void EnsureDefaultResolution()
	{
		if (this.useDefaultResolution)
		{
			Bitmap copy = new Bitmap(this.bitmap);
			copy.SetResolution(96f, 96f);
			this.bitmap.Dispose();
			this.bitmap = copy;
			this.useDefaultResolution = false;
		}
	}

	/// <summary>
	/// Re-renders 16-bit BMP data when GetPlatform is not 0; on platform 0, if either of the first
	/// two bytes differs from the expected value, or if the bit count is not 16, the same array is
	/// returned unchanged.
	/// </summary>
	public static byte[] NormalizeBmp16(byte[] data)
	{
		if (EnvironmentHelper.GetPlatform() == 0)
		{
			return data;
		}
		if (data[0] != 66)
		{
			return data;
		}
		if (data[1] != 77)
		{
			return data;
		}
		// pixelOffset is read as a 16-bit value at byte 10 and headerSize at byte 14; the
		// bit-count field is taken from offset 24 after a 12-byte header and from offset 28
		// otherwise.
		uint pixelOffset = BitConverter.ToUInt16(data, 10);
		uint headerSize = BitConverter.ToUInt32(data, 14);
		bool isCoreHeader = headerSize == 12u;
		int bitCountOffset;
		if (isCoreHeader)
		{
			bitCountOffset = 24;
		}
		else
		{
			bitCountOffset = 28;
		}
		uint bitCount = BitConverter.ToUInt16(data, bitCountOffset);
		if (bitCount != 16u)
		{
			return data;
		}
		// Decodes the data, clones it as a canvas, flips the decoded image vertically
		// (Rotate180FlipX equals a vertical flip), draws it onto the clone at positions chosen by
		// pixelOffset, then re-encodes the clone as BMP. Any pixelOffset other than the three
		// handled values draws nothing, so the clone is re-encoded as decoded.
		Image image = Image.FromStream(new MemoryStream(data));
		try
		{
			Image copy = (Image)image.Clone();
			try
			{
				using (Graphics graphics = ImageThumbnail.CreateGraphics(copy))
				{
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
					if (pixelOffset == 54u)
					{
						// For offset 54 the flipped image is drawn twice; with width 100, the
						// first draw at x = -94, one row up, puts source columns 94–99 into
						// columns 0–5, and the second draw at x = 6 fills columns 6–99 with source
						// columns 0–93.
						graphics.DrawImage(image, new Point(-(image.Width - 6), -1));
						graphics.DrawImage(image, new Point(6, 0));
					}
					else if (pixelOffset == 66u)
					{
						graphics.DrawImage(image, Point.Empty);
					}
					else if (pixelOffset == 70u)
					{
						// For offset 70, with width 100, the first draw at x = 92, one row down,
						// puts source columns 0–7 into columns 92–99, and the second draw at x =
						// -8 fills columns 0–91 with source columns 8–99.
						graphics.DrawImage(image, new Point(image.Width - 8, 1));
						graphics.DrawImage(image, new Point(-8, 0));
					}
					MemoryStream memoryStream = new MemoryStream();
					BitmapWrapper.WriteBmp(copy, memoryStream);
					// The bytes are taken before the finally blocks dispose the clone and the
					// decoded image.
					return memoryStream.ToArray();
				}
			}
			finally
			{
				if (copy != null)
				{
					((IDisposable)copy).Dispose();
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

	public ArgbColor[] GetPalette()
	{
		// Converts each palette entry in order into an ArgbColor.
		Color[] entries = bitmap.Palette.Entries;
		ArgbColor[] array = new ArgbColor[entries.Length];
		for (int i = 0; i < entries.Length; i++)
		{
			array[i] = ArgbColor.FromColor(entries[i]);
		}
		return array;
	}

	public ImageData ToBitmapData(bool binarize, bool flattenAlpha)
	{
		return this.ToBitmapDataWithMask(binarize, flattenAlpha, null);
	}

	public ImageData ToBitmapDataWithMask(bool binarize, bool flattenAlpha, ColorRange colorKey)
	{
		if (binarize)
		{
			// The binarize path skips locking and returns 1-bit grayscale bytes from
			// MonochromeConverter with no mask; flattenAlpha and colorKey are not used.
			MonochromeConverter binarizer = new MonochromeConverter();
			byte[] data = binarizer.ToBytes(this.bitmap);
			return new ImageData(data, null, false, ColorModel.GrayScale, 1);
		}
		BitmapData bitmapData = null;
		try
		{
			// Locking with the normalized format makes GDI+ deliver 16-bit and 48-bit pixels as
			// 24-bit RGB and unlisted formats as 32-bit ARGB, so the readers only see layouts they
			// accept.
			PixelFormat pixelFormat = BitmapWrapper.NormalizePixelFormat(this.bitmap.PixelFormat);
			bitmapData = this.bitmap.LockBits(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadOnly, pixelFormat);
			ColorModel colorModel = BitmapWrapper.GetColorModel(pixelFormat);
			switch (colorModel)
			{
			case ColorModel.Rgb:
				return BitmapWrapper.ReadRgbData(bitmapData, flattenAlpha, colorKey);
			case ColorModel.Indexed:
				return BitmapWrapper.ReadIndexedData(bitmapData, this.bitmap.Palette, colorKey);
			// No normalized format maps to GrayScale, so this branch throws just like the default.
			case ColorModel.GrayScale:
				throw new InvalidOperationException();
			default:
				throw new InvalidOperationException();
			}
		}
		finally
		{
			// UnlockBits runs even when a reader throws; if LockBits itself failed, bitmapData is
			// still null and nothing is unlocked.
			if (bitmapData != null)
			{
				this.bitmap.UnlockBits(bitmapData);
			}
		}
	}

	public ImageData CopyAsDrawing()
	{
		// Reads pixels through a 32-bit ARGB view without binarizing or flattening; the temporary
		// converted wrapper is disposed, but this wrapper is not when ToArgb32 returns it as is.
		BitmapWrapper wrapper = null;
		try
		{
			wrapper = this.ToArgb32();
			return wrapper.ToBitmapData(false, false);
		}
		finally
		{
			if (wrapper != this && wrapper != null)
			{
				wrapper.Dispose();
			}
		}
	}

	/// <summary>
	/// Maps each format to one that ReadRgbData or ReadIndexedData can read, and every result
	/// appears in GetColorModel's lists, so the public GetColorModel never reaches its throw.
	/// </summary>
	private static PixelFormat NormalizePixelFormat(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format16bppGrayScale:
		case PixelFormat.Format48bppRgb:
			return PixelFormat.Format24bppRgb;
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format32bppArgb:
			return pixelFormat;
		default:
			return PixelFormat.Format32bppArgb;
		}
	}

	/// <summary>
	/// Formats outside these lists, including the CMYK constant, throw InvalidOperationException.
	/// </summary>
	private static ColorModel GetColorModel(PixelFormat pixelFormat)
	{
		switch (pixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
		case PixelFormat.Format4bppIndexed:
		case PixelFormat.Format8bppIndexed:
			return ColorModel.Indexed;
		case PixelFormat.Format16bppRgb555:
		case PixelFormat.Format16bppRgb565:
		case PixelFormat.Format16bppArgb1555:
		case PixelFormat.Format24bppRgb:
		case PixelFormat.Format32bppRgb:
		case PixelFormat.Format32bppPArgb:
		case PixelFormat.Format32bppArgb:
		case PixelFormat.Format48bppRgb:
		case PixelFormat.Format64bppArgb:
		case PixelFormat.Format64bppPArgb:
			return ColorModel.Rgb;
		case PixelFormat.Format16bppGrayScale:
			return ColorModel.GrayScale;
		default:
			throw new InvalidOperationException();
		}
	}

	private static ImageData ReadRgbData(BitmapData bitmapData, bool flattenAlpha, ColorRange colorKey)
	{
		PixelFormat pixelFormat = bitmapData.PixelFormat;
		if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppRgb && pixelFormat != PixelFormat.Format32bppPArgb && pixelFormat != PixelFormat.Format32bppArgb)
		{
			throw new InvalidOperationException();
		}
		// A negative stride means bottom-up rows; this reader only walks forward from Scan0, so it
		// rejects that layout.
		if (bitmapData.Stride < 0)
		{
			throw new InvalidOperationException();
		}
		// RGB output is 3 bytes per pixel with no row padding; the mask holds one byte per pixel
		// only when there is an alpha channel or a colour key, and is zero-length otherwise. For
		// example, a 10×4 image with a colour key gives 120 RGB bytes and 40 mask bytes.
		byte[] rgb = new byte[bitmapData.Width * bitmapData.Height * 3];
		bool hasAlpha = (bitmapData.PixelFormat & PixelFormat.Alpha) != 0;
		bool needsMask = hasAlpha || colorKey != null;
		byte[] mask = new byte[needsMask ? bitmapData.Width * bitmapData.Height : 0];
		bool hasTransparency = false;
		int rgbIndex = 0;
		int maskIndex = 0;
		// Each row is copied whole, padding included, from rowAddress, which then advances by the
		// stride.
		byte[] row = new byte[bitmapData.Stride];
		long rowAddress = bitmapData.Scan0.ToInt64();
		// 32bppRgb has an unused fourth byte per pixel that must be skipped; 24-bit pixels have
		// none, and formats with alpha read it as the fourth byte.
		bool skipPadding = bitmapData.PixelFormat == PixelFormat.Format32bppRgb;
		for (int y = 0; y < bitmapData.Height; y++)
		{
			Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
			int offset = 0;
			for (int x = 0; x < bitmapData.Width; x++)
			{
				// Memory order is blue, green, red, and the output is stored as red, green, blue.
				byte blue = row[offset++];
				byte green = row[offset++];
				byte red = row[offset++];
				rgb[rgbIndex + 2] = blue;
				rgb[rgbIndex + 1] = green;
				rgb[rgbIndex] = red;
				rgbIndex += 3;
				byte alpha = 255;
				if (hasAlpha)
				{
					alpha = row[offset++];
				}
				else if (skipPadding)
				{
					offset++;
				}
				if (needsMask)
				{
					// A pixel inside the colour-key range gets alpha 0 whatever its own alpha was;
					// any alpha below 255 marks the image as transparent.
					if (colorKey != null && colorKey.Contains(red, green, blue))
					{
						alpha = 0;
					}
					if (alpha < 255)
					{
						hasTransparency = true;
					}
					mask[maskIndex++] = alpha;
				}
			}
			rowAddress += bitmapData.Stride;
		}
		// hadTransparency keeps the original answer after flattening clears hasTransparency.
		bool hadTransparency = hasTransparency;
		if (flattenAlpha && hasTransparency)
		{
			for (int i = 0; i < mask.Length; i++)
			{
				// The weight equals mask/255: alpha 255 gives 255^255 = 0 and a weight of 1, alpha
				// 0 gives a weight of 0, and alpha 128 gives 127 and about 0.502. Each channel is
				// then interpolated with 255 by that weight. The mask cannot be empty here,
				// because hasTransparency is only set when it was allocated.
				float weight = 1f - (mask[i] ^ 255) / 255f;
				int index = i * 3;
				rgb[index] = (byte)ArgbColor.Interpolate(255, rgb[index], weight);
				rgb[index + 1] = (byte)ArgbColor.Interpolate(255, rgb[index + 1], weight);
				rgb[index + 2] = (byte)ArgbColor.Interpolate(255, rgb[index + 2], weight);
			}
			mask = ArrayHelpers.EmptyBytes;
			hasTransparency = false;
		}
		return new ImageData(rgb, mask, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
	}

	private static ImageData ReadIndexedData(BitmapData bitmapData, ColorPalette palette, ColorRange colorKey)
	{
		int bitsPerPixel;
		switch (bitmapData.PixelFormat)
		{
		case PixelFormat.Format1bppIndexed:
			bitsPerPixel = 1;
			break;
		case PixelFormat.Format4bppIndexed:
			bitsPerPixel = 4;
			break;
		case PixelFormat.Format8bppIndexed:
			bitsPerPixel = 8;
			break;
		default:
			throw new InvalidOperationException();
		}
		if (bitmapData.Stride < 0)
		{
			throw new InvalidOperationException();
		}
		// Rows are packed to whole bytes; a width of 10 gives ceil(1.25) = 2 bytes at 1 bpp and 5
		// bytes at 4 bpp, and indices holds rowLength × height bytes with no stride padding.
		int rowLength = (int)Math.Ceiling((float)bitmapData.Width * (float)bitsPerPixel / 8f);
		byte[] indices = new byte[rowLength * bitmapData.Height];
		// A mask is built only for a colour key or a palette with any non-opaque entry.
		bool needsMask = colorKey != null || HasTransparentEntry(palette);
		byte[] mask = new byte[needsMask ? bitmapData.Width * bitmapData.Height : 0];
		int maskIndex = 0;
		bool hasTransparency = false;
		int rowOffset = 0;
		long rowAddress = bitmapData.Scan0.ToInt64();
		for (int y = 0; y < bitmapData.Height; y++)
		{
			// Only rowLength bytes are copied per row, dropping stride padding, while rowAddress
			// still advances by the full stride.
			Marshal.Copy(new IntPtr(rowAddress), indices, rowOffset, rowLength);
			if (needsMask)
			{
				for (int x = 0; x < bitmapData.Width; x++)
				{
					ArgbColor color = GetPaletteColor(indices, bitsPerPixel, palette, rowOffset, x);
					// Each pixel's alpha comes from its palette entry, forced to 0 when the
					// entry's colour is in the key range.
					byte alpha = (byte)color.Alpha;
					if (colorKey != null && colorKey.Contains(color))
					{
						alpha = 0;
					}
					mask[maskIndex++] = alpha;
					if (alpha < 255)
					{
						hasTransparency = true;
					}
				}
			}
			rowOffset += rowLength;
			rowAddress += bitmapData.Stride;
		}
		return new ImageData(indices, mask, hasTransparency, ColorModel.Indexed, bitsPerPixel);
	}

	private static bool HasTransparentEntry(ColorPalette palette)
	{
		// Returns true at the first entry whose alpha is not 255; an empty palette gives false.
		Color[] entries = palette.Entries;
		for (int i = 0; i < entries.Length; i++)
		{
			Color color = entries[i];
			if (color.A != 255)
			{
				return true;
			}
		}
		return false;
	}

	private static ArgbColor GetPaletteColor(byte[] data, int bitsPerPixel, ColorPalette palette, int rowOffset, int x)
	{
		// Finds the byte with floor(x·bpp/8) and takes bpp bits starting at shift x·bpp mod 8. For
		// 4 bpp and x = 3: byteIndex 1, shift 4, bitMask 15, so paletteIndex is (value & 0xF0) >>
		// 4, the high four bits of byte 1; at 8 bpp the shift is always 0 and the whole byte is
		// used.
		int byteIndex = (int)Math.Floor((float)x * (float)bitsPerPixel / 8f);
		byte value = data[rowOffset + byteIndex];
		int shift = x * bitsPerPixel % 8;
		int bitMask = (1 << bitsPerPixel) - 1;
		int paletteIndex = (value & bitMask << shift) >> shift;
		return ArgbColor.FromColor(palette.Entries[paletteIndex]);
	}

	public static Image LoadImage(Stream stream)
	{
		// GDI+ needs the stream to stay open for as long as the returned image is used.
		return Image.FromStream(stream);
	}

	public static void SaveImage(Image image, Stream stream)
	{
		// Picks the output encoding from the image's own RawFormat rather than from a requested
		// format.
		switch (BitmapWrapper.GetFileFormat(image.RawFormat))
		{
		case FileFormat.Emf:
		case FileFormat.Wmf:
			BitmapWrapper.SaveMetafile((Metafile)image, stream);
			return;
		case FileFormat.Jpeg:
		{
			// Clearing the field afterwards detaches the caller's image so it is not released
			// through this wrapper; the wrapper itself is never disposed.
			BitmapWrapper jpegWrapper = new BitmapWrapper((Bitmap)image);
			jpegWrapper.SaveAsJpeg(stream, 80);
			jpegWrapper.bitmap = null;
			return;
		}
		case FileFormat.MacPICT:
		case FileFormat.Png:
		case FileFormat.Bmp:
		case FileFormat.Tiff:
		case FileFormat.Gif:
		// Every other format, including GIF, TIFF and BMP, is re-encoded as PNG; the cast requires
		// image to be a Bitmap.
		default:
		{
			BitmapWrapper pngWrapper = new BitmapWrapper((Bitmap)image);
			pngWrapper.SaveAsPng(stream);
			pngWrapper.bitmap = null;
			break;
		}
		}
	}

	private static void SaveMetafile(Metafile metafile, Stream stream)
	{
		// A 1×1 bitmap set to the metafile's resolution only supplies a device context that serves
		// as the reference for recording a new EMF+ dual metafile into stream, which draws the
		// source at its header bounds.
		BitmapWrapper wrapper = new BitmapWrapper(1, 1);
		try
		{
			wrapper.GetBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
			using (Graphics graphics = ImageThumbnail.CreateGraphics(wrapper.GetBitmap()))
			{
				IntPtr hdc = graphics.GetHdc();
				try
				{
					using (Metafile target = new Metafile(stream, hdc, EmfType.EmfPlusDual))
					{
						using (Graphics targetGraphics = ImageThumbnail.CreateGraphics(target))
						{
							Rectangle bounds = metafile.GetMetafileHeader().Bounds;
							// Disposing targetGraphics finishes the drawing before the stream is
							// flushed, and the recorded metafile is disposed afterwards.
							targetGraphics.DrawImageUnscaled(metafile, bounds);
						}
						stream.Flush();
					}
				}
				finally
				{
					// The device context is released in finally even if recording throws, before
					// graphics is disposed.
					graphics.ReleaseHdc(hdc);
				}
			}
		}
		finally
		{
			if (wrapper != null)
			{
				((IDisposable)wrapper).Dispose();
			}
		}
	}

	private static void WritePngWithResolution(Stream source, Stream target, double dpiX, double dpiY)
	{
		// Rewinds source, copies the 8-byte signature, then reads each chunk's length, type, data
		// and CRC and writes them back unchanged, stopping after the chunk that matches the final
		// type comparison.
		source.Position = 0L;
		BigEndianReader3 reader = new BigEndianReader3(source);
		BigEndianWriter2 writer = new BigEndianWriter2(target);
		byte[] signature = reader.ReadBytes(8);
		writer.WriteBytes(signature, 0, 8);
		bool hasResolution = false;
		while (true)
		{
			uint length = reader.ReadBigEndianUInt32();
			byte[] type = reader.ReadBytes(4);
			byte[] chunkData = reader.ReadBytes((int)length);
			uint crc = reader.ReadBigEndianUInt32();
			string chunkType = Encoding.ASCII.GetString(type);
			if (chunkType == "")
			{
				hasResolution = true;
			}
			if (chunkType == "" && !hasResolution)
			{
				// The added chunk has length 9, four type bytes, horizontal and vertical pixels
				// per metre, a unit byte of 1, then a 32-bit zero; 96 dpi on both axes writes 3780
				// twice.
				writer.WriteBigEndianUInt32(9u);
				writer.WriteBytes(new byte[]
				{
					112,
					72,
					89,
					115
				}, 0, 4);
				writer.WriteBigEndianUInt32(Convert.ToUInt32(Math.Round(dpiX / MetresPerInch)));
				writer.WriteBigEndianUInt32(Convert.ToUInt32(Math.Round(dpiY / MetresPerInch)));
				writer.WriteByte(1);
				writer.WriteBigEndianUInt32(0u);
				// Set so that at most one chunk is added per stream.
				hasResolution = true;
			}
			writer.WriteBigEndianUInt32(length);
			writer.WriteBytes(type, 0, 4);
			writer.WriteBytes(chunkData, 0, (int)length);
			writer.WriteBigEndianUInt32(crc);
			if (chunkType == "")
			{
				break;
			}
		}
		writer.Flush();
	}

	private void ConvertToRgb24()
	{
		// SetBitmap calls this before any constructor sets useDefaultResolution, so the new bitmap
		// takes the source's stored resolution; clearing converted's field leaves this wrapper as
		// the only owner of the new bitmap.
		BitmapWrapper converted = new BitmapWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format24bppRgb);
		Rectangle bounds = this.GetBounds();
		this.DrawInto(bounds, converted, bounds);
		this.bitmap.Dispose();
		this.bitmap = converted.bitmap;
		converted.bitmap = null;
	}

	private BitmapWrapper ToArgb32()
	{
		// Returns this when the format is already 32-bit ARGB, otherwise a new wrapper the caller
		// must dispose; premultiplied ARGB counts as different and is converted.
		if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb)
		{
			BitmapWrapper converted = new BitmapWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format32bppArgb);
			Rectangle bounds = this.GetBounds();
			this.DrawInto(bounds, converted, bounds);
			return converted;
		}
		return this;
	}

	/// <summary>
	/// Replaces the image with a mask of the same size: pixels inside the range become fully
	/// transparent and every other pixel becomes opaque black, so the original colours are
	/// discarded. Each pixel is read and written one by one with GetPixel and SetPixel.
	/// </summary>
	public void ApplyColorKeyMask(ColorRange colorKey)
	{
		Color transparent = Color.FromArgb(0, 0, 0, 0);
		Color black = Color.Black;
		BitmapWrapper mask = new BitmapWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format32bppArgb);
		for (int y = 0; y < this.bitmap.Height; y++)
		{
			for (int x = 0; x < this.bitmap.Width; x++)
			{
				ArgbColor pixel = ArgbColor.FromColor(this.bitmap.GetPixel(x, y));
				Color value;
				if (!colorKey.Contains(pixel))
				{
					value = black;
				}
				else
				{
					value = transparent;
				}
				mask.bitmap.SetPixel(x, y, value);
			}
		}
		this.bitmap.Dispose();
		this.bitmap = mask.bitmap;
		mask.bitmap = null;
	}

	public void ApplyImageAttributes(Layer2 layer)
	{
		// ApplyAttributes disposes the previous bitmap and returns a filtered copy.
		this.bitmap = BitmapWrapper.ApplyAttributes(this.bitmap, layer);
	}

	public bool HasCmykColorSpace()
	{
		ImageFlags flags = (ImageFlags)this.bitmap.Flags;
		if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
		{
			return true;
		}
		if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
		{
			return true;
		}
		return this.bitmap.PixelFormat == (PixelFormat)CmykPixelFormat;
	}

	private static ColorMap[] ToColorMaps(NodePair[] pairs)
	{
		// Each pair maps its Second colour to its First colour.
		ColorMap[] array = new ColorMap[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			ColorMap colorMap = new ColorMap();
			colorMap.OldColor = pairs[i].Second.ToColor();
			colorMap.NewColor = pairs[i].First.ToColor();
			array[i] = colorMap;
		}
		return array;
	}

	private static void ApplyColorKey(ImageAttributes attributes, ColorRange range)
	{
		// GDI+ makes colours between the two bounds transparent when drawing with these
		// attributes.
		attributes.SetColorKey(range.LowerBound().ToColor(), range.UpperBound().ToColor());
	}

	private static ColorMatrix ToColorMatrix(ColorMatrix3 matrix)
	{
		// Copies all 25 entries of the 5×5 matrix.
		ColorMatrix colorMatrix = new ColorMatrix();
		for (int row = 0; row < 5; row++)
		{
			for (int column = 0; column < 5; column++)
			{
				colorMatrix[row, column] = matrix[row, column];
			}
		}
		return colorMatrix;
	}

	public void ApplyColorMode(ImageColorOptions options)
	{
		// Images for which IsLargeImage returns true are left untouched.
		if (ImageFileHelper.IsLargeImage(this.bitmap.Width, this.bitmap.Height))
		{
			return;
		}
		bool isBlackAndWhite = options.ColorMode == ImageColorModeCore.BlackAndWhite;
		// In black-and-white mode the tone curve runs before the threshold, so it shifts which
		// pixels end up light or dark; in the other modes the mode matrix runs first and the curve
		// adjusts its output.
		if (isBlackAndWhite)
		{
			Bitmap adjusted = BitmapWrapper.ApplyToneCurve(this.bitmap, options.Softness, options.Strength);
			this.bitmap = BitmapWrapper.ApplyColorMode(adjusted, options.ColorMode);
		}
		else
		{
			Bitmap converted = BitmapWrapper.ApplyColorMode(this.bitmap, options.ColorMode);
			this.bitmap = BitmapWrapper.ApplyToneCurve(converted, options.Softness, options.Strength);
		}
	}

	private static Bitmap ApplyColorMode(Bitmap source, ImageColorModeCore mode)
	{
		switch (mode)
		{
		case ImageColorModeCore.None:
			return source;
		case ImageColorModeCore.Grayscale:
		{
			Layer2 grayscaleLayer = new Layer2();
			grayscaleLayer.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
			return BitmapWrapper.ApplyAttributes(source, grayscaleLayer);
		}
		case ImageColorModeCore.BlackAndWhite:
		{
			Layer2 blackAndWhiteLayer = new Layer2();
			blackAndWhiteLayer.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
			// CreateImageAttributes passes Opacity to SetThreshold when the layer reports it
			// valid, so 0.5 becomes the cut between black and white after the grayscale matrix.
			blackAndWhiteLayer.Opacity = 0.5f;
			return BitmapWrapper.ApplyAttributes(source, blackAndWhiteLayer);
		}
		default:
			throw new InvalidOperationException("");
		}
	}

	private static Bitmap ApplyToneCurve(Bitmap source, float softness, float strength)
	{
		// When strength and softness are both near their neutral values, the same bitmap is
		// returned without being disposed.
		if (ImageColorOptions.IsNearCenter(strength) && ImageColorOptions.IsNearMidpoint(softness))
		{
			return source;
		}
		Layer2 layer = new Layer2();
		layer.MergeTarget(ColorMatrixFactory.CreateToneMatrix(softness, strength));
		return BitmapWrapper.ApplyAttributes(source, layer);
	}

	private static Bitmap ApplyAttributes(Bitmap source, Layer2 layer)
	{
		// Consumes source: it is disposed after drawing, so callers must use only the returned
		// bitmap, which is 32-bit ARGB and carries the source's resolution.
		ImageAttributes imageAttributes = BitmapWrapper.CreateImageAttributes(layer);
		Bitmap result = new Bitmap(source.Width, source.Height);
		result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
		using (Graphics graphics = ImageThumbnail.CreateGraphics(result))
		{
			graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
		}
		source.Dispose();
		return result;
	}

	private static ImageAttributes CreateImageAttributes(Layer2 layer)
	{
		// Sets only the adjustments the layer asks for: a threshold when opacity is valid, a remap
		// table when there are elements, a matrix when the target is not the identity, and a
		// colour key when a handler is present.
		ImageAttributes imageAttributes = new ImageAttributes();
		if (layer.IsOpacityValid)
		{
			imageAttributes.SetThreshold(layer.Opacity);
		}
		if (layer.Elements.Length > 0)
		{
			imageAttributes.SetRemapTable(BitmapWrapper.ToColorMaps(layer.Elements));
		}
		if (!layer.Target.IsIdentity())
		{
			imageAttributes.SetColorMatrix(BitmapWrapper.ToColorMatrix(layer.Target));
		}
		if (layer.Handler != null)
		{
			BitmapWrapper.ApplyColorKey(imageAttributes, layer.Handler);
		}
		return imageAttributes;
	}

	private static FileFormat GetFileFormat(System.Drawing.Imaging.ImageFormat imageFormat)
	{
		// ImageFormat.Equals compares the format GUIDs; any format not tested here returns
		// Unknown.
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
		{
			return FileFormat.Jpeg;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
		{
			return FileFormat.Png;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
		{
			return FileFormat.Bmp;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif))
		{
			return FileFormat.Gif;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
		{
			return FileFormat.Tiff;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf))
		{
			return FileFormat.Wmf;
		}
		if (imageFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
		{
			return FileFormat.Emf;
		}
		return FileFormat.Unknown;
	}
}
