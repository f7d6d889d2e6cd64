/*
 * Turns a GDI+ bitmap into raw pixel arrays for an image encoder. The constructor first redraws
 * any bitmap outside three 24/32-bit formats, records the resulting pixel format in vzl, then
 * extracts the pixels. Extraction saves the bitmap as an in-memory BMP, reorders its bottom-up
 * rows to top-down, and copies them into lgq as RGB triples or packed palette indices. Per-pixel
 * alpha goes into lgr and the palette into lgs. Any alpha below 255 sets vzm, which the IsFinished
 * and IsPartial overrides report.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class BitmapPixelEncoder : BitmapEncoderBase
{
  private BitmapPixelEncoder()
  {
  }

  internal BitmapPixelEncoder(Bitmap bitmap)
  {
    this.vzk = bitmap;
    // Conversion must run first, because extraction reads vzl and the possibly replaced vzk, both
    // set by ConvertToSupportedFormat.
    this.ConvertToSupportedFormat();
    this.ExtractPixels();
  }

  private void ConvertToSupportedFormat()
  {
    bool unsupported = this.vzk.PixelFormat != PixelFormat.Format32bppArgb && this.vzk.PixelFormat != PixelFormat.Format24bppRgb && this.vzk.PixelFormat != PixelFormat.Format32bppRgb;
    // Any other format, indexed ones included, is drawn at 0,0 onto a same-sized bitmap from
    // BitmapFactory.ivj, which then replaces vzk.
    if (unsupported)
    {
      Bitmap bitmap = (Bitmap) null;
      Graphics graphics = (Graphics) null;
      try
      {
        bitmap = BitmapFactory.ivj(this.vzk.Width, this.vzk.Height);
        graphics = Graphics.FromImage((Image) bitmap);
        graphics.DrawImage((Image) this.vzk, 0, 0);
        this.vzk = bitmap;
      }
      finally
      {
        if (graphics != null)
          graphics.Dispose();
      }
    }
    // vzl is set on both paths, so it describes the bitmap that is actually extracted.
    this.vzl = this.vzk.PixelFormat;
  }

  private void ExtractPixels()
  {
    if (this.IsIndexed())
    {
      this.ExtractIndexedPixels();
    }
    else
    {
      this.ExtractRgbPixels();
    }
  }

  /// <summary>
  /// Reads the pixel block from an in-memory BMP, where rows are padded to 4 bytes. Stride is the
  /// block length divided by height: width 3 at 24 bits pads 9 bytes to 12 per row, so height 2
  /// gives 24 bytes and a stride of 12.
  /// </summary>
  internal static void ExtractPixelRows(Bitmap bitmap, out byte[] pixels, out int stride)
  {
    MemoryStream memoryStream = new MemoryStream();
    bitmap.Save((Stream) memoryStream, ImageFormat.Bmp);
    memoryStream.Position = 0L;
    BinaryReader binaryReader = new BinaryReader((Stream) memoryStream);
    // Skips the two-byte signature; file size and pixel data offset are the only header values
    // used.
    binaryReader.ReadBytes(2);
    int fileSize = binaryReader.ReadInt32();
    binaryReader.ReadBytes(4);
    int dataOffset = binaryReader.ReadInt32();
    // The 40-byte info header is read and discarded, since seeking to dataOffset makes its content
    // unnecessary here.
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
    stride = pixels.Length / bitmap.Height;
    // BMP stores rows bottom-up, so the last file row lands in row 0, leaving pixels ordered
    // top-down.
    for (int row = bitmap.Height - 1; row >= 0; --row)
      memoryStream.Read(pixels, row * stride, stride);
    memoryStream.Close();
  }

  private void ExtractRgbPixels()
  {
    // lgq holds three bytes per pixel; lgr holds one alpha byte per pixel only for alpha formats;
    // lgs is empty as there is no palette.
    int length = this.vzk.Width * this.vzk.Height * 3;
    this.lgq = new byte[length];
    int alphaLength = this.HasAlphaChannel() ? this.vzk.Width * this.vzk.Height : 0;
    this.lgr = new byte[alphaLength];
    this.lgs = new Color[0];
    byte[] source;
    int stride;
    BitmapPixelEncoder.ExtractPixelRows(this.vzk, out source, out stride);
    int target = stride < 0 ? this.lgq.Length - this.vzk.Width * 3 : 0;
    int alphaTarget = stride < 0 ? this.lgr.Length - this.vzk.Width : 0;
    int position = 0;
    for (int row = 0; row < this.vzk.Height; ++row)
    {
      int rowStart = position;
      for (int column = 0; column < this.vzk.Width; ++column)
      {
        // Source pixels come in B,G,R order and are stored as R,G,B: bytes 10,20,30 become
        // 30,20,10.
        this.lgq[target + 2] = source[position++];
        this.lgq[target + 1] = source[position++];
        this.lgq[target] = source[position++];
        target += 3;
        // Format32bppRgb carries an unused fourth byte that is skipped; alpha formats read that
        // byte as alpha, and any value under 255 sets vzm.
        if (this.vzk.PixelFormat == PixelFormat.Format32bppRgb)
        {
          ++position;
        }
        else if (this.HasAlphaChannel())
        {
          byte alpha = source[position++];
          if (alpha < byte.MaxValue)
            this.vzm = true;
          this.lgr[alphaTarget++] = alpha;
        }
      }
      if (stride < 0)
        position -= this.vzk.Width * 3 * 2;
      else
        position = rowStart + stride;
    }
  }

  private void ExtractIndexedPixels()
  {
    // Rows pack width × bits indices into whole bytes: width 10 at 4 bits is 40 bits, so 5 bytes;
    // the rest of the stride is padding.
    int rowLength = (int) Math.Ceiling((double) ((float) this.vzk.Width * (float) this.BitsPerComponent() / 8f));
    int length = rowLength * this.vzk.Height;
    this.lgq = new byte[length];
    int alphaLength = this.HasAlphaChannel() ? this.vzk.Width * this.vzk.Height : 0;
    this.lgr = new byte[alphaLength];
    this.lgs = this.vzk.Palette.Entries;
    int target = 0;
    int position = 0;
    byte[] source;
    int stride;
    BitmapPixelEncoder.ExtractPixelRows(this.vzk, out source, out stride);
    int padding = stride - rowLength;
    // Without palette alpha the packed bytes are copied row by row unchanged.
    if (!this.HasAlphaChannel())
    {
      for (int row = 0; row < this.vzk.Height; ++row)
      {
        for (int column = 0; column < rowLength; ++column)
          this.lgq[target++] = source[position++];
        position += padding;
      }
      return;
    }
    int alphaTarget = 0;
    // With palette alpha, each byte is also split into palette indices by shifting and masking.
    // Each colour's alpha is written to lgr, and any alpha below 255 sets vzm.
    int mask = (1 << this.BitsPerComponent()) - 1;
    for (int row = 0; row < this.vzk.Height; ++row)
    {
      for (int column = 0; column < rowLength; ++column)
      {
        this.lgq[target] = source[position++];
        for (int shift = 8 - this.BitsPerComponent(); shift > 0; shift -= this.BitsPerComponent())
        {
          Color color = this.lgs[(int) this.lgq[target] >> shift & mask];
          this.lgr[alphaTarget++] = color.A;
          if (color.A < byte.MaxValue)
            this.vzm = true;
        }
        ++target;
      }
      position += padding;
    }
  }

  [SpecialName]
  internal override Image SourceImage() => 
    this.vzk;

  [SpecialName]
  internal override int Width() => 
    this.vzk.Width;

  [SpecialName]
  internal override int Height() => 
    this.vzk.Height;

  [SpecialName]
  internal override int BitsPerComponent()
  {
    // Maps the pixel format to bits per sample; any format not listed throws.
    if (this.vzl == PixelFormat.Format1bppIndexed)
      return 1;
    if (this.vzl == PixelFormat.Format4bppIndexed)
      return 4;
    if (this.vzl == PixelFormat.Format8bppIndexed)
      return 8;
    if (this.vzl == PixelFormat.Format24bppRgb)
      return 8;
    if (this.vzl == PixelFormat.Format32bppArgb)
      return 8;
    if (this.vzl == PixelFormat.Format32bppPArgb)
      return 8;
    if (this.vzl == PixelFormat.Format32bppRgb)
      return 8;
    if (this.vzl == PixelFormat.Format48bppRgb)
      return 16;
    if (this.vzl == PixelFormat.Format64bppArgb)
      return 16;
    if (this.vzl == PixelFormat.Format64bppPArgb)
      return 16;
    throw new Exception(PdfNamedAction.b("1( 0<@(0:3=,A.9,4=2A8.<:,?@(43@@8><=<4,>47:893!\0{\b", 2));
  }

  [SpecialName]
  internal override PixelFormatInfo FormatInfo()
  {
    // Picks the format descriptor only by whether the pixel format is indexed.
    if (this.IsIndexed())
      return PixelFormatInfo.aagw();
    return PixelFormatInfo.aagu();
  }

  [SpecialName]
  internal override bool IsFinished() => 
    this.vzm;

  [SpecialName]
  internal override bool IsPartial()
  {
    // Images of 4096 bytes or more return false; smaller ones return true only when no alpha below
    // 255 was seen.
    if (this.GetByteCount() >= 4096)
      return false;
    return !this.vzm;
  }

  [SpecialName]
  internal bool HasAlphaChannel()
  {
    // Alpha pixel formats count directly; for indexed formats the lowest bit of the palette flags
    // decides, and any other format has no alpha.
    if (Image.IsAlphaPixelFormat(this.vzl))
      return true;
    if (!this.IsIndexed())
      return false;
    return (this.vzk.Palette.Flags & 1) == 1;
  }

  [SpecialName]
  internal bool IsIndexed() => 
    (this.vzl & PixelFormat.Indexed) == PixelFormat.Indexed;

  [SpecialName]
  internal int GetByteCount() => 
    this.vzk.Width * this.vzk.Height * Image.GetPixelFormatSize(this.vzl) / 8;
}
