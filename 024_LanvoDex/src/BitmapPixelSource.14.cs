/*
 * Turns a GDI+ Bitmap into raw pixel arrays for an image source. The constructor first redraws
 * unsupported pixel formats onto a new bitmap, then pulls the bytes out by saving the bitmap as
 * BMP and reading its pixel area. Non-indexed images become packed RGB bytes in kqt plus an
 * optional per-pixel alpha array in kqu. Indexed images keep their packed palette indices in kqt,
 * with the palette in kqv. The hasTransparency flag is set only during that extraction and drives
 * HasTransparency and IsSmallOpaqueImage, so those give meaningful answers only after the
 * constructor has run.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapPixelSource : ImageSourceBase
{
  private Bitmap bitmap;
  private PixelFormat pixelFormat;
  private bool hasTransparency;

  private BitmapPixelSource()
  {
  }

  internal BitmapPixelSource(Bitmap bitmap)
  {
    this.bitmap = bitmap;
    // Normalization must run first because it may replace the bitmap and it caches pixelFormat,
    // which every extraction path reads.
    this.NormalizePixelFormat();
    this.ExtractPixels();
  }

  private void NormalizePixelFormat()
  {
    // Only these three formats are kept as they are; any other format, indexed ones included, is
    // drawn at (0,0) onto a bitmap of the same size from BitmapFactory.ige.
    if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
        && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
        && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
    {
      Bitmap converted = BitmapFactory.ige(this.bitmap.Width, this.bitmap.Height);
      using (Graphics graphics = Graphics.FromImage((Image) converted))
      {
        graphics.DrawImage((Image) this.bitmap, 0, 0);
        this.bitmap = converted;
      }
    }
    // Cached after any replacement, so it describes the bitmap actually stored.
    this.pixelFormat = this.bitmap.PixelFormat;
  }

  private void ExtractPixels()
  {
    if (!this.IsIndexed())
      this.ExtractRgbPixels();
    else
      this.ExtractIndexedPixels();
  }

  /// <summary>
  /// Encodes the bitmap as BMP in memory and reads back its pixel area with rows reordered top to
  /// bottom, since BMP stores the bottom row first.
  /// </summary>
  internal static void ExtractBottomUpRows(Bitmap bitmap, out byte[] rows, out int stride)
  {
    MemoryStream memoryStream = new MemoryStream();
    bitmap.Save((Stream) memoryStream, ImageFormat.Bmp);
    memoryStream.Position = 0L;
    BinaryReader binaryReader = new BinaryReader((Stream) memoryStream);
    // Walks the BMP file header (signature, file size, reserved bytes, pixel data offset) and the
    // info header fields after it, keeping only the size and the offset.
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
    // The pixel area is split evenly into padded rows; BMP pads rows to 4 bytes, so width 3 at 24
    // bits gives 9 bytes padded to 12, and height 2 yields 24 bytes with stride 12.
    rows = new byte[fileSize - dataOffset];
    stride = rows.Length / bitmap.Height;
    // The first stored row lands in the last slot, so the array ends up with the top row first.
    for (int row = bitmap.Height - 1; row >= 0; --row)
      memoryStream.Read(rows, row * stride, stride);
    memoryStream.Close();
  }

  private void ExtractRgbPixels()
  {
    int length = this.bitmap.Width * this.bitmap.Height * 3;
    this.kqt = new byte[length];
    int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
    this.kqu = new byte[alphaLength];
    this.kqv = new Color[0];
    byte[] rows = new byte[0];
    int stride = 0;
    BitmapPixelSource.ExtractBottomUpRows(this.bitmap, out rows, out stride);
    int rgbIndex = stride < 0 ? this.kqt.Length - this.bitmap.Width * 3 : 0;
    int alphaIndex = stride < 0 ? this.kqu.Length - this.bitmap.Width : 0;
    int sourceIndex = 0;
    for (int row = 0; row < this.bitmap.Height; ++row)
    {
      for (int column = 0; column < this.bitmap.Width; ++column)
      {
        // BMP stores each pixel as blue, green, red, so the bytes are written back to front to
        // give RGB order.
        this.kqt[rgbIndex + 2] = rows[sourceIndex++];
        this.kqt[rgbIndex + 1] = rows[sourceIndex++];
        this.kqt[rgbIndex] = rows[sourceIndex++];
        rgbIndex += 3;
        if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
        {
          // The fourth byte of a 32bppRgb pixel carries no alpha and is skipped.
          ++sourceIndex;
        }
        else if (this.HasAlphaChannel())
        {
          byte alpha = rows[sourceIndex++];
          // Any alpha below 255 marks the whole image as transparent.
          if (alpha < byte.MaxValue)
            this.hasTransparency = true;
          this.kqu[alphaIndex++] = alpha;
        }
      }
      if (stride < 0)
        sourceIndex -= this.bitmap.Width * 3 * 2;
      else
        sourceIndex = (row + 1) * stride;
    }
  }

  private void ExtractIndexedPixels()
  {
    // Bytes per row of packed indices, rounded up: width 10 at 4 bits gives 5 bytes, and at 1 bit
    // gives 2.
    int rowLength = (int) Math.Ceiling((double) ((float) this.bitmap.Width * (float) this.GetBitsPerComponent() / 8f));
    int length = rowLength * this.bitmap.Height;
    this.kqt = new byte[length];
    int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
    this.kqu = new byte[alphaLength];
    this.kqv = this.bitmap.Palette.Entries;
    int targetIndex = 0;
    int sourceIndex = 0;
    byte[] rows;
    int stride;
    BitmapPixelSource.ExtractBottomUpRows(this.bitmap, out rows, out stride);
    // Bytes at the end of each BMP row beyond the packed indices; they are skipped after each row.
    int padding = stride - rowLength;
    if (this.HasAlphaChannel())
    {
      int alphaIndex = 0;
      // Selects one palette index of GetBitsPerComponent() bits, for example 0x0F for 4 bits.
      int mask = (1 << this.GetBitsPerComponent()) - 1;
      for (int row = 0; row < this.bitmap.Height; ++row)
      {
        for (int column = 0; column < rowLength; ++column)
        {
          this.kqt[targetIndex] = rows[sourceIndex++];
          for (int shift = 8 - this.GetBitsPerComponent(); shift > 0; shift -= this.GetBitsPerComponent())
          {
            // Each shifted index is looked up in the palette so that its alpha can be copied into
            // kqu.
            Color color = this.kqv[this.kqt[targetIndex] >> shift & mask];
            this.kqu[alphaIndex++] = color.A;
            if (color.A < byte.MaxValue)
              this.hasTransparency = true;
          }
          ++targetIndex;
        }
        sourceIndex += padding;
      }
    }
    else
    {
      for (int row = 0; row < this.bitmap.Height; ++row)
      {
        for (int column = 0; column < rowLength; ++column)
          this.kqt[targetIndex++] = rows[sourceIndex++];
        sourceIndex += padding;
      }
    }
  }

  internal override Image GetImage()
  {
    return this.bitmap;
  }

  internal override int GetWidth()
  {
    return this.bitmap.Width;
  }

  internal override int GetHeight()
  {
    return this.bitmap.Height;
  }

  internal override int GetBitsPerComponent()
  {
    // Any pixel format not listed here throws.
    switch (this.pixelFormat)
    {
      case PixelFormat.Format1bppIndexed:
        return 1;
      case PixelFormat.Format4bppIndexed:
        return 4;
      case PixelFormat.Format8bppIndexed:
      case PixelFormat.Format24bppRgb:
      case PixelFormat.Format32bppRgb:
      case PixelFormat.Format32bppPArgb:
      case PixelFormat.Format32bppArgb:
        return 8;
      case PixelFormat.Format48bppRgb:
      case PixelFormat.Format64bppPArgb:
      case PixelFormat.Format64bppArgb:
        return 16;
      default:
        throw new Exception(PdfNamedAction.b("", 19));
    }
  }

  internal override ColorSpace GetColorSpace()
  {
    if (!this.IsIndexed())
      return ColorSpace.xsb();
    return ColorSpace.xsd();
  }

  internal override bool HasTransparency()
  {
    return this.hasTransparency;
  }

  internal override bool IsSmallOpaqueImage()
  {
    // Images under 4096 raw bytes count as small; 32 by 32 at 32 bits is exactly 4096 and so is
    // not.
    if (this.GetRawSize() < 4096)
      return !this.hasTransparency;
    return false;
  }

  internal bool HasAlphaChannel()
  {
    if (Image.IsAlphaPixelFormat(this.pixelFormat))
      return true;
    if (!this.IsIndexed())
      return false;
    // For indexed bitmaps, palette flag bit 1 marks that the entries carry alpha.
    return (this.bitmap.Palette.Flags & 1) == 1;
  }

  internal bool IsIndexed()
  {
    return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
  }

  internal int GetRawSize()
  {
    // Integer byte size from the format's bits per pixel; 10 by 10 at 24 bits gives 300 bytes.
    return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
  }
}
