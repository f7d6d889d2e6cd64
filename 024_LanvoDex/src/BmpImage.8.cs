/*
 * Parses a BMP stream and writes its pixels into a PDF image stream. The constructors end in
 * ReadHeader, which reads the file header (unless skipped), the info header and the palette, and
 * stores the geometry, masks and an imageType code in fields. Save later calls ReadImage, which
 * uses imageType and compression to pick one pixel reader. Each reader turns the padded rows into
 * top-to-bottom rows and hands them to WriteIndexedImage or WriteImageData. No reader seeks, so
 * the pixel data is read from wherever ReadHeader left input, and Save must run after the
 * constructor has finished.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Only ReadHeader and the readers it selects read from input, and ReleaseResources drops input
/// once Save has run. The object is therefore good for a single Save.
/// </summary>
internal sealed class BmpImage : PdfImage
{
    private System.IO.Stream input;
    /// <summary>
    /// Comes from the file header, or from the size argument when that header is skipped. The RLE
    /// readers use it to size the compressed data when imageSize is 0.
    /// </summary>
    private long fileSize;
    /// <summary>
    /// Offset of the pixel data counted from the start of the file. When the file header is
    /// skipped, ReadHeader sets it to the header size and may then add the default palette length.
    /// </summary>
    private long bitmapOffset;
    /// <summary>
    /// BMP compression code from the info header: 0 plain, 1 RLE8, 2 RLE4, 3 bit fields. It stays 0
    /// for the 12-byte header, which has no such field.
    /// </summary>
    private long compression;
    private long imageSize;
    private byte[] palette;
    /// <summary>
    /// Codes 0–3 come from the 12-byte header, 4–9 from the 40/52/56-byte headers and 10–15 from
    /// the 108-byte header. Within each group the code follows the bit depth, and ReadImage
    /// switches on it.
    /// </summary>
    private int imageType;
    /// <summary>
    /// 1 for palette depths, 4 for 32 bpp with a nonzero alpha mask, otherwise 3.
    /// </summary>
    private int componentCount;
    /// <summary>
    /// True when the stored height was positive, meaning the file lists rows from bottom to top.
    /// Every reader flips rows in that case.
    /// </summary>
    private bool isBottomUp;
    private int bitsPerPixel;
    /// <summary>
    /// Channel bit masks, taken either from the header or from depth defaults. ReadRgbBitfields
    /// turns each mask into a shift and a range.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    /// <summary>
    /// Collects header values as they are parsed. It is cleared and set to null in
    /// ReleaseResources.
    /// </summary>
    private Dictionary<string, object> properties;
    private int xPixelsPerMeter;
    private int yPixelsPerMeter;
    /// <summary>
    /// Set by Save, so a second Save returns at once without reading the disposed input.
    /// </summary>
    private bool isSaved;
    private int width;
    private int height;

    public override int Width
    {
        get
        {
            return width;
        }
    }

    public override int Height
    {
        get
        {
            return height;
        }
    }

    public override float PhysicalWidth
    {
        get
        {
            return PdfUnitConvertor.clq;
        }
    }

    public override float PhysicalHeight
    {
        get
        {
            return PdfUnitConvertor.cls;
        }
    }

    internal override System.Drawing.Image GetImage
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// Reads the whole header at once. With skipFileHeader true, the 'BM' file header is not read,
    /// so fileSize comes from size and bitmapOffset starts at 0 until ReadHeader replaces it.
    /// </summary>
    internal BmpImage(System.IO.Stream stream, bool skipFileHeader, int size)
    {
        properties = new Dictionary<string, object>();
        // The 'BM' header would overwrite this value. When that header is skipped, the value stays
        // and later sizes the RLE data when imageSize is 0.
        fileSize = size;
        bitmapOffset = 0L;
        ReadHeader(stream, skipFileHeader);
    }

    /// <summary>
    /// Passes the stream through StreamFactory.pfa and expects the full file header. The byte-array
    /// and file-name constructors both end here.
    /// </summary>
    public BmpImage(System.IO.Stream stream)
        : this(StreamFactory.pfa(stream), false, 0)
    {
    }

    public BmpImage(string fileName)
        : this(System.IO.File.ReadAllBytes(fileName))
    {
    }

    public BmpImage(byte[] data)
        : this(new System.IO.MemoryStream(data))
    {
    }

    private void ReadHeader(System.IO.Stream stream, bool skipFileHeader)
    {
        // A stream used with the file header skipped is taken as given. Any other stream is
        // wrapped in a BufferedStream unless it already is one, because the header is read one
        // byte at a time.
        if (skipFileHeader || stream is System.IO.BufferedStream)
        {
            input = stream;
        }
        else
        {
            input = new System.IO.BufferedStream(stream);
        }

        // The file header is 'B', 'M', the file size, two reserved 16-bit words and the pixel
        // offset. Any other first two bytes throw.
        if (!skipFileHeader)
        {
            if (ReadUnsignedByte(input) != 'B')
            {
                throw new Exception(PdfNamedAction.b("", 8));
            }
            if (ReadUnsignedByte(input) != 'M')
            {
                throw new Exception(PdfNamedAction.b("", 8));
            }
            fileSize = ReadUnsignedInt(input);
            // Reads the two reserved words only to move past them.
            ReadUnsignedShort(input);
            ReadUnsignedShort(input);
            bitmapOffset = ReadUnsignedInt(input);
        }

        // The size of the info header picks the layout. 12 is the OS/2 core header, 40, 52 and 56
        // are the Windows variants, and 108 adds colour-space fields. Any other size throws
        // further down.
        long headerSize = ReadUnsignedInt(input);
        // The 12-byte header stores width and height as unsigned 16-bit values. The height can
        // therefore never be negative, and such images are always bottom-up.
        if (headerSize == 12)
        {
            width = ReadUnsignedShort(input);
            height = ReadUnsignedShort(input);
        }
        else
        {
            width = ReadInt(input);
            height = ReadInt(input);
        }

        int planes = ReadUnsignedShort(input);
        bitsPerPixel = ReadUnsignedShort(input);
        properties[PdfNamedAction.b("", 8)] = planes;
        properties[PdfNamedAction.b("", 8)] = bitsPerPixel;
        // This default is replaced at the end of ReadHeader once the bit depth is known.
        componentCount = 3;
        // With no file header the offset is unknown. Taking the header size here makes the
        // bitmapOffset == headerSize checks below pick default palette sizes.
        if (bitmapOffset == 0L)
        {
            bitmapOffset = headerSize;
        }

        if (headerSize == 12)
        {
            properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
            if (bitsPerPixel == 1)
            {
                imageType = 0;
            }
            else if (bitsPerPixel == 4)
            {
                imageType = 1;
            }
            else if (bitsPerPixel == 8)
            {
                imageType = 2;
            }
            else if (bitsPerPixel == 24)
            {
                imageType = 3;
            }

            // The palette fills the gap between the headers and the pixel data, with 3 bytes per
            // entry here. For example, offset 14 + 12 + 48 = 74 gives (74 − 26) / 3 = 16 entries,
            // or 48 bytes.
            int entries = (int)((bitmapOffset - 14L - headerSize) / 3L);
            int paletteSize = entries * 3;
            // Without a file header there is no gap to measure, so the size follows the depth: 2,
            // 16 or 256 entries of 3 bytes, and none for 24 bpp.
            if (bitmapOffset == headerSize)
            {
                switch (imageType)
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
                // Moves the offset past the assumed palette so that it still marks the start of
                // the pixel data.
                bitmapOffset = headerSize + paletteSize;
            }
            // Reading exactly the palette leaves input at the first pixel byte, which is where
            // ReadImage starts.
            ReadPalette(paletteSize);
        }
        else
        {
            // The 40-byte core fields. They are read in this fixed order after the width, height,
            // planes and depth.
            compression = ReadUnsignedInt(input);
            imageSize = ReadUnsignedInt(input);
            xPixelsPerMeter = ReadInt(input);
            yPixelsPerMeter = ReadInt(input);
            long colorsUsed = ReadUnsignedInt(input);
            long colorsImportant = ReadUnsignedInt(input);

            switch ((int)compression)
            {
                case 0:
                    properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                    break;
                case 1:
                    properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                    break;
                case 2:
                    properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                    break;
                case 3:
                    properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                    break;
            }

            properties[PdfNamedAction.b("", 8)] = xPixelsPerMeter;
            properties[PdfNamedAction.b("", 8)] = yPixelsPerMeter;
            properties[PdfNamedAction.b("", 8)] = colorsUsed;
            properties[PdfNamedAction.b("", 8)] = colorsImportant;

            // The 52- and 56-byte variants share the 40-byte layout and add mask fields after it.
            // Those extra fields are read only for compression 0–2 here.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        // Depth maps to codes 4–9. An unlisted depth leaves imageType unchanged.
                        if (bitsPerPixel == 1)
                        {
                            imageType = 4;
                        }
                        else if (bitsPerPixel == 4)
                        {
                            imageType = 5;
                        }
                        else if (bitsPerPixel == 8)
                        {
                            imageType = 6;
                        }
                        else if (bitsPerPixel == 24)
                        {
                            imageType = 7;
                        }
                        else if (bitsPerPixel == 16)
                        {
                            // The 16 bpp defaults are 5 bits per channel and the 32 bpp defaults 8
                            // bits. A 52- or 56-byte header replaces them just below.
                            imageType = 8;
                            redMask = 0x7C00;
                            greenMask = 0x3E0;
                            blueMask = 0x1F;
                            properties[PdfNamedAction.b("", 8)] = redMask;
                            properties[PdfNamedAction.b("", 8)] = greenMask;
                            properties[PdfNamedAction.b("", 8)] = blueMask;
                        }
                        else if (bitsPerPixel == 32)
                        {
                            imageType = 9;
                            redMask = 0xFF0000;
                            greenMask = 0xFF00;
                            blueMask = 0xFF;
                            properties[PdfNamedAction.b("", 8)] = redMask;
                            properties[PdfNamedAction.b("", 8)] = greenMask;
                            properties[PdfNamedAction.b("", 8)] = blueMask;
                        }

                        // Masks read from the header overwrite the defaults set above. They sit
                        // right after the 40 core bytes and before any palette.
                        if (headerSize >= 52)
                        {
                            redMask = (int)ReadUnsignedInt(input);
                            greenMask = (int)ReadUnsignedInt(input);
                            blueMask = (int)ReadUnsignedInt(input);
                            properties[PdfNamedAction.b("", 8)] = redMask;
                            properties[PdfNamedAction.b("", 8)] = greenMask;
                            properties[PdfNamedAction.b("", 8)] = blueMask;
                        }
                        // Only the 56-byte header carries an alpha mask.
                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadUnsignedInt(input);
                            properties[PdfNamedAction.b("", 8)] = alphaMask;
                        }

                        // Same gap calculation as the 12-byte branch, but with 4 bytes per entry.
                        // For example, offset 62 with a 40-byte header gives (62 − 54) / 4 = 2
                        // entries, or 8 bytes.
                        int entries = (int)((bitmapOffset - 14L - headerSize) / 4L);
                        int paletteSize = entries * 4;
                        // Without a file header the entry count is colorsUsed, or 2, 16 or 256
                        // when that field is 0. Codes 7–9 get no palette.
                        if (bitmapOffset == headerSize)
                        {
                            switch (imageType)
                            {
                                case 4:
                                    paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                                    break;
                                case 5:
                                    paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                                    break;
                                case 6:
                                    paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteSize = 0;
                                    break;
                            }
                            bitmapOffset = headerSize + paletteSize;
                        }
                        // A size of 0 leaves palette null, because ReadPalette returns without
                        // reading.
                        ReadPalette(paletteSize);
                        properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                        break;
                    // For bit-field compression the three masks always follow the header, even in
                    // a 40-byte header. A palette is read only when colorsUsed is nonzero, and an
                    // unlisted depth leaves imageType unchanged.
                    case 3:
                        if (bitsPerPixel == 16)
                        {
                            imageType = 8;
                        }
                        else if (bitsPerPixel == 32)
                        {
                            imageType = 9;
                        }
                        redMask = (int)ReadUnsignedInt(input);
                        greenMask = (int)ReadUnsignedInt(input);
                        blueMask = (int)ReadUnsignedInt(input);
                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadUnsignedInt(input);
                            properties[PdfNamedAction.b("", 8)] = alphaMask;
                        }
                        properties[PdfNamedAction.b("", 8)] = redMask;
                        properties[PdfNamedAction.b("", 8)] = greenMask;
                        properties[PdfNamedAction.b("", 8)] = blueMask;
                        if (colorsUsed != 0L)
                        {
                            int paletteLength = (int)colorsUsed * 4;
                            ReadPalette(paletteLength);
                        }
                        properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                        break;
                    // Any compression code above 3 is rejected here for these header sizes.
                    default:
                        throw new Exception(PdfNamedAction.b("", 8));
                }
            }
            else if (headerSize == 108)
            {
                // The 108-byte header always stores four masks, a colour-space type, nine endpoint
                // values and three gamma values, in that order. All of them are read before the
                // depth is checked.
                properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                redMask = (int)ReadUnsignedInt(input);
                greenMask = (int)ReadUnsignedInt(input);
                blueMask = (int)ReadUnsignedInt(input);
                alphaMask = (int)ReadUnsignedInt(input);
                long colorSpaceType = ReadUnsignedInt(input);
                int redX = ReadInt(input);
                int redY = ReadInt(input);
                int redZ = ReadInt(input);
                int greenX = ReadInt(input);
                int greenY = ReadInt(input);
                int greenZ = ReadInt(input);
                int blueX = ReadInt(input);
                int blueY = ReadInt(input);
                int blueZ = ReadInt(input);
                long gammaRed = ReadUnsignedInt(input);
                long gammaGreen = ReadUnsignedInt(input);
                long gammaBlue = ReadUnsignedInt(input);

                if (bitsPerPixel == 1)
                {
                    imageType = 10;
                }
                else if (bitsPerPixel == 4)
                {
                    imageType = 11;
                }
                else if (bitsPerPixel == 8)
                {
                    imageType = 12;
                }
                else if (bitsPerPixel == 16)
                {
                    imageType = 13;
                    // With no compression the masks read from the header are replaced by the 5-5-5
                    // defaults. The 32 bpp branch below does the same with 8-8-8.
                    if ((int)compression == 0)
                    {
                        redMask = 0x7C00;
                        greenMask = 0x3E0;
                        blueMask = 0x1F;
                    }
                }
                else if (bitsPerPixel == 24)
                {
                    imageType = 14;
                }
                else if (bitsPerPixel == 32)
                {
                    imageType = 15;
                    if ((int)compression == 0)
                    {
                        redMask = 0xFF0000;
                        greenMask = 0xFF00;
                        blueMask = 0xFF;
                    }
                }

                properties[PdfNamedAction.b("", 8)] = redMask;
                properties[PdfNamedAction.b("", 8)] = greenMask;
                properties[PdfNamedAction.b("", 8)] = blueMask;
                properties[PdfNamedAction.b("", 8)] = alphaMask;

                // Same palette sizing as the 40-byte branch, but for codes 10–12.
                int entries = (int)((bitmapOffset - 14L - headerSize) / 4L);
                int paletteSize = entries * 4;
                if (bitmapOffset == headerSize)
                {
                    switch (imageType)
                    {
                        case 10:
                            paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                            break;
                        default:
                            paletteSize = 0;
                            break;
                    }
                    bitmapOffset = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);

                // Type 0 records the endpoints and gammas and then throws, and type 2 also throws.
                // Type 1 continues, and any other value continues without recording anything.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                        properties[PdfNamedAction.b("", 8)] = redX;
                        properties[PdfNamedAction.b("", 8)] = redY;
                        properties[PdfNamedAction.b("", 8)] = redZ;
                        properties[PdfNamedAction.b("", 8)] = greenX;
                        properties[PdfNamedAction.b("", 8)] = greenY;
                        properties[PdfNamedAction.b("", 8)] = greenZ;
                        properties[PdfNamedAction.b("", 8)] = blueX;
                        properties[PdfNamedAction.b("", 8)] = blueY;
                        properties[PdfNamedAction.b("", 8)] = blueZ;
                        properties[PdfNamedAction.b("", 8)] = gammaRed;
                        properties[PdfNamedAction.b("", 8)] = gammaGreen;
                        properties[PdfNamedAction.b("", 8)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", 8));
                    case 1:
                        properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                        break;
                    case 2:
                        properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                        throw new Exception(PdfNamedAction.b("", 8));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 are recorded and then rejected.
                properties[PdfNamedAction.b("", 8)] = PdfNamedAction.b("", 8);
                throw new Exception(PdfNamedAction.b("", 8));
            }
        }

        // The product uses long arithmetic, and Math.Max keeps a zero height from hiding a bad
        // width. For example, 20 000 × 30 000 pixels × 4 bytes exceeds int.MaxValue, so that image
        // is rejected.
        long pixelCount = (long)width * Math.Max(Math.Abs((long)height), 1L);
        // int.MinValue is excluded because Math.Abs(int) on it would throw an OverflowException
        // below.
        if (width < 0 || height == int.MinValue || pixelCount * 4L > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.b("", 8));
        }

        // A height of zero or less means rows are stored top to bottom, and the sign is removed
        // here. Every later size calculation uses the positive height.
        if (height <= 0)
        {
            isBottomUp = false;
            height = Math.Abs(height);
        }
        else
        {
            isBottomUp = true;
        }

        // Unlisted depths fall back to 3 components.
        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            componentCount = 1;
        }
        else if (bitsPerPixel == 16)
        {
            componentCount = 3;
        }
        else if (bitsPerPixel == 32)
        {
            componentCount = alphaMask == 0 ? 3 : 4;
        }
        else
        {
            componentCount = 3;
        }
    }

    /// <summary>
    /// Turns the raw palette into packed 3-byte entries and reverses the first three bytes of each,
    /// so stored blue-green-red becomes red-green-blue. For example, an 8-byte palette with
    /// entrySize 4 gives 2 entries and 6 bytes. Returns null when no palette was read.
    /// </summary>
    private byte[] GetPalette(int entrySize)
    {
        if (palette == null)
        {
            return null;
        }
        // Any extra bytes after the last whole entry are dropped by the integer division.
        byte[] result = new byte[palette.Length / entrySize * 3];
        int count = palette.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            result[target + 2] = palette[source++];
            result[target + 1] = palette[source++];
            result[target] = palette[source];
        }
        return result;
    }

    /// <summary>
    /// Dispatches on imageType. The argument passed to the palette readers is the palette entry
    /// size: 3 for the 12-byte header and 4 otherwise. 4-bit and 8-bit data also switch on
    /// compression, and an RLE code that does not match the depth throws.
    /// </summary>
    private void ReadImage()
    {
        byte[] bdata = null;
        switch (imageType)
        {
            case 0:
                Read1Bit(3);
                break;
            case 1:
                Read4Bit(3);
                break;
            case 2:
                Read8Bit(3);
                break;
            case 3:
                // The buffer holds top-to-bottom RGB rows with no padding.
                bdata = new byte[width * height * 3];
                Read24Bit(bdata);
                break;
            case 4:
                Read1Bit(4);
                break;
            case 5:
                switch ((int)compression)
                {
                    case 0:
                        Read4Bit(4);
                        break;
                    case 2:
                        ReadRle4();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 18));
                }
                break;
            case 6:
                switch ((int)compression)
                {
                    case 0:
                        Read8Bit(4);
                        break;
                    case 1:
                        ReadRle8();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 18));
                }
                break;
            case 7:
                bdata = new byte[width * height * 3];
                Read24Bit(bdata);
                break;
            case 8:
                ReadRgbBitfields(false);
                break;
            case 9:
                ReadRgbBitfields(true);
                break;
            case 10:
                Read1Bit(4);
                break;
            case 11:
                switch ((int)compression)
                {
                    case 0:
                        Read4Bit(4);
                        break;
                    case 2:
                        ReadRle4();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 18));
                }
                break;
            case 12:
                switch ((int)compression)
                {
                    case 0:
                        Read8Bit(4);
                        break;
                    case 1:
                        ReadRle8();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 18));
                }
                break;
            case 13:
                ReadRgbBitfields(false);
                break;
            case 14:
                bdata = new byte[width * height * 3];
                Read24Bit(bdata);
                break;
            case 15:
                ReadRgbBitfields(true);
                break;
        }
    }

    /// <summary>
    /// Records the bit depth and writes the index data. It writes the output of ByteCodec.akrs only
    /// when that is shorter, together with a name entry, and records the length of whatever was
    /// written. It then adds a four-element colour-space array that ends with the converted
    /// palette.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        Stream.joo(PdfNamedAction.b("", 9), new PdfNumber(bitsPerComponent));
        byte[] compressed = ByteCodec.akrs(data);
        // A result that is not shorter than the input is discarded and the raw bytes are written
        // instead.
        if (compressed.Length >= data.Length)
        {
            Stream.sgc(data);
            Stream.joo(PdfNamedAction.b("", 9), new PdfNumber(data.Length));
        }
        else
        {
            Stream.sgc(compressed);
            Stream.joo(PdfNamedAction.b("", 9), new ActionName(PdfNamedAction.b("", 9)));
            Stream.joo(PdfNamedAction.b("", 9), new PdfNumber(compressed.Length));
        }
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new ActionName(PdfNamedAction.b("", 9)));
        colorSpace.Add(new ActionName(PdfNamedAction.b("", 9)));
        byte[] colors = GetPalette(paletteEntrySize);
        int length = colors.Length;
        // The third element is the highest palette index. For example, 256 entries give 768 bytes,
        // so 768 / 3 − 1 = 255.
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new FileSpecValue(colors));
        Stream.joo(PdfNamedAction.b("", 9), colorSpace);
    }

    /// <summary>
    /// Uses the same shorter-of-two rule as WriteIndexedImage. It then adds a colour-space name for
    /// 1 or 3 components, and any other count adds none.
    /// </summary>
    private void WriteImageData(int components, int bitsPerComponent, byte[] data)
    {
        Stream.joo(PdfNamedAction.b("", 13), new PdfNumber(bitsPerComponent));
        byte[] compressed = ByteCodec.akrs(data);
        if (compressed.Length >= data.Length)
        {
            Stream.sgc(data);
            Stream.joo(PdfNamedAction.b("", 13), new PdfNumber(data.Length));
        }
        else
        {
            Stream.sgc(compressed);
            Stream.joo(PdfNamedAction.b("", 13), new ActionName(PdfNamedAction.b("", 13)));
            Stream.joo(PdfNamedAction.b("", 13), new PdfNumber(compressed.Length));
        }
        switch (components)
        {
            case 1:
                Stream.joo(PdfNamedAction.b("", 13), new ActionName(PdfNamedAction.b("", 13)));
                break;
            case 3:
                Stream.joo(PdfNamedAction.b("", 13), new ActionName(PdfNamedAction.b("", 13)));
                break;
        }
    }

    /// <summary>
    /// A size of 0 leaves palette null. A short read throws an IOException rather than keeping a
    /// partial palette.
    /// </summary>
    private void ReadPalette(int size)
    {
        if (size == 0)
        {
            return;
        }
        byte[] data = ReadAvailable(size);
        if (data.Length < size)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", 10));
        }
        palette = data;
        properties[PdfNamedAction.b("", 10)] = palette;
    }

    /// <summary>
    /// Reads up to length bytes in chunks of 4096. It stops early at end of stream, so callers must
    /// check the returned length. A negative length throws, which also catches sizes that went
    /// below zero when cast.
    /// </summary>
    private byte[] ReadAvailable(int length)
    {
        if (length < 0)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", 10));
        }
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        byte[] chunk = new byte[4096];
        while (buffer.Length < length)
        {
            int read = input.Read(chunk, 0, (int)Math.Min(chunk.Length, length - buffer.Length));
            if (read <= 0)
            {
                break;
            }
            buffer.Write(chunk, 0, read);
        }
        return buffer.ToArray();
    }

    /// <summary>
    /// Each BMP row is ceil(width / 8) bytes padded to a multiple of 4. The padding is stripped and
    /// rows are put in top-to-bottom order before writing as 1-bit indices. For example, width 10
    /// gives 2 bytes per row plus 2 padding, so rows are 4 bytes apart.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[(width + 7) / 8 * height];
        int padding = 0;
        int bytesPerLine = (int)Math.Ceiling(width / 8d);
        int remainder = bytesPerLine % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int imageLength = (bytesPerLine + padding) * height;
        byte[] values = new byte[imageLength];
        int bytesRead = 0;
        // Loops because Read may return fewer bytes than asked. If the stream ends early, the
        // remaining bytes stay zero.
        while (bytesRead < imageLength)
        {
            int read = input.Read(values, bytesRead, imageLength - bytesRead);
            if (read <= 0)
            {
                break;
            }
            bytesRead += read;
        }
        if (isBottomUp)
        {
            for (int i = 0; i < height; i++)
            {
                // Row i of the output is taken from the i-th row counted back from the end of the
                // buffer, which turns the bottom-up order around.
                Array.Copy(values, imageLength - (i + 1) * (bytesPerLine + padding), bdata, i * bytesPerLine, bytesPerLine);
            }
        }
        else
        {
            for (int i = 0; i < height; i++)
            {
                Array.Copy(values, i * (bytesPerLine + padding), bdata, i * bytesPerLine, bytesPerLine);
            }
        }
        WriteIndexedImage(bdata, 1, paletteEntrySize);
    }

    /// <summary>
    /// Same layout rules as Read1Bit, with two pixels per byte. For example, width 5 gives 3 bytes
    /// per row plus 1 padding, so rows are 4 bytes apart.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[(width + 1) / 2 * height];
        int padding = 0;
        int bytesPerLine = (int)Math.Ceiling(width / 2d);
        int remainder = bytesPerLine % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int imageLength = (bytesPerLine + padding) * height;
        byte[] values = new byte[imageLength];
        int bytesRead = 0;
        while (bytesRead < imageLength)
        {
            int read = input.Read(values, bytesRead, imageLength - bytesRead);
            if (read <= 0)
            {
                break;
            }
            bytesRead += read;
        }
        if (isBottomUp)
        {
            for (int i = 0; i < height; i++)
            {
                Array.Copy(values, imageLength - (i + 1) * (bytesPerLine + padding), bdata, i * bytesPerLine, bytesPerLine);
            }
        }
        else
        {
            for (int i = 0; i < height; i++)
            {
                Array.Copy(values, i * (bytesPerLine + padding), bdata, i * bytesPerLine, bytesPerLine);
            }
        }
        WriteIndexedImage(bdata, 4, paletteEntrySize);
    }

    /// <summary>
    /// Padding is computed in bits and rounded to a 32-bit boundary. For example, width 5 gives 40
    /// bits, 64 − 40 = 24 bits, so 3 padding bytes and rows 8 bytes apart.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] bdata = new byte[width * height];
        int padding = 0;
        int bitsPerLine = width * 8;
        if (bitsPerLine % 32 != 0)
        {
            padding = (bitsPerLine / 32 + 1) * 32 - bitsPerLine;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int imageLength = (width + padding) * height;
        byte[] values = new byte[imageLength];
        int bytesRead = 0;
        while (bytesRead < imageLength)
        {
            int read = input.Read(values, bytesRead, imageLength - bytesRead);
            if (read <= 0)
            {
                break;
            }
            bytesRead += read;
        }
        if (isBottomUp)
        {
            for (int i = 0; i < height; i++)
            {
                Array.Copy(values, imageLength - (i + 1) * (width + padding), bdata, i * width, width);
            }
        }
        else
        {
            for (int i = 0; i < height; i++)
            {
                Array.Copy(values, i * (width + padding), bdata, i * width, width);
            }
        }
        WriteIndexedImage(bdata, 8, paletteEntrySize);
    }

    /// <summary>
    /// Strips the row padding, reverses each blue-green-red pixel into red-green-blue order, and
    /// writes 3 components of 8 bits. The caller supplies bdata sized width × height × 3.
    /// </summary>
    private void Read24Bit(byte[] bdata)
    {
        int padding = 0;
        int bitsPerLine = width * 24;
        if (bitsPerLine % 32 != 0)
        {
            padding = (bitsPerLine / 32 + 1) * 32 - bitsPerLine;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        // Rows are width × 3 bytes rounded up to a multiple of 4. For example, width 5 gives 15
        // bytes rounded to 16, matching the 1 padding byte computed above.
        int imageLength = (width * 3 + 3) / 4 * 4 * height;
        byte[] values = new byte[imageLength];
        int bytesRead = 0;
        while (bytesRead < imageLength)
        {
            int read = input.Read(values, bytesRead, imageLength - bytesRead);
            if (read <= 0)
            {
                break;
            }
            bytesRead += read;
        }
        int target = 0;
        if (isBottomUp)
        {
            int max = width * height * 3 - 1;
            // Starting at −padding means the first row begins at 0. Adding padding before each row
            // then skips the previous row's padding.
            int source = -padding;
            for (int i = 0; i < height; i++)
            {
                // Output rows are filled from the last row upward. For example, width 2 and height
                // 3 give max = 17, so pass 0 writes from offset 12, which is the last row.
                target = max - (i + 1) * width * 3 + 1;
                source += padding;
                for (int j = 0; j < width; j++)
                {
                    bdata[target + 2] = values[source++];
                    bdata[target + 1] = values[source++];
                    bdata[target] = values[source++];
                    target += 3;
                }
            }
        }
        else
        {
            int source = -padding;
            for (int i = 0; i < height; i++)
            {
                source += padding;
                for (int j = 0; j < width; j++)
                {
                    bdata[target + 2] = values[source++];
                    bdata[target + 1] = values[source++];
                    bdata[target] = values[source++];
                    target += 3;
                }
            }
        }
        WriteImageData(3, 8, bdata);
    }

    /// <summary>
    /// Passes the mask through ByteCodec.akrt with 1 until its lowest bit is set, at most 32 times,
    /// and returns the result. A zero mask never stops the loop early.
    /// </summary>
    private int GetMaskValue(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ByteCodec.akrt(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts how many akrt steps GetMaskValue takes for the same mask. The count is 32 when the
    /// mask is zero.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        for (; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ByteCodec.akrt(mask, 1);
        }
        return shift;
    }

    /// <summary>
    /// Reads 16-bit or 32-bit little-endian pixels one at a time and extracts each channel with its
    /// shift and mask value. Each channel is then scaled to 0–255 and the RGB rows are written top
    /// to bottom.
    /// </summary>
    private void ReadRgbBitfields(bool is32Bit)
    {
        int redValue = GetMaskValue(redMask);
        int redShift = GetMaskShift(redMask);
        int redRange = redValue + 1;
        int greenValue = GetMaskValue(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenRange = greenValue + 1;
        int blueValue = GetMaskValue(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueRange = blueValue + 1;
        byte[] bdata = new byte[width * height * 3];
        int padding = 0;
        // Only 16-bit rows can need padding. For example, width 3 gives 48 bits, which round up to
        // 64, so 2 bytes are skipped after each row. 32-bit rows always end on a 4-byte boundary.
        if (!is32Bit)
        {
            int bitsPerLine = width * 16;
            if (bitsPerLine % 32 != 0)
            {
                padding = (bitsPerLine / 32 + 1) * 32 - bitsPerLine;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int offset = 0;
        int value;
        if (isBottomUp)
        {
            // Rows arrive bottom first, so each one is written starting at row i, from height − 1
            // down to 0.
            for (int i = height - 1; i >= 0; i--)
            {
                offset = width * 3 * i;
                for (int j = 0; j < width; j++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadUnsignedInt(input);
                    }
                    else
                    {
                        value = ReadUnsignedShort(input);
                    }
                    // Scaling is value × 256 / range. With a mask value of 31 (range 32), a
                    // channel value of 31 becomes 248 and 16 becomes 128.
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, redShift) & redValue) * 256 / redRange);
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, greenShift) & greenValue) * 256 / greenRange);
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, blueShift) & blueValue) * 256 / blueRange);
                }
                for (int m = 0; m < padding; m++)
                {
                    input.ReadByte();
                }
            }
        }
        else
        {
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadUnsignedInt(input);
                    }
                    else
                    {
                        value = ReadUnsignedShort(input);
                    }
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, redShift) & redValue) * 256 / redRange);
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, greenShift) & greenValue) * 256 / greenRange);
                    bdata[offset++] = (byte)((ByteCodec.akrt(value, blueShift) & blueValue) * 256 / blueRange);
                }
                for (int m = 0; m < padding; m++)
                {
                    input.ReadByte();
                }
            }
        }
        WriteImageData(3, 8, bdata);
    }

    /// <summary>
    /// Reads the compressed data, decodes it to one index byte per pixel, flips the rows when the
    /// image is bottom-up, and writes 8-bit indices with 4-byte palette entries.
    /// </summary>
    private void ReadRle8()
    {
        // imageSize may be 0 in the header. The length then falls back to the file size minus the
        // pixel offset.
        int imageLength = (int)imageSize;
        if (imageLength == 0)
        {
            imageLength = (int)(fileSize - bitmapOffset);
        }
        byte[] values = ReadAvailable(imageLength);
        byte[] val = DecodeRle(true, values);
        imageLength = width * height;
        if (isBottomUp)
        {
            // Row i of the output is copied from the i-th row counted back from the end of the
            // decoded buffer.
            byte[] temp = new byte[val.Length];
            int bytesPerScanline = width;
            for (int i = 0; i < height; i++)
            {
                Array.Copy(val, imageLength - (i + 1) * bytesPerScanline, temp, i * bytesPerScanline, bytesPerScanline);
            }
            val = temp;
        }
        WriteIndexedImage(val, 8, 4);
    }

    /// <summary>
    /// DecodeRle yields one nibble value per byte. The rows are flipped if needed, then packed two
    /// pixels per byte, and the result is written as 4-bit indices.
    /// </summary>
    private void ReadRle4()
    {
        int imageLength = (int)imageSize;
        if (imageLength == 0)
        {
            imageLength = (int)(fileSize - bitmapOffset);
        }
        byte[] values = ReadAvailable(imageLength);
        byte[] val = DecodeRle(false, values);
        if (isBottomUp)
        {
            byte[] inverted = val;
            val = new byte[width * height];
            int target = 0;
            for (int i = height - 1; i >= 0; i--)
            {
                int source = i * width;
                int end = target + width;
                while (target != end)
                {
                    val[target++] = inverted[source++];
                }
            }
        }
        // Each packed row is (width + 1) / 2 bytes. For example, with width 3, pixels a, b and c
        // become (a << 4 | b) and (c << 4).
        int stride = (width + 1) / 2;
        byte[] bdata = new byte[stride * height];
        int pointer = 0;
        int lineStart = 0;
        for (int h = 0; h < height; h++)
        {
            for (int w = 0; w < width; w++)
            {
                if ((w & 1) == 0)
                {
                    // Even columns start a new byte in the high nibble, and odd columns are ORed
                    // into the low nibble of that byte.
                    bdata[lineStart + w / 2] = (byte)(val[pointer++] << 4);
                }
                else
                {
                    bdata[lineStart + w / 2] |= (byte)(val[pointer++] & 15);
                }
            }
            lineStart += stride;
        }
        WriteIndexedImage(bdata, 4, 4);
    }

    /// <summary>
    /// Decodes BMP run-length data into one value per pixel. A nonzero count byte repeats the next
    /// byte (or its two nibbles in turn) that many times. A zero byte starts an escape: 0 ends a
    /// line, 1 ends the bitmap, 2 moves by dx and dy, and larger values copy that many literal
    /// pixels.
    /// </summary>
    private byte[] DecodeRle(bool is8, byte[] values)
    {
        byte[] result = new byte[width * height];
        // Any exception, for example from running past either array, ends decoding. The partially
        // filled result is then returned, with the undecoded pixels left at zero.
        try
        {
            int pointer = 0;
            int x = 0;
            int position = 0;
            int y = 0;
            while (y < height && pointer < values.Length)
            {
                int count = values[pointer++] & 255;
                if (count != 0)
                {
                    int value = values[pointer++] & 255;
                    if (is8)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            result[position++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // In 4-bit mode the run alternates the high nibble and then the low
                            // nibble of the value byte, starting with the high one.
                            result[position++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
                        }
                    }
                    x += count;
                }
                else
                {
                    count = values[pointer++] & 255;
                    if (count == 1)
                    {
                        break;
                    }
                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            // End of line moves to the start of the next row no matter how many
                            // pixels the current row received.
                            position = y * width;
                            break;
                        case 2:
                            // The two delta bytes are unsigned offsets added to the current column
                            // and row.
                            x += values[pointer++] & 255;
                            y += values[pointer++] & 255;
                            position = y * width + x;
                            break;
                        default:
                            if (is8)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    result[position++] = (byte)(values[pointer++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = values[pointer++] & 255;
                                    }
                                    result[position++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
                                }
                            }
                            x += count;
                            // Literal runs are padded to a 16-bit boundary. 8-bit runs skip a byte
                            // when the count is odd. A 4-bit run uses ceil(count / 2) bytes, which
                            // is odd when count & 3 is 1 or 2. For example, 5 pixels use 3 bytes
                            // plus 1 pad, and 4 pixels use 2 bytes with none.
                            if (is8)
                            {
                                if ((count & 1) == 1)
                                {
                                    pointer++;
                                }
                            }
                            else if ((count & 3) == 1 || (count & 3) == 2)
                            {
                                pointer++;
                            }
                            break;
                    }
                }
            }
        }
        catch
        {
        }
        return result;
    }

    /// <summary>
    /// At end of stream ReadByte returns −1, and the mask turns that into 255 instead of signalling
    /// the end.
    /// </summary>
    private int ReadUnsignedByte(System.IO.Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Little-endian: the first byte read is the low byte.
    /// </summary>
    private int ReadWord(System.IO.Stream stream)
    {
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        return ((high << 8) | low) & 65535;
    }

    private int ReadUnsignedShort(System.IO.Stream stream)
    {
        return ReadWord(stream);
    }

    private long ReadDWord(System.IO.Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        // The shifts run in int, so a top byte of 0x80 or more gives a negative value. Widening to
        // long then sign-extends it, and the mask clears the upper 32 bits to give the unsigned
        // value.
        long value = (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
        return value & 4294967295L;
    }

    /// <summary>
    /// Same little-endian order as ReadDWord, kept as a signed int so that negative heights
    /// survive.
    /// </summary>
    private int ReadLong(System.IO.Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        return (b4 << 24) | (b3 << 16) | (b2 << 8) | b1;
    }

    private long ReadUnsignedInt(System.IO.Stream stream)
    {
        return ReadDWord(stream);
    }

    private int ReadInt(System.IO.Stream stream)
    {
        return ReadLong(stream);
    }

    /// <summary>
    /// Writes four image dictionary entries, then ReadImage reads the pixels and writes the stream
    /// data. isSaved is set, Stream.sga(false) is called and the resources are released. Later
    /// calls return at once.
    /// </summary>
    internal override void Save()
    {
        if (isSaved)
        {
            return;
        }
        Stream.joo(PdfNamedAction.b("", 11), new ActionName(PdfNamedAction.b("", 11)));
        Stream.joo(PdfNamedAction.b("", 11), new ActionName(PdfNamedAction.b("", 11)));
        Stream.joo(PdfNamedAction.b("", 11), new PdfNumber(width));
        Stream.joo(PdfNamedAction.b("", 11), new PdfNumber(height));
        // Reads from input as ReadHeader left it, so nothing may read from or reposition input
        // between the constructor and this call.
        ReadImage();
        isSaved = true;
        Stream.sga(false);
        // Releases input only after the pixels are written and isSaved is set.
        ReleaseResources();
    }

    /// <summary>
    /// The index is ignored and every call goes to Save().
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Disposes input, which is either the given stream or a BufferedStream over it, so the
    /// caller's stream is not usable afterwards. It also clears properties and drops the palette.
    /// Each step checks for null first, so the method does nothing on a second call.
    /// </summary>
    private void ReleaseResources()
    {
        if (input != null)
        {
            input.Dispose();
            input = null;
        }
        if (properties != null)
        {
            properties.Clear();
            properties = null;
        }
        if (palette != null)
        {
            palette = null;
        }
    }
}
