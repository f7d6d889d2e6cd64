/*
 * Parses a BMP image, with or without its 14-byte file header, and turns its pixels into a PDF
 * image stream. The constructors lead to ReadFromStream, which reads the file header and then
 * either the 12-byte core header or an info header, sets imageType, the colour masks and the row
 * order, and reads the colour table into data. Save later calls WriteImageData, which picks a
 * per-format reader for imageType. The reader builds top-down pixel rows and passes them to
 * WriteIndexedImage or WriteImage, and after that Dispose releases the input. No code in this
 * class seeks to bitmapOffset, so pixel reading continues from wherever header and palette reading
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Represents a bitmap (BMP) image supported by PDF.
/// </summary>
internal sealed class RawPdfImage : PdfImage
{
    /// <summary>
    /// Set once in ReadFromStream. Headers, palette and pixels are read from it in sequence, and
    /// Dispose closes it.
    /// </summary>
    private Stream inputStream;
    private long fileSize;
    /// <summary>
    /// Offset of the pixel data. When it is unknown it is replaced by headerSize, and the palette
    /// readers test for that to choose default colour table sizes.
    /// </summary>
    private long bitmapOffset;
    private long compression;
    private long imageSize;
    /// <summary>
    /// The raw colour table bytes in BGR or BGRX order. It stays null when no colour table was
    /// read.
    /// </summary>
    private byte[] data;
    /// <summary>
    /// Format code chosen from header size, compression and bit count. Values 0–3 come from the
    /// core header, 4–9 from 40/52/56-byte headers and 10–15 from the 108-byte header, and
    /// WriteImageData dispatches on it.
    /// </summary>
    private int imageType;
    /// <summary>
    /// Colour components per pixel: 1 for 1/4/8-bit indexed data, 4 for 32-bit data with a non-zero
    /// alpha mask, otherwise 3.
    /// </summary>
    private int componentCount;
    /// <summary>
    /// True when the header height is positive, meaning rows are stored last row first. The readers
    /// then reverse the row order so the output is top-down.
    /// </summary>
    private bool isBottomUp;
    private int bitCount;
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    private int xPixelsPerMeter;
    private int yPixelsPerMeter;
    private int width;
    private int height;
    /// <summary>
    /// Header values stored under encoded keys as they are parsed. Dispose clears it and sets it to
    /// null.
    /// </summary>
    private Dictionary<string, object> dictionary;
    /// <summary>
    /// Guards Save so the pixel data is written and the input released only once.
    /// </summary>
    private bool isSaved;

    /// <summary>
    /// Gets the image width.
    /// </summary>
    public override int GetWidth()
    {
        return width;
    }

    /// <summary>
    /// Gets the image height.
    /// </summary>
    public override int GetHeight()
    {
        return height;
    }

    /// <summary>
    /// Gets the horizontal resolution.
    /// </summary>
    public override float GetHorizontalResolution()
    {
        // Returns a fixed constant from PdfUnitConvertor rather than the pixels-per-meter values
        // read from the header.
        return PdfUnitConvertor.PixelsPerInchX;
    }

    /// <summary>
    /// Gets the vertical resolution.
    /// </summary>
    public override float GetVerticalResolution()
    {
        return PdfUnitConvertor.PixelsPerInchY;
    }

    /// <summary>
    /// Always returns null, so no thumbnail is produced for this image.
    /// </summary>
    internal override Image GetThumbnail()
    {
        return null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RawPdfImage"/> class.
    /// </summary>
    /// <param name="stream">The image file stream.</param>
    public RawPdfImage(Stream stream) : this((Stream)StreamDecoder.ᜀ(stream), false, 0)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RawPdfImage"/> class.
    /// </summary>
    /// <param name="fileName">The image file name.</param>
    public RawPdfImage(string fileName) : this(File.ReadAllBytes(fileName))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:RawPdfImage"/> class.
    /// </summary>
    /// <param name="bytes">The image bytes.</param>
    public RawPdfImage(byte[] bytes) : this(new MemoryStream(bytes))
    {
    }

    /// <summary>
    /// fileSize starts as length, and the public constructors pass 0. A file header replaces it;
    /// without one it is used only when an RLE image has an imageSize of zero.
    /// </summary>
    internal RawPdfImage(Stream stream, bool isHeaderless, int length)
    {
        dictionary = new Dictionary<string, object>();
        fileSize = length;
        bitmapOffset = 0;
        ReadFromStream(stream, isHeaderless);
    }

    /// <summary>
    /// Reads the bitmap headers and the color table.
    /// </summary>
    /// <param name="stream">The stream.</param>
    /// <param name="isHeaderless">True when the stream has no file header.</param>
    private void ReadFromStream(Stream stream, bool isHeaderless)
    {
        // Headerless streams and streams that are already a BufferedStream are used as they are.
        // Any other stream is wrapped so the many single-byte reads go through a buffer.
        if (isHeaderless || stream is BufferedStream)
        {
            inputStream = stream;
        }
        else
        {
            inputStream = new BufferedStream(stream);
        }

        if (!isHeaderless)
        {
            // The first two bytes must be ASCII 'B' (66) and 'M' (77), the BMP signature, or
            // parsing stops with an exception.
            if (ReadByteValue(inputStream) != 66 || ReadByteValue(inputStream) != 77)
            {
                throw new Exception(PdfNamedAction.b("", 2));
            }
            // Reads the file size, skips the two reserved 16-bit fields, and reads the offset of
            // the pixel data from the start of the file.
            fileSize = ReadUInt32(inputStream);
            ReadUInt16(inputStream);
            ReadUInt16(inputStream);
            bitmapOffset = ReadUInt32(inputStream);
        }

        // The first field of every DIB header is its own size, and the format is chosen by that
        // size.
        long headerSize = ReadUInt32(inputStream);
        // A 12-byte core header stores width and height as unsigned 16-bit values. Larger headers
        // use signed 32-bit values, so only they can give a negative height.
        if (headerSize == 12)
        {
            width = ReadUInt16(inputStream);
            height = ReadUInt16(inputStream);
        }
        else
        {
            width = ReadInt32(inputStream);
            height = ReadInt32(inputStream);
        }

        int planes = ReadUInt16(inputStream);
        bitCount = ReadUInt16(inputStream);
        // Stores the plane count and the bit count in the dictionary under encoded keys.
        dictionary[PdfNamedAction.b("", 2)] = planes;
        dictionary[PdfNamedAction.b("", 2)] = bitCount;
        componentCount = 3;

        // A zero offset occurs for headerless input and for a file header whose offset field is
        // zero. Making it equal to headerSize is the signal the palette readers use to fall back
        // to default table sizes.
        if (bitmapOffset == 0)
        {
            bitmapOffset = headerSize;
        }

        if (headerSize == 12)
        {
            ReadCoreHeader(headerSize);
        }
        else
        {
            ReadInfoHeader(headerSize);
        }

        // Positive height means bottom-up rows. A negative height means top-down rows and is made
        // positive here, so height is never negative after this. A height of 0 counts as top-down.
        if (height > 0)
        {
            isBottomUp = true;
        }
        else
        {
            isBottomUp = false;
            height = Math.Abs(height);
        }

        // Computed after the header readers because alphaMask is only known once ReadInfoHeader
        // has run.
        if (bitCount == 1 || bitCount == 4 || bitCount == 8)
        {
            componentCount = 1;
        }
        else if (bitCount == 32 && alphaMask != 0)
        {
            componentCount = 4;
        }
        else
        {
            componentCount = 3;
        }
    }

    /// <summary>
    /// Reads the rest of a 12 byte core header and its color table.
    /// </summary>
    private void ReadCoreHeader(long headerSize)
    {
        // Stores an encoded name in the dictionary for the core header format.
        dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);

        // Only bit counts 1, 4, 8 and 24 set a type here; any other bit count leaves imageType at
        // its current value.
        switch (bitCount)
        {
            case 1:
                imageType = 0;
                break;
            case 4:
                imageType = 1;
                break;
            case 8:
                imageType = 2;
                break;
            case 24:
                imageType = 3;
                break;
        }

        // The colour table fills the gap between the 14-byte file header plus the DIB header and
        // the pixel offset, rounded down to whole 3-byte entries. For example, an offset of 32
        // with a 12-byte header gives (32 − 14 − 12) / 3 × 3 = 6 bytes, which is two entries.
        int paletteSize = checked((int)((bitmapOffset - 14 - headerSize) / 3) * 3);
        // Without a usable offset the table size is the full palette for the bit depth, at 3 bytes
        // per entry: 2, 16 or 256 entries, and none for 24-bit. The offset is then moved past that
        // table.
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
            bitmapOffset = headerSize + paletteSize;
        }
        // A size of 0 reads nothing, so data remains null for 24-bit core images.
        ReadPalette(paletteSize);
    }

    /// <summary>
    /// Reads the rest of an info header (40, 52, 56 or 108 bytes) and its color table.
    /// </summary>
    private void ReadInfoHeader(long headerSize)
    {
        // Reads the rest of the 40-byte base fields in file order. Every header size handled below
        // starts with these fields.
        compression = ReadUInt32(inputStream);
        imageSize = ReadUInt32(inputStream);
        xPixelsPerMeter = ReadInt32(inputStream);
        yPixelsPerMeter = ReadInt32(inputStream);
        long colorsUsed = ReadUInt32(inputStream);
        long colorsImportant = ReadUInt32(inputStream);

        // Compression values 0–3 each store an encoded name. Other values store nothing here; for
        // 40/52/56-byte headers they reach the throwing default case below.
        switch ((int)compression)
        {
            case 0:
                dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                break;
            case 1:
                dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                break;
            case 2:
                dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                break;
            case 3:
                dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                break;
        }

        // Stores the resolution and colour count fields under encoded keys.
        dictionary[PdfNamedAction.b("", 2)] = xPixelsPerMeter;
        dictionary[PdfNamedAction.b("", 2)] = yPixelsPerMeter;
        dictionary[PdfNamedAction.b("", 2)] = colorsUsed;
        dictionary[PdfNamedAction.b("", 2)] = colorsImportant;

        // 40, 52 and 56-byte headers share one layout, and the larger two add mask fields at its
        // end. For the uncompressed and RLE compression values the type comes from the bit count.
        if (headerSize == 40 || headerSize == 52 || headerSize == 56)
        {
            switch ((int)compression)
            {
                case 0:
                case 1:
                case 2:
                    switch (bitCount)
                    {
                        case 1:
                            imageType = 4;
                            break;
                        case 4:
                            imageType = 5;
                            break;
                        case 8:
                            imageType = 6;
                            break;
                        case 24:
                            imageType = 7;
                            break;
                        // 16-bit data without explicit masks uses the 5-5-5 layout: red 0x7C00,
                        // green 0x3E0 and blue 0x1F, with 5 bits each.
                        case 16:
                            imageType = 8;
                            redMask = 0x7C00;
                            greenMask = 0x3E0;
                            blueMask = 0x1F;
                            dictionary[PdfNamedAction.b("", 2)] = redMask;
                            dictionary[PdfNamedAction.b("", 2)] = greenMask;
                            dictionary[PdfNamedAction.b("", 2)] = blueMask;
                            break;
                        // 32-bit data without explicit masks uses 8 bits per colour, with red in
                        // the third byte and blue in the lowest.
                        case 32:
                            imageType = 9;
                            redMask = 0xFF0000;
                            greenMask = 0xFF00;
                            blueMask = 0xFF;
                            dictionary[PdfNamedAction.b("", 2)] = redMask;
                            dictionary[PdfNamedAction.b("", 2)] = greenMask;
                            dictionary[PdfNamedAction.b("", 2)] = blueMask;
                            break;
                    }

                    // Headers of 52 bytes or more carry their own red, green and blue masks, which
                    // replace the defaults just set.
                    if (headerSize >= 52)
                    {
                        redMask = (int)ReadUInt32(inputStream);
                        greenMask = (int)ReadUInt32(inputStream);
                        blueMask = (int)ReadUInt32(inputStream);
                        dictionary[PdfNamedAction.b("", 2)] = redMask;
                        dictionary[PdfNamedAction.b("", 2)] = greenMask;
                        dictionary[PdfNamedAction.b("", 2)] = blueMask;
                    }
                    // Only the 56-byte header also carries an alpha mask, and a non-zero alpha
                    // mask later makes componentCount 4 for 32-bit images.
                    if (headerSize == 56)
                    {
                        alphaMask = (int)ReadUInt32(inputStream);
                        dictionary[PdfNamedAction.b("", 2)] = alphaMask;
                    }

                    // Reads the colour table that follows the header. It comes after any mask
                    // fields, so the masks must be read first.
                    ReadInfoPalette(headerSize, colorsUsed);
                    dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                // With compression 3 the three masks always follow the 40-byte fields and are read
                // here. Only 16 and 32-bit counts set a type.
                case 3:
                    if (bitCount == 16)
                    {
                        imageType = 8;
                    }
                    else if (bitCount == 32)
                    {
                        imageType = 9;
                    }
                    redMask = (int)ReadUInt32(inputStream);
                    greenMask = (int)ReadUInt32(inputStream);
                    blueMask = (int)ReadUInt32(inputStream);
                    if (headerSize == 56)
                    {
                        alphaMask = (int)ReadUInt32(inputStream);
                        dictionary[PdfNamedAction.b("", 2)] = alphaMask;
                    }
                    dictionary[PdfNamedAction.b("", 2)] = redMask;
                    dictionary[PdfNamedAction.b("", 2)] = greenMask;
                    dictionary[PdfNamedAction.b("", 2)] = blueMask;

                    // A colour table is read only when colorsUsed is non-zero, at 4 bytes per
                    // entry.
                    if (colorsUsed != 0)
                    {
                        ReadPalette(checked((int)colorsUsed * 4));
                    }
                    dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                default:
                    // Any compression value other than 0–3 stops parsing with an exception.
                    throw new Exception(PdfNamedAction.b("", 2));
            }
        }
        else if (headerSize == 108)
        {
            dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
            redMask = (int)ReadUInt32(inputStream);
            greenMask = (int)ReadUInt32(inputStream);
            blueMask = (int)ReadUInt32(inputStream);
            alphaMask = (int)ReadUInt32(inputStream);
            long colorSpaceType = ReadUInt32(inputStream);
            int redX = ReadInt32(inputStream);
            int redY = ReadInt32(inputStream);
            int redZ = ReadInt32(inputStream);
            int greenX = ReadInt32(inputStream);
            int greenY = ReadInt32(inputStream);
            int greenZ = ReadInt32(inputStream);
            int blueX = ReadInt32(inputStream);
            int blueY = ReadInt32(inputStream);
            int blueZ = ReadInt32(inputStream);
            long gammaRed = ReadUInt32(inputStream);
            long gammaGreen = ReadUInt32(inputStream);
            long gammaBlue = ReadUInt32(inputStream);

            switch (bitCount)
            {
                case 1:
                    imageType = 10;
                    break;
                case 4:
                    imageType = 11;
                    break;
                case 8:
                    imageType = 12;
                    break;
                case 16:
                    imageType = 13;
                    // For uncompressed 16 and 32-bit data the default masks replace the masks read
                    // from the header. Other compression values keep the masks that were read.
                    if ((int)compression == 0)
                    {
                        redMask = 0x7C00;
                        greenMask = 0x3E0;
                        blueMask = 0x1F;
                    }
                    break;
                case 24:
                    imageType = 14;
                    break;
                case 32:
                    imageType = 15;
                    if ((int)compression == 0)
                    {
                        redMask = 0xFF0000;
                        greenMask = 0xFF00;
                        blueMask = 0xFF;
                    }
                    break;
            }

            dictionary[PdfNamedAction.b("", 2)] = redMask;
            dictionary[PdfNamedAction.b("", 2)] = greenMask;
            dictionary[PdfNamedAction.b("", 2)] = blueMask;
            dictionary[PdfNamedAction.b("", 2)] = alphaMask;

            ReadInfoPalette(headerSize, colorsUsed);

            // Colour space type 0 stores its endpoints and gamma values and then throws. Type 2
            // throws. Type 1 and any other value continue without an exception.
            switch ((int)colorSpaceType)
            {
                case 0:
                    dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    dictionary[PdfNamedAction.b("", 2)] = redX;
                    dictionary[PdfNamedAction.b("", 2)] = redY;
                    dictionary[PdfNamedAction.b("", 2)] = redZ;
                    dictionary[PdfNamedAction.b("", 2)] = greenX;
                    dictionary[PdfNamedAction.b("", 2)] = greenY;
                    dictionary[PdfNamedAction.b("", 2)] = greenZ;
                    dictionary[PdfNamedAction.b("", 2)] = blueX;
                    dictionary[PdfNamedAction.b("", 2)] = blueY;
                    dictionary[PdfNamedAction.b("", 2)] = blueZ;
                    dictionary[PdfNamedAction.b("", 2)] = gammaRed;
                    dictionary[PdfNamedAction.b("", 2)] = gammaGreen;
                    dictionary[PdfNamedAction.b("", 2)] = gammaBlue;
                    throw new Exception(PdfNamedAction.b("", 2));
                case 1:
                    dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    break;
                case 2:
                    dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
                    throw new Exception(PdfNamedAction.b("", 2));
            }
        }
        else
        {
            // Header sizes other than 12, 40, 52, 56 and 108 are rejected.
            dictionary[PdfNamedAction.b("", 2)] = PdfNamedAction.b("", 2);
            throw new Exception(PdfNamedAction.b("", 2));
        }
    }

    /// <summary>
    /// Reads the four byte color table that follows an info header.
    /// </summary>
    private void ReadInfoPalette(long headerSize, long colorsUsed)
    {
        // Like the core palette calculation, but with 4-byte entries. For example, an offset of
        // 1078 with a 40-byte header gives (1078 − 14 − 40) / 4 × 4 = 1024 bytes, which is 256
        // entries.
        int paletteSize = checked((int)((bitmapOffset - 14 - headerSize) / 4) * 4);
        // Without a usable offset, indexed types use colorsUsed entries, or the full 2, 16 or 256
        // entries when colorsUsed is 0. Direct colour types get no table.
        if (bitmapOffset == headerSize)
        {
            switch (imageType)
            {
                case 4:
                case 10:
                    paletteSize = checked((int)(colorsUsed == 0 ? 2 : colorsUsed) * 4);
                    break;
                case 5:
                case 11:
                    paletteSize = checked((int)(colorsUsed == 0 ? 16 : colorsUsed) * 4);
                    break;
                case 6:
                case 12:
                    paletteSize = checked((int)(colorsUsed == 0 ? 256 : colorsUsed) * 4);
                    break;
                default:
                    paletteSize = 0;
                    break;
            }
            bitmapOffset = headerSize + paletteSize;
        }
        ReadPalette(paletteSize);
    }

    /// <summary>
    /// Reads the color table.
    /// </summary>
    /// <param name="length">The number of bytes of the color table.</param>
    private void ReadPalette(int length)
    {
        // A zero length returns early and leaves data unchanged.
        if (length == 0)
        {
            return;
        }

        data = ReadAvailable(length);
        // ReadAvailable stops at end of stream. A table shorter than requested is treated as an
        // error instead of a partial palette.
        if (data.Length < length)
        {
            throw new IOException(PdfNamedAction.b("", 15));
        }
        dictionary[PdfNamedAction.b("", 15)] = data;
    }

    /// <summary>
    /// Converts the color table from BGR(X) entries to RGB entries.
    /// </summary>
    /// <param name="entrySize">The size of one color table entry.</param>
    private byte[] GetPaletteRgb(int entrySize)
    {
        if (data == null)
        {
            return null;
        }

        // Any trailing bytes that do not fill a whole entry are ignored. The fourth byte of a
        // 4-byte entry is skipped.
        int count = data.Length / entrySize;
        byte[] rgb = new byte[count * 3];
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            // Entries are stored blue first, so the bytes are reversed. For example, the entry 10,
            // 20, 30, 0 becomes the RGB triple 30, 20, 10.
            rgb[target + 2] = data[source++];
            rgb[target + 1] = data[source++];
            rgb[target] = data[source];
        }
        return rgb;
    }

    /// <summary>
    /// Reads the pixel data and writes it into the image stream.
    /// </summary>
    private void WriteImageData()
    {
        // Core types (0–2) read 3-byte palette entries and info types read 4-byte entries. All
        // three 24-bit types share one RGB reader.
        switch (imageType)
        {
            case 0:
                Read1BitImage(3);
                break;
            case 1:
                Read4BitImage(3);
                break;
            case 2:
                Read8BitImage(3);
                break;
            case 3:
            case 7:
            case 14:
                ReadRgbImage(new byte[checked(width * height * 3)]);
                break;
            // 1-bit types do not check the compression value.
            case 4:
            case 10:
                Read1BitImage(4);
                break;
            case 5:
            case 11:
                // 4-bit data may be uncompressed (0) or RLE4 (2). 8-bit data may be uncompressed
                // (0) or RLE8 (1). Any other value throws.
                switch ((int)compression)
                {
                    case 0:
                        Read4BitImage(4);
                        break;
                    case 2:
                        ReadRle4Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 11));
                }
                break;
            case 6:
            case 12:
                switch ((int)compression)
                {
                    case 0:
                        Read8BitImage(4);
                        break;
                    case 1:
                        ReadRle8Image();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 11));
                }
                break;
            // Types 8 and 13 are 16-bit mask images, and types 9 and 15 are 32-bit mask images.
            case 8:
            case 13:
                ReadBitFieldsImage(false);
                break;
            case 9:
            case 15:
                ReadBitFieldsImage(true);
                break;
        }
    }

    /// <summary>
    /// Writes indexed pixel data together with its color table.
    /// </summary>
    private void WriteIndexedImage(byte[] pixels, int bitsPerComponent, int paletteEntrySize)
    {
        ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 13), new IntegerObject(bitsPerComponent));
        // The pixel bytes go through ImageCodec.ᜁ. If the result is not smaller, the raw bytes are
        // written with their own length, otherwise the smaller result is written with an extra
        // name entry and its length.
        byte[] compressed = ImageCodec.ᜁ(pixels);
        if (compressed.Length >= pixels.Length)
        {
            Stream.ᜁ(pixels);
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 13), new IntegerObject(pixels.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 13), new NameObject(PdfNamedAction.b("", 13)));
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 13), new IntegerObject(compressed.Length));
        }

        // Builds a four-element array: two names, the highest palette index, and the RGB table.
        // For a 2-entry palette the table has 6 bytes and the index is 6 / 3 − 1 = 1.
        DictionaryObject colorSpace = new DictionaryObject();
        colorSpace.ᜃ(new NameObject(PdfNamedAction.b("", 13)));
        colorSpace.ᜃ(new NameObject(PdfNamedAction.b("", 13)));
        byte[] rgb = GetPaletteRgb(paletteEntrySize);
        int length = rgb.Length;
        colorSpace.ᜃ(new IntegerObject(length / 3 - 1));
        colorSpace.ᜃ(new ArrayObject(rgb));
        ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 13), colorSpace);
    }

    /// <summary>
    /// Writes direct color pixel data.
    /// </summary>
    private void WriteImage(int colorSpace, int bitsPerComponent, byte[] pixels)
    {
        ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new IntegerObject(bitsPerComponent));
        byte[] compressed = ImageCodec.ᜁ(pixels);
        if (compressed.Length >= pixels.Length)
        {
            Stream.ᜁ(pixels);
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new IntegerObject(pixels.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new NameObject(PdfNamedAction.b("", 4)));
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new IntegerObject(compressed.Length));
        }

        // Only values 1 and 3 add a colour space name. Every caller in this class passes 3.
        switch (colorSpace)
        {
            case 1:
                ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new NameObject(PdfNamedAction.b("", 4)));
                break;
            case 3:
                ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 4), new NameObject(PdfNamedAction.b("", 4)));
                break;
        }
    }

    /// <summary>
    /// Reads up to the given number of bytes from the input stream.
    /// </summary>
    private void ReadFully(byte[] buffer, int length)
    {
        // Loops because Read may return fewer bytes than asked for. It stops quietly at end of
        // stream, so the unread tail of buffer keeps its zero bytes.
        int offset = 0;
        while (offset < length)
        {
            int read = inputStream.Read(buffer, offset, length - offset);
            if (read <= 0)
            {
                break;
            }
            offset += read;
        }
    }

    /// <summary>
    /// Reads up to the given number of bytes from the input stream and returns the bytes read.
    /// </summary>
    private byte[] ReadAvailable(int length)
    {
        // A negative length can come from a size field that does not fit in an int, or from
        // fileSize being smaller than bitmapOffset, and it is reported as an overflow.
        if (length < 0)
        {
            throw new OverflowException();
        }
        MemoryStream result = new MemoryStream();
        // Reads in chunks of at most 4096 bytes. The returned array is shorter than length if the
        // stream ends first, and a length of 0 returns an empty array.
        byte[] chunk = new byte[Math.Min(length, 4096)];
        while (result.Length < length)
        {
            int read = inputStream.Read(chunk, 0, (int)Math.Min(chunk.Length, length - result.Length));
            if (read <= 0)
            {
                break;
            }
            result.Write(chunk, 0, read);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Reads padded rows of indexed pixels into a top-down array.
    /// </summary>
    private void ReadRows(byte[] pixels, int rowSize, int padding)
    {
        // Reads the whole padded block at once and copies only the rowSize data bytes of each row,
        // dropping the padding. For example, rowSize 3, padding 1 and height 2 give stride 4 and 8
        // bytes; when bottom-up, output row 0 comes from offset 8 − 4 = 4.
        int stride = rowSize + padding;
        int length = checked(stride * height);
        byte[] buffer = new byte[length];
        ReadFully(buffer, length);

        for (int row = 0; row < height; row++)
        {
            if (isBottomUp)
            {
                Array.Copy(buffer, length - (row + 1) * stride, pixels, row * rowSize, rowSize);
            }
            else
            {
                Array.Copy(buffer, row * stride, pixels, row * rowSize, rowSize);
            }
        }
    }

    private void Read1BitImage(int paletteEntrySize)
    {
        // Each row holds 8 pixels per byte, rounded up, and BMP rows are padded to a multiple of 4
        // bytes. For example, width 10 gives 2 data bytes plus 2 padding bytes.
        byte[] pixels = new byte[checked((width + 7) / 8 * height)];
        int rowSize = (int)Math.Ceiling(width / 8d);
        int padding = 0;
        if (rowSize % 4 != 0)
        {
            padding = 4 - rowSize % 4;
        }
        ReadRows(pixels, rowSize, padding);
        WriteIndexedImage(pixels, 1, paletteEntrySize);
    }

    private void Read4BitImage(int paletteEntrySize)
    {
        // Each row holds 2 pixels per byte, rounded up. For example, width 5 gives 3 data bytes
        // plus 1 padding byte.
        byte[] pixels = new byte[checked((width + 1) / 2 * height)];
        int rowSize = (int)Math.Ceiling(width / 2d);
        int padding = 0;
        if (rowSize % 4 != 0)
        {
            padding = 4 - rowSize % 4;
        }
        ReadRows(pixels, rowSize, padding);
        WriteIndexedImage(pixels, 4, paletteEntrySize);
    }

    private void Read8BitImage(int paletteEntrySize)
    {
        byte[] pixels = new byte[checked(width * height)];
        int padding = 0;
        // Padding is worked out in bits up to the next 32-bit boundary and then converted to
        // bytes. For example, width 5 is 40 bits; the next boundary is 64, so the padding is 24
        // bits, which is 3 bytes.
        int rowBits = width * 8;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        ReadRows(pixels, width, padding);
        WriteIndexedImage(pixels, 8, paletteEntrySize);
    }

    /// <summary>
    /// Reads 24 bit BGR pixels into RGB order.
    /// </summary>
    private void ReadRgbImage(byte[] rgb)
    {
        int padding = 0;
        // Width 5 gives 120 bits, so the padding is 8 bits, which is 1 byte, and each stored row
        // is 16 bytes.
        int rowBits = width * 24;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        // Rounds each row of width × 3 bytes up to a multiple of 4. For width 5 that is (15 + 3) /
        // 4 × 4 = 16 bytes per row.
        int length = checked((width * 3 + 3) / 4 * 4 * height);
        byte[] buffer = new byte[length];
        ReadFully(buffer, length);

        int target = 0;
        // Padding is added before every row. Starting at −padding puts the first row at 0 and
        // makes each later row skip the padding of the row before it.
        int source = -padding;
        if (isBottomUp)
        {
            // Stored row r is written to output row height − 1 − r. For example, width 5 and
            // height 2 give last = 29, so stored row 0 goes to 29 − 15 + 1 = 15, the start of the
            // second output row.
            int last = width * height * 3 - 1;
            for (int row = 0; row < height; row++)
            {
                target = last - (row + 1) * width * 3 + 1;
                source += padding;
                for (int x = 0; x < width; x++)
                {
                    // Each stored pixel is blue, green, red, and is written out in red, green,
                    // blue order.
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                source += padding;
                for (int x = 0; x < width; x++)
                {
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        WriteImage(3, 8, rgb);
    }

    /// <summary>
    /// Gets the mask shifted down to its lowest set bit.
    /// </summary>
    private int GetMaskMaximum(int mask)
    {
        // Stops at the first value whose lowest bit is set. For a mask of 0 the loop runs all 32
        // steps.
        for (int shift = 0; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
            {
                return mask;
            }
            mask = ImageCodec.ᜀ(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Gets the position of the lowest set bit of the mask.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        // Counts the steps taken until the lowest bit is set, so a mask of 0 gives 32.
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ImageCodec.ᜀ(mask, 1);
            shift++;
        }
        return shift;
    }

    /// <summary>
    /// Reads 16 or 32 bit pixels described by color masks.
    /// </summary>
    private void ReadBitFieldsImage(bool is32Bit)
    {
        int redMax = GetMaskMaximum(redMask);
        int redShift = GetMaskShift(redMask);
        // Each range is the component's maximum plus one. It is used to scale a component to
        // 0–255: with a maximum of 31, a value of 31 gives 31 × 256 / 32 = 248 and 16 gives 128.
        int redRange = redMax + 1;
        int greenMax = GetMaskMaximum(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenRange = greenMax + 1;
        int blueMax = GetMaskMaximum(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueRange = blueMax + 1;
        byte[] rgb = new byte[checked(width * height * 3)];

        int padding = 0;
        // Rows of 32-bit pixels are always 4-byte aligned. For 16-bit rows of odd width, 2 padding
        // bytes follow; for example, width 3 is 48 bits, which is padded to 64.
        if (!is32Bit)
        {
            int rowBits = width * 16;
            if (rowBits % 32 != 0)
            {
                padding = (rowBits / 32 + 1) * 32 - rowBits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int offset = 0;
        // Pixels are read one at a time straight from the input stream. For bottom-up data the
        // first stored row fills the last output row.
        if (isBottomUp)
        {
            for (int row = height - 1; row >= 0; row--)
            {
                offset = width * 3 * row;
                for (int x = 0; x < width; x++)
                {
                    int pixel = is32Bit ? (int)ReadUInt32(inputStream) : ReadUInt16(inputStream);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, redShift) & redMax) * 256 / redRange);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, greenShift) & greenMax) * 256 / greenRange);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, blueShift) & blueMax) * 256 / blueRange);
                }
                for (int i = 0; i < padding; i++)
                {
                    inputStream.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                for (int x = 0; x < width; x++)
                {
                    int pixel = is32Bit ? (int)ReadUInt32(inputStream) : ReadUInt16(inputStream);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, redShift) & redMax) * 256 / redRange);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, greenShift) & greenMax) * 256 / greenRange);
                    rgb[offset++] = (byte)((ImageCodec.ᜀ(pixel, blueShift) & blueMax) * 256 / blueRange);
                }
                for (int i = 0; i < padding; i++)
                {
                    inputStream.ReadByte();
                }
            }
        }
        WriteImage(3, 8, rgb);
    }

    /// <summary>
    /// Reads run length encoded 8 bit pixels.
    /// </summary>
    private void ReadRle8Image()
    {
        // The encoded size is the header's imageSize, or when that is 0, the bytes from the pixel
        // offset to fileSize. With no file header, fileSize is the constructor's length.
        int length = checked((int)imageSize);
        if (length == 0)
        {
            length = checked((int)(fileSize - bitmapOffset));
        }
        byte[] encoded = ReadAvailable(length);

        // DecodeRle places stored rows in file order, so for bottom-up data the rows are reversed
        // here to make the output top-down.
        byte[] decoded = DecodeRle(true, encoded);
        int pixelCount = width * height;
        if (isBottomUp)
        {
            byte[] flipped = new byte[decoded.Length];
            for (int row = 0; row < height; row++)
            {
                Array.Copy(decoded, pixelCount - (row + 1) * width, flipped, row * width, width);
            }
            decoded = flipped;
        }
        WriteIndexedImage(decoded, 8, 4);
    }

    /// <summary>
    /// Reads run length encoded 4 bit pixels.
    /// </summary>
    private void ReadRle4Image()
    {
        // Same source length rule as RLE8.
        int length = checked((int)imageSize);
        if (length == 0)
        {
            length = checked((int)(fileSize - bitmapOffset));
        }
        byte[] encoded = ReadAvailable(length);

        byte[] decoded = DecodeRle(false, encoded);
        if (isBottomUp)
        {
            byte[] source = decoded;
            decoded = new byte[width * height];
            int target = 0;
            // Decodes to one byte per pixel first, then copies stored rows in reverse order when
            // the data is bottom-up.
            for (int row = height - 1; row >= 0; row--)
            {
                int sourceIndex = row * width;
                int end = target + width;
                while (target != end)
                {
                    decoded[target++] = source[sourceIndex++];
                }
            }
        }

        // Packs two pixels per byte, the first in the high nibble. For example, width 3 with
        // pixels a, b, c gives a·16 + b and c·16, and the low nibble of an odd-width row's last
        // byte stays 0.
        int rowSize = (width + 1) / 2;
        byte[] packed = new byte[checked(rowSize * height)];
        int index = 0;
        int rowStart = 0;
        for (int row = 0; row < height; row++)
        {
            for (int x = 0; x < width; x++)
            {
                if ((x & 1) != 0)
                {
                    packed[rowStart + x / 2] |= (byte)(decoded[index++] & 15);
                }
                else
                {
                    packed[rowStart + x / 2] = (byte)(decoded[index++] << 4);
                }
            }
            rowStart += rowSize;
        }
        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Decodes RLE8 or RLE4 data into one byte per pixel.
    /// </summary>
    private byte[] DecodeRle(bool isRle8, byte[] encoded)
    {
        // Produces one byte per pixel, width × height bytes. Pixels not covered by the encoded
        // data stay 0.
        byte[] result = new byte[checked(width * height)];
        try
        {
            int position = 0;
            int x = 0;
            int offset = 0;
            int y = 0;
            // Decoding ends when every row is filled, the input runs out, or the end-of-bitmap
            // escape is reached.
            while (y < height && position < encoded.Length)
            {
                int count = encoded[position++] & 255;
                if (count != 0)
                {
                    // Encoded mode: a non-zero count repeats the next byte. For RLE4 that byte
                    // holds two pixels used alternately, so count 5 with 0x12 gives 1, 2, 1, 2, 1.
                    int value = encoded[position++] & 255;
                    if (isRle8)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            result[offset++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            result[offset++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                }
                else
                {
                    // A zero count introduces an escape: 0 ends the line, 1 ends the bitmap, 2 is
                    // a move by the next two bytes, and 3 or more is a literal run of that many
                    // pixels.
                    count = encoded[position++] & 255;
                    if (count == 1)
                    {
                        break;
                    }

                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            // End of line moves the write position to the start of the next row
                            // even if the current row was not filled.
                            offset = y * width;
                            break;
                        case 2:
                            x += encoded[position++] & 255;
                            y += encoded[position++] & 255;
                            // The delta move adds the two offsets to the column and the row and
                            // recomputes the write position from them.
                            offset = y * width + x;
                            break;
                        default:
                            if (isRle8)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    result[offset++] = (byte)(encoded[position++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = encoded[position++] & 255;
                                    }
                                    result[offset++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }
                            x += count;

                            // Literal runs are padded to a 2-byte boundary. For RLE8 an odd count
                            // needs one skip byte. For RLE4 the run takes ceil(count / 2) bytes,
                            // which is odd when count mod 4 is 1 or 2; for example, count 5 takes
                            // 3 bytes and gets a skip byte, while count 3 takes 2 bytes and does
                            // not.
                            if (isRle8)
                            {
                                if ((count & 1) == 1)
                                {
                                    position++;
                                }
                            }
                            else if ((count & 3) == 1 || (count & 3) == 2)
                            {
                                position++;
                            }
                            break;
                    }
                }
            }
        }
        catch
        {
        }
        // Any exception while decoding, such as an index past the end of either array, ends
        // decoding and returns the pixels decoded so far.
        return result;
    }

    private int ReadByteValue(Stream stream)
    {
        // ReadByte returns −1 at end of stream, and masking turns it into 255, so reads past the
        // end give 255 bytes instead of failing.
        return stream.ReadByte() & 255;
    }

    private int ReadUInt16(Stream stream)
    {
        int first = ReadByteValue(stream);
        int second = ReadByteValue(stream);
        // Little-endian: the first byte is the low byte. For example, bytes 0x34 and 0x12 give
        // 0x1234.
        return (second << 8 | first) & 65535;
    }

    private long ReadUInt32(Stream stream)
    {
        int first = ReadByteValue(stream);
        int second = ReadByteValue(stream);
        int third = ReadByteValue(stream);
        int fourth = ReadByteValue(stream);
        // The int expression can be negative when the fourth byte is 0x80 or more. It is
        // sign-extended when widened to long, and the mask restores the unsigned value in the
        // range 0 to 4294967295.
        long value = fourth << 24 | third << 16 | second << 8 | first;
        return value & 4294967295L;
    }

    private int ReadInt32(Stream stream)
    {
        int first = ReadByteValue(stream);
        int second = ReadByteValue(stream);
        int third = ReadByteValue(stream);
        int fourth = ReadByteValue(stream);
        // Signed little-endian value, used for width and height so that a negative height can show
        // top-down rows.
        return fourth << 24 | third << 16 | second << 8 | first;
    }

    #region Save
    /// <summary>
    /// Writes two name entries, the width and the height, and then the pixel data. WriteImageData
    /// still needs inputStream and the palette, so Dispose must come after it.
    /// </summary>
    internal override void Save()
    {
        if (!isSaved)
        {
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 17), new NameObject(PdfNamedAction.b("", 17)));
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 17), new NameObject(PdfNamedAction.b("", 17)));
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 17), new IntegerObject(width));
            ((sprᶚ)Stream).ᜀ(PdfNamedAction.b("", 17), new IntegerObject(height));
            WriteImageData();

            isSaved = true;
            // isSaved is set before the stream call and Dispose, so a later Save does nothing even
            // though the input has been released.
            Stream.ᜀ(false);
            //release memory
            Dispose();
        }
    }

    /// <summary>
    /// The position argument is ignored and the call is the same as Save().
    /// </summary>
    internal override void Save(int pos)
    {
        Save();

    }
    #endregion

    private void Dispose()
    {

        // Disposing inputStream also disposes the stream it wraps when it is a BufferedStream
        // created in ReadFromStream. After this the object cannot read pixels again.
        if (inputStream != null)
        {
            inputStream.Dispose();
            inputStream = null;
        }

        if (dictionary != null)
        {
            dictionary.Clear();
            dictionary = null;
        }
        if (data != null)
        {
            data = null;
        }

    }
}
