/*
 * Parses and writes the fixed header at the start of the binary document stream, plus a variable
 * block of offset/length pairs. The reading constructor decodes the fixed part up to FcStshf,
 * ending at byte 0x44. ReadTables then seeks there itself, reads the 21 ints and the pair count,
 * and fills Clx and the optional blocks that the count allows. It can also override FibVersion and
 * QuickSaveCount from a trailing block. WriteHeader emits the same layout in the same order and
 * writes that trailing block too. ResolveCp and GetSubDocumentOffset map positions by treating
 * eight of the int fields as the lengths of consecutive ranges.
 */
using System.Runtime;
using System.Text;
using System.IO;
using System;

/// <summary>
/// Represents the document's main header
/// </summary>
internal partial class FileInformationBlock
{
    /// <summary>
    /// The last four values equal the fcLcbCount thresholds that ReadTables tests with literals
    /// (0x6c, 0x88, 0xa4, 0xb7), and 0x44 equals the byte position where ReadTables starts.
    /// </summary>
    internal const int FibVersion68 = 0x44;
    internal const int FibVersion93 = 0x5d;
    internal const int FibVersion108 = 0x6c;
    internal const int FibVersion136 = 0x88;
    internal const int FibVersion164 = 0xa4;
    internal const int FibVersion183 = 0xb7;
    private const int FibByteCount = 898;

    //First part (with Bits)

    /// <summary>
    /// Unique number to identify this document in the data stream (0xA5EC)
    /// </summary>
    private ushort identifier;

    /// <summary>
    /// File Information Block Input-Number. Designate the version of the document. 
    /// </summary>
    internal WelriTec.Documents.Converters.BinaryDoc.NFibEnum FibVersion;

    /// <summary>
    /// Number of fc/lcb pairs that follow the fixed part of the header.
    /// </summary>
    private ushort fcLcbCount;

    /// <summary>
    /// This "unique" number is used to separate between identifying products and checking version.
    /// </summary>
    private ushort productVersion;


    /// <summary>
    /// language the last time the document was saved.
    /// </summary>
    private short languageId;


    private short nextPage;


    /// <summary>
    /// If true, this is a template file, otherwise it is a normal document.
    /// </summary>
    internal bool IsDot;


    private bool isGlossary;


    /// <summary>
    /// If true the document has Complex parts. 
    /// </summary>
    internal bool IsComplex;


    /// <summary>
    /// if true the document has Illustrations/OLE objects
    /// </summary>
    internal bool HasPictures;


    /// <summary>
    /// Holds four bits (0–15) from the first flag byte, unless ReadTables replaces it with a full
    /// ushort from the trailing block. WriteHeader keeps only the low four bits again.
    /// </summary>
    internal int QuickSaveCount;

    internal bool IsEncrypted;

    /// <summary>
    /// Selects which of the two literal names DisplayName returns.
    /// </summary>
    internal bool IsTableStreamOne;

    internal bool IsReadOnlyRecommended;

    internal bool HasWriteReservation;

    private bool hasExtChar;

    private bool loadOverride;

    private bool isFarEast;

    internal bool IsObfuscated;

    internal ushort Key;

    internal int EncryptionKey;

    private byte environment;

    private bool isMac;


    private bool isEmptySpecial;

    private bool loadOverridePage;

    private bool futureSavedUndo;

    private bool isWord97Saved;


    #region private Fields

    private ushort reserved3;
    private ushort reserved4;
    /// <summary>
    /// FcMin is read from byte 24 and FcMac from byte 28 of the header.
    /// </summary>
    internal int FcMin;
    internal int FcMac;
    private ushort rgwCount;
    private ushort rgw0;
    private ushort rgw1;
    private ushort rgw2;
    private ushort rgw3;
    private short farEastLanguageId;
    private ushort rgLwCount;
    /// <summary>
    /// Read from bytes 64–67, the last field ReadHeader reads; ReadTables picks up at 0x44 (68)
    /// right after it.
    /// </summary>
    internal int FcStshf;
    private int rgLw1;
    private int rgLw2;
    /// <summary>
    /// ResolveCp and GetSubDocumentOffset treat FcStshfOrig, FcChpxBte, FcPapxBte, rgLw6,
    /// FcPlcfpad, FcPlcfphe, FcSttbfglsy and FcPlcfglsy, in that order, as lengths of back-to-back
    /// ranges. Reordering or reusing them changes every mapped position.
    /// </summary>
    internal int FcStshfOrig;
    internal int FcChpxBte;
    internal int FcPapxBte;
    private int rgLw6;
    internal int FcPlcfpad;
    internal int FcPlcfphe;
    internal int FcSttbfglsy;
    internal int FcPlcfglsy;
    private int rgLw11;
    private int rgLw12;
    private int rgLw13;
    private int rgLw14;
    private int rgLw15;
    private int rgLw16;
    private int rgLw17;
    private int rgLw18;
    private int rgLw19;
    private int rgLw20;
    private int rgLw21;

    /// <summary>
    /// variable length DocumentProperties fields in the fib
    /// </summary>
    internal FrameRecord Clx = new FrameRecord();
    internal LayerRecord DocumentProperties = new LayerRecord();
    internal ObjectRecord StyleSheet = new ObjectRecord();
    internal DocumentVariableTable FontTable = new DocumentVariableTable();
    internal ListTableStore ListTable = new ListTableStore();

    /// <summary>
    /// Set only by the reading constructor; the default constructor leaves it null.
    /// </summary>
    private readonly ConverterOptions options;

    #endregion

    internal string DisplayName
    {
        get { return !IsTableStreamOne ? "CONTENTS" : "\x1CompObj"; }
    }

    /// <summary>
    /// Builds a header for writing from scratch; every field not assigned here stays zero or false.
    /// fcLcbCount 0xA4 meets the ReadTables thresholds up to the font table but not the list table,
    /// which matches the four blocks WriteHeader emits.
    /// </summary>
    internal FileInformationBlock()
    {
        identifier = 0xA5EC;
        FibVersion = WelriTec.Documents.Converters.BinaryDoc.NFibEnum.Word2003;
        fcLcbCount = 0xA4;
        productVersion = 0x6021;
        languageId = 1033; //0x409

        IsComplex = true;

        hasExtChar = true;
        Key = 0xbf;

        isWord97Saved = true;

        rgwCount = 14;
        rgw0 = 22337;
        rgw1 = 78;
        // Packs element 0 of the returned array as the low byte and element 2 as the high byte;
        // the next line does the same with elements 4 and 6.
        rgw2 = (ushort)(WelriTec.Collections.ColumnCollection.b("", 2)[0] | WelriTec.Collections.ColumnCollection.b("", 2)[2] << 8);
        rgw3 = (ushort)(WelriTec.Collections.ColumnCollection.b("", 2)[4] | WelriTec.Collections.ColumnCollection.b("", 2)[6] << 8);
        farEastLanguageId = 1033;
        rgLwCount = 0x0016;

        rgLw17 = 0xFFFFF;
        rgLw14 = 0xFFFFF;
        rgLw11 = 0xFFFFF;
        rgLw1 = 51006;
        rgLw2 = 51006;
    }

    /// <summary>
    /// Reads only the fixed part through FcStshf. ReadTables must be called afterwards with a
    /// reader on the same stream to load the remaining fields and blocks.
    /// </summary>
    internal FileInformationBlock(BinaryReader reader, ConverterOptions options)
    {
        this.options = options;
        ReadHeader(reader);
    }

    /// <summary>
    /// Uses FibVersion as it stands, so after ReadTables this reflects any version taken from the
    /// trailing block.
    /// </summary>
    internal bool IsLegacyFormat
    {
        get { return (int)FibVersion < 106; }
    }

    /// This method loads the FileInformationBlock from a document.
    /// <param name="reader">The Binary Document to load, cannot be null.</param>
    private void ReadHeader(BinaryReader reader)
    {
        // Resetting to 0 makes the result independent of where the caller left the stream.
        reader.BaseStream.Position = 0x00;
        // Seek to beginning.
        identifier = reader.ReadUInt16();
        FibVersion = (WelriTec.Documents.Converters.BinaryDoc.NFibEnum)reader.ReadUInt16();
        productVersion = reader.ReadUInt16();
        languageId = reader.ReadInt16();
        nextPage = reader.ReadInt16();
        // The first flag byte holds four single-bit flags in its low nibble and QuickSaveCount in
        // its high nibble; for example, 0x35 gives IsDot, HasPictures and a count of 3.
        int flagsByte = reader.ReadByte();
        IsDot = (flagsByte & 0x01) != 0x00;
        isGlossary = (flagsByte & 0x02) != 0x00;
        IsComplex = (flagsByte & 0x04) != 0x00;
        HasPictures = (flagsByte & 0x08) != 0x00;
        QuickSaveCount = (flagsByte & 0xf0) >> 4;
        flagsByte = reader.ReadByte();
        IsEncrypted = (flagsByte & 0x01) != 0x00;
        IsTableStreamOne = (flagsByte & 0x02) != 0x00;
        IsReadOnlyRecommended = (flagsByte & 0x04) != 0x00;
        HasWriteReservation = (flagsByte & 0x08) != 0x00;
        hasExtChar = (flagsByte & 0x10) != 0x00;
        loadOverride = (flagsByte & 0x20) != 0x00;
        isFarEast = (flagsByte & 0x40) != 0x00;
        IsObfuscated = (flagsByte & 0x80) != 0x00;
        Key = reader.ReadUInt16();
        EncryptionKey = reader.ReadInt32();
        environment = reader.ReadByte();

        flagsByte = reader.ReadByte();
        isMac = (flagsByte & 0x01) != 0x00;
        isEmptySpecial = (flagsByte & 0x02) != 0x00;
        loadOverridePage = (flagsByte & 0x04) != 0x00;
        futureSavedUndo = (flagsByte & 0x08) != 0x00;
        isWord97Saved = (flagsByte & 0x10) != 0x00;

        reserved3 = reader.ReadUInt16();
        reserved4 = reader.ReadUInt16();
        FcMin = reader.ReadInt32();
        FcMac = reader.ReadInt32();
        rgwCount = reader.ReadUInt16();
        rgw0 = reader.ReadUInt16();
        rgw1 = reader.ReadUInt16();
        rgw2 = reader.ReadUInt16();
        rgw3 = reader.ReadUInt16();
        // Bytes 42–59 are skipped and not stored; WriteHeader skips the same 18 bytes.
        reader.BaseStream.Seek(18, SeekOrigin.Current);
        farEastLanguageId = reader.ReadInt16();
        rgLwCount = reader.ReadUInt16();
        FcStshf = reader.ReadInt32();
    }

    internal void ReadTables(BinaryReader reader)
    {
        int fibRgFcLcbOffset;

        // 0x44 (68) is where ReadHeader stopped, so the two methods can run in either order.
        reader.BaseStream.Position = 0x44;
        rgLw1 = reader.ReadInt32();
        rgLw2 = reader.ReadInt32();
        FcStshfOrig = reader.ReadInt32();
        FcChpxBte = reader.ReadInt32();
        FcPapxBte = reader.ReadInt32();
        rgLw6 = reader.ReadInt32();
        FcPlcfpad = reader.ReadInt32();
        FcPlcfphe = reader.ReadInt32();
        FcSttbfglsy = reader.ReadInt32();
        FcPlcfglsy = reader.ReadInt32();
        rgLw11 = reader.ReadInt32();
        rgLw12 = reader.ReadInt32();
        rgLw13 = reader.ReadInt32();
        rgLw14 = reader.ReadInt32();
        rgLw15 = reader.ReadInt32();
        rgLw16 = reader.ReadInt32();
        rgLw17 = reader.ReadInt32();
        rgLw18 = reader.ReadInt32();
        rgLw19 = reader.ReadInt32();
        rgLw20 = reader.ReadInt32();
        rgLw21 = reader.ReadInt32();
        // fcLcbCount is the ushort at byte 152, directly after the 21 ints (68 + 21 × 4).
        fcLcbCount = reader.ReadUInt16();

        // Position 154: the start of the pair array, which the trailing-block seek below is
        // computed from.
        fibRgFcLcbOffset = (int)reader.BaseStream.Position;
        // The blocks are read back to back in the order WriteHeader writes them, so each one must
        // leave the reader at the start of the next.
        Clx.ReadFrame(reader);
        if (fcLcbCount >= 0x6c)
            DocumentProperties.ReadLayer(reader);
        if (fcLcbCount >= 0x88)
            StyleSheet.ReadObject(reader);
        if (fcLcbCount >= 0xa4)
            FontTable.roq(reader);
        if (fcLcbCount >= 0xb7)
            ListTable.kqq(reader);

        if (fcLcbCount >= 0x6c)
        {
            // Each pair takes 8 bytes, so the trailing block starts after all of them. For
            // example, fcLcbCount 0xA4 (164) gives 154 + 1312 = 1466.
            reader.BaseStream.Position = fibRgFcLcbOffset + fcLcbCount * 8;
            int newShortCount = reader.ReadUInt16();
            // Only a block with at least two entries overrides FibVersion and QuickSaveCount; with
            // fewer, the values from ReadHeader stay.
            if (newShortCount >= 2)
            {
                FibVersion = (WelriTec.Documents.Converters.BinaryDoc.NFibEnum)reader.ReadUInt16();
                QuickSaveCount = reader.ReadUInt16();
            }
        }
    }

    /// <summary>
    /// This method writes the FileInformationBlock to a given stream.
    /// The given fileInfo object has to be filled with data before calling
    /// this method.
    /// </summary>
    internal void WriteHeader(Stream outStream)
    {
        // The encoding affects only string writes; all values written here are numbers, in
        // little-endian order.
        BinaryWriter writer = new BinaryWriter(outStream, Encoding.Unicode);
        writer.Write(identifier);
        // The version slot always receives 193, whatever FibVersion holds; FibVersion itself is
        // emitted in the trailing block at the end.
        writer.Write((ushort)193);
        writer.Write(productVersion);
        writer.Write(languageId);
        writer.Write(nextPage);
        // Combines both header flag bytes into one ushort. Written little-endian, the low byte
        // lands first, matching the two bytes ReadHeader reads separately.
        ushort record8 = 0;
        if (IsDot)
            record8 |= 0x01;
        if (isGlossary)
            record8 |= 0x02;
        if (IsComplex)
            record8 |= 0x04;
        if (HasPictures)
            record8 |= 0x08;
        // Shift and mask keep only four bits: QuickSaveCount 17 gives 0x110 & 0xF0 = 0x10, which
        // reads back as 1.
        record8 |= (ushort)(0xF0 & (QuickSaveCount << 4));
        if (IsEncrypted)
            record8 |= 0x0100;
        if (IsTableStreamOne)
            record8 |= 0x0200;
        if (IsReadOnlyRecommended)
            record8 |= 0x0400;
        if (HasWriteReservation)
            record8 |= 0x0800;
        if (hasExtChar)
            record8 |= 0x1000;
        writer.Write(record8);
        writer.Write(Key);
        writer.Write(EncryptionKey);
        writer.Write(environment);

        //Second byte
        byte flagsByte = 0x00;
        if (isMac)
            flagsByte |= 0x01;
        if (isEmptySpecial)
            flagsByte |= 0x02;
        if (loadOverridePage)
            flagsByte |= 0x04;
        if (futureSavedUndo)
            flagsByte |= 0x08;
        if (isWord97Saved)
            flagsByte |= 0x10;
        writer.Write(flagsByte);
        writer.Write(reserved3);
        writer.Write(reserved4);
        writer.Write(FcMin);
        writer.Write(FcMac);
        writer.Write(rgwCount);
        writer.Write(rgw0);
        writer.Write(rgw1);
        writer.Write(rgw2);

        writer.Write(rgw3);
        //Next 18 bytes are skipped.
        writer.Seek(18, SeekOrigin.Current);
        writer.Write(farEastLanguageId);
        writer.Write(rgLwCount);
        writer.Write(FcStshf);
        writer.Write(rgLw1);
        writer.Write(rgLw2);
        writer.Write(FcStshfOrig);
        writer.Write(FcChpxBte);
        writer.Write(FcPapxBte);
        writer.Write(rgLw6);
        writer.Write(FcPlcfpad);
        writer.Write(FcPlcfphe);
        writer.Write(FcSttbfglsy);
        writer.Write(FcPlcfglsy);
        writer.Write(rgLw11);
        writer.Write(rgLw12);
        writer.Write(rgLw13);
        writer.Write(rgLw14);
        writer.Write(rgLw15);
        writer.Write(rgLw16);
        writer.Write(rgLw17);
        writer.Write(rgLw18);
        writer.Write(rgLw19);
        writer.Write(rgLw20);
        writer.Write(rgLw21);
        writer.Write(fcLcbCount);

        //Create the DocumentProperties object
        Clx.WriteFrame(writer);
        // These blocks are written unconditionally, while ReadTables expects them only when
        // fcLcbCount is large enough. fcLcbCount should therefore be at least 0xA4 for the file to
        // read back in step.
        DocumentProperties.WriteLayer(writer);
        StyleSheet.WriteObject(writer);
        FontTable.roq(writer, Clx.Slot33.mtt);
        // Trailing block: a count of 2, then FibVersion, then 0 in the slot ReadTables loads into
        // QuickSaveCount.
        writer.Write((ushort)0x02);
        writer.Write((ushort)FibVersion);
        writer.Write((ushort)0x00);
    }

    /// <summary>
    /// Prints documents main header
    /// </summary>
    /// <returns>string</returns>
    internal string GetTypeLabel()
    {
        return StringHelper.gnm(this, "\x10");
    }



    /// <summary>
    /// Gets the real position of a fn position
    /// </summary>
    /// <param name="pos">fn position</param>
    /// <returns>the real position of a fn position</returns>
    internal int ResolveCp(int pos)
    {
        // Subtracts each range length in turn and returns the remainder inside the first range
        // that contains it. For example, with FcStshfOrig 100 and FcChpxBte 20, pos 110 gives 10
        // within the second range.
        int cp = pos;
        if (cp < FcStshfOrig)
            return cp;
        cp -= FcStshfOrig;
        if (cp < FcChpxBte)
            return cp;
        cp -= FcChpxBte;
        if (cp < FcPapxBte)
            return cp;
        cp -= FcPapxBte;
        if (cp < rgLw6)
            return cp;
        cp -= rgLw6;
        if (cp < FcPlcfpad)
            return cp;
        cp -= FcPlcfpad;
        if (cp < FcPlcfphe)
            return cp;
        cp -= FcPlcfphe;
        if (cp < FcSttbfglsy)
            return cp;
        cp -= FcSttbfglsy;
        if (cp < FcPlcfglsy)
            return cp;
        // Reached when pos lies beyond the total of all eight lengths.
        throw new InvalidOperationException(System.String.Format(WelriTec.Collections.ColumnCollection.b("", 3), cp));
    }

    /// <summary>
    /// Gets the offset of a position inside the given sub document.
    /// </summary>
    /// <param name="type">sub document type</param>
    /// <param name="pos">position inside the sub document</param>
    /// <returns></returns>
    internal int GetSubDocumentOffset(WelriTec.Documents.Converters.BinaryDoc.SubDocumentType type, int pos)
    {
        // Inverse of ResolveCp: adds the lengths of all ranges before the requested one. For
        // example, a Footnote at pos 5 with FcStshfOrig 100 gives 105.
        int offset = pos;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Main)
            return offset;
        offset += FcStshfOrig;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Footnote)
            return offset;
        offset += FcChpxBte;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Header)
            return offset;
        // FcPapxBte and rgLw6 are both added before the Comment check, so no type starts between
        // those two ranges.
        offset += FcPapxBte;
        offset += rgLw6;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Comment)
            return offset;
        offset += FcPlcfpad;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Endnote)
            return offset;
        offset += FcPlcfphe;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Textbox)
            return offset;
        offset += FcSttbfglsy;
        if (type == WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.HeaderTextBox)
            return offset;
        // Thrown for any type not tested above.
        throw new InvalidOperationException(WelriTec.Collections.ColumnCollection.b("", 0));
    }

}
