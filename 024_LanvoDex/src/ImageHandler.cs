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
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// Wraps a GDI+ bitmap for reading, converting and saving image data.
/// </summary>
[SecuritySafeCritical]
internal class ImageHandler : IDisposable
{
	#region Constants
	/// <summary>
	/// The number of meters per inch.
	/// </summary>
	private const double Metric = 0.0254;

	/// <summary>
	/// The GDI+ pixel format value for 32 bpp CMYK images.
	/// </summary>
	private const int Format32bppCmyk = 8207;
	#endregion

	#region Fields
	/// <summary>
	/// The underlying GDI+ Image object.
	/// </summary>
	private Bitmap _image;

	/// <summary>
	/// The native file format for the image.
	/// </summary>
	private FileFormat _format;

	/// <summary>
	/// Indicates whether the image resolution is treated as 96 DPI.
	/// </summary>
	private bool _isDefaultResolution;
	#endregion

	#region Constructors
	/// <overloads>
	/// Initializes a managed image.
	/// </overloads>
	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="width">The pixel width of the image.</param>
	/// <param name="height">The pixel height of the image.</param>
	public ImageHandler(int width, int height)
		: this(width, height, 96, 96)
	{
	}

	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="width">The pixel width of the image.</param>
	/// <param name="height">The pixel height of the image.</param>
	/// <param name="xResolution">The DPI resolution of the image in the x axis.</param>
	/// <param name="yResolution">The DPI resolution of the image in the y axis.</param>
	public ImageHandler(int width, int height, float xResolution, float yResolution)
		: this(width, height, xResolution, yResolution, PixelFormat.Format32bppArgb)
	{
	}

	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="width">The pixel width of the image.</param>
	/// <param name="height">The pixel height of the image.</param>
	/// <param name="xResolution">The DPI resolution of the image in the x axis.</param>
	/// <param name="yResolution">The DPI resolution of the image in the y axis.</param>
	/// <param name="format">The pixel format of the image.</param>
	public ImageHandler(int width, int height, float xResolution, float yResolution,
		PixelFormat format)
	{
		if (GetColorModel(format) == ColorModel.Indexed)
			format = PixelFormat.Format32bppArgb;

		Bitmap image = new Bitmap(width, height, format);
		image.SetResolution(xResolution, yResolution);
		InitImage(image);
	}

	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="width">The pixel width of the image.</param>
	/// <param name="height">The pixel height of the image.</param>
	/// <param name="stride">The length in bytes of a row of pixels in the image.</param>
	/// <param name="format">The pixel format of the image.</param>
	/// <param name="data">The binary image data.</param>
	/// <param name="palette">An array of <see cref="Color2"/>, or <see langword="null"/>
	/// if the image does not use color palette.</param>
	public ImageHandler(int width, int height, int stride, PixelFormat format,
		byte[] data, Color2[] palette)
	{
		Bitmap image = new Bitmap(width, height, format);
		try
		{
			if (palette != null)
			{
				ColorPalette imagePalette = image.Palette;
				for (int i = 0; i < imagePalette.Entries.Length && i < palette.Length; i++)
					imagePalette.Entries[i] = palette[i].zmr();
				image.Palette = imagePalette;
			}

			BitmapData bmpData = image.LockBits(new Rectangle(0, 0, width, height),
				ImageLockMode.WriteOnly, format);
			try { System.Runtime.InteropServices.Marshal.Copy(data, 0, bmpData.Scan0, data.Length); }
			finally { image.UnlockBits(bmpData); }

			InitImage(image);
		}
		catch
		{
			image.Dispose();
			throw;
		}
	}

	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="data">The file data.</param>
	public ImageHandler(byte[] data)
	{
		try { InitImage(new Bitmap(new MemoryStream(data))); }
		catch (ArgumentException)
		{
			if (ImageUtils.ilj(data))
			{
				BinaryReader reader = new BinaryReader(new MemoryStream(data));
				data = ImageUtils.iko(reader, data.Length);
				InitImage(new Bitmap(new MemoryStream(data)));
			}
			else
				throw;
		}

		_isDefaultResolution = ImageUtils.iks(data).imd();
	}

	/// <summary>
	/// Initializes a managed image.
	/// </summary>
	/// <param name="brush">The source texture brush.</param>
	public ImageHandler(PsBrush brush)
	{
		switch (brush.qna())
		{
			case PsBrushType.Texture:
				TextureBrush textureBrush = (TextureBrush)TextureBrushFactory.xhy((PsTexture)brush);
				try
				{
					InitImage((Bitmap)textureBrush.Image);
					_isDefaultResolution = ImageUtils.iks(brush.qnl())
						.imd() || ImageUtils.ikn(brush.qnl());
				}
				finally
				{
					if (textureBrush != null) textureBrush.Dispose();
				}
				break;

			default: throw new ArgumentException(PdfNamedAction.b("", 5));
		}
	}

	private ImageHandler(Bitmap image)
	{
		InitImage(image);
	}

	private void InitImage(Bitmap image)
	{
		_image = image;
		if (IsCmyk())
			ConvertTo24Bpp();

		_format = GetFileFormat(_image.RawFormat);
	}

	public void Dispose()
	{
		ReleaseImage();
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Disposes the underlying image.
	/// </summary>
	public void ReleaseImage()
	{
		if (_image != null)
		{
			_image.Dispose();
			_image = null;
		}
	}
	#endregion

	#region Properties
	/// <summary>
	/// Gets the pixel width of the image.
	/// </summary>
	public int Width
	{
		get
		{
			int width = _image.Width;
			return width;
		}
	}

	/// <summary>
	/// Gets the pixel height of the image.
	/// </summary>
	public int Height
	{
		get
		{
			int height = _image.Height;
			return height;
		}
	}

	/// <summary>
	/// Gets the DPI resolution of the image in the x axis.
	/// </summary>
	public float XResolution
	{
		get
		{
			float xResolution = _isDefaultResolution ? 96 :
				_image.HorizontalResolution;
			return xResolution;
		}
	}

	/// <summary>
	/// Gets the DPI resolution of the image in the y axis.
	/// </summary>
	public float YResolution
	{
		get
		{
			float yResolution = _isDefaultResolution ? 96 :
				_image.VerticalResolution;
			return yResolution;
		}
	}

	/// <summary>
	/// Gets the native image file format of the image.
	/// </summary>
	public FileFormat Format
	{
		get
		{
			FileFormat format = _format;
			return format;
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// Gets the color model of the image.
	/// </summary>
	public ColorModel GetNativeColorModel()
	{
		ColorModel colorModel = GetColorModel(GetNativePixelFormat(_image.PixelFormat));
		return colorModel;
	}

	/// <summary>
	/// Gets the underlying GDI+ Image object.
	/// </summary>
	public Bitmap GetImage()
	{
		Bitmap image = _image;
		return image;
	}

	/// <summary>
	/// Sets the color of the pixel at the specified coordinates.
	/// </summary>
	/// <param name="x">The horizontal distance to the point in pixels.</param>
	/// <param name="y">The vertical distance to the point in pixels.</param>
	/// <param name="color">Color of the pixel.</param>
	public void SetPixel(int x, int y, Color2 color)
	{
		_image.SetPixel(x, y, color.zmr());
	}

	/// <summary>
	/// Gets the color of a pixel at the specified coordinates.
	/// </summary>
	/// <param name="x">The horizontal distance to the point in pixels.</param>
	/// <param name="y">The vertical distance to the point in pixels.</param>
	/// <returns>32-bit ARGB code of the pixel color at the specified coordinates.</returns>
	public int GetPixel(int x, int y)
	{
		int argb = _image.GetPixel(x, y).ToArgb();
		return argb;
	}

	/// <summary>
	/// Draws a portion of the image into another image,
	/// stretching or shrinking it if necessary.
	/// </summary>
	/// <param name="sourceRect">The portion of this image to draw.</param>
	/// <param name="targetImage">The image to draw into.</param>
	/// <param name="destinationRect">The portion of the target image to draw into.</param>
	public void Draw(Rectangle sourceRect, ImageHandler targetImage,
		Rectangle destinationRect)
	{
		using (Graphics graphics = Graphics.FromImage(targetImage._image))
		{
			graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
			graphics.DrawImage(_image, destinationRect, sourceRect, GraphicsUnit.Pixel);
		}
	}

	/// <summary>
	/// Creates a new managed image and initializes it with the specified
	/// rectangular portion of the image.
	/// </summary>
	/// <param name="rect">The portion of the image to copy.</param>
	/// <returns>A new managed image that is the specified portion
	/// of the source image.</returns>
	public ImageHandler Crop(Rectangle rect)
	{
		ImageHandler cropped = new ImageHandler(rect.Width, rect.Height, XResolution,
			YResolution, _image.PixelFormat);
		Draw(rect, cropped, cropped.GetBounds());
		return cropped;
	}

	/// <summary>
	/// Creates a new managed image and initializes it with the
	/// specified resolution.
	/// </summary>
	/// <param name="width">The pixel width of the new image.</param>
	/// <param name="height">The pixel height of the new image.</param>
	/// <param name="xResolution">The DPI resolution of the new image in 
	/// the x axis.</param>
	/// <param name="yResolution">The DPI resolution of the new image in
	/// the y axis.</param>
	/// <returns>A new managed image.</returns>
	public ImageHandler Redraw(int width, int height, float xResolution, float yResolution)
	{
		ImageHandler redrawn = new ImageHandler(width, height, xResolution, yResolution,
			_image.PixelFormat);
		Draw(GetBounds(), redrawn, redrawn.GetBounds());
		return redrawn;
	}

	/// <summary>
	/// Gets the pixel bounds of the image.
	/// </summary>
	public Rectangle GetBounds()
	{
		return new Rectangle(0, 0, _image.Width, _image.Height);
	}

	/// <summary>
	/// Determines whether the image uses a CMYK or YCCK color space.
	/// </summary>
	public bool IsCmyk()
	{
		ImageFlags flags = (ImageFlags)_image.Flags;
		if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
			return true;
		if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
			return true;

		return _image.PixelFormat == (PixelFormat)Format32bppCmyk;
	}

	/// <summary>
	/// Applies the color mode, brightness and contrast to the image.
	/// </summary>
	/// <param name="adjustment">The adjustment to apply.</param>
	public void ApplyAdjustment(ImageAdjustment adjustment)
	{
		if (ImageUtils.iko(_image.Width, _image.Height))
			return;

		bool isBlackAndWhite = adjustment.lce() == ImageColorModeCore.BlackAndWhite;
		if (isBlackAndWhite)
		{
			Bitmap adjusted = SetImageAttributes(_image, adjustment.lcg(), adjustment.lcf());
			_image = SetImageAttributes(adjusted, adjustment.lce());
			return;
		}

		Bitmap image = SetImageAttributes(_image, adjustment.lce());
		_image = SetImageAttributes(image, adjustment.lcg(), adjustment.lcf());
	}

	/// <summary>
	/// Applies the filter to the image.
	/// </summary>
	/// <param name="filter">The filter to apply.</param>
	public void ApplyFilter(ImageFilter filter)
	{
		_image = SetImageAttributes(_image, filter);
	}

	/// <summary>
	/// Replaces the image by a stencil that is transparent where the
	/// mask matches and black elsewhere.
	/// </summary>
	/// <param name="mask">The mask to apply.</param>
	public void ApplyMask(PixelMask mask)
	{
		Color transparentColor = Color.FromArgb(0, 0, 0, 0);
		Color blackColor = Color.Black;

		ImageHandler result = new ImageHandler(Width, Height, XResolution, YResolution,
			PixelFormat.Format32bppArgb);

		for (int x = 0; x < _image.Width; x++)
		{
			for (int y = 0; y < _image.Height; y++)
			{
				Color2 color = Color2.zmq(_image.GetPixel(x, y));
				result._image.SetPixel(x, y, mask.nvi(color) ? transparentColor :
					blackColor);
			}
		}

		_image.Dispose();
		_image = result._image;
		result._image = null;
	}

	/// <summary>
	/// Gets all color entries in the palette of the image.
	/// </summary>
	/// <returns>An array of all color entries in the palette.</returns>
	public Color2[] GetPalette()
	{
		Color[] entries = _image.Palette.Entries;
		Color2[] colors = new Color2[entries.Length];
		for (int i = 0; i < entries.Length; i++)
			colors[i] = Color2.zmq(entries[i]);

		return colors;
	}

	/// <summary>
	/// Gets the raw pixel data of the image.
	/// </summary>
	public RawImageData GetData(bool monochrome, bool flattenAlpha)
	{
		return GetData(monochrome, flattenAlpha, null);
	}

	/// <summary>
	/// Gets the raw pixel data of the image.
	/// </summary>
	/// <param name="monochrome">Whether to extract the image as 1-bit gray data.</param>
	/// <param name="flattenAlpha">Whether to blend transparent RGB pixels onto white.</param>
	/// <param name="mask">The mask that marks transparent pixels, or <see langword="null"/>.</param>
	public RawImageData GetData(bool monochrome, bool flattenAlpha, PixelMask mask)
	{
		if (monochrome)
		{
			RawImageExtractor extractor = new RawImageExtractor();
			byte[] bits = extractor.abxq(_image);
			return new RawImageData(bits, null, false, ColorModel.GrayScale, 1);
		}

		BitmapData bitmapData = null;
		try
		{
			PixelFormat pixelFormat = GetNativePixelFormat(_image.PixelFormat);
			bitmapData = _image.LockBits(new Rectangle(0, 0,
				_image.Width, _image.Height), ImageLockMode.ReadOnly, pixelFormat);

			switch (GetColorModel(pixelFormat))
			{
				case ColorModel.Rgb:
					return GetRgbData(bitmapData, flattenAlpha, mask);
				case ColorModel.Indexed:
					return GetIndexedData(bitmapData, _image.Palette, mask);
				default:
					throw new InvalidOperationException(PdfNamedAction.b("", 5));
			}
		}
		finally
		{
			if (bitmapData != null)
				_image.UnlockBits(bitmapData);
		}
	}

	/// <summary>
	/// Gets the raw pixel data of the image as 32 bpp ARGB.
	/// </summary>
	public RawImageData GetArgbData()
	{
		ImageHandler argbImage = null;
		RawImageData data;
		try
		{
			argbImage = To32bppArgb();
			data = argbImage.GetData(false, false);
		}
		finally
		{
			if (argbImage != this && argbImage != null)
				argbImage.Dispose();
		}

		return data;
	}
	#endregion

	#region Static methods
	/// <summary>
	/// Gets the pixel format used to read the data of an image with the
	/// specified pixel format.
	/// </summary>
	/// <param name="pixelFormat">The pixel format of the image.</param>
	/// <returns>The pixel format to read the data in.</returns>
	private static PixelFormat GetNativePixelFormat(PixelFormat pixelFormat)
	{
		PixelFormat format;
		switch (pixelFormat)
		{
			case PixelFormat.Format1bppIndexed:
			case PixelFormat.Format4bppIndexed:
			case PixelFormat.Format8bppIndexed:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
				format = pixelFormat;
				break;

			case PixelFormat.Format16bppGrayScale:
			case PixelFormat.Format16bppRgb555:
			case PixelFormat.Format16bppRgb565:
			case PixelFormat.Format48bppRgb:
				format = PixelFormat.Format24bppRgb;
				break;

			default:
				format = PixelFormat.Format32bppArgb;
				break;
		}

		return format;
	}

	/// <summary>
	/// Gets the color model for the specified pixel format.
	/// </summary>
	/// <param name="pixelFormat">The pixel format.</param>
	/// <returns>One of <see cref="ColorModel"/> values.</returns>
	private static ColorModel GetColorModel(PixelFormat pixelFormat)
	{
		ColorModel colorModel;
		switch (pixelFormat)
		{
			case PixelFormat.Format16bppGrayScale:
				colorModel = ColorModel.GrayScale;
				break;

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
				colorModel = ColorModel.Rgb;
				break;

			case PixelFormat.Format1bppIndexed:
			case PixelFormat.Format4bppIndexed:
			case PixelFormat.Format8bppIndexed:
				colorModel = ColorModel.Indexed;
				break;

			default: throw new InvalidOperationException(PdfNamedAction.b("", 3));
		}

		return colorModel;
	}

	/// <summary>
	/// Gets the GDI+ file format that matches the specified image format.
	/// </summary>
	private static FileFormat GetFileFormat(ImageFormat imageFormat)
	{
		if (imageFormat.Equals(ImageFormat.Jpeg))
			return FileFormat.Jpeg;
		if (imageFormat.Equals(ImageFormat.Png))
			return FileFormat.Png;
		if (imageFormat.Equals(ImageFormat.Emf))
			return FileFormat.Emf;
		if (imageFormat.Equals(ImageFormat.Wmf))
			return FileFormat.Wmf;
		if (imageFormat.Equals(ImageFormat.Bmp))
			return FileFormat.Bmp;
		if (imageFormat.Equals(ImageFormat.Gif))
			return FileFormat.Gif;
		if (imageFormat.Equals(ImageFormat.Tiff))
			return FileFormat.Tiff;

		return FileFormat.Unknown;
	}
	#endregion

	#region Pixel data
	private static RawImageData GetRgbData(BitmapData bitmapData, bool flattenAlpha,
		PixelMask mask)
	{
		switch (bitmapData.PixelFormat)
		{
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
				break;
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
		}

		if (bitmapData.Stride < 0)
			throw new InvalidOperationException(PdfNamedAction.b("", 0));

		byte[] data = new byte[bitmapData.Width * bitmapData.Height * 3];
		bool hasAlphaChannel = (bitmapData.PixelFormat & PixelFormat.Alpha) != 0;
		bool writeAlpha = hasAlphaChannel || mask != null;
		byte[] alpha = new byte[writeAlpha ? bitmapData.Width * bitmapData.Height : 0];
		bool hasTransparency = false;
		int index = 0;
		int alphaIndex = 0;
		byte[] rowData = new byte[bitmapData.Stride];
		long rowPosition = bitmapData.Scan0.ToInt64();
		bool skipPadding = bitmapData.PixelFormat == PixelFormat.Format32bppRgb;

		for (int y = 0; y < bitmapData.Height; y++)
		{
			Marshal.Copy(new IntPtr(rowPosition), rowData, 0, rowData.Length);

			int sourceIndex = 0;
			for (int x = 0; x < bitmapData.Width; x++)
			{
				byte blue = rowData[sourceIndex++];
				byte green = rowData[sourceIndex++];
				byte red = rowData[sourceIndex++];

				data[index + 2] = blue;
				data[index + 1] = green;
				data[index] = red;
				index += 3;

				byte alphaValue = 255;
				if (hasAlphaChannel)
					alphaValue = rowData[sourceIndex++];
				else if (skipPadding)
					sourceIndex++;

				if (!writeAlpha)
					continue;

				if (mask != null && mask.nvi(red, green, blue))
					alphaValue = 0;

				if (alphaValue < 255)
					hasTransparency = true;

				alpha[alphaIndex++] = alphaValue;
			}

			rowPosition += bitmapData.Stride;
		}

		bool hadTransparency = hasTransparency;
		if (flattenAlpha && hasTransparency)
		{
			// Blend the pixels onto a white background
			for (int i = 0; i < alpha.Length; i++)
			{
				float opacity = 1f - (alpha[i] ^ 255) / 255f;
				int offset = i * 3;
				data[offset] = (byte)Color2.zmq(255, data[offset], opacity);
				data[offset + 1] = (byte)Color2.zmq(255, data[offset + 1], opacity);
				data[offset + 2] = (byte)Color2.zmq(255, data[offset + 2], opacity);
			}

			alpha = EmptyBuffer.ahpn;
			hasTransparency = false;
		}

		return new RawImageData(data, alpha, hasTransparency, hadTransparency,
			ColorModel.Rgb, 8);
	}

	private static RawImageData GetIndexedData(BitmapData bitmapData,
		ColorPalette palette, PixelMask mask)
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
				throw new InvalidOperationException(PdfNamedAction.b("", 18));
		}

		if (bitmapData.Stride < 0)
			throw new InvalidOperationException(PdfNamedAction.b("", 18));

		int byteWidth = (int)Math.Ceiling(bitmapData.Width * (float)bitsPerPixel / 8);
		byte[] data = new byte[byteWidth * bitmapData.Height];
		bool writeAlpha = mask != null ? true : NeedsMatte(palette);
		byte[] alpha = new byte[writeAlpha ? bitmapData.Width * bitmapData.Height : 0];
		int alphaIndex = 0;
		bool hasTransparency = false;
		int index = 0;
		long startPosition64 = bitmapData.Scan0.ToInt64();

		for (int y = 0; y < bitmapData.Height; y++)
		{
			Marshal.Copy(new IntPtr(startPosition64), data, index, byteWidth);

			if (writeAlpha)
			{
				for (int x = 0; x < bitmapData.Width; x++)
				{
					Color2 color = GetMappedColor(data, bitsPerPixel, palette, index, x);
					byte alphaValue = (byte)color.zml();
					if (mask != null && mask.nvi(color))
						alphaValue = 0;

					alpha[alphaIndex++] = alphaValue;
					if (alphaValue < 255)
						hasTransparency = true;
				}
			}

			index += byteWidth;
			startPosition64 += bitmapData.Stride;
		}

		return new RawImageData(data, alpha, hasTransparency, ColorModel.Indexed,
			bitsPerPixel);
	}

	private static bool NeedsMatte(ColorPalette palette)
	{
		Color[] entries = palette.Entries;
		for (int i = 0; i < entries.Length; i++)
		{
			Color color = entries[i];
			if (color.A != 255)
				return true;
		}

		return false;
	}

	private static Color2 GetMappedColor(byte[] data, int pixelSize,
		ColorPalette palette, int index, int x)
	{
		byte value = data[index + (int)Math.Floor((float)x * pixelSize / 8)];
		int bitOffset = 8 - pixelSize - x * pixelSize % 8;
		// Mask for up to 8bpp.
		int mask = (1 << pixelSize) - 1;
		int indexValue = (value & (mask << bitOffset)) >> bitOffset;
		return Color2.zmq(palette.Entries[indexValue]);
	}
	#endregion

	#region ImageProcessor
	/// <summary>
	/// Opens an image from the specified stream.
	/// </summary>
	/// <param name="stream">A <see cref="System.IO.Stream"/> that contains the image data.</param>
	/// <returns>The image read from the stream.</returns>
	public static Image FromStream(Stream stream)
	{
		Image image = Image.FromStream(stream);
		return image;
	}

	/// <summary>
	/// Saves an image to the specified stream as a metafile, JPEG or PNG.
	/// </summary>
	/// <param name="image">The image to save.</param>
	/// <param name="stream">The System.IO.Stream where the image will be saved.</param>
	public static void SaveImageStream(Image image, Stream stream)
	{
		FileFormat format = GetFileFormat(image.RawFormat);
		switch (format)
		{
			case FileFormat.Emf:
			case FileFormat.Wmf:
				SaveMetafile((Metafile)image, stream);
				return;

			case FileFormat.Jpeg:
				ImageHandler jpegImage = new ImageHandler((Bitmap)image);
				jpegImage.SaveJpeg(stream, 80);
				jpegImage._image = null; // The caller keeps ownership of the image
				return;

			default:
				ImageHandler pngImage = new ImageHandler((Bitmap)image);
				pngImage.SavePng(stream);
				pngImage._image = null; // The caller keeps ownership of the image
				return;
		}
	}

	/// <summary>
	/// Saves a metafile to the specified stream as an EMF+ dual metafile.
	/// </summary>
	private static void SaveMetafile(Metafile metafile, Stream stream)
	{
		using (ImageHandler referenceImage = new ImageHandler(1, 1))
		{
			referenceImage.GetImage().SetResolution(metafile.HorizontalResolution,
				metafile.VerticalResolution);
			using (Graphics referenceGraphics = GraphicsFactory.alat(referenceImage.GetImage()))
			{
				IntPtr hdc = referenceGraphics.GetHdc();
				try
				{
					using (Metafile copy = new Metafile(stream, hdc, EmfType.EmfPlusDual))
					{
						using (Graphics graphics = GraphicsFactory.alat(copy))
						{
							Rectangle bounds = metafile.GetMetafileHeader().Bounds;
							graphics.DrawImageUnscaled(metafile, bounds);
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
	/// Copies a PNG stream chunk by chunk and adds a physical pixel
	/// dimensions chunk with the specified resolution.
	/// </summary>
	private static void WritePngWithResolution(Stream source, Stream destination,
		double xResolution, double yResolution)
	{
		source.Position = 0;
		BinaryChunkReader reader = new BinaryChunkReader(source);
		BinaryChunkWriter writer = new BinaryChunkWriter(destination);
		byte[] signature = reader.zwz(8);
		writer.zwp(signature, 0, 8);
		bool resolutionWritten = false;

		while (true)
		{
			uint length = reader.zww();
			byte[] type = reader.zwz(4);
			byte[] chunkData = reader.zwz((int)length);
			uint crc = reader.zww();
			string name = Encoding.ASCII.GetString(type);

			if (name == PdfNamedAction.b("", 7))
				resolutionWritten = true;

			if (name == PdfNamedAction.b("", 7) && !resolutionWritten)
			{
				writer.zwp(9u);
				writer.zwp(new byte[] { 112, 72, 89, 115 }, 0, 4);
				writer.zwp(Convert.ToUInt32(Math.Round(xResolution / Metric)));
				writer.zwp(Convert.ToUInt32(Math.Round(yResolution / Metric)));
				writer.zwp((byte)1);
				writer.zwp(0u);
				resolutionWritten = true;
			}

			writer.zwp(length);
			writer.zwp(type, 0, 4);
			writer.zwp(chunkData, 0, (int)length);
			writer.zwp(crc);

			if (name == PdfNamedAction.b("", 7))
			{
				writer.zwr();
				return;
			}
		}
	}

	/// <summary>
	/// Saves this image to the specified file in the specified format.
	/// </summary>
	/// <param name="filename">A <see cref="string"/> that contains the file path.</param>
	/// <param name="format">A <see cref="FileFormat"/> that specifies the format to use.</param>
	public void Save(string filename, FileFormat format)
	{
		Stream stream = File.Create(filename);
		try { SaveCore(stream, format); }
		finally { stream.Dispose(); }
	}

	/// <summary>
	/// Saves this image to the specified stream in the specified format.
	/// </summary>
	/// <param name="stream">The stream where the image will be saved.</param>
	/// <param name="format">A <see cref="FileFormat"/> that specifies the format to use.</param>
	public void SaveCore(Stream stream, FileFormat format)
	{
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
			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 2));
		}
	}

	/// <summary>
	/// Saves this managed image to the specified stream in the JPEG format.
	/// </summary>
	/// <param name="stream">The stream where this image will be saved.</param>
	/// <param name="quality">The JPEG image quality.</param>
	public void SaveJpeg(Stream stream, int quality)
	{
		ApplyDefaultResolution();
		SaveJpeg(_image, stream, quality);
	}

	/// <summary>
	/// Saves this managed image to the specified stream in the PNG format.
	/// </summary>
	/// <param name="stream">The stream where this image will be saved.</param>
	public void SavePng(Stream stream)
	{
		ApplyDefaultResolution();
		if ((int)FeatureFlags.aoba() == 0)
		{
			SavePng(_image, stream);
			return;
		}

		Stream pngStream = new MemoryStream();
		SavePng(_image, pngStream);
		WritePngWithResolution(pngStream, stream, XResolution, YResolution);
	}

	/// <summary>
	/// Saves this managed image to the specified stream in the BMP format.
	/// </summary>
	/// <param name="stream">The stream where this image will be saved.</param>
	public void SaveBmp(Stream stream)
	{
		ApplyDefaultResolution();
		SaveBmp(_image, stream);
	}

	/// <summary>
	/// Saves this managed image to the specified stream in the TIFF format.
	/// </summary>
	/// <param name="stream">The stream where this image will be saved.</param>
	/// <param name="compression">The TIFF image compression method.</param>
	public void SaveTiff(Stream stream, TiffCompressionCore compression)
	{
		ApplyDefaultResolution();
		using (TiffEncoder encoder = new TiffEncoder())
		{
			encoder.__n5feceb66ffc86f38d952786c(_image, stream, compression, false);
		}
	}

	/// <summary>
	/// Saves an image to the specified stream in the JPEG format.
	/// </summary>
	/// <param name="image">The image to be saved.</param>
	/// <param name="stream">The stream where the image will be saved.</param>
	/// <param name="quality">The JPEG image quality.</param>
	private static void SaveJpeg(Image image, Stream stream, int quality)
	{
		ImageCodecInfo encoder = ImageCodecs.aoch(System.Drawing.Imaging.ImageFormat.Jpeg);
		EncoderParameters parameters = new EncoderParameters();
		parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality,
			(long)quality);
		try { image.Save(stream, encoder, parameters); }
		catch (ExternalException) // Handles "A generic error occurred in GDI+" exception
		{
			stream.Position = 0;
			Bitmap bmp = new Bitmap(image);
			try { bmp.Save(stream, encoder, parameters); }
			finally { bmp.Dispose(); }
		}
	}

	/// <summary>
	/// Saves an image to the specified stream in the PNG format.
	/// </summary>
	/// <param name="image">The image to be saved.</param>
	/// <param name="stream">The stream where the image will be saved.</param>
	private static void SavePng(Image image, Stream stream)
	{
		image.Save(stream, ImageCodecs.aoch(
			System.Drawing.Imaging.ImageFormat.Png), null);
	}

	/// <summary>
	/// Saves an image to the specified stream in the BMP format.
	/// </summary>
	/// <param name="image">The image to be saved.</param>
	/// <param name="stream">The stream where the image will be saved.</param>
	private static void SaveBmp(Image image, Stream stream)
	{
		image.Save(stream, ImageCodecs.aoch(
			System.Drawing.Imaging.ImageFormat.Bmp), null);
	}

	/// <summary>
	/// Redraws the image at 96 DPI if its resolution is treated as default.
	/// </summary>
	private void ApplyDefaultResolution()
	{
		if (!_isDefaultResolution)
			return;

		Bitmap bitmap = new Bitmap(_image);
		bitmap.SetResolution(96, 96);
		_image.Dispose();
		_image = bitmap;
		_isDefaultResolution = false;
	}
	#endregion

	/// <summary>
	/// Redraws a 16-bit BMP whose pixel data starts at offset 54, 66 or 70
	/// so that it renders correctly with System.Drawing. Returns the
	/// binary data unchanged for any other input.
	/// </summary>
	/// <param name="value">The binary image data.</param>
	/// <returns>The redrawn BMP data, or the input data.</returns>
	public static byte[] Fix16BitBitmap(byte[] value)
	{
		if ((int)FeatureFlags.aoba() == 0)
			return value;

		// "BM" signature
		bool isBitmap = value[0] == 66 && value[1] == 77;
		if (!isBitmap)
			return value;

		uint dataOffset = BitConverter.ToUInt16(value, 10);
		uint headerSize = BitConverter.ToUInt32(value, 14);
		bool coreHeaderFormat = headerSize == 12;
		int i = coreHeaderFormat ? 24 : 28;

		uint depth = BitConverter.ToUInt16(value, i);
		if (depth != 16)
			return value;

		using (Image im1 = Image.FromStream(new MemoryStream(value)))
		using (Image im = (Image)im1.Clone())
		using (Graphics g = GraphicsFactory.alat(im))
		{
			im1.RotateFlip(RotateFlipType.Rotate180FlipX);
			switch (dataOffset)
			{
				case 54:
					g.DrawImage(im1, new Point(-(im1.Width - 6), -1));
					g.DrawImage(im1, new Point(6, 0));
					break;
				case 66:
					g.DrawImage(im1, Point.Empty);
					break;
				case 70:
					g.DrawImage(im1, new Point(im1.Width - 8, 1));
					g.DrawImage(im1, new Point(-8, 0));
					break;
			}

			MemoryStream ms = new MemoryStream();
			SaveBmp(im, ms);
			return ms.ToArray();
		}
	}

	/// <summary>
	/// Replaces the image by a 24 bpp RGB copy.
	/// </summary>
	private void ConvertTo24Bpp()
	{
		ImageHandler converted = new ImageHandler(Width, Height, XResolution, YResolution,
			PixelFormat.Format24bppRgb);
		Rectangle bounds = GetBounds();
		Draw(bounds, converted, bounds);
		_image.Dispose();
		_image = converted._image;
		converted._image = null;
	}

	/// <summary>
	/// Gets this image, or a 32 bpp ARGB copy if it uses another pixel format.
	/// </summary>
	private ImageHandler To32bppArgb()
	{
		if (_image.PixelFormat != PixelFormat.Format32bppArgb)
		{
			ImageHandler converted = new ImageHandler(Width, Height, XResolution, YResolution,
				PixelFormat.Format32bppArgb);
			Rectangle bounds = GetBounds();
			Draw(bounds, converted, bounds);
			return converted;
		}

		return this;
	}

	/// <summary>
	/// Converts an image to the given color mode.
	/// </summary>
	/// <param name="image"></param>
	/// <param name="colorMode"></param>
	/// <returns></returns>
	private static Bitmap SetImageAttributes(Bitmap image,
		ImageColorModeCore colorMode)
	{
		switch (colorMode)
		{
			case ImageColorModeCore.None:
				return image;

			case ImageColorModeCore.Grayscale:
				ImageFilter grayscaleFilter = new ImageFilter();
				grayscaleFilter.aoca(ColorUtil.qnu());
				return SetImageAttributes(image, grayscaleFilter);

			case ImageColorModeCore.BlackAndWhite:
				ImageFilter blackAndWhiteFilter = new ImageFilter();
				blackAndWhiteFilter.aoca(ColorUtil.qnu());
				blackAndWhiteFilter.aoca(0.5f);
				return SetImageAttributes(image, blackAndWhiteFilter);

			default:
				throw new InvalidOperationException(PdfNamedAction.b("", 0));
		}
	}

	/// <summary>
	/// Applies brightness and contrast to an image.
	/// </summary>
	/// <param name="image"></param>
	/// <param name="brightness"></param>
	/// <param name="contrast"></param>
	/// <returns></returns>
	private static Bitmap SetImageAttributes(Bitmap image,
		float brightness, float contrast)
	{
		if (ImageAdjustment.lch(contrast) && ImageAdjustment.lcf(brightness))
			return image;

		ImageFilter filter = new ImageFilter();
		filter.aoca(ColorUtil.qnu(brightness, contrast));
		return SetImageAttributes(image, filter);
	}

	/// <summary>
	/// Recreates a Bitmap image using the <see cref="ImageFilter"/>
	/// that is specified.
	/// </summary>
	/// <param name="image"></param>
	/// <param name="filter"></param>
	/// <returns></returns>
	private static Bitmap SetImageAttributes(Bitmap image,
		ImageFilter filter)
	{
		ImageAttributes attributes = GetImageAttributes(filter);
		Bitmap newImage = new Bitmap(image.Width, image.Height);
		newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
		Graphics graphics = GraphicsFactory.alat(newImage);
		try
		{
			graphics.DrawImage(image, new Rectangle(0, 0,
				image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
		}
		finally
		{
			if (graphics != null) ((IDisposable)graphics).Dispose();
		}

		image.Dispose();
		return newImage;
	}

	/// <summary>
	/// Creates the GDI+ image attributes for a filter.
	/// </summary>
	/// <param name="filter"></param>
	/// <returns></returns>
	private static ImageAttributes GetImageAttributes(ImageFilter filter)
	{
		ImageAttributes attributes = new ImageAttributes();

		if (filter.aoca())
			attributes.SetThreshold(filter.aocb());

		if (filter.aocc().Length > 0)
			attributes.SetRemapTable(GetColorMap(filter.aocc()));

		if (!filter.aocd().lca())
			attributes.SetColorMatrix(GetColorMatrix(filter.aocd()));

		if (filter.aoce() != null)
			SetColorKey(attributes, filter.aoce());

		return attributes;
	}

	/// <summary>
	/// Converts remap entries to GDI+ color maps.
	/// </summary>
	/// <param name="entries"></param>
	/// <returns></returns>
	private static ColorMap[] GetColorMap(RemapEntry[] entries)
	{
		ColorMap[] colorMapArray = new ColorMap[entries.Length];
		for (int counter = 0; counter < entries.Length; counter++)
		{
			ColorMap colorMap = new ColorMap();
			colorMap.OldColor = entries[counter].alaw().zmr();
			colorMap.NewColor = entries[counter].alax().zmr();
			colorMapArray[counter] = colorMap;
		}

		return colorMapArray;
	}

	/// <summary>
	/// Sets the transparent color range for an ImageAttributes.
	/// </summary>
	/// <param name="imageAttributes"></param>
	/// <param name="mask"></param>
	private static void SetColorKey(ImageAttributes imageAttributes,
		PixelMask mask)
	{
		imageAttributes.SetColorKey(mask.nvg().zmr(), mask.nvh().zmr());
	}

	/// <summary>
	/// Converts a color matrix source to a GDI+ ColorMatrix.
	/// </summary>
	/// <param name="source"></param>
	/// <returns></returns>
	private static ColorMatrix GetColorMatrix(ColorMatricydaRel source)
	{
		ColorMatrix colorMatrix = new ColorMatrix();
		for (int matrixRow = 0; matrixRow < 5; matrixRow++)
		{
			for (int matrixColumn = 0; matrixColumn < 5; matrixColumn++)
				colorMatrix[matrixRow, matrixColumn] = source.lca(matrixRow, matrixColumn);
		}

		return colorMatrix;
	}
}
