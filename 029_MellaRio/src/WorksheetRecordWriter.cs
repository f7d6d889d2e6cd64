/*
 * Serializes one worksheet into a binary record stream through BinaryStreamWriter. WriteGameState
 * is the entry point. It writes a leading pattern record and reserves an index record. It then
 * writes the header records via WriteHeader, reserves a zeroed 14-byte block and flushes the
 * buffered page data from PageWriter. Next it back-patches the index and the block with positions
 * that are only known after that flush, and WriteCollections writes the remaining sheet records
 * before an end record. Records are written either inline, as an identifier, a payload length and
 * the payload, or by record objects that write themselves. Helpers that seek backwards with
 * SetPosition restore the position afterwards, because later records are appended at the current
 * end.
 */
using System;
using System.Collections;

internal class WorksheetRecordWriter
{
	private SheetContext sheet;

	private SheetDataWriter sheetData;

	private Workbook3 workbook;

	private Workbook2 book;

	private PageWriter pageWriter;

	/// <summary>
	/// Caches the sheet data, the workbook and the workbook's inner book once, so the writing
	/// methods do not re-fetch them from the context.
	/// </summary>
	internal WorksheetRecordWriter(SheetContext context, PageWriter pages)
	{
		sheet = context;
		sheetData = sheet.jsq();
		workbook = context.jso();
		book = workbook.acym();
		pageWriter = pages;
	}

	/// <summary>
	/// The order matters. headerPosition is taken before the index placeholder, so FillIndex and
	/// WriteIndexOffset can address the placeholder's fields relative to it. dataPosition is taken
	/// right after the 14 zero bytes, so FillIndex can find that block by counting back from it.
	/// </summary>
	internal void WriteGameState(BinaryStreamWriter writer)
	{
		PatternRecord pattern = new PatternRecord(sheet.jsw(), book.rdo());
		pattern.WriteTo(writer);
		long headerPosition = writer.GetPosition();
		// The number of index slots is fixed here from the current offset count. FillIndex later
		// writes exactly that many slots, so the offsets must not grow between these calls.
		WriteIndexPlaceholder(writer, pageWriter.offsets.autp());
		WriteHeader(writer, headerPosition);
		// Inline record with a 14-byte payload of zeros, filled in by FillIndex once the page data
		// has been flushed.
		writer.WriteInt16(512);
		writer.WriteInt16(14);
		for (int i = 0; i < 14; i++)
		{
			writer.Write((byte)0);
		}
		int dataPosition = (int)writer.GetPosition();
		pageWriter.FlushBuffer(writer);
		FillIndex(pageWriter, writer, headerPosition, dataPosition);
		WriteCollections(writer);
		// The sheet data is flushed only when the document properties check passes.
		if (workbook.DocumentProperties().jak())
		{
			sheetData.Flush();
		}
		EofRecord2 eof = new EofRecord2();
		eof.WriteTo(writer);
	}

	internal void WriteHeader(BinaryStreamWriter writer, long headerPosition)
	{
		// Each inline record below writes an identifier, then a length that equals the payload
		// bytes that follow: 2 for a short, 8 for a double.
		writer.WriteInt16(13);
		writer.WriteInt16(2);
		SheetViewType calculationMode = sheet.jso().BookModel().xgt();
		// AutomaticExceptTables is written as 0xFFFF and Manual as 0. Any other mode falls through
		// to 1.
		switch (calculationMode)
		{
		case SheetViewType.AutomaticExceptTables:
			writer.Write((ushort)0xFFFF);
			break;
		case SheetViewType.Manual:
			writer.WriteInt16(0);
			break;
		default:
			writer.WriteInt16(1);
			break;
		}
		writer.WriteInt16(12);
		writer.WriteInt16(2);
		writer.Write((ushort)sheet.jso().BookModel().xgp());
		writer.WriteInt16(15);
		writer.WriteInt16(2);
		// The value is inverted: a true flag is written as 0.
		writer.WriteInt16(sheet.jso().BookModel().xgj() ? 0 : 1);
		writer.WriteInt16(17);
		writer.WriteInt16(2);
		writer.WriteInt16(sheet.jso().BookModel().xgn() ? 1 : 0);
		writer.WriteInt16(16);
		writer.WriteInt16(8);
		writer.Write(sheet.jso().BookModel().xgr());
		writer.WriteInt16(95);
		writer.WriteInt16(2);
		writer.WriteInt16(sheet.jso().BookModel().xgb() ? 1 : 0);
		SheetDataWriter data = sheet.jsq();
		PageMargins2 margins = data.GetMergeTable();
		writer.WriteInt16(42);
		writer.WriteInt16(2);
		writer.WriteInt16(margins.txw() ? 1 : 0);
		writer.WriteInt16(43);
		writer.WriteInt16(2);
		writer.WriteInt16(margins.tyk() ? 1 : 0);
		writer.WriteInt16(130);
		writer.WriteInt16(2);
		writer.WriteInt16(1);
		// Written only when an outline level or style index is positive. With outline level 2 the
		// word is 17 + 2*12 = 41 and the byte is 3. The style index fills the leading word and
		// byte with the same formula.
		if (data.get_OutlineLevel() > 0 || data.get_StyleIndex() > 0)
		{
			ShortFieldPacket guts = new ShortFieldPacket();
			if (data.get_OutlineLevel() > 0)
			{
				guts.SetPayloadWord((ushort)(17 + data.get_OutlineLevel() * 12));
				guts.SetPayloadByte((byte)(data.get_OutlineLevel() + 1));
			}
			if (data.get_StyleIndex() > 0)
			{
				guts.SetLeadingWord((ushort)(17 + data.get_StyleIndex() * 12));
				guts.SetLeadingByte((byte)(data.get_StyleIndex() + 1));
			}
			guts.WriteTo(writer);
		}
		WriteDefaultRowHeight(writer);
		writer.Write(131201);
		// The option bytes start from the sheet's jrj value. Bit 0 of byte 1 is cleared when
		// margins.txl() is true and set otherwise. Bits 6 (mask 64/191) and 7 (mask 128/127) of
		// byte 0 follow ort and oru.
		byte[] options = BitConverter.GetBytes(sheet.jrj);
		if (margins.txl())
		{
			options[1] &= 254;
		}
		else
		{
			options[1] |= 1;
		}
		if (sheet.jvd().ort)
		{
			options[0] |= 64;
		}
		else
		{
			options[0] &= 191;
		}
		if (sheet.jvd().oru)
		{
			options[0] |= 128;
		}
		else
		{
			options[0] &= 127;
		}
		writer.Write(options);
		WriteRangeRecords(writer);
		WriteFilterRecords(writer);
		// The true/false argument selects the header text or the footer text instance.
		spr6031 headerText = new spr6031(true);
		headerText.vyy(margins.twm);
		headerText.WriteTo(writer);
		spr6031 footerText = new spr6031(false);
		footerText.vyy(margins.twn);
		footerText.WriteTo(writer);
		writer.WriteInt16(131);
		writer.WriteInt16(2);
		writer.WriteInt16(margins.txh() ? 1 : 0);
		writer.WriteInt16(132);
		writer.WriteInt16(2);
		writer.WriteInt16(margins.txi() ? 1 : 0);
		// Each of the four double-valued records is written only when its paired check is not
		// negative, so a negative value omits that record entirely.
		if (margins.txt() >= 0.0)
		{
			writer.WriteInt16(38);
			writer.WriteInt16(8);
			writer.Write(margins.txu());
		}
		if (margins.txv() >= 0.0)
		{
			writer.WriteInt16(39);
			writer.WriteInt16(8);
			writer.Write(margins.txx());
		}
		if (margins.txy() >= 0.0)
		{
			writer.WriteInt16(40);
			writer.WriteInt16(8);
			writer.Write(margins.txj());
		}
		if (margins.txz() >= 0.0)
		{
			writer.WriteInt16(41);
			writer.WriteInt16(8);
			writer.Write(margins.tya());
		}
		if (margins.txs() != null)
		{
			ContinueRecord continueRecord = new ContinueRecord();
			continueRecord.SetPayload(margins.txs());
			continueRecord.WriteTo(writer);
		}
		spr938 setup = new spr938();
		setup.eml(margins.tyn());
		setup.WriteTo(writer);
		spr2928 pageSetup = new spr2928();
		pageSetup.amtx(margins);
		pageSetup.WriteTo(writer);
		// The picture may be a list of prebuilt byte chunks, which are copied verbatim, or a
		// single byte array, which is encoded as a bitmap record. Any other type writes nothing.
		object picture = sheet.jvr();
		if (picture != null)
		{
			if (picture is ArrayList)
			{
				foreach (byte[] chunk in (ArrayList)picture)
				{
					writer.Write(chunk);
				}
			}
			else if (picture is byte[])
			{
				BitmapRecord bitmap = new BitmapRecord();
				bitmap.EncodePixels((byte[])picture);
				bitmap.WriteTo(writer);
			}
		}
		if (sheet.jvw() != null && sheet.jvv().Count > 0)
		{
			for (int i = 0; i < sheet.jvv().Count; i++)
			{
				Tagged tagged = sheet.jvv()[i];
				spr5291 taggedRecord = new spr5291(tagged);
				taggedRecord.aioi(writer);
			}
		}
		// The protection block is written only when juz() is true. The three flag records are
		// emitted only when their check is false and always carry 1. The last one is written only
		// for a non-zero omk value, truncated to a short.
		if (sheet.juz())
		{
			if (!sheet.jsi().ong())
			{
				writer.WriteInt16(18);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (!sheet.jsi().omy())
			{
				writer.WriteInt16(221);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (!sheet.jsi().omq())
			{
				writer.WriteInt16(99);
				writer.WriteInt16(2);
				writer.WriteInt16(1);
			}
			if (sheet.jsi().omk() != 0)
			{
				writer.WriteInt16(19);
				writer.WriteInt16(2);
				writer.Write(BitConverter.GetBytes((short)sheet.jsi().omk()));
			}
		}
		// When zoom is not applied, WriteIndexOffset patches the placeholder and writes a record
		// carrying the cell count. Otherwise WriteColumnFlags writes the scaled record instead.
		if (!data.IsZoomApplied())
		{
			WriteIndexOffset(writer, (uint)headerPosition);
		}
		WriteColorRecords(writer);
		WriteAutoFilter(writer);
		if (sheet.jut() != null)
		{
			sheet.jut().WriteTo(writer);
		}
	}

	/// <summary>
	/// Writes the body records after the flushed page data, in a fixed sequence: content, row set,
	/// formats, child worksheets, cell block, zoom, alignment, pane, selections, column flags, raw
	/// records, grid, cell blocks, hyperlinks, protected ranges, extra and trailing data, contexts,
	/// and finally the tab colour.
	/// </summary>
	internal void WriteCollections(BinaryStreamWriter writer)
	{
		if (sheet.juw() != null && sheet.juw().Count != 0)
		{
			ContentWriter content = new ContentWriter(book, sheet, sheet.juw(), writer);
			content.achk();
		}
		if (sheet.jsq().GetMergeTable().tyz() != null && sheet.jsq().GetMergeTable().tyz().Count != 0)
		{
			RowSetPacket rowSet = new RowSetPacket();
			rowSet.BindRows(sheetData.GetMergeTable().tyz());
			rowSet.WriteRowSet(writer);
		}
		spr198 formats = sheet.jsp();
		if (sheet.jsp().Count > 0)
		{
			foreach (CellFormat5 format in formats)
			{
				// Only formats whose rkc() check passes produce a record.
				if (format.rkc())
				{
					spr2678 formatRecord = new spr2678();
					formatRecord.vyx((ushort)format.rkg(), (byte)format.rkh(), format.rkf().ehx(), format.rkn(), format.rka());
					formatRecord.WriteTo(writer);
				}
			}
		}
		if (sheet.jqx != null && sheet.jqx.Count != 0)
		{
			foreach (Worksheet3 worksheet in sheet.jqx)
			{
				worksheet.epv(writer);
			}
		}
		CellBlockRecord block = new CellBlockRecord(RecordContext.Worksheet);
		block.WriteHeader(sheet);
		block.WriteTo(writer);
		// A zoom of 100 writes no record.
		if (sheet.jvh() != 100)
		{
			spr1558 zoom = new spr1558(sheet.jvh());
			zoom.WriteTo(writer);
		}
		if (sheet.jvi() == AlignmentKind3.Right)
		{
			spr5043 alignment = new spr5043();
			alignment.vyw(sheet);
			alignment.WriteTo(writer);
		}
		if (sheet.jsm() != null)
		{
			spr5679 pane = new spr5679();
			// jtf() decides whether the pane record is filled through irf or irg.
			if (sheet.jtf())
			{
				pane.irf(sheet.jsm());
			}
			else
			{
				pane.irg(sheet.jsm());
			}
			pane.WriteTo(writer);
		}
		CellRecordList2 selections = sheet.juu();
		if (selections != null && selections.Count > 0)
		{
			foreach (SelectionRegions region in selections)
			{
				spr1019 selection = new spr1019();
				selection.zep(region);
				selection.WriteTo(writer);
			}
		}
		WriteColumnFlags(writer);
		if (sheet.jud() != null)
		{
			ArrayList rawRecords = sheet.jud();
			if (rawRecords.Count > 0)
			{
				foreach (byte[] raw in rawRecords)
				{
					writer.Write(raw);
				}
			}
		}
		WriteGridRecords(writer);
		WriteCellBlocks(writer);
		WriteHyperlinks(writer);
		if (sheet.jva().Count != 0)
		{
			ProtectionRecord2 protection = new ProtectionRecord2();
			// TryWriteCount gates both the protection header and every range record. Each range is
			// then written only if aioa accepts it.
			if (protection.TryWriteCount(sheet.jva()))
			{
				protection.WriteTo(writer);
				for (int i = 0; i < sheet.jva().Count; i++)
				{
					RangeValue range = sheet.jva()[i];
					spr215 rangeRecord = new spr215(sheet);
					if (rangeRecord.aioa(range))
					{
						rangeRecord.WriteTo(writer);
					}
				}
			}
		}
		if (sheet.jus() != null)
		{
			ArrayList extraRecords = sheet.jus();
			if (extraRecords.Count > 0)
			{
				foreach (byte[] extra in extraRecords)
				{
					writer.Write(extra);
				}
			}
		}
		if (sheet.jtl() != null)
		{
			UnicodeStringRecord4 text = new UnicodeStringRecord4();
			text.WriteText(sheet.jtl());
			text.WriteTo(writer);
		}
		if (sheet.jvu() != null)
		{
			foreach (byte[] trailing in sheet.jvu())
			{
				writer.Write(trailing);
			}
		}
		if (sheet.jtq() != null)
		{
			RecordCollection4 contexts = sheet.jtq();
			// One start record precedes all contexts. Each context then gets an indexed record
			// followed by three spr3347 parts, filled in nfn, nfp, nfo order.
			if (contexts.Count > 0)
			{
				spr4424 start = new spr4424();
				start.WriteTo(writer);
				for (int i = 0; i < contexts.Count; i++)
				{
					CellContext context = contexts[i];
					spr1109 contextRecord = new spr1109();
					contextRecord.akii(i, context);
					contextRecord.akii(writer);
					spr3347 part = new spr3347();
					part.nfn(context);
					part.WriteTo(writer);
					part = new spr3347();
					part.nfp(context);
					part.WriteTo(writer);
					part = new spr3347();
					part.nfo(context);
					part.WriteTo(writer);
				}
			}
		}
		if (sheet.jsj() != null)
		{
			spr1405 sheetRecord = new spr1405();
			sheetRecord.sqe(sheet.jsj());
			sheetRecord.WriteTo(writer);
		}
		if (sheet.jrs != null && sheet.jrs.Count > 0)
		{
			for (int i = 0; i < sheet.jrs.Count; i++)
			{
				spr1550 entry = new spr1550();
				entry.zey(sheet.jrs[i]);
				entry.WriteTo(writer);
			}
		}
		if (sheet.jvb() != null)
		{
			ItemCollection items = sheet.jvb();
			for (int i = 0; i < items.Count; i++)
			{
				EntrySource source = items[i];
				ObjectListRecord objectList = new ObjectListRecord();
				objectList.WriteEntries(source);
				objectList.WriteTo(writer);
			}
		}
		// No tab colour record when fnq() is true. Otherwise it is written unless the index is 64
		// in a non-RGB mode.
		if (!sheet.jrz.fnq())
		{
			int colorIndex = sheet.jvn();
			if (colorIndex != 64 || sheet.jrz.fnr() == ColorMode.Rgb)
			{
				spr5343 tabColor = new spr5343(colorIndex, sheet.jrz);
				tabColor.WriteTo(writer);
			}
		}
	}

	private void WriteRangeRecords(BinaryStreamWriter writer)
	{
		RangeCollection ranges = sheetData.GetFontTable();
		if (ranges.Count > 0)
		{
			spr2676 rangeRecord = new spr2676(RecordContext.Worksheet);
			rangeRecord.zer(ranges);
			rangeRecord.WriteTo(writer);
		}
	}

	private void WriteFilterRecords(BinaryStreamWriter writer)
	{
		FilterCollection filters = sheetData.GetStyleTable();
		if (filters.Count > 0)
		{
			ProfileRequestPacket filterRecord = new ProfileRequestPacket(RecordContext.Worksheet);
			filterRecord.asig(filters);
			filterRecord.WriteTo(writer);
		}
	}

	/// <summary>
	/// The placeholder's field at offset 16 lies after the identifier, the length and three zero
	/// words. It receives the current position as an absolute offset, and the position is restored
	/// before the record is appended.
	/// </summary>
	private void WriteIndexOffset(BinaryStreamWriter writer, uint offset)
	{
		long position = writer.GetPosition();
		writer.SetPosition(offset + 16u);
		writer.Write((uint)position);
		writer.SetPosition(position);
		spr4086 record = new spr4086((ushort)sheetData.get_Cells().aogf());
		record.WriteTo(writer);
	}

	private void WriteColorRecords(BinaryStreamWriter writer)
	{
		ArrayList records = sheetData.get_Cells().aogm();
		foreach (PaletteColorRecord record in records)
		{
			record.WriteTo(writer);
		}
	}

	private void WriteDefaultRowHeight(BinaryStreamWriter writer)
	{
		spr3337 record = new spr3337();
		// The record is always written. vze is called only for a non-negative standard height,
		// which is truncated to a ushort.
		if (sheetData.GetStandardHeight() >= 0.0)
		{
			record.vze(sheetData.get_Flags(), (ushort)sheetData.GetStandardHeight());
		}
		record.WriteTo(writer);
	}

	/// <summary>
	/// The payload length is 16 + 4*count: four zero words plus one slot per offset. For example,
	/// count 3 gives 28.
	/// </summary>
	private void WriteIndexPlaceholder(BinaryStreamWriter writer, int count)
	{
		writer.Write((short)523);
		writer.Write((short)(16 + 4 * count));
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
	/// Seeks back to the 14-byte block and writes the marks and last indexes there. Offset 8 of the
	/// placeholder skips the identifier, the length and the first zero word. Offset 20 is the first
	/// slot, and each slot becomes the relative offset plus dataPosition: offset 40 with
	/// dataPosition 1000 stores 1040.
	/// </summary>
	private void FillIndex(PageWriter pages, BinaryStreamWriter writer, long headerPosition, int dataPosition)
	{
		int position = (int)writer.GetPosition();
		writer.SetPosition(dataPosition - 14);
		writer.Write(pages.firstMark);
		writer.Write(pages.rowMark);
		writer.Write((short)pageWriter.lastMark);
		writer.Write((short)pageWriter.lastRowIndex);
		writer.SetPosition(headerPosition + 8L);
		writer.Write(pages.firstMark);
		writer.Write(pages.rowMark);
		writer.SetPosition(headerPosition + 20L);
		int count = pages.offsets.autp();
		for (int i = 0; i < count; i++)
		{
			writer.Write(pages.offsets[i] + dataPosition);
		}
		writer.SetPosition(position);
	}

	private void WriteColumnFlags(BinaryStreamWriter writer)
	{
		BitmapRecord2 flags = new BitmapRecord2();
		RecordTable3 cells = sheetData.get_Cells();
		// Clears the flag bit for each cell's vlp() value, truncated to a byte.
		for (int i = 0; i < cells.Count; i++)
		{
			Cell cell = cells.aogh(i);
			flags.ClearBit((byte)cell.vlp());
		}
		flags.WriteTo(writer);
		if (sheetData.IsZoomApplied())
		{
			ScaledValueRecord scaled = new ScaledValueRecord(sheetData.get_Cells().aogf(), book.rfo());
			scaled.WriteTo(writer);
		}
	}

	private void WriteGridRecords(BinaryStreamWriter writer)
	{
		if (sheetData.get_Grid().Count <= 0)
		{
			return;
		}
		// The grid is split into chunks of at most 1024 entries. For a count of 2500 the bounds
		// are 0–1024, 1024–2048 and 2048–2500. With exactly 1024 entries a single record covers
		// everything.
		if (sheetData.get_Grid().Count <= 1024)
		{
			spr3277 whole = new spr3277(sheetData.get_Grid());
			whole.WriteTo(writer);
			return;
		}
		int start = 0;
		int end = 1024;
		while (start < sheetData.get_Grid().Count)
		{
			spr3277 part = new spr3277(sheetData.get_Grid(), start, end);
			part.WriteTo(writer);
			start = end;
			if (end + 1024 >= sheetData.get_Grid().Count)
			{
				end = sheetData.get_Grid().Count;
			}
			else
			{
				end += 1024;
			}
		}
	}

	private void WriteCellBlocks(BinaryStreamWriter writer)
	{
		if (sheet.jse == null)
		{
			return;
		}
		FormatList rows = sheet.jse;
		int count = rows.Count;
		if (count < 1)
		{
			return;
		}
		// Phase one splits any row wider than 1026 entries. For size 2500, the parts keep aydp
		// windows 1026–2052 and 2052–2500, and the original row keeps 0–1026. The parts are
		// appended via amln, and this loop's count stays at the original value.
		int limit = 1026;
		for (int i = 0; i < count; i++)
		{
			RecordList row = rows[i];
			int size = row.aydu();
			if (size <= limit)
			{
				continue;
			}
			int start = limit;
			while (start < size)
			{
				int length = size - start;
				if (length > limit)
				{
					length = limit;
				}
				RecordList part = new RecordList(rows);
				part.aydu(row, (CopyOptions)null);
				if (start + length < size)
				{
					part.aydp.RemoveRange(start + length, size - (start + length));
				}
				part.aydp.RemoveRange(0, start);
				rows.amln(part);
				start += length;
			}
			row.aydp.RemoveRange(limit, size - limit);
		}
		// The count is re-read so that the appended parts are written too.
		count = rows.Count;
		ArrayList pending = new ArrayList();
		for (int rowIndex = 0; rowIndex < count; rowIndex++)
		{
			RecordList row = rows[rowIndex];
			int validCount = 0;
			int firstIndex = pending.Count;
			int cellCount = row.ayea();
			for (int j = 0; j < cellCount; j++)
			{
				// validCount is passed as the running index among this row's valid readers.
				SegmentReader reader = new SegmentReader(rowIndex, row[j], validCount);
				pending.Add(reader);
				if (reader.IsValid())
				{
					validCount++;
				}
			}
			// A row with at least one valid reader writes a header and a record per valid reader.
			// Its readers leave pending only when all were valid and none HasMoreData. Once
			// complete turns false it stays false.
			if (validCount >= 1)
			{
				spr5859 rowHeader = new spr5859();
				rowHeader.aioc(row, validCount, rowIndex);
				rowHeader.WriteTo(writer);
				bool complete = true;
				for (int j = 0; j < cellCount; j++)
				{
					SegmentReader reader = (SegmentReader)pending[firstIndex + j];
					if (!reader.IsValid())
					{
						complete = false;
					}
					else
					{
						CellRecordWriter3 cellWriter = new CellRecordWriter3();
						cellWriter.WriteCellRecord(reader);
						cellWriter.WriteTo(writer);
						if (complete && reader.HasMoreData())
						{
							complete = false;
						}
					}
				}
				if (complete)
				{
					for (int k = pending.Count - 1; k >= firstIndex; k--)
					{
						pending.RemoveAt(k);
					}
				}
			}
			else
			{
				// A row with no valid readers, including one with no cells, writes a points record
				// and a formula record per reader, then drops its readers.
				ChartPointsRecord points = new ChartPointsRecord();
				points.WritePointRecords(row, row.ayea(), rowIndex);
				points.WriteTo(writer);
				for (int j = 0; j < cellCount; j++)
				{
					FormulaRecordWriter formulaWriter = new FormulaRecordWriter();
					formulaWriter.WriteRecord((SegmentReader)pending[firstIndex + j]);
					formulaWriter.WriteTo(writer);
				}
				for (int k = pending.Count - 1; k >= firstIndex; k--)
				{
					pending.RemoveAt(k);
				}
			}
		}
		// Readers still pending after all rows are written last. Valid ones become cell records,
		// and invalid ones become a header plus a formula record.
		foreach (SegmentReader remaining in pending)
		{
			SeriesRecord2 series = new SeriesRecord2();
			if (remaining.IsValid())
			{
				series.WriteCellRecord(remaining);
				series.WriteTo(writer);
			}
			else
			{
				series.WriteHeaderRecord(remaining.Id);
				series.WriteTo(writer);
				FormulaRecordWriter remainingWriter = new FormulaRecordWriter();
				remainingWriter.WriteRecord(remaining);
				remainingWriter.WriteTo(writer);
			}
		}
	}

	private void WriteHyperlinks(BinaryStreamWriter writer)
	{
		if (sheetData.GetFormulaCache().Count <= 0)
		{
			return;
		}
		// Entries are packed into a 10000-byte buffer, each with a four-byte prefix: two fixed
		// bytes and a two-byte size. The buffer is flushed before an entry that would reach its
		// end. With num 9990 and a 20-byte payload, 9990+4+20 ≥ 10000 forces a flush first.
		byte[] array = new byte[10000];
		int num = 0;
		for (int i = 0; i < sheetData.GetFormulaCache().Count; i++)
		{
			CellData2 cell = sheetData.GetFormulaCache()[i];
			// Cells with a null or empty aucu() produce neither a record nor text.
			if (cell.aucu() == null || cell.aucu() == "")
			{
				continue;
			}
			HyperlinkRecord obj = new HyperlinkRecord(cell.aucw(), cell.aucv(), cell.aucu(), cell);
			if (num < array.Length)
			{
				if (num + 4 + obj.Payload().Length >= array.Length)
				{
					writer.Write(array, num);
					array = new byte[10000];
					num = 0;
				}
				array[num] = 184;
				array[num + 1] = 1;
				Array.Copy(BitConverter.GetBytes(obj.Size()), 0, array, num + 2, 2);
				Array.Copy(obj.Payload(), 0, array, num + 4, obj.Size());
				num += 4 + obj.Size();
			}
			if (cell.auct() != null && cell.auct() != "")
			{
				TextPacket tip = new TextPacket();
				tip.WriteText(cell.aucw(), cell.auct());
				if (num + 4 + tip.Payload().Length >= array.Length)
				{
					writer.Write(array, num);
					array = new byte[10000];
					num = 0;
				}
				array[num + 1] = 8;
				Array.Copy(BitConverter.GetBytes(tip.Size()), 0, array, num + 2, 2);
				Array.Copy(tip.Payload(), 0, array, num + 4, tip.Size());
				num += 4 + tip.Size();
			}
		}
		if (num != 0)
		{
			writer.Write(array, num);
		}
	}

	private void WriteAutoFilter(BinaryStreamWriter writer)
	{
		// Nothing is written when juj() is below 1.
		if (sheet.juj() < 1)
		{
			return;
		}
		if (sheet.jui().aeck())
		{
			writer.Write(155);
		}
		writer.WriteInt16(157);
		writer.WriteInt16(2);
		writer.Write((ushort)sheet.juj());
		if (sheet.jui().aeco() != null && sheet.jui().aeco().Count > 0)
		{
			// When aecb is set, aecn() runs before the states are read. Null states are skipped.
			if (sheet.jui().aecb)
			{
				sheet.jui().aecn();
			}
			EntryCollection2 states = sheet.jui().aeco();
			for (int i = 0; i < states.Count; i++)
			{
				SheetCellState state = states.GetItem(i);
				if (state != null)
				{
					CellRecordWriter2 stateWriter = new CellRecordWriter2();
					stateWriter.__n5feceb66ffc86f38d952786c(state);
					stateWriter.WriteTo(writer);
				}
			}
		}
		GridSorter sorter = sheet.jui().aeby;
		if (sorter == null || sorter.Entries().Count <= 0)
		{
			return;
		}
		CellRange7 range = sorter.Range();
		spr2054 sortHeader = new spr2054();
		sortHeader.qbd(sorter, range);
		sortHeader.WriteTo(writer);
		foreach (FormulaReference entry in sorter.Entries())
		{
			StringCellRecord2 sortRecord = new StringCellRecord2();
			CellRange7 target = default(CellRange7);
			// For a filtered sorter, the target's start row and column come from the entry's sort
			// order and its end comes from the range. Otherwise the target starts at the range
			// start and ends at the sort order.
			if (sorter.Filtered())
			{
				target.StartRow = entry.SortOrder();
				target.StartColumn = entry.SortOrder();
				target.EndRow = range.EndRow;
				target.EndColumn = range.EndColumn;
			}
			else
			{
				target.StartRow = range.StartRow;
				target.StartColumn = range.StartColumn;
				target.EndRow = entry.SortOrder();
				target.EndColumn = entry.SortOrder();
			}
			sortRecord.WriteRecord(entry, target);
			sortRecord.WriteTo(writer);
		}
	}
}
