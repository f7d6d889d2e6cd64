/*
 * Reads the header and first image directory of a TIFF image when constructed, and exposes its
 * size, resolution and whether its layout is one this reader accepts. Each constructor funnels
 * into the one taking a BigEndianReader2, which records the stream start and calls ReadHeader
 * once. ReadHeader fills the private fields, which start with defaults so that absent tags still
 * leave usable values. The private Is* properties judge those fields together, and
 * HasValidResolution combines them. The static IsTiff checks only the leading bytes and needs no
 * instance.
 */
using LanvoDex.General.Paper.Drawing.Images;
using System.IO;

internal class TiffReader
{
    /// <summary>
    /// Stream position where the TIFF data begins; directory and value offsets from the file are
    /// added to it, so the image can sit inside a larger stream.
    /// </summary>
    private readonly long startPosition;

    private uint height;

    private uint width;

    private double xResolution;

    private double yResolution;

    /// <summary>
    /// Starts as a single zero entry, so index 0 is always readable even when tag 258 is missing or
    /// rejected; the Is* checks rely on this.
    /// </summary>
    private ushort[] bitsPerSample = new ushort[1];

    private TiffCompressionCore compression = TiffCompressionCore.None;

    /// <summary>
    /// These defaults match what IsCmyk requires, so a CMYK image without ink tags still passes.
    /// </summary>
    private TiffInkSetCore inkSet = TiffInkSetCore.Cmyk;

    private ushort numberOfInks = 4;

    private TiffPhotometricInterpretationCore photometric = TiffPhotometricInterpretationCore.Unspecified;

    private TiffPlanarConfigurationCore planarConfiguration = TiffPlanarConfigurationCore.Chunky;

    private TiffResolutionUnitCore resolutionUnit = TiffResolutionUnitCore.Inch;

    private ushort samplesPerPixel = 1;

    /// <summary>
    /// Wraps the bytes in a MemoryStream; parsing happens in the constructor chain, so the object
    /// is ready once built.
    /// </summary>
    public TiffReader(byte[] A_0)
        : this(new MemoryStream(A_0))
    {
    }

    public TiffReader(Stream A_0)
        : this(new BigEndianReader2(A_0))
    {
    }

    public TiffReader(BigEndianReader2 A_0)
    {
        startPosition = A_0.BaseStream.Position;
        ReadHeader(A_0);
    }

    public int Width
    {
        get
        {
            // A missing or zero width reports 100 instead of 0; Height does the same.
            if (width == 0)
            {
                return 100;
            }
            return (int)width;
        }
    }

    public int Height
    {
        get
        {
            if (height == 0)
            {
                return 100;
            }
            return (int)height;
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

    public bool HasValidResolution
    {
        get
        {
            // Any other unit value rejects the image before its layout is looked at; otherwise at
            // least one of the five layout checks must hold.
            if (resolutionUnit != TiffResolutionUnitCore.None && resolutionUnit != TiffResolutionUnitCore.Inch && resolutionUnit != TiffResolutionUnitCore.Centimeter)
            {
                return false;
            }
            if (IsBilevel)
            {
                return true;
            }
            if (IsGrayscale)
            {
                return true;
            }
            if (IsPalette)
            {
                return true;
            }
            if (IsRgb)
            {
                return true;
            }
            return IsCmyk;
        }
    }

    private bool IsBilevel
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }
            // Any first sample width other than 1, or 0 when the tag is absent, makes this check fail.
            if (bitsPerSample[0] != 0 && bitsPerSample[0] != 1)
            {
                return false;
            }
            if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Rle || compression == TiffCompressionCore.Ccitt3 || compression == TiffCompressionCore.Ccitt4 || compression == TiffCompressionCore.Lzw)
            {
                return true;
            }
            return compression == TiffCompressionCore.PackBits;
        }
    }

    private bool IsGrayscale
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.WhiteIsZero && photometric != TiffPhotometricInterpretationCore.BlackIsZero)
            {
                return false;
            }
            // Only the first entry is tested, and it must be 4, 8 or 16 bits.
            if (bitsPerSample[0] != 4 && bitsPerSample[0] != 8 && bitsPerSample[0] != 16)
            {
                return false;
            }
            if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Rle)
            {
                return true;
            }
            return compression == TiffCompressionCore.PackBits;
        }
    }

    private bool IsPalette
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.RgbPalette)
            {
                return false;
            }
            if (bitsPerSample[0] != 1 && bitsPerSample[0] != 4 && bitsPerSample[0] != 8)
            {
                return false;
            }
            if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw)
            {
                return true;
            }
            return compression == TiffCompressionCore.PackBits;
        }
    }

    private bool IsRgb
    {
        get
        {
            if (photometric != TiffPhotometricInterpretationCore.Rgb || planarConfiguration != TiffPlanarConfigurationCore.Chunky)
            {
                return false;
            }
            // Needs one bits-per-sample entry per sample, for example samplesPerPixel 3 with [8,
            // 8, 8]; the default single-entry array fails here for three samples.
            if (bitsPerSample.Length != samplesPerPixel || !HasUniformBitsPerSample)
            {
                return false;
            }
            if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw || compression == TiffCompressionCore.Jpeg)
            {
                return true;
            }
            return compression == TiffCompressionCore.PackBits;
        }
    }

    private bool IsCmyk
    {
        get
        {
            // Besides the CMYK photometric value, the ink set and ink count must keep their CMYK
            // values.
            if (photometric != TiffPhotometricInterpretationCore.Cmyk || planarConfiguration != TiffPlanarConfigurationCore.Chunky || inkSet != TiffInkSetCore.Cmyk)
            {
                return false;
            }
            if (numberOfInks != 4 || bitsPerSample.Length != samplesPerPixel || !HasUniformBitsPerSample)
            {
                return false;
            }
            if (compression == TiffCompressionCore.None || compression == TiffCompressionCore.Lzw || compression == TiffCompressionCore.Jpeg)
            {
                return true;
            }
            return compression == TiffCompressionCore.PackBits;
        }
    }

    private bool HasUniformBitsPerSample
    {
        get
        {
            // Starts true only for 8 or 16 bits, then ANDs in whether each entry equals the first:
            // [8, 8, 8] gives true, while [8, 8, 16] and [4, 4, 4] give false.
            bool result = bitsPerSample[0] == 8 || bitsPerSample[0] == 16;
            for (int i = 0; i < bitsPerSample.Length; i++)
            {
                result = result && bitsPerSample[i] == bitsPerSample[0];
            }
            return result;
        }
    }

    private void ReadHeader(BigEndianReader2 A_0)
    {
        short byteOrder = A_0.ReadInt16();
        // When the first two bytes equal 19789, every later read goes through the byte swap in
        // ReadShort and ReadLong.
        bool swap = byteOrder == 19789;
        ushort magic = ReadShort(A_0, swap);
        // Any other value leaves all fields at their defaults, so the reader reports 100 by 100
        // without an error.
        if (magic != 42)
        {
            return;
        }
        uint directoryOffset = ReadLong(A_0, swap);
        // The directory offset counts from startPosition, not from the start of the stream.
        A_0.BaseStream.Position = startPosition + directoryOffset;
        ushort entryCount = ReadShort(A_0, swap);
        long entryPosition = A_0.BaseStream.Position;
        for (int i = 0; i < entryCount; i++)
        {
            // Reading a value may seek elsewhere, so each entry restarts from its own slot; an
            // entry is 12 bytes: tag, type, count and a 4-byte value field.
            A_0.BaseStream.Position = entryPosition;
            entryPosition += 12L;
            ushort tag = ReadShort(A_0, swap);
            ushort type = ReadShort(A_0, swap);
            uint count = ReadLong(A_0, swap);
            // Values too big for the 4-byte field are stored elsewhere and the field holds their
            // offset: one-byte items past a count of 4, two-byte items past 2, four-byte items
            // past 1, and type 5 always, since ReadRational takes 8 bytes. For example, type 3
            // with count 3 needs 6 bytes and is read through the offset.
            if (((type == 1 || type == 2) && count > 4) || (type == 3 && count > 2) || (type == 4 && count > 1) || type == 5)
            {
                uint valueOffset = ReadLong(A_0, swap);
                A_0.BaseStream.Position = startPosition + valueOffset;
            }
            switch (tag)
            {
                case 256:
                    // A type 3 value is read as 16 bits, any other type as 32 bits.
                    width = type == 3 ? ReadShort(A_0, swap) : ReadLong(A_0, swap);
                    break;
                case 257:
                    height = type == 3 ? ReadShort(A_0, swap) : ReadLong(A_0, swap);
                    break;
                case 258:
                    // Rejects a zero count or one larger than the remaining bytes can hold at two
                    // bytes each, keeping the previous array instead of allocating from a bad
                    // count.
                    if (count > 0 && count <= (A_0.BaseStream.Length - A_0.BaseStream.Position) / 2)
                    {
                        bitsPerSample = ReadShortArray(A_0, swap, count);
                    }
                    break;
                case 259:
                    // The raw number is cast without range checks; an unknown value simply fails
                    // every Is* check.
                    compression = (TiffCompressionCore)ReadShort(A_0, swap);
                    break;
                case 262:
                    photometric = (TiffPhotometricInterpretationCore)ReadShort(A_0, swap);
                    break;
                case 277:
                    samplesPerPixel = ReadShort(A_0, swap);
                    break;
                case 282:
                    xResolution = ReadRational(A_0, swap);
                    break;
                case 283:
                    yResolution = ReadRational(A_0, swap);
                    break;
                case 284:
                    planarConfiguration = (TiffPlanarConfigurationCore)ReadShort(A_0, swap);
                    break;
                case 296:
                    resolutionUnit = (TiffResolutionUnitCore)ReadShort(A_0, swap);
                    break;
                case 332:
                    inkSet = (TiffInkSetCore)ReadShort(A_0, swap);
                    break;
                case 334:
                    numberOfInks = ReadShort(A_0, swap);
                    break;
            }
        }
    }

    public static bool IsTiff(byte[] A_0)
    {
        using (MemoryStream stream = new MemoryStream(A_0))
        {
            return IsTiff(stream);
        }
    }

    public static bool IsTiff(Stream A_0)
    {
        BinaryReader reader = new BinaryReader(A_0);
        int byteOrder = reader.ReadInt16();
        // Only the two byte-order bytes are checked, not the value that follows; the stream
        // advances by two bytes, and a shorter stream makes BinaryReader throw
        // EndOfStreamException.
        if (byteOrder != 18761)
        {
            return byteOrder == 19789;
        }
        return true;
    }

    private static ushort ReadShort(BigEndianReader2 A_0, bool A_1)
    {
        ushort result = A_0.ReadUInt16();
        if (A_1)
        {
            result = BitZalnenor.SwapBytes(result);
        }
        return result;
    }

    private static uint ReadLong(BigEndianReader2 A_0, bool A_1)
    {
        uint result = A_0.ReadUInt32();
        if (A_1)
        {
            result = BitZalnenor.SwapBytes(result);
        }
        return result;
    }

    private static ushort[] ReadShortArray(BigEndianReader2 A_0, bool A_1, uint A_2)
    {
        // Reads the values in stream order, each through ReadShort with the same swap flag; the
        // caller has already bounded the count by the bytes left.
        ushort[] array = new ushort[(int)A_2];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = ReadShort(A_0, A_1);
        }
        return array;
    }

    /// <summary>
    /// Keeps the fraction: 300/1 gives 300.0, 7/2 gives 3.5. A zero denominator gives 0 instead of
    /// throwing.
    /// </summary>
    private static double ReadRational(BigEndianReader2 A_0, bool A_1)
    {
        uint num = ReadLong(A_0, A_1);
        uint num2 = ReadLong(A_0, A_1);
        double num3;
        if (num2 == 0)
        {
            num3 = 0u;
        }
        else
        {
            num3 = (double)num / num2;
        }
        return num3;
    }
}
