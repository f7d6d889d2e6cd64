/*
 * Holds a six-byte record of three 16-bit words at offsets 0, 2 and 4, with the second word
 * starting at 0x37. Parsing reads all three words. InfillInternalData first resets them to 0, 0x37
 * and 0, so what it writes never depends on earlier setters or parsing.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.UnkMarker)]
[CLSCompliant(false)]
internal class ThreeWordRecord : BiffRecordRaw
{
	private const ushort DefaultSecondWord = 0x37;

	[FieldLayout(0, 2)]
	private ushort m_firstWord;
	[FieldLayout(4, 2)]
	private ushort m_thirdWord;

	public ushort FirstWord()
	{
		return m_firstWord;
	}

	public void FirstWord(ushort A_0)
	{
		m_firstWord = A_0;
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

	public override int MaximumRecordSize => __n4e07408562bedb8b60ce05c1();
	public int __n4e07408562bedb8b60ce05c1()
	{
		return 6;
	}

	public override int MinimumRecordSize => GetStoreSize();
	public int GetStoreSize()
	{
		return 6;
	}

	/// <summary>
	/// The initializer runs before any constructor body, so a new record starts with 0x37 here.
	/// </summary>
	[FieldLayout(2, 2)]
	private ushort m_secondWord = DefaultSecondWord;

	public ThreeWordRecord()
	{
	}

	public ThreeWordRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public ThreeWordRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		m_firstWord = A_0.ReadUInt16(A_1);
		A_1 += 2;
		m_secondWord = A_0.ReadUInt16(A_1);
		A_1 += 2;
		m_thirdWord = A_0.ReadUInt16(A_1);
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		// The reset changes the fields themselves, so after a write the getters return 0, 0x37 and
		// 0.
		m_firstWord = 0;
		m_secondWord = DefaultSecondWord;
		m_thirdWord = 0;
		A_0.WriteUInt16(A_1, m_firstWord);
		A_1 += 2;
		A_0.WriteUInt16(A_1, m_secondWord);
		A_1 += 2;
		A_0.WriteUInt16(A_1, m_thirdWord);
	}
}
