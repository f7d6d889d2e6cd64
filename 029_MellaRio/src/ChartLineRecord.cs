using System;
using System.Linq;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using Spire.License;
using System.IO;

/// <summary>
/// Holds info on how to draw the lines of a 3D Line chart or the drop lines of a 3D Line, Area and Stock charts
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartChartLine)]
internal class ChartLineRecord : BiffRecordRaw, IRecordStorage
{
	#region Constants
	/// <summary>
	/// Minimum size of this record
	/// </summary>
	private const int MinimumRecordSize = 2;
	#endregion

	#region Private Fields
	[FieldLayout( 0, 2 )]
	private UInt16 m_iLineType = 0;
	#endregion

	#region Properties
	/// <summary>
    /// Gets type of a line
	/// </summary>
	public DropLineStyleType GetLineStyle()
	{
        return (DropLineStyleType)m_iLineType;
	}

	/// <summary>
    /// Sets type of a line
	/// </summary>
	public void SetLineStyle(DropLineStyleType value)
	{
        m_iLineType = (UInt16)value;
	}
	#endregion

	#region Constructors
    /// <summary>
	/// Constructor
	/// </summary>
    public ChartLineRecord()
        : base()
	{
	}

    /// <summary>
    /// Constructor to parse data from stream
    /// </summary>
    /// <param name="stream">stream with record data</param>
    /// <param name="length">length of read data</param>
	public ChartLineRecord(Stream stream, out int length)
        : base(stream, out length)
    {
	}

	/// <summary>
	/// Constructor to create new object form Excel file
	/// </summary>
	/// <param name="recordCode">The record code of this record</param>
	public ChartLineRecord(int recordCode)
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
		m_iLineType = visitProvider.ReadUInt16( iOffset );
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
		visitProvider.WriteUInt16( offset, m_iLineType );

		m_iLength = MinimumRecordSize;
	}

	/// <summary>
	/// Returns length of array representing this variable
	/// </summary>
	/// <param name="version">The excel version of this record.</param>
	/// <returns>Record length</returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return MinimumRecordSize;
	}

    /// <summary>
    /// Compare two records
    /// </summary>
    public static bool AreEqual(ChartLineRecord objA, ChartLineRecord objB)
    {
        // If both are null, or both are same instance, return true.
        if (System.Object.ReferenceEquals(objA, objB))
        {
            return true;
        }

        // If one is null, but not both, return false.
        if (((object)objA == null) || ((object)objB == null))
        {
            return false;
        }

        // Return true if the fields match:
        return objA.m_iLineType == objB.m_iLineType;
    }

    /// <summary>
    /// Compare two records
    /// </summary>
    public static bool AreNotEqual(ChartLineRecord objA, ChartLineRecord objB)
    {
        return !AreEqual(objA, objB);
    }
	#endregion
}
