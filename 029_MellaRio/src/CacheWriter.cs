using System;
using System.Collections;

internal class CacheWriter
{
	private Worksheet2 worksheet;

	private Allocator allocator;

	private Workbook2 workbook;

	private WorkbookContext workbookContext;

	private SheetWriter sheetWriter;

	internal CacheWriter(Worksheet2 sheet, SheetWriter writer)
	{
		worksheet = sheet;
		allocator = worksheet.Context();
		workbook = sheet.Document();
		workbookContext = workbook.Sheets();
		sheetWriter = writer;
	}

	internal void WriteFile(BinaryStreamWriter writer)
	{
		CipherHeader cipherHeader = new CipherHeader(worksheet.PrintMode(), workbookContext.GetSession());
		cipherHeader.WriteTo(writer);
		long start = writer.GetPosition();
		WriteIndexHeader(writer, sheetWriter.rowOffsets.Count());
		WriteTimestamps(writer, start);
		// A record of type 512 with a 14-byte body, written as zeros here and filled in by
		// WriteIndexOffsets once the row data exists.
		writer.WriteInt16(512);
		writer.WriteInt16(14);
		for (int i = 0; i < 14; i++)
		{
			writer.Write((byte)0);
		}
		// Captured after the 14-byte zero body so the back-patch can step 14 bytes back into it.
		int indexPosition = (int)writer.GetPosition();
		sheetWriter.Write(writer);
		WriteIndexOffsets(sheetWriter, writer, start, indexPosition);
		WriteRecords(writer);
		// The cells are cleared only after every record that reads them has been written.
		if (workbook.SaveOptions().IsActive)
		{
			allocator.ClearCells();
		}
		EmptyPacket2 emptyPacket = new EmptyPacket2();
		emptyPacket.WriteTo(writer);
	}

	internal void WriteTimestamps(BinaryStreamWriter writer, long start)
	{
		writer.WriteInt16(13);
		writer.WriteInt16(2);
		CalcMode calcMode = worksheet.Document().Document().xji();
		if (calcMode == CalcMode.AutomaticExceptTables)
		{
			writer.Write((ushort)0xFFFF);
		}
		else if (calcMode == CalcMode.Manual)
		{
			writer.WriteInt16(0);
		}
		else
		{
			writer.WriteInt16(1);
		}
		writer.WriteInt16(12);
		writer.WriteInt16(2);
		writer.Write((ushort)worksheet.Document().Document().xje());
		writer.WriteInt16(15);
		writer.WriteInt16(2);
		writer.WriteInt16(worksheet.Document().Document().xiy() ? 0 : 1);
		writer.WriteInt16(17);
		writer.WriteInt16(2);
		writer.WriteInt16(worksheet.Document().Document().xjc() ? 1 : 0);
		writer.WriteInt16(16);
		writer.WriteInt16(8);
		writer.Write(worksheet.Document().Document().xjg());
		writer.WriteInt16(95);
		writer.WriteInt16(2);
		writer.WriteInt16(worksheet.Document().Document().xiq() ? 1 : 0);
		Allocator sheetAllocator = worksheet.Context();
		PageSetup2 pageSetup = sheetAllocator.Comments();
		writer.WriteInt16(42);
		writer.WriteInt16(2);
		writer.WriteInt16(pageSetup.PrintHeadings ? 1 : 0);
		writer.WriteInt16(43);
		writer.WriteInt16(2);
		writer.WriteInt16(pageSetup.PrintGridlines ? 1 : 0);
		writer.WriteInt16(130);
		writer.WriteInt16(2);
		writer.WriteInt16(1);
		if (sheetAllocator.LevelFlags() > 0 || sheetAllocator.OtherFlags() > 0)
		{
			FieldMessage fieldMessage = new FieldMessage();
			if (sheetAllocator.LevelFlags() > 0)
			{
				// Each outline level adds 12 to the base of 17 and the count is stored one higher;
				// for example, 2 levels give a word of 41 and a byte of 3.
				fieldMessage.SetWordAt2((ushort)(17 + sheetAllocator.LevelFlags() * 12));
				fieldMessage.SetByteAt6((byte)(sheetAllocator.LevelFlags() + 1));
			}
			if (sheetAllocator.OtherFlags() > 0)
			{
				fieldMessage.SetWordAt0((ushort)(17 + sheetAllocator.OtherFlags() * 12));
				fieldMessage.SetByteAt4((byte)(sheetAllocator.OtherFlags() + 1));
			}
			fieldMessage.WriteTo(writer);
		}
		WriteFrameHeader(writer);
		// A fixed constant that precedes the flag bytes.
		writer.Write(131201);
		// The flag bytes are edited in place. Bit 0 of the second byte is set when tzy() is false,
		// and bits 6 and 7 of the first byte follow the two palette flags.
		byte[] array = BitConverter.GetBytes(worksheet.optionFlags);
		if (pageSetup.IsPercentScale)
		{
			array[1] &= 254;
		}
		else
		{
			array[1] |= 1;
		}
		if (worksheet.ColorPalette().IsActive)
		{
			array[0] |= 64;
		}
		else
		{
			array[0] &= 191;
		}
		if (worksheet.ColorPalette().IsVisible)
		{
			array[0] |= 128;
		}
		else
		{
			array[0] &= 127;
		}
		writer.Write(array);
		WriteSortedEntries(writer);
		WriteEntryTable(writer);
		SharedStringTable headerTable = new SharedStringTable(true);
		headerTable.BuildTable(pageSetup.headerSections);
		headerTable.WriteTo(writer);
		SharedStringTable footerTable = new SharedStringTable(false);
		footerTable.BuildTable(pageSetup.footerSections);
		footerTable.WriteTo(writer);
		writer.WriteInt16(131);
		writer.WriteInt16(2);
		if (pageSetup.CenterHorizontally())
		{
			writer.WriteInt16(1);
		}
		else
		{
			writer.WriteInt16(0);
		}
		writer.WriteInt16(132);
		writer.WriteInt16(2);
		if (pageSetup.CenterVertically())
		{
			writer.WriteInt16(1);
		}
		else
		{
			writer.WriteInt16(0);
		}
		// Each margin record is written only when its test value is non-negative, so a negative
		// value leaves that margin out. Note that the test and the written value come from
		// different accessors.
		if (pageSetup.LeftMarginCm >= 0.0)
		{
			writer.WriteInt16(38);
			writer.WriteInt16(8);
			writer.Write(pageSetup.LeftMargin());
		}
		if (pageSetup.RightMarginCm >= 0.0)
		{
			writer.WriteInt16(39);
			writer.WriteInt16(8);
			writer.Write(pageSetup.RightMargin());
		}
		if (pageSetup.TopMarginCm >= 0.0)
		{
			writer.WriteInt16(40);
			writer.WriteInt16(8);
			writer.Write(pageSetup.TopMargin());
		}
		if (pageSetup.BottomMarginCm >= 0.0)
		{
			writer.WriteInt16(41);
			writer.WriteInt16(8);
			writer.Write(pageSetup.BottomMargin());
		}
		if (pageSetup.PrinterData != null)
		{
			ContinuePacket continueRecord = new ContinuePacket();
			continueRecord.SetData(pageSetup.PrinterData);
			continueRecord.WriteTo(writer);
		}
		MarkerPacket markerPacket = new MarkerPacket();
		markerPacket.SetPayload(pageSetup.GetSetupRecord());
		markerPacket.WriteTo(writer);
		DescriptorWriter descriptorWriter = new DescriptorWriter();
		descriptorWriter.WriteDescriptor(pageSetup);
		descriptorWriter.WriteTo(writer);
		object obj = worksheet.Data();
		if (obj != null)
		{
			// Raw data held as an ArrayList is written chunk by chunk as it stands, while a single
			// byte[] is wrapped in a bitmap packet.
			if (obj is ArrayList)
			{
				foreach (byte[] chunk in (ArrayList)obj)
				{
					writer.Write(chunk);
				}
			}
			else if (obj is byte[])
			{
				BitmapRecord2 bitmapPacket = new BitmapRecord2();
				bitmapPacket.LoadBitmap((byte[])obj);
				bitmapPacket.WriteTo(writer);
			}
		}
		if (worksheet.CurrentFormulas() != null && worksheet.Formulas().Count > 0)
		{
			for (int i = 0; i < worksheet.Formulas().Count; i++)
			{
				LabeledValue labeledValue = worksheet.Formulas()[i];
				ContinuedStringRecord continuedStringRecord = new ContinuedStringRecord(labeledValue);
				continuedStringRecord.WriteChunked(writer);
			}
		}
		if (worksheet.HasFormat())
		{
			if (!worksheet.Format().GetIsVisible())
			{
				writer.WriteInt16(18);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (!worksheet.Format().GetIsPinned())
			{
				writer.WriteInt16(221);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (!worksheet.Format().GetIsEnabled())
			{
				writer.WriteInt16(99);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (worksheet.Format().GetChecksum() != 0)
			{
				writer.WriteInt16(19);
				writer.WriteInt16(2);
				writer.Write(BitConverter.GetBytes((short)worksheet.Format().GetChecksum()));
			}
		}
		// A deferred allocator skips the back-patch, which leaves that header slot at zero.
		if (!sheetAllocator.IsDeferred)
		{
			PatchOffset(writer, (uint)start);
		}
		WriteScaledValues(writer);
		WriteFilters(writer);
		if (worksheet.Hyperlinks() != null)
		{
			worksheet.Hyperlinks().WriteTo(writer);
		}
	}

	internal void WriteRecords(BinaryStreamWriter writer)
	{
		if (worksheet.CurrentSorting() != null && worksheet.CurrentSorting().Count != 0)
		{
			ResourceTreeWriter resourceTreeWriter = new ResourceTreeWriter(workbookContext, worksheet, worksheet.CurrentSorting(), writer);
			resourceTreeWriter.WriteResources();
		}
		if (worksheet.Context().Comments().GetExistingHeaderFooterShapes() != null && worksheet.Context().Comments().GetExistingHeaderFooterShapes().Count != 0)
		{
			FragmentedFrame fragmentedFrame = new FragmentedFrame();
			fragmentedFrame.ConfigureTiming(allocator.Comments().GetExistingHeaderFooterShapes());
			fragmentedFrame.WriteTiming(writer);
		}
		CellRangeCollection2 cells = worksheet.Rows();
		if (worksheet.Rows().Count > 0)
		{
			foreach (CellEntry2 cellEntry in cells)
			{
				if (cellEntry.IsSpanned)
				{
					LabelRecord labelRecord = new LabelRecord();
					labelRecord.BuildLabelRecord((ushort)cellEntry.Span, (byte)cellEntry.Width, cellEntry.Body.ZOrder, cellEntry.IsVisible, cellEntry.Label);
					labelRecord.WriteTo(writer);
				}
			}
		}
		if (worksheet.Colors != null && worksheet.Colors.Count != 0)
		{
			foreach (CellRangeScanner item in worksheet.Colors)
			{
				item.WriteTo(writer);
			}
		}
		ColumnInfoRecord2 columnInfoRecord = new ColumnInfoRecord2(Session.Biff8);
		columnInfoRecord.WriteColumnData(worksheet);
		columnInfoRecord.WriteTo(writer);
		// A value of 100 is treated as the default and writes no record.
		if (worksheet.Direction() != 100)
		{
			ColorPaletteRecord colorPaletteRecord = new ColorPaletteRecord(worksheet.Direction());
			colorPaletteRecord.WriteTo(writer);
		}
		if (worksheet.TextDirection() == SheetState.VeryHidden)
		{
			FormatRecord5 formatRecord = new FormatRecord5();
			formatRecord.BuildFormatRecord(worksheet);
			formatRecord.WriteTo(writer);
		}
		if (worksheet.CurrentCells() != null)
		{
			ExtraFields extraFields = new ExtraFields();
			if (worksheet.IsPrinting())
			{
				extraFields.BuildRecord(worksheet.CurrentCells());
			}
			else
			{
				extraFields.BuildSummary(worksheet.CurrentCells());
			}
			extraFields.WriteTo(writer);
		}
		EntryList7 selections = worksheet.AutoFilter();
		if (selections != null && selections.Count > 0)
		{
			foreach (CellSelection cellSelection in selections)
			{
				SheetRecord4 sheetRecord = new SheetRecord4();
				sheetRecord.WriteCells(cellSelection);
				sheetRecord.WriteTo(writer);
			}
		}
		WriteRowBitmap(writer);
		if (worksheet.MergeList() != null)
		{
			ArrayList mergeList = worksheet.MergeList();
			if (mergeList.Count > 0)
			{
				foreach (byte[] data in mergeList)
				{
					writer.Write(data);
				}
			}
		}
		WriteBlocks(writer);
		WriteRecordTables(writer);
		WriteHyperlinks(writer);
		if (worksheet.Rows2().Count != 0)
		{
			ItemListPacket itemListPacket = new ItemListPacket();
			if (itemListPacket.TryWriteEntries(worksheet.Rows2()))
			{
				itemListPacket.WriteTo(writer);
				for (int i = 0; i < worksheet.Rows2().Count; i++)
				{
					SharedFormula sharedFormula = worksheet.Rows2()[i];
					PacketCodec packetCodec = new PacketCodec(worksheet);
					if (packetCodec.Serialize(sharedFormula))
					{
						packetCodec.WriteTo(writer);
					}
				}
			}
		}
		if (worksheet.Items() != null)
		{
			ArrayList items = worksheet.Items();
			if (items.Count > 0)
			{
				foreach (byte[] data in items)
				{
					writer.Write(data);
				}
			}
		}
		if (worksheet.TabDisplay() != null)
		{
			NameWriter nameWriter = new NameWriter();
			nameWriter.WriteName(worksheet.TabDisplay());
			nameWriter.WriteTo(writer);
		}
		if (worksheet.Events() != null)
		{
			foreach (byte[] data in worksheet.Events())
			{
				writer.Write(data);
			}
		}
		if (worksheet.CurrentRecordList() != null)
		{
			RecordList8 recordList = worksheet.CurrentRecordList();
			// the table feature records (OffsetWriter, the FeatHdr11 header; PairWriter2.akkt(index, region), the Feature11 record) are held nowhere with a layout; tables are on no job path
#if MELLARIO_UNSETTLED_TABLE_FEATURE_RECORDS
			if (recordList.Count > 0)
			{
				OffsetWriter offsetWriter = new OffsetWriter();
				offsetWriter.WriteTo(writer);
				for (int i = 0; i < recordList.Count; i++)
				{
					SheetRegion sheetRegion = recordList.rpb(i);
					PairWriter2 pairWriter = new PairWriter2();
					pairWriter.akkt(i, sheetRegion);
					pairWriter.akkt(writer);
					FormulaRecordWriter formulaRecordWriter = new FormulaRecordWriter();
					formulaRecordWriter.BuildHeader(sheetRegion);
					formulaRecordWriter.WriteTo(writer);
					// A fresh writer is used for each of the three records of a region.
					formulaRecordWriter = new FormulaRecordWriter();
					formulaRecordWriter.WriteName(sheetRegion);
					formulaRecordWriter.WriteTo(writer);
					formulaRecordWriter = new FormulaRecordWriter();
					formulaRecordWriter.WriteStrings(sheetRegion);
					formulaRecordWriter.WriteTo(writer);
				}
			}
#endif
		}
		if (worksheet.CurrentFormat() != null)
		{
			PlayerFlagsPacket playerFlagsPacket = new PlayerFlagsPacket();
			playerFlagsPacket.BuildFlags(worksheet.CurrentFormat());
			playerFlagsPacket.WriteTo(writer);
		}
		if (worksheet.PrintSetup != null && worksheet.PrintSetup.Count > 0)
		{
			for (int i = 0; i < worksheet.PrintSetup.Count; i++)
			{
				EntryListPacket entryListPacket = new EntryListPacket();
				entryListPacket.SerializeEntries(worksheet.PrintSetup[i]);
				entryListPacket.WriteTo(writer);
			}
		}
		if (worksheet.Columns() != null)
		{
			EntryCollection2 entries = worksheet.Columns();
			for (int i = 0; i < entries.Count; i++)
			{
				NameDefinition nameDefinition = entries[i];
				StringTableRecord2 stringTableRecord = new StringTableRecord2();
				stringTableRecord.WriteStringTable(nameDefinition);
				stringTableRecord.WriteTo(writer);
			}
		}
		if (!worksheet.objectFlags.fqf())
		{
			int selectedCount = worksheet.SelectedCount();
			// The status packet is skipped only in the default case: 64 selected and an error kind
			// other than Name.
			if (selectedCount != 64 || worksheet.objectFlags.Kind() == FormulaErrorKind.Name)
			{
				StatusPacket2 statusPacket = new StatusPacket2(selectedCount, worksheet.objectFlags);
				statusPacket.WriteTo(writer);
			}
		}
	}

	private void WriteSortedEntries(BinaryStreamWriter writer)
	{
		EntryList8 entries = allocator.Rows();
		if (entries.Count > 0)
		{
			SortedEntriesRecord sortedEntriesRecord = new SortedEntriesRecord(Session.Biff8);
			sortedEntriesRecord.WriteEntries(entries);
			sortedEntriesRecord.WriteTo(writer);
		}
	}

	private void WriteEntryTable(BinaryStreamWriter writer)
	{
		RangeCollection2 entries = allocator.Items;
		if (entries.Count > 0)
		{
			EntryTableMessage entryTableMessage = new EntryTableMessage(Session.Biff8);
			entryTableMessage.WriteEntries(entries);
			entryTableMessage.WriteTo(writer);
		}
	}

	/// <summary>
	/// Stores the current stream position as a uint at start + 16, the fourth fixed int of the
	/// index header, then returns to the end and appends the scale word. Offsets above uint range
	/// would be truncated.
	/// </summary>
	private void PatchOffset(BinaryStreamWriter writer, uint offset)
	{
		long position = writer.GetPosition();
		writer.SetPosition((offset + 16u));
		writer.Write((uint)position);
		writer.SetPosition(position);
		WordPacket wordPacket = new WordPacket((ushort)allocator.FormatTable().Scale);
		wordPacket.WriteTo(writer);
	}

	private void WriteScaledValues(BinaryStreamWriter writer)
	{
		ArrayList segments = allocator.FormatTable().BuildSegments();
		foreach (ScaledValuePacket scaledValuePacket in segments)
		{
			scaledValuePacket.WriteTo(writer);
		}
	}

	private void WriteFrameHeader(BinaryStreamWriter writer)
	{
		ChannelCommandPacket frameHeader = new ChannelCommandPacket();
		if (allocator.Zoom >= 0.0)
		{
			frameHeader.WriteCommand(allocator.Flags, (ushort)allocator.Zoom);
		}
		frameHeader.WriteTo(writer);
	}

	private void WriteIndexHeader(BinaryStreamWriter writer, int count)
	{
		// Opens a record of type 523 whose length is 16 fixed bytes plus 4 bytes per row offset;
		// with 3 offsets the length is 16 + 12 = 28.
		writer.Write((short)523);
		writer.Write((short)(16 + 4 * count));
		// The four zero ints and the per-row zero slots are placeholders that WriteIndexOffsets
		// and PatchOffset overwrite later, so this layout must match their fixed seeks.
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		writer.Write(0);
		for (int i = 0; i < count; i++)
		{
			writer.Write(0);
		}
	}

	/// <summary>
	/// Back-patches values that are known only after the rows are written. The writer's position is
	/// restored at the end so later records keep appending at the true end of the stream.
	/// </summary>
	private void WriteIndexOffsets(SheetWriter sheet, BinaryStreamWriter writer, long start, int indexPosition)
	{
		int position = (int)writer.GetPosition();
		// The record written just before indexPosition has a 4-byte header and a 10-byte body: two
		// ints and two shorts fill those 14 bytes, so indexPosition - 14 lands on its first body
		// byte.
		writer.SetPosition((indexPosition - 14));
		writer.Write(sheet.rowStart);
		writer.Write(sheet.rowOffset);
		writer.Write((short)sheetWriter.lastColumn);
		writer.Write((short)sheetWriter.maxRow);
		// start + 8 skips the 2-byte type, the 2-byte length and the first 4-byte placeholder of
		// the index header.
		writer.SetPosition(start + 8);
		writer.Write(sheet.rowStart);
		writer.Write(sheet.rowOffset);
		// start + 20 is the first per-row slot, after the 4-byte header and the 16 fixed bytes.
		writer.SetPosition(start + 20);
		int count = sheet.rowOffsets.Count();
		for (int i = 0; i < count; i++)
		{
			// Row offsets are kept relative to the index position and are made absolute here; for
			// example, a relative offset of 40 with indexPosition 300 is stored as 340.
			writer.Write(sheet.rowOffsets[i] + indexPosition);
		}
		writer.SetPosition(position);
	}

	private void WriteRowBitmap(BinaryStreamWriter writer)
	{
		RowBitmapRecord rowBitmapRecord = new RowBitmapRecord();
		EntryList3 entries = allocator.FormatTable();
		for (int i = 0; i < entries.Count; i++)
		{
			AttributeValue attributeValue = entries.ReadEntry(i);
			rowBitmapRecord.ClearBit((byte)attributeValue.GetCode());
		}
		rowBitmapRecord.WriteTo(writer);
		if (allocator.IsDeferred)
		{
			ColumnWidthRecord columnWidthRecord = new ColumnWidthRecord(allocator.FormatTable().Scale, workbookContext.rie());
			columnWidthRecord.WriteTo(writer);
		}
	}

	private void WriteBlocks(BinaryStreamWriter writer)
	{
		if (allocator.Notifier().Count <= 0)
		{
			return;
		}
		// Notifier entries are written in blocks of at most 1024. For example, 2500 entries give
		// the ranges [0,1024), [1024,2048) and [2048,2500). A count of exactly 1024 takes the
		// single-block path.
		if (allocator.Notifier().Count > 1024)
		{
			int from = 0;
			int to = 1024;
			while (from < allocator.Notifier().Count)
			{
				BlockWriter blockWriter = new BlockWriter(allocator.Notifier(), from, to);
				blockWriter.WriteTo(writer);
				from = to;
				if (to + 1024 >= allocator.Notifier().Count)
				{
					to = allocator.Notifier().Count;
				}
				else
				{
					to += 1024;
				}
			}
			return;
		}
		BlockWriter singleBlockWriter = new BlockWriter(allocator.Notifier());
		singleBlockWriter.WriteTo(writer);
	}

	/// <summary>
	/// Any table with more than 1026 ranges is split first. The tail ranges move into copies
	/// appended to the collection, and the original keeps the first 1026.
	/// </summary>
	private void WriteRecordTables(BinaryStreamWriter writer)
	{
		if (worksheet.Subtotals == null)
		{
			return;
		}
		RowCollection rows = worksheet.Subtotals;
		int count = rows.Count;
		if (count < 1)
		{
			return;
		}
		// For example, 2500 ranges keep 0–1025 in the original and produce parts 1026–2051 and
		// 2052–2499.
		int maxRanges = 1026;
		for (int rowIndex = 0; rowIndex < count; rowIndex++)
		{
			RecordTable table = rows.amnw(rowIndex);
			int rangeCount = table.RangeCount;
			if (rangeCount <= maxRanges)
			{
				continue;
			}
			int start = maxRanges;
			while (start < rangeCount)
			{
				int length = rangeCount - start;
				if (length > maxRanges)
				{
					length = maxRanges;
				}
				RecordTable part = new RecordTable(rows);
				part.CopyWithStyle(table, null);
				if (start + length < rangeCount)
				{
					// The tail is removed before the head because removing the head first would
					// shift the indices the tail removal relies on.
					part.Ranges.RemoveRange(start + length, rangeCount - (start + length));
				}
				part.Ranges.RemoveRange(0, start);
				rows.AppendRow(part);
				start += length;
			}
			table.Ranges.RemoveRange(maxRanges, rangeCount - maxRanges);
		}
		// The count is re-read so the appended split parts are written too.
		count = rows.Count;
		ArrayList states = new ArrayList();
		for (int rowIndex = 0; rowIndex < count; rowIndex++)
		{
			RecordTable table = rows.amnw(rowIndex);
			int activeCount = 0;
			// This is where this table's states begin in the shared list. Each state is given the
			// number of active states seen before it.
			int firstIndex = states.Count;
			int recordCount = table.RecordCount();
			for (int i = 0; i < recordCount; i++)
			{
				ContainerState state = new ContainerState(rowIndex, table.aygd(i), activeCount);
				states.Add(state);
				if (state.IsActive())
				{
					activeCount++;
				}
			}
			if (activeCount >= 1)
			{
				CellBlockRecord cellBlockRecord = new CellBlockRecord();
				cellBlockRecord.WriteCellBlock(table, activeCount, rowIndex);
				cellBlockRecord.WriteTo(writer);
				// The table's states are dropped here only when every state is active and none is
				// finished. Otherwise they stay and are written again in the trailing loop below.
				bool removable = true;
				for (int i = 0; i < recordCount; i++)
				{
					ContainerState state = (ContainerState)states[firstIndex + i];
					if (!state.IsActive())
					{
						removable = false;
						continue;
					}
					SegmentWriter segmentWriter = new SegmentWriter();
					segmentWriter.WriteBody(state);
					segmentWriter.WriteTo(writer);
					if (removable && state.IsFinished())
					{
						removable = false;
					}
				}
				if (removable)
				{
					for (int i = states.Count - 1; i >= firstIndex; i--)
					{
						states.RemoveAt(i);
					}
				}
			}
			else
			{
				RangeRecordWriter rangeRecordWriter = new RangeRecordWriter();
				rangeRecordWriter.WriteRecord(table, table.RecordCount(), rowIndex);
				rangeRecordWriter.WriteTo(writer);
				for (int i = 0; i < recordCount; i++)
				{
					RecordWriter4 recordWriter = new RecordWriter4();
					recordWriter.WriteRecord((ContainerState)states[firstIndex + i]);
					recordWriter.WriteTo(writer);
				}
				for (int i = states.Count - 1; i >= firstIndex; i--)
				{
					states.RemoveAt(i);
				}
			}
		}
		// These are the states that were kept: active ones become formula records, and inactive
		// ones become a sheet index plus a record.
		foreach (ContainerState state in states)
		{
			FormulaRecord4 formulaRecord = new FormulaRecord4();
			if (state.IsActive())
			{
				formulaRecord.WriteFormula(state);
				formulaRecord.WriteTo(writer);
			}
			else
			{
				formulaRecord.WriteSheetIndex(state.Position);
				formulaRecord.WriteTo(writer);
				RecordWriter4 recordWriter = new RecordWriter4();
				recordWriter.WriteRecord(state);
				recordWriter.WriteTo(writer);
			}
		}
	}

	private void WriteHyperlinks(BinaryStreamWriter writer)
	{
		if (allocator.Styles.Count <= 0)
		{
			return;
		}
		// Hyperlink records are batched in a 10000-byte buffer, which is flushed before any record
		// that would reach its end. A single record larger than the buffer still overflows it.
		byte[] array = new byte[10000];
		int num = 0;
		for (int i = 0; i < allocator.Styles.Count; i++)
		{
			Hyperlink hyperlink = allocator.Styles.aqyr(i);
			// Hyperlinks with no address are skipped, and so is their screen tip.
			if (hyperlink.Address() == null || hyperlink.Address() == "")
			{
				continue;
			}
			HyperlinkRecord nameRecordWriter = new HyperlinkRecord(hyperlink.Position(), hyperlink.DisplayText(), hyperlink.Address(), hyperlink);
			if (num < array.Length)
			{
				if (num + 4 + nameRecordWriter.Payload().Length >= array.Length)
				{
					writer.Write(array, num);
					array = new byte[10000];
					num = 0;
				}
				// The bytes 184, 1 form the little-endian record type 0x01B8, followed by a 2-byte
				// size.
				array[num] = 184;
				array[num + 1] = 1;
				Array.Copy(BitConverter.GetBytes(nameRecordWriter.Size()), 0, array, num + 2, 2);
				Array.Copy(nameRecordWriter.Payload(), 0, array, num + 4, nameRecordWriter.Size());
				// The buffer advances by the size the writer reports, not by the payload length
				// used in the flush check.
				num += 4 + nameRecordWriter.Size();
			}
			if (hyperlink.ScreenTip() != null && hyperlink.ScreenTip() != "")
			{
				StringRecord4 stringRecord = new StringRecord4();
				stringRecord.BuildStringRecord(hyperlink.Position(), hyperlink.ScreenTip());
				if (num + 4 + stringRecord.Payload().Length >= array.Length)
				{
					writer.Write(array, num);
					array = new byte[10000];
					num = 0;
				}
				// Byte num is left as written or as zero from the fresh buffer, and only the high
				// type byte is set here.
				array[num + 1] = 8;
				Array.Copy(BitConverter.GetBytes(stringRecord.Size()), 0, array, num + 2, 2);
				Array.Copy(stringRecord.Payload(), 0, array, num + 4, stringRecord.Size());
				num += 4 + stringRecord.Size();
			}
		}
		if (num != 0)
		{
			writer.Write(array, num);
		}
	}

	private void WriteFilters(BinaryStreamWriter writer)
	{
		if (worksheet.FilterCount() < 1)
		{
			return;
		}
		if (worksheet.Filters().HasCells)
		{
			// Writes the int 155 as a 4-byte value, which is unlike the other type-length pairs.
			writer.Write(155);
		}
		writer.WriteInt16(157);
		writer.WriteInt16(2);
		writer.Write((ushort)worksheet.FilterCount());
		if (worksheet.Filters().CellStore() != null && worksheet.Filters().CellStore().Count > 0)
		{
			if (worksheet.Filters().isEdit)
			{
				worksheet.Filters().RefreshCells();
			}
			StyleEntryCollection styles = worksheet.Filters().CellStore();
			for (int i = 0; i < styles.Count; i++)
			{
				StyleEntry2 styleEntry = styles.GetEntry(i);
				if (styleEntry != null)
				{
					CellWriter cellWriter = new CellWriter();
					cellWriter.Write(styleEntry);
					cellWriter.WriteTo(writer);
				}
			}
		}
		ScreenModel screenModel = worksheet.Filters().drawings;
		if (screenModel == null || screenModel.Entries.Count <= 0)
		{
			return;
		}
		RangeBounds region = screenModel.CurrentRegion;
		SortDataRecord formatRecord = new SortDataRecord();
		formatRecord.WriteFormatData(screenModel, region);
		formatRecord.WriteTo(writer);
		foreach (FormulaCell2 formulaCell in screenModel.Entries)
		{
			RangeSpanWriter rangeSpanWriter = new RangeSpanWriter();
			RangeBounds bounds = default(RangeBounds);
			// When the model is locked, each entry spans a single column at its position across
			// the region's rows. Otherwise it spans a single row across the region's columns.
			if (screenModel.IsLocked)
			{
				bounds.FirstX = formulaCell.Position;
				bounds.LastX = formulaCell.Position;
				bounds.FirstY = region.FirstY;
				bounds.LastY = region.LastY;
			}
			else
			{
				bounds.FirstX = region.FirstX;
				bounds.LastX = region.LastX;
				bounds.FirstY = formulaCell.Position;
				bounds.LastY = formulaCell.Position;
			}
			rangeSpanWriter.amvu(formulaCell, bounds);
			rangeSpanWriter.WriteTo(writer);
		}
	}
}
