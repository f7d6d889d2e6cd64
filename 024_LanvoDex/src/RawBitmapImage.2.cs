/*
 * Parses a BMP bitmap and writes its pixels as image stream data. The bitmap is either a whole
 * file starting with the 'B','M' file header or an inline bitmap that starts directly at its info
 * header. The constructor runs Process, which reads the header fields, picks an imageType code
 * from the header size and bit depth, and reads any palette, leaving the input right after it so
 * the decoders can read pixels from there. Save later writes the size entries and calls ReadImage,
 * which dispatches on imageType and compression to one decoder. Each decoder puts rows in top-down
 * order and passes them to WriteIndexedImage or WriteImage. Save runs only once, guarded by saved,
 * and disposes the input afterwards, so the stream has to stay open from construction until Save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Holds the parsed header state in fields that Process fills in and the decoders read later, so a
/// decoder is only valid after Process has succeeded.
/// </summary>
internal sealed class RawBitmapImage : PdfImage
{
    private Stream input;                           // the bitmap data
    private long fileSize;                          // total size of the bitmap file
    private long bitmapOffset;                      // offset of the pixel data
    /// <summary>
    /// BMP compression code from the info header: 0 none, 1 RLE8, 2 RLE4, 3 bit fields. It stays 0
    /// for 12-byte headers, which carry no such field.
    /// </summary>
    private long compression;
    /// <summary>
    /// Declared byte size of the pixel data. The RLE decoders fall back to fileSize minus
    /// bitmapOffset when this is 0.
    /// </summary>
    private long imageSize;
    /// <summary>
    /// Raw palette bytes in file order, 3 or 4 bytes per entry. GetPalette reorders them.
    /// </summary>
    private byte[] palette;
    /// <summary>
    /// Decoder selector set by Process. Values 0–3 come from 12-byte headers, 4–9 from
    /// 40/52/56-byte headers and 10–15 from 108-byte headers. ReadImage switches on it.
    /// </summary>
    private int imageType;
    /// <summary>
    /// Colour channels per pixel: 1 for palette depths, 4 for 32-bit with a non-zero alpha mask,
    /// otherwise 3.
    /// </summary>
    private int components;
    private bool bottomUp;                          // rows are stored from the bottom line upwards
    private int bitsPerPixel;
    /// <summary>
    /// Channel masks used by DecodeBitFields. Process either sets defaults for 16- and 32-bit
    /// pixels or reads them from the header.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    private Dictionary<string, object> properties;  // the hashtable with the image properties
    private int xPixelsPerMeter;
    private int yPixelsPerMeter;
    private int imageWidth;
    private int imageHeight;
    /// <summary>
    /// Set by Save so that a second call does not try to read the already disposed input again.
    /// </summary>
    private bool saved;

    public override int Width
    {
        get { return imageWidth; }
    }
    public override int Height
    {
        get { return imageHeight; }
    }
    public override float UnitScaleX
    {
        get { return PdfUnitConvertor.cnm; }
    }
    public override float UnitScaleY
    {
        get { return PdfUnitConvertor.cno; }
    }
    internal override Image ToImage
    {
        get { return null; }
    }

    /// <summary>
    /// Used directly for an inline bitmap, with aIsInline true and aSize as the data length,
    /// because such data has no file header to give the size or pixel offset. bitmapOffset starts
    /// at 0 so Process can tell that no offset was read.
    /// </summary>
    internal RawBitmapImage(Stream aStream, bool aIsInline, int aSize)
    {
        properties = new Dictionary<string, object>();
        fileSize = aSize;
        bitmapOffset = 0L;
        Process(aStream, aIsInline);
    }
    /// <summary>
    /// Wraps the stream with StreamDecoder.pkx and parses it as a complete file with a 'B','M'
    /// header. fileSize then comes from that header rather than from the 0 passed here.
    /// </summary>
    public RawBitmapImage(Stream aStream)
        : this((Stream)StreamDecoder.pkx(aStream), false, 0)
    {
    }
    /// <summary>
    /// Loads the whole file into memory and goes through the byte[] and Stream constructors.
    /// </summary>
    public RawBitmapImage(string aFile)
        : this(File.ReadAllBytes(aFile))
    {
    }
    public RawBitmapImage(byte[] aBytes)
        : this(new MemoryStream(aBytes))
    {
    }

    /// <summary>
    /// Reads all header fields in order, so each step depends on the stream position the previous
    /// read left behind. A missing or wrong signature, an unsupported header size or compression,
    /// some colour-space types and oversized dimensions all raise an exception before any pixels
    /// are read.
    /// </summary>
    private void Process(Stream aStream, bool aIsInline)
    {
        int keyId = 19;
        // Inline streams are used as given, so reads continue from the caller's current position.
        if (!aIsInline && !(aStream is BufferedStream))
        {
            input = new BufferedStream(aStream);
        }
        else
        {
            input = aStream;
        }
        if (!aIsInline)
        {
            if (ReadUnsignedByte(input) != 'B')
            {
                throw new Exception(PdfNamedAction.b("", keyId));
            }
            if (ReadUnsignedByte(input) != 'M')
            {
                throw new Exception(PdfNamedAction.b("", keyId));
            }
            // File header layout is: total size, two 16-bit reserved words that are skipped, then
            // the offset of the pixel data from the start of the file.
            fileSize = ReadDWord(input);
            ReadWord(input);
            ReadWord(input);
            bitmapOffset = ReadDWord(input);
        }
        // The info header size selects the layout. 12 means width and height are 16-bit words. All
        // other sizes use signed 32-bit values, whose sign on height gives the row order.
        long headerSize = ReadDWord(input);
        if (headerSize == 12)
        {
            imageWidth = ReadWord(input);
            imageHeight = ReadWord(input);
        }
        else
        {
            imageWidth = ReadLong(input);
            imageHeight = ReadLong(input);
        }
        int planes = ReadWord(input);
        bitsPerPixel = ReadWord(input);
        properties[PdfNamedAction.b("", keyId)] = planes;
        properties[PdfNamedAction.b("", keyId)] = bitsPerPixel;
        components = 3;
        // An inline bitmap has no offset field, so the pixel data is treated as following the
        // header. The palette branches below detect this case by bitmapOffset == headerSize.
        if (bitmapOffset == 0L)
        {
            bitmapOffset = headerSize;
        }
        if (headerSize == 12)
        {
            properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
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
            // Entries are 3 bytes in this layout, and the palette fills the gap between the
            // 14-byte file header plus the info header and the pixel data. For example, an offset
            // of 32 with a 12-byte header gives (32-14-12)/3 = 2 colours, or 6 bytes.
            int colors = (int)((bitmapOffset - 14L - headerSize) / 3L);
            int paletteSize = colors * 3;
            // With no real offset, the palette size is the full table for the bit depth: 2, 16 or
            // 256 entries of 3 bytes, or none for 24-bit. The offset is moved past it.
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
            ReadPalette(paletteSize);
        }
        else
        {
            // Fields after width, height, planes and bit count in the 40-byte and larger headers:
            // compression, image size, resolution, colours used, important colours.
            compression = ReadDWord(input);
            imageSize = ReadDWord(input);
            xPixelsPerMeter = ReadLong(input);
            yPixelsPerMeter = ReadLong(input);
            long colorsUsed = ReadDWord(input);
            long colorsImportant = ReadDWord(input);
            switch (compression)
            {
                case 0:
                    properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                    break;
                case 1:
                    properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                    break;
                case 2:
                    properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                    break;
                case 3:
                    properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                    break;
            }
            properties[PdfNamedAction.b("", keyId)] = xPixelsPerMeter;
            properties[PdfNamedAction.b("", keyId)] = yPixelsPerMeter;
            properties[PdfNamedAction.b("", keyId)] = colorsUsed;
            properties[PdfNamedAction.b("", keyId)] = colorsImportant;
            // 40, 52 and 56 are the info header sizes handled in this branch. 52 and 56 add three
            // or four mask fields after the 40 standard bytes.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch (compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        {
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
                                imageType = 8;
                                // Default 5-5-5 masks for uncompressed 16-bit pixels: red bits
                                // 10–14, green 5–9, blue 0–4.
                                redMask = 31744;
                                greenMask = 992;
                                blueMask = 31;
                                properties[PdfNamedAction.b("", keyId)] = redMask;
                                properties[PdfNamedAction.b("", keyId)] = greenMask;
                                properties[PdfNamedAction.b("", keyId)] = blueMask;
                            }
                            else if (bitsPerPixel == 32)
                            {
                                imageType = 9;
                                // Default 8-8-8 masks for uncompressed 32-bit pixels, with red in
                                // the third byte and blue in the lowest byte.
                                redMask = 16711680;
                                greenMask = 65280;
                                blueMask = 255;
                                properties[PdfNamedAction.b("", keyId)] = redMask;
                                properties[PdfNamedAction.b("", keyId)] = greenMask;
                                properties[PdfNamedAction.b("", keyId)] = blueMask;
                            }
                            // Larger headers store masks, and these replace the defaults set just
                            // above.
                            if (headerSize >= 52)
                            {
                                redMask = (int)ReadDWord(input);
                                greenMask = (int)ReadDWord(input);
                                blueMask = (int)ReadDWord(input);
                                properties[PdfNamedAction.b("", keyId)] = redMask;
                                properties[PdfNamedAction.b("", keyId)] = greenMask;
                                properties[PdfNamedAction.b("", keyId)] = blueMask;
                            }
                            if (headerSize == 56)
                            {
                                alphaMask = (int)ReadDWord(input);
                                properties[PdfNamedAction.b("", keyId)] = alphaMask;
                            }
                            // Palette entries are 4 bytes here. For example, an offset of 1078
                            // with a 40-byte header gives (1078-54)/4 = 256 colours, or 1024
                            // bytes.
                            int colors = (int)((bitmapOffset - 14L - headerSize) / 4L);
                            int paletteSize = colors * 4;
                            if (bitmapOffset == headerSize)
                            {
                                switch (imageType)
                                {
                                    case 4:
                                        // A colours-used value of 0 means the full table for the
                                        // depth. A non-zero value gives the exact entry count.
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
                            ReadPalette(paletteSize);
                            properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                            break;
                        }
                    // Bit-field compression: the three masks follow the 40-byte header, and they
                    // are read here even for a 40-byte header. A palette is read only when
                    // colours-used is non-zero.
                    case 3:
                        if (bitsPerPixel == 16)
                        {
                            imageType = 8;
                        }
                        else if (bitsPerPixel == 32)
                        {
                            imageType = 9;
                        }
                        redMask = (int)ReadDWord(input);
                        greenMask = (int)ReadDWord(input);
                        blueMask = (int)ReadDWord(input);
                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadDWord(input);
                            properties[PdfNamedAction.b("", keyId)] = alphaMask;
                        }
                        properties[PdfNamedAction.b("", keyId)] = redMask;
                        properties[PdfNamedAction.b("", keyId)] = greenMask;
                        properties[PdfNamedAction.b("", keyId)] = blueMask;
                        if (colorsUsed != 0L)
                        {
                            ReadPalette((int)colorsUsed * 4);
                        }
                        properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                        break;
                    default:
                        // Any compression code other than 0–3 is rejected.
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            }
            else if (headerSize == 108)
            {
                properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                // The 108-byte header carries four masks, a colour-space type, nine signed
                // endpoint values and three gamma values, read here in file order before any
                // palette.
                redMask = (int)ReadDWord(input);
                greenMask = (int)ReadDWord(input);
                blueMask = (int)ReadDWord(input);
                alphaMask = (int)ReadDWord(input);
                long colorSpaceType = ReadDWord(input);
                int redX = ReadLong(input);
                int redY = ReadLong(input);
                int redZ = ReadLong(input);
                int greenX = ReadLong(input);
                int greenY = ReadLong(input);
                int greenZ = ReadLong(input);
                int blueX = ReadLong(input);
                int blueY = ReadLong(input);
                int blueZ = ReadLong(input);
                long gammaRed = ReadDWord(input);
                long gammaGreen = ReadDWord(input);
                long gammaBlue = ReadDWord(input);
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
                    // Only uncompressed 16- and 32-bit pixels get default masks. With other
                    // compression codes, the masks read from the header stay in place.
                    if (compression == 0L)
                    {
                        redMask = 31744;
                        greenMask = 992;
                        blueMask = 31;
                    }
                }
                else if (bitsPerPixel == 24)
                {
                    imageType = 14;
                }
                else if (bitsPerPixel == 32)
                {
                    imageType = 15;
                    if (compression == 0L)
                    {
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                    }
                }
                properties[PdfNamedAction.b("", keyId)] = redMask;
                properties[PdfNamedAction.b("", keyId)] = greenMask;
                properties[PdfNamedAction.b("", keyId)] = blueMask;
                properties[PdfNamedAction.b("", keyId)] = alphaMask;
                int colors = (int)((bitmapOffset - 14L - headerSize) / 4L);
                int paletteSize = colors * 4;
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
                // Only colour-space type 1, or a value outside 0–2, lets parsing continue. Types 0
                // and 2 record their properties and then throw.
                switch (colorSpaceType)
                {
                    case 0:
                        properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                        properties[PdfNamedAction.b("", keyId)] = redX;
                        properties[PdfNamedAction.b("", keyId)] = redY;
                        properties[PdfNamedAction.b("", keyId)] = redZ;
                        properties[PdfNamedAction.b("", keyId)] = greenX;
                        properties[PdfNamedAction.b("", keyId)] = greenY;
                        properties[PdfNamedAction.b("", keyId)] = greenZ;
                        properties[PdfNamedAction.b("", keyId)] = blueX;
                        properties[PdfNamedAction.b("", keyId)] = blueY;
                        properties[PdfNamedAction.b("", keyId)] = blueZ;
                        properties[PdfNamedAction.b("", keyId)] = gammaRed;
                        properties[PdfNamedAction.b("", keyId)] = gammaGreen;
                        properties[PdfNamedAction.b("", keyId)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", keyId));
                    case 1:
                        properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                        break;
                    case 2:
                        properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 are rejected.
                properties[PdfNamedAction.b("", keyId)] = PdfNamedAction.b("", keyId);
                throw new Exception(PdfNamedAction.b("", keyId));
            }
        }
        // A negative height marks top-down rows, and the absolute value becomes the height. A
        // positive height means rows are stored bottom-up and must be flipped. A height of 0 is
        // treated as top-down.
        if (imageHeight <= 0)
        {
            bottomUp = false;
            imageHeight = Math.Abs(imageHeight);
        }
        else
        {
            bottomUp = true;
        }
        // The bound (width+1)*4*height ≤ int.MaxValue is larger than every buffer the decoders
        // allocate, such as width*height*3. The products in int arithmetic therefore cannot
        // overflow. The sum is computed in long so the check itself cannot overflow.
        if (imageWidth < 0 || ((long)imageWidth + 1L) * 4L * imageHeight > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.b("", keyId));
        }
        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            components = 1;
        }
        else if (bitsPerPixel == 32)
        {
            components = alphaMask == 0 ? 3 : 4;
        }
        else
        {
            components = 3;
        }
    }

    /// <summary>
    /// Converts the raw palette, whose entries hold blue, green, red and an optional fourth byte,
    /// into packed red-green-blue triples. For example, 4-byte entries B,G,R,X become R,G,B, and a
    /// 1024-byte palette yields 768 bytes. Trailing bytes that do not fill a whole entry are
    /// dropped.
    /// </summary>
    private byte[] GetPalette(int aEntrySize)
    {
        if (palette == null)
        {
            return null;
        }
        byte[] result = new byte[palette.Length / aEntrySize * 3];
        int count = palette.Length / aEntrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * aEntrySize;
            int target = i * 3;
            result[target + 2] = palette[source++];
            result[target + 1] = palette[source++];
            result[target] = palette[source];
        }
        return result;
    }

    /// <summary>
    /// Entry size 3 is passed for 12-byte-header bitmaps, whose palette entries are 3 bytes. All
    /// other palette types pass 4. RLE variants are accepted only for the matching depth: RLE4 for
    /// 4-bit, RLE8 for 8-bit.
    /// </summary>
    private void ReadImage()
    {
        int keyId = 1;
        switch (imageType)
        {
            case 0:
                Decode1Bit(3);
                return;
            case 1:
                Decode4Bit(3);
                return;
            case 2:
                Decode8Bit(3);
                return;
            case 3:
                Decode24Bit(new byte[imageWidth * imageHeight * 3]);
                return;
            case 4:
                Decode1Bit(4);
                return;
            case 5:
                switch (compression)
                {
                    case 0:
                        Decode4Bit(4);
                        return;
                    case 2:
                        DecodeRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            case 6:
                switch (compression)
                {
                    case 0:
                        Decode8Bit(4);
                        return;
                    case 1:
                        DecodeRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            case 7:
                Decode24Bit(new byte[imageWidth * imageHeight * 3]);
                return;
            case 8:
                DecodeBitFields(false);
                return;
            case 9:
                DecodeBitFields(true);
                return;
            case 10:
                Decode1Bit(4);
                return;
            case 11:
                switch (compression)
                {
                    case 0:
                        Decode4Bit(4);
                        return;
                    case 2:
                        DecodeRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            case 12:
                switch (compression)
                {
                    case 0:
                        Decode8Bit(4);
                        return;
                    case 1:
                        DecodeRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", keyId));
                }
            case 13:
                DecodeBitFields(false);
                return;
            case 14:
                Decode24Bit(new byte[imageWidth * imageHeight * 3]);
                return;
            case 15:
                DecodeBitFields(true);
                return;
        }
    }

    /// <summary>
    /// Writes palette-index pixel data. The pixel bytes are stored either as given or as the
    /// CompressBytes result, whichever is shorter, with the length entry matching the stored bytes.
    /// A filter name is added only when the compressed form is kept.
    /// </summary>
    private void WriteIndexedImage(byte[] aData, int aBitsPerComponent, int aEntrySize)
    {
        int keyId = 15;
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(aBitsPerComponent));
        byte[] compressed = BitZalnenor.CompressBytes(aData);
        if (compressed.Length >= aData.Length)
        {
            Stream.snt(aData);
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(aData.Length));
        }
        else
        {
            Stream.snt(compressed);
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(compressed.Length));
        }
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName(PdfNamedAction.b("", keyId)));
        colorSpace.Add(new PdfName(PdfNamedAction.b("", keyId)));
        byte[] lookup = GetPalette(aEntrySize);
        int length = lookup.Length;
        // The colour-space array holds two names, the highest palette index and the palette bytes.
        // For example, 16 RGB entries are 48 bytes, giving 48/3-1 = 15.
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfString(lookup));
        Stream.jrc(PdfNamedAction.b("", keyId), colorSpace);
    }

    /// <summary>
    /// Direct-colour counterpart of WriteIndexedImage, using the same choice between raw and
    /// compressed bytes. A colour-space name is added only for 1 or 3 components.
    /// </summary>
    private void WriteImage(int aComponents, int aBitsPerComponent, byte[] aData)
    {
        int keyId = 3;
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(aBitsPerComponent));
        byte[] compressed = BitZalnenor.CompressBytes(aData);
        if (compressed.Length >= aData.Length)
        {
            Stream.snt(aData);
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(aData.Length));
        }
        else
        {
            Stream.snt(compressed);
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
            Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(compressed.Length));
        }
        switch (aComponents)
        {
            case 1:
                Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
                break;
            case 3:
                Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
                break;
        }
    }

    /// <summary>
    /// A length of 0 leaves palette unset, so GetPalette returns null for that bitmap. A negative
    /// length, or a stream that ends before the full length, raises an IOException.
    /// </summary>
    private void ReadPalette(int aLength)
    {
        int keyId = 11;
        if (aLength == 0)
        {
            return;
        }
        if (aLength < 0)
        {
            throw new IOException(PdfNamedAction.b("", keyId));
        }
        palette = ReadAvailable(aLength);
        if (palette.Length < aLength)
        {
            throw new IOException(PdfNamedAction.b("", keyId));
        }
        properties[PdfNamedAction.b("", keyId)] = palette;
    }

    /// <summary>
    /// Returns up to aLength bytes, reading in chunks of at most 8192. It stops early at end of
    /// stream, so the caller must check the returned length.
    /// </summary>
    private byte[] ReadAvailable(int aLength)
    {
        MemoryStream result = new MemoryStream();
        byte[] chunk = new byte[8192];
        int remaining = aLength;
        while (remaining > 0)
        {
            int count = input.Read(chunk, 0, Math.Min(chunk.Length, remaining));
            if (count <= 0)
            {
                break;
            }
            result.Write(chunk, 0, count);
            remaining -= count;
        }
        return result.ToArray();
    }

    /// <summary>
    /// BMP rows are padded to a multiple of 4 bytes. For example, width 10 gives 2 bytes of bits
    /// per row plus 2 padding bytes, a 4-byte stride. Padding is dropped when copying into data,
    /// which has no row padding.
    /// </summary>
    private void Decode1Bit(int aEntrySize)
    {
        byte[] data = new byte[(imageWidth + 7) / 8 * imageHeight];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(imageWidth / 8d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int total = (rowBytes + padding) * imageHeight;
        byte[] buffer = new byte[total];
        int read = 0;
        // Reads until the whole padded block is in or the stream ends. Any shortfall leaves zero
        // bytes in buffer.
        while (read < total)
        {
            int count = input.Read(buffer, read, total - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (!bottomUp)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        else
        {
            // Bottom-up rows are taken from the end of buffer, so the last stored row becomes
            // output row 0.
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, total - (row + 1) * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        WriteIndexedImage(data, 1, aEntrySize);
    }

    /// <summary>
    /// Two pixels per byte. For example, width 5 gives 3 bytes per row plus 1 padding byte to reach
    /// a 4-byte stride.
    /// </summary>
    private void Decode4Bit(int aEntrySize)
    {
        byte[] data = new byte[(imageWidth + 1) / 2 * imageHeight];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(imageWidth / 2d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int total = (rowBytes + padding) * imageHeight;
        byte[] buffer = new byte[total];
        int read = 0;
        while (read < total)
        {
            int count = input.Read(buffer, read, total - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (!bottomUp)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, total - (row + 1) * (rowBytes + padding), data, row * rowBytes, rowBytes);
            }
        }
        WriteIndexedImage(data, 4, aEntrySize);
    }

    /// <summary>
    /// Padding is worked out in bits, then turned into bytes. For example, width 5 is 40 bits,
    /// rounded up to 64, giving 24 bits or 3 padding bytes and an 8-byte stride.
    /// </summary>
    private void Decode8Bit(int aEntrySize)
    {
        byte[] data = new byte[imageWidth * imageHeight];
        int padding = 0;
        int rowBits = imageWidth * 8;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int total = (imageWidth + padding) * imageHeight;
        byte[] buffer = new byte[total];
        int read = 0;
        while (read < total)
        {
            int count = input.Read(buffer, read, total - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (!bottomUp)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (imageWidth + padding), data, row * imageWidth, imageWidth);
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, total - (row + 1) * (imageWidth + padding), data, row * imageWidth, imageWidth);
            }
        }
        WriteIndexedImage(data, 8, aEntrySize);
    }

    /// <summary>
    /// Converts blue-green-red pixels into red-green-blue order in aData. For example, width 5
    /// gives 15 pixel bytes plus 1 padding byte, and total rounds each row up to (15+3)/4*4 = 16
    /// bytes.
    /// </summary>
    private void Decode24Bit(byte[] aData)
    {
        int padding = 0;
        int rowBits = imageWidth * 24;
        if (rowBits % 32 != 0)
        {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int total = (imageWidth * 3 + 3) / 4 * 4 * imageHeight;
        byte[] buffer = new byte[total];
        int read = 0;
        while (read < total)
        {
            int count = input.Read(buffer, read, total - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        int target = 0;
        if (bottomUp)
        {
            int last = imageWidth * imageHeight * 3 - 1;
            // Starting at -padding makes the first row begin at 0, since padding is added at the
            // start of each row, which skips the previous row's padding.
            int source = -padding;
            for (int row = 0; row < imageHeight; row++)
            {
                // Equals width*height*3 - (row+1)*width*3, which is the start of output row
                // height-1-row. The first stored row therefore lands at the bottom.
                target = last - (row + 1) * imageWidth * 3 + 1;
                source += padding;
                for (int x = 0; x < imageWidth; x++)
                {
                    aData[target + 2] = buffer[source++];
                    aData[target + 1] = buffer[source++];
                    aData[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            int source = -padding;
            for (int row = 0; row < imageHeight; row++)
            {
                source += padding;
                for (int x = 0; x < imageWidth; x++)
                {
                    aData[target + 2] = buffer[source++];
                    aData[target + 1] = buffer[source++];
                    aData[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        WriteImage(3, 8, aData);
    }

    /// <summary>
    /// Shifts the mask right until its lowest set bit reaches bit 0 and returns the shifted value,
    /// which is the channel's maximum. For example, 31744 becomes 31 after 10 shifts. A zero mask
    /// returns 0.
    /// </summary>
    private int GetMaskMaximum(int aMask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((aMask & 1) == 1)
            {
                return aMask;
            }
            aMask = BitZalnenor.UnsignedShiftRight(aMask, 1);
        }
        return aMask;
    }

    /// <summary>
    /// Counts the right shifts needed to bring the mask's lowest set bit to bit 0. For example, 992
    /// gives 5. A zero mask returns 32.
    /// </summary>
    private int GetMaskShift(int aMask)
    {
        int shift;
        for (shift = 0; shift < 32; shift++)
        {
            if ((aMask & 1) == 1)
            {
                break;
            }
            aMask = BitZalnenor.UnsignedShiftRight(aMask, 1);
        }
        return shift;
    }

    /// <summary>
    /// Reads each pixel straight from the input as a 16- or 32-bit little-endian value, extracts
    /// each channel with its shift and maximum, and scales it to 0–255 by value*256/levels. For
    /// example, a 5-bit channel value of 31 gives 31*256/32 = 248, and an 8-bit value of 255 stays
    /// 255.
    /// </summary>
    private void DecodeBitFields(bool aIs32Bit)
    {
        int redMax = GetMaskMaximum(redMask);
        int redShift = GetMaskShift(redMask);
        int redLevels = redMax + 1;
        int greenMax = GetMaskMaximum(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenLevels = greenMax + 1;
        int blueMax = GetMaskMaximum(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueLevels = blueMax + 1;
        byte[] data = new byte[imageWidth * imageHeight * 3];
        int padding = 0;
        // Only 16-bit rows can need padding: an odd width leaves 2 bytes to reach a 4-byte
        // boundary. 32-bit rows are always aligned.
        if (!aIs32Bit)
        {
            int rowBits = imageWidth * 16;
            if (rowBits % 32 != 0)
            {
                padding = (rowBits / 32 + 1) * 32 - rowBits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int target = 0;
        if (bottomUp)
        {
            // Bottom-up data is written starting at the last output row, so rows end up in
            // top-down order.
            for (int row = imageHeight - 1; row >= 0; row--)
            {
                target = imageWidth * 3 * row;
                for (int x = 0; x < imageWidth; x++)
                {
                    int pixel = aIs32Bit ? (int)ReadDWord(input) : ReadWord(input);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, redShift) & redMax) * 256 / redLevels);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, greenShift) & greenMax) * 256 / greenLevels);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, blueShift) & blueMax) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                {
                    input.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                for (int x = 0; x < imageWidth; x++)
                {
                    int pixel = aIs32Bit ? (int)ReadDWord(input) : ReadWord(input);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, redShift) & redMax) * 256 / redLevels);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, greenShift) & greenMax) * 256 / greenLevels);
                    data[target++] = (byte)((BitZalnenor.UnsignedShiftRight(pixel, blueShift) & blueMax) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                {
                    input.ReadByte();
                }
            }
        }
        WriteImage(3, 8, data);
    }

    /// <summary>
    /// Reads the compressed block, expands it to one index byte per pixel and flips the rows if
    /// they are stored bottom-up. The declared size is clamped to 0…int.MaxValue before the read.
    /// </summary>
    private void DecodeRle8()
    {
        long declared = imageSize;
        if (declared == 0L)
        {
            declared = fileSize - bitmapOffset;
        }
        byte[] raw = ReadAvailable((int)Math.Max(0L, Math.Min(declared, int.MaxValue)));
        byte[] data = DecodeRle(true, raw);
        int length = imageWidth * imageHeight;
        if (bottomUp)
        {
            byte[] flipped = new byte[data.Length];
            int rowSize = imageWidth;
            for (int row = 0; row < imageHeight; row++)
            {
                // Copies stored row n into output row height-1-n, one width of bytes at a time.
                Array.Copy(data, length - (row + 1) * rowSize, flipped, row * rowSize, rowSize);
            }
            data = flipped;
        }
        WriteIndexedImage(data, 8, 4);
    }

    /// <summary>
    /// Expands to one nibble value per byte, restores top-down row order, then packs two pixels per
    /// byte, with the first pixel in the high nibble and each row padded to (width+1)/2 bytes. For
    /// example, width 3 gives 2 bytes per row.
    /// </summary>
    private void DecodeRle4()
    {
        long declared = imageSize;
        if (declared == 0L)
        {
            declared = fileSize - bitmapOffset;
        }
        byte[] raw = ReadAvailable((int)Math.Max(0L, Math.Min(declared, int.MaxValue)));
        byte[] data = DecodeRle(false, raw);
        if (bottomUp)
        {
            byte[] source = data;
            data = new byte[imageWidth * imageHeight];
            int target = 0;
            for (int row = imageHeight - 1; row >= 0; row--)
            {
                int index = row * imageWidth;
                int end = target + imageWidth;
                while (target != end)
                {
                    data[target++] = source[index++];
                }
            }
        }
        int rowBytes = (imageWidth + 1) / 2;
        byte[] packed = new byte[rowBytes * imageHeight];
        int position = 0;
        int offset = 0;
        for (int row = 0; row < imageHeight; row++)
        {
            for (int x = 0; x < imageWidth; x++)
            {
                if ((x & 1) == 0)
                {
                    packed[offset + x / 2] = (byte)(data[position++] << 4);
                }
                else
                {
                    packed[offset + x / 2] |= (byte)(data[position++] & 15);
                }
            }
            offset += rowBytes;
        }
        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Decodes BMP run-length data into one byte per pixel. A non-zero first byte repeats the next
    /// byte, or for 4-bit data alternates its high and low nibbles. A zero first byte starts an
    /// escape: 0 is end of line, 1 is end of bitmap, 2 is a right/down delta, and any other value
    /// is a literal run. Reading past either array ends decoding through the empty catch, so the
    /// pixels decoded so far are kept and the rest stay 0.
    /// </summary>
    private byte[] DecodeRle(bool aIs8Bit, byte[] aData)
    {
        byte[] result = new byte[imageWidth * imageHeight];
        try
        {
            int pointer = 0;
            int x = 0;
            int position = 0;
            int y = 0;
            while (y < imageHeight && pointer < aData.Length)
            {
                int count = aData[pointer++] & 255;
                if (count == 0)
                {
                    count = aData[pointer++] & 255;
                    if (count == 1)
                    {
                        break;
                    }
                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            // End of line moves to the start of the next row, whatever x had
                            // reached.
                            position = y * imageWidth;
                            break;
                        case 2:
                            x += aData[pointer++] & 255;
                            y += aData[pointer++] & 255;
                            position = y * imageWidth + x;
                            break;
                        default:
                            if (aIs8Bit)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    result[position++] = (byte)(aData[pointer++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = aData[pointer++] & 255;
                                    }
                                    result[position++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }
                            x += count;
                            // Literal runs are padded to an even byte count. 8-bit: an odd count
                            // needs one pad byte. 4-bit: count pixels use (count+1)/2 bytes, which
                            // is odd when count mod 4 is 1 or 2. For example, 5 pixels use 3 bytes
                            // and need a pad, while 3 pixels use 2 and need none.
                            if (aIs8Bit)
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
                else
                {
                    int value = aData[pointer++] & 255;
                    if (aIs8Bit)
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
                            result[position++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                }
            }
        }
        catch
        {
        }
        return result;
    }

    private int ReadUnsignedByte(Stream aStream)
    {
        // At end of stream ReadByte gives -1, which this turns into 255 rather than signalling the
        // end.
        return aStream.ReadByte() & 255;
    }

    private int ReadUInt16(Stream aStream)
    {
        int low = ReadUnsignedByte(aStream);
        int high = ReadUnsignedByte(aStream);
        // Little-endian: the first byte is the low byte. For example, bytes 0x28, 0x00 give 40.
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(Stream aStream)
    {
        return ReadUInt16(aStream);
    }

    private long ReadUInt32(Stream aStream)
    {
        int b1 = ReadUnsignedByte(aStream);
        int b2 = ReadUnsignedByte(aStream);
        int b3 = ReadUnsignedByte(aStream);
        int b4 = ReadUnsignedByte(aStream);
        // b4 << 24 is an int and can be negative. It is sign-extended to long and then masked back
        // to an unsigned value, so bytes FF FF FF FF give 4294967295.
        long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
        return value & 4294967295L;
    }

    private int ReadInt32(Stream aStream)
    {
        int b1 = ReadUnsignedByte(aStream);
        int b2 = ReadUnsignedByte(aStream);
        int b3 = ReadUnsignedByte(aStream);
        int b4 = ReadUnsignedByte(aStream);
        // Same little-endian assembly as ReadUInt32 but kept as a signed int, so a negative height
        // such as FF FF FF FF reads as -1.
        return b4 << 24 | b3 << 16 | b2 << 8 | b1;
    }

    private long ReadDWord(Stream aStream)
    {
        return ReadUInt32(aStream);
    }

    private int ReadLong(Stream aStream)
    {
        return ReadInt32(aStream);
    }

    /// <summary>
    /// Writes four entries, two names then width and height, before ReadImage adds the pixel data
    /// and its entries. The input is disposed only after decoding has finished with it.
    /// </summary>
    internal override void Save()
    {
        int keyId = 11;
        if (saved)
        {
            return;
        }
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfName(PdfNamedAction.b("", keyId)));
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(imageWidth));
        Stream.jrc(PdfNamedAction.b("", keyId), new PdfNumber(imageHeight));
        ReadImage();
        saved = true;
        Stream.snr(false);
        ReleaseResources();
    }

    /// <summary>
    /// The index is ignored: the same single Save applies.
    /// </summary>
    internal override void Save(int aIndex)
    {
        Save();
    }

    /// <summary>
    /// Disposes the input and drops the properties and palette. After this, ReadImage and the
    /// decoders can no longer run.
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
