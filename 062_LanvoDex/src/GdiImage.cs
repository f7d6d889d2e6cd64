using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Images;
using System.Security;

/// <summary>
/// Represents a Gdi+ bitmap object.
/// </summary>
[SecuritySafeCritical]
internal class GdiImage : IDisposable
{
   #region Constants

   private const double Inch = 0.0254d;

   private const int palHasAlpha     = 0x0001;
   private const int palColorChanged = 0x0002;
   private const int palColorAdded   = 0x0004;

   private const int Format1bppIndexedNonIndexed = 8207;

   #endregion

   #region Fields

   private Bitmap image;

   private FileFormat fileFormat;

   private bool forceNewResolution;

   #endregion

   #region Constructors

   /// <overloads>
   /// Constructors.
   /// </overloads>
   /// 
   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="width">The image width.</param>
   /// <param name="height">The image height.</param>
   public GdiImage(int width, int height) : this(width, height, 96f, 96f)
   {
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="width">The image width.</param>
   /// <param name="height">The image height.</param>
   /// <param name="horizontalResolution">The image horizontal resolution.</param>
   /// <param name="verticalResolution">The image vertical resolution.</param>
   public GdiImage(int width, int height, float horizontalResolution, float verticalResolution) : this(width, height, horizontalResolution, verticalResolution, PixelFormat.Format32bppArgb)
   {
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="width">The image width.</param>
   /// <param name="height">The image height.</param>
   /// <param name="horizontalResolution">The image horizontal resolution.</param>
   /// <param name="verticalResolution">The image vertical resolution.</param>
   /// <param name="pixelFormat">Format of the pixel.</param>
   public GdiImage(int width, int height, float horizontalResolution, float verticalResolution, PixelFormat pixelFormat)
   {
      // GDI doesn't support writing indexed bitmaps
      if (ToColorModel(pixelFormat) == ColorModel.Indexed)
      {
         pixelFormat = PixelFormat.Format32bppArgb;
      }

      var image = new Bitmap(width, height, pixelFormat);
      image.SetResolution(horizontalResolution, verticalResolution);
      Init(image);
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="width">Image width.</param>
   /// <param name="height">Image height.</param>
   /// <param name="stride">The stride.</param>
   /// <param name="pixelFormat">Format of the pixel.</param>
   /// <param name="scan0">The scan0.</param>
   /// <param name="palette">The palette.</param>
   public GdiImage(int width, int height, int stride, PixelFormat pixelFormat, byte[] scan0, ArgbColor[] palette)
   {
      var image = new Bitmap(width, height, pixelFormat);

      try
      {
         if (palette != null)
         {
            ColorPalette imagePalette = image.Palette;
            Color[] entries = imagePalette.Entries;
            for (int i = 0; i < entries.Length && i < palette.Length; i++)
            {
               entries[i] = palette[i].ToColor();
            }

            if (entries.Length > 0)
            {
               image.Palette = imagePalette;
            }
         }

         var rect = new Rectangle(0, 0, width, height);

         BitmapData bitmapData = image.LockBits(rect, ImageLockMode.WriteOnly, pixelFormat);

         try
         {
            Marshal.Copy(scan0, 0, bitmapData.Scan0, scan0.Length);
         }
         finally
         {
            image.UnlockBits(bitmapData);
         }

         Init(image);
      }
      catch
      {
         image.Dispose();
         throw;
      }
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="image">Byte array containing image file.</param>
   public GdiImage(byte[] image)
   {
      try
      {
         Init(new Bitmap(new MemoryStream(image)));
      }
      catch (ArgumentException)
      {
         if (sprᾞ.IsDibHeader(image))
         {
            var adobe = new BinaryReader(new MemoryStream(image));
            image = sprᾞ.ReadEmfRecord(adobe, image.Length);
            Init(new Bitmap(new MemoryStream(image)));
         }
         else
         {
            throw;
         }
      }

      this.forceNewResolution = sprᾞ.LoadFromBytes(image).ᜈ();
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="picture">The picture.</param>
   public GdiImage(sprῘ picture)
   {
      if (picture.GetBrushType() == LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
      {
         using (var brush = (TextureBrush)sprḵ.Create((PsBrush)picture))
         {
            Init((Bitmap)brush.Image);
            this.forceNewResolution = sprᾞ.LoadFromBytes(picture.GetImageData()).ᜈ() || sprᾞ.IsMetafile(picture.GetImageData());
         }
      }
      else
      {
         throw new ArgumentException("This constructor is not valid for solid color brushes or pattern brushes.");
      }
   }

   /// <summary>
   /// Initializes a new instance of the <see cref="GdiImage"/> class.
   /// </summary>
   /// <param name="image">The image.</param>
   private GdiImage(Bitmap image)
   {
      Init(image);
   }

   private void Init(Bitmap image)
   {
      this.image = image;

      if (HasCmykColorSpace())
      {
         this.ConvertTo24BitRgb();
      }

      this.fileFormat = ToFileFormat(this.image.RawFormat);
   }

   #endregion

   public void Dispose()
   {
      ReleaseBitmap();
      GC.SuppressFinalize(this);
   }

   public void ReleaseBitmap()
   {
      if (this.image != null)
      {
         this.image.Dispose();
         this.image = null;
      }
   }

   #region Properties

   /// <summary>
   /// Gets the image width.
   /// </summary>
   /// <value>The width.</value>
   public int Width()
   {
      return this.image.Width;
   }

   /// <summary>
   /// Gets the image height.
   /// </summary>
   /// <value>The height.</value>
   public int Height()
   {
      return this.image.Height;
   }

   /// <summary>
   /// Gets the image horizontal resolution.
   /// </summary>
   /// <value>The horizontal resolution.</value>
   public float HorizontalResolution()
   {
      if (this.forceNewResolution)
      {
         return 96;
      }
      else
      {
         return this.image.HorizontalResolution;
      }
   }

   /// <summary>
   /// Gets the image vertical resolution.
   /// </summary>
   /// <value>The vertical resolution.</value>
   public float VerticalResolution()
   {
      if (this.forceNewResolution)
      {
         return 96;
      }
      else
      {
         return this.image.VerticalResolution;
      }
   }

   /// <summary>
   /// Gets the original image file format.
   /// </summary>
   /// <value>The original file format.</value>
   public FileFormat SourceFormat()
   {
      return this.fileFormat;
   }

   /// <summary>
   /// Gets the color model of the image.
   /// </summary>
   public LanvoDex.General.Paper.Drawing.Images.ColorModel GetColorModel()
   {
      return ToColorModel(NormalizePixelFormat(this.image.PixelFormat));
   }

   /// <summary>
   /// Gets the image.
   /// </summary>
   public Bitmap GetBitmap()
   {
      return this.image;
   }

   #endregion

   #region Indexing Methods

   /// <summary>
   /// Sets the color of the specified pixel.
   /// </summary>
   /// <param name="x">The x-coordinate.</param>
   /// <param name="y">The y-coordinate.</param>
   /// <param name="color">The color.</param>
   public void SetPixelColor(int x, int y, ArgbColor color)
   {
      this.image.SetPixel(x, y, color.ToColor());
   }

   /// <summary>
   /// Gets the color of the specified pixel.
   /// </summary>
   /// <param name="x">The x-coordinate.</param>
   /// <param name="y">The y-coordinate.</param>
   /// <returns></returns>
   public int GetPixelArgb(int x, int y)
   {
      return this.image.GetPixel(x, y).ToArgb();
   }

   /// <summary>
   /// Copies the specified rectangle into the destination image.
   /// </summary>
   /// <param name="srcRect">The source rectangle.</param>
   /// <param name="dest">The dest.</param>
   /// <param name="destRect">The destination rectangle.</param>
   public void DrawRegionOnto(Rectangle srcRect, GdiImage dest, Rectangle destRect)
   {
      using (Graphics g = Graphics.FromImage(dest.image))
      {
         g.InterpolationMode = InterpolationMode.HighQualityBicubic;
         g.DrawImage(this.image, destRect, srcRect, GraphicsUnit.Pixel);
      }
   }

   /// <summary>
   /// Returns a subsection of the bitmap.
   /// </summary>
   /// <param name="region">The region.</param>
   /// <returns></returns>
   public GdiImage CropRegion(Rectangle region)
   {
      var dest = new GdiImage(region.Width, region.Height, this.HorizontalResolution(), this.VerticalResolution(), this.image.PixelFormat);
      this.DrawRegionOnto(region, dest, dest.GetBounds());

      return dest;
   }

   /// <summary>
   /// Redraws this <see cref="GdiImage"/> to match the resolution specified.
   /// </summary>
   /// <returns></returns>
   public GdiImage Resample(int width, int height, float horizontalResolution, float verticalResolution)
   {
      var result = new GdiImage(width, height, horizontalResolution, verticalResolution, this.image.PixelFormat);
      this.DrawRegionOnto(this.GetBounds(), result, result.GetBounds());
      return result;
   }

   /// <summary>
   /// Gets a Rectangle that has the same dimensions as the image.
   /// </summary>
   /// <returns></returns>
   public Rectangle GetBounds()
   {
      return new Rectangle(0, 0, this.image.Width, this.image.Height);
   }
   #endregion

   #region Save methods

   /// <summary>
   /// Saves the specified output file.
   /// </summary>
   /// <param name="outputFile">The output file.</param>
   /// <param name="fileFormatType">Type of the file format.</param>
   public void SaveToFile(string outputFile, FileFormat fileFormatType)
   {
      using (Stream output = File.Create(outputFile))
      {
         this.SaveToStream(output, fileFormatType);
      }
   }

   /// <summary>
   /// Saves the specified output stream.
   /// </summary>
   /// <param name="output">The output.</param>
   /// <param name="format">The format.</param>
   public void SaveToStream(Stream output, FileFormat format)
   {
      switch (format)
      {
         case FileFormat.Jpeg:
            this.SaveAsJpeg(output, 80);
            break;
         case FileFormat.Png:
            this.SaveAsOriginal(output);
            break;
         case FileFormat.Bmp:
            this.SaveAsPng(output);
            break;
         case FileFormat.Tiff:
            this.SaveAsTiff(output, TiffCompressionCore.Lzw);
            break;
         default:
            throw new InvalidOperationException("ImageScaling.Image Save isn't supported for this file format");
      }
   }

   /// <summary>
   /// Saves the specified output stream.
   /// </summary>
   /// <param name="output">The output.</param>
   /// <param name="jpgQuality">The JPG quality (1-100).</param>
   public void SaveAsJpeg(Stream output, int jpgQuality)
   {
      this.EnsureDefaultResolution();
      EncodeJpeg(this.image, output, jpgQuality);
   }

   /// <summary>
   /// Saves the image as a PNG to the specified output stream.
   /// </summary>
   /// <param name="output">The output.</param>
   public void SaveAsOriginal(Stream output)
   {
      this.EnsureDefaultResolution();

      if (SystemHelper.GetPlatform() == 0)
      {
         EncodePng(this.image, output);
      }
      else
      {
         var bmpImageStream = new MemoryStream();
         EncodePng(this.image, bmpImageStream);
         WritePngResolution(bmpImageStream, output, this.HorizontalResolution(), this.VerticalResolution());
      }
   }

   /// <summary>
   /// Saves the image as a BMP to the specified output stream.
   /// </summary>
   /// <param name="output">The output.</param>
   public void SaveAsPng(Stream output)
   {
      this.EnsureDefaultResolution();
      EncodeBmp(this.image, output);
   }

   /// <summary>
   /// Saves the specified output stream.
   /// </summary>
   /// <param name="output">The output.</param>
   /// <param name="compressionType">Type of the compression.</param>
   public void SaveAsTiff(Stream output, TiffCompressionCore compressionType)
   {
      this.EnsureDefaultResolution();

      using (var saveTiff = new TiffPageWriter())
      {
         saveTiff.Save(this.image, output, compressionType, false);
      }
   }
   #endregion

   #region 24-bit Encoding

   /// <summary>
   /// Saves the image as a JPEG.
   /// </summary>
   /// <param name="image">The image.</param>
   /// <param name="output">The output stream.</param>
   /// <param name="quality">The JPEG quality.</param>
   private static void EncodeJpeg(Image image, Stream output, int quality)
   {
      var jpgEncoder = ImageCodecs.FindEncoder(ImageFormat.Jpeg);

      var myEncoderParameters = new EncoderParameters();
      myEncoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);

      try
      {
         image.Save(output, jpgEncoder, myEncoderParameters);
      }
      catch (ExternalException)
      {
         output.Position = 0;
         using (var generalImage = new System.Drawing.Bitmap(image))
         {
            generalImage.Save(output, jpgEncoder, myEncoderParameters);
         }
      }
   }

   /// <summary>
   /// Saves the image as a PNG.
   /// </summary>
   /// <param name="image">The image.</param>
   /// <param name="output">The output stream.</param>
   private static void EncodePng(Image image, Stream output)
   {
      image.Save(output, ImageCodecs.FindEncoder(ImageFormat.Png), null);
   }

   /// <summary>
   /// Saves the image as a BMP.
   /// </summary>
   /// <param name="image">The image.</param>
   /// <param name="output">The output stream.</param>
   private static void EncodeBmp(Image image, Stream output)
   {
      image.Save(output, ImageCodecs.FindEncoder(ImageFormat.Bmp), null);
   }

   /// <summary>
   /// Redraws the image at 96 dpi when the default resolution is forced.
   /// </summary>
   private void EnsureDefaultResolution()
   {
      if (this.forceNewResolution)
      {
         var b = new Bitmap(this.image);
         b.SetResolution(96, 96);
         this.image.Dispose();
         this.image = b;
         this.forceNewResolution = false;
      }
   }

   #endregion

   #region Static Methods

   /// <summary>
   /// Redraws a 16-bit BMP file through GDI+ when not running on the default platform.
   /// </summary>
   /// <param name="origImgB">The orig img B.</param>
   /// <returns></returns>
   public static byte[] ApplyExifOrientation(byte[] origImgB)
   {
      if (SystemHelper.GetPlatform() == 0)
      {
         return origImgB;
      }

      bool isBitmapFile = origImgB[0] == 66 && origImgB[1] == 77;
      if (!isBitmapFile)
      {
         return origImgB;
      }

      uint w = BitConverter.ToUInt16(origImgB, 10);
      uint h = BitConverter.ToUInt32(origImgB, 14);
      bool isbm = (h == 12);
      var headerSize = (isbm) ? 24 : 28;
      var wHeader = BitConverter.ToUInt16(origImgB, headerSize);

      if (wHeader != 16)
      {
         return origImgB;
      }

      using (var original = Image.FromStream(new MemoryStream(origImgB)))
      {
         using (var clone = (Image)original.Clone())
         {
            using (var encoded = GraphicsFactory.ᜀ(clone))
            {
               original.RotateFlip(RotateFlipType.Rotate180FlipX);
               uint endofFile = w;
               if (endofFile == 54)
               {
                  encoded.DrawImage(original, new Point(-(original.Width - 6), -1));
                  encoded.DrawImage(original, new Point(6, 0));
               }
               else if (endofFile == 70)
               {
                  encoded.DrawImage(original, new Point(original.Width - 8, 1));
                  encoded.DrawImage(original, new Point(-8, 0));
               }
               else if (endofFile == 66)
               {
                  encoded.DrawImage(original, Point.Empty);
               }
               var ms = new MemoryStream();
               EncodeBmp(clone, ms);
               return ms.ToArray();
            }
         }
      }
   }

   /// <summary>
   /// Returns the color palette for an indexed image.
   /// </summary>
   /// <returns></returns>
   public ArgbColor[] GetPalette()
   {
      Color[] entries = this.image.Palette.Entries;
      var result = new ArgbColor[entries.Length];

      for (int i = 0; i < entries.Length; i++)
      {
         result[i] = ArgbColor.FromColor(entries[i]);
      }

      return result;
   }

   #endregion

   #region Get Methods

   /// <summary>
   /// Returns a <see cref="sprῇ"/> from the image.
   /// </summary>
   /// <param name="writeAsRaw">if set to <c>true</c> the image is converted to packed 1-bit data. Otherwise, the pixel data is extracted.</param>
   public sprῇ ExtractPixelData(bool writeAsRaw, bool losesAlphaData)
   {
      return this.ExtractPixelDataWithMask(writeAsRaw, losesAlphaData, colorKey: null);
   }

   public sprῇ ExtractPixelDataWithMask(bool writeAsRaw, bool losesAlphaData, ColorRange colorKey)
   {
      if (writeAsRaw)
      {
         var converter = new BilevelConverter();
         byte[] data = converter.ToPackedBytes(this.image);
         return new sprῇ(data, null, false, ColorModel.GrayScale, 1);
      }

      BitmapData bitmapData = null;

      try
      {
         PixelFormat pixelFormat = NormalizePixelFormat(this.image.PixelFormat);

         bitmapData
            = this.image.LockBits(new Rectangle(0, 0, this.image.Width, this.image.Height),
               ImageLockMode.ReadOnly, pixelFormat);

         ColorModel colorModel = ToColorModel(pixelFormat);
         switch (colorModel)
         {
            case ColorModel.Rgb:
               return ExtractRgbData(bitmapData, losesAlphaData, colorKey);

            case ColorModel.GrayScale:
               throw new InvalidOperationException("Unreachable");

            case ColorModel.Indexed:
               return ExtractIndexedData(bitmapData, this.image.Palette, colorKey: colorKey);

            default:
               throw new InvalidOperationException("Unreachable");
         }
      }
      finally
      {
         if (bitmapData != null)
         {
            this.image.UnlockBits(bitmapData);
         }
      }
   }

   public sprῇ ExtractPixelDataCopy()
   {
      GdiImage source = null;

      try
      {
         // convert to 32bppArgb which supports alpha.
         source = this.ConvertTo32BitArgb();
         return source.ExtractPixelData(writeAsRaw: false, losesAlphaData: false);
      }
      finally
      {
         if (source != null && source != this)
         {
            source.Dispose();
         }
      }
   }

   #region Helpers

   private static PixelFormat NormalizePixelFormat(PixelFormat pixelFormat)
   {
      switch (pixelFormat)
      {
         case PixelFormat.Format16bppArgb1555:
         case PixelFormat.Format64bppArgb:
         case PixelFormat.Format64bppPArgb:
            return PixelFormat.Format32bppArgb;

         case PixelFormat.Format16bppRgb555:
         case PixelFormat.Format16bppRgb565:
         case PixelFormat.Format48bppRgb:
            return PixelFormat.Format24bppRgb;

         case PixelFormat.Format16bppGrayScale:
            return PixelFormat.Format24bppRgb;

         case PixelFormat.Format24bppRgb:
         case PixelFormat.Format32bppRgb:
         case PixelFormat.Format32bppArgb:
         case PixelFormat.Format32bppPArgb:
         case PixelFormat.Format1bppIndexed:
         case PixelFormat.Format4bppIndexed:
         case PixelFormat.Format8bppIndexed:
            return pixelFormat;
      }

      return PixelFormat.Format32bppArgb;
   }

   private static ColorModel ToColorModel(PixelFormat pixelFormat)
   {
      switch (pixelFormat)
      {
         case PixelFormat.Format16bppArgb1555:
         case PixelFormat.Format32bppArgb:
         case PixelFormat.Format64bppArgb:
         case PixelFormat.Format64bppPArgb:
         case PixelFormat.Format32bppPArgb:
            return ColorModel.Rgb;

         case PixelFormat.Format16bppRgb555:
         case PixelFormat.Format16bppRgb565:
         case PixelFormat.Format24bppRgb:
         case  PixelFormat.Format48bppRgb:
            return ColorModel.Rgb;

         case PixelFormat.Format16bppGrayScale:
            return ColorModel.GrayScale;

         case PixelFormat.Format32bppRgb:
            return ColorModel.Rgb;

         case PixelFormat.Format1bppIndexed:
         case PixelFormat.Format4bppIndexed:
         case PixelFormat.Format8bppIndexed:
            return ColorModel.Indexed;
      }

      throw new InvalidOperationException("Unreachable");
   }

   private static sprῇ ExtractRgbData(BitmapData bitmapData, bool losesAlphaData, ColorRange colorKey)
   {
      switch (bitmapData.PixelFormat)
      {
         case PixelFormat.Format24bppRgb:
         case PixelFormat.Format32bppRgb:
         case PixelFormat.Format32bppArgb:
         case PixelFormat.Format32bppPArgb:
            break;

         default:
            throw new InvalidOperationException("Unreachable");
      }

      if (bitmapData.Stride < 0)
      {
         throw (new InvalidOperationException("Unreachable"));
      }

      byte[] result = new byte[bitmapData.Width * bitmapData.Height * 3];
      bool imageHasAlpha = (bitmapData.PixelFormat & PixelFormat.Alpha) != 0;
      bool buildMask = imageHasAlpha || colorKey != null;

      byte[] pgAlpha = new byte[buildMask ? bitmapData.Width * bitmapData.Height : 0];
      bool hasTransparency = false;
      int index = 0;
      int pgAlphaIndex = 0;

      byte[] line = new byte[bitmapData.Stride];
      long lineLongPtr = bitmapData.Scan0.ToInt64();
      bool isFormat32bppRgb = bitmapData.PixelFormat == PixelFormat.Format32bppRgb;

      for (int y = 0; y < bitmapData.Height; y++)
      {
         Marshal.Copy(new IntPtr(lineLongPtr), line, 0, line.Length);

         int linePixelIndex = 0;
         for (int x = 0; x < bitmapData.Width; x++)
         {
            byte b = line[linePixelIndex++];
            byte g = line[linePixelIndex++];
            byte r = line[linePixelIndex++];

            result[index + 2] = b;
            result[index + 1] = g;
            result[index + 0] = r;
            index += 3;

            byte alpha = 255;
            if (imageHasAlpha)
            {
               alpha = line[linePixelIndex++];
            }
            else if (isFormat32bppRgb)
            {
               linePixelIndex++; // skipping the unused fourth byte of a Format32bppRgb pixel
            }

            if (buildMask)
            {
               if (colorKey != null && colorKey.Contains(r, g, b))
               {
                  alpha = 0;
               }

               if (alpha < 255)
               {
                  hasTransparency = true;
               }

               pgAlpha[pgAlphaIndex++] = alpha;
            }
         }

         lineLongPtr += bitmapData.Stride;
      }

      bool hadTransparency = hasTransparency;

      // blend transparent pixels against white when the alpha channel is dropped
      if (losesAlphaData && hasTransparency)
      {
         for (int i = 0; i < pgAlpha.Length; i++)
         {
            float weight = 1f - (pgAlpha[i] ^ 255) / 255f;
            int position = i * 3;
            result[position] = (byte)ArgbColor.Interpolate(255, result[position], weight);
            result[position + 1] = (byte)ArgbColor.Interpolate(255, result[position + 1], weight);
            result[position + 2] = (byte)ArgbColor.Interpolate(255, result[position + 2], weight);
         }

         pgAlpha = ArrayHelper.EmptyBytes;
         hasTransparency = false;
      }

      return new sprῇ(result, pgAlpha, hasTransparency, hadTransparency, ColorModel.Rgb, 8);
   }

   private static sprῇ ExtractIndexedData(BitmapData data, ColorPalette palette, ColorRange colorKey)
   {
      int bits;

      switch (data.PixelFormat)
      {
         case PixelFormat.Format1bppIndexed:
            bits = 1;
            break;

         case PixelFormat.Format4bppIndexed:
            bits = 4;
            break;

         case PixelFormat.Format8bppIndexed:
            bits = 8;
            break;

         default:
            throw new InvalidOperationException("Unreachable");
      }

      if (data.Stride < 0)
      {
         throw new InvalidOperationException("Unreachable");
      }

      int rowBytes         = (int)Math.Ceiling(data.Width * (float)bits / 8f);
      byte[] row           = new byte[rowBytes * data.Height];
      bool buildMask       = colorKey != null || HasAlphaOnLookupValues(palette);
      byte[] pgAlpha       = new byte[buildMask ? data.Width * data.Height : 0];
      int pgAlphaIndex     = 0;
      bool hasPaletteAlpha = false;
      int rowTail          = 0;
      long pByte           = data.Scan0.ToInt64();

      for (int y = 0; y < data.Height; y++)
      {
         Marshal.Copy(new IntPtr(pByte), row, rowTail, rowBytes);

         if (buildMask)
         {
            for (int x = 0; x < data.Width; x++)
            {
               var entry = GetIndexedPixel(row, bits, palette, rowTail, x);

               byte alpha = (byte)entry.Alpha();
               if (colorKey != null && colorKey.Contains(entry))
               {
                  alpha = 0;
               }

               pgAlpha[pgAlphaIndex++] = alpha;

               if (alpha < 255)
               {
                  hasPaletteAlpha = true;
               }
            }
         }

         rowTail += rowBytes;
         pByte += data.Stride;
      }

      return new sprῇ(row, pgAlpha, hasPaletteAlpha, ColorModel.Indexed, bits);
   }

   /// <summary>
   /// Determines whether the palette has alpha channel entries.
   /// </summary>
   /// <param name="palette">The palette.</param>
   /// <returns>
   ///    <c>true</c> if the specified palette has alpha channel entries; otherwise, <c>false</c>.
   /// </returns>
   private static bool HasAlphaOnLookupValues(ColorPalette palette)
   {
      foreach (Color color in palette.Entries)
      {
         if (color.A != 255)
         {
            return true;
         }
      }

      return false;
   }

   /// <summary>
   /// Gets the indexed pixel.
   /// </summary>
   /// <param name="row">The row.</param>
   /// <param name="bpp">The BPP.</param>
   /// <param name="palette">The palette.</param>
   /// <param name="rowOffset">The offset of the row within the data.</param>
   /// <param name="x">The x.</param>
   /// <returns></returns>
   private static ArgbColor GetIndexedPixel(byte[] row, int bpp, ColorPalette palette, int rowOffset, int x)
   {
      var rowByteIndex = (int)Math.Floor((float)x * bpp / 8f);

      byte composite = row[rowOffset + rowByteIndex];

      int offset = 8 - bpp - x * bpp % 8;

      int mask = (1 << bpp) - 1;

      int pixel = (composite & (mask << offset)) >> offset;

      return ArgbColor.FromColor(palette.Entries[pixel]);
   }
   #endregion
   
   #endregion

   /// <summary>
   /// Loads image from input stream.
   /// </summary>
   public static Image LoadImage(Stream input)
   {
      return Image.FromStream(input);
   }

   /// <summary>
   /// Saves the image.
   /// </summary>
   /// <param name="image">The image.</param>
   /// <param name="output">The output.</param>
   public static void SaveImage(Image image, Stream output)
   {
      switch (ToFileFormat(image.RawFormat))
      {
         case FileFormat.Emf:
         case FileFormat.Wmf:
            var metafile = (Metafile)image;
            SaveMetafile(metafile, output);
            break;
         
         case FileFormat.Jpeg:
            var jpegImage = new GdiImage((Bitmap)image);
            jpegImage.SaveAsJpeg(output, 80);
            jpegImage.image = null;
            break;

         default:
            var imageWithUnknownFormat = new GdiImage((Bitmap)image);
            imageWithUnknownFormat.SaveAsOriginal(output);
            imageWithUnknownFormat.image = null;
            break;
      } 
   }

   /// <summary>
   /// Saves the metafile.
   /// </summary>
   /// <param name="metafile">The metafile.</param>
   /// <param name="output">The output.</param>
   private static void SaveMetafile(Metafile metafile, Stream output)
   {
      using (var exampleImage = new GdiImage(1,1))
      {
         exampleImage.GetBitmap().SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
         using (Graphics g = GraphicsFactory.ᜀ(exampleImage.GetBitmap()))
         {
            IntPtr hdc = g.GetHdc();

            try
            {
               using (
                  var clone = new Metafile(output, hdc, EmfType.EmfPlusDual))
               {
                  using (Graphics gfx = GraphicsFactory.ᜀ(clone))
                  {
                     Rectangle bounds = metafile.GetMetafileHeader().Bounds;
                     gfx.DrawImageUnscaled(metafile, bounds);
                  }
                  output.Flush();
               }
            }
            finally
            {
               g.ReleaseHdc(hdc);
            }
         }
      }
   }

   private static void WritePngResolution(Stream input, Stream output, double horizontalResolution, double verticalResolution)
   {
      input.Position = 0;
      var reader = new BigEndianReader2(input);

      var writer = new sprṮ(output);

      // PNG file signature
      byte[] signature = reader.ReadByteArray(8);
      writer.WriteBytes(signature, 0, 8);

      #region Chunks
      bool pHYsWritten = false;
      while (true)
      {
         uint length = reader.ReadUInt32();
         byte[] chunkType = reader.ReadByteArray(4);
         byte[] data = reader.ReadByteArray((int)length);
         uint crc = reader.ReadUInt32();

         string type = System.Text.Encoding.ASCII.GetString(chunkType);

         if (type == "pHYs")
            pHYsWritten = true;

         if (!pHYsWritten && type == "IDAT")
         {
            writer.WriteUInt32(9);
            writer.WriteBytes(new byte[] { (byte)'p', (byte)'H', (byte)'Y', (byte)'s' }, 0, 4);
            writer.WriteUInt32(Convert.ToUInt32(Math.Round(horizontalResolution / Inch)));
            writer.WriteUInt32(Convert.ToUInt32(Math.Round(verticalResolution / Inch)));
            writer.WriteByte(1); // 1 = pixels/meter
            writer.WriteUInt32(0);
            pHYsWritten = true;
         }

         // Write the chunk as is
         writer.WriteUInt32(length);
         writer.WriteBytes(chunkType, 0, 4);
         writer.WriteBytes(data, 0, (int)length);
         writer.WriteUInt32(crc);

         if (type == "IEND")
         {
            break;
         }
      }
      #endregion

      writer.Flush();
   }

   /// <summary>
   /// Converts the image to 24-bit RGB.
   /// </summary>
   private void ConvertTo24BitRgb()
   {
      var newImage = new GdiImage(this.Width(), this.Height(), this.HorizontalResolution(),
         this.VerticalResolution(), PixelFormat.Format24bppRgb);

      System.Drawing.Rectangle sourceRectangle = this.GetBounds();
      this.DrawRegionOnto(sourceRectangle, newImage, sourceRectangle);

      this.image.Dispose();
      this.image = newImage.image;
      newImage.image = null;
   }

   /// <summary>
   /// Converts the image to AARRGGBB format.  This allows us to check all the alpha values.
   /// </summary>
   private GdiImage ConvertTo32BitArgb()
   {
      if (this.image.PixelFormat != PixelFormat.Format32bppArgb)
      {
         var newImage = new GdiImage(this.Width(), this.Height(), this.HorizontalResolution(),
            this.VerticalResolution(), PixelFormat.Format32bppArgb);

         System.Drawing.Rectangle sourceRectangle = this.GetBounds();
         this.DrawRegionOnto(sourceRectangle, newImage, sourceRectangle);

         return newImage;
      }

      return this;
   }

   public void ApplyColorFilter(ColorRange colorKey)
   {
      using (var masked = new GdiImage(this.Width(), this.Height(), this.HorizontalResolution(),
            this.VerticalResolution(), PixelFormat.Format32bppArgb))
      {

         Color transparent = Color.FromArgb(0, 0, 0, 0);
         Color black = Color.Black;

         for (int x = 0; x < this.image.Width; x++)
         {
            for (int y = 0; y < this.image.Height; y++)
            {
               ArgbColor color = ArgbColor.FromColor(this.image.GetPixel(x, y));
               Bitmap i = masked.image;
               var inKey = colorKey.Contains(color);
               var shouldDo = inKey ? transparent : black;
               i.SetPixel(x, y, shouldDo);
            }
         }

         this.image.Dispose();
         this.image = masked.image;
         masked.image = null;
      }
   }
   #region Image Manipulation Methods

   /// <summary>
   /// Applies the image adjustments of the specified style.
   /// </summary>
   /// <param name="settings">The adjustment settings.</param>
   public void ApplyImageAdjustments(ShapeStyle2 settings)
   {
      this.image = ApplyStyle(this.image, settings);
   }

   public bool HasCmykColorSpace()
   {
      ImageFlags imageFlags = (ImageFlags)this.image.Flags;
      if ((imageFlags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
      {
         return true;
      }
      if ((imageFlags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
      {
         return true;
      }

      return this.image.PixelFormat == (PixelFormat)Format1bppIndexedNonIndexed;
   }

   /// <summary>
   /// Builds a color map from the specified color matrix.
   /// </summary>
   /// <param name="colorMatrix">The color matrix.</param>
   /// <returns></returns>
   private static ColorMap[] BuildColorMap(BlendLayer[] colorMatrix)
   {
      var result = new ColorMap[colorMatrix.Length];

      for (int i = 0; i < colorMatrix.Length; i++)
      {
         var colorMap = new ColorMap();
         colorMap.OldColor = colorMatrix[i].ᜀ().ToColor();
         colorMap.NewColor = colorMatrix[i].ᜁ().ToColor();
         result[i] = colorMap;
      }

      return result;
   }

   private static void SetColorKey(ImageAttributes attributes, ColorRange key)
   {
      attributes.SetColorKey(key.Lower().ToColor(), key.Upper().ToColor());
   }

   private static ColorMatrix ToColorMatrix(sprᩩ sourceMatrix)
   {
      var result = new ColorMatrix();
      for (int i = 0; i < 5; i++)
         for (int j = 0; j < 5; j++)
            result[i, j] = sourceMatrix.ᜀ(i, j);

      return result;
   }

   /// <summary>
   /// Applies the tone and color mode of the specified options unless the image is oversized.
   /// </summary>
   /// <param name="options">The options.</param>
   public void ApplyResizeAndColorMode(ColorModeOptions options)
   {
      if (sprᾞ.IsOversized(this.image.Width, this.image.Height))
      {
         return;
      }

      if (options.ᜂ() == ImageColorModeCore.BlackAndWhite)
      {
         Bitmap toned = ApplyTone(this.image, options.ᜃ(), options.ᜁ());
         this.image = ApplyColorMode(toned, options.ᜂ());
      }
      else
      {
         Bitmap colored = ApplyColorMode(this.image, options.ᜂ());
         this.image = ApplyTone(colored, options.ᜃ(), options.ᜁ());
      }
   }

   private static Bitmap ApplyColorMode(Bitmap srcBitmap, ImageColorModeCore colorMode)
   {
      switch (colorMode)
      {
         case ImageColorModeCore.None:
            return srcBitmap;

         case ImageColorModeCore.Grayscale:
            var grayscale = new ShapeStyle2();
            grayscale.AppendTransform(sprẞ.GetGrayscaleMatrix());
            return ApplyStyle(srcBitmap, grayscale);

         case ImageColorModeCore.BlackAndWhite:
            var blackAndWhite = new ShapeStyle2();
            blackAndWhite.AppendTransform(sprẞ.GetGrayscaleMatrix());
            blackAndWhite.SetOpacity(0.5f);
            return ApplyStyle(srcBitmap, blackAndWhite);

         default:
            throw new InvalidOperationException(PdfNamedAction.DecryptString("", 4));
      }
   }

   private static Bitmap ApplyTone(Bitmap srcBitmap, float brightness, float contrast)
   {
      if (ColorModeOptions.ᜀ(contrast) && ColorModeOptions.ᜁ(brightness))
      {
         return srcBitmap;
      }

      var style = new ShapeStyle2();
      style.AppendTransform(sprẞ.CreateToneMatrix(brightness, contrast));
      return ApplyStyle(srcBitmap, style);
   }

   /// <summary>
   /// Draws the bitmap with the attributes of the specified style.
   /// </summary>
   /// <param name="srcBitmap">The SRC bitmap.</param>
   /// <param name="operation">The operation.</param>
   /// <returns></returns>
   private static Bitmap ApplyStyle(Bitmap srcBitmap, ShapeStyle2 operation)
   {
      ImageAttributes attributes = CreateImageAttributes(operation);
      var destBitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
      destBitmap.SetResolution(srcBitmap.HorizontalResolution, srcBitmap.VerticalResolution);
      using (Graphics g = GraphicsFactory.ᜀ(destBitmap))
      {
         g.DrawImage(srcBitmap, new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height), 0, 0, srcBitmap.Width,
            srcBitmap.Height, GraphicsUnit.Pixel, attributes);
      }
      srcBitmap.Dispose();
      return destBitmap;
   }

   private static ImageAttributes CreateImageAttributes(ShapeStyle2 crop)
   {
      var result = new ImageAttributes();

      if (crop.IsOpacityValid())
      {
         result.SetThreshold(crop.Opacity());
      }

      if (crop.Items().Length > 0)
      {
         result.SetRemapTable(BuildColorMap(crop.Items()));
      }

      if (!crop.Transform().ᜀ())
      {
         result.SetColorMatrix(ToColorMatrix(crop.Transform()));
      }

      if (crop.Brush() != null)
      {
         SetColorKey(result, crop.Brush());
      }

      return result;
   }

   private static FileFormat ToFileFormat(ImageFormat format)
   {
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
}
