/*
 * Turns decoded image sample bytes into GDI+ images. BuildBitmap unpacks packed samples row by row
 * and converts each through a color space chosen by colorSpaceType, using the shared imageDic and
 * colorSpace fields. BuildImage paints one-bit data in two colors chosen from a Decode or D array,
 * and falls back to a 1bpp indexed bitmap if painting throws. GetAlphaColor derives a fill color
 * from resMr and an alpha value. ReadRaster reverses per-component differencing on stream bytes
 * and returns an opaque grayscale BitmapBuilder sized by Zoom() and Scale().
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.ColorSpace;

internal partial class ImageDecoder2
{
    /// <summary>
    /// Samples are read most significant bit first, and the bit buffer is cleared at each row so
    /// every row starts on a byte boundary. Example with bitsPerComponent 4 and byte 0xAB: the
    /// first pixel gets 0xA, the buffer is left at 0x0B, and the second pixel gets 0xB without
    /// reading another byte.
    /// </summary>
    private unsafe Image BuildBitmap(int width, int height, int bitsPerComponent, byte[] data, byte[] colorData, int colorSpaceType)
    {
        Bitmap bitmap = new Bitmap(width, height);
        // Caches converted colors by sample value across all pixels of this call, so
        // ConvertPixelToColor can reuse results for repeated values.
        Dictionary<int, Color> colorCache = new Dictionary<int, Color>();
        // Format32bppArgb stores each pixel as four bytes in B, G, R, A memory order, which is why
        // R is written at offset 2 and B at offset 0 below.
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        byte* ptr = (byte*)(void*)bitmapData.Scan0;
        bool hasDecode = false;
        PdfArray decode = null;
        // hasDecode becomes true even when the entry is not a PdfArray, so the tests below also
        // check decode for null.
        if (imageDic.ContainsKey("Decode"))
        {
            hasDecode = true;
            decode = imageDic.GetValue("Decode") as PdfArray;
        }
        PDFColorSpace colorSpace = null;
        // Cases 0 to 3 all ask for the same color space, and case 4 wraps the colorSpace field
        // with imageDecodeFunction. Any other value leaves colorSpace null.
        switch (colorSpaceType)
        {
            case 0:
                colorSpace = PDFColorSpace.GetColorSpace("ColorSpace");
                break;
            case 1:
                colorSpace = PDFColorSpace.GetColorSpace("ColorSpace");
                break;
            case 2:
            case 3:
                colorSpace = PDFColorSpace.GetColorSpace("ColorSpace");
                break;
            case 4:
                colorSpace = new AlternateColorSpace(this.colorSpace, imageDecodeFunction);
                break;
        }
        int dataIndex = 0;
        for (int y = 0; y < height; y++)
        {
            int bitBuffer = 0;
            int bitCount = 0;
            for (int x = 0; x < width; x++)
            {
                // Pulls in one more byte only when too few bits are buffered for the next sample.
                if (bitCount < bitsPerComponent)
                {
                    bitBuffer = (bitBuffer << 8) | data[dataIndex++];
                    bitCount += 8;
                }
                int value = bitBuffer >> (bitCount - bitsPerComponent);
                // Clears the bits just extracted, so only unread low bits stay in the buffer.
                bitBuffer ^= value << (bitCount - bitsPerComponent);
                bitCount -= bitsPerComponent;
                // Color.Empty has all four components zero, so masked or in-range pixels are
                // written as fully transparent.
                Color color = Color.Empty;
                // A two-entry Decode array acts as a value range. With [0 3], a sample of 2 is
                // masked and a sample of 5 is not.
                bool masked = hasDecode && decode != null && decode.Count == 2
                    && value >= (decode.Get(0) as PdfNumber).FloatValue()
                    && value <= (decode.Get(1) as PdfNumber).FloatValue();
                if (!masked)
                {
                    // Picks a pair of entries using the count of bytes consumed so far. With
                    // dataIndex 1, the sample is tested against entries 0 and 1. This test only
                    // applies while dataIndex is at most half the array length.
                    bool inRange = hasDecode && decode != null && dataIndex <= decode.Count / 2
                        && value >= (decode.Get((dataIndex - 1) * 2) as PdfNumber).FloatValue()
                        && value <= (decode.Get((dataIndex - 1) * 2 + 1) as PdfNumber).FloatValue();
                    if (!inRange)
                    {
                        color = ConvertPixelToColor(colorData, colorSpace, value, colorCache);
                    }
                }
                // Row offsets use Stride rather than width times four, because GDI+ rows can be
                // padded. The arithmetic is done in long to avoid int overflow on large images.
                byte* pixel = (byte*)((long)ptr + (long)y * (long)bitmapData.Stride + (long)x * 4L);
                pixel[2] = color.R;
                pixel[1] = color.G;
                pixel[0] = color.B;
                pixel[3] = color.A;
            }
        }
        bitmap.UnlockBits(bitmapData);
        return bitmap;
    }

    /// <summary>
    /// Returns null when Label() is "DeviceGray", or when Label() is non-empty and data holds fewer
    /// than width*height/8 bytes. Otherwise it treats each byte as eight pixels.
    /// </summary>
    private unsafe Image BuildImage(PdfDictionary imageDictionary, int width, int height, byte[] data)
    {
        if (data.Length < width * height / 8 && Label() != "")
        {
            return null;
        }
        if (Label() == "DeviceGray")
        {
            return null;
        }
        // Defaults apply when no decode array matches: 0 bits are black and 1 bits are white.
        Color backgroundColor = Color.Black;
        Color foregroundColor = Color.White;
        PdfArray decode = null;
        if (imageDictionary.GetValue("Decode") != null && imageDictionary.GetValue("Decode") is PdfArray)
        {
            decode = imageDictionary.GetValue("Decode") as PdfArray;
        }
        // When both entries are arrays, D replaces Decode.
        if (imageDictionary.GetValue("D") != null && imageDictionary.GetValue("D") is PdfArray)
        {
            decode = imageDictionary.GetValue("D") as PdfArray;
        }
        if (decode != null && decode.Count > 0)
        {
            // Only an array nested as the first element is inspected. [1 0] gives a transparent
            // white background with the foreground from a numeric ColorSpace entry, or black. [0
            // 1] gives the background from a numeric D entry, or black, with a transparent white
            // foreground.
            PdfObject first = decode.Get(0);
            PdfArray range = first as PdfArray;
            if (range != null)
            {
                if (range.Count > 0 && range.Get(0) is PdfNumber)
                {
                    int low = (range.Get(0) as PdfNumber).IntValue;
                    int high = (range.Get(1) as PdfNumber).IntValue;
                    if (low == 1 && high == 0)
                    {
                        backgroundColor = Color.FromArgb(0, 255, 255, 255);
                        if (imageDictionary.GetValue("ColorSpace") != null && imageDictionary.GetValue("ColorSpace") is PdfNumber)
                        {
                            foregroundColor = Color.FromArgb((imageDictionary.GetValue("ColorSpace") as PdfNumber).IntValue);
                        }
                        else
                        {
                            foregroundColor = Color.Black;
                        }
                    }
                    else if (low == 0 && high == 1)
                    {
                        if (imageDictionary.GetValue("D") != null && imageDictionary.GetValue("D") is PdfNumber)
                        {
                            backgroundColor = Color.FromArgb((imageDictionary.GetValue("D") as PdfNumber).IntValue);
                        }
                        else
                        {
                            backgroundColor = Color.Black;
                        }
                        foregroundColor = Color.FromArgb(0, 255, 255, 255);
                    }
                }
            }
            else if (first is PdfNumber && (first as PdfNumber).IntValue == 1)
            {
                backgroundColor = Color.White;
                foregroundColor = Color.Black;
            }
        }
        Bitmap result = null;
        Bitmap bitmap = new Bitmap(width, height);
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            int dataIndex = 0;
            byte* ptr = (byte*)(void*)bitmapData.Scan0;
            // The arrays hold R, G, B, A, and are copied in reverse into the B, G, R, A memory
            // layout.
            byte[] backgroundBytes = new byte[4];
            backgroundBytes[0] = backgroundColor.R;
            backgroundBytes[1] = backgroundColor.G;
            backgroundBytes[2] = backgroundColor.B;
            backgroundBytes[3] = backgroundColor.A;
            byte[] foregroundBytes = new byte[4];
            foregroundBytes[0] = foregroundColor.R;
            foregroundBytes[1] = foregroundColor.G;
            foregroundBytes[2] = foregroundColor.B;
            foregroundBytes[3] = foregroundColor.A;
            for (int y = 0; y < height; y++)
            {
                // Each byte always paints eight pixels. When the last Values() entry is
                // "DeviceGray" and Rotation() returns 2, x advances by 4, so each byte overwrites
                // the last four pixels painted by the previous one.
                int step = 8;
                Rotation();
                if (Values().Length >= 1 && Values()[Values().Length - 1] == "DeviceGray" && Rotation() == 2)
                {
                    step = 4;
                }
                for (int x = 0; x < width; x += step)
                {
                    // Once data runs out, the remaining pixels are not written.
                    if (dataIndex <= data.Length - 1)
                    {
                        byte bits = data[dataIndex++];
                        for (int bit = 0; bit < 8; bit++)
                        {
                            // Skips padding bits in the last byte of a row. With width 10, each
                            // row uses two bytes and the final six bits of the second byte are
                            // ignored.
                            if (x + bit < width)
                            {
                                // Bit 7 maps to the leftmost pixel. A byte of 0x80 paints one
                                // foreground pixel followed by seven background pixels.
                                byte[] source = ((bits >> 7 - bit) & 1) == 0 ? backgroundBytes : foregroundBytes;
                                byte* pixel = (byte*)((long)ptr + (long)y * (long)bitmapData.Stride + (long)(x + bit) * 4L);
                                pixel[2] = source[0];
                                pixel[1] = source[1];
                                pixel[0] = source[2];
                                pixel[3] = source[3];
                            }
                        }
                    }
                }
            }
            result = bitmap;
            bitmap.UnlockBits(bitmapData);
        }
        catch (Exception)
        {
            // On failure, the partly drawn bitmap is released. A 1bpp indexed bitmap of Zoom() by
            // Scale() receives the raw bytes, limited to stride times height. Palette entries 0
            // and 1 keep the same meaning as bit values 0 and 1 above.
            bitmap.UnlockBits(bitmapData);
            bitmap.Dispose();
            result = new Bitmap((int)Zoom(), (int)Scale(), PixelFormat.Format1bppIndexed);
            BitmapData indexedData = result.LockBits(new Rectangle(0, 0, (int)Zoom(), (int)Scale()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try
            {
                int copyLength = Math.Min(data.Length, Math.Abs(indexedData.Stride) * indexedData.Height);
                Marshal.Copy(data, 0, indexedData.Scan0, copyLength);
            }
            finally
            {
                result.UnlockBits(indexedData);
            }
            ColorPalette palette = result.Palette;
            palette.Entries[0] = backgroundColor;
            palette.Entries[1] = foregroundColor;
            result.Palette = palette;
        }
        // Set on both the normal and fallback paths, but not when null is returned early.
        isRendering = true;
        return result;
    }

    /// <summary>
    /// When resMr has no color, returns black with alpha rounded from 255*alpha, so 0.5 gives 128.
    /// Otherwise the result is opaque, the alpha argument is ignored, and an indexed color with a
    /// lookup uses its BaseColor.
    /// </summary>
    public virtual Color GetAlphaColor(double alpha)
    {
        if (!(resMr.GetColor() != Color.Empty))
        {
            byte value = (byte)(255.0 * alpha + 0.5);
            return Color.FromArgb(value, 0, 0, 0);
        }
        if ((object)resMr is PdfIndexedColor && ((object)resMr as PdfIndexedColor).Lookup() != null)
        {
            return Color.FromArgb(255, ((object)resMr as PdfIndexedColor).BaseColor());
        }
        return Color.FromArgb(255, resMr.GetColor());
    }

    /// <summary>
    /// Rotation() gives bits per sample, ReadRotationFallback() gives the component count and
    /// ReadRotation() gives the sample group count. pixels first receives up to width*height raw
    /// bytes from the start of the stream, and then one of three branches rewrites it.
    /// </summary>
    internal BitmapBuilder ReadRaster(Stream stream)
    {
        int bits = Rotation();
        int components = ReadRotationFallback();
        int count = ReadRotation();
        int width = (int)Zoom();
        int height = (int)Scale();
        byte[] pixels = new byte[height * width];
        byte[] row = new byte[width];
        stream.Position = 0L;
        stream.Read(pixels, 0, height * width);
        stream.Position = 0L;
        long index = 0L;
        int bitBuffer = 0;
        int packed = 0;
        int bufferedBits = 0;
        int packedBits = 0;
        if (bits == 1)
        {
            byte current = row[0];
            bitBuffer = bitBuffer << 8 | current;
            pixels[index++] = (byte)((current ^ bitBuffer >> components) & 255);
        }
        else if (bits == 8)
        {
            // The first components bytes of each row are copied as they are. Each later byte adds
            // the output byte components positions earlier, wrapping at 256. With 3 components,
            // the row 10,20,30,5,5,5 becomes 10,20,30,15,25,35.
            for (int r = 0; r < height; r++)
            {
                stream.Read(row, 0, width);
                int h = 0;
                for (; h < components; h++)
                {
                    pixels[index++] = row[h];
                }
                for (; h < width; h++)
                {
                    pixels[index] = (byte)(pixels[index - components] + row[h]);
                    index++;
                }
            }
        }
        else
        {
            // One running sum is kept per component, masked to bits. With bits 4, a previous sum
            // of 12 plus 7 gives 19 & 15 = 3. Sums are repacked most significant bit first from
            // the start of pixels.
            int[] samples = new int[components + 1];
            int mask = (1 << bits) - 1;
            int rowIndex = 0;
            long outIndex = index;
            for (int h = 0; h < count; h++)
            {
                for (int w = 0; w < components; w++)
                {
                    if (bufferedBits < bits)
                    {
                        bitBuffer = bitBuffer << 8 | row[rowIndex++] & 255;
                        bufferedBits += 8;
                    }
                    samples[w] = (samples[w] + (bitBuffer >> bufferedBits - bits)) & mask;
                    bufferedBits -= bits;
                    packed = packed << bits | samples[w];
                    packedBits += bits;
                    if (packedBits >= 8)
                    {
                        pixels[outIndex++] = (byte)(packed >> packedBits - 8 & 255);
                        packedBits -= 8;
                    }
                }
            }
            // Places the leftover bits at the top of a final byte.
            if (packedBits > 0)
            {
                pixels[outIndex++] = (byte)((packed << 8 - packedBits) + (bitBuffer & (1 << 8 - packedBits) - 1));
            }
        }
        stream.Position = 0L;
        // Each pixels byte becomes one opaque gray pixel in row-major order. pixels holds exactly
        // width*height bytes, one per pixel.
        BitmapBuilder result = new BitmapBuilder(width, height);
        int sourceIndex = 0;
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                result.SetPixel(x, y, Color.FromArgb(255, (int)pixels[sourceIndex], (int)pixels[sourceIndex], (int)pixels[sourceIndex]));
                sourceIndex++;
            }
        }
        return result;
    }
}
