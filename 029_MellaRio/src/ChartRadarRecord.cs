using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartRadar)]
[CLSCompliant(false)]
internal class ChartRadarRecord : BiffRecordRaw
{
	#region Consts
    public const int RecordSize = 4;

	#endregion

	#region Fields
	[FieldLayout(0, 2)]
	private ushort m_usValues;
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_bIsVisible;
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_bIsLabeled;
	[FieldLayout(2, 2)]
	private ushort m_usSpacing;

	#endregion

	#region Properties

	/// <summary>
	/// Gets the option values.
	/// </summary>
	public ushort Values
	{
		get { return m_usValues; }
	}

	/// <summary>
	/// Gets or sets the first option bit.
	/// </summary>
	public bool IsVisible
	{
		get {   return m_bIsVisible;  }
		set {   m_bIsVisible = value; }
	}

	/// <summary>
	/// Gets or sets the second option bit.
	/// </summary>
	public bool IsLabeled
	{
		get {  return m_bIsLabeled;  }
		set {   m_bIsLabeled = value; }
	}

	/// <summary>
	/// Gets or sets the spacing value.
	/// </summary>
	public ushort Spacing
	{
		get {   return m_usSpacing;  }
		set {   m_usSpacing = value; }
	}

	/// <summary>
	/// Gets amount of bytes that will be filled in data array by InfillInternalData method.
	/// </summary>
	public override int MaximumRecordSize
	{
		get {   return RecordSize; }
	}

	public override int MinimumRecordSize => GetDataSize;
	/// <summary>
	/// Gets size of the record's data in a byte stream.
	/// </summary>
	public int GetDataSize
	{
		get {   return RecordSize; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Empty constructor. Creates new instance of this class.
	/// </summary>
	public ChartRadarRecord()
	{}

	/// <summary>
	/// Constructor from stream. Creates instance of this class and initializes it from stream.
	/// </summary>
	/// <param name="iStream">Stream to create class from.</param>
	/// <param name="iRead">Out parameter. How many bytes were read from stream.</param>
	public ChartRadarRecord(System.IO.Stream iStream, out int iRead)
		: base(iStream, out iRead) {}

	/// <summary>
	/// Constructor for non-strict record size.
	/// </summary>
	/// <param name="iRead">Real length of the record.</param>
    public ChartRadarRecord(int iRead)
        : base(iRead) { }

	#endregion

	#region Methods
    public override void ParseStructure( DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion )
	{
		m_usValues = iData.ReadUInt16(iOffset);
		m_bIsVisible = iData.ReadBit(iOffset, 0);
		m_bIsLabeled = iData.ReadBit(iOffset, 1);
		m_usSpacing = iData.ReadUInt16(iOffset + 2);
	}

    public override void InfillInternalData( DataProvider iData, int iOffset, ExcelVersion iVersion )
	{
		iData.WriteUInt16(iOffset, m_usValues);
		iData.WriteBit(iOffset, m_bIsVisible, 0);
		iData.WriteBit(iOffset, m_bIsLabeled, 1);
		iData.WriteUInt16(iOffset + 2, m_usSpacing);
		m_iLength = RecordSize;
	}

	#endregion
}
