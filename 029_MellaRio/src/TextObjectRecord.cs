/*
 * Parses and rebuilds an 18-byte text object record. AfterDataLoaded unpacks the loaded raw bytes
 * into fields and then empties Data. InfillInternalData later allocates a fresh 18-byte buffer and
 * writes the fields back at the same offsets, so between those calls the fields, not Data, hold
 * the record's state. The alignment properties pack two small values into the options word.
 * TextSize, FontIndex and Reserved have no setters, so they keep whatever AfterDataLoaded read, or
 * zero on a newly constructed record.
 */
using System;
using System.IO;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.TextObject)]
internal class TextObjectRecord : RawDataRecord
{
    #region Fields

    private ushort options;
    private bool isLocked;
    private ushort rotation;
    private uint textSize;
    private ushort fontIndex;
    private ushort textLength;
    private ushort formatRunCount;
    private uint reserved;

    #endregion

    #region Properties

    /// <summary>
    /// Horizontal alignment lives in bits 1-3 of options and vertical alignment in bits 4-6. For
    /// options 0x0024, (0x0024 &amp; 0x000E) &gt;&gt; 1 = 2 and (0x0024 &amp; 0x0070) &gt;&gt; 4 =
    /// 2. The setters shift the value into place before passing it and the mask to SetBits.
    /// </summary>
    public CommentHAlignType HorizontalAlignment
    {
        get { return (CommentHAlignType)(BiffRecordRaw.GetBits(options, 0x000E) >> 1); }
        set { BiffRecordRaw.SetBits(ref options, 0x000E, (ushort)((ushort)value << 1)); }
    }

    public CommentVAlignType VerticalAlignment
    {
        get { return (CommentVAlignType)(BiffRecordRaw.GetBits(options, 0x0070) >> 4); }
        set { BiffRecordRaw.SetBits(ref options, 0x0070, (ushort)((ushort)value << 4)); }
    }

    public bool IsLocked
    {
        get { return isLocked; }
        set { isLocked = value; }
    }

    public TextRotationType TextRotation
    {
        get { return (TextRotationType)rotation; }
        set { rotation = (ushort)value; }
    }

    public ushort TextLength
    {
        get { return textLength; }
        set { textLength = value; }
    }

    public ushort FormatRunCount
    {
        get { return formatRunCount; }
        set { formatRunCount = value; }
    }

    public uint TextSize
    {
        get { return textSize; }
    }

    public ushort FontIndex
    {
        get { return fontIndex; }
    }

    public uint Reserved
    {
        get { return reserved; }
    }

    /// <summary>
    /// MinimumRecordSize and MaximumRecordSize both resolve to 18, which InfillInternalData also
    /// uses as the buffer length.
    /// </summary>
    public override int MinimumRecordSize => GetRecordSize;
    public int GetRecordSize
    {
        get { return 18; }
    }

    public override int MaximumRecordSize => GetDataLength;
    public int GetDataLength
    {
        get { return 18; }
    }

    #endregion

    public TextObjectRecord()
    {
    }

    public TextObjectRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public TextObjectRecord(int iReserve)
        : base(iReserve)
    {
    }

    #region Methods

    public override void AfterDataLoaded()
    {
        // Offsets follow the fixed layout: options at 0, rotation at 2, text size at 4, font index
        // at 8, text length at 10, format run count at 12 and reserved at 14, ending at byte 17.
        options = ReadUInt16(0);
        isLocked = ReadBit(1, 1);
        rotation = ReadUInt16(2);
        textSize = ReadUInt32(4);
        fontIndex = ReadUInt16(8);
        textLength = ReadUInt16(10);
        formatRunCount = ReadUInt16(12);
        reserved = ReadUInt32(14);
        // Data is emptied once the fields are filled, so InfillInternalData must rebuild it before
        // the record can be written.
        Data = new byte[0];
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // The length is reset to 18 whatever the loaded size was, so any bytes past offset 17 in
        // the loaded record are not written back.
        m_iLength = MinimumRecordSize;
        Data = new byte[m_iLength];
        WriteUInt16(0, options);
        WriteBit(1, isLocked, 2);
        WriteBit(1, isLocked, 1);
        WriteUInt16(2, rotation);
        WriteUInt32(4, textSize);
        WriteUInt16(8, fontIndex);
        WriteUInt16(10, textLength);
        WriteUInt16(12, formatRunCount);
        WriteUInt32(14, reserved);
    }

    #endregion
}
