/*
 * Static, stateless helpers for color math, bitmap pixel work, affine matrices, Deflate
 * decompression and scanning of PDF objects and bytes. The color helpers convert between 0–255
 * RGB, XYZ and CMYK. The bitmap helpers read and write WriteableBitmap back buffers directly, and
 * SerializeBitmap and DeserializeBitmap must agree on the size trailer that follows the pixel
 * bytes. The byte-scanning helpers classify whitespace and delimiter bytes and walk an array
 * through a position that the caller passes by ref. The debug helpers write streams or PNGs into a
 * date-named folder beside the running executable and swallow every error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

internal class ImageUtilities
{
    /// <summary>
    /// Expects a 0–255 RGB triple and returns XYZ with Y near 0–1. Each channel is scaled to 0–1
    /// and linearized piecewise: values up to 0.04045 are divided by 12.92, larger ones go through
    /// a power curve. The three linear values are then mixed by a fixed 3x3 matrix. For example,
    /// white (255,255,255) linearizes to 1,1,1 and gives X=0.9505, Y=1.0, Z=1.089.
    /// </summary>
    public static float[] RgbToXyz(float[] rgb)
    {
        double red = (double)rgb[0];
        double green = (double)rgb[1];
        double blue = (double)rgb[2];
        double r = red / 255.0;
        double g = green / 255.0;
        double b = blue / 255.0;
        double linearRed = (r > 0.04045) ? Math.Pow((r + 0.055) / 1.055, 2.2) : (r / 12.92);
        double linearGreen = (g > 0.04045) ? Math.Pow((g + 0.055) / 1.055, 2.2) : (g / 12.92);
        double linearBlue = (b > 0.04045) ? Math.Pow((b + 0.055) / 1.055, 2.2) : (b / 12.92);
        return new float[] { (float)(linearRed * 0.4124 + linearGreen * 0.3576 + linearBlue * 0.1805), (float)(linearRed * 0.2126 + linearGreen * 0.7152 + linearBlue * 0.0722), (float)(linearRed * 0.0193 + linearGreen * 0.1192 + linearBlue * 0.9505) };
    }

    /// <summary>
    /// Inverse of RgbToXyz: a fixed 3x3 matrix turns XYZ back into linear RGB, and TransformXYZ2RGB
    /// encodes each channel into a 0–255 integer stored as float. Feeding the white XYZ above gives
    /// red ≈ 3.0801 − 1.5372 − 0.5429 ≈ 1.0, which encodes to 255.
    /// </summary>
    internal static float[] XyzToRgb(float[] xyz)
    {
        float x = xyz[0];
        float y = xyz[1];
        float z = xyz[2];
        double red = 3.240479 * x - 1.53715 * y - 0.498535 * z;
        double green = -0.969256 * x + 1.875991 * y + 0.041556 * z;
        double blue = 0.055648 * x - 0.204043 * y + 1.057311 * z;

        return new float[] { TransformXYZ2RGB(red), TransformXYZ2RGB(green), TransformXYZ2RGB(blue) };
    }

    /// <summary>
    /// TrailerLength equals the 12-byte size trailer SerializeBitmap appends when withTrailer is
    /// true, and BytesPerPixel matches the 4-byte pixel step used by the alpha loops below.
    /// </summary>
    public const int MinIndex = 0;
    public const int TrailerLength = 12;
    public const int BytesPerPixel = 4;
    public const int ChannelCount = 4;
    public const int ShiftAmount = 2;

    /// <summary>
    /// Returns 255 when ranges is null or any of the three values falls outside its inclusive
    /// [min,max] pair, and 0 otherwise. The pairs sit in ranges as [min1,max1,min2,max2,min3,max3],
    /// so a non-null array needs at least six entries.
    /// </summary>
    internal static byte OutOfRangeFlag(byte first,
        byte second,
        byte third,
        byte[] ranges)
    {
        if (ranges == null
            || first < ranges[0] || first > ranges[1]
            || second < ranges[2] || second > ranges[3]
            || third < ranges[4] || third > ranges[5])
        {
            return 255;
        }
        return 0;
    }

    /// <summary>
    /// Values at or below 0.0031308, including negatives, take the linear branch, so Math.Pow never
    /// sees a negative base. The result is clamped to 0–1, scaled by 255 and rounded by adding 0.5
    /// before truncation, e.g. 0.5 * 255 + 0.5 = 128.
    /// </summary>
    static int TransformXYZ2RGB(double X)
    {
        if (X <= 0.0031308)
        {
            return (int)(TransformXYZ2RGB_Inner(X * 12.92) * 255 + 0.5);
        }
        return (int)(TransformXYZ2RGB_Inner(1.055 * Math.Pow(X, 0.4166666666666667) - 0.055) * 255 + 0.5);
    }

    /// <summary>
    /// Clamps to the closed range 0–1 so out-of-gamut XYZ input saturates at 0 or 255 instead of
    /// wrapping.
    /// </summary>
    static double TransformXYZ2RGB_Inner(double x)
    {
        if (x < 0)
        {
            return 0;
        }
        if (x > 1)
        {
            return 1;
        }
        return x;
    }

    public static double DegreesToRadians(double degrees)
    {
        return degrees * (Math.PI / 180.0);
    }

    public static double RadiansToDegrees(double radians)
    {
        return radians * (180.0 / Math.PI);
    }

    /// <summary>
    /// Array.CreateInstance(elementType, 1).GetType() yields the one-dimensional array type, e.g.
    /// int[], so the outer array is int[rows][] and each row is filled with its own int[columns].
    /// With rows = 0 the result is an empty outer array.
    /// </summary>
    internal static Array CreateJaggedArray(Type elementType, int rows, int columns)
    {
        Array result = Array.CreateInstance(Array.CreateInstance(elementType, 1).GetType(), rows);
        for (int row = 0; row < rows; row++)
        {
            result.SetValue(
                Array.CreateInstance(elementType, columns), row);
        }
        return result;
    }

    /// <summary>
    /// Each char is narrowed to its low 8 bits, so only characters below 256 survive unchanged; for
    /// example U+0141 becomes 0x41. Null input returns null.
    /// </summary>
    public static byte[] StringToBytes(string text)
    {
        if (text == null)
        {
            return null;
        }
        int length = text.Length;
        byte[] bytes = new byte[length];
        for (int index = 0; index < length; index++)
        {
            bytes[index] = (byte)text[index];
        }
        return bytes;
    }

    public static Color ColorFromArgb(int argb)
    {
        // BitConverter.GetBytes uses machine byte order. On little-endian hardware bytes[3] is the
        // most significant byte, so 0x80FF0000 yields A=0x80, R=0xFF, G=0, B=0.
        byte[] bytes = BitConverter.GetBytes(argb);
        return Color.FromArgb(bytes[3], bytes[2], bytes[1], bytes[0]);
    }

    public static int ColorToArgb(Color color)
    {
        // The byte is promoted to int before shifting, so an alpha of 128 or more sets the sign
        // bit and the result is negative. This still round-trips through ColorFromArgb.
        var argb = color.A << 24;
        argb += color.R << 16;
        argb += color.G << 8;
        argb += color.B;
        return argb;
    }

    /// <summary>
    /// Builds an 8-bit mask holding the alpha of each pixel. The source is read as 4 bytes per
    /// pixel with alpha in the fourth byte. Pixels whose alpha is zero are not written, so their
    /// mask byte keeps whatever the new mask buffer holds.
    /// </summary>
    internal static BitmapSource ExtractAlphaMask(BitmapSource source)
    {
        int width = source.PixelWidth;
        int height = source.PixelHeight;
        WriteableBitmap sourceBitmap = new WriteableBitmap(source);
        WriteableBitmap mask = new WriteableBitmap(width, height, 96, 96, PixelFormats.Indexed8, null);
        sourceBitmap.Lock();
        mask.Lock();
        IntPtr maskBuffer = mask.BackBuffer;
        IntPtr sourceBuffer = sourceBitmap.BackBuffer;
        int maskIndex = 0;
        int maskStride = mask.BackBufferStride;
        int sourceStride = sourceBitmap.BackBufferStride;
        // Gap between the mask's padded row length and its pixel width. Adding it after each row
        // keeps maskIndex aligned with the start of the next mask row.
        int padding = maskStride - mask.PixelWidth;
        for (int row = 0, rowOffset = 0; row < height; row++)
        {
            for (int column = 0; column < width * 4; column += 4)
            {
                // rowOffset advances by the source stride while column steps 4 bytes per pixel, so
                // +3 addresses the alpha byte of the current pixel.
                byte alpha = Marshal.ReadByte(sourceBuffer, rowOffset + column + 3);
                if (alpha != 0)
                {
                    Marshal.WriteByte(maskBuffer, maskIndex, alpha);
                }
                maskIndex++;
            }
            if (maskStride != width)
            {
                maskIndex += padding;
            }
            rowOffset += sourceStride;
        }
        mask.Unlock();
        sourceBitmap.Unlock();
        return mask;
    }

    /// <summary>
    /// Multiplies the fourth byte of every 4-byte pixel by factor in a WriteableBitmap built from
    /// source and returns that bitmap. The cast truncates, so 200 * 0.5 gives 100 and 3 * 0.5 gives
    /// 1. Factors between 0 and 1 keep the product within a byte.
    /// </summary>
    public static BitmapSource ScaleAlpha(BitmapSource source, float factor)
    {
        int width = source.PixelWidth;
        int height = source.PixelHeight;
        WriteableBitmap bitmap = new WriteableBitmap(source);

        bitmap.Lock();
        IntPtr buff = bitmap.BackBuffer;
        int objectOffset = bitmap.BackBufferStride;

        for (int y = 0, objectIndex = 0; y < height; y++)
        {
            for (int x = 0; x < width * 4; x += 4)
            {
                byte alpha = Marshal.ReadByte(buff, objectIndex + x + 3);
                alpha = (byte)(alpha * factor);
                Marshal.WriteByte(buff, objectIndex + x + 3, alpha);
            }

            objectIndex += objectOffset;
        }

        bitmap.Unlock();

        return bitmap;
    }

    internal static BitmapSource ConvertToIndexed1(BitmapSource source)
    {
        // Width and Height are in device-independent units; they equal the pixel counts only for
        // 96-dpi sources.
        int width = (int)source.Width;
        int height = (int)source.Height;
        WriteableBitmap target = new WriteableBitmap(width, height, 96, 96, PixelFormats.Indexed1, null);
        // The serialized buffer, trailer included, is the destination array of CopyPixels from
        // target, with its full length passed as the buffer size.
        byte[] pixels = SerializeBitmap(source, true);
        target.Lock();
        target.CopyPixels(new Int32Rect(0, 0, width, height), pixels, pixels.Length, target.BackBufferStride);
        target.Unlock();
        return target;
    }

    #region Byte[]与BitmapSource之间的转换  
    /// <summary>
    /// Copies the pixels with a tightly packed stride of width times the whole bytes per pixel,
    /// rounded up. For a 640-pixel Bgra32 row that is 2560 bytes. With withTrailer, width, height
    /// and stride follow as three big-endian 32-bit values, which DeserializeBitmap reads back.
    /// </summary>
    public static byte[] SerializeBitmap(BitmapSource source, bool withTrailer)
    {
        if (withTrailer)
        {
            int height = source.PixelHeight;
            int width = source.PixelWidth;
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);

            byte[] data = new byte[height * stride + 12];
            source.CopyPixels(data, stride, 0);

            data[data.Length - 12] = (byte)(width >> 24);
            // Shifting left then right by 24 isolates one byte. For width 640 (0x00000280) the
            // four bytes written are 00, 00, 02, 80. An arithmetic shift that fills with sign bits
            // is harmless because the byte cast keeps only the low 8 bits.
            data[data.Length - 11] = (byte)((width << 8) >> 24);
            data[data.Length - 10] = (byte)((width << 16) >> 24);
            data[data.Length - 9] = (byte)((width << 24) >> 24);
            data[data.Length - 8] = (byte)(height >> 24);
            data[data.Length - 7] = (byte)((height << 8) >> 24);
            data[data.Length - 6] = (byte)((height << 16) >> 24);
            data[data.Length - 5] = (byte)((height << 24) >> 24);
            data[data.Length - 4] = (byte)(stride >> 24);
            data[data.Length - 3] = (byte)((stride << 8) >> 24);
            data[data.Length - 2] = (byte)((stride << 16) >> 24);
            data[data.Length - 1] = (byte)((stride << 24) >> 24);

            return data;
        }
        else
        {
            int height = source.PixelHeight;
            int width = source.PixelWidth;
            int stride = width * ((source.Format.BitsPerPixel + 7) / 8);

            byte[] data = new byte[height * stride + 3];
            source.CopyPixels(data, stride, 0);

            data[data.Length - 3] = (byte)(width);
            data[data.Length - 2] = (byte)(width);
            data[data.Length - 1] = (byte)(width);

            return data;
        }
    }

    /// <summary>
    /// Rebuilds a bitmap from the layout SerializeBitmap writes. The format is always Bgra32, so
    /// the pixel bytes must have come from a 32-bit BGRA source for the stored stride to match.
    /// </summary>
    public static BitmapSource DeserializeBitmap(byte[] data, bool withTrailer)
    {
        if (withTrailer)
        {
            PixelFormat format = PixelFormats.Bgra32;
            // Reassembles the big-endian trailer; for the bytes 00 00 02 80 this gives 640.
            int width = data[data.Length - 12] << 24 | data[data.Length - 11] << 16 | data[data.Length - 10] << 8 | data[data.Length - 9];
            int height = data[data.Length - 8] << 24 | data[data.Length - 7] << 16 | data[data.Length - 6] << 8 | data[data.Length - 5];
            int stride = data[data.Length - 4] << 24 | data[data.Length - 3] << 16 | data[data.Length - 2] << 8 | data[data.Length - 1];
            List<byte> bytes = new List<byte>();
            bytes.AddRange(data);
            // The trailer is removed before BitmapSource.Create so the pixel array holds exactly
            // height times stride bytes.
            bytes.RemoveRange(data.Length - 12, 12);
            data = bytes.ToArray();
            BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, format, null, data, stride);
            return bitmap;
        }
        else
        {
            PixelFormat format = PixelFormats.Bgra32;
            // Without the trailer flag, width, height and stride each come from a single byte, so
            // each must be below 256.
            int width = data[data.Length - 3];
            int height = data[data.Length - 2];
            int stride = data[data.Length - 1];
            List<byte> bytes = new List<byte>();
            bytes.AddRange(data);
            bytes.RemoveRange(data.Length - 3, 3);
            data = bytes.ToArray();
            BitmapSource bitmap = BitmapSource.Create(width, height, 96, 96, format, null, data, stride);
            return bitmap;
        }
    }

    /// <summary>
    /// One int per pixel: on little-endian hardware an int 0xAARRGGBB lies in memory as B, G, R, A,
    /// which matches Bgra32. stride is in bytes and must be at least width * 4.
    /// </summary>
    public static BitmapSource CreateBitmapFromPixels(int[] pixels, int width, int height, int stride)
    {
        PixelFormat objPF = PixelFormats.Bgra32;
        BitmapSource bs = BitmapSource.Create(
            width, height,
            96, // 横向分辨率
            96, // 纵向分辨率
            objPF, // 像素格式
            null, // 颜色表（索引颜色）
            pixels, // 存储颜色值的数组, 每个颜色由32位ARGB值表示
            stride); // 每行扫描线的字节数（Stride值）
        return bs;
    }
    #endregion

    #region 转换位图
    /// <summary>
    /// Tries System.Drawing first; when the decoded image is a GDI+ Bitmap, it is converted through
    /// its HBITMAP into a WPF BitmapSource. Other images are decoded by a frozen BitmapImage
    /// reading the same stream. Any exception on either path returns null.
    /// </summary>
    public static BitmapSource LoadBitmapFromStream(Stream stream)
    {
        try
        {
            BitmapImage image = new BitmapImage();
            System.Drawing.Image drawingImage = System.Drawing.Image.FromStream(stream);
            if (drawingImage is System.Drawing.Bitmap)
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap((drawingImage as System.Drawing.Bitmap).GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            image.BeginInit();
            image.StreamSource = stream;
            image.EndInit();
            // Freezing makes the image read-only, which lets it be used from threads other than
            // the one that created it.
            image.Freeze();

            return image;
        }
        catch (Exception)
        {
            return null;
        }
    }
    #endregion

    #region 调试用到的方法
    /// <summary>
    /// 将指定的流转换为字节数组
    /// </summary>
    public static byte[] ReadStreamToBytes(Stream stream)
    {
        // Rewinds the stream before reading, so it must be seekable. An empty stream makes the
        // first Read return 0 and yields an empty array.
        byte[] b = null;
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] temp = new byte[stream.Length];
            int count;
            stream.Position = 0;
            while ((count = stream.Read(temp, 0, temp.Length)) > 0)
            {
                ms.Write(temp, 0, count);
            }
            b = ms.ToArray();
        }
        return b;
    }

    /// <summary>
    /// 处理完成的文件写入本地文件夹
    /// </summary>
    public static void SaveStreamToTimestampedFile(Stream stream)
    {
        try
        {
            if (stream == null) return;

            // Reads with a single Read call from the current position, without rewinding first.
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, (int)(stream.Length));
            // Separators are stripped from the short date, and the result names a subfolder beside
            // the running executable that is created on demand.
            string dateText = DateTime.Now.ToShortDateString().Replace(".", "").Replace("/", "").Replace(":", "");
            string applicationFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string folder = applicationFolder + "\\" + dateText + "\\";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string timeText = DateTime.Now.ToLongTimeString().Replace(".", "");
            FileStream file = new FileStream(folder + "\\" + timeText + ".", FileMode.Create);
            file.Write(buffer, 0, buffer.Length);
            file.Close();
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Uses the same date-folder scheme as SaveStreamToTimestampedFile, prefixes the file name with
    /// the date as well and writes the bitmap as a single-frame PNG. Errors are swallowed.
    /// </summary>
    public static void SaveBitmapToTimestampedPng(BitmapSource bitmap)
    {
        try
        {
            if (bitmap == null) return;

            string dateText = DateTime.Now.ToShortDateString().Replace(".", "").Replace("/", "").Replace(":", "");
            string applicationFolder = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string folder = applicationFolder + "\\" + dateText + "\\";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            string timeText = DateTime.Now.ToLongTimeString().Replace(".", "");
            FileStream file = new FileStream(folder + "\\" + dateText + timeText + ".", FileMode.Create);
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(file);
            file.Close();
        }
        catch (Exception)
        {
        }
    }
    #endregion

    /// <summary>
    /// Product of two 3x2 affine matrices in WPF's row-vector order, so the result applies first
    /// and then second. For example, translating by (10,0) and then scaling by 2 gives OffsetX = 10
    /// * 2 = 20.
    /// </summary>
    public static Matrix MultiplyMatrices(Matrix first, Matrix second)
    {
        return new Matrix(
          (first.M11 * second.M11) + (first.M12 * second.M21),
          (first.M11 * second.M12) + (first.M12 * second.M22),
          (first.M21 * second.M11) + (first.M22 * second.M21),
          (first.M21 * second.M12) + (first.M22 * second.M22),
          (first.OffsetX * second.M11) + (first.OffsetY * second.M21) +
          second.OffsetX,
          (first.OffsetX * second.M12) + (first.OffsetY * second.M22) +
          second.OffsetY);
    }

    /// <summary>
    /// The linear 2x2 part matches MultiplyMatrices. OffsetX is second's offset mapped through
    /// first's linear part plus first.OffsetX, and OffsetY is copied from first unchanged.
    /// </summary>
    public static Matrix MultiplyMatrixAffine(Matrix first, Matrix second)
    {
        return new Matrix(
          (first.M11 * second.M11) + (first.M12 * second.M21),
          (first.M11 * second.M12) + (first.M12 * second.M22),
          (first.M21 * second.M11) + (first.M22 * second.M21),
          (first.M21 * second.M12) + (first.M22 * second.M22),
          second.OffsetX * first.M11 + second.OffsetY * first.M21 + first.OffsetX,
          first.OffsetY);
    }

    public static Matrix MultiplyMatrixGeneral(Matrix first, Matrix second)
    {
        // Negates first's off-diagonal entries; zero is kept as is, so no negative zero appears.
        // The product then follows MultiplyMatrices. For a pure rotation this swaps in the
        // rotation by the opposite angle.
        double m12 = first.M12 != 0 ? -first.M12 : first.M12;
        double m21 = first.M21 != 0 ? -first.M21 : first.M21;

        double b = second.M12;
        double c = second.M21;
        return new Matrix(
          (first.M11 * second.M11) + (m12 * c),
          (first.M11 * b) + (m12 * second.M22),
          (m21 * second.M11) + (first.M22 * c),
          (m21 * b) + (first.M22 * second.M22),
          (first.OffsetX * second.M11) + (first.OffsetY * c) +
          second.OffsetX,
          (first.OffsetX * b) + (first.OffsetY * second.M22) +
          second.OffsetY);
    }

    public static Matrix InvertMatrix(Matrix matrix)
    {
        // The determinant of the 2x2 linear part. A singular matrix gives a zero determinant, and
        // the double division yields infinities or NaN rather than an exception.
        double sroot = (matrix.M11 * matrix.M22) - (matrix.M12 * matrix.M21);
        double invroot = 1 / sroot;

        return new Matrix(
          matrix.M22 * invroot
          , -matrix.M12 * invroot,
          -matrix.M21 * invroot
          , matrix.M11 * invroot,
          (matrix.M21 * matrix.OffsetY - matrix.OffsetX * matrix.M22) * invroot,
          (matrix.OffsetX * matrix.M12 - matrix.M11 * matrix.OffsetY) * invroot);
    }

    /// <summary>
    /// Keeps the RGB of each source pixel and replaces its alpha with the alpha of the color
    /// alphaSource.eao returns at the same coordinate. The result is always a Bgra32 bitmap. Any
    /// exception, such as a pixel buffer smaller than stride times height, returns null.
    /// </summary>
    public static BitmapSource ApplyColorTransform(BitmapSource source, BitmapBuffer3 alphaSource)
    {
        try
        {
            int width = source.PixelWidth;
            int height = source.PixelHeight;
            int[] pixels = new int[width * height];

            PixelFormat format = source.Format;
            // Bytes per row rounded up to a multiple of 4. For a 24-bit, 5-pixel row the 15 bytes
            // become 16.
            int stride = format.BitsPerPixel / 8 * width;
            if (stride % 4 != 0)
            {
                stride = stride + 4 - stride % 4;
            }
            source.CopyPixels(pixels, stride, 0);
            uint alphaMask = 0xff000000;
            for (int index = 0; index < pixels.Length; index++)
            {
                int pixel = pixels[index];
                // Recovers the coordinate from the flat index; with width 5, index 7 gives x = 2,
                // y = 1.
                int x = index % width;
                int y = index / width;
                System.Drawing.Color color = alphaSource.eao(x, y);
                int argb = color.ToArgb();
                // The top byte comes from the looked-up color and the low 24 bits from the source
                // pixel; alpha 0x80 over 0x00336699 gives 0x80336699.
                long combined = (UInt32)argb & 0xff000000 | (UInt32)(pixel & ~alphaMask);
                pixels[index] = (int)combined;
            }
            BitmapSource result = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null, pixels, stride);

            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    #region 压缩解压缩Stream
    /// <summary>
    /// Reads everything the DeflateStream yields into a new MemoryStream in 4 KB chunks. leaveOpen
    /// is true, so closing the DeflateStream leaves the caller's stream open. The returned stream's
    /// Position is at its end after the writes, so callers must rewind before reading.
    /// </summary>
    internal static MemoryStream ProcessDeflate(Stream stream, CompressionMode mode)
    {
        int count = 0;
        DeflateStream deflate = new DeflateStream(stream, mode, true);
        byte[] buffer = new byte[4096];
        MemoryStream output = new MemoryStream();

        for (; (count = deflate.Read(buffer, 0, 4096)) > 0;)
        {
            output.Write(buffer, 0, count);
        }

        deflate.Close();
        output.Flush();
        // Capacity is trimmed to the data length only when something was written.
        if (output.Length > 0)
        {
            output.Capacity = (int)(output.Length);
        }
        return output;
    }
    #endregion

    #region 压缩解压缩Byte数组

    /// <summary>
    /// Inflates a whole byte array through a DeflateStream in 32 KB chunks and trims the buffer to
    /// fit. As with ProcessDeflate, the returned stream is positioned at its end.
    /// </summary>
    internal static MemoryStream Decompress(byte[] data)
    {
        int count = 0;
        MemoryStream input = new MemoryStream(data);
        MemoryStream output = new MemoryStream();
        DeflateStream deflate = new DeflateStream(input, CompressionMode.Decompress, true);
        byte[] buffer = new byte[32768];

        for (; (count = deflate.Read(buffer, 0, buffer.Length)) > 0;)
        {
            output.Write(buffer, 0, count);
        }

        deflate.Close();
        output.Flush();
        output.Capacity = (int)(output.Length);
        return output;
    }
    #endregion

    #region 其他方法

    /// <summary>
    /// A dictionary or a reference that yki() resolves to a dictionary is searched with fgz and
    /// fgo. Otherwise only a direct array is tried, and only its first element, through fgy() keyed
    /// by a PdfName. Returns null when none of these find the key.
    /// </summary>
    internal static IToggle ResolveNamedEntry(IToggle entry, string key)
    {
        PdfDictionary dictionary = entry as PdfDictionary;
        if (dictionary == null)
        {
            PdfReference reference = entry as PdfReference;
            if (reference != null)
            {
                dictionary = reference.yki() as PdfDictionary;
            }
        }
        if (dictionary != null && dictionary.fgz(key))
        {
            return dictionary.fgo(key);
        }
        PdfArray array = entry as PdfArray;
        if (array != null)
        {
            PdfDictionary first = array.aavr(0) as PdfDictionary;
            if (first != null && first.fgy().ContainsKey(new PdfName(key)))
            {
                return first.fgy()[new PdfName(key)];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the text of a PdfName via skz() or of a PdfString via Text(). A missing key, a value
    /// of any other type, or an entry that is neither a dictionary nor a reference to one returns
    /// null.
    /// </summary>
    internal static string GetEntryText(IToggle entry, string key)
    {
        PdfDictionary dictionary = entry as PdfDictionary;
        if (dictionary == null)
        {
            PdfReference reference = entry as PdfReference;
            if (reference != null)
            {
                dictionary = reference.yki() as PdfDictionary;
            }
        }
        if (dictionary == null || !dictionary.fgz(key))
        {
            return null;
        }
        IToggle value = dictionary.fgo(key);
        if (value is PdfName)
        {
            return (value as PdfName).skz();
        }
        if (value is PdfString)
        {
            return (value as PdfString).Text();
        }
        return null;
    }

    /// <summary>
    /// True for the ASCII characters % ( ) / &lt; &gt; [ ] { }.
    /// </summary>
    public static bool IsAsciiPunctuation(int value)
    {
        switch (value)
        {
            case 37:
            case 40:
            case 41:
            case 47:
            case 60:
            case 62:
            case 91:
            case 93:
            case 123:
            case 125:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Any value that is neither whitespace nor one of those delimiters counts, including values
    /// above 127.
    /// </summary>
    public static bool IsWordCharacter(int value)
    {
        if (IsWhitespaceChar(value))
        {
            return false;
        }
        return !IsAsciiPunctuation(value);
    }
    #endregion

    /// <summary>
    /// True for NUL, tab, line feed, form feed, carriage return and space.
    /// </summary>
    public static bool IsWhitespaceChar(int value)
    {
        switch (value)
        {
            case 0:
            case 9:
            case 10:
            case 12:
            case 13:
            case 32:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Compacts non-whitespace bytes to the front of the input array in place, so the caller's
    /// array is overwritten even when a copy is returned. If nothing was removed, the same array
    /// comes back. For example, {a, space, b} becomes {a, b, b} in place, and the returned copy is
    /// {a, b}.
    /// </summary>
    internal static byte[] StripWhitespaceBytes(byte[] data)
    {
        int length = data.Length;
        int count = 0;
        for (int index = 0; index < length; index++)
        {
            byte current = data[index];
            if (IsWhitespaceChar(current))
            {
                continue;
            }
            if (index != count)
            {
                data[count] = current;
            }
            count++;
        }
        if (count < length)
        {
            byte[] source = data;
            data = new byte[count];
            for (int index = 0; index < count; index++)
            {
                data[index] = source[index];
            }
        }
        return data;
    }

    public static void ResetCounter(ref int counter)
    {
        counter = 0;
    }

    /// <summary>
    /// Returns 255 as an end marker without advancing position, so the marker cannot be told apart
    /// from a real 0xFF byte. A position beyond the length throws.
    /// </summary>
    public static byte ReadNextByte(byte[] data, ref int position)
    {
        if (data.Length == 0 || position == data.Length)
        {
            return 255;
        }
        return data[position++];
    }

    /// <summary>
    /// Compares only for inequality, so a position past the end also reports true.
    /// </summary>
    public static bool HasMoreBytes(byte[] data,
     int position)
    {
        if (data.Length == 0)
        {
            return false;
        }
        return position != data.Length;
    }

    #region 其他绘图算法

    /// <summary>
    /// Inputs are expected in 0–1. Each of the 16 weights multiplies either each channel or its
    /// complement, so the weights sum to 1 and blend fixed corner colors. All-zero input gives
    /// weight 1 on the first term and white (1,1,1).
    /// </summary>
    internal static void CmykToRgb(double cyan,
     double magenta,
     double yellow,
     double black,
     out double red,
     out double green,
     out double blue)
    {
        // Pure black returns exactly 0,0,0; the general blend would otherwise give the c*m*y*black
        // corner of 0.1373, 0.1216, 0.1255.
        if (cyan == 0 && magenta == 0 && yellow == 0 && black == 1)
        {
            blue = 0;
            green = 0;
            red = 0;
            return;
        }

        double c = 1 - cyan;
        double m = 1 - magenta;
        double y = 1 - yellow;
        double k = 1 - black;
        double weight;

        weight = c * m * y * k;
        red = green = blue = weight;

        weight = c * m * y * black;
        red += 0.1373 * weight;
        green += 0.1216 * weight;
        blue += 0.1255 * weight;

        weight = c * m * yellow * k;
        red += weight;
        green += 0.949 * weight;

        weight = c * m * yellow * black;
        red += 0.1098 * weight;
        green += 0.102 * weight;

        weight = c * magenta * y * k;
        red += 0.9255 * weight;
        blue += 0.549 * weight;

        weight = c * magenta * y * black;
        red += 0.1412 * weight;

        weight = c * magenta * yellow * k;
        red += 0.9294 * weight;
        green += 0.1098 * weight;
        blue += 0.1412 * weight;

        weight = c * magenta * yellow * black;
        red += 0.1333 * weight;

        weight = cyan * m * y * k;
        green += 0.6784 * weight;
        blue += 0.9373 * weight;

        weight = cyan * m * y * black;
        green += 0.0588 * weight;
        blue += 0.1412 * weight;

        weight = cyan * m * yellow * k;
        green += 0.651 * weight;
        blue += 0.3137 * weight;

        weight = cyan * m * yellow * black;
        green += 0.0745 * weight;

        weight = cyan * magenta * y * k;
        red += 0.1804 * weight;
        green += 0.1922 * weight;
        blue += 0.5725 * weight;

        weight = cyan * magenta * y * black;
        blue += 0.0078 * weight;

        weight = cyan * magenta * yellow * k;
        red += 0.2118 * weight;
        green += 0.2119 * weight;
        blue += 0.2235 * weight;
    }

    #endregion
}
