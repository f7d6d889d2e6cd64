using System;
using System.Linq;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using Spire.License;
using System.IO;

/// <summary>
/// Represents the end of file record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.EOF)]
internal class EofRecord : BiffRecordRaw, IRecordStorage
{

    #region Properties
	public override int MinimumRecordSize => GetMinimumRecordSize();
	/// <summary>
	/// Gets minimum length of record data part
	/// </summary>
	public int GetMinimumRecordSize()
	{
		return 0;
	}
    #endregion

    #region Constructors
	/// <summary>
	/// Constructor
	/// </summary>
	public EofRecord()
        : base()
    {
    }

    /// <summary>
    /// Constructor to parse data from stream
    /// </summary>
    /// <param name="stream">stream with record data</param>
    /// <param name="length">length of read data</param>
    public EofRecord(System.IO.Stream stream, out int length)
        : base(stream, out length)
    {
    }

	/// <summary>
	/// Constructor to create new object form Excel file
	/// </summary>
	/// <param name="recordCode">The record code of this record</param>
	public EofRecord(int recordCode)
		: base(recordCode)
	{
	}
    #endregion

    #region Methods
	/// <summary>
	/// Parse raw data from memory to Biff Record properties
	/// </summary>
	/// <param name="visitProvider">data provider</param>
	/// <param name="iOffset">offset in array where data starts</param>
	/// <param name="dataSize">size of record data</param>
	/// <param name="version">The excel version of this record.</param>
	public override void ParseStructure(DataProvider visitProvider,
	                                    int iOffset, int dataSize, ExcelVersion version)
	{
	}

	/// <summary>
	/// Infills internal data withdata of Biff record
	/// </summary>
	/// <param name="visitProvider">data provider</param>
	/// <param name="offset">offset in array where data starts</param>
	/// <param name="version">The excel version of this record.</param>
	public override void InfillInternalData(DataProvider visitProvider,
	                                        int offset, ExcelVersion version)
	{
		m_iLength = 0;
	}

	/// <summary>
	/// Returns length of array representing this variable
	/// </summary>
	/// <param name="version">The excel version of this record.</param>
	/// <returns>Record length</returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 0;
	}
    #endregion

}
