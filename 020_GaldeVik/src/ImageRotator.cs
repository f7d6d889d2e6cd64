/*
 * Rotates a GDI+ bitmap by a quarter turn into a new bitmap, and accepts only the angles 0, 90,
 * 180 and 270. For 90 and 270 the new bitmap has its width and height swapped. Rotate wraps the
 * work and hands back the input image whenever anything throws. 1bpp and 4bpp indexed images take
 * a packed path that moves single bits or nibbles between raw scanline buffers. Every other format
 * is unpacked by PixelCodec into a Pixel grid indexed [x, y] and then repacked in rotated order.
 * Each path copies source bytes out through LockBits and Marshal.Copy, unlocks, builds the
 * destination bytes, and copies them into the locked destination; when a step yields no usable
 * data, the source bitmap is returned instead.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using GaldeVik.WebUI;

/// <summary>
/// 图片旋转类
/// </summary>
internal class ImageRotator
{
    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="rotateAngle">旋转度数</param>
    /// <param name="image">图片</param>
    /// <returns>返回图片</returns>
    public static Image Rotate(int rotateAngle, Bitmap image)
    {
        // The result is either the rotated bitmap or the very same image object that was passed
        // in, so callers cannot tell from the type alone whether rotation happened.
        Image result;
        try
        {
            result = CreateRotated(rotateAngle, image);
        }
        catch
        {
            // Any exception, including the ArgumentException for an unsupported angle, falls back
            // to the unrotated input rather than reaching the caller.
            result = image;
        }
        return result;
    }

    private static Image CreateRotated(int rotateAngle, Bitmap image)
    {
        // Only exact quarter-turn values pass; 45 or -90 throw here and so end up as the unchanged
        // image in Rotate.
        if (rotateAngle != 0 && rotateAngle != 90 && rotateAngle != 180 && rotateAngle != 270)
        {
            throw new ArgumentException(BarCodeHtmlHelper.b("\u1fdc", 5), BarCodeHtmlHelper.b("\u1fc8", 5));
        }
        // A quarter or three-quarter turn swaps the sides: a 100x40 source gives a 40x100
        // destination, while 180 keeps 100x40.
        bool swapSides = rotateAngle == 90 || rotateAngle == 270;
        int width = swapSides ? image.Height : image.Width;
        int height = swapSides ? image.Width : image.Height;
        // The destination keeps the source pixel format, so the byte layout PixelCodec writes
        // matches what it read, and the packed routines can assume the same bit depth on both
        // sides.
        Bitmap rotated = new Bitmap(width, height, image.PixelFormat);
        return RotatePixels(rotateAngle, image, rotated);
    }

    private static Bitmap RotatePixels(int rotateAngle, Bitmap source, Bitmap destination)
    {
        // Sub-byte indexed formats are handled before the general path because PixelCodec
        // addresses whole bytes per pixel and cannot move individual bits or nibbles.
        if (source.PixelFormat == PixelFormat.Format1bppIndexed)
        {
            return RotateMonochrome(rotateAngle, source, destination);
        }
        if (source.PixelFormat == PixelFormat.Format4bppIndexed)
        {
            return Rotate16Color(rotateAngle, source, destination);
        }

        PixelFormat sourceFormat = source.PixelFormat;
        PixelFormat destinationFormat = destination.PixelFormat;
        Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
        BitmapData sourceData = source.LockBits(rect, ImageLockMode.ReadOnly, sourceFormat);
        IntPtr sourcePtr = sourceData.Scan0;
        // The stride is padded to a 4-byte boundary and can be negative, so its absolute value
        // times the row count sizes the buffer that holds every padded scanline.
        int byteCount = Math.Abs(sourceData.Stride) * source.Height;
        byte[] data = new byte[byteCount];
        Marshal.Copy(sourcePtr, data, 0, data.Length);
        source.UnlockBits(sourceData);
        // The source is unlocked before decoding; only the copied byte array and the stride value
        // saved in sourceData are used from here on.
        Pixel[,] pixels = PixelCodec.Read(data, source.Width, source.Height, sourceData.Stride, sourceFormat);
        // Read returns null for pixel formats it does not list, and the image is then returned
        // unrotated.
        if (pixels == null || pixels.Length == 0)
        {
            return source;
        }

        rect = new Rectangle(0, 0, destination.Width, destination.Height);
        BitmapData destinationData = destination.LockBits(rect, ImageLockMode.WriteOnly, destinationFormat);
        IntPtr destinationPtr = destinationData.Scan0;
        byteCount = Math.Abs(destinationData.Stride) * destination.Height;
        // Write is given the destination's dimensions and stride, while the Pixel grid still has
        // the source's dimensions; Arrange maps between the two.
        data = PixelCodec.Write(pixels, byteCount, rotateAngle, destination.Width, destination.Height, destinationData.Stride, destinationFormat);
        // A null buffer means an unlisted format or a zero-sized buffer; the destination must
        // still be unlocked before giving up.
        if (data == null)
        {
            destination.UnlockBits(destinationData);
            return source;
        }
        Marshal.Copy(data, 0, destinationPtr, data.Length);
        destination.UnlockBits(destinationData);
        return destination;
    }

    private static Bitmap RotateMonochrome(int rotateAngle, Bitmap source, Bitmap destination)
    {
        // The three monochrome delegates do the bit moves; the last two arguments are passed to
        // BarCodeHtmlHelper.b to build the message thrown for an angle with no delegate.
        return RotatePacked(rotateAngle, source, destination, MonochromeRotate90, MonochromeRotate180, MonochromeRotate270, "Ɉ", 8);
    }

    private static Bitmap Rotate16Color(int rotateAngle, Bitmap source, Bitmap destination)
    {
        // Same packed flow as the monochrome case, but with nibble-moving delegates and its own
        // message arguments.
        return RotatePacked(rotateAngle, source, destination, FourBitRotate90, FourBitRotate180, FourBitRotate270, "", 3);
    }

    private static Bitmap RotatePacked(int rotateAngle, Bitmap source, Bitmap destination,
        Func<byte[], int, int, byte[]> rotate90, Func<byte[], int, int, byte[]> rotate180,
        Func<byte[], int, int, byte[]> rotate270, string errorText, int errorKey)
    {
        Rectangle rect = new Rectangle(0, 0, source.Width, source.Height);
        BitmapData sourceData = source.LockBits(rect, ImageLockMode.ReadOnly, source.PixelFormat);
        IntPtr sourcePtr = sourceData.Scan0;
        // Source bytes are taken out in full, including row padding, because the rotate delegates
        // index them with their own 4-byte-aligned stride.
        int byteCount = Math.Abs(sourceData.Stride) * source.Height;
        byte[] data = new byte[byteCount];
        Marshal.Copy(sourcePtr, data, 0, data.Length);
        source.UnlockBits(sourceData);

        rect = new Rectangle(0, 0, destination.Width, destination.Height);
        BitmapData destinationData = destination.LockBits(rect, ImageLockMode.WriteOnly, destination.PixelFormat);
        IntPtr destinationPtr = destinationData.Scan0;
        // byteCount here is the size GDI+ expects for the locked destination and serves as the
        // check on the delegate output.
        byteCount = Math.Abs(destinationData.Stride) * destination.Height;

        byte[] rotated;
        if (rotateAngle == 90)
        {
            // The delegates receive the source width and height and work out both strides
            // themselves.
            rotated = rotate90(data, source.Width, source.Height);
        }
        else if (rotateAngle == 180)
        {
            rotated = rotate180(data, source.Width, source.Height);
        }
        else if (rotateAngle == 270)
        {
            rotated = rotate270(data, source.Width, source.Height);
        }
        else
        {
            // An angle of 0 reaches this throw, and Rotate then returns the original image.
            throw new Exception(BarCodeHtmlHelper.b(errorText, errorKey));
        }

        // The delegate's buffer length is destinationStride times rows; if that differs from the
        // locked buffer, copying could overrun or underfill it, so the source is returned instead.
        if (rotated.Length != byteCount)
        {
            destination.UnlockBits(destinationData);
            return source;
        }
        Marshal.Copy(rotated, 0, destinationPtr, rotated.Length);
        destination.UnlockBits(destinationData);
        return destination;
    }

    /// <summary>
    /// Rounds a byte count up to the next multiple of four, matching GDI+ scanline alignment: 5
    /// becomes 8, 12 stays 12.
    /// </summary>
    private static int AlignToFour(int bytes)
    {
        return bytes % 4 == 0 ? bytes : bytes + 4 - bytes % 4;
    }

    /// <summary>
    /// 顺时针90°
    /// </summary>
    private static byte[] MonochromeRotate90(byte[] source, int width, int height)
    {
        // Each row needs one byte per 8 pixels, rounded up, then padded; a 10-pixel-wide row needs
        // 2 bytes and pads to 4.
        int sourceStride = AlignToFour((width + 7) / 8);
        int destinationStride = AlignToFour((height + 7) / 8);
        // The destination has one row per source column, and the array starts zeroed so bits can
        // be ORed in and padding stays zero.
        byte[] destination = new byte[destinationStride * width];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Destination row x, column y takes the source pixel at column x, row height-1-y,
                // so the source's bottom row becomes the destination's left column.
                byte bit = source[x / 8 + (height - y - 1) * sourceStride];
                // The leftmost pixel sits in the most significant bit: for x = 10 the byte is 1
                // and the shift is 7 - 2 = 5, leaving that pixel in bit 0.
                bit >>= 7 - x % 8;
                bit &= 1;
                // The isolated bit is moved to the position of destination column y in the same
                // MSB-first order.
                bit <<= 7 - y % 8;
                destination[y / 8 + x * destinationStride] |= bit;
            }
        }
        return destination;
    }

    /// <summary>
    /// 旋转180°
    /// </summary>
    private static byte[] MonochromeRotate180(byte[] source, int width, int height)
    {
        // Width and height are unchanged for 180, so one stride serves both buffers.
        int stride = AlignToFour((width + 7) / 8);
        byte[] destination = new byte[stride * height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                byte bit = source[x / 8 + y * stride];
                bit >>= 7 - x % 8;
                bit &= 1;
                // The bit position comes from the mirrored column: with width 10, source x = 0
                // lands in destination column 9, byte 1, bit 7 - 1 = 6.
                bit <<= 7 - (width - 1 - x) % 8;
                // Both coordinates are mirrored, so the top-left pixel becomes the bottom-right
                // one.
                destination[(width - x - 1) / 8 + (height - y - 1) * stride] |= bit;
            }
        }
        return destination;
    }

    /// <summary>
    /// 顺时针270°
    /// </summary>
    private static byte[] MonochromeRotate270(byte[] source, int width, int height)
    {
        int sourceStride = AlignToFour((width + 7) / 8);
        int destinationStride = AlignToFour((height + 7) / 8);
        byte[] destination = new byte[destinationStride * width];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // Unlike the 90 case the source row is read directly and the destination row is
                // mirrored instead, turning the source's rightmost column into the destination's
                // top row.
                byte bit = source[x / 8 + y * sourceStride];
                bit >>= 7 - x % 8;
                bit &= 1;
                bit <<= 7 - y % 8;
                // Source column x becomes destination row width-1-x, and source row y becomes
                // destination column y.
                destination[y / 8 + (width - x - 1) * destinationStride] |= bit;
            }
        }
        return destination;
    }

    /// <summary>
    /// 顺时针90°
    /// </summary>
    private static byte[] FourBitRotate90(byte[] source, int width, int height)
    {
        // Two pixels per byte, rounded up: a 5-pixel row needs 3 bytes and pads to 4.
        int sourceStride = AlignToFour((width + 1) / 2);
        int destinationStride = AlignToFour((height + 1) / 2);
        byte[] destination = new byte[destinationStride * width];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                byte nibble = source[x / 2 + (height - y - 1) * sourceStride];
                // Even columns hold the high nibble and odd columns the low one, so x = 4 shifts
                // by 4 and x = 5 shifts by 0.
                nibble >>= (1 - x % 2) << 2;
                nibble &= 15;
                // The nibble is placed high or low by the parity of destination column y, using
                // the same layout as the source.
                nibble <<= (1 - y % 2) << 2;
                destination[y / 2 + x * destinationStride] |= nibble;
            }
        }
        return destination;
    }

    /// <summary>
    /// 旋转180°
    /// </summary>
    private static byte[] FourBitRotate180(byte[] source, int width, int height)
    {
        int stride = AlignToFour((width + 1) / 2);
        byte[] destination = new byte[stride * height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                byte nibble = source[x / 2 + y * stride];
                nibble >>= (1 - x % 2) << 2;
                nibble &= 15;
                // The target nibble follows the parity of the mirrored column; with an odd width,
                // such as 5, a pixel at even x lands at even 4-x and keeps its half of the byte.
                nibble <<= (1 - (width - 1 - x) % 2) << 2;
                destination[(width - x - 1) / 2 + (height - y - 1) * stride] |= nibble;
            }
        }
        return destination;
    }

    /// <summary>
    /// 顺时针270°
    /// </summary>
    private static byte[] FourBitRotate270(byte[] source, int width, int height)
    {
        int sourceStride = AlignToFour((width + 1) / 2);
        int destinationStride = AlignToFour((height + 1) / 2);
        byte[] destination = new byte[destinationStride * width];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // The same mapping as MonochromeRotate270, applied to 4-bit nibbles instead of
                // single bits.
                byte nibble = source[x / 2 + y * sourceStride];
                nibble >>= (1 - x % 2) << 2;
                nibble &= 15;
                nibble <<= (1 - y % 2) << 2;
                destination[y / 2 + (width - x - 1) * destinationStride] |= nibble;
            }
        }
        return destination;
    }

    /// <summary>
    /// Holds up to eight raw bytes of one pixel; which field means which channel depends on the
    /// Read and Write pair for the format.
    /// </summary>
    private class Pixel
    {
        public byte First;
        public byte Second;
        public byte Third;
        public byte Fourth;
        public byte Fifth;
        public byte Sixth;
        public byte Seventh;
        public byte Eighth;

        /// <summary>
        /// The one- and two-byte constructors chain to the eight-byte one, the three-byte one
        /// chains through the four-byte one, and unused slots end up zero.
        /// </summary>
        public Pixel(byte first) : this(first, 0, 0, 0, 0, 0, 0, 0)
        {
        }

        public Pixel(byte first, byte second) : this(first, second, 0, 0, 0, 0, 0, 0)
        {
        }

        public Pixel(byte first, byte second, byte third) : this(first, second, third, 0)
        {
        }

        public Pixel(byte first, byte second, byte third, byte fourth) : this(first, second, third, fourth, 0, 0)
        {
        }

        /// <summary>
        /// Seventh and Eighth are not set here and stay at their default of zero.
        /// </summary>
        public Pixel(byte first, byte second, byte third, byte fourth, byte fifth, byte sixth)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
            Fifth = fifth;
            Sixth = sixth;
        }

        public Pixel(byte first, byte second, byte third, byte fourth, byte fifth, byte sixth, byte seventh, byte eighth)
        {
            First = first;
            Second = second;
            Third = third;
            Fourth = fourth;
            Fifth = fifth;
            Sixth = sixth;
            Seventh = seventh;
            Eighth = eighth;
        }
    }

    private class PixelCodec
    {
        private delegate void PixelStore(byte[] target, int x, int y, Pixel pixel);

        /// <summary>
        /// Picks a byte-per-pixel decoder by format; every format sharing a case label uses the
        /// same byte size, and any format not listed returns null.
        /// </summary>
        public static Pixel[,] Read(byte[] data, int width, int height, int stride, PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format1bppIndexed:
                    return ReadMonochrome(data, width, height, stride);
                case PixelFormat.Format4bppIndexed:
                    return Read4bpp(data, width, height, stride);
                case PixelFormat.Format8bppIndexed:
                    return Read8bpp(data, width, height, stride);
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                    return Read16bpp(data, width, height, stride);
                case PixelFormat.Format24bppRgb:
                    return Read24bpp(data, width, height, stride);
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    return Read32bpp(data, width, height, stride);
                case PixelFormat.Format48bppRgb:
                    return Read48bpp(data, width, height, stride);
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return Read64bpp(data, width, height, stride);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Builds a grid whose first index is the column and second the row, filling it by calling
        /// readPixel once for every coordinate.
        /// </summary>
        private static Pixel[,] Collect(int width, int height, Func<int, int, Pixel> readPixel)
        {
            Pixel[,] pixels = new Pixel[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    pixels[x, y] = readPixel(x, y);
                }
            }
            return pixels;
        }

        private static Pixel[,] ReadMonochrome(byte[] data, int width, int height, int stride)
        {
            // Takes the whole byte containing pixel x, which holds eight neighbouring pixels,
            // rather than a single bit.
            return Collect(width, height, (x, y) => new Pixel(data[y * stride + (x >> 3)]));
        }

        private static Pixel[,] Read4bpp(byte[] data, int width, int height, int stride)
        {
            // Takes the whole byte containing the pixel pair, so both nibbles travel together.
            return Collect(width, height, (x, y) => new Pixel(data[y * stride + x / 2]));
        }

        private static Pixel[,] Read8bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) => new Pixel(data[y * stride + x]));
        }

        private static Pixel[,] Read16bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) =>
            {
                int index = y * stride + x * 2;
                // The two bytes are kept in memory order; 16-bit formats are treated as opaque
                // byte pairs with no channel decoding.
                return new Pixel(data[index], data[index + 1]);
            });
        }

        private static Pixel[,] Read24bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) =>
            {
                int index = y * stride + x * 3;
                // GDI+ stores 24bpp pixels as blue, green, red in memory, so First receives red
                // and Third receives blue.
                return new Pixel(data[index + 2], data[index + 1], data[index]);
            });
        }

        private static Pixel[,] Read32bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) =>
            {
                int index = y * stride + x * 4;
                // Same reversal as 24bpp with the fourth memory byte, alpha or unused, kept in
                // Fourth.
                return new Pixel(data[index + 2], data[index + 1], data[index], data[index + 3]);
            });
        }

        private static Pixel[,] Read48bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) =>
            {
                int index = y * stride + x * 6;
                // Reverses the bytes within each three-byte half; Write48bpp undoes exactly this
                // order, so the bytes round-trip unchanged.
                return new Pixel(data[index + 2], data[index + 1], data[index], data[index + 5], data[index + 4], data[index + 3]);
            });
        }

        private static Pixel[,] Read64bpp(byte[] data, int width, int height, int stride)
        {
            return Collect(width, height, (x, y) =>
            {
                int index = y * stride + x * 8;
                // Reverses the first three bytes of each four-byte half and keeps the fourth in
                // place, an order that Write64bpp mirrors.
                return new Pixel(data[index + 2], data[index + 1], data[index], data[index + 3],
                    data[index + 6], data[index + 5], data[index + 4], data[index + 7]);
            });
        }

        /// <summary>
        /// Dispatches on the destination format with the same grouping as Read, so a format decoded
        /// by one reader is encoded by its matching writer.
        /// </summary>
        public static byte[] Write(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride, PixelFormat format)
        {
            switch (format)
            {
                case PixelFormat.Format1bppIndexed:
                    return WriteMonochrome(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format4bppIndexed:
                    return Write4bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format8bppIndexed:
                    return Write8bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format16bppGrayScale:
                    return Write16bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format24bppRgb:
                    return Write24bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                    return Write32bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format48bppRgb:
                    return Write48bpp(pixels, byteCount, angle, width, height, stride);
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return Write64bpp(pixels, byteCount, angle, width, height, stride);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Walks every destination coordinate, fetches the source pixel it maps from, and lets
        /// store place that pixel's bytes at the destination offset.
        /// </summary>
        private static byte[] Arrange(Pixel[,] pixels, int byteCount, int angle, int width, int height, PixelStore store)
        {
            // The zero-filled buffer leaves row padding at zero, and for any angle other than 90,
            // 180 or 270 no loop runs and every byte stays zero.
            byte[] result = new byte[byteCount];
            if (angle == 180)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        // With width 4 and height 3, destination (0, 0) takes source (3, 2), the
                        // opposite corner.
                        store(result, x, y, pixels[width - 1 - x, height - 1 - y]);
                    }
                }
            }
            if (angle == 90)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        // Here width is the destination width, equal to the source height;
                        // destination (x, y) reads source column y, row width-1-x, matching the
                        // clockwise mapping of the packed 90 routines.
                        store(result, x, y, pixels[y, width - 1 - x]);
                    }
                }
            }
            if (angle == 270)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        // Destination (x, y) reads source column height-1-y, row x, with height
                        // being the destination height and so the source width.
                        store(result, x, y, pixels[height - 1 - y, x]);
                    }
                }
            }
            // An empty buffer comes back as null, which RotatePixels takes as failure and answers
            // by returning the source.
            return result.Length == 0 ? null : result;
        }

        private static byte[] WriteMonochrome(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
                target[y * stride + x / 8] = angle == 180 ? ReverseBits(pixel.First) : pixel.First);
        }

        private static byte[] Write4bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                byte low = GetBits(pixel.First, 0, 4);
                byte high = GetBits(pixel.First, 4, 4);
                // The two nibbles are swapped, so a source byte 0xA3 is written as 0x3A.
                target[y * stride + x / 2] = (byte)(low << 4 | high);
            });
        }

        private static byte[] Write8bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
                target[y * stride + x] = pixel.First);
        }

        private static byte[] Write16bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                int index = y * stride + x * 2;
                target[index] = pixel.First;
                target[index + 1] = pixel.Second;
            });
        }

        private static byte[] Write24bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                int index = y * stride + x * 3;
                // Writes Third, Second, First into the blue, green, red slots, the inverse of
                // Read24bpp.
                target[index] = pixel.Third;
                target[index + 1] = pixel.Second;
                target[index + 2] = pixel.First;
            });
        }

        private static byte[] Write32bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                int index = y * stride + x * 4;
                target[index] = pixel.Third;
                target[index + 1] = pixel.Second;
                target[index + 2] = pixel.First;
                target[index + 3] = pixel.Fourth;
            });
        }

        private static byte[] Write48bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                int index = y * stride + x * 6;
                target[index] = pixel.Third;
                target[index + 1] = pixel.Second;
                target[index + 2] = pixel.First;
                target[index + 3] = pixel.Sixth;
                target[index + 4] = pixel.Fifth;
                target[index + 5] = pixel.Fourth;
            });
        }

        private static byte[] Write64bpp(Pixel[,] pixels, int byteCount, int angle, int width, int height, int stride)
        {
            return Arrange(pixels, byteCount, angle, width, height, (target, x, y, pixel) =>
            {
                int index = y * stride + x * 8;
                target[index] = pixel.Third;
                target[index + 1] = pixel.Second;
                target[index + 2] = pixel.First;
                target[index + 3] = pixel.Fourth;
                target[index + 4] = pixel.Seventh;
                target[index + 5] = pixel.Sixth;
                target[index + 6] = pixel.Fifth;
                target[index + 7] = pixel.Eighth;
            });
        }

        /// <summary>
        /// Shifts right by position and masks count low bits: value 0xA3 with position 4 and count
        /// 4 gives 0xA.
        /// </summary>
        private static byte GetBits(byte value, int position, int count)
        {
            return (byte)(value >> position & (1 << count) - 1);
        }

        /// <summary>
        /// 左右镜像单色图
        /// </summary>
        private static byte ReverseBits(byte value)
        {
            byte result = 0;
            for (int bit = 0; bit < 8; bit++)
            {
                // Each bit is isolated and moved to its mirrored slot, so 0b10000010 becomes
                // 0b01000001.
                int flag = (value & (1 << bit)) >> bit;
                result |= (byte)(flag << 7 - bit);
            }
            return result;
        }
    }
}
