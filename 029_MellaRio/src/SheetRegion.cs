using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRegion
{
	private int baseIndex;

	private int firstRow;

	private int lastRow;

	private int firstColumn;

	private int lastColumn;

	private string baseName;

	private TextItemCollection cells;

	private RecordList8 book;

	internal ScreenModel Style;

	internal Hashtable Attributes;

	internal byte[] Payload;

	private RecalcPolicy host;

	private uint flags;

	private string label;

	private string comment;

	private int level;

	private int offset;

	private int span;

	private int anchor;

	private byte[] data;

	private CellRangeState formulas;

	private string displayName;

	private string note;

	private CellFormat7[][] formatGrid;

	private Hashtable[] edgeIndexes;

	private object valueTag;

	internal CellFormat7 PrimaryCell;

	internal EntryCollection5 PrimarySet;

	internal CellFormat7 TopCell;

	internal EntryCollection5 TopSet;

	internal CellFormat7 LeftCell;

	internal EntryCollection5 LeftSet;

	internal CellFormat7 RightCell;

	internal EntryCollection5 RightSet;

	internal CellFormat7 BottomCell;

	internal EntryCollection5 BottomSet;

	internal CellFormat7 CornerCell;

	internal EntryCollection5 CornerSet;

	private int revision;

	private int order = -1;

	private byte options = 4;

	internal int[] rowHeights = new int[] { -1, -1, -1, -1, -1, -1 };

	private int scale = 1;

	internal int BaseIndex()
	{
		return baseIndex;
	}

	internal SheetRegion(RecordList8 owner, string name, int index)
	{
		book = owner;
		baseName = name;
		displayName = name;
		baseIndex = index;
		formulas = new CellRangeState(Book().Owner(), this);
		if (Book().Owner().jvf().riw() == null)
		{
			valueTag = (FunctionCode2)30;
		}
	}

	internal SheetRegion(RecordList8 owner)
	{
		book = owner;
		formulas = new CellRangeState(Book().Owner(), this);
		cells = new TextItemCollection(this);
	}

	internal void CopyFrom(SheetRegion source)
	{
		baseIndex = source.baseIndex;
		baseName = source.baseName;
		displayName = source.displayName;
		if (source.Payload != null)
		{
			Payload = new byte[source.Payload.Length];
			Array.Copy(source.Payload, Payload, Payload.Length);
		}
		Attributes = source.Attributes;
		firstRow = source.firstRow;
		lastRow = source.lastRow;
		firstColumn = source.firstColumn;
		lastColumn = source.lastColumn;
		if (source.formulas != null)
		{
			formulas = new CellRangeState(Book().Owner(), this);
			formulas.CopyFrom(source.formulas);
		}
		offset = source.offset;
		span = source.span;
		note = source.note;
		order = source.order;
		label = source.label;
		host = source.host;
		comment = source.comment;
		data = source.data;
		scale = source.scale;
		anchor = source.anchor;
		flags = source.flags;
		level = source.level;
		options = source.options;
		valueTag = source.valueTag;
		if (!ReferenceEquals(Book().Owner().jvf(), source.Book().Owner().jvf()) && source.valueTag is string)
		{
			string styleName = (string)source.valueTag;
			ObjectNameCollection names = Book().Owner().jvf().rix();
			NamedStyle style = names.FindEntry(styleName);
			if (style == null)
			{
				int entryIndex = names.AddEntry(styleName);
				style = names.Item(entryIndex);
				NamedStyle sourceStyle = source.Book().Owner().jvf().rix().FindEntry(styleName);
				if (sourceStyle != null)
				{
					style.CopyFrom(sourceStyle);
				}
			}
		}
		revision = source.revision;
		cells = new TextItemCollection(this);
		cells.AddRange(source.Cells());
		for (int i = 0; i < source.rowHeights.Length; i++)
		{
			rowHeights[i] = source.rowHeights[i];
			if (source.rowHeights[i] != -1 && !ReferenceEquals(Context(), source.Context()))
			{
				rowHeights[i] = Context().rgy().adrw(source.Context().rgy().adrv(i));
			}
		}
	}

	private WorkbookContext Context()
	{
		return Book().Owner().jvf();
	}

	public int FirstRow()
	{
		return firstRow;
	}

	internal void SetFirstRow(int value)
	{
		firstRow = value;
	}

	public int FirstColumn()
	{
		return firstColumn;
	}

	internal void SetFirstColumn(int value)
	{
		firstColumn = value;
	}

	public int LastRow()
	{
		return lastRow;
	}

	internal void SetLastRow(int value)
	{
		lastRow = value;
	}

	public int LastColumn()
	{
		return lastColumn;
	}

	internal void SetLastColumn(int value)
	{
		lastColumn = value;
	}

	public TextItemCollection Cells()
	{
		return cells;
	}

	internal void SetCells(TextItemCollection value)
	{
		cells = value;
	}

	public void FillCells(int startRow, int startColumn, int endRow, int endColumn, bool hasHeader)
	{
		firstRow = startRow;
		firstColumn = startColumn;
		lastRow = endRow + (hasHeader ? 0 : 1);
		lastColumn = endColumn;
		EnsureFormulas().SetRangeAt(startRow, startColumn, endColumn);
		cells = new TextItemCollection(this);
		Allocator sheet = book.Owner().jvi();
		for (int column = 1; column <= lastColumn - firstColumn + 1; column++)
		{
			string name;
			Cell cell = sheet.GetCellFlagged(firstRow, column + firstColumn - 1, false);
			if (hasHeader && cell != null && cell.DisplayText() != "")
			{
				name = cell.DisplayText();
				cell.ParseAndSetText(name);
			}
			else
			{
				name = RecordTableEnumerator.b("", 19) + column.ToString();
				if (cell != null)
				{
					cell.ParseAndSetText(name);
				}
			}
			ChartSeries5 item = new ChartSeries5(cells, name, column - 1);
			cells.AddItem(item);
		}
		for (int i = 0; i < Cells().Count; i++)
		{
			Cell cell = sheet.GetCellFlagged(FirstRow(), FirstColumn() + i, false);
			CellFormat7 format = cell.CreateCellRange();
			format.Rules().vjc(true);
			cell.CompareKey(format);
		}
	}

	public bool IsUnitScale()
	{
		return Scale() == 1;
	}

	// called by nothing built; the InsertRow it calls needs the row-list step tvw, held by no CellRunList member
#if MELLARIO_TABLEHEADERROW_UNUSED
	public void ApplyUnitScale(bool value)
	{
		if ((Scale() == 1) == value)
		{
			return;
		}
		if (value)
		{
			ShiftUp();
			Allocator sheet = Book().Owner().jvi();
			Cell cell = sheet.GetCellFlagged(FirstRow(), FirstColumn(), false);
			CellFormat7 format = cell.CreateCellRange();
			format.Rules().vjc(true);
			cell.CompareKey(format);
			for (int i = 1; i < Cells().Count; i++)
			{
				cell = sheet.GetCellFlagged(FirstRow(), FirstColumn() + i, false);
				cell.SetState(cell.GetState());
			}
			if (Scale() == 0)
			{
				SetScale(1);
			}
		}
		else
		{
			if (Scale() == 1)
			{
				InsertRow();
			}
			SetScale(0);
		}
	}
#endif

	internal void ShiftUp()
	{
		Allocator sheet = Book().Owner().jvi();
		firstRow--;
		Track track = sheet.Cells().FindOrInsertBlock(firstRow, false, true);
		for (int i = 0; i < Cells().Count; i++)
		{
			track.ahnj(firstColumn + i).ParseAndSetText(Cells().Item(i).Name());
		}
		int endRow = LastRow();
		if (Cells().HasUnsetItems())
		{
			endRow--;
		}
		EnsureFormulas().SetAddress(FormatDetector.FormatCellAddress(FirstRow(), FirstColumn()) + RecordTableEnumerator.b("", 4) + FormatDetector.FormatCellAddress(endRow, LastColumn()));
	}

	// called by nothing built but ApplyUnitScale (itself called by nothing); the sheet row-list step tvw is held by no CellRunList member
#if MELLARIO_TABLEHEADERROW_UNUSED
	internal void InsertRow()
	{
		Allocator sheet = Book().Owner().jvi();
		sheet.Cells().tvw(0);
		firstRow++;
		EnsureFormulas().SetAddress(null);
	}
#endif

	public bool IsCollapsed()
	{
		return IsFolded();
	}

	public void ApplyHidden(bool value)
	{
		if (IsFolded() == value)
		{
			return;
		}
		SetFolded(value);
		if (value)
		{
			ExtendDown();
			Allocator sheet = Book().Owner().jvi();
			Cell cell = sheet.GetCellFlagged(LastRow(), FirstColumn(), false);
			cell.ParseAndSetText(RecordTableEnumerator.b("", 16));
			CellFormat7 format = cell.CreateCellRange();
			format.Rules().vjc(true);
			cell.CompareKey(format);
			for (int i = 1; i < Cells().Count; i++)
			{
				cell = sheet.GetCellFlagged(LastRow(), FirstColumn() + i, false);
				cell.SetState(cell.GetState());
				if (Cells().Item(i).Footer() != null)
				{
					cell.ParseAndSetText(Cells().Item(i).Footer());
				}
			}
			ChartSeries5 lastItem = Cells().Item(Cells().Count - 1);
			if (lastItem.Footer() == null && lastItem.Kind() == 0)
			{
				Cells().Item(Cells().Count - 1).Kind((CellKind4)6);
			}
			if (Revision() == 0)
			{
				SetRevision(1);
			}
		}
		else
		{
			if (Cells().HasUnsetItems())
			{
				ShrinkUp();
			}
			SetRevision(0);
		}
	}

	internal void ExtendDown()
	{
		Book().Owner().jvi();
		lastRow++;
	}

	internal void ShrinkUp()
	{
		Book().Owner().jvi();
		lastRow--;
	}

	public CellRange6 CreateRangeInfo()
	{
		int rowCount = LastRow() - FirstRow();
		int startRow = FirstRow() + 1;
		if (!IsUnitScale())
		{
			rowCount++;
			startRow = FirstRow();
		}
		if (IsCollapsed())
		{
			rowCount--;
		}
		return new CellRange6((ushort)startRow, (byte)FirstColumn(), rowCount, (short)Cells().Count, Book().Owner().jvi());
	}

	public void StripMarkers()
	{
		if (!IsUnitScale())
		{
			return;
		}
		Allocator sheet = Book().Owner().jvi();
		Track track = sheet.GetRowHandle(firstRow);
		if (track == null)
		{
			return;
		}
		for (int i = 0; i < cells.Count; i++)
		{
			ChartSeries5 item = cells.Item(i);
			Cell cell = track.FindEvent(item.Position());
			switch (cell.ValueKind())
			{
			case (ValueKind8)3:
				break;
			case (ValueKind8)5:
				item.AssignName(cell.DisplayText().Replace(RecordTableEnumerator.b("", 8), ""));
				break;
			default:
				cell.ParseAndSetText(cell.DisplayText());
				item.AssignName(cell.DisplayText().Replace(RecordTableEnumerator.b("", 8), ""));
				break;
			}
		}
	}

	internal bool TryShiftCells(int column, int count)
	{
		if (count == 0)
		{
			return false;
		}
		RangeBounds bounds = default(RangeBounds);
		bounds.FirstY = firstColumn;
		bounds.LastY = lastColumn;
		bounds.FirstX = firstRow;
		bounds.LastX = lastRow;
		bool removed = false;
		bounds = RangeUtilities.AdjustColumnSpan(bounds, column, count, ref removed);
		if (removed)
		{
			return true;
		}
		if (count >= 0)
		{
			if (column > firstColumn && column <= lastColumn)
			{
				int position = column - firstColumn;
				int existing = Cells().Count;
				for (int i = 0; i < count; i++)
				{
					ChartSeries5 item = new ChartSeries5(Cells());
					item.Offset(i + position);
					item.Name(RecordTableEnumerator.b("", 10) + (i + existing + 1));
					cells.InsertItem(position + i, item);
				}
				for (int i = position + count; i < cells.Count; i++)
				{
					ChartSeries5 item = cells.Item(i);
					item.Offset(item.Offset() + count);
				}
			}
		}
		else
		{
			int end = column - count - 1;
			if (end >= firstColumn)
			{
				if (column < firstColumn)
				{
					int removedCount = end - firstColumn + 1;
					for (int i = 0; i < removedCount; i++)
					{
						cells.RemoveAt(0);
					}
					for (int i = 0; i < cells.Count; i++)
					{
						ChartSeries5 item = cells.Item(i);
						item.Offset(item.Offset() - removedCount);
					}
				}
				else if (column <= lastColumn)
				{
					int position = column - firstColumn;
					if (end >= lastColumn)
					{
						int tail = lastColumn - column + 1;
						for (int i = 0; i < tail; i++)
						{
							cells.RemoveAt(position);
						}
					}
					else
					{
						for (int i = 0; i < -count; i++)
						{
							cells.RemoveAt(position);
						}
						for (int i = position; i < cells.Count; i++)
						{
							ChartSeries5 item = cells.Item(i);
							item.Offset(item.Offset() + count);
						}
					}
				}
			}
		}
		firstRow = bounds.FirstX;
		firstColumn = bounds.FirstY;
		lastRow = bounds.LastX;
		lastColumn = bounds.LastY;
		if (formulas != null)
		{
			formulas.MoveRange(column, count);
		}
		return false;
	}

	internal bool Overlaps(int row, int column, int rowCount, int columnCount)
	{
		if (column > lastColumn || column + columnCount - 1 < firstColumn)
		{
			return true;
		}
		int endRow = row + rowCount - 1;
		if (endRow < firstRow || row > firstRow)
		{
			return true;
		}
		return endRow >= lastRow;
	}

	internal bool TryResize(int row, int count)
	{
		RangeBounds bounds = default(RangeBounds);
		bounds.FirstY = firstColumn;
		bounds.LastY = lastColumn;
		bounds.FirstX = firstRow;
		bounds.LastX = lastRow;
		bool removed = false;
		bounds = RangeUtilities.AdjustRowSpan(bounds, row, count, ref removed);
		if (removed)
		{
			return true;
		}
		if (count < 0 && bounds.FirstX == bounds.LastX)
		{
			bounds.LastX = bounds.LastX + 1;
		}
		firstRow = bounds.FirstX;
		firstColumn = bounds.FirstY;
		lastRow = bounds.LastX;
		lastColumn = bounds.LastY;
		for (int i = 0; i < cells.Count; i++)
		{
			ChartSeries5 item = cells.Item(i);
			item.SetSize(row, count);
		}
		return false;
	}

	internal bool TryMoveCell(RangeBounds range, int count, ChangeKind kind)
	{
		switch (kind)
		{
		case 0:
			if (range.FirstY > FirstColumn() || range.LastY < LastColumn())
			{
				return false;
			}
			return TryResize(range.FirstX, count);
		case (ChangeKind)1:
			if (range.FirstX > FirstRow() || range.LastX < LastRow())
			{
				return false;
			}
			return TryShiftCells(range.FirstY, -count);
		case (ChangeKind)3:
			if (range.FirstX > FirstRow() || range.LastX < LastRow())
			{
				return false;
			}
			return TryShiftCells(range.FirstY, count);
		case (ChangeKind)4:
			if (range.FirstY > FirstColumn() || range.LastY < LastColumn())
			{
				return false;
			}
			return TryResize(range.FirstX, -count);
		default:
			return false;
		}
	}

	internal string BaseName()
	{
		return baseName;
	}

	internal RecordList8 Book()
	{
		return book;
	}

	internal RecalcPolicy Host()
	{
		return host;
	}

	internal void SetHost(RecalcPolicy value)
	{
		host = value;
	}

	internal uint Flags()
	{
		return flags;
	}

	internal void SetFlags(uint value)
	{
		flags = value;
	}

	internal bool IsLocked()
	{
		return (flags & 0x10) != 0;
	}

	internal void SetLocked(bool value)
	{
		if (value)
		{
			flags |= 16u;
			return;
		}
		flags &= 4294967279u;
	}

	internal bool IsFolded()
	{
		return (flags & 0x40) != 0;
	}

	internal void SetFolded(bool value)
	{
		if (value)
		{
			flags |= 64u;
			return;
		}
		flags &= 4294967231u;
	}

	internal bool IsGrouped()
	{
		return (flags & 0x200) != 0;
	}

	internal void SetGrouped(bool value)
	{
		if (value)
		{
			flags |= 512u;
			return;
		}
		flags &= 4294966783u;
	}

	internal bool IsExpanded()
	{
		return (flags & 0x4000) != 0;
	}

	internal void SetExpanded(bool value)
	{
		if (value)
		{
			flags |= 16384u;
			return;
		}
		flags &= 4294950911u;
	}

	internal bool IsSummary()
	{
		return (flags & 0x100000) != 0;
	}

	internal void SetSummary(bool value)
	{
		if (value)
		{
			flags |= 1048576u;
			return;
		}
		flags &= 4293918719u;
	}

	internal bool IsDirty()
	{
		return (flags & 0x1000000) != 0;
	}

	internal void SetDirty(bool value)
	{
		if (value)
		{
			flags |= 16777216u;
			return;
		}
		flags &= 4278190079u;
	}

	internal string Label()
	{
		return label;
	}

	internal void SetLabel(string value)
	{
		label = value;
	}

	internal string Comment()
	{
		return comment;
	}

	internal void SetComment(string value)
	{
		comment = value;
	}

	internal int Level()
	{
		return level;
	}

	internal void SetLevel(int value)
	{
		level = value;
	}

	internal int Offset()
	{
		return offset;
	}

	internal void SetOffset(int value)
	{
		offset = value;
	}

	internal int Span()
	{
		return span;
	}

	internal void SetSpan(int value)
	{
		span = value;
	}

	internal int Anchor()
	{
		return anchor;
	}

	internal void SetAnchor(int value)
	{
		anchor = value;
	}

	internal int Order()
	{
		return order;
	}

	internal void SetOrder(int value)
	{
		order = value;
	}

	internal byte[] Data()
	{
		return data;
	}

	internal void SetData(byte[] value)
	{
		data = value;
	}

	internal CellRangeState GetFormulas()
	{
		return formulas;
	}

	public CellRangeState EnsureFormulas()
	{
		if (formulas == null)
		{
			formulas = new CellRangeState(book.Owner(), this);
		}
		return formulas;
	}

	public string DisplayName()
	{
		if (displayName == null)
		{
			return baseName;
		}
		return displayName;
	}

	public void SetDisplayName(string value)
	{
		displayName = value;
	}

	internal string Note()
	{
		return note;
	}

	internal void SetNote(string value)
	{
		note = value;
	}

	internal byte Options()
	{
		return options;
	}

	internal void SetOptions(byte value)
	{
		options = value;
	}

	public bool IsPinned()
	{
		return (options & 1) != 0;
	}

	public void SetPinned(bool value)
	{
		if (value)
		{
			options |= 1;
			return;
		}
		options &= 254;
	}

	public bool IsProtected()
	{
		return (options & 2) != 0;
	}

	public void SetProtected(bool value)
	{
		if (value)
		{
			options |= 2;
			return;
		}
		options &= 253;
	}

	public bool IsLinked()
	{
		return (options & 4) != 0;
	}

	public void SetLinked(bool value)
	{
		if (value)
		{
			options |= 4;
			return;
		}
		options &= 251;
	}

	public bool IsTemporary()
	{
		return (options & 8) != 0;
	}

	public void SetTemporary(bool value)
	{
		if (value)
		{
			options |= 8;
			return;
		}
		options &= 247;
	}

	public void DrawBorders()
	{
		CellFormat7 parentFormat = Context().rhx();
		for (int row = FirstRow(); row <= LastRow(); row++)
		{
			Track track = Book().Owner().jvi().Cells().FindOrInsertBlock(row, false, false);
			for (int column = FirstColumn(); column <= LastColumn(); column++)
			{
				CellFormat7 format = GetCell(row, column);
				Cell cell = track.InsertEvent(column, false, true);
				CellFormat7 merged = cell.CloneRange();
				RecordCopier.MergeWithParent(merged, format, parentFormat);
				cell.Seek(merged);
			}
		}
	}

	public void Commit()
	{
		DrawBorders();
		Book().RemoveRecord(this);
	}

	internal bool IsSelected()
	{
		return (options & 0x10) != 0;
	}

	internal void SetSelected(bool value)
	{
		if (value)
		{
			options |= 16;
			return;
		}
		options &= 239;
	}

	internal bool IsMarked()
	{
		return (options & 0x20) != 0;
	}

	internal void SetMarked(bool value)
	{
		if (value)
		{
			options |= 32;
			return;
		}
		options &= 223;
	}

	internal bool IsAnchored()
	{
		return (options & 0x40) != 0;
	}

	internal void SetAnchored(bool value)
	{
		if (value)
		{
			options |= 64;
			return;
		}
		options &= 191;
	}

	internal CellFormat7 GetCell(int row, int column)
	{
		CellFormat7[][] grid = BuildCellGrid(row, column);
		int rowIndex = row - firstRow;
		int columnIndex = column - firstColumn;
		return grid[rowIndex][columnIndex];
	}

	internal CellFormat7[][] BuildCellGrid(int row, int column)
	{
		int rowCount = lastRow - firstRow + 1;
		int columnCount = lastColumn - firstColumn + 1;
		int start = 0;
		if (formatGrid == null)
		{
			formatGrid = new CellFormat7[rowCount][];
			edgeIndexes = new Hashtable[columnCount];
			int endRow = lastRow;
			int limit = Book().Owner().jvi().Length + 1;
			if (lastRow > limit)
			{
				endRow = limit;
			}
			if (endRow < firstRow)
			{
				endRow = firstRow;
			}
			rowCount = endRow - firstRow + 1;
		}
		else
		{
			int index = row - firstRow;
			if (formatGrid[index] != null)
			{
				return formatGrid;
			}
			while (start < rowCount && formatGrid[start] != null)
			{
				start++;
			}
			if (row != lastRow)
			{
				rowCount = index + 2;
			}
		}
		CellFormat7[][] grid = formatGrid;
		NamedStyle style = ResolveStyles();
		for (int r = start; r < rowCount; r++)
		{
			Hashtable[] edges = new Hashtable[columnCount];
			grid[r] = new CellFormat7[columnCount];
			for (int c = 0; c < columnCount; c++)
			{
				Hashtable cellEdges;
				grid[r][c] = BuildCell(style, r + firstRow, c + firstColumn, out cellEdges);
				edges[c] = cellEdges;
				if (r > 0)
				{
					if (grid[r][c].amim((RecordKind4)4) && (int)edges[c][(BorderEdge)4] > (int)edgeIndexes[c][(BorderEdge)8])
					{
						grid[r - 1][c].amir().ysb((BorderEdge)8).ayea(grid[r][c].amir().ysb((BorderEdge)4));
						grid[r - 1][c].amij((RecordKind4)5);
					}
					if (grid[r - 1][c].amim((RecordKind4)5) && (int)edgeIndexes[c][(BorderEdge)8] > (int)edges[c][(BorderEdge)4])
					{
						grid[r][c].amir().ysb((BorderEdge)4).ayea(grid[r - 1][c].amir().ysb((BorderEdge)8));
						grid[r][c].amij((RecordKind4)4);
					}
				}
				if (c > 0)
				{
					if (grid[r][c].amim((RecordKind4)2) && (int)edges[c][(BorderEdge)1] > (int)edges[c - 1][(BorderEdge)2])
					{
						grid[r][c - 1].amir().ysb((BorderEdge)2).ayea(grid[r][c].amir().ysb((BorderEdge)1));
						grid[r][c - 1].amij((RecordKind4)3);
					}
					if (grid[r][c - 1].amim((RecordKind4)3) && (int)edges[c - 1][(BorderEdge)2] > (int)edges[c][(BorderEdge)1])
					{
						grid[r][c].amir().ysb((BorderEdge)1).ayea(grid[r][c - 1].amir().ysb((BorderEdge)2));
						grid[r][c].amij((RecordKind4)2);
					}
				}
			}
			edgeIndexes = edges;
		}
		return formatGrid;
	}

	internal CellFormat7 BuildCell(NamedStyle style, int row, int column, out Hashtable edges)
	{
		edges = new Hashtable();
		edges.Add((BorderEdge)4, -1);
		edges.Add((BorderEdge)8, -1);
		edges.Add((BorderEdge)1, -1);
		edges.Add((BorderEdge)2, -1);
		if (row < firstRow || row > lastRow || column < firstColumn || column > lastColumn)
		{
			return null;
		}
		CellFormat7 format = new CellFormat7(Context());
		if (style == null)
		{
			return format;
		}
		bool inData;
		int dataStart = firstRow;
		if (Scale() > 0 && IsCollapsed())
		{
			inData = row > firstRow && row < lastRow;
			dataStart++;
		}
		else if (Scale() == 0 && IsCollapsed())
		{
			inData = row >= firstRow && row < lastRow;
		}
		else if (Scale() > 0)
		{
			inData = row > firstRow && row <= lastRow;
			dataStart++;
		}
		else
		{
			inData = row >= firstRow && row <= lastRow;
		}
		format = ApplyEntry(format, style, 0, row, column, -1, -1, edges);
		if (IsTemporary())
		{
			CellReference2 firstStripe = style.Entries().FindByKey((CommentKind)3);
			CellReference2 secondStripe = style.Entries().FindByKey((CommentKind)4);
			int firstSize = 1;
			if (firstStripe != null)
			{
				firstSize = firstStripe.Index;
			}
			int secondSize = 1;
			if (secondStripe != null)
			{
				secondSize = secondStripe.Index;
			}
			int position = (column - firstColumn) % (firstSize + secondSize);
			if (inData && position >= 0 && position < firstSize)
			{
				format = ApplyEntry(format, style, (CommentKind)3, row, column, position, firstSize, edges);
			}
			int secondPosition = position - firstSize;
			if (inData && secondPosition >= 0 && secondPosition < secondSize)
			{
				format = ApplyEntry(format, style, (CommentKind)4, row, column, secondPosition, secondSize, edges);
			}
		}
		if (IsLinked())
		{
			CellReference2 firstStripe = style.Entries().FindByKey((CommentKind)5);
			CellReference2 secondStripe = style.Entries().FindByKey((CommentKind)6);
			int firstSize = 1;
			if (firstStripe != null)
			{
				firstSize = firstStripe.Index;
			}
			int secondSize = 1;
			if (secondStripe != null)
			{
				secondSize = secondStripe.Index;
			}
			int position = (row - dataStart) % (firstSize + secondSize);
			if (inData && position >= 0 && position < firstSize)
			{
				format = ApplyEntry(format, style, (CommentKind)5, row, column, position, firstSize, edges);
			}
			int secondPosition = position - firstSize;
			if (inData && secondPosition >= 0 && secondPosition < secondSize)
			{
				format = ApplyEntry(format, style, (CommentKind)6, row, column, secondPosition, secondSize, edges);
			}
		}
		if (IsProtected() && column == lastColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)7, row, column, -1, -1, edges);
		}
		if (IsPinned() && column == firstColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)8, row, column, -1, -1, edges);
		}
		if (Scale() > 0 && row == firstRow)
		{
			format = ApplyEntry(format, style, (CommentKind)9, row, column, -1, -1, edges);
		}
		if (IsCollapsed() && row == lastRow)
		{
			format = ApplyEntry(format, style, (CommentKind)10, row, column, -1, -1, edges);
		}
		if (Scale() > 0 && row == firstRow && column == firstColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)11, row, column, -1, -1, edges);
		}
		if (Scale() > 0 && row == firstRow && column == lastColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)12, row, column, -1, -1, edges);
		}
		if (IsCollapsed() && row == lastRow && column == firstColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)13, row, column, -1, -1, edges);
		}
		if (IsCollapsed() && row == lastRow && column == lastColumn)
		{
			format = ApplyEntry(format, style, (CommentKind)14, row, column, -1, -1, edges);
		}
		return format;
	}

	private CellFormat7 ApplyEntry(CellFormat7 format, NamedStyle style, CommentKind kind, int row, int column, int index, int count, Hashtable edges)
	{
		CellReference2 entry = style.Entries().FindByKey(kind);
		RecordFlags edgeFlags = GetEdgeFlags(kind, row, column, index, count);
		if (entry != null && entry.GetValue() != null)
		{
			RecordCopier.CopyWithLookup(format, entry.GetValue(), edgeFlags, kind, edges);
		}
		return format;
	}

	private RecordFlags GetEdgeFlags(CommentKind kind, int row, int column, int index, int count)
	{
		RecordFlags result = new RecordFlags();
		bool markRows = false;
		bool markColumns = false;
		switch (kind)
		{
		case (CommentKind)3:
		case (CommentKind)4:
			if (index == 0)
			{
				result.Option3 = true;
				if (index == count - 1)
				{
					result.Option4 = true;
				}
				else if (index + 1 <= count - 1)
				{
					result.Option8 = true;
				}
			}
			else if (index == count - 1)
			{
				result.Option4 = true;
				if (index - 1 >= 0)
				{
					result.Option7 = true;
				}
			}
			else if (index > 0 && index < count - 1)
			{
				result.Option7 = true;
				result.Option8 = true;
			}
			markRows = true;
			break;
		case (CommentKind)5:
		case (CommentKind)6:
			if (index == 0)
			{
				result.Option1 = true;
				if (index == count - 1)
				{
					result.Option2 = true;
				}
				else if (index + 1 <= count - 1)
				{
					result.Option6 = true;
				}
			}
			else if (index == count - 1)
			{
				result.Option2 = true;
				if (index - 1 >= 0)
				{
					result.Option5 = true;
				}
			}
			else if (index > 0 && index < count - 1)
			{
				result.Option5 = true;
				result.Option6 = true;
			}
			markColumns = true;
			break;
		case (CommentKind)7:
		case (CommentKind)8:
			result.Option4 = true;
			result.Option3 = true;
			markRows = true;
			break;
		case (CommentKind)9:
		case (CommentKind)10:
			result.Option2 = true;
			result.Option1 = true;
			markColumns = true;
			break;
		case (CommentKind)11:
		case (CommentKind)12:
		case (CommentKind)13:
		case (CommentKind)14:
			result.Option4 = true;
			result.Option3 = true;
			result.Option2 = true;
			result.Option1 = true;
			break;
		default:
			markRows = true;
			markColumns = true;
			break;
		}
		if (markRows)
		{
			if (row == firstRow)
			{
				result.Option1 = true;
				if (row == lastRow)
				{
					result.Option2 = true;
				}
				else if (row + 1 <= lastRow)
				{
					result.Option6 = true;
				}
			}
			else if (row == lastRow)
			{
				result.Option2 = true;
				if (row - 1 >= firstRow)
				{
					result.Option5 = true;
				}
			}
			else if (row > firstRow && row < lastRow)
			{
				result.Option5 = true;
				result.Option6 = true;
			}
		}
		if (markColumns)
		{
			if (column == firstColumn)
			{
				result.Option3 = true;
				if (column == lastColumn)
				{
					result.Option4 = true;
				}
				else if (column + 1 <= lastColumn)
				{
					result.Option8 = true;
				}
			}
			else if (column == lastColumn)
			{
				result.Option4 = true;
				if (column - 1 >= firstColumn)
				{
					result.Option7 = true;
				}
			}
			else if (column > firstColumn && column < lastColumn)
			{
				result.Option7 = true;
				result.Option8 = true;
			}
		}
		return result;
	}

	internal NamedStyle ResolveStyles()
	{
		if (valueTag == null)
		{
			return book.Owner().jvf().rix().CreateByKind((FunctionCode2)30);
		}
		if (valueTag is string)
		{
			return book.Owner().jvf().rix().FindEntry((string)valueTag);
		}
		if (valueTag is FunctionCode2)
		{
			return book.Owner().jvf().rix().CreateByKind((FunctionCode2)valueTag);
		}
		return book.Owner().jvf().rix().CreateByKind((FunctionCode2)30);
	}

	public FunctionCode2 GetValueTag()
	{
		if (valueTag == null)
		{
			return 0;
		}
		if (valueTag is string)
		{
			return (FunctionCode2)61;
		}
		return (FunctionCode2)valueTag;
	}

	public void SetValueTag(FunctionCode2 value)
	{
		valueTag = value;
		formatGrid = null;
	}

	public string GetValueText()
	{
		if (valueTag == null)
		{
			return null;
		}
		if (valueTag is string)
		{
			return (string)valueTag;
		}
		return FunctionCodeConverter.GetName((FunctionCode2)valueTag);
	}

	public void SetValueText(string value)
	{
		FunctionCode2 code = FunctionCodeConverter.Parse(value);
		if (code == (FunctionCode2)61)
		{
			valueTag = value;
		}
		else
		{
			valueTag = code;
		}
		formatGrid = null;
	}

	internal CellFormat7 EnsurePrimaryCell()
	{
		if (PrimaryCell == null)
		{
			PrimaryCell = new CellFormat7(Context());
			PrimaryCell.Flags(0);
		}
		return PrimaryCell;
	}

	internal EntryCollection5 CreateCellSet(CellFormat7 format)
	{
		if (format == null)
		{
			return null;
		}
		EntryCollection5 entries = new EntryCollection5();
		entries.Capture(format);
		if (entries.Count < 1)
		{
			entries = null;
		}
		return entries;
	}

	internal CellFormat7 EnsureTopCell()
	{
		if (TopCell == null)
		{
			TopCell = new CellFormat7(Context());
			TopCell.Flags(0);
		}
		return TopCell;
	}

	internal CellFormat7 EnsureLeftCell()
	{
		if (LeftCell == null)
		{
			LeftCell = new CellFormat7(Context());
			LeftCell.Flags(0);
		}
		return LeftCell;
	}

	internal CellFormat7 EnsureRightCell()
	{
		if (RightCell == null)
		{
			RightCell = new CellFormat7(Context());
			RightCell.Flags(0);
		}
		return RightCell;
	}

	internal CellFormat7 EnsureBottomCell()
	{
		if (BottomCell == null)
		{
			BottomCell = new CellFormat7(Context());
			BottomCell.Flags(0);
		}
		return BottomCell;
	}

	internal CellFormat7 EnsureCornerCell()
	{
		if (CornerCell == null)
		{
			CornerCell = new CellFormat7(Context());
			CornerCell.Flags(0);
		}
		return CornerCell;
	}

	internal void SetBaseIndex(int value)
	{
		baseIndex = value;
		if (value > Book().Owner().jvf().rfg)
		{
			Book().Owner().jvf().rfg = value;
		}
	}

	internal void SetBaseName(string value)
	{
		baseName = value;
	}

	internal int Scale()
	{
		return scale;
	}

	internal void SetScale(int value)
	{
		scale = value;
	}

	internal string ToRangeAddress()
	{
		RangeBounds bounds = default(RangeBounds);
		bounds.FirstX = FirstRow();
		bounds.FirstY = FirstColumn();
		bounds.LastX = LastRow();
		if (LastRow() - FirstRow() == 0)
		{
			bounds.LastX = bounds.LastX + 1;
		}
		bounds.LastY = LastColumn();
		return EnumTextConverter2.FormatRangeAddress(bounds);
	}

	internal int Revision()
	{
		return revision;
	}

	internal void SetRevision(int value)
	{
		revision = value;
	}

	internal bool HasFormulaValue()
	{
		if (formulas != null)
		{
			return formulas.Address != null;
		}
		return false;
	}

	internal void WriteCellsBack()
	{
		if (!IsFolded())
		{
			return;
		}
		Allocator sheet = Book().Owner().jvi();
		for (int i = 0; i < Cells().Count; i++)
		{
			ChartSeries5 item = Cells().Item(i);
			if (item.Footer() != null && item.Kind() == 0)
			{
				Cell cell = sheet.GetCellFlagged(lastRow, firstColumn + i, false);
				if (cell.IsEmptyString())
				{
					cell.ParseAndSetText(item.Footer());
				}
			}
		}
	}
}
