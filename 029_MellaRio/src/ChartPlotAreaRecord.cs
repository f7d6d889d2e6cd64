using System;
using CultureInfo=System.Globalization.CultureInfo;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartPlotArea)]
[CLSCompliant(false)]
internal class ChartPlotAreaRecord : BiffRecordRaw, IRecordStorage
{
	#region Consts
	public const int EmptySize = 0;

	#endregion

	#region IRecord implementation
    public override int MinimumRecordSize => SpaceRequired;
    /// <summary>
    /// Gets amount of bytes that will be filled in data array by InfillInternalData method.
    /// </summary>
    public int SpaceRequired
	{
		get {   return EmptySize; }
	}

    public override int MaximumRecordSize => GetDataSize;
    /// <summary>
    /// Gets size of the record's data in a byte stream.
    /// </summary>
    public int GetDataSize
	{
		get { return EmptySize; }
	}

    /// <summary>
    /// Gets size of record according to specified version.
    /// </summary>
    /// <param name="iVersion">Version data.</param>
    /// <returns>Size of record according to specified version.</returns>
    public override int GetStoreSize( ExcelVersion iVersion )
	{
		return EmptySize;
	}

	#endregion	

	#region Constructors

	/// <summary>
	/// Empty constructor. Creates new instance of this class.
	/// </summary>
	public ChartPlotAreaRecord()
	{}

	/// <summary>
	/// Constructor from stream. Creates instance of this class and initializes it from stream.
	/// </summary>
	/// <param name="iStream">Stream to create class from.</param>
	/// <param name="iRead">Out parameter. How many bytes were read from stream.</param>
	public ChartPlotAreaRecord(System.IO.Stream iStream, out int iRead)
		: base(iStream, out iRead)
	{}

	/// <summary>
	/// Constructor for non-strict record size.
	/// </summary>
	/// <param name="iRead">Real length of the record.</param>
    public ChartPlotAreaRecord(int iRead)
        : base(iRead) { }

	#endregion

	#region Methods

    public override void ParseStructure( DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion )
	{}

    public override void InfillInternalData( DataProvider iData, int iOffset, ExcelVersion iVersion )
	{
		this.m_iLength = EmptySize;
	}

	#endregion
}
