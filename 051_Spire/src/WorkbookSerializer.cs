/*
 * Reads a stream of typed records into in-memory collections and writes them back out in a fixed
 * section order. ReadDocument reads a fixed-size header for each record, builds the record, and
 * routes it by type: cells go into both the per-sheet and per-row lists through WriteCell,
 * number-format records go into styles, and any other record goes into the current part
 * collection. That collection is fonts until a header code of 574 switches it to borders.
 * WriteContents emits the main stream, fonts, styles, writer, every sheet entry, borders, fills,
 * formats and the aux stream, and needs Writer set beforehand.
 */
using System;
using System.IO;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.ResourceMgr;

internal class WorkbookSerializer : ExportSessionBase
{
	private OrderedEntryList sheets;
	private SortedItemList2 rows;
	private FormulaTokenList styles;
	private PartCollection fonts;
	private PartCollection borders;
	private PartCollection fills;
	private PartCollection formats;
	private RecordList4 metadata;
	private int version;
	private int defaultStyle;
	private int sheetNameIndex;
	private RecordKindSix activeItem;
	private AckPacket writer;

	/// <summary>
	/// Starts with version 8, defaultStyle 255 and sheetNameIndex -1; every collection is built on
	/// the same stream.
	/// </summary>
	public WorkbookSerializer(SheetStream stream)
		: base(stream)
	{
		version = 8;
		defaultStyle = 255;
		sheetNameIndex = -1;
		sheets = new OrderedEntryList(stream);
		rows = new SortedItemList2(stream);
		styles = new FormulaTokenList(stream);
		fonts = new PartCollection(stream);
		borders = new PartCollection(stream);
		fills = new PartCollection(stream);
		formats = new PartCollection(stream);
		metadata = new RecordList4(stream);
	}

	/// <summary>
	/// Pushes the sheet and row spans to writer as first key and last key plus one, or zeros when a
	/// list is empty; for example, rows keyed 3 to 7 give 3 and 8. Does nothing when writer is
	/// null.
	/// </summary>
	private void UpdateDimensions()
	{
		if (writer == null)
		{
			return;
		}
		if (Sheets.Count() > 0)
		{
			writer.ckz(Sheets.cle(0).Offset());
			writer.clb(Sheets.cle(Sheets.Count() - 1).Offset() + 1);
		}
		else
		{
			writer.ckz(0);
			writer.clb(0);
		}
		if (Rows.Count() > 0)
		{
			writer.clb((ushort)Rows[0].__n6b86b273ff34fce19d6b804e());
			writer.cky((ushort)(Rows[Rows.Count() - 1].__n6b86b273ff34fce19d6b804e() + 1));
		}
		else
		{
			writer.clb((ushort)0);
			writer.cky((ushort)0);
		}
		writer.ckz((ushort)0);
	}

	/// <summary>
	/// Indexes outside 0..65535 for sheets or 0..255 for rows throw. In-range indexes past the
	/// current counts, or a row the sheet entry cannot locate, return null instead.
	/// </summary>
	public CellValue GetCell(int sheetIndex, int rowIndex)
	{
		if (sheetIndex < 0 || sheetIndex > 65535)
		{
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 11)), sheetIndex));
		}
		if (rowIndex < 0 || rowIndex > 255)
		{
			throw new Exception(string.Format(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 11)), rowIndex));
		}
		if (sheetIndex >= SheetCount)
		{
			return null;
		}
		if (rowIndex >= RowCount)
		{
			return null;
		}
		int position = 0;
		// The lookup fills position, which is used only when it reports success.
		if (!sheets.cle(sheetIndex).__n5feceb66ffc86f38d952786c(rowIndex, ref position))
		{
			return null;
		}
		return sheets.cle(sheetIndex).nx(position);
	}

	/// <summary>
	/// Empties the collections but keeps their instances, so the serializer can be filled again;
	/// writer is dropped and must be set again before writing.
	/// </summary>
	public void ReleaseResources()
	{
		if (sheets != null)
		{
			sheets.Clear();
		}
		if (rows != null)
		{
			rows.Clear();
		}
		if (styles != null)
		{
			styles.Clear();
		}
		if (fonts != null)
		{
			fonts.Clear();
		}
		if (borders != null)
		{
			borders.Clear();
		}
		if (fills != null)
		{
			fills.Clear();
		}
		if (formats != null)
		{
			formats.Clear();
		}
		if (metadata != null)
		{
			metadata.Clear();
		}
		writer = null;
		CloseStreams();
	}

	/// <summary>
	/// A cell is stored twice, under its ColumnIndex in sheets and its RowIndex in rows, so it can
	/// be reached by either. Both lists are padded with empty entries until the index exists; for
	/// example, ColumnIndex 2 on an empty list adds entries 0, 1 and 2.
	/// </summary>
	public void WriteCell(CellValue cell)
	{
		int sheetCount = sheets.Count();
		while (sheetCount <= cell.ColumnIndex())
		{
			sheets.AddEntry(new OrderedEntry(Owner()));
			sheetCount++;
		}
		sheets.cle((int)cell.ColumnIndex()).InsertItem(cell);
		int rowCount = rows.Count();
		while (rowCount <= cell.RowIndex())
		{
			rows.AddItem(new ListEntry(Owner()));
			rowCount++;
		}
		rows[(int)cell.RowIndex()].InsertItem(cell);
	}

	/// <summary>
	/// Pulls cells from the record until HasValue reports true, storing each through WriteCell.
	/// </summary>
	public void WriteEntries(AbstractCellRecord record)
	{
		while (!record.HasValue())
		{
			CellValue cell = record.__n5feceb66ffc86f38d952786c();
			WriteCell(cell);
		}
	}

	public override void ReadDocument(ChunkedStream stream, ExportWriter2 exportWriter)
	{
		RecordHeader header = default(RecordHeader);
		header.aub = 0;
		header.auc = 0;
		byte[] buffer = new byte[RecordHeader.aud()];
		// Clears earlier contents so a second read does not merge with the first.
		ReleaseResources();
		PartCollection parts = fonts;
		SortedItemList images = new SortedItemList(null);
		StringBackedRecord stringRecord = null;
		DataRecord record = null;
		// The body runs at least once, and the loop stops after handling the record whose header
		// code is 10.
		do
		{
			// A short header read throws instead of parsing a partial buffer.
			if (stream.__n5feceb66ffc86f38d952786c(buffer, buffer.Length) != buffer.Length)
			{
				throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 11)));
			}
			RecordHeader.aud(buffer, ref header);
			record = BiffUtility.CreateRecord(this, stream, header);
			try
			{
				if (header.aub == 574)
				{
					parts = borders;
					activeItem = record as RecordKindSix;
				}
				if (record is StringBackedRecord)
				{
					stringRecord = (StringBackedRecord)record;
				}
				if (record is TypedRecord)
				{
					version = ((TypedRecord)record).RecordType2();
				}
				if (record is SizedRecord)
				{
					defaultStyle = ((SizedRecord)record).RecordSize();
				}
				if (record is ExportWriter2)
				{
					throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 11)));
				}
				if (record is NumberFormatRecord)
				{
					styles.Append((NumberFormatRecord)record);
				}
				else if (record is CellValue)
				{
					WriteCell((CellValue)record);
				}
				else if (record is AbstractCellRecord)
				{
					// After its cells are extracted the record is closed and nulled, so the catch
					// block does not close it a second time.
					WriteEntries((AbstractCellRecord)record);
					record.Close();
					record = null;
				}
				else if (record is ImageRecord)
				{
					images.IndexOfItem((ImageRecord)record);
				}
				else if (record is RecordKindSeven)
				{
					// This record type needs an earlier StringBackedRecord, whose value it sets
					// before being closed.
					if (stringRecord == null)
					{
						throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 11)));
					}
					stringRecord.SetObjectValue(((RecordKindSeven)record).Description());
					record.Close();
					record = null;
				}
				else if (record is LabelCellRecord)
				{
					__n5feceb66ffc86f38d952786c((LabelCellRecord)record);
				}
				else
				{
					parts.AddPart(record);
				}
			}
			catch
			{
				// Any failure closes the record being handled, then rethrows the original
				// exception.
				if (record != null)
				{
					record.Close();
				}
				throw;
			}
		}
		while (header.aub != 10);
		__n5feceb66ffc86f38d952786c(exportWriter);
	}

	public override void WriteContents(ChunkedStream stream)
	{
		// Both the main and aux streams are required, since they open and close the output.
		if (MainStream() == null || AuxStream() == null)
		{
			throw new Exception(ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("7OddQcXTG87Hd1vNzDPS", 8)));
		}
		MainStream().__n5feceb66ffc86f38d952786c((Stream)stream);
		fonts.WriteTo(stream);
		styles.WriteTokens(stream);
		UpdateDimensions();
		writer.__n5feceb66ffc86f38d952786c((Stream)stream);
		foreach (OrderedEntry entry in Sheets)
		{
			entry.nr(stream);
		}
		borders.WriteTo(stream);
		fills.WriteTo(stream);
		formats.WriteTo(stream);
		AuxStream().__n5feceb66ffc86f38d952786c((Stream)stream);
	}

	public override unsafe int TotalCount
	{
		get
		{
			// Adds the base size, the variable size of each written collection, and the fixed
			// struct sizes of PackedTimedRecord and RecordHeader.
			return base.TotalCount + fonts.TotalSize() + styles.SerializedSize() + sizeof(PackedTimedRecord) + sizeof(RecordHeader) + sheets.Total() + borders.TotalSize() + fills.TotalSize() + formats.TotalSize();
		}
	}

	public string SheetName
	{
		get
		{
			// Resolves the name through the owner's pipeline using sheetNameIndex.
			return Owner().Pipeline().__n5feceb66ffc86f38d952786c().apo(sheetNameIndex)
				.clz();
		}
	}

	/// <summary>
	/// ReadDocument sets this from the record with header code 574, which is null if that record is
	/// not a RecordKindSix.
	/// </summary>
	public RecordKindSix ActiveItem
	{
		get
		{
			return activeItem;
		}
		set
		{
			activeItem = value;
		}
	}

	public OrderedEntryList Sheets
	{
		get
		{
			return sheets;
		}
	}

	public int SheetCount
	{
		get
		{
			return sheets.Count();
		}
	}

	public SortedItemList2 Rows
	{
		get
		{
			return rows;
		}
	}

	public int RowCount
	{
		get
		{
			return rows.Count();
		}
	}

	public FormulaTokenList Styles
	{
		get
		{
			return styles;
		}
	}

	public PartCollection Fonts
	{
		get
		{
			return fonts;
		}
	}

	public PartCollection Borders
	{
		get
		{
			return borders;
		}
	}

	public PartCollection Fills
	{
		get
		{
			return fills;
		}
	}

	public PartCollection Formats
	{
		get
		{
			return formats;
		}
	}

	public RecordList4 Metadata
	{
		get
		{
			return metadata;
		}
	}

	public AckPacket Writer
	{
		get
		{
			return writer;
		}
		set
		{
			writer = value;
		}
	}

	/// <summary>
	/// Stays 8 unless ReadDocument meets a TypedRecord.
	/// </summary>
	public int Version
	{
		get
		{
			return version;
		}
	}

	/// <summary>
	/// Stays 255 unless ReadDocument meets a SizedRecord.
	/// </summary>
	public int DefaultStyle
	{
		get
		{
			return defaultStyle;
		}
	}
}
