using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal class BoundsRecord : BiffRecordRaw,IRecordStorage
{
	private const int DataSize = 16;
	[FieldLayout(0, 4, true)]
	private int m_iLeft;
	[FieldLayout(8, 4, true)]
	private int m_iRight;
	[FieldLayout(4, 4, true)]
	private int m_iTop;
	[FieldLayout(12, 4, true)]
	private int m_iBottom;

	#region Constructors

	/// <summary>
	/// Empty constructor. Creates new instance of this class.
	/// </summary>
	public BoundsRecord()
	{}

	/// <summary>
	/// Constructor from stream. Creates instance of this class and initializes it from stream.
	/// </summary>
	/// <param name="iStream">Stream to create class from.</param>
	/// <param name="iRead">Out parameter. How many bytes were read from stream.</param>
	public BoundsRecord(System.IO.Stream iStream, out int iRead)
		: base(iStream, out iRead)
	{}

	/// <summary>
	/// Constructor for non-strict record size.
	/// </summary>
	/// <param name="iRead">Real length of the record.</param>
    public BoundsRecord(int iRead)
        : base(iRead) { }

	#endregion

	#region propertys
    /// <summary>
    /// Gets size of the record's data in a byte stream.
    /// </summary>
    public override int GetDataSize
	{
		get {   return DataSize; }
	}

    /// <summary>
    /// Gets amount of bytes that will be filled in data array by InfillInternalData method.
    /// </summary>
    public override int SpaceRequired
	{
		get {   return DataSize;  }
	}

    /// <summary>
    /// Gets and sets the left bound.
    /// </summary>
    public int LeftBound
	{
		get { return m_iLeft; }
		set { m_iLeft = value; }
	}

    /// <summary>
    /// Gets and sets the right bound.
    /// </summary>
    public int RightBound
	{
		get { return m_iRight; }
		set { m_iRight = value; }
	}

    /// <summary>
    /// Gets and sets the top bound.
    /// </summary>
    public int TopBound
	{
		get { return m_iTop; }
		set { m_iTop = value; }
	}

    /// <summary>
    /// Gets and sets the bottom bound.
    /// </summary>
    public int BottomBound
	{
		get { return m_iBottom; }
		set { m_iBottom = value; }
	}
	#endregion

	#region Methods
    /// <summary>
    /// Gets size of record according to specified version.
    /// </summary>
    /// <param name="iVersion">Version data.</param>
    /// <returns>Size of record according to specified version.</returns>
    public override int GetStoreSize( ExcelVersion iVersion )
	{
		return DataSize;
	}

    public override void InfillInternalData( DataProvider iData, int iOffset, ExcelVersion iVersion )
	{
		m_iLength = GetStoreSize(iVersion);
		iData.WriteInt32(iOffset, m_iLeft);
		iOffset += 4;
		iData.WriteInt32(iOffset, m_iTop);
		iOffset += 4;
		iData.WriteInt32(iOffset, m_iRight);
		iOffset += 4;
		iData.WriteInt32(iOffset, m_iBottom);
	}

    public override void ParseStructure( DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion )
	{
		m_iLeft = iData.ReadInt32(iOffset);
		iOffset += 4;
		m_iTop = iData.ReadInt32(iOffset);
		iOffset += 4;
		m_iRight = iData.ReadInt32(iOffset);
		iOffset += 4;
		m_iBottom = iData.ReadInt32(iOffset);
	}

	#endregion
}
