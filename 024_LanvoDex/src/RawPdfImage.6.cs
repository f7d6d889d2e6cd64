/*
 * Decodes a Windows or OS/2 bitmap, with or without its 14-byte file header, into the data and
 * entries of a PDF image XObject. Construction runs Parse, which reads the headers and palette and
 * leaves the stream just past them. Save later picks a row reader through imageType, and each
 * reader turns the stored rows into unpadded top-down rows. Indexed data goes to the private Save
 * overload with an RGB lookup palette, and true-colour data goes to WriteImageData as DeviceRGB.
 * Save then releases the stream and palette, and the saved flag stops a second decode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;

internal sealed class RawPdfImage : PdfImage
{
    /// <summary>
    /// Records parsed header values under string keys such as BPP, COMPRESSION, the masks and
    /// PALETTE; ReleaseResources clears and drops it.
    /// </summary>
    private Dictionary<string, object> m_dictionary;
    /// <summary>
    /// Source being parsed; the row readers continue from wherever Parse left it, without seeking
    /// to imageDataStart.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// Total file size from the file header or the internal constructor; ReadRle8 and ReadRle4
    /// subtract imageDataStart from it when the header gives no image size.
    /// </summary>
    private long fileSize;
    /// <summary>
    /// Offset of the pixel bytes. When no file header supplies it, it becomes headerSize plus the
    /// default palette size; either way it sizes the palette and the RLE fallback length.
    /// </summary>
    private long imageDataStart;
    /// <summary>
    /// Compression code from the header: 0 raw, 1 RLE8, 2 RLE4, 3 bitfields, as the dictionary
    /// labels show; 12-byte OS/2 headers leave it 0.
    /// </summary>
    private long compression;
    private long imageSize;
    /// <summary>
    /// Raw palette bytes in file order, three bytes per entry for 12-byte headers and four
    /// otherwise; null when no palette was read.
    /// </summary>
    private byte[] colorBuffer;
    /// <summary>
    /// Decoder code chosen by Parse: 0–3 for 12-byte OS/2 headers, 4–9 for 40, 52 and 56-byte
    /// headers, and 10–15 for 108-byte headers.
    /// </summary>
    private int imageType;
    /// <summary>
    /// True when the stored height is positive, meaning the first stored row is the bottom one;
    /// every reader reorders such data to top-down.
    /// </summary>
    private bool isBottomUp;
    private int bitsPerPixel;
    /// <summary>
    /// Channel masks used by ReadBitfields for 16 and 32-bit pixels; they come from the header or
    /// from defaults that Parse fills in.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    private int width;
    private int height;
    private bool saved;

    #region Properties

    public override int Width
    {
        get { return this.width; }
    }

    public override int Height
    {
        get { return this.height; }
    }

    /// <summary>
    /// Reports the converter's fixed resolution, not the XRESOLUTION value Parse reads from the
    /// header.
    /// </summary>
    public override float HorizontalDpi
    {
        get { return PdfUnitConvertor.HorizontalResolution; }
    }

    public override float VerticalDpi
    {
        get { return PdfUnitConvertor.VerticalResolution; }
    }

    internal override Image PreviewImage
    {
        get { return null; }
    }

    #endregion

    #region Constructorn

    /// <summary>
    /// When dibBitmap is true the data starts at the info header, so the given fileSize is kept (no
    /// file header will replace it) and imageDataStart stays 0 until Parse sets it from the header
    /// size.
    /// </summary>
    internal RawPdfImage(Stream stream, bool dibBitmap, int fileSize)
    {
        this.m_dictionary = new Dictionary<string, object>();
        this.fileSize = fileSize;
        this.imageDataStart = 0;
        // Parsing happens at once, so an unsupported or damaged header throws here rather than in
        // Save.
        Parse(stream, dibBitmap);
    }

    /// <summary>
    /// The input goes through BufferedStreamHelper.Create and must begin with the file header; the
    /// fileSize of 0 is replaced by the header value.
    /// </summary>
    public RawPdfImage(Stream stream)
        : this(BufferedStreamHelper.Create(stream), false, 0)
    {
    }

    /// <summary>
    /// Create a Bitmap file.
    /// </summary>
    /// <param name="path">The bitmap path.</param>
    public RawPdfImage(string path)
        : this(File.ReadAllBytes(path))
    {
    }

    /// <summary>
    /// Create image from bitmap data.
    /// </summary>
    /// <param name="data">Bitmap data.</param>
    public RawPdfImage(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    #endregion Constructorn

    #region Parse stream

    /// <summary>
    /// Reads the optional file header and the info header, picks imageType, reads the palette, and
    /// sets isBottomUp and a positive height. Header sizes 12, 40, 52, 56 and 108 are handled. Any
    /// other size throws. So does a compression code above 3 in the 40–56 group, or a calibrated or
    /// CMYK colour space in the 108 group.
    /// </summary>
    private void Parse(Stream stream, bool dibBitmap)
    {
        long headerSize;
        int planes;
        int xResolution;
        int yResolution;
        long colorsUsed;
        long colorsImportant;
        int colorTableCount;
        int colorTableSize;

        // A DIB stream is used as given; otherwise a plain stream is wrapped in a BufferedStream
        // so the many single-byte reads below do not each reach the source.
        if (!dibBitmap && !(stream is BufferedStream))
        {
            this.stream = new BufferedStream(stream);
        }
        else
        {
            this.stream = stream;
        }

        if (!dibBitmap)
        {
            // BITMAPFILEHEADER
            if (this.ReadByteFromStream(this.stream) != 'B' || this.ReadByteFromStream(this.stream) != 'M')
            {
                throw new Exception("Invalid bitmap signature.");
            }

            // The file header is 14 bytes: two signature bytes, this size, two WORDs that are
            // skipped, and the pixel data offset. The 14 subtracted in the palette arithmetic
            // below is this header.
            this.fileSize = this.ReadDWORD(this.stream);
            this.ReadWORD(this.stream);
            this.ReadWORD(this.stream);
            this.imageDataStart = this.ReadDWORD(this.stream);
        }

        // BITMAPINFO
        headerSize = this.ReadDWORD(this.stream);

        // The headerSize is 12 bytes in OS/2 1.x bitmaps.
        if (headerSize == 12)
        {
            // OS/2 1.x headers store width and height as unsigned 16-bit values, so they are never
            // negative and such images take the bottom-up path unless the height is 0.
            this.width = this.ReadWORD(this.stream);
            this.height = this.ReadWORD(this.stream);
        }
        else
        {
            // Larger headers store signed 32-bit dimensions; a negative height marks top-down rows
            // and is handled after the header is parsed.
            this.width = this.ReadDWORDInt(this.stream);
            this.height = this.ReadDWORDInt(this.stream);
        }

        planes = this.ReadWORD(this.stream);
        this.bitsPerPixel = this.ReadWORD(this.stream);
        this.m_dictionary["PLANES"] = planes;
        this.m_dictionary["BPP"] = this.bitsPerPixel;

        // No file header gave an offset, so the offset provisionally equals the header size; the
        // palette code below treats imageDataStart == headerSize as the signal to use default
        // palette sizes and then moves the offset past the palette.
        if (this.imageDataStart == 0)
        {
            this.imageDataStart = headerSize;
        }

        if (headerSize == 12)
        {
            // OS21XBITMAPHEADER
            this.m_dictionary["VERSION"] = "OS2";

            // Maps the bit depth to the OS/2 decoder codes 0–3.
            if (this.bitsPerPixel == 1)
            {
                this.imageType = 0;
            }
            else if (this.bitsPerPixel == 4)
            {
                this.imageType = 1;
            }
            else if (this.bitsPerPixel == 8)
            {
                this.imageType = 2;
            }
            else if (this.bitsPerPixel == 24)
            {
                this.imageType = 3;
            }

            // The palette fills the bytes between the end of the headers and the pixel data, three
            // bytes per OS/2 entry. Example: offset 794 with a 12-byte header gives (794 - 14 -
            // 12) / 3 = 256 entries, 768 bytes.
            colorTableCount = (int)((this.imageDataStart - 14 - headerSize) / 3);
            colorTableSize = colorTableCount * 3;

            // Without a file header the palette length follows from bit depth: 2, 16 or 256
            // three-byte entries, and none for 24-bit.
            if (this.imageDataStart == headerSize)
            {
                switch (this.imageType)
                {
                    case 0:
                        colorTableSize = 6;
                        break;
                    case 1:
                        colorTableSize = 48;
                        break;
                    case 2:
                        colorTableSize = 768;
                        break;
                    case 3:
                        colorTableSize = 0;
                        break;
                }

                // Moves the offset past the default palette so it again marks the pixel data.
                this.imageDataStart = headerSize + colorTableSize;
            }

            // Reads the palette now, leaving the stream just past it.
            this.ReadPalette(colorTableSize);
        }
        else
        {
            // Fields shared by the 40-byte and larger headers, read in file order after width,
            // height, planes and bit count.
            this.compression = this.ReadDWORD(this.stream);
            this.imageSize = this.ReadDWORD(this.stream);
            xResolution = this.ReadDWORDInt(this.stream);
            yResolution = this.ReadDWORDInt(this.stream);
            colorsUsed = this.ReadDWORD(this.stream);
            colorsImportant = this.ReadDWORD(this.stream);

            // Codes above 3 get no COMPRESSION entry here; the 40, 52 and 56-byte branch below
            // rejects them.
            switch ((int)this.compression)
            {
                case 0:
                    this.m_dictionary["COMPRESSION"] = "RGB";
                    break;
                case 1:
                    this.m_dictionary["COMPRESSION"] = "RLE8";
                    break;
                case 2:
                    this.m_dictionary["COMPRESSION"] = "RLE4";
                    break;
                case 3:
                    this.m_dictionary["COMPRESSION"] = "BITFIELDS";
                    break;
            }

            this.m_dictionary["XRESOLUTION"] = xResolution;
            this.m_dictionary["YRESOLUTION"] = yResolution;
            this.m_dictionary["COLORSUSED"] = colorsUsed;
            this.m_dictionary["COLORSIMPORTANT"] = colorsImportant;

            // 40, 52 and 56-byte headers share one layout; 52 adds the three colour masks and 56
            // adds an alpha mask after them.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)this.compression)
                {
                    case 0:
                    case 1:
                    case 2:
                        // For raw and RLE data the decoder is chosen by bit depth alone; 16 and
                        // 32-bit pixels get default masks because these compression codes carry
                        // none.
                        if (this.bitsPerPixel == 1)
                        {
                            this.imageType = 4;
                        }
                        else if (this.bitsPerPixel == 4)
                        {
                            this.imageType = 5;
                        }
                        else if (this.bitsPerPixel == 8)
                        {
                            this.imageType = 6;
                        }
                        else if (this.bitsPerPixel == 24)
                        {
                            this.imageType = 7;
                        }
                        else if (this.bitsPerPixel == 16)
                        {
                            // Default 16-bit layout: 0x7C00, 0x3E0 and 0x1F, five bits each for
                            // red, green and blue.
                            this.imageType = 8;
                            this.redMask = 31744;
                            this.greenMask = 992;
                            this.blueMask = 31;
                            this.m_dictionary["REDMASK"] = this.redMask;
                            this.m_dictionary["GREENMASK"] = this.greenMask;
                            this.m_dictionary["BLUEMASK"] = this.blueMask;
                        }
                        else if (this.bitsPerPixel == 32)
                        {
                            // Default 32-bit layout: 0xFF0000, 0xFF00 and 0xFF, one byte per
                            // channel with blue lowest.
                            this.imageType = 9;
                            this.redMask = 16711680;
                            this.greenMask = 65280;
                            this.blueMask = 255;
                            this.m_dictionary["REDMASK"] = this.redMask;
                            this.m_dictionary["GREENMASK"] = this.greenMask;
                            this.m_dictionary["BLUEMASK"] = this.blueMask;
                        }

                        // Masks stored in the larger header replace the defaults just set.
                        if (headerSize >= 52)
                        {
                            this.redMask = (int)this.ReadDWORD(this.stream);
                            this.greenMask = (int)this.ReadDWORD(this.stream);
                            this.blueMask = (int)this.ReadDWORD(this.stream);
                            this.m_dictionary["REDMASK"] = this.redMask;
                            this.m_dictionary["GREENMASK"] = this.greenMask;
                            this.m_dictionary["BLUEMASK"] = this.blueMask;
                        }

                        if (headerSize == 56)
                        {
                            this.alphaMask = (int)this.ReadDWORD(this.stream);
                            this.m_dictionary["ALPHAMASK"] = this.alphaMask;
                        }

                        // Same gap arithmetic as the OS/2 branch but with four-byte entries.
                        // Example: offset 1078 with a 40-byte header gives (1078 - 14 - 40) / 4 =
                        // 256 entries, 1024 bytes.
                        colorTableCount = (int)((this.imageDataStart - 14 - headerSize) / 4);
                        colorTableSize = colorTableCount * 4;

                        // Without a file header, ColorsUsed sets the entry count. A value of 0
                        // means the full 2, 16 or 256 entries for 1, 4 and 8-bit images, and
                        // deeper images get no palette.
                        if (this.imageDataStart == headerSize)
                        {
                            switch (this.imageType)
                            {
                                case 4:
                                    colorTableSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                                    break;
                                case 5:
                                    colorTableSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                                    break;
                                case 6:
                                    colorTableSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                                    break;
                                default:
                                    colorTableSize = 0;
                                    break;
                            }

                            this.imageDataStart = headerSize + colorTableSize;
                        }

                        this.ReadPalette(colorTableSize);
                        this.m_dictionary["VERSION"] = "WINDOWS_V3";
                        break;

                    // Bitfields: the three masks follow the header in the stream, and 16 or 32-bit
                    // depth selects imageType 8 or 9.
                    case 3:
                        if (this.bitsPerPixel == 16)
                        {
                            this.imageType = 8;
                        }
                        else if (this.bitsPerPixel == 32)
                        {
                            this.imageType = 9;
                        }

                        this.redMask = (int)this.ReadDWORD(this.stream);
                        this.greenMask = (int)this.ReadDWORD(this.stream);
                        this.blueMask = (int)this.ReadDWORD(this.stream);

                        if (headerSize == 56)
                        {
                            this.alphaMask = (int)this.ReadDWORD(this.stream);
                            this.m_dictionary["ALPHAMASK"] = this.alphaMask;
                        }

                        this.m_dictionary["REDMASK"] = this.redMask;
                        this.m_dictionary["GREENMASK"] = this.greenMask;
                        this.m_dictionary["BLUEMASK"] = this.blueMask;

                        // A palette is read only when ColorsUsed names one; ReadBitfields does not
                        // use it, and imageDataStart is not moved here.
                        if (colorsUsed != 0)
                        {
                            colorTableSize = (int)colorsUsed * 4;
                            this.ReadPalette(colorTableSize);
                        }

                        this.m_dictionary["VERSION"] = "WINDOWS_V3";
                        break;

                    // Compression codes other than 0–3 are rejected for this header group.
                    default:
                        throw new Exception("Unsupported bitmap compression.");
                }
            }
            else if (headerSize == 108)
            {
                // BITMAPV4HEADER
                this.m_dictionary["VERSION"] = "WINDOWS_V4";

                // The 108-byte header adds 17 DWORDs after the 40-byte fields (4 masks, a
                // colour-space code, 9 endpoint values, 3 gamma values, 68 bytes, 40 + 68 = 108).
                // Reading all of them brings the stream to the palette.
                this.redMask = (int)this.ReadDWORD(this.stream);
                this.greenMask = (int)this.ReadDWORD(this.stream);
                this.blueMask = (int)this.ReadDWORD(this.stream);
                this.alphaMask = (int)this.ReadDWORD(this.stream);
                long csType = this.ReadDWORD(this.stream);
                int redX = this.ReadDWORDInt(this.stream);
                int redY = this.ReadDWORDInt(this.stream);
                int redZ = this.ReadDWORDInt(this.stream);
                int greenX = this.ReadDWORDInt(this.stream);
                int greenY = this.ReadDWORDInt(this.stream);
                int greenZ = this.ReadDWORDInt(this.stream);
                int blueX = this.ReadDWORDInt(this.stream);
                int blueY = this.ReadDWORDInt(this.stream);
                int blueZ = this.ReadDWORDInt(this.stream);
                long gammaRed = this.ReadDWORD(this.stream);
                long gammaGreen = this.ReadDWORD(this.stream);
                long gammaBlue = this.ReadDWORD(this.stream);

                if (this.bitsPerPixel == 1)
                {
                    this.imageType = 10;
                }
                else if (this.bitsPerPixel == 4)
                {
                    this.imageType = 11;
                }
                else if (this.bitsPerPixel == 8)
                {
                    this.imageType = 12;
                }
                else if (this.bitsPerPixel == 16)
                {
                    // With raw data the header masks are replaced by the 5-5-5 defaults; with
                    // other codes the header masks stay.
                    this.imageType = 13;
                    if ((int)this.compression == 0)
                    {
                        this.redMask = 31744;
                        this.greenMask = 992;
                        this.blueMask = 31;
                    }
                }
                else if (this.bitsPerPixel == 24)
                {
                    this.imageType = 14;
                }
                else if (this.bitsPerPixel == 32)
                {
                    this.imageType = 15;
                    if ((int)this.compression == 0)
                    {
                        this.redMask = 16711680;
                        this.greenMask = 65280;
                        this.blueMask = 255;
                    }
                }

                this.m_dictionary["REDMASK"] = this.redMask;
                this.m_dictionary["GREENMASK"] = this.greenMask;
                this.m_dictionary["BLUEMASK"] = this.blueMask;
                this.m_dictionary["ALPHAMASK"] = this.alphaMask;

                // Palette size follows the same four-byte-entry rule as the 40–56 branch,
                // including the ColorsUsed defaults when there is no file header.
                colorTableCount = (int)((this.imageDataStart - 14 - headerSize) / 4);
                colorTableSize = colorTableCount * 4;

                if (this.imageDataStart == headerSize)
                {
                    switch (this.imageType)
                    {
                        case 10:
                            colorTableSize = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                            break;
                        case 11:
                            colorTableSize = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                            break;
                        case 12:
                            colorTableSize = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                            break;
                        default:
                            colorTableSize = 0;
                            break;
                    }

                    this.imageDataStart = headerSize + colorTableSize;
                }

                this.ReadPalette(colorTableSize);

                // Only colour-space code 1 passes; codes 0 and 2 record their values in the
                // dictionary and then throw.
                switch ((int)csType)
                {
                    case 0:
                        this.m_dictionary["COLORSPACE"] = "CALIBRATED_RGB";
                        this.m_dictionary["REDX"] = redX;
                        this.m_dictionary["REDY"] = redY;
                        this.m_dictionary["REDZ"] = redZ;
                        this.m_dictionary["GREENX"] = greenX;
                        this.m_dictionary["GREENY"] = greenY;
                        this.m_dictionary["GREENZ"] = greenZ;
                        this.m_dictionary["BLUEX"] = blueX;
                        this.m_dictionary["BLUEY"] = blueY;
                        this.m_dictionary["BLUEZ"] = blueZ;
                        this.m_dictionary["GAMMARED"] = gammaRed;
                        this.m_dictionary["GAMMAGREEN"] = gammaGreen;
                        this.m_dictionary["GAMMABLUE"] = gammaBlue;
                        throw new Exception("Unsupported bitmap color space.");
                    case 1:
                        this.m_dictionary["COLORSPACE"] = "SRGB";
                        break;
                    case 2:
                        this.m_dictionary["COLORSPACE"] = "CMYK";
                        throw new Exception("Unsupported bitmap color space.");
                }
            }
            else
            {
                // Any other header size is recorded as UNKNOWN and rejected.
                this.m_dictionary["VERSION"] = "UNKNOWN";
                throw new Exception("Unsupported bitmap header.");
            }
        }

        // A negative height marks top-down storage. Math.Abs would overflow on int.MinValue, so
        // that value is rejected, and a height of 0 also takes this path and stays 0.
        if (this.height <= 0)
        {
            if (this.height == int.MinValue)
            {
                throw new Exception("Invalid bitmap dimensions.");
            }

            this.isBottomUp = false;
            this.height = Math.Abs(this.height);
        }
        else
        {
            this.isBottomUp = true;
        }

        // Bounds the width and the largest padded 24-bit buffer so later size arithmetic fits in
        // an int. Example: 30000 x 30000 gives (90000 + 3) * 30000 = 2,700,090,000, above
        // int.MaxValue, so it throws.
        if (this.width < 0 || ((long)this.width * 3 + 3) * this.height > int.MaxValue)
        {
            throw new Exception("Invalid bitmap dimensions.");
        }
    }

    /// <summary>
    /// Reads exactly size bytes, looping because Stream.Read may return fewer; an early end of
    /// stream throws IOException. A size of 0 leaves colorBuffer null.
    /// </summary>
    private void ReadPalette(int size)
    {
        if (size == 0)
        {
            return;
        }

        this.colorBuffer = new byte[size];
        int offset = 0;

        while (offset < size)
        {
            int read = this.stream.Read(this.colorBuffer, offset, size - offset);
            if (read <= 0)
            {
                throw new IOException("Bitmap palette could not be read.");
            }

            offset += read;
        }

        this.m_dictionary["PALETTE"] = this.colorBuffer;
    }

    /// <summary>
    /// Converts the raw palette into RGB triples for a PDF Indexed colour space, reading each entry
    /// as blue, green, red and ignoring a fourth byte. Example: entrySize 4 and entry bytes 10, 20,
    /// 30, 0 give 30, 20, 10. Returns null when no palette was read.
    /// </summary>
    private byte[] GetPalette(int entrySize)
    {
        if (this.colorBuffer == null)
        {
            return null;
        }

        // Trailing bytes that do not fill a whole entry are dropped by the integer division.
        byte[] array = new byte[this.colorBuffer.Length / entrySize * 3];
        int count = this.colorBuffer.Length / entrySize;

        for (int i = 0; i < count; i++)
        {
            int colorIndex = i * entrySize;
            int colorOffset = i * 3;

            array[colorOffset + 2] = this.colorBuffer[colorIndex++];
            array[colorOffset + 1] = this.colorBuffer[colorIndex++];
            array[colorOffset] = this.colorBuffer[colorIndex];
        }

        return array;
    }

    /// <summary>
    /// Dispatches on imageType to the reader for that depth and compression. Palette readers get
    /// the entry size, 3 for OS/2 codes 0–2 and 4 otherwise. 4-bit data allows only raw or RLE4 and
    /// 8-bit only raw or RLE8, and anything else throws. 24-bit cases supply a width * height * 3
    /// output array.
    /// </summary>
    private void ReadImageData()
    {
        byte[] array;

        switch (this.imageType)
        {
            case 0:
                this.Read1Bit(3);
                break;
            case 1:
                this.Read4Bit(3);
                break;
            case 2:
                this.Read8Bit(3);
                break;
            case 3:
                array = new byte[this.width * this.height * 3];
                this.Read24Bit(array);
                break;
            case 4:
                this.Read1Bit(4);
                break;
            case 5:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read4Bit(4);
                        break;
                    case 2:
                        this.ReadRle4();
                        break;
                    default:
                        throw new Exception("Invalid bitmap compression.");
                }

                break;
            case 6:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read8Bit(4);
                        break;
                    case 1:
                        this.ReadRle8();
                        break;
                    default:
                        throw new Exception("Invalid bitmap compression.");
                }

                break;
            case 7:
                array = new byte[this.width * this.height * 3];
                this.Read24Bit(array);
                break;
            case 8:
                this.ReadBitfields(false);
                break;
            case 9:
                this.ReadBitfields(true);
                break;
            case 10:
                this.Read1Bit(4);
                break;
            case 11:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read4Bit(4);
                        break;
                    case 2:
                        this.ReadRle4();
                        break;
                    default:
                        throw new Exception("Invalid bitmap compression.");
                }

                break;
            case 12:
                switch ((int)this.compression)
                {
                    case 0:
                        this.Read8Bit(4);
                        break;
                    case 1:
                        this.ReadRle8();
                        break;
                    default:
                        throw new Exception("Invalid bitmap compression.");
                }

                break;
            case 13:
                this.ReadBitfields(false);
                break;
            case 14:
                array = new byte[this.width * this.height * 3];
                this.Read24Bit(array);
                break;
            case 15:
                this.ReadBitfields(true);
                break;
        }
    }

    /// <summary>
    /// Reads 1-bit rows, each padded in the file to a multiple of four bytes, and keeps rawDataSize
    /// bytes per row in top-down order. Example: width 20 gives 3 data bytes, padding 3 % 4 = 3, so
    /// offset 1 and a stride of 4.
    /// </summary>
    private void Read1Bit(int paletteEntrySize)
    {
        byte[] array = new byte[(this.width + 7) / 8 * this.height];
        int offset = 0;
        int rawDataSize = (int)Math.Ceiling(this.width / 8.0);
        int padding = rawDataSize % 4;

        if (padding != 0)
        {
            offset = 4 - padding;
        }

        int readSize = (rawDataSize + offset) * this.height;
        byte[] buffer = new byte[readSize];
        int last = 0;

        // Reads until the buffer is full or the stream ends; a short stream leaves the remaining
        // rows as zero bytes.
        while (last < readSize)
        {
            int read = this.stream.Read(buffer, last, readSize - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        // Bottom-up files store the top row last, so output row i comes from stored row height - 1
        // - i; padding bytes are left behind.
        if (this.isBottomUp)
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, readSize - (i + 1) * (rawDataSize + offset), array, i * rawDataSize, rawDataSize);
            }
        }
        else
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, i * (rawDataSize + offset), array, i * rawDataSize, rawDataSize);
            }
        }

        this.Save(array, 1, paletteEntrySize);
    }

    /// <summary>
    /// Same layout as Read1Bit with two pixels per byte. Example: width 5 gives 3 data bytes, one
    /// padding byte, and a stride of 4.
    /// </summary>
    private void Read4Bit(int paletteEntrySize)
    {
        byte[] array = new byte[(this.width + 1) / 2 * this.height];
        int offset = 0;
        int rawDataSize = (int)Math.Ceiling(this.width / 2.0);
        int padding = rawDataSize % 4;

        if (padding != 0)
        {
            offset = 4 - padding;
        }

        int readSize = (rawDataSize + offset) * this.height;
        byte[] buffer = new byte[readSize];
        int last = 0;

        while (last < readSize)
        {
            int read = this.stream.Read(buffer, last, readSize - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        if (this.isBottomUp)
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, readSize - (i + 1) * (rawDataSize + offset), array, i * rawDataSize, rawDataSize);
            }
        }
        else
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, i * (rawDataSize + offset), array, i * rawDataSize, rawDataSize);
            }
        }

        this.Save(array, 4, paletteEntrySize);
    }

    /// <summary>
    /// One byte per pixel, with the row padding worked out in bits. Example: width 5 is 40 bits,
    /// rounded up to 64, so 24 bits or 3 bytes of padding and a stride of 8.
    /// </summary>
    private void Read8Bit(int paletteEntrySize)
    {
        byte[] array = new byte[this.width * this.height];
        int padding = 0;
        int bitsPerRow = this.width * 8;

        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8.0);
        }

        int readSize = (this.width + padding) * this.height;
        byte[] buffer = new byte[readSize];
        int last = 0;

        while (last < readSize)
        {
            int read = this.stream.Read(buffer, last, readSize - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        if (this.isBottomUp)
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, readSize - (i + 1) * (this.width + padding), array, i * this.width, this.width);
            }
        }
        else
        {
            for (int i = 0; i < this.height; i++)
            {
                Array.Copy(buffer, i * (this.width + padding), array, i * this.width, this.width);
            }
        }

        this.Save(array, 8, paletteEntrySize);
    }

    /// <summary>
    /// Reads BGR rows into array as top-down RGB and hands it to WriteImageData. Example: width 5
    /// is 120 bits, rounded up to 128, so 1 padding byte; readSize uses (15 + 3) / 4 * 4 = 16 bytes
    /// per row, the same stride.
    /// </summary>
    private void Read24Bit(byte[] array)
    {
        int padding = 0;
        int bitsPerRow = this.width * 24;

        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8.0);
        }

        int readSize = (this.width * 3 + 3) / 4 * 4 * this.height;
        byte[] buffer = new byte[readSize];
        int last = 0;

        while (last < readSize)
        {
            int read = this.stream.Read(buffer, last, readSize - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        int pixel = 0;
        int bufferIndex;

        // bufferIndex starts at -padding, so adding padding at each row start gives 0 for the
        // first row and skips the previous row's padding afterwards.
        if (this.isBottomUp)
        {
            int end = this.width * this.height * 3 - 1;
            bufferIndex = -padding;

            for (int i = 0; i < this.height; i++)
            {
                // Stored row i is written at output row height - 1 - i, counted from the end of
                // the array.
                pixel = end - (i + 1) * this.width * 3 + 1;
                bufferIndex += padding;

                for (int j = 0; j < this.width; j++)
                {
                    // Swaps stored blue-green-red into red-green-blue.
                    array[pixel + 2] = buffer[bufferIndex++];
                    array[pixel + 1] = buffer[bufferIndex++];
                    array[pixel] = buffer[bufferIndex++];
                    pixel += 3;
                }
            }
        }
        else
        {
            bufferIndex = -padding;

            for (int i = 0; i < this.height; i++)
            {
                bufferIndex += padding;

                for (int j = 0; j < this.width; j++)
                {
                    array[pixel + 2] = buffer[bufferIndex++];
                    array[pixel + 1] = buffer[bufferIndex++];
                    array[pixel] = buffer[bufferIndex++];
                    pixel += 3;
                }
            }
        }

        this.WriteImageData(3, 8, array);
    }

    /// <summary>
    /// Reads 16 or 32-bit pixels straight from the stream and scales each masked channel to 0–255.
    /// Each mask becomes a shift and a right-aligned maximum, and a channel value v becomes v * 256
    /// / (max + 1). Example: green mask 0x3E0 gives shift 5 and max 31, so v = 31 becomes 31 * 256
    /// / 32 = 248, while a 0xFF mask leaves v unchanged.
    /// </summary>
    private void ReadBitfields(bool is32Bit)
    {
        int redValue = this.GetShiftedMask(this.redMask);
        int redShift = this.GetMaskShift(this.redMask);
        int redDivisor = redValue + 1;
        int greenValue = this.GetShiftedMask(this.greenMask);
        int greenShift = this.GetMaskShift(this.greenMask);
        int greenDivisor = greenValue + 1;
        int blueValue = this.GetShiftedMask(this.blueMask);
        int blueShift = this.GetMaskShift(this.blueMask);
        int blueDivisor = blueValue + 1;
        byte[] array = new byte[this.width * this.height * 3];
        int padding = 0;

        // Only 16-bit rows need padding: width 3 is 48 bits, rounded up to 64, so 2 bytes are
        // skipped after each row. 32-bit rows are always aligned.
        if (!is32Bit)
        {
            int bitsPerRow = this.width * 16;
            if (bitsPerRow % 32 != 0)
            {
                padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
                padding = (int)Math.Ceiling(padding / 8.0);
            }
        }

        int pixel = 0;
        int raw;

        if (this.isBottomUp)
        {
            // Bottom-up: the first stored row fills the last output row, and so on upward.
            for (int i = this.height - 1; i >= 0; i--)
            {
                pixel = this.width * 3 * i;

                for (int j = 0; j < this.width; j++)
                {
                    if (is32Bit)
                    {
                        raw = (int)this.ReadDWORD(this.stream);
                    }
                    else
                    {
                        raw = this.ReadWORD(this.stream);
                    }

                    // A zero mask gives a maximum of 0, so that channel always comes out as 0.
                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, redShift) & redValue) * 256 / redDivisor);
                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, greenShift) & greenValue) * 256 / greenDivisor);
                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, blueShift) & blueValue) * 256 / blueDivisor);
                }

                // Discards the row padding one byte at a time so the next row starts aligned.
                for (int j = 0; j < padding; j++)
                {
                    this.stream.ReadByte();
                }
            }
        }
        else
        {
            for (int i = 0; i < this.height; i++)
            {
                for (int j = 0; j < this.width; j++)
                {
                    if (is32Bit)
                    {
                        raw = (int)this.ReadDWORD(this.stream);
                    }
                    else
                    {
                        raw = this.ReadWORD(this.stream);
                    }

                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, redShift) & redValue) * 256 / redDivisor);
                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, greenShift) & greenValue) * 256 / greenDivisor);
                    array[pixel++] = (byte)((PdfDataHelper.UnsignedShiftRight(raw, blueShift) & blueValue) * 256 / blueDivisor);
                }

                for (int j = 0; j < padding; j++)
                {
                    this.stream.ReadByte();
                }
            }
        }

        this.WriteImageData(3, 8, array);
    }

    /// <summary>
    /// Reads the compressed block, decodes it to one index byte per pixel and reorders it top-down
    /// before saving it as 8-bit indexed data with four-byte palette entries. The block length is
    /// the header image size, or the file size minus the data offset when that is 0. Example:
    /// fileSize 5000 and offset 1078 give 3922 bytes.
    /// </summary>
    private void ReadRle8()
    {
        int size = (int)this.imageSize;

        if (size == 0)
        {
            size = (int)(this.fileSize - this.imageDataStart);
        }

        byte[] buffer = new byte[size];
        int last = 0;

        while (last < size)
        {
            int read = this.stream.Read(buffer, last, size - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        byte[] array = this.DecodeRle(true, buffer);
        size = this.width * this.height;

        if (this.isBottomUp)
        {
            byte[] flipped = new byte[array.Length];
            int rowSize = this.width;

            for (int i = 0; i < this.height; i++)
            {
                // Stored row i becomes output row height - 1 - i.
                Array.Copy(array, size - (i + 1) * rowSize, flipped, i * rowSize, rowSize);
            }

            array = flipped;
        }

        this.Save(array, 8, 4);
    }

    /// <summary>
    /// Decodes RLE4 into one nibble value per byte, reorders bottom-up data, then packs two pixels
    /// per byte, high nibble first, in rows of (width + 1) / 2 bytes. Example: width 3 with pixels
    /// 1, 2, 3 packs to 0x12, 0x30.
    /// </summary>
    private void ReadRle4()
    {
        int size = (int)this.imageSize;

        if (size == 0)
        {
            size = (int)(this.fileSize - this.imageDataStart);
        }

        byte[] buffer = new byte[size];
        int last = 0;

        while (last < size)
        {
            int read = this.stream.Read(buffer, last, size - last);
            if (read <= 0)
            {
                break;
            }

            last += read;
        }

        byte[] array = this.DecodeRle(false, buffer);

        if (this.isBottomUp)
        {
            byte[] source = array;
            array = new byte[this.width * this.height];
            int target = 0;

            // Walks the stored rows from last to first, copying each into the next output row.
            for (int i = this.height - 1; i >= 0; i--)
            {
                int index = i * this.width;
                int rowEnd = target + this.width;

                while (target != rowEnd)
                {
                    array[target++] = source[index++];
                }
            }
        }

        int rowSize = (this.width + 1) / 2;
        byte[] packed = new byte[rowSize * this.height];
        int sourceIndex = 0;
        int rowOffset = 0;

        for (int i = 0; i < this.height; i++)
        {
            for (int j = 0; j < this.width; j++)
            {
                // Even columns start a new byte in the high nibble, which also clears its low
                // nibble; odd columns fill the low nibble.
                if ((j & 1) == 0)
                {
                    packed[rowOffset + j / 2] = (byte)(array[sourceIndex++] << 4);
                }
                else
                {
                    packed[rowOffset + j / 2] |= (byte)(array[sourceIndex++] & 15);
                }
            }

            rowOffset += rowSize;
        }

        this.Save(packed, 4, 4);
    }

    /// <summary>
    /// Expands RLE8 or RLE4 data into width * height values, one per pixel, in stored row order
    /// with y counting stored rows. A non-zero first byte starts a repeat run; a zero first byte is
    /// an escape (0 ends the line, 1 ends the bitmap, 2 is a delta move, larger values start a
    /// literal run). Example: 8-bit bytes 3, 7 give three pixels of 7.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] data)
    {
        byte[] array = new byte[this.width * this.height];

        // Any exception while decoding, such as reading past data or writing past array, ends
        // decoding; the array is returned with the pixels decoded so far and zeros elsewhere.
        try
        {
            int dataIndex = 0;
            int x = 0;
            int arrayIndex = 0;
            int y = 0;

            while (y < this.height && dataIndex < data.Length)
            {
                int count = data[dataIndex++] & 255;

                if (count != 0)
                {
                    int value = data[dataIndex++] & 255;

                    if (is8Bit)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            array[arrayIndex++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // A 4-bit repeat run alternates the value's high and low nibbles,
                            // starting high: bytes 5, 0x12 give 1, 2, 1, 2, 1.
                            array[arrayIndex++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
                        }
                    }

                    x += count;
                }
                else
                {
                    count = data[dataIndex++] & 255;

                    if (count == 1)
                    {
                        // Escape 1 ends the bitmap; undecoded pixels stay 0.
                        break;
                    }

                    switch (count)
                    {
                        case 0:
                            x = 0;
                            y++;
                            // End of line jumps to the start of the next stored row, leaving any
                            // skipped pixels at 0.
                            arrayIndex = y * this.width;
                            break;

                        case 2:
                            // Delta: the next two bytes move right and down relative to the
                            // current position.
                            x += data[dataIndex++] & 255;
                            y += data[dataIndex++] & 255;
                            arrayIndex = y * this.width + x;
                            break;

                        default:
                            if (is8Bit)
                            {
                                for (int i = count; i != 0; i--)
                                {
                                    array[arrayIndex++] = (byte)(data[dataIndex++] & 255);
                                }
                            }
                            else
                            {
                                int value = 0;

                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                    {
                                        value = data[dataIndex++] & 255;
                                    }

                                    // Literal 4-bit pixels take a new data byte every second
                                    // pixel, high nibble first.
                                    array[arrayIndex++] = (byte)((i & 1) == 1 ? (value & 15) : (value >> 4 & 15));
                                }
                            }

                            x += count;

                            // Literal runs are padded to a 16-bit boundary. An 8-bit run skips one
                            // pad byte when count is odd. A 4-bit run uses (count + 1) / 2 bytes,
                            // which is odd when count % 4 is 1 or 2; for example count 5 uses 3
                            // bytes plus one pad.
                            if (is8Bit)
                            {
                                if ((count & 1) == 1)
                                {
                                    dataIndex++;
                                }
                            }
                            else if ((count & 3) == 1 || (count & 3) == 2)
                            {
                                dataIndex++;
                            }

                            break;
                    }
                }
            }
        }
        catch
        {
        }

        return array;
    }

    /// <summary>
    /// Shifts the mask right, unsigned, until its lowest bit is set, giving the channel's maximum
    /// value; a zero mask stays 0 after 32 tries. Example: 0xFF00 gives 0xFF.
    /// </summary>
    private int GetShiftedMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }

            mask = PdfDataHelper.UnsignedShiftRight(mask, 1);
        }

        return mask;
    }

    /// <summary>
    /// Counts the same shifts, giving the bit position of the lowest mask bit: 0xFF00 gives 8, and
    /// a zero mask gives 32.
    /// </summary>
    private int GetMaskShift(int mask)
    {
        int shift;

        for (shift = 0; shift < 32; shift++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }

            mask = PdfDataHelper.UnsignedShiftRight(mask, 1);
        }

        return shift;
    }

    /// <summary>
    /// At end of stream ReadByte returns -1, which the mask turns into 255, so reads past the end
    /// yield 0xFF bytes instead of failing.
    /// </summary>
    private int ReadByteFromStream(Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Little-endian 16-bit value: bytes 0x34, 0x12 give 0x1234.
    /// </summary>
    private int ReadUnsignedWORD(Stream stream)
    {
        int low = this.ReadByteFromStream(stream);
        int high = this.ReadByteFromStream(stream);

        return ((high << 8) | low) & 65535;
    }

    private int ReadWORD(Stream stream)
    {
        return this.ReadUnsignedWORD(stream);
    }

    /// <summary>
    /// Little-endian unsigned 32-bit value. The combined int is negative when the top byte is 0x80
    /// or more; the long conversion sign-extends it and the mask clears the upper bits, so bytes FF
    /// FF FF FF give 4294967295.
    /// </summary>
    private long ReadDWords(Stream stream)
    {
        int offset1 = this.ReadByteFromStream(stream);
        int offset2 = this.ReadByteFromStream(stream);
        int offset3 = this.ReadByteFromStream(stream);
        int offset4 = this.ReadByteFromStream(stream);
        long offset = (offset4 << 24) | (offset3 << 16) | (offset2 << 8) | offset1;

        return offset & 4294967295;
    }

    /// <summary>
    /// Same byte order but kept as a signed int, so width and height can be negative.
    /// </summary>
    private int ReadInt32(Stream stream)
    {
        int offset1 = this.ReadByteFromStream(stream);
        int offset2 = this.ReadByteFromStream(stream);
        int offset3 = this.ReadByteFromStream(stream);
        int offset4 = this.ReadByteFromStream(stream);

        return (offset4 << 24) | (offset3 << 16) | (offset2 << 8) | offset1;
    }

    private long ReadDWORD(Stream stream)
    {
        return this.ReadDWords(stream);
    }

    private int ReadDWORDInt(Stream stream)
    {
        return this.ReadInt32(stream);
    }

    #endregion Parse stream

    #region Methods

    /// <summary>
    /// Sets the XObject entries, decodes the pixels, then encodes the PDF stream and frees the
    /// source. ReadImageData must run before ReleaseResources because it needs the source stream
    /// and the palette, and the saved flag makes later calls do nothing once the source is gone.
    /// </summary>
    internal override void Save()
    {
        if (!this.saved)
        {
            ((IPdfObjectWriter)this.Stream).SetProperty("Type", new PdfName("XObject"));
            ((IPdfObjectWriter)this.Stream).SetProperty("Subtype", new PdfName("Image"));
            ((IPdfObjectWriter)this.Stream).SetProperty("Width", new PdfNumber(this.width));
            ((IPdfObjectWriter)this.Stream).SetProperty("Height", new PdfNumber(this.height));
            this.ReadImageData();
            this.saved = true;
            this.Stream.Encode(false);
            this.ReleaseResources();
        }
    }

    /// <summary>
    /// The argument is not used; this runs Save().
    /// </summary>
    internal override void Save(int colorComposition)
    {
        Save();
    }

    /// <summary>
    /// Stores indexed pixel data, using the Flate-compressed copy with a FlateDecode filter only
    /// when it is strictly smaller. The colour space is Indexed over DeviceRGB with the highest
    /// index equal to entries minus one: a 256-entry palette gives 768 bytes and 255.
    /// colorComposition is the palette entry size passed to GetPalette.
    /// </summary>
    private void Save(byte[] properArray, int bitsPerComponent, int colorComposition)
    {
        ((IPdfObjectWriter)this.Stream).SetProperty("BitsPerComponent", new PdfNumber(bitsPerComponent));
        byte[] array = PdfDataHelper.Compress(properArray);

        if (array.Length >= properArray.Length)
        {
            this.Stream.SetData(properArray);
            ((IPdfObjectWriter)this.Stream).SetProperty("Length", new PdfNumber(properArray.Length));
        }
        else
        {
            this.Stream.SetData(array);
            ((IPdfObjectWriter)this.Stream).SetProperty("Filter", new PdfName("FlateDecode"));
            ((IPdfObjectWriter)this.Stream).SetProperty("Length", new PdfNumber(array.Length));
        }

        PdfArray item = new PdfArray();
        item.Add(new PdfName("Indexed"));
        item.Add(new PdfName("DeviceRGB"));
        byte[] temp = this.GetPalette(colorComposition);
        int amount = temp.Length;
        item.Add(new PdfNumber(amount / 3 - 1));
        item.Add(new PdfByteString(temp));
        ((IPdfObjectWriter)this.Stream).SetProperty("ColorSpace", item);
    }

    /// <summary>
    /// Applies the same smaller-copy rule as the indexed Save but with a device colour space: 3
    /// components give DeviceRGB, 1 gives DeviceGray, and other counts set none. Callers here pass
    /// 3 components of 8 bits.
    /// </summary>
    private void WriteImageData(int colorComponents, int bitsPerComponent, byte[] data)
    {
        ((IPdfObjectWriter)this.Stream).SetProperty("BitsPerComponent", new PdfNumber(bitsPerComponent));
        byte[] array = PdfDataHelper.Compress(data);

        if (array.Length >= data.Length)
        {
            this.Stream.SetData(data);
            ((IPdfObjectWriter)this.Stream).SetProperty("Length", new PdfNumber(data.Length));
        }
        else
        {
            this.Stream.SetData(array);
            ((IPdfObjectWriter)this.Stream).SetProperty("Filter", new PdfName("FlateDecode"));
            ((IPdfObjectWriter)this.Stream).SetProperty("Length", new PdfNumber(array.Length));
        }

        switch (colorComponents)
        {
            case 1:
                ((IPdfObjectWriter)this.Stream).SetProperty("ColorSpace", new PdfName("DeviceGray"));
                break;
            case 3:
                ((IPdfObjectWriter)this.Stream).SetProperty("ColorSpace", new PdfName("DeviceRGB"));
                break;
        }
    }

    /// <summary>
    /// Disposes the source stream and drops the header dictionary and palette; after this only the
    /// encoded PDF stream remains, so nothing can be decoded again.
    /// </summary>
    private void ReleaseResources()
    {
        if (this.stream != null)
        {
            this.stream.Dispose();
            this.stream = null;
        }

        if (this.m_dictionary != null)
        {
            this.m_dictionary.Clear();
            this.m_dictionary = null;
        }

        if (this.colorBuffer != null)
        {
            this.colorBuffer = null;
        }
    }

    #endregion Methods
}
