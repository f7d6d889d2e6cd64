/*
 * Turns raw image sample bytes into pixels. BuildBitmap unpacks packed samples through a color
 * space and an optional range mask into a 32-bit ARGB bitmap, and BuildBitmapFromDictionary
 * expands one-bit data using the PDF Decode and ImageMask entries. DecodeImageStream undoes a
 * per-row difference predictor and paints the bytes as opaque gray into a PixelCanvas. Both bitmap
 * builders write straight into locked bitmap memory through pointers and unlock it before
 * returning.
 */
using LanvoDex.General.Render.ColorSpace;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    /// <summary>
    /// Reads samples most significant bit first, bitsPerComponent bits each, and writes one ARGB
    /// pixel per sample; colorTable and the chosen space go to ConvertPixelColor for each unmasked
    /// sample.
    /// </summary>
    private unsafe Image BuildBitmap(int width, int height, int bitsPerComponent, byte[] data, byte[] colorTable, int colorMode)
    {
        Bitmap image = new Bitmap(width, height);
        BitmapData bitmapdata = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        byte* numPtr = (byte*) bitmapdata.Scan0;
        // flag and maskRanges come from the "D" resource entry; when it is absent no sample is
        // masked.
        bool flag = false;
        PdfArray maskRanges = null;
        if (this.resources.ContainsName("D"))
        {
            flag = true;
            maskRanges = this.resources.GetEntry("D") as PdfArray;
        }
        PDFColorSpace space = null;
        // Modes 0 to 3 all use the "CS" color space, mode 4 wraps alternateColorSpace with
        // tintFunction, and any other mode leaves space null.
        switch (colorMode)
        {
            case 0:
                space = PDFColorSpace.GetColorSpace("CS");
                break;
            case 1:
                space = PDFColorSpace.GetColorSpace("CS");
                break;
            case 2:
            case 3:
                space = PDFColorSpace.GetColorSpace("CS");
                break;
            case 4:
                space = new AlternateColorSpace(this.alternateColorSpace, this.tintFunction);
                break;
        }
        int index = 0;
        for (int y = 0; y < height; y++)
        {
            // The bit buffer is reset on each row, so every row starts on a fresh byte and
            // leftover bits of the previous row are dropped.
            int bitBuffer = 0;
            int bitCount = 0;
            for (int x = 0; x < width; x++)
            {
                if (bitCount < bitsPerComponent)
                {
                    bitBuffer = (bitBuffer << 8) | data[index++];
                    bitCount += 8;
                }
                // Takes the top bitsPerComponent bits, and the XOR clears them. Example with 4
                // bits and byte 0xA7: value is 0xA and the buffer keeps 0x07 with 4 bits left, so
                // the next pixel gets 7 without reading another byte.
                int value = bitBuffer >> (bitCount - bitsPerComponent);
                bitBuffer ^= value << (bitCount - bitsPerComponent);
                bitCount -= bitsPerComponent;
                Color color = Color.Empty;
                bool masked = false;
                // With exactly two entries in D, any sample between them, inclusive, is masked;
                // for example [0 10] masks values 0 through 10.
                if (flag && (maskRanges != null) && (maskRanges.Count() == 2)
                    && (value >= (maskRanges.aluf(0) as PdfNumber).acan())
                    && (value <= (maskRanges.aluf(1) as PdfNumber).acan()))
                {
                    masked = true;
                }
                else if (flag && (maskRanges != null) && (index <= (maskRanges.Count() / 2))
                    && (value >= (maskRanges.aluf((index - 1) * 2) as PdfNumber).acan())
                    && (value <= (maskRanges.aluf(((index - 1) * 2) + 1) as PdfNumber).acan()))
                {
                    // Otherwise the pair compared is chosen by index, the count of bytes read so
                    // far: entries 0 and 1 after the first byte, 2 and 3 after the second, only
                    // while index is at most half the entry count.
                    masked = true;
                }
                // Masked samples keep Color.Empty, whose four components are all zero, so they are
                // written as fully transparent pixels.
                if (!masked)
                {
                    color = this.ConvertPixelColor(colorTable, space, value);
                }
                // Format32bppArgb keeps each pixel as B, G, R, A in memory, hence the reversed
                // component order.
                byte* pixel = (numPtr + (y * bitmapdata.Stride)) + (x * 4);
                pixel[2] = color.R;
                pixel[1] = color.G;
                pixel[0] = color.B;
                pixel[3] = color.A;
            }
        }
        image.UnlockBits(bitmapdata);
        return image;
    }

    /// <summary>
    /// Maps bit 0 to zeroColor and bit 1 to oneColor; returns null for the Identity name, or when
    /// data holds fewer than width*height/8 bytes and ImageName is not empty.
    /// </summary>
    private unsafe Image BuildBitmapFromDictionary(PdfDictionary dictionary, int width, int height, byte[] data)
    {
        if ((data.Length < ((width * height) / 8)) && (this.ImageName() != ""))
        {
            return null;
        }
        if (this.ImageName() == "Identity")
        {
            return null;
        }
        Color zeroColor = Color.Black;
        Color oneColor = Color.White;
        PdfArray decode = null;
        if (dictionary.GetEntry("Decode") is PdfArray)
        {
            decode = dictionary.GetEntry("Decode") as PdfArray;
        }
        if (dictionary.GetEntry("Decode") is PdfArray)
        {
            decode = dictionary.GetEntry("Decode") as PdfArray;
        }
        // A nested first element is read as a low/high pair: [1 0] makes 0 transparent and 1 the
        // ImageMask color, [0 1] the reverse; a plain number 1 swaps black and white.
        if ((decode != null) && (decode.Count() > 0))
        {
            PdfObject first = decode.aluf(0);
            if (first is PdfArray)
            {
                PdfArray range = first as PdfArray;
                if ((range.Count() > 0) && (range.aluf(0) is PdfNumber))
                {
                    int low = (range.aluf(0) as PdfNumber).acam();
                    int high = (range.aluf(1) as PdfNumber).acam();
                    if ((low == 1) && (high == 0))
                    {
                        // Alpha 0 makes these pixels transparent; a numeric ImageMask entry is
                        // taken as a packed ARGB integer, otherwise black is used.
                        zeroColor = Color.FromArgb(0, 255, 255, 255);
                        if (dictionary.GetEntry("ImageMask") is PdfNumber)
                        {
                            oneColor = Color.FromArgb((dictionary.GetEntry("ImageMask") as PdfNumber).acam());
                        }
                        else
                        {
                            oneColor = Color.Black;
                        }
                    }
                    else if ((low == 0) && (high == 1))
                    {
                        if (dictionary.GetEntry("ImageMask") is PdfNumber)
                        {
                            zeroColor = Color.FromArgb((dictionary.GetEntry("ImageMask") as PdfNumber).acam());
                        }
                        else
                        {
                            zeroColor = Color.Black;
                        }
                        oneColor = Color.FromArgb(0, 255, 255, 255);
                    }
                }
            }
            else if ((decode.aluf(0) is PdfNumber) && ((decode.aluf(0) as PdfNumber).acam() == 1))
            {
                zeroColor = Color.White;
                oneColor = Color.Black;
            }
        }
        Bitmap image = null;
        Bitmap bitmap = new Bitmap(width, height);
        BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        try
        {
            int index = 0;
            byte* scan0 = (byte*) bitmapData.Scan0;
            // Colors are held as R, G, B, A and written below in B, G, R, A order to match the
            // locked layout.
            byte[] zeroBytes = new byte[] { zeroColor.R, zeroColor.G, zeroColor.B, zeroColor.A };
            byte[] oneBytes = new byte[] { oneColor.R, oneColor.G, oneColor.B, oneColor.A };
            for (int y = 0; y < height; y++)
            {
                // Each byte covers eight pixels and each row starts on a new byte; for width 10,
                // two bytes per row are read and the last six bits of the second are skipped.
                for (int x = 0; x < width; x += 8)
                {
                    // When data runs out, the remaining pixels keep whatever the new bitmap held.
                    if (index <= (data.Length - 1))
                    {
                        byte current = data[index++];
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if ((x + bit) >= width)
                            {
                                continue;
                            }
                            byte[] pixelBytes = (((current >> (7 - bit)) & 1) == 0) ? zeroBytes : oneBytes;
                            byte* target = (scan0 + (y * bitmapData.Stride)) + ((x + bit) * 4);
                            target[2] = pixelBytes[0];
                            target[1] = pixelBytes[1];
                            target[0] = pixelBytes[2];
                            target[3] = pixelBytes[3];
                        }
                    }
                }
            }
            image = bitmap;
            bitmap.UnlockBits(bitmapData);
        }
        catch (Exception)
        {
            // If filling fails, the 32-bit bitmap is dropped and the raw bytes go into a one-bit
            // indexed bitmap sized by Resolution() and Scale(), copying at most stride times
            // height bytes so the copy stays inside the locked buffer.
            bitmap.UnlockBits(bitmapData);
            bitmap.Dispose();
            image = new Bitmap((int) this.Resolution(), (int) this.Scale(), PixelFormat.Format1bppIndexed);
            BitmapData data2 = image.LockBits(new Rectangle(0, 0, (int) this.Resolution(), (int) this.Scale()), ImageLockMode.WriteOnly, PixelFormat.Format1bppIndexed);
            try
            {
                int capacity = Math.Abs(data2.Stride) * data2.Height;
                Marshal.Copy(data, 0, data2.Scan0, Math.Min(data.Length, capacity));
            }
            finally
            {
                image.UnlockBits(data2);
            }
            // Palette returns a copy, so the edited entries only take effect once it is assigned
            // back.
            ColorPalette palette = image.Palette;
            palette.Entries[0] = zeroColor;
            palette.Entries[1] = oneColor;
            image.Palette = palette;
        }
        this.bitmapReady = true;
        return image;
    }

    /// <summary>
    /// When a stroke color is set, returns it, or the path color when aoff is a
    /// ContentStreamRenderer with a path state, with alpha forced to 255.
    /// </summary>
    public virtual Color GrayToColor(double gray)
    {
        if (this.aoff.StrokeColor() != Color.Empty)
        {
            ContentStreamRenderer renderer = this.aoff as ContentStreamRenderer;
            if ((renderer != null) && (renderer.PathState() != null))
            {
                return Color.FromArgb(0xff, renderer.PathColor());
            }
            return Color.FromArgb(0xff, this.aoff.StrokeColor());
        }
        // Otherwise the result is black with gray as its alpha; gray is expected in 0..1, e.g. 0.5
        // gives 255*0.5+0.5 = 128.
        byte num = (byte) ((255.0 * gray) + 0.5);
        return Color.FromArgb(num, 0, 0, 0);
    }

    /// <summary>
    /// Width comes from Resolution() and height from Scale(); colors is the sample count per pixel
    /// the predictor steps back by, and columns bounds the sub-byte loop.
    /// </summary>
    internal PixelCanvas DecodeImageStream(Stream stream)
    {
        int bits = this.BitsPerComponent();
        int colors = this.GetHeightValue();
        int columns = this.GetWidthValue();
        int width = (int) this.Resolution();
        int height = (int) this.Scale();
        // The stream is first read whole, one byte per pixel, then rewound so the predictor
        // branches read again from the start.
        byte[] buffer = new byte[height * width];
        byte[] row = new byte[width];
        stream.Position = 0L;
        stream.Read(buffer, 0, height * width);
        stream.Position = 0L;
        int index = 0;
        long position = 0L;
        int bitBuffer = 0;
        int outBuffer = 0;
        int bitCount = 0;
        int outCount = 0;
        if (bits == 1)
        {
            byte current = row[index];
            bitBuffer = (bitBuffer << 8) | current;
            buffer[position++] = (byte) ((current ^ (bitBuffer >> colors)) & 0xff);
            bitBuffer &= 0xffff;
        }
        else if (bits == 8)
        {
            // Each 8-bit row copies its first colors bytes and adds every later byte to the byte
            // colors places back, modulo 256; with colors 3, a stored 250 plus 10 gives 260, which
            // the cast turns into 4.
            for (int r = 0; r < height; r++)
            {
                stream.Read(row, 0, width);
                index = 0;
                while (index < colors)
                {
                    buffer[position++] = row[index];
                    index++;
                }
                while (index < width)
                {
                    buffer[position] = (byte) (buffer[position - colors] + row[index]);
                    position++;
                    index++;
                }
            }
        }
        else
        {
            // For other depths each component keeps a running sample, so a value is the previous
            // pixel's same component plus the new difference, masked to bits; with 4 bits, 14 plus
            // 3 gives 17 & 15 = 1.
            int[] samples = new int[colors + 1];
            int mask = (1 << bits) - 1;
            int rowIndex = 0;
            long outPosition = position;
            for (index = 0; index < columns; index++)
            {
                for (int component = 0; component < colors; component++)
                {
                    if (bitCount < bits)
                    {
                        bitBuffer = (bitBuffer << 8) | (row[rowIndex++] & 0xff);
                        bitCount += 8;
                    }
                    samples[component] = (samples[component] + (bitBuffer >> (bitCount - bits))) & mask;
                    bitCount -= bits;
                    // Rebuilt samples are packed into outBuffer and flushed a byte at a time once
                    // eight bits collect.
                    outBuffer = (outBuffer << bits) | samples[component];
                    outCount += bits;
                    if (outCount >= 8)
                    {
                        buffer[outPosition++] = (byte) ((outBuffer >> (outCount - 8)) & 0xff);
                        outCount -= 8;
                    }
                }
            }
            if (outCount > 0)
            {
                // Leftover bits are shifted to the top of a final byte and its low bits are filled
                // from bitBuffer.
                buffer[outPosition++] = (byte) ((outBuffer << (8 - outCount)) + (bitBuffer & ((1 << (8 - outCount)) - 1)));
            }
        }
        stream.Position = 0L;
        PixelCanvas canvas = new PixelCanvas(width, height);
        int offset = 0;
        // Each buffer byte becomes one opaque gray pixel in row-major order, handed to the canvas
        // through iaa.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                canvas.iaa(x, y, Color.FromArgb(0xff, buffer[offset], buffer[offset], buffer[offset]));
                offset++;
            }
        }
        return canvas;
    }
}
