/*
 * Turns a GDI+ bitmap into flat pixel, alpha and palette arrays for the base wrapper. The
 * constructor first redraws formats it does not handle onto a new bitmap and caches the resulting
 * format. It then saves the bitmap as BMP and reads the rows back top-down. Direct formats become
 * RGB triples plus optional alpha, while indexed formats keep packed index bytes and take alpha
 * from the palette. The translucency flag set during extraction drives NeedsConversion and
 * IsWithinBufferLimit.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

internal class BitmapPixelConverter : ImageWrapperBase
{
  private Bitmap bitmap;
  private PixelFormat pixelFormat;
  private bool hasTranslucentPixels;

  private BitmapPixelConverter()
  {
  }

  internal BitmapPixelConverter(Bitmap bitmap)
  {
    this.bitmap = bitmap;
    // Must run before extraction, because extraction branches on the cached pixelFormat and reads
    // the possibly replaced bitmap.
    this.NormalizeFormat();
    this.ExtractPixels();
  }

  private void NormalizeFormat()
  {
    if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
      && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
      && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
    {
      // Any format other than 32-bit ARGB, 24-bit RGB or 32-bit RGB is redrawn at the same size
      // onto a factory bitmap. pixelFormat is read afterwards, so it reflects the replacement.
      Bitmap converted = BitmapFactory.CreateBitmap(this.bitmap.Width, this.bitmap.Height);
      using (Graphics graphics = Graphics.FromImage((Image) converted))
      {
        graphics.DrawImage((Image) this.bitmap, 0, 0);
        this.bitmap = converted;
      }
    }
    this.pixelFormat = this.bitmap.PixelFormat;
  }

  private void ExtractPixels()
  {
    if (!this.IsIndexedFormat())
      this.ExtractDirectPixels();
    else
      this.ExtractIndexedPixels();
  }

  internal static void ExtractBmpPixels(Bitmap bitmap, out byte[] pixels, out int stride)
  {
    MemoryStream memoryStream = new MemoryStream();
    bitmap.Save((Stream) memoryStream, ImageFormat.Bmp);
    memoryStream.Position = 0L;
    BinaryReader binaryReader = new BinaryReader((Stream) memoryStream);
    // Skips the signature and reserved bytes of the 14-byte BMP file header and all of the 40-byte
    // info header, keeping only the file size and the offset of the pixel data.
    binaryReader.ReadBytes(2);
    int fileSize = binaryReader.ReadInt32();
    binaryReader.ReadBytes(4);
    int dataOffset = binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt16();
    binaryReader.ReadInt16();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    binaryReader.ReadInt32();
    memoryStream.Position = (long) dataOffset;
    pixels = new byte[fileSize - dataOffset];
    // Stride is the pixel byte count divided evenly by the height, so it includes any row padding
    // in the BMP data.
    stride = pixels.Length / bitmap.Height;
    // BMP rows are stored bottom-up, so filling from the last row upward leaves pixels in top-down
    // order; with height 2 and stride 12, the first stored row lands at offset 12.
    for (int row = bitmap.Height - 1; row >= 0; --row)
      memoryStream.Read(pixels, row * stride, stride);
    memoryStream.Close();
  }

  private void ExtractDirectPixels()
  {
    int pixelLength = this.bitmap.Width * this.bitmap.Height * 3;
    this.pixelData = new byte[pixelLength];
    int alphaLength = this.HasTransparency() ? this.bitmap.Width * this.bitmap.Height : 0;
    this.alphaData = new byte[alphaLength];
    this.palette = new Color[0];
    byte[] source;
    int stride;
    ExtractBmpPixels(this.bitmap, out source, out stride);
    int target = stride < 0 ? this.pixelData.Length - this.bitmap.Width * 3 : 0;
    int alphaIndex = stride < 0 ? this.alphaData.Length - this.bitmap.Width : 0;
    int sourceIndex = 0;
    for (int row = 0; row < this.bitmap.Height; ++row)
    {
      for (int column = 0; column < this.bitmap.Width; ++column)
      {
        // BMP stores blue, green, red, so source bytes 10, 20, 30 become R=30, G=20, B=10.
        this.pixelData[target + 2] = source[sourceIndex++];
        this.pixelData[target + 1] = source[sourceIndex++];
        this.pixelData[target] = source[sourceIndex++];
        target += 3;
        // 32-bit RGB carries an unused fourth byte. For ARGB that byte is alpha, and any value
        // below 255 marks the image translucent.
        if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
        {
          ++sourceIndex;
        }
        else if (this.HasTransparency())
        {
          byte alpha = source[sourceIndex++];
          if (alpha < byte.MaxValue)
            this.hasTranslucentPixels = true;
          this.alphaData[alphaIndex++] = alpha;
        }
      }
      if (stride < 0)
        sourceIndex -= this.bitmap.Width * 3 * 2;
    }
  }

  private void ExtractIndexedPixels()
  {
    // Bytes per packed row: width 10 at 4 bits gives 5 bytes, while at 1 bit the 1.25 is rounded
    // up to 2.
    int rowLength = (int) Math.Ceiling((double) ((float) this.bitmap.Width * (float) this.GetBitsPerComponent() / 8f));
    int pixelLength = rowLength * this.bitmap.Height;
    this.pixelData = new byte[pixelLength];
    int alphaLength = this.HasTransparency() ? this.bitmap.Width * this.bitmap.Height : 0;
    this.alphaData = new byte[alphaLength];
    this.palette = this.bitmap.Palette.Entries;
    int target = 0;
    int sourceIndex = 0;
    byte[] source;
    int stride;
    ExtractBmpPixels(this.bitmap, out source, out stride);
    // Bytes to skip at the end of each row so the next row starts at its BMP stride.
    int padding = stride - rowLength;
    if (this.HasTransparency())
    {
      int alphaIndex = 0;
      int mask = (1 << this.GetBitsPerComponent()) - 1;
      for (int row = 0; row < this.bitmap.Height; ++row)
      {
        int column = 0;
        for (int index = 0; index < rowLength; ++index)
        {
          this.pixelData[target] = source[sourceIndex++];
          // Unpacks indices from the high bits down; at 4 bits the mask is 15 and the shifts are 4
          // then 0. The column check ignores leftover bits in a row's last byte, and each index's
          // alpha comes from its palette entry.
          for (int shift = 8 - this.GetBitsPerComponent(); shift >= 0 && column < this.bitmap.Width; shift -= this.GetBitsPerComponent())
          {
            Color color = this.palette[this.pixelData[target] >> shift & mask];
            this.alphaData[alphaIndex++] = color.A;
            if (color.A < byte.MaxValue)
              this.hasTranslucentPixels = true;
            ++column;
          }
          ++target;
        }
        sourceIndex += padding;
      }
    }
    else
    {
      for (int row = 0; row < this.bitmap.Height; ++row)
      {
        for (int index = 0; index < rowLength; ++index)
          this.pixelData[target++] = source[sourceIndex++];
        sourceIndex += padding;
      }
    }
  }

  [SpecialName]
  internal override Image GetImage()
  {
    return (Image) this.bitmap;
  }

  [SpecialName]
  internal override int GetWidth()
  {
    return this.bitmap.Width;
  }

  [SpecialName]
  internal override int GetHeight()
  {
    return this.bitmap.Height;
  }

  /// <summary>
  /// Returns bits per colour component, not per pixel: 32-bit formats give 8 and 64-bit formats
  /// give 16, and unlisted formats throw.
  /// </summary>
  [SpecialName]
  internal override int GetBitsPerComponent()
  {
    switch (this.pixelFormat)
    {
      case PixelFormat.Format1bppIndexed:
        return 1;
      case PixelFormat.Format4bppIndexed:
        return 4;
      case PixelFormat.Format8bppIndexed:
      case PixelFormat.Format24bppRgb:
      case PixelFormat.Format32bppRgb:
      case PixelFormat.Format32bppArgb:
      case PixelFormat.Format32bppPArgb:
        return 8;
      case PixelFormat.Format48bppRgb:
      case PixelFormat.Format64bppArgb:
      case PixelFormat.Format64bppPArgb:
        return 16;
      default:
        throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString(string.Empty, 1));
    }
  }

  [SpecialName]
  internal override ColorModelKind GetColorModel()
  {
    if (!this.IsIndexedFormat())
      return ColorModelKind.Rgb();
    return ColorModelKind.Indexed();
  }

  [SpecialName]
  internal override bool NeedsConversion()
  {
    // Only meaningful after construction, since the flag is set during pixel extraction.
    return this.hasTranslucentPixels;
  }

  [SpecialName]
  internal override bool IsWithinBufferLimit()
  {
    // A 32x32 image at 32 bits is 4096 bytes, which already fails the limit; any translucent pixel
    // also fails it.
    return this.GetRawByteCount() < 4096 /*0x1000*/ && !this.hasTranslucentPixels;
  }

  [SpecialName]
  internal bool HasTransparency()
  {
    if (Image.IsAlphaPixelFormat(this.pixelFormat))
      return true;
    if (!this.IsIndexedFormat())
      return false;
    // For indexed formats, bit 1 of the palette flags is the GDI+ HasAlpha flag.
    return (this.bitmap.Palette.Flags & 1) == 1;
  }

  [SpecialName]
  internal bool IsIndexedFormat()
  {
    return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
  }

  [SpecialName]
  internal int GetRawByteCount()
  {
    // Uses full bits per pixel; for example, 100x50 at 24 bits gives 15000 bytes.
    return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
  }
}
