using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// Reads only the first image directory of a TIFF header, recording size, resolution and colour
/// layout so callers can decide whether the image is supported.
/// </summary>
internal class TiffDecoder
{
    /// <summary>The stream offset at which the TIFF begins.</summary> 
    private readonly long startOffset;

    /// <summary>The total height of the image in pixels.</summary> 
    private uint imageLength;

    /// <summary>The total width of the image in pixels.</summary> 
    private uint imageWidth;

    /// <summary>The horizontal resolution of the image in pixels per resolution unit.</summary> 
    private double xResolution;

    /// <summary>The vertical resolution of the image in pixels per resolution unit.</summary> 
    private double yResolution;

    /// <summary>The number of bits per sample for each component of the pixel.</summary>  
    private ushort[] bitsPerSample = new ushort[1];

    /// <summary>The type of compression used to store the image.</summary> 
    private TiffCompressionCore compression = TiffCompressionCore.None;

    /// <summary>Indicates the inks used to separate a CMYK image.</summary> 
    private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;

    /// <summary>The number of inks used in a separated image.</summary> 
    private ushort numberOfInks = 4;

    /// <summary>The type of color space represented by the pixels.</summary> 
    private TiffPhotometricInterpretationCore photometricInterpretation = TiffPhotometricInterpretationCore.Unspecified;

    /// <summary>The organization of the image's pixel data.</summary> 
    private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;

    /// <summary>The unit of measure for the horizontal and vertical resolutions.</summary> 
    private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

    /// <summary>The number of components in each pixel.</summary>  
    private ushort samplesPerPixel = 1;

    /// <summary>
    /// Initializes a new instance of the <see cref="TiffDecoder"/>.
    /// </summary>
    /// <param name="data">An array of bytes representing the TIFF image.</param>
    public TiffDecoder(byte[] data)
        : this(new MemoryStream(data))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TiffDecoder"/>.
    /// </summary>
    /// <param name="stream">A stream representing the TIFF image.</param>
    public TiffDecoder(Stream stream)
        : this(new BigEndianReader3(stream))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TiffDecoder"/>.
    /// </summary>
    /// <param name="reader">A <see cref="BigEndianReader3"/> initialized for the TIFF image.</param>
    public TiffDecoder(BigEndianReader3 reader)
    {
        // Offsets inside a TIFF count from the start of the TIFF, so the starting position is kept
        // to let the image sit inside a larger stream.
        this.startOffset = reader.BaseStream.Position;
        this.ReadImageInfo(reader);
    }

    /// <summary>
    /// Gets the total width of the image in pixels.
    /// </summary>
    public int ImageWidth
    {
        get
        {
            // Zero means the width tag was absent or the header was rejected before any tag was
            // read; 100 is reported instead.
            if (0u == this.imageWidth)
            {
                return 100;
            }
            else
            {
                return (int)this.imageWidth;
            }
        }
    }

    /// <summary>
    /// Gets the total height of the image in pixels.
    /// </summary>
    public int ImageLength
    {
        get
        {
            // Zero means the length tag was absent or the header was rejected before any tag was
            // read; 100 is reported instead.
            if (0u == this.imageLength)
            {
                return 100;
            }
            else
            {
                return (int)this.imageLength;
            }
        }
    }

    /// <summary>
    /// Gets the horizontal resolution of the image in pixels per resolution unit.
    /// </summary>
    public double XResolution
    {
        get { return this.xResolution; }
    }

    /// <summary>
    /// Gets the vertical resolution of the image in pixels per resolution unit.
    /// </summary>
    public double YResolution
    {
        get { return this.yResolution; }
    }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating whether the TIFF image can be saved as an
    /// interpreted image.
    /// </summary>
    public bool IsResolutionValid()
    {
        // Only these three units are accepted; the image then has to match at least one of the
        // supported colour layouts.
        if (this.resolutionUnit != TiffResolutionUnitCore.None
            && this.resolutionUnit != TiffResolutionUnitCore.Inch
            && this.resolutionUnit != TiffResolutionUnitCore.Centimeter)
        {
            return false;
        }

        return this.IsBilevel
            || this.IsGrayscale
            || this.IsPalettized
            || this.IsRgb
            || this.IsCmyk;
    }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating whether the TIFF image is bilevel.
    /// </summary>
    private bool IsBilevel
    {
        get
        {
            if (this.photometricInterpretation != 0
                && this.photometricInterpretation != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }

            if (this.bitsPerSample[0] != 0 && this.bitsPerSample[0] != 1)
            {
                return false;
            }

            return this.compression == TiffCompressionCore.None
                || this.compression == TiffCompressionCore.Rle
                || this.compression == TiffCompressionCore.Ccitt3
                || this.compression == TiffCompressionCore.Ccitt4
                || this.compression == TiffCompressionCore.Lzw
                || this.compression == TiffCompressionCore.PackBits;
        }
    }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating whether the TIFF image is grey scale.
    /// </summary>
    private bool IsGrayscale
    {
        get
        {
            if (this.photometricInterpretation != 0
                && this.photometricInterpretation != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }

            if (this.bitsPerSample[0] != 4
                && this.bitsPerSample[0] != 8
                && this.bitsPerSample[0] != 16)
            {
                return false;
            }

            return this.compression == TiffCompressionCore.None
                || this.compression == TiffCompressionCore.Rle
                || this.compression == TiffCompressionCore.PackBits;
        }
    }

    /// <summary>
    /// Gets a <see cref="bool"/> indicating whether the TIFF image is palettized.
    /// </summary>
    private bool IsPalettized
    {
        get
        {
            if (this.photometricInterpretation != TiffPhotometricInterpretationCore.RgbPalette)
            {
                return false;
            }

            if (this.bitsPerSample[0] != 1
                && this.bitsPerSample[0] != 4
                && this.bitsPerSample[0] != 8)
            {
                return false;
            }

            return this.compression == TiffCompressionCore.None
                || this.compression == TiffCompressionCore.Lzw
                || this.compression == TiffCompressionCore.PackBits;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the image is RGB.
    /// </summary>
    private bool IsRgb
    {
        get
        {
            if (this.photometricInterpretation != TiffPhotometricInterpretationCore.Rgb)
            {
                return false;
            }

            if (this.planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            {
                return false;
            }

            // Each sample must have its own bits-per-sample entry, for example three entries for
            // three samples.
            if (this.bitsPerSample.Length != this.samplesPerPixel)
            {
                return false;
            }

            if (!this.HasSupportedBitsPerSample)
            {
                return false;
            }

            return this.compression == TiffCompressionCore.None
                || this.compression == TiffCompressionCore.Lzw
                || this.compression == TiffCompressionCore.Jpeg
                || this.compression == TiffCompressionCore.PackBits;
        }
    }

    /// <summary>
    /// Gets a value indicating whether the image is CMYK.
    /// </summary>
    private bool IsCmyk
    {
        get
        {
            if (this.photometricInterpretation != TiffPhotometricInterpretationCore.Cmyk)
            {
                return false;
            }

            if (this.planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            {
                return false;
            }

            if (this.inkSet != TiffInkSetCore.Cmyk)
            {
                return false;
            }

            if (this.numberOfInks != 4)
            {
                return false;
            }

            if (this.bitsPerSample.Length != this.samplesPerPixel)
            {
                return false;
            }

            if (!this.HasSupportedBitsPerSample)
            {
                return false;
            }

            return this.compression == TiffCompressionCore.None
                || this.compression == TiffCompressionCore.Lzw
                || this.compression == TiffCompressionCore.Jpeg
                || this.compression == TiffCompressionCore.PackBits;
        }
    }

    /// <summary>
    /// Gets a value indicating whether every component uses the same sample size
    /// of 8 or 16 bits.
    /// </summary>
    private bool HasSupportedBitsPerSample
    {
        get
        {
            // Once a mismatch is found the result stays false. For example, {8,8,8} passes, while
            // {8,16,8} and {4,4,4} fail.
            bool result = this.bitsPerSample[0] == 8 || this.bitsPerSample[0] == 16;

            for (int i = 0; i < this.bitsPerSample.Length; i++)
            {
                if (result)
                {
                    result = this.bitsPerSample[i] == this.bitsPerSample[0];
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Parses the image data from the TIFF image.
    /// </summary>
    private void ReadImageInfo(BigEndianReader3 reader)
    {
        // The byte-order mark is read as big-endian. "MM" (0x4D4D) selects big-endian and any
        // other value is treated as little-endian.
        short byteOrder = reader.ReadBigEndianInt16();
        bool isBigEndian = byteOrder == 0x4D4D;
        ushort magic = ReadUInt16(reader, isBigEndian);

        // With a bad magic number every field keeps its default, so width and length are reported
        // as 100.
        if (magic != 42)
        {
            return;
        }

        uint directoryOffset = ReadUInt32(reader, isBigEndian);
        // The directory offset counts from the start of the TIFF, not from the start of the
        // stream.
        reader.BaseStream.Position = this.startOffset + directoryOffset;
        ushort entryCount = ReadUInt16(reader, isBigEndian);
        long entryPosition = reader.BaseStream.Position;

        for (int i = 0; i < entryCount; i++)
        {
            // Each entry is 12 bytes: a 2-byte tag, a 2-byte type, a 4-byte count and a 4-byte
            // value or offset. The position is reset on each pass because reading a value can move
            // the stream elsewhere.
            reader.BaseStream.Position = entryPosition;
            entryPosition += 12L;

            ushort tag = ReadUInt16(reader, isBigEndian);
            ushort fieldType = ReadUInt16(reader, isBigEndian);
            uint count = ReadUInt32(reader, isBigEndian);

            bool valueIsOffset;
            // The value is stored inline when it fits in 4 bytes. That means up to 4 one-byte
            // items, up to 2 shorts or 1 long. A rational takes 8 bytes, so it is always stored at
            // an offset.
            switch (fieldType)
            {
                case 1:
                case 2:
                    valueIsOffset = count > 4u;
                    break;
                case 3:
                    valueIsOffset = count > 2u;
                    break;
                case 4:
                    valueIsOffset = count > 1u;
                    break;
                case 5:
                    valueIsOffset = true;
                    break;
                // For types not listed here, the value is read from the inline 4-byte field.
                default:
                    valueIsOffset = false;
                    break;
            }

            // After this step the stream points at the value, either at the offset it names or
            // still at the inline field.
            if (valueIsOffset)
            {
                uint valueOffset = ReadUInt32(reader, isBigEndian);
                reader.BaseStream.Position = this.startOffset + valueOffset;
            }

            switch (tag)
            {
                case 256:
                    // A SHORT field (type 3) holds 2 bytes and any other type is read as 4 bytes.
                    this.imageWidth = fieldType == 3 ? ReadUInt16(reader, isBigEndian) : ReadUInt32(reader, isBigEndian);
                    break;

                case 257:
                    this.imageLength = fieldType == 3 ? ReadUInt16(reader, isBigEndian) : ReadUInt32(reader, isBigEndian);
                    break;

                case 258:
                    // The count is capped by the bytes left in the stream, so a corrupt count
                    // cannot force a huge allocation. For example, with 100 bytes left at most 50
                    // entries are read. A zero count keeps the default one-element array, so index
                    // 0 always exists.
                    if (count > 0u && count <= (reader.BaseStream.Length - reader.BaseStream.Position) / 2L)
                    {
                        this.bitsPerSample = ReadUInt16Array(reader, isBigEndian, count);
                    }
                    break;

                case 259:
                    this.compression = (TiffCompressionCore)ReadUInt16(reader, isBigEndian);
                    break;

                case 262:
                    this.photometricInterpretation = (TiffPhotometricInterpretationCore)ReadUInt16(reader, isBigEndian);
                    break;

                case 277:
                    this.samplesPerPixel = ReadUInt16(reader, isBigEndian);
                    break;

                case 282:
                    this.xResolution = ReadRational(reader, isBigEndian);
                    break;

                case 283:
                    this.yResolution = ReadRational(reader, isBigEndian);
                    break;

                case 284:
                    this.planarConfiguration = (TiffPlanarConfigurationCore)ReadUInt16(reader, isBigEndian);
                    break;

                case 296:
                    this.resolutionUnit = (TiffResolutionUnitCore)ReadUInt16(reader, isBigEndian);
                    break;

                case 332:
                    this.inkSet = (TiffInkSetCore)ReadUInt16(reader, isBigEndian);
                    break;

                case 334:
                    this.numberOfInks = ReadUInt16(reader, isBigEndian);
                    break;
            }
        }
    }

    /// <summary>
    /// Determines whether the specified data is TIFF data.
    /// </summary>
    public static bool IsTiffFile(byte[] data)
    {
        // The temporary stream is disposed once the check returns.
        using (MemoryStream stream = new MemoryStream(data))
        {
            return TiffDecoder.IsTiffFile(stream);
        }
    }

    /// <summary>
    /// Determines whether the specified stream contains TIFF image data.
    /// </summary>
    public static bool IsTiffFile(Stream stream)
    {
        // Only the two-byte mark is checked: "II" (0x4949) or "MM" (0x4D4D).
        BinaryReader reader = new BinaryReader(stream);
        short num = reader.ReadInt16();

        if (0x4949 != num)
        {
            return (0x4d4d == num);
        }
        return true;
    }

    /// <summary>
    /// Reads a 2 byte value from the stream.
    /// </summary>
    /// <param name="reader">The <see cref="BigEndianReader3"/>.</param>
    /// <param name="isBigEndian">Indicates whether the stream uses big-endian encoding.</param>
    private static ushort ReadUInt16(BigEndianReader3 reader, bool isBigEndian)
    {
        // The reader always returns big-endian values, so little-endian values are swapped back.
        // For example, the bytes 2A 00 are read as 0x2A00 and swapped to 42.
        ushort value = reader.ReadBigEndianUInt16();
        if (!isBigEndian)
        {
            value = BitUtilities.SwapBytes(value);
        }
        return value;
    }

    /// <summary>
    /// Reads a 4 byte value from the stream.
    /// </summary>
    /// <param name="reader">The <see cref="BigEndianReader3"/>.</param>
    /// <param name="isBigEndian">Indicates whether the stream uses big-endian encoding.</param>
    private static uint ReadUInt32(BigEndianReader3 reader, bool isBigEndian)
    {
        uint value = reader.ReadBigEndianUInt32();
        if (!isBigEndian)
        {
            value = BitUtilities.SwapBytes(value);
        }
        return value;
    }

    /// <summary>
    /// Reads an array of shorts from the stream.
    /// </summary>
    /// <param name="reader">The <see cref="BigEndianReader3"/>.</param>
    /// <param name="isBigEndian">Indicates whether the stream uses big-endian encoding.</param>
    /// <param name="length">The array length.</param> 
    private static ushort[] ReadUInt16Array(BigEndianReader3 reader, bool isBigEndian, uint length)
    {
        // The caller has already bounded the length by the bytes remaining in the stream.
        ushort[] values = new ushort[(int)length];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = ReadUInt16(reader, isBigEndian);
        }
        return values;
    }

    /// <summary>
    /// Reads a rational value from the stream.
    /// </summary>
    /// <param name="reader">The <see cref="BigEndianReader3"/>.</param>
    /// <param name="isBigEndian">Indicates whether the stream uses big-endian encoding.</param>
    private static double ReadRational(BigEndianReader3 reader, bool isBigEndian)
    {
        uint numerator = ReadUInt32(reader, isBigEndian);
        uint denominator = ReadUInt32(reader, isBigEndian);

        // A zero denominator gives a resolution of 0 instead of throwing DivideByZeroException.
        if (denominator == 0u)
        {
            return 0.0;
        }

        return (double)numerator / denominator;
    }
}
