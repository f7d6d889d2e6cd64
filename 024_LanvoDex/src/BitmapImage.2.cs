/*
 * Wraps a GDI+ Bitmap so an image can be built from a size, a raw pixel buffer, encoded bytes or a
 * texture brush, and then resampled, recoloured, saved in several formats, or read out as tightly
 * packed RGB or palette-index bytes with a separate alpha plane. Every constructor hands its
 * bitmap to SetBitmap, which takes ownership and turns CMYK or YCCK sources into 24-bit RGB before
 * the file format is recorded. Most recolouring steps draw into a new bitmap, dispose the old one
 * and swap the field. The isMetafile flag makes the resolution getters report 96 dpi, and the
 * instance save methods clear it through NormalizeResolution before encoding.
 */
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Images;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// Owns one Bitmap at a time in the bitmap field. After Dispose or ReleaseBitmap that field is
/// null, so every other instance member that touches it fails until a new bitmap is set.
/// </summary>
[SecuritySafeCritical]
internal class BitmapImage : IDisposable
{
    /// <summary>
    /// Dividing a dpi value by this gives dots per metre when a resolution value is written into
    /// PNG output.
    /// </summary>
    private const double MetersPerInch = 0.0254;
    /// <summary>
    /// Compared with the bitmap's pixel format as one of the CMYK tests in HasCmykColorSpace.
    /// </summary>
    private const int CmykPixelFormat = 8207;
    private Bitmap bitmap;
    /// <summary>
    /// Taken from the bitmap's RawFormat in SetBitmap, so it describes the bitmap held at that
    /// moment.
    /// </summary>
    private FileFormat format;
    /// <summary>
    /// Set only by the byte and brush constructors. While true, both resolution getters return 96
    /// and each instance save first swaps in a 96-dpi copy.
    /// </summary>
    private bool isMetafile;

    public BitmapImage(int width, int height)
        : this(width, height, 96f, 96f)
    {
    }

    public BitmapImage(int width, int height, float dpiX, float dpiY)
        : this(width, height, dpiX, dpiY, PixelFormat.Format32bppArgb)
    {
    }

    /// <summary>
    /// Indexed formats are replaced by 32bppArgb because GDI+ cannot create a Graphics on an
    /// indexed bitmap, and DrawRegionInto needs one on the target. This lets CropRegion and
    /// CreateResampled copy an indexed source's format safely. Formats that ToColorModel does not
    /// list make this constructor throw.
    /// </summary>
    public BitmapImage(int width, int height, float dpiX, float dpiY, PixelFormat pixelFormat)
    {
        if (ToColorModel(pixelFormat) == ColorModel.Indexed)
        {
            pixelFormat = PixelFormat.Format32bppArgb;
        }
        Bitmap a = new Bitmap(width, height, pixelFormat);
        a.SetResolution(dpiX, dpiY);
        this.SetBitmap(a);
    }

    /// <summary>
    /// The data buffer must already be laid out with the stride GDI+ chooses for this width and
    /// format, and must be no longer than stride times height, because it is copied straight to
    /// Scan0. If anything fails, the new bitmap is disposed before the exception is rethrown.
    /// </summary>
    public BitmapImage(int width, int height, int bitsPerPixel, PixelFormat pixelFormat, byte[] data, ArgbColor[] palette)
    {
        Bitmap a = new Bitmap(width, height, pixelFormat);
        try
        {
            if (palette != null)
            {
                // GDI+ returns a copy of the palette, so the entries are edited on that copy and
                // assigned back at the end. Only the first min(palette.Length, entry count)
                // entries are written; any others keep their defaults.
                ColorPalette bitmapPalette = a.Palette;
                for (int i = 0; i < palette.Length && i < bitmapPalette.Entries.Length; i++)
                {
                    bitmapPalette.Entries[i] = palette[i].abhj();
                }
                a.Palette = bitmapPalette;
            }
            Rectangle rect = new Rectangle(0, 0, width, height);
            BitmapData bitmapData = a.LockBits(rect, ImageLockMode.WriteOnly, pixelFormat);
            try
            {
                Marshal.Copy(data, 0, bitmapData.Scan0, data.Length);
            }
            finally
            {
                a.UnlockBits(bitmapData);
            }
            this.SetBitmap(a);
        }
        catch
        {
            a.Dispose();
            throw;
        }
    }

    public BitmapImage(byte[] data)
    {
        try
        {
            // The MemoryStream is left open because GDI+ reads from the stream for as long as the
            // bitmap lives.
            this.SetBitmap(new Bitmap(new MemoryStream(data)));
        }
        catch (ArgumentException)
        {
            // Bytes that GDI+ rejects get a second try only when IsDibHeaderBytes accepts them.
            // ReadEmfRecord then builds new bytes that are loaded instead. Any other rejection is
            // rethrown unchanged.
            if (ImageFormatHelper.IsDibHeaderBytes(data))
            {
                BinaryReader aBinaryReader = new BinaryReader(new MemoryStream(data));
                data = ImageFormatHelper.ReadEmfRecord(aBinaryReader, data.Length);
                this.SetBitmap(new Bitmap(new MemoryStream(data)));
            }
            else
            {
                throw;
            }
        }
        // Runs after the fallback has replaced data, so the flag comes from the bytes that were
        // actually loaded.
        this.isMetafile = ImageFormatHelper.LoadImageBytesDetected(data).IsDefaultResolution();
    }

    /// <summary>
    /// Only a PsTextureBrush whose brush type is Texture is accepted; any other type throws
    /// ArgumentException. The GDI+ brush made by BrushFactory is disposed in the finally block once
    /// its image has been taken.
    /// </summary>
    public BitmapImage(PsTextureBrush brush)
    {
        if (brush.GetBrushType() == PsBrushType.Texture)
        {
            TextureBrush textureBrush = (TextureBrush)BrushFactory.CreateBrush(brush);
            try
            {
                this.SetBitmap((Bitmap)textureBrush.Image);
                // The flag is set when either test on the brush's own image bytes passes.
                this.isMetafile = (ImageFormatHelper.LoadImageBytesDetected(brush.GetImageData()).IsDefaultResolution() || ImageFormatHelper.IsMetafileBytes(brush.GetImageData()));
            }
            finally
            {
                if (textureBrush != null)
                {
                    textureBrush.Dispose();
                }
            }
            return;
        }
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 0));
    }

    /// <summary>
    /// Wraps an existing bitmap without copying it. SaveImage uses this and nulls the field
    /// afterwards, so the caller's image is not disposed by the wrapper.
    /// </summary>
    private BitmapImage(Bitmap source)
    {
        this.SetBitmap(source);
    }

    /// <summary>
    /// Called by every constructor. It takes ownership of source and converts CMYK or YCCK images
    /// to 24-bit RGB, replacing and disposing source. The format is read afterwards, from the
    /// bitmap that is kept.
    /// </summary>
    private void SetBitmap(Bitmap source)
    {
        this.bitmap = source;
        if (this.HasCmykColorSpace())
        {
            this.ConvertToRgb();
        }
        this.format = BitmapImage.ToFileFormat(this.bitmap.RawFormat);
    }

    /// <summary>
    /// GC.SuppressFinalize only removes this object from the finalizer queue; the bitmap is freed
    /// by ReleaseBitmap.
    /// </summary>
    public void Dispose()
    {
        this.ReleaseBitmap();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Can be called more than once: after the first call the field is null and later calls do
    /// nothing.
    /// </summary>
    public void ReleaseBitmap()
    {
        if (this.bitmap != null)
        {
            this.bitmap.Dispose();
            this.bitmap = null;
        }
    }

    [SpecialName]
    public int GetWidth()
    {
        return this.bitmap.Width;
    }

    [SpecialName]
    public int GetHeight()
    {
        return this.bitmap.Height;
    }

    [SpecialName]
    public float GetHorizontalResolution()
    {
        // Metafile-derived images always report 96 dpi, whatever resolution GDI+ assigned to the
        // rendered bitmap.
        if (!this.isMetafile)
        {
            return this.bitmap.HorizontalResolution;
        }
        return 96f;
    }

    [SpecialName]
    public float GetVerticalResolution()
    {
        if (!this.isMetafile)
        {
            return this.bitmap.VerticalResolution;
        }
        return 96f;
    }

    [SpecialName]
    public FileFormat GetFormat()
    {
        return this.format;
    }

    /// <summary>
    /// Goes through GetCompatiblePixelFormat first, and that method only returns indexed or RGB
    /// formats. The result is therefore Indexed or Rgb, never GrayScale, and this never throws.
    /// </summary>
    public ColorModel GetColorModel()
    {
        return BitmapImage.ToColorModel(BitmapImage.GetCompatiblePixelFormat(this.bitmap.PixelFormat));
    }

    public Bitmap GetBitmap()
    {
        return this.bitmap;
    }

    public void SetPixelColor(int x, int y, ArgbColor color)
    {
        this.bitmap.SetPixel(x, y, color.abhj());
    }

    /// <summary>
    /// Returns the colour packed as a 32-bit ARGB integer, with alpha in the high byte.
    /// </summary>
    public int GetPixelArgb(int x, int y)
    {
        return this.bitmap.GetPixel(x, y).ToArgb();
    }

    /// <summary>
    /// Scales the source rectangle onto the destination rectangle with bicubic interpolation. The
    /// target must not hold an indexed bitmap, because Graphics.FromImage would throw.
    /// </summary>
    public void DrawRegionInto(Rectangle source, BitmapImage target, Rectangle destination)
    {
        using (Graphics graphics = Graphics.FromImage(target.bitmap))
        {
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(this.bitmap, destination, source, GraphicsUnit.Pixel);
        }
    }

    public BitmapImage CropRegion(Rectangle region)
    {
        // The crop keeps this image's pixel format and its reported resolution; the constructor
        // turns indexed formats into 32bppArgb.
        BitmapImage result = new BitmapImage(region.Width, region.Height, this.GetHorizontalResolution(), this.GetVerticalResolution(), this.bitmap.PixelFormat);
        this.DrawRegionInto(region, result, result.GetBounds());
        return result;
    }

    public BitmapImage CreateResampled(int width, int height, float dpiX, float dpiY)
    {
        // Draws the whole image into the full new bounds, so a change in aspect ratio stretches
        // the picture.
        BitmapImage result = new BitmapImage(width, height, dpiX, dpiY, this.bitmap.PixelFormat);
        this.DrawRegionInto(this.GetBounds(), result, result.GetBounds());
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

    public void SaveToStream(Stream stream, FileFormat fileFormat)
    {
        // JPEG is written at quality 80 and TIFF with LZW compression. Gif, Emf, Wmf and Unknown
        // have no case here and throw.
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
        default:
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
    }

    public void SaveAsJpeg(Stream stream, int quality)
    {
        this.NormalizeResolution();
        BitmapImage.SaveJpeg(this.bitmap, stream, quality);
    }

    public void SaveAsPng(Stream stream)
    {
        this.NormalizeResolution();
        // On platform 0 the GDI+ PNG output is written directly. On other platforms it is encoded
        // to memory first and then copied chunk by chunk through WritePngWithResolution, together
        // with the reported resolution.
        if (EnvironmentHelper.GetPlatform() == 0)
        {
            BitmapImage.SavePng(this.bitmap, stream);
            return;
        }
        using (Stream temporary = new MemoryStream())
        {
            BitmapImage.SavePng(this.bitmap, temporary);
            BitmapImage.WritePngWithResolution(temporary, stream, (double)this.GetHorizontalResolution(), (double)this.GetVerticalResolution());
        }
    }

    public void SaveAsBmp(Stream stream)
    {
        this.NormalizeResolution();
        BitmapImage.SaveBmp(this.bitmap, stream);
    }

    public void SaveAsTiff(Stream stream, TiffCompressionCore compression)
    {
        this.NormalizeResolution();
        using (TiffEncoder encoder = new TiffEncoder())
        {
            encoder.Save(this.bitmap, stream, compression, false);
        }
    }

    private static void SaveJpeg(Image image, Stream stream, int quality)
    {
        ImageCodecInfo jpegCodec = CodecRegistry.FindEncoder(ImageFormat.Jpeg);
        // The parameterless EncoderParameters holds exactly one slot, which the quality parameter
        // fills.
        EncoderParameters encoderParameters = new EncoderParameters();
        encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
        try
        {
            image.Save(stream, jpegCodec, encoderParameters);
        }
        catch (ExternalException)
        {
            stream.Position = 0L;
            using (Bitmap copy = new Bitmap(image))
            {
                copy.Save(stream, jpegCodec, encoderParameters);
            }
        }
    }

    private static void SavePng(Image image, Stream stream)
    {
        image.Save(stream, CodecRegistry.FindEncoder(ImageFormat.Png), null);
    }

    private static void SaveBmp(Image image, Stream stream)
    {
        image.Save(stream, CodecRegistry.FindEncoder(ImageFormat.Bmp), null);
    }

    private void NormalizeResolution()
    {
        // Replaces the bitmap with a copy stamped at 96 dpi and clears the flag. The getters
        // report 96 both before and after, but the encoded file now carries that value.
        if (this.isMetafile)
        {
            Bitmap copy = new Bitmap(this.bitmap);
            copy.SetResolution(96f, 96f);
            this.bitmap.Dispose();
            this.bitmap = copy;
            this.isMetafile = false;
        }
    }

    /// <summary>
    /// Rewrites only 16-bit-per-pixel BMP data on platforms other than 0. Every other input is
    /// returned as the same array. It reads the data offset at byte 10, the header size at byte 14
    /// and the bit count at 24 for a 12-byte core header, or at 28 otherwise.
    /// </summary>
    public static byte[] NormalizeOrientation(byte[] data)
    {
        if (EnvironmentHelper.GetPlatform() == 0)
        {
            return data;
        }
        bool isBitmap = data[0] == 66 && data[1] == 77;
        if (!isBitmap)
        {
            return data;
        }
        uint dataOffset = BitConverter.ToUInt16(data, 10);
        uint headerSize = BitConverter.ToUInt32(data, 14);
        bool isCoreHeader = headerSize == 12u;
        int bitCountOffset = isCoreHeader ? 24 : 28;
        uint bitCount = BitConverter.ToUInt16(data, bitCountOffset);
        if (bitCount != 16u)
        {
            return data;
        }
        using (Image image = Image.FromStream(new MemoryStream(data)))
        {
            // The clone is the drawing target, and the original is flipped in place. For a data
            // offset other than 54, 66 or 70 nothing is drawn, and the clone's unchanged pixels
            // are encoded.
            using (Image copy = (Image)image.Clone())
            {
                using (Graphics graphics = ImageResizer.CreateGraphics(copy))
                {
                    // Rotating 180 degrees and then flipping on X is the same as a vertical flip.
                    image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    if (dataOffset == 54u)
                    {
                        // For offset 54 the flipped image is drawn twice: once shifted left by
                        // width minus 6 and up by 1, and once shifted right by 6. For offset 70 it
                        // is drawn shifted by width minus 8 and down by 1, then left by 8.
                        graphics.DrawImage(image, new Point(-(image.Width - 6), -1));
                        graphics.DrawImage(image, new Point(6, 0));
                    }
                    else if (dataOffset == 66u)
                    {
                        graphics.DrawImage(image, Point.Empty);
                    }
                    else if (dataOffset == 70u)
                    {
                        graphics.DrawImage(image, new Point(image.Width - 8, 1));
                        graphics.DrawImage(image, new Point(-8, 0));
                    }
                    MemoryStream memoryStream = new MemoryStream();
                    // The result is always re-encoded as BMP through the GDI+ encoder.
                    BitmapImage.SaveBmp(copy, memoryStream);
                    return memoryStream.ToArray();
                }
            }
        }
    }

    public ArgbColor[] GetPalette()
    {
        Color[] entries = this.bitmap.Palette.Entries;
        ArgbColor[] result = new ArgbColor[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            result[i] = ArgbColor.abhg(entries[i]);
        }
        return result;
    }

    public RawImageData ToRawData(bool monochrome, bool flattenAlpha)
    {
        return this.ToRawDataWithMask(monochrome, flattenAlpha, null);
    }

    /// <summary>
    /// The monochrome path ignores both flattenAlpha and mask and returns 1-bit grayscale data. The
    /// other paths lock the bits in the compatible format, so GDI+ converts formats such as 48bpp
    /// to 24bpp while reading. The finally block unlocks only if the lock succeeded.
    /// </summary>
    public RawImageData ToRawDataWithMask(bool monochrome, bool flattenAlpha, ColorKeyMask mask)
    {
        if (monochrome)
        {
            MonochromeConverter converter = new MonochromeConverter();
            byte[] data = converter.ToBytes(this.bitmap);
            return new RawImageData(data, null, false, ColorModel.GrayScale, 1);
        }
        BitmapData bitmapData = null;
        try
        {
            PixelFormat pixelFormat = BitmapImage.GetCompatiblePixelFormat(this.bitmap.PixelFormat);
            bitmapData = this.bitmap.LockBits(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadOnly, pixelFormat);
            ColorModel colorModel = BitmapImage.ToColorModel(pixelFormat);
            switch (colorModel)
            {
            case ColorModel.Rgb:
                return BitmapImage.ReadRgbData(bitmapData, flattenAlpha, mask);
            case ColorModel.Indexed:
                return BitmapImage.ReadIndexedData(bitmapData, this.bitmap.Palette, mask);
            case ColorModel.GrayScale:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            default:
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
        }
        finally
        {
            if (bitmapData != null)
            {
                this.bitmap.UnlockBits(bitmapData);
            }
        }
    }

    public RawImageData ToRawDataSnapshot()
    {
        // ToArgb32 returns this image when it is already 32bppArgb. The finally block therefore
        // disposes only a converted copy and never this instance.
        BitmapImage argbImage = null;
        RawImageData result;
        try
        {
            argbImage = this.ToArgb32();
            result = argbImage.ToRawData(false, false);
        }
        finally
        {
            if (argbImage != this && argbImage != null)
            {
                argbImage.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Indexed and common 24/32-bit formats pass through unchanged. The 16-bit and 48-bit formats
    /// drop to 24bppRgb, and anything else becomes 32bppArgb.
    /// </summary>
    private static PixelFormat GetCompatiblePixelFormat(PixelFormat pixelFormat)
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
    /// 16bppArgb1555 and the 64-bit formats count as Rgb here but not in GetCompatiblePixelFormat.
    /// Any format not listed throws.
    /// </summary>
    private static ColorModel ToColorModel(PixelFormat pixelFormat)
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
        case PixelFormat.Format32bppArgb:
        case PixelFormat.Format32bppPArgb:
        case PixelFormat.Format48bppRgb:
        case PixelFormat.Format64bppArgb:
        case PixelFormat.Format64bppPArgb:
            return ColorModel.Rgb;
        case PixelFormat.Format16bppGrayScale:
            return ColorModel.GrayScale;
        default:
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }
    }

    /// <summary>
    /// Produces tightly packed RGB triples, dropping the stride padding. Alpha gets one byte per
    /// pixel only when the format has an alpha channel or a mask is given; otherwise the alpha
    /// array is empty. A negative, bottom-up stride is rejected.
    /// </summary>
    private static RawImageData ReadRgbData(BitmapData data, bool flattenAlpha, ColorKeyMask mask)
    {
        PixelFormat pixelFormat = data.PixelFormat;
        if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppRgb && pixelFormat != PixelFormat.Format32bppArgb && pixelFormat != PixelFormat.Format32bppPArgb)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        if (data.Stride < 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        byte[] colors = new byte[data.Width * data.Height * 3];
        bool hasAlphaChannel = (data.PixelFormat & PixelFormat.Alpha) != 0;
        bool collectAlpha = hasAlphaChannel || mask != null;
        byte[] alpha = new byte[collectAlpha ? data.Width * data.Height : 0];
        bool hasTransparency = false;
        int colorIndex = 0;
        int alphaIndex = 0;
        // Each row is copied in full, stride bytes long, into managed memory before its pixels are
        // read.
        byte[] row = new byte[data.Stride];
        IntPtr scan = data.Scan0;
        long rowAddress = scan.ToInt64();
        bool hasPaddingByte = data.PixelFormat == PixelFormat.Format32bppRgb;
        for (int y = 0; y < data.Height; y++)
        {
            Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
            int offset = 0;
            for (int x = 0; x < data.Width; x++)
            {
                // GDI+ stores pixels as blue, green, red and, where present, alpha, so the order
                // is reversed to red, green, blue in the output.
                byte blue = row[offset++];
                byte green = row[offset++];
                byte red = row[offset++];
                colors[colorIndex + 2] = blue;
                colors[colorIndex + 1] = green;
                colors[colorIndex] = red;
                colorIndex += 3;
                byte alphaValue = 255;
                if (hasAlphaChannel)
                {
                    alphaValue = row[offset++];
                }
                else if (hasPaddingByte)
                {
                    offset++;
                }
                if (collectAlpha)
                {
                    // Pixels the mask matches become fully transparent, even in formats without
                    // alpha. Any value below 255 marks the image as having transparency.
                    if (mask != null && mask.Contains((int)red, (int)green, (int)blue))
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
        // The original transparency flag is kept so the result can report it after flattening has
        // cleared hasTransparency.
        bool hadTransparency = hasTransparency;
        if (flattenAlpha && hasTransparency)
        {
            for (int i = 0; i < alpha.Length; i++)
            {
                // The expression is alpha divided by 255. For example, alpha 128 gives 1 -
                // 127/255, about 0.498.
                float opacity = 1f - (alpha[i] ^ 255) / 255f;
                int index = i * 3;
                colors[index] = (byte)ArgbColor.abhg(255, colors[index], opacity);
                colors[index + 1] = (byte)ArgbColor.abhg(255, colors[index + 1], opacity);
                colors[index + 2] = (byte)ArgbColor.abhg(255, colors[index + 2], opacity);
            }
            // After flattening, the alpha plane is replaced by an empty array and the image is
            // reported as opaque.
            alpha = ArrayHelpers.EmptyBytes;
            hasTransparency = false;
        }
        return new RawImageData(colors, alpha, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
    }

    /// <summary>
    /// Returns palette indices with the same bits per pixel as the source, packed row after row
    /// without stride padding. An alpha plane is built only when a mask is given or some palette
    /// entry is not fully opaque.
    /// </summary>
    private static RawImageData ReadIndexedData(BitmapData data, ColorPalette palette, ColorKeyMask mask)
    {
        int bitsPerPixel;
        PixelFormat pixelFormat = data.PixelFormat;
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
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        if (data.Stride < 0)
        {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        // Rounds each row up to whole bytes. For example, width 10 at 4 bits gives 40 bits, or 5
        // bytes; at 1 bit it gives 10 bits, or 2 bytes.
        int rowLength = (int)Math.Ceiling((double)((float)data.Width * (float)bitsPerPixel / 8f));
        byte[] indices = new byte[rowLength * data.Height];
        bool collectAlpha = mask != null || BitmapImage.HasTransparentEntries(palette);
        byte[] alpha = new byte[collectAlpha ? data.Width * data.Height : 0];
        int alphaIndex = 0;
        bool hasTransparency = false;
        int rowOffset = 0;
        IntPtr scan = data.Scan0;
        long rowAddress = scan.ToInt64();
        for (int y = 0; y < data.Height; y++)
        {
            // Copies just the used bytes of each source row to the next packed position, so the
            // padding at the end of each stride is left out.
            Marshal.Copy(new IntPtr(rowAddress), indices, rowOffset, rowLength);
            if (collectAlpha)
            {
                for (int x = 0; x < data.Width; x++)
                {
                    ArgbColor color = BitmapImage.GetIndexedPixel(indices, bitsPerPixel, palette, rowOffset, x);
                    byte alphaValue = (byte)color.abhd();
                    if (mask != null && mask.Contains(color))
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
            rowOffset += rowLength;
            rowAddress += data.Stride;
        }
        return new RawImageData(indices, alpha, hasTransparency, ColorModel.Indexed, bitsPerPixel);
    }

    private static bool HasTransparentEntries(ColorPalette palette)
    {
        Color[] entries = palette.Entries;
        for (int i = 0; i < entries.Length; i++)
        {
            Color entry = entries[i];
            if (entry.A != 255)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reads pixels from the most significant bits first. For example, at 4 bits, pixel 2 is in
    /// byte 1 with shift 8-4-0=4, giving the high nibble, and pixel 3 is in byte 1 with shift 0,
    /// giving the low nibble.
    /// </summary>
    private static ArgbColor GetIndexedPixel(byte[] data, int bitsPerPixel, ColorPalette palette, int rowOffset, int pixelIndex)
    {
        int byteOffset = (int)Math.Floor((double)((float)pixelIndex * (float)bitsPerPixel / 8f));
        byte value = data[rowOffset + byteOffset];
        // The multiplication happens before % 8, so this is the bit position inside the byte,
        // counted from the top.
        int shift = 8 - bitsPerPixel - pixelIndex * bitsPerPixel % 8;
        int bitMask = (1 << bitsPerPixel) - 1;
        int index = (value & bitMask << shift) >> shift;
        return ArgbColor.abhg(palette.Entries[index]);
    }

    public static Image LoadImage(Stream stream)
    {
        return Image.FromStream(stream);
    }

    /// <summary>
    /// EMF and WMF images are re-recorded as metafiles, JPEG stays JPEG at quality 80, and every
    /// other format, including BMP, GIF and TIFF, is written as PNG. The temporary wrapper's field
    /// is nulled so the caller keeps ownership of image.
    /// </summary>
    public static void SaveImage(Image image, Stream stream)
    {
        FileFormat imageFormat = BitmapImage.ToFileFormat(image.RawFormat);
        switch (imageFormat)
        {
        case FileFormat.Emf:
        case FileFormat.Wmf:
            BitmapImage.SaveMetafile((Metafile)image, stream);
            return;
        case FileFormat.Jpeg:
        {
            BitmapImage jpegImage = new BitmapImage((Bitmap)image);
            jpegImage.SaveAsJpeg(stream, 80);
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

    private static void SaveMetafile(Metafile metafile, Stream stream)
    {
        // A 1x1 bitmap set to the metafile's resolution provides the device context that the new
        // metafile records against.
        using (BitmapImage reference = new BitmapImage(1, 1))
        {
            reference.GetBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
            using (Graphics referenceGraphics = ImageResizer.CreateGraphics(reference.GetBitmap()))
            {
                IntPtr hdc = referenceGraphics.GetHdc();
                try
                {
                    using (Metafile output = new Metafile(stream, hdc, EmfType.EmfPlusDual))
                    {
                        using (Graphics graphics = ImageResizer.CreateGraphics(output))
                        {
                            Rectangle bounds = metafile.GetMetafileHeader().Bounds;
                            // The source is drawn unscaled at its header bounds, so the copy keeps
                            // the original frame.
                            graphics.DrawImageUnscaled(metafile, bounds);
                        }
                        stream.Flush();
                    }
                }
                finally
                {
                    // The HDC is released in finally before the using block disposes the Graphics,
                    // which requires the HDC to be released first.
                    referenceGraphics.ReleaseHdc(hdc);
                }
            }
        }
    }

    /// <summary>
    /// Rewinds source, copies the 8-byte signature, then copies each chunk's length, type, data and
    /// CRC in order. It stops right after the chunk whose name matches the string used in the break
    /// test.
    /// </summary>
    private static void WritePngWithResolution(Stream source, Stream destination, double dpiX, double dpiY)
    {
        source.Position = 0L;
        BinaryInput reader = new BinaryInput(source);
        BigEndianWriter2 writer = new BigEndianWriter2(destination);
        byte[] signature = reader.abrq(8);
        writer.abrh(signature, 0, 8);
        bool resolutionWritten = false;
        while (true)
        {
            uint length = reader.abrp();
            byte[] type = reader.abrq(4);
            byte[] chunkData = reader.abrq((int)length);
            uint crc = reader.abrp();
            string chunkName = System.Text.Encoding.ASCII.GetString(type);
            if (chunkName == LanvoDex.Actions.PdfNamedAction.b("", 9))
            {
                resolutionWritten = true;
            }
            if (chunkName == LanvoDex.Actions.PdfNamedAction.b("", 9) && !resolutionWritten)
            {
                writer.abrh(9u);
                writer.abrh(new byte[] { 112, 72, 89, 115 }, 0, 4);
                // Converts dots per inch to dots per metre. For example, 96 dpi gives 96 / 0.0254,
                // about 3779.53, which rounds to 3780.
                writer.abrh(Convert.ToUInt32(Math.Round(dpiX / MetersPerInch)));
                writer.abrh(Convert.ToUInt32(Math.Round(dpiY / MetersPerInch)));
                writer.abrh((byte)1);
                writer.abrh(0u);
                resolutionWritten = true;
            }
            writer.abrh(length);
            writer.abrh(type, 0, 4);
            writer.abrh(chunkData, 0, (int)length);
            writer.abrh(crc);
            if (chunkName == LanvoDex.Actions.PdfNamedAction.b("", 9))
            {
                break;
            }
        }
        writer.abrj();
    }

    /// <summary>
    /// Redraws the image into a 24bppRgb bitmap at the same size and reported resolution. The
    /// converted wrapper's field is nulled so that the bitmap now stored here is not also owned by
    /// it.
    /// </summary>
    private void ConvertToRgb()
    {
        BitmapImage converted = new BitmapImage(this.GetWidth(), this.GetHeight(), this.GetHorizontalResolution(), this.GetVerticalResolution(), PixelFormat.Format24bppRgb);
        Rectangle bounds = this.GetBounds();
        this.DrawRegionInto(bounds, converted, bounds);
        this.bitmap.Dispose();
        this.bitmap = converted.bitmap;
        converted.bitmap = null;
    }

    private BitmapImage ToArgb32()
    {
        if (this.bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            return this;
        }
        BitmapImage converted = new BitmapImage(this.GetWidth(), this.GetHeight(), this.GetHorizontalResolution(), this.GetVerticalResolution(), PixelFormat.Format32bppArgb);
        Rectangle bounds = this.GetBounds();
        this.DrawRegionInto(bounds, converted, bounds);
        return converted;
    }

    /// <summary>
    /// Replaces the image with a mask rather than keeping its colours. Matching pixels become fully
    /// transparent black and all others opaque black, in a new 32bppArgb bitmap that replaces and
    /// frees the old one.
    /// </summary>
    public void ApplyColorKey(ColorKeyMask mask)
    {
        Color transparent = Color.FromArgb(0, 0, 0, 0);
        Color black = Color.Black;
        BitmapImage result = new BitmapImage(this.GetWidth(), this.GetHeight(), this.GetHorizontalResolution(), this.GetVerticalResolution(), PixelFormat.Format32bppArgb);
        for (int x = 0; x < this.bitmap.Width; x++)
        {
            for (int y = 0; y < this.bitmap.Height; y++)
            {
                ArgbColor color = ArgbColor.abhg(this.bitmap.GetPixel(x, y));
                result.bitmap.SetPixel(x, y, mask.Contains(color) ? transparent : black);
            }
        }
        this.bitmap.Dispose();
        this.bitmap = result.bitmap;
        result.bitmap = null;
    }

    public void ApplyAdjustment(ImageAdjustment adjustment)
    {
        // AdjustBitmap disposes the current bitmap and returns a redrawn one at the same size and
        // resolution.
        this.bitmap = BitmapImage.AdjustBitmap(this.bitmap, adjustment);
    }

    /// <summary>
    /// True when the bitmap flags mark a CMYK or YCCK colour space, or when its pixel format equals
    /// CmykPixelFormat.
    /// </summary>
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

    /// <summary>
    /// Each entry maps its Second colour to its First colour.
    /// </summary>
    private static ColorMap[] CreateColorMaps(ColorMapEntry[] entries)
    {
        ColorMap[] result = new ColorMap[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            ColorMap colorMap = new ColorMap();
            colorMap.OldColor = entries[i].Second.abhj();
            colorMap.NewColor = entries[i].First.abhj();
            result[i] = colorMap;
        }
        return result;
    }

    private static void SetColorKey(ImageAttributes attributes, ColorKeyMask mask)
    {
        attributes.SetColorKey(mask.Lower.abhj(), mask.Upper.abhj());
    }

    private static ColorMatrix CreateColorMatrix(ColorMatrix2 matrix)
    {
        ColorMatrix result = new ColorMatrix();
        for (int row = 0; row < 5; row++)
        {
            for (int column = 0; column < 5; column++)
            {
                result[row, column] = matrix[row, column];
            }
        }
        return result;
    }

    public void ApplyColorModeOptions(ColorModeOptions options)
    {
        // Images that IsLargeImage accepts are left untouched.
        if (ImageFormatHelper.IsLargeImage(this.bitmap.Width, this.bitmap.Height))
        {
            return;
        }
        // For black and white, contrast and lightness are applied first and the thresholding
        // grayscale pass comes last. Other modes convert first and then apply tone. Each step that
        // redraws disposes its input.
        bool blackAndWhite = options.ColorMode == ImageColorModeCore.BlackAndWhite;
        if (blackAndWhite)
        {
            Bitmap adjusted = BitmapImage.ApplyContrastAndLightness(this.bitmap, options.Contrast, options.Lightness);
            this.bitmap = BitmapImage.ApplyColorMode(adjusted, options.ColorMode);
            return;
        }
        Bitmap converted = BitmapImage.ApplyColorMode(this.bitmap, options.ColorMode);
        this.bitmap = BitmapImage.ApplyContrastAndLightness(converted, options.Contrast, options.Lightness);
    }

    private static Bitmap ApplyColorMode(Bitmap source, ImageColorModeCore colorMode)
    {
        switch (colorMode)
        {
        case ImageColorModeCore.None:
            return source;
        case ImageColorModeCore.Grayscale:
        {
            ImageAdjustment grayscale = new ImageAdjustment();
            grayscale.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
            return BitmapImage.AdjustBitmap(source, grayscale);
        }
        case ImageColorModeCore.BlackAndWhite:
        {
            ImageAdjustment blackAndWhite = new ImageAdjustment();
            blackAndWhite.MergeTarget(ColorMatrixFactory.GetGrayscaleMatrix());
            // The 0.5 opacity becomes the ImageAttributes threshold in CreateImageAttributes, so
            // the grayscale result is split into black or white around the midpoint.
            blackAndWhite.Opacity = 0.5f;
            return BitmapImage.AdjustBitmap(source, blackAndWhite);
        }
        default:
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
        }
    }

    private static Bitmap ApplyContrastAndLightness(Bitmap source, float contrast, float lightness)
    {
        // Values close to their neutral points skip the redraw and return source itself.
        if (ColorModeOptions.IsNearHalf(lightness) && ColorModeOptions.IsNearMidpoint(contrast))
        {
            return source;
        }
        ImageAdjustment adjustment = new ImageAdjustment();
        adjustment.MergeTarget(ColorMatrixFactory.CreateToneMatrix(contrast, lightness));
        return BitmapImage.AdjustBitmap(source, adjustment);
    }

    private static Bitmap AdjustBitmap(Bitmap source, ImageAdjustment adjustment)
    {
        ImageAttributes imageAttributes = BitmapImage.CreateImageAttributes(adjustment);
        // The parameterless Bitmap constructor makes a 32bppArgb bitmap, so the result loses any
        // indexed or 24-bit format the source had.
        Bitmap result = new Bitmap(source.Width, source.Height);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
        using (Graphics graphics = ImageResizer.CreateGraphics(result))
        {
            graphics.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, imageAttributes);
        }
        source.Dispose();
        return result;
    }

    private static ImageAttributes CreateImageAttributes(ImageAdjustment adjustment)
    {
        // Threshold, remap table, colour matrix and colour key are each set only when the
        // adjustment supplies them; an identity matrix is skipped.
        ImageAttributes result = new ImageAttributes();
        if (adjustment.IsOpacityValid)
        {
            result.SetThreshold(adjustment.Opacity);
        }
        if (adjustment.Elements.Length > 0)
        {
            result.SetRemapTable(BitmapImage.CreateColorMaps(adjustment.Elements));
        }
        if (!adjustment.Target.IsIdentity())
        {
            result.SetColorMatrix(BitmapImage.CreateColorMatrix(adjustment.Target));
        }
        if (adjustment.Handler != null)
        {
            BitmapImage.SetColorKey(result, adjustment.Handler);
        }
        return result;
    }

    /// <summary>
    /// Compares the GDI+ format identifiers. Formats not listed, such as in-memory bitmaps, icons
    /// or EXIF, give Unknown.
    /// </summary>
    private static FileFormat ToFileFormat(ImageFormat imageFormat)
    {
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
