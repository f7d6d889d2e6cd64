using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Code name record stores raw name of object in VBA
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.CodeName)]
internal class CodeNameRecord : BiffRecordBase3
{
    #region Fields

    private string m_codename = "ThisWorkbook";

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets raw name of VBA object
    /// </summary>
    public string CodeName
    {
        get { return m_codename; }
        set { m_codename = value; }
    }

    #endregion

    #region Constructors

    public CodeNameRecord()
    {
    }

    public CodeNameRecord(System.IO.Stream stream, out int iLength)
        : base(stream, out iLength)
    {
    }

    public CodeNameRecord(int options)
        : base(options)
    {
    }

    #endregion

    #region Methods
    /// <summary>
    /// Deserialize the data
    /// </summary>
    public override void ReadRecord()
    {
        if (Length <= 0) return;
        FillRecord();
        int iCharLength = GetStringSize(0);
        int iSize;
        m_codename = GetString(2, iCharLength, out iSize);
        if (3 + iSize != Length)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("", 14));
        }
    }

    /// <summary>
    /// Serialize the code name into the data buffer
    /// </summary>
    /// <param name="version">BIFF version</param>
    public override void WriteRecord(ExcelVersion version)
    {
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);
        if (m_iLength > 0)
        {
            m_arrData = new byte[m_iLength];
            WriteString(0, m_codename);
        }
    }

    public override Int32 GetRecordSize(ExcelVersion version)
    {
        int iNameLength = m_codename != null ? m_codename.Length : 0;
        if (iNameLength == 0) return 0;
        return 3 + m_codename.Length * 2;
    }
    #endregion

}
