/*
 * Turns image stream bytes into ImageBuffer pixel grids in one of three ways: by reading packed
 * samples straight from the stream, by undoing a per-row predictor on the stream's bytes, or by
 * letting GDI+ decode the stream into a Bitmap and copying its locked pixels out. Each decoder
 * gets its size from GetWidth/GetHeight or its arguments and passes it to CheckImageSize before it
 * sizes any width*height buffer. Results are written row-major with SetPixel, as opaque gray or,
 * for masks in DecodeImageData, as white with the sample as alpha. ToGrayColor separately maps a
 * 0..1 value to a color through the shared colorSource field.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder
{
    /// <summary>
    /// Gives a black pixel whose alpha follows value when colorSource has no color. Otherwise it
    /// gives a fully opaque color taken from the source.
    /// </summary>
    public virtual Color ToGrayColor(double value)
    {
        if (colorSource.GetColor() == Color.Empty)
        {
            // Rounds to the nearest alpha step: value 0.5 gives 255*0.5+0.5 = 128.0, so the alpha
            // is 128.
            byte alpha = (byte)(255d * value + 0.5);
            return Color.FromArgb((int)alpha, 0, 0, 0);
        }
        // The as cast yields null for any other source type, so those fall through to the source's
        // own color.
        AlternateColorSource alternate = colorSource as AlternateColorSource;
        if (alternate != null && alternate.GetBaseSource() != null)
        {
            return Color.FromArgb(255, alternate.GetAlternateColor());
        }
        return Color.FromArgb(255, colorSource.GetColor());
    }

    /// <summary>
    /// Reads the whole stream once into data, one byte per pixel, then rewinds it so the 8-bit path
    /// can read it again row by row. For 8-bit samples it rebuilds each byte as the sum of the
    /// stored byte and the byte colors positions earlier. It then turns every byte of data into one
    /// gray pixel.
    /// </summary>
    internal ImageBuffer DecodePredictedImage(Stream stream)
    {
        int bitsPerComponent = GetBitsPerComponent();
        int colors = GetColors();
        int columns = GetColumns();
        int width = (int)GetWidth();
        int height = (int)GetHeight();
        CheckImageSize(width, height);
        byte[] data = new byte[height * width];
        byte[] row = new byte[width];
        // The first read leaves raw stream bytes in data, so any positions the branches below
        // don't overwrite still hold input.
        stream.Position = 0L;
        stream.Read(data, 0, height * width);
        stream.Position = 0L;
        int index = 0;
        long position = 0L;
        int bitBuffer = 0;
        int outBuffer = 0;
        int bitCount = 0;
        int outBits = 0;

        // Writes only data[0], from row[0] XORed with the bit buffer shifted right by colors, and
        // keeps bitBuffer to 16 bits.
        if (bitsPerComponent == 1)
        {
            byte value = row[index];
            bitBuffer = bitBuffer << 8 | value;
            data[position++] = (byte)((value ^ bitBuffer >> colors) & 255);
            bitBuffer &= 65535;
        }
        else if (bitsPerComponent == 8)
        {
            for (int rowIndex = 0; rowIndex < height; rowIndex++)
            {
                stream.Read(row, 0, width);
                // The first colors bytes of a row have no earlier pixel of the same component, so
                // they are copied unchanged.
                for (index = 0; index < colors; index++)
                {
                    data[position++] = row[index];
                }
                for (; index < width; index++)
                {
                    // Byte addition wraps mod 256. With colors = 1, a row of 10, 5, 3 becomes 10,
                    // 15, 18.
                    data[position] = (byte)(data[position - colors] + row[index]);
                    position++;
                }
            }
        }
        else
        {
            // Holds one running value per component across columns and unpacks
            // bitsPerComponent-bit samples MSB-first. It repacks the results into bytes through
            // outBuffer.
            int[] components = new int[colors + 1];
            int mask = (1 << bitsPerComponent) - 1;
            int rowOffset = 0;
            long outPosition = position;
            for (index = 0; index < columns; index++)
            {
                for (int component = 0; component < colors; component++)
                {
                    // Loads one byte only when too few bits remain, so this works for depths up to
                    // 8.
                    if (bitCount < bitsPerComponent)
                    {
                        bitBuffer = bitBuffer << 8 | row[rowOffset++] & 255;
                        bitCount += 8;
                    }
                    // The + binds before &, so each component is (previous + sample) mod 2^bits.
                    // With 4 bits, previous 12 plus sample 7 gives 19 & 15 = 3.
                    components[component] = components[component] + (bitBuffer >> bitCount - bitsPerComponent) & mask;
                    bitCount -= bitsPerComponent;
                    outBuffer = outBuffer << bitsPerComponent | components[component];
                    outBits += bitsPerComponent;
                    if (outBits >= 8)
                    {
                        data[outPosition++] = (byte)(outBuffer >> outBits - 8 & 255);
                        outBits -= 8;
                    }
                }
            }
            // Left-aligns the leftover bits in the last byte and fills its low bits from
            // bitBuffer.
            if (outBits > 0)
            {
                data[outPosition++] = (byte)((outBuffer << 8 - outBits) + (bitBuffer & (1 << 8 - outBits) - 1));
            }
        }

        stream.Position = 0L;
        ImageBuffer buffer = new ImageBuffer(width, height);
        int offset = 0;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                buffer.SetPixel(x, y, Color.FromArgb(255, (int)data[offset], (int)data[offset], (int)data[offset]));
                offset++;
            }
        }
        row = null;
        data = null;
        return buffer;
    }

    /// <summary>
    /// Reads samples directly from the stream's current position. Each row starts with an empty bit
    /// buffer, so rows begin on byte boundaries. Only 1-bit samples are stretched to 255; deeper
    /// samples stay unscaled, so a 4-bit maximum gives 15.
    /// </summary>
    internal ImageBuffer DecodeImageData(Stream stream, bool isMask)
    {
        int width = (int)GetWidth();
        int height = (int)GetHeight();
        CheckImageSize(width, height);
        int bitsPerComponent = 8;
        bitsPerComponent = GetBitsPerComponent();
        ImageBuffer buffer = new ImageBuffer(width, height);
        PdfArray decode = null;
        PdfDictionary dictionary = resources;
        // The key's value is used only when it is a PdfArray. Its first element decides inversion
        // below.
        if (dictionary.GetValue(PdfNamedAction.b("", 9)) != null && dictionary.GetValue(PdfNamedAction.b("", 9)) is PdfArray)
        {
            decode = dictionary.GetValue(PdfNamedAction.b("", 9)) as PdfArray;
        }
        bool decodeInverted = false;
        if (decode != null && PdfNumberReader.Create(decode.GetItem(0)).ToInt32() == 1)
        {
            decodeInverted = true;
        }
        bool inverted = IsDecodeInverted();
        for (int y = 0; y < height; y++)
        {
            int bitBuffer = 0;
            int bitCount = 0;
            for (int x = 0; x < width; x++)
            {
                if (bitCount < bitsPerComponent)
                {
                    bitBuffer <<= 8;
                    bitBuffer |= stream.ReadByte();
                    bitCount += 8;
                }
                // Takes the top bitsPerComponent unread bits. With 2 bits and a buffer of 10110100
                // holding 8 bits, value is 2, the XOR clears those two bits and 6 bits remain.
                byte value = (byte)(bitBuffer >> bitCount - bitsPerComponent);
                bitBuffer ^= value << bitCount - bitsPerComponent;
                bitCount -= bitsPerComponent;
                if (bitsPerComponent == 1 && value > 0)
                {
                    value = 255;
                }
                // The else-if means a mask is inverted once, even when IsDecodeInverted and the
                // array flag are both set.
                if (isMask)
                {
                    if (inverted)
                    {
                        value = (byte)(255 - value);
                    }
                    else if (decodeInverted)
                    {
                        value = (byte)(255 - value);
                    }
                }
                // A mask keeps white color and carries the sample in alpha. Other images become
                // opaque gray.
                Color color = isMask
                    ? Color.FromArgb((int)value, 255, 255, 255)
                    : Color.FromArgb(255, (int)value, (int)value, (int)value);
                buffer.SetPixel(x, y, color.R, color.G, color.B, color.A);
            }
        }
        return buffer;
    }

    /// <summary>
    /// Decodes the stream with GDI+ and copies the locked pixel memory into a managed array. Each
    /// pixel is then expanded by its byte size: 1-bit data goes through DecodeComponent and
    /// colorSpace.ToRGB, and 1-byte data becomes gray. Other byte sizes match no case, so their
    /// pixels keep ImageBuffer's initial contents.
    /// </summary>
    internal ImageBuffer ReadBitmapPixels(PDFColorSpace colorSpace, Stream stream, int width, int height, bool isMask)
    {
        CheckImageSize(width, height);
        byte[] rgb = new byte[3];
        Bitmap bitmap = Image.FromStream(stream) as Bitmap;
        Rectangle rect = new Rectangle(0, 0, width, height);
        BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
        IntPtr scan = bitmapData.Scan0;
        int pixelFormatSize = Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = pixelFormatSize / 8;
        int rowLength = bytesPerPixel * width;
        if (bytesPerPixel == 3)
        {
            rowLength = bytesPerPixel * width;
        }
        else if (bytesPerPixel == 0)
        {
            rowLength = width * pixelFormatSize / 8;
            if (width * pixelFormatSize % 8 != 0)
            {
                rowLength++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            rowLength = width;
        }
        byte[] pixels = new byte[rowLength * height];
        // Stride is negative for bottom-up bitmaps, hence Abs. The long product avoids overflow,
        // and Min keeps the copy inside pixels.
        Marshal.Copy(scan, pixels, 0, (int)Math.Min((long)pixels.Length, (long)Math.Abs(bitmapData.Stride) * height));
        bitmap.UnlockBits(bitmapData);
        ImageBuffer buffer = new ImageBuffer(width, height);
        for (int y = 0; y < height; y++)
        {
            int bitBuffer = 0;
            int index = 0;
            for (int x = 0; x < width; x++)
            {
                byte current = pixels[index++];
                switch (bytesPerPixel)
                {
                    case 0:
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit < width)
                            {
                                // Reads bits MSB-first. The bit < width check stops past the last
                                // column when width isn't a multiple of 8.
                                byte component = (byte)(current >> 7 - bit & 1);
                                float[] rgbValues = colorSpace.ToRGB(new float[] { DecodeComponent(component) });
                                // ToRGB results in 0..1 are scaled to bytes by truncation, so
                                // 0.999 gives 254.
                                rgb[0] = (byte)(rgbValues[0] * 255f);
                                rgb[1] = (byte)(rgbValues[1] * 255f);
                                rgb[2] = (byte)(rgbValues[2] * 255f);
                                buffer.SetPixel(x + bit, y, rgb[0], rgb[1], rgb[2], (byte)255);
                            }
                        }
                        break;
                    case 1:
                        {
                            if (index < GetBitsPerComponent())
                            {
                                bitBuffer <<= 8;
                                // Weights red, green and blue with the BT.601 luma factors 0.299,
                                // 0.587 and 0.114.
                                byte gray = (byte)(0.299 * current + 0.587 * pixels[index++] + 0.114 * pixels[index++]);
                                bitBuffer |= gray;
                                index += 8;
                            }
                            byte value = (byte)(bitBuffer >> index - GetBitsPerComponent());
                            bitBuffer ^= value << index - GetBitsPerComponent();
                            index -= GetBitsPerComponent();
                            Color color = isMask
                                ? Color.FromArgb((int)value, 255, 255, 255)
                                : Color.FromArgb(255, (int)value, (int)value, (int)value);
                            buffer.SetPixel(x, y, color.R, color.G, color.B, (byte)255);
                        }
                        break;
                }
            }
        }
        return buffer;
    }

    /// <summary>
    /// Does the same GDI+ decode and copy as ReadBitmapPixels but into a width*height byte array.
    /// It then reads three bytes at a time as one luma value and unpacks that into
    /// bitsPerComponent-bit samples. Any exception during unpacking is caught, and the buffer is
    /// returned with whatever pixels were already set.
    /// </summary>
    internal ImageBuffer DecodeGrayscaleBitmap(Stream stream, bool isMask)
    {
        int width = (int)GetWidth();
        int height = (int)GetHeight();
        CheckImageSize(width, height);
        Bitmap bitmap = Image.FromStream(stream) as Bitmap;
        Rectangle rect = new Rectangle(0, 0, width, height);
        BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
        IntPtr scan = bitmapData.Scan0;
        byte[] pixels = new byte[width * height];
        Marshal.Copy(scan, pixels, 0, (int)Math.Min((long)pixels.Length, (long)Math.Abs(bitmapData.Stride) * height));
        bitmap.UnlockBits(bitmapData);
        int bitsPerComponent = 8;
        bitsPerComponent = GetBitsPerComponent();
        ImageBuffer buffer = new ImageBuffer(width, height);
        try
        {
            for (int y = 0; y < height; y++)
            {
                int bitBuffer = 0;
                int position = 0;
                for (int x = 0; x < width; x++)
                {
                    if (position < bitsPerComponent)
                    {
                        bitBuffer <<= 8;
                        byte gray = (byte)(0.299 * pixels[position++] + 0.587 * pixels[position++] + 0.114 * pixels[position++]);
                        bitBuffer |= gray;
                        // Adds 8 bits of fresh data to the count after consuming three source
                        // bytes, so position serves as both byte index and bit count.
                        position += 8;
                    }
                    byte value = (byte)(bitBuffer >> position - bitsPerComponent);
                    bitBuffer ^= value << position - bitsPerComponent;
                    position -= bitsPerComponent;
                    Color color = isMask
                        ? Color.FromArgb((int)value, 255, 255, 255)
                        : Color.FromArgb(255, (int)value, (int)value, (int)value);
                    buffer.SetPixel(x, y, color.R, color.G, color.B, (byte)255);
                }
            }
        }
        catch (Exception)
        {
        }
        return buffer;
    }

    /// <summary>
    /// Multiplies in long so oversized products are caught: 50000 x 50000 = 2.5e9, which exceeds
    /// int.MaxValue and throws. A zero dimension passes.
    /// </summary>
    private static void CheckImageSize(int width, int height)
    {
        if (width < 0 || height < 0 || (long)width * height > int.MaxValue)
        {
            throw new InvalidDataException();
        }
    }

    /// <summary>
    /// Returns an empty string when the dictionary is null or lacks the key. Otherwise it hands
    /// that key's value to ReadImageStream with true.
    /// </summary>
    private string ResolveFilterName(PdfDictionary dictionary, bool nested)
    {
        string result = string.Empty;
        if (dictionary == null)
        {
            return result;
        }
        if (!dictionary.ContainsKey(PdfNamedAction.b("", 3)))
        {
            return result;
        }
        return ReadImageStream(dictionary.GetValue(PdfNamedAction.b("", 3)), true);
    }
}
