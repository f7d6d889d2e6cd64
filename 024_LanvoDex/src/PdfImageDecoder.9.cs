/*
 * Reads a Windows bitmap (BMP) header, palette and pixel rows from a stream and writes them out as
 * a PDF image. Bitmaps of 1, 4 or 8 bits per pixel become indexed samples with a palette; 16-, 24-
 * and 32-bit bitmaps become 8-bit RGB samples. Construction runs LoadHeader, which reads the
 * headers, chooses a numeric colorType and reads any palette into pixelData, leaving the stream at
 * the first pixel byte. Save then calls DecodeImage, which dispatches on colorType to one raw,
 * bit-field or RLE reader; each reader ends in WriteIndexedImage or WriteImage. Save works once
 * and then disposes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// All parse state lives in fields because the readers continue from exactly where LoadHeader
/// stopped and never seek, so header, palette and pixel rows must be consumed in that order.
/// </summary>
internal sealed class PdfImageDecoder : PdfImage
{
    private Stream stream;
    /// <summary>
    /// Total byte count used to size RLE data when dataSize is zero: the file header's size field,
    /// or the streamLength argument when the file header is skipped.
    /// </summary>
    private long streamEnd;
    /// <summary>
    /// Offset of the first pixel byte counted from the start of the file header. It stays zero
    /// until read, and is then replaced by headerSize plus a default palette size when no offset
    /// was available.
    /// </summary>
    private long streamPosition;
    private long compressionMethod;
    private long dataSize;
    /// <summary>
    /// Holds the raw palette bytes read right after the info header (3 or 4 bytes per entry), not
    /// the pixel rows.
    /// </summary>
    private byte[] pixelData;
    /// <summary>
    /// 0–3 for the 12-byte header, 4–9 for 40/52/56-byte headers and 10–15 for the 108-byte header,
    /// by bit depth; DecodeImage switches on it.
    /// </summary>
    private int colorType;
    private int decodeMode;
    /// <summary>
    /// True when the stored height is positive, meaning rows are stored bottom-up and every reader
    /// reverses them into top-down order.
    /// </summary>
    private bool flipRows;
    private int bitsPerComponent;
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int extraFlags;
    private Dictionary<string, object> metadataEntries;
    private int sourceFlags;
    private int sourceVersion;
    private int imageWidth;
    private int imageHeight;
    private bool isSaved;

    public override int Width
    {
        get { return imageWidth; }
    }

    public override int Height
    {
        get { return imageHeight; }
    }

    /// <summary>
    /// No value read from the header feeds either resolution; both come from PdfUnitConvertor
    /// constants.
    /// </summary>
    public override float HorizontalResolution
    {
        get { return PdfUnitConvertor.cnh; }
    }

    public override float VerticalResolution
    {
        get { return PdfUnitConvertor.cnm; }
    }

    /// <summary>
    /// No System.Drawing image is ever built; pixels go straight into the PDF stream.
    /// </summary>
    internal override Image NativeImage
    {
        get { return null; }
    }

    /// <summary>
    /// With skipFileHeader true, the stream must already be positioned at the info header's size
    /// field, and streamLength supplies streamEnd because no file header is there to give it. The
    /// dictionary is created first because LoadHeader writes into it.
    /// </summary>
    internal PdfImageDecoder(Stream stream, bool skipFileHeader, int streamLength)
    {
        metadataEntries = new Dictionary<string, object>();
        streamEnd = streamLength;
        streamPosition = 0;
        LoadHeader(stream, skipFileHeader);
    }
    /// <summary>
    /// The public constructors expect the 14-byte file header, and the 0 length passed here is
    /// overwritten by the size field read from it.
    /// </summary>
    public PdfImageDecoder(Stream stream) : this(StreamFilter.pot(stream), false, 0) { }
    /// <summary>
    /// ReadAllBytes loads the whole file into memory, so the file is not held open after
    /// construction.
    /// </summary>
    public PdfImageDecoder(string file) : this(File.ReadAllBytes(file)) { }
    public PdfImageDecoder(byte[] b) : this(new MemoryStream(b)) { }

    private void LoadHeader(Stream input, bool skipFileHeader)
    {
        int nLen = 9;

        // When skipFileHeader is true, the stream is used unwrapped and no file header is read, so
        // streamPosition stays zero.
        if (skipFileHeader)
        {
            stream = input;
        }
        else
        {
            if (!(input is BufferedStream))
            {
                stream = new BufferedStream(input);  // make it efficient
            }
            else
            {
                stream = input;
            }

            // The first two bytes must be 66 and 77. Any other pair throws, including end of
            // stream, which ReadByte turns into 255.
            if (ReadByte(stream) != 66 || ReadByte(stream) != 77)
            {
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
            }

            // The file header is 14 bytes: signature (2), file size (4), two words read and
            // discarded (4) and the pixel data offset (4).
            streamEnd = ReadDWord(stream);
            ReadWord(stream);
            ReadWord(stream);
            streamPosition = ReadDWord(stream);
        }

        // The info header's first dword is its own length, which selects the layout: 12, 40, 52,
        // 56 or 108 bytes. Any other length throws further down.
        long headerSize = ReadDWord(stream);
        // The 12-byte header stores width and height as unsigned 16-bit words, so its height is
        // never negative. Larger headers use signed 32-bit values, where a negative height marks
        // top-down rows.
        if (headerSize == 12)
        {
            imageWidth = ReadWord(stream);
            imageHeight = ReadWord(stream);
        }
        else
        {
            imageWidth = ReadLong(stream);
            imageHeight = ReadLong(stream);
        }

        int planes = ReadWord(stream);
        bitsPerComponent = ReadWord(stream);
        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = planes;
        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = bitsPerComponent;
        decodeMode = 3;

        // When no pixel offset was read, the pixels are assumed to follow the info header
        // directly. The palette branches below then see streamPosition == headerSize and fall back
        // to default palette sizes.
        if (streamPosition == 0)
        {
            streamPosition = headerSize;
        }

        if (headerSize == 12)
        {
            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
            switch (bitsPerComponent)
            {
                case 1:
                    colorType = 0;
                    break;
                case 4:
                    colorType = 1;
                    break;
                case 8:
                    colorType = 2;
                    break;
                case 24:
                    colorType = 3;
                    break;
            }

            // The palette is whatever lies between the end of the 14-byte file header plus the
            // info header and the pixel offset, rounded down to whole 3-byte entries. Example:
            // offset 794 with headerSize 12 gives (794-14-12)/3*3 = 768 bytes, which is 256
            // entries.
            int paletteSize = (int)((streamPosition - 14 - headerSize) / 3) * 3;
            if (streamPosition == headerSize)
            {
                // Default sizes are full palettes for the depth: 2, 16 or 256 entries of 3 bytes,
                // and none for 24-bit. streamPosition then moves past them.
                switch (colorType)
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

                streamPosition = headerSize + paletteSize;
            }

            // The palette is read here so that the stream sits at the first pixel row when
            // LoadHeader returns.
            ReadPixelData(paletteSize);
        }
        else
        {
            // These fields of the 40-byte core are read in file order and are shared by every
            // header larger than 12 bytes. Compression values 0–3 each record a metadata entry;
            // other values record nothing here.
            compressionMethod = ReadDWord(stream);
            dataSize = ReadDWord(stream);
            sourceFlags = ReadLong(stream);
            sourceVersion = ReadLong(stream);
            long colorsUsed = ReadDWord(stream);
            long colorsImportant = ReadDWord(stream);

            switch ((int)compressionMethod)
            {
                case 0:
                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                    break;
                case 1:
                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                    break;
                case 2:
                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                    break;
                case 3:
                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                    break;
            }

            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = sourceFlags;
            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = sourceVersion;
            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = colorsUsed;
            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = colorsImportant;

            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)compressionMethod)
                {
                    case 0:
                    case 1:
                    case 2:
                        {
                            // 16-bit and 32-bit images get default masks of 5-5-5 (0x7C00, 0x3E0,
                            // 0x1F) and 8-8-8 (0xFF0000, 0xFF00, 0xFF). Header sizes 52 and 56
                            // then overwrite them with masks stored in the header.
                            switch (bitsPerComponent)
                            {
                                case 1:
                                    colorType = 4;
                                    break;
                                case 4:
                                    colorType = 5;
                                    break;
                                case 8:
                                    colorType = 6;
                                    break;
                                case 24:
                                    colorType = 7;
                                    break;
                                case 16:
                                    colorType = 8;
                                    redMask = 0x7C00;
                                    greenMask = 0x3E0;
                                    blueMask = 0x1F;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redMask;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenMask;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueMask;
                                    break;
                                case 32:
                                    colorType = 9;
                                    redMask = 0xFF0000;
                                    greenMask = 0xFF00;
                                    blueMask = 0xFF;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redMask;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenMask;
                                    metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueMask;
                                    break;
                            }

                            if (headerSize >= 52)
                            {
                                redMask = (int)ReadDWord(stream);
                                greenMask = (int)ReadDWord(stream);
                                blueMask = (int)ReadDWord(stream);
                                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redMask;
                                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenMask;
                                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueMask;
                            }

                            if (headerSize == 56)
                            {
                                extraFlags = (int)ReadDWord(stream);
                                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = extraFlags;
                            }

                            // This works as in the 12-byte case but with 4-byte entries. Example:
                            // an 8-bit image with offset 1078 and a 40-byte header gives
                            // (1078-14-40)/4*4 = 1024 bytes, which is 256 entries.
                            int paletteSize = (int)((streamPosition - 14 - headerSize) / 4) * 4;
                            if (streamPosition == headerSize)
                            {
                                // Without an offset, the palette holds colorsUsed entries when
                                // that is nonzero, otherwise the full count for the depth; for
                                // example a 4-bit image with colorsUsed 0 gets 16*4 = 64 bytes.
                                // Depths 16, 24 and 32 get no palette.
                                switch (colorType)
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

                                streamPosition = headerSize + paletteSize;
                            }

                            ReadPixelData(paletteSize);
                            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                            break;
                        }

                    // With compression 3, the three masks are read from the bytes right after the
                    // 40-byte core whatever headerSize is, and a fourth is read for the 56-byte
                    // header.
                    case 3:
                        {
                            if (bitsPerComponent == 16)
                            {
                                colorType = 8;
                            }
                            else if (bitsPerComponent == 32)
                            {
                                colorType = 9;
                            }

                            redMask = (int)ReadDWord(stream);
                            greenMask = (int)ReadDWord(stream);
                            blueMask = (int)ReadDWord(stream);
                            if (headerSize == 56)
                            {
                                extraFlags = (int)ReadDWord(stream);
                                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = extraFlags;
                            }

                            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redMask;
                            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenMask;
                            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueMask;
                            // This branch reads a palette only when colorsUsed is nonzero, as
                            // colorsUsed*4 bytes, and does not adjust streamPosition.
                            if (colorsUsed != 0)
                            {
                                ReadPixelData((int)colorsUsed * 4);
                            }

                            metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                            break;
                        }

                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            }
            else if (headerSize == 108)
            {
                // The 108-byte layout is the 40-byte core, four masks (16), the colour-space type
                // (4), nine endpoint values (36) and three gamma values (12): 40+16+4+36+12 = 108.
                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                redMask = (int)ReadDWord(stream);
                greenMask = (int)ReadDWord(stream);
                blueMask = (int)ReadDWord(stream);
                extraFlags = (int)ReadDWord(stream);
                long colorSpaceType = ReadDWord(stream);
                int redX = ReadLong(stream);
                int redY = ReadLong(stream);
                int redZ = ReadLong(stream);
                int greenX = ReadLong(stream);
                int greenY = ReadLong(stream);
                int greenZ = ReadLong(stream);
                int blueX = ReadLong(stream);
                int blueY = ReadLong(stream);
                int blueZ = ReadLong(stream);
                long gammaRed = ReadDWord(stream);
                long gammaGreen = ReadDWord(stream);
                long gammaBlue = ReadDWord(stream);

                // The default 16-bit and 32-bit masks replace the ones read from the header only
                // when compression is 0.
                switch (bitsPerComponent)
                {
                    case 1:
                        colorType = 10;
                        break;
                    case 4:
                        colorType = 11;
                        break;
                    case 8:
                        colorType = 12;
                        break;
                    case 16:
                        colorType = 13;
                        if ((int)compressionMethod == 0)
                        {
                            redMask = 0x7C00;
                            greenMask = 0x3E0;
                            blueMask = 0x1F;
                        }
                        break;
                    case 24:
                        colorType = 14;
                        break;
                    case 32:
                        colorType = 15;
                        if ((int)compressionMethod == 0)
                        {
                            redMask = 0xFF0000;
                            greenMask = 0xFF00;
                            blueMask = 0xFF;
                        }
                        break;
                }

                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redMask;
                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenMask;
                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueMask;
                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = extraFlags;

                int paletteSize = (int)((streamPosition - 14 - headerSize) / 4) * 4;
                if (streamPosition == headerSize)
                {
                    switch (colorType)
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

                    streamPosition = headerSize + paletteSize;
                }

                ReadPixelData(paletteSize);

                // colorSpaceType 0 records the endpoints and gamma values and then throws, and 2
                // throws as well. Type 1 continues, and any other value continues without adding
                // an entry.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redX;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redY;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = redZ;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenX;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenY;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = greenZ;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueX;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueY;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = blueZ;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = gammaRed;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = gammaGreen;
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = gammaBlue;
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                    case 1:
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                        break;
                    case 2:
                        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            }
            else
            {
                metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = LanvoDex.Actions.PdfNamedAction.b("", nLen);
                throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
            }
        }

        // A positive height means bottom-up rows, so flipRows is set. Zero or negative means
        // top-down, and the absolute value becomes the height; for example -100 becomes 100 with
        // no flip.
        if (imageHeight <= 0)
        {
            flipRows = false;
            imageHeight = Math.Abs(imageHeight);
        }
        else
        {
            flipRows = true;
        }

        // This rejects negative widths and any image whose 24-bit row stride times height exceeds
        // int.MaxValue. The 3L keeps the arithmetic in long, and the 24-bit stride is used for
        // every depth. Example: width 1000 gives a stride of (3000+3)/4*4 = 3000, so heights above
        // 715827 fail.
        if (imageWidth < 0 || (imageWidth * 3L + 3) / 4 * 4 * imageHeight > int.MaxValue)
        {
            throw new InvalidDataException("Image dimensions exceed the supported size.");
        }

        // decodeMode is 1 for indexed depths, 4 for 32-bit images with nonzero extraFlags, and 3
        // otherwise.
        switch (bitsPerComponent)
        {
            case 1:
            case 4:
            case 8:
                decodeMode = 1;
                break;
            case 16:
                decodeMode = 3;
                break;
            case 32:
                decodeMode = extraFlags == 0 ? 3 : 4;
                break;
            default:
                decodeMode = 3;
                break;
        }
    }

    /// <summary>
    /// Converts the stored palette from entries of step bytes in blue-green-red order into packed
    /// red-green-blue triples, dropping any fourth byte. Example: with step 4, the entry 10,20,30,0
    /// becomes 30,20,10. Trailing bytes that do not fill an entry are ignored, and it returns null
    /// when no palette was read.
    /// </summary>
    private byte[] GetPalette(int step)
    {
        if (pixelData == null)
        {
            return null;
        }

        byte[] r = new byte[(pixelData.Length / step) * 3];

        int i = 0;
        int palEntry = pixelData.Length / step;
        while (i < palEntry)
        {
            int posRead = i * step;
            int posWrite = i * 3;
            r[posWrite + 2] = pixelData[posRead++];
            r[posWrite + 1] = pixelData[posRead++];
            r[posWrite] = pixelData[posRead];
            i++;
        }

        return r;
    }

    /// <summary>
    /// 12-byte-header types (0–2) use 3-byte palette entries and all others use 4. For 4-bit and
    /// 8-bit types, compressionMethod chooses between raw rows and RLE. A colorType with no case
    /// returns without writing pixel data.
    /// </summary>
    private void DecodeImage()
    {
        int nLen = 15;

        switch (colorType)
        {
            case 0:
                Read1Bit(3);
                return;
            case 1:
                Read4Bit(3);
                return;
            case 2:
                Read8Bit(3);
                return;
            case 3:
                ReadRgb24(new byte[imageWidth * imageHeight * 3]);
                return;
            case 4:
                Read1Bit(4);
                return;
            // 4-bit data accepts compression 0 (raw) or 2 (RLE), and 8-bit data accepts 0 or 1;
            // any other value throws.
            case 5:
                switch ((int)compressionMethod)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            case 6:
                switch ((int)compressionMethod)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            case 7:
                ReadRgb24(new byte[imageWidth * imageHeight * 3]);
                return;
            case 8:
                ReadBitFields(false);
                return;
            case 9:
                ReadBitFields(true);
                return;
            case 10:
                Read1Bit(4);
                return;
            case 11:
                switch ((int)compressionMethod)
                {
                    case 0:
                        Read4Bit(4);
                        return;
                    case 2:
                        ReadRle4();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            case 12:
                switch ((int)compressionMethod)
                {
                    case 0:
                        Read8Bit(4);
                        return;
                    case 1:
                        ReadRle8();
                        return;
                    default:
                        throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", nLen));
                }
            case 13:
                ReadBitFields(false);
                return;
            case 14:
                ReadRgb24(new byte[imageWidth * imageHeight * 3]);
                return;
            case 15:
                ReadBitFields(true);
                return;
        }
    }

    /// <summary>
    /// Passes the bit depth to Stream.jun. It then sends Stream.srn either the raw bytes or
    /// StreamUtility.alrr's result, whichever is shorter (ties keep the raw bytes), along with that
    /// length; only the compressed branch adds the extra name entry. Finally it builds a
    /// four-element array of two names, the highest palette index and the palette bytes.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerSample, int paletteStride)
    {
        int nLen = 5;

        Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(bitsPerSample));
        byte[] compressed = StreamUtility.alrr(data);
        if (compressed.Length >= data.Length)
        {
            Stream.srn(data);
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(data.Length));
        }
        else
        {
            Stream.srn(compressed);
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(compressed.Length));
        }

        PdfArray idata = new PdfArray();
        idata.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
        idata.Add(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
        // Expects LoadHeader to have stored a palette in pixelData. len2/3 - 1 is the highest
        // index; for example 256 entries give 255.
        byte[] b2 = GetPalette(paletteStride);
        int len2 = b2.Length;
        idata.Add(new PdfNumber((len2 / 3) - 1));
        idata.Add(new PdfString(b2));
        Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), idata);
    }

    /// <summary>
    /// Works like WriteIndexedImage but without a palette. colorSpace 1 or 3 adds one name entry
    /// and other values add none; every caller here passes 3 with 8 bits.
    /// </summary>
    private void WriteImage(int colorSpace, int bitsPerSample, byte[] data)
    {
        int nLen = 15;

        Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(bitsPerSample));
        byte[] compressed = StreamUtility.alrr(data);
        if (compressed.Length >= data.Length)
        {
            Stream.srn(data);
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(data.Length));
        }
        else
        {
            Stream.srn(compressed);
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(compressed.Length));
        }

        switch (colorSpace)
        {
            case 1:
                Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                    new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
                break;
            case 3:
                Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                    new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
                break;
        }
    }

    /// <summary>
    /// Reads exactly length palette bytes. A length of zero reads nothing and leaves pixelData
    /// null, and a short read throws IOException.
    /// </summary>
    private void ReadPixelData(int length)
    {
        int nLen = 16;

        if (length == 0)
        {
            return;
        }

        pixelData = ReadAvailable(length);
        if (pixelData.Length < length)
        {
            throw new IOException(LanvoDex.Actions.PdfNamedAction.b("", nLen));
        }

        metadataEntries[LanvoDex.Actions.PdfNamedAction.b("", nLen)] = pixelData;
    }

    /// <summary>
    /// Reads up to size bytes in chunks of at most 64 KiB and stops early at end of stream, so the
    /// result can be shorter than size. A size of zero returns an empty array. Because of the chunk
    /// cap, a huge size taken from the header costs memory only as bytes actually arrive.
    /// </summary>
    private byte[] ReadAvailable(int size)
    {
        if (size < 0)
        {
            throw new InvalidDataException("Negative length in image data.");
        }

        byte[] chunk = new byte[Math.Min(size, 65536)];
        MemoryStream buffer = new MemoryStream(chunk.Length);
        int remaining = size;
        while (remaining > 0)
        {
            int read = stream.Read(chunk, 0, Math.Min(remaining, chunk.Length));
            if (read <= 0)
            {
                break;
            }

            buffer.Write(chunk, 0, read);
            remaining -= read;
        }

        return buffer.ToArray();
    }

    /// <summary>
    /// Each stored row holds ceil(width/8) bytes padded up to a multiple of 4; for example width 10
    /// gives 2 data bytes plus 2 padding, a stride of 4. The whole padded block is read at once,
    /// and a short stream leaves the rest as zeros. The padding is then stripped, reversing row
    /// order when flipRows is set.
    /// </summary>
    private void Read1Bit(int paletteStride)
    {
        byte[] data = new byte[(imageWidth + 7) / 8 * imageHeight];
        int offset = 0;
        int padded_width = (int)Math.Ceiling(imageWidth / 8d);
        int cof = padded_width % 4;
        if (cof != 0)
        {
            offset = 4 - cof;
        }

        int size = (padded_width + offset) * imageHeight;
        byte[] paddedData = new byte[size];
        int cnt = 0;
        while (cnt < size)
        {
            int read = stream.Read(paddedData, cnt, size - cnt);
            if (read <= 0)
            {
                break;
            }

            cnt += read;
        }

        if (flipRows)
        {
            for (int i = 0; i < imageHeight; i++)
            {
                // When flipping, output row i is taken from the stored row counted i+1 strides
                // back from the end of the block.
                Array.Copy(paddedData, size - (i + 1) * (padded_width + offset),
                    data, i * padded_width, padded_width);
            }
        }
        else
        {
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(paddedData, i * (padded_width + offset), data, i * padded_width, padded_width);
            }
        }

        WriteIndexedImage(data, 1, paletteStride);
    }

    /// <summary>
    /// Each row holds ceil(width/2) bytes padded to a multiple of 4; for example width 5 gives 3
    /// bytes plus 1 padding, a stride of 4.
    /// </summary>
    private void Read4Bit(int paletteStride)
    {
        byte[] data = new byte[(imageWidth + 1) / 2 * imageHeight];
        int offset = 0;
        int padded_width = (int)Math.Ceiling(imageWidth / 2d);
        int cof = padded_width % 4;
        if (cof != 0)
        {
            offset = 4 - cof;
        }

        int size = (padded_width + offset) * imageHeight;
        byte[] paddedData = new byte[size];
        int cnt = 0;
        while (cnt < size)
        {
            int read = stream.Read(paddedData, cnt, size - cnt);
            if (read <= 0)
            {
                break;
            }

            cnt += read;
        }

        if (flipRows)
        {
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(paddedData, size - (i + 1) * (padded_width + offset),
                    data, i * padded_width, padded_width);
            }
        }
        else
        {
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(paddedData, i * (padded_width + offset), data, i * padded_width, padded_width);
            }
        }

        WriteIndexedImage(data, 4, paletteStride);
    }

    /// <summary>
    /// Padding is computed in bits and then rounded up to bytes. Example: width 5 gives 40 bits;
    /// the next multiple of 32 is 64, so 24 bits, or 3 bytes, are added for a stride of 8.
    /// </summary>
    private void Read8Bit(int paletteStride)
    {
        byte[] data = new byte[imageWidth * imageHeight];
        int padding = 0;
        int bitsPerRow = imageWidth * 8;
        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int size = (imageWidth + padding) * imageHeight;
        byte[] paddedData = new byte[size];
        int cnt = 0;
        while (cnt < size)
        {
            int read = stream.Read(paddedData, cnt, size - cnt);
            if (read <= 0)
            {
                break;
            }

            cnt += read;
        }

        if (flipRows)
        {
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(paddedData, size - (i + 1) * (imageWidth + padding),
                    data, i * imageWidth, imageWidth);
            }
        }
        else
        {
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(paddedData, i * (imageWidth + padding), data, i * imageWidth, imageWidth);
            }
        }

        WriteIndexedImage(data, 8, paletteStride);
    }

    /// <summary>
    /// Rows hold 3 bytes per pixel padded to a multiple of 4; for example width 5 gives 15 bytes
    /// plus 1 padding, and the size formula gives the same (15+3)/4*4 = 16. Each blue-green-red
    /// triple is written out as red-green-blue.
    /// </summary>
    private void ReadRgb24(byte[] data)
    {
        int padding = 0;
        int bitsPerRow = imageWidth * 24;
        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int size = (imageWidth * 3 + 3) / 4 * 4 * imageHeight;
        byte[] imgdata = new byte[size];
        int cnt = 0;
        while (cnt < size)
        {
            int read = stream.Read(imgdata, cnt, size - cnt);
            if (read <= 0)
            {
                break;
            }

            cnt += read;
        }

        int w = 0;
        int a;
        if (flipRows)
        {
            // When flipping, stored row j goes to output row height-1-j: w is recomputed as
            // (height-1-j)*width*3. a starts at -padding so the first row adds nothing, and each
            // later row skips the previous row's padding.
            int last = imageWidth * imageHeight * 3 - 1;
            a = -padding;
            for (int j = 0; j < imageHeight; j++)
            {
                w = last - (j + 1) * imageWidth * 3 + 1;
                a += padding;
                for (int k = 0; k < imageWidth; k++)
                {
                    data[w + 2] = imgdata[a++];
                    data[w + 1] = imgdata[a++];
                    data[w + 0] = imgdata[a++];
                    w += 3;
                }
            }
        }
        else
        {
            a = -padding;
            for (int j = 0; j < imageHeight; j++)
            {
                a += padding;
                for (int k = 0; k < imageWidth; k++)
                {
                    data[w + 2] = imgdata[a++];
                    data[w + 1] = imgdata[a++];
                    data[w + 0] = imgdata[a++];
                    w += 3;
                }
            }
        }

        WriteImage(3, 8, data);
    }

    /// <summary>
    /// Repeatedly passes mask through StreamUtility.alrs with 1 until the value's lowest bit is
    /// set, at most 32 times. It returns that value, or the value after the 32nd pass.
    /// </summary>
    private int NormalizeMask(int mask)
    {
        int i = 0;
        while (i < 32)
        {
            if ((mask & 1) == 1)
            {
                return mask;
            }

            mask = StreamUtility.alrs(mask, 1);
            i++;
        }

        return mask;
    }

    /// <summary>
    /// Counts the same passes as NormalizeMask and returns that count, or 32 when no pass yields a
    /// set low bit.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
            {
                return shift;
            }

            mask = StreamUtility.alrs(mask, 1);
            shift++;
        }

        return shift;
    }

    /// <summary>
    /// Expands each little-endian 16-bit or 32-bit pixel into three 8-bit samples as
    /// fieldValue*256/(valueMask+1). Example: a 5-bit field has valueMask 31 and range 32, so 31
    /// becomes 248 and 16 becomes 128.
    /// </summary>
    private void ReadBitFields(bool is32Bit)
    {
        int redValueMask = NormalizeMask(redMask);
        int redShift = GetMaskShift(redMask);
        int redRange = redValueMask + 1;
        int greenValueMask = NormalizeMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenRange = greenValueMask + 1;
        int blueValueMask = NormalizeMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueRange = blueValueMask + 1;
        byte[] data = new byte[imageWidth * imageHeight * 3];
        int padding = 0;

        // 16-bit rows are padded to 4 bytes; for example width 3 gives 48 bits, so 16 bits, or 2
        // bytes, are skipped per row. 32-bit rows never need padding.
        if (!is32Bit)
        {
            int bitsPerRow = imageWidth * 16;
            if (bitsPerRow % 32 != 0)
            {
                padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int pos = 0;
        // When flipping, the loop walks output rows from last to first, so the first stored row
        // lands at the bottom. Pixels are read byte by byte, so end of stream yields all-ones
        // values instead of an error.
        if (flipRows)
        {
            for (int row = imageHeight - 1; row >= 0; row--)
            {
                pos = imageWidth * 3 * row;
                for (int col = 0; col < imageWidth; col++)
                {
                    int value;
                    if (!is32Bit)
                    {
                        value = ReadWord(stream);
                    }
                    else
                    {
                        value = (int)ReadDWord(stream);
                    }

                    data[pos++] = (byte)((StreamUtility.alrs(value, redShift) & redValueMask) * 256 / redRange);
                    data[pos++] = (byte)((StreamUtility.alrs(value, greenShift) & greenValueMask) * 256 / greenRange);
                    data[pos++] = (byte)((StreamUtility.alrs(value, blueShift) & blueValueMask) * 256 / blueRange);
                }

                for (int k = 0; k < padding; k++)
                {
                    stream.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < imageHeight; row++)
            {
                for (int col = 0; col < imageWidth; col++)
                {
                    int value;
                    if (!is32Bit)
                    {
                        value = ReadWord(stream);
                    }
                    else
                    {
                        value = (int)ReadDWord(stream);
                    }

                    data[pos++] = (byte)((StreamUtility.alrs(value, redShift) & redValueMask) * 256 / redRange);
                    data[pos++] = (byte)((StreamUtility.alrs(value, greenShift) & greenValueMask) * 256 / greenRange);
                    data[pos++] = (byte)((StreamUtility.alrs(value, blueShift) & blueValueMask) * 256 / blueRange);
                }

                for (int k = 0; k < padding; k++)
                {
                    stream.ReadByte();
                }
            }
        }

        WriteImage(3, 8, data);
    }

    /// <summary>
    /// The encoded length is dataSize from the header. When that is zero, it falls back to
    /// streamEnd - streamPosition, the bytes from the pixel offset to the end of the file. The
    /// palette uses 4-byte entries.
    /// </summary>
    private void ReadRle8()
    {
        int size = (int)dataSize;
        if (size == 0)
        {
            size = (int)(streamEnd - streamPosition);
        }

        byte[] encoded = ReadAvailable(size);

        byte[] data = DecodeRle(true, encoded);
        size = imageWidth * imageHeight;
        // Reverses the order of rows, each width bytes long.
        if (flipRows)
        {
            byte[] flipped = new byte[data.Length];
            int rowLength = imageWidth;
            for (int i = 0; i < imageHeight; i++)
            {
                Array.Copy(data, size - (i + 1) * rowLength, flipped, i * rowLength, rowLength);
            }

            data = flipped;
        }

        WriteIndexedImage(data, 8, 4);
    }

    /// <summary>
    /// DecodeRle returns one byte per pixel holding a nibble value. Rows are flipped first and then
    /// repacked two pixels per byte.
    /// </summary>
    private void ReadRle4()
    {
        int size = (int)dataSize;
        if (size == 0)
        {
            size = (int)(streamEnd - streamPosition);
        }

        byte[] encoded = ReadAvailable(size);

        byte[] data = DecodeRle(false, encoded);
        if (flipRows)
        {
            byte[] source = data;
            data = new byte[imageWidth * imageHeight];
            int dst = 0;
            for (int i = imageHeight - 1; i >= 0; i--)
            {
                int src = i * imageWidth;
                int end = dst + imageWidth;
                while (dst != end)
                {
                    data[dst++] = source[src++];
                }
            }
        }

        // An even column goes into the high nibble and an odd column ORs into the low nibble; each
        // row is (width+1)/2 bytes. Example: width 3 with pixels a,b,c gives (a<<4|b), (c<<4).
        int rowLength = (imageWidth + 1) / 2;
        byte[] packed = new byte[rowLength * imageHeight];
        int read4 = 0;
        int rowStart = 0;
        for (int p = 0; p < imageHeight; p++)
        {
            for (int r = 0; r < imageWidth; r++)
            {
                if ((r & 1) == 0)
                {
                    packed[rowStart + r / 2] = (byte)(data[read4++] << 4);
                }
                else
                {
                    packed[rowStart + r / 2] |= (byte)(data[read4++] & 0x0F);
                }
            }

            rowStart += rowLength;
        }

        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Decodes RLE into one byte per pixel, in a zero-filled array of width*height. Each pair is
    /// either a nonzero count followed by a value to repeat, or zero followed by a code. Code 0
    /// ends the line, 1 ends the bitmap, 2 is a delta given by two more bytes, and 3 or more starts
    /// an absolute run of that many pixels.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] data)
    {
        byte[] result = new byte[imageWidth * imageHeight];
        // Any exception inside ends decoding and the pixels written so far are returned; this
        // covers, for example, an index running past either array on malformed data.
        try
        {
            int src = 0;
            int x = 0;
            int dst = 0;
            int y = 0;
            while (y < imageHeight && src < data.Length)
            {
                int count = data[src++] & 0xFF;
                if (count != 0)
                {
                    int value = data[src++] & 0xFF;
                    if (is8Bit)
                    {
                        for (int k = count; k != 0; k--)
                        {
                            result[dst++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int k = 0; k < count; k++)
                        {
                            // A 4-bit repeated run alternates the high and low nibble; for example
                            // count 3 with value 0x12 gives 1,2,1.
                            result[dst++] = (byte)((k & 1) == 1 ? value & 0x0F : (value >> 4) & 0x0F);
                        }
                    }

                    x += count;
                    continue;
                }

                int code = data[src++] & 0xFF;
                if (code == 1)
                {
                    break;
                }

                switch (code)
                {
                    case 0:
                        x = 0;
                        y++;
                        // End of line moves dst to the start of the next row, however many pixels
                        // that row received.
                        dst = y * imageWidth;
                        break;
                    case 2:
                        x += data[src++] & 0xFF;
                        y += data[src++] & 0xFF;
                        // A delta adds unsigned byte offsets to x and y and recomputes dst from
                        // them.
                        dst = y * imageWidth + x;
                        break;
                    default:
                        if (is8Bit)
                        {
                            for (int k = code; k != 0; k--)
                            {
                                result[dst++] = (byte)(data[src++] & 0xFF);
                            }
                        }
                        else
                        {
                            int packed = 0;
                            for (int k = 0; k < code; k++)
                            {
                                if ((k & 1) == 0)
                                {
                                    packed = data[src++] & 0xFF;
                                }

                                result[dst++] = (byte)((k & 1) == 1 ? packed & 0x0F : (packed >> 4) & 0x0F);
                            }
                        }

                        x += code;
                        // Absolute runs are padded to an even byte count. In 8-bit mode an odd
                        // code skips one byte. In 4-bit mode a run uses ceil(code/2) bytes, and
                        // one byte is skipped when code%4 is 1 or 2; for example code 5 uses 3
                        // bytes and skips one, while code 7 uses 4 and skips none.
                        if (is8Bit)
                        {
                            if ((code & 1) == 1)
                            {
                                src++;
                            }
                        }
                        else if ((code & 3) == 1 || (code & 3) == 2)
                        {
                            src++;
                        }
                        break;
                }
            }
        }
        catch
        {
        }

        return result;
    }

    /// <summary>
    /// At end of stream input.ReadByte returns -1, which the mask turns into 255.
    /// </summary>
    private int ReadByte(Stream input)
    {
        return input.ReadByte() & 0xFF;
    }

    /// <summary>
    /// Little-endian order, low byte first; for example the bytes 0x34,0x12 give 0x1234.
    /// </summary>
    private int ReadUInt16(Stream input)
    {
        int b1 = ReadByte(input);
        int b2 = ReadByte(input);
        return (b2 << 8 | b1) & 0xFFFF;
    }

    private int ReadWord(Stream input)
    {
        return ReadUInt16(input);
    }

    private long ReadUInt32(Stream input)
    {
        int b1 = ReadByte(input);
        int b2 = ReadByte(input);
        int b3 = ReadByte(input);
        int b4 = ReadByte(input);
        // b4 << 24 can produce a negative int; masking after widening to long restores the
        // unsigned value. For example the bytes 0,0,0,0x80 give 2147483648.
        long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
        return value & 0xFFFFFFFFL;
    }

    /// <summary>
    /// Keeps the sign, so the bytes 0,0,0,0x80 give -2147483648; this is how a negative height
    /// reaches LoadHeader.
    /// </summary>
    private int ReadInt32(Stream input)
    {
        int b1 = ReadByte(input);
        int b2 = ReadByte(input);
        int b3 = ReadByte(input);
        int b4 = ReadByte(input);
        return b4 << 24 | b3 << 16 | b2 << 8 | b1;
    }

    private long ReadDWord(Stream input)
    {
        return ReadUInt32(input);
    }

    private int ReadLong(Stream input)
    {
        return ReadInt32(input);
    }

    /// <summary>
    /// Runs once. Two name entries and the width and height go to Stream.jun before DecodeImage
    /// writes the pixel data; by then imageHeight is already an absolute value. The stream is then
    /// disposed, so later calls do nothing.
    /// </summary>
    internal override void Save()
    {
        int nLen = 17;

        if (!isSaved)
        {
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen),
                new PdfName(LanvoDex.Actions.PdfNamedAction.b("", nLen)));
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(imageWidth));
            Stream.jun(LanvoDex.Actions.PdfNamedAction.b("", nLen), new PdfNumber(imageHeight));
            DecodeImage();
            isSaved = true;
            Stream.srl(false);
            ReleaseResources();
        }
    }

    /// <summary>
    /// The quality value is ignored.
    /// </summary>
    internal override void Save(int quality)
    {
        Save();
    }

    /// <summary>
    /// Disposes whichever stream the stream field holds, the one passed in or the BufferedStream
    /// LoadHeader wrapped around it. It also drops the metadata dictionary and the palette.
    /// </summary>
    private void ReleaseResources()
    {
        if (stream != null)
        {
            stream.Dispose();
            stream = null;
        }

        if (metadataEntries != null)
        {
            metadataEntries.Clear();
            metadataEntries = null;
        }

        if (pixelData != null)
        {
            pixelData = null;
        }
    }
}
