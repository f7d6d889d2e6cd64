/*
 * Parses a BMP stream's headers when the object is constructed, then on Save decodes the pixel
 * data and writes it through the Stream member as image dictionary entries plus raw or
 * BitUtil.akpn-compressed bytes. ReadHeader fills shared fields (dimensions, bit depth,
 * compression, channel masks, palette bytes in pixelData, the isBottomUp flag and a pixelFormat
 * code) and records many header values in the entries dictionary. WriteImageData dispatches on
 * pixelFormat and compression to one reader per layout, and each reader hands its bytes to
 * WriteIndexedImage or WriteDirectImage. The reader stream stays open between construction and
 * Save, and Save then disposes it and drops the cached state.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class BmpImage : PdfImage {
    /// <summary>
    /// Set by ReadHeader, which rejects a negative width and stores the height as an absolute
    /// value, so both dimensions are non-negative once construction succeeds.
    /// </summary>
    public override int Width {
        get {
            return imageWidth;
        }
    }
    public override int Height {
        get {
            return imageHeight;
        }
    }
    /// <summary>
    /// Returns a fixed value from PdfUnitConvertor rather than the horizontalPixelsPerMeter value
    /// read from the header; VerticalResolution does the same.
    /// </summary>
    public override float HorizontalResolution {
        get {
            return PdfUnitConvertor.cme;
        }
    }
    public override float VerticalResolution {
        get {
            return PdfUnitConvertor.cmg;
        }
    }
    /// <summary>
    /// No thumbnail is produced for this image type, so callers always get null.
    /// </summary>
    internal override System.Drawing.Image Thumbnail {
        get {
            return null;
        }
    }
    /// <summary>
    /// Used when the caller already knows where the BMP data ends; length becomes streamEnd and is
    /// overwritten only if the file header is read, and streamPosition stays 0 until ReadHeader
    /// derives it.
    /// </summary>
    internal BmpImage(System.IO.Stream stream, bool skipFileHeader, int length) {
        entries = new System.Collections.Generic.Dictionary<string, object>();
        streamEnd = length;
        streamPosition = 0L;
        ReadHeader(stream, skipFileHeader);
    }
    /// <summary>
    /// Passes the stream through StreamFactory.pcr with length 0, so streamEnd and streamPosition
    /// come from the file header that ReadHeader parses.
    /// </summary>
    public BmpImage(System.IO.Stream stream) : this((System.IO.Stream)StreamFactory.pcr(stream), false, 0) {
    }
    /// <summary>
    /// Loads the whole file into memory before parsing, so the file is not held open afterwards.
    /// </summary>
    public BmpImage(string path) : this(System.IO.File.ReadAllBytes(path)) {
    }
    public BmpImage(byte[] data) : this(new System.IO.MemoryStream(data)) {
    }
    /// <summary>
    /// Reads the optional file header, then the info header, palette and masks, leaving the reader
    /// at the pixel data for WriteImageData; every step reads sequentially, so the order of the
    /// reads must match the byte layout exactly.
    /// </summary>
    private void ReadHeader(System.IO.Stream stream, bool skipFileHeader) {
        int key = 8;
        // Buffering is added only when the caller did not ask to skip the file header and the
        // stream is not already a BufferedStream, so an existing buffer is not wrapped twice.
        if (skipFileHeader || stream is System.IO.BufferedStream) {
            reader = stream;
        } else {
            reader = new System.IO.BufferedStream(stream);
        }
        // The first two bytes must be 66 and 77, otherwise construction fails before any field is
        // set.
        if (!skipFileHeader) {
            if (ReadUnsignedByte(reader) != 66 || ReadUnsignedByte(reader) != 77) {
                throw new Exception(PdfNamedAction.b("", key));
            }
            // The first DWord becomes streamEnd; the two words after it are read only to advance
            // past them.
            streamEnd = ReadDWord(reader);
            ReadWord(reader);
            ReadWord(reader);
            // Offset of the pixel data from the start of the file, later used to work out how many
            // palette bytes sit before it.
            streamPosition = ReadDWord(reader);
        }
        // The header size selects the layout: 12 takes the short branch with 16-bit dimensions,
        // 40, 52 and 56 share one branch, 108 has its own, and any other size throws.
        long headerSize = ReadDWord(reader);
        if (headerSize == 12L) {
            // In the 12-byte layout the dimensions are unsigned 16-bit words, so the height can
            // never be negative here and such images are always treated as bottom-up.
            imageWidth = ReadWord(reader);
            imageHeight = ReadWord(reader);
        } else {
            // Signed 32-bit reads, because a negative height marks top-down row order, handled
            // after the header branches.
            imageWidth = ReadLong(reader);
            imageHeight = ReadLong(reader);
        }
        int planes = ReadWord(reader);
        bitCount = ReadWord(reader);
        entries[PdfNamedAction.b("", key)] = planes;
        entries[PdfNamedAction.b("", key)] = bitCount;
        decodeStage = 3;
        // Without a file header (skipFileHeader) no offset was read, so streamPosition starts at
        // headerSize and the palette size falls back to the defaults chosen below.
        if (streamPosition == 0L) {
            streamPosition = headerSize;
        }
        if (headerSize == 12L) {
            entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
            // pixelFormat codes 0 to 3 belong to the 12-byte header; any other bit count leaves
            // pixelFormat unchanged.
            switch (bitCount) {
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
            // Palette bytes lie between the end of the 14-byte file header plus info header and
            // the pixel offset, rounded down to whole 3-byte entries; for an offset of 32 and
            // headerSize 12 this gives (32 - 14 - 12) / 3 * 3 = 6 bytes.
            int paletteSize = (int)((streamPosition - 14L - headerSize) / 3L) * 3;
            // With no offset from a file header, a full palette is assumed: 2, 16 or 256 entries
            // of 3 bytes for 1, 4 or 8 bits, and none for 24 bits.
            if (streamPosition == headerSize) {
                switch (pixelFormat) {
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
                // Moves streamPosition to where the pixel data should start after the assumed
                // palette.
                streamPosition = headerSize + paletteSize;
            }
            ReadPalette(paletteSize);
        } else {
            // The longer headers continue with compression, image data size, pixels per meter in
            // each direction, and colour counts, read in that order.
            compression = ReadDWord(reader);
            dataSize = ReadDWord(reader);
            horizontalPixelsPerMeter = ReadLong(reader);
            verticalPixelsPerMeter = ReadLong(reader);
            long colorsUsed = ReadDWord(reader);
            long importantColors = ReadDWord(reader);
            switch ((int)compression) {
            case 0:
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                break;
            case 1:
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                break;
            case 2:
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                break;
            case 3:
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                break;
            }
            entries[PdfNamedAction.b("", key)] = horizontalPixelsPerMeter;
            entries[PdfNamedAction.b("", key)] = verticalPixelsPerMeter;
            entries[PdfNamedAction.b("", key)] = colorsUsed;
            entries[PdfNamedAction.b("", key)] = importantColors;
            // pixelFormat codes 4 to 9 belong to the 40, 52 and 56-byte headers and are chosen
            // only for compression values 0, 1 and 2; value 3 takes the bit-field branch and any
            // other value throws.
            if (headerSize == 40L || headerSize == 52L || headerSize == 56L) {
                switch ((int)compression) {
                case 0:
                case 1:
                case 2:
                    switch (bitCount) {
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
                    // Default masks give 5 bits each for red, green and blue in a 16-bit pixel
                    // (31744, 992, 31), used unless the header supplies its own.
                    case 16:
                        pixelFormat = 8;
                        redMask = 31744;
                        greenMask = 992;
                        blueMask = 31;
                        entries[PdfNamedAction.b("", key)] = redMask;
                        entries[PdfNamedAction.b("", key)] = greenMask;
                        entries[PdfNamedAction.b("", key)] = blueMask;
                        break;
                    // Default 32-bit masks take one byte each for red, green and blue, leaving the
                    // top byte out of the colour.
                    case 32:
                        pixelFormat = 9;
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                        entries[PdfNamedAction.b("", key)] = redMask;
                        entries[PdfNamedAction.b("", key)] = greenMask;
                        entries[PdfNamedAction.b("", key)] = blueMask;
                        break;
                    }
                    // The 52 and 56-byte headers carry their own masks, which replace the defaults
                    // just set; the 56-byte header adds an alpha mask after them.
                    if (headerSize >= 52L) {
                        redMask = (int)ReadDWord(reader);
                        greenMask = (int)ReadDWord(reader);
                        blueMask = (int)ReadDWord(reader);
                        entries[PdfNamedAction.b("", key)] = redMask;
                        entries[PdfNamedAction.b("", key)] = greenMask;
                        entries[PdfNamedAction.b("", key)] = blueMask;
                    }
                    if (headerSize == 56L) {
                        alphaMask = (int)ReadDWord(reader);
                        entries[PdfNamedAction.b("", key)] = alphaMask;
                    }
                    // Same palette arithmetic as the short header but with 4-byte entries; an
                    // offset of 1078 with headerSize 40 gives (1078 - 14 - 40) / 4 * 4 = 1024
                    // bytes, that is 256 entries.
                    int paletteSize = (int)((streamPosition - 14L - headerSize) / 4L) * 4;
                    if (streamPosition == headerSize) {
                        switch (pixelFormat) {
                        case 4:
                            // Without an offset, colorsUsed sets the entry count and 0 means the
                            // full count for the bit depth, for example 256 * 4 = 1024 bytes for 8
                            // bits; direct-colour formats get no palette.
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
                        streamPosition = headerSize + paletteSize;
                    }
                    ReadPalette(paletteSize);
                    entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                    break;
                // Bit-field compression always reads the masks from the stream, whatever the
                // header size; a bit count other than 16 or 32 leaves pixelFormat unchanged.
                case 3:
                    if (bitCount == 16) {
                        pixelFormat = 8;
                    } else if (bitCount == 32) {
                        pixelFormat = 9;
                    }
                    redMask = (int)ReadDWord(reader);
                    greenMask = (int)ReadDWord(reader);
                    blueMask = (int)ReadDWord(reader);
                    if (headerSize == 56L) {
                        alphaMask = (int)ReadDWord(reader);
                        entries[PdfNamedAction.b("", key)] = alphaMask;
                    }
                    entries[PdfNamedAction.b("", key)] = redMask;
                    entries[PdfNamedAction.b("", key)] = greenMask;
                    entries[PdfNamedAction.b("", key)] = blueMask;
                    // A colour table is read only when colorsUsed is non-zero, and it is not
                    // aligned to any pixel offset.
                    if (colorsUsed != 0L) {
                        int colorTableSize = (int)colorsUsed * 4;
                        ReadPalette(colorTableSize);
                    }
                    entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                    break;
                default:
                    throw new Exception(PdfNamedAction.b("", key));
                }
            } else if (headerSize == 108L) {
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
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
                // pixelFormat codes 10 to 15 belong to the 108-byte header.
                switch (bitCount) {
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
                    // The masks read from the header are kept for compressed 16 and 32-bit data;
                    // uncompressed data gets the same default masks as the shorter headers.
                    if ((int)compression == 0) {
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
                    if ((int)compression == 0) {
                        redMask = 16711680;
                        greenMask = 65280;
                        blueMask = 255;
                    }
                    break;
                }
                entries[PdfNamedAction.b("", key)] = redMask;
                entries[PdfNamedAction.b("", key)] = greenMask;
                entries[PdfNamedAction.b("", key)] = blueMask;
                entries[PdfNamedAction.b("", key)] = alphaMask;
                // Palette sizing follows the same rules as the 40-byte branch, with codes 10 to 12
                // standing for 1, 4 and 8 bits.
                int paletteSize = (int)((streamPosition - 14L - headerSize) / 4L) * 4;
                if (streamPosition == headerSize) {
                    switch (pixelFormat) {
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
                    streamPosition = headerSize + paletteSize;
                }
                ReadPalette(paletteSize);
                // Colour space type 1 lets parsing continue, while types 0 and 2 record their
                // values and then throw; any other value records nothing and continues.
                switch ((int)colorSpaceType) {
                case 0:
                    entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                    entries[PdfNamedAction.b("", key)] = redX;
                    entries[PdfNamedAction.b("", key)] = redY;
                    entries[PdfNamedAction.b("", key)] = redZ;
                    entries[PdfNamedAction.b("", key)] = greenX;
                    entries[PdfNamedAction.b("", key)] = greenY;
                    entries[PdfNamedAction.b("", key)] = greenZ;
                    entries[PdfNamedAction.b("", key)] = blueX;
                    entries[PdfNamedAction.b("", key)] = blueY;
                    entries[PdfNamedAction.b("", key)] = blueZ;
                    entries[PdfNamedAction.b("", key)] = gammaRed;
                    entries[PdfNamedAction.b("", key)] = gammaGreen;
                    entries[PdfNamedAction.b("", key)] = gammaBlue;
                    throw new Exception(PdfNamedAction.b("", key));
                case 1:
                    entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                    break;
                case 2:
                    entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                    throw new Exception(PdfNamedAction.b("", key));
                }
            } else {
                entries[PdfNamedAction.b("", key)] = PdfNamedAction.b("", key);
                throw new Exception(PdfNamedAction.b("", key));
            }
        }
        // A height of zero or less marks top-down rows and is stored as its absolute value, while
        // a positive height means the first stored row is the bottom of the image.
        if (imageHeight <= 0) {
            isBottomUp = false;
            imageHeight = Math.Abs(imageHeight);
        } else {
            isBottomUp = true;
        }
        // Rejects sizes whose 4-bytes-per-pixel estimate plus 4 bytes per row overflows int; the
        // product is computed in long, so width 1000 and height 600000 give 4004 * 600000 =
        // 2402400000 and throw.
        if (imageWidth < 0 || ((long)imageWidth * 4L + 4L) * imageHeight > int.MaxValue) {
            throw new Exception(PdfNamedAction.b("", key));
        }
        // decodeStage becomes 1 for palette depths, 3 for 16 and 24 bits and 32 bits without
        // alpha, and 4 only for 32 bits with a non-zero alphaMask.
        if (bitCount == 1 || bitCount == 4 || bitCount == 8) {
            decodeStage = 1;
            return;
        }
        if (bitCount == 16) {
            decodeStage = 3;
            return;
        }
        if (bitCount == 32) {
            decodeStage = alphaMask == 0 ? 3 : 4;
            return;
        }
        decodeStage = 3;
    }
    /// <summary>
    /// Converts the palette in pixelData to packed RGB triplets, reversing the first three bytes of
    /// each entry and dropping anything after them, so 4-byte entries lose their fourth byte; it
    /// returns null when no palette was read.
    /// </summary>
    private byte[] GetPaletteRgb(int entrySize) {
        if (pixelData == null) {
            return null;
        }
        // Integer division drops a trailing partial entry, so a 10-byte table with 4-byte entries
        // yields two triplets.
        byte[] rgb = new byte[pixelData.Length / entrySize * 3];
        int count = pixelData.Length / entrySize;
        for (int i = 0; i < count; i++) {
            int source = i * entrySize;
            int target = i * 3;
            rgb[target + 2] = pixelData[source++];
            rgb[target + 1] = pixelData[source++];
            rgb[target] = pixelData[source];
        }
        return rgb;
    }
    /// <summary>
    /// Runs only from Save, after ReadHeader has left the reader at the pixel data; pixelFormat
    /// values outside 0 to 15 write no pixel data at all.
    /// </summary>
    private void WriteImageData() {
        int key = 1;
        byte[] rgb = null;
        switch (pixelFormat) {
        // The 12-byte header formats use 3-byte palette entries, while every longer header uses
        // 4-byte entries.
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
            // Buffer for one RGB triplet per pixel, filled by Read24BitImage.
            rgb = new byte[imageWidth * imageHeight * 3];
            Read24BitImage(rgb);
            return;
        case 4:
            Read1BitImage(4);
            return;
        case 5:
            // 4-bit data accepts only compression 0 (plain rows) or 2 (RLE4), and 8-bit data
            // accepts only 0 or 1 (RLE8); anything else throws when saving, not when constructing.
            switch ((int)compression) {
            case 0:
                Read4BitImage(4);
                return;
            case 2:
                ReadRle4Image();
                return;
            default:
                throw new Exception(PdfNamedAction.b("", key));
            }
        case 6:
            switch ((int)compression) {
            case 0:
                Read8BitImage(4);
                return;
            case 1:
                ReadRle8Image();
                return;
            default:
                throw new Exception(PdfNamedAction.b("", key));
            }
        case 7:
            rgb = new byte[imageWidth * imageHeight * 3];
            Read24BitImage(rgb);
            return;
        case 8:
            ReadBitFieldImage(false);
            return;
        case 9:
            ReadBitFieldImage(true);
            return;
        case 10:
            Read1BitImage(4);
            return;
        case 11:
            switch ((int)compression) {
            case 0:
                Read4BitImage(4);
                return;
            case 2:
                ReadRle4Image();
                return;
            default:
                throw new Exception(PdfNamedAction.b("", key));
            }
        case 12:
            switch ((int)compression) {
            case 0:
                Read8BitImage(4);
                return;
            case 1:
                ReadRle8Image();
                return;
            default:
                throw new Exception(PdfNamedAction.b("", key));
            }
        case 13:
            ReadBitFieldImage(false);
            return;
        case 14:
            rgb = new byte[imageWidth * imageHeight * 3];
            Read24BitImage(rgb);
            return;
        case 15:
            ReadBitFieldImage(true);
            return;
        }
    }
    /// <summary>
    /// Writes the bit depth, the pixel bytes and their length, then an indexed colour space array
    /// built from the palette.
    /// </summary>
    private void WriteIndexedImage(byte[] data, int bitsPerComponent, int paletteEntrySize) {
        int key = 19;
        Stream.jml(PdfNamedAction.b("", key), new IntegerItem(bitsPerComponent));
        byte[] compressed = BitUtil.akpn(data);
        // The akpn output is used only when it is strictly shorter; otherwise the raw bytes are
        // written and no extra name entry is added.
        if (compressed.Length >= data.Length) {
            Stream.sdv(data);
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(data.Length));
        } else {
            Stream.sdv(compressed);
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(compressed.Length));
        }
        // The colour space array holds two names, the highest palette index and the RGB palette
        // bytes.
        ItemList2 colorSpace = new ItemList2();
        colorSpace.Add(new NameToken(PdfNamedAction.b("", key)));
        colorSpace.Add(new NameToken(PdfNamedAction.b("", key)));
        byte[] palette = GetPaletteRgb(paletteEntrySize);
        int paletteLength = palette.Length;
        // The stored value is the highest index, not the entry count: a 256-entry palette is 768
        // bytes and gives 768 / 3 - 1 = 255.
        colorSpace.Add(new IntegerItem(paletteLength / 3 - 1));
        colorSpace.Add(new ByteArrayItem(palette));
        Stream.jml(PdfNamedAction.b("", key), colorSpace);
    }
    /// <summary>
    /// Same data and length handling as WriteIndexedImage, followed by a colour space name chosen
    /// from the component count.
    /// </summary>
    private void WriteDirectImage(int colorComponents, int bitsPerComponent, byte[] data) {
        int key = 14;
        Stream.jml(PdfNamedAction.b("", key), new IntegerItem(bitsPerComponent));
        byte[] compressed = BitUtil.akpn(data);
        if (compressed.Length >= data.Length) {
            Stream.sdv(data);
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(data.Length));
        } else {
            Stream.sdv(compressed);
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(compressed.Length));
        }
        // Only 1 or 3 components add a colour space entry; every caller in this class passes 3.
        switch (colorComponents) {
        case 1:
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            break;
        case 3:
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            break;
        }
    }
    /// <summary>
    /// A size of 0 leaves pixelData untouched; a negative size, which an offset below the headers
    /// produces, or a stream that ends early throws an IOException.
    /// </summary>
    private void ReadPalette(int size) {
        int key = 2;
        if (size == 0) {
            return;
        }
        if (size < 0) {
            throw new System.IO.IOException(PdfNamedAction.b("", key));
        }
        byte[] palette = ReadAvailable(size);
        if (palette.Length < size) {
            throw new System.IO.IOException(PdfNamedAction.b("", key));
        }
        // The palette is kept in pixelData and also stored in entries; GetPaletteRgb later reads
        // it from pixelData.
        pixelData = palette;
        entries[PdfNamedAction.b("", key)] = pixelData;
    }
    /// <summary>
    /// Returns at most size bytes and fewer if the stream ends first; the result length tells the
    /// caller how much was really read.
    /// </summary>
    private byte[] ReadAvailable(int size) {
        if (size < 0) {
            throw new ArgumentOutOfRangeException("size");
        }
        using (System.IO.MemoryStream buffer = new System.IO.MemoryStream()) {
            // The chunk never exceeds 81920 bytes, so a large size does not allocate a large
            // temporary buffer up front.
            byte[] chunk = new byte[Math.Min(size, 81920)];
            int remaining = size;
            while (remaining > 0) {
                int count = reader.Read(chunk, 0, Math.Min(remaining, chunk.Length));
                if (count <= 0) {
                    break;
                }
                buffer.Write(chunk, 0, count);
                remaining -= count;
            }
            return buffer.ToArray();
        }
    }
    /// <summary>
    /// Stored rows of 1-bit pixels are padded to a multiple of 4 bytes; they are copied into an
    /// unpadded top-to-bottom buffer before writing.
    /// </summary>
    private void Read1BitImage(int paletteEntrySize) {
        byte[] bits = new byte[(imageWidth + 7) / 8 * imageHeight];
        int padding = 0;
        // Width 10 needs ceil(10 / 8) = 2 bytes, and padding of 2 brings each stored row to 4
        // bytes.
        int rowBytes = (int)Math.Ceiling(imageWidth / 8d);
        int remainder = rowBytes % 4;
        if (remainder != 0) {
            padding = 4 - remainder;
        }
        int total = (rowBytes + padding) * imageHeight;
        byte[] raw = new byte[total];
        int read = 0;
        // Reads until total bytes arrive or the stream ends; a short stream leaves the remaining
        // rows as zeros.
        while (read < total) {
            int count = reader.Read(raw, read, total - read);
            if (count <= 0) {
                break;
            }
            read += count;
        }
        // For bottom-up data, output row r comes from stored row height - 1 - r, counted back from
        // the end of the raw buffer.
        if (isBottomUp) {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, total - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        } else {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        WriteIndexedImage(bits, 1, paletteEntrySize);
    }
    /// <summary>
    /// Same stride and flipping logic as the 1-bit reader, with two pixels per byte; width 5 needs
    /// 3 bytes plus 1 byte of padding.
    /// </summary>
    private void Read4BitImage(int paletteEntrySize) {
        byte[] bits = new byte[(imageWidth + 1) / 2 * imageHeight];
        int padding = 0;
        int rowBytes = (int)Math.Ceiling(imageWidth / 2d);
        int remainder = rowBytes % 4;
        if (remainder != 0) {
            padding = 4 - remainder;
        }
        int total = (rowBytes + padding) * imageHeight;
        byte[] raw = new byte[total];
        int read = 0;
        while (read < total) {
            int count = reader.Read(raw, read, total - read);
            if (count <= 0) {
                break;
            }
            read += count;
        }
        if (isBottomUp) {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, total - (row + 1) * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        } else {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, row * (rowBytes + padding), bits, row * rowBytes, rowBytes);
            }
        }
        WriteIndexedImage(bits, 4, paletteEntrySize);
    }
    /// <summary>
    /// Padding is computed in bits then turned into bytes; width 5 gives 40 bits, padding (1 + 1) *
    /// 32 - 40 = 24 bits = 3 bytes, so each stored row is 8 bytes.
    /// </summary>
    private void Read8BitImage(int paletteEntrySize) {
        byte[] bits = new byte[imageWidth * imageHeight];
        int padding = 0;
        int rowBits = imageWidth * 8;
        if (rowBits % 32 != 0) {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        int total = (imageWidth + padding) * imageHeight;
        byte[] raw = new byte[total];
        int read = 0;
        while (read < total) {
            int count = reader.Read(raw, read, total - read);
            if (count <= 0) {
                break;
            }
            read += count;
        }
        if (isBottomUp) {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, total - (row + 1) * (imageWidth + padding), bits, row * imageWidth, imageWidth);
            }
        } else {
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(raw, row * (imageWidth + padding), bits, row * imageWidth, imageWidth);
            }
        }
        WriteIndexedImage(bits, 8, paletteEntrySize);
    }
    /// <summary>
    /// Converts stored blue-green-red triplets into RGB order while removing padding and flipping
    /// bottom-up rows.
    /// </summary>
    private void Read24BitImage(byte[] rgb) {
        int padding = 0;
        int rowBits = imageWidth * 24;
        if (rowBits % 32 != 0) {
            padding = (rowBits / 32 + 1) * 32 - rowBits;
            padding = (int)Math.Ceiling(padding / 8d);
        }
        // Total stored size uses the row length rounded up to 4 bytes; width 3 gives (9 + 3) / 4 *
        // 4 = 12 bytes per row, matching the 3 bytes of padding computed above.
        int total = (imageWidth * 3 + 3) / 4 * 4 * imageHeight;
        byte[] raw = new byte[total];
        int read = 0;
        while (read < total) {
            int count = reader.Read(raw, read, total - read);
            if (count <= 0) {
                break;
            }
            read += count;
        }
        int target = 0;
        if (isBottomUp) {
            int last = imageWidth * imageHeight * 3 - 1;
            // Starting at -padding means the first row begins at 0, and each later row skips the
            // padding left after the row before it.
            int source = -padding;
            for (int row = 0; row < imageHeight; row++) {
                // Stored row r is written to output row height - 1 - r, so target starts at
                // (height - 1 - r) * width * 3.
                target = last - (row + 1) * imageWidth * 3 + 1;
                source += padding;
                for (int x = 0; x < imageWidth; x++) {
                    rgb[target + 2] = raw[source++];
                    rgb[target + 1] = raw[source++];
                    rgb[target] = raw[source++];
                    target += 3;
                }
            }
        } else {
            int source = -padding;
            for (int row = 0; row < imageHeight; row++) {
                source += padding;
                for (int x = 0; x < imageWidth; x++) {
                    rgb[target + 2] = raw[source++];
                    rgb[target + 1] = raw[source++];
                    rgb[target] = raw[source++];
                    target += 3;
                }
            }
        }
        WriteDirectImage(3, 8, rgb);
    }
    /// <summary>
    /// Passes mask through BitUtil.akpo with 1 until its lowest bit is set, at most 32 times, and
    /// returns the resulting value; a zero mask runs all 32 iterations.
    /// </summary>
    private int GetShiftedMask(int mask) {
        for (int i = 0; i < 32; i++) {
            if ((mask & 1) == 1) {
                break;
            }
            mask = BitUtil.akpo(mask, 1);
        }
        return mask;
    }
    /// <summary>
    /// Counts how many BitUtil.akpo steps occur before the lowest bit of mask is set, giving 32 for
    /// a zero mask; ReadBitFieldImage pairs this count with GetShiftedMask's result.
    /// </summary>
    private int GetMaskShift(int mask) {
        int shift = 0;
        for (; shift < 32; shift++) {
            if ((mask & 1) == 1) {
                break;
            }
            mask = BitUtil.akpo(mask, 1);
        }
        return shift;
    }
    /// <summary>
    /// Reads each 16 or 32-bit pixel straight from the reader, extracts the channels with the masks
    /// and scales them to bytes in RGB order.
    /// </summary>
    private void ReadBitFieldImage(bool is32Bit) {
        int redBits = GetShiftedMask(redMask);
        int redShift = GetMaskShift(redMask);
        // Each channel's level count is its shifted mask plus one, which is the divisor used for
        // scaling.
        int redLevels = redBits + 1;
        int greenBits = GetShiftedMask(greenMask);
        int greenShift = GetMaskShift(greenMask);
        int greenLevels = greenBits + 1;
        int blueBits = GetShiftedMask(blueMask);
        int blueShift = GetMaskShift(blueMask);
        int blueLevels = blueBits + 1;
        byte[] rgb = new byte[imageWidth * imageHeight * 3];
        int padding = 0;
        // 16-bit rows are padded to 4 bytes; for example width 3 gives 48 bits and 2 bytes of
        // padding, while 32-bit rows need none.
        if (!is32Bit) {
            int rowBits = imageWidth * 16;
            if (rowBits % 32 != 0) {
                padding = (rowBits / 32 + 1) * 32 - rowBits;
                padding = (int)Math.Ceiling(padding / 8d);
            }
        }
        int index = 0;
        int value;
        if (isBottomUp) {
            // Bottom-up data is read in stored order and written starting from the last output
            // row, so the output is top to bottom.
            for (int row = imageHeight - 1; row >= 0; row--) {
                index = imageWidth * 3 * row;
                for (int x = 0; x < imageWidth; x++) {
                    if (is32Bit) {
                        value = (int)ReadDWord(reader);
                    } else {
                        value = ReadWord(reader);
                    }
                    // A field value f becomes f * 256 / levels; with a 5-bit field (shifted mask
                    // 31, levels 32) the maximum 31 maps to 248.
                    rgb[index++] = (byte)((BitUtil.akpo(value, redShift) & redBits) * 256 / redLevels);
                    rgb[index++] = (byte)((BitUtil.akpo(value, greenShift) & greenBits) * 256 / greenLevels);
                    rgb[index++] = (byte)((BitUtil.akpo(value, blueShift) & blueBits) * 256 / blueLevels);
                }
                // Padding bytes are consumed one at a time so the next row starts on its own
                // boundary.
                for (int i = 0; i < padding; i++) {
                    reader.ReadByte();
                }
            }
        } else {
            for (int row = 0; row < imageHeight; row++) {
                for (int x = 0; x < imageWidth; x++) {
                    if (is32Bit) {
                        value = (int)ReadDWord(reader);
                    } else {
                        value = ReadWord(reader);
                    }
                    rgb[index++] = (byte)((BitUtil.akpo(value, redShift) & redBits) * 256 / redLevels);
                    rgb[index++] = (byte)((BitUtil.akpo(value, greenShift) & greenBits) * 256 / greenLevels);
                    rgb[index++] = (byte)((BitUtil.akpo(value, blueShift) & blueBits) * 256 / blueLevels);
                }
                for (int i = 0; i < padding; i++) {
                    reader.ReadByte();
                }
            }
        }
        WriteDirectImage(3, 8, rgb);
    }
    /// <summary>
    /// Reads the whole compressed block, decodes it to one byte per pixel, flips bottom-up rows and
    /// writes the result with 4-byte palette entries.
    /// </summary>
    private void ReadRle8Image() {
        int size = (int)dataSize;
        // A data size of 0 in the header falls back to the bytes between the pixel offset and
        // streamEnd.
        if (size == 0) {
            size = (int)(streamEnd - streamPosition);
        }
        byte[] compressed = ReadAvailable(size);
        byte[] decoded = DecodeRle(true, compressed);
        // size is reused as the pixel count for the flip.
        size = imageWidth * imageHeight;
        if (isBottomUp) {
            byte[] flipped = new byte[decoded.Length];
            int rowLength = imageWidth;
            for (int row = 0; row < imageHeight; row++) {
                Array.Copy(decoded, size - (row + 1) * rowLength, flipped, row * rowLength, rowLength);
            }
            decoded = flipped;
        }
        WriteIndexedImage(decoded, 8, 4);
    }
    /// <summary>
    /// Decodes RLE4 to one nibble value per byte, flips if needed, then packs two pixels per byte
    /// for a 4-bit indexed image.
    /// </summary>
    private void ReadRle4Image() {
        int size = (int)dataSize;
        if (size == 0) {
            size = (int)(streamEnd - streamPosition);
        }
        byte[] compressed = ReadAvailable(size);
        byte[] decoded = DecodeRle(false, compressed);
        // Copies decoded row height - 1 - r into output row r, one byte at a time.
        if (isBottomUp) {
            byte[] source = decoded;
            decoded = new byte[imageWidth * imageHeight];
            int target = 0;
            for (int row = imageHeight - 1; row >= 0; row--) {
                int sourceIndex = row * imageWidth;
                int rowEnd = target + imageWidth;
                while (target != rowEnd) {
                    decoded[target++] = source[sourceIndex++];
                }
            }
        }
        // Each packed row holds even-indexed pixels in the high nibble and odd ones in the low
        // nibble; width 5 packs into 3 bytes with the last low nibble left 0.
        int rowBytes = (imageWidth + 1) / 2;
        byte[] packed = new byte[rowBytes * imageHeight];
        int index = 0;
        int rowOffset = 0;
        for (int row = 0; row < imageHeight; row++) {
            for (int x = 0; x < imageWidth; x++) {
                if ((x & 1) == 0) {
                    packed[rowOffset + x / 2] = (byte)(decoded[index++] << 4);
                } else {
                    packed[rowOffset + x / 2] |= (byte)(decoded[index++] & 15);
                }
            }
            rowOffset += rowBytes;
        }
        WriteIndexedImage(packed, 4, 4);
    }
    /// <summary>
    /// Expands RLE8 or RLE4 data into a buffer of exactly one byte per pixel; rows are filled in
    /// stored order, and positions skipped by deltas or never reached stay zero.
    /// </summary>
    private byte[] DecodeRle(bool isRle8, byte[] data) {
        byte[] result = new byte[imageWidth * imageHeight];
        try {
            int source = 0;
            int x = 0;
            int target = 0;
            int row = 0;
            while (row < imageHeight && source < data.Length) {
                // A non-zero first byte is an encoded run: the next byte is repeated count times
                // for RLE8, or its two nibbles alternate for RLE4.
                int count = data[source++] & 255;
                if (count != 0) {
                    int value = data[source++] & 255;
                    if (isRle8) {
                        for (int i = count; i != 0; i--) {
                            result[target++] = (byte)value;
                        }
                    } else {
                        for (int i = 0; i < count; i++) {
                            // RLE4 runs emit the high nibble first, so count 3 with value 0x12
                            // gives 1, 2, 1.
                            result[target++] = (byte)((i & 1) == 1 ? value & 15 : value >> 4 & 15);
                        }
                    }
                    x += count;
                    continue;
                }
                // A zero first byte is an escape whose second byte selects end of line (0), end of
                // bitmap (1), delta (2), or an absolute run of that many pixels.
                count = data[source++] & 255;
                // End of bitmap stops decoding at once.
                if (count == 1) {
                    break;
                }
                switch (count) {
                case 0:
                    x = 0;
                    row++;
                    // End of line jumps to the start of the next row, whatever is left of the
                    // current one.
                    target = row * imageWidth;
                    break;
                // A delta moves right by the next byte and down by the byte after it, and the
                // output position is recomputed from both.
                case 2:
                    x += data[source++] & 255;
                    row += data[source++] & 255;
                    target = row * imageWidth + x;
                    break;
                // Absolute runs copy pixels literally, one byte each for RLE8 or two nibbles per
                // byte for RLE4.
                default:
                    if (isRle8) {
                        for (int i = count; i != 0; i--) {
                            result[target++] = (byte)(data[source++] & 255);
                        }
                    } else {
                        int pair = 0;
                        for (int i = 0; i < count; i++) {
                            if ((i & 1) == 0) {
                                pair = data[source++] & 255;
                            }
                            result[target++] = (byte)((i & 1) == 1 ? pair & 15 : pair >> 4 & 15);
                        }
                    }
                    x += count;
                    // Absolute data is padded to an even byte count; RLE8 skips one byte after an
                    // odd count, and RLE4 after 5 nibbles (3 bytes, count & 3 = 1) or 6 nibbles (3
                    // bytes, count & 3 = 2), but not after 3 or 4 nibbles, which fill 2 bytes.
                    if (isRle8) {
                        if ((count & 1) == 1) {
                            source++;
                        }
                    } else if ((count & 3) == 1 || (count & 3) == 2) {
                        source++;
                    }
                    break;
                }
            }
        } catch {
        }
        // Any exception raised while decoding, such as an index running past data or result, ends
        // the loop quietly, so callers always receive the full-size buffer with whatever was
        // filled.
        return result;
    }
    /// <summary>
    /// At end of stream ReadByte returns -1, which this mask turns into 255, so reads past the end
    /// yield bytes of 255 rather than an error.
    /// </summary>
    private int ReadUnsignedByte(System.IO.Stream stream) {
        return stream.ReadByte() & 255;
    }
    /// <summary>
    /// Little-endian: the first byte is the low byte, so bytes 0x34, 0x12 give 0x1234.
    /// </summary>
    private int ReadUnsignedShort(System.IO.Stream stream) {
        int low = ReadUnsignedByte(stream);
        int high = ReadUnsignedByte(stream);
        return (high << 8 | low) & 65535;
    }
    private int ReadWord(System.IO.Stream stream) {
        return ReadUnsignedShort(stream);
    }
    /// <summary>
    /// Little-endian 32-bit read returned as a long in the range 0 to 4294967295.
    /// </summary>
    private long ReadUnsignedInt(System.IO.Stream stream) {
        int b0 = ReadUnsignedByte(stream);
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        // b3 << 24 is computed as an int and can be negative; converting it to long sign-extends
        // it, and the mask on the next line restores the unsigned value.
        long value = b3 << 24 | b2 << 16 | b1 << 8 | b0;
        return value & 4294967295L;
    }
    /// <summary>
    /// Same byte order as ReadUnsignedInt but kept as a signed int, so a height stored as
    /// 0xFFFFFFFF reads as -1.
    /// </summary>
    private int ReadInt(System.IO.Stream stream) {
        int b0 = ReadUnsignedByte(stream);
        int b1 = ReadUnsignedByte(stream);
        int b2 = ReadUnsignedByte(stream);
        int b3 = ReadUnsignedByte(stream);
        return b3 << 24 | b2 << 16 | b1 << 8 | b0;
    }
    private long ReadDWord(System.IO.Stream stream) {
        return ReadUnsignedInt(stream);
    }
    private int ReadLong(System.IO.Stream stream) {
        return ReadInt(stream);
    }
    /// <summary>
    /// Writes the image entries once, guarded by isSaved, and must run before ReleaseResources
    /// because WriteImageData reads pixels from the still-open reader and the palette from
    /// pixelData.
    /// </summary>
    internal override void Save() {
        int key = 3;
        if (!isSaved) {
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            Stream.jml(PdfNamedAction.b("", key), new NameToken(PdfNamedAction.b("", key)));
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(imageWidth));
            Stream.jml(PdfNamedAction.b("", key), new IntegerItem(imageHeight));
            WriteImageData();
            isSaved = true;
            // After the data is written the reader, entries and palette are released, so later
            // calls find isSaved set and do nothing.
            Stream.sdt(false);
            ReleaseResources();
        }
    }
    /// <summary>
    /// The argument is ignored; this overload behaves exactly like Save().
    /// </summary>
    internal override void Save(int value) {
        Save();
    }
    /// <summary>
    /// Disposes the reader and drops the entries dictionary and palette; each field is checked
    /// first, so the method can run when some are already null.
    /// </summary>
    private void ReleaseResources() {
        if (reader != null) {
            reader.Dispose();
            reader = null;
        }
        if (entries != null) {
            entries.Clear();
            entries = null;
        }
        if (pixelData != null) {
            pixelData = null;
        }
    }
}
