/*
 * Reads the header and first image file directory of TIFF data to learn the image size, resolution
 * and colour layout, and reports whether that combination is one the reader accepts. All parsing
 * happens in the constructor through ReadHeader, which fills the private fields; the public
 * properties and the private support checks only read them afterwards. Offsets inside the data are
 * taken relative to the stream position at construction, and multi-byte values follow the byte
 * order chosen by the header. IsTiff is a separate static check of the first two bytes.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Images;

internal class TiffImageReader
{
    private const ushort DefaultSamplesPerPixel = 1;

    private const ushort DefaultNumberOfInks = 4;

    /// <summary>
    /// Stream position where the TIFF data begins; every offset read from the file is added to it,
    /// so TIFF data that starts partway into a larger stream still resolves.
    /// </summary>
    private readonly long startPosition;

    /// <summary>
    /// Starts with one element and is replaced only by a non-empty array, so bitsPerSample[0] is
    /// always readable by the support checks.
    /// </summary>
    private ushort[] bitsPerSample = new ushort[1];

    /// <summary>
    /// Like the fields below, keeps its initial value when the matching tag is absent or ReadHeader
    /// stops at a bad magic number.
    /// </summary>
    private TiffCompressionCore compression = TiffCompressionCore.None;

    private uint height;

    private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;

    private ushort numberOfInks = 4;

    private TiffPhotometricInterpretationCore photometric = TiffPhotometricInterpretationCore.Unspecified;

    private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;

    private uint width;

    private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

    private double xResolution;

    private double yResolution;

    private ushort samplesPerPixel = 1;

    public TiffImageReader(byte[] data)
        :this(new MemoryStream(data))
    {
    }

    public TiffImageReader(Stream stream)
        :this(new DataReader(stream))
    {
    }

    /// <summary>
    /// Records the start position before parsing; once the constructor returns, the reader is left
    /// wherever parsing stopped.
    /// </summary>
    public TiffImageReader(DataReader reader)
    {
        startPosition = reader.yji().Position;
        ReadHeader(reader);
    }

    public int Width
    {
        get
        {
            // A zero or missing width falls back to 100, so callers never get a zero size; Height
            // does the same.
            return (int)((width == 0)?100u:width);
        }
    }

    public int Height
    {
        get
        {
            return (int)((height == 0)?100u:height);
        }
    }

    public double XResolution
    {
        get
        {
            return xResolution;
        }
    }

    public double YResolution
    {
        get
        {
            return yResolution;
        }
    }

    public bool IsResolutionSupported
    {
        get
        {
            // True only when the unit is None, Inch or Centimeter and at least one colour model
            // check passes; the checks run in order and the first match returns, e.g. 8-bit
            // BlackIsZero with no compression passes at IsGrayscaleSupported.
            if (resolutionUnit == TiffResolutionUnitCore.None || resolutionUnit == TiffResolutionUnitCore.Inch || resolutionUnit == TiffResolutionUnitCore.Centimeter)
            {
                if (IsBilevelSupported)
                {
                    return true;
                }
                if (IsGrayscaleSupported)
                {
                    return true;
                }
                if (IsPaletteSupported)
                {
                    return true;
                }
                if (IsRgbSupported)
                {
                    return true;
                }
                return IsCmykSupported;
            }
            return false;
        }
    }

    private bool IsBilevelSupported
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.MinIsWhite && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }
            // Zero bits per sample is accepted here as well as one.
            if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
            {
                return false;
            }
            if (compression != TiffCompressionCore.None && compression != TiffCompressionCore.PackBits && compression != TiffCompressionCore.Rle && compression != TiffCompressionCore.Ccitt3 && compression != TiffCompressionCore.Ccitt4 && compression != TiffCompressionCore.Lzw)
            {
                return false;
            }
            return true;
        }
    }

    private bool IsGrayscaleSupported
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.MinIsWhite && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }
            if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
            {
                return false;
            }
            if (compression != TiffCompressionCore.None && compression != TiffCompressionCore.Rle && compression != TiffCompressionCore.PackBits)
            {
                return false;
            }
            return true;
        }
    }

    private bool IsPaletteSupported
    {
        get
        {
            if (compression != TiffCompressionCore.None && compression != TiffCompressionCore.PackBits && compression != TiffCompressionCore.Lzw)
            {
                return false;
            }
            if (photometric != TiffPhotometricInterpretationCore.RgbPalette)
            {
                return false;
            }
            if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
            {
                return false;
            }
            return true;
        }
    }

    private bool IsRgbSupported
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.Rgb)
            {
                return false;
            }
            if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            {
                return false;
            }
            // Each sample needs its own entry: samplesPerPixel 3 requires three bitsPerSample
            // values, while the defaults of 1 and a one-element array also satisfy this.
            if (bitsPerSample.Length != samplesPerPixel)
            {
                return false;
            }
            if (!HasUniformBitsPerSample)
            {
                return false;
            }
            if (compression != TiffCompressionCore.None && compression != TiffCompressionCore.PackBits && compression != TiffCompressionCore.Lzw && compression != TiffCompressionCore.Jpeg)
            {
                return false;
            }
            return true;
        }
    }

    private bool IsCmykSupported
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.Cmyk)
            {
                return false;
            }
            if (planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            {
                return false;
            }
            if (inkSet != TiffInkSetCore.Cmyk)
            {
                return false;
            }
            // InkSet and NumberOfInks default to Cmyk and 4, so files without those tags pass
            // these two checks.
            if (numberOfInks != 4)
            {
                return false;
            }
            if (bitsPerSample.Length != samplesPerPixel)
            {
                return false;
            }
            if (!HasUniformBitsPerSample)
            {
                return false;
            }
            if (compression != TiffCompressionCore.None && compression != TiffCompressionCore.PackBits && compression != TiffCompressionCore.Lzw && compression != TiffCompressionCore.Jpeg)
            {
                return false;
            }
            return true;
        }
    }

    private bool HasUniformBitsPerSample
    {
        get
        {
            // Every sample must share the first sample's depth and that depth must be 8 or 16:
            // {8,8,8} gives true, while {8,8,16} and {4,4,4} give false.
            bool flag = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
            for (int i = 0; i < bitsPerSample.Length; i++)
            {
                flag = flag && bitsPerSample[i] == bitsPerSample[0];
            }
            return flag;
        }
    }

    private void ReadHeader(DataReader reader)
    {
        // Only 19789 selects big-endian; any other mark is read as little-endian, and a wrong
        // magic value then ends parsing with all defaults kept.
        short byteOrder = reader.yjm();
        bool bigEndian = byteOrder == 19789;
        ushort magic = ReadUInt16(reader, bigEndian);
        if (magic != 42)
        {
            return;
        }
        uint directoryOffset = ReadUInt32(reader, bigEndian);
        // Only the first directory is read; its offset is relative to startPosition.
        reader.yji().Position = startPosition + directoryOffset;
        ushort entryCount = ReadUInt16(reader, bigEndian);
        long position = reader.yji().Position;
        for (int i = 0; i < entryCount; i++)
        {
            // Each entry is 12 bytes, so the next entry's start is tracked separately and restored
            // on each pass, however far an out-of-line value read moved the stream.
            reader.yji().Position = position;
            position += 12L;
            ushort tag = ReadUInt16(reader, bigEndian);
            ushort type = ReadUInt16(reader, bigEndian);
            uint count = ReadUInt32(reader, bigEndian);
            // The last four bytes of an entry hold the value itself when it fits, otherwise an
            // offset to it: more than four byte or ASCII items, more than two shorts, more than
            // one long, or any rational, which needs eight bytes. For example a type 3 width with
            // count 1 is read in place, while a three-value bitsPerSample entry jumps to its
            // offset.
            if (((type == 1 || type == 2) && count > 4) || (type == 3 && count > 2) || (type == 4 && count > 1) || type == 5)
            {
                uint valueOffset = ReadUInt32(reader, bigEndian);
                reader.yji().Position = startPosition + valueOffset;
            }
            switch (tag)
            {
            case 256:
                // Width and height may be stored as short or long; any type other than 3 is read
                // as a 32-bit value.
                width = (type == 3) ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                break;
            case 257:
                height = (type == 3) ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                break;
            case 258:
                // The count must be positive and fit in the bytes left in the stream at two bytes
                // each; otherwise the tag is ignored and the previous array kept, so a corrupt
                // count cannot allocate a huge array.
                if (count > 0 && count <= (reader.yji().Length - reader.yji().Position) / 2)
                {
                    bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
                }
                break;
            case 259:
                // Enum casts are unchecked, so an unknown code is stored as it is and matches none
                // of the values the support checks accept.
                compression = (TiffCompressionCore)ReadUInt16(reader, bigEndian);
                break;
            case 262:
                photometric = (TiffPhotometricInterpretationCore)ReadUInt16(reader, bigEndian);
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
                planarConfiguration = (TiffPlanarConfigurationCore)ReadUInt16(reader, bigEndian);
                break;
            case 296:
                resolutionUnit = (TiffResolutionUnitCore)ReadUInt16(reader, bigEndian);
                break;
            case 332:
                inkSet = (TiffInkSetCore)ReadUInt16(reader, bigEndian);
                break;
            case 334:
                numberOfInks = ReadUInt16(reader, bigEndian);
                break;
            }
        }
    }

    public static bool IsTiff(byte[] data)
    {
        using (MemoryStream stream = new MemoryStream(data))
        {
            return IsTiff(stream);
        }
    }

    public static bool IsTiff(Stream stream)
    {
        // Accepts either byte-order mark as read by BinaryReader; the stream advances by two bytes
        // and is not rewound, and a stream shorter than two bytes throws.
        BinaryReader binaryReader = new BinaryReader(stream);
        short num = binaryReader.ReadInt16();
        if (num != 18761)
        {
            return num == 19789;
        }
        return true;
    }

    private static ushort ReadUInt16(DataReader reader, bool bigEndian)
    {
        ushort num = reader.yjn();
        // The raw value is passed through EndianConverter.yjb when the header chose little-endian;
        // ReadUInt32 and ReadUInt16Array follow the same rule.
        if (!bigEndian)
        {
            num = EndianConverter.yjb(num);
        }
        return num;
    }

    private static uint ReadUInt32(DataReader reader, bool bigEndian)
    {
        uint num = reader.yjl();
        if (!bigEndian)
        {
            num = EndianConverter.yjb(num);
        }
        return num;
    }

    private static ushort[] ReadUInt16Array(DataReader reader, bool bigEndian, uint count)
    {
        ushort[] array = new ushort[count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ReadUInt16(reader, bigEndian);
        }
        return array;
    }

    private static double ReadRational(DataReader reader, bool bigEndian)
    {
        uint num = ReadUInt32(reader, bigEndian);
        uint num2 = ReadUInt32(reader, bigEndian);
        // A zero denominator yields 0.0 instead of dividing: 300/1 gives 300.0, 72/0 gives 0.0.
        if (num2 == 0)
        {
            return 0.0;
        }
        return (double)num / num2;
    }
}
