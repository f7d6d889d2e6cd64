/*
 * A FilterMode record with no payload. Its minimum size is zero, it does nothing after loading,
 * and it sets its length to zero when internal data is filled in. Every constructor only forwards
 * to the base record.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.FilterMode)]
internal class PlaceholderRecord2 : RawDataRecord
{
	public override int MinimumRecordSize => GetMinimumSize();
	[System.Runtime.CompilerServices.SpecialName]
	public int GetMinimumSize()
	{
		return 0;
	}

	public PlaceholderRecord2()
	{
	}

	public PlaceholderRecord2(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public PlaceholderRecord2(int recordCode) : base(recordCode)
	{
	}

	public override void AfterDataLoaded()
	{
	}

	public override void InfillInternalData(ExcelVersion version)
	{
		m_iLength = 0;
	}
}
