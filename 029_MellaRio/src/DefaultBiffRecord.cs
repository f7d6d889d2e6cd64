using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents a BIFF record without own data.
/// </summary>
[RecordType(TBIFFRecord.Begin)]
[CLSCompliant(false)]
internal class DefaultBiffRecord : RawDataRecord
{
    #region .ctor
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    public DefaultBiffRecord()
    {
    }

    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="stream">Stream to read record with header.</param>
    /// <param name="lastOffset">Returns offset of the next record.</param>
    public DefaultBiffRecord(Stream stream, out int lastOffset)
        : base(stream, out lastOffset)
    {
    }

    #region BeginCopyToTest
    /// <summary>
    /// Creates a new instance of this class.
    /// </summary>
    /// <param name="recordCode">BIFF record code.</param>
    public DefaultBiffRecord(int recordCode):base(recordCode)
    {           
    }
    #endregion

    #endregion

    #region Properties Overrided

    /// <summary>
    /// Gets identifier of the record's type.
    /// </summary>
    public override int RecordCode
    {
        get
        {

            return 0;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Parses array of bytes.
    /// </summary>
    /// <param name="provider">Data provider.</param>
    /// <param name="offset">Offset from beginning of stream.</param>
    /// <param name="recordCode">BIFF record code.</param>
    /// <param name="version">Version of BIFF format.</param>
    public override void ParseStructure(DataProvider provider,
        int offset, int recordCode, ExcelVersion version)
    {
    }

    /// <summary>
    /// Clears the record data.
    /// </summary>
    public override void AfterDataLoaded()
    {
    }

    /// <summary>
    /// Prepares the record data for the specified version.
    /// </summary>
    /// <param name="version">Version of BIFF format.</param>
    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = 0;
    }

    #endregion
}
