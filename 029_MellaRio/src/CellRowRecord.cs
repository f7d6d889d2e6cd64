/*
 * Holds a run of RK cells from one row, with one CellEntry per column starting at firstColumn.
 * ReadRecord parses 6-byte entries, each a 16-bit value followed by a 32-bit RK value, and then a
 * last-column field whose width depends on the Excel version. WriteRecord emits the same layout.
 * Merge and UpdateCell grow the run only by adjacent columns, while SplitAt, GetPart and ToRecords
 * cut it into smaller MULRK or single RK records.
 */
using System;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Represents Excel MULRK record
/// </summary>
[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.MulRK)]
internal class CellRowRecord : BiffCellRecordBase, CellRecord8
{
	#region Fields

	/// <summary>
	/// Row of the run, set by UpdateCell and copied into parts by GetPart; Merge checks the other
	/// record's base RowIndex against it.
	/// </summary>
	private int rowIndex;
	private int firstColumn;
	/// <summary>
	/// Entry k belongs to column firstColumn + k, so every insert or removal must move the bounds
	/// in step.
	/// </summary>
	[CLSCompliant(false)]
	private List<CellEntry> cells;
	private int lastColumn;

	#endregion

	#region Properties

	public int FirstColumn
	{
		get { return firstColumn; }
		set { firstColumn = value; }
	}

	public int LastColumn
	{
		get { return lastColumn; }
		set { lastColumn = value; }
	}

	[CLSCompliant(false)]
	public List<CellEntry> Cells
	{
		get { return cells; }
		set { cells = value; }
	}

	public override int RecordSize
	{
		get { return 6; }
	}

	public new int RowIndex
	{
		get { return 6; }
	}

	public TBIFFRecord SubRecordType
	{
		get { return TBIFFRecord.RK; }
	}

	#endregion

	public CellRowRecord()
	{
	}

	#region Methods Protected
	[CLSCompliant(false)]
	protected override void ReadRecord(DataProvider data, int iOffset, ExcelVersion Version)
	{
		const int MULRK_HEADER_LEN = 0x6;

		iOffset -= 2; //Subtract RecordCode length

		// Entries follow a 6-byte header, and outside 97-2003 another 6 bytes are excluded. For
		// example, Length 18 in 97-2003 gives (18 - 6) / 6 = 2 entries.
		int iCurLength = Length - MULRK_HEADER_LEN;
		if (Version != ExcelVersion.Version97to2003)
		{
			iCurLength -= 6;
		}

		int iCount = iCurLength / 6;
		cells = new List<CellEntry>(iCount);
		if (Length % 6 != 0)
		{
			throw new RecordFormatException();
		}

		int iPos = iOffset;
		for (int i = 0; i < iCount; i++)
		{
			CellEntry rk = new CellEntry(
			  data.ReadUInt16(iPos),
			  data.ReadInt32(iPos + 2)
			);
			cells.Add(rk);
			iPos += 6;
		}

		// The trailing last column is 32 bits outside 97-2003 and 16 bits inside it, matching
		// WriteRecord.
		if (Version != ExcelVersion.Version97to2003)
		{
			lastColumn = data.ReadInt32(iPos);
		}
		else
		{
			lastColumn = data.ReadUInt16(iPos);
		}
	}
	[CLSCompliant(false)]
	protected override void WriteRecord(DataProvider data, int iOffset, ExcelVersion Version)
	{
		m_iLength = GetStoreSize(Version);
		iOffset -= 2; //Shift for length of RecordCode
		int iCounter = 0;
		int iCount = cells.Count;
		for (; iCounter < iCount; iCounter++)
		{
			CellEntry rk = cells[iCounter];
			data.WriteUInt16(iOffset, rk.Column);
			data.WriteInt32(iOffset + 2, rk.RkValue);
			iOffset += 6;
		}

		if (Version != ExcelVersion.Version97to2003)
		{
			data.WriteInt32(iOffset, lastColumn);
		}
		else
		{
			data.WriteUInt16(iOffset, (UInt16)(lastColumn));
		}
	}
	[CLSCompliant(false)]
	public override int GetStoreSize3(ExcelVersion Version)
	{
		// Example: 3 entries give 3 * 6 + 6 = 24 bytes in 97-2003 and 30 otherwise.
		int iSize = cells.Count * 6 + 6;
		if (Version != ExcelVersion.Version97to2003)
		{
			iSize += 6;
		}

		return iSize;
	}
	[CLSCompliant(false)]
	public int CalcSize(ExcelVersion Version)
	{
		int iSize = 14;
		if (Version != ExcelVersion.Version97to2003)
		{
			iSize += 4;
		}

		return iSize;
	}
	#endregion

	#region MEthods Public

	[CLSCompliant(false)]
	public void Merge(BiffRecord2 xlsRecord)
	{
		// A record of the same type is spliced in as a whole run; anything else goes to
		// UpdateCell, which accepts only RK records.
		if (xlsRecord.TypeCode == TypeCode)
		{
			Merge((CellRowRecord)xlsRecord);
			return;
		}

		UpdateCell(xlsRecord);
	}

	private void Merge(CellRowRecord record)
	{
		const string errArg = "record";
		if (record == null)
		{
			throw new ArgumentNullException(errArg);
		}

		if (((BiffCellRecordBase)record).RowIndex != rowIndex)
		{
			throw new ArgumentOutOfRangeException(errArg, errArg);
		}

		// Only touching runs join. With this run at 3..5, a record at 6..8 is appended and one at
		// 0..2 is prepended, while a gap or an overlap throws. The entry objects are shared with
		// the other record.
		if (record.FirstColumn == LastColumn + 1)
		{
			lastColumn = record.LastColumn;
			cells.AddRange(record.cells);
		}
		else if (record.LastColumn + 1 == FirstColumn)
		{
			firstColumn = record.firstColumn;
			cells.InsertRange(0, record.cells);
		}
		else
		{
			throw new ArgumentException(errArg);
		}
	}

	[CLSCompliant(false)]
	public void UpdateCell(BiffRecord2 record)
	{
		const string errArg = "record";
		if (record.TypeCode != TBIFFRecord.RK)
		{
			throw new ArgumentOutOfRangeException(errArg);
		}

		int column = record.Column;
		int row = record.Row;
		ushort xfIndex = record.XFormat;
		// A null or empty list means there is no run yet, so the record starts a new one below.
		bool isEmpty = cells == null;

		if (!isEmpty && cells.Count != 0)
		{
			if (((BiffCellRecordBase)this).RowIndex != row)
			{
				throw new ArgumentOutOfRangeException(errArg);
			}

			// A column inside the run overwrites its entry in place, so firstColumn 4 and column 6
			// edit cells[2]; the bounds stay unchanged.
			if (firstColumn <= column && lastColumn >= column)
			{
				DateSerialConverter rkRecord = (DateSerialConverter)record;
				CellEntry existing = cells[column - firstColumn];
				existing.Column = xfIndex;
				existing.RkValue = rkRecord.IRK;
				return;
			}

			// A column one left of the run is prepended and one right of it is appended, moving
			// only that bound; any farther column throws.
			if (column == firstColumn - 1)
			{
				//Add previous rk record to MULRK
				CellEntry rk = CreateEntry((DateSerialConverter)record);
				cells.Insert(0, rk);
				firstColumn--;
				return;
			}

			if (column != lastColumn + 1)
			{
				throw new ArgumentOutOfRangeException(errArg);
			}

			//Add next rk record to MULRK
			CellEntry next = CreateEntry((DateSerialConverter)record);
			cells.Add(next);
			lastColumn++;
			return;
		}

		if (isEmpty)
		{
			cells = new List<CellEntry>();
		}

		CellEntry newRk = CreateEntry((DateSerialConverter)record);
		cells.Add(newRk);
		rowIndex = record.Row;
		lastColumn = firstColumn = record.Column;
	}

	private CellEntry CreateEntry(DateSerialConverter multipleValue)
	{
		if (multipleValue == null)
		{
			throw new ArgumentNullException("multipleValue");
		}

		return new CellEntry(multipleValue.XFormat, multipleValue.IRK);
	}

	#region Methods 3D support

	/// <summary>
	/// Splits this instance.
	/// </summary>
	/// <param name="column">The column.</param>
	/// <returns></returns>
	[CLSCompliant(false)]
	public BiffRecord2[] SplitAt(int column)
	{
		// A column outside the run leaves the run whole. Otherwise that column is dropped: a run
		// 2..6 split at 4 yields MULRK 2..3 and 5..6, and split at 2 yields null and 3..6.
		if (column < firstColumn || column > lastColumn)
		{
			return new BiffRecord2[] { this };
		}

		BiffRecord2 left = null, right = null;

		left = GetPart(firstColumn, column - 1);
		right = GetPart(column + 1, lastColumn);

		return new BiffRecord2[] { left, right };
	}

	/// <summary>
	/// Gets the part.
	/// </summary>
	/// <param name="firstColumn">The first column.</param>
	/// <param name="lastColumn">The last column.</param>
	/// <returns></returns>
	private BiffRecord2 GetPart(int firstColumn, int lastColumn)
	{
		CellRowRecord record = null;

		// An empty range gives null and a single column gives an RK record, so callers can receive
		// either type or null.
		if (firstColumn > lastColumn)
		{
			return null;
		}

		if (firstColumn == lastColumn)
		{
			return GetPart(firstColumn);
		}

		record = (CellRowRecord)RecordFactory.GetRecord(TBIFFRecord.MulRK);
		record.firstColumn = firstColumn;
		record.lastColumn = lastColumn;
		record.rowIndex = rowIndex;
		int count = lastColumn - firstColumn + 1;
		List<CellEntry> rkValues = new List<CellEntry>(count);
		record.cells = rkValues;
		int i = 0;
		// j turns the requested first column into a list index: a run starting at 2 and a part
		// starting at 5 begin at cells[3].
		int j = firstColumn - this.firstColumn;
		for (; i < count; ++i, ++j)
		{
			rkValues.Add(cells[j]);
		}

		return record;
	}

	/// <summary>
	/// Gets the part.
	/// </summary>
	/// <param name="column">The column.</param>
	/// <returns></returns>
	private BiffRecord2 GetPart(int column)
	{
		DateSerialConverter record;

		record = (DateSerialConverter)RecordFactory.GetRecord(TBIFFRecord.RK);
		CellEntry item = cells[column - firstColumn];
		record.Value = item.Column;
		record.IRK = item.RkValue;
		record.Row = ((BiffCellRecordBase)this).RowIndex;
		record.Column = column;

		return record;
	}

	#endregion
	[CLSCompliant(false)]
	public BiffRecordRaw[] ToRecords(bool flag)
	{
		// Produces one RK record per column in order, so a run 3..5 yields three records.
		BiffRecordRaw[] result = new BiffRecordRaw[lastColumn - firstColumn + 1];
		int column = firstColumn;
		int index = 0;
		for (; column <= lastColumn; column++)
		{
			object rk = GetPart(column);
			result[index] = (BiffRecordRaw)rk;
			++index;
		}
		return result;
	}
	#endregion

	#region [Class CellEntry]

	/// <summary>
	/// One 6-byte entry, a 16-bit value stored first and then a 32-bit RK value. It is mutable so
	/// UpdateCell can edit entries held in the list.
	/// </summary>
	[CLSCompliant(false)]
	internal class CellEntry
	{
		#region Constructors

		private CellEntry()
		{
		}

		public CellEntry(UInt16 iColumn, int iRkValue)
		{
			column = iColumn;
			rkValue = iRkValue;
		}

		#endregion

		#region Fields

		private UInt16 column;
		private int rkValue;

		#endregion

		#region Properties
		[CLSCompliant(false)]
		public UInt16 Column
		{
			get { return column; }
			set { column = value; }
		}

		public int RkValue
		{
			get { return rkValue; }
			set { rkValue = value; }
		}

		/// <summary>
		/// Gets the decoded rk value.
		/// </summary>
		/// <value>The rk value.</value>
		public double DecodeValue
		{
			get
			{
				const int FLOAT_MUL = 100;
				// Bit 1 marks an integer and bit 0 a value scaled by 100, and the arithmetic shift
				// drops both flags while keeping the sign. Example: 423 has both bits set, giving
				// data 105 and result 1.05.
				bool fInt = (rkValue & 2) == 2;
				bool fX100 = (rkValue & 1) == 1;
				long data = rkValue >> 2;
				double result;

				if (!fInt)
				{
					// Otherwise the 30 remaining bits are shifted into bits 34..63 of a 64-bit
					// pattern, with the low bits left at zero.
					result = DoubleBitsConverter.Int64BitsToDouble(data << 34);
				}
				else
				{
					result = data;
				}

				if (fX100)
				{
					return result / (double)FLOAT_MUL;
				}
				else
				{
					return result;
				}
			}
		}

		#endregion
	}

	#endregion
}
