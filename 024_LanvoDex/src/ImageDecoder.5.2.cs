internal partial class ImageDecoder {

    /// <summary>
    /// When asez has no tint, value becomes the alpha of black, rounded to nearest: value 0.5 gives
    /// 255*0.5+0.5 = 128. With a tint, the result is fully opaque and value does not affect it.
    /// </summary>
    public virtual System.Drawing.Color ToGrayColor(double value) {
        byte alpha;
        if (asez.Tint() == System.Drawing.Color.Empty)
        {
            alpha = (byte)(255.0 * value + 0.5);
            return System.Drawing.Color.FromArgb((int)alpha, 0, 0, 0);
        }
        // An IndexedColorSource whose hup() is non-null supplies its colour through hun(). Any
        // other tinted source falls back to Tint(). Both paths force alpha to 255.
        if (((object)asez is IndexedColorSource) && ((object)asez as IndexedColorSource).hup() != null)
        {
            return System.Drawing.Color.FromArgb(255, ((object)asez as IndexedColorSource).hun());
        }
        return System.Drawing.Color.FromArgb(255, asez.Tint());
    }

    /// <summary>
    /// Dimensions come from Resolution (width) and Scale (height), with one byte per pixel in data.
    /// Each branch writes decoded bytes into data from position 0. The data is then turned
    /// row-major into opaque gray pixels, so each byte sets R, G and B alike.
    /// </summary>
    internal PixelCanvas DecodeLzw(System.IO.Stream stream) {
        int bits = BitsPerComponent;
        int colors = GetColorComponentCount();
        int components = GetComponentCount();
        int width = (int)Resolution;
        int height = (int)Scale;
        byte[] data = new byte[height * width];
        byte[] row = new byte[width];
        stream.Position = 0L;
        // Prefills data with raw stream bytes. A short read leaves the rest zero, and the branches
        // below overwrite from the start.
        stream.Read(data, 0, height * width);
        // Rewinds so the 8-bit branch reads rows from the beginning of the stream.
        stream.Position = 0L;
        int index = 0;
        long position = 0L;
        int buffer = 0;
        int output = 0;
        int bufferBits = 0;
        int outputBits = 0;
        if (bits == 1)
        {
            byte current = row[index];
            buffer = buffer << 8 | current;
            data[position++] = (byte)((current ^ buffer >> colors) & 255);
            buffer &= 65535;
        }
        else if (bits == 8)
        {
            // Each row undoes horizontal differencing. The first colors bytes are copied as they
            // are, and every later byte is added to the byte colors positions back, wrapping
            // modulo 256.
            for (int line = 0; line < height; line++)
            {
                stream.Read(row, 0, width);
                for (index = 0; index < colors; index++)
                {
                    data[position++] = row[index];
                }
                for (; index < width; index++)
                {
                    // With colors = 1, a row of 10, 5, 3 decodes to 10, 15, 18. With colors = 3,
                    // each channel accumulates only against its own previous sample.
                    data[position] = (byte)(data[position - colors] + row[index]);
                    position++;
                }
            }
        }
        else
        {
            // Packed samples of the given bit width are summed per colour component, as in the
            // 8-bit case, but modulo 2^bits. The sums are then repacked MSB-first into bytes.
            int[] sums = new int[colors + 1];
            // For bits = 4, mask is 15.
            int mask = (1 << bits) - 1;
            int rowIndex = 0;
            long outputPosition = position;
            for (index = 0; index < components; index++)
            {
                for (int component = 0; component < colors; component++)
                {
                    // Tops up the bit buffer one byte at a time whenever fewer than bits unread
                    // bits remain.
                    if (bufferBits < bits)
                    {
                        buffer = buffer << 8 | row[rowIndex++] & 255;
                        bufferBits += 8;
                    }
                    // Addition binds tighter than &, so this is (sum + sample) & mask. For bits =
                    // 4, a sum of 12 plus a sample of 7 gives 19 & 15 = 3.
                    sums[component] = sums[component] + (buffer >> bufferBits - bits) & mask;
                    bufferBits -= bits;
                    output = output << bits | sums[component];
                    outputBits += bits;
                    // As soon as eight output bits are pending, the oldest eight are emitted. Any
                    // extra bits stay in output for the next byte.
                    if (outputBits >= 8)
                    {
                        data[outputPosition++] = (byte)(output >> outputBits - 8 & 255);
                        outputBits -= 8;
                    }
                }
            }
            // Leftover bits are shifted to the top of a final byte. The low bits are filled from
            // the low bits of buffer.
            if (outputBits > 0)
            {
                data[outputPosition++] = (byte)((output << 8 - outputBits) + (buffer & (1 << 8 - outputBits) - 1));
            }
        }
        stream.Position = 0L;
        PixelCanvas result = new PixelCanvas(width, height);
        int offset = 0;
        for (index = 0; index < height; index++)
        {
            for (int x = 0; x < width; x++)
            {
                result.iau(x, index, System.Drawing.Color.FromArgb(255, data[offset], data[offset], data[offset]));
                offset++;
            }
        }
        row = null;
        data = null;
        return result;
    }

    /// <summary>
    /// Each row starts on a fresh byte boundary, because buffer and bufferBits reset per row, and
    /// samples are taken MSB-first. For a mask, the sample becomes the alpha of white; otherwise it
    /// becomes an opaque gray.
    /// </summary>
    internal PixelCanvas DecodeMonochrome(System.IO.Stream stream, bool asMask) {
        int width = (int)Resolution;
        int height = (int)Scale;
        int bits = BitsPerComponent;
        PixelCanvas result = new PixelCanvas(width, height);
        PdfArray palette = null;
        PdfDictionary dictionary = asfd;
        if (dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) != null && dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfArray)
        {
            palette = (object)dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArray;
        }
        if (dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) != null && dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) is PdfArray)
        {
            palette = (object)dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 5)) as PdfArray;
        }
        bool flag = false;
        // flag is set only when palette exists and the aeea() of its first element is 1. It then
        // inverts mask values below.
        if (palette != null)
        {
            if (TextUtilities.AsDocumentOrNew(palette.apov(0)).aeea() == 1)
            {
                flag = true;
            }
        }
        bool alpha = DetermineAlpha();
        for (int y = 0; y < height; y++)
        {
            int buffer = 0;
            int bufferBits = 0;
            for (int x = 0; x < width; x++)
            {
                if (bufferBits < bits)
                {
                    buffer <<= 8;
                    // At end of stream ReadByte returns -1. OR-ing that sets every bit of buffer,
                    // so the remaining samples read as all ones.
                    buffer |= stream.ReadByte();
                    bufferBits += 8;
                }
                byte value = (byte)(buffer >> bufferBits - bits);
                buffer ^= value << bufferBits - bits;
                bufferBits -= bits;
                // Only 1-bit samples are stretched to the full range. Deeper samples keep their
                // raw value, so a 4-bit sample stays within 0–15.
                if (bits == 1 && value > 0)
                {
                    value = 255;
                }
                // Inversion applies only to masks, and only when DetermineAlpha() or the palette
                // flag asks for it.
                if (asMask && (alpha || flag))
                {
                    value = (byte)(255 - value);
                }
                System.Drawing.Color color = asMask
                    ? System.Drawing.Color.FromArgb(value, byte.MaxValue, byte.MaxValue, byte.MaxValue)
                    : System.Drawing.Color.FromArgb(255, value, value, value);
                result.iau(x, y, color.R, color.G, color.B, color.A);
            }
        }
        return result;
    }

    /// <summary>
    /// The stream is decoded by System.Drawing, and the locked pixels are copied into a byte array
    /// sized from the computed stride. Sub-byte formats run each bit through colorSpace.
    /// One-byte-per-pixel data is reduced to gray with the 0.299/0.587/0.114 luminance weights.
    /// </summary>
    internal PixelCanvas DecodeColorSpaceImage(LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace, System.IO.Stream stream, int width, int height, bool asMask)
    {
        byte[] array = new byte[3];
        System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        System.IntPtr scan = bitmapData.Scan0;
        int bitsPerPixel = System.Drawing.Image.GetPixelFormatSize(bitmap.PixelFormat);
        int bytesPerPixel = bitsPerPixel / 8;
        int stride = bytesPerPixel * width;
        // A pixel format under 8 bits gives bytesPerPixel 0, so the stride is rounded up. For 1bpp
        // and width 10: 10/8 = 1, remainder 2, stride 2.
        if (bytesPerPixel == 0)
        {
            stride = width * bitsPerPixel / 8;
            if (width * bitsPerPixel % 8 != 0)
            {
                stride++;
            }
        }
        else if (bytesPerPixel == 1)
        {
            stride = width;
        }
        byte[] data = new byte[stride * height];
        // LockedByteCount caps the copy so it never reads past the locked region.
        System.Runtime.InteropServices.Marshal.Copy(scan, data, 0, LockedByteCount(bitmapData, data.Length));
        bitmap.UnlockBits(bitmapData);
        PixelCanvas result = new PixelCanvas(width, height);
        for (int y = 0; y < height; y++)
        {
            int buffer = 0;
            int offset = 0;
            for (int x = 0; x < width; x++)
            {
                byte current = data[offset++];
                // Formats of 16 or more bits per pixel match no case, so nothing is written for
                // those pixels.
                switch (bytesPerPixel)
                {
                    case 0:
                        // One byte unpacks into up to eight pixels, MSB first. Bits beyond the
                        // right edge of the image are skipped.
                        for (int bit = 0; bit < 8; bit++)
                        {
                            if (x + bit >= width)
                            {
                                continue;
                            }
                            byte sample = (byte)(current >> 7 - bit & 1);
                            float[] rGB = colorSpace.ToRGB(new float[] { NormalizeComponent(sample) });
                            // Channel values are truncated rather than rounded, so 0.5 becomes
                            // 127.
                            array[0] = (byte)(rGB[0] * 255f);
                            array[1] = (byte)(rGB[1] * 255f);
                            array[2] = (byte)(rGB[2] * 255f);
                            result.iau(x + bit, y, array[0], array[1], array[2], (byte)255);
                        }
                        break;
                    case 1:
                        {
                            if (offset < BitsPerComponent)
                            {
                                buffer <<= 8;
                                byte gray = (byte)(0.299 * current + 0.587 * data[offset++] + 0.114 * data[offset++]);
                                buffer |= gray;
                                offset += 8;
                            }
                            byte value = (byte)(buffer >> offset - BitsPerComponent);
                            buffer ^= value << offset - BitsPerComponent;
                            offset -= BitsPerComponent;
                            System.Drawing.Color color = asMask
                                ? System.Drawing.Color.FromArgb(value, byte.MaxValue, byte.MaxValue, byte.MaxValue)
                                : System.Drawing.Color.FromArgb(255, value, value, value);
                            result.iau(x, y, color.R, color.G, color.B, (byte)255);
                            break;
                        }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Locked bitmap bytes are read three at a time, weighted into a luminance byte, and fed into
    /// the same bit buffer scheme as DecodeMonochrome.
    /// </summary>
    internal PixelCanvas DecodeRawBitmap(System.IO.Stream stream, bool asMask)
    {
        int width = (int)Resolution;
        int height = (int)Scale;
        System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(stream) as System.Drawing.Bitmap;
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);
        System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
        System.IntPtr scan = bitmapData.Scan0;
        byte[] array = new byte[width * height];
        System.Runtime.InteropServices.Marshal.Copy(scan, array, 0, LockedByteCount(bitmapData, array.Length));
        bitmap.UnlockBits(bitmapData);
        int bits = BitsPerComponent;
        PixelCanvas result = new PixelCanvas(width, height);
        // Any exception ends decoding early, and the canvas is returned as far as it was filled.
        try
        {
            for (int y = 0; y < height; y++)
            {
                int buffer = 0;
                int offset = 0;
                for (int x = 0; x < width; x++)
                {
                    if (offset < bits)
                    {
                        buffer <<= 8;
                        byte gray = (byte)(0.299 * array[offset++] + 0.587 * array[offset++] + 0.114 * array[offset++]);
                        buffer |= gray;
                        offset += 8;
                    }
                    byte r = (byte)(buffer >> offset - bits);
                    buffer ^= r << offset - bits;
                    offset -= bits;
                    System.Drawing.Color color = asMask
                        ? System.Drawing.Color.FromArgb(r, byte.MaxValue, byte.MaxValue, byte.MaxValue)
                        : System.Drawing.Color.FromArgb(255, r, r, r);
                    result.iau(x, y, color.R, color.G, color.B, byte.MaxValue);
                }
            }
        }
        catch (System.Exception)
        {
        }
        return result;
    }

    /// <summary>
    /// The available size is |Stride| × Height, because Stride is negative for bottom-up bitmaps.
    /// With a stride of -40, a height of 10 and 300 requested, the result is 300. The result is
    /// clamped to at least zero and never exceeds requested, so the int cast cannot overflow.
    /// </summary>
    private static int LockedByteCount(System.Drawing.Imaging.BitmapData bitmapData, int requested)
    {
        long available = (long)System.Math.Abs(bitmapData.Stride) * bitmapData.Height;
        return (int)System.Math.Max(0L, System.Math.Min((long)requested, available));
    }

    /// <summary>
    /// A null dictionary yields an empty string. When the key is present, its entry from kjc is
    /// resolved again with nested set to true; otherwise the empty string is returned.
    /// </summary>
    private string ResolveColorSpaceName(PdfDictionary dictionary, bool nested)
    {
        string name = string.Empty;
        if (dictionary == null)
        {
            return name;
        }
        if (dictionary.HasKey(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            return ResolveColorSpaceName(dictionary.kjc(LanvoDex.Actions.PdfNamedAction.b("", 0)), true);
        }
        return name;
    }
}
