/*
 * Holds one pivot string and picks between two stored forms for it through the m_bWrite flag.
 * Setting Text or parsing decides the flag, and InfillInternalData and GetStoreSize both follow
 * it, so the written size and the reported size come from the same choice.
 */
using System;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotString)]
internal class StringRecord7 : BiffRecordRaw, IValueHolder2, IRecordStorage
{
    #region Fields

    [FieldLayout(0, TFieldType.String16Bit)]
    private string m_str16bit;

    /// <summary>
    /// When true, GetStoreSize counts one byte per character and InfillInternalData uses
    /// WriteString16BitUpdateOffset; when false, the UTF-16 byte count is used.
    /// </summary>
    private bool m_bWrite;

    #endregion Fields

    #region Constructors

    public StringRecord7()
    {
    }

    public StringRecord7(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    {
    }

    public StringRecord7(int recordTableSize)
        : base(recordTableSize)
    {
    }

    #endregion Constructors

    #region Properties
    public string Text
    {
        get { return m_str16bit; }
        set
        {
            // Null is rejected, so text set through this property is never null.
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("\u0096\u009e\u008f\u008b\u009e\u0097\u0088\u008d\u0086\u009a\u008b\u0086\u0008\u00ad\u0094\u0094\u00aa\u0099\u0099\u00a2", 14));

            m_str16bit = value;
            m_bWrite = RawDataRecord.IsAsciiString(value);
        }
    }

    #endregion Properties

    #region Override methods
    public override bool NeedDataArray
    {
        get
        {
            return true;
        }
    }

    public override void ParseStructure(DataProvider iStreamData, int iOffset, int iLength,
        ExcelVersion oVersion)
    {
        int szRecord;
        m_str16bit = iStreamData.ReadString16Bit(iOffset, out szRecord);
        // Sets the flag when the read size exceeds twice the length plus 3: 5 characters with
        // szRecord 14 sets it. Otherwise the flag keeps its earlier value.
        if (m_str16bit.Length * 2 + 3 < szRecord)
        {
            m_bWrite = true;
        }
    }

    public override void InfillInternalData(DataProvider iStreamData,
        int iOffset, ExcelVersion version)
    {
        if (m_bWrite)
        {
            int offset = iOffset;
            iStreamData.WriteString16BitUpdateOffset(ref iOffset, m_str16bit, false);
            m_iLength = iOffset - offset;
        }
        else
        {
            m_iLength = iStreamData.WriteString16Bit(iOffset, m_str16bit);
        }
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        int nstrLength;
        // "abc" gives 3 + 3 = 6 with the flag set and 3 + 6 = 9 without; the text must be set or
        // parsed first.
        nstrLength = m_bWrite ? m_str16bit.Length : Encoding.Unicode.GetByteCount(m_str16bit);
        return 3 + nstrLength;
    }

    #endregion Override methods

    #region IRecord Members


    object IValueHolder2.Value
    {
        get
        {
            return Text;
        }
        set
        {
            // A non-string value throws InvalidCastException, and null reaches the Text setter and
            // is rejected there.
            Text = (string)value;
        }
    }

    #endregion
}
