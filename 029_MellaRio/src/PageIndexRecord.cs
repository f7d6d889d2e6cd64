using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents the page item indexes record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.PageItemIndexes)]
internal class PageIndexRecord : RawDataRecord
{
	#region Fields

	private ushort[] m_arrItemIndex;

	#endregion

	#region Constructors

	public PageIndexRecord()
	{
	}

	/// <summary>
	/// Constructor for object setting storage and parsing stream with record data.
	/// </summary>
	/// <param name="stream">Stream with record data.</param>
	/// <param name="position">Position in stream.</param>
	public PageIndexRecord(Stream stream, out int position)
		: base(stream, out position)
	{
	}

	/// <summary>
	/// Constructor setting size of record.
	/// </summary>
	/// <param name="contentLength">Size of record.</param>
	public PageIndexRecord(int contentLength)
		:
		base(contentLength)
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the <see cref="T:Array"/> of <see cref="T:UInt16"/> values.
	/// </summary>
	public ushort[] Indexes
	{
		get { return m_arrItemIndex; }
	}

	#endregion

	#region methods

	/// <summary>
	/// Sets the <see cref="T:Array"/> of <see cref="T:UInt16"/> values.
	/// </summary>
	/// <param name="value">Item indexes.</param>
	public void SetIndexes(ushort[] value)
	{
		if (value == null)
			throw new ArgumentNullException("value");

		m_arrItemIndex = value;
	}

	/// <summary>
	/// Initializes data by using raw substream.
	/// </summary>
	public override void AfterDataLoaded()
	{
		int arrayLength = m_iLength / 2;

		m_arrItemIndex = new ushort[arrayLength];
		
		Buffer.BlockCopy(Data, 0, m_arrItemIndex, 0, m_iLength);
	}

	/// <summary>
	/// Creates an array of bytes from all fields of current record.
	/// </summary>
	/// <param name="version">Current Excel version.</param>
	public override void InfillInternalData( ExcelVersion version )
	{
		int dataLength = m_arrItemIndex.Length * 2;

		Data = new byte[dataLength];

		Buffer.BlockCopy(m_arrItemIndex, 0, Data, 0, dataLength);
	}

	#endregion
}
