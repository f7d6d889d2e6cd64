/*
 * Parses a Windows bitmap: an optional 14-byte file header, then an info header whose size (12,
 * 40, 52, 56 or 108 bytes) decides which fields follow, then an optional palette and the pixel
 * rows. Every constructor ends in ReadHeader, which reads the size, bit depth, compression,
 * channel masks and palette, and sets an imageType code. When Save runs, it records the width and
 * height and calls WriteImageData. That method switches on imageType and calls one reader per
 * pixel format, and each reader ends in WriteIndexedImage or WriteRgbImage. The readers carry on
 * from wherever ReadHeader left inputStream, with no seek to bitmapOffset, so the header must be
 * read in full first and the pixels read once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Graphics;
using LanvoDex.General;
using LanvoDex.General.Find;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal sealed class PngImage : PdfImage
{
    /// <summary>
    /// Total file size from the file header, or the size passed to the headerless constructor. When
    /// imageSize is zero, ReadRle4 and ReadRle8 take fileSize minus bitmapOffset as the length of
    /// the compressed data.
    /// </summary>
    private long fileSize;
    /// <summary>
    /// Start of the pixel data as the file header states it. When that is zero, ReadHeader sets it
    /// to the header size and then adds the assumed palette size.
    /// </summary>
    private long bitmapOffset;
    /// <summary>
    /// Compression code from info headers longer than 12 bytes. WriteImageData uses it to choose
    /// between the raw readers and the RLE readers.
    /// </summary>
    private long compression;
    /// <summary>
    /// Size of the compressed pixel data from the info header. Zero makes the RLE readers fall back
    /// to fileSize minus bitmapOffset.
    /// </summary>
    private long imageSize;
    /// <summary>
    /// Raw palette bytes as stored, 3 bytes per entry for 12-byte headers and 4 for larger ones.
    /// ReleaseResources drops it.
    /// </summary>
    private byte[] palette;
    /// <summary>
    /// Format code set by ReadHeader: 0 to 3 for 12-byte headers, 4 to 9 for 40, 52 and 56-byte
    /// headers, and 10 to 15 for 108-byte headers. WriteImageData dispatches on it.
    /// </summary>
    private int imageType;
    /// <summary>
    /// The stream every reader consumes in sequence. ReleaseResources disposes it and sets it to
    /// null.
    /// </summary>
    private Stream inputStream;
    /// <summary>
    /// Set at the end of ReadHeader: 1 for indexed depths, 4 for 32-bit pixels with a non-zero
    /// alpha mask, otherwise 3.
    /// </summary>
    private int componentCount;
    /// <summary>
    /// Header values stored under keys returned by PdfNamedAction.b. It is cleared and set to null
    /// once Save has finished.
    /// </summary>
    private Dictionary<string, object> properties;
    /// <summary>
    /// True when the stored height is positive. The readers then take the last stored row as the
    /// first output row.
    /// </summary>
    private bool bottomUp;
    private int bitsPerPixel;
    /// <summary>
    /// Channel masks for 16-bit and 32-bit pixels. ReadBitFields derives each channel's shift and
    /// maximum value from them.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    /// <summary>
    /// Pixels-per-metre values from the info header. They are stored in properties only; the
    /// resolution getters do not read them.
    /// </summary>
    private float xPelsPerMeter;
    private float yPelsPerMeter;

    #region Property

    /// <summary>
    /// Returns pyl, which ReadHeader fills with the width from the header.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetWidth()
    {
        return pyl;
    }

    /// <summary>
    /// Returns pym. ReadHeader stores it as a non-negative height, because a negative header height
    /// only marks top-down row order.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public override int GetHeight()
    {
        return pym;
    }

    /// <summary>
    /// Returns a fixed value from PdfUnitConvertor rather than anything read from the bitmap
    /// header.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public override float GetHorizontalResolution()
    {
        return PdfUnitConvertor.axeu;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override float GetVerticalResolution()
    {
        return PdfUnitConvertor.axew;
    }

    /// <summary>
    /// No thumbnail is built, so callers always get null from this override.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override Image GetThumbnail()
    {
        return null;
    }

    #endregion

    /// <summary>
    /// Core constructor. With headerless true, the stream must start at the info header, so
    /// fileSize keeps the given size and bitmapOffset stays zero instead of being read.
    /// </summary>
    internal PngImage(Stream stream, bool headerless, int size)
    {
        // Must exist before ReadHeader runs, because every header step writes values into it.
        properties = new Dictionary<string, object>();
        fileSize = size;
        bitmapOffset = 0;
        ReadHeader(stream, headerless);
    }

    /// <summary>
    /// Passes the result of TextUtilities.CopyToMemory on, and expects a complete file that
    /// includes the file header.
    /// </summary>
    public PngImage(Stream stream)
        : this(TextUtilities.CopyToMemory(stream), false, 0)
    {
    }

    /// <summary>
    /// Reads the whole file into a byte array, then goes through the byte-array constructor and the
    /// stream constructor.
    /// </summary>
    public PngImage(String path)
        : this(File.ReadAllBytes(path))
    {
    }

    public PngImage(byte[] data)
        : this(new System.IO.MemoryStream(data))
    {
    }

    /// <summary>
    /// Reads every header field in file order and leaves inputStream positioned just after the
    /// palette. Unsupported header sizes, compression codes and colour-space types, and invalid
    /// dimensions, throw exceptions.
    /// </summary>
    private void ReadHeader(Stream stream, bool headerless)
    {
        // The fields are read a byte at a time, so an unbuffered stream is wrapped in a
        // BufferedStream. A headerless stream is used as it is.
        inputStream = (headerless || stream is BufferedStream) ? stream : new BufferedStream(stream);
        if (!headerless)
        {
            // The first two bytes must equal fixed signature values, or the input is rejected.
            if (ReadByte(inputStream) != 66 || ReadByte(inputStream) != 77)
            {
                throw new Exception(PdfNamedAction.b("", 0));
            }
            fileSize = ReadDWord(inputStream);
            // Two reserved 16-bit fields are skipped.
            ReadWord(inputStream);
            ReadWord(inputStream);
            bitmapOffset = ReadDWord(inputStream);
        }
        // The info header size chooses the layout: 12 bytes means unsigned 16-bit width and
        // height, and every other size uses signed 32-bit values.
        long headerSize = ReadDWord(inputStream);
        if (headerSize == 12)
        {
            pyl = ReadWord(inputStream);
            pym = ReadWord(inputStream);
        }
        else
        {
            // Signed reads matter here, because a negative height marks top-down rows later on.
            pyl = ReadLong(inputStream);
            pym = ReadLong(inputStream);
        }
        int planes = ReadWord(inputStream);
        bitsPerPixel = ReadWord(inputStream);
        properties[PdfNamedAction.b("", 0)] = planes;
        properties[PdfNamedAction.b("", 0)] = bitsPerPixel;
        componentCount = 3;
        // Headerless input leaves bitmapOffset at zero. Setting it to headerSize makes the later
        // bitmapOffset == headerSize checks fall back to default palette sizes.
        if (bitmapOffset == 0)
        {
            bitmapOffset = headerSize;
        }

        if (headerSize == 12)
        {
            properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
            if (bitsPerPixel == 1)
                imageType = 0;
            else if (bitsPerPixel == 4)
                imageType = 1;
            else if (bitsPerPixel == 8)
                imageType = 2;
            else if (bitsPerPixel == 24)
                imageType = 3;

            // The palette is taken to fill the gap between the headers and the pixel data, rounded
            // down to whole 3-byte entries. For example, an offset of 794 with a 12-byte header
            // gives (794 - 14 - 12) / 3 * 3 = 768 bytes.
            int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 3) * 3;
            // Without a real offset, a full palette for the bit depth is assumed: 2, 16 or 256
            // entries of 3 bytes, and none for 24-bit pixels.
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
                    default:
                        paletteSize = 0;
                        break;
                }
                // bitmapOffset is moved past the assumed palette so that it agrees with the bytes
                // ReadPalette is about to consume.
                bitmapOffset = headerSize + paletteSize;
            }
            ReadPalette(paletteSize);
        }
        else
        {
            // These six fields follow the planes and bit depth in every info header longer than 12
            // bytes, so they are read before the size-specific branches.
            compression = ReadDWord(inputStream);
            imageSize = ReadDWord(inputStream);
            xPelsPerMeter = ReadLong(inputStream);
            yPelsPerMeter = ReadLong(inputStream);
            long colorsUsed = ReadDWord(inputStream);
            long colorsImportant = ReadDWord(inputStream);
            // Codes 0 to 3 each record a value in properties. Any other code records nothing here
            // and is dealt with by the branches below.
            switch ((int)compression)
            {
                case 0:
                    properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                    break;
                case 1:
                    properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                    break;
                case 2:
                    properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                    break;
                case 3:
                    properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                    break;
            }
            properties[PdfNamedAction.b("", 0)] = xPelsPerMeter;
            properties[PdfNamedAction.b("", 0)] = yPelsPerMeter;
            properties[PdfNamedAction.b("", 0)] = colorsUsed;
            properties[PdfNamedAction.b("", 0)] = colorsImportant;

            // Compression codes 0 to 2 share one path, in which the bit depth alone decides the
            // image type.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        {
                            // 16-bit and 32-bit pixels get default channel masks here. A header of
                            // 52 bytes or more then replaces them with masks read from the stream.
                            if (bitsPerPixel == 1)
                                imageType = 4;
                            else if (bitsPerPixel == 4)
                                imageType = 5;
                            else if (bitsPerPixel == 8)
                                imageType = 6;
                            else if (bitsPerPixel == 24)
                                imageType = 7;
                            else if (bitsPerPixel == 16)
                            {
                                imageType = 8;
                                redMask = 31744;
                                greenMask = 992;
                                blueMask = 31;
                                properties[PdfNamedAction.b("", 0)] = redMask;
                                properties[PdfNamedAction.b("", 0)] = greenMask;
                                properties[PdfNamedAction.b("", 0)] = blueMask;
                            }
                            else if (bitsPerPixel == 32)
                            {
                                imageType = 9;
                                redMask = 16711680;
                                greenMask = 65280;
                                blueMask = 255;
                                properties[PdfNamedAction.b("", 0)] = redMask;
                                properties[PdfNamedAction.b("", 0)] = greenMask;
                                properties[PdfNamedAction.b("", 0)] = blueMask;
                            }

                            if (headerSize >= 52)
                            {
                                redMask = (int)ReadDWord(inputStream);
                                greenMask = (int)ReadDWord(inputStream);
                                blueMask = (int)ReadDWord(inputStream);
                                properties[PdfNamedAction.b("", 0)] = redMask;
                                properties[PdfNamedAction.b("", 0)] = greenMask;
                                properties[PdfNamedAction.b("", 0)] = blueMask;
                            }
                            if (headerSize == 56)
                            {
                                alphaMask = (int)ReadDWord(inputStream);
                                properties[PdfNamedAction.b("", 0)] = alphaMask;
                            }

                            // The same palette-size rule as for 12-byte headers, but with 4-byte
                            // entries. For example, an offset of 1078 with a 40-byte header gives
                            // (1078 - 14 - 40) / 4 * 4 = 1024 bytes, which is 256 entries.
                            int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 4) * 4;
                            if (bitmapOffset == headerSize)
                            {
                                switch (imageType)
                                {
                                    case 4:
                                        // A colorsUsed of zero means the full palette for the
                                        // depth: 2, 16 or 256 entries.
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
                                bitmapOffset = headerSize + paletteSize;
                            }
                            ReadPalette(paletteSize);
                            properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                            break;
                        }
                    // Bit-field compression always reads three masks, plus an alpha mask for
                    // 56-byte headers. A palette is read only when colorsUsed is non-zero, and its
                    // size is never taken from bitmapOffset.
                    case 3:
                        {
                            if (bitsPerPixel == 16)
                                imageType = 8;
                            else if (bitsPerPixel == 32)
                                imageType = 9;

                            redMask = (int)ReadDWord(inputStream);
                            greenMask = (int)ReadDWord(inputStream);
                            blueMask = (int)ReadDWord(inputStream);
                            if (headerSize == 56)
                            {
                                alphaMask = (int)ReadDWord(inputStream);
                                properties[PdfNamedAction.b("", 0)] = alphaMask;
                            }
                            properties[PdfNamedAction.b("", 0)] = redMask;
                            properties[PdfNamedAction.b("", 0)] = greenMask;
                            properties[PdfNamedAction.b("", 0)] = blueMask;
                            if (colorsUsed != 0)
                            {
                                ReadPalette((int)colorsUsed * 4);
                            }
                            properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                            break;
                        }
                    default:
                        // Compression codes above 3 are rejected for the 40, 52 and 56-byte header
                        // sizes.
                        throw new Exception(PdfNamedAction.b("", 0));
                }
            }
            else if (headerSize == 108)
            {
                // The 108-byte header holds, in this fixed order: four masks, a colour-space type,
                // nine signed endpoint values and three gamma values. All of them must be read to
                // keep the stream aligned.
                properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                redMask = (int)ReadDWord(inputStream);
                greenMask = (int)ReadDWord(inputStream);
                blueMask = (int)ReadDWord(inputStream);
                alphaMask = (int)ReadDWord(inputStream);
                long colorSpaceType = ReadDWord(inputStream);
                int redX = ReadLong(inputStream);
                int redY = ReadLong(inputStream);
                int redZ = ReadLong(inputStream);
                int greenX = ReadLong(inputStream);
                int greenY = ReadLong(inputStream);
                int greenZ = ReadLong(inputStream);
                int blueX = ReadLong(inputStream);
                int blueY = ReadLong(inputStream);
                int blueZ = ReadLong(inputStream);
                long gammaRed = ReadDWord(inputStream);
                long gammaGreen = ReadDWord(inputStream);
                long gammaBlue = ReadDWord(inputStream);

                // For uncompressed 16-bit and 32-bit pixels, the default masks replace the masks
                // just read from the header.
                if (bitsPerPixel == 1)
                    imageType = 10;
                else if (bitsPerPixel == 4)
                    imageType = 11;
                else if (bitsPerPixel == 8)
                    imageType = 12;
                else if (bitsPerPixel == 16)
                {
                    imageType = 13;
                    if ((int)compression == 0)
                    {
                        redMask = 31744;
                        greenMask = 992;
                        blueMask = 31;
                    }
                }
                else if (bitsPerPixel == 24)
                    imageType = 14;
                else if (bitsPerPixel == 32)
                {
                    imageType = 15;
                    if ((int)compression == 0)
                    {
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                    }
                }

                properties[PdfNamedAction.b("", 0)] = redMask;
                properties[PdfNamedAction.b("", 0)] = greenMask;
                properties[PdfNamedAction.b("", 0)] = blueMask;
                properties[PdfNamedAction.b("", 0)] = alphaMask;

                // Same 4-byte palette rule as for the 40-byte header, with image types 10 to 12
                // taking the place of 4 to 6.
                int paletteSize = (int)((bitmapOffset - 14 - headerSize) / 4) * 4;
                if (bitmapOffset == headerSize)
                {
                    switch (imageType)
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
                    bitmapOffset = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);

                // Colour-space type 1 is accepted. Types 0 and 2 record their values and then
                // throw. Any other type passes through without recording anything.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                        properties[PdfNamedAction.b("", 0)] = redX;
                        properties[PdfNamedAction.b("", 0)] = redY;
                        properties[PdfNamedAction.b("", 0)] = redZ;
                        properties[PdfNamedAction.b("", 0)] = greenX;
                        properties[PdfNamedAction.b("", 0)] = greenY;
                        properties[PdfNamedAction.b("", 0)] = greenZ;
                        properties[PdfNamedAction.b("", 0)] = blueX;
                        properties[PdfNamedAction.b("", 0)] = blueY;
                        properties[PdfNamedAction.b("", 0)] = blueZ;
                        properties[PdfNamedAction.b("", 0)] = gammaRed;
                        properties[PdfNamedAction.b("", 0)] = gammaGreen;
                        properties[PdfNamedAction.b("", 0)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", 0));
                    case 1:
                        properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                        break;
                    case 2:
                        properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                        throw new Exception(PdfNamedAction.b("", 0));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 end parsing with an exception.
                properties[PdfNamedAction.b("", 0)] = PdfNamedAction.b("", 0);
                throw new Exception(PdfNamedAction.b("", 0));
            }
        }

        // A negative width is rejected. A height of int.MinValue is rejected as well, because
        // Math.Abs would throw an OverflowException on it.
        if (pyl < 0 || pym == int.MinValue)
        {
            throw new Exception(PdfNamedAction.b("", 0));
        }

        // A height of zero or below means rows are stored top first. A positive height means the
        // first stored row is the bottom of the image.
        if (pym <= 0)
        {
            bottomUp = false;
            pym = Math.Abs(pym);
        }
        else
        {
            bottomUp = true;
        }

        // This check uses 64-bit arithmetic so that a buffer sized at 4 bytes per pixel, plus
        // slack per row, still fits in an int. For example, width 10000 and height 60000 gives
        // 40003 * 60000 = 2400180000, which exceeds int.MaxValue, so it throws.
        if (((long)pyl * 4 + 3) * pym > int.MaxValue)
        {
            throw new Exception(PdfNamedAction.b("", 0));
        }

        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            componentCount = 1;
        }
        else if (bitsPerPixel == 32 && alphaMask != 0)
        {
            componentCount = 4;
        }
        else
        {
            componentCount = 3;
        }
    }

    /// <summary>
    /// Turns palette entries of entrySize bytes into packed 3-byte entries by reversing each
    /// entry's first three bytes and dropping any further bytes. For example, a 4-byte entry [a, b,
    /// c, d] becomes [c, b, a]. Trailing bytes that do not fill a whole entry are ignored, and a
    /// missing palette gives null.
    /// </summary>
    private byte[] GetPaletteRgb(int entrySize)
    {
        if (palette == null)
        {
            return null;
        }
        byte[] a = new byte[palette.Length / entrySize * 3];
        int count = palette.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = entrySize * i;
            int target = 3 * i;
            a[target + 2] = palette[source++];
            a[target + 1] = palette[source++];
            a[target] = palette[source];
        }
        return a;
    }

    /// <summary>
    /// Chooses the reader for the pixel rows from imageType and, for 4-bit and 8-bit images, from
    /// the compression code. Each reader consumes inputStream and writes the result itself.
    /// </summary>
    private void WriteImageData()
    {
        byte[] rgb;
        switch (imageType)
        {
            case 0:
                // Palettes from 12-byte headers have 3-byte entries and the larger headers have
                // 4-byte entries, which is why the entry size passed to the readers differs.
                ReadMonochrome(3);
                break;
            case 1:
                ReadFourBit(3);
                break;
            case 2:
                ReadEightBit(3);
                break;
            case 3:
            case 7:
            case 14:
                // One byte per channel, three bytes per pixel, filled by ReadTrueColor.
                rgb = new byte[pyl * pym * 3];
                ReadTrueColor(rgb);
                break;
            case 4:
            case 10:
                ReadMonochrome(4);
                break;
            case 5:
            case 11:
                // 4-bit images are either raw (code 0) or use compression code 2, which goes to
                // ReadRle4. Any other code throws.
                switch ((int)compression)
                {
                    case 0:
                        ReadFourBit(4);
                        break;
                    case 2:
                        ReadRle4();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 4));
                }
                break;
            case 6:
            case 12:
                // 8-bit images are either raw (code 0) or use compression code 1, which goes to
                // ReadRle8. Any other code throws.
                switch ((int)compression)
                {
                    case 0:
                        ReadEightBit(4);
                        break;
                    case 1:
                        ReadRle8();
                        break;
                    default:
                        throw new Exception(PdfNamedAction.b("", 4));
                }
                break;
            case 8:
            case 13:
                ReadBitFields(false);
                break;
            case 9:
            case 15:
                ReadBitFields(true);
                break;
        }
    }

    /// <summary>
    /// Records the bit depth, then writes the pixel indices, compressed only when that makes them
    /// smaller. The Length entry always matches the bytes actually handed to Stream.tgh.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        Stream.kjb(PdfNamedAction.b("", 5), new PdfNumber(bitsPerComponent));
        byte[] compressed = StreamHelper.Compress(data);
        if (compressed.Length < data.Length)
        {
            Stream.tgh(compressed);
            Stream.kjb(PdfNamedAction.b("", 5), new PdfName2(PdfNamedAction.b("", 5)));
            Stream.kjb(PdfNamedAction.b("", 5), new PdfNumber(compressed.Length));
        }
        else
        {
            Stream.tgh(data);
            Stream.kjb(PdfNamedAction.b("", 5), new PdfNumber(data.Length));
        }
        // Builds the colour-space array: two names, the highest palette index and the RGB palette
        // bytes. For example, a 256-entry palette gives 768 bytes and a highest index of 255.
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName2(PdfNamedAction.b("", 5)));
        colorSpace.Add(new PdfName2(PdfNamedAction.b("", 5)));
        byte[] rgb = GetPaletteRgb(paletteEntrySize);
        int length = rgb.Length;
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfString(rgb));
        Stream.kjb(PdfNamedAction.b("", 5), colorSpace);
    }

    /// <summary>
    /// Uses the same compress-only-if-smaller logic as WriteIndexedImage. A colorComponents of 1 or
    /// 3 picks one of two colour-space names, and any other value records none. Every call in this
    /// class passes 3 components at 8 bits.
    /// </summary>
    private void WriteRgbImage(int colorComponents, int bitsPerComponent, byte[] data)
    {
        Stream.kjb(PdfNamedAction.b("", 15), new PdfNumber(bitsPerComponent));
        byte[] compressed = StreamHelper.Compress(data);
        if (compressed.Length < data.Length)
        {
            Stream.tgh(compressed);
            Stream.kjb(PdfNamedAction.b("", 15), new PdfName2(PdfNamedAction.b("", 15)));
            Stream.kjb(PdfNamedAction.b("", 15), new PdfNumber(compressed.Length));
        }
        else
        {
            Stream.tgh(data);
            Stream.kjb(PdfNamedAction.b("", 15), new PdfNumber(data.Length));
        }
        switch (colorComponents)
        {
            case 1:
                Stream.kjb(PdfNamedAction.b("", 15), new PdfName2(PdfNamedAction.b("", 15)));
                break;
            case 3:
                Stream.kjb(PdfNamedAction.b("", 15), new PdfName2(PdfNamedAction.b("", 15)));
                break;
        }
    }

    /// <summary>
    /// Reads exactly size bytes into a new palette. A size of zero leaves palette as it was. A
    /// stream that ends early throws IOException instead of leaving a short palette.
    /// </summary>
    private void ReadPalette(int size)
    {
        if (size == 0)
        {
            return;
        }
        palette = new byte[size];
        int offset = 0;
        while (offset < size)
        {
            int count = inputStream.Read(palette, offset, size - offset);
            if (count <= 0)
            {
                throw new IOException(PdfNamedAction.b("", 0));
            }
            offset += count;
        }
        properties[PdfNamedAction.b("", 0)] = palette;
    }

    /// <summary>
    /// The file pads each row to a multiple of 4 bytes; only the stride bytes of each row are kept,
    /// top row first. For example, width 10 gives stride 2 and padding 2, so 4 bytes per stored row
    /// and 2 bytes per output row.
    /// </summary>
    private void ReadMonochrome(int paletteEntrySize)
    {
        byte[] a = new byte[(pyl + 7) / 8 * pym];
        int padding = 0;
        int stride = (int)Math.Ceiling(pyl / 8d);
        int remainder = stride % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int length = (stride + padding) * pym;
        byte[] data = new byte[length];
        int read = 0;
        // A stream that ends early stops the loop without an error, and the bytes not read stay
        // zero.
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (bottomUp)
        {
            // For bottom-up files, output row 0 is copied from the last stored row, counting back
            // from the end of data.
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, length - (row + 1) * (stride + padding), a, row * stride, stride);
            }
        }
        else
        {
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, row * (stride + padding), a, row * stride, stride);
            }
        }
        WriteIndexedImage(a, 1, paletteEntrySize);
    }

    /// <summary>
    /// Same row handling as ReadMonochrome with two pixels per byte. For example, width 5 gives
    /// stride 3 and padding 1, so 4 bytes per stored row.
    /// </summary>
    private void ReadFourBit(int paletteEntrySize)
    {
        byte[] a = new byte[(pyl + 1) / 2 * pym];
        int padding = 0;
        int stride = (int)Math.Ceiling(pyl / 2d);
        int remainder = stride % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int length = (stride + padding) * pym;
        byte[] data = new byte[length];
        int read = 0;
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (bottomUp)
        {
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, length - (row + 1) * (stride + padding), a, row * stride, stride);
            }
        }
        else
        {
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, row * (stride + padding), a, row * stride, stride);
            }
        }
        WriteIndexedImage(a, 4, paletteEntrySize);
    }

    /// <summary>
    /// Padding is first worked out in bits, then turned into bytes. For example, width 5 gives 40
    /// bits; the next multiple of 32 is 64, so the padding is 24 bits, which is 3 bytes, making 8
    /// bytes per stored row.
    /// </summary>
    private void ReadEightBit(int paletteEntrySize)
    {
        byte[] a = new byte[pyl * pym];
        int padding = 0;
        int bits = pyl * 8;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int length = (pyl + padding) * pym;
        byte[] data = new byte[length];
        int read = 0;
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        if (bottomUp)
        {
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, length - (row + 1) * (pyl + padding), a, row * pyl, pyl);
            }
        }
        else
        {
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(data, row * (pyl + padding), a, row * pyl, pyl);
            }
        }
        WriteIndexedImage(a, 8, paletteEntrySize);
    }

    /// <summary>
    /// Reads padded 24-bit rows and writes each pixel's three bytes into rgb in reverse order. For
    /// example, width 5 gives 15 data bytes plus 1 padding byte: (15 + 3) / 4 * 4 = 16 bytes per
    /// stored row.
    /// </summary>
    private void ReadTrueColor(byte[] rgb)
    {
        int padding = 0;
        int bits = pyl * 24;
        if (bits % 32 != 0)
        {
            padding = (bits / 32 + 1) * 32 - bits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int length = (pyl * 3 + 3) / 4 * 4 * pym;
        byte[] data = new byte[length];
        int read = 0;
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        int target = 0;
        int source;
        if (bottomUp)
        {
            int last = pyl * pym * 3 - 1;
            // source starts at -padding so that the padding added at the start of each row does
            // nothing for the first row and skips the previous row's padding on every later row.
            source = -padding;
            for (int row = 0; row < pym; row++)
            {
                // The first stored row lands at the start of the last output row, pyl * pym * 3 -
                // pyl * 3, and each later stored row moves one output row up.
                target = last - (row + 1) * pyl * 3 + 1;
                source += padding;
                for (int column = 0; column < pyl; column++)
                {
                    rgb[target + 2] = data[source++];
                    rgb[target + 1] = data[source++];
                    rgb[target] = data[source++];
                    target += 3;
                }
            }
        }
        else
        {
            source = -padding;
            for (int row = 0; row < pym; row++)
            {
                source += padding;
                for (int column = 0; column < pyl; column++)
                {
                    rgb[target + 2] = data[source++];
                    rgb[target + 1] = data[source++];
                    rgb[target] = data[source++];
                    target += 3;
                }
            }
        }
        WriteRgbImage(3, 8, rgb);
    }

    /// <summary>
    /// Shifts the mask right until bit 0 is set, which gives the channel's largest value. For
    /// example, 992 becomes 31 after five shifts. A zero mask stays zero after 32 tries.
    /// </summary>
    private int NormalizeMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                return mask;
            }
            mask = StreamHelper.UnsignedRightShift(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the right shifts needed to bring the mask's lowest set bit to bit 0. For example, 992
    /// gives 5, and a zero mask gives 32.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift = 0;
        while (shift < 32)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = StreamHelper.UnsignedRightShift(mask, 1);
            shift++;
        }
        return shift;
    }

    /// <summary>
    /// Reads each pixel straight from the stream as a 16-bit word or a 32-bit dword and extracts
    /// each channel with its shift and maximum. Each channel is then scaled by value * 256 /
    /// levels; for example, a 5-bit channel at 31 gives 31 * 256 / 32 = 248. A zero mask yields a
    /// channel of 0.
    /// </summary>
    private void ReadBitFields(bool doubleWord)
    {
        int redMax = NormalizeMask(redMask);
        int redShift = GetMaskShift(redMask);
        int redLevels = redMax + 1;
        int greenMax = NormalizeMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenLevels = greenMax + 1;
        int blueMax = NormalizeMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueLevels = blueMax + 1;
        byte[] rgb = new byte[pyl * pym * 3];
        int padding = 0;
        // Only 16-bit rows can need padding. For example, width 3 gives 48 bits, padded by 16
        // bits, which is 2 bytes. 32-bit rows always end on a 4-byte boundary.
        if (!doubleWord)
        {
            int bits = pyl * 16;
            if (bits % 32 != 0)
            {
                padding = (bits / 32 + 1) * 32 - bits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int offset = 0;
        int value;
        if (bottomUp)
        {
            // Bottom-up files fill the output from its last row upward while the stream is read
            // forward.
            for (int row = pym - 1; row >= 0; row--)
            {
                offset = pyl * 3 * row;
                for (int column = 0; column < pyl; column++)
                {
                    value = doubleWord ? (int)ReadDWord(inputStream) : ReadWord(inputStream);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, redShift) & redMax) * 256 / redLevels);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, greenShift) & greenMax) * 256 / greenLevels);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, blueShift) & blueMax) * 256 / blueLevels);
                }
                // The padding bytes at the end of each row are read and thrown away so that the
                // next row starts on its first pixel.
                for (int i = 0; i < padding; i++)
                {
                    inputStream.ReadByte();
                }
            }
        }
        else
        {
            for (int row = 0; row < pym; row++)
            {
                for (int column = 0; column < pyl; column++)
                {
                    value = doubleWord ? (int)ReadDWord(inputStream) : ReadWord(inputStream);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, redShift) & redMax) * 256 / redLevels);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, greenShift) & greenMax) * 256 / greenLevels);
                    rgb[offset++] = (byte)((StreamHelper.UnsignedRightShift(value, blueShift) & blueMax) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++)
                {
                    inputStream.ReadByte();
                }
            }
        }
        WriteRgbImage(3, 8, rgb);
    }

    /// <summary>
    /// Reads the whole compressed block, decodes it to one byte per pixel and writes the result
    /// with 4-byte palette entries. This reader is reached only from headers of 40 bytes or more.
    /// </summary>
    private void ReadRle8()
    {
        int length = (int)imageSize;
        if (length == 0)
        {
            // When the header gives no image size, the compressed length is the file size minus
            // the pixel offset. A stream that ends early leaves the tail zero.
            length = (int)(fileSize - bitmapOffset);
        }
        byte[] data = new byte[length];
        int read = 0;
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        byte[] pixels = DecodeRle(true, data);
        length = pyl * pym;
        if (bottomUp)
        {
            byte[] flipped = new byte[pixels.Length];
            int stride = pyl;
            for (int row = 0; row < pym; row++)
            {
                Array.Copy(pixels, length - (row + 1) * stride, flipped, row * stride, stride);
            }
            pixels = flipped;
        }
        WriteIndexedImage(pixels, 8, 4);
    }

    /// <summary>
    /// Decodes to one byte per pixel, fixes the row order, then packs two 4-bit indices per byte
    /// for WriteIndexedImage.
    /// </summary>
    private void ReadRle4()
    {
        int length = (int)imageSize;
        if (length == 0)
        {
            length = (int)(fileSize - bitmapOffset);
        }
        byte[] data = new byte[length];
        int read = 0;
        while (read < length)
        {
            int count = inputStream.Read(data, read, length - read);
            if (count <= 0)
            {
                break;
            }
            read += count;
        }
        byte[] pixels = DecodeRle(false, data);
        if (bottomUp)
        {
            byte[] source = pixels;
            pixels = new byte[pyl * pym];
            int target = 0;
            for (int row = pym - 1; row >= 0; row--)
            {
                int index = row * pyl;
                int end = target + pyl;
                while (target != end)
                {
                    pixels[target++] = source[index++];
                }
            }
        }
        // Packs each row with the high nibble first. For example, width 5 gives stride 3: pixels 0
        // and 1 fill byte 0, and pixel 4 fills the high nibble of byte 2 while its low nibble
        // stays 0.
        int stride = (pyl + 1) / 2;
        byte[] packed = new byte[stride * pym];
        int position = 0;
        int rowOffset = 0;
        for (int row = 0; row < pym; row++)
        {
            for (int column = 0; column < pyl; column++)
            {
                if ((column & 1) == 0)
                {
                    packed[rowOffset + column / 2] = (byte)(pixels[position++] << 4);
                }
                else
                {
                    packed[rowOffset + column / 2] |= (byte)(pixels[position++] & 15);
                }
            }
            rowOffset += stride;
        }
        WriteIndexedImage(packed, 4, 4);
    }

    /// <summary>
    /// Expands run-length data into one byte per pixel, laid out row by row in the order stored,
    /// with pyl bytes per row. Bytes not reached by the data stay zero.
    /// </summary>
    private byte[] DecodeRle(bool eightBit, byte[] data)
    {
        byte[] pixels = new byte[pyl * pym];
        // Any exception, such as a run going past either buffer, ends decoding, and the pixels
        // decoded so far are returned.
        try
        {
            int position = 0;
            int x = 0;
            int index = 0;
            int y = 0;
            while (y < pym && position < data.Length)
            {
                // A non-zero first byte starts an encoded run of count pixels taken from the next
                // byte. In 4-bit mode the run alternates between the high and low nibble of that
                // byte: count 3 gives high, low, high.
                int count = data[position++] & 255;
                if (count != 0)
                {
                    int value = data[position++] & 255;
                    if (eightBit)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            pixels[index++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            pixels[index++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                    continue;
                }

                // A zero first byte is an escape, and the next byte chooses its meaning.
                count = data[position++] & 255;
                // Escape 1 marks the end of the bitmap and stops decoding.
                if (count == 1)
                {
                    break;
                }
                switch (count)
                {
                    case 0:
                        // Escape 0 ends the line and moves index to the start of the next row.
                        x = 0;
                        y++;
                        index = y * pyl;
                        break;
                    case 2:
                        // Escape 2 is a delta: the next two bytes move the position right and
                        // down, and index is recomputed from x and y.
                        x += data[position++] & 255;
                        y += data[position++] & 255;
                        index = y * pyl + x;
                        break;
                    default:
                        // Any other escape value is an absolute run of count literal pixels. 8-bit
                        // runs take one byte per pixel; 4-bit runs take one byte per two pixels,
                        // high nibble first.
                        if (eightBit)
                        {
                            for (int i = count; i != 0; i--)
                            {
                                pixels[index++] = (byte)(data[position++] & 255);
                            }
                        }
                        else
                        {
                            int pair = 0;
                            for (int i = 0; i < count; i++)
                            {
                                if ((i & 1) == 0)
                                {
                                    pair = data[position++] & 255;
                                }
                                pixels[index++] = (byte)((i & 1) == 1 ? pair & 15 : pair >> 4 & 15);
                            }
                        }
                        x += count;
                        // Absolute runs are padded to an even byte count. In 4-bit mode, count 5
                        // uses 3 bytes and 5 & 3 = 1, so one byte is skipped. Count 3 uses 2 bytes
                        // and 3 & 3 = 3, so nothing is skipped.
                        if (eightBit)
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
        catch
        {
        }
        return pixels;
    }

    /// <summary>
    /// At the end of the stream, ReadByte returns -1, which masks to 255, so reads past the end
    /// give 255 instead of failing.
    /// </summary>
    private int ReadByte(Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Little-endian: the first byte is the low byte. For example, bytes 52 and 1 give 1 &lt;&lt; 8
    /// | 52 = 308.
    /// </summary>
    private int ReadUInt16(Stream stream)
    {
        int low = ReadByte(stream);
        int high = ReadByte(stream);
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(Stream stream)
    {
        return ReadUInt16(stream);
    }

    /// <summary>
    /// b3 &lt;&lt; 24 is an int and is negative when b3 is 128 or more. Widening to long
    /// sign-extends it, and the mask restores the unsigned value; for example, b3 = 255 with zero
    /// lower bytes gives 4278190080.
    /// </summary>
    private long ReadUInt32(Stream stream)
    {
        int b0 = ReadByte(stream);
        int b1 = ReadByte(stream);
        int b2 = ReadByte(stream);
        int b3 = ReadByte(stream);
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 4294967295L;
    }

    /// <summary>
    /// Same little-endian assembly as ReadUInt32, but kept as a signed int so that negative heights
    /// survive.
    /// </summary>
    private int ReadInt32(Stream stream)
    {
        int b0 = ReadByte(stream);
        int b1 = ReadByte(stream);
        int b2 = ReadByte(stream);
        int b3 = ReadByte(stream);
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }

    private long ReadDWord(Stream stream)
    {
        return ReadUInt32(stream);
    }

    private int ReadLong(Stream stream)
    {
        return ReadInt32(stream);
    }

    /// <summary>
    /// The pyn flag lets only the first call do the work. That call records the name entries and
    /// the pyl and pym sizes, writes the pixels, and then releases the input.
    /// </summary>
    internal override void Save()
    {
        if (!pyn)
        {
            Stream.kjb(PdfNamedAction.b("", 13), new PdfName2(PdfNamedAction.b("", 13)));
            Stream.kjb(PdfNamedAction.b("", 13), new PdfName2(PdfNamedAction.b("", 13)));
            Stream.kjb(PdfNamedAction.b("", 13), new PdfNumber(pyl));
            Stream.kjb(PdfNamedAction.b("", 13), new PdfNumber(pym));
            WriteImageData();
            pyn = true;
            Stream.tgf(false);
            // Once this runs, inputStream is disposed and null, so the pixels cannot be read
            // again. The pyn check keeps later calls from reaching it.
            ReleaseResources();
        }
    }

    /// <summary>
    /// The argument is ignored; this does the same as Save().
    /// </summary>
    internal override void Save(int A_0)
    {
        Save();
    }

    /// <summary>
    /// Disposes the input stream and drops the properties map and the palette. Each step checks for
    /// null, so calling it again does nothing.
    /// </summary>
    private void ReleaseResources()
    {
        if (inputStream != null)
        {
            inputStream.Dispose();
            inputStream = null;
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
