using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Security;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Images;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using System.Runtime.InteropServices;

/// <summary>
/// Represents the bitmap image.
/// </summary>
[SecuritySafeCritical]
internal class ImageWrapper : IDisposable
{
    #region Private constants

    private const double c_dMetersPerInch = 0.0254;
    private const int c_nRunLengthEncodedFlag = 1;
    private const int c_nApplyMaskFlag = 2;
    private const int c_nNativeResolutionFlag = 4;
    private const int c_nCmykPixelFormat = 8207;

    #endregion

    #region Private fields

    private System.Drawing.Bitmap m_bitmap;
    private FileFormat m_nativeFileFormat;
    private bool m_jpegNativeResolution;

    #endregion

    //##########################################################################################

    #region Constructor

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class.
    /// </summary>
    /// <param name="width">Width in pixels.</param>
    /// <param name="height">Height in pixels.</param>
    public ImageWrapper(
        int width,
        int height) : this(width, height, 96, 96)
    {
    }

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class.
    /// </summary>
    /// <param name="width">Width in pixels.</param>
    /// <param name="height">Height in pixels.</param>
    /// <param name="pixelsPerInchX">The horizontal resolution.</param>
    /// <param name="pixelsPerInchY">The vertical resolution.</param>
    public ImageWrapper(
        int width,
        int height,
        float pixelsPerInchX,
        float pixelsPerInchY) : this(width, height, pixelsPerInchX, pixelsPerInchY, PixelFormat.Format32bppArgb)
    {
    }

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class.
    /// </summary>
    /// <param name="width">Width in pixels.</param>
    /// <param name="height">Height in pixels.</param>
    /// <param name="pixelsPerInchX">The horizontal resolution.</param>
    /// <param name="pixelsPerInchY">The vertical resolution.</param>
    /// <param name="format">Pixel format.</param>
    public ImageWrapper(
        int width,
        int height,
        float pixelsPerInchX,
        float pixelsPerInchY,
        PixelFormat format)
    {
        // Can't create bitmap with indexed pixel format.
        if (GetColorModel(format) == ColorModel.Indexed)
        {
            format = PixelFormat.Format32bppArgb;
        }

        Bitmap bitmap = new Bitmap(
            width,
            height,
            format);

        bitmap.SetResolution(
            pixelsPerInchX,
            pixelsPerInchY);

        this.Init(bitmap);
    }

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class.
    /// </summary>
    /// <remarks>
    /// This construstor is available for having ability to create indexed bitmap.
    /// </remarks>
    /// <param name="width">Width in pixels.</param>
    /// <param name="height">Height in pixels.</param>
    /// <param name="stride">Stride.</param>
    /// <param name="format">Pixel format.</param>
    /// <param name="scan">Scan of pixels.</param>
    /// <param name="palette">Palette.</param>
    public ImageWrapper(
        int width,
        int height,
        int stride,
        PixelFormat format,
        byte[] scan,
        ArgbColor[] palette)
    {
        Bitmap bitmap = new Bitmap(
            width,
            height,
            format);

        try
        {
            if (palette != null)
            {
                ColorPalette bitmapPalette = bitmap.Palette;
                for (int i = 0; i < bitmapPalette.Entries.Length && i < palette.Length; i++)
                {
                    bitmapPalette.Entries[i] = palette[i].xzc();
                }

                if (bitmapPalette.Entries.Length > 0)
                {
                    bitmap.Palette = bitmapPalette;
                }
            }

            BitmapData bitmapData = bitmap.LockBits(
                new Rectangle(0, 0, width, height),
                ImageLockMode.WriteOnly,
                format);

            try
            {
                System.Runtime.InteropServices.Marshal.Copy(
                    scan,
                    0,
                    bitmapData.Scan0,
                    scan.Length);
            }
            finally
            {
                bitmap.UnlockBits(bitmapData);
            }

            this.Init(bitmap);
        }
        catch
        {
            bitmap.Dispose();
            throw;
        }
    }

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class.
    /// </summary>
    /// <param name="buffer">Stream to be used to read the picture.</param>
    public ImageWrapper(
        byte[] buffer)
    {
        try
        {
            this.Init(
                new Bitmap(
                    new MemoryStream(buffer)));
        }
        catch (ArgumentException)
        {
            if (ImageLoader.idl(buffer))
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
                buffer = ImageFormatHelper.ReadEmfRecord(reader, buffer.Length);
                this.Init(new Bitmap(new MemoryStream(buffer)));
            }
            else
            {
                throw;
            }
        }

        m_jpegNativeResolution = ImageLoader.icu(buffer).ieg();
    }

    //******************************************************************************************

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageWrapper"/> class from a texture brush.
    /// </summary>
    /// <param name="brush">Texture brush holding the picture.</param>
    public ImageWrapper(
        TextureBrush2 brush)
    {
        if (brush.BrushType != PsBrushType.Texture)
        {
            throw new ArgumentException(PdfNamedAction.b("", 7));
        }

        using (TextureBrush texture = (TextureBrush)BrushFactory.was(brush))
        {
            this.Init((Bitmap)texture.Image);
            m_jpegNativeResolution =
                ImageLoader.icu(brush.ImageData).ieg() || ImageLoader.icp(brush.ImageData);
        }
    }

    //******************************************************************************************

    // <summary>
    // Initializes a new instance wrapping the given bitmap.
    // </summary>
    // <param name="bitmap">Bitmap to be wrapped.</param>
    private ImageWrapper(
        Bitmap bitmap)
    {
        this.Init(bitmap);
    }

    #endregion

    //##########################################################################################

    #region IDisposable

    //******************************************************************************************

    /// <summary>
    /// Releases all nested resources.
    /// </summary>
    public void Dispose()
    {
        ReleaseImage();

        GC.SuppressFinalize(this);
    }

    //******************************************************************************************

    /// <summary>
    /// Releases all nested resources.
    /// </summary>
    public void ReleaseImage()
    {
        if (m_bitmap != null)
        {
            m_bitmap.Dispose();
            m_bitmap = null;
        }
    }

    #endregion

    //##########################################################################################

    #region Public properties

    //******************************************************************************************

    /// <summary>
    /// Gets the width in pixels.
    /// </summary>
    public int Width
    {
        get
        {
            return m_bitmap.Width;
        }
    }

    //******************************************************************************************

    /// <summary>
    /// Gets the height in pixels.
    /// </summary>
    public int Height
    {
        get
        {
            return m_bitmap.Height;
        }
    }

    //******************************************************************************************

    /// <summary>
    /// Gets the horizontal resolution.
    /// </summary>
    public float HorizontalResolution
    {
        get
        {
            if (m_jpegNativeResolution)
            {
                return 96f;
            }

            return m_bitmap.HorizontalResolution;
        }
    }

    //******************************************************************************************

    /// <summary>
    /// Gets the vertical resolution.
    /// </summary>
    public float VerticalResolution
    {
        get
        {
            if (m_jpegNativeResolution)
            {
                return 96f;
            }

            return m_bitmap.VerticalResolution;
        }
    }

    //******************************************************************************************

    /// <summary>
    /// Gets the native file format.
    /// </summary>
    public FileFormat Format
    {
        get
        {
            return m_nativeFileFormat;
        }
    }

    #endregion

    //##########################################################################################

    #region Public methods

    //******************************************************************************************

    /// <summary>
    /// Returns the color model of the image.
    /// </summary>
    public ColorModel GetColorModel()
    {
        return GetColorModel(GetCompatiblePixelFormat(m_bitmap.PixelFormat));
    }

    /// <summary>
    /// Returns a <see cref="Bitmap"/> object that represents current <see cref="ImageWrapper"/>.
    /// </summary>
    /// <returns><see cref="Bitmap"/> object that represents current <see cref="ImageWrapper"/>.</returns>
    public System.Drawing.Bitmap GetBitmap()
    {
        return m_bitmap;
    }

    /// <summary>
    /// Sets a pixel.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <param name="color">New <see cref="ArgbColor"/>.</param>
    public void SetPixel(
        int x,
        int y,
        ArgbColor color)
    {
        m_bitmap.SetPixel(x, y, color.xzc());
    }

    /// <summary>
    /// Retrieves pixel from the specified coordinates.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <returns>Retrieved pixel.</returns>
    public int GetPixelArgb(
        int x,
        int y)
    {
        return m_bitmap.GetPixel(x, y).ToArgb();
    }

    /// <summary>
    /// Copies given area of the current image into destination image.
    /// </summary>
    /// <param name="rectangle">Image area of current image.</param>
    /// <param name="destination">Destination image.</param>
    /// <param name="destinationRectangle">
    /// Specifies the location and size of the destination image where to paint
    /// the current image.
    /// </param>
    public void DrawInto(
        Rectangle rectangle,
        ImageWrapper destination,
        Rectangle destinationRectangle)
    {
        using (Graphics gDest = Graphics.FromImage(destination.m_bitmap))
        {
            gDest.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gDest.DrawImage(
                m_bitmap,
                destinationRectangle,
                rectangle,
                GraphicsUnit.Pixel);
        }
    }

    /// <summary>
    /// Clones a portion of this instance.
    /// </summary>
    /// <param name="rectangle">The source bitmap to be cloned.</param>
    /// <returns>The cloned bitmap.</returns>
    public ImageWrapper Crop(
        Rectangle rectangle)
    {
        ImageWrapper bitmap = new ImageWrapper(
            rectangle.Width,
            rectangle.Height,
            this.HorizontalResolution,
            this.VerticalResolution,
            m_bitmap.PixelFormat);

        this.DrawInto(rectangle, bitmap, bitmap.GetBounds());

        return bitmap;
    }

    /// <summary>
    /// Create a new bitmap from a source bitmap.
    /// </summary>
    /// <param name="width">The width of the new bitmap.</param>
    /// <param name="height">The height of the new bitmap.</param>
    /// <param name="pixelsPerInchX">The horizontal resolution in pixels per inch.</param>
    /// <param name="pixelsPerInchY">The vertical resolution in pixels per inch.</param>
    /// <returns>A new bitmap created from the source bitmap.</returns>
    public ImageWrapper Resample(
        int width,
        int height,
        float pixelsPerInchX,
        float pixelsPerInchY)
    {
        ImageWrapper bitmap = 
            new ImageWrapper(width, height, pixelsPerInchX, pixelsPerInchY, m_bitmap.PixelFormat);

        this.DrawInto(this.GetBounds(), bitmap, bitmap.GetBounds());

        return bitmap;
    }

    /// <summary>
    /// Returns the rectangle covering the whole image.
    /// </summary>
    public Rectangle GetBounds()
    {
        return new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height);
    }

    /// <summary>
    /// Saves the image to the specified file.
    /// </summary>
    /// <param name="fileName">Name of file.</param>
    /// <param name="format">Format of the image file.</param>
    public void SaveToFile(
        string fileName,
        FileFormat format)
    {
        using (Stream stream = File.Create(fileName))
        {
            this.Save(stream, format);
        }
    }

    /// <summary>
    /// Saves the image to the specified stream, with the specified format.
    /// </summary>
    /// <param name="stream">Stream where to save image.</param>
    /// <param name="format">Format of the image file.</param>
    public void Save(
        Stream stream,
        FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Jpeg:
                this.SaveJpeg(stream, 80);
                break;
            case FileFormat.Png:
                this.SavePng(stream);
                break;
            case FileFormat.Bmp:
                this.SaveBmp(stream);
                break;
            case FileFormat.Tiff:
                this.SaveTiff(stream, TiffCompressionCore.Lzw);
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 4));
        }
    }

    /// <summary>
    /// Saves the image as a JPEG, with the given quality, to the specified stream.
    /// </summary>
    /// <param name="stream">Stream where to save image.</param>
    /// <param name="quality">JPEG quality level from 0 to 100.</param>
    public void SaveJpeg(
        Stream stream,
        int quality)
    {
        this.DiscardNativeResolution();

        WriteJpeg(m_bitmap, stream, quality);
    }

    /// <summary>
    /// Saves the image in PNG, to the specified stream.
    /// </summary>
    /// <param name="stream">Stream where to save image.</param>
    public void SavePng(Stream stream)
    {
        this.DiscardNativeResolution();

        if ((int)EnvironmentHelper.GetPlatform() == 0)
        {
            WritePng(m_bitmap, stream);
            return;
        }

        Stream buffer = new MemoryStream();
        WritePng(m_bitmap, buffer);
        WritePngWithResolution(buffer, stream, this.HorizontalResolution, this.VerticalResolution);
    }

    /// <summary>
    /// Saves the image in BMP, to the specified stream.
    /// </summary>
    /// <param name="stream">Stream where to save image.</param>
    public void SaveBmp(Stream stream)
    {
        this.DiscardNativeResolution();

        WriteBmp(m_bitmap, stream);
    }

    /// <summary>
    /// Saves the image in TIFF, to the specified stream.
    /// </summary>
    /// <param name="stream">Stream where to save image.</param>
    /// <param name="compression">Tiff Compression Type.</param>
    public void SaveTiff(
        Stream stream,
        TiffCompressionCore compression)
    {
        this.DiscardNativeResolution();

        using (TiffWriter encoder = new TiffWriter())
        {
            encoder.__n5feceb66ffc86f38d952786c(m_bitmap, stream, compression, false);
        }
    }

    /// <summary>
    /// Returns the palette of the image.
    /// </summary>
    public ArgbColor[] GetPalette()
    {
        Color[] entries = m_bitmap.Palette.Entries;
        ArgbColor[] result = new ArgbColor[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            result[i] = ArgbColor.xzb(entries[i]);
        }

        return result;
    }

    /// <summary>
    /// Extracts the pixel data of the image.
    /// </summary>
    /// <param name="monochrome">Whether to extract a one bit per pixel image.</param>
    /// <param name="blendWithWhite">Whether to blend transparent pixels with white.</param>
    public PixelData ExtractPixels(bool monochrome, bool blendWithWhite)
    {
        return this.ExtractPixelsWithColorKey(monochrome, blendWithWhite, null);
    }

    /// <summary>
    /// Extracts the pixel data of the image, masking pixels matching the color key.
    /// </summary>
    /// <param name="monochrome">Whether to extract a one bit per pixel image.</param>
    /// <param name="blendWithWhite">Whether to blend transparent pixels with white.</param>
    /// <param name="colorKey">Color key of pixels to be made transparent, or null.</param>
    public PixelData ExtractPixelsWithColorKey(bool monochrome, bool blendWithWhite, CacheKey colorKey)
    {
        if (monochrome)
        {
            MonochromeConverter converter = new MonochromeConverter();
            byte[] bytes = converter.ToBytes(m_bitmap);
            return new PixelData(bytes, null, false, ColorModel.GrayScale, 1);
        }

        BitmapData bitmapData = null;
        try
        {
            PixelFormat format = GetCompatiblePixelFormat(m_bitmap.PixelFormat);
            bitmapData = m_bitmap.LockBits(
                new Rectangle(0, 0, m_bitmap.Width, m_bitmap.Height),
                ImageLockMode.ReadOnly,
                format);

            switch (GetColorModel(format))
            {
                case ColorModel.Rgb:
                    return ReadRgbPixels(bitmapData, blendWithWhite, colorKey);
                case ColorModel.Indexed:
                    return ReadIndexedPixels(bitmapData, m_bitmap.Palette, colorKey);
                default:
                    throw new InvalidOperationException(PdfNamedAction.b("", 19));
            }
        }
        finally
        {
            if (bitmapData != null)
            {
                m_bitmap.UnlockBits(bitmapData);
            }
        }
    }

    /// <summary>
    /// Extracts the pixel data of the image in 32 bit ARGB form.
    /// </summary>
    public PixelData ToPixelData()
    {
        ImageWrapper argb = null;
        PixelData data;
        try
        {
            argb = this.ToArgb32();
            data = argb.ExtractPixels(false, false);
        }
        finally
        {
            if (argb != this && argb != null)
            {
                argb.Dispose();
            }
        }

        return data;
    }

    /// <summary>
    /// Replaces the image by a mask: pixels matching the color key become transparent,
    /// all others black.
    /// </summary>
    /// <param name="colorKey">Color key.</param>
    public void ApplyColorKeyMask(CacheKey colorKey)
    {
        Color transparent = Color.FromArgb(0, 0, 0, 0);
        Color opaque = Color.Black;
        ImageWrapper mask = new ImageWrapper(
            this.Width,
            this.Height,
            this.HorizontalResolution,
            this.VerticalResolution,
            PixelFormat.Format32bppArgb);

        for (int x = 0; x < m_bitmap.Width; x++)
        {
            for (int y = 0; y < m_bitmap.Height; y++)
            {
                ArgbColor color = ArgbColor.xzb(m_bitmap.GetPixel(x, y));
                mask.m_bitmap.SetPixel(x, y, colorKey.nle(color) ? transparent : opaque);
            }
        }

        m_bitmap.Dispose();
        m_bitmap = mask.m_bitmap;
        mask.m_bitmap = null;
    }

    /// <summary>
    /// Applies the given effect to the image.
    /// </summary>
    /// <param name="effect">Effect to be applied.</param>
    public void ApplyTransform(Layer2 effect)
    {
        m_bitmap = ApplyEffect(m_bitmap, effect);
    }

    /// <summary>
    /// Determines whether the image is in CMYK or YCCK color space.
    /// </summary>
    public bool HasCmykColorSpace()
    {
        ImageFlags flags = (ImageFlags)m_bitmap.Flags;

        if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
        {
            return true;
        }

        if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
        {
            return true;
        }

        return m_bitmap.PixelFormat == (PixelFormat)c_nCmykPixelFormat;
    }

    /// <summary>
    /// Applies color mode, contrast and brightness of the given settings.
    /// </summary>
    /// <param name="settings">Color settings.</param>
    public void ApplyColorMode(ImageColorSettings settings)
    {
        if (ImageFormatHelper.IsOversized(m_bitmap.Width, m_bitmap.Height))
        {
            return;
        }

        bool isBlackAndWhite = settings.ColorMode() == ImageColorModeCore.BlackAndWhite;
        if (isBlackAndWhite)
        {
            Bitmap adjusted = AdjustColors(m_bitmap, settings.Contrast(), settings.Brightness());
            m_bitmap = ConvertColorMode(adjusted, settings.ColorMode());
        }
        else
        {
            Bitmap converted = ConvertColorMode(m_bitmap, settings.ColorMode());
            m_bitmap = AdjustColors(converted, settings.Contrast(), settings.Brightness());
        }
    }

    #endregion

    //##########################################################################################

    #region Private static methods

    //******************************************************************************************

    // <summary>
    // Saves the image as a JPEG, with the given quality, to the specified stream.
    // </summary>
    // <param name="stream">Stream where to save image.</param>
    // <param name="quality">JPEG quality level from 0 to 100.</param>
    private static void WriteJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo codec = CodecFinder.almp(ImageFormat.Jpeg);

        // Set the quality.
        EncoderParameters parameters = new EncoderParameters();
        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);

        try
        {
            image.Save(stream, codec, parameters);
        }
        catch (ExternalException)
        {
            // Save again from a plain copy of the image.
            stream.Position = 0;
            using (Bitmap newBitmap = new Bitmap(image))
            {
                newBitmap.Save(stream, codec, parameters);
            }
        }
    }

    //******************************************************************************************

    // <summary>
    // Saves the image in PNG, to the specified stream.
    // </summary>
    // <param name="stream">Stream where to save image.</param>
    private static void WritePng(Image image, Stream stream)
    {
        image.Save(
            stream,
            CodecFinder.almp(ImageFormat.Png),
            null);
    }

    //******************************************************************************************

    // <summary>
    // Saves the image in BMP, to the specified stream.
    // </summary>
    // <param name="stream">Stream where to save image.</param>
    private static void WriteBmp(Image image, Stream stream)
    {
        image.Save(
            stream,
            CodecFinder.almp(ImageFormat.Bmp),
            null);
    }

    //******************************************************************************************

    // <summary>
    // Maps a pixel format onto the one used when reading the pixels.
    // </summary>
    private static PixelFormat GetCompatiblePixelFormat(PixelFormat format)
    {
        switch (format)
        {
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                return format;
            case PixelFormat.Format16bppRgb555:
            case PixelFormat.Format16bppRgb565:
            case PixelFormat.Format16bppGrayScale:
            case PixelFormat.Format48bppRgb:
                return PixelFormat.Format24bppRgb;
            default:
                return PixelFormat.Format32bppArgb;
        }
    }

    //******************************************************************************************

    // <summary>
    // Determines the color model of a pixel format.
    // </summary>
    private static ColorModel GetColorModel(PixelFormat format)
    {
        switch (format)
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
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format48bppRgb:
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
                return ColorModel.Rgb;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 12));
        }
    }

    //******************************************************************************************

    // <summary>
    // Reads RGB and alpha data from locked RGB bitmap data.
    // </summary>
    private static PixelData ReadRgbPixels(BitmapData data, bool blendWithWhite, CacheKey colorKey)
    {
        switch (data.PixelFormat)
        {
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 11));
        }

        if (data.Stride < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 11));
        }

        byte[] rgb = new byte[data.Width * data.Height * 3];
        bool hasAlpha = (data.PixelFormat & PixelFormat.Alpha) != 0;
        bool collectAlpha = hasAlpha || colorKey != null;
        byte[] alpha = new byte[collectAlpha ? data.Width * data.Height : 0];
        bool hasTransparency = false;
        int rgbIndex = 0;
        int alphaIndex = 0;
        byte[] row = new byte[data.Stride];
        long address = data.Scan0.ToInt64();
        bool skipPadding = data.PixelFormat == PixelFormat.Format32bppRgb;

        for (int y = 0; y < data.Height; y++)
        {
            Marshal.Copy(new IntPtr(address), row, 0, row.Length);
            int offset = 0;
            for (int x = 0; x < data.Width; x++)
            {
                byte blue = row[offset++];
                byte green = row[offset++];
                byte red = row[offset++];
                rgb[rgbIndex + 2] = blue;
                rgb[rgbIndex + 1] = green;
                rgb[rgbIndex] = red;
                rgbIndex += 3;

                byte pixelAlpha = 255;
                if (hasAlpha)
                {
                    pixelAlpha = row[offset++];
                }
                else if (skipPadding)
                {
                    offset++;
                }

                if (collectAlpha)
                {
                    if (colorKey != null)
                    {
                        pixelAlpha = colorKey.nle(red, green, blue) ? (byte)0 : pixelAlpha;
                    }

                    if (pixelAlpha < 255)
                    {
                        hasTransparency = true;
                    }

                    alpha[alphaIndex++] = pixelAlpha;
                }
            }

            address += data.Stride;
        }

        bool isTransparent = hasTransparency;
        if (blendWithWhite && hasTransparency)
        {
            for (int i = 0; i < alpha.Length; i++)
            {
                float factor = 1f - (alpha[i] ^ 255) / 255f;
                int index = i * 3;
                rgb[index] = (byte)ArgbColor.xzb(255, rgb[index], factor);
                rgb[index + 1] = (byte)ArgbColor.xzb(255, rgb[index + 1], factor);
                rgb[index + 2] = (byte)ArgbColor.xzb(255, rgb[index + 2], factor);
            }

            alpha = ArrayHelper.aftc;
            hasTransparency = false;
        }

        return new PixelData(rgb, alpha, hasTransparency, isTransparent, ColorModel.Rgb, 8);
    }

    //******************************************************************************************

    // <summary>
    // Reads palette indices and alpha data from locked indexed bitmap data.
    // </summary>
    private static PixelData ReadIndexedPixels(BitmapData data, ColorPalette palette, CacheKey colorKey)
    {
        int bitsPerPixel;
        switch (data.PixelFormat)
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
                throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }

        if (data.Stride < 0)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 1));
        }

        int rowLength = (int)Math.Ceiling((double)((float)data.Width * (float)bitsPerPixel / 8f));
        byte[] indices = new byte[rowLength * data.Height];
        bool collectAlpha = colorKey != null || HasTransparentEntries(palette);
        byte[] alpha = new byte[collectAlpha ? data.Width * data.Height : 0];
        int alphaIndex = 0;
        bool hasTransparency = false;
        int rowOffset = 0;
        long address = data.Scan0.ToInt64();

        for (int y = 0; y < data.Height; y++)
        {
            Marshal.Copy(new IntPtr(address), indices, rowOffset, rowLength);

            if (collectAlpha)
            {
                for (int x = 0; x < data.Width; x++)
                {
                    ArgbColor color = GetPaletteColor(indices, bitsPerPixel, palette, rowOffset, x);
                    byte pixelAlpha = (byte)color.xyw();
                    if (colorKey != null)
                    {
                        pixelAlpha = colorKey.nle(color) ? (byte)0 : pixelAlpha;
                    }

                    alpha[alphaIndex++] = pixelAlpha;
                    if (pixelAlpha < 255)
                    {
                        hasTransparency = true;
                    }
                }
            }

            rowOffset += rowLength;
            address += data.Stride;
        }

        return new PixelData(indices, alpha, hasTransparency, ColorModel.Indexed, bitsPerPixel);
    }

    //******************************************************************************************

    // <summary>
    // Determines whether the palette contains a not fully opaque entry.
    // </summary>
    private static bool HasTransparentEntries(ColorPalette palette)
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

    //******************************************************************************************

    // <summary>
    // Returns the palette color of a pixel in a row of packed palette indices.
    // </summary>
    private static ArgbColor GetPaletteColor(byte[] indices, int bitsPerPixel, ColorPalette palette, int rowOffset, int x)
    {
        int byteIndex = (int)Math.Floor((double)((float)x * (float)bitsPerPixel / 8f));
        byte value = indices[rowOffset + byteIndex];
        int shift = x * bitsPerPixel % 8;
        int mask = (1 << bitsPerPixel) - 1;
        int index = (value & mask << shift) >> shift;
        return ArgbColor.xzb(palette.Entries[index]);
    }

    //******************************************************************************************

    // <summary>
    // Copies a PNG stream, adding a physical resolution chunk.
    // </summary>
    // <param name="source">PNG data to be copied.</param>
    // <param name="destination">Stream where to write.</param>
    private static void WritePngWithResolution(Stream source, Stream destination, double pixelsPerInchX, double pixelsPerInchY)
    {
        source.Position = 0;
        BigEndianReader2 reader = new BigEndianReader2(source);
        BigEndianWriter2 writer = new BigEndianWriter2(destination);
        byte[] signature = reader.yjo(8);
        writer.yjd(signature, 0, 8);
        bool resolutionWritten = false;

        while (true)
        {
            uint length = reader.yjl();
            byte[] type = reader.yjo(4);
            byte[] chunkData = reader.yjo((int)length);
            uint crc = reader.yjl();
            string chunkType = Encoding.ASCII.GetString(type);

            if (chunkType == PdfNamedAction.b("", 18))
            {
                resolutionWritten = true;
            }

            if (chunkType == PdfNamedAction.b("", 18) && !resolutionWritten)
            {
                writer.yjd(9u);
                writer.yjd(new byte[] { 112, 72, 89, 115 }, 0, 4);
                writer.yjd(Convert.ToUInt32(Math.Round(pixelsPerInchX / c_dMetersPerInch)));
                writer.yjd(Convert.ToUInt32(Math.Round(pixelsPerInchY / c_dMetersPerInch)));
                writer.yjd((byte)1);
                writer.yjd(0u);
                resolutionWritten = true;
            }

            writer.yjd(length);
            writer.yjd(type, 0, 4);
            writer.yjd(chunkData, 0, (int)length);
            writer.yjd(crc);

            if (chunkType == PdfNamedAction.b("", 18))
            {
                writer.yjg();
                return;
            }
        }
    }

    //******************************************************************************************

    // <summary>
    // Transforms array of <see cref="ColorMapEntry"/> in an array of <see cref="ColorMap"/>.
    // </summary>
    // <param name="maps">Array of <see cref="ColorMapEntry"/> to be transformed.</param>
    private static ColorMap[] GetColorMaps(ColorMapEntry[] maps)
    {
        ColorMap[] result = new ColorMap[maps.Length];
        for (int i = 0, count = maps.Length; i < count; i++)
        {
            ColorMap map = new ColorMap();
            map.OldColor = maps[i].Second.xzc();
            map.NewColor = maps[i].First.xzc();
            result[i] = map;
        }

        return result;
    }

    //******************************************************************************************

    // <summary>
    // Sets the color key of the image attributes.
    // </summary>
    private static void SetColorKey(ImageAttributes imageAttributes, ColorRange colorKey)
    {
        imageAttributes.SetColorKey(
            colorKey.Lower.xzc(),
            colorKey.Upper.xzc());
    }

    //******************************************************************************************

    // <summary>
    // Transforms <see cref="ColorMatrix2"/> into <see cref="ColorMatrix"/>.
    // </summary>
    // <param name="matrix"><see cref="ColorMatrix2"/> to be transformed.</param>
    private static ColorMatrix GetColorMatrix(ColorMatrix2 matrix)
    {
        ColorMatrix result = new ColorMatrix();
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                result[i, j] = matrix[i, j];
            }
        }

        return result;
    }

    //******************************************************************************************

    // <summary>
    // Converts the bitmap into the given color mode.
    // </summary>
    // <param name="bitmap">Original bitmap.</param>
    private static Bitmap ConvertColorMode(Bitmap bitmap, ImageColorModeCore colorMode)
    {
        Layer2 effect;
        switch (colorMode)
        {
            case ImageColorModeCore.None:
                return bitmap;
            case ImageColorModeCore.BlackAndWhite:
                effect = new Layer2();
                effect.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
                effect.Opacity = 0.5f;
                return ApplyEffect(bitmap, effect);
            case ImageColorModeCore.Grayscale:
                effect = new Layer2();
                effect.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
                return ApplyEffect(bitmap, effect);
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }
    }

    //******************************************************************************************

    // <summary>
    // Applies contrast and brightness to the bitmap unless both are neutral.
    // </summary>
    private static Bitmap AdjustColors(Bitmap bitmap, float contrast, float brightness)
    {
        if (ImageColorSettings.IsWithinHalfBand(brightness) &&
            ImageColorSettings.IsNearHalf(contrast))
        {
            return bitmap;
        }

        Layer2 effect = new Layer2();
        effect.MergeTarget(ColorMatrixFactory.CreateToneMatrix(contrast, brightness));
        return ApplyEffect(bitmap, effect);
    }

    //******************************************************************************************

    // <summary>
    // Applies the effect on the bitmap.
    // </summary>
    // <param name="bitmap">Bitmap to be transormed; it is disposed.</param>
    // <param name="effect">The effect to be applied.</param>
    private static Bitmap ApplyEffect(Bitmap bitmap, Layer2 effect)
    {
        ImageAttributes attributes = GetImageAttributes(effect);
        Bitmap result = new Bitmap(bitmap.Width, bitmap.Height);
        result.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);

        using (Graphics g = ImageFormatHelper.CreateGraphics(result))
        {
            g.DrawImage(
                bitmap,
                new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                0,
                0,
                bitmap.Width,
                bitmap.Height,
                GraphicsUnit.Pixel,
                attributes);
        }

        bitmap.Dispose();

        return result;
    }

    //******************************************************************************************

    // <summary>
    // Creates a new <see cref="ImageAttributes"/> from the given <see cref="ImageEffect"/>.
    // </summary>
    private static ImageAttributes GetImageAttributes(Layer2 effect)
    {
        ImageAttributes attributes = new ImageAttributes();

        // Threshold.
        if (effect.IsOpacityValid)
        {
            attributes.SetThreshold(effect.Opacity);
        }

        // Color maps.
        if (effect.Elements.Length > 0)
        {
            attributes.SetRemapTable(GetColorMaps(effect.Elements));
        }

        // Color matrix.
        if (!effect.Target.IsIdentity())
        {
            attributes.SetColorMatrix(GetColorMatrix(effect.Target));
        }

        // Color key.
        if (effect.Handler != null)
        {
            SetColorKey(attributes, effect.Handler);
        }

        return attributes;
    }

    //******************************************************************************************

    // <summary>
    // Determines the file format.
    // </summary>
    // <param name="format">Format of the image.</param>
    private static FileFormat GetImageFormat(ImageFormat format)
    {
        // Can't use the switch construct because static properties are not constants.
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

    #endregion

    //##########################################################################################

    #region Private methods

    //******************************************************************************************

    // <summary>
    // Initializes object with the new bitmap.
    // </summary>
    // <param name="bitmap">Bitmap to be used for internal storage.</param>
    private void Init(Bitmap bitmap)
    {
        m_bitmap = bitmap;

        if (this.HasCmykColorSpace())
        {
            this.ConvertToRgb();
        }

        m_nativeFileFormat = GetImageFormat(m_bitmap.RawFormat);
    }

    //******************************************************************************************

    // <summary>
    // Replaces the bitmap by a copy with 96 dpi when the native resolution is in use.
    // </summary>
    private void DiscardNativeResolution()
    {
        if (m_jpegNativeResolution)
        {
            Bitmap bitmap = new Bitmap(m_bitmap);
            bitmap.SetResolution(96, 96);
            m_bitmap.Dispose();
            m_bitmap = bitmap;
            m_jpegNativeResolution = false;
        }
    }

    //******************************************************************************************

    // <summary>
    // Converts current bitmap into RGB model.
    // </summary>
    private void ConvertToRgb()
    {
        ImageWrapper rgb = new ImageWrapper(
            this.Width,
            this.Height,
            this.HorizontalResolution,
            this.VerticalResolution,
            PixelFormat.Format24bppRgb);

        Rectangle bounds = this.GetBounds();
        this.DrawInto(bounds, rgb, bounds);

        m_bitmap.Dispose();
        m_bitmap = rgb.m_bitmap;
        rgb.m_bitmap = null;
    }

    //******************************************************************************************

    // <summary>
    // Returns this instance if it is 32 bit ARGB, otherwise a 32 bit ARGB copy.
    // </summary>
    private ImageWrapper ToArgb32()
    {
        if (m_bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            return this;
        }

        ImageWrapper argb = new ImageWrapper(
            this.Width,
            this.Height,
            this.HorizontalResolution,
            this.VerticalResolution,
            PixelFormat.Format32bppArgb);

        Rectangle bounds = this.GetBounds();
        this.DrawInto(bounds, argb, bounds);

        return argb;
    }

    #endregion

    //##########################################################################################

    #region Public static methods

    //******************************************************************************************

    /// <summary>
    /// Modifies the buffer of a 16 bit BMP image to make it fit to GDI+.
    /// </summary>
    /// <param name="bytes">Image buffer.</param>
    /// <returns>Modified buffer, or the given buffer if no change is needed.</returns>
    public static byte[] RotateByExifOrientation(byte[] bytes)
    {
        if ((int)EnvironmentHelper.GetPlatform() == 0)
        {
            return bytes;
        }

        bool isBmp = bytes[0] == 66 && bytes[1] == 77;
        if (!isBmp)
        {
            return bytes;
        }

        UInt32 dataOffset = BitConverter.ToUInt16(bytes, 10);
        UInt32 headerLength = BitConverter.ToUInt32(bytes, 14);
        bool isCoreHeader = headerLength == 12;
        UInt32 bitsPerPixel = BitConverter.ToUInt16(bytes, isCoreHeader ? 24 : 28);
        if (bitsPerPixel != 16)
        {
            return bytes;
        }

        using (Image temp = Image.FromStream(new System.IO.MemoryStream(bytes)))
        {
            using (Image img = (Image)temp.Clone())
            {
                using (Graphics graphics = ImageFormatHelper.CreateGraphics(img))
                {
                    temp.RotateFlip(RotateFlipType.Rotate180FlipX);
                    if (dataOffset == 54)
                    {
                        graphics.DrawImage(temp, new Point(-(temp.Width - 6), -1));
                        graphics.DrawImage(temp, new Point(6, 0));
                    }
                    else if (dataOffset == 66)
                    {
                        graphics.DrawImage(temp, Point.Empty);
                    }
                    else if (dataOffset == 70)
                    {
                        graphics.DrawImage(temp, new Point(temp.Width - 8, 1));
                        graphics.DrawImage(temp, new Point(-8, 0));
                    }

                    System.IO.MemoryStream stream = new System.IO.MemoryStream();
                    WriteBmp(img, stream);
                    return stream.ToArray();
                }
            }
        }
    }

    //******************************************************************************************

    ///<summary>
    ///Creates a new <see cref="System.Drawing.Image"/> object 
    ///using the specified stream.
    ///</summary>
    ///<param name="stream">Stream where to read.</param>
    ///<returns>New <see cref="System.Drawing.Image"/> object.</returns>
    public static System.Drawing.Image LoadImage(Stream stream)
    {
        return System.Drawing.Image.FromStream(stream);
    }

    //******************************************************************************************

    /// <summary>
    /// Saves the specified image to stream.
    /// </summary>
    /// <param name="image">Image to be saved.</param>
    /// <param name="stream">Stream where to write.</param>
    public static void SaveImage(
        Image image,
        Stream stream)
    {
        ImageWrapper psImageX;
        switch (GetImageFormat(image.RawFormat))
        {
            case FileFormat.Emf:
            case FileFormat.Wmf:
                // WMF and EMF must be handled separatelly.
                SaveMetafile((Metafile)image, stream);
                return;

            case FileFormat.Jpeg:
                psImageX = new ImageWrapper((System.Drawing.Bitmap)image);
                psImageX.SaveJpeg(stream, 80);
                psImageX.m_bitmap = null;
                return;

            default:
                psImageX = new ImageWrapper((System.Drawing.Bitmap)image);
                psImageX.SavePng(stream);
                psImageX.m_bitmap = null;
                return;
        }
    }
    
    //******************************************************************************************

    // <summary>
    // Save the given EMF or WMF in the specified stream.
    // </summary>
    // <param name="image">EMF or WMF Metafile.</param>
    // <param name="stream">Stream where to write.</param>
    private static void SaveMetafile(Metafile image, Stream stream)
    {
        using (ImageWrapper bitmap = new ImageWrapper(1, 1))
        {
            bitmap.GetBitmap().SetResolution(
                image.HorizontalResolution,
                image.VerticalResolution);

            using (Graphics g1 = ImageFormatHelper.CreateGraphics(bitmap.GetBitmap()))
            {
                IntPtr deviceContext = g1.GetHdc();

                try
                {
                    using (Metafile result = new Metafile(
                        stream,
                        deviceContext,
                        EmfType.EmfPlusDual))
                    {
                        using (Graphics g2 = ImageFormatHelper.CreateGraphics(result))
                        {
                            Rectangle frameRectangle = 
                                image.GetMetafileHeader().Bounds;
                                
                            g2.DrawImageUnscaled(image, frameRectangle);
                        }
                        stream.Flush();
                    }
                }
                finally
                {
                    g1.ReleaseHdc(deviceContext);
                }
            }
        }
    }

    #endregion

    //##########################################################################################

}
