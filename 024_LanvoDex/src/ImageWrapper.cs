/*
 * Wraps one GDI+ Bitmap and handles loading it, turning CMYK into RGB, resampling, encoding it and
 * extracting its pixels. Every constructor passes its bitmap through SetBitmap, which converts
 * CMYK or YCCK images to 24-bit RGB and records the file format. The wrapper owns that bitmap, and
 * Dispose releases it. Operations that change the picture, such as color keys, adjustments, color
 * modes and resolution normalization, may draw into a new bitmap, dispose the old one and swap the
 * field, so a reference obtained earlier from GetBitmap can go stale. The Save methods normalize
 * resolution first, and ToImageDataWithKey locks the bits and copies them into packed RGB or
 * indexed bytes with an optional alpha mask.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using ColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using ImageColorModeCore = LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore;
using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PsBrushType = LanvoDex.General.Paper.Drawing.PsBrushType;
using TiffCompressionCore = LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore;

[SecuritySafeCritical]
internal class ImageWrapper : IDisposable
{
  /// <summary>
  /// Meters in one inch. Dividing dots per inch by it gives dots per meter, so 96 dpi becomes
  /// 3779.5, which rounds to 3780.
  /// </summary>
  private const double MetersPerInch = 0.0254;
  /// <summary>
  /// Raw GDI+ pixel-format value that HasCmykColorSpace compares against when the image flags do
  /// not report a CMYK color space.
  /// </summary>
  private const int Cmyk32PixelFormat = 8207;
  private Bitmap bitmap;
  private FileFormat format;
  /// <summary>
  /// When set, both resolution getters report 96 instead of the bitmap's own values, and
  /// NormalizeResolution writes 96 into the bitmap before any save.
  /// </summary>
  private bool useDefaultResolution;

  public ImageWrapper(int width, int height)
    : this(width, height, 96f, 96f)
  {
  }

  public ImageWrapper(int width, int height, float dpiX, float dpiY)
    : this(width, height, dpiX, dpiY, PixelFormat.Format32bppArgb)
  {
  }

  public ImageWrapper(int width, int height, float dpiX, float dpiY, PixelFormat pixelFormat)
  {
    // Graphics.FromImage cannot draw onto indexed pixel formats, and DrawInto targets bitmaps
    // built here, so indexed requests are widened to 32bpp ARGB. ToColorModel throws for formats
    // it does not list, so this constructor throws for those formats.
    if (ImageWrapper.ToColorModel(pixelFormat) == ColorModel.Indexed)
      pixelFormat = PixelFormat.Format32bppArgb;
    Bitmap newBitmap = new Bitmap(width, height, pixelFormat);
    newBitmap.SetResolution(dpiX, dpiY);
    this.SetBitmap(newBitmap);
  }

  public ImageWrapper(
    int width,
    int height,
    int stride,
    PixelFormat pixelFormat,
    byte[] pixels,
    ColorValue[] palette)
  {
    Bitmap bitmap = new Bitmap(width, height, pixelFormat);
    try
    {
      // Bitmap.Palette hands back a copy, so the entries are filled into that copy and then
      // assigned back. Only the first min(palette, bitmap palette) entries are set.
      if (palette != null)
      {
        ColorPalette colorPalette = bitmap.Palette;
        for (int index = 0; index < colorPalette.Entries.Length && index < palette.Length; ++index)
          colorPalette.Entries[index] = palette[index].aapq();
        if (colorPalette.Entries.Length > 0)
          bitmap.Palette = colorPalette;
      }
      Rectangle rect = new Rectangle(0, 0, width, height);
      BitmapData bitmapdata = bitmap.LockBits(rect, ImageLockMode.WriteOnly, pixelFormat);
      try
      {
        // Copies pixels.Length bytes starting at Scan0, so the array must not be longer than the
        // locked buffer, which is stride times height.
        Marshal.Copy(pixels, 0, bitmapdata.Scan0, pixels.Length);
      }
      finally
      {
        bitmap.UnlockBits(bitmapdata);
      }
      this.SetBitmap(bitmap);
    }
    catch
    {
      // The bitmap is disposed only on failure; after a successful SetBitmap it belongs to this
      // wrapper.
      bitmap.Dispose();
      throw;
    }
  }

  public ImageWrapper(byte[] data)
  {
    try
    {
      // The MemoryStream is left undisposed because GDI+ needs the source stream to stay open for
      // the bitmap's lifetime.
      this.SetBitmap(new Bitmap((Stream) new MemoryStream(data)));
    }
    catch (ArgumentException)
    {
      // When GDI+ rejects the bytes, ImageReader.isn decides whether ImageReader.irs can rewrite
      // them into a loadable form. Any other data rethrows the original ArgumentException.
      if (ImageReader.isn(data))
      {
        BinaryReader binaryReader = new BinaryReader((Stream) new MemoryStream(data));
        data = ImageReader.irs(binaryReader, data.Length);
        this.SetBitmap(new Bitmap((Stream) new MemoryStream(data)));
      }
      else
        throw;
    }
    // Runs on the rewritten data when the fallback was taken, and decides whether the resolution
    // getters report 96.
    this.useDefaultResolution = ImageReader.irw(data).ith();
  }

  public ImageWrapper(PsBrush brush)
  {
    // Only texture brushes carry an image, so every other brush type is rejected.
    if (brush.rea() != PsBrushType.Texture)
      throw new ArgumentException(PdfNamedAction.b("", 16));
    TextureBrush textureBrush = (TextureBrush) BrushFactory.ygo((BrushRecord) brush);
    try
    {
      this.SetBitmap((Bitmap) textureBrush.Image);
      this.useDefaultResolution = ImageReader.irw(brush.ren()).ith() || ImageReader.irr(brush.ren());
    }
    finally
    {
      if (textureBrush != null)
        textureBrush.Dispose();
    }
  }

  private ImageWrapper(Bitmap bitmap)
  {
    this.SetBitmap(bitmap);
  }

  private void SetBitmap(Bitmap value)
  {
    this.bitmap = value;
    // Converting here means every later operation can assume a non-CMYK bitmap. The resolution
    // getters see the bitmap's own values at this point, because constructors set
    // useDefaultResolution only after this call.
    if (this.HasCmykColorSpace())
      this.ConvertToRgb();
    this.format = ImageWrapper.ToFileFormat(this.bitmap.RawFormat);
  }

  public void Dispose()
  {
    this.ReleaseBitmap();
    GC.SuppressFinalize((object) this);
  }

  /// <summary>
  /// Safe to call repeatedly, because the field is nulled after disposal. Any later member that
  /// touches the bitmap then fails.
  /// </summary>
  public void ReleaseBitmap()
  {
    if (this.bitmap != null)
    {
      this.bitmap.Dispose();
      this.bitmap = (Bitmap) null;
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

  public float HorizontalResolution()
  {
    return this.useDefaultResolution ? 96f : this.bitmap.HorizontalResolution;
  }

  public float VerticalResolution()
  {
    return this.useDefaultResolution ? 96f : this.bitmap.VerticalResolution;
  }

  public FileFormat Format()
  {
    return this.format;
  }

  public ColorModel GetColorModel()
  {
    return ImageWrapper.ToColorModel(ImageWrapper.ToSupportedPixelFormat(this.bitmap.PixelFormat));
  }

  /// <summary>
  /// Returns the owned bitmap itself. The caller must not dispose it, and it is replaced by
  /// NormalizeResolution and by the methods that apply keys, adjustments or color settings.
  /// </summary>
  public Bitmap GetBitmap()
  {
    return this.bitmap;
  }

  public void SetPixel(int x, int y, ColorValue color)
  {
    this.bitmap.SetPixel(x, y, color.aapq());
  }

  public int GetPixelArgb(int x, int y)
  {
    return this.bitmap.GetPixel(x, y).ToArgb();
  }

  public void DrawInto(Rectangle source, ImageWrapper target, Rectangle destination)
  {
    using (Graphics graphics = Graphics.FromImage((Image) target.bitmap))
    {
      // Bicubic interpolation applies whenever the source and destination rectangles differ in
      // size, as in CreateResampled.
      graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      graphics.DrawImage((Image) this.bitmap, destination, source, GraphicsUnit.Pixel);
    }
  }

  public ImageWrapper CropRegion(Rectangle region)
  {
    // The copy keeps the pixel format and effective resolution, except that an indexed format
    // becomes 32bpp ARGB in the constructor. Parts of the region outside the image stay
    // transparent in the new bitmap.
    ImageWrapper result = new ImageWrapper(region.Width, region.Height, this.HorizontalResolution(), this.VerticalResolution(), this.bitmap.PixelFormat);
    this.DrawInto(region, result, result.GetBounds());
    return result;
  }

  public ImageWrapper CreateResampled(int width, int height, float dpiX, float dpiY)
  {
    // Stretches the whole image onto the new size, so a 200x100 image resampled to 100x50 is
    // halved in both directions.
    ImageWrapper result = new ImageWrapper(width, height, dpiX, dpiY, this.bitmap.PixelFormat);
    this.DrawInto(this.GetBounds(), result, result.GetBounds());
    return result;
  }

  public Rectangle GetBounds()
  {
    return new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height);
  }

  public void SaveToFile(string path, FileFormat fileFormat)
  {
    using (Stream stream = (Stream) File.Create(path))
      this.SaveToStream(stream, fileFormat);
  }

  public void SaveToStream(Stream stream, FileFormat fileFormat)
  {
    // Formats without a case, such as GIF, EMF, WMF and Unknown, throw. JPEG is written at quality
    // 80, and TIFF uses LZW.
    switch (fileFormat)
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
        throw new InvalidOperationException(PdfNamedAction.b("", 15));
    }
  }

  public void SaveJpeg(Stream stream, int quality)
  {
    this.NormalizeResolution();
    ImageWrapper.WriteJpeg((Image) this.bitmap, stream, quality);
  }

  public void SavePng(Stream stream)
  {
    this.NormalizeResolution();
    // When ProductState.apwf() returns zero the PNG goes straight to the stream. Otherwise it is
    // first encoded into memory and then re-emitted chunk by chunk through WritePngWithResolution.
    if ((int) ProductState.apwf() == 0)
    {
      ImageWrapper.WritePng((Image) this.bitmap, stream);
      return;
    }
    Stream buffer = (Stream) new MemoryStream();
    ImageWrapper.WritePng((Image) this.bitmap, buffer);
    ImageWrapper.WritePngWithResolution(buffer, stream, (double) this.HorizontalResolution(), (double) this.VerticalResolution());
  }

  public void SaveBmp(Stream stream)
  {
    this.NormalizeResolution();
    ImageWrapper.WriteBmp((Image) this.bitmap, stream);
  }

  public void SaveTiff(Stream stream, TiffCompressionCore compression)
  {
    this.NormalizeResolution();
    // TiffWriter is disposed after the write, and the bitmap remains owned by this wrapper.
    using (TiffWriter tiffWriter = new TiffWriter())
      tiffWriter.__n5feceb66ffc86f38d952786c(this.bitmap, stream, compression, false);
  }

  private static void WriteJpeg(Image image, Stream stream, int quality)
  {
    ImageCodecInfo imageCodecInfo = ImageCodecRegistry.GetCodecInfo(ImageFormat.Jpeg);
    EncoderParameters parameters = new EncoderParameters();
    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long) quality);
    try
    {
      image.Save(stream, imageCodecInfo, parameters);
    }
    catch (ExternalException)
    {
      stream.Position = 0L;
      using (Bitmap copy = new Bitmap(image))
        copy.Save(stream, imageCodecInfo, parameters);
    }
  }

  private static void WritePng(Image image, Stream stream)
  {
    image.Save(stream, ImageCodecRegistry.GetCodecInfo(ImageFormat.Png), (EncoderParameters) null);
  }

  private static void WriteBmp(Image image, Stream stream)
  {
    image.Save(stream, ImageCodecRegistry.GetCodecInfo(ImageFormat.Bmp), (EncoderParameters) null);
  }

  private void NormalizeResolution()
  {
    // Replaces the bitmap with a 96-dpi copy, so the file carries the same resolution the getters
    // reported. Clearing the flag makes this run only once, and the getters then read 96 from the
    // bitmap itself.
    if (!this.useDefaultResolution)
      return;
    Bitmap copy = new Bitmap((Image) this.bitmap);
    copy.SetResolution(96f, 96f);
    this.bitmap.Dispose();
    this.bitmap = copy;
    this.useDefaultResolution = false;
  }

  public static byte[] ApplyEmbeddedData(byte[] data)
  {
    // Data is returned unchanged when ProductState.apwf() is zero, when the first two bytes are
    // not the BMP file signature, or when the bitmap does not use 16 bits per pixel.
    if ((int) ProductState.apwf() == 0)
      return data;
    bool isBitmap = data[0] == (byte) 66 && data[1] == (byte) 77;
    if (!isBitmap)
      return data;
    // The header offsets follow the BMP layout: the pixel-data offset sits at 10 and the header
    // size at 14. The bit count sits at 24 after a 12-byte core header and at 28 after any other
    // header. Data shorter than about 30 bytes throws here.
    uint pixelOffset = (uint) BitConverter.ToUInt16(data, 10);
    uint headerSize = BitConverter.ToUInt32(data, 14);
    bool isCoreHeader = headerSize == 12U;
    uint bitCount = (uint) BitConverter.ToUInt16(data, isCoreHeader ? 24 : 28);
    if (bitCount != 16U)
      return data;
    using (Image image = Image.FromStream((Stream) new MemoryStream(data)))
    {
      using (Image copy = (Image) image.Clone())
      {
        using (Graphics graphics = BitmapEncoder.amrl(copy))
        {
          // Rotate180FlipX amounts to a vertical flip. The flipped image is then drawn onto the
          // unflipped clone at offsets chosen by the pixel-data offset, and for any other offset
          // the clone is re-encoded without drawing.
          image.RotateFlip(RotateFlipType.Rotate180FlipX);
          if (pixelOffset == 54U)
          {
            graphics.DrawImage(image, new Point(-(image.Width - 6), -1));
            graphics.DrawImage(image, new Point(6, 0));
          }
          else if (pixelOffset == 66U)
          {
            graphics.DrawImage(image, Point.Empty);
          }
          else if (pixelOffset == 70U)
          {
            graphics.DrawImage(image, new Point(image.Width - 8, 1));
            graphics.DrawImage(image, new Point(-8, 0));
          }
          MemoryStream stream = new MemoryStream();
          ImageWrapper.WriteBmp(copy, (Stream) stream);
          return stream.ToArray();
        }
      }
    }
  }

  public ColorValue[] GetPalette()
  {
    // Each GDI+ palette entry is converted in order, so an image with no palette gives an empty
    // array.
    Color[] entries = this.bitmap.Palette.Entries;
    ColorValue[] result = new ColorValue[entries.Length];
    for (int index = 0; index < entries.Length; ++index)
      result[index] = ColorValue.aapp(entries[index]);
    return result;
  }

  public ImageData ToImageData(bool grayScale, bool flattenAlpha)
  {
    return this.ToImageDataWithKey(grayScale, flattenAlpha, (AlphaEffect) null);
  }

  public ImageData ToImageDataWithKey(bool grayScale, bool flattenAlpha, AlphaEffect colorKey)
  {
    // The grayscale path ignores flattenAlpha and colorKey and returns bytes from GrayScaleEncoder
    // without any mask.
    if (grayScale)
    {
      GrayScaleEncoder encoder = new GrayScaleEncoder();
      byte[] bits = encoder.adbi(this.bitmap);
      return new ImageData(bits, (byte[]) null, false, ColorModel.GrayScale, 1);
    }
    BitmapData bitmapData = (BitmapData) null;
    try
    {
      PixelFormat pixelFormat = ImageWrapper.ToSupportedPixelFormat(this.bitmap.PixelFormat);
      // LockBits converts into the requested format, so a 16-bit or 48-bit image arrives as 24bpp
      // RGB and formats without a case arrive as 32bpp ARGB.
      bitmapData = this.bitmap.LockBits(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), ImageLockMode.ReadOnly, pixelFormat);
      switch (ImageWrapper.ToColorModel(pixelFormat))
      {
        case ColorModel.Rgb:
          return ImageWrapper.ReadRgb(bitmapData, flattenAlpha, colorKey);
        case ColorModel.Indexed:
          return ImageWrapper.ReadIndexed(bitmapData, this.bitmap.Palette, colorKey);
        default:
          throw new InvalidOperationException(PdfNamedAction.b("", 18));
      }
    }
    finally
    {
      // Unlocks even when a reader throws, because a bitmap left locked cannot be locked or drawn
      // again.
      if (bitmapData != null)
        this.bitmap.UnlockBits(bitmapData);
    }
  }

  public ImageData ToRgbData()
  {
    ImageWrapper argbImage = (ImageWrapper) null;
    try
    {
      argbImage = this.ToArgbWrapper();
      return argbImage.ToImageData(false, false);
    }
    finally
    {
      // ToArgbWrapper may return this wrapper itself, and that one must not be disposed. Only a
      // temporary copy is released.
      if (argbImage != this && argbImage != null)
        argbImage.Dispose();
    }
  }

  private static PixelFormat ToSupportedPixelFormat(PixelFormat pixelFormat)
  {
    // Narrows formats to those ReadRgb or ReadIndexed can walk. For example, 48bpp becomes 24bpp
    // RGB, while 64bpp and 16bpp ARGB1555 fall to the default and become 32bpp ARGB.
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

  private static ColorModel ToColorModel(PixelFormat pixelFormat)
  {
    // Formats without a case, including the CMYK value, throw rather than map to a model.
    switch (pixelFormat)
    {
      case PixelFormat.Format16bppRgb555:
      case PixelFormat.Format16bppRgb565:
      case PixelFormat.Format24bppRgb:
      case PixelFormat.Format32bppRgb:
      case PixelFormat.Format16bppArgb1555:
      case PixelFormat.Format32bppPArgb:
      case PixelFormat.Format32bppArgb:
      case PixelFormat.Format64bppArgb:
      case PixelFormat.Format48bppRgb:
      case PixelFormat.Format64bppPArgb:
        return ColorModel.Rgb;
      case PixelFormat.Format1bppIndexed:
      case PixelFormat.Format4bppIndexed:
      case PixelFormat.Format8bppIndexed:
        return ColorModel.Indexed;
      case PixelFormat.Format16bppGrayScale:
        return ColorModel.GrayScale;
      default:
        throw new InvalidOperationException(PdfNamedAction.b("", 17));
    }
  }

  private static ImageData ReadRgb(
    BitmapData data,
    bool flattenAlpha,
    AlphaEffect colorKey)
  {
    PixelFormat pixelFormat = data.PixelFormat;
    if (pixelFormat != PixelFormat.Format24bppRgb && pixelFormat != PixelFormat.Format32bppRgb && pixelFormat != PixelFormat.Format32bppPArgb && pixelFormat != PixelFormat.Format32bppArgb)
      throw new InvalidOperationException(PdfNamedAction.b("", 5));
    // A negative stride means the rows are stored bottom-up, and the pointer walk below assumes
    // the rows run top-down.
    if (data.Stride < 0)
      throw new InvalidOperationException(PdfNamedAction.b("", 5));
    // The output is packed at 3 bytes per pixel with no row padding, so a 10x2 image gives 60
    // bytes. The mask holds one byte per pixel, and stays empty when there is neither an alpha
    // channel nor a color key.
    byte[] rgb = new byte[data.Width * data.Height * 3];
    bool hasAlpha = (data.PixelFormat & PixelFormat.Alpha) != (PixelFormat) 0;
    bool needsMask = hasAlpha || colorKey != null;
    byte[] mask = new byte[needsMask ? data.Width * data.Height : 0];
    bool hasTransparency = false;
    int rgbIndex = 0;
    int maskIndex = 0;
    // A whole stride is copied per row, padding included, and the pointer then advances by the
    // stride, so any row padding in 24bpp data is skipped.
    byte[] row = new byte[data.Stride];
    long rowAddress = data.Scan0.ToInt64();
    bool skipPadding = data.PixelFormat == PixelFormat.Format32bppRgb;
    for (int y = 0; y < data.Height; ++y)
    {
      Marshal.Copy(new IntPtr(rowAddress), row, 0, row.Length);
      int offset = 0;
      for (int x = 0; x < data.Width; ++x)
      {
        // GDI+ stores pixels in memory as B, G, R and then A, so the bytes are reordered into R,
        // G, B.
        byte blue = row[offset++];
        byte green = row[offset++];
        byte red = row[offset++];
        rgb[rgbIndex + 2] = blue;
        rgb[rgbIndex + 1] = green;
        rgb[rgbIndex] = red;
        rgbIndex += 3;
        byte alpha = byte.MaxValue;
        if (hasAlpha)
          alpha = row[offset++];
        else if (skipPadding)
          ++offset;
        if (!needsMask)
          continue;
        // A pixel matched by the color key becomes fully transparent in the mask whatever its
        // alpha was.
        if (colorKey != null && colorKey.oig((int) red, (int) green, (int) blue))
          alpha = (byte) 0;
        if (alpha < byte.MaxValue)
          hasTransparency = true;
        mask[maskIndex++] = alpha;
      }
      rowAddress += (long) data.Stride;
    }
    bool hadTransparency = hasTransparency;
    if (flattenAlpha && hasTransparency)
    {
      for (int index = 0; index < mask.Length; ++index)
      {
        // XOR with 255 inverts the mask byte, so the opacity equals mask/255. For a mask of 128,
        // 128 XOR 255 is 127, and 1 - 127/255 gives about 0.502.
        float opacity = 1f - (float) (mask[index] ^ byte.MaxValue) / 255f;
        int position = index * 3;
        // Each channel is replaced by the result of ColorValue.aapp for 255, the channel value and
        // the opacity.
        rgb[position] = (byte) ColorValue.aapp(byte.MaxValue, (int) rgb[position], opacity);
        rgb[position + 1] = (byte) ColorValue.aapp(byte.MaxValue, (int) rgb[position + 1], opacity);
        rgb[position + 2] = (byte) ColorValue.aapp(byte.MaxValue, (int) rgb[position + 2], opacity);
      }
      // Once the alpha is flattened into the color values the mask is dropped and the image is
      // reported opaque. hadTransparency still records that transparency existed.
      mask = ArrayRangeSearch.ajaf;
      hasTransparency = false;
    }
    return new ImageData(rgb, mask, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
  }

  private static ImageData ReadIndexed(
    BitmapData data,
    ColorPalette palette,
    AlphaEffect colorKey)
  {
    PixelFormat pixelFormat = data.PixelFormat;
    int bitsPerPixel;
    if (pixelFormat == PixelFormat.Format1bppIndexed)
      bitsPerPixel = 1;
    else if (pixelFormat == PixelFormat.Format4bppIndexed)
      bitsPerPixel = 4;
    else if (pixelFormat == PixelFormat.Format8bppIndexed)
      bitsPerPixel = 8;
    else
      throw new InvalidOperationException(PdfNamedAction.b("", 6));
    if (data.Stride < 0)
      throw new InvalidOperationException(PdfNamedAction.b("", 6));
    // Rows are repacked without padding, at ceil(width * bits / 8) bytes. For example, width 10 at
    // 4 bits gives 5 bytes and width 10 at 1 bit gives 2 bytes.
    int rowLength = (int) Math.Ceiling((double) ((float) data.Width * (float) bitsPerPixel / 8f));
    byte[] bits = new byte[rowLength * data.Height];
    // The mask is built only when a color key is given or some palette entry is not fully opaque,
    // so an opaque palette without a key skips the per-pixel palette lookups.
    bool needsMask = colorKey != null || ImageWrapper.HasTransparentEntries(palette);
    byte[] mask = new byte[needsMask ? data.Width * data.Height : 0];
    int maskIndex = 0;
    bool hasTransparency = false;
    int rowOffset = 0;
    long rowAddress = data.Scan0.ToInt64();
    for (int y = 0; y < data.Height; ++y)
    {
      // Copies only the packed row length from each row, dropping the padding that the stride
      // adds.
      Marshal.Copy(new IntPtr(rowAddress), bits, rowOffset, rowLength);
      if (needsMask)
      {
        for (int x = 0; x < data.Width; ++x)
        {
          ColorValue color = ImageWrapper.GetPaletteColor(bits, bitsPerPixel, palette, rowOffset, x);
          // The value that aapk returns for the palette color becomes the mask byte, unless the
          // color key matches, in which case it becomes 0.
          byte alpha = (byte) color.aapk();
          if (colorKey != null && colorKey.oig(color))
            alpha = (byte) 0;
          mask[maskIndex++] = alpha;
          if (alpha < byte.MaxValue)
            hasTransparency = true;
        }
      }
      rowOffset += rowLength;
      rowAddress += (long) data.Stride;
    }
    return new ImageData(bits, mask, hasTransparency, ColorModel.Indexed, bitsPerPixel);
  }

  private static bool HasTransparentEntries(ColorPalette palette)
  {
    // Any entry with alpha below 255 counts as transparent, and an empty palette counts as opaque.
    Color[] entries = palette.Entries;
    for (int index = 0; index < entries.Length; ++index)
    {
      if (entries[index].A != byte.MaxValue)
        return true;
    }
    return false;
  }

  private static ColorValue GetPaletteColor(
    byte[] bits,
    int bitsPerPixel,
    ColorPalette palette,
    int rowOffset,
    int x)
  {
    // Locates the byte holding pixel x and that pixel's bit position inside it. For 4 bits and x =
    // 3, the byte is 1, the shift is 4 and the mask is 15, so the index comes from bits 4 to 7 of
    // that byte.
    int byteOffset = (int) Math.Floor((double) ((float) x * (float) bitsPerPixel / 8f));
    byte value = bits[rowOffset + byteOffset];
    int shift = x * bitsPerPixel % 8;
    int valueMask = (1 << bitsPerPixel) - 1;
    // The mask is shifted before the AND because << binds tighter than &. The masked bits are then
    // shifted back down to give the palette index.
    int paletteIndex = ((int) value & valueMask << shift) >> shift;
    return ColorValue.aapp(palette.Entries[paletteIndex]);
  }

  public static Image LoadImage(Stream stream)
  {
    // GDI+ requires the stream to stay open for as long as the returned image is in use.
    return Image.FromStream(stream);
  }

  public static void SaveImage(Image image, Stream stream)
  {
    // EMF and WMF are re-recorded as metafiles, JPEG stays JPEG, and every other format is written
    // as PNG. A non-metafile image that is not a Bitmap fails the cast.
    switch (ImageWrapper.ToFileFormat(image.RawFormat))
    {
      case FileFormat.Emf:
      case FileFormat.Wmf:
        ImageWrapper.SaveMetafile((Metafile) image, stream);
        return;
      case FileFormat.Jpeg:
        // Wraps the caller's image without copying it. Nulling the field afterwards leaves the
        // image owned by the caller, since the wrapper is dropped without being disposed.
        ImageWrapper jpegImage = new ImageWrapper((Bitmap) image);
        jpegImage.SaveJpeg(stream, 80);
        jpegImage.bitmap = (Bitmap) null;
        return;
      default:
        ImageWrapper pngImage = new ImageWrapper((Bitmap) image);
        pngImage.SavePng(stream);
        pngImage.bitmap = (Bitmap) null;
        return;
    }
  }

  private static void SaveMetafile(Metafile metafile, Stream stream)
  {
    using (ImageWrapper reference = new ImageWrapper(1, 1))
    {
      // A 1x1 bitmap given the metafile's resolution supplies the reference device context for
      // recording the new metafile.
      reference.GetBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
      using (Graphics graphics = BitmapEncoder.amrl((Image) reference.GetBitmap()))
      {
        IntPtr hdc = graphics.GetHdc();
        try
        {
          // The new metafile is recorded into the stream as EMF+ dual, which also holds plain EMF
          // records. It is closed before ReleaseHdc, because it depends on that context.
          using (Metafile target = new Metafile(stream, hdc, EmfType.EmfPlusDual))
          {
            using (Graphics targetGraphics = BitmapEncoder.amrl((Image) target))
            {
              Rectangle bounds = metafile.GetMetafileHeader().Bounds;
              targetGraphics.DrawImageUnscaled((Image) metafile, bounds);
            }
            stream.Flush();
          }
        }
        finally
        {
          // The Graphics object cannot be used between GetHdc and ReleaseHdc, so the context is
          // released in finally even when recording fails.
          graphics.ReleaseHdc(hdc);
        }
      }
    }
  }

  private static void WritePngWithResolution(
    Stream source,
    Stream destination,
    double dpiX,
    double dpiY)
  {
    // The PNG was just written to this buffer, so it is rewound before the 8-byte signature is
    // copied unchanged.
    source.Position = 0L;
    ByteReader2 reader = new ByteReader2(source);
    OutputWriter writer = new OutputWriter(destination);
    byte[] signature = reader.abaa(8);
    writer.aazq(signature, 0, 8);
    bool resolutionWritten = false;
    while (true)
    {
      // Each chunk is read in the order length, 4-byte type, body and 4-byte CRC. The loop stops
      // after copying the chunk whose type matches the name from PdfNamedAction.b.
      uint length = reader.aazx();
      byte[] type = reader.abaa(4);
      byte[] body = reader.abaa((int) length);
      uint crc = reader.aazx();
      string name = Encoding.ASCII.GetString(type);
      if (name == PdfNamedAction.b("", 16))
        resolutionWritten = true;
      if (name == PdfNamedAction.b("", 16) && !resolutionWritten)
      {
        writer.aazq(9U);
        writer.aazq(new byte[4]{ (byte) 112, (byte) 72, (byte) 89, (byte) 115 }, 0, 4);
        writer.aazq(Convert.ToUInt32(Math.Round(dpiX / MetersPerInch)));
        writer.aazq(Convert.ToUInt32(Math.Round(dpiY / MetersPerInch)));
        writer.aazq((byte) 1);
        writer.aazq(0U);
        resolutionWritten = true;
      }
      // Each chunk is copied with its original length and CRC left untouched.
      writer.aazq(length);
      writer.aazq(type, 0, 4);
      writer.aazq(body, 0, (int) length);
      writer.aazq(crc);
      if (name == PdfNamedAction.b("", 16))
        break;
    }
    writer.aazs();
  }

  private void ConvertToRgb()
  {
    // Drawing onto a 24bpp bitmap converts the colors through GDI+ and drops any alpha. The
    // target's field is nulled so that the new bitmap belongs only to this wrapper.
    ImageWrapper target = new ImageWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format24bppRgb);
    Rectangle bounds = this.GetBounds();
    this.DrawInto(bounds, target, bounds);
    this.bitmap.Dispose();
    this.bitmap = target.bitmap;
    target.bitmap = (Bitmap) null;
  }

  private ImageWrapper ToArgbWrapper()
  {
    // Returns this wrapper itself when no conversion is needed, so callers must not dispose the
    // result blindly.
    if (this.bitmap.PixelFormat == PixelFormat.Format32bppArgb)
      return this;
    ImageWrapper result = new ImageWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format32bppArgb);
    Rectangle bounds = this.GetBounds();
    this.DrawInto(bounds, result, bounds);
    return result;
  }

  public void ApplyColorKey(AlphaEffect effect)
  {
    // The image is replaced by a mask: pixels matched by the effect become fully transparent, and
    // all others become opaque black. GetPixel and SetPixel make this cost one call per pixel.
    Color transparent = Color.FromArgb(0, 0, 0, 0);
    Color black = Color.Black;
    ImageWrapper result = new ImageWrapper(this.Width(), this.Height(), this.HorizontalResolution(), this.VerticalResolution(), PixelFormat.Format32bppArgb);
    for (int x = 0; x < this.bitmap.Width; ++x)
    {
      for (int y = 0; y < this.bitmap.Height; ++y)
      {
        ColorValue color = ColorValue.aapp(this.bitmap.GetPixel(x, y));
        result.bitmap.SetPixel(x, y, effect.oig(color) ? transparent : black);
      }
    }
    this.bitmap.Dispose();
    this.bitmap = result.bitmap;
    result.bitmap = (Bitmap) null;
  }

  public void ApplyAdjustments(ImageAdjustments adjustments)
  {
    // Adjust disposes the old bitmap and returns a new 32bpp ARGB one at the same resolution.
    this.bitmap = ImageWrapper.Adjust(this.bitmap, adjustments);
  }

  public bool HasCmykColorSpace()
  {
    // CMYK is reported when the image flags show a CMYK or YCCK color space, or when the pixel
    // format equals the raw CMYK value.
    ImageFlags imageFlags = (ImageFlags) this.bitmap.Flags;
    if ((imageFlags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
      return true;
    if ((imageFlags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
      return true;
    return this.bitmap.PixelFormat == (PixelFormat) ImageWrapper.Cmyk32PixelFormat;
  }

  private static ColorMap[] CreateColorMap(ColorPair[] pairs)
  {
    ColorMap[] colorMaps = new ColorMap[pairs.Length];
    for (int index = 0; index < pairs.Length; ++index)
    {
      ColorMap colorMap = new ColorMap();
      colorMap.OldColor = pairs[index].amro().aapq();
      colorMap.NewColor = pairs[index].amrp().aapq();
      colorMaps[index] = colorMap;
    }
    return colorMaps;
  }

  private static void SetColorKey(ImageAttributes attributes, AlphaEffect effect)
  {
    // GDI+ makes every color between the low and high key colors transparent when drawing with
    // these attributes.
    attributes.SetColorKey(effect.oie().aapq(), effect.oif().aapq());
  }

  private static ColorMatrix ToColorMatrix(ColorMatrix2 matrix)
  {
    ColorMatrix colorMatrix = new ColorMatrix();
    // GDI+ color matrices are 5x5, with a row and column for the offset, so all 25 cells are
    // copied.
    for (int row = 0; row < 5; ++row)
    {
      for (int column = 0; column < 5; ++column)
        colorMatrix[row, column] = matrix.llb(row, column);
    }
    return colorMatrix;
  }

  public void ApplyColorSettings(ColorModeSettings settings)
  {
    // Images for which ImageReader.irs returns true for the width and height are left unchanged.
    if (ImageReader.irs(this.bitmap.Width, this.bitmap.Height))
      return;
    bool blackAndWhite = settings.llf() == ImageColorModeCore.BlackAndWhite;
    // For black-and-white the brightness and contrast curve runs before thresholding, so it can
    // shift which pixels end up on each side. Other modes convert first and adjust afterwards.
    if (blackAndWhite)
    {
      Bitmap adjusted = ImageWrapper.AdjustBrightnessContrast(this.bitmap, settings.llh(), settings.llg());
      this.bitmap = ImageWrapper.ApplyColorMode(adjusted, settings.llf());
    }
    else
    {
      Bitmap converted = ImageWrapper.ApplyColorMode(this.bitmap, settings.llf());
      this.bitmap = ImageWrapper.AdjustBrightnessContrast(converted, settings.llh(), settings.llg());
    }
  }

  private static Bitmap ApplyColorMode(Bitmap source, ImageColorModeCore mode)
  {
    switch (mode)
    {
      // None returns the same bitmap, so nothing is disposed or replaced.
      case ImageColorModeCore.None:
        return source;
      case ImageColorModeCore.Grayscale:
        ImageAdjustments grayscale = new ImageAdjustments();
        grayscale.apxf(ColorMatrices.GetLuminanceMatrix());
        return ImageWrapper.Adjust(source, grayscale);
      case ImageColorModeCore.BlackAndWhite:
        ImageAdjustments blackAndWhite = new ImageAdjustments();
        blackAndWhite.apxf(ColorMatrices.GetLuminanceMatrix());
        // Black-and-white uses the same luminance matrix as grayscale plus apxf called with 0.5.
        blackAndWhite.apxf(0.5f);
        return ImageWrapper.Adjust(source, blackAndWhite);
      default:
        throw new InvalidOperationException(PdfNamedAction.b("", 19));
    }
  }

  private static Bitmap AdjustBrightnessContrast(Bitmap source, float brightness, float contrast)
  {
    // When both lli(contrast) and llg(brightness) hold, the bitmap is returned as is, avoiding a
    // redraw.
    if (ColorModeSettings.lli(contrast) && ColorModeSettings.llg(brightness))
      return source;
    ImageAdjustments adjustments = new ImageAdjustments();
    adjustments.apxf(ColorMatrices.CreateCurveMatrix(brightness, contrast));
    return ImageWrapper.Adjust(source, adjustments);
  }

  /// <summary>
  /// Always disposes the source, so callers must replace their reference with the returned bitmap.
  /// new Bitmap(width, height) is 32bpp ARGB, and the source resolution is copied over.
  /// </summary>
  private static Bitmap Adjust(Bitmap source, ImageAdjustments adjustments)
  {
    ImageAttributes attributes = ImageWrapper.CreateAttributes(adjustments);
    Bitmap result = new Bitmap(source.Width, source.Height);
    result.SetResolution(source.HorizontalResolution, source.VerticalResolution);
    using (Graphics graphics = BitmapEncoder.amrl((Image) result))
      graphics.DrawImage((Image) source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
    source.Dispose();
    return result;
  }

  private static ImageAttributes CreateAttributes(ImageAdjustments adjustments)
  {
    ImageAttributes imageAttributes = new ImageAttributes();
    // Each attribute is set only when present: the threshold, the remap table if it is non-empty,
    // the matrix unless llb() reports it should be skipped, and the color key if one is given.
    if (adjustments.apxf())
      imageAttributes.SetThreshold(adjustments.apxg());
    if (adjustments.apxh().Length > 0)
      imageAttributes.SetRemapTable(ImageWrapper.CreateColorMap(adjustments.apxh()));
    if (!adjustments.apxi().llb())
      imageAttributes.SetColorMatrix(ImageWrapper.ToColorMatrix(adjustments.apxi()));
    if (adjustments.apxj() != null)
      ImageWrapper.SetColorKey(imageAttributes, adjustments.apxj());
    return imageAttributes;
  }

  private static FileFormat ToFileFormat(ImageFormat imageFormat)
  {
    // ImageFormat equality compares format GUIDs, so any format without a check here, such as an
    // in-memory bitmap or an icon, maps to Unknown.
    if (imageFormat.Equals((object) ImageFormat.Jpeg))
      return FileFormat.Jpeg;
    if (imageFormat.Equals((object) ImageFormat.Png))
      return FileFormat.Png;
    if (imageFormat.Equals((object) ImageFormat.Emf))
      return FileFormat.Emf;
    if (imageFormat.Equals((object) ImageFormat.Wmf))
      return FileFormat.Wmf;
    if (imageFormat.Equals((object) ImageFormat.Bmp))
      return FileFormat.Bmp;
    if (imageFormat.Equals((object) ImageFormat.Gif))
      return FileFormat.Gif;
    if (imageFormat.Equals((object) ImageFormat.Tiff))
      return FileFormat.Tiff;
    return FileFormat.Unknown;
  }
}
