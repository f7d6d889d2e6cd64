using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartSurface)]
[CLSCompliant(false)]
internal class ChartSurfaceRecord : BiffRecordRaw
{
	#region Consts

	public const int DataSize = 2;

	#endregion

	#region Fields

	[FieldLayout(0, 2)]
	private ushort m_usOptions;
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_bIsShown;
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_bIsLabeled;

	#endregion

	#region Properties

	/// <summary>
	/// Gets the option flags.
	/// </summary>
	public ushort Options
	{
		get {   return m_usOptions;   }
	}

	/// <summary>
	/// Gets or sets the first option bit.
	/// </summary>
	public bool IsShown
	{
		get {  return m_bIsShown; }
		set {   m_bIsShown = value;    }
	}

	/// <summary>
	/// Gets or sets the second option bit.
	/// </summary>
	public bool IsLabeled
	{
		get {   return m_bIsLabeled;    }
        set {   m_bIsLabeled = value;   }
	}

	/// <summary>
	/// Gets amount of bytes that will be filled in data array by InfillInternalData method.
	/// </summary>
	public override int SpaceRequired
	{
		get {   return DataSize;  }
	}

	/// <summary>
	/// Gets size of the record's data in a byte stream.
	/// </summary>
	public override int GetDataSize
	{
		get {   return DataSize; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Empty constructor. Creates new instance of this class.
	/// </summary>
	public ChartSurfaceRecord()
	{}

	/// <summary>
	/// Constructor from stream. Creates instance of this class and initializes it from stream.
	/// </summary>
	/// <param name="iStream">Stream to create class from.</param>
	/// <param name="iRead">Out parameter. How many bytes were read from stream.</param>
	public ChartSurfaceRecord(System.IO.Stream iStream, out int iRead)
		: base(iStream, out iRead) {}

	/// <summary>
	/// Constructor for non-strict record size.
	/// </summary>
	/// <param name="iRead">Real length of the record.</param>
    public ChartSurfaceRecord(int iRead)
        : base(iRead) { }

	#endregion

	#region Methods

    public override void ParseStructure( DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion )
	{
		m_usOptions = iData.ReadUInt16( iOffset );
		m_bIsShown = iData.ReadBit( iOffset, 0);
		m_bIsLabeled = iData.ReadBit( iOffset, 1);
	}

    public override void InfillInternalData( DataProvider iData, int iOffset, ExcelVersion iVersion )
	{
		iData.WriteUInt16(iOffset, m_usOptions);
		iData.WriteBit(iOffset, m_bIsShown, 0);
		iData.WriteBit(iOffset, m_bIsLabeled, 1);
		m_iLength = DataSize;
	}

	#endregion
}
