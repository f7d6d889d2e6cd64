/*
 * Reads the TIFF header and first image file directory, then reports the image size, the
 * resolution and whether the image layout passes the support checks. The constructor records the
 * stream's starting position and parses at once, so every property reflects state fixed at
 * construction. Each offset read from the file is added to that start position. Recognised tags
 * overwrite fields, and any absent tag keeps its initializer default. HasValidResolution combines
 * the resolution unit with five layout checks on photometric interpretation, sample sizes and
 * compression.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffReader
{
    /// <summary>
    /// These defaults stand in for omitted tags: a one-entry bits-per-sample array, and four inks,
    /// which the CMYK check requires.
    /// </summary>
    private const ushort DefaultBitsPerSampleLength = 1;
    private const ushort DefaultNumberOfInks = 4;
    /// <summary>
    /// The IFD offset and out-of-line value offsets are added to this, so TIFF data that begins
    /// mid-stream still resolves.
    /// </summary>
    private readonly long startPosition;

    private uint imageLength; // May be 0, meaning unknown.
    private uint imageWidth; // May be 0, meaning unknown.
    private double xResolution;
    private double yResolution;

    /// <summary>
    /// A fresh MemoryStream starts at position 0, so file offsets count from the start of the
    /// array.
    /// </summary>
    public TiffReader(byte[] data) : this(new System.IO.MemoryStream(data))
    {
    }

    public TiffReader(System.IO.Stream stream) : this(new ChunkReader(stream))
    {
    }

    /// <summary>
    /// Defaults to a single zero entry, which keeps index 0 readable when tag 258 is absent and
    /// which the bilevel check accepts alongside 1.
    /// </summary>
    private ushort[] bitsPerSample = new ushort[DefaultBitsPerSampleLength];
    private TiffCompressionCore compression = TiffCompressionCore.None;
    private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;
    private ushort numberOfInks = DefaultNumberOfInks;
    private TiffPhotometricInterpretationCore photometric = TiffPhotometricInterpretationCore.Unspecified;
    private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;
    private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

    private ushort samplesPerPixel = 1; // Default.

    /// <summary>
    /// The start position is captured before Parse moves the stream; afterwards the stream is left
    /// wherever parsing stopped.
    /// </summary>
    public TiffReader(ChunkReader reader)
    {
        startPosition = reader.aayk().Position;
        Parse(reader);
    }

    public int Height
    {
        // Falls back to 100 when the stored value is zero, whether the tag was absent or held 0.
        get { return imageWidth > 0 ? (int) imageWidth : 100; }
    }

    public int Width
    {
        get { return imageLength > 0 ? (int) imageLength : 100; }
    }

    public double GetXResolution
    {
        get { return xResolution; }
    }

    public double GetYResolution
    {
        get { return yResolution; }
    }

    public bool HasValidResolution
    {
        get
        {
            // A missing tag 296 keeps the inch default; the resolution values themselves are never
            // checked, so a zero from an absent or zero-denominator tag still passes.
            if (resolutionUnit != TiffResolutionUnitCore.None &&
                resolutionUnit != TiffResolutionUnitCore.Inch &&
                resolutionUnit != TiffResolutionUnitCore.Centimeter)
                return false;

            return IsSupportedBilevel() || IsSupportedGrayscale() || IsSupportedPalette() ||
                   IsSupportedRgb() || IsSupportedCmyk();
        }
    }

    private bool IsSupportedBilevel()
    {
        if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero &&
            photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            return false;
        // A missing tag 258 leaves the default 0, which passes here.
        if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
            return false;
        return compression == TiffCompressionCore.None ||
               compression == TiffCompressionCore.Rle ||
               compression == TiffCompressionCore.Ccitt3 ||
               compression == TiffCompressionCore.Ccitt4 ||
               compression == TiffCompressionCore.Lzw ||
               compression == TiffCompressionCore.PackBits;
    }

    private bool IsSupportedGrayscale()
    {
        if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero &&
            photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            return false;
        // Only the first bits-per-sample entry is examined, here and in the palette check.
        if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
            return false;
        return compression == TiffCompressionCore.None ||
               compression == TiffCompressionCore.Rle ||
               compression == TiffCompressionCore.PackBits;
    }

    private bool IsSupportedPalette()
    {
        if (photometric != TiffPhotometricInterpretationCore.RgbPalette)
            return false;
        if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
            return false;
        return compression == TiffCompressionCore.None ||
               compression == TiffCompressionCore.Lzw ||
               compression == TiffCompressionCore.PackBits;
    }

    private bool IsSupportedRgb()
    {
        if (photometric != TiffPhotometricInterpretationCore.Rgb)
            return false;
        if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            return false;
        // With bits {8,8,8}, an absent tag 277 leaves samplesPerPixel at 1 and fails this length
        // test; {8,8,16} fails the uniformity test below.
        if (bitsPerSample.Length != samplesPerPixel)
            return false;
        if (!HasUniformBitsPerSample())
            return false;
        return compression == TiffCompressionCore.None ||
               compression == TiffCompressionCore.Lzw ||
               compression == TiffCompressionCore.Jpeg ||
               compression == TiffCompressionCore.PackBits;
    }

    private bool IsSupportedCmyk()
    {
        if (photometric != TiffPhotometricInterpretationCore.Cmyk)
            return false;
        if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            return false;
        // Missing ink-set and ink-count tags keep the CMYK and four defaults, so only explicit
        // other values reject the image.
        if (inkSet != TiffInkSetCore.Cmyk)
            return false;
        if (numberOfInks != DefaultNumberOfInks)
            return false;
        if (bitsPerSample.Length != samplesPerPixel)
            return false;
        if (!HasUniformBitsPerSample())
            return false;
        return compression == TiffCompressionCore.None ||
               compression == TiffCompressionCore.Lzw ||
               compression == TiffCompressionCore.Jpeg ||
               compression == TiffCompressionCore.PackBits;
    }

    private bool HasUniformBitsPerSample()
    {
        // Starts true only when the first entry is 8 or 16, then ANDs in each entry's equality
        // with it: {16,16,16} gives true, {4,4,4} false.
        bool same = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
        for (int i = 0; i < bitsPerSample.Length; i++)
            same = same && bitsPerSample[i] == bitsPerSample[0];
        return same;
    }

    private void Parse(ChunkReader reader)
    {
        // TIFF files start with 49 49 or 4D 4D.
        short byteOrder = reader.aayo();
        // Any byte-order word other than 0x4D4D is treated as little-endian.
        bool bigEndian = (byteOrder == 0x4D4D);
        ushort magic = ReadUInt16(reader, bigEndian);
        // Any other value returns with every field still at its default and no exception.
        if (magic != 42)
            return;

        uint ifdOffset = ReadUInt32(reader, bigEndian);
        // The IFD offset counts from startPosition, not from the stream's origin.
        reader.aayk().Position = startPosition + ifdOffset;
        ushort entryCount = ReadUInt16(reader, bigEndian); // Number of entries.
        // Entries follow the two-byte count; each is 12 bytes: tag, type, count and a four-byte
        // value-or-offset field.
        long entryPosition = reader.aayk().Position;
        // For each IFD entry...
        for (int i = 0; i < entryCount; i++)
        {
            // Reseeking each pass is needed because reading an out-of-line value moves the stream;
            // entryPosition is advanced first so it already points at the next entry.
            reader.aayk().Position = entryPosition;
            entryPosition += 12;

            ushort tag = ReadUInt16(reader, bigEndian);
            ushort type = ReadUInt16(reader, bigEndian);
            uint count = ReadUInt32(reader, bigEndian);

            // Values too big for the four-byte field sit at an offset: over 4 bytes, over 2
            // shorts, over 1 long, or any type 5 rational. Example: type 3 with count 3 needs 6
            // bytes and is read at the offset, while count 1 is read in place.
            if (((type == 1 || type == 2) && count > 4) ||
                (type == 3 && count > 2) ||
                (type == 4 && count > 1) ||
                type == 5)
            {
                uint valueOffset = ReadUInt32(reader, bigEndian);
                reader.aayk().Position = startPosition + valueOffset;
            }

            // Unlisted tags are skipped; the enum casts accept any number, and values the checks
            // do not name make those checks false.
            switch (tag)
            {
                case 256:
                    // Type 3 is read as 16 bits and any other type as 32 bits.
                    imageWidth = (type == 3
                        ? ReadUInt16(reader, bigEndian)
                        : ReadUInt32(reader, bigEndian));
                    break;
                case 257:
                    imageLength = (type == 3
                        ? ReadUInt16(reader, bigEndian)
                        : ReadUInt32(reader, bigEndian));
                    break;
                case 258:
                    // Replaces the default array, so the checks see exactly count entries.
                    bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
                    break;
                case 259:
                    compression = (TiffCompressionCore) ReadUInt16(reader, bigEndian);
                    break;
                case 262:
                    photometric = (TiffPhotometricInterpretationCore) ReadUInt16(reader, bigEndian);
                    break;
                case 277:
                    samplesPerPixel = ReadUInt16(reader, bigEndian);
                    break;
                case 282:
                    xResolution = ReadRational(reader, bigEndian);
                    break;
                case 283:
                    yResolution = ReadRational(reader, bigEndian);
                    break;
                case 284:
                    planarConfiguration = (TiffPlanarConfigurationCore) ReadUInt16(reader, bigEndian);
                    break;
                case 296:
                    resolutionUnit = (TiffResolutionUnitCore) ReadUInt16(reader, bigEndian);
                    break;
                case 332:
                    inkSet = (TiffInkSetCore) ReadUInt16(reader, bigEndian);
                    break;
                case 334:
                    numberOfInks = ReadUInt16(reader, bigEndian);
                    break;
            }
        }
    }

    public static bool IsTiffData(byte[] data)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
            return IsTiffStream(stream);
    }

    public static bool IsTiffStream(System.IO.Stream stream)
    {
        System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream);
        // Each marker's two bytes are equal, so the Int16 reads as 0x4949 or 0x4D4D in either byte
        // order. The stream is left two bytes further on, and fewer than two bytes makes ReadInt16
        // throw EndOfStreamException.
        short byteOrder = binaryReader.ReadInt16();
        if (byteOrder != 0x4949)
            return (byteOrder == 0x4D4D);

        return true;
    }

    private static ushort ReadUInt16 (ChunkReader reader, bool bigEndian)
    {
        ushort value = reader.aayp();
        // The raw value is returned unchanged for big-endian data and passed through
        // ByteFlags.aayd otherwise.
        return (bigEndian ? value : ByteFlags.aayd(value));
    }

    private static uint ReadUInt32 (ChunkReader reader, bool bigEndian)
    {
        uint value = reader.aayn();
        return (bigEndian ? value : ByteFlags.aayd(value));
    }

    private static ushort[] ReadUInt16Array (ChunkReader reader, bool bigEndian, uint count)
    {
        System.IO.Stream stream = reader.aayk();
        long remaining = stream.Length - stream.Position;
        // Checks that count two-byte values fit before allocating: with 5 bytes left, count 3
        // gives 3 > 2 and throws, while count 2 passes. The exception propagates out of the
        // constructor.
        if (remaining < 0 || count > remaining / 2)
            throw new EndOfStreamException();
        var values = new ushort[count];
        for (int i = 0; i < values.Length; i++)
            values[i] = ReadUInt16(reader, bigEndian);
        return values;
    }

    private static double ReadRational (ChunkReader reader, bool bigEndian)
    {
        uint numerator = ReadUInt32(reader, bigEndian);
        uint denominator = ReadUInt32(reader, bigEndian);
        // A zero denominator yields 0 rather than infinity or NaN; 300/1 gives 300.0.
        return (denominator == 0 ? 0 : (double) numerator/denominator);
    }
}
