/*
 * Reads a BMP bitmap from a stream and turns it into the data and entries of a PDF image object.
 * The constructors run Parse, which reads the file header (unless told it is absent) and the info
 * header. Parse then picks one of sixteen pixel-format codes, loads any palette into rawData and
 * works out orientation and channel count. Parsing leaves the source stream just past the header
 * data. Save later writes the image entries, then calls ReadImage. ReadImage reads the pixel rows
 * from that same stream position, decodes them and hands them to WriteIndexedImage or
 * WriteRawImage. After that, the stream and metadata are released.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class BmpImage : PdfImage
{
    /// <summary>
    /// Format codes that ReadImage switches on: V2 formats come from a 12-byte info header, V3 from
    /// 40, 52 or 56 bytes, and V4 from 108 bytes, each split by bits per pixel.
    /// </summary>
    private const int FormatV2Bit1 = 0;
    private const int FormatV2Bit4 = 1;
    private const int FormatV2Bit8 = 2;
    private const int FormatV2Bit24 = 3;
    private const int FormatV3Bit1 = 4;
    private const int FormatV3Bit4 = 5;
    private const int FormatV3Bit8 = 6;
    private const int FormatV3Bit24 = 7;
    private const int FormatV3Bit16 = 8;
    private const int FormatV3Bit32 = 9;
    private const int FormatV4Bit1 = 10;
    private const int FormatV4Bit4 = 11;
    private const int FormatV4Bit8 = 12;
    private const int FormatV4Bit16 = 13;
    private const int FormatV4Bit24 = 14;
    private const int FormatV4Bit32 = 15;

    /// <summary>
    /// Set by Parse from the header; a 12-byte header supplies it as an unsigned 16-bit value, the
    /// others as a signed 32-bit value.
    /// </summary>
    public override int Width
    {
        get { return imageWidth; }
    }

    /// <summary>
    /// Parse takes the absolute value of a negative header height, so this is never negative once
    /// parsing succeeds.
    /// </summary>
    public override int Height
    {
        get { return imageHeight; }
    }

    /// <summary>
    /// Returns a fixed value from PdfUnitConvertor; the pixels-per-meter values read from the
    /// header do not feed into it.
    /// </summary>
    public override float HorizontalResolution
    {
        get { return PdfUnitConvertor.eai; }
    }

    /// <summary>
    /// Like HorizontalResolution, this ignores the header's vertical pixels-per-meter value.
    /// </summary>
    public override float VerticalResolution
    {
        get { return PdfUnitConvertor.ᜁ; }
    }

    /// <summary>
    /// Always null: this image is only written into the PDF stream, never turned into a
    /// System.Drawing image.
    /// </summary>
    internal override System.Drawing.Image ToNativeImage
    {
        get { return null; }
    }

    /// <summary>
    /// Core constructor. When noHeader is true the stream must start at the info header, and size
    /// serves as the total length for RLE data whose size field is zero. metadata must exist before
    /// Parse, because Parse writes into it.
    /// </summary>
    internal BmpImage(System.IO.Stream stream, bool noHeader, int size)
    {
        metadata = new Dictionary<string, object>();
        streamLength = size;
        streamPosition = 0;
        Parse(stream, noHeader);
    }

    /// <summary>
    /// Expects a full BMP file starting with the two signature bytes; the length of 0 is replaced
    /// by the file size read from the header.
    /// </summary>
    public BmpImage(System.IO.Stream stream)
        : this(ImageDataSource.ᜀ(stream), false, 0)
    {
    }

    /// <summary>
    /// Loads the whole file into memory first, so the file is not held open while the image waits
    /// to be saved.
    /// </summary>
    public BmpImage(string path)
        : this(System.IO.File.ReadAllBytes(path))
    {
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream; the stream lives on as the parse source until Save
    /// releases it.
    /// </summary>
    public BmpImage(byte[] data)
        : this(new System.IO.MemoryStream(data))
    {
    }

    /// <summary>
    /// Reads the headers in file order, because every value comes from sequential reads on source
    /// with no seeking. Skipping or reordering a read shifts every field that follows. Palette
    /// bytes, when present, are read here too, so ReadImage starts right at the pixel data.
    /// </summary>
    private void Parse(System.IO.Stream stream, bool noHeader)
    {
        const int stringKey = 17;

        // Header fields are read one byte at a time through ReadByte, so unbuffered input gets a
        // BufferedStream around it.
        if (noHeader || stream is System.IO.BufferedStream)
        {
            source = stream;
        }
        else
        {
            source = new System.IO.BufferedStream(stream);
        }

        if (!noHeader)
        {
            // The file must begin with bytes 66 and 77, the ASCII letters B and M. At end of
            // stream ReadUnsignedByte yields 255, so an empty stream fails this check as well.
            if (ReadUnsignedByte(source) != 66 || ReadUnsignedByte(source) != 77)
            {
                throw new Exception(PdfNamedAction.b("", stringKey));
            }
            // The file size replaces the length passed to the constructor; the two 16-bit reserved
            // fields are skipped. streamPosition becomes the offset of the pixel data from the
            // start of the file.
            streamLength = ReadDWord(source);
            ReadWord(source);
            ReadWord(source);
            streamPosition = ReadDWord(source);
        }

        // The info header size picks the layout: 12 bytes means 16-bit width and height, and every
        // other size reads them as signed 32-bit values.
        long headerSize = ReadDWord(source);
        if (headerSize == 12)
        {
            imageWidth = ReadWord(source);
            imageHeight = ReadWord(source);
        }
        else
        {
            // Read signed so that a negative height survives until the orientation step at the end
            // of Parse.
            imageWidth = ReadLong(source);
            imageHeight = ReadLong(source);
        }

        int planes = ReadWord(source);
        bitsPerPixel = ReadWord(source);
        metadata[PdfNamedAction.b("", stringKey)] = planes;
        metadata[PdfNamedAction.b("", stringKey)] = bitsPerPixel;
        // Provisional value only; the bits-per-pixel rules at the end of Parse overwrite it.
        channelCount = 3;

        // With no file header the pixel offset is unknown. Setting it to headerSize makes the
        // palette code below use the default palette sizes.
        if (streamPosition == 0)
        {
            streamPosition = headerSize;
        }

        if (headerSize == 12)
        {
            metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
            if (bitsPerPixel == 1)
            {
                pixelFormat = FormatV2Bit1;
            }
            else if (bitsPerPixel == 4)
            {
                pixelFormat = FormatV2Bit4;
            }
            else if (bitsPerPixel == 8)
            {
                pixelFormat = FormatV2Bit8;
            }
            else if (bitsPerPixel == 24)
            {
                pixelFormat = FormatV2Bit24;
            }

            // Palette size is the gap between the headers and the pixel data, in 3-byte entries.
            // Example: offset 32 with a 12-byte header gives (32 − 14 − 12) / 3 = 2 entries, or 6
            // bytes. Leftover bytes that do not form a whole entry are dropped by the integer
            // division.
            int entryCount = (int)((streamPosition - 14 - headerSize) / 3);
            int paletteSize = entryCount * 3;
            // No file header: assume a full palette for the bit depth, 2, 16 or 256 entries of 3
            // bytes, and none for 24-bit.
            if (streamPosition == headerSize)
            {
                switch (pixelFormat)
                {
                    case FormatV2Bit1:
                        paletteSize = 6;
                        break;
                    case FormatV2Bit4:
                        paletteSize = 48;
                        break;
                    case FormatV2Bit8:
                        paletteSize = 768;
                        break;
                    case FormatV2Bit24:
                        paletteSize = 0;
                        break;
                }
                // Records where the palette ends; nothing here seeks to this offset afterwards.
                streamPosition = headerSize + paletteSize;
            }
            // ReadPalette returns at once for size 0, leaving rawData unset, as for 24-bit images.
            ReadPalette(paletteSize);
        }
        else
        {
            // The rest of the 40-byte info header in its fixed order: compression, image data
            // size, horizontal and vertical pixels per meter, colours used, important colours.
            compression = ReadDWord(source);
            dataSize = ReadDWord(source);
            xPixelsPerMeter = ReadLong(source);
            yPixelsPerMeter = ReadLong(source);
            long colorsUsed = ReadDWord(source);
            long colorsImportant = ReadDWord(source);

            switch ((int)compression)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                    break;
            }

            metadata[PdfNamedAction.b("", stringKey)] = xPixelsPerMeter;
            metadata[PdfNamedAction.b("", stringKey)] = yPixelsPerMeter;
            metadata[PdfNamedAction.b("", stringKey)] = colorsUsed;
            metadata[PdfNamedAction.b("", stringKey)] = colorsImportant;

            // The 40, 52 and 56-byte headers share one layout; 52 adds three colour masks after
            // the base fields, and 56 adds an alpha mask after those.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                // Compression values 0, 1 and 2 are none, RLE8 and RLE4 in the BMP format. Whether
                // a compression suits the bit depth is only checked in ReadImage.
                switch ((int)compression)
                {
                    case 0:
                    case 1:
                    case 2:
                    {
                        if (bitsPerPixel == 1)
                        {
                            pixelFormat = FormatV3Bit1;
                        }
                        else if (bitsPerPixel == 4)
                        {
                            pixelFormat = FormatV3Bit4;
                        }
                        else if (bitsPerPixel == 8)
                        {
                            pixelFormat = FormatV3Bit8;
                        }
                        else if (bitsPerPixel == 24)
                        {
                            pixelFormat = FormatV3Bit24;
                        }
                        else if (bitsPerPixel == 16)
                        {
                            pixelFormat = FormatV3Bit16;
                            // Default 16-bit masks: 31744, 992 and 31 cover bits 10–14, 5–9 and
                            // 0–4, five bits per component.
                            redMask = 31744;
                            greenMask = 992;
                            blueMask = 31;
                            metadata[PdfNamedAction.b("", stringKey)] = redMask;
                            metadata[PdfNamedAction.b("", stringKey)] = greenMask;
                            metadata[PdfNamedAction.b("", stringKey)] = blueMask;
                        }
                        else if (bitsPerPixel == 32)
                        {
                            pixelFormat = FormatV3Bit32;
                            // Default 32-bit masks: 16711680, 65280 and 255 cover bits 16–23, 8–15
                            // and 0–7.
                            redMask = 16711680;
                            greenMask = 65280;
                            blueMask = 255;
                            metadata[PdfNamedAction.b("", stringKey)] = redMask;
                            metadata[PdfNamedAction.b("", stringKey)] = greenMask;
                            metadata[PdfNamedAction.b("", stringKey)] = blueMask;
                        }

                        // Masks present in a 52 or 56-byte header replace the defaults chosen just
                        // above.
                        if (headerSize >= 52)
                        {
                            redMask = (int)ReadDWord(source);
                            greenMask = (int)ReadDWord(source);
                            blueMask = (int)ReadDWord(source);
                            metadata[PdfNamedAction.b("", stringKey)] = redMask;
                            metadata[PdfNamedAction.b("", stringKey)] = greenMask;
                            metadata[PdfNamedAction.b("", stringKey)] = blueMask;
                        }

                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadDWord(source);
                            metadata[PdfNamedAction.b("", stringKey)] = alphaMask;
                        }

                        // Same gap rule as for 12-byte headers, but with 4-byte entries. Example:
                        // offset 1078 with a 40-byte header gives (1078 − 14 − 40) / 4 = 256
                        // entries, or 1024 bytes.
                        int entryCount = (int)((streamPosition - 14 - headerSize) / 4);
                        int paletteSize = entryCount * 4;
                        // Without a file header the palette has colorsUsed entries, or 2, 16 or
                        // 256 when colorsUsed is 0; formats of 16 bits and up get none.
                        if (streamPosition == headerSize)
                        {
                            switch (pixelFormat)
                            {
                                case FormatV3Bit1:
                                    paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                                    break;
                                case FormatV3Bit4:
                                    paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                                    break;
                                case FormatV3Bit8:
                                    paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteSize = 0;
                                    break;
                            }
                            streamPosition = headerSize + paletteSize;
                        }
                        ReadPalette(paletteSize);
                        metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    }
                    // Bitfield compression: three masks always follow the header here, even for a
                    // 40-byte header. pixelFormat is only set for 16 and 32 bits per pixel.
                    case 3:
                    {
                        if (bitsPerPixel == 16)
                        {
                            pixelFormat = FormatV3Bit16;
                        }
                        else if (bitsPerPixel == 32)
                        {
                            pixelFormat = FormatV3Bit32;
                        }

                        redMask = (int)ReadDWord(source);
                        greenMask = (int)ReadDWord(source);
                        blueMask = (int)ReadDWord(source);

                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadDWord(source);
                            metadata[PdfNamedAction.b("", stringKey)] = alphaMask;
                        }

                        metadata[PdfNamedAction.b("", stringKey)] = redMask;
                        metadata[PdfNamedAction.b("", stringKey)] = greenMask;
                        metadata[PdfNamedAction.b("", stringKey)] = blueMask;

                        // A palette is read only when colorsUsed says one is present, at 4 bytes
                        // per entry.
                        if (colorsUsed != 0)
                        {
                            int paletteSize = (int)colorsUsed * 4;
                            ReadPalette(paletteSize);
                        }
                        metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    }
                    // Any compression value other than 0 to 3 stops parsing with an exception.
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            }
            else if (headerSize == 108)
            {
                metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                redMask = (int)ReadDWord(source);
                greenMask = (int)ReadDWord(source);
                blueMask = (int)ReadDWord(source);
                alphaMask = (int)ReadDWord(source);
                long colorSpaceType = ReadDWord(source);
                int redX = ReadLong(source);
                int redY = ReadLong(source);
                int redZ = ReadLong(source);
                int greenX = ReadLong(source);
                int greenY = ReadLong(source);
                int greenZ = ReadLong(source);
                int blueX = ReadLong(source);
                int blueY = ReadLong(source);
                int blueZ = ReadLong(source);
                long gammaRed = ReadDWord(source);
                long gammaGreen = ReadDWord(source);
                long gammaBlue = ReadDWord(source);

                if (bitsPerPixel == 1)
                {
                    pixelFormat = FormatV4Bit1;
                }
                else if (bitsPerPixel == 4)
                {
                    pixelFormat = FormatV4Bit4;
                }
                else if (bitsPerPixel == 8)
                {
                    pixelFormat = FormatV4Bit8;
                }
                else if (bitsPerPixel == 16)
                {
                    pixelFormat = FormatV4Bit16;
                    // With no compression, the masks just read from the header are replaced by the
                    // 5-5-5 defaults; other compression values keep the header masks.
                    if ((int)compression == 0)
                    {
                        redMask = 31744;
                        greenMask = 992;
                        blueMask = 31;
                    }
                }
                else if (bitsPerPixel == 24)
                {
                    pixelFormat = FormatV4Bit24;
                }
                else if (bitsPerPixel == 32)
                {
                    pixelFormat = FormatV4Bit32;
                    if ((int)compression == 0)
                    {
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                    }
                }

                metadata[PdfNamedAction.b("", stringKey)] = redMask;
                metadata[PdfNamedAction.b("", stringKey)] = greenMask;
                metadata[PdfNamedAction.b("", stringKey)] = blueMask;
                metadata[PdfNamedAction.b("", stringKey)] = alphaMask;

                // Palette sizing follows the same rules as the 40-byte branch.
                int entryCount = (int)((streamPosition - 14 - headerSize) / 4);
                int paletteSize = entryCount * 4;
                if (streamPosition == headerSize)
                {
                    switch (pixelFormat)
                    {
                        case FormatV4Bit1:
                            paletteSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                            break;
                        case FormatV4Bit4:
                            paletteSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                            break;
                        case FormatV4Bit8:
                            paletteSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                            break;
                        default:
                            paletteSize = 0;
                            break;
                    }
                    streamPosition = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);

                // Colour-space type 0 records the endpoints and gammas, then throws. Type 1 is
                // accepted and type 2 throws. Any other value falls through without an error.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        metadata[PdfNamedAction.b("", stringKey)] = redX;
                        metadata[PdfNamedAction.b("", stringKey)] = redY;
                        metadata[PdfNamedAction.b("", stringKey)] = redZ;
                        metadata[PdfNamedAction.b("", stringKey)] = greenX;
                        metadata[PdfNamedAction.b("", stringKey)] = greenY;
                        metadata[PdfNamedAction.b("", stringKey)] = greenZ;
                        metadata[PdfNamedAction.b("", stringKey)] = blueX;
                        metadata[PdfNamedAction.b("", stringKey)] = blueY;
                        metadata[PdfNamedAction.b("", stringKey)] = blueZ;
                        metadata[PdfNamedAction.b("", stringKey)] = gammaRed;
                        metadata[PdfNamedAction.b("", stringKey)] = gammaGreen;
                        metadata[PdfNamedAction.b("", stringKey)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", stringKey));
                    case 1:
                        metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        break;
                    case 2:
                        metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            }
            else
            {
                metadata[PdfNamedAction.b("", stringKey)] = PdfNamedAction.b("", stringKey);
                throw new Exception(PdfNamedAction.b("", stringKey));
            }
        }

        // A positive height makes the row readers copy stored rows in reverse order. A negative
        // height is made positive, and rows are kept in file order. Example: −100 gives
        // imageHeight 100 with isTopDown false.
        if (imageHeight > 0)
        {
            isTopDown = true;
        }
        else
        {
            isTopDown = false;
            imageHeight = Math.Abs(imageHeight);
        }

        // The product is computed in long so it cannot overflow here. Example: 40000 × 20000 × 4 =
        // 3.2 billion, which exceeds int.MaxValue and is rejected. This bound also keeps the w × h
        // × 3 buffer sizes in ReadImage within int range.
        if (imageWidth < 0 || (long)imageWidth * imageHeight * 4 > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.b("", stringKey));
        }

        // Palette-based depths give one channel; 32-bit gives four only when an alpha mask is set,
        // and every other depth gives three.
        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            channelCount = 1;
        }
        else if (bitsPerPixel == 16)
        {
            channelCount = 3;
        }
        else if (bitsPerPixel == 32)
        {
            channelCount = alphaMask == 0 ? 3 : 4;
        }
        else
        {
            channelCount = 3;
        }
    }

    /// <summary>
    /// Turns rawData entries of entrySize bytes (3 or 4) from stored blue-green-red order into
    /// red-green-blue triples, dropping any fourth byte. Example: entry [10, 20, 30, 0] becomes
    /// [30, 20, 10]. Trailing bytes short of a whole entry are ignored. Returns null when no
    /// palette was read.
    /// </summary>
    private byte[] GetPaletteRgb(int entrySize)
    {
        if (rawData == null)
        {
            return null;
        }
        byte[] result = new byte[rawData.Length / entrySize * 3];
        int count = rawData.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int index = i * entrySize;
            int target = i * 3;
            result[target + 2] = rawData[index++];
            result[target + 1] = rawData[index++];
            result[target] = rawData[index];
        }
        return result;
    }

    /// <summary>
    /// Decodes the pixel data at the current source position according to pixelFormat. The argument
    /// 3 or 4 is the palette entry size: 3 for 12-byte headers, 4 otherwise. Compression is checked
    /// only for 4 and 8-bit data; a pixelFormat matching no case writes nothing.
    /// </summary>
    private void ReadImage()
    {
        const int stringKey = 12;
        byte[] pixels;
        switch (pixelFormat)
        {
            case FormatV2Bit1:
                Read1Bit(3);
                return;
            case FormatV2Bit4:
                Read4Bit(3);
                return;
            case FormatV2Bit8:
                Read8Bit(3);
                return;
            case FormatV2Bit24:
                // Three bytes per pixel for RGB output; the size check in Parse keeps this product
                // within int range.
                pixels = new byte[imageWidth * imageHeight * 3];
                Read24Bit(pixels);
                return;
            case FormatV3Bit1:
                Read1Bit(4);
                return;
            case FormatV3Bit4:
                // Uncompressed 4-bit data is read directly and RLE4 data is decoded; any other
                // compression at this depth throws.
                switch ((int)compression)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            case FormatV3Bit8:
                // Uncompressed 8-bit data is read directly and RLE8 data is decoded; any other
                // compression throws.
                switch ((int)compression)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            case FormatV3Bit24:
                pixels = new byte[imageWidth * imageHeight * 3];
                Read24Bit(pixels);
                return;
            case FormatV3Bit16:
                ReadPackedRgb(false);
                return;
            case FormatV3Bit32:
                ReadPackedRgb(true);
                return;
            case FormatV4Bit1:
                Read1Bit(4);
                return;
            case FormatV4Bit4:
                switch ((int)compression)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            case FormatV4Bit8:
                switch ((int)compression)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", stringKey));
                }
            case FormatV4Bit16:
                ReadPackedRgb(false);
                return;
            case FormatV4Bit24:
                pixels = new byte[imageWidth * imageHeight * 3];
                Read24Bit(pixels);
                return;
            case FormatV4Bit32:
                ReadPackedRgb(true);
                return;
        }
    }

    /// <summary>
    /// Writes an indexed image. The bit depth goes into the stream dictionary, and then the data is
    /// stored in one of two forms. After that, a colour-space array is built from two names, the
    /// highest palette index and the RGB palette bytes. The palette must have been read, because
    /// its length is used directly.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        const int stringKey = 13;
        ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(bitsPerComponent));
        // The output of ImageStreamHelper.ᜁ is kept only when strictly shorter than the input; on
        // a tie or growth the raw bytes are stored with their own length and no extra name entry.
        byte[] compressed = ImageStreamHelper.ᜁ(data);
        if (compressed.Length >= data.Length)
        {
            Stream.ᜁ(data);
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(data.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(compressed.Length));
        }

        cbt colorSpace = new cbt();
        colorSpace.ᜃ(new PdfNameObject(PdfNamedAction.b("", stringKey)));
        colorSpace.ᜃ(new PdfNameObject(PdfNamedAction.b("", stringKey)));
        byte[] palette = GetPaletteRgb(paletteEntrySize);
        int paletteLength = palette.Length;
        // Highest usable index is entries minus one: a 16-entry palette is 48 RGB bytes, giving 48
        // / 3 − 1 = 15.
        colorSpace.ᜃ(new PdfNumericObject(paletteLength / 3 - 1));
        colorSpace.ᜃ(new ox(palette));
        ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), colorSpace);
    }

    /// <summary>
    /// Same storage choice as WriteIndexedImage, then a colour-space name for one or three
    /// components. A count of 2, or any other count, adds no colour-space entry; every caller in
    /// this class passes 3.
    /// </summary>
    private void WriteRawImage(int colorComponents, int bitsPerComponent, byte[] data)
    {
        const int stringKey = 12;
        ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(bitsPerComponent));
        byte[] compressed = ImageStreamHelper.ᜁ(data);
        if (compressed.Length >= data.Length)
        {
            Stream.ᜁ(data);
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(data.Length));
        }
        else
        {
            Stream.ᜁ(compressed);
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(compressed.Length));
        }

        switch (colorComponents)
        {
            case 1:
                ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
                return;
            case 2:
                break;
            case 3:
                ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
                break;
        }
    }

    /// <summary>
    /// Stores the palette bytes in rawData for GetPaletteRgb. A size of 0 leaves rawData as it was.
    /// A short read throws, so a truncated palette is never accepted.
    /// </summary>
    private void ReadPalette(int size)
    {
        const int stringKey = 3;
        if (size == 0)
        {
            return;
        }
        rawData = ReadUpTo(size);
        if (rawData.Length < size)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", stringKey));
        }
        metadata[PdfNamedAction.b("", stringKey)] = rawData;
    }

    /// <summary>
    /// Reads until size bytes are collected or the stream ends, so the result can be shorter than
    /// asked. The chunk is capped at 81920 bytes so a large size does not allocate it all at once.
    /// Size 0 returns an empty array, and a negative size throws.
    /// </summary>
    private byte[] ReadUpTo(int size)
    {
        const int stringKey = 3;
        if (size < 0)
        {
            throw new System.IO.IOException(PdfNamedAction.b("", stringKey));
        }
        System.IO.MemoryStream buffer = new System.IO.MemoryStream();
        byte[] chunk = new byte[Math.Min(size, 81920)];
        int total = 0;
        while (total < size)
        {
            int read = source.Read(chunk, 0, Math.Min(chunk.Length, size - total));
            if (read <= 0)
            {
                break;
            }
            buffer.Write(chunk, 0, read);
            total += read;
        }
        return buffer.ToArray();
    }

    /// <summary>
    /// 1-bit rows are padded to a multiple of 4 bytes in the file and packed without padding in the
    /// output. Example: width 10 needs 2 bytes; 2 % 4 = 2 gives padding 2, so the stored stride is
    /// 4. A short read leaves the missing bytes zero.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] data = new byte[(imageWidth + 7) / 8 * imageHeight];
        int padding = 0;
        int bytesPerScanline = (int)Math.Ceiling(imageWidth / 8d);
        int remainder = bytesPerScanline % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }

        int size = (bytesPerScanline + padding) * imageHeight;
        byte[] buffer = new byte[size];
        int total = 0;
        while (total < size)
        {
            int read = source.Read(buffer, total, size - total);
            if (read <= 0)
            {
                break;
            }
            total += read;
        }

        // Output row 0 comes from the last stored row, row 1 from the one before, and so on.
        if (isTopDown)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (bytesPerScanline + padding), data, row * bytesPerScanline, bytesPerScanline);
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (bytesPerScanline + padding), data, row * bytesPerScanline, bytesPerScanline);
            }
        }
        WriteIndexedImage(data, 1, paletteEntrySize);
    }

    /// <summary>
    /// Two pixels per byte. Example: width 5 needs ceil(5 / 2) = 3 bytes, padded by 1 to a 4-byte
    /// stride; the output row is (5 + 1) / 2 = 3 bytes.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] data = new byte[(imageWidth + 1) / 2 * imageHeight];
        int padding = 0;
        int bytesPerScanline = (int)Math.Ceiling(imageWidth / 2d);
        int remainder = bytesPerScanline % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }

        int size = (bytesPerScanline + padding) * imageHeight;
        byte[] buffer = new byte[size];
        int total = 0;
        while (total < size)
        {
            int read = source.Read(buffer, total, size - total);
            if (read <= 0)
            {
                break;
            }
            total += read;
        }

        if (isTopDown)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (bytesPerScanline + padding), data, row * bytesPerScanline, bytesPerScanline);
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (bytesPerScanline + padding), data, row * bytesPerScanline, bytesPerScanline);
            }
        }
        WriteIndexedImage(data, 4, paletteEntrySize);
    }

    /// <summary>
    /// Padding is worked out in bits, then rounded up to bytes. Example: width 5 is 40 bits; 40 %
    /// 32 = 8, so (1 + 1) × 32 − 40 = 24 bits, or 3 bytes, giving a stride of 8.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] data = new byte[imageWidth * imageHeight];
        int padding = 0;
        int bitsPerScanline = imageWidth * 8;
        if (bitsPerScanline % 32 != 0)
        {
            padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int size = (imageWidth + padding) * imageHeight;
        byte[] buffer = new byte[size];
        int total = 0;
        while (total < size)
        {
            int read = source.Read(buffer, total, size - total);
            if (read <= 0)
            {
                break;
            }
            total += read;
        }

        if (isTopDown)
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (imageWidth + padding), data, row * imageWidth, imageWidth);
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(buffer, row * (imageWidth + padding), data, row * imageWidth, imageWidth);
            }
        }
        WriteIndexedImage(data, 8, paletteEntrySize);
    }

    /// <summary>
    /// Reads padded 24-bit rows and swaps each blue-green-red triple into red-green-blue. Example:
    /// width 5 is 120 bits, padding 8 bits or 1 byte. The buffer row is (15 + 3) / 4 × 4 = 16
    /// bytes, which matches 15 + 1.
    /// </summary>
    private void Read24Bit(byte[] pixels)
    {
        int padding = 0;
        int bitsPerScanline = imageWidth * 24;
        if (bitsPerScanline % 32 != 0)
        {
            padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int size = (imageWidth * 3 + 3) / 4 * 4 * imageHeight;
        byte[] buffer = new byte[size];
        int total = 0;
        while (total < size)
        {
            int read = source.Read(buffer, total, size - total);
            if (read <= 0)
            {
                break;
            }
            total += read;
        }

        int target = 0;
        int index;
        if (isTopDown)
        {
            // target starts at the first byte of output row h − 1 − row. Example: h = 2 and w = 1
            // give last = 5; row 0 writes at 3 and row 1 at 0. index begins at −padding so the
            // first row starts at 0 and each later row skips the previous row's padding.
            int last = imageWidth * imageHeight * 3 - 1;
            index = -padding;
            for (int row = 0; row < imageHeight; row++)
            {
                target = last - (row + 1) * imageWidth * 3 + 1;
                index += padding;
                for (int col = 0; col < imageWidth; col++)
                {
                    pixels[target + 2] = buffer[index++];
                    pixels[target + 1] = buffer[index++];
                    pixels[target] = buffer[index++];
                    target += 3;
                }
            }
        }
        else
        {
            // Rows are kept in file order; target simply keeps advancing across rows.
            index = -padding;
            for (int row = 0; row < imageHeight; row++)
            {
                index += padding;
                for (int col = 0; col < imageWidth; col++)
                {
                    pixels[target + 2] = buffer[index++];
                    pixels[target + 1] = buffer[index++];
                    pixels[target] = buffer[index++];
                    target += 3;
                }
            }
        }
        WriteRawImage(3, 8, pixels);
    }

    /// <summary>
    /// Up to 32 times, passes mask through ImageStreamHelper.ᜀ(mask, 1) until its lowest bit is
    /// set, then returns the resulting value. ReadPackedRgb uses that value both as the component
    /// mask and, plus one, as the divisor. A mask of 0 runs all 32 iterations.
    /// </summary>
    private int FindMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ImageStreamHelper.ᜀ(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts how many ImageStreamHelper.ᜀ(mask, 1) steps occur before the lowest bit is set. The
    /// count is 32 when the bit never appears, as with a zero mask; ReadPackedRgb uses it as the
    /// component offset.
    /// </summary>
    private int FindShift(int mask)
    {
        int shift = 0;
        for (; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ImageStreamHelper.ᜀ(mask, 1);
        }
        return shift;
    }

    /// <summary>
    /// Reads one 16-bit word or one 32-bit value per pixel. For each colour, the value is passed
    /// with its offset through ImageStreamHelper.ᜀ and ANDed with the component mask, then scaled
    /// to 0–255 as c × 256 / (mask + 1). Any alpha component is discarded; output is always three
    /// bytes per pixel.
    /// </summary>
    private void ReadPackedRgb(bool is32Bit)
    {
        int redBits = FindMask(redMask);
        int redShift = FindShift(redMask);
        int redFactor = redBits + 1;
        int greenBits = FindMask(greenMask);
        int greenShift = FindShift(greenMask);
        int greenFactor = greenBits + 1;
        int blueBits = FindMask(blueMask);
        int blueShift = FindShift(blueMask);
        int blueFactor = blueBits + 1;
        byte[] pixels = new byte[imageWidth * imageHeight * 3];

        int padding = 0;
        // Only 16-bit rows can need padding. Example: width 3 is 48 bits, so 64 − 48 = 16 bits, or
        // 2 padding bytes; 32-bit rows are always 4-byte aligned.
        if (!is32Bit)
        {
            int bitsPerScanline = imageWidth * 16;
            if (bitsPerScanline % 32 != 0)
            {
                padding = (bitsPerScanline / 32 + 1) * 32 - bitsPerScanline;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int offset = 0;
        int value;
        if (isTopDown)
        {
            // Stored rows fill the output from the last row upward, matching the row reversal the
            // other readers do for isTopDown.
            for (int row = imageHeight - 1; row >= 0; row--)
            {
                offset = imageWidth * 3 * row;
                for (int col = 0; col < imageWidth; col++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadDWord(source);
                    }
                    else
                    {
                        value = ReadWord(source);
                    }
                    // Scaling example: a component mask of 31 gives divisor 32, so a value of 31
                    // becomes 31 × 256 / 32 = 248. A mask of 255 gives divisor 256 and leaves
                    // values unchanged.
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, redShift) & redBits) * 256 / redFactor);
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, greenShift) & greenBits) * 256 / greenFactor);
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, blueShift) & blueBits) * 256 / blueFactor);
                }
                // Padding bytes are consumed and discarded so the next row starts aligned.
                for (int i = 0; i < padding; i++)
                {
                    source.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                for (int col = 0; col < imageWidth; col++)
                {
                    if (is32Bit)
                    {
                        value = (int)ReadDWord(source);
                    }
                    else
                    {
                        value = ReadWord(source);
                    }
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, redShift) & redBits) * 256 / redFactor);
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, greenShift) & greenBits) * 256 / greenFactor);
                    pixels[offset++] = (byte)((ImageStreamHelper.ᜀ(value, blueShift) & blueBits) * 256 / blueFactor);
                }
                for (int i = 0; i < padding; i++)
                {
                    source.ReadByte();
                }
            }
        }
        WriteRawImage(3, 8, pixels);
    }

    private void ReadRle8()
    {
        // Compressed size comes from the header field. When that is 0, it is file length minus
        // pixel offset, which relies on streamLength and streamPosition from Parse.
        int size = (int)dataSize;
        if (size == 0)
        {
            size = (int)(streamLength - streamPosition);
        }

        byte[] buffer = ReadUpTo(size);

        // Decoding gives one byte per pixel; width × height bytes in all, whatever the input held.
        byte[] decoded = DecodeRle(true, buffer);
        size = imageWidth * imageHeight;
        // Same row reversal as the uncompressed readers, copying whole rows of imageWidth bytes.
        if (isTopDown)
        {
            byte[] flipped = new byte[decoded.Length];
            int bytesPerScanline = imageWidth;
            for (int row = 0; row < imageHeight; row++)
            {
                Array.Copy(decoded, size - (row + 1) * bytesPerScanline, flipped, row * bytesPerScanline, bytesPerScanline);
            }
            decoded = flipped;
        }
        // RLE is only read for 40-byte and larger headers, so palette entries are always 4 bytes
        // here.
        WriteIndexedImage(decoded, 8, 4);
    }

    private void ReadRle4()
    {
        int size = (int)dataSize;
        if (size == 0)
        {
            size = (int)(streamLength - streamPosition);
        }

        byte[] buffer = ReadUpTo(size);

        // DecodeRle with is8Bit false stores one 4-bit index per output byte; they are packed into
        // pairs below.
        byte[] decoded = DecodeRle(false, buffer);
        if (isTopDown)
        {
            // Reverses row order: output row 0 takes decoded row h − 1.
            byte[] inverted = decoded;
            decoded = new byte[imageWidth * imageHeight];
            int target = 0;
            for (int row = imageHeight - 1; row >= 0; row--)
            {
                int index = row * imageWidth;
                int lineEnd = target + imageWidth;
                while (target != lineEnd)
                {
                    decoded[target++] = inverted[index++];
                }
            }
        }

        // Packs two indexes per byte, the first in the high nibble, with a stride of (w + 1) / 2.
        // Example: w = 3 gives stride 2. Pixel 2 fills the high nibble of byte 1, and its low
        // nibble stays 0.
        int stride = (imageWidth + 1) / 2;
        byte[] packed = new byte[stride * imageHeight];
        int position = 0;
        int rowStart = 0;
        for (int row = 0; row < imageHeight; row++)
        {
            for (int col = 0; col < imageWidth; col++)
            {
                // An even column overwrites the byte, which clears the previous value; an odd
                // column ORs in its low nibble.
                if ((col & 1) == 0)
                {
                    packed[rowStart + col / 2] = (byte)(decoded[position++] << 4);
                }
                else
                {
                    packed[rowStart + col / 2] |= (byte)(decoded[position++] & 15);
                }
            }
            rowStart += stride;
        }
        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Decodes BMP run-length data into one byte per pixel. A nonzero count repeats the next byte.
    /// A zero count starts an escape: 0 ends the line, 1 ends the bitmap, 2 moves by the next two
    /// bytes, and 3 or more starts a literal run. Runs are not clipped at row ends. Any exception
    /// ends decoding and keeps what was written so far; unwritten pixels stay 0.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] values)
    {
        byte[] result = new byte[imageWidth * imageHeight];
        try
        {
            int position = 0;
            int x = 0;
            int target = 0;
            int y = 0;
            // Stops once every row is filled or the input is used up.
            while (y < imageHeight && position < values.Length)
            {
                int count = values[position++] & 255;
                if (count != 0)
                {
                    int value = values[position++] & 255;
                    if (is8Bit)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            result[target++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // A 4-bit run alternates the high and low nibble of its value byte.
                            // Example: count 5 with value 0x12 writes 1, 2, 1, 2, 1.
                            result[target++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                }
                else
                {
                    count = values[position++] & 255;
                    if (count == 1)
                    {
                        // End-of-bitmap escape: nothing after it is decoded.
                        break;
                    }
                    switch (count)
                    {
                        case 0:
                            // End-of-line escape: jumps to the start of the next row, wherever x
                            // was.
                            x = 0;
                            y++;
                            target = y * imageWidth;
                            break;
                        case 2:
                            // Delta escape: moves right by the first byte and down by the second,
                            // then recomputes the write position from x and y.
                            x += values[position++] & 255;
                            y += values[position++] & 255;
                            target = y * imageWidth + x;
                            break;
                        default:
                            if (is8Bit)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    result[target++] = (byte)(values[position++] & 255);
                                }
                            }
                            else
                            {
                                // Each literal byte holds two 4-bit pixels, so a new byte is
                                // fetched on every even index.
                                int value = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = values[position++] & 255;
                                    }
                                    result[target++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                                }
                            }
                            x += count;
                            // Literal runs are padded to an even byte count. 8-bit: an odd count
                            // skips 1 byte. 4-bit: count pixels take (count + 1) / 2 bytes. For
                            // example, count 5 takes 3 bytes and skips 1, while count 3 takes 2
                            // bytes and skips none.
                            if (is8Bit)
                            {
                                if ((count & 1) == 1)
                                {
                                    position++;
                                }
                            }
                            else
                            {
                                if ((count & 3) == 1 || (count & 3) == 2)
                                {
                                    position++;
                                }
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

    private int ReadUnsignedByte(System.IO.Stream stream)
    {
        // At end of stream ReadByte returns −1, which becomes 255 here, so reads past the end
        // produce 255 bytes rather than failing.
        return stream.ReadByte() & 255;
    }

    private int ReadUnsignedShort(System.IO.Stream stream)
    {
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        // Little-endian: bytes 0x34, 0x12 give 0x1234.
        return (high << 8 | low) & 65535;
    }

    private int ReadShort(System.IO.Stream stream)
    {
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        // Same byte order; with both bytes in 0–255 the result is never negative.
        return high << 8 | low;
    }

    private int ReadWord(System.IO.Stream stream)
    {
        return ReadUnsignedShort(stream);
    }

    private long ReadUnsignedInt(System.IO.Stream stream)
    {
        int b0 = ReadUnsignedByte(stream);
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        // b3 << 24 is an int and can be negative; it is sign-extended to long, and the mask
        // restores the unsigned value. Example: four 0xFF bytes give int −1, then 4294967295.
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 4294967295L;
    }

    private int ReadInt(System.IO.Stream stream)
    {
        int b0 = ReadUnsignedByte(stream);
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        // Signed result, so a height stored as 0xFFFFFF9C comes back as −100 for the orientation
        // logic.
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }

    private long ReadDWord(System.IO.Stream stream)
    {
        return ReadUnsignedInt(stream);
    }

    private int ReadLong(System.IO.Stream stream)
    {
        return ReadInt(stream);
    }

    /// <summary>
    /// Runs once: writes the image's name and size entries, then decodes and writes the pixels
    /// through ReadImage, which needs source still open. isSaved must be set before
    /// ReleaseResources, because a second decode would find source disposed.
    /// </summary>
    internal override void Save()
    {
        const int stringKey = 8;
        if (!isSaved)
        {
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNameObject(PdfNamedAction.b("", stringKey)));
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(imageWidth));
            ((PdfContentStream)Stream).ᜀ(PdfNamedAction.b("", stringKey), new PdfNumericObject(imageHeight));
            ReadImage();
            isSaved = true;
            Stream.ᜀ(false);
            ReleaseResources();
        }
    }

    /// <summary>
    /// Ignores its argument and defers to the single-run Save.
    /// </summary>
    internal override void Save(int value)
    {
        Save();
    }

    /// <summary>
    /// Disposes the parse stream, together with any BufferedStream wrapper's inner stream, and
    /// drops metadata and palette. After this, GetPaletteRgb returns null and no pixel data can be
    /// read again.
    /// </summary>
    private void ReleaseResources()
    {
        if (source != null)
        {
            source.Dispose();
            source = null;
        }
        if (metadata != null)
        {
            metadata.Clear();
            metadata = null;
        }
        if (rawData != null)
        {
            rawData = null;
        }
    }
}
