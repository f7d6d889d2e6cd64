/*
 * Maps a pivot data item record between its raw byte buffer and typed properties. AfterDataLoaded
 * decodes seven 16-bit fields from offsets 0 to 12 and an optional name from offset 14.
 * InfillInternalData rebuilds the buffer in the same order. A name length of 0xFFFF means no name
 * is present, and the Name setter keeps that length in step with the string.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Pivot table data item record.
/// </summary>
[RecordType(TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal class DataItemRecord : RawDataRecord
{
    #region Fields
    private ushort m_fieldIndex;
    private ushort m_baseField;
    private ushort m_baseItem;
    private ushort m_numberFormat;
    private ushort m_showAs;
    private ushort m_showDataAs;
    private ushort m_cchName;
    private string m_dataName;
    #endregion

    #region Constructors
    public DataItemRecord()
        : base()
    {
        // Starts at the 0xFFFF marker so that a new record with no name writes "no name" rather
        // than a zero-length name.
        m_cchName = 0xFFFF;
    }

    public DataItemRecord(int Length)
        : base(Length)
    {
        m_cchName = 0xFFFF;
    }
    #endregion

    #region Properties

    public ushort FieldIndex
    {
        get { return m_fieldIndex; }
        set { m_fieldIndex = value; }
    }

    public ushort BaseField
    {
        get { return m_baseField; }
        set { m_baseField = value; }
    }

    public ushort BaseItem
    {
        get { return m_baseItem; }
        set { m_baseItem = value; }
    }

    public ushort NumberFormat
    {
        get { return m_numberFormat; }
        set { m_numberFormat = value; }
    }

    public ushort ShowAs
    {
        get { return m_showAs; }
        set { m_showAs = value; }
    }

    public ushort ShowDataAs
    {
        get { return m_showDataAs; }
        set { m_showDataAs = value; }
    }

    public ushort NameLength
    {
        get { return m_cchName; }
    }

    /// <summary>
    /// dataItem Name
    /// </summary>
    public string Name
    {
        get { return m_dataName; }
        set
        {
            m_dataName = value;
            // A null name stores the 0xFFFF marker; otherwise the character count is stored, so
            // "Sum" stores 3.
            m_cchName = value == null ? (ushort)0xFFFF : (ushort)value.Length;
        }
    }

    #endregion

    #region Methods

    public override void AfterDataLoaded()
    {
        FieldIndex = ReadUInt16(0);
        BaseField = ReadUInt16(2);
        BaseItem = ReadUInt16(4);
        NumberFormat = ReadUInt16(6);
        ShowAs = ReadUInt16(8);
        ShowDataAs = ReadUInt16(10);
        m_cchName = ReadUInt16(12);

        // 0xFFFF means the name is absent, so no characters are read past the 14-byte header.
        if (m_cchName == 0xFFFF)
            m_dataName = null;
        else
            m_dataName = ReadCharacters(14, m_cchName);
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = 14;
        Data = new byte[m_iLength];

        WriteUInt16(0, FieldIndex);
        WriteUInt16(2, BaseField);
        WriteUInt16(4, BaseItem);
        WriteUInt16(6, NumberFormat);
        WriteUInt16(8, ShowAs);
        WriteUInt16(10, ShowDataAs);
        WriteUInt16(12, m_cchName);

        if (m_dataName != null)
        {
            // The buffer was sized to the 14-byte header, so it must be allowed to grow before the
            // name is appended. The byte count returned by the write is added to the record
            // length.
            AutoGrowData = true;
            m_iLength += WriteStringContentWithOptions(m_iLength, m_dataName, false, true);
        }
    }
    #endregion
}
