/*
 * Turns a GDI+ bitmap into separate arrays of color bytes, alpha bytes and palette entries, and
 * reports its size, bit depth and transparency. The constructor needs a fixed order: first redraw
 * the bitmap if its format is unusual, then store that format, then convert the pixels, since
 * every later check reads the stored format. Pixels are read by saving the bitmap as a BMP in
 * memory and parsing the header. The file also holds a layout element that hands rendering to a
 * page content renderer, a color filter that adds an offset to a color's level, and a path
 * gradient brush that stores its settings.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class BitmapPixelConverter : BitmapSourceBase
{
   private BitmapPixelConverter()
   {
   }

   internal BitmapPixelConverter(Bitmap source)
   {
      this.bitmap = source;
      // Must run before ConvertPixels, because IsIndexed, HasAlphaChannel and GetBitsPerComponent
      // all read the pixelFormat field that this call sets.
      this.NormalizePixelFormat();
      this.ConvertPixels();
   }

   private void NormalizePixelFormat()
   {
      // Only 32bpp ARGB, 24bpp RGB and 32bpp RGB keep their bitmap; any other format is drawn onto
      // a new bitmap of the same size, and the format is then read back from that bitmap.
      if (this.bitmap.PixelFormat != PixelFormat.Format32bppArgb
         && this.bitmap.PixelFormat != PixelFormat.Format24bppRgb
         && this.bitmap.PixelFormat != PixelFormat.Format32bppRgb)
      {
         Bitmap converted = BitmapFactory.CreateBitmap(this.bitmap.Width, this.bitmap.Height);
         using (Graphics graphics = Graphics.FromImage(converted))
         {
            graphics.DrawImage(this.bitmap, 0, 0);
            this.bitmap = converted;
         }
      }

      this.pixelFormat = this.bitmap.PixelFormat;
   }

   private void ConvertPixels()
   {
      if (!this.IsIndexed())
      {
         this.ConvertRgb();
      }
      else
      {
         this.ConvertIndexed();
      }
   }

   /// <summary>
   /// Returns the pixel rows top-down, each with its padding, plus the byte length of one row.
   /// Saving as BMP gives a known layout whatever the bitmap's own memory format is.
   /// </summary>
   internal static void ReadRawBitmapData(Bitmap bitmap, out byte[] data, out int stride)
   {
      MemoryStream stream = new MemoryStream();
      bitmap.Save(stream, ImageFormat.Bmp);
      stream.Position = 0L;

      BinaryReader reader = new BinaryReader(stream);
      // These reads step through the 14-byte file header: a 2-byte signature, the file size, 4
      // reserved bytes, then the offset of the pixel data.
      reader.ReadBytes(2);
      int fileSize = reader.ReadInt32();
      reader.ReadBytes(4);
      int dataOffset = reader.ReadInt32();
      // The eleven reads of the 40-byte info header are thrown away; they only move the reader
      // forward, and the position is set straight from dataOffset next.
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt16();
      reader.ReadInt16();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();
      reader.ReadInt32();

      stream.Position = (long)dataOffset;
      data = new byte[fileSize - dataOffset];
      // Stride is the padded row size. Each BMP row is padded to a multiple of 4 bytes, so a
      // 3-pixel 24bpp row holds 9 bytes of color in a 12-byte stride.
      stride = data.Length / bitmap.Height;

      // BMP stores rows bottom-up, so the first row read is written to the last slot. This puts
      // row 0 of data at the top of the image.
      for (int row = bitmap.Height - 1; row >= 0; row--)
      {
         stream.Read(data, row * stride, stride);
      }

      stream.Close();
   }

   private void ConvertRgb()
   {
      int colorLength = this.bitmap.Width * this.bitmap.Height * 3;
      this.colorData = new byte[colorLength];

      int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
      this.alphaData = new byte[alphaLength];
      this.palette = new Color[0];

      byte[] raw;
      int stride;
      ReadRawBitmapData(this.bitmap, out raw, out stride);

      int colorIndex = stride < 0 ? this.colorData.Length - this.bitmap.Width * 3 : 0;
      int alphaIndex = stride < 0 ? this.alphaData.Length - this.bitmap.Width : 0;
      int sourceIndex = 0;

      for (int y = 0; y < this.bitmap.Height; y++)
      {
         int rowStart = sourceIndex;

         for (int x = 0; x < this.bitmap.Width; x++)
         {
            // BMP pixels are stored as blue, green, red, so the three bytes are written in reverse
            // to give RGB order in colorData.
            this.colorData[colorIndex + 2] = raw[sourceIndex++];
            this.colorData[colorIndex + 1] = raw[sourceIndex++];
            this.colorData[colorIndex] = raw[sourceIndex++];
            colorIndex += 3;

            if (this.bitmap.PixelFormat == PixelFormat.Format32bppRgb)
            {
               // In 32bpp RGB the fourth byte holds no alpha, so it is skipped.
               sourceIndex++;
            }
            else if (this.HasAlphaChannel())
            {
               byte alpha = raw[sourceIndex++];
               if (alpha < 255)
               {
                  // A single pixel that is not fully opaque is enough to mark the whole image as
                  // transparent.
                  this.hasTransparency = true;
               }
               this.alphaData[alphaIndex++] = alpha;
            }
         }

         if (stride < 0)
         {
            sourceIndex -= this.bitmap.Width * 3 * 2;
         }
         else
         {
            // Jumping to the start of the next row skips that row's padding bytes.
            sourceIndex = rowStart + stride;
         }
      }
   }

   private void ConvertIndexed()
   {
      // Packed row length in bytes, rounded up. Width 10 at 4 bits per index gives ceil(40 / 8) =
      // 5 bytes; at 1 bit it gives ceil(10 / 8) = 2.
      int rowLength = (int)Math.Ceiling((double)((float)this.bitmap.Width * (float)this.GetBitsPerComponent() / 8f));
      int dataLength = rowLength * this.bitmap.Height;
      this.colorData = new byte[dataLength];

      int alphaLength = this.HasAlphaChannel() ? this.bitmap.Width * this.bitmap.Height : 0;
      this.alphaData = new byte[alphaLength];
      this.palette = this.bitmap.Palette.Entries;

      int targetIndex = 0;
      int sourceIndex = 0;
      byte[] raw;
      int stride;
      ReadRawBitmapData(this.bitmap, out raw, out stride);
      // Padding is the gap between the BMP stride and the packed row length. With stride 8 and row
      // length 5 it is 3 bytes skipped per row.
      int padding = stride - rowLength;

      if (this.HasAlphaChannel())
      {
         int alphaIndex = 0;
         // The mask keeps one index from a packed byte: 15 for 4 bits, 1 for 1 bit.
         int mask = (1 << this.GetBitsPerComponent()) - 1;

         for (int y = 0; y < this.bitmap.Height; y++)
         {
            for (int x = 0; x < rowLength; x++)
            {
               this.colorData[targetIndex] = raw[sourceIndex++];

               for (int shift = 8 - this.GetBitsPerComponent(); shift > 0; shift -= this.GetBitsPerComponent())
               {
                  // The shifted and masked value is a palette index, and the alpha of that palette
                  // entry becomes the pixel's alpha.
                  int paletteIndex = this.colorData[targetIndex] >> shift & mask;
                  Color entry = this.palette[paletteIndex];
                  this.alphaData[alphaIndex++] = entry.A;
                  if (entry.A < 255)
                  {
                     this.hasTransparency = true;
                  }
               }

               targetIndex++;
            }

            sourceIndex += padding;
         }
      }
      else
      {
         for (int y = 0; y < this.bitmap.Height; y++)
         {
            for (int x = 0; x < rowLength; x++)
            {
               this.colorData[targetIndex++] = raw[sourceIndex++];
            }

            sourceIndex += padding;
         }
      }
   }

   internal override Image GetSourceImage()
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

   /// <summary>
   /// Formats not listed here throw.
   /// </summary>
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
      }

      throw new Exception(LanvoDex.Actions.PdfNamedAction.GetString("", 8));
   }

   internal override PixelFormatInfo GetPixelFormatInfo()
   {
      if (!this.IsIndexed())
      {
         return PixelFormatInfo.CreateRgb();
      }
      return PixelFormatInfo.CreateIndexed();
   }

   internal override bool HasTransparency()
   {
      return this.hasTransparency;
   }

   /// <summary>
   /// Raw storage is chosen only when the uncompressed data is under 4096 bytes and no pixel is
   /// transparent; a 32×32 24bpp image (3072 bytes) qualifies when it is opaque.
   /// </summary>
   internal override bool ShouldStoreRaw()
   {
      if (this.GetDataSize() < 4096)
      {
         return !this.hasTransparency;
      }
      return false;
   }

   internal bool HasAlphaChannel()
   {
      if (Image.IsAlphaPixelFormat(this.pixelFormat))
      {
         return true;
      }
      if (!this.IsIndexed())
      {
         return false;
      }
      // An indexed image counts as having alpha only when its palette has the HasAlpha flag set.
      return (this.bitmap.Palette.Flags & (int)PaletteFlags.HasAlpha) == (int)PaletteFlags.HasAlpha;
   }

   internal bool IsIndexed()
   {
      return (this.pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
   }

   internal int GetDataSize()
   {
      // Uncompressed size in bytes, ignoring row padding: width × height × bits per pixel / 8.
      return this.bitmap.Width * this.bitmap.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
   }
}

internal class LayoutElement : ElementBase
{
   public LayoutElement(DocumentContext document, ParentContext parent) : base(document, parent)
   {
   }

   protected override ShapeGroup CreateLayout(SizeF size, RenderOptions options)
   {
      // A new renderer is built on every call, so no rendering state is kept between layouts.
      ContentRenderer renderer = new PageContentRenderer(this.GetDocumentContext(), this.parentContext);
      return renderer.RenderContent(size, options.GetContentOptions());
   }
}

internal class OffsetAdjustedLayout : ColorFilter
{
   public override ColorValue Apply(ColorValue color)
   {
      ChannelScaler scaler = new ChannelScaler(color);
      // Only the level changes: the current level plus the offset from this filter's parameters.
      // The new value keeps the input's color space.
      scaler.SetLevel(scaler.GetLevel() + this.GetParameters().GetOffset());
      return new ColorValue(color.GetColorSpace(), scaler.GetComponents());
   }

   /// <summary>
   /// Returns a new instance with no parameters copied; the base class is left to set them up.
   /// </summary>
   protected override ColorFilter CreateInstance()
   {
      return new OffsetAdjustedLayout();
   }

   public OffsetAdjustedLayout()
   {
   }
}

internal partial class PathGradientBrush2 : PsBrush
{
   public PathGradientBrush2(GradientColorSet colorSet, PointF centerPoint) : base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
   {
      this.SetColors(colorSet);
      this.SetCenter(centerPoint);
      // Clamp is the default wrap mode here. Points, focus and origin are not set by the
      // constructor and are only set through their setters.
      this.SetWrapMode(WrapMode.Clamp);
   }

   public GradientColorSet GetColors()
   {
      return this.colors;
   }

   public void SetColors(GradientColorSet value)
   {
      this.colors = value;
   }

   public PointF GetCenter()
   {
      return this.center;
   }

   public void SetCenter(PointF value)
   {
      this.center = value;
   }

   public ColorValue[] GetPoints()
   {
      return this.points;
   }

   public void SetPoints(ColorValue[] value)
   {
      this.points = value;
   }

   public ColorValue GetFocus()
   {
      return this.focus;
   }

   public void SetFocus(ColorValue value)
   {
      this.focus = value;
   }

   public PointF GetOrigin()
   {
      return this.origin;
   }

   public void SetOrigin(PointF value)
   {
      this.origin = value;
   }
}
