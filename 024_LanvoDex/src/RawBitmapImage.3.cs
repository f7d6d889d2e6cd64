/*
 * Reads a BMP image from a stream and turns its pixels into the data and entries of a PDF image
 * stream. The constructors end in ReadHeader, which parses the optional 14-byte file header and
 * the info header, reads the palette into pixelBuffer, and records in decodeStage, the mask fields
 * and isInterlaced how the pixel rows that follow must be decoded. Nothing more is read until
 * Save, which writes the size entries, lets DecodeImageData dispatch to one loader for the stage,
 * and then disposes the source. Each loader puts rows top to bottom and hands its bytes to
 * WriteIndexedImage or WriteImage, which keep the alkw result only when it is smaller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Graphics;

/// <summary>
/// Header parsing runs in the constructor, so a bad signature, header size or encoding throws
/// before the object exists; pixel decoding waits until Save.
/// </summary>
internal sealed class RawBitmapImage : PdfImage
{
    #region Fields

    /// <summary>
    /// Source of all header and pixel reads; ReadHeader wraps it in a BufferedStream when a file
    /// header is expected and it is not buffered already, and ReleaseResources disposes it and sets
    /// it to null.
    /// </summary>
    private System.IO.Stream sourceStream;
    /// <summary>
    /// Total size the RLE loaders fall back on for the encoded length: the constructor's length
    /// argument, replaced by the file header's size field when one is read.
    /// </summary>
    private long streamLength;
    /// <summary>
    /// Offset of the pixel data counted from the start of the file header; set to headerSize when
    /// no file header gave one, and in that case moved past the default palette.
    /// </summary>
    private long dataOffset;
    /// <summary>
    /// Holds the DWORD read after the plane and bit-count words; the code treats 0 as plain rows, 1
    /// and 2 as run length encodings and 3 as channel masks.
    /// </summary>
    private long bitsPerComponent;
    /// <summary>
    /// The DWORD read right after bitsPerComponent; the RLE loaders take it as the encoded byte
    /// count, with zero meaning the rest of the stream.
    /// </summary>
    private long colorCount;
    /// <summary>
    /// Palette bytes filled by ReadPalette, in stored blue, green, red order with 3 or 4 bytes per
    /// entry; null when no palette was read.
    /// </summary>
    private byte[] pixelBuffer;
    /// <summary>
    /// Selects the loader in DecodeImageData: 0 to 3 come from the 12-byte header, 4 to 9 from 40,
    /// 52 and 56-byte headers and 10 to 15 from the 108-byte header.
    /// </summary>
    private int decodeStage;
    /// <summary>
    /// Set at the end of ReadHeader: 1 for palette bit counts, 4 for 32 bits with a nonzero alpha
    /// mask and 3 otherwise.
    /// </summary>
    private int componentCount;
    /// <summary>
    /// True when the header height was positive, which makes every loader reverse the stored row
    /// order.
    /// </summary>
    private bool isInterlaced;
    /// <summary>
    /// The second header word after the plane count, compared with 1, 4, 8, 16, 24 and 32 as the
    /// bits per pixel.
    /// </summary>
    private int colorSpaceCode;
    /// <summary>
    /// Channel masks for the 16 and 32-bit loaders, either defaults chosen in ReadHeader or values
    /// read from the header.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    /// <summary>
    /// Header values collected under keys during ReadHeader and ReadPalette; emptied and dropped by
    /// ReleaseResources.
    /// </summary>
    private Dictionary<string, object> entries;
    private int horizontalPixelsPerMeter;
    private int verticalPixelsPerMeter;
    private int pixelWidth;
    private int pixelHeight;
    /// <summary>
    /// Set by the first Save so later calls do nothing, which also keeps them away from the
    /// released stream.
    /// </summary>
    private bool isDirty;

    #endregion


    #region Properties

    public override int PixelWidth
    {
        get
        {
            return pixelWidth;
        }
    }

    public override int PixelHeight
    {
        get
        {
            return pixelHeight;
        }
    }

    public override float HorizontalResolution
    {
        get
        {
            return PdfUnitConvertor.cnl;
        }
    }

    public override float VerticalResolution
    {
        get
        {
            return PdfUnitConvertor.cnm;
        }
    }

    /// <summary>
    /// No thumbnail is made for this image type; the getter returns null.
    /// </summary>
    internal override System.Drawing.Image Thumbnail
    {
        get
        {
            return null;
        }
    }

    #endregion


    #region dctor

    /// <summary>
    /// Reads and checks the whole header at once; when noFileHeader is true the stream must start
    /// at the info header and is used unwrapped, and length is then the only source for
    /// streamLength.
    /// </summary>
    internal RawBitmapImage(System.IO.Stream stream, bool noFileHeader, int length)
    {
        entries = new Dictionary<string, object>();
        this.streamLength = length;
        this.dataOffset = 0;
        ReadHeader(stream, noFileHeader);
    }
    /// <summary>
    /// Hands on the result of TextHelper.CopyToMemoryStream with a file header expected; the zero
    /// length is replaced by the size found in that header.
    /// </summary>
    public RawBitmapImage(System.IO.Stream stream)
        : this(TextHelper.CopyToMemoryStream(stream), false, 0) { }
    /// <summary>
    /// Loads the whole file into memory first, then goes through the byte array constructor.
    /// </summary>
    public RawBitmapImage(string filename)
        : this(System.IO.File.ReadAllBytes(filename)) { }
    public RawBitmapImage(byte[] imageData)
        : this(new MemoryStream(imageData)) { }

    #endregion


    #region Header

    private void ReadHeader(System.IO.Stream stream, bool noFileHeader)
    {
        // A BufferedStream is added only on the file-header path; streams that are already
        // buffered or come without a file header are used as they are.
        if (noFileHeader || stream is BufferedStream)
            sourceStream = stream;
        else
            sourceStream = new BufferedStream(stream);

        if (!noFileHeader)
        {
            // file header starts with the signature "BM"
            if (ReadUnsignedByte(sourceStream) != 66 || ReadUnsignedByte(sourceStream) != 77)
                throw new Exception(PdfNamedAction.b("", 1));

            // The file size replaces the constructor's length; the two reserved words after it are
            // read and ignored.
            streamLength = ReadDWord(sourceStream);
            ReadWord(sourceStream);
            ReadWord(sourceStream);
            // Offset from the file start to the pixel data.
            dataOffset = ReadDWord(sourceStream);
        }

        // The info header's own size decides its layout: 12 bytes has 16-bit unsigned width and
        // height, other sizes 32-bit signed ones, so only those can carry a negative height.
        long headerSize = ReadDWord(sourceStream);
        if (headerSize == 12)
        {
            pixelWidth = ReadWord(sourceStream);
            pixelHeight = ReadWord(sourceStream);
        }
        else
        {
            pixelWidth = ReadLong(sourceStream);
            pixelHeight = ReadLong(sourceStream);
        }

        // Plane count, then the bits per pixel kept in colorSpaceCode.
        int planes = ReadWord(sourceStream);
        colorSpaceCode = ReadWord(sourceStream);
        entries[PdfNamedAction.b("", 1)] = planes;
        entries[PdfNamedAction.b("", 1)] = colorSpaceCode;
        componentCount = 3;

        // Without a file header the offset is taken as headerSize, which the palette branches
        // below detect by comparing dataOffset with headerSize.
        if (dataOffset == 0)
            dataOffset = headerSize;

        // The 12-byte header maps 1, 4, 8 and 24 bits per pixel to stages 0 to 3; any other count
        // leaves decodeStage as it was.
        if (headerSize == 12)
        {
            entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);

            if (colorSpaceCode == 1)
                decodeStage = 0;
            else if (colorSpaceCode == 4)
                decodeStage = 1;
            else if (colorSpaceCode == 8)
                decodeStage = 2;
            else if (colorSpaceCode == 24)
                decodeStage = 3;

            // palette entries are 3 bytes each
            int paletteSize = (int)((dataOffset - 14 - headerSize) / 3) * 3;
            // The palette fills the gap between the 14-byte file header plus info header and the
            // pixel data, rounded down to whole entries: dataOffset 794 with header 12 gives 768
            // bytes, 256 entries. Without a file header the gap is negative (-14 / 3 * 3 = -12),
            // so the default palette for the bit depth is used instead: 2, 16 or 256 entries of 3
            // bytes, none for 24 bits, and dataOffset is moved past it.
            if (dataOffset == headerSize)
            {
                switch (decodeStage)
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
            // Reads the palette right after the header, leaving sourceStream at the first byte
            // after it.
            ReadPalette(paletteSize);
        }
        else
        {
            // The remaining fields of the 40-byte layout: the encoding selector, the DWORD kept in
            // colorCount, the two resolutions and the used and important color counts.
            bitsPerComponent = ReadDWord(sourceStream);
            colorCount = ReadDWord(sourceStream);
            horizontalPixelsPerMeter = ReadLong(sourceStream);
            verticalPixelsPerMeter = ReadLong(sourceStream);
            long colorsUsed = ReadDWord(sourceStream);
            long colorsImportant = ReadDWord(sourceStream);

            // Unknown selector values only skip this entry; they are rejected further down.
            switch ((int)bitsPerComponent)
            {
                case 0:
                    entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                    break;
                case 1:
                    entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                    break;
                case 2:
                    entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                    break;
                case 3:
                    entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                    break;
            }

            entries[PdfNamedAction.b("", 1)] = horizontalPixelsPerMeter;
            entries[PdfNamedAction.b("", 1)] = verticalPixelsPerMeter;
            entries[PdfNamedAction.b("", 1)] = colorsUsed;
            entries[PdfNamedAction.b("", 1)] = colorsImportant;

            // For 40, 52 and 56-byte headers, selector values 0 to 2 go to the palette or
            // default-mask stages and 3 to the mask stages; any other value throws.
            if (headerSize == 40 || headerSize == 52 || headerSize == 56)
            {
                switch ((int)bitsPerComponent)
                {
                    case 0:
                    case 1:
                    case 2:
                        // Stages 4 to 7 are palette and 24-bit images, 8 and 9 are 16 and 32-bit
                        // images read through masks.
                        if (colorSpaceCode == 1)
                            decodeStage = 4;
                        else if (colorSpaceCode == 4)
                            decodeStage = 5;
                        else if (colorSpaceCode == 8)
                            decodeStage = 6;
                        else if (colorSpaceCode == 24)
                            decodeStage = 7;
                        else if (colorSpaceCode == 16)
                        {
                            decodeStage = 8;
                            // Default 16-bit masks give five bits per channel: 31744 is bits 10 to
                            // 14, 992 bits 5 to 9 and 31 bits 0 to 4.
                            redMask = 31744;
                            greenMask = 992;
                            blueMask = 31;
                            entries[PdfNamedAction.b("", 1)] = redMask;
                            entries[PdfNamedAction.b("", 1)] = greenMask;
                            entries[PdfNamedAction.b("", 1)] = blueMask;
                        }
                        else if (colorSpaceCode == 32)
                        {
                            decodeStage = 9;
                            // Default 32-bit masks take one byte each: 16711680 is bits 16 to 23,
                            // 65280 bits 8 to 15 and 255 bits 0 to 7.
                            redMask = 16711680;
                            greenMask = 65280;
                            blueMask = 255;
                            entries[PdfNamedAction.b("", 1)] = redMask;
                            entries[PdfNamedAction.b("", 1)] = greenMask;
                            entries[PdfNamedAction.b("", 1)] = blueMask;
                        }

                        // A 52 or 56-byte header carries its own masks, which replace the defaults
                        // set just above.
                        if (headerSize >= 52)
                        {
                            redMask = (int)ReadDWord(sourceStream);
                            greenMask = (int)ReadDWord(sourceStream);
                            blueMask = (int)ReadDWord(sourceStream);
                            entries[PdfNamedAction.b("", 1)] = redMask;
                            entries[PdfNamedAction.b("", 1)] = greenMask;
                            entries[PdfNamedAction.b("", 1)] = blueMask;
                        }

                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadDWord(sourceStream);
                            entries[PdfNamedAction.b("", 1)] = alphaMask;
                        }

                        // palette entries are 4 bytes each
                        int paletteBytes = (int)((dataOffset - 14 - headerSize) / 4) * 4;
                        // Same gap rule as the 12-byte branch with 4-byte entries: dataOffset 1078
                        // with header 40 gives (1078 - 54) / 4 * 4 = 1024 bytes, 256 entries.
                        // Without a file header the count comes from colorsUsed, or from the bit
                        // depth when it is zero: 2, 16 or 256 entries for stages 4, 5 and 6, none
                        // otherwise.
                        if (dataOffset == headerSize)
                        {
                            switch (decodeStage)
                            {
                                case 4:
                                    paletteBytes = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                                    break;
                                case 5:
                                    paletteBytes = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                                    break;
                                case 6:
                                    paletteBytes = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                                    break;
                                default:
                                    paletteBytes = 0;
                                    break;
                            }
                            dataOffset = headerSize + paletteBytes;
                        }
                        ReadPalette(paletteBytes);
                        entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                        break;

                    // With selector 3 the three masks follow the 40-byte fields directly and no
                    // defaults are set; bit counts other than 16 and 32 leave decodeStage
                    // unchanged.
                    case 3:
                        if (colorSpaceCode == 16)
                            decodeStage = 8;
                        else if (colorSpaceCode == 32)
                            decodeStage = 9;

                        redMask = (int)ReadDWord(sourceStream);
                        greenMask = (int)ReadDWord(sourceStream);
                        blueMask = (int)ReadDWord(sourceStream);

                        if (headerSize == 56)
                        {
                            alphaMask = (int)ReadDWord(sourceStream);
                            entries[PdfNamedAction.b("", 1)] = alphaMask;
                        }

                        entries[PdfNamedAction.b("", 1)] = redMask;
                        entries[PdfNamedAction.b("", 1)] = greenMask;
                        entries[PdfNamedAction.b("", 1)] = blueMask;

                        // Any palette here is sized only from colorsUsed, four bytes per entry.
                        if (colorsUsed != 0)
                            ReadPalette((int)colorsUsed * 4);

                        entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                        break;

                    default:
                        throw new Exception(PdfNamedAction.b("", 1));
                }
            }
            else if (headerSize == 108)
            {
                // The 108-byte header adds four masks, a color space type, nine endpoint
                // coordinates and three gamma values, read in that order before the stage is
                // chosen.
                entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                redMask = (int)ReadDWord(sourceStream);
                greenMask = (int)ReadDWord(sourceStream);
                blueMask = (int)ReadDWord(sourceStream);
                alphaMask = (int)ReadDWord(sourceStream);
                long colorSpaceType = ReadDWord(sourceStream);
                int redX = ReadLong(sourceStream);
                int redY = ReadLong(sourceStream);
                int redZ = ReadLong(sourceStream);
                int greenX = ReadLong(sourceStream);
                int greenY = ReadLong(sourceStream);
                int greenZ = ReadLong(sourceStream);
                int blueX = ReadLong(sourceStream);
                int blueY = ReadLong(sourceStream);
                int blueZ = ReadLong(sourceStream);
                long gammaRed = ReadDWord(sourceStream);
                long gammaGreen = ReadDWord(sourceStream);
                long gammaBlue = ReadDWord(sourceStream);

                if (colorSpaceCode == 1)
                    decodeStage = 10;
                else if (colorSpaceCode == 4)
                    decodeStage = 11;
                else if (colorSpaceCode == 8)
                    decodeStage = 12;
                else if (colorSpaceCode == 16)
                {
                    decodeStage = 13;
                    // For 16 and 32 bits a zero selector replaces the masks just read with the
                    // same defaults as the 40-byte branch.
                    if (bitsPerComponent == 0)
                    {
                        redMask = 31744;
                        greenMask = 992;
                        blueMask = 31;
                    }
                }
                else if (colorSpaceCode == 24)
                    decodeStage = 14;
                else if (colorSpaceCode == 32)
                {
                    decodeStage = 15;
                    if (bitsPerComponent == 0)
                    {
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                    }
                }

                entries[PdfNamedAction.b("", 1)] = redMask;
                entries[PdfNamedAction.b("", 1)] = greenMask;
                entries[PdfNamedAction.b("", 1)] = blueMask;
                entries[PdfNamedAction.b("", 1)] = alphaMask;

                // Palette size follows the same gap and default rules as the 40-byte branch, with
                // stages 10 to 12 in place of 4 to 6.
                int paletteBytes = (int)((dataOffset - 14 - headerSize) / 4) * 4;
                if (dataOffset == headerSize)
                {
                    switch (decodeStage)
                    {
                        case 10:
                            paletteBytes = (int)(colorsUsed == 0 ? 2 : colorsUsed) * 4;
                            break;
                        case 11:
                            paletteBytes = (int)(colorsUsed == 0 ? 16 : colorsUsed) * 4;
                            break;
                        case 12:
                            paletteBytes = (int)(colorsUsed == 0 ? 256 : colorsUsed) * 4;
                            break;
                        default:
                            paletteBytes = 0;
                            break;
                    }
                    dataOffset = headerSize + paletteBytes;
                }
                ReadPalette(paletteBytes);

                // Only type 1, or a value outside 0 to 2, lets loading go on; types 0 and 2 store
                // their entries and then throw.
                switch ((int)colorSpaceType)
                {
                    case 0:
                        entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                        entries[PdfNamedAction.b("", 1)] = redX;
                        entries[PdfNamedAction.b("", 1)] = redY;
                        entries[PdfNamedAction.b("", 1)] = redZ;
                        entries[PdfNamedAction.b("", 1)] = greenX;
                        entries[PdfNamedAction.b("", 1)] = greenY;
                        entries[PdfNamedAction.b("", 1)] = greenZ;
                        entries[PdfNamedAction.b("", 1)] = blueX;
                        entries[PdfNamedAction.b("", 1)] = blueY;
                        entries[PdfNamedAction.b("", 1)] = blueZ;
                        entries[PdfNamedAction.b("", 1)] = gammaRed;
                        entries[PdfNamedAction.b("", 1)] = gammaGreen;
                        entries[PdfNamedAction.b("", 1)] = gammaBlue;
                        throw new Exception(PdfNamedAction.b("", 1));
                    case 1:
                        entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                        break;
                    case 2:
                        entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                        throw new Exception(PdfNamedAction.b("", 1));
                }
            }
            else
            {
                // Header sizes other than 12, 40, 52, 56 and 108 are rejected.
                entries[PdfNamedAction.b("", 1)] = PdfNamedAction.b("", 1);
                throw new Exception(PdfNamedAction.b("", 1));
            }
        }

        // every pixel buffer must be addressable with int indexes
        long rowCount = Math.Abs((long)pixelHeight);
        // The height is widened to long before Math.Abs, so int.MinValue does not overflow. The
        // width limit keeps the pixelWidth * 24 and * 16 bit counts of the loaders within int, and
        // the product limit keeps a 4-byte-per-pixel buffer within int: 10000 by 60000 gives
        // 2400000000 and throws.
        if (pixelWidth < 0 || pixelWidth > int.MaxValue / 32 || (long)pixelWidth * rowCount * 4 > int.MaxValue)
            throw new Exception(PdfNamedAction.b("", 1));

        // a positive height means the scan lines are stored bottom to top
        if (pixelHeight <= 0)
        {
            isInterlaced = false;
            // From here pixelHeight is never negative; a zero height also takes this branch and
            // leaves no rows to decode.
            pixelHeight = Math.Abs(pixelHeight);
        }
        else
        {
            isInterlaced = true;
        }

        // Palette images count as one component; 32 bits adds a fourth only when an alpha mask was
        // read.
        if (colorSpaceCode == 1 || colorSpaceCode == 4 || colorSpaceCode == 8)
            componentCount = 1;
        else if (colorSpaceCode == 32)
            componentCount = alphaMask == 0 ? 3 : 4;
        else
            componentCount = 3;
    }

    /// <summary>
    /// Reads exactly size palette bytes into pixelBuffer: zero reads nothing and leaves pixelBuffer
    /// as it was, while a negative size from the gap arithmetic and a short read at the end of the
    /// stream both throw IOException.
    /// </summary>
    private void ReadPalette(int size)
    {
        if (size == 0)
            return;
        if (size < 0)
            throw new IOException(PdfNamedAction.b("", 6));

        pixelBuffer = ReadAvailable(size);
        if (pixelBuffer.Length < size)
            throw new IOException(PdfNamedAction.b("", 6));

        entries[PdfNamedAction.b("", 6)] = pixelBuffer;
    }

    /// <summary>
    /// Reads up to the given number of bytes, stopping early at the end of the stream.
    /// </summary>
    private byte[] ReadAvailable(int size)
    {
        // The output grows only by what was actually read, so the returned array may be shorter
        // than size, and a size of zero or less returns an empty array.
        using (MemoryStream output = new MemoryStream())
        {
            byte[] chunk = new byte[4096];
            int remaining = size;
            while (remaining > 0)
            {
                int count = sourceStream.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                if (count <= 0)
                    break;
                output.Write(chunk, 0, count);
                remaining -= count;
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// Converts pixelBuffer to packed RGB by reversing the first three bytes of each entry and
    /// dropping any fourth; a trailing partial entry is ignored. Example: 1024 bytes with entrySize
    /// 4 give 256 entries and 768 output bytes. Returns null when no palette was read.
    /// </summary>
    private byte[] GetPaletteRgb(int entrySize)
    {
        if (pixelBuffer == null)
            return null;

        byte[] rgb = new byte[pixelBuffer.Length / entrySize * 3];
        int count = pixelBuffer.Length / entrySize;
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            rgb[target + 2] = pixelBuffer[source++];
            rgb[target + 1] = pixelBuffer[source++];
            rgb[target] = pixelBuffer[source];
        }
        return rgb;
    }

    #endregion


    #region Image Loaders - assumes the file position is at the start of the pixel data

    /// <summary>
    /// Runs the loader for decodeStage. Stages 0 to 2 use 3-byte palette entries and the rest
    /// 4-byte ones; for the 4 and 8-bit stages of the larger headers the selector picks plain rows
    /// (0) or RLE (2 for 4 bits, 1 for 8 bits), and other selectors throw. The 24-bit stages
    /// allocate their RGB array here, which the size check in ReadHeader keeps within int.
    /// </summary>
    private void DecodeImageData()
    {
        byte[] data = null;
        switch (decodeStage)
        {
            case 0:
                Read1BitImage(3);
                return;
            case 1:
                Read4BitImage(3);
                return;
            case 2:
                Read8BitImage(3);
                return;
            case 3:
                data = new byte[pixelWidth * pixelHeight * 3];
                Read24BitImage(data);
                return;
            case 4:
                Read1BitImage(4);
                return;
            case 5:
                switch ((int)bitsPerComponent)
                {
                    case 0:
                        Read4BitImage(4);
                        return;
                    case 2:
                        Read4BitRleImage();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 15));
                }
            case 6:
                switch ((int)bitsPerComponent)
                {
                    case 0:
                        Read8BitImage(4);
                        return;
                    case 1:
                        Read8BitRleImage();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 15));
                }
            case 7:
                data = new byte[pixelWidth * pixelHeight * 3];
                Read24BitImage(data);
                return;
            case 8:
                ReadBitfieldImage(false);
                return;
            case 9:
                ReadBitfieldImage(true);
                return;
            case 10:
                Read1BitImage(4);
                return;
            case 11:
                switch ((int)bitsPerComponent)
                {
                    case 0:
                        Read4BitImage(4);
                        return;
                    case 2:
                        Read4BitRleImage();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 15));
                }
            case 12:
                switch ((int)bitsPerComponent)
                {
                    case 0:
                        Read8BitImage(4);
                        return;
                    case 1:
                        Read8BitRleImage();
                        return;
                    default:
                        throw new Exception(PdfNamedAction.b("", 15));
                }
            case 13:
                ReadBitfieldImage(false);
                return;
            case 14:
                data = new byte[pixelWidth * pixelHeight * 3];
                Read24BitImage(data);
                return;
            case 15:
                ReadBitfieldImage(true);
                return;
        }
    }

    /// <summary>
    /// Loads a 1 bit Bitmap image.
    /// </summary>
    /// <param name="entrySize">Size of a palette entry in bytes.</param>
    private void Read1BitImage(int entrySize)
    {
        // Output rows are packed without padding: ceil(width / 8) bytes each.
        byte[] imageData = new byte[(pixelWidth + 7) / 8 * pixelHeight];
        int padding = 0;
        // Stored rows are padded to a multiple of 4 bytes: width 10 gives 2 data bytes, padding 2
        // and a 4-byte stride.
        int scanLineWidth = (int)Math.Ceiling(pixelWidth / 8d);
        int scanLinePadding = scanLineWidth % 4;
        if (scanLinePadding != 0)
        {
            // scanline must be 32bit padded
            padding = 4 - scanLinePadding;
        }

        int bufferSize = (scanLineWidth + padding) * pixelHeight;
        byte[] buffer = new byte[bufferSize];
        int readIndex = 0;
        // Bytes missing at the end of the stream stay zero, so a short file yields zero-filled
        // rows instead of an error.
        while (readIndex < bufferSize)
        {
            int count = sourceStream.Read(buffer, readIndex, bufferSize - readIndex);
            if (count <= 0)
                break;
            readIndex += count;
        }

        // Each branch copies only the data bytes of a row and drops its padding; the bottom-up
        // branch takes output row y from the end of the buffer.
        if (isInterlaced)
        {
            // flip vertically as scanlines have reverse order
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, bufferSize - (y + 1) * (scanLineWidth + padding), imageData, y * scanLineWidth, scanLineWidth);
            }
        }
        else
        {
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, y * (scanLineWidth + padding), imageData, y * scanLineWidth, scanLineWidth);
            }
        }

        // Passes 1 bit per pixel and the palette entry size on to the indexed writer.
        WriteIndexedImage(imageData, 1, entrySize);
    }

    /// <summary>
    /// Loads a 4 bit Bitmap image.
    /// </summary>
    /// <param name="entrySize">Size of a palette entry in bytes.</param>
    private void Read4BitImage(int entrySize)
    {
        byte[] imageData = new byte[(pixelWidth + 1) / 2 * pixelHeight];
        int padding = 0;
        // Two pixels per byte: width 5 gives 3 data bytes, padding 1 and a 4-byte stride; reading,
        // short reads and row order are handled as in Read1BitImage.
        int scanLineWidth = (int)Math.Ceiling(pixelWidth / 2d);
        int scanLinePadding = scanLineWidth % 4;
        if (scanLinePadding != 0)
        {
            // scanline must be 32bit padded
            padding = 4 - scanLinePadding;
        }

        int bufferSize = (scanLineWidth + padding) * pixelHeight;
        byte[] buffer = new byte[bufferSize];
        int readIndex = 0;
        while (readIndex < bufferSize)
        {
            int count = sourceStream.Read(buffer, readIndex, bufferSize - readIndex);
            if (count <= 0)
                break;
            readIndex += count;
        }

        if (isInterlaced)
        {
            // flip vertically as scanlines have reverse order
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, bufferSize - (y + 1) * (scanLineWidth + padding), imageData, y * scanLineWidth, scanLineWidth);
            }
        }
        else
        {
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, y * (scanLineWidth + padding), imageData, y * scanLineWidth, scanLineWidth);
            }
        }

        WriteIndexedImage(imageData, 4, entrySize);
    }

    /// <summary>
    /// Loads an 8 bit Bitmap image.
    /// </summary>
    /// <param name="entrySize">Size of a palette entry in bytes.</param>
    private void Read8BitImage(int entrySize)
    {
        byte[] imageData = new byte[pixelWidth * pixelHeight];
        int padding = 0;
        // Padding is worked out in bits, then bytes: width 5 gives 40 bits, 40 % 32 = 8, so (1 +
        // 1) * 32 - 40 = 24 bits, 3 bytes, and a stride of 8.
        int scanLineBits = pixelWidth * 8;
        if (scanLineBits % 32 != 0)
        {
            // rows are aligned on 4 byte boundaries
            padding = (scanLineBits / 32 + 1) * 32 - scanLineBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int bufferSize = (pixelWidth + padding) * pixelHeight;
        byte[] buffer = new byte[bufferSize];
        int readIndex = 0;
        while (readIndex < bufferSize)
        {
            int count = sourceStream.Read(buffer, readIndex, bufferSize - readIndex);
            if (count <= 0)
                break;
            readIndex += count;
        }

        if (isInterlaced)
        {
            // flip vertically as scanlines have reverse order
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, bufferSize - (y + 1) * (pixelWidth + padding), imageData, y * pixelWidth, pixelWidth);
            }
        }
        else
        {
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(buffer, y * (pixelWidth + padding), imageData, y * pixelWidth, pixelWidth);
            }
        }

        WriteIndexedImage(imageData, 8, entrySize);
    }

    /// <summary>
    /// Loads a 24 bit Bitmap image, converting BGR to RGB.
    /// </summary>
    /// <param name="imageData">Receives the RGB data.</param>
    private void Read24BitImage(byte[] imageData)
    {
        int padding = 0;
        // Width 5 gives 120 bits, padding (3 + 1) * 32 - 120 = 8 bits, 1 byte, so rows are 16
        // bytes, the same stride bufferSize gets by rounding pixelWidth * 3 up to a multiple of 4.
        int scanLineBits = pixelWidth * 24;
        if (scanLineBits % 32 != 0)
        {
            padding = (scanLineBits / 32 + 1) * 32 - scanLineBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }

        int bufferSize = (pixelWidth * 3 + 3) / 4 * 4 * pixelHeight;
        byte[] buffer = new byte[bufferSize];
        int readIndex = 0;
        while (readIndex < bufferSize)
        {
            int count = sourceStream.Read(buffer, readIndex, bufferSize - readIndex);
            if (count <= 0)
                break;
            readIndex += count;
        }

        int target = 0;
        if (isInterlaced)
        {
            // as the image scan lines are stored in reverse order, we need to flip them
            int lastIndex = pixelWidth * pixelHeight * 3 - 1;
            // source starts at minus padding, so adding padding at the top of each row puts the
            // first row at 0 and skips the padding of each later one.
            int source = -padding;
            for (int y = 0; y < pixelHeight; y++)
            {
                // This equals (pixelHeight - 1 - y) * pixelWidth * 3, so stored row y fills output
                // rows from the bottom; each pixel's blue, green, red bytes come out in red,
                // green, blue order.
                target = lastIndex - (y + 1) * pixelWidth * 3 + 1;
                source += padding;
                for (int x = 0; x < pixelWidth; x++)
                {
                    imageData[target + 2] = buffer[source++];
                    imageData[target + 1] = buffer[source++];
                    imageData[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            int source = -padding;
            for (int y = 0; y < pixelHeight; y++)
            {
                source += padding;
                for (int x = 0; x < pixelWidth; x++)
                {
                    imageData[target + 2] = buffer[source++];
                    imageData[target + 1] = buffer[source++];
                    imageData[target] = buffer[source++];
                    target += 3;
                }
            }
        }

        // Three components of 8 bits each.
        WriteImage(3, 8, imageData);
    }

    /// <summary>
    /// Loads a 16 or 32 bit Bitmap image described by channel masks.
    /// </summary>
    private void ReadBitfieldImage(bool is32Bit)
    {
        // Each channel is its mask moved down to bit 0 plus the bit position of that mask; the
        // range is the number of values the channel can take. Example: 31744 gives 31, shift 10
        // and range 32.
        int red = ShiftMask(redMask);
        int redShift = GetMaskShift(redMask);
        int redRange = red + 1;
        int green = ShiftMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenRange = green + 1;
        int blue = ShiftMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueRange = blue + 1;
        byte[] imageData = new byte[pixelWidth * pixelHeight * 3];
        int padding = 0;

        // Only 16-bit rows need padding, as 32-bit pixels keep rows on 4-byte boundaries: width 3
        // gives 48 bits and 2 padding bytes.
        if (!is32Bit)
        {
            int scanLineBits = pixelWidth * 16;
            if (scanLineBits % 32 != 0)
            {
                padding = (scanLineBits / 32 + 1) * 32 - scanLineBits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int offset = 0;
        // Pixels are read one at a time straight from the stream; bottom-up files fill output rows
        // from the last one upward.
        if (isInterlaced)
        {
            for (int y = pixelHeight - 1; y >= 0; y--)
            {
                offset = pixelWidth * 3 * y;
                for (int x = 0; x < pixelWidth; x++)
                {
                    int value = is32Bit ? (int)ReadDWord(sourceStream) : ReadWord(sourceStream);
                    // Scaling by 256 / range maps each field onto 0 to 255: a 5-bit 31 becomes 31
                    // * 256 / 32 = 248, while an 8-bit field is kept as it is.
                    imageData[offset++] = (byte)((BitHelper.alkx(value, redShift) & red) * 256 / redRange);
                    imageData[offset++] = (byte)((BitHelper.alkx(value, greenShift) & green) * 256 / greenRange);
                    imageData[offset++] = (byte)((BitHelper.alkx(value, blueShift) & blue) * 256 / blueRange);
                }

                // Padding bytes are read and dropped after each row.
                for (int i = 0; i < padding; i++)
                    sourceStream.ReadByte();
            }
        }
        else
        {
            for (int y = 0; y < pixelHeight; y++)
            {
                for (int x = 0; x < pixelWidth; x++)
                {
                    int value = is32Bit ? (int)ReadDWord(sourceStream) : ReadWord(sourceStream);
                    imageData[offset++] = (byte)((BitHelper.alkx(value, redShift) & red) * 256 / redRange);
                    imageData[offset++] = (byte)((BitHelper.alkx(value, greenShift) & green) * 256 / greenRange);
                    imageData[offset++] = (byte)((BitHelper.alkx(value, blueShift) & blue) * 256 / blueRange);
                }

                for (int i = 0; i < padding; i++)
                    sourceStream.ReadByte();
            }
        }

        WriteImage(3, 8, imageData);
    }

    private void Read8BitRleImage()
    {
        // The encoded length is colorCount, or when that is zero everything from dataOffset to
        // streamLength.
        int size = (int)colorCount;
        if (size == 0)
            size = (int)(streamLength - dataOffset);

        byte[] compressed = ReadAvailable(size);

        // DecodeRle yields one byte per pixel in stored row order; the copy below reverses the
        // rows for bottom-up files.
        byte[] imageData = DecodeRle(true, compressed);
        size = pixelWidth * pixelHeight;

        if (isInterlaced)
        {
            // flip vertically as scanlines have reverse order
            byte[] flipped = new byte[imageData.Length];
            int scanLineWidth = pixelWidth;
            for (int y = 0; y < pixelHeight; y++)
            {
                Array.Copy(imageData, size - (y + 1) * scanLineWidth, flipped, y * scanLineWidth, scanLineWidth);
            }
            imageData = flipped;
        }

        // The RLE stages always use 4-byte palette entries.
        WriteIndexedImage(imageData, 8, 4);
    }

    private void Read4BitRleImage()
    {
        int size = (int)colorCount;
        if (size == 0)
            size = (int)(streamLength - dataOffset);

        byte[] compressed = ReadAvailable(size);

        // Decoded pixels hold one nibble value per byte.
        byte[] pixels = DecodeRle(false, compressed);

        if (isInterlaced)
        {
            // flip vertically as scanlines have reverse order
            byte[] source = pixels;
            pixels = new byte[pixelWidth * pixelHeight];
            int target = 0;
            // Copies rows from last to first to put them top to bottom.
            for (int y = pixelHeight - 1; y >= 0; y--)
            {
                int sourceIndex = y * pixelWidth;
                int end = target + pixelWidth;
                while (target != end)
                {
                    pixels[target++] = source[sourceIndex++];
                }
            }
        }

        // pack two pixels into each byte
        int scanLineWidth = (pixelWidth + 1) / 2;
        byte[] imageData = new byte[scanLineWidth * pixelHeight];
        int pixelIndex = 0;
        int rowOffset = 0;
        // A pixel at even x goes into the high nibble and the next into the low nibble; for an odd
        // width the last byte's low nibble stays zero. Example: width 3 gives 2 bytes per row.
        for (int y = 0; y < pixelHeight; y++)
        {
            for (int x = 0; x < pixelWidth; x++)
            {
                if ((x & 1) == 0)
                    imageData[rowOffset + x / 2] = (byte)(pixels[pixelIndex++] << 4);
                else
                    imageData[rowOffset + x / 2] |= (byte)(pixels[pixelIndex++] & 15);
            }
            rowOffset += scanLineWidth;
        }

        WriteIndexedImage(imageData, 4, 4);
    }

    /// <summary>
    /// Expands run length encoded data into one byte per pixel.
    /// </summary>
    private byte[] DecodeRle(bool is8Bit, byte[] data)
    {
        // Pixels never written, such as those skipped by a delta or after an early end, stay zero.
        byte[] pixels = new byte[pixelWidth * pixelHeight];
        // Any exception, such as an index past the end of data or pixels on malformed input, is
        // swallowed, and the pixels decoded so far are returned.
        try
        {
            int index = 0;
            int x = 0;
            int target = 0;
            int y = 0;

            // Stops after the last row or when the data runs out.
            while (y < pixelHeight && index < data.Length)
            {
                // A nonzero first byte is a run: the next byte repeats count times, as one index
                // for 8-bit data or as alternating high and low nibbles for 4-bit data.
                int count = data[index++] & 255;
                if (count != 0)
                {
                    // encoded run
                    int value = data[index++] & 255;
                    if (is8Bit)
                    {
                        for (int i = count; i != 0; i--)
                            pixels[target++] = (byte)value;
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                            pixels[target++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                    }
                    x += count;
                }
                else
                {
                    // A zero first byte is an escape: 0 ends the line, 1 ends the bitmap, 2 moves
                    // by the next two bytes, and larger values start a literal run of that many
                    // pixels.
                    count = data[index++] & 255;
                    if (count == 1)
                        break; // end of bitmap

                    switch (count)
                    {
                        case 0: // end of line
                            x = 0;
                            y++;
                            // target jumps to the start of the next row, so pixels a line did not
                            // fill stay zero.
                            target = y * pixelWidth;
                            break;
                        case 2: // delta
                            x += data[index++] & 255;
                            y += data[index++] & 255;
                            target = y * pixelWidth + x;
                            break;
                        default: // absolute run
                            if (is8Bit)
                            {
                                for (int i = count; i != 0; i--)
                                    pixels[target++] = (byte)(data[index++] & 255);
                            }
                            else
                            {
                                int bits = 0;
                                for (int i = 0; i < count; i++)
                                {
                                    if ((i & 1) == 0)
                                        bits = data[index++] & 255;
                                    pixels[target++] = (byte)((i & 1) == 1 ? bits & 15 : bits >> 4 & 15);
                                }
                            }
                            x += count;

                            // absolute runs are padded to a word boundary
                            if (is8Bit)
                            {
                                // An odd count leaves the literal data one byte short of even, so
                                // one byte is skipped.
                                if ((count & 1) == 1)
                                    index++;
                            }
                            else
                            {
                                // 4-bit literals use ceil(count / 2) bytes, which is odd when
                                // count & 3 is 1 or 2. Example: 5 pixels use 3 bytes and skip one;
                                // 3 pixels use 2 and skip none.
                                if ((count & 3) == 1 || (count & 3) == 2)
                                    index++;
                            }
                            break;
                    }
                }
            }
        }
        catch
        {
        }

        return pixels;
    }

    #endregion


    #region Writers

    /// <summary>
    /// Stores the bit depth, then either the raw bytes or the alkw result, whichever is shorter,
    /// with its length; only the shorter alkw result adds the extra name entry, and a tie keeps the
    /// raw bytes.
    /// </summary>
    private void WriteIndexedImage(byte[] imageData, int bitsPerPixel, int entrySize)
    {
        Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(bitsPerPixel));
        byte[] compressed = BitHelper.alkw(imageData);

        if (compressed.Length >= imageData.Length)
        {
            Stream.smz(imageData);
            Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(imageData.Length));
        }
        else
        {
            Stream.smz(compressed);
            Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
            Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(compressed.Length));
        }

        // The color space array holds two names, the highest palette index and the RGB palette
        // bytes: 256 entries give 768 bytes and a highest index of 255. It expects a palette to
        // have been read, since GetPaletteRgb returns null otherwise.
        PdfArray colorSpace = new PdfArray();
        colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
        colorSpace.Add(new PdfName(PdfNamedAction.b("", 15)));
        byte[] palette = GetPaletteRgb(entrySize);
        int length = palette.Length;
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new FontNameChecker(palette));
        Stream.jqd(PdfNamedAction.b("", 15), colorSpace);
    }

    /// <summary>
    /// Same raw-or-alkw choice as WriteIndexedImage; afterwards components 1 and 3 each set one
    /// name entry, and any other count adds none.
    /// </summary>
    private void WriteImage(int components, int bitsPerPixel, byte[] imageData)
    {
        Stream.jqd(PdfNamedAction.b("", 14), new PdfNumber(bitsPerPixel));
        byte[] compressed = BitHelper.alkw(imageData);

        if (compressed.Length >= imageData.Length)
        {
            Stream.smz(imageData);
            Stream.jqd(PdfNamedAction.b("", 14), new PdfNumber(imageData.Length));
        }
        else
        {
            Stream.smz(compressed);
            Stream.jqd(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
            Stream.jqd(PdfNamedAction.b("", 14), new PdfNumber(compressed.Length));
        }

        switch (components)
        {
            case 1:
                Stream.jqd(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
                break;
            case 3:
                Stream.jqd(PdfNamedAction.b("", 14), new PdfName(PdfNamedAction.b("", 14)));
                break;
        }
    }

    #endregion


    #region Bitmap methods

    /// <summary>
    /// Returns the channel mask shifted down to bit 0.
    /// </summary>
    private int ShiftMask(int mask)
    {
        // Stops at the first set low bit or after 32 steps, so a zero mask runs all 32.
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
                break;
            mask = BitHelper.alkx(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Returns channel mask shift offset (Right offset).
    /// </summary>
    private int GetMaskShift(int mask)
    {
        // Counts the steps to the lowest set bit, giving 10 for 31744 and 32 for a zero mask.
        int maskShift = 0;
        while (maskShift < 32)
        {
            if ((mask & 1) == 1)
                break;
            mask = BitHelper.alkx(mask, 1);
            maskShift++;
        }
        return maskShift;
    }

    private int ReadUnsignedByte(System.IO.Stream stream)
    {
        // At the end of the stream ReadByte gives -1, which & 255 turns into 255, so reads past
        // the end yield 255 bytes instead of an error.
        return stream.ReadByte() & 255;
    }

    private int ReadUnsignedShort(System.IO.Stream stream)
    {
        // Little-endian: the first byte is the low half.
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(System.IO.Stream stream)
    {
        return ReadUnsignedShort(stream);
    }

    private long ReadUnsignedInt(System.IO.Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        // b4 << 24 is an int and goes negative when b4 is 128 or more; the sign-extended long is
        // masked back to the unsigned 32-bit value.
        long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
        return value & 4294967295L;
    }

    /// <summary>
    /// Little-endian signed value, used where a negative result matters, such as the height.
    /// </summary>
    private int ReadInt(System.IO.Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        return b4 << 24 | b3 << 16 | b2 << 8 | b1;
    }

    private long ReadDWord(System.IO.Stream stream)
    {
        return ReadUnsignedInt(stream);
    }

    private int ReadLong(System.IO.Stream stream)
    {
        return ReadInt(stream);
    }

    #endregion


    #region Public methods

    /// <summary>
    /// Runs once: writes the two name entries and the width and height, decodes the pixels, sets
    /// isDirty, calls Stream.smx(false) and releases the source. DecodeImageData must come before
    /// ReleaseResources, which disposes the stream it reads.
    /// </summary>
    internal override void Save()
    {
        if (!isDirty)
        {
            Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
            Stream.jqd(PdfNamedAction.b("", 15), new PdfName(PdfNamedAction.b("", 15)));
            Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(pixelWidth));
            Stream.jqd(PdfNamedAction.b("", 15), new PdfNumber(pixelHeight));
            DecodeImageData();
            isDirty = true;
            Stream.smx(false);
            ReleaseResources();
        }
    }

    /// <summary>
    /// The argument is ignored.
    /// </summary>
    internal override void Save(int b1)
    {
        this.Save();
    }

    /// <summary>
    /// Disposes sourceStream, clears and drops entries and drops the palette; a second call finds
    /// everything null and does nothing.
    /// </summary>
    private void ReleaseResources()
    {
        if (sourceStream != null)
        {
            sourceStream.Dispose();
            sourceStream = null;
        }

        if (entries != null)
        {
            entries.Clear();
            entries = null;
        }

        if (pixelBuffer != null)
        {
            pixelBuffer = null;
        }
    }

    #endregion
}
