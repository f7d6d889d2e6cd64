/*
 * Connection record that stores two strings, a value and a text. The strings are decoded from the
 * raw record bytes after loading and encoded back before saving. Both strings sit one after the
 * other in the buffer, value first and then text, and each carries a 16-bit length.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.DCONBIN)]
internal partial class ConnectionBinRecord : RawDataRecord
{
    #region Methods
    #region Public

    public ConnectionBinRecord()
        : base()
    {
    }

    public ConnectionBinRecord(System.IO.Stream stream, out int iRead)
        : base(stream, out iRead)
    {
    }

    public ConnectionBinRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion
    #endregion

    #region Properties
    #region Public
    
    /// <summary>
    /// The setter rejects null, so InfillInternalData always has a string to measure and write.
    /// </summary>
    public string Value
    {
        get { return m_value; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(ExceptionMessages.ValueCanNorBeNull);

            m_value = value;
        }
    }

    public string Text
    {
        get { return m_text; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(ExceptionMessages.ValueCanNorBeNull);

            m_text = value;
        }
    }


    /// <summary>
    /// Both strings are read from offset 0 through one shared cursor, so their order must match the
    /// order InfillInternalData writes them in.
    /// </summary>
    public override void AfterDataLoaded()
    {
        int iCurrentPosition = 0;

        m_value = ReadCompactString(ref iCurrentPosition);
        m_text = ReadCompactString(ref iCurrentPosition);
    }

    /// <summary>
    /// AutoGrowData lets the buffer expand while writing. Each string is written compressed when
    /// IsAsciiString accepts it, the text starts right where the value ended, and m_iLength becomes
    /// the combined byte count.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        AutoGrowData = true;

        bool bIsCompressed = IsAsciiString(m_value);
        int length = WriteUInt16LengthString(0, m_value, true, bIsCompressed);

        bIsCompressed = IsAsciiString(m_text);
        m_iLength = length + WriteUInt16LengthString(length, m_text, false, bIsCompressed);
    }

    #endregion
    #endregion
}
