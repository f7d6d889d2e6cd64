/*
 * Holds a two-byte chart record whose word is kept both whole in m_flags and as its bits 0 and 1
 * in two booleans. ParseStructure fills all three from the same word at the record start.
 * InfillInternalData writes the word back, then the two bits over it, and sets the length to 2.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartSurface)]
[CLSCompliant(false)]
internal class ChartSurfaceRecord : BiffRecordRaw
{
	public const int DefaultSize = 2;

	[FieldLayout(0, 2)]
	private ushort m_flags;
	[FieldLayout(0, 0, TFieldType.Bit)]
	private bool m_flagA;
	[FieldLayout(0, 1, TFieldType.Bit)]
	private bool m_flagB;

	public ushort Flags()
	{
		return m_flags;
	}

	public bool FlagA()
	{
		return m_flagA;
	}

	public void FlagA(bool A_0)
	{
		m_flagA = A_0;
	}

	public bool FlagB()
	{
		return m_flagB;
	}

	public void FlagB(bool A_0)
	{
		m_flagB = A_0;
	}

	public override int __n4e07408562bedb8b60ce05c1()
	{
		return 2;
	}

	public override int GetStoreSize()
	{
		return 2;
	}

	public ChartSurfaceRecord()
	{
	}

	public ChartSurfaceRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public ChartSurfaceRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		m_flags = A_0.ReadUInt16(A_1);
		m_flagA = A_0.ReadBit(A_1, 0);
		m_flagB = A_0.ReadBit(A_1, 1);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		A_0.WriteUInt16(A_1, m_flags);
		// The bit writes come after the whole word, so the booleans decide bits 0 and 1 of the
		// output while the other 14 bits come from m_flags.
		A_0.WriteBit(A_1, m_flagA, 0);
		A_0.WriteBit(A_1, m_flagB, 1);
		m_iLength = 2;
	}
}
