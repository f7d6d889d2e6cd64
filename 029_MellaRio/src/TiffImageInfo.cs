/*
 * Reads a TIFF header and its first image file directory from a byte array or an EndianReader,
 * keeping the image size, resolution and several format fields, then reports whether that
 * combination is one the class accepts. The constructor records the stream position and calls
 * ReadHeader. ReadHeader resolves every offset against that position, walks the 12-byte directory
 * entries and stores the tags it knows, ignoring the rest. Multi-byte values go through ReadUInt16
 * and ReadUInt32, which swap bytes unless the header carried the big-endian mark. IsSupported then
 * tries the bilevel, grayscale, palette, RGB and CMYK checks in turn over the stored fields.
 */
using System.IO;

internal class TiffImageInfo
{
    private const ushort DefaultSamplesPerPixel = 1;

    private const ushort DefaultNumberOfInks = 4;

    /// <summary>
    /// Stream position at construction. Every directory and value offset is added to it, so the
    /// TIFF data can start partway through a larger stream.
    /// </summary>
    private readonly long startPosition;

    private uint imageWidth;

    private uint imageLength;

    private double xResolution;

    private double yResolution;

    /// <summary>
	/// Initializes a new instance of the <see cref="TiffImageInfo" />
	///  class.
	/// </summary>
	/// <param name="imageData">The image data.</param>
	public TiffImageInfo(byte[] imageData)
        : this(new EndianReader(new MemoryStream(imageData)))
    {
    }

    /// <summary>
    /// These are the starting values used when a tag is absent or the magic check fails. With
    /// photometric at 32767, none of the five checks in IsSupported can pass, so an image that was
    /// not parsed reports false.
    /// </summary>
    private ProcessingPhase photometric = (ProcessingPhase)32767;

    private PlanarConfiguration resolutionUnit = (PlanarConfiguration)2;

    private CompressionType compression = (CompressionType)1;

    private OrientationType planarConfiguration = (OrientationType)1;

    private ResolutionUnitType inkSet = (ResolutionUnitType)1;

    private ushort samplesPerPixel = 1;

    private ushort numberOfInks = 4;

    /// <summary>
    /// Holds a single zero until tag 258 replaces it; the checks read element 0 directly.
    /// </summary>
    private ushort[] bitsPerSample = new ushort[1];

    /// <summary>
	/// Initializes a new instance of the <see cref="TiffImageInfo" />
	///  class.
	/// </summary>
	/// <param name="imgReader">The image reader.</param>
	public TiffImageInfo(EndianReader imgReader)
    {
        // Captured before any reading so that offsets stay relative to where the TIFF data begins.
        this.startPosition = imgReader.BaseStream().Position;
        this.ReadHeader(imgReader);
    }

    private void ReadHeader(EndianReader reader)
    {
        // 19789 is the big-endian byte-order mark. Its two bytes are equal, so the comparison
        // holds whichever byte order ReadShort uses. Any other value, including the little-endian
        // mark, is treated as little-endian.
        bool bigEndian = reader.ReadShort() == 19789;
        ushort magic = ReadUInt16(reader, bigEndian);
        // If the value after the mark is not 42, reading stops and every field keeps its default.
        if(magic != 42)
        {
            return;
        }

        uint ifdOffset = ReadUInt32(reader, bigEndian);
        // Only the first directory is read, and its offset is taken relative to startPosition.
        reader.BaseStream().Position = this.startPosition + ifdOffset;
        ushort entryCount = ReadUInt16(reader, bigEndian);
        // entryPosition remembers the start of the next 12-byte entry. A jump to an out-of-line
        // value in one entry therefore does not shift where the following entry is read.
        long entryPosition = reader.BaseStream().Position;
        for(int i = 0; i < entryCount; i++)
        {
            reader.BaseStream().Position = entryPosition;
            entryPosition += 12L;
            ushort tag = ReadUInt16(reader, bigEndian);
            ushort type = ReadUInt16(reader, bigEndian);
            uint count = ReadUInt32(reader, bigEndian);
            // The last four bytes of an entry hold the value itself when it fits, and an offset
            // otherwise. That means more than four bytes for types 1 and 2, more than two shorts,
            // more than one long, and type 5 always, since one rational takes eight bytes. For
            // example, tag 258 with type 3 and count 3 needs six bytes, so its offset is followed.
            // Any other type is read inline.
            if(((type == 1 || type == 2) && count > 4) || (type == 3 && count > 2) || (type == 4 && count > 1) || type == 5)
            {
                uint valueOffset = ReadUInt32(reader, bigEndian);
                reader.BaseStream().Position = this.startPosition + valueOffset;
            }

            switch(tag)
            {
                case 256:
                {
                    // Width and length may be stored as 16-bit values (type 3) or as 32-bit
                    // values.
                    this.imageWidth = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                    break;
                }

                case 257:
                {
                    this.imageLength = type == 3 ? ReadUInt16(reader, bigEndian) : ReadUInt32(reader, bigEndian);
                    break;
                }

                case 258:
                {
                    // Reads count values from the current position, which is either inline or at
                    // the followed offset.
                    this.bitsPerSample = ReadUInt16Array(reader, bigEndian, count);
                    break;
                }

                case 259:
                {
                    this.compression = (CompressionType)ReadUInt16(reader, bigEndian);
                    break;
                }

                case 262:
                {
                    this.photometric = (ProcessingPhase)ReadUInt16(reader, bigEndian);
                    break;
                }

                case 277:
                {
                    this.samplesPerPixel = ReadUInt16(reader, bigEndian);
                    break;
                }

                case 282:
                {
                    this.xResolution = ReadRational(reader, bigEndian);
                    break;
                }

                case 283:
                {
                    this.yResolution = ReadRational(reader, bigEndian);
                    break;
                }

                case 284:
                {
                    this.planarConfiguration = (OrientationType)ReadUInt16(reader, bigEndian);
                    break;
                }

                case 296:
                {
                    this.resolutionUnit = (PlanarConfiguration)ReadUInt16(reader, bigEndian);
                    break;
                }

                case 332:
                {
                    this.inkSet = (ResolutionUnitType)ReadUInt16(reader, bigEndian);
                    break;
                }

                case 334:
                {
                    this.numberOfInks = ReadUInt16(reader, bigEndian);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Compares only the first two bytes against the marks 18761 and 19789. Both are
    /// byte-symmetric, so BinaryReader's byte order does not matter. The magic 42 is not checked,
    /// and data shorter than two bytes makes ReadInt16 throw.
    /// </summary>
    public static bool IsTiffHeader(byte[] data)
    {
        using(var imgReader = new MemoryStream(data))
        {
            var reader = new BinaryReader(imgReader);
            int imageType = reader.ReadInt16();
            return imageType == 18761 || imageType == 19789;
        }
    }

    private static ushort ReadUInt16(EndianReader reader, bool bigEndian)
    {
        // The bytes are reversed whenever the header did not carry the big-endian mark.
        ushort num = reader.ReadUShort();
        if(!bigEndian)
        {
            num = BitZalnenor.ReverseBytes(num);
        }

        return num;
    }

    private static uint ReadUInt32(EndianReader reader, bool bigEndian)
    {
        uint num = reader.ReadUInt();
        if(!bigEndian)
        {
            num = BitZalnenor.ReverseBytes(num);
        }

        return num;
    }

    private static ushort[] ReadUInt16Array(EndianReader reader, bool bigEndian, uint count)
    {
        Stream stream = reader.BaseStream();
        // Multiplying as long keeps a huge count from overflowing. For count 3, at least six bytes
        // must remain; otherwise EndOfStreamException is thrown before anything is allocated.
        if((long)count * 2L > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }

        ushort[] array = new ushort[count];
        for(int i = 0; i < array.Length; i++)
        {
            array[i] = TiffImageInfo.ReadUInt16(reader, bigEndian);
        }

        return array;
    }

    private static double ReadRational(EndianReader reader, bool bigEndian)
    {
        // A rational is a 32-bit numerator followed by a denominator. 300 over 1 gives 300.0, and
        // a zero denominator gives 0.0 instead of dividing.
        uint num = TiffImageInfo.ReadUInt32(reader, bigEndian);
        uint num2 = TiffImageInfo.ReadUInt32(reader, bigEndian);
        if(num2 != 0)
        {
            return (double)num / num2;
        }

        return 0.0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Height2()
    {
        // Returns the value read from tag 256 into imageWidth, or 100 when it was never set or was
        // read as zero.
        if(this.imageWidth == 0)
        {
            return 100;
        }

        return (int)this.imageWidth;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width2()
    {
        // Returns imageLength from tag 257, falling back to 100 in the same way.
        if(this.imageLength == 0)
        {
            return 100;
        }

        return (int)this.imageLength;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double XResolution()
    {
        return this.xResolution;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double YResolution2()
    {
        return this.yResolution;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSupported()
    {
        // A resolutionUnit outside 1 to 3 rejects the image before any color check; the default of
        // 2 passes.
        if(this.resolutionUnit != (PlanarConfiguration)1 && this.resolutionUnit != (PlanarConfiguration)2 && this.resolutionUnit != (PlanarConfiguration)3)
        {
            return false;
        }

        // The checks run in order and the first that passes decides; CMYK is tried last.
        if(this.IsBilevelSupported())
        {
            return true;
        }

        if(this.IsGrayscaleSupported())
        {
            return true;
        }

        if(this.IsPaletteSupported())
        {
            return true;
        }

        if(this.IsRgbSupported())
        {
            return true;
        }

        return this.IsCmykSupported();
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsBilevelSupported()
    {
        if(this.photometric != (ProcessingPhase)0 && this.photometric != (ProcessingPhase)1)
        {
            return false;
        }

        // Depth 0 is accepted here alongside 1, so the default bitsPerSample of a single zero
        // passes this test.
        if(this.bitsPerSample[0] != 0 && this.bitsPerSample[0] != 1)
        {
            return false;
        }

        return this.compression == (CompressionType)1 || this.compression == (CompressionType)2 || this.compression == (CompressionType)3 || this.compression == (CompressionType)4 || this.compression == (CompressionType)5 || this.compression == (CompressionType)32773;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsGrayscaleSupported()
    {
        if(this.photometric != (ProcessingPhase)0 && this.photometric != (ProcessingPhase)1)
        {
            return false;
        }

        if(this.bitsPerSample[0] != 4 && this.bitsPerSample[0] != 8 && this.bitsPerSample[0] != 16)
        {
            return false;
        }

        return this.compression == (CompressionType)1 || this.compression == (CompressionType)2 || this.compression == (CompressionType)32773;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsPaletteSupported()
    {
        if(this.photometric != (ProcessingPhase)3)
        {
            return false;
        }

        if(this.bitsPerSample[0] != 1 && this.bitsPerSample[0] != 4 && this.bitsPerSample[0] != 8)
        {
            return false;
        }

        return this.compression == (CompressionType)1 || this.compression == (CompressionType)5 || this.compression == (CompressionType)32773;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsRgbSupported()
    {
        // RGB needs one bitsPerSample entry per sample, for example three entries with
        // samplesPerPixel 3, and all of them 8 or all of them 16.
        if(this.photometric != (ProcessingPhase)2 || this.planarConfiguration != (OrientationType)1 || this.bitsPerSample.Length != this.samplesPerPixel || !this.HasUniformBitsPerSample())
        {
            return false;
        }

        return this.compression == (CompressionType)1 || this.compression == (CompressionType)5 || this.compression == (CompressionType)6 || this.compression == (CompressionType)32773;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsCmykSupported()
    {
        // CMYK also requires inkSet 1 and numberOfInks 4, which are the defaults when tags 332 and
        // 334 are absent.
        if(this.photometric != (ProcessingPhase)5 || this.planarConfiguration != (OrientationType)1 || this.inkSet != (ResolutionUnitType)1 || this.numberOfInks != 4 || this.bitsPerSample.Length != this.samplesPerPixel || !this.HasUniformBitsPerSample())
        {
            return false;
        }

        return this.compression == (CompressionType)1 || this.compression == (CompressionType)5 || this.compression == (CompressionType)6 || this.compression == (CompressionType)32773;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool HasUniformBitsPerSample()
    {
        // Starts true only when the first depth is 8 or 16, then ANDs in each comparison with
        // element 0. So {8,8,8} gives true, while {8,8,16} and {4,4,4} give false.
        bool result = this.bitsPerSample[0] == 8 || this.bitsPerSample[0] == 16;
        for(int i = 0; i < this.bitsPerSample.Length; i++)
        {
            result = result && this.bitsPerSample[i] == this.bitsPerSample[0];
        }

        return result;
    }
}
