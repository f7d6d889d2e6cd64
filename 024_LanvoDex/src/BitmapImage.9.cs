/*
 * Parses a bitmap file held in a stream and later writes its pixels and palette as entries and
 * data on the inherited Stream object. The constructors turn every input into a stream and call
 * Load, which reads the headers, colour masks and palette, picks a pixelFormat code from the
 * header size, compression and bit depth, and records header values in properties. Save later
 * calls WriteImage, which dispatches on pixelFormat and compression to one reader per depth. That
 * reader takes the pixel data from wherever Load left source, puts rows in top-down order and
 * reverses the stored channel order, then passes the result to WriteIndexedImage or WriteRgbImage.
 * Load must therefore run before Save, and Save releases source and properties once it is done.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class BitmapImage : PdfImage
{
    #region 属性

    public override int Width => pixelWidth;

    public override int Height => pixelHeight;

    /// <summary>
    /// Both resolutions come from PdfUnitConvertor fields, not from the horizontalPpm and
    /// verticalPpm values that Load reads from the header.
    /// </summary>
    public override float HorizontalResolution => PdfUnitConvertor.coj;

    public override float VerticalResolution => PdfUnitConvertor.cok;

    internal override Image Thumbnail { get { return null; } }

    #endregion

    #region 构造函数

    /// <summary>
    /// When gdi is true the stream must start at the info header, with no 14-byte file header, and
    /// length is kept as dataLength. When gdi is false, Load replaces dataLength with the value
    /// found in the file header.
    /// </summary>
    internal BitmapImage(Stream stream, bool gdi, int length)
    {
        properties = new Dictionary<string, object>();
        dataLength = length;
        dataOffset = 0;
        Load(stream, gdi);
    }

    /// <summary>
    /// The public constructors all pass gdi false and length 0, so the input must begin with the
    /// file header and its two signature bytes.
    /// </summary>
    public BitmapImage(Stream stream) : this(StreamBuffer.pql(stream), false, 0)
    {
    }

    public BitmapImage(string fileName) : this(File.ReadAllBytes(fileName))
    {
    }

    public BitmapImage(byte[] imageData) : this(new MemoryStream(imageData))
    {
    }

    #endregion

    #region 方法

    private void Load(Stream stream, bool gdi)
    {
        // A stream that is already a BufferedStream, or any stream when gdi is true, is used as
        // given; any other stream is wrapped. The header readers call ReadByte once per byte, so
        // unbuffered input would be read a byte at a time.
        if (gdi || stream is BufferedStream)
            source = stream;
        else
            source = new BufferedStream(stream);

        // The file header is 14 bytes: two signature bytes, a 4-byte size, two 2-byte words that
        // are skipped, and a 4-byte data offset. The palette size formulas below subtract this 14.
        if (!gdi)
        {
            if (ReadByte(source) != 66)
                throw new Exception(PdfNamedAction.b("", 2));
            if (ReadByte(source) != 77)
                throw new Exception(PdfNamedAction.b("", 2));
            dataLength = ReadUnsigned(source);
            ReadWord(source);
            ReadWord(source);
            dataOffset = ReadUnsigned(source);
        }

        // The info header size selects the layout. A size of 12 stores width and height as
        // unsigned 16-bit words, so they can never be negative. Every other size stores them as
        // signed 32-bit values, where a negative height marks top-down rows.
        long headerSize = ReadUnsigned(source);
        if (headerSize == 12)
        {
            pixelWidth = ReadWord(source);
            pixelHeight = ReadWord(source);
        }
        else
        {
            pixelWidth = ReadSigned(source);
            pixelHeight = ReadSigned(source);
        }

        int planes = ReadWord(source);
        bitsPerPixel = ReadWord(source);
        properties[PdfNamedAction.b("", 2)] = planes;
        properties[PdfNamedAction.b("", 2)] = bitsPerPixel;
        // This default is replaced at the end of Load on every path that does not throw.
        statusCode = 3;
        // On the gdi path the offset is unknown, so it is set to headerSize. The palette code
        // below then sees dataOffset == headerSize and uses a default palette size instead of
        // working one out from the offset.
        if (dataOffset == 0)
            dataOffset = headerSize;

        if (headerSize == 12)
        {
            properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
            switch (bitsPerPixel)
            {
                case 1:
                    pixelFormat = 0;
                    break;
                case 4:
                    pixelFormat = 1;
                    break;
                case 8:
                    pixelFormat = 2;
                    break;
                case 24:
                    pixelFormat = 3;
                    break;
            }

            // Palette entries under a 12-byte header are 3 bytes each. For example, dataOffset 794
            // gives (794 - 14 - 12) / 3 * 3 = 768 bytes, or 256 entries.
            int paletteSize = (int)((dataOffset - 14 - headerSize) / 3) * 3;
            // Defaults: 1, 4 and 8 bpp get 2, 16 and 256 entries of 3 bytes each, and 24 bpp gets
            // none. dataOffset is then moved past the palette.
            if (dataOffset == headerSize)
            {
                switch (pixelFormat)
                {
                    case 0:
                        paletteSize = 6;
                        break;
                    case 1:
                        paletteSize = 48;
                        break;
                    case 2:
                        paletteSize = 768;
                        break;
                    case 3:
                        paletteSize = 0;
                        break;
                }
                dataOffset = headerSize + paletteSize;
            }
            ReadPalette(paletteSize);
        }
        else
        {
            // The remaining fields of the larger headers follow width, height, planes and bit
            // depth in this fixed order. They must be read even when unused, so that the stream
            // lands on the masks or palette.
            compression = ReadUnsigned(source);
            imageSize = ReadUnsigned(source);
            horizontalPpm = ReadSigned(source);
            verticalPpm = ReadSigned(source);
            long colorsUsed = ReadUnsigned(source);
            long importantColors = ReadUnsigned(source);

            switch ((int)compression)
            {
                case 0:
                    properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                case 1:
                    properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                case 2:
                    properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                case 3:
                    properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
            }

            properties[PdfNamedAction.b("", 2)] = horizontalPpm;
            properties[PdfNamedAction.b("", 2)] = verticalPpm;
            properties[PdfNamedAction.b("", 2)] = colorsUsed;
            properties[PdfNamedAction.b("", 2)] = importantColors;

            // The 40, 52 and 56 byte headers share the pixelFormat codes 4 to 9. Sizes 52 and 56
            // add explicit colour masks, and 56 also adds an alpha mask.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        switch (bitsPerPixel)
                        {
                            case 1:
                                pixelFormat = 4;
                                break;
                            case 4:
                                pixelFormat = 5;
                                break;
                            case 8:
                                pixelFormat = 6;
                                break;
                            case 24:
                                pixelFormat = 7;
                                break;
                            case 16:
                                pixelFormat = 8;
                                // These are the default 16-bit masks with 5 bits per channel:
                                // 31744 covers bits 10 to 14, 992 covers bits 5 to 9, and 31
                                // covers bits 0 to 4.
                                redMask = 31744;
                                greenMask = 992;
                                blueMask = 31;
                                properties[PdfNamedAction.b("", 2)] = redMask;
                                properties[PdfNamedAction.b("", 2)] = greenMask;
                                properties[PdfNamedAction.b("", 2)] = blueMask;
                                break;
                            case 32:
                                pixelFormat = 9;
                                // These are the default 32-bit masks, one byte per channel: bits
                                // 16 to 23 for red, 8 to 15 for green and 0 to 7 for blue. The top
                                // byte is not used.
                                redMask = 16711680;
                                greenMask = 65280;
                                blueMask = 255;
                                properties[PdfNamedAction.b("", 2)] = redMask;
                                properties[PdfNamedAction.b("", 2)] = greenMask;
                                properties[PdfNamedAction.b("", 2)] = blueMask;
                                break;
                        }

                        // Masks stored in the header replace the defaults just set. They are read
                        // before the palette because they come right after the 40-byte fields.
                        if (headerSize >= 52)
                        {
                            redMask = (int)ReadUnsigned(source);
                            greenMask = (int)ReadUnsigned(source);
                            blueMask = (int)ReadUnsigned(source);
                            properties[PdfNamedAction.b("", 2)] = redMask;
                            properties[PdfNamedAction.b("", 2)] = greenMask;
                            properties[PdfNamedAction.b("", 2)] = blueMask;
                        }

                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadUnsigned(source);
                            properties[PdfNamedAction.b("", 2)] = alphaMask;
                        }

                        // Entries here are 4 bytes each. For example, dataOffset 1078 with a
                        // 40-byte header gives (1078 - 14 - 40) / 4 * 4 = 1024 bytes, or 256
                        // entries.
                        int paletteSize = (int)((dataOffset - 14 - headerSize) / 4) * 4;
                        if (dataOffset == headerSize)
                        {
                            // When the offset is unknown, the palette length comes from
                            // colorsUsed. Zero means the full 2, 16 or 256 entries for 1, 4 or 8
                            // bpp.
                            switch (pixelFormat)
                            {
                                case 4:
                                    paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                                    break;
                                case 5:
                                    paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                                    break;
                                case 6:
                                    paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteSize = 0;
                                    break;
                            }
                            dataOffset = headerSize + paletteSize;
                        }
                        ReadPalette(paletteSize);
                        properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                        break;
                    // With compression 3, the three masks always follow the 40-byte fields, even
                    // for a 40-byte header. Any palette is sized only from colorsUsed, not from
                    // dataOffset.
                    case 3:
                        if (bitsPerPixel == 16)
                            pixelFormat = 8;
                        else if (bitsPerPixel == 32)
                            pixelFormat = 9;

                        redMask = (int)ReadUnsigned(source);
                        greenMask = (int)ReadUnsigned(source);
                        blueMask = (int)ReadUnsigned(source);
                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadUnsigned(source);
                            properties[PdfNamedAction.b("", 2)] = alphaMask;
                        }
                        properties[PdfNamedAction.b("", 2)] = redMask;
                        properties[PdfNamedAction.b("", 2)] = greenMask;
                        properties[PdfNamedAction.b("", 2)] = blueMask;

                        if (colorsUsed != 0)
                            ReadPalette((int)colorsUsed * 4);
                        properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 2));
                }
            }
            else if (headerSize == 108)
            {
                // The 108-byte header always has four masks, a colour space type, nine signed
                // endpoint values and three gamma values, in this order. All are read before the
                // palette so that the stream position is correct.
                properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                redMask = (int)ReadUnsigned(source);
                greenMask = (int)ReadUnsigned(source);
                blueMask = (int)ReadUnsigned(source);
                alphaMask = (int)ReadUnsigned(source);
                long colorSpaceType = ReadUnsigned(source);
                int redX = ReadSigned(source);
                int redY = ReadSigned(source);
                int redZ = ReadSigned(source);
                int greenX = ReadSigned(source);
                int greenY = ReadSigned(source);
                int greenZ = ReadSigned(source);
                int blueX = ReadSigned(source);
                int blueY = ReadSigned(source);
                int blueZ = ReadSigned(source);
                long gammaRed = ReadUnsigned(source);
                long gammaGreen = ReadUnsigned(source);
                long gammaBlue = ReadUnsigned(source);

                switch (bitsPerPixel)
                {
                    case 1:
                        pixelFormat = 10;
                        break;
                    case 4:
                        pixelFormat = 11;
                        break;
                    case 8:
                        pixelFormat = 12;
                        break;
                    case 16:
                        pixelFormat = 13;
                        // Default masks apply only when compression is 0. Otherwise the masks just
                        // read from the header are kept.
                        if ((int)compression == 0)
                        {
                            redMask = 31744;
                            greenMask = 992;
                            blueMask = 31;
                        }
                        break;
                    case 24:
                        pixelFormat = 14;
                        break;
                    case 32:
                        pixelFormat = 15;
                        if ((int)compression == 0)
                        {
                            redMask = 16711680;
                            greenMask = 65280;
                            blueMask = 255;
                        }
                        break;
                }

                properties[PdfNamedAction.b("", 2)] = redMask;
                properties[PdfNamedAction.b("", 2)] = greenMask;
                properties[PdfNamedAction.b("", 2)] = blueMask;
                properties[PdfNamedAction.b("", 2)] = alphaMask;

                // This uses the same palette sizing as the 40-byte branch, with pixelFormat codes
                // 10 to 12 in place of 4 to 6.
                int paletteSize = (int)((dataOffset - 14 - headerSize) / 4) * 4;
                if (dataOffset == headerSize)
                {
                    switch (pixelFormat)
                    {
                        case 10:
                            paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                            break;
                        default:
                            paletteSize = 0;
                            break;
                    }
                    dataOffset = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);

                // Colour space type 0 records all endpoint and gamma values and then throws, and
                // type 2 also throws. Only type 1, or any value not listed, lets loading go on.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                        properties[PdfNamedAction.b("", 2)] = redX;
                        properties[PdfNamedAction.b("", 2)] = redY;
                        properties[PdfNamedAction.b("", 2)] = redZ;
                        properties[PdfNamedAction.b("", 2)] = greenX;
                        properties[PdfNamedAction.b("", 2)] = greenY;
                        properties[PdfNamedAction.b("", 2)] = greenZ;
                        properties[PdfNamedAction.b("", 2)] = blueX;
                        properties[PdfNamedAction.b("", 2)] = blueY;
                        properties[PdfNamedAction.b("", 2)] = blueZ;
                        properties[PdfNamedAction.b("", 2)] = gammaRed;
                        properties[PdfNamedAction.b("", 2)] = gammaGreen;
                        properties[PdfNamedAction.b("", 2)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", 2));
                    case 1:
                        properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                        break;
                    case 2:
                        properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                        throw new Exception(PdfNamedAction.b("", 2));
                }
            }
            else
            {
                // Any header size other than 12, 40, 52, 56 or 108 is rejected.
                properties[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                throw new Exception(PdfNamedAction.b("", 2));
            }
        }

        // A height of zero also counts as top-down; Math.Abs leaves it at 0.
        if (pixelHeight <= 0)
        {
            isBottomUp = false;
            pixelHeight = Math.Abs(pixelHeight);
        }
        else
        {
            isBottomUp = true;
        }

        // The product is computed in long so that it cannot overflow. For example, 40000 × 20000 ×
        // 4 = 3,200,000,000, which is above int.MaxValue, so such an image is rejected.
        if (pixelWidth < 0 || (long)pixelWidth * pixelHeight * 4 > int.MaxValue)
            throw new Exception(PdfNamedAction.b("", 2));

        // Indexed depths of 1, 4 and 8 return with statusCode 1. 32 bpp gets 4 only when an alpha
        // mask was read as nonzero, and every other depth gets 3.
        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            statusCode = 1;
            return;
        }

        if (bitsPerPixel == 32)
            statusCode = alphaMask == 0 ? 3 : 4;
        else
            statusCode = 3;
    }

    /// <summary>
    /// Takes the first three bytes of each entrySize-byte entry in rawData and writes them in
    /// reverse order. For example, a 4-byte entry 10,20,30,0 becomes 30,20,10. Any trailing bytes
    /// that do not fill a whole entry are dropped.
    /// </summary>
    private byte[] BuildPalette(int entrySize)
    {
        if (rawData == null)
            return null;

        byte[] palette = new byte[rawData.Length / entrySize * 3];
        int count = rawData.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int from = i * entrySize;
            int to = i * 3;
            palette[to + 2] = rawData[from++];
            palette[to + 1] = rawData[from++];
            palette[to] = rawData[from];
        }
        return palette;
    }

    /// <summary>
    /// The palette entry size passed on is 3 for codes 0 to 2, which come from the 12-byte header,
    /// and 4 otherwise. A compression value that the chosen depth cannot decode throws here, at
    /// save time, rather than in Load.
    /// </summary>
    private void WriteImage()
    {
        switch (pixelFormat)
        {
            case 0:
                WriteMonochrome(3);
                return;
            case 1:
                WriteFourBit(3);
                return;
            case 2:
                WriteEightBit(3);
                return;
            case 3:
                WriteRgb24(new byte[pixelWidth * pixelHeight * 3]);
                return;
            case 4:
                WriteMonochrome(4);
                return;
            case 5:
                switch ((int)compression)
                {
                    case 0:
                        WriteFourBit(4);
                        return;
                    case 2:
                        WriteRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 7));
                }
            case 6:
                switch ((int)compression)
                {
                    case 0:
                        WriteEightBit(4);
                        return;
                    case 1:
                        WriteRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 7));
                }
            case 7:
                WriteRgb24(new byte[pixelWidth * pixelHeight * 3]);
                return;
            case 8:
                WriteBitFields(false);
                return;
            case 9:
                WriteBitFields(true);
                return;
            case 10:
                WriteMonochrome(4);
                return;
            case 11:
                switch ((int)compression)
                {
                    case 0:
                        WriteFourBit(4);
                        return;
                    case 2:
                        WriteRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 7));
                }
            case 12:
                switch ((int)compression)
                {
                    case 0:
                        WriteEightBit(4);
                        return;
                    case 1:
                        WriteRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 7));
                }
            case 13:
                WriteBitFields(false);
                return;
            case 14:
                WriteRgb24(new byte[pixelWidth * pixelHeight * 3]);
                return;
            case 15:
                WriteBitFields(true);
                return;
        }
    }

    /// <summary>
    /// Writes the bit depth, then stores whichever is shorter: the packed index data, or the result
    /// of BitZalnenor.altj on it. Only the altj result adds the extra name entry, and the stored
    /// length is always recorded.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        Stream.jwc(PdfNamedAction.b("", 15), new PdfNumber(bitsPerComponent));
        byte[] compressed = BitZalnenor.altj(data);
        if (compressed.Length >= data.Length)
        {
            Stream.std(data);
            Stream.jwc(PdfNamedAction.b("", 15), new PdfNumber(data.Length));
        }
        else
        {
            Stream.std(compressed);
            Stream.jwc(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
            Stream.jwc(PdfNamedAction.b("", 15), new PdfNumber(compressed.Length));
        }

        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
        colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
        byte[] palette = BuildPalette(paletteEntrySize);
        int paletteLength = palette.Length;
        // The third array item is the highest palette index. For example, 256 entries give 768
        // bytes and the value 255.
        colorSpace.Add(new PdfNumber(paletteLength / 3 - 1));
        colorSpace.Add(new CosName(palette));
        Stream.jwc(PdfNamedAction.b("", 15), colorSpace);
    }

    /// <summary>
    /// Stores pixel data the same way as WriteIndexedImage. A colour name entry is added only for 1
    /// or 3 components, and every caller in this class passes 3 components at 8 bits.
    /// </summary>
    private void WriteRgbImage(int colorComponents, int bitsPerComponent, byte[] data)
    {
        Stream.jwc(PdfNamedAction.b("", 4), new PdfNumber(bitsPerComponent));
        byte[] compressed = BitZalnenor.altj(data);
        if (compressed.Length >= data.Length)
        {
            Stream.std(data);
            Stream.jwc(PdfNamedAction.b("", 4), new PdfNumber(data.Length));
        }
        else
        {
            Stream.std(compressed);
            Stream.jwc(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
            Stream.jwc(PdfNamedAction.b("", 4), new PdfNumber(compressed.Length));
        }

        switch (colorComponents)
        {
            case 1:
                Stream.jwc(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
                break;
            case 3:
                Stream.jwc(PdfNamedAction.b("", 4), new PdfName(PdfNamedAction.b("", 4)));
                break;
        }
    }

    /// <summary>
    /// Reads exactly length bytes into rawData or throws. On a seekable stream, a length longer
    /// than what remains is rejected before anything is allocated, and an early end of stream also
    /// throws.
    /// </summary>
    private void ReadPalette(int length)
    {
        if (length == 0)
            return;

        if (length < 0 || (source.CanSeek && length > source.Length - source.Position))
            throw new IOException(PdfNamedAction.b("", 16));

        rawData = new byte[length];
        int offset = 0;
        while (offset < length)
        {
            int count = source.Read(rawData, offset, length - offset);
            if (count <= 0)
                throw new IOException(PdfNamedAction.b("", 16));
            offset += count;
        }
        // The same array stays in rawData, where BuildPalette reads it at save time.
        properties[PdfNamedAction.b("", 16)] = rawData;
    }

    private void WriteMonochrome(int paletteEntrySize)
    {
        byte[] pixels = new byte[(pixelWidth + 7) / 8 * pixelHeight];
        int padding = 0;
        // Each stored row takes ceil(width / 8) bytes and is padded to a multiple of 4. For
        // example, width 10 gives 2 bytes plus 2 padding bytes, so the stride is 4 and the output
        // keeps 2 bytes per row.
        int rowLength = (int)Math.Ceiling(pixelWidth / 8d);
        int remainder = rowLength % 4;
        if (remainder != 0)
            padding = 4 - remainder;

        int dataSize = (rowLength + padding) * pixelHeight;
        byte[] buffer = new byte[dataSize];
        int read = 0;
        // A short read stops the loop without an error. The bytes that were never read stay zero,
        // so truncated data turns into rows of index 0.
        while (read < dataSize)
        {
            int count = source.Read(buffer, read, dataSize - read);
            if (count <= 0)
                break;
            read += count;
        }

        if (!isBottomUp)
        {
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, row * (rowLength + padding), pixels, row * rowLength, rowLength);
        }
        else
        {
            // Stored row 0 is the bottom of the image, so output row r is copied from the r-th
            // stride counted back from the end of the buffer.
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, dataSize - (row + 1) * (rowLength + padding), pixels, row * rowLength, rowLength);
        }

        WriteIndexedImage(pixels, 1, paletteEntrySize);
    }

    /// <summary>
    /// This works like WriteMonochrome with two pixels per byte. For example, width 5 gives 3 bytes
    /// per row, padded by 1 to a stride of 4.
    /// </summary>
    private void WriteFourBit(int paletteEntrySize)
    {
        byte[] pixels = new byte[(pixelWidth + 1) / 2 * pixelHeight];
        int padding = 0;
        int rowLength = (int)Math.Ceiling(pixelWidth / 2d);
        int remainder = rowLength % 4;
        if (remainder != 0)
            padding = 4 - remainder;

        int dataSize = (rowLength + padding) * pixelHeight;
        byte[] buffer = new byte[dataSize];
        int read = 0;
        while (read < dataSize)
        {
            int count = source.Read(buffer, read, dataSize - read);
            if (count <= 0)
                break;
            read += count;
        }

        if (!isBottomUp)
        {
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, row * (rowLength + padding), pixels, row * rowLength, rowLength);
        }
        else
        {
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, dataSize - (row + 1) * (rowLength + padding), pixels, row * rowLength, rowLength);
        }

        WriteIndexedImage(pixels, 4, paletteEntrySize);
    }

    private void WriteEightBit(int paletteEntrySize)
    {
        byte[] pixels = new byte[pixelWidth * pixelHeight];
        int padding = 0;
        // The padding is worked out in bits and rounded up to bytes. For example, width 5 gives 40
        // bits, 24 bits of padding up to 64, so 3 bytes and a stride of 8.
        int rowBits = pixelWidth * 8;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int dataSize = (pixelWidth + padding) * pixelHeight;
        byte[] buffer = new byte[dataSize];
        int read = 0;
        while (read < dataSize)
        {
            int count = source.Read(buffer, read, dataSize - read);
            if (count <= 0)
                break;
            read += count;
        }

        if (!isBottomUp)
        {
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, row * (pixelWidth + padding), pixels, row * pixelWidth, pixelWidth);
        }
        else
        {
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(buffer, dataSize - (row + 1) * (pixelWidth + padding), pixels, row * pixelWidth, pixelWidth);
        }

        WriteIndexedImage(pixels, 8, paletteEntrySize);
    }

    /// <summary>
    /// The caller allocates pixels at 3 bytes per pixel. Each stored pixel's three bytes are
    /// written in reverse order, so the output holds the stored channels back to front.
    /// </summary>
    private void WriteRgb24(byte[] pixels)
    {
        int padding = 0;
        int rowBits = pixelWidth * 24;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        // This gives the same stride as the padding above. For example, width 5 needs 15 bytes per
        // row, padded by 1 byte to 16.
        int dataSize = (pixelWidth * 3 + 3) / 4 * 4 * pixelHeight;
        byte[] buffer = new byte[dataSize];
        int read = 0;
        while (read < dataSize)
        {
            int count = source.Read(buffer, read, dataSize - read);
            if (count <= 0)
                break;
            read += count;
        }

        int target = 0;
        int from;
        if (!isBottomUp)
        {
            // from starts at -padding so that the first row's += padding brings it to 0, and each
            // later row skips the previous row's padding bytes.
            from = -padding;
            for (int row = 0; row < pixelHeight; row++)
            {
                from += padding;
                for (int column = 0; column < pixelWidth; column++)
                {
                    pixels[target + 2] = buffer[from++];
                    pixels[target + 1] = buffer[from++];
                    pixels[target] = buffer[from++];
                    target += 3;
                }
            }
        }
        else
        {
            int last = pixelWidth * pixelHeight * 3 - 1;
            from = -padding;
            for (int row = 0; row < pixelHeight; row++)
            {
                // This is (pixelHeight - row - 1) * pixelWidth * 3, so stored row 0 fills the last
                // output row.
                target = last - (row + 1) * pixelWidth * 3 + 1;
                from += padding;
                for (int column = 0; column < pixelWidth; column++)
                {
                    pixels[target + 2] = buffer[from++];
                    pixels[target + 1] = buffer[from++];
                    pixels[target] = buffer[from++];
                    target += 3;
                }
            }
        }

        WriteRgbImage(3, 8, pixels);
    }

    /// <summary>
    /// Returns mask after applying BitZalnenor.altk(mask, 1) until its lowest bit is 1, for at most
    /// 32 steps. WriteBitFields uses the result as a channel's largest value. A mask of 31 already
    /// has bit 0 set and comes back unchanged.
    /// </summary>
    private int NormalizeMask(int mask)
    {
        for (int shift = 0; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
                return mask;
            mask = BitZalnenor.altk(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the same altk steps as NormalizeMask, giving the shift that WriteBitFields applies
    /// before masking. A mask of 31 gives 0.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
                return shift;
            mask = BitZalnenor.altk(mask, 1);
            shift++;
        }
        return shift;
    }

    /// <summary>
    /// Every pixel is scaled as component × 256 / levels. For a 5-bit channel (max 31, 32 levels),
    /// 31 becomes 248 and 16 becomes 128, and an 8-bit channel is left as it is.
    /// </summary>
    private void WriteBitFields(bool is32Bit)
    {
        int redMaxValue = NormalizeMask(redMask);
        int redShift = GetMaskShift(redMask);
        int redLevels = redMaxValue + 1;
        int greenMaxValue = NormalizeMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenLevels = greenMaxValue + 1;
        int blueMaxValue = NormalizeMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueLevels = blueMaxValue + 1;
        byte[] pixels = new byte[pixelWidth * pixelHeight * 3];
        int padding = 0;

        // 16-bit rows with an odd width need 2 padding bytes: width 3 gives 48 bits, padded to 64.
        // 32-bit rows are always 4-byte aligned, so they need none.
        if (!is32Bit)
        {
            int rowBits = pixelWidth * 16;
            if (rowBits % 32 != 0)
            {
                padding = (rowBits / 32 + 1) * 32 - rowBits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int target = 0;
        int value;
        if (!isBottomUp)
        {
            for (int row = 0; row < pixelHeight; row++)
            {
                for (int column = 0; column < pixelWidth; column++)
                {
                    if (!is32Bit)
                        value = ReadWord(source);
                    else
                        value = (int)ReadUnsigned(source);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, redShift) & redMaxValue) * 256 / redLevels);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, greenShift) & greenMaxValue) * 256 / greenLevels);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, blueShift) & blueMaxValue) * 256 / blueLevels);
                }
                // Padding bytes are read one by one and discarded, so the next row starts on its
                // own boundary.
                for (int i = 0; i < padding; i++)
                    source.ReadByte();
            }
        }
        else
        {
            // Bottom-up input is read in stored order but written from the last output row upward,
            // so the result is top-down.
            for (int row = pixelHeight - 1; row >= 0; row--)
            {
                target = pixelWidth * 3 * row;
                for (int column = 0; column < pixelWidth; column++)
                {
                    if (!is32Bit)
                        value = ReadWord(source);
                    else
                        value = (int)ReadUnsigned(source);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, redShift) & redMaxValue) * 256 / redLevels);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, greenShift) & greenMaxValue) * 256 / greenLevels);
                    pixels[target++] = (byte)((BitZalnenor.altk(value, blueShift) & blueMaxValue) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                    source.ReadByte();
            }
        }

        WriteRgbImage(3, 8, pixels);
    }

    private void WriteRle8()
    {
        // An imageSize of 0 means no size was stored. The size then falls back to the file length
        // minus the data offset, and is clamped to what the stream still holds.
        int size = (int)imageSize;
        if (size == 0)
            size = (int)(dataLength - dataOffset);
        size = LimitToAvailable(size);

        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = source.Read(buffer, read, size - read);
            if (count <= 0)
                break;
            read += count;
        }

        byte[] decoded = DecodeRle(true, buffer);
        size = pixelWidth * pixelHeight;
        // DecodeRle fills rows in stored order, so bottom-up images are flipped here, one
        // pixelWidth-byte row at a time.
        if (isBottomUp)
        {
            byte[] flipped = new byte[decoded.Length];
            int rowLength = pixelWidth;
            for (int row = 0; row < pixelHeight; row++)
                Array.Copy(decoded, size - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
            decoded = flipped;
        }

        // RLE data only comes with 40-byte or larger headers, so palette entries are always 4
        // bytes here.
        WriteIndexedImage(decoded, 8, 4);
    }

    private void WriteRle4()
    {
        int size = (int)imageSize;
        if (size == 0)
            size = (int)(dataLength - dataOffset);
        size = LimitToAvailable(size);

        byte[] buffer = new byte[size];
        int read = 0;
        while (read < size)
        {
            int count = source.Read(buffer, read, size - read);
            if (count <= 0)
                break;
            read += count;
        }

        // The decoded result holds one byte per pixel, each a 4-bit index. It is flipped first and
        // then packed below.
        byte[] decoded = DecodeRle(false, buffer);
        if (isBottomUp)
        {
            byte[] unflipped = decoded;
            decoded = new byte[pixelWidth * pixelHeight];
            int target = 0;
            for (int row = pixelHeight - 1; row >= 0; row--)
            {
                int from = row * pixelWidth;
                int end = target + pixelWidth;
                while (target != end)
                    decoded[target++] = unflipped[from++];
            }
        }

        // Two pixels go in each byte, even columns in the high nibble. For example, width 5 gives
        // 3 bytes per row, with the last low nibble left at 0.
        int rowLength = (pixelWidth + 1) / 2;
        byte[] packed = new byte[rowLength * pixelHeight];
        int pixel = 0;
        int offset = 0;
        for (int row = 0; row < pixelHeight; row++)
        {
            for (int column = 0; column < pixelWidth; column++)
            {
                // Even columns assign the byte, which clears it, and odd columns OR into the low
                // nibble. The order matters because the odd write relies on the even write coming
                // first.
                if ((column & 1) != 0)
                    packed[offset + column / 2] |= (byte)(decoded[pixel++] & 15);
                else
                    packed[offset + column / 2] = (byte)(decoded[pixel++] << 4);
            }
            offset += rowLength;
        }

        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Expands RLE8 or RLE4 data into one byte per pixel, in stored row order. The loop stops after
    /// pixelHeight rows, at the end of data, or at an end-of-bitmap escape.
    /// </summary>
    private byte[] DecodeRle(bool isRle8, byte[] data)
    {
        byte[] result = new byte[pixelWidth * pixelHeight];
        try
        {
            int src = 0;
            int x = 0;
            int dst = 0;
            int y = 0;
            while (y < plfRows() && src < data.Length)
            {
                // A nonzero first byte is a run length, and the next byte is the value to repeat.
                // A zero first byte starts an escape, and the next byte says which one.
                int count = data[src++] & 255;
                if (count == 0)
                {
                    int code = data[src++] & 255;
                    if (code == 1)
                        break;

                    switch (code)
                    {
                        // Escape 0 ends the line: x goes back to 0 and dst to the start of the
                        // next row.
                        case 0:
                            x = 0;
                            y++;
                            dst = y * pixelWidth;
                            break;
                        // Escape 2 reads two unsigned bytes, moves right and down by those
                        // amounts, and sets dst from the new x and y.
                        case 2:
                            x += data[src++] & 255;
                            y += data[src++] & 255;
                            dst = y * pixelWidth + x;
                            break;
                        // Any other escape value is a literal run of that many pixels. RLE8 takes
                        // one byte per pixel, and RLE4 takes two pixels per byte, high nibble
                        // first.
                        default:
                            if (isRle8)
                            {
                                for (int remaining = code; remaining != 0; remaining--)
                                    result[dst++] = (byte)(data[src++] & 255);
                            }
                            else
                            {
                                int value = 0;
                                for (int n = 0; n < code; n++)
                                {
                                    if ((n & 1) == 0)
                                        value = data[src++] & 255;
                                    result[dst++] = (byte)((n & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }

                            // Literal runs are padded to an even byte count. RLE8 skips one byte
                            // after an odd run. RLE4 uses ceil(code / 2) bytes and skips one when
                            // that count is odd: code 5 uses 3 bytes and skips 1, while code 3
                            // uses 2 and skips none.
                            x += code;
                            if (isRle8)
                            {
                                if ((code & 1) == 1)
                                    src++;
                            }
                            else if ((code & 3) == 1 || (code & 3) == 2)
                            {
                                src++;
                            }
                            break;
                    }
                }
                else
                {
                    // In RLE4 the repeated byte holds two pixel values, which alternate high
                    // nibble then low nibble for the length of the run.
                    int value = data[src++] & 255;
                    if (isRle8)
                    {
                        for (int remaining = count; remaining != 0; remaining--)
                            result[dst++] = (byte)value;
                    }
                    else
                    {
                        for (int n = 0; n < count; n++)
                            result[dst++] = (byte)((n & 1) == 1 ? value & 15 : value >> 4 & 15);
                    }
                    x += count;
                }
            }
        }
        catch
        {
        }
        // Any exception while decoding, such as an index past the end of data or result, is caught
        // above. Decoding then ends and the rows filled so far are returned, with the rest left
        // zero.
        return result;
    }

    private int plfRows() => pixelHeight;

    /// <summary>
    /// Clamps a positive size to the bytes left on a seekable stream. Sizes of zero or less, and
    /// any size on an unseekable stream, are returned as given.
    /// </summary>
    private int LimitToAvailable(int size)
    {
        if (size > 0 && source.CanSeek)
        {
            long available = Math.Max(source.Length - source.Position, 0);
            if (size > available)
                return (int)available;
        }
        return size;
    }

    /// <summary>
    /// Stream.ReadByte returns -1 at end of stream, and masking turns that into 255. Reads past the
    /// end therefore give 255 bytes here instead of failing.
    /// </summary>
    private int ReadByte(Stream input)
    {
        return input.ReadByte() & 255;
    }

    /// <summary>
    /// Values are little-endian: bytes 0x34, 0x12 give 0x1234.
    /// </summary>
    private int ReadUInt16(Stream input)
    {
        int low = ReadByte(input);
        int high = ReadByte(input);
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(Stream input)
    {
        return ReadUInt16(input);
    }

    private long ReadUInt32(Stream input)
    {
        int b0 = ReadByte(input);
        int b1 = ReadByte(input);
        int b2 = ReadByte(input);
        int b3 = ReadByte(input);
        // The int result goes negative when b3 ≥ 128 and is sign-extended to long. The mask brings
        // it back into the range 0 to 4294967295, so bytes FF FF FF FF give 4294967295 and not -1.
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 4294967295L;
    }

    /// <summary>
    /// This builds the same little-endian value as ReadUInt32 but keeps the int sign, so a top byte
    /// of 128 or more gives a negative result.
    /// </summary>
    private int ReadInt32(Stream input)
    {
        int b0 = ReadByte(input);
        int b1 = ReadByte(input);
        int b2 = ReadByte(input);
        int b3 = ReadByte(input);
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }

    private long ReadUnsigned(Stream input)
    {
        return ReadUInt32(input);
    }

    private int ReadSigned(Stream input)
    {
        return ReadInt32(input);
    }

    /// <summary>
    /// Writes two name entries plus width and height, then the pixel data through WriteImage. The
    /// isSaved guard matters because ReleaseResources sets source to null, so a second pass could
    /// not read the data.
    /// </summary>
    internal override void Save()
    {
        if (isSaved)
            return;

        Stream.jwc(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
        Stream.jwc(PdfNamedAction.b("", 0), new PdfName(PdfNamedAction.b("", 0)));
        Stream.jwc(PdfNamedAction.b("", 0), new PdfNumber(pixelWidth));
        Stream.jwc(PdfNamedAction.b("", 0), new PdfNumber(pixelHeight));
        WriteImage();
        isSaved = true;
        Stream.stb(false);
        // Releasing after the write means that any failure in WriteImage leaves source and
        // properties in place and isSaved false.
        ReleaseResources();
    }

    /// <summary>
    /// The index is ignored, and every call goes through the same one-time Save.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Disposing source also closes any stream that Load wrapped in a BufferedStream. On the gdi
    /// path, source is the caller's own stream, which is disposed as well.
    /// </summary>
    private void ReleaseResources()
    {
        if (source != null)
        {
            source.Dispose();
            source = null;
        }

        if (properties != null)
        {
            properties.Clear();
            properties = null;
        }

        if (rawData != null)
            rawData = null;
    }

    #endregion
}
