// Written from its callers: the sheet's table (list object; ECMA-376 Part 1 CT_Table, .xls Feat11/List12 per MS-XLS),
// the items of RecordCollection4 (SheetContext.jtp()), read by WorksheetReader.2/SheetRecordParser.5, written by SheetXmlWriter5.2
// (those B files are out of the build); its autofilter and sort state are A's CellRangeState and ScreenModel.
using System.Collections;

internal partial class CellContext
{
	private RecordCollection4 tables;
	private int id;
	private string name;
	private string displayName;
	private string comment;
	private int firstRow;
	private int firstColumn;
	private int lastRow;
	private int lastColumn;
	private DataKind tableType;
	private int headerRowCount = -1;
	private int totalsRowCount;
	private bool showTotalsRow;
	private bool insertRow;
	private bool published;
	private int connectionId = -1;
	private string styleName;
	private bool showFirstColumn;
	private bool showLastColumn;
	private bool showRowStripes;
	private bool showColumnStripes;
	private TableColumns columns;
	private CellRangeState autoFilter;
	private CellFormat7 headerRowFormat;
	private CellFormat7 dataFormat;
	private CellFormat7 totalsRowFormat;
	private uint flags;
	private int cachePosition;
	private int cacheSize;
	private int cacheLength;
	private int editMode;
	private byte[] hashParam;
	private string sharePointName;
	private string entryId;

	// headerRowDxfId, dataDxfId, totalsRowDxfId, headerRowBorderDxfId, tableBorderDxfId, totalsRowBorderDxfId
	internal int[] DxfIds = new int[] { -1, -1, -1, -1, -1, -1 };
	internal ScreenModel SortState;
	// relationships of the table part, written beside it
	internal Hashtable Relations;
	internal string PartName;
	// the whole Feat record of a table this reader does not take apart
	internal byte[] RawData;

	internal CellContext(RecordCollection4 tables)
	{
		this.tables = tables;
		columns = new TableColumns(this);
	}

	internal CellContext(RecordCollection4 tables, string name, int id) : this(tables)
	{
		this.name = name;
		displayName = name;
		this.id = id;
	}

	internal RecordCollection4 Tables() { return tables; }

	internal int Id() { return id; }
	internal void SetId(int value) { id = value; }
	internal string Name() { return name; }
	internal void SetName(string value) { name = value; }
	internal string DisplayName() { return displayName; }
	internal void SetDisplayName(string value) { displayName = value; }
	internal string Comment() { return comment; }
	internal void SetComment(string value) { comment = value; }

	internal int FirstRow() { return firstRow; }
	internal void SetFirstRow(int value) { firstRow = value; }
	internal int FirstColumn() { return firstColumn; }
	internal void SetFirstColumn(int value) { firstColumn = value; }
	internal int LastRow() { return lastRow; }
	internal void SetLastRow(int value) { lastRow = value; }
	internal int LastColumn() { return lastColumn; }
	internal void SetLastColumn(int value) { lastColumn = value; }

	internal DataKind TableType() { return tableType; }
	internal void SetTableType(DataKind value) { tableType = value; }
	// -1: not given (one header row)
	internal int HeaderRowCount() { return headerRowCount; }
	internal void SetHeaderRowCount(int value) { headerRowCount = value; }
	internal bool ShowHeaderRow() { return headerRowCount != 0; }
	internal int TotalsRowCount() { return totalsRowCount; }
	internal void SetTotalsRowCount(int value) { totalsRowCount = value; }
	internal bool ShowTotalsRow() { return showTotalsRow; }
	internal void SetShowTotalsRow(bool value) { showTotalsRow = value; }
	internal bool InsertRow() { return insertRow; }
	internal void SetInsertRow(bool value) { insertRow = value; }
	internal bool Published() { return published; }
	internal void SetPublished(bool value) { published = value; }
	internal int ConnectionId() { return connectionId; }
	internal void SetConnectionId(int value) { connectionId = value; }

	// tableStyleInfo
	internal string StyleName() { return styleName; }
	internal void SetStyleName(string value) { styleName = value; }
	internal bool ShowFirstColumn() { return showFirstColumn; }
	internal void SetShowFirstColumn(bool value) { showFirstColumn = value; }
	internal bool ShowLastColumn() { return showLastColumn; }
	internal void SetShowLastColumn(bool value) { showLastColumn = value; }
	internal bool ShowRowStripes() { return showRowStripes; }
	internal void SetShowRowStripes(bool value) { showRowStripes = value; }
	internal bool ShowColumnStripes() { return showColumnStripes; }
	internal void SetShowColumnStripes(bool value) { showColumnStripes = value; }

	internal TableColumns Columns() { return columns; }
	internal void SetColumns(TableColumns value) { columns = value; }

	internal bool HasAutoFilter() { return autoFilter != null; }

	internal CellRangeState AutoFilter()
	{
		if (autoFilter == null)
		{
			autoFilter = new CellRangeState(tables.Owner().Worksheet, this);
		}
		return autoFilter;
	}

	// .xls List12BlockLevel formats (dxfHeader, dxfData, dxfAgg)
	internal CellFormat7 HeaderRowFormat()
	{
		if (headerRowFormat == null)
		{
			headerRowFormat = new CellFormat7(tables.Owner().jsn());
		}
		return headerRowFormat;
	}

	internal CellFormat7 DataFormat()
	{
		if (dataFormat == null)
		{
			dataFormat = new CellFormat7(tables.Owner().jsn());
		}
		return dataFormat;
	}

	internal CellFormat7 TotalsRowFormat()
	{
		if (totalsRowFormat == null)
		{
			totalsRowFormat = new CellFormat7(tables.Owner().jsn());
		}
		return totalsRowFormat;
	}

	// .xls TableFeatureType fields (MS-XLS 2.5.250)
	internal uint Flags() { return flags; }
	internal void SetFlags(uint value) { flags = value; }
	internal bool IsSingleCell() { return (flags & 0x200) != 0; }
	internal bool HasSharePointName() { return (flags & 0x4000) != 0; }
	internal bool HasEntryId() { return (flags & 0x8000) != 0; }
	internal void SetCachePosition(int value) { cachePosition = value; }
	internal void SetCacheSize(int value) { cacheSize = value; }
	internal void SetCacheLength(int value) { cacheLength = value; }
	internal void SetEditMode(int value) { editMode = value; }
	internal byte[] HashParam() { return hashParam; }
	internal void SetHashParam(byte[] value) { hashParam = value; }
	internal void SetSharePointName(string value) { sharePointName = value; }
	internal void SetEntryId(string value) { entryId = value; }

	internal void SetRange(int firstRow, int firstColumn, int lastRow, int lastColumn, bool hasHeaders)
	{
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = lastColumn;
		headerRowCount = hasHeaders ? 1 : 0;
		columns.Clear();
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			columns.Add(new CellRecord7(columns, null, column - firstColumn));
		}
		if (hasHeaders)
		{
			ReadHeaderNames();
		}
	}

	internal void CopyFrom(CellContext source)
	{
		comment = source.comment;
		firstRow = source.firstRow;
		firstColumn = source.firstColumn;
		lastRow = source.lastRow;
		lastColumn = source.lastColumn;
		tableType = source.tableType;
		headerRowCount = source.headerRowCount;
		totalsRowCount = source.totalsRowCount;
		showTotalsRow = source.showTotalsRow;
		insertRow = source.insertRow;
		published = source.published;
		connectionId = source.connectionId;
		styleName = source.styleName;
		showFirstColumn = source.showFirstColumn;
		showLastColumn = source.showLastColumn;
		showRowStripes = source.showRowStripes;
		showColumnStripes = source.showColumnStripes;
		DxfIds = (int[])source.DxfIds.Clone();
		columns.Clear();
		for (int i = 0; i < source.columns.Count; i++)
		{
			CellRecord7 column = new CellRecord7(columns);
			columns.Add(column);
			column.CopyFrom(source.columns[i]);
		}
		if (source.autoFilter != null)
		{
			AutoFilter().CopyFrom(source.autoFilter);
		}
	}

	internal bool Covers(int row, int column)
	{
		return row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn;
	}

	// true when the table reaches past the given last row or last column
	internal bool ExtendsBeyond(int row, int column)
	{
		return lastRow > row || lastColumn > column;
	}

	internal bool LiesWithin(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		return this.firstRow >= firstRow && this.lastRow <= lastRow && this.firstColumn >= firstColumn && this.lastColumn <= lastColumn;
	}

	// the column format that applies to a cell of the table: totals row or data rows
	internal CellFormat7 GetCellFormat(int row, int column)
	{
		if (!Covers(row, column) || column - firstColumn >= columns.Count)
		{
			return null;
		}
		CellRecord7 item = columns[column - firstColumn];
		if (showTotalsRow && row == lastRow)
		{
			return item.secondaryRecord;
		}
		if (ShowHeaderRow() && row == firstRow)
		{
			return null;
		}
		return item.primaryRecord;
	}

	// the rows below the header row and above the totals row
	internal CellRange6 DataRange()
	{
		int top = ShowHeaderRow() ? firstRow + 1 : firstRow;
		int bottom = showTotalsRow ? lastRow - 1 : lastRow;
		if (bottom < top)
		{
			return null;
		}
		return new CellRange6(top, firstColumn, bottom - top + 1, lastColumn - firstColumn + 1, tables.Owner().jsq());
	}

	// column names taken from the header row cells
	internal void ReadHeaderNames()
	{
		if (!ShowHeaderRow())
		{
			return;
		}
		SheetDataWriter writer = tables.Owner().jsq();
		for (int i = 0; i < columns.Count; i++)
		{
			Cell3 cell = writer.GetCell(firstRow, firstColumn + i);
			if (cell != null)
			{
				columns[i].SetText(cell.GetDisplayText());
			}
		}
	}

	// column names written into the header row cells
	internal void WriteHeaderNames()
	{
		if (!ShowHeaderRow())
		{
			return;
		}
		SheetDataWriter writer = tables.Owner().jsq();
		for (int i = 0; i < columns.Count; i++)
		{
			writer.GetCellAtWithFlag(firstRow, firstColumn + i, false).ParseAndSetText(columns[i].GetName());
		}
	}
}

// Written from its callers: the column list of a table (CellContext.Columns(); items CellRecord7).
internal class TableColumns : System.Collections.CollectionBase
{
	private CellContext table;

	internal TableColumns(CellContext table)
	{
		this.table = table;
	}

	internal CellContext Table() { return table; }

	internal int Add(CellRecord7 column)
	{
		return InnerList.Add(column);
	}

	internal void Insert(int index, CellRecord7 column)
	{
		InnerList.Insert(index, column);
	}

	internal CellRecord7 this[int index]
	{
		get { return (CellRecord7)InnerList[index]; }
	}
}

// Written from its callers: the source type of a table (CellTokenMapper.ShouldSkipRecord ParseDataKind/ToDisplayName, SheetRecordParser.5).
// Values: MS-XLS TableFeatureType lt (ECMA-376 ST_TableType: worksheet, xml, queryTable).
internal enum DataKind
{
	Worksheet = 0,
	SharePoint = 1,
	Xml = 2,
	QueryTable = 3
}

// The sheet's tables (RecordCollection4), as the readers/writers name them.
internal partial class SheetContext
{
	private RecordCollection4 tables;

	internal RecordCollection4 jtp()
	{
		if (tables == null)
		{
			tables = new RecordCollection4(this);
		}
		return tables;
	}
}

// Row and column inserts/deletes of the sheet (SheetDataWriter.11), passed to its tables; a negative count deletes.
internal partial class RecordCollection4
{
	internal void ShiftRows(int index, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].Shift(true, index, count))
			{
				RemoveAt(i--);
			}
		}
	}

	internal void ShiftColumns(int index, int count)
	{
		for (int i = 0; i < Count; i++)
		{
			if (!this[i].Shift(false, index, count))
			{
				RemoveAt(i--);
			}
		}
	}
}

internal partial class CellContext
{
	// Moves the bounds for rows (or columns) inserted at index (count > 0) or deleted from index (count < 0);
	// false when the table was deleted whole.
	internal bool Shift(bool rows, int index, int count)
	{
		int first = rows ? firstRow : firstColumn;
		int last = rows ? lastRow : lastColumn;
		if (count > 0)
		{
			if (index <= first)
			{
				first += count;
				last += count;
			}
			else if (index <= last)
			{
				last += count;
				if (!rows)
				{
					for (int i = 0; i < count; i++)
					{
						columns.Insert(index - first, new CellRecord7(columns, null, 0));
					}
				}
			}
		}
		else if (count < 0)
		{
			int end = index - count - 1;
			if (end < first)
			{
				first += count;
				last += count;
			}
			else if (index <= last)
			{
				if (index <= first && end >= last)
				{
					return false;
				}
				if (!rows)
				{
					int from = System.Math.Max(index, first) - first;
					int to = System.Math.Min(end, last) - first;
					for (int i = to; i >= from; i--)
					{
						columns.RemoveAt(i);
					}
				}
				last -= System.Math.Min(end, last) - index + 1;
				first = System.Math.Min(first, index);
			}
		}
		if (!rows)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				columns[i].SetIndex(i);
			}
			firstColumn = first;
			lastColumn = last;
		}
		else
		{
			firstRow = first;
			lastRow = last;
		}
		return true;
	}
}

// Written from its callers: the XML mapping of a table column (ECMA-376 CT_XmlColumnPr: mapId, xpath, xmlDataType),
// read by WorksheetReader.2 into CellRecord7.formula and written back by SheetXmlWriter5.2.
internal class XmlColumnProperties
{
	internal int MapId;
	internal string XPath;
	internal string XmlDataType;
}

// The last table id given out in the workbook (RecordCollection4 numbers and names new tables from it).
internal partial class Workbook2
{
	internal int LastTableId;
}
