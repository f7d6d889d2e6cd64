/*
 * Holds one chart label string. ReadExtraData reads it from the data after the fixed part of the
 * record, and WriteExtraData writes it back and records in m_iLength how many bytes it took.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.Label)]
internal partial class LabelRecord2 : ChartCoordinateRecordBase, IAccessor, IValueHolder2
{
    #region Fields
    private string m_strValue = string.Empty;
    #endregion


    #region Properties
    public string Value
    {
        get { return m_strValue; }

        set { m_strValue = value; }
    }
    #endregion
    public LabelRecord2()
    {
        m_strValue = string.Empty;
    }

    #region Methods
    /// <summary>
    /// The record's minimum size is its fixed part of 8 bytes.
    /// </summary>
    public override int MinimumRecordSize => GetFixedSize();
    public int GetFixedSize()
    {
        return 8;
    }

    protected override void ReadExtraData(DataProvider provider, int continueOffset, ExcelVersion version)
    {
        int stringSize;

        m_strValue = provider.ReadString16Bit(continueOffset, out stringSize);
    }
    protected override void WriteExtraData(DataProvider writer, int offset, ExcelVersion version)
    {
        // m_iLength starts at offset and the write moves it forward; subtracting offset leaves the
        // byte count written.
        m_iLength = offset;
        writer.WriteString16BitUpdateOffset(ref m_iLength, m_strValue);
        m_iLength -= offset;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int size = 0;
        // A null value is replaced with an empty string before measuring, so the size is never
        // computed from null.
        if (m_strValue == null)
            m_strValue = string.Empty;
        // Nine bytes plus the UTF-16 byte count, plus 4 for versions other than 97–2003: "AB"
        // gives 13, or 17.
        size = 9 + System.Text.Encoding.Unicode.GetByteCount(m_strValue);
        if (version != ExcelVersion.Version97to2003)
            size += 4;
        return size;
    }
    string IAccessor.GetValue()
    {
        return Value;
    }

    public object GetValue()
    {
        return Value;
    }

    public void SetValue(object value)
    {
        Value = (string)value;
    }
    #endregion
}
