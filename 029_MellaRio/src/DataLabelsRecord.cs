/*
 * Represents a data-label record whose size depends on an optional user text. The byte at 0x0C
 * carries five display flags in bits 0 to 4, the 16-bit value at 0x0E holds the text length, and
 * any text starts at 0x10. ParseStructure reads the raw flag byte, each flag bit and then the
 * text. InfillInternalData writes a fixed leading value, zeroes bytes 2 to 11, then writes the
 * flags, length and text, and sets the length from how far the offset moved. The equality
 * operators compare only the five flags.
 */
using System;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Parser;

/// <summary>
/// ChartDataLabels record.
/// Real size varies.
/// </summary>
[RecordType(TBIFFRecord.ChartDataLabels)]
[CLSCompliant(false)]
internal class DataLabelsRecord : BiffRecordRaw, IRecordStorage
{
    #region Fields

    /// <summary>
    /// Fixed size
    /// </summary>
    public const int FixedSize = 12;

    #region Data structures

    /// <summary>
    /// Raw flag byte as last parsed. The five bool fields below are separate copies of its bits 0
    /// to 4, and setting them does not update this byte.
    /// </summary>
    [FieldLayout(12, 1)]
    private byte m_chartText;

    [FieldLayout(12, 0, TFieldType.Bit)]
    private bool m_showValue = false;

    [FieldLayout(12, 1, TFieldType.Bit)]
    private bool m_showPercent = false;

    [FieldLayout(12, 2, TFieldType.Bit)]
    private bool m_showCategory = false;

    [FieldLayout(12, 3, TFieldType.Bit)]
    private bool m_showSeriesName = false;

    [FieldLayout(12, 4, TFieldType.Bit)]
    private bool m_showLegend = false;

    [FieldLayout(14, 2)]
    private ushort m_userDefinedTextLength;

    /// <summary>
    /// Sits outside the fixed layout; it follows the length field at 0x10 and is present only when
    /// the length is above zero.
    /// </summary>
    private string m_userDefinedDataLabel;

    #endregion

    #endregion

    #region Property

    public byte Flags
    {
        get { return m_chartText; }
    }

    public bool ShowValue
    {
        get { return m_showValue; }
        set { m_showValue = value; }
    }

    public bool ShowPercentage
    {
        get { return m_showPercent; }
        set { m_showPercent = value; }
    }

    public bool ShowCategoryName
    {
        get { return m_showCategory; }
        set { m_showCategory = value; }
    }

    public bool ShowSeriesName
    {
        get { return m_showSeriesName; }
        set { m_showSeriesName = value; }
    }

    public bool ShowLegendKey
    {
        get { return m_showLegend; }
        set { m_showLegend = value; }
    }

    public int TextLength
    {
        get { return m_userDefinedTextLength; }
    }

    public string Text
    {
        get { return m_userDefinedDataLabel; }
        set
        {
            m_userDefinedDataLabel = value;
            // Stores the character count, not the byte count. A null value stores 0, so neither
            // writing nor GetStoreSize adds any text.
            m_userDefinedTextLength = (ushort)(value == null ? 0 : value.Length);
        }
    }
    #endregion

    #region Constructors

    public DataLabelsRecord()
    {
    }

    public DataLabelsRecord(System.IO.Stream data, out int iOffset)
        : base(data, out iOffset)
    {
    }

    public DataLabelsRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region method

    public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
    {
        int iUserDefinedTextEndID;

        m_chartText = provider.ReadByte(iOffset + 0x0C);

        m_showValue = provider.ReadBit(iOffset + 0x0C, 0);
        m_showPercent = provider.ReadBit(iOffset + 0x0C, 1);
        m_showCategory = provider.ReadBit(iOffset + 0x0C, 2);
        m_showSeriesName = provider.ReadBit(iOffset + 0x0C, 3);
        m_showLegend = provider.ReadBit(iOffset + 0x0C, 4);

        m_userDefinedTextLength = provider.ReadUInt16(iOffset + 0x0E);
        // With length 0 the text is not read and keeps its previous value, for example null on a
        // new record.
        if (m_userDefinedTextLength > 0)
            m_userDefinedDataLabel = provider.ReadString(iOffset + 0x0C + 4,
                m_userDefinedTextLength, out iUserDefinedTextEndID, false);
    }

    public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
    {
        int iStartOffset = iOffset;

        provider.WriteInt16(iOffset, 0x086B);
        for (int i = iOffset + 2; i < iOffset + 0x0C; i++)
            provider.WriteByte(i, 0);
        // The raw byte is written first and the five bits are then written over it. Bits 0 to 4
        // follow the bool fields, while bits 5 to 7 keep the values from the stored byte.
        provider.WriteByte(iOffset + 0x0C, m_chartText);

        provider.WriteBit(iOffset + 0x0C, m_showValue, 0);
        provider.WriteBit(iOffset + 0x0C, m_showPercent, 1);
        provider.WriteBit(iOffset + 0x0C, m_showCategory, 2);
        provider.WriteBit(iOffset + 0x0C, m_showSeriesName, 3);
        provider.WriteBit(iOffset + 0x0C, m_showLegend, 4);
        provider.WriteByte(iOffset + 0x0D, 0);      //all non-used fields
        provider.WriteUInt16(iOffset + 0x0E, m_userDefinedTextLength);
        iOffset += 0x10;
        if (m_userDefinedTextLength > 0)
            provider.WriteStringNoLenUpdateOffset(ref iOffset, m_userDefinedDataLabel);

        // Length is measured from the start offset. With no text it is 0x10 = 16; with text it
        // also counts however far WriteStringNoLenUpdateOffset moved the offset.
        m_iLength = iOffset - iStartOffset;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // 16 covers the fixed part through the length field. With text, one extra byte plus two
        // bytes per UTF-16 unit is added, so "Sales" gives 16 + 1 + 10 = 27.
        int iSize = 16;

        if (m_userDefinedTextLength > 0)
            iSize += 1 + System.Text.Encoding.Unicode.GetByteCount(m_userDefinedDataLabel);

        return iSize;
    }

    public static bool operator ==(DataLabelsRecord first, DataLabelsRecord second)
    {
        bool bFirstNull = object.Equals(first, null);
        bool bSecondNull = object.Equals(second, null);

        if (bFirstNull && bSecondNull)
            return true;

        if (bFirstNull || bSecondNull)
            return false;

        // Records with equal flags compare equal even if their text or raw flag byte differs.
        return first.m_showValue == second.m_showValue
            && first.m_showPercent == second.m_showPercent
            && first.m_showCategory == second.m_showCategory
            && first.m_showSeriesName == second.m_showSeriesName
            && first.m_showLegend == second.m_showLegend;
    }

    public static bool operator !=(DataLabelsRecord first, DataLabelsRecord second)
    {
        return !(first == second);
    }

    #endregion
}
