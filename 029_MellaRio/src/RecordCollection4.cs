internal class RecordCollection4 : System.Collections.CollectionBase
{
	private SheetContext owner;

	internal RecordCollection4(SheetContext sheet)
	{
		owner = sheet;
	}

	internal SheetShape GetCell(int row, int column)
	{
		CellContext record = FindRecord(row, column);
		if (record != null)
		{
			return record.oty(row, column);
		}
		return null;
	}

	internal void CopyFrom(RecordCollection4 source)
	{
		Clear();
		for (int i = 0; i < source.Count; i++)
		{
			CellContext item = source[i];
			owner.jsn().rcp++;
			string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
			CellContext copy = new CellContext(this, prefix + owner.jsn().rcp, owner.jsn().rcp);
			copy.oty(item);
			InnerList.Add(copy);
		}
	}

	internal CellContext FindRecord(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			CellContext record = (CellContext)InnerList[i];
			if (row < record.otz() || row > record.ouc() || column < record.oua() || column > record.oue())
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
				if (record.ouq().ToUpper() == name.ToUpper())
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
			if (record.ovo().ToUpper() == name.ToUpper())
			{
				return record;
			}
		}
		return null;
	}

	public int AddRecord(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
	{
		owner.jsn().rcp++;
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		CellContext record = new CellContext(this, prefix + owner.jsn().rcp, owner.jsn().rcp);
		record.oty(firstRow, firstColumn, lastRow, lastColumn, flag);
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
		owner.jsn().rcp++;
		string prefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		CellContext record = new CellContext(this, prefix + owner.jsn().rcp, owner.jsn().rcp);
		record.oty(firstRow, firstColumn, lastRow, lastColumn, flag);
		InnerList.Add(record);
		return Count - 1;
	}

	internal void RemoveCovering(int row, int column)
	{
		for (int i = 0; i < Count; i++)
		{
			if (this[i].oup(row, column))
			{
				RemoveAt(i--);
			}
		}
	}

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

	internal bool ContainsRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].oty(firstRow, firstColumn, lastRow, lastColumn))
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
			if (this[i].ouj(row, column))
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
			if (this[i].otx() == number)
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
			if (!record.owf())
			{
				continue;
			}
			if (row == record.ovn().aecr().StartRow && column >= record.ovn().aecr().EndRow && column <= record.ovn().aecr().EndColumn)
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
			this[i].owg();
		}
	}

	public void CommitAll()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].ouo();
		}
	}

	internal void Remove(CellContext record)
	{
		InnerList.Remove(record);
	}
}
