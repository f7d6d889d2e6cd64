/*
 * Holds one row's run of consecutive RK cells as a list of format index and RK value pairs,
 * bounded by secondValue as the first column and m_hidEndCol as the last column, with firstValue
 * as the row. ReadData and WriteExtraData move the cells between the record bytes and the list,
 * with a 16-bit or 32-bit trailing last column depending on the Excel version. Merge, InsertCell
 * and MergeBlock grow the run by one cell or by one adjacent block at either end. SplitAt,
 * CreateRange and ToRawRecords break it back into smaller MulRk records or single RkNumberRecord
 * objects. Every list index is column minus secondValue, so the list must hold exactly one cell
 * per column of the span.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.MulRK)]
internal partial class MulRkRecord : ChartCoordinateRecordBase, ICellBlock
{
	/// <summary>
	/// Cells in column order; entry 0 is the cell at column secondValue.
	/// </summary>
	private List<MulRkCell> m_arrData;
	/// <summary>
	/// Inclusive last column of the run; InsertCell and SplitAt compare it with column numbers.
	/// </summary>
	private int m_hidEndCol;

	public MulRkRecord()
	{
	}

	public int FirstRowIndex
	{
		get { return secondValue; }
		set { secondValue = value; }
	}

	public int LastRowIndex
	{
		get { return m_hidEndCol; }
		set { m_hidEndCol = value; }
	}

	public List<MulRkCell> Cells
	{
		get { return m_arrData; }
		set { m_arrData = value; }
	}

	public override int ShortValue
	{
		get { return 6; }
	}

	public int MinimumRecordSize
	{
		get { return 6; }
	}

	public TBIFFRecord RecordType
	{
		get { return TBIFFRecord.RK; }
	}

	protected override void ReadData(DataProvider storage, int offset, ExcelVersion version)
	{
		offset -= 2;
		// The cell count leaves out the 6 fixed bytes, plus 6 more outside 97-2003; for example, a
		// 97-2003 record of Length 24 gives (24 - 6) / 6 = 3 cells.
		int currentLength = Length - 6;

		if (version != ExcelVersion.Version97to2003)
			currentLength -= 6;

		currentLength /= 6;
		m_arrData = new List<MulRkCell>(currentLength);

		// The length check runs after the list is allocated but before any cell is read.
		if (Length % 6 != 0)
			throw new RecordFormatException();

		int recordOffset = offset, recordedColumns = 0;

		while (recordedColumns < currentLength)
		{
			// Each cell is 6 bytes: a 16-bit format index followed by a 32-bit RK value.
			MulRkCell data = new MulRkCell(storage.ReadUInt16(recordOffset), storage.ReadInt32(recordOffset + 2));
			m_arrData.Add(data);

			++recordedColumns;
			recordOffset += 6;
		}

		if (version != ExcelVersion.Version97to2003)
			m_hidEndCol = storage.ReadInt32(recordOffset);
		else
			m_hidEndCol = storage.ReadUInt16(recordOffset);
	}

	protected override void WriteExtraData(DataProvider storage, int offset, ExcelVersion version)
	{
		// The length is set before writing, and cells are written in list order so that column
		// order is kept.
		m_iLength = GetStoreSize(version);
		offset -= 2;

		int currentLength = m_arrData.Count;
		for (int i = 0; i < currentLength; ++i)
		{
			MulRkCell data = m_arrData[i];

			storage.WriteUInt16(offset, data.XfIndex);
			storage.WriteInt32(offset + 2, data.RkValue);
			offset += 6;
		}

		if (version != ExcelVersion.Version97to2003)
			storage.WriteInt32(offset, m_hidEndCol);
		else
			storage.WriteUInt16(offset, (ushort)m_hidEndCol);
	}

	public override int GetStoreSize2(ExcelVersion version)
	{
		// Matches ReadData: 3 cells give 3 * 6 + 6 = 24 bytes in 97-2003, or 30 in other versions.
		int size = m_arrData.Count * 6 + 6;

		if (version != ExcelVersion.Version97to2003)
		{
			size += 6;
		}
		return size;
	}

	public int GetMinStoreSizeWithRecordData(ExcelVersion version)
	{
		int size = 14;
		if (version != ExcelVersion.Version97to2003)
		{
			size += 4;
		}
		return size;
	}

	public void Merge(IPrioritized record)
	{
		// A block of the same type is joined whole; anything else goes through InsertCell, which
		// accepts only RK records.
		if (record.TypeCode == TypeCode)
			MergeBlock((MulRkRecord)record);
		else
			InsertCell(record);
	}

	private void MergeBlock(MulRkRecord record)
	{
		if (record == null)
			throw new ArgumentNullException("The shared formulas don't correspond by position");

		if (record.FirstValue != firstValue)
			throw new ArgumentOutOfRangeException("The shared formulas don't correspond by position", "The shared formulas don't correspond by position");

		// Blocks must touch: with this run at columns 3..5, a block at 6..8 is appended, giving
		// 3..8, and a block at 0..2 is prepended, giving 0..5; a gap or an overlap throws.
		if (record.FirstRowIndex == LastRowIndex + 1)
		{
			m_hidEndCol = record.LastRowIndex;
			m_arrData.AddRange(record.m_arrData);
		}
		else if (record.LastRowIndex + 1 == FirstRowIndex)
		{
			secondValue = record.secondValue;
			m_arrData.InsertRange(0, record.m_arrData);
		}
		else
			throw new ArgumentException("The shared formulas don't correspond by position");
	}

	public void InsertCell(IPrioritized record)
	{
		if (record.TypeCode != TBIFFRecord.RK)
			throw new ArgumentOutOfRangeException("row should no in this range");

		int column = record.Priority;
		int row = record.FirstValue;
		ushort XF = record.ShortValue;
		bool bListIsNull = m_arrData == null;

		// With cells present, the new cell must be in the same row and must fall inside the run or
		// directly beside one end of it.
		if (!bListIsNull && m_arrData.Count != 0)
		{
			if (FirstValue != row)
				throw new ArgumentOutOfRangeException("row should no in this range");

			if (column >= secondValue && column <= m_hidEndCol)
			{
				// MulRkCell is a class, so changing the fetched cell updates the list entry in
				// place.
				RkNumberRecord compareRecord = (RkNumberRecord)record;
				int index = column - secondValue;
				MulRkCell thisData = m_arrData[index];
				thisData.XfIndex = XF;
				thisData.RkValue = compareRecord.RkBits;
				return;
			}
			else if (column == secondValue - 1)
			{
				// With a run of 4..6 and column 3, the cell goes to index 0 and secondValue
				// becomes 3.
				MulRkCell tempCell = CreateCell((RkNumberRecord)record);
				m_arrData.Insert(0, tempCell);
				secondValue--;
				return;
			}
			else if (column == m_hidEndCol + 1)
			{
				MulRkCell tempCell = CreateCell((RkNumberRecord)record);
				m_arrData.Add(tempCell);
				m_hidEndCol++;
				return;
			}
			else
			{
				throw new ArgumentOutOfRangeException("row should no in this range");
			}
		}

		// A missing or empty list starts a new one-cell run, which takes the record's row and sets
		// both the first and last column to its column.
		if (bListIsNull)
			m_arrData = new List<MulRkCell>();

		MulRkCell firstCell = CreateCell((RkNumberRecord)record);
		m_arrData.Add(firstCell);
		firstValue = record.FirstValue;
		m_hidEndCol = secondValue = record.Priority;
	}

	public IPrioritized[] SplitAt(int index)
	{
		// For a run of 2..5, splitting at 3 drops column 3 and gives an RK record for column 2 and
		// a MulRk record for 4..5; splitting at 2 gives null and 3..5.
		if (index < secondValue || index > m_hidEndCol)
		{
			return new IPrioritized[] { this };
		}

		IPrioritized left = CreateRange(secondValue, index - 1);
		IPrioritized right = CreateRange(index + 1, m_hidEndCol);

		return new IPrioritized[] { left, right };
	}

	private IPrioritized CreateRange(int first, int last)
	{
		if (first > last)
			return null;

		if (first == last)
			return CreateRkRecord(first);

		// The new record's list holds the same MulRkCell objects as this one, taken from index
		// first - secondValue onward.
		MulRkRecord result = (MulRkRecord)RecordFactory2.GetRecord(TBIFFRecord.MulRK);
		result.secondValue = first;
		result.m_hidEndCol = last;
		result.firstValue = firstValue;

		int count = last - first + 1;
		List<MulRkCell> cells = new List<MulRkCell>(count);
		result.m_arrData = cells;

		int tempIndex = 0, dataIndex = first - secondValue;
		while (tempIndex < count)
		{
			cells.Add(m_arrData[dataIndex]);
			tempIndex++;
			dataIndex++;
		}

		return result;
	}

	private IPrioritized CreateRkRecord(int column)
	{
		RkNumberRecord record = (RkNumberRecord)RecordFactory2.GetRecord(TBIFFRecord.RK);
		MulRkCell data = m_arrData[column - secondValue];

		record.ShortValue = data.XfIndex;
		record.RkBits = data.RkValue;
		record.FirstValue = FirstValue;
		record.Priority = column;

		return record;
	}

	public BiffRecordRaw[] ToRawRecords(bool isCopy)
	{
		BiffRecordRaw[] result;
		int columnIndex, tempIndex;
		IPrioritized tempRecord;

		result = new BiffRecordRaw[m_hidEndCol - secondValue + 1];
		columnIndex = secondValue;
		tempIndex = 0;

		while (columnIndex <= m_hidEndCol)
		{
			tempRecord = CreateRkRecord(columnIndex);
			result[tempIndex] = (BiffRecordRaw)tempRecord;
			columnIndex++;
			tempIndex++;
		}

		return result;
	}

	/// <summary>
	/// One cell of the run: a format index and a 32-bit RK-encoded number.
	/// </summary>
	[CLSCompliant(false)]
	internal class MulRkCell
	{
		private ushort m_xf;
		private int m_rkValue;

		private MulRkCell()
		{
		}

		public MulRkCell(ushort xf, int rkValue)
		{
			m_xf = xf;
			m_rkValue = rkValue;
		}

		public ushort XfIndex
		{
			get { return m_xf; }
			set { m_xf = value; }
		}

		public int RkValue
		{
			get { return m_rkValue; }
			set { m_rkValue = value; }
		}

		public double GetNumericValue()
		{
			double returnValue;
			// Bit 1 marks a 30-bit signed integer and bit 0 a value to divide by 100; the upper 30
			// bits are the payload, and the arithmetic shift keeps the sign.
			bool bInt = (RkValue & 0x2) == 0x2;
			bool bX100 = (RkValue & 0x1) == 0x1;
			Int64 value = RkValue >> 2;

			if (bInt)
				returnValue = value;
			else
				returnValue = DoubleBits.Int64BitsToDouble(value << 34);

			// Example: RkValue 495 is 123 shifted left 2 with both flags set, giving 123 / 100 =
			// 1.23.
			if (bX100)
				returnValue /= 100;

			return returnValue;
		}
	}
}
