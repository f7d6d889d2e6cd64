/*
 * Stores an eight-byte record body made of three two-byte values followed by two single bytes. It
 * copies those values between a data provider and private fields. ParseStructure and
 * InfillInternalData use the same offsets, 0, 2, 4, 6 and 7, and these offsets also appear in each
 * field's layout attribute. A record that is read and then written therefore keeps its bytes. The
 * accessor methods reach the fields under names of their own.
 */
using System;
using System.IO;

[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.OleSize)]
[System.CLSCompliant(false)]
internal class OleSizeRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
    private const int DefaultRecordSize = 0x08;

    [FieldLayout(0, 2)]
    private ushort m_Width;

    [FieldLayout(2, 2)]
    private ushort m_Height;

    [FieldLayout(4, 2)]
    private ushort m_Column;

    [FieldLayout(6, 1)]
    private byte m_width_row;

    [FieldLayout(7, 1)]
    private byte m_height_rows;

    /// <summary>
    /// Returns m_Width; this class has no setter for that field.
    /// </summary>
    public ushort XPosition2()
    {
        return m_Width;
    }

    public ushort YPosition2()
    {
        return m_Height;
    }

    /// <summary>
    /// Sets m_Height, which is the value YPosition2 returns.
    /// </summary>
    public void SetYPosition(ushort value)
    {
        m_Height = value;
    }

    public ushort Width2()
    {
        return m_Column;
    }

    /// <summary>
    /// Sets m_Column, which is the value Width2 returns.
    /// </summary>
    public void SetWidth(ushort value)
    {
        m_Column = value;
    }

    public byte Visibility2()
    {
        return m_width_row;
    }

    /// <summary>
    /// Sets m_width_row, which is the value Visibility2 returns.
    /// </summary>
    public void SetVisibility(byte value)
    {
        m_width_row = value;
    }

    public byte Locked2()
    {
        return m_height_rows;
    }

    /// <summary>
    /// Sets m_height_rows, which is the value Locked2 returns.
    /// </summary>
    public void SetLocked(byte value)
    {
        m_height_rows = value;
    }

    #region BiffRecordRaw members
    /// <summary>
    /// The minimum and maximum sizes are both eight, so the body has a fixed size.
    /// </summary>
    public override int MinimumRecordSize => RecordLength;
    public int RecordLength
    {
        get
        {
            return OleSizeRecord.DefaultRecordSize;
        }
    }

    public override int MaximumRecordSize => MaxLength;
    public int MaxLength
    {
        get { return OleSizeRecord.DefaultRecordSize; }
    }
    #endregion

    public OleSizeRecord()
        : base()
    {
    }

    public OleSizeRecord(System.IO.Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public OleSizeRecord(int iLength)
        : base(iLength)
    {

    }

    public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider iData, int iOffset,
        int iBiffLength,MellaRio.ExcelVersion version)
    {
        // Offsets are relative to iOffset. iBiffLength is not checked, so at least eight bytes
        // must be readable from iOffset.
        m_Width = iData.ReadUInt16(iOffset);
        m_Height = iData.ReadUInt16(iOffset + 2);
        m_Column = iData.ReadUInt16(iOffset + 4);
        m_width_row = iData.ReadByte(iOffset + 6);
        m_height_rows = iData.ReadByte(iOffset + 7);
    }

    public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider iData, int iOffset,MellaRio.ExcelVersion version)
    {
        iData.WriteUInt16(iOffset, m_Width);
        iData.WriteUInt16(iOffset + 2, m_Height);
        iData.WriteUInt16(iOffset + 4, m_Column);
        iData.WriteByte(iOffset + 6, m_width_row);
        iData.WriteByte(iOffset + 7, m_height_rows);

        // The literal 8 equals DefaultRecordSize, which keeps the stored length in step with
        // GetStoreSize.
        m_iLength = 0x08;
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return OleSizeRecord.DefaultRecordSize;
    }
}
