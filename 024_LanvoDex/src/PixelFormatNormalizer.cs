/*
 * Turns a bitmap into raw sample bytes. The constructor first redraws any bitmap that is not 32bpp
 * ARGB, 24bpp RGB or 32bpp RGB onto a new bitmap, then records the resulting pixel format. After
 * that it extracts the bytes. Extraction encodes the bitmap as BMP in memory to read its stored
 * rows. It then copies palette indices or RGB triples into pixelData and per-pixel alpha into
 * alphaData. Extraction also sets hasTransparency, which HasTransparency and IsCacheable read
 * afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class PixelFormatNormalizer : BitmapSourceBase
{
  private PixelFormatNormalizer()
  {
  }

  internal PixelFormatNormalizer(System.Drawing.Bitmap bitmap)
  {
    this.sourceBitmap = bitmap;
    // NormalizeFormat must run first because it sets pixelFormat, which IsIndexed, HasAlpha and
    // GetBitsPerPixel read during extraction.
    this.NormalizeFormat();
    this.ExtractData();
  }

  private void NormalizeFormat()
  {
    Graphics graphics = null;
    Bitmap bitmap = null;
    if (this.sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb
        && this.sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb
        && this.sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
    {
      // The replacement comes from BitmapFactory at the same size; drawing at 0,0 copies the image
      // into it before it replaces the source.
      bitmap = BitmapFactory.CreateBitmap(this.sourceBitmap.Width, this.sourceBitmap.Height);
      graphics = Graphics.FromImage((Image) bitmap);
      try
      {
        graphics.DrawImage((Image) this.sourceBitmap, 0, 0);
        this.sourceBitmap = bitmap;
      }
      finally
      {
        if (graphics != null)
          ((IDisposable) graphics).Dispose();
      }
    }
    // Set on both paths, so it matches the bitmap that will be extracted.
    this.pixelFormat = this.sourceBitmap.PixelFormat;
  }

  private void ExtractData()
  {
    if (this.IsIndexed())
      this.ExtractIndexedData();
    else
      this.ExtractRgbData();
  }

  internal static void ExtractPixelData(Bitmap bitmap, out byte[] data, out int stride)
  {
    MemoryStream memoryStream = new MemoryStream();
    bitmap.Save((Stream) memoryStream, ImageFormat.Bmp);
    memoryStream.Position = 0L;
    BinaryReader binaryReader = new BinaryReader((Stream) memoryStream);
    binaryReader.ReadBytes(2);
    // These come from the BMP file header: the total file size, then the offset of the pixel data;
    // the header fields after them are read and ignored.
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
    data = new byte[fileSize - dataOffset];
    // Stored rows share one padded width, so stride includes padding; a 3-pixel-wide 24bpp image 2
    // rows high has 9 data bytes per row padded to 12, giving 24 bytes and a stride of 12.
    stride = data.Length / bitmap.Height;
    // BMP stores rows bottom-up, so the first stored row goes into the last slot and data ends up
    // top row first.
    for (int row = bitmap.Height - 1; row >= 0; --row)
      memoryStream.Read(data, row * stride, stride);
    memoryStream.Close();
    memoryStream = (MemoryStream) null;
  }

  private void ExtractRgbData()
  {
    int width = this.sourceBitmap.Width;
    int height = this.sourceBitmap.Height;
    int length = width * height * 3;
    this.pixelData = new byte[length];
    int alphaLength = this.HasAlpha() ? width * height : 0;
    this.alphaData = new byte[alphaLength];
    this.palette = new Color[0];
    byte[] data = new byte[0];
    int stride = 0;
    PixelFormatNormalizer.ExtractPixelData(this.sourceBitmap, out data, out stride);
    int pixelIndex = 0;
    int alphaIndex = 0;
    int dataIndex = 0;
    for (int row = 0; row < height; ++row)
    {
      int rowStart = dataIndex;
      for (int column = 0; column < width; ++column)
      {
        // Each stored pixel is blue, green, red, so the bytes are written in reverse to give RGB
        // order.
        this.pixelData[pixelIndex + 2] = data[dataIndex++];
        this.pixelData[pixelIndex + 1] = data[dataIndex++];
        this.pixelData[pixelIndex] = data[dataIndex++];
        pixelIndex += 3;
        // 32bpp RGB carries an unused fourth byte that is skipped; for an alpha format that byte
        // is the alpha.
        if (this.sourceBitmap.PixelFormat == PixelFormat.Format32bppRgb)
        {
          ++dataIndex;
        }
        else if (this.HasAlpha())
        {
          byte alpha = data[dataIndex++];
          if (alpha < byte.MaxValue)
            this.hasTransparency = true;
          this.alphaData[alphaIndex++] = alpha;
        }
      }
      // Restarting from rowStart plus stride skips any row padding.
      dataIndex = rowStart + stride;
    }
  }

  private void ExtractIndexedData()
  {
    int bitsPerPixel = this.GetBitsPerPixel();
    // Bytes for one row of packed indices, rounded up; a 10-pixel row needs 5 bytes at 4bpp and 2
    // bytes at 1bpp.
    int bytesPerRow = (int) Math.Ceiling((double) ((float) this.sourceBitmap.Width * (float) bitsPerPixel / 8f));
    int length = bytesPerRow * this.sourceBitmap.Height;
    this.pixelData = new byte[length];
    int alphaLength = this.HasAlpha() ? this.sourceBitmap.Width * this.sourceBitmap.Height : 0;
    this.alphaData = new byte[alphaLength];
    this.palette = this.sourceBitmap.Palette.Entries;
    int pixelIndex = 0;
    int dataIndex = 0;
    byte[] data;
    int stride;
    PixelFormatNormalizer.ExtractPixelData(this.sourceBitmap, out data, out stride);
    // Padding bytes after each stored row, skipped once a row is copied.
    int padding = stride - bytesPerRow;
    if (this.HasAlpha())
    {
      int alphaIndex = 0;
      // Mask for one index, for example 15 at 4bpp, where the shifts run 4 then 0, so the high
      // nibble is the first pixel.
      int mask = (1 << bitsPerPixel) - 1;
      for (int row = 0; row < this.sourceBitmap.Height; ++row)
      {
        int pixelInRow = 0;
        for (int column = 0; column < bytesPerRow; ++column)
        {
          this.pixelData[pixelIndex] = data[dataIndex++];
          // Stopping at the width keeps padding bits in a row's last byte from adding alpha
          // entries.
          for (int shift = 8 - bitsPerPixel; shift >= 0 && pixelInRow < this.sourceBitmap.Width; shift -= bitsPerPixel)
          {
            Color color = this.palette[this.pixelData[pixelIndex] >> shift & mask];
            this.alphaData[alphaIndex++] = color.A;
            if (color.A < byte.MaxValue)
              this.hasTransparency = true;
            ++pixelInRow;
          }
          ++pixelIndex;
        }
        dataIndex += padding;
      }
    }
    else
    {
      for (int row = 0; row < this.sourceBitmap.Height; ++row)
      {
        for (int column = 0; column < bytesPerRow; ++column)
          this.pixelData[pixelIndex++] = data[dataIndex++];
        dataIndex += padding;
      }
    }
  }

  internal override System.Drawing.Image GetImage() => (System.Drawing.Image) this.sourceBitmap;

  internal override int GetWidth() => this.sourceBitmap.Width;

  internal override int GetHeight() => this.sourceBitmap.Height;

  /// <summary>
  /// Indexed formats report the index width, the others report bits per channel, so 24- and 32-bit
  /// formats give 8 and 48- and 64-bit formats give 16; any other format throws.
  /// </summary>
  internal override int GetBitsPerPixel()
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
        throw new Exception((string) null);
    }
  }

  internal override ColorMode GetColorMode() => !this.IsIndexed() ? ColorMode.GetRgbMode() : ColorMode.GetIndexedMode();

  internal override bool HasTransparency() => this.hasTransparency;

  /// <summary>
  /// For example, 32x32 at 24 bits is 3072 bytes, so without transparency it is cacheable.
  /// </summary>
  internal override bool IsCacheable() => this.GetDataSize() < 4096 && !this.hasTransparency;

  internal bool HasAlpha()
  {
    if (Image.IsAlphaPixelFormat(this.pixelFormat))
      return true;
    if (!this.IsIndexed())
      return false;
    // Palette flag bit 1 marks a palette whose entries carry alpha.
    return (this.sourceBitmap.Palette.Flags & 1) == 1;
  }

  internal bool IsIndexed() => (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;

  internal int GetDataSize() => this.sourceBitmap.Width * this.sourceBitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
}
