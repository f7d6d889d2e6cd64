/*
 * Loads a run of binary records from a stream into in-memory collections and writes them back out
 * in a fixed order. WriteContent calls ResetState, then reads header-plus-record pairs and sends
 * each record by type to the string table, the page and cell lists (through AddPage), or the
 * current style or format collection. WriteParts requires both readers and emits the collections
 * in sequence, refreshing the cursor record first. TotalCount adds up the sizes of the same
 * collections.
 */
using System;
using System.IO;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal partial class SpreadsheetWriter : DataSourceSession
{
	public SpreadsheetWriter(WorkbookWriter owner)
		: base(owner)
	{
		// These defaults remain until WriteContent reads a ChecksumRecord or an IndexRecord, which
		// replace sheetTotal and codePageValue.
		sheetTotal = 8;
		codePageValue = 255;
		activeSheetIndex = -1;
		pageList = new PageList(owner);
		cellList = new SortedRecordList2(owner);
		stringTable = new SortedRecordList(owner);
		styleRecords = new RecordCollection2(owner);
		formatRecords = new RecordCollection2(owner);
		colorRecords = new RecordCollection2(owner);
		themeRecords = new RecordCollection2(owner);
		relationTable = new RelationTable(owner);
	}

	private void UpdateCursorRange()
	{
		if (cursorRange == null)
		{
			return;
		}
		if (Pages.GetCount() > 0)
		{
			cursorRange.dbh(Pages.akv(0).__n6b86b273ff34fce19d6b804e());
			cursorRange.dbg(Pages.akv(Pages.GetCount() - 1).__n6b86b273ff34fce19d6b804e() + 1);
		}
		else
		{
			cursorRange.dbh(0);
			cursorRange.dbg(0);
		}
		if (Cells.GetCount() > 0)
		{
			cursorRange.dbg((ushort)Cells.GetAt(0).MinKey);
			cursorRange.dbh((ushort)(Cells.GetAt(Cells.GetCount() - 1).MinKey + 1));
		}
		else
		{
			cursorRange.dbg((ushort)0);
			cursorRange.dbh((ushort)0);
		}
		// The third field is always reset to zero, whatever the lists hold.
		cursorRange.dbi((ushort)0);
	}

	public BiffCell FindPageItem(int pageIndex, int cellIndex)
	{
		int index = 0;
		int resourceIndex = 4;
		// Indexes outside 0–65535 or 0–255 throw; indexes inside those ranges but past the current
		// list sizes return null instead.
		if (pageIndex < 0 || pageIndex > 65535)
		{
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", resourceIndex)), pageIndex));
		}
		if (cellIndex < 0 || cellIndex > 255)
		{
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", resourceIndex)), cellIndex));
		}
		if (pageIndex >= PageCount)
		{
			return null;
		}
		if (cellIndex >= CellCount)
		{
			return null;
		}
		// The lookup reports its position through index; a false result means no item matches
		// cellIndex on that page.
		if (!pageList.akv(pageIndex).__n5feceb66ffc86f38d952786c(cellIndex, ref index))
		{
			return null;
		}
		return pageList.akv(pageIndex).GetTypedItem(index);
	}

	public void ResetState()
	{
		// The null checks let ResetState run even if a collection is missing; the cursor is
		// dropped and the readers are closed as well.
		if (pageList != null)
		{
			pageList.Clear();
		}
		if (cellList != null)
		{
			cellList.Clear();
		}
		if (stringTable != null)
		{
			stringTable.Clear();
		}
		if (styleRecords != null)
		{
			styleRecords.Clear();
		}
		if (formatRecords != null)
		{
			formatRecords.Clear();
		}
		if (colorRecords != null)
		{
			colorRecords.Clear();
		}
		if (themeRecords != null)
		{
			themeRecords.Clear();
		}
		if (relationTable != null)
		{
			relationTable.Clear();
		}
		cursorRange = null;
		CloseReaders();
	}

	public void AddPage(BiffCell cell)
	{
		// Empty entries are padded up to the needed index, so a cell with FirstIndex 3 on an empty
		// list adds four pages (0–3) and goes into page 3.
		int pageCount = pageList.GetCount();
		while (pageCount <= cell.FirstIndex)
		{
			pageList.akv(new SheetItem(Owner));
			pageCount++;
		}
		pageList.akv((int)cell.FirstIndex).AddItem(cell);
		// Each cell is stored twice: once on its page, keyed by FirstIndex, and once in the cell
		// list, keyed by LastIndex.
		int cellCount = cellList.GetCount();
		while (cellCount <= cell.LastIndex)
		{
			cellList.AddItem(new SortableRange(Owner));
			cellCount++;
		}
		cellList.GetAt((int)cell.LastIndex).AddItem(cell);
	}

	public void WriteNode(ItemNode node)
	{
		BiffCell cell = null;
		// Cells are taken from the node and passed to AddPage until the node's check returns true.
		while (!node.__n5feceb66ffc86f38d952786c())
		{
			cell = node.__n6b86b273ff34fce19d6b804e();
			AddPage(cell);
		}
	}

	public override void WriteContent(TransferStream stream, BofRecord bof)
	{
		BiffRecord record = null;
		RecordHeader header = default(RecordHeader);
		header.cba = 0;
		header.cbb = 0;
		byte[] buffer = new byte[RecordHeader.cbc()];
		// Resetting first keeps records from an earlier load out of the collections.
		ResetState();
		// Records that match no other branch go to the style records until a header code of 574
		// appears. After that they go to the format records.
		RecordCollection2 target = styleRecords;
		SortedCollection columnInfos = new SortedCollection(null);
		FormulaValueCell formulaCell = null;
		try
		{
			do
			{
				// A short read of the fixed-size header stops the load with an exception.
				if (stream.ReadChunk(buffer, buffer.Length) != buffer.Length)
				{
					throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.b("", 17)));
				}
				RecordHeader.cbc(buffer, ref header);
				record = CellBinaryUtils.ReadRecord(this, stream, header);
				try
				{
					if (header.cba == 574)
					{
						target = formatRecords;
						currentTarget = record as CurrentTarget;
					}
					if (record is FormulaValueCell)
					{
						formulaCell = record as FormulaValueCell;
					}
					if (record is ChecksumRecord)
					{
						sheetTotal = (record as ChecksumRecord).Checksum;
					}
					if (record is IndexRecord)
					{
						codePageValue = (record as IndexRecord).ReadValue();
					}
					// A nested BofRecord inside the run is treated as an error.
					if (record is BofRecord)
					{
						throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.b("", 17)));
					}
					if (record is RecordKindFive)
					{
						stringTable.AddRecord(record as RecordKindFive);
					}
					else if (record is BiffCell)
					{
						AddPage(record as BiffCell);
					}
					else if (record is ItemNode)
					{
						WriteNode(record as ItemNode);
						// Node and label records are consumed here rather than stored, so they are
						// closed at once and cleared so the catch block does not close them again.
						record.Close();
						record = null;
					}
					else if (record is ColumnInfoRecord)
					{
						columnInfos.AddSorted(record as ColumnInfoRecord);
					}
					else if (record is LabelRecord)
					{
						// A label only fills the most recently read FormulaValueCell; a label that
						// comes before any such cell throws.
						if (formulaCell == null)
						{
							throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.b("", 17)));
						}
						formulaCell.Value = (record as LabelRecord).DisplayName;
						record.Close();
						record = null;
					}
					else if (record is DataSource)
					{
						__n5feceb66ffc86f38d952786c(record as DataSource);
					}
					else
					{
						target.AddRecord(record);
					}
				}
				catch
				{
					// A record that fails while being dispatched is closed before the exception is
					// rethrown.
					if (record != null)
					{
						record.Close();
					}
					throw;
				}
			}
			while (header.cba != 10);
		}
		finally
		{
			columnInfos = null;
		}
		__n5feceb66ffc86f38d952786c(bof);
	}

	public override void WriteParts(TransferStream stream)
	{
		// Both readers must be set, because their output brackets everything else written here.
		if (PrimaryReader == null || SecondaryReader == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.b("", 8)));
		}
		PrimaryReader.__n5feceb66ffc86f38d952786c((Stream)stream);
		styleRecords.WriteRecords(stream);
		stringTable.WriteRecords(stream);
		// The cursor range is recomputed from the current page and cell lists just before it is
		// written.
		UpdateCursorRange();
		cursorRange.__n5feceb66ffc86f38d952786c((Stream)stream);
		foreach (SheetItem page in Pages)
		{
			page.afs(stream);
		}
		formatRecords.WriteRecords(stream);
		colorRecords.WriteRecords(stream);
		themeRecords.WriteRecords(stream);
		SecondaryReader.__n5feceb66ffc86f38d952786c((Stream)stream);
	}

	public override unsafe int TotalCount
	{
		get
		{
			// The two sizeof terms add fixed sizes for a ValueStruct29 and a RecordHeader to the
			// variable sizes of the collections.
			return base.TotalCount + styleRecords.Size + stringTable.GetTotalSize() + sizeof(ValueStruct29) + sizeof(RecordHeader) + pageList.akw() + formatRecords.Size + colorRecords.Size + themeRecords.Size;
		}
	}

	public string ActiveSheetName
	{
		get
		{
			return Owner.GetPrimaryStore().axj().dfl(activeSheetIndex)
				.aap();
		}
	}

	public CurrentTarget Target
	{
		get
		{
			return currentTarget;
		}
		set
		{
			currentTarget = value;
		}
	}

	public PageList Pages
	{
		get
		{
			return pageList;
		}
	}

	public int PageCount
	{
		get
		{
			return pageList.GetCount();
		}
	}

	public SortedRecordList2 Cells
	{
		get
		{
			return cellList;
		}
	}

	public int CellCount
	{
		get
		{
			return cellList.GetCount();
		}
	}

	public SortedRecordList Strings
	{
		get
		{
			return stringTable;
		}
	}

	public RecordCollection2 Styles
	{
		get
		{
			return styleRecords;
		}
	}

	public RecordCollection2 Formats
	{
		get
		{
			return formatRecords;
		}
	}

	public RecordCollection2 Colors
	{
		get
		{
			return colorRecords;
		}
	}

	public RecordCollection2 Themes
	{
		get
		{
			return themeRecords;
		}
	}

	public RelationTable Relations
	{
		get
		{
			return relationTable;
		}
	}

	public OffsetRecord Cursor
	{
		get
		{
			return cursorRange;
		}
		set
		{
			cursorRange = value;
		}
	}

	public int SheetCount
	{
		get
		{
			return sheetTotal;
		}
	}

	public int CodePage
	{
		get
		{
			return codePageValue;
		}
	}
}
