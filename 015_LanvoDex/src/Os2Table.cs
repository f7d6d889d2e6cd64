/*
 * Reads and writes the OpenType OS/2 metrics table in big-endian order: ReadTable fills the
 * private fields starting at the table's offset, the getters expose them, and ReadRawTable
 * serializes them back in the same order. Both directions gate the record's tail on version: 1 and
 * above adds two code page words, 2 and above adds xHeight through maxContext, 5 and above adds
 * two optical point sizes. When SourceOnly is set, ReadRawTable first overwrites most fields with
 * fixed values, changing what the getters return afterward; otherwise it defers to the base class.
 */
using System.IO;

internal partial class Os2Table : FontTable
{
    public const string Os2Tag = "OS/2";
    public const string Os2TagLowercase = "os/2";
    private ushort version;
    private short xAvgCharWidth;
    private ushort weightClass;
    private ushort widthClass;
    private ushort fsType;
    private short ySubscriptXSize;
    private short ySubscriptYSize;
    private short ySubscriptXOffset;
    private short ySubscriptYOffset;
    private short ySuperscriptXSize;
    private short ySuperscriptYSize;
    private short ySuperscriptXOffset;
    private short ySuperscriptYOffset;
    private short yStrikeoutSize;
    private short yStrikeoutPosition;
    private short sFamilyClass;
    /// <summary>
    /// These fixed lengths match what ReadTable and ReadRawTable move: 10 panose bytes, four 32-bit
    /// Unicode range words, 4 vendor ID bytes and two code page words. Getters return these arrays
    /// themselves, so a caller that changes an element changes what is written next.
    /// </summary>
    private byte[] panose = new byte[10];
    private uint[] unicodeRange = new uint[4];
    private byte[] vendorId = new byte[4];
    private ushort fsSelection;
    private ushort firstCharIndex;
    private ushort lastCharIndex;
    private short typoAscender;
    private short typoDescender;
    private short typoLineGap;
    private ushort winAscent;
    private ushort winDescent;
    private uint[] codePageRange = new uint[2];
    private short xHeight;
    private short capHeight;
    private ushort defaultChar;
    private ushort breakChar;
    private ushort maxContext;
    /// <summary>
    /// The optical point sizes are read only for version 5 and above and have no getter;
    /// ReadRawTable writes them as they stand.
    /// </summary>
    private ushort lowerOpticalPointSize;
    private ushort upperOpticalPointSize;

    public Os2Table(ActionCollection2 owner) : base(owner)
    {
        // A table built from an owner starts at version 3, so serializing it writes the version 1
        // and 2 tails but not the optical sizes, 96 bytes in all.
        this.version = 3;
    }

    /// <summary>
    /// Only the table's position is recorded here; fields keep their defaults until ReadTable runs.
    /// </summary>
    public Os2Table(LinkedNode node, uint offset, uint length, uint checksum) : base(node, offset, length, checksum)
    {
    }

    public ushort GetVersion()
    {
        return this.version;
    }

    /// <summary>
    /// Returns a new one-element array holding zero on each call; nothing in this class reads it.
    /// </summary>
    public int[] GetPadding()
    {
        return new int[1];
    }

    public short GetXAvgCharWidth()
    {
        return this.xAvgCharWidth;
    }

    public ushort GetWeightClass()
    {
        return this.weightClass;
    }

    public ushort GetWidthClass()
    {
        return this.widthClass;
    }

    public ushort GetFsType()
    {
        return this.fsType;
    }

    public short GetYSubscriptXSize()
    {
        return this.ySubscriptXSize;
    }

    public short GetYSubscriptYSize()
    {
        return this.ySubscriptYSize;
    }

    public short GetYSubscriptXOffset()
    {
        return this.ySubscriptXOffset;
    }

    public short GetYSubscriptYOffset()
    {
        return this.ySubscriptYOffset;
    }

    public short GetYSuperscriptXSize()
    {
        return this.ySuperscriptXSize;
    }

    public short GetYSuperscriptYSize()
    {
        return this.ySuperscriptYSize;
    }

    public short GetYSuperscriptXOffset()
    {
        return this.ySuperscriptXOffset;
    }

    public short GetYSuperscriptYOffset()
    {
        return this.ySuperscriptYOffset;
    }

    public short GetYStrikeoutSize()
    {
        return this.yStrikeoutSize;
    }

    public short GetYStrikeoutPosition()
    {
        return this.yStrikeoutPosition;
    }

    public short GetSFamilyClass()
    {
        return this.sFamilyClass;
    }

    public byte[] GetPanose()
    {
        return this.panose;
    }

    public uint[] GetUnicodeRange()
    {
        return this.unicodeRange;
    }

    public byte[] GetVendorId()
    {
        return this.vendorId;
    }

    public ushort GetFsSelection()
    {
        return this.fsSelection;
    }

    public ushort GetFirstCharIndex()
    {
        return this.firstCharIndex;
    }

    public ushort GetLastCharIndex()
    {
        return this.lastCharIndex;
    }

    public short GetTypoAscender()
    {
        return this.typoAscender;
    }

    public short GetTypoDescender()
    {
        return this.typoDescender;
    }

    public short GetTypoLineGap()
    {
        return this.typoLineGap;
    }

    public ushort GetWinAscent()
    {
        return this.winAscent;
    }

    public ushort GetWinDescent()
    {
        return this.winDescent;
    }

    public uint[] GetCodePageRange()
    {
        return this.codePageRange;
    }

    public short GetXHeight()
    {
        return this.xHeight;
    }

    public short GetCapHeight()
    {
        return this.capHeight;
    }

    public ushort GetDefaultChar()
    {
        return this.defaultChar;
    }

    public ushort GetBreakChar()
    {
        return this.breakChar;
    }

    public ushort GetMaxContext()
    {
        return this.maxContext;
    }

    /// <summary>
    /// Seeking to Offset first puts the reader at the table start; after that every field is read
    /// in sequence, so a skipped or reordered read shifts every later field. The part before the
    /// version checks is 78 bytes: 16 two-byte values, 10 panose bytes, 16 bytes of Unicode ranges,
    /// 4 vendor bytes and 8 more two-byte values.
    /// </summary>
    internal override void ReadTable(BigEndianReader reader)
    {
        reader.Seek(this.Offset);
        this.version = reader.ReadUInt16();
        this.xAvgCharWidth = reader.ReadInt16();
        this.weightClass = reader.ReadUInt16();
        this.widthClass = reader.ReadUInt16();
        this.fsType = reader.ReadUInt16();
        this.ySubscriptXSize = reader.ReadInt16();
        this.ySubscriptYSize = reader.ReadInt16();
        this.ySubscriptXOffset = reader.ReadInt16();
        this.ySubscriptYOffset = reader.ReadInt16();
        this.ySuperscriptXSize = reader.ReadInt16();
        this.ySuperscriptYSize = reader.ReadInt16();
        this.ySuperscriptXOffset = reader.ReadInt16();
        this.ySuperscriptYOffset = reader.ReadInt16();
        this.yStrikeoutSize = reader.ReadInt16();
        this.yStrikeoutPosition = reader.ReadInt16();
        this.sFamilyClass = reader.ReadInt16();
        reader.ReadInto(10, this.panose, 0);
        this.unicodeRange[0] = reader.ReadUInt32();
        this.unicodeRange[1] = reader.ReadUInt32();
        this.unicodeRange[2] = reader.ReadUInt32();
        this.unicodeRange[3] = reader.ReadUInt32();
        reader.ReadInto(4, this.vendorId, 0);
        this.fsSelection = reader.ReadUInt16();
        this.firstCharIndex = reader.ReadUInt16();
        this.lastCharIndex = reader.ReadUInt16();
        this.typoAscender = reader.ReadInt16();
        this.typoDescender = reader.ReadInt16();
        this.typoLineGap = reader.ReadInt16();
        this.winAscent = reader.ReadUInt16();
        this.winDescent = reader.ReadUInt16();

        // A version 0 record ends at 78 bytes, so the code page words are set to zero instead of
        // read; version 1 brings the record to 86 bytes.
        if (this.version >= 1)
        {
            this.codePageRange[0] = reader.ReadUInt32();
            this.codePageRange[1] = reader.ReadUInt32();
        }
        else
        {
            this.codePageRange[0] = 0;
            this.codePageRange[1] = 0;
        }

        // Below version 2 these five fields are not assigned and keep what they held before, zero
        // on a newly built table; versions 2 to 4 end at 96 bytes.
        if (this.version >= 2)
        {
            this.xHeight = reader.ReadInt16();
            this.capHeight = reader.ReadInt16();
            this.defaultChar = reader.ReadUInt16();
            this.breakChar = reader.ReadUInt16();
            this.maxContext = reader.ReadUInt16();
        }

        // Version 5 adds 4 bytes for a 100-byte record; lower versions leave the optical sizes
        // untouched.
        if (this.version >= 5)
        {
            this.lowerOpticalPointSize = reader.ReadUInt16();
            this.upperOpticalPointSize = reader.ReadUInt16();
        }

        // The base read runs after every field of this table has been consumed.
        base.ReadTable(reader);
    }

    internal override void ReadRawTable(out byte[] data, out uint length, out uint checksum)
    {
        // Tables not flagged SourceOnly are produced by the base class, and none of the
        // assignments below take place.
        if (!this.SourceOnly)
        {
            base.ReadRawTable(out data, out length, out checksum);
            return;
        }

        MemoryStream stream = new MemoryStream();
        using (BigEndianWriter3 writer = new BigEndianWriter3(stream, true))
        {
            // The fixed values are stored in the fields themselves, so after this call the getters
            // report them rather than what ReadTable found.
            this.fsSelection = 0x40;
            this.fsType = 8;
            this.capHeight = 0x59a;
            this.sFamilyClass = 0;
            this.typoAscender = 0x59a;
            this.typoDescender = -410;
            this.typoLineGap = 0xcd;
            this.xHeight = 0x400;
            this.breakChar = 0x20;
            this.defaultChar = 0;
            this.firstCharIndex = 0x20;
            this.lastCharIndex = 0xfb02;
            this.maxContext = 0;
            this.weightClass = 400;
            this.widthClass = 5;
            this.winAscent = 0x6b4;
            this.winDescent = 0x1a2;
            this.xAvgCharWidth = 0x430;
            this.yStrikeoutPosition = 0x212;
            this.yStrikeoutSize = 0x66;
            this.ySubscriptXOffset = 0;
            this.ySubscriptXSize = 0x59a;
            this.ySubscriptYOffset = 0x11b;
            this.ySubscriptYSize = 0x533;
            this.ySuperscriptXOffset = 0;
            this.ySuperscriptXSize = 0x59a;
            this.ySuperscriptYOffset = 0x3d1;
            this.ySuperscriptYSize = 0x533;
            this.codePageRange[0] = 0x20000111u;
            this.codePageRange[1] = 0x41000000u;
            this.unicodeRange[0] = 0x800000a7u;
            this.unicodeRange[1] = 0x5000004au;
            // Fields not assigned above keep their read or default values: version, vendorId,
            // Unicode range words 2 and 3, panose bytes other than 0 and 2, and both optical
            // sizes.
            this.panose[0] = 2;
            this.panose[2] = 5;

            // Fields go out in exactly the order ReadTable reads them, and version picks the tail
            // the same way, so a table read and written back keeps its layout.
            writer.WriteUInt16(this.version);
            writer.WriteInt16(this.xAvgCharWidth);
            writer.WriteUInt16(this.weightClass);
            writer.WriteUInt16(this.widthClass);
            writer.WriteUInt16(this.fsType);
            writer.WriteInt16(this.ySubscriptXSize);
            writer.WriteInt16(this.ySubscriptYSize);
            writer.WriteInt16(this.ySubscriptXOffset);
            writer.WriteInt16(this.ySubscriptYOffset);
            writer.WriteInt16(this.ySuperscriptXSize);
            writer.WriteInt16(this.ySuperscriptYSize);
            writer.WriteInt16(this.ySuperscriptXOffset);
            writer.WriteInt16(this.ySuperscriptYOffset);
            writer.WriteInt16(this.yStrikeoutSize);
            writer.WriteInt16(this.yStrikeoutPosition);
            writer.WriteInt16(this.sFamilyClass);
            // All 10 panose bytes and, below, all 4 vendor ID bytes are written straight from the
            // arrays.
            writer.WriteBytes(this.panose);
            writer.WriteUInt32(this.unicodeRange[0]);
            writer.WriteUInt32(this.unicodeRange[1]);
            writer.WriteUInt32(this.unicodeRange[2]);
            writer.WriteUInt32(this.unicodeRange[3]);
            writer.WriteBytes(this.vendorId);
            writer.WriteUInt16(this.fsSelection);
            writer.WriteUInt16(this.firstCharIndex);
            writer.WriteUInt16(this.lastCharIndex);
            writer.WriteInt16(this.typoAscender);
            writer.WriteInt16(this.typoDescender);
            writer.WriteInt16(this.typoLineGap);
            writer.WriteUInt16(this.winAscent);
            writer.WriteUInt16(this.winDescent);

            // Unlike ReadTable, the version 0 case writes nothing here, leaving a 78-byte record.
            if (this.version >= 1)
            {
                writer.WriteUInt32(this.codePageRange[0]);
                writer.WriteUInt32(this.codePageRange[1]);
            }

            if (this.version >= 2)
            {
                writer.WriteInt16(this.xHeight);
                writer.WriteInt16(this.capHeight);
                writer.WriteUInt16(this.defaultChar);
                writer.WriteUInt16(this.breakChar);
                writer.WriteUInt16(this.maxContext);
            }

            // With the default version 3 this block is skipped and the output is 96 bytes.
            if (this.version >= 5)
            {
                writer.WriteUInt16(this.lowerOpticalPointSize);
                writer.WriteUInt16(this.upperOpticalPointSize);
            }

            // WriteTable turns the stream contents into the returned data, length and checksum.
            this.WriteTable(writer, stream, out data, out length, out checksum);
        }
    }
}
