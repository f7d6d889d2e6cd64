using System;
using System.Linq;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using Spire.License;
using System.IO;

/// <summary>
/// Represents the chart series text record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartSeriesText)]
internal class ChartSeriesTextRecord : BiffRecordRaw, IRecordStorage
{
    #region Constants
    /// <summary>
    /// Size of the fixed part of the record in bytes
    /// </summary>
    public const int TextTypeId = 3;
    #endregion

    #region Fields
    [FieldLayout( 0, 2 )]
	private UInt16 m_usIdText;

	[FieldLayout( 2, 1, TFieldType.String )]
	private string m_strText = string.Empty;
    #endregion

    #region Properties
	/// <summary>
    /// Gets text id
    /// </summary>
	public UInt16 GetSeriesIndex()
    {
		return m_usIdText;
    }

	/// <summary>
    /// Sets text id
    /// </summary>
	public void SetSeriesIndex(UInt16 value)
    {
		m_usIdText = value;
    }

    /// <summary>
    /// Gets text value
    /// </summary>
	public string GetText()
    {
		return m_strText;
    }

    /// <summary>
    /// Sets text value
    /// </summary>
	public void SetText(string value)
    {
		m_strText = value;
    }
    
	/// <summary>
	/// Gets length of the fixed record data part
	/// </summary>
	public override int MinimumRecordSize
	{
        get { return TextTypeId; }
	}
    #endregion

    #region Constructors
    /// <summary>
	/// Constructor
	/// </summary>
    public ChartSeriesTextRecord()
        : base()
	{
	}

    /// <summary>
    /// Constructor to parse data from stream
    /// </summary>
    /// <param name="stream">stream with record data</param>
    /// <param name="length">length of read data</param>
	public ChartSeriesTextRecord(Stream stream, out int length)
        : base(stream, out length)
    {
    }

    /// <summary>
    /// Constructor to create new object form Excel file
    /// </summary>
    /// <param name="recordCode">The record code of this record</param>
    public ChartSeriesTextRecord(int recordCode)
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
		m_usIdText = visitProvider.ReadUInt16( iOffset );
		
		int innerLength;
		m_strText = visitProvider.ReadString8Bit( iOffset + 2, out innerLength );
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
		visitProvider.WriteUInt16( offset, m_usIdText );

		int iNewOffset = offset;
		iNewOffset += 2;
		visitProvider.WriteString8BitUpdateOffset(ref iNewOffset, m_strText);
		m_iLength = iNewOffset - offset;
	}

	/// <summary>
	/// Returns length of array representing this variable
	/// </summary>
	/// <param name="version">The excel version of this record.</param>
	/// <returns>Record length</returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 4 + m_strText.Length * 2;
	}
    #endregion

}
