/*
 * Variable-length pivot record carrying one string. Text and ParseStructure set m_b16BitLength,
 * which then decides both the write path in InfillInternalData and the byte count in GetStoreSize.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

[RecordType(TBIFFRecord.PivotString), CLSCompliant(false)]
internal class PivotStringRecord : BiffRecordRaw,  IValueHolder, IRecordStorage
{
    #region Fields

    [FieldLayout(0, TFieldType.String16Bit)]
    private string m_strText;
    /// <summary>
    /// Set by Text or ParseStructure; ParseStructure only ever sets it to true and never clears it.
    /// </summary>
    private bool m_b16BitLength;

    #endregion

    #region Ctor

    public PivotStringRecord () { }

    public PivotStringRecord (Stream iStream, out int iLength)
        : base(iStream, out iLength)
    {
    }

    public PivotStringRecord (int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Properties
    public string Text
    {
        get
        {
            return m_strText;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");

            m_strText = value;

            // ASCII text sets the flag to true.
            m_b16BitLength = BiffRecordBase3.IsAsciiString(value);
        }
    }
    #endregion

    public override bool IsVariableLength()
    {
        return true;
    }

    public override void ParseStructure (DataProvider iProvider, int iOffset, int iLength, ExcelVersion version)
    {
        int iCharLen;
        m_strText = iProvider.ReadString16Bit(iOffset, out iCharLen);

        // Example: for a 2-character string, the flag is set only when iCharLen exceeds 7.
        if ( 2 * m_strText.Length + 3 < iCharLen )
        {
            m_b16BitLength = true;
        }

    }

    public override void InfillInternalData (DataProvider iProvider, int iOffset, ExcelVersion version)
    {
        if ( m_b16BitLength == false )
        {
            m_iLength = iProvider.WriteString16Bit(iOffset, m_strText);
        }
        else
        {
            // The length is the distance the write advanced the offset.
            int iStartOffset = iOffset;
            iProvider.WriteString16BitUpdateOffset(ref iOffset, m_strText, false);
            m_iLength = iOffset - iStartOffset;
        }
    }

    public override int GetStoreSize (ExcelVersion version)
    {
        // Example: for "abc" with the flag set, 3 plus 3 characters gives 6; with the flag clear,
        // 3 plus 6 UTF-16 bytes gives 9.
        int iDataLength = 3;
        int iReaminLen = ( m_b16BitLength == false ) ?
            System.Text.Encoding.Unicode.GetByteCount(m_strText) : m_strText.Length;
        return iDataLength + iReaminLen;
    }

    #region IValueHolder Members
    /// <summary>
    /// Goes through Text, so null throws ArgumentNullException and a non-string value throws
    /// InvalidCastException.
    /// </summary>
    object IValueHolder.Value
    {
        get
        {
            return this.Text;
        }
        set
        {
            this.Text = (string)value;
        }
    }
    #endregion

}
