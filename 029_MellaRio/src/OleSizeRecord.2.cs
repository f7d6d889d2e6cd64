/*
 * Holds a fixed eight-byte record: three 16-bit words at offsets 0, 2 and 4, followed by two
 * single bytes at 6 and 7. ParseStructure and InfillInternalData use the same layout, and every
 * size method reports 8 whatever the version. The first word has no setter, so only parsing
 * changes it.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.OleSize)]
[CLSCompliant(false)]
internal class OleSizeRecord : BiffRecordRaw, IRecordStorage
{
	private const int DefaultSize = 8;

	[FieldLayout(0, 2)]
	private ushort m_firstWord;
	[FieldLayout(2, 2)]
	private ushort m_secondWord;
	[FieldLayout(4, 2)]
	private ushort m_thirdWord;
	[FieldLayout(6, 1)]
	private byte m_firstByte;
	[FieldLayout(7, 1)]
	private byte m_secondByte;

	public ushort FirstWord()
	{
		return m_firstWord;
	}

	public ushort SecondWord()
	{
		return m_secondWord;
	}

	public void SecondWord(ushort A_0)
	{
		m_secondWord = A_0;
	}

	public ushort ThirdWord()
	{
		return m_thirdWord;
	}

	public void ThirdWord(ushort A_0)
	{
		m_thirdWord = A_0;
	}

	public byte FirstByte()
	{
		return m_firstByte;
	}

	public void FirstByte(byte A_0)
	{
		m_firstByte = A_0;
	}

	public byte SecondByte()
	{
		return m_secondByte;
	}

	public void SecondByte(byte A_0)
	{
		m_secondByte = A_0;
	}

	public override int GetRecordSize()
	{
		return 8;
	}

	public override int GetRecordSizeChecked()
	{
		return 8;
	}

	public OleSizeRecord()
	{
	}

	public OleSizeRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public OleSizeRecord(int A_0)
		: base(A_0)
	{
	}

	/// <summary>
	/// The record length in A_2 and the version are not consulted, and eight bytes are always read
	/// from A_1.
	/// </summary>
	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		m_firstWord = A_0.ReadUInt16(A_1);
		m_secondWord = A_0.ReadUInt16(A_1 + 2);
		m_thirdWord = A_0.ReadUInt16(A_1 + 4);
		m_firstByte = A_0.ReadByte(A_1 + 6);
		m_secondByte = A_0.ReadByte(A_1 + 7);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		A_0.WriteUInt16(A_1, m_firstWord);
		A_0.WriteUInt16(A_1 + 2, m_secondWord);
		A_0.WriteUInt16(A_1 + 4, m_thirdWord);
		A_0.WriteByte(A_1 + 6, m_firstByte);
		A_0.WriteByte(A_1 + 7, m_secondByte);
		// The length is fixed because every field has a fixed width.
		m_iLength = 8;
	}

	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		return 8;
	}
}
