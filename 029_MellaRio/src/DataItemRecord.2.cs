/*
 * Holds one DataItem BIFF record made of seven 16-bit fields at fixed offsets 0 to 12, followed by
 * an optional Unicode name. ReadFields decodes DataArray into the fields, and SerializeBody
 * rebuilds a 14-byte body, appending the name when there is one. A name length of 0xFFFF means
 * there is no name, and the Name setter and both constructors keep that length in step with the
 * name.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.DataItem)]
[CLSCompliant(false)]
internal class DataItemRecord : BiffRecordBase3
{
    #region Fields

    ushort sourceIndex;
    ushort functionCode;
    ushort baseField;
    ushort baseItem;
    ushort numberFormat;
    ushort reserved;
    ushort nameLength;
    string name = null;
    #endregion

    #region Constructors

    public DataItemRecord()
        : base()
    {
        // 0xFFFF marks "no name", so a new record's NameLength matches its null Name and it
        // serializes with no name bytes.
        nameLength = 0xFFFF;
    }

    public DataItemRecord(int valueCount)
        : base(valueCount)
    {
        nameLength = 0xFFFF;
    }
    #endregion

    #region Properties

    public ushort SourceIndex
    {
        get { return sourceIndex; }
        set { sourceIndex = value; }
    }

    public ushort FunctionCode
    {
        get { return functionCode; }
        set { functionCode = value; }
    }

    public ushort BaseField
    {
        get { return baseField; }
        set { baseField = value; }
    }

    public ushort BaseItem
    {
        get { return baseItem; }
        set { baseItem = value; }
    }

    public ushort NumberFormat
    {
        get { return numberFormat; }
        set { numberFormat = value; }
    }

    public ushort Reserved
    {
        get { return reserved; }
        set { reserved = value; }
    }

    public ushort NameLength
    {
        get { return nameLength; }
    }

    public string Name
    {
        get { return name; }
        set 
        {
            name = value;
            if (value == null)
            {
                this.nameLength = 0xFFFF;
            }
            else
                this.nameLength = (ushort)value.Length;
        }
    }
    #endregion

    #region Methods

    public override void ReadFields()
    {
        sourceIndex = ReadUInt16(0);
        functionCode = ReadUInt16(2);
        baseField = ReadUInt16(4);
        baseItem = ReadUInt16(6);
        numberFormat = ReadUInt16(8);
        reserved = ReadUInt16(10);
        nameLength = ReadUInt16(12);

        // The name begins at offset 14, right after the fixed fields, and the 0xFFFF marker skips
        // reading it.
        if (nameLength == 0xFFFF)
            name = null;
        else
            name = ReadUnicodeString(14, nameLength);
    }
    public override void SerializeBody(ExcelVersion version)
    {
        // The fixed part is seven ushorts at offsets 0 to 12, so it takes 14 bytes.
        m_iLength = 14;
        DataArray = new byte[m_iLength];

        WriteBytes(0, sourceIndex);
        WriteBytes(2, functionCode);
        WriteBytes(4, baseField);
        WriteBytes(6, baseItem);
        WriteBytes(8, numberFormat);
        WriteBytes(10, reserved);
        WriteBytes(12, nameLength);
        if (name != null)
        {
            // DataArray was sized for the fixed part only, so growth is switched on before the
            // name is written, and the returned byte count is added so m_iLength covers the name.
            AutoGrowData = true;
            m_iLength += WriteUnicodeString(m_iLength, name, false, true);
        }
    }
    #endregion

}
