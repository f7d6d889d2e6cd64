/*
 * Reads, holds and writes a fixed binary header block together with a table of offsets and sizes,
 * and maps positions across the text ranges those sizes describe. The reader constructor parses
 * bytes 0 to 67 through ReadHeader. Load then seeks to byte 68, reads twenty-one integers and a
 * count, passes the reader to up to five table objects depending on that count, and finally reads
 * a trailer that can replace Version and Encoding. Write emits the same layout in the same order,
 * followed by four of the tables and a fixed trailer. MapOffset and ResolveOffset walk the size
 * fields in one fixed order to convert between a whole-document offset and a position inside one
 * range.
 */
using System;
using System.IO;

/// <summary>
/// Provides methods and properties for the file information block.
/// </summary>
internal class FileInfoBlock
{
    /// <summary>
    /// This is the byte position where ReadHeader stops and Load starts; the other constants that
    /// Load uses are thresholds compared against fcLcbCount, not stream positions.
    /// </summary>
    internal const int FcLcbOffset = 68;
    internal const int FibRgWOffset = 93;
    internal const int FibRgLwOffset = 108;
    internal const int ClxOffset = 136;
    internal const int DggOffset = 164;
    internal const int TableStreamEnd = 183;

    /// <summary>
    /// These header fields are declared in the order ReadHeader reads them, with the bits of the
    /// three option bytes held as separate booleans.
    /// </summary>
    private ushort identifier;
    internal ProtocolVersion Version;
    private ushort product;
    private short language;
    private short nextPage;

    internal bool isTemplate;
    private bool isGlossary;
    internal bool IsFarEast;
    internal bool HasExtendedChars;
    internal int Encoding;
    internal bool HasAutoFormat;
    internal bool HasRevisions;
    internal bool HasComments;
    internal bool HasFootnotes;
    private bool extendedCharFlag;
    private bool loadOverride;
    private bool farEastFlag;
    internal bool HasBookmarks;
    internal ushort Revision;
    internal int Timestamp;
    private byte environment;
    private bool macFlag;
    private bool emptySpecial;
    private bool loadOverridePage;
    private bool reservedFlag1;
    private bool reservedFlag2;
    private ushort reserved3;
    private ushort reserved4;
    internal int DocSize;
    internal int ContentSize;

    private ushort shortCount;
    private ushort magicCreated;
    private ushort magicRevised;
    private ushort createdPrivate;
    private ushort revisedPrivate;
    private short farEastLanguage;
    private ushort longCount;
    internal int SectionCount;

    /// <summary>
    /// Load reads the fields from here through fcLcbCount in declaration order, starting at
    /// FcLcbOffset; the eight fields from StyleSheetOffset to BookmarkSize also drive MapOffset and
    /// ResolveOffset.
    /// </summary>
    private int lwReserved1;
    private int lwReserved2;
    internal int StyleSheetOffset;
    internal int StyleSheetSize;
    internal int ListOffset;
    private int reservedSize;
    internal int FieldOffset;
    internal int FieldSize;
    internal int BookmarkOffset;
    internal int BookmarkSize;
    private int chpFirstPage;
    private int chpPage;
    private int chpPageCount;
    private int papFirstPage;
    private int papPage;
    private int papPageCount;
    private int lvcFirstPage;
    private int lvcPage;
    private int lvcPageCount;
    private int islandStart;
    private int islandEnd;
    private ushort fcLcbCount;

    internal static bool IsInitialized;

    /// <summary>
    /// Gets the caption.
    /// </summary>
    internal string Caption
    {
        get
        {
            int key = 5;
            if (!HasRevisions)
            {
                return WelriTec.BookmarkStart.b("", key);
            }
            return WelriTec.BookmarkStart.b("", key);
        }
    }

    internal ObjectIndex ObjectIndex = new ObjectIndex();
    internal FontTable FontTable = new FontTable();
    internal ListTable ListTable = new ListTable();
    internal StyleTable StyleTable = new StyleTable();
    internal BookmarkTable2 BookmarkTable = new BookmarkTable2();

    public FileInfoBlock()
    {
        // This sets default values for a block that was not read from a stream; key selects the
        // lookup used for createdPrivate and revisedPrivate.
        int key = 2;
        identifier = 42476;
        Version = ProtocolVersion.Word2003;
        fcLcbCount = 164;
        product = 24609;
        language = 1033;
        IsFarEast = true;
        extendedCharFlag = true;
        Revision = 191;
        reservedFlag2 = true;
        shortCount = 14;
        magicCreated = 22337;
        magicRevised = 78;
        // Each value packs two characters of the looked-up string, the first as the low byte and
        // the second shifted into the high byte. Indexes 0, 2, 4 and 6 need a string of at least
        // seven characters, or the indexer throws.
        createdPrivate = (ushort)(WelriTec.BookmarkStart.b("", key)[0] | WelriTec.BookmarkStart.b("", key)[2] << 8);
        revisedPrivate = (ushort)(WelriTec.BookmarkStart.b("", key)[4] | WelriTec.BookmarkStart.b("", key)[6] << 8);
        farEastLanguage = 1033;
        longCount = 22;
        // The three first-page fields share one value, while the matching page and count fields
        // stay at zero.
        chpFirstPage = papFirstPage = lvcFirstPage = 1048575;
        lwReserved1 = 51006;
        lwReserved2 = 51006;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileInfoBlock"/> class.
    /// </summary>
    /// <param name="reader">The reader.</param>
    public FileInfoBlock(BinaryReader reader)
    {
        // Only the header is parsed here; Load must be called separately to fill the offset table
        // and the sub-tables.
        ReadHeader(reader);
    }

    /// <summary>
    /// Gets a value indicating whether the version number is below 106.
    /// </summary>
    internal bool IsModern
    {
        get
        {
            // This compares the raw numeric value of Version, so any number the stream held
            // counts, including ones ProtocolVersion does not name; for example, 193 gives false.
            return (int)Version < 106;
        }
    }

    /// <summary>
    /// Reads the fixed header.
    /// </summary>
    /// <param name="reader">The reader.</param>
    private void ReadHeader(BinaryReader reader)
    {
        // Rewinding first means the header is read from byte 0, wherever the stream was positioned
        // before.
        reader.BaseStream.Position = 0;

        identifier = reader.ReadUInt16();
        Version = (ProtocolVersion)reader.ReadUInt16();
        product = reader.ReadUInt16();
        language = reader.ReadInt16();
        nextPage = reader.ReadInt16();

        // In the first flag byte, bits 0 to 3 become booleans and the high nibble becomes
        // Encoding. For 0x35, isTemplate and IsFarEast are true, isGlossary and HasExtendedChars
        // are false, and Encoding is 3.
        int options = reader.ReadByte();
        isTemplate = (0x01 & options) == 0x01;
        isGlossary = (0x02 & options) == 0x02;
        IsFarEast = (0x04 & options) == 0x04;
        HasExtendedChars = (0x08 & options) == 0x08;
        Encoding = (0xF0 & options) >> 4;

        // In the second flag byte, each of the eight bits maps to one boolean.
        options = reader.ReadByte();
        HasAutoFormat = (0x01 & options) == 0x01;
        HasRevisions = (0x02 & options) == 0x02;
        HasComments = (0x04 & options) == 0x04;
        HasFootnotes = (0x08 & options) == 0x08;
        extendedCharFlag = (0x10 & options) == 0x10;
        loadOverride = (0x20 & options) == 0x20;
        farEastFlag = (0x40 & options) == 0x40;
        HasBookmarks = (0x80 & options) == 0x80;

        Revision = reader.ReadUInt16();
        Timestamp = reader.ReadInt32();
        environment = reader.ReadByte();

        // Only the low five bits of this byte are kept; bits 0x20 to 0x80 are discarded.
        options = reader.ReadByte();
        macFlag = (0x01 & options) == 0x01;
        emptySpecial = (0x02 & options) == 0x02;
        loadOverridePage = (0x04 & options) == 0x04;
        reservedFlag1 = (0x08 & options) == 0x08;
        reservedFlag2 = (0x10 & options) == 0x10;

        reserved3 = reader.ReadUInt16();
        reserved4 = reader.ReadUInt16();
        DocSize = reader.ReadInt32();
        ContentSize = reader.ReadInt32();
        shortCount = reader.ReadUInt16();
        magicCreated = reader.ReadUInt16();
        magicRevised = reader.ReadUInt16();
        createdPrivate = reader.ReadUInt16();
        revisedPrivate = reader.ReadUInt16();
        // Bytes 42 to 59 are skipped unread, so farEastLanguage comes from byte 60.
        reader.BaseStream.Seek(18, SeekOrigin.Current);
        farEastLanguage = reader.ReadInt16();
        longCount = reader.ReadUInt16();
        // After this read the stream sits at byte 68, which equals FcLcbOffset.
        SectionCount = reader.ReadInt32();
    }

    /// <summary>
    /// Reads the offset tables and the tables they point to.
    /// </summary>
    /// <param name="reader">The reader.</param>
    internal void Load(BinaryReader reader)
    {
        // Load seeks explicitly, so it does not depend on where the stream was left. The trailer
        // read at the end overwrites the Version and Encoding that ReadHeader set.
        reader.BaseStream.Position = FcLcbOffset;
        lwReserved1 = reader.ReadInt32();
        lwReserved2 = reader.ReadInt32();
        StyleSheetOffset = reader.ReadInt32();
        StyleSheetSize = reader.ReadInt32();
        ListOffset = reader.ReadInt32();
        reservedSize = reader.ReadInt32();
        FieldOffset = reader.ReadInt32();
        FieldSize = reader.ReadInt32();
        BookmarkOffset = reader.ReadInt32();
        BookmarkSize = reader.ReadInt32();
        chpFirstPage = reader.ReadInt32();
        chpPage = reader.ReadInt32();
        chpPageCount = reader.ReadInt32();
        papFirstPage = reader.ReadInt32();
        papPage = reader.ReadInt32();
        papPageCount = reader.ReadInt32();
        lvcFirstPage = reader.ReadInt32();
        lvcPage = reader.ReadInt32();
        lvcPageCount = reader.ReadInt32();
        islandStart = reader.ReadInt32();
        islandEnd = reader.ReadInt32();
        fcLcbCount = reader.ReadUInt16();
        // The twenty-one four-byte values plus the two-byte count are read from byte 68, so
        // filePos is 154; the trailer position is computed from it.
        int filePos = (int)reader.BaseStream.Position;
        ObjectIndex.ogu(reader);
        // Each later table needs a larger fcLcbCount, while ObjectIndex is read for every count.
        // With 164, FontTable, ListTable and StyleTable are read, but BookmarkTable, which needs
        // 183, is not.
        if (fcLcbCount >= FibRgLwOffset)
        {
            FontTable.adqe(reader);
        }
        if (fcLcbCount >= ClxOffset)
        {
            ListTable.aadh(reader);
        }
        if (fcLcbCount >= DggOffset)
        {
            StyleTable.xli(reader);
        }
        if (fcLcbCount >= TableStreamEnd)
        {
            BookmarkTable.qaa(reader);
        }
        if (fcLcbCount >= FibRgLwOffset)
        {
            // The trailer lies after fcLcbCount eight-byte entries counted from filePos, whatever
            // position the table readers left; for a count of 164 that is 154 + 1312 = 1466.
            reader.BaseStream.Position = filePos + fcLcbCount * 8;
            int newCount = reader.ReadUInt16();
            // A trailer count below 2 leaves Version and Encoding as the header set them.
            if (newCount >= 2)
            {
                Version = (ProtocolVersion)reader.ReadUInt16();
                Encoding = reader.ReadUInt16();
            }
        }
    }

    /// <summary>
    /// Writes the block.
    /// </summary>
    /// <param name="stream">The stream.</param>
    internal void Write(Stream stream)
    {
        // The writer is not disposed, so the caller's stream stays open.
        BinaryWriter writer = new BinaryWriter(stream, System.Text.Encoding.Unicode);
        writer.Write(identifier);
        // A constant 193 goes into the version slot; the Version field is written only in the
        // trailer at the end.
        writer.Write((ushort)193);
        writer.Write(product);
        writer.Write(language);
        writer.Write(nextPage);
        // The two flag bytes that ReadHeader reads separately are written as one little-endian
        // ushort, with the first byte's bits in the low byte and the second byte's bits in the
        // high byte.
        ushort flags = 0;
        if (isTemplate)
        {
            flags |= 0x0001;
        }
        if (isGlossary)
        {
            flags |= 0x0002;
        }
        if (IsFarEast)
        {
            flags |= 0x0004;
        }
        if (HasExtendedChars)
        {
            flags |= 0x0008;
        }
        // The shift binds tighter than the mask, so Encoding's low four bits land in bits 4 to 7;
        // Encoding 3 or 0x13 both give 0x30.
        flags |= (ushort)(0xF0 & Encoding << 4);
        if (HasAutoFormat)
        {
            flags |= 0x0100;
        }
        if (HasRevisions)
        {
            flags |= 0x0200;
        }
        if (HasComments)
        {
            flags |= 0x0400;
        }
        if (HasFootnotes)
        {
            flags |= 0x0800;
        }
        if (extendedCharFlag)
        {
            flags |= 0x1000;
        }
        writer.Write(flags);
        writer.Write(Revision);
        writer.Write(Timestamp);
        writer.Write(environment);
        // This rebuilds the third flag byte from the five bits ReadHeader kept.
        byte options = 0;
        if (macFlag)
        {
            options |= 0x01;
        }
        if (emptySpecial)
        {
            options |= 0x02;
        }
        if (loadOverridePage)
        {
            options |= 0x04;
        }
        if (reservedFlag1)
        {
            options |= 0x08;
        }
        if (reservedFlag2)
        {
            options |= 0x10;
        }
        writer.Write(options);
        writer.Write(reserved3);
        writer.Write(reserved4);
        writer.Write(DocSize);
        writer.Write(ContentSize);
        writer.Write(shortCount);
        writer.Write(magicCreated);
        writer.Write(magicRevised);
        writer.Write(createdPrivate);
        writer.Write(revisedPrivate);
        // The writer advances 18 bytes without writing them, mirroring the skip in ReadHeader so
        // the following fields keep the same relative layout.
        writer.Seek(18, SeekOrigin.Current);
        writer.Write(farEastLanguage);
        writer.Write(longCount);
        writer.Write(SectionCount);
        // The offset table follows in the same order Load reads it.
        writer.Write(lwReserved1);
        writer.Write(lwReserved2);
        writer.Write(StyleSheetOffset);
        writer.Write(StyleSheetSize);
        writer.Write(ListOffset);
        writer.Write(reservedSize);
        writer.Write(FieldOffset);
        writer.Write(FieldSize);
        writer.Write(BookmarkOffset);
        writer.Write(BookmarkSize);
        writer.Write(chpFirstPage);
        writer.Write(chpPage);
        writer.Write(chpPageCount);
        writer.Write(papFirstPage);
        writer.Write(papPage);
        writer.Write(papPageCount);
        writer.Write(lvcFirstPage);
        writer.Write(lvcPage);
        writer.Write(lvcPageCount);
        writer.Write(islandStart);
        writer.Write(islandEnd);
        writer.Write(fcLcbCount);
        // The tables are written in Load's order but without its fcLcbCount checks, and StyleTable
        // receives a value reached through ObjectIndex.
        ObjectIndex.ogu(writer);
        FontTable.adqe(writer);
        ListTable.aadh(writer);
        StyleTable.xli(writer, ObjectIndex.oei.afeh);
        // The trailer holds a count of 2, then Version, then a zero, matching the branch in Load
        // that reads Version and Encoding when the count is at least 2; reading it back sets
        // Encoding to 0.
        writer.Write((ushort)2);
        writer.Write((ushort)Version);
        writer.Write((ushort)0);
    }

    /// <summary>
    /// Describes the field values.
    /// </summary>
    /// <returns>The description.</returns>
    internal string Describe()
    {
        return SupportUtils.DumpFields(this, WelriTec.BookmarkStart.b("", 16));
    }

    /// <summary>
    /// Maps an offset into the position within its part.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <returns>The position within the part.</returns>
    internal int MapOffset(int offset)
    {
        // The eight offset and size fields are treated as lengths of consecutive ranges and
        // subtracted in turn until the remainder fits. The result is the position within that
        // range, not which range it is. For example, with StyleSheetOffset 100 and StyleSheetSize
        // 20, offset 110 gives 10 and offset 50 gives 50.
        int position = offset;
        if (position < StyleSheetOffset)
        {
            return position;
        }
        position -= StyleSheetOffset;
        if (position < StyleSheetSize)
        {
            return position;
        }
        position -= StyleSheetSize;
        if (position < ListOffset)
        {
            return position;
        }
        position -= ListOffset;
        if (position < reservedSize)
        {
            return position;
        }
        position -= reservedSize;
        if (position < FieldOffset)
        {
            return position;
        }
        position -= FieldOffset;
        if (position < FieldSize)
        {
            return position;
        }
        position -= FieldSize;
        if (position < BookmarkOffset)
        {
            return position;
        }
        position -= BookmarkOffset;
        if (position < BookmarkSize)
        {
            return position;
        }
        // An offset past the sum of all eight lengths throws, with the final remainder formatted
        // into the message.
        throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 19), position));
    }

    /// <summary>
    /// Resolves a position within a part into an offset.
    /// </summary>
    /// <param name="kind">The part.</param>
    /// <param name="offset">The position within the part.</param>
    /// <returns>The offset.</returns>
    internal int ResolveOffset(AnchorKind kind, int offset)
    {
        // The lengths of the ranges before kind are added in the same field order MapOffset uses;
        // for example, Header with offset 5, StyleSheetOffset 100 and StyleSheetSize 20 gives 125.
        int position = offset;
        if (kind == AnchorKind.Main)
        {
            return position;
        }
        position += StyleSheetOffset;
        if (kind == AnchorKind.Footnote)
        {
            return position;
        }
        position += StyleSheetSize;
        if (kind == AnchorKind.Header)
        {
            return position;
        }
        // ListOffset and reservedSize are added together, so Comment positions start after both.
        position += ListOffset;
        position += reservedSize;
        if (kind == AnchorKind.Comment)
        {
            return position;
        }
        position += FieldOffset;
        if (kind == AnchorKind.Endnote)
        {
            return position;
        }
        position += FieldSize;
        if (kind == AnchorKind.TextBox)
        {
            return position;
        }
        position += BookmarkOffset;
        if (kind == AnchorKind.HeaderTextBox)
        {
            return position;
        }
        // Any kind not matched by the seven checks above throws.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 10));
    }
}
