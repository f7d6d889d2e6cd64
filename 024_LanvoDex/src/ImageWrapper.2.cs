using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

using System.Security;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using ColorModel = LanvoDex.General.Paper.Drawing.Images.ColorModel;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using ImageColorModeCore = LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore;
using TiffCompressionCore = LanvoDex.General.Paper.Drawing.Images.TiffCompressionCore;

[SecuritySafeCritical]
internal class ImageWrapper : IDisposable
{
    #region Fields

    private const double MetersPerInch = 0.0254;
    private const int PixelFormat32bppCmyk = 8207;
    private System.Drawing.Bitmap innerBitmap;
    private FileFormat sourceFormat;
    private bool useDefaultResolution;

    #endregion

    #region Constructors

    /// <summary>
    /// Создает растровое изображение заданного размера со стандартным 
    /// разрешением и форматом <see cref="System.Drawing.Imaging.PixelFormat.Format32bppArgb"/>.
    /// </summary>
    /// <param name="width">Ширина растрового изображения в пикселах.</param>
    /// <param name="height">Высота растрового изображения в пикселах.</param>
    public ImageWrapper(int width, int height)
      : this(width, height, 96, 96)
    {
    }

    /// <summary>
    /// Создает растровое изображение заданного размера с заданным разрешением и 
    /// форматом <see cref="System.Drawing.Imaging.PixelFormat.Format32bppArgb"/>.
    /// </summary>
    /// <param name="width">Ширина растрового изображения в пикселах.</param>
    /// <param name="height">Высота растрового изображения в пикселах.</param>
    /// <param name="hResolution">Горизонтальное разрешение в пикселах на дюйм.</param>
    /// <param name="vResolution">Вертикальное разрешение в пикселах на дюйм.</param>
    public ImageWrapper(int width, int height, float hResolution, float vResolution)
      : this(width, height, hResolution, vResolution,
      System.Drawing.Imaging.PixelFormat.Format32bppArgb)
    {
    }

    /// <summary>
    /// Создает растровое изображение заданного размера с заданным разрешением и 
    /// форматом точек. Индексированные форматы заменяются на 32-битный ARGB.
    /// </summary>
    /// <param name="width">Ширина растрового изображения в пикселах.</param>
    /// <param name="height">Высота растрового изображения в пикселах.</param>
    /// <param name="hResolution">Горизонтальное разрешение в пикселах на дюйм.</param>
    /// <param name="vResolution">Вертикальное разрешение в пикселах на дюйм.</param>
    /// <param name="pixelFormat">Форматы пикселов.</param>
    public ImageWrapper(
        int width, int height, float hResolution, float vResolution,
        System.Drawing.Imaging.PixelFormat pixelFormat)
    {
      if (ToColorModel(pixelFormat) == ColorModel.Indexed)
      {
        pixelFormat = PixelFormat.Format32bppArgb;
      }
      Bitmap image = new Bitmap(width, height, pixelFormat);
      image.SetResolution(hResolution, vResolution);
      SetBitmap(image);
    }

    /// <summary>
    /// Создает растровое изображение заданного размера и формата пикселов.
    /// Данные копируются из заданного массива.
    /// </summary>
    /// <param name="width">Ширина растрового изображения в пикселах.</param>
    /// <param name="height">Высота растрового изображения в пикселах.</param>
    /// <param name="stride">Число байтов в одной строке изображения в источнике.</param>
    /// <param name="pixelFormat">Формат пикселов в исходных данных.</param>
    /// <param name="data">Массив с исходными данными.</param>
    /// <param name="palette">Палитра изображения.</param>
    public ImageWrapper(int width, int height, int stride,
        PixelFormat pixelFormat, byte[] data, AlignmentMode[] palette)
    {
      Bitmap bitmap = new Bitmap(width, height, pixelFormat);

      try
      {
        if (palette != null)
        {
          ColorPalette bitmapPalette = bitmap.Palette;
          int i = 0;
          while (true)
          {
            if ((i >= bitmapPalette.Entries.Length) || (i >= palette.Length))
              break;
            bitmapPalette.Entries[i] = palette[i].aaoj();
            i++;
          }
          if (bitmapPalette.Entries.Length > 0)
            bitmap.Palette = bitmapPalette;
        }

        Rectangle rect = new Rectangle(0, 0, width, height);
        BitmapData bitmapData = bitmap.LockBits(rect,
            ImageLockMode.WriteOnly, pixelFormat);

        try
        {
          System.Runtime.InteropServices.
              Marshal.Copy(data, 0, bitmapData.Scan0, data.Length);
        }
        finally
        {
          bitmap.UnlockBits(bitmapData);
        }

        SetBitmap(bitmap);
      }
      catch
      {
        bitmap.Dispose();
        throw;
      }
    }

    /// <summary>
    /// Инициализирует класс растрового изображения из массива.
    /// </summary>
    /// <param name="buffer">Массив, содержащий данные для инициализации класса растрового изображения.</param>
    public ImageWrapper(byte[] buffer)
    {
      try
      {
        SetBitmap(new Bitmap(new MemoryStream(buffer)));
      }
      catch (ArgumentException)
      {
        if (!BitmapFactory.irm(buffer))
          throw;
        BinaryReader reader = new BinaryReader(new MemoryStream(buffer));
        buffer = BitmapFactory.iqr(reader, buffer.Length);
        SetBitmap(new Bitmap(new MemoryStream(buffer)));
      }
      useDefaultResolution = BitmapFactory.iqv(buffer).isg();
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса 
    /// <see cref="ImageWrapper"></see> на основе заданной 
    /// кисти текстурирования.
    /// </summary>
    /// <param name="brush">Кисть, использованная как исходное изображение.</param>
    public ImageWrapper(BrushDefinition brush)
    {
      const int errId = 6;
      if (brush.rcv() != LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", errId));
      using (TextureBrush textureBrush =
          (TextureBrush)TextureBrushFactory.yfj((Brush2)brush))
      {
        SetBitmap((Bitmap)textureBrush.Image);
        useDefaultResolution = BitmapFactory.iqv(brush.rdg()).isg() ||
            BitmapFactory.iqq(brush.rdg());
      }
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса оболочки данного класса на основе 
    /// существующего изображения.
    /// </summary>
    /// <param name="image">Существующее изображение.</param>
    private ImageWrapper(System.Drawing.Bitmap image)
    {
      SetBitmap(image);
    }

    #endregion

    #region Methods

    private void SetBitmap(System.Drawing.Bitmap image)
    {
      innerBitmap = image;
      if (IsCmyk())
      {
        ConvertTo24bppRgb();
      }
      sourceFormat = ToFileFormat(innerBitmap.RawFormat);
    }

    /// <summary>
    /// Высвобождает все ресурсы, используемые 
    /// текущим <see cref="ImageWrapper"/>.
    /// </summary>
    public void Dispose()
    {
      ReleaseBitmap();
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Высвобождает растровое изображение, задействованное 
    /// в данном <see cref="ImageWrapper"/>.
    /// </summary>
    public void ReleaseBitmap()
    {
      if (innerBitmap != null)
      {
        innerBitmap.Dispose();
        innerBitmap = null;
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Получает ширину растрового изображения в пикселах.
    /// </summary>
    /// <value>Ширина изображения в пикселах.</value>
    public int Width
    {
      get
      {
        return innerBitmap.Width;
      }
    }

    /// <summary>
    /// Получает высоту растрового изображения в пикселах.
    /// </summary>
    /// <value>Высота изображения в пикселах.</value>
    public int Height
    {
      get
      {
        return innerBitmap.Height;
      }
    }

    /// <summary>
    /// Получает горизонтальное разрешение растрового изображения в пикселах на дюйм.
    /// </summary>
    /// <value>Горизонтальное разрешение в пикселах на дюйм.</value>
    public float HorizontalResolution
    {
      get
      {
        return useDefaultResolution ? 96 : innerBitmap.HorizontalResolution;
      }
    }

    /// <summary>
    /// Получает вертикальное разрешение в пикселах на дюйм.
    /// </summary>
    /// <value>Вертикальное разрешение в пикселах на дюйм.</value>
    public float VerticalResolution
    {
      get { return useDefaultResolution ? 96 : innerBitmap.VerticalResolution; }
    }

    /// <summary>
    /// Возвращает формат изображения растрового изображения.
    /// </summary>
    /// <value>Значение <see cref="FileFormat"/>, указывающее формат файла растрового изображения.</value>
    public FileFormat SourceFormat
    {
      get
      {
        return sourceFormat;
      }
    }

    /// <summary>
    /// Получает цветовую модель изображения.
    /// </summary>
    /// <returns>Цветовая модель ColorModel.</returns>
    public LanvoDex.General.Paper.Drawing.Images.ColorModel GetColorModel()
    {
      return ToColorModel(ToSupportedFormat(innerBitmap.PixelFormat));
    }

    /// <summary>
    /// Возвращает базовый <see cref="System.Drawing.Bitmap"/>.
    /// </summary>
    /// <returns><see cref="System.Drawing.Bitmap"/>.</returns>
    public System.Drawing.Bitmap GetBitmap()
    {
      return innerBitmap;
    }

    /// <summary>
    /// Задает цвет указанного пиксела в текущем экземпляре объекта <see cref="ImageWrapper"/>.
    /// </summary>
    /// <param name="x">Координата x пиксела, цвет которого требуется задать.</param>
    /// <param name="y">Координата y пиксела, цвет которого требуется задать.</param>
    /// <param name="color">Цвет, с которым следует установить данный пиксел.</param>
    public void SetPixel(int x, int y, AlignmentMode color)
    {
      innerBitmap.SetPixel(x, y, color.aaoj());
    }

    /// <summary>
    /// Получает цвет указанного пиксела, находящегося в текущем экземпляре объекта 
    /// <see cref="ImageWrapper"/>.
    /// </summary>
    /// <returns>Цвет указанного пиксела в формате ARGB.</returns>
    /// <param name="x">Координата x пиксела, цвет которого требуется получить.</param>
    /// <param name="y">Координата y пиксела, цвет которого требуется получить.</param>
    public int GetPixelArgb(int x, int y)
    {
      return innerBitmap.GetPixel(x, y).ToArgb();
    }

    /// <summary>
    /// Копирует заданную область изображения в заданную область изображения назначения
    /// с бикубической интерполяцией.
    /// </summary>
    /// <param name="srcRect">Область изображения текущего <see cref="ImageWrapper"/>, 
    /// которая будет скопирована.</param>
    /// <param name="dest">Растровое изображение назначения.</param>
    /// <param name="destRect">Область <paramref name="dest">растрового изображения назначения</paramref>, 
    /// в которую будет выполнено копирование.</param>
    public void DrawInto(Rectangle srcRect, ImageWrapper dest, Rectangle destRect)
    {
      Graphics graphics = Graphics.FromImage(dest.innerBitmap);
      try
      {
        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
        graphics.DrawImage(innerBitmap, destRect, srcRect, GraphicsUnit.Pixel);
      }
      finally
      {
        if (graphics != null)
        {
          ((IDisposable)graphics).Dispose();
        }
      }
    }

    /// <summary>
    /// Создает копию части текущего <see cref="ImageWrapper"/>.
    /// </summary>
    /// <param name="rect"> Структура <see cref="System.Drawing.Rectangle"/> 
    /// с размером и положением копируемой области.</param>
    /// <returns>Новое растровое изображение.</returns>
    public ImageWrapper Crop(Rectangle rect)
    {
      ImageWrapper result = new ImageWrapper(
      rect.Width, rect.Height, HorizontalResolution, VerticalResolution, innerBitmap.PixelFormat);
      DrawInto(rect, result, result.GetBounds());
      return result;
    }

    /// <summary>
    /// Создает копию текущего <see cref="ImageWrapper"/> с заданными 
    /// шириной, высотой, горизонтальным и вертикальным разрешением.
    /// </summary>
    /// <param name="width">Ширина создаваемого растрового изображения.</param>
    /// <param name="height">Высота создаваемого растрового изображения.</param>
    /// <param name="hResolution">Горизонтальное разрешение создаваемого
    /// растрового изображения.</param>
    /// <param name="vResolution">Вертикальное разрешение создаваемого
    /// растрового изображения.</param>
    /// <returns>Новое растровое изображение.</returns>
    public ImageWrapper Resample(int width, int height, float hResolution, float vResolution)
    {
      ImageWrapper result = new ImageWrapper(
      width, height, hResolution, vResolution, innerBitmap.PixelFormat);
      DrawInto(GetBounds(), result, result.GetBounds());
      return result;
    }

    /// <summary>
    /// Возвращает прямоугольник <see cref="System.Drawing.Rectangle"/>, соответствующий 
    /// границам текущего растрового изображения.
    /// </summary>
    /// <returns>Структура <see cref="System.Drawing.Rectangle"/>,
    /// соответствующая текущему <see cref="ImageWrapper"/>.</returns>
    public Rectangle GetBounds()
    {
      return new Rectangle(0, 0, innerBitmap.Width, innerBitmap.Height);
    }

    /// <summary>
    /// Сохраняет <see cref="ImageWrapper"/> в файл с заданным именем и форматом изображения.
    /// </summary>
    /// <param name="filename">Строка, содержащая имя файла, в котором требуется
    /// сохранить растровое изображение.</param>
    /// <param name="format">Значение <see cref="FileFormat"/>,
    /// определяющее формат сохраняемого изображения.</param>
    /// <seealso cref="FileFormat"/>
    public void SaveToFile(string filename, FileFormat format)
    {
      Stream stream = File.Create(filename);
      try
      {
        Save(stream, format);
      }
      finally
      {
        if (stream != null)
        {
          ((IDisposable)stream).Dispose();
        }
      }
    }

    /// <summary>
    /// Сохраняет <see cref="ImageWrapper"/> в поток с указанным форматом изображения.
    /// </summary>
    /// <param name="stream">Куда будет записано растровое изображение.</param>
    /// <param name="format">Значение <see cref="FileFormat"/>, определяющее 
    /// формат сохраняемого изображения.</param>
    /// <seealso cref="FileFormat"/>
    public void Save(System.IO.Stream stream, FileFormat format)
    {
      const int errID = 17;
      switch (format)
      {
        case FileFormat.Jpeg:
          SaveAsJpeg(stream, 80);
          return;
        case FileFormat.Png:
          SaveAsBmp(stream);
          return;
        case FileFormat.Bmp:
          SaveAsPng(stream);
          return;
        case FileFormat.Tiff:
          SaveAsTiff(stream, TiffCompressionCore.Lzw);
          return;
        default:
          throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errID));
      }
    }

    /// <summary>
    /// Сохраняет <see cref="ImageWrapper"/> в JPEG-поток с указанным уровнем качества.
    /// </summary>
    /// <param name="stream">Куда будет записано растровое изображение.</param>
    /// <param name="quality">Качество получаемого изображения.</param>
    public void SaveAsJpeg(System.IO.Stream stream, int quality)
    {
      NormalizeResolution();
      SaveJpeg(innerBitmap, stream, quality);
    }

    /// <summary>
    /// Сохраняет <see cref="ImageWrapper"/> в PNG-поток.
    /// </summary>
    /// <param name="stream">Куда будет записано растровое изображение.</param>
    public void SaveAsBmp(System.IO.Stream stream)
    {
      NormalizeResolution();
      if ((int)EnvironmentInfo.apvn() == 0)
      {
        SavePng(innerBitmap, stream);
        return;
      }
      System.IO.Stream result = new MemoryStream();
      SavePng(innerBitmap, result);
      WritePngWithResolution(result, stream, HorizontalResolution, VerticalResolution);
    }

    /// <summary>
    /// Сохраняет <see cref="ImageWrapper"/> в BMP-поток.
    /// </summary>
    /// <param name="stream">Куда будет записано растровое изображение.</param>
    public void SaveAsPng(System.IO.Stream stream)
    {
      NormalizeResolution();
      SaveBmp(innerBitmap, stream);
    }

    /// <summary>
    /// Saves this <see cref="ImageWrapper"/> in the specified Tiff stream,
    /// using the specified compression method.
    /// </summary>
    /// <param name="stream">Куда будет записано растровое изображение.</param>
    /// <param name="compression">Алгоритм компрессии.</param>
    public void SaveAsTiff(
        System.IO.Stream stream, TiffCompressionCore compression)
    {
      NormalizeResolution();
      TiffWriter encoder = new TiffWriter();
      try
      {
        encoder.__n5feceb66ffc86f38d952786c(
            innerBitmap, stream, compression, false);
      }
      finally
      {
        if (encoder != null)
        {
          ((IDisposable)encoder).Dispose();
        }
      }
    }

    private static void SaveJpeg(
        Image image, Stream stream, int quality)
    {
      ImageCodecInfo imageCodecInfo =
          CodecLocator.apwu(ImageFormat.Jpeg);
      EncoderParameters encoderParams = new EncoderParameters();
      encoderParams.Param[0] =
          new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
      try
      {
        image.Save(stream, imageCodecInfo, encoderParams);
      }
      catch (System.Runtime.InteropServices.ExternalException)
      {
        stream.Position = 0;
        using (Bitmap bitmap = new Bitmap(image))
        {
          bitmap.Save(stream, imageCodecInfo, encoderParams);
        }
      }
    }

    private static void SavePng(Image image, Stream stream)
    {
      image.Save(stream, CodecLocator.apwu(ImageFormat.Png), null);
    }

    private static void SaveBmp(Image image, Stream stream)
    {
      image.Save(stream, CodecLocator.apwu(ImageFormat.Bmp), null);
    }

    private void NormalizeResolution()
    {
      if (!useDefaultResolution)
      {
        return;
      }
      Bitmap bitmap = new Bitmap(innerBitmap);
      bitmap.SetResolution(96f, 96f);
      innerBitmap.Dispose();
      innerBitmap = bitmap;
      useDefaultResolution = false;
    }

    /// <summary>
    /// Перерисовывает 16-битное BMP-изображение в зависимости от смещения
    /// данных пикселов и возвращает его в формате BMP. Остальные данные
    /// возвращаются без изменений.
    /// </summary>
    /// <param name="buffer">Исходное растровое изображение.</param>
    /// <returns>Изменённое изображение.</returns>
    public static byte[] FixOrientation(byte[] buffer)
    {
      if ((int)EnvironmentInfo.apvn() == 0)
      {
        return buffer;
      }
      bool isBmp = buffer[0] == 66 && buffer[1] == 77;
      if (!isBmp)
      {
        return buffer;
      }
      uint dataOffset = BitConverter.ToUInt16(buffer, 10);
      uint headerSize = BitConverter.ToUInt32(buffer, 14);
      bool isCoreHeader = headerSize == 12u;
      uint bitCount = BitConverter.ToUInt16(buffer, isCoreHeader ? 24 : 28);
      if (bitCount != 16u)
      {
        return buffer;
      }
      using (Image image2 = Image.FromStream(new MemoryStream(buffer)))
      {
        using (Image image = (Image)image2.Clone())
        {
          using (System.Drawing.Graphics graphics =
              GraphicsFactory.amql(image))
          {
            image2.RotateFlip(RotateFlipType.Rotate180FlipX);
            if (dataOffset == 54u)
            {
              graphics.DrawImage(image2, new Point(-(image2.Width - 6), -1));
              graphics.DrawImage(image2, new Point(6, 0));
            }
            else if (dataOffset == 66u)
            {
              graphics.DrawImage(image2, Point.Empty);
            }
            else if (dataOffset == 70u)
            {
              graphics.DrawImage(image2, new Point(image2.Width - 8, 1));
              graphics.DrawImage(image2, new Point(-8, 0));
            }
            using (MemoryStream memoryStream = new MemoryStream())
            {
              SaveBmp(image, memoryStream);
              return memoryStream.ToArray();
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets the color palette of this Indexed Image.
    /// </summary>
    /// <returns>An array of palette colors.</returns>
    public AlignmentMode[] GetPalette()
    {
      Color[] entries = innerBitmap.Palette.Entries;
      AlignmentMode[] array = new AlignmentMode[entries.Length];
      for (int num = 0; num < entries.Length; num = num + 1)
      {
        array[num] = AlignmentMode.aaoi(entries[num]);
      }
      return array;
    }

    /// <summary>
    /// Retrieves the raw image data.
    /// </summary>
    /// <param name="useOriginal">If <c>true</c>, the image is encoded by <see cref="ImageByteEncoder"/>
    /// and returned as 1-bit gray-scale data.</param>
    /// <param name="extractPalette">For RGB images, specifies whether transparent pixels
    /// are composited over white.</param>
    /// <returns>A <see cref="RawImageData"/> instance containing image data. </returns>
    public RawImageData ToRawImage(
        bool useOriginal, bool extractPalette)
    {
      return this.ToRawImage(useOriginal, extractPalette, null);
    }

    /// <summary>
    /// Retrieves the raw image data.
    /// </summary>
    /// <param name="useOriginal">If <c>true</c>, the image is encoded by <see cref="ImageByteEncoder"/>
    /// and returned as 1-bit gray-scale data.</param>
    /// <param name="extractPalette">For RGB images, specifies whether transparent pixels
    /// are composited over white.</param>
    /// <param name="mask">Condition selecting colors that become fully transparent;
    /// can be <c>null</c>.</param>
    /// <returns>A <see cref="RawImageData"/> instance containing image data. </returns>
    public RawImageData ToRawImage(
        bool useOriginal, bool extractPalette, ColorPredicate mask)
    {
      const int errCode = 16;
      if (useOriginal)
      {
        ImageByteEncoder encoder2 = new ImageByteEncoder();
        byte[] image = encoder2.adad(innerBitmap);
        return new RawImageData(image, null,
            false, LanvoDex.General.Paper.Drawing.Images.ColorModel.GrayScale, 1);
      }
      BitmapData bitmapData = null;
      try
      {
        PixelFormat format = ToSupportedFormat(innerBitmap.PixelFormat);
        bitmapData = innerBitmap.LockBits(new Rectangle(0, 0, innerBitmap.Width, innerBitmap.Height),
            ImageLockMode.ReadOnly, format);
        LanvoDex.General.Paper.Drawing.Images.ColorModel colorMode = ToColorModel(format);
        switch (colorMode)
        {
          case LanvoDex.General.Paper.Drawing.Images.ColorModel.Rgb:
            return ReadRgb(bitmapData, extractPalette, mask);
          case LanvoDex.General.Paper.Drawing.Images.ColorModel.Indexed:
            return ReadIndexed(bitmapData, innerBitmap.Palette, mask);
          default:
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
        }
      }
      finally
      {
        if (bitmapData != null)
        {
          innerBitmap.UnlockBits(bitmapData);
        }
      }
    }

    /// <summary>
    /// Возвращает данные изображения, приведённого к формату 32-битного ARGB.
    /// </summary>
    /// <returns>Значение <c>RawImageData</c> с данными изображения.</returns>
    public RawImageData GetRawImage()
    {
      ImageWrapper image2 = null;
      RawImageData result;
      try
      {
        image2 = this.ToArgb32();
        result = image2.ToRawImage(false, false);
      }
      finally
      {
        if ((object)image2 != (object)this && image2 != null)
        {
          image2.Dispose();
        }
      }
      return result;
    }

    /// <summary>
    /// Возвращает поддерживаемый формат, соответствующий заданному формату:
    /// индексированные, 24-битный RGB и 32-битные форматы сохраняются,
    /// 16-битные RGB, 16-битный серый и 48-битный RGB заменяются на 24-битный RGB,
    /// остальные — на 32-битный ARGB.
    /// </summary>
    /// <param name="pixelFormat">Рассматриваемый формат.</param>
    /// <returns>Соответствующий поддерживаемый формат.</returns>
    private static PixelFormat ToSupportedFormat(PixelFormat pixelFormat)
    {
      switch (pixelFormat)
      {
        case PixelFormat.Format1bppIndexed:
        case PixelFormat.Format4bppIndexed:
        case PixelFormat.Format8bppIndexed:
        case PixelFormat.Format24bppRgb:
        case PixelFormat.Format32bppRgb:
        case PixelFormat.Format32bppPArgb:
        case PixelFormat.Format32bppArgb:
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
    /// Returns the color model equivalent to the specified pixel format.
    /// </summary>
    /// <param name="pixelFormat"> <see cref="System.Drawing.Imaging.PixelFormat"/> member specifying 
    /// the format to convert. </param>
    /// <returns>The color model of the pixel format.</returns>
    private static LanvoDex.General.Paper.Drawing.Images.ColorModel ToColorModel(
        PixelFormat pixelFormat)
    {
      const int errCode = 12;
      switch (pixelFormat)
      {
        case PixelFormat.Format1bppIndexed:
        case PixelFormat.Format4bppIndexed:
        case PixelFormat.Format8bppIndexed:
          return LanvoDex.General.Paper.Drawing.Images.ColorModel.Indexed;
        case PixelFormat.Format16bppGrayScale:
          return LanvoDex.General.Paper.Drawing.Images.ColorModel.GrayScale;
        case PixelFormat.Format16bppRgb555:
        case PixelFormat.Format16bppRgb565:
        case PixelFormat.Format16bppArgb1555:
        case PixelFormat.Format24bppRgb:
        case PixelFormat.Format32bppRgb:
        case PixelFormat.Format32bppPArgb:
        case PixelFormat.Format32bppArgb:
        case PixelFormat.Format48bppRgb:
        case PixelFormat.Format64bppPArgb:
        case PixelFormat.Format64bppArgb:
          return LanvoDex.General.Paper.Drawing.Images.ColorModel.Rgb;
        default:
          throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }
    }

    private static RawImageData ReadRgb(
      BitmapData data, bool extractPalette, ColorPredicate mask
    )
    {
      const int errCode = 5;
      PixelFormat pixelFormat = data.PixelFormat;
      if (pixelFormat != PixelFormat.Format24bppRgb &&
          pixelFormat != PixelFormat.Format32bppRgb &&
          pixelFormat != PixelFormat.Format32bppPArgb &&
          pixelFormat != PixelFormat.Format32bppArgb)
      {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }
      if (data.Stride < 0)
      {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }

      byte[] rgb = new byte[data.Width * data.Height * 3];
      bool hasAlpha = (data.PixelFormat & PixelFormat.Alpha) != 0;
      bool hasMask = hasAlpha || mask != null;
      byte[] alpha = new byte[hasMask ? data.Width * data.Height : 0];
      bool hasTransparency = false;
      int rgbIndex = 0;
      int alphaIndex = 0;
      byte[] line = new byte[data.Stride];
      long scan = data.Scan0.ToInt64();
      bool skipPadding = data.PixelFormat == PixelFormat.Format32bppRgb;

      for (int y = 0; y < data.Height; y++)
      {
        Marshal.Copy(new IntPtr(scan), line, 0, line.Length);
        int offset = 0;
        for (int x = 0; x < data.Width; x++)
        {
          byte blue = line[offset++];
          byte green = line[offset++];
          byte red = line[offset++];
          rgb[rgbIndex + 2] = blue;
          rgb[rgbIndex + 1] = green;
          rgb[rgbIndex] = red;
          rgbIndex += 3;
          byte alphaValue = 255;
          if (hasAlpha)
          {
            alphaValue = line[offset++];
          }
          else if (skipPadding)
          {
            offset++;
          }
          if (hasMask)
          {
            if (mask != null && mask.ohf((int)red, (int)green, (int)blue))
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
        scan += data.Stride;
      }

      bool transparent = hasTransparency;
      if (extractPalette && hasTransparency)
      {
        for (int i = 0; i < alpha.Length; i++)
        {
          float opacity = 1f - (alpha[i] ^ 255) / 255f;
          int index = i * 3;
          rgb[index] = (byte)AlignmentMode.aaoi(255, (int)rgb[index], opacity);
          rgb[index + 1] = (byte)AlignmentMode.aaoi(255, (int)rgb[index + 1], opacity);
          rgb[index + 2] = (byte)AlignmentMode.aaoi(255, (int)rgb[index + 2], opacity);
        }
        alpha = DefaultPaletteData.aizb;
        hasTransparency = false;
      }
      return new RawImageData(rgb, alpha, hasTransparency, transparent,
          LanvoDex.General.Paper.Drawing.Images.ColorModel.Rgb, 8);
    }

    private static RawImageData ReadIndexed(System.Drawing.Imaging.BitmapData data,
        System.Drawing.Imaging.ColorPalette palette, ColorPredicate mask)
    {
      const int errCode = 12;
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
          throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }
      if (data.Stride < 0)
      {
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }

      int lineSize = (int)Math.Ceiling(data.Width * bitsPerPixel / 8f);
      byte[] pixels = new byte[lineSize * data.Height];
      bool hasMask = mask != null || HasTransparentEntries(palette);
      byte[] alpha = new byte[hasMask ? data.Width * data.Height : 0];
      int alphaIndex = 0;
      bool hasTransparency = false;
      int offset = 0;
      long scan = data.Scan0.ToInt64();

      for (int y = 0; y < data.Height; y++)
      {
        Marshal.Copy(new IntPtr(scan), pixels, offset, lineSize);
        if (hasMask)
        {
          for (int x = 0; x < data.Width; x++)
          {
            AlignmentMode color = GetPaletteColor(pixels, bitsPerPixel, palette, offset, x);
            byte alphaValue = (byte)color.aaod();
            if (mask != null && mask.ohf(color))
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
        offset += lineSize;
        scan += data.Stride;
      }
      return new RawImageData(pixels, alpha, hasTransparency,
          LanvoDex.General.Paper.Drawing.Images.ColorModel.Indexed, bitsPerPixel);
    }

    /// <summary>
    /// Determines whether the given palette has entries that are not fully opaque.
    /// </summary>
    /// <param name="palette">Палитра пикселов.</param>
    /// <returns>True, if any palette entry is not fully opaque;
    /// false, otherwise.</returns>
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

    private static AlignmentMode GetPaletteColor(
        byte[] bitmap, int pixelSize, System.Drawing.Imaging.ColorPalette palette, int offsetY, int x)
    {
      int num = (int)Math.Floor((x * pixelSize) / 8f);
      byte var_0_2 = (byte)(bitmap[offsetY + num]);
      int num2 = x * pixelSize % 8;
      int num3 = (1 << pixelSize) - 1;
      int num4 = (var_0_2 & (num3 << num2)) >> num2;
      return AlignmentMode.aaoi(palette.Entries[num4]);
    }

    /// <summary>
    /// Reads an image from a stream. 
    /// </summary>
    /// <param name="stream">Входной поток.</param>
    /// <returns>Изображение.</returns>
    public static Image LoadImage(Stream stream)
    {
      return Image.FromStream(stream);
    }

    /// <summary>
    /// Записывает изображение в выходной поток: метафайлы — как EMF+,
    /// JPEG — в формате JPEG, остальные изображения — в формате PNG.
    /// </summary>
    /// <param name="image">Записываемое изображение.</param>
    /// <param name="stream">Выходной поток.</param>
    public static void SaveImage(System.Drawing.Image image, System.IO.Stream stream)
    {
      switch (ToFileFormat(image.RawFormat))
      {
        case FileFormat.Emf:
        case FileFormat.Wmf:
          SaveMetafile((System.Drawing.Imaging.Metafile)image, stream);
          return;
        case FileFormat.Jpeg:
          ImageWrapper bmp = new ImageWrapper((System.Drawing.Bitmap)image);
          bmp.SaveAsJpeg(stream, 80);
          bmp.innerBitmap = null;
          return;
        default:
          ImageWrapper bmp2 = new ImageWrapper((System.Drawing.Bitmap)image);
          bmp2.SaveAsBmp(stream);
          bmp2.innerBitmap = null;
          return;
      }
    }

    /// <summary>
    /// Записывает <see cref="System.Drawing.Imaging.Metafile"/> в поток как метафайл EMF+.
    /// </summary>
    /// <param name="metafile"><see cref="System.Drawing.Imaging.Metafile"/>
    /// для вывода.</param>
    /// <param name="stream">Выходной поток.</param>
    private static void SaveMetafile(System.Drawing.Imaging.Metafile metafile, System.IO.Stream stream)
    {
      using (ImageWrapper bmp = new ImageWrapper(1, 1))
      {
        bmp.GetBitmap().SetResolution(metafile.HorizontalResolution,
            metafile.VerticalResolution);
        using (System.Drawing.Graphics graphics =
            GraphicsFactory.amql(bmp.GetBitmap()))
        {
          IntPtr intprt = graphics.GetHdc();
          try
          {
            using (Metafile toWmf =
                new Metafile(stream, intprt, EmfType.EmfPlusDual))
            {
              using (Graphics to_graphics =
                  GraphicsFactory.amql(toWmf))
              {
                Rectangle rectangle = metafile.GetMetafileHeader().Bounds;
                to_graphics.DrawImageUnscaled(metafile,
                    rectangle);
              }
              stream.Flush();
            }
          }
          finally
          {
            graphics.ReleaseHdc(intprt);
          }
        }
      }
    }

    /// <summary>
    /// Копирует PNG-изображение в выходной поток по блокам, добавляя блок pHYs
    /// с заданным горизонтальным и вертикальным разрешением.
    /// </summary>
    /// <param name="image">Исходный PNG-поток.</param>
    /// <param name="destImage">Выходной поток.</param>
    /// <param name="horizResInches">Горизонтальное разрешение в точках на дюйм.</param>
    /// <param name="vertResInches">Вертикальное разрешение в точках на дюйм.</param>
    private static void WritePngWithResolution(
     Stream image, Stream destImage, double horizResInches, double vertResInches)
    {
      const int errCode = 9;
      image.Position = 0;
      StreamReader reader = new StreamReader(image);
      ByteWriter writer = new ByteWriter(destImage);
      byte[] chunkHeader = reader.aayv(8);
      writer.aayl(chunkHeader, 0, 8);
      bool physWritten = false;
      while (true)
      {
        uint length = reader.aays();
        byte[] type = reader.aayv(4);
        byte[] data = reader.aayv((int)length);
        uint crc = reader.aays();
        string chunkType = Encoding.ASCII.GetString(type);
        if (chunkType == LanvoDex.Actions.PdfNamedAction.b("", errCode))
        {
          physWritten = true;
        }
        if (chunkType == LanvoDex.Actions.PdfNamedAction.b("", errCode) && !physWritten)
        {
          writer.aayl(9u);
          writer.aayl(new byte[] { 112, 72, 89, 115 }, 0, 4);
          writer.aayl(Convert.ToUInt32(Math.Round(horizResInches / MetersPerInch)));
          writer.aayl(Convert.ToUInt32(Math.Round(vertResInches / MetersPerInch)));
          writer.aayl((byte)1);
          writer.aayl(0u);
          physWritten = true;
        }
        writer.aayl(length);
        writer.aayl(type, 0, 4);
        writer.aayl(data, 0, (int)length);
        writer.aayl(crc);
        if (chunkType == LanvoDex.Actions.PdfNamedAction.b("", errCode))
        {
          break;
        }
      }
      writer.aayn();
    }

    /// <summary>
    /// Converts original image to 24-bit RGB.
    /// </summary>
    private void ConvertTo24bppRgb()
    {
      ImageWrapper image = new ImageWrapper(Width, Height,
          HorizontalResolution, VerticalResolution, PixelFormat.Format24bppRgb);
      Rectangle rectangle = GetBounds();
      this.DrawInto(rectangle, image, rectangle);
      innerBitmap.Dispose();
      innerBitmap = image.innerBitmap;
      image.innerBitmap = null;
    }

    private ImageWrapper ToArgb32()
    {
      if (innerBitmap.PixelFormat != PixelFormat.Format32bppArgb)
      {
        ImageWrapper image = new ImageWrapper(Width, Height,
         HorizontalResolution, VerticalResolution, PixelFormat.Format32bppArgb);
        Rectangle rectangle = GetBounds();
        this.DrawInto(rectangle, image, rectangle);
        return image;
      }
      return this;
    }

    /// <summary>
    /// Заменяет изображение маской: пикселы, удовлетворяющие условию, становятся
    /// прозрачными, остальные — чёрными.
    /// </summary>
    /// <param name="mask">Условие отбора прозрачных пикселов.</param>
    public void ApplyPixelMask(ColorPredicate mask)
    {
      Color transparent = Color.FromArgb(0, 0, 0, 0);
      Color opaque = Color.Black;
      ImageWrapper image = new ImageWrapper(Width, Height,
          HorizontalResolution, VerticalResolution, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      for (int x = 0; x < innerBitmap.Width; x++)
      {
        for (int y = 0; y < innerBitmap.Height; y++)
        {
          AlignmentMode pixel = AlignmentMode.aaoi(innerBitmap.GetPixel(x, y));
          image.innerBitmap.SetPixel(x, y, mask.ohf(pixel) ? transparent : opaque);
        }
      }
      innerBitmap.Dispose();
      innerBitmap = image.innerBitmap;
      image.innerBitmap = null;
    }

    /// <summary>
    /// Перерисовывает изображение с заданными атрибутами.
    /// </summary>
    /// <param name="adherence">Атрибуты изображения.</param>
    public void ApplyAttributes(ImageAttributesOptions adherence)
    {
      innerBitmap = DrawWithAttributes(innerBitmap,
          adherence);
    }

    /// <summary>
    /// Gets a value specifying whether this <see cref="ImageWrapper"/>
    /// has a CMYK or YCCK color model.
    /// </summary>
    /// <returns>Значение <see langword="true"/>, если растровое изображение
    /// использует цветовую модель CMYK или YCCK. Значение
    /// <see langword="false"/> в ином случае.</returns>
    public bool IsCmyk()
    {
      ImageFlags flags = (ImageFlags)innerBitmap.Flags;
      if ((flags & ImageFlags.ColorSpaceCmyk) == ImageFlags.ColorSpaceCmyk)
      {
        return true;
      }
      if ((flags & ImageFlags.ColorSpaceYcck) == ImageFlags.ColorSpaceYcck)
      {
        return true;
      }
      return innerBitmap.PixelFormat == (PixelFormat)PixelFormat32bppCmyk;
    }

    private static System.Drawing.Imaging.ColorMap[] ToColorMaps(ColorMapEntry[] entries)
    {
      System.Drawing.Imaging.ColorMap[] result = new System.Drawing.Imaging.ColorMap[entries.Length];
      for (int j = 0; j < entries.Length; j++)
      {
        System.Drawing.Imaging.ColorMap colorMap = new System.Drawing.Imaging.ColorMap();
        colorMap.OldColor = entries[j].amqo().aaoj();
        colorMap.NewColor = entries[j].amqp().aaoj();
        result[j] = colorMap;
      }
      return result;
    }

    private static void SetColorKey(
          System.Drawing.Imaging.ImageAttributes attributes, ColorPredicate transparentColorRange)
    {
      attributes.SetColorKey(transparentColorRange.ohd().aaoj(),
          transparentColorRange.ohe().aaoj());
    }

    private static System.Drawing.Imaging.ColorMatrix ToColorMatrix(ColorMatricydaRel matrix)
    {
      System.Drawing.Imaging.ColorMatrix result = new System.Drawing.Imaging.ColorMatrix();
      for (int i = 0; i < 5; i++)
      {
        for (int j = 0; j < 5; j++)
        {
          result[i, j] = matrix.lka(i, j);
        }
      }
      return result;
    }

    /// <summary>
    /// Applies the color mode, saturation and luminance of the specified
    /// adjustment to the current <see cref="ImageWrapper"/>.
    /// </summary>
    /// <param name="format"> <see cref="ImageAdjustment"/>, 
    /// specifying the pixel transformations to apply. </param>
    public void ApplyColorMode(ImageAdjustment format)
    {
      if (BitmapFactory.iqr(innerBitmap.Width, innerBitmap.Height))
      {
        return;
      }
      bool extendedAlpha = format.lke() == LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.BlackAndWhite;
      if (extendedAlpha)
      {
        Bitmap bitmap = AdjustColors(innerBitmap,
            format.lkg(), format.lkf());
        innerBitmap = ConvertColorMode(bitmap, format.lke());
        return;
      }
      Bitmap bitmap2 = ConvertColorMode(innerBitmap, format.lke());
      innerBitmap = AdjustColors(bitmap2, format.lkg(),
          format.lkf());
    }

    private static System.Drawing.Bitmap ConvertColorMode(System.Drawing.Bitmap image,
        LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore colorModel)
    {
      const int errCode = 2;
      ImageAttributesOptions imageAdjustment;
      switch (colorModel)
      {
        case LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.None:
          return image;
        case LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.Grayscale:
          imageAdjustment = new ImageAttributesOptions();
          imageAdjustment.apwn(FilterFactory.rdp());
          return DrawWithAttributes(image, imageAdjustment);
        case LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.BlackAndWhite:
          imageAdjustment = new ImageAttributesOptions();
          imageAdjustment.apwn(FilterFactory.rdp());
          imageAdjustment.apwn(0.5f);
          return DrawWithAttributes(image, imageAdjustment);
        default:
          throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", errCode));
      }
    }

    private static System.Drawing.Bitmap AdjustColors(System.Drawing.Bitmap image,
       float saturation, float luminance)
    {
      if (ImageAdjustment.lkh(luminance) && ImageAdjustment.lkf(saturation))
      {
        return image;
      }
      ImageAttributesOptions format = new ImageAttributesOptions();
      format.apwn(FilterFactory.rdp(saturation, luminance));
      return DrawWithAttributes(image, format);
    }

    /// <summary>
    /// Converts the source image, taking into account the specified adjustment.
    /// The source image is disposed.
    /// </summary>
    /// <param name="image">Исходный растр.</param>
    /// <param name="adjustment">Adjustment for the image.</param>
    private static System.Drawing.Bitmap DrawWithAttributes(
        System.Drawing.Bitmap image, ImageAttributesOptions adjustment)
    {
      System.Drawing.Imaging.ImageAttributes attributes =
          ToImageAttributes(adjustment);
      System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(image.Width, image.Height);
      bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
      System.Drawing.Graphics graphics = GraphicsFactory.amql(bitmap);
      try
      {
        graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height,
            GraphicsUnit.Pixel, attributes);
      }
      finally
      {
        if (graphics != null)
        {
          ((IDisposable)graphics).Dispose();
        }
      }
      image.Dispose();
      return bitmap;
    }

    /// <summary>
    /// Returns an <see cref="ImageAttributes"/> corresponding with the specified 
    /// <see cref="ImageAttributesOptions"/>.
    /// </summary>
    /// <param name="adjustment">Исходные параметры <see cref="ImageAttributesOptions"/>.</param>
    /// <returns>Соответствующий <see cref="ImageAttributes"/>.</returns>
    private static System.Drawing.Imaging.ImageAttributes ToImageAttributes(
        ImageAttributesOptions adjustment)
    {
      System.Drawing.Imaging.ImageAttributes result = new System.Drawing.Imaging.ImageAttributes();
      if (adjustment.apwn())
      {
        result.SetThreshold(adjustment.apwo());
      }
      if (adjustment.apwp().Length > 0)
      {
        result.SetRemapTable(ToColorMaps(adjustment.apwp()));
      }
      if (!adjustment.apwq().lka())
      {
        result.SetColorMatrix(ToColorMatrix(adjustment.apwq()));
      }
      if (adjustment.apwr() != null)
      {
        SetColorKey(result, adjustment.apwr());
      }
      return result;
    }

    /// <summary>
    /// Defines a conversion between different formats.
    /// </summary>
    /// <param name="format">Исходный формат.</param>
    /// <returns>Формат назначения.</returns>
    private static LanvoDex.General.Paper.Base.FileFormat ToFileFormat(System.Drawing.Imaging.ImageFormat format)
    {
      if (format.Equals(ImageFormat.Jpeg))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Jpeg;
      }
      if (format.Equals(ImageFormat.Png))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Png;
      }
      if (format.Equals(ImageFormat.Emf))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Emf;
      }
      if (format.Equals(ImageFormat.Wmf))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Wmf;
      }
      if (format.Equals(ImageFormat.Bmp))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Bmp;
      }
      if (format.Equals(ImageFormat.Gif))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Gif;
      }
      if (format.Equals(ImageFormat.Tiff))
      {
        return LanvoDex.General.Paper.Base.FileFormat.Tiff;
      }
      return LanvoDex.General.Paper.Base.FileFormat.Unknown;
    }
    #endregion
}
