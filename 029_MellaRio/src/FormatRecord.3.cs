/*
 * Holds a number format as a 16-bit code and a text pattern. ParseStructure reads the code, the
 * character count and the string, then checks the record length. InfillInternalData writes the
 * same layout with a flag byte of 1 followed by the text as UTF-16, so the stored size is 5 plus
 * two bytes per character.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

[RecordType(TBIFFRecord.Format)]
[CLSCompliant(false)]
internal class FormatRecord : BiffRecordRaw, IRecordStorage
{
	private string m_text = string.Empty;

	[FieldLayout(0, 2)]
	private ushort m_code;
	[FieldLayout(2, 2)]
	private ushort m_textLength;

	public int Code()
	{
		return m_code;
	}

	public void Code(int A_0)
	{
		// Values above 65535 wrap, so 65536 is stored as 0.
		m_code = (ushort)A_0;
	}

	public string Text()
	{
		return m_text;
	}

	public void Text(string A_0)
	{
		// The length field follows the text. Length counts UTF-16 code units, which matches the
		// two bytes per unit written later.
		if (m_text != A_0)
		{
			m_text = A_0;
			m_textLength = (ushort)m_text.Length;
		}
	}

	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return 5;
	}

	public FormatRecord()
	{
	}

	public FormatRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public FormatRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		int num;
		m_code = A_0.ReadUInt16(A_1);
		m_textLength = A_0.ReadUInt16(A_1 + 2);
		Text(A_0.ReadString(A_1 + 4, m_textLength, out num, false));
		// num is the byte count that ReadString reports. The record must be exactly the 5 header
		// bytes plus that count, or it is rejected.
		if (m_iLength != 5 + num)
		{
			throw new RecordFormatException(CellsColor.b("", 10));
		}
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		m_iLength = GetStoreSize(A_2);
		A_0.WriteUInt16(A_1, m_code);
		A_0.WriteUInt16(A_1 + 2, m_textLength);
		A_0.WriteByte(A_1 + 4, 1);
		A_0.WriteBytes(A_1 + 5, Encoding.Unicode.GetBytes(m_text), 0, m_textLength * 2);
	}

	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		// For example, a four-character pattern takes 5 + 4 * 2 = 13 bytes.
		return 5 + m_textLength * 2;
	}
}
