/*
 * Holds a variable-length list of 16-bit values whose count comes from the record length. Values
 * are read and written in order from the record start, two bytes each, and the store size is
 * always twice the array length.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;
using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

[RecordType(TBIFFRecord.RowColumnFieldId)]
[CLSCompliant(false)]
internal class RowColumnFieldsRecord : BiffRecordRaw, IRecordStorage
{
	private ushort[] m_values;

	public RowColumnFieldsRecord()
	{
	}

	public RowColumnFieldsRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public RowColumnFieldsRecord(int A_0)
		: base(A_0)
	{
	}

	public ushort[] Values()
	{
		return m_values;
	}

	/// <summary>
	/// The array is kept as given, not copied, so later changes by the caller show up in the
	/// record.
	/// </summary>
	public void Values(ushort[] A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		m_values = A_0;
	}

	public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		// An odd trailing byte is ignored, so a length of 7 gives 3 values.
		int num = m_iLength / 2;
		m_values = new ushort[num];
		for (int i = 0; i < num; i++)
		{
			m_values[i] = A_0.ReadUInt16(A_1);
			A_1 += 2;
		}
	}

	public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		m_iLength = m_values.Length * 2;
		// This touches the last byte of the record first, and the loop then overwrites it with the
		// last value.
		A_0.WriteByte(A_1 + m_iLength - 1, 0);
		int i = 0;
		int num = m_values.Length;
		while (i < num)
		{
			A_0.WriteUInt16(A_1, m_values[i]);
			A_1 += 2;
			i++;
		}
	}

	/// <summary>
	/// m_values must be set or parsed first, because the default constructor leaves it null.
	/// </summary>
	public override int GetStoreSize(MellaRio.ExcelVersion A_0)
	{
		return m_values.Length * 2;
	}
}
