using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.NonMicrosoftExcel;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.DCONBIN)]
internal class ConnectionBinRecord : RawDataRecord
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


    public override void AfterDataLoaded()
    {
        int iCurrentPosition = 0;

        m_value = ReadCompactString(ref iCurrentPosition);
        m_text = ReadCompactString(ref iCurrentPosition);
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        AutoGrowData = true;

        bool bIsCompressed = IsStringCompressed(m_value);
        int length = SetString(0, m_value, true, bIsCompressed);

        bIsCompressed = IsStringCompressed(m_text);
        m_iLength = length + SetString(length, m_text, false, bIsCompressed);
    }

    #endregion
    #endregion
}
