/*
 * Holds a record made of one 16-bit flags word, read from and written to offset 0. The minimum,
 * maximum and stored sizes are all 2, so the record never varies in length.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PrintGridlines)]
[CLSCompliant(false)]
internal class PrintGridlinesRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultSize = 2;

	[FieldLayout(0, 2)]
	private ushort m_flags;

	public ushort Flags()
	{
		return m_flags;
	}

	public void Flags(ushort A_0)
	{
		m_flags = A_0;
	}

	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return 2;
	}

	public override int MaximumRecordSize => GetStoreSize();
	public int GetStoreSize()
	{
		return 2;
	}

	public PrintGridlinesRecord()
	{
	}

	public PrintGridlinesRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public PrintGridlinesRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		// The record length and version are ignored, and only the first two bytes are read.
		m_flags = A_0.ReadUInt16(A_1);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		A_0.WriteUInt16(A_1, m_flags);
		m_iLength = 2;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		return 2;
	}
}
