#region Using directives

using LanvoDex.Actions;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using Image = System.Drawing.Image;
using ImageFileFormat = LanvoDex.General.Paper.Base.FileFormat;
using PixelColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;
using ImageColorModeCore = LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore;
using TiffCompressionCore = LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore;
using PsBrushType = LanvoDex.General.Paper.Drawing.PsBrushType;

#endregion

/// <summary>
/// Represents a bitmap image.
/// </summary>
/// <remarks>
/// <para>
/// This class wraps a GDI+ <see cref="Bitmap">Bitmap</see> and is used
/// to produce bitmap images in various file formats.
/// </para>
/// <para>
/// Additional image manipulation functionality, such as resizing,
/// cropping, conversion to gray scale or black and white, is
/// exposed via various other members of this class.
/// </para>
/// </remarks>
[SecuritySafeCritical]
internal class Bitmap2 : IDisposable
{
    /* Fields */
    private const double MetersPerInch = 0.0254;
    private const int CmykPixelFormat = 8207;
    private Bitmap nativeBitmap;
    private ImageFileFormat fileFormat;
    private bool useDefaultResolution;

    /* Constructors */
    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="Bitmap2">Bitmap</see> class with the
    /// specified width and height.
    /// </summary>
    /// <param name="width">
    /// Width of the new Bitmap image.
    /// </param>
    /// <param name="height">
    /// Height of the new Bitmap image.
    /// </param>
    /// <remarks>
    /// The pixel resolution of the new bitmap is 96.0f.
    /// </remarks>
    public Bitmap2(int width, int height)
        : this(width, height, 96f, 96f) { }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="Bitmap2">Bitmap</see> class with the
    /// specified width, height, horizontal resolution,
    /// and vertical resolution.
    /// </summary>
    /// <param name="width">
    /// Width of the new Bitmap image.
    /// </param>
    /// <param name="height">
    /// Height of the new Bitmap image.
    /// </param>
    /// <param name="horzRes">
    /// The horizontal resolution for the new Bitmap image.
    /// </param>
    /// <param name="vertRes">
    /// The vertical resolution for the new Bitmap image.
    /// </param>
    public Bitmap2(int width, int height, float horzRes, float vertRes)
        : this(width, height, horzRes, vertRes, PixelFormat.Format32bppArgb) { }

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="Bitmap2">Bitmap</see> class with the
    /// specified width, height, horizontal resolution,
    /// vertical resolution, and pixel format.
    /// </summary>
    /// <param name="width">
    /// Width of the new Bitmap image.
    /// </param>
    /// <param name="height">
    /// Height of the new Bitmap image.
    /// </param>
    /// <param name="horzRes">
    /// The horizontal resolution for the new Bitmap image.
    /// </param>
    /// <param name="vertRes">
    /// The vertical resolution for the new Bitmap image.
    /// </param>
    /// <param name="format">
    /// The pixel format for the new Bitmap image. Indexed
    /// formats are replaced by 32 bpp ARGB.
    /// </param>
    public Bitmap2(int width, int height, float horzRes, float vertRes, PixelFormat format)
    {
        if (GetColorModel(format) == PixelColorModel.Indexed)
            format = PixelFormat.Format32bppArgb;
        Bitmap bitmap = new Bitmap(width, height, format);
        bitmap.SetResolution(horzRes, vertRes);
        Init(bitmap);
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="Bitmap2">
    /// Bitmap
    /// </see>
    /// class with the specified width, height, 
    /// bytes per scan line, pixel format, scan pixels,
    /// and optional bitmap palette data.
    /// </summary>
    /// <param name="width">
    /// Width of the new Bitmap image.
    /// </param>
    /// <param name="height">
    /// Height of the new Bitmap image.
    /// </param>
    /// <param name="bytesPerScanline">
    /// Bytes per scan line of the new bitmap data.
    /// </param>
    /// <param name="format">
    /// A member of the 
    /// <see cref="PixelFormat">
    /// PixelFormat
    /// </see>
    /// enumeration specifying the pixel
    /// format for the new bitmap data.
    /// </param>
    /// <param name="scan0">
    /// An array of type
    /// <see cref="Byte">
    /// Byte
    /// </see>
    /// specifying the resulting bitmap data.
    /// </param>
    /// <param name="palette">
    /// An array of <see cref="ArgbColor"/>
    /// structures specifying the bitmap pixel
    /// palette.
    /// </param>
    public Bitmap2(
        int width,
        int height,
        int bytesPerScanline,
        PixelFormat format,
        byte[] scan0,
        ArgbColor[] palette)
    {
        Bitmap bitmap = new Bitmap(width, height, format);
        try
        {
            if (palette != null)
            {
                ColorPalette bitmapPalette = bitmap.Palette;
                for (int i = 0; i < bitmapPalette.Entries.Length; i++)
                    if (i >= palette.Length)
                        break;
                    else
                        bitmapPalette.Entries[i] = palette[i].ToColor();
                if (bitmapPalette.Entries.Length > 0)
                    bitmap.Palette = bitmapPalette;
            }
            Rectangle rect = new Rectangle(0, 0, width, height);
            BitmapData bmd = bitmap.LockBits(rect, ImageLockMode.WriteOnly, format);
            try
            {
                long capacity = (long)Math.Abs(bmd.Stride) * bmd.Height;
                int count = (int)Math.Min((long)scan0.Length, capacity);
                Marshal.Copy(scan0, 0, bmd.Scan0, count);
            }
            finally
            {
                bitmap.UnlockBits(bmd);
            }
            Init(bitmap);
        }
        catch
        {
            bitmap.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="Bitmap2">
    /// Bitmap
    /// </see>
    /// class with an array of bytes.
    /// </summary>
    /// <param name="rgbData">
    /// Array of <see cref="Byte">Byte</see>
    /// used to initialize the new <see cref="Bitmap2">Bitmap</see>.
    /// </param>
    public Bitmap2(byte[] rgbData)
    {
        try
        {
            Init(new Bitmap(new MemoryStream(rgbData)));
        }
        catch (ArgumentException)
        {
            if (ImageDecoder.ᜇ(rgbData))
            {
                BinaryReader reader = new BinaryReader(new MemoryStream(rgbData));
                rgbData = ImageDecoder.ᜀ(reader, rgbData.Length);
                Init(new Bitmap(new MemoryStream(rgbData)));
            }
            else
            {
                throw;
            }
        }
        useDefaultResolution = ImageDecoder.hah(rgbData).ᜈ();
    }

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="Bitmap2">
    /// Bitmap
    /// </see>
    /// class with the image of a texture brush.
    /// </summary>
    /// <param name="brush">
    /// The <see cref="TextureBrush2">texture brush</see>
    /// used to initialize the new <see cref="Bitmap2">Bitmap</see>.
    /// </param>
    public Bitmap2(TextureBrush2 brush)
    {
        if (brush.BrushType == PsBrushType.Texture)
        {
            TextureBrush tb = (TextureBrush)BrushFactory.CreateBrush(brush);
            try
            {
                Init((Bitmap)tb.Image);
                useDefaultResolution = ImageDecoder.hah(brush.GetImageData()).ᜈ()
                    || ImageDecoder.ᜂ(brush.GetImageData());
            }
            finally
            {
                if (tb != null)
                    tb.Dispose();
            }
        }
        else
        {
            throw new ArgumentException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 14));
        }
    }

    private Bitmap2(Bitmap image)
    {
        Init(image);
    }

    /* Methods */
    private void Init(Bitmap bitmap)
    {
        nativeBitmap = bitmap;
        if (HasCmykColorSpace())
            ConvertTo24bppRgb();
        fileFormat = GetFileFormat(nativeBitmap.RawFormat);
    }

    /// <summary>
    /// Disposes of the
    /// <see cref="Bitmap2">Bitmap</see>.
    /// </summary>
    public void Dispose()
    {
        ReleaseBitmap();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes of the underlying bitmap.
    /// </summary>
    public void ReleaseBitmap()
    {
        if (nativeBitmap != null)
        {
            nativeBitmap.Dispose();
            nativeBitmap = null;
        }
    }

    public int Width() { return nativeBitmap.Width; }

    public int Height() { return nativeBitmap.Height; }

    public float HorizontalResolution()
    {
        return useDefaultResolution ? 96f : nativeBitmap.HorizontalResolution;
    }

    public float VerticalResolution()
    {
        return useDefaultResolution ? 96f : nativeBitmap.VerticalResolution;
    }

    public ImageFileFormat FileFormat() { return fileFormat; }

    /// <summary>
    /// Returns pixel format information.
    /// </summary>
    /// <returns>
    /// A 
    /// <see cref="PixelColorModel">
    /// ColorModel
    /// </see>
    /// enumeration object containing pixel format information.
    /// </returns>
    public PixelColorModel ColorModel() { return GetColorModel(GetCompatiblePixelFormat(nativeBitmap.PixelFormat)); }

    /// <summary>
    /// Returns the underlying .NET Framework's
    /// <see cref="Bitmap">
    /// Bitmap
    /// </see>
    /// object.
    /// </summary>
    public Bitmap GetBitmap() { return nativeBitmap; }

    /// <summary>
    /// Sets the color of the specified pixel.
    /// </summary>
    public void SetPixel(int x, int y, ArgbColor color)
    {
        nativeBitmap.SetPixel(x, y, color.ToColor());
    }

    /// <summary>
    /// Returns the ARGB value of the specified pixel.
    /// </summary>
    public int GetPixelArgb(int x, int y)
    {
        return nativeBitmap.GetPixel(x, y).ToArgb();
    }

    /// <summary>
    /// Copies a portion of an image to a new image.
    /// </summary>
    /// <param name="srcRect">
    /// A structure of type <see cref="Rectangle">
    /// Rectangle
    /// </see>
    /// specifying the section of the source bitmap to copy.
    /// </param>
    /// <param name="destBitmap">
    /// Destination <see cref="Bitmap2">
    /// Bitmap
    /// </see>
    /// object.
    /// </param>
    /// <param name="rect">
    /// Section of destination <see cref="Bitmap2">
    /// Bitmap
    /// </see> to copy to.
    /// </param>
    public void DrawRegionInto(Rectangle srcRect, Bitmap2 destBitmap, Rectangle rect)
    {
        Graphics graphics = Graphics.FromImage(destBitmap.nativeBitmap);
        try
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(nativeBitmap, rect, srcRect, GraphicsUnit.Pixel);
        }
        finally
        {
            if (graphics != null)
                ((IDisposable)graphics).Dispose();
        }
    }

    /// <summary>
    /// Copies a portion of an image to a new image. The resulting 
    /// image will have the same pixel format as the source image.
    /// </summary>
    /// <param name="srcRect">
    /// A structure of type <see cref="Rectangle">
    /// Rectangle
    /// </see>
    /// specifying the section of the source bitmap to copy.
    /// </param>
    /// <returns>
    /// Returns a portion of an image as a new image.
    /// </returns>
    public Bitmap2 Crop(Rectangle srcRect)
    {
        Bitmap2 bitmap = new Bitmap2(srcRect.Width, srcRect.Height, HorizontalResolution(), VerticalResolution(), nativeBitmap.PixelFormat);
        this.DrawRegionInto(srcRect, bitmap, bitmap.GetBounds());
        return bitmap;
    }

    /// <summary>
    /// Copies the image to a new image, with a new size and resolution. 
    /// </summary>
    /// <param name="width">
    /// Width of new <see cref="Bitmap2">Bitmap</see>.
    /// </param>
    /// <param name="height">
    /// Height of new <see cref="Bitmap2">Bitmap</see>.
    /// </param>
    /// <param name="horzRes">
    /// New horizontal resolution of new <see cref="Bitmap2">Bitmap</see> 
    /// in terms of dots per inch.
    /// </param>
    /// <param name="vertRes">
    /// New vertical resolution of new <see cref="Bitmap2">Bitmap</see>
    /// in terms of dots per inch.
    /// </param>
    /// <returns>
    /// Returns the resampled image.
    /// </returns>
    public Bitmap2 Resample(int width, int height, float horzRes, float vertRes)
    {
        Bitmap2 bitmap = new Bitmap2(width, height, horzRes, vertRes, nativeBitmap.PixelFormat);
        this.DrawRegionInto(GetBounds(), bitmap, bitmap.GetBounds());
        return bitmap;
    }

    /// <summary>
    /// Returns a <see cref="Rectangle">Rectangle</see>
    /// dimensioned to the size of the source bitmap's 
    /// width and height.
    /// </summary>
    public Rectangle GetBounds() { return new Rectangle(0, 0, nativeBitmap.Width, nativeBitmap.Height); }

    /// <summary>
    /// Saves an image to a file.
    /// </summary>
    /// <param name="filename">The filename to save the image under.</param>
    /// <param name="format">The format to save the image in.</param>
    public void SaveToFile(string filename, ImageFileFormat format)
    {
        Stream stream = File.Create(filename);
        try
        {
            this.SaveToStream(stream, format);
        }
        finally
        {
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
    }

    /// <summary>
    /// Saves an image to a stream.
    /// </summary>
    /// <param name="stream">The stream the image will be saved to.</param>
    /// <param name="format">The file format to save the image in.</param>
    public void SaveToStream(Stream stream, ImageFileFormat format)
    {
        switch (format)
        {
            case ImageFileFormat.Jpeg:
                SaveJpeg(stream, 80);
                return;
            case ImageFileFormat.Png:
                SavePng(stream);
                return;
            case ImageFileFormat.Bmp:
                SaveBmp(stream);
                return;
            case ImageFileFormat.Tiff:
                SaveTiff(stream, TiffCompressionCore.Lzw);
                return;
            default:
                throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 0));
        }
    }

    /// <summary>
    /// Saves an image to a stream in JPEG format.
    /// </summary>
    /// <param name="stream">The stream the image will be saved to.</param>
    /// <param name="jpegQuality">The quality level of the image as it is saved.</param>
    public void SaveJpeg(Stream stream, int jpegQuality)
    {
        ResetResolution();
        Save(nativeBitmap, stream, jpegQuality);
    }

    /// <summary>
    /// Saves an image to a stream in PNG format.
    /// </summary>
    /// <param name="stream">The stream the image will be saved to.</param>
    public void SavePng(Stream stream)
    {
        ResetResolution();
        if ((int)sprἶ.ᜊ() == 0)
        {
            SavePng(nativeBitmap, stream);
            return;
        }
        using (var newStream = new MemoryStream())
        {
            SavePng(nativeBitmap, newStream);
            ResizeStreamResolution(newStream, stream, HorizontalResolution(), VerticalResolution());
        }
    }

    /// <summary>
    /// Saves an image to a stream in BMP format.
    /// </summary>
    /// <param name="stream">The stream the image will be saved to.</param>
    public void SaveBmp(Stream stream)
    {
        ResetResolution();
        SaveBmp(nativeBitmap, stream);
    }

    /// <summary>
    /// Saves an image to a stream in TIFF format.
    /// </summary>
    /// <param name="stream">The stream the image will be saved to.</param>
    /// <param name="compression">The TIFF compression to use.</param>
    public void SaveTiff(Stream stream, TiffCompressionCore compression)
    {
        ResetResolution();
        using (TiffImageWriter writer = new TiffImageWriter())
        {
            writer.Save(nativeBitmap, stream, compression, false);
        }
    }

    #region Auxiliar Methods
    private static void Save(
        Image image,
        Stream stream, int quality)
    {
        ImageCodecInfo jpgInfo = sprỹ.ᜀ(ImageFormat.Jpeg);
        EncoderParameters ep = new EncoderParameters();
        ep.Param[0] = new EncoderParameter(
            System.Drawing.Imaging.Encoder.Quality, (long)quality);
        try
        {
            image.Save(stream, jpgInfo, ep);
        }
        catch (ExternalException)
        {
            stream.Position = 0;
            using (var newBitmap = new Bitmap(image))
            {
                newBitmap.Save(stream, jpgInfo, ep);
            }
        }
    }

    private static void SavePng(Image image, Stream stream)
    {
        image.Save(stream, sprỹ.ᜀ(ImageFormat.Png), null);
    }

    private static void SaveBmp(Image image, Stream stream)
    {
        image.Save(stream, sprỹ.ᜀ(ImageFormat.Bmp), null);
    }

    private void ResetResolution()
    {
        if (!useDefaultResolution)
            return;
        Bitmap newBitmap = new Bitmap(nativeBitmap);
        newBitmap.SetResolution(96f, 96f);
        nativeBitmap.Dispose();
        nativeBitmap = newBitmap;
        useDefaultResolution = false;
    }

    public static byte[] ApplyExifOrientation(byte[] rawBitmapBytes)
    {
        if ((int)sprἶ.ᜊ() == 0)
            return rawBitmapBytes;
        bool isBmp = rawBitmapBytes[0] == 66 && rawBitmapBytes[1] == 77;
        if (!isBmp)
            return rawBitmapBytes;
        uint dataOffset = BitConverter.ToUInt16(rawBitmapBytes, 10);
        uint headerSize = BitConverter.ToUInt32(rawBitmapBytes, 14);
        bool isCoreHeader = headerSize == 12u;
        uint bitCount = BitConverter.ToUInt16(rawBitmapBytes, isCoreHeader ? 24 : 28);
        if (bitCount != 16u)
            return rawBitmapBytes;
        using (Image exImg = Image.FromStream(new MemoryStream(rawBitmapBytes)))
        using (Image image = (Image)exImg.Clone())
        using (Graphics gf = ImageResizer.CreateGraphics(image))
        {
            exImg.RotateFlip(RotateFlipType.Rotate180FlipX);
            if (dataOffset == 54u)
            {
                gf.DrawImage(exImg, new Point(-(exImg.Width - 6), -1));
                gf.DrawImage(exImg, new Point(6, 0));
            }
            else if (dataOffset == 66u)
            {
                gf.DrawImage(exImg, Point.Empty);
            }
            else if (dataOffset == 70u)
            {
                gf.DrawImage(exImg, new Point(exImg.Width - 8, 1));
                gf.DrawImage(exImg, new Point(-8, 0));
            }
            using (var ms = new MemoryStream())
            {
                SaveBmp(image, ms);
                return ms.ToArray();
            }
        }
    }

    public ArgbColor[] GetPalette()
    {
        Color[] entries = nativeBitmap.Palette.Entries;
        ArgbColor[] entriesNew = new ArgbColor[entries.Length];
        for (int i = 0; i < entries.Length; i++)
            entriesNew[i] = ArgbColor.FromColor(entries[i]);
        return entriesNew;
    }

    public ImageData ToImageData(bool flag1, bool flag2)
    {
        return this.ToImageDataWithFilter(flag1, flag2, null);
    }

    public ImageData ToImageDataWithFilter(bool flag1, bool flag2, CodecOptions rx)
    {
        if (flag1)
        {
            ImageBinarizer binarizer = new ImageBinarizer();
            byte[] bits = binarizer.ToPackedBytes(nativeBitmap);
            return new ImageData(bits, null, false, PixelColorModel.GrayScale, 1);
        }
        BitmapData data = null;
        try
        {
            PixelFormat format = GetCompatiblePixelFormat(nativeBitmap.PixelFormat);
            data = nativeBitmap.LockBits(new Rectangle(0, 0, nativeBitmap.Width, nativeBitmap.Height),
                ImageLockMode.ReadOnly, format);
            switch (GetColorModel(format))
            {
                case PixelColorModel.Rgb:
                    return ReadRgbData(data, flag2, rx);
                case PixelColorModel.Indexed:
                    return ReadIndexedData(data, nativeBitmap.Palette, rx);
                case PixelColorModel.GrayScale:
                default:
                    throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 2));
            }
        }
        finally
        {
            if (data != null)
                nativeBitmap.UnlockBits(data);
        }
    }

    public ImageData ToImageDataCopy()
    {
        Bitmap2 converted = null;
        try
        {
            converted = this.EnsureArgb32();
            return converted.ToImageData(false, false);
        }
        finally
        {
            if ((object)converted != (object)this && converted != null)
                converted.Dispose();
        }
    }

    private static PixelFormat GetCompatiblePixelFormat(PixelFormat format)
    {
        switch (format)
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
                return format;
            default:
                return PixelFormat.Format32bppArgb;
        }
    }

    private static PixelColorModel GetColorModel(PixelFormat format)
    {
        switch (format)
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
                return PixelColorModel.Rgb;
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
                return PixelColorModel.Indexed;
            case PixelFormat.Format16bppGrayScale:
                return PixelColorModel.GrayScale;
            default:
                throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 4));
        }
    }

    private static ImageData ReadRgbData(
        BitmapData bmd, bool blendAlpha, CodecOptions rAlphaMask)
    {
        PixelFormat pixelFormat = bmd.PixelFormat;
        if (pixelFormat != PixelFormat.Format24bppRgb
            && pixelFormat != PixelFormat.Format32bppRgb
            && pixelFormat != PixelFormat.Format32bppPArgb
            && pixelFormat != PixelFormat.Format32bppArgb)
            throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 1));
        if (bmd.Stride < 0)
            throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 1));
        byte[] rgbData = new byte[bmd.Width * bmd.Height * 3];
        bool hasAlphaChannel = (bmd.PixelFormat & PixelFormat.Alpha) != 0;
        bool needsAlpha = hasAlphaChannel || rAlphaMask != null;
        byte[] alphaData = new byte[needsAlpha ? bmd.Width * bmd.Height : 0];
        bool hasTransparency = false;
        int rgbIndex = 0, alphaIndex = 0;
        byte[] rowbits = new byte[bmd.Stride];
        long scan0 = bmd.Scan0.ToInt64();
        bool isRgb32Format = bmd.PixelFormat == PixelFormat.Format32bppRgb;
        for (int y = 0; y < bmd.Height; y++, scan0 += bmd.Stride)
        {
            Marshal.Copy(new IntPtr(scan0), rowbits, 0, rowbits.Length);
            for (int x = 0, pos = 0; x < bmd.Width; x++)
            {
                byte blue = rowbits[pos++];
                byte green = rowbits[pos++];
                byte red = rowbits[pos++];
                rgbData[rgbIndex + 2] = blue;
                rgbData[rgbIndex + 1] = green;
                rgbData[rgbIndex] = red;
                rgbIndex += 3;
                byte alpha = 255;
                if (hasAlphaChannel)
                    alpha = rowbits[pos++];
                else if (isRgb32Format)
                    pos++;
                if (!needsAlpha)
                    continue;
                if (rAlphaMask != null && rAlphaMask.ᜀ(red, green, blue))
                    alpha = 0;
                if (alpha < 255)
                    hasTransparency = true;
                alphaData[alphaIndex++] = alpha;
            }
        }
        bool hadTransparency = hasTransparency;
        if (blendAlpha && hasTransparency)
        {
            for (int i = 0; i < alphaData.Length; i++)
            {
                float opacity = 1f - (alphaData[i] ^ 255) / 255f;
                int offset = i * 3;
                rgbData[offset] = (byte)ArgbColor.Interpolate(255, rgbData[offset], opacity);
                rgbData[offset + 1] = (byte)ArgbColor.Interpolate(255, rgbData[offset + 1], opacity);
                rgbData[offset + 2] = (byte)ArgbColor.Interpolate(255, rgbData[offset + 2], opacity);
            }
            alphaData = ArraySearchHelper.EmptyBytes;
            hasTransparency = false;
        }
        return new ImageData(rgbData, alphaData, hasTransparency, hadTransparency, PixelColorModel.Rgb, 8);
    }

    private static ImageData ReadIndexedData(BitmapData bmd, ColorPalette palette, CodecOptions rAlphaMask)
    {
        int colorDepth;
        switch (bmd.PixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
                colorDepth = 1;
                break;
            case PixelFormat.Format4bppIndexed:
                colorDepth = 4;
                break;
            case PixelFormat.Format8bppIndexed:
                colorDepth = 8;
                break;
            default:
                throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 13));
        }
        if (bmd.Stride < 0)
            throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 13));
        int retBytesStride =
            (int)Math.Ceiling((float)bmd.Width * colorDepth / 8);
        byte[] retBytes = new byte[retBytesStride * bmd.Height];
        bool needsAlpha = rAlphaMask != null || HasTransparentEntries(palette);
        byte[] alphaDataBytes = new byte[needsAlpha ? bmd.Width * bmd.Height : 0];
        int index = 0;
        bool hasTransparency = false;
        int rowOffset = 0;
        long scan0 = bmd.Scan0.ToInt64();
        for (int y = 0; y < bmd.Height; y++)
        {
            Marshal.Copy(new IntPtr(scan0), retBytes, rowOffset, retBytesStride);
            if (needsAlpha)
            {
                for (int x = 0; x < bmd.Width; x++)
                {
                    ArgbColor argb = GetPaletteColor(retBytes, colorDepth, palette, rowOffset, x);
                    byte alpha = (byte)argb.Alpha;
                    if (rAlphaMask != null && rAlphaMask.ᜀ(argb))
                        alpha = 0;
                    alphaDataBytes[index++] = alpha;
                    if (alpha < 255)
                        hasTransparency = true;
                }
            }
            rowOffset += retBytesStride;
            scan0 += bmd.Stride;
        }
        return new ImageData(
            retBytes, alphaDataBytes, hasTransparency, PixelColorModel.Indexed, colorDepth);
    }

    private static bool HasTransparentEntries(ColorPalette palette)
    {
        Color[] colors = palette.Entries;
        for (int k = 0; k < colors.Length; k++)
        {
            if (colors[k].A != 255)
                return true;
        }
        return false;
    }

    private static ArgbColor GetPaletteColor(byte[] retBytes, int colorDepth, ColorPalette palette, int rowOffset, int x)
    {
        int realIndex = (int)Math.Floor((float)x * colorDepth / 8);
        byte retByte = retBytes[rowOffset + realIndex];
        int shift = 8 - colorDepth - x * colorDepth % 8;
        int mask = (1 << colorDepth) - 1;
        int pixelValue = (retByte & (mask << shift)) >> shift;
        return ArgbColor.FromColor(palette.Entries[pixelValue]);
    }

    /* Static Methods */
    /// <summary>
    /// Returns a 
    /// <see cref="Image">
    /// Image
    /// </see>
    /// object created from the specified 
    /// stream.
    /// </summary>
    /// <param name="stream">
    /// The stream from which to load the image.
    /// </param>
    /// <returns>
    /// Returns an
    /// <see cref="Image">
    /// Image
    /// </see>
    /// object created from the 
    /// specified stream.
    /// </returns>
    /// <remarks>
    /// This method throws the same exceptions
    /// as are thrown by the 
    /// <see cref="Image.FromStream(Stream)">
    /// Image.FromStream
    /// </see>
    /// method.
    /// </remarks>
    public static Image LoadImage(Stream stream)
    {
        return Image.FromStream(stream);
    }

    /// <summary>
    /// Saves an image to the specified stream.
    /// </summary>
    /// <param name="image">
    /// This image
    /// </param>
    /// <param name="stream">
    /// The stream the image will be saved to.
    /// </param>
    public static void SaveImage(Image image, Stream stream)
    {
        switch (GetFileFormat(image.RawFormat))
        {
            case ImageFileFormat.Emf:
            case ImageFileFormat.Wmf:
                SaveMetafile((Metafile)image, stream);
                return;
            case ImageFileFormat.Jpeg:
                {
                    Bitmap2 pdfImage = new Bitmap2((Bitmap)image);
                    pdfImage.SaveJpeg(stream, 80);
                    pdfImage.nativeBitmap = null;
                }
                return;
            default:
                {
                    Bitmap2 pdfImage = new Bitmap2((Bitmap)image);
                    pdfImage.SavePng(stream);
                    pdfImage.nativeBitmap = null;
                    return;
                }
        }
    }

    /// <summary>
    /// Save the metafile to the specified stream.
    /// </summary>
    /// <param name="metafile">
    /// The metafile that this function is called on.
    /// </param>
    /// <param name="stream">
    /// The stream the image will be saved to.
    /// </param>
    private static void SaveMetafile(Metafile metafile, Stream stream)
    {
        using (Bitmap2 tempImage = new Bitmap2(1, 1))
        {
            tempImage.GetBitmap().SetResolution(metafile.HorizontalResolution,
                metafile.VerticalResolution);

            using (Graphics tempGraphics = ImageResizer.CreateGraphics(tempImage.GetBitmap()))
            {
                IntPtr hdc = tempGraphics.GetHdc();
                try
                {
                    using (Metafile metafileNew = new Metafile(stream, hdc, EmfType.EmfPlusDual))
                    {
                        using (Graphics g = ImageResizer.CreateGraphics(metafileNew))
                        {
                            Rectangle destRect = metafile.GetMetafileHeader().Bounds;
                            g.DrawImageUnscaled(metafile, destRect);
                        }
                        stream.Flush();
                    }
                }
                finally
                {
                    tempGraphics.ReleaseHdc(hdc);
                }
            }
        }
    }

    private static void ResizeStreamResolution(Stream inputStream, Stream outputStream, double horizontalRes, double verticalRes)
    {
        inputStream.Position = 0;
        var reader = new spr៏(inputStream);
        var writer = new FontDataWriter(outputStream);
        writer.ᜀ(reader.ReadByteArray(8), 0, 8);
        bool isSetpHYs = false;
        while (true)
        {
            uint length = reader.ReadUInt32();
            byte[] pngHead = reader.ReadByteArray(4);
            byte[] pngData = reader.ReadByteArray((int)length);
            uint dataCrc32 = reader.ReadUInt32();
            string chunkName = System.Text.Encoding.ASCII.GetString(pngHead);
            if (chunkName == "IHDR")
                isSetpHYs = true;
            if (chunkName == "IHDR" && !isSetpHYs)
            {
                writer.ᜀ(9u);
                writer.ᜀ(new byte[] { 0x70, 0x48, 0x59, 0x73 }, 0, 4);
                writer.ᜀ(Convert.ToUInt32(Math.Round(horizontalRes / MetersPerInch)));
                writer.ᜀ(Convert.ToUInt32(Math.Round(verticalRes / MetersPerInch)));
                writer.ᜀ((byte)1);
                writer.ᜀ(0u);
                isSetpHYs = true;
            }
            writer.ᜀ(length);
            writer.ᜀ(pngHead, 0, 4);
            writer.ᜀ(pngData, 0, (int)length);
            writer.ᜀ(dataCrc32);
            if (chunkName == "IHDR")
                break;
        }
        writer.ᜁ();
    }
    #endregion

    private void ConvertTo24bppRgb()
    {
        Bitmap2 newBitmap = new Bitmap2(Width(), Height(),
            HorizontalResolution(), VerticalResolution(), PixelFormat.Format24bppRgb);
        Rectangle r = GetBounds();
        this.DrawRegionInto(r, newBitmap, r);
        nativeBitmap.Dispose();
        nativeBitmap = newBitmap.nativeBitmap;
        newBitmap.nativeBitmap = null;
    }

    private Bitmap2 EnsureArgb32()
    {
        Bitmap2 newBitmap32;
        if (nativeBitmap.PixelFormat != PixelFormat.Format32bppArgb)
        {
            newBitmap32 = new Bitmap2(Width(), Height(),
                HorizontalResolution(), VerticalResolution(), PixelFormat.Format32bppArgb);
            Rectangle r = GetBounds();
            this.DrawRegionInto(r, newBitmap32, r);
        }
        else
        {
            newBitmap32 = this;
        }
        return newBitmap32;
    }

    /// <summary>
    /// Replaces the image with a mask: pixels matched by the filter
    /// become transparent, all others black.
    /// </summary>
    /// <param name="alphaMask">The filter that selects transparent pixels.</param>
    public void ApplyColorTransform(CodecOptions alphaMask)
    {
        Color transparent = Color.FromArgb(0, 0, 0, 0);
        Color black = Color.Black;
        Bitmap2 target = new Bitmap2(Width(), Height(),
                HorizontalResolution(), VerticalResolution(), PixelFormat.Format32bppArgb);
        for (int x = 0; x < nativeBitmap.Width; x++)
        {
            for (int y = 0; y < nativeBitmap.Height; y++)
            {
                ArgbColor tp = ArgbColor.FromColor(nativeBitmap.GetPixel(x, y));
                Color color = alphaMask.ᜀ(tp) ? transparent : black;
                target.nativeBitmap.SetPixel(x, y, color);
            }
        }
        nativeBitmap.Dispose();
        nativeBitmap = target.nativeBitmap;
        target.nativeBitmap = null;
    }

    /// <summary>
    /// Applies the specified color effect to the image.
    /// </summary>
    /// <param name="imageSrc">The effect settings.</param>
    public void ApplyEffect(EffectSettings imageSrc)
    {
        nativeBitmap = DrawWithEffect(nativeBitmap, imageSrc);
    }

    /// <summary>
    /// Returns whether the image uses a CMYK or YCCK color space.
    /// </summary>
    public bool HasCmykColorSpace()
    {
        ImageFlags imageFlag = (ImageFlags)nativeBitmap.Flags;
        if ((imageFlag & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
            return true;
        if ((imageFlag & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
            return true;
        return nativeBitmap.PixelFormat == (PixelFormat)CmykPixelFormat;
    }

    private static ColorMap[] ToColorMaps(ColorMapEntry[] map)
    {
        ColorMap[] newMap = new ColorMap[map.Length];
        for (int i = 0; i < map.Length; i++)
        {
            ColorMap newColor = new ColorMap();
            newColor.OldColor = map[i].Second.ToColor();
            newColor.NewColor = map[i].First.ToColor();
            newMap[i] = newColor;
        }
        return newMap;
    }

    private static void SetColorKey(ImageAttributes imageAttributes, CodecOptions colorKey)
    {
        imageAttributes.SetColorKey(
            colorKey.ᜂ().ToColor(), colorKey.ᜁ().ToColor());
    }

    private static ColorMatrix ToColorMatrix(ColorMatrix2 colorMatrix)
    {
        ColorMatrix cm = new ColorMatrix();
        for (int x = 0; x < 5; x++)
        {
            for (int y = 0; y < 5; y++)
            {
                cm[x, y] = colorMatrix[x, y];
            }
        }
        return cm;
    }

    /// <summary>
    /// Applies the color mode, brightness and contrast given in the options.
    /// </summary>
    /// <param name="eventArgs">the options object</param>
    public void ResizeTo(ResizeOptions eventArgs)
    {
        if (ImageDecoder.ᜀ(nativeBitmap.Width, nativeBitmap.Height))
            return;
        bool neededReverse =
            eventArgs.ᜂ() == ImageColorModeCore.BlackAndWhite;
        if (neededReverse)
        {
            Bitmap correctedBitmap = AdjustBrightness(nativeBitmap,
                eventArgs.ᜃ(), eventArgs.ᜁ());
            nativeBitmap = ApplyColorMode(correctedBitmap,
                eventArgs.ᜂ());
            return;
        }
        Bitmap grayscaleBitmap = ApplyColorMode(nativeBitmap,
            eventArgs.ᜂ());
        nativeBitmap = AdjustBrightness(grayscaleBitmap,
            eventArgs.ᜃ(), eventArgs.ᜁ());
    }

    private static Bitmap ApplyColorMode(Bitmap image, ImageColorModeCore colorMode)
    {
        switch (colorMode)
        {
            case ImageColorModeCore.None:
                return image;
            case ImageColorModeCore.Grayscale:
                {
                    EffectSettings grayscale = new EffectSettings();
                    grayscale.ᜀ(ColorMatrixFactory.GetGrayscaleMatrix());
                    return DrawWithEffect(image, grayscale);
                }
            case ImageColorModeCore.BlackAndWhite:
                {
                    EffectSettings blackWhite = new EffectSettings();
                    blackWhite.ᜀ(ColorMatrixFactory.GetGrayscaleMatrix());
                    blackWhite.ᜀ(0.5f);
                    return DrawWithEffect(image, blackWhite);
                }
            default:
                throw new InvalidOperationException(PdfNamedAction.DecodeString("蠂㐄滆뤈줊즌샎숐狒蒔剖Ә༜켠촢汤蘦烨霪⼬ꡮ왰食읲┴␶瀸楺㭼붾귀Ḃ뭄⸆⠈嬊䬌먎┐␒", 11));
        }
    }

    private static Bitmap AdjustBrightness(Bitmap image, float brightness, float contrast)
    {
        if (ResizeOptions.ᜀ(contrast) && ResizeOptions.ᜁ(brightness))
            return image;
        EffectSettings colorMatrix = new EffectSettings();
        colorMatrix.ᜀ(ColorMatrixFactory.CreateToneMatrix(brightness, contrast));
        return DrawWithEffect(image, colorMatrix);
    }

    private static Bitmap DrawWithEffect(Bitmap image, EffectSettings imageSrc)
    {
        ImageAttributes imageAttributes = CreateImageAttributes(imageSrc);

        var newImage = new Bitmap(image.Width, image.Height);
        newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        using (Graphics face = ImageResizer.CreateGraphics(newImage))
            face.DrawImage(image,
                new Rectangle(0, 0, image.Width, image.Height),
                0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
        image.Dispose();
        return newImage;
    }

    private static ImageAttributes CreateImageAttributes(EffectSettings imageSrc)
    {
        var imageAttributes = new ImageAttributes();
        if (imageSrc.ᜀ())
            imageAttributes.SetThreshold(imageSrc.ᜃ());
        if (imageSrc.ᜁ().Length > 0)
            imageAttributes.SetRemapTable(ToColorMaps(imageSrc.ᜁ()));
        if (!imageSrc.ᜅ().ᜀ())
            imageAttributes.SetColorMatrix(ToColorMatrix(imageSrc.ᜅ()));
        if (imageSrc.ᜄ() != null)
            SetColorKey(imageAttributes, imageSrc.ᜄ());
        return imageAttributes;
    }

    /// <summary>
    /// Returns the image file format that matches a GDI+ image format.
    /// </summary>
    private static ImageFileFormat GetFileFormat(ImageFormat format)
    {
        if (format.Equals(ImageFormat.Jpeg))
            return ImageFileFormat.Jpeg;
        if (format.Equals(ImageFormat.Png))
            return ImageFileFormat.Png;
        if (format.Equals(ImageFormat.Emf))
            return ImageFileFormat.Emf;
        if (format.Equals(ImageFormat.Wmf))
            return ImageFileFormat.Wmf;
        if (format.Equals(ImageFormat.Bmp))
            return ImageFileFormat.Bmp;
        if (format.Equals(ImageFormat.Gif))
            return ImageFileFormat.Gif;
        if (format.Equals(ImageFormat.Tiff))
            return ImageFileFormat.Tiff;
        return ImageFileFormat.Unknown;
    }
}
