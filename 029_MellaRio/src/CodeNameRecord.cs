using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents the code name record.
/// </summary>
[RecordType(TBIFFRecord.CodeName)]
[CLSCompliant(false)]
internal class CodeNameRecord : RawDataRecord
{
    /// <summary>
    /// The code name.
    /// </summary>
    private string m_strName;

    #region Class Logic

    /// <summary>
    /// Default costructor
    /// </summary>
    public CodeNameRecord()
    {
    }

    /// <summary>
    /// Read an object from stream.
    /// </summary>
    /// <param name="stream">Stream in which situated the object.</param>
    /// <param name="iRecordCode">The object's type.</param>
    public CodeNameRecord(System.IO.Stream stream, out int iRecordCode) : base(stream, out iRecordCode)
    {
    }

    /// <summary>
    /// Creates an object with the specified record code.
    /// </summary>
    /// <param name="iRecordCode">The object's type.</param>
    public CodeNameRecord(int iRecordCode) : base(iRecordCode)
    {
    }

    /// <summary>
    /// Parses the data.
    /// </summary>
    public override void AfterDataLoaded()
    {
        if (Length <= 0)
            return;

        ReadFieldValues();

        int iNameLength = ReadUInt16(0);
        int iBytesRead;

        m_strName = ReadCharacters(2, iNameLength, out iBytesRead);

        if (3 + iBytesRead != Length)
            throw new TableLoadException(RecordTableEnumerator.b("", 3));
    }

    /// <summary>
    /// Serializes the record.
    /// </summary>
    /// <param name="version">The version.</param>
    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = GetStoreSize(ExcelVersion.Version97to2003);

        if (m_iLength <= 0)
            return;

        Data = new byte[m_iLength];

        WriteUInt16LengthString(0, m_strName);
    }

    /// <summary>
    /// Gets the size of the record.
    /// </summary>
    /// <param name="version">The version.</param>
    /// <returns>The size in bytes.</returns>
    public override int GetStoreSize(ExcelVersion version)
    {
        if (m_strName == null)
            return 0;

        int iLength = m_strName.Length;

        if (iLength == 0)
            return 0;

        return 3 + iLength * 2;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the code name.
    /// </summary>
    /// <value>The code name.</value>
    public string Text
    {
        get { return m_strName; }
        set { m_strName = value; }
    }

    #endregion
}
