/*
 * Decodes a Windows bitmap (the "BM" format, read little-endian) and writes its pixels into a PDF
 * image stream. The constructors all lead to ReadHeader, which runs at once. It picks the header
 * layout from its size (12, 40/52/56 or 108 bytes), records the dimensions, row order,
 * compression, channel masks and palette, and leaves the reader where header and palette reading
 * stopped. Save later writes the type names and dimensions, and WriteImageData then reads the
 * pixel bytes from that same reader position. The pixels go out either as indexed data with an RGB
 * palette or as 8-bit RGB triples. After one Save the reader is disposed, so an instance is saved
 * at most once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Graphics;

/// <summary>
/// One instance handles one bitmap: the header fields set during construction are consumed by the
/// single Save call that follows.
/// </summary>
internal sealed class StreamImage : PdfImage
{
    /// <summary>
    /// Image type codes pair a header family (12-byte core, 40/52/56-byte info, 108-byte V4) with a
    /// pixel layout, and WriteImageData switches on them. The family also fixes the palette entry
    /// size: 3 bytes for the core family, 4 for the others.
    /// </summary>
    private const int Os2Mono = 0;
    private const int Os2Palette4 = 1;
    private const int Os2Palette8 = 2;
    private const int Os2Rgb24 = 3;
    private const int InfoMono = 4;
    private const int InfoPalette4 = 5;
    private const int InfoPalette8 = 6;
    private const int InfoRgb24 = 7;
    private const int InfoRgb16 = 8;
    private const int InfoRgb32 = 9;
    private const int V4Mono = 10;
    private const int V4Palette4 = 11;
    private const int V4Palette8 = 12;
    private const int V4Rgb16 = 13;
    private const int V4Rgb24 = 14;
    private const int V4Rgb32 = 15;

    /// <summary>
    /// Every header and pixel read comes from this stream. It is wrapped in a BufferedStream unless
    /// the file header is skipped or the stream is already buffered, and Release disposes it after
    /// Save.
    /// </summary>
    private Stream reader;
    /// <summary>
    /// Comes from the constructor argument or from the file header. When imageSize is 0, the RLE
    /// writers use fileSize - dataOffset as the length of the compressed data.
    /// </summary>
    private long fileSize;
    /// <summary>
    /// Pixel data offset as stored in the file header. If it is 0 (no file header), it becomes
    /// headerSize and then headerSize plus the default palette size.
    /// </summary>
    private long dataOffset;
    /// <summary>
    /// Compression code, used below as 0 uncompressed, 1 RLE8, 2 RLE4 and 3 bitfield masks.
    /// </summary>
    private long compression;
    /// <summary>
    /// Compressed pixel byte count from the info header; 0 makes the RLE writers derive it from
    /// fileSize.
    /// </summary>
    private long imageSize;
    /// <summary>
    /// Raw palette bytes as read, each entry in blue, green, red order with a fourth byte for
    /// non-core headers; GetRgbPalette reorders them to RGB.
    /// </summary>
    private byte[] palette;
    private int imageType;
    /// <summary>
    /// 1 for 1-, 4- and 8-bit indexed images, 4 for 32-bit images with a nonzero alpha mask,
    /// otherwise 3.
    /// </summary>
    private int componentCount;
    /// <summary>
    /// True when the stored height was positive, meaning rows run from the bottom of the image
    /// upward; every writer flips such rows so the output starts with the top row.
    /// </summary>
    private bool bottomUp;
    private int bitsPerPixel;
    /// <summary>
    /// Channel masks for 16- and 32-bit pixels. They are taken from the header or default to 5-5-5
    /// (16-bit) or 8-8-8 (32-bit) layouts.
    /// </summary>
    private int redMask;
    private int greenMask;
    private int blueMask;
    private int alphaMask;
    /// <summary>
    /// Collects the header values as they are read; Release clears it after Save.
    /// </summary>
    private Dictionary<string, object> properties;
    private int xPixelsPerMeter;
    private int yPixelsPerMeter;
    private int width;
    private int height;
    /// <summary>
    /// Set by Save so that repeated Save calls do nothing once the reader has been released.
    /// </summary>
    private bool saved;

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

    /// <summary>
    /// Reports the converter's DPI rather than the header's pixels-per-meter values.
    /// </summary>
    public override float HorizontalResolution
    {
        get
        {
            return PdfUnitConvertor.HorizontalDpi;
        }
    }

    public override float VerticalResolution
    {
        get
        {
            return PdfUnitConvertor.VerticalDpi;
        }
    }

    /// <summary>
    /// No System.Drawing image is built here; callers get null.
    /// </summary>
    internal override Image Bitmap
    {
        get
        {
            return null;
        }
    }

    /// <summary>
    /// With skipFileHeader true, the stream must already sit at the info header and fileSize comes
    /// from the caller. The header is parsed immediately, so malformed input throws from the
    /// constructor.
    /// </summary>
    internal StreamImage(Stream stream, bool skipFileHeader, int fileSize)
    {
        properties = new Dictionary<string, object>();
        this.fileSize = fileSize;
        dataOffset = 0L;
        ReadHeader(stream, skipFileHeader);
    }

    /// <summary>
    /// Passes the result of StreamBuffer.CopyStream on with a file header expected and a fileSize
    /// of 0, which the header then replaces.
    /// </summary>
    public StreamImage(Stream stream)
        : this(StreamBuffer.CopyStream(stream), false, 0)
    {
    }

    /// <summary>
    /// Loads the whole file into memory and continues through the byte-array constructor.
    /// </summary>
    public StreamImage(string fileName)
        : this(File.ReadAllBytes(fileName))
    {
    }

    /// <summary>
    /// Wraps the bytes in a MemoryStream, which is seekable, so the remaining-length checks in
    /// ReadPalette and LimitToRemaining apply.
    /// </summary>
    public StreamImage(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    private void ReadHeader(Stream stream, bool skipFileHeader)
    {
        // Buffering helps because everything below is read one byte at a time through
        // ReadUnsignedByte.
        if (skipFileHeader || stream is BufferedStream)
        {
            reader = stream;
        }
        else
        {
            reader = new BufferedStream(stream);
        }

        // The file header is 14 bytes: a 2-byte signature, the DWORD file size, two reserved words
        // that are skipped, and the DWORD data offset (2 + 4 + 2 + 2 + 4). The palette size
        // formulas later subtract this 14.
        if (!skipFileHeader)
        {
            if (ReadUnsignedByte(reader) != 'B')
            {
                throw new Exception("");
            }
            if (ReadUnsignedByte(reader) != 'M')
            {
                throw new Exception("");
            }
            fileSize = ReadDWord(reader);
            ReadWord(reader);
            ReadWord(reader);
            dataOffset = ReadDWord(reader);
        }

        // A 12-byte header stores width and height as unsigned 16-bit words; every larger header
        // stores them as signed 32-bit values, which lets a negative height reach the check below.
        long headerSize = ReadDWord(reader);
        if (headerSize == 12L)
        {
            width = ReadWord(reader);
            height = ReadWord(reader);
        }
        else
        {
            width = ReadLong(reader);
            height = ReadLong(reader);
        }
        // Planes and bit depth are read before the variant-specific part because every header
        // sub-reader picks its image type from bitsPerPixel.
        int planes = ReadWord(reader);
        bitsPerPixel = ReadWord(reader);
        properties[""] = planes;
        properties[""] = bitsPerPixel;
        componentCount = 3;
        // With no file header the offset is measured from the info header itself. The sub-readers
        // detect this by dataOffset == headerSize and then use default palette sizes.
        if (dataOffset == 0L)
        {
            dataOffset = headerSize;
        }

        if (headerSize == 12L)
        {
            ReadCoreHeader(headerSize);
        }
        else
        {
            ReadInfoHeader(headerSize);
        }

        // A negative height marks top-down row order. For example, -100 gives height 100 and
        // bottomUp false; a height of 0 also takes this branch.
        if (height <= 0)
        {
            bottomUp = false;
            height = Math.Abs(height);
        }
        else
        {
            bottomUp = true;
        }

        // Pixel buffers are sized with int products, so width*height*4 must fit in an int. The
        // product is computed in long so the check itself cannot overflow; 30000 x 20000 gives 2.4
        // billion and throws.
        if (width < 0 || (long)width * height * 4L > int.MaxValue)
        {
            throw new Exception("");
        }

        if (bitsPerPixel == 1 || bitsPerPixel == 4 || bitsPerPixel == 8)
        {
            componentCount = 1;
        }
        else if (bitsPerPixel == 32 && alphaMask != 0)
        {
            componentCount = 4;
        }
    }

    /// <summary>
    /// Core (OS/2-style) headers have no compression or color count fields, and their palette
    /// entries are 3 bytes each.
    /// </summary>
    private void ReadCoreHeader(long headerSize)
    {
        properties[""] = "";
        switch (bitsPerPixel)
        {
            case 1:
                imageType = Os2Mono;
                break;
            case 4:
                imageType = Os2Palette4;
                break;
            case 8:
                imageType = Os2Palette8;
                break;
            case 24:
                imageType = Os2Rgb24;
                break;
        }

        // The palette fills the gap between the headers and the pixel data, rounded down to whole
        // 3-byte entries. For example, a data offset of 62 with a 12-byte header gives 62 - 14 -
        // 12 = 36 bytes, or 12 entries.
        int paletteSize = (int)((dataOffset - 14L - headerSize) / 3L) * 3;
        // Without a file header there is no gap to measure, so the full palette for the bit depth
        // is assumed (2, 16 or 256 entries of 3 bytes), and the data offset is moved past it.
        if (dataOffset == headerSize)
        {
            switch (imageType)
            {
                case Os2Mono:
                    paletteSize = 6;
                    break;
                case Os2Palette4:
                    paletteSize = 48;
                    break;
                case Os2Palette8:
                    paletteSize = 768;
                    break;
                case Os2Rgb24:
                    paletteSize = 0;
                    break;
            }
            dataOffset = headerSize + paletteSize;
        }
        ReadPalette(paletteSize);
    }

    /// <summary>
    /// Reads the 24 bytes shared by all info-style headers, then picks a sub-reader by header size:
    /// 40, 52 and 56 by compression code, 108 for V4, and any other size throws.
    /// </summary>
    private void ReadInfoHeader(long headerSize)
    {
        compression = ReadDWord(reader);
        imageSize = ReadDWord(reader);
        xPixelsPerMeter = ReadLong(reader);
        yPixelsPerMeter = ReadLong(reader);
        long colorsUsed = ReadDWord(reader);
        long colorsImportant = ReadDWord(reader);
        switch ((int)compression)
        {
            case 0:
                properties[""] = "";
                break;
            case 1:
                properties[""] = "";
                break;
            case 2:
                properties[""] = "";
                break;
            case 3:
                properties[""] = "";
                break;
        }
        properties[""] = xPixelsPerMeter;
        properties[""] = yPixelsPerMeter;
        properties[""] = colorsUsed;
        properties[""] = colorsImportant;

        // A 52-byte header adds red, green and blue masks, and a 56-byte header also adds an alpha
        // mask. Compression 3 (bitfields) gets its own reader; codes above 3 throw.
        if (headerSize == 40L || headerSize == 52L || headerSize == 56L)
        {
            switch ((int)compression)
            {
                case 0:
                case 1:
                case 2:
                    ReadWindowsHeader(headerSize, colorsUsed);
                    break;
                case 3:
                    ReadBitfieldsHeader(headerSize, colorsUsed);
                    break;
                default:
                    throw new Exception("");
            }
        }
        else if (headerSize == 108L)
        {
            ReadV4Header(headerSize, colorsUsed);
        }
        else
        {
            properties[""] = "";
            throw new Exception("");
        }
    }

    /// <summary>
    /// Handles uncompressed and RLE info headers. For 16 bits the default masks give five bits per
    /// channel, with red at bits 10-14 (0x7C00); for 32 bits each channel takes one byte.
    /// </summary>
    private void ReadWindowsHeader(long headerSize, long colorsUsed)
    {
        switch (bitsPerPixel)
        {
            case 1:
                imageType = InfoMono;
                break;
            case 4:
                imageType = InfoPalette4;
                break;
            case 8:
                imageType = InfoPalette8;
                break;
            case 24:
                imageType = InfoRgb24;
                break;
            case 16:
                imageType = InfoRgb16;
                redMask = 0x7C00;
                greenMask = 0x3E0;
                blueMask = 0x1F;
                properties[""] = redMask;
                properties[""] = greenMask;
                properties[""] = blueMask;
                break;
            case 32:
                imageType = InfoRgb32;
                redMask = 0xFF0000;
                greenMask = 0xFF00;
                blueMask = 0xFF;
                properties[""] = redMask;
                properties[""] = greenMask;
                properties[""] = blueMask;
                break;
        }

        // Extended headers carry masks that replace the defaults above, even when the compression
        // is not bitfields.
        if (headerSize >= 52L)
        {
            redMask = (int)ReadDWord(reader);
            greenMask = (int)ReadDWord(reader);
            blueMask = (int)ReadDWord(reader);
            properties[""] = redMask;
            properties[""] = greenMask;
            properties[""] = blueMask;
        }
        if (headerSize == 56L)
        {
            alphaMask = (int)ReadDWord(reader);
            properties[""] = alphaMask;
        }

        // Palette entries here are 4 bytes. For example, a data offset of 1078 with a 40-byte
        // header gives 1078 - 14 - 40 = 1024 bytes, or 256 entries.
        int paletteSize = (int)((dataOffset - 14L - headerSize) / 4L) * 4;
        // A colorsUsed of 0 means the full palette for the depth. A 4-bit image with colorsUsed 0
        // therefore gets 16 * 4 = 64 bytes; a nonzero count such as 5 gives 20 bytes.
        if (dataOffset == headerSize)
        {
            switch (imageType)
            {
                case InfoMono:
                    paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                    break;
                case InfoPalette4:
                    paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                    break;
                case InfoPalette8:
                    paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                    break;
                default:
                    paletteSize = 0;
                    break;
            }
            dataOffset = headerSize + paletteSize;
        }
        ReadPalette(paletteSize);
        properties[""] = "";
    }

    /// <summary>
    /// Bitfield compression: the three mask DWORDs are read straight after the header and replace
    /// any defaults. A palette is read only when colorsUsed is nonzero, sized colorsUsed * 4,
    /// without looking at dataOffset.
    /// </summary>
    private void ReadBitfieldsHeader(long headerSize, long colorsUsed)
    {
        if (bitsPerPixel == 16)
        {
            imageType = InfoRgb16;
        }
        else if (bitsPerPixel == 32)
        {
            imageType = InfoRgb32;
        }

        redMask = (int)ReadDWord(reader);
        greenMask = (int)ReadDWord(reader);
        blueMask = (int)ReadDWord(reader);
        if (headerSize == 56L)
        {
            alphaMask = (int)ReadDWord(reader);
            properties[""] = alphaMask;
        }
        properties[""] = redMask;
        properties[""] = greenMask;
        properties[""] = blueMask;

        if (colorsUsed != 0L)
        {
            ReadPalette((int)colorsUsed * 4);
        }
        properties[""] = "";
    }

    /// <summary>
    /// A V4 header adds four masks, a color space type, nine signed endpoint coordinates and three
    /// gamma values: 40 + 16 + 4 + 36 + 12 = 108 bytes. These are read in order before the palette.
    /// </summary>
    private void ReadV4Header(long headerSize, long colorsUsed)
    {
        properties[""] = "";
        redMask = (int)ReadDWord(reader);
        greenMask = (int)ReadDWord(reader);
        blueMask = (int)ReadDWord(reader);
        alphaMask = (int)ReadDWord(reader);
        long colorSpaceType = ReadDWord(reader);
        int redX = ReadLong(reader);
        int redY = ReadLong(reader);
        int redZ = ReadLong(reader);
        int greenX = ReadLong(reader);
        int greenY = ReadLong(reader);
        int greenZ = ReadLong(reader);
        int blueX = ReadLong(reader);
        int blueY = ReadLong(reader);
        int blueZ = ReadLong(reader);
        long gammaRed = ReadDWord(reader);
        long gammaGreen = ReadDWord(reader);
        long gammaBlue = ReadDWord(reader);

        switch (bitsPerPixel)
        {
            case 1:
                imageType = V4Mono;
                break;
            case 4:
                imageType = V4Palette4;
                break;
            case 8:
                imageType = V4Palette8;
                break;
            case 16:
                imageType = V4Rgb16;
                // Uncompressed 16- and 32-bit V4 images ignore the masks just read and use the
                // default layouts instead.
                if (compression == 0L)
                {
                    redMask = 0x7C00;
                    greenMask = 0x3E0;
                    blueMask = 0x1F;
                }
                break;
            case 24:
                imageType = V4Rgb24;
                break;
            case 32:
                imageType = V4Rgb32;
                if (compression == 0L)
                {
                    redMask = 0xFF0000;
                    greenMask = 0xFF00;
                    blueMask = 0xFF;
                }
                break;
        }
        properties[""] = redMask;
        properties[""] = greenMask;
        properties[""] = blueMask;
        properties[""] = alphaMask;

        // Same palette sizing as the 40-byte case, using 4-byte entries and colorsUsed defaults
        // when there is no file header.
        int paletteSize = (int)((dataOffset - 14L - headerSize) / 4L) * 4;
        if (dataOffset == headerSize)
        {
            switch (imageType)
            {
                case V4Mono:
                    paletteSize = (int)(colorsUsed == 0L ? 2L : colorsUsed) * 4;
                    break;
                case V4Palette4:
                    paletteSize = (int)(colorsUsed == 0L ? 16L : colorsUsed) * 4;
                    break;
                case V4Palette8:
                    paletteSize = (int)(colorsUsed == 0L ? 256L : colorsUsed) * 4;
                    break;
                default:
                    paletteSize = 0;
                    break;
            }
            dataOffset = headerSize + paletteSize;
        }
        ReadPalette(paletteSize);

        // Only color space type 1 passes without error; types 0 and 2 record their values and then
        // throw. Any other value leaves the header accepted.
        switch ((int)colorSpaceType)
        {
            case 0:
                properties[""] = "";
                properties[""] = redX;
                properties[""] = redY;
                properties[""] = redZ;
                properties[""] = greenX;
                properties[""] = greenY;
                properties[""] = greenZ;
                properties[""] = blueX;
                properties[""] = blueY;
                properties[""] = blueZ;
                properties[""] = gammaRed;
                properties[""] = gammaGreen;
                properties[""] = gammaBlue;
                throw new Exception("");
            case 1:
                properties[""] = "";
                break;
            case 2:
                properties[""] = "";
                throw new Exception("");
        }
    }

    /// <summary>
    /// Turns stored blue-green-red entries into packed RGB triples for the PDF indexed color space.
    /// entrySize is 3 for core palettes and 4 otherwise, and integer division drops a trailing
    /// partial entry; a 10-byte palette with 4-byte entries yields 2 entries, or 6 bytes. Returns
    /// null when no palette was read.
    /// </summary>
    private byte[] GetRgbPalette(int entrySize)
    {
        if (palette == null)
        {
            return null;
        }
        int count = palette.Length / entrySize;
        byte[] rgb = new byte[count * 3];
        for (int i = 0; i < count; i++)
        {
            int source = i * entrySize;
            int target = i * 3;
            rgb[target + 2] = palette[source++];
            rgb[target + 1] = palette[source++];
            rgb[target] = palette[source];
        }
        return rgb;
    }

    /// <summary>
    /// Chooses a pixel writer from the image type and compression, passing palette entry size 3 for
    /// core images and 4 for the rest. Indexed 4-bit images accept only compression 0 or 2, and
    /// 8-bit only 0 or 1; other codes throw. Mono and 24-bit images do not check the compression.
    /// </summary>
    private void WriteImageData()
    {
        byte[] pixels;
        switch (imageType)
        {
            case Os2Mono:
                WriteMonochrome(3);
                return;
            case Os2Palette4:
                WritePalette4(3);
                return;
            case Os2Palette8:
                WritePalette8(3);
                return;
            case Os2Rgb24:
                pixels = new byte[width * height * 3];
                WriteRgb24(pixels);
                return;
            case InfoMono:
                WriteMonochrome(4);
                return;
            case InfoPalette4:
                switch ((int)compression)
                {
                    case 0:
                        WritePalette4(4);
                        return;
                    case 2:
                        WriteRle4();
                        return;
                    default:
                        throw new Exception("");
                }
            case InfoPalette8:
                switch ((int)compression)
                {
                    case 0:
                        WritePalette8(4);
                        return;
                    case 1:
                        WriteRle8();
                        return;
                    default:
                        throw new Exception("");
                }
            case InfoRgb24:
                pixels = new byte[width * height * 3];
                WriteRgb24(pixels);
                return;
            case InfoRgb16:
                WriteBitfields(false);
                return;
            case InfoRgb32:
                WriteBitfields(true);
                return;
            case V4Mono:
                WriteMonochrome(4);
                return;
            case V4Palette4:
                switch ((int)compression)
                {
                    case 0:
                        WritePalette4(4);
                        return;
                    case 2:
                        WriteRle4();
                        return;
                    default:
                        throw new Exception("");
                }
            case V4Palette8:
                switch ((int)compression)
                {
                    case 0:
                        WritePalette8(4);
                        return;
                    case 1:
                        WriteRle8();
                        return;
                    default:
                        throw new Exception("");
                }
            case V4Rgb16:
                WriteBitfields(false);
                return;
            case V4Rgb24:
                pixels = new byte[width * height * 3];
                WriteRgb24(pixels);
                return;
            case V4Rgb32:
                WriteBitfields(true);
                return;
        }
    }

    /// <summary>
    /// Writes indexed pixels. The Compress output is kept only when it is strictly smaller than the
    /// raw data, and the stored length matches whichever bytes were kept. The color space array
    /// holds two names, the highest palette index and the RGB palette bytes; a 256-entry palette
    /// gives 768 bytes and a highest index of 255. The palette length comes from GetRgbPalette's
    /// result, so a palette must have been read.
    /// </summary>
    private void WriteIndexed(byte[] data, int bitsPerComponent, int paletteEntrySize)
    {
        IStreamWriter writer = (IStreamWriter)Stream;
        writer.SetProperty("", new PdfNumber(bitsPerComponent));
        byte[] compressed = ImageBitHelper.Compress(data);
        if (compressed.Length >= data.Length)
        {
            Stream.SetData(data);
            writer.SetProperty("", new PdfNumber(data.Length));
        }
        else
        {
            Stream.SetData(compressed);
            writer.SetProperty("", new PdfName(""));
            writer.SetProperty("", new PdfNumber(compressed.Length));
        }

        ContentArray colorSpace = new ContentArray();
        colorSpace.Add(new PdfName(""));
        colorSpace.Add(new PdfName(""));
        byte[] rgb = GetRgbPalette(paletteEntrySize);
        int length = rgb.Length;
        colorSpace.Add(new PdfNumber(length / 3 - 1));
        colorSpace.Add(new PdfByteString(rgb));
        writer.SetProperty("", colorSpace);
    }

    /// <summary>
    /// Direct-color variant of WriteIndexed with the same keep-if-smaller rule. colorSpaceKind 1 or
    /// 3 chooses the color space name, and the callers here always pass 3 for three components.
    /// </summary>
    private void WriteDirect(int colorSpaceKind, int bitsPerComponent, byte[] data)
    {
        IStreamWriter writer = (IStreamWriter)Stream;
        writer.SetProperty("", new PdfNumber(bitsPerComponent));
        byte[] compressed = ImageBitHelper.Compress(data);
        if (compressed.Length >= data.Length)
        {
            Stream.SetData(data);
            writer.SetProperty("", new PdfNumber(data.Length));
        }
        else
        {
            Stream.SetData(compressed);
            writer.SetProperty("", new PdfName(""));
            writer.SetProperty("", new PdfNumber(compressed.Length));
        }

        switch (colorSpaceKind)
        {
            case 1:
                writer.SetProperty("", new PdfName(""));
                break;
            case 3:
                writer.SetProperty("", new PdfName(""));
                break;
        }
    }

    /// <summary>
    /// A zero length leaves the current palette untouched. On seekable streams a palette longer
    /// than the remaining bytes is refused before allocating. The loop is needed because Read may
    /// return fewer bytes than asked, and reaching the end of the stream mid-palette throws.
    /// </summary>
    private void ReadPalette(int length)
    {
        if (length == 0)
        {
            return;
        }
        if (reader.CanSeek && length > reader.Length - reader.Position)
        {
            throw new IOException("");
        }
        palette = new byte[length];
        int offset = 0;
        while (offset < length)
        {
            int count = reader.Read(palette, offset, length - offset);
            if (count <= 0)
            {
                throw new IOException("");
            }
            offset += count;
        }
        properties[""] = palette;
    }

    /// <summary>
    /// Clamps a requested byte count to what remains in a seekable stream, treating a negative
    /// remainder as 0. Non-seekable streams return the size unchanged.
    /// </summary>
    private int LimitToRemaining(int size)
    {
        if (reader.CanSeek)
        {
            long remaining = Math.Max(reader.Length - reader.Position, 0L);
            if (size > remaining)
            {
                return (int)remaining;
            }
        }
        return size;
    }

    /// <summary>
    /// Unlike ReadPalette, this stops quietly at the end of the stream, so the unread tail of the
    /// new (zero-filled) buffer stays 0.
    /// </summary>
    private void ReadFully(byte[] buffer)
    {
        int offset = 0;
        while (offset < buffer.Length)
        {
            int count = reader.Read(buffer, offset, buffer.Length - offset);
            if (count <= 0)
            {
                break;
            }
            offset += count;
        }
    }

    /// <summary>
    /// Stored rows pack 8 pixels per byte and are padded to a multiple of 4 bytes. For width 10,
    /// rowBytes is 2 and padding is 2, so each stored row is 4 bytes. Output rows drop the padding
    /// and start with the top row; for bottom-up images, row r is copied from the r-th stride
    /// counted from the end of the buffer.
    /// </summary>
    private void WriteMonochrome(int paletteEntrySize)
    {
        byte[] bits = new byte[(width + 7) / 8 * height];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(width / 8d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowBytes + padding) * height;
        byte[] buffer = new byte[size];
        ReadFully(buffer);

        if (!bottomUp)
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        WriteIndexed(bits, 1, paletteEntrySize);
    }

    /// <summary>
    /// Two pixels per byte, with rows padded to 4 bytes. For width 5, rowBytes is 3 and padding is
    /// 1, giving a 4-byte stride; the rows are then unpadded and flipped as in WriteMonochrome.
    /// </summary>
    private void WritePalette4(int paletteEntrySize)
    {
        byte[] bits = new byte[(width + 1) / 2 * height];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(width / 2d);
        int remainder = rowBytes % 4;
        if (remainder != 0)
        {
            padding = 4 - remainder;
        }
        int size = (rowBytes + padding) * height;
        byte[] buffer = new byte[size];
        ReadFully(buffer);

        if (!bottomUp)
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        WriteIndexed(bits, 4, paletteEntrySize);
    }

    /// <summary>
    /// The padding is worked out in bits and then converted to bytes. For width 5, 40 bits rounds
    /// up to 64, leaving 24 bits, or 3 bytes, so the stride is 8.
    /// </summary>
    private void WritePalette8(int paletteEntrySize)
    {
        byte[] bits = new byte[width * height];
        int padding = 0;
        int bitsPerRow = width * 8;
        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int size = (width + padding) * height;
        byte[] buffer = new byte[size];
        ReadFully(buffer);

        if (!bottomUp)
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, row * (width + padding), bits, row * width, width);
            }
        }
        else
        {
            for (int row = 0; row < height; row++)
            {
                Array.Copy(buffer, size - (row + 1) * (width + padding), bits, row * width, width);
            }
        }
        WriteIndexed(bits, 8, paletteEntrySize);
    }

    /// <summary>
    /// Converts stored blue-green-red triples into RGB in the caller's buffer, which must hold
    /// width*height*3 bytes. For width 3, 72 bits round up to 96, so padding is 3 bytes, and size
    /// uses the same 12-byte stride: (9 + 3) / 4 * 4.
    /// </summary>
    private void WriteRgb24(byte[] rgb)
    {
        int padding = 0;
        int bitsPerRow = width * 24;
        if (bitsPerRow % 32 != 0)
        {
            padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int size = (width * 3 + 3) / 4 * 4 * height;
        byte[] buffer = new byte[size];
        ReadFully(buffer);

        int target = 0;
        if (!bottomUp)
        {
            // Starting the source index at -padding lets the same "skip padding" step at each row
            // start put the first row at 0 and skip the previous row's padding for every later
            // row.
            int source = -padding;
            for (int row = 0; row < height; row++)
            {
                source += padding;
                for (int column = 0; column < width; column++)
                {
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        else
        {
            int last = width * height * 3 - 1;
            int source = -padding;
            for (int row = 0; row < height; row++)
            {
                // Stored row r lands at output row height - 1 - r, because last - (r + 1)*width*3
                // + 1 equals (height - r - 1)*width*3. For width 1 and height 2, stored row 0 goes
                // to index 3 and row 1 to index 0.
                target = last - (row + 1) * width * 3 + 1;
                source += padding;
                for (int column = 0; column < width; column++)
                {
                    rgb[target + 2] = buffer[source++];
                    rgb[target + 1] = buffer[source++];
                    rgb[target] = buffer[source++];
                    target += 3;
                }
            }
        }
        WriteDirect(3, 8, rgb);
    }

    /// <summary>
    /// Shifts the mask right until its lowest bit is set, giving the channel's maximum value; for
    /// example, 0x7C00 becomes 0x1F (31).
    /// </summary>
    private int GetShiftedMask(int mask)
    {
        for (int i = 0; i < 32; i++)
        {
            if ((mask & 1) == 1)
            {
                break;
            }
            mask = ImageBitHelper.ShiftRight(mask, 1);
        }
        return mask;
    }

    /// <summary>
    /// Counts the shifts GetShiftedMask performs, which is the position of the mask's lowest set
    /// bit; 0x7C00 gives 10 and 0x3E0 gives 5.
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
            mask = ImageBitHelper.ShiftRight(mask, 1);
        }
        return shift;
    }

    /// <summary>
    /// Reads pixels one at a time straight from the reader, extracts each channel with its shift
    /// and mask, and scales it to 0-255 as value * 256 / (max + 1). A 5-bit value of 31 becomes
    /// 248, and an 8-bit 255 stays 255.
    /// </summary>
    private void WriteBitfields(bool is32Bit)
    {
        int redMax = GetShiftedMask(redMask);
        int redShift = GetMaskShift(redMask);
        int redRange = redMax + 1;
        int greenMax = GetShiftedMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenRange = greenMax + 1;
        int blueMax = GetShiftedMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueRange = blueMax + 1;
        byte[] rgb = new byte[width * height * 3];
        int padding = 0;

        // Only 16-bit rows can need padding, since 32-bit rows are always multiples of 4 bytes.
        // For width 3, 48 bits round up to 64, so 2 bytes are skipped after each row.
        if (!is32Bit)
        {
            int bitsPerRow = width * 16;
            if (bitsPerRow % 32 != 0)
            {
                padding = (bitsPerRow / 32 + 1) * 32 - bitsPerRow;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }

        int target = 0;
        if (!bottomUp)
        {
            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++)
                {
                    int pixel = is32Bit ? (int)ReadDWord(reader) : ReadWord(reader);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, redShift) & redMax) * 256 / redRange);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, greenShift) & greenMax) * 256 / greenRange);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, blueShift) & blueMax) * 256 / blueRange);
                }
                for (int i = 0; i < padding; i++)
                {
                    reader.ReadByte();
                }
            }
        }
        else
        {
            // For bottom-up files, the first stored row fills the last output row, so target is
            // reset at the start of each row.
            for (int row = height - 1; row >= 0; row--)
            {
                target = width * 3 * row;
                for (int column = 0; column < width; column++)
                {
                    int pixel = is32Bit ? (int)ReadDWord(reader) : ReadWord(reader);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, redShift) & redMax) * 256 / redRange);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, greenShift) & greenMax) * 256 / greenRange);
                    rgb[target++] = (byte)((ImageBitHelper.ShiftRight(pixel, blueShift) & blueMax) * 256 / blueRange);
                }
                for (int i = 0; i < padding; i++)
                {
                    reader.ReadByte();
                }
            }
        }
        WriteDirect(3, 8, rgb);
    }

    /// <summary>
    /// The compressed length is imageSize, or fileSize - dataOffset when that is 0, clamped to what
    /// the stream still holds. The decoded indices are one byte per pixel, already the 8-bit
    /// layout, so only a row flip is needed before writing with 4-byte palette entries.
    /// </summary>
    private void WriteRle8()
    {
        int size = (int)imageSize;
        if (size == 0)
        {
            size = (int)(fileSize - dataOffset);
        }
        size = LimitToRemaining(size);
        byte[] data = new byte[size];
        ReadFully(data);

        byte[] pixels = DecodeRle(true, data);
        int total = width * height;
        if (bottomUp)
        {
            byte[] flipped = new byte[pixels.Length];
            int rowLength = width;
            for (int row = 0; row < height; row++)
            {
                Array.Copy(pixels, total - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
            }
            pixels = flipped;
        }
        WriteIndexed(pixels, 8, 4);
    }

    /// <summary>
    /// RLE4 decodes to one index per byte. After the optional flip, pairs are packed high nibble
    /// first into rows of (width + 1) / 2 bytes; for width 3, the third index fills the high nibble
    /// of the second byte and the low nibble stays 0.
    /// </summary>
    private void WriteRle4()
    {
        int size = (int)imageSize;
        if (size == 0)
        {
            size = (int)(fileSize - dataOffset);
        }
        size = LimitToRemaining(size);
        byte[] data = new byte[size];
        ReadFully(data);

        byte[] pixels = DecodeRle(false, data);
        if (bottomUp)
        {
            byte[] source = pixels;
            pixels = new byte[width * height];
            int target = 0;
            for (int row = height - 1; row >= 0; row--)
            {
                int index = row * width;
                int end = target + width;
                while (target != end)
                {
                    pixels[target++] = source[index++];
                }
            }
        }

        int rowBytes = (width + 1) / 2;
        byte[] packed = new byte[rowBytes * height];
        int next = 0;
        int offset = 0;
        for (int row = 0; row < height; row++)
        {
            for (int column = 0; column < width; column++)
            {
                if ((column & 1) == 0)
                {
                    packed[offset + column / 2] = (byte)(pixels[next++] << 4);
                }
                else
                {
                    packed[offset + column / 2] |= (byte)(pixels[next++] & 15);
                }
            }
            offset += rowBytes;
        }
        WriteIndexed(packed, 4, 4);
    }

    /// <summary>
    /// Decodes RLE8 or RLE4 into one index per byte, with rows in file order. A nonzero count
    /// repeats the next byte, or in RLE4 alternates its high and low nibbles. A zero count starts
    /// an escape: 0 ends the line, 1 ends the bitmap, 2 moves by dx and dy, and 3 or more begins a
    /// literal run. Any index out of range ends decoding through the catch, which returns the
    /// pixels decoded so far with the rest left at 0.
    /// </summary>
    private byte[] DecodeRle(bool isRle8, byte[] data)
    {
        byte[] pixels = new byte[width * height];
        try
        {
            int index = 0;
            int x = 0;
            int position = 0;
            int y = 0;
            while (y < height && index < data.Length)
            {
                int count = data[index++] & 255;
                if (count != 0)
                {
                    int value = data[index++] & 255;
                    if (isRle8)
                    {
                        for (int i = count; i != 0; i--)
                        {
                            pixels[position++] = (byte)value;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            pixels[position++] = (byte)((i & 1) == 1 ? (value & 15) : ((value >> 4) & 15));
                        }
                    }
                    x += count;
                    continue;
                }

                count = data[index++] & 255;
                if (count == 1)
                {
                    break;
                }
                switch (count)
                {
                    case 0:
                        x = 0;
                        y++;
                        position = y * width;
                        break;
                    case 2:
                        x += data[index++] & 255;
                        y += data[index++] & 255;
                        position = y * width + x;
                        break;
                    default:
                        if (isRle8)
                        {
                            for (int i = count; i != 0; i--)
                            {
                                pixels[position++] = (byte)(data[index++] & 255);
                            }
                        }
                        else
                        {
                            int value = 0;
                            for (int i = 0; i < count; i++)
                            {
                                if ((i & 1) == 0)
                                {
                                    value = data[index++] & 255;
                                }
                                pixels[position++] = (byte)((i & 1) == 1 ? (value & 15) : ((value >> 4) & 15));
                            }
                        }
                        // Literal runs are padded to an even byte count. In RLE8 an odd count
                        // skips one byte. In RLE4, count pixels use ceil(count/2) bytes, which is
                        // odd exactly when count & 3 is 1 or 2: a count of 5 uses 3 bytes and
                        // skips one, while a count of 3 uses 2 bytes and skips none.
                        x += count;
                        if (isRle8)
                        {
                            if ((count & 1) == 1)
                            {
                                index++;
                            }
                        }
                        else if ((count & 3) == 1 || (count & 3) == 2)
                        {
                            index++;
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
    /// At the end of the stream ReadByte gives -1, which masks to 255, so truncated header fields
    /// read as 0xFF bytes rather than failing.
    /// </summary>
    private int ReadUnsignedByte(Stream stream)
    {
        return stream.ReadByte() & 255;
    }

    /// <summary>
    /// Little-endian: the bytes 0x34 then 0x12 give 0x1234.
    /// </summary>
    private int ReadUnsignedShort(Stream stream)
    {
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        return (high << 8 | low) & 65535;
    }

    private int ReadWord(Stream stream)
    {
        return ReadUnsignedShort(stream);
    }

    /// <summary>
    /// The bytes are combined in an int and then masked into the unsigned range; the bytes FF FF FF
    /// FF give int -1, which becomes 4294967295.
    /// </summary>
    private long ReadUnsignedInt(Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        long value = b4 << 24 | b3 << 16 | b2 << 8 | b1;
        return value & 4294967295L;
    }

    /// <summary>
    /// Signed little-endian value; width and height use it so a negative height keeps its sign.
    /// </summary>
    private int ReadInt(Stream stream)
    {
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        int b4 = ReadUnsignedByte(stream);
        return b4 << 24 | b3 << 16 | b2 << 8 | b1;
    }

    private long ReadDWord(Stream stream)
    {
        return ReadUnsignedInt(stream);
    }

    private int ReadLong(Stream stream)
    {
        return ReadInt(stream);
    }

    /// <summary>
    /// Writes the image type names and dimensions, then the pixel data and color space, and finally
    /// releases the reader. The saved flag makes later calls no-ops, which matters because the
    /// reader is gone after the first call.
    /// </summary>
    internal override void Save()
    {
        if (!saved)
        {
            IStreamWriter writer = (IStreamWriter)Stream;
            writer.SetProperty("", new PdfName(""));
            writer.SetProperty("", new PdfName(""));
            writer.SetProperty("", new PdfNumber(width));
            writer.SetProperty("", new PdfNumber(height));
            WriteImageData();
            saved = true;
            Stream.SetCompression(false);
            Release();
        }
    }

    /// <summary>
    /// The index is ignored; every overload writes the same single image.
    /// </summary>
    internal override void Save(int index)
    {
        Save();
    }

    /// <summary>
    /// Disposes the reader and drops the parsed properties and palette once the image data has been
    /// written into the PDF stream.
    /// </summary>
    private void Release()
    {
        if (reader != null)
        {
            reader.Dispose();
            reader = null;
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
