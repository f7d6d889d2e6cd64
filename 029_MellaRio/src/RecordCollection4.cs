internal partial class RecordCollection4 : System.Collections.CollectionBase
{
	private SheetContext owner;

	internal RecordCollection4(SheetContext sheet)
	{
		owner = sheet;
	}

	internal CellFormat7 GetCell(int row, int column)
	{
		CellContext record = FindRecord(row, column);
		if (record != null)
		{
			return record.GetCellFormat(row, column);
		}
		return null;
	}

	internal void CopyFrom(RecordCollection4 source)
	{
		Clear();
		for (int i = 0; i < source.Count; i++)
		{
			CellContext item = source[i];
			owner.jsn().LastTableId++;
			string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
			CellContext copy = new CellContext(this, prefix + owner.jsn().LastTableId, owner.jsn().LastTableId);
			copy.CopyFrom(item);
			InnerList.Add(copy);
		}
	}

	internal CellContext FindRecord(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			CellContext record = (CellContext)InnerList[i];
			if (row < record.FirstRow() || row > record.LastRow() || column < record.FirstColumn() || column > record.LastColumn())
			{
				continue;
			}
			return record;
		}
		return null;
	}

	public CellContext this[int index]
	{
		get
		{
			return (CellContext)InnerList[index];
		}
	}

	public CellContext this[string name]
	{
		get
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				CellContext record = (CellContext)InnerList[i];
				if (record.Name().ToUpper() == name.ToUpper())
				{
					return record;
				}
			}
			return null;
		}
	}

	internal CellContext FindByName(string name)
	{
		for (int i = 0; i < InnerList.Count; i++)
		{
			CellContext record = (CellContext)InnerList[i];
			if (record.DisplayName().ToUpper() == name.ToUpper())
			{
				return record;
			}
		}
		return null;
	}

	public int AddRecord(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
	{
		owner.jsn().LastTableId++;
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		CellContext record = new CellContext(this, prefix + owner.jsn().LastTableId, owner.jsn().LastTableId);
		record.SetRange(firstRow, firstColumn, lastRow, lastColumn, flag);
		InnerList.Add(record);
		return Count - 1;
	}

	public int AddByReference(string firstCell, string lastCell, bool flag)
	{
		int firstRow;
		int firstColumn;
		DateConverter.asia(firstCell, out firstRow, out firstColumn);
		int lastRow;
		int lastColumn;
		DateConverter.asia(lastCell, out lastRow, out lastColumn);
		owner.jsn().LastTableId++;
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		CellContext record = new CellContext(this, prefix + owner.jsn().LastTableId, owner.jsn().LastTableId);
		record.SetRange(firstRow, firstColumn, lastRow, lastColumn, flag);
		InnerList.Add(record);
		return Count - 1;
	}

	internal void RemoveCovering(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Covers(row, column))
			{
				RemoveAt(i--);
			}
		}
	}

#if MELLARIO_UNSETTLED_ANCHOR4 // the shift-direction type is held nowhere in the build; nothing calls RemoveMatching
	internal void RemoveMatching(CellRange7 range, int index, Anchor4 anchor)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].oty(range, index, anchor))
			{
				continue;
			}
			RemoveAt(i--);
		}
	}
#endif

	internal bool ContainsRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].LiesWithin(firstRow, firstColumn, lastRow, lastColumn))
			{
				return false;
			}
		}
		return true;
	}

	internal void RemoveExcluding(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].ExtendsBeyond(row, column))
			{
				RemoveAt(i--);
			}
		}
	}

	internal int Append(CellContext record)
	{
		InnerList.Add(record);
		return Count - 1;
	}

	internal CellContext FindByNumber(int number)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].Id() == number)
			{
				return this[i];
			}
		}
		return null;
	}

	internal SheetContext Owner()
	{
		return owner;
	}

	internal bool ContainsCell(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			CellContext record = this[i];
			if (!record.HasAutoFilter())
			{
				continue;
			}
			if (row == record.AutoFilter().CurrentRange.FirstRow && column >= record.AutoFilter().CurrentRange.FirstColumn && column <= record.AutoFilter().CurrentRange.LastColumn)
			{
				return true;
			}
		}
		return false;
	}

	internal void RefreshAll()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].ReadHeaderNames();
		}
	}

	public void CommitAll()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].WriteHeaderNames();
		}
	}

	internal void Remove(CellContext record)
	{
		InnerList.Remove(record);
	}
}
