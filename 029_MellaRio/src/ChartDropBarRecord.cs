/*
 * Keeps one 16-bit gap width for a chart drop bar record, stored in the first two bytes of the
 * record data. ParseStructure reads it, and InfillInternalData writes it back and sets the length
 * to the same 2 bytes that GetStoreSize reports.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.ChartDropBar)]
[CLSCompliant(false)]
internal class ChartDropBarRecord : BiffRecordRaw, IRecordStorage
{
	#region Consts
	private const int DataSize = 2;
	#endregion

	#region Fields

	[FieldLayout(0, 2)]
	private ushort m_usGapWidth;

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the gap width. 
	/// Valid values are from 0 to 500.
	/// </summary>
	public ushort GapWidth
	{
		get { return m_usGapWidth; }
		set
		{
			// Values above 500 throw; for example, 500 is kept and 501 is rejected.
			if ((value < 0) || (value > 500))
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("蠯萱蔳艵蠷蠹蠻蠝蠟訡ﴣﳥﰧ텩멫津ﯭ胯", 16), RecordTableEnumerator.b("袪蔲蘮袰藲蘴蔶裸ﴺﲬﰮࢰ⵲震嬼亾", 16));
			m_usGapWidth = value;
		}
	}

	#endregion

	#region Constructors

	public ChartDropBarRecord()
	{}

	public ChartDropBarRecord(System.IO.Stream iStream, out int iRead)
        : base(iStream, out iRead) { }

    public ChartDropBarRecord(int iRead)
        : base(iRead) { }

	#endregion

	#region Methods
    public override void ParseStructure( DataProvider iData, int iOffset, int iLength, ExcelVersion iVersion )
	{
		// The field is assigned directly, so parsing skips the GapWidth range check.
		m_usGapWidth = iData.ReadUInt16( iOffset );
	}

    public override void InfillInternalData( DataProvider iData, int iOffset, ExcelVersion iVersion )
	{
		iData.WriteUInt16( iOffset, m_usGapWidth );
		// The recorded length matches the two bytes just written.
		m_iLength = DataSize;
	}

    public override int GetStoreSize(ExcelVersion version)
    {
        return DataSize;
    }
	#endregion
}
