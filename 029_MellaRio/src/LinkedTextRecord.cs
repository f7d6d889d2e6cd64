/*
 * Holds a BIFF DataItem record made of six 16-bit values (a row and column range, an object id and
 * an index) followed by an optional string whose length word doubles as a null marker.
 * AfterDataLoaded fills the fields from the record bytes, and the accessors read and change them.
 * InfillInternalData rebuilds the bytes from the fields, so edits reach the data only when it is
 * next called.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a DataItem record
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.DataItem)]
internal class LinkedTextRecord : RawDataRecord
{
    private ushort firstRow;
    private ushort lastRow;
    private ushort firstColumn;
    private ushort lastColumn;
    private ushort objectId;
    private ushort index;

    /// <summary>
    /// Length of stringValue1, where 65535 means there is no string at all; SetText keeps this in
    /// step with the text.
    /// </summary>
    private ushort operate1Type = 65535;// of unsigned short

    private string stringValue1;

    #region Constructors

    /// <summary>
    /// default construction
    /// </summary>

    public LinkedTextRecord() { }

    /// <summary>
    /// Constructed with offset
    /// </summary>

    public LinkedTextRecord(int offset)
        : base(offset) { }

    #endregion

    #region Properties

    public ushort GetFirstRow()
    {
        return firstRow;
    }

    public void SetFirstRow(ushort value)
    {
        firstRow = value;
    }

    public ushort GetLastRow()
    {
        return lastRow;
    }

    public void SetLastRow(ushort value)
    {
        lastRow = value;
    }

    public ushort GetFirstColumn()
    {
        return firstColumn;
    }

    public void SetFirstColumn(ushort value)
    {
        firstColumn = value;
    }

    public ushort GetLastColumn()
    {
        return lastColumn;
    }

    public void SetLastColumn(ushort value)
    {
        lastColumn = value;
    }

    public ushort GetObjectId()
    {
        return objectId;
    }

    public void SetObjectId(ushort value)
    {
        objectId = value;
    }

    public ushort GetIndex()
    {
        return index;
    }

    public void SetIndex(ushort value)
    {
        index = value;
    }

    /// <summary>
    /// Returns the raw length word, so a record without text gives 65535 rather than 0.
    /// </summary>
    public ushort GetTextLength()
    {
        return operate1Type;
    }

    public string GetText()
    {
        return stringValue1;
    }

    /// <summary>
    /// Setting "abc" stores 3 as the length, null stores 65535, and an empty string stores 0, which
    /// is written and read back as a zero-length string rather than as null.
    /// </summary>
    public void SetText(string value)
    {
        stringValue1 = value;
        if (value == null)
        {
            operate1Type = 65535;
            return;
        }
        operate1Type = (ushort)value.Length;
    }
    #endregion

    #region Methods

    #region Parse&Serialize

    /// <summary>
    /// Parse the record data array
    /// </summary>

    public override void AfterDataLoaded()
    {
        // Fixed layout: the six ushort fields sit at offsets 0 to 10, the length word at 12, and
        // the text starts at offset 14.
        firstRow = ReadUInt16(0);
        lastRow = ReadUInt16(2);
        firstColumn = ReadUInt16(4);
        lastColumn = ReadUInt16(6);
        objectId = ReadUInt16(8);
        index = ReadUInt16(10);
        operate1Type = ReadUInt16(12);


        // The 65535 marker means no text follows, so nothing is read past offset 14.
        if (operate1Type == 65535)
        {
            stringValue1 = null;
            return;
        }

        stringValue1 = ParseString(14, operate1Type);
    }

    /// <summary>
    /// Serialize the record structure
    /// </summary>

    public override void InfillInternalData(ExcelVersion Version)
    {
        // The 14-byte header array is recreated on every call, so bytes from an earlier load or
        // serialize are dropped.
        m_iLength = 14;
        m_data = new byte[m_iLength];

        WriteUInt16(0, firstRow);
        WriteUInt16(2, lastRow);
        WriteUInt16(4, firstColumn);
        WriteUInt16(6, lastColumn);
        WriteUInt16(8, objectId);
        WriteUInt16(10, index);
        WriteUInt16(12, operate1Type);

        // Only non-null text is appended after the header; AutoGrowData is switched on before
        // writing past the 14-byte array, and the returned size is added to m_iLength.
        if (stringValue1 != null)
        {
            AutoGrowData = true;
            m_iLength += GetLenthOfItemData(m_iLength, stringValue1, false, true);
        }

    }
    #endregion

    #endregion

}
