/*
 * Builds an in-memory model of a sheet's field layout from a binary record stream, filling one
 * ChunkInfo with its row, column, page and data fields, the item rows for each axis, and the rule
 * and element blocks attached to them. ReadSheet reads record type codes in a loop and hands each
 * known type to a Read method. Each Read method loads its payload through source.agmq and decodes
 * fixed offsets and flag bits. Nested blocks run their own inner loops until their end code and
 * skip unknown records by length. Every method shares the data, recordType and recordLength
 * fields, so a nested call overwrites the caller's payload. Row, column, page and data records
 * find entries by index in the collection that ReadEntry fills, so entry records must come before
 * the records that refer to them.
 */
using System;
using System.Collections;

internal class SheetRecordReader2
{
	/// <summary>
	/// Provides every record payload through agmq, and also the evaluation context and registry
	/// that the constructor copies.
	/// </summary>
	private RecordSource source;

	private EvaluationContext evaluationContext;

	private LookupRegistry registry;

	private Workbook2 workbook;

	private ByteStream2 stream;

	/// <summary>
	/// Created and registered in ReadSheet; every Read method writes its decoded values into this
	/// object or into objects reached from it.
	/// </summary>
	private ChunkInfo chunk;

	private int recordType;

	/// <summary>
	/// Scratch buffer overwritten by every payload read, including reads inside nested calls, so
	/// each method takes what it needs from it before calling down.
	/// </summary>
	private byte[] data;

	private int recordLength;

	private ArrayList pending;

	private Context context;

	private WorkbookContext workbookContext;

	internal SheetRecordReader2(RecordSource recordSource)
	{
		source = recordSource;
		evaluationContext = recordSource.agmm;
		registry = recordSource.agmn;
		pending = new ArrayList();
	}

	/// <summary>
	/// Binds the stream and the workbook objects, creates a fresh chunk and registers it with the
	/// workbook context before any record is read. It then dispatches records until the 315 end
	/// code.
	/// </summary>
	internal void ReadSheet(Context sheetContext, ByteStream2 input)
	{
		stream = input;
		context = sheetContext;
		workbookContext = sheetContext.anic;
		workbook = sheetContext.anic.ardr();
		chunk = new ChunkInfo(workbookContext.ardw());
		chunk.znz = true;
		// Registration happens first, so the chunk is already attached to the workbook while its
		// contents are still being filled.
		workbookContext.ardw().nda(chunk);
		while (true)
		{
			recordType = stream.lvq();
			switch (recordType)
			{
			case 280:
				ReadSheetFormat();
				break;
			case 285:
				ReadEntry();
				break;
			case 289:
				ReadPageField();
				break;
			case 293:
				ReadDataField();
				break;
			case 299:
				ReadRowItems();
				break;
			case 301:
				ReadColumnItems();
				break;
			case 303:
				ReadCursor();
				break;
			case 309:
				ReadRowFields();
				break;
			case 311:
				ReadColumnFields();
				break;
			case 314:
				ReadDimensions();
				break;
			case 315:
				// The 315 end code is consumed the same way as the inner end codes, by advancing
				// one with lvq(1L), and reading stops here.
				stream.lvq(1L);
				chunk.znz = true;
				return;
			case 513:
				ReadOptions();
				break;
			case 558:
				ReadRules(chunk.zsj());
				break;
			case 601:
				ReadAnchor();
				break;
			case 1062:
				ReadProtection();
				break;
			default:
				// An unrecognised record is skipped by reading its length with lvr and advancing
				// that many with lvq, which keeps the stream aligned on the next type code.
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Decodes three 32-bit flag words at offsets 0, 4 and 8 and a few fixed fields, then a run of
	/// optional strings. It always returns true.
	/// </summary>
	private bool ReadSheetFormat()
	{
		data = source.agmq(stream);
		int first = BitConverter.ToInt32(data, 0);
		int second = BitConverter.ToInt32(data, 4);
		int third = BitConverter.ToInt32(data, 8);
		// Each test masks a nibble, shifts it down and tests one bit. For example, first = 0x100
		// gives (0x100 >> 8) & 1 = 1, so zpw receives true. Tests written with == 0 store the
		// inverse of the bit.
		chunk.zpw((((first & 0xF00) >> 8) & 1) != 0);
		chunk.zou = (((first & 0xF00) >> 8) & 2) != 0;
		chunk.zru((((first & 0xF00) >> 8) & 4) == 0);
		chunk.zrq((((first & 0xF00000) >> 20) & 1) == 0);
		chunk.zsn((((first & 0xF00000) >> 20) & 2) != 0);
		chunk.zon = (((first & 0xF00000) >> 20) & 4) != 0;
		chunk.zsf((((first & 0xF00000) >> 20) & 8) == 0);
		// Bits 24 to 30 are taken as a 7-bit number: 0x05000000 yields 5.
		chunk.zoh = (first & 0x7F000000) >> 24;
		// The value is widened to long before masking so that bit 31 can be isolated and shifted
		// down to 0 or 1.
		chunk.zqp(((((long)first & 0x80000000L) >> 31) & 1L) == 0L);
		chunk.zrk((second & 0xF & 4) != 0);
		chunk.zsj((second & 0xF & 8) != 0);
		chunk.zrw((((second & 0xF0) >> 4) & 1) != 0);
		chunk.zrg((((second & 0xF0) >> 4) & 2) != 0);
		chunk.zqu((((second & 0xF0) >> 4) & 4) != 0);
		chunk.zro((((second & 0xF0) >> 4) & 8) != 0);
		chunk.zrj((((second & 0xF00) >> 8) & 1) != 0);
		chunk.zrf((((second & 0xF00) >> 8) & 2) != 0);
		chunk.zqq((((second & 0xF00) >> 8) & 4) != 0);
		chunk.zpx((PatternKind2)((((second & 0xF00) >> 8) & 8) != 0 ? 1 : 0));
		chunk.zqd((((second & 0xF000) >> 12) & 1) != 0);
		chunk.zqx((((second & 0xF000) >> 12) & 2) != 0);
		chunk.zqj((((second & 0xF000) >> 12) & 4) != 0);
		chunk.ztb((((second & 0xF000) >> 12) & 8) != 0);
		chunk.zqw((((second & 0xF0000) >> 16) & 2) != 0);
		chunk.zqi((((second & 0xF0000) >> 16) & 4) != 0);
		// These flags only decide which optional strings are present after offset 32; they are not
		// stored.
		bool hasSecondName = (((second & 0xF0000) >> 16) & 8) != 0;
		bool hasSkippedName1 = (((second & 0xF00000) >> 20) & 1) != 0;
		bool hasSkippedName2 = (((second & 0xF00000) >> 20) & 2) != 0;
		bool hasCodeName = (((second & 0xF00000) >> 20) & 4) != 0;
		bool hasSkippedName3 = (((second & 0xF00000) >> 20) & 8) != 0;
		bool hasTagText = ((((long)second & 0xF0000000L) >> 28) & 4L) != 0L;
		chunk.zob = (third & 0xF & 1) == 0;
		chunk.zoc = (third & 0xF & 8) == 0;
		chunk.zoa = (((third & 0xF0) >> 4) & 1) == 0;
		bool hasFirstText = (((third & 0xF0) >> 4) & 4) != 0;
		bool hasSecondText = (((third & 0xF0) >> 4) & 8) != 0;
		bool hasDescription = (((third & 0xF00) >> 8) & 4) != 0;
		bool hasComment = (((third & 0xF00) >> 8) & 8) != 0;
		chunk.zsc((((third & 0xF00) >> 8) & 2) == 0);
		chunk.zsm((((third & 0x1000) >> 12) & 1) != 0);
		// The test covers bit 14 only: (third & 0x4000) >> 12 is 4 or 0, so zst receives true
		// exactly when bit 14 is clear.
		chunk.zst((third & 0x4000) >> 12 == 0);
		chunk.zrz((int)data[13]);
		chunk.zod = true;
		chunk.zof = true;
		chunk.zog = data[14];
		chunk.zoe = data[14];
		int formatIndex = BitConverter.ToInt16(data, 20);
		chunk.zpx(ValueConverter4.adsk(formatIndex));
		chunk.zpc = BitConverter.ToInt32(data, 28);
		// The optional strings start at offset 32 and must be read in exactly this order. Each
		// ReadString advances offset, and the strings that are read and discarded still have to be
		// consumed to keep later strings aligned.
		int offset = 32;
		chunk.znj.aokm = BinaryCodec.ReadString(data, ref offset);
		if (hasSecondName)
		{
			chunk.znj.aokn = BinaryCodec.ReadString(data, ref offset);
		}
		if (hasSkippedName1)
		{
			BinaryCodec.ReadString(data, ref offset);
		}
		if (hasFirstText)
		{
			chunk.zrh(BinaryCodec.ReadString(data, ref offset));
		}
		if (hasSecondText)
		{
			chunk.zrd(BinaryCodec.ReadString(data, ref offset));
		}
		if (hasSkippedName2)
		{
			BinaryCodec.ReadString(data, ref offset);
		}
		if (hasCodeName)
		{
			chunk.zqd(BinaryCodec.ReadString(data, ref offset));
		}
		if (hasSkippedName3)
		{
			BinaryCodec.ReadString(data, ref offset);
		}
		if (hasTagText)
		{
			chunk.zqp(BinaryCodec.ReadString(data, ref offset));
		}
		if (hasComment)
		{
			chunk.zqz(BinaryCodec.ReadString(data, ref offset));
		}
		if (hasDescription)
		{
			chunk.zqa(BinaryCodec.ReadString(data, ref offset));
		}
		return true;
	}

	/// <summary>
	/// Copies seven consecutive 32-bit values at offsets 0 through 24 into the chunk.
	/// </summary>
	private void ReadDimensions()
	{
		data = source.agmq(stream);
		chunk.znr = BitConverter.ToInt32(data, 0);
		chunk.zns = BitConverter.ToInt32(data, 4);
		chunk.znt = BitConverter.ToInt32(data, 8);
		chunk.znu = BitConverter.ToInt32(data, 12);
		chunk.znv = BitConverter.ToInt32(data, 16);
		chunk.znw = BitConverter.ToInt32(data, 20);
		chunk.znx = BitConverter.ToInt32(data, 24);
	}

	/// <summary>
	/// Appends a new entry to the chunk's entry collection and decodes its header. It then consumes
	/// nested item, rule and flag records until the 286 end code.
	/// </summary>
	private void ReadEntry()
	{
		SheetEntry entry = new SheetEntry(chunk.zqn());
		entry.akeb = chunk;
		// The index is the value of akdl() taken before akdp adds the entry. Later records use
		// this number to find the entry through akdm.
		entry.akej = chunk.zqn().akdl();
		// The cross-reference is looked up only when the list exists and the index falls inside
		// it; otherwise akdx is left unset.
		if (chunk.znl != null && chunk.znl.giq != null && entry.akej < chunk.znl.giq.Count)
		{
			entry.akdx = (CellEntryRef)chunk.znl.giq[chunk.zqn().akdl()];
		}
		chunk.zqn().akdp(entry);
		data = source.agmq(stream);
		// Only the first matching bit sets the axis, checked in the order Row, Column, Page, Data.
		// An axis value of 3 therefore gives Row. Bit 3 also feeds akev on the next line.
		int axis = data[0] & 0xF;
		entry.akev((data[0] & 8) != 0);
		if ((axis & 1) != 0)
		{
			entry.akec = CellOptionFlags.Row;
		}
		else if ((axis & 2) != 0)
		{
			entry.akec = CellOptionFlags.Column;
		}
		else if ((axis & 4) != 0)
		{
			entry.akec = CellOptionFlags.Page;
		}
		else if ((axis & 8) != 0)
		{
			entry.akec = CellOptionFlags.Data;
		}
		int styleIndex = BitConverter.ToInt32(data, 4);
		entry.akdt.axww = (short)styleIndex;
		entry.akdt.axwx = workbook.fea(entry.akdt.axww);
		short flags = BitConverter.ToInt16(data, 1);
		if ((flags & 1) == 0 && !(entry.akez() && entry.akec == CellOptionFlags.Data))
		{
			entry.akeo(FillKind2.None, true);
		}
		byte options = data[3];
		entry.akez((options & 0x10) != 0);
		entry.akef = (options & 0x80) != 0;
		// The 16-bit layout word at offset 8 has its bits mapped one to one. Bits 0x400 and 0x800
		// are not read.
		short layout = BitConverter.ToInt16(data, 8);
		entry.akfi((layout & 1) != 0);
		entry.akfo((layout & 2) != 0);
		entry.akft((layout & 4) != 0);
		entry.akfq((layout & 8) != 0);
		entry.akfv((layout & 0x10) != 0);
		entry.akfk((layout & 0x20) != 0);
		entry.akew((layout & 0x40) != 0);
		entry.akfw((layout & 0x80) != 0);
		entry.akfe((layout & 0x100) != 0);
		entry.akga((layout & 0x200) != 0);
		entry.akgd((layout & 0x1000) != 0);
		entry.akff((layout & 0x2000) != 0);
		entry.aken((layout & 0x4000) != 0);
		entry.akge((layout & 0x8000) != 0);
		short display = BitConverter.ToInt16(data, 10);
		entry.akeo((display & 4) == 0);
		entry.akfx((display & 8) != 0);
		// The entry's name string starts at offset 20.
		int offset = 20;
		entry.akeo(BinaryCodec.ReadString(data, ref offset));
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			// Codes up to 286 are item or end records; higher codes are the rule block (459) and
			// the flag record (1061). Any other code falls through to the length skip below.
			if (type <= 286)
			{
				if (type == 282)
				{
					ReadEntryItem(entry);
					continue;
				}
				if (type == 286)
				{
					stream.lvq(1L);
					return;
				}
			}
			else
			{
				if (type == 459)
				{
					data = source.agmq(stream);
					entry.akdv = new CellPropertySet();
					ReadRules(entry.akdv);
					continue;
				}
				if (type == 1061)
				{
					ReadEntryFlag(entry);
					continue;
				}
			}
			recordLength = stream.lvr();
			stream.lvq((long)recordLength);
		}
	}

	/// <summary>
	/// Decodes one item for the entry. Type 0 adds a plain item. Type 1 returns without adding
	/// anything. Any other type is first passed to the entry through ParseFontFlag and then still
	/// adds an item.
	/// </summary>
	private void ReadEntryItem(SheetEntry entry)
	{
		data = source.agmq(stream);
		byte itemType = data[0];
		if (itemType != 0)
		{
			if (itemType == 1)
			{
				return;
			}
			entry.akeo(ValueConverter2.ParseFontFlag(itemType), true);
		}
		CellEntry5 item = new CellEntry5(entry.akem());
		entry.akem().ahnf(item);
		// The flags are read from offset 1. Bit 0x10 is not mapped.
		short flags = BitConverter.ToInt16(data, 1);
		item.IsLocked = (flags & 1) != 0;
		item.IsHidden = (flags & 2) != 0;
		item.IsWrapped = (flags & 4) != 0;
		item.IsShrunk = (flags & 8) != 0;
		item.isMergedCell = (flags & 0x20) != 0;
		item.arni = (flags & 0x40) != 0;
		// ItemIndex is read from offset 3 and the item's text from offset 7, so the layout is
		// packed with no alignment padding.
		item.ItemIndex = BitConverter.ToInt32(data, 3);
		int offset = 7;
		item.arnf = BinaryCodec.ReadString(data, ref offset);
	}

	/// <summary>
	/// Reads a count and then that many 32-bit entry indices, adding each referenced entry to the
	/// row field collection in record order.
	/// </summary>
	private void ReadRowFields()
	{
		data = source.agmq(stream);
		int count = BitConverter.ToInt32(data, 0);
		CellCollection fields = chunk.zqj();
		int offset = 4;
		for (int i = 0; i < count; i++)
		{
			int index = BitConverter.ToInt32(data, offset);
			// -2 marks a synthetic field that is built over the data field collection. For
			// example, the indices [0, -2] add entry 0 and then the synthetic field, which is kept
			// in chunk.zno with the Row axis.
			if (index != -2)
			{
				SheetEntry field = chunk.zqn().akdm(index);
				field.akej = index;
				fields.akdp(field);
			}
			else
			{
				chunk.zno = new SheetEntry(chunk, chunk.zql());
				chunk.zno.akej = -2;
				chunk.zno.akec = CellOptionFlags.Row;
				fields.akdp(chunk.zqm());
			}
			offset += 4;
		}
	}

	/// <summary>
	/// Mirrors ReadRowFields for the column collection. A -2 index here replaces chunk.zno with a
	/// synthetic field on the Column axis.
	/// </summary>
	private void ReadColumnFields()
	{
		data = source.agmq(stream);
		int count = BitConverter.ToInt32(data, 0);
		CellCollection fields = chunk.zqi();
		int offset = 4;
		for (int i = 0; i < count; i++)
		{
			int index = BitConverter.ToInt32(data, offset);
			if (index != -2)
			{
				SheetEntry field = chunk.zqn().akdm(index);
				field.akej = index;
				fields.akdp(field);
			}
			else
			{
				chunk.zno = new SheetEntry(chunk, chunk.zql());
				chunk.zno.akej = -2;
				chunk.zno.akec = CellOptionFlags.Column;
				fields.akdp(chunk.zqm());
			}
			offset += 4;
		}
	}

	/// <summary>
	/// Adds the entry named by the index at offset 0 to the page collection and gives it new
	/// selection data.
	/// </summary>
	private void ReadPageField()
	{
		data = source.agmq(stream);
		int index = BitConverter.ToInt32(data, 0);
		SheetEntry field = chunk.zqn().akdm(index);
		chunk.zqk().akdp(field);
		field.akdy = new SheetNameEntry();
		field.akdz = new ColumnProperties(field);
		field.akej = index;
		int item = BitConverter.ToInt32(data, 4);
		// The selected item is stored only when the value at offset 4 is not 1048830. Its
		// ItemIndex is then looked up among the field's items.
		if (item != 1048830)
		{
			field.akdz.axxg = (short)item;
			field.akdz.axxh = field.akdu.ahnf(item).ItemIndex();
		}
		field.akdz.axxi = BitConverter.ToInt32(data, 8);
		// Bits 0 and 1 of byte 12 decide whether each of the two strings follows offset 13. The
		// string for bit 0 comes first.
		byte flags = data[12];
		int offset = 13;
		if ((flags & 1) == 1)
		{
			field.akdz.axxk = BinaryCodec.ReadString(data, ref offset);
		}
		if ((flags & 2) == 2)
		{
			field.akdz.axxj = BinaryCodec.ReadString(data, ref offset);
		}
	}

	/// <summary>
	/// Appends a new data field that refers to a source entry by index, and records its aggregate
	/// kind, owner, indices, level and optional name.
	/// </summary>
	private void ReadDataField()
	{
		data = source.agmq(stream);
		CellCollection dataFields = chunk.zql();
		SheetEntry field = new SheetEntry();
		field.akdr = dataFields;
		// akes receives the collection's akdl() taken before the add, which matches how ReadEntry
		// numbers entries.
		field.akes(dataFields.akdl());
		dataFields.akdp(field);
		int index = BitConverter.ToInt32(data, 0);
		field.akea = chunk.zqn().akdm(index);
		field.akev(true);
		SheetNameEntry info = new SheetNameEntry();
		field.akdy = info;
		info.source = field;
		// Bytes 0 to 10 select an aggregate. Any other byte value leaves info.kind as the
		// SheetNameEntry constructor set it.
		switch (data[4])
		{
		case 0:
			info.kind = ChartPointKind.Sum;
			break;
		case 1:
			info.kind = ChartPointKind.Count;
			break;
		case 2:
			info.kind = ChartPointKind.Average;
			break;
		case 3:
			info.kind = ChartPointKind.Max;
			break;
		case 4:
			info.kind = ChartPointKind.Min;
			break;
		case 5:
			info.kind = ChartPointKind.Product;
			break;
		case 6:
			info.kind = ChartPointKind.CountNumbers;
			break;
		case 7:
			info.kind = ChartPointKind.StdDev;
			break;
		case 8:
			info.kind = ChartPointKind.StdDevP;
			break;
		case 9:
			info.kind = ChartPointKind.Var;
			break;
		case 10:
			info.kind = ChartPointKind.VarP;
			break;
		}
		info.owner = (CellValueType)data[8];
		info.rowIndex = BitConverter.ToInt32(data, 12);
		info.columnIndex = BitConverter.ToInt32(data, 16);
		// The level is read as 32 bits and truncated to short, and is then used to look up
		// baseName in the workbook.
		info.level = (short)BitConverter.ToInt32(data, 20);
		info.baseName = workbook.fea(info.level);
		int offset = 25;
		if (data[24] == 1)
		{
			info.name = BinaryCodec.ReadString(data, ref offset);
		}
		// If a -2 synthetic field was created by an earlier row or column field record, this data
		// field also gets an item in it. ItemIndex is the data field count minus one, so the third
		// data field gets 2. Data fields read before that record get no such item.
		if (chunk.zqm() != null)
		{
			CellEntry5 item = new CellEntry5(chunk.zno.akdu);
			chunk.zno.akdu.ahnf(item);
			item.ItemIndex = chunk.zql().akdl() - 1;
			item.arng = field;
		}
	}

	/// <summary>
	/// Builds one int array per 297 record until the 300 end code. Slot 0 holds the repeat count,
	/// slot 1 the item type, slot 2 the total set by ReadItemIndices, slot 3 the flag bits, and
	/// slots 4 onward one index per row field.
	/// </summary>
	private void ReadRowItems()
	{
		data = source.agmq(stream);
		int count = BitConverter.ToInt32(data, 0);
		ArrayList items = new ArrayList(count);
		chunk.znp = items;
		// Each array is sized from the row field count, so the row fields must already have been
		// read. With two row fields, length is 6.
		int length = 4 + chunk.zqj().akdl();
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 297)
			{
				int[] item = new int[length];
				for (int i = 4; i < length; i++)
				{
					item[i] = 32767;
				}
				items.Add(item);
				if (chunk.zqm() != null && chunk.zqm().akec == CellOptionFlags.Row)
				{
					// Bit 4096 marks items on the axis that holds the synthetic -2 field.
					item[3] |= 4096;
				}
				data = source.agmq(stream);
				short repeated = BitConverter.ToInt16(data, 0);
				short itemType = BitConverter.ToInt16(data, 2);
				item[1] = itemType;
				// Type 13 sets bits 2560, plus bit 1 when akdn() on the entry collection is above
				// 1. Type 14 replaces all flags with 8192. Type 1 adds 512.
				if (itemType == 13)
				{
					item[3] |= 2560;
					if (chunk.zqn().akdn() > 1)
					{
						item[3] |= 1;
					}
				}
				else if (itemType == 14)
				{
					item[3] = 8192;
				}
				else if (itemType == 1)
				{
					item[3] |= 512;
				}
				// Only type 1 keeps the 32767 defaults in the index slots; every other type starts
				// them at 0.
				if (itemType != 1)
				{
					for (int i = 4; i < length; i++)
					{
						item[i] = 0;
					}
				}
				item[0] = repeated;
				if (repeated > 0)
				{
					ArrayList all = chunk.znp;
					int total = all.Count;
					// The item has already been appended, so total - 2 is the previous item. With
					// a single item, the source is the item itself and the copy changes nothing.
					int[] previous = (total <= 1) ? ((int[])all[total - 1]) : ((int[])all[total - 2]);
					// The first repeated indices are copied from the previous item. If the
					// previous item is [.., .., .., .., 3, 7] and repeated is 1, slot 4 becomes 3.
					for (int i = 0; i < repeated && 4 + i < item.Length && 4 + i < previous.Length; i++)
					{
						item[4 + i] = previous[4 + i];
					}
				}
				ReadItemIndices(item, repeated);
			}
			else if (type == 300)
			{
				stream.lvq(1L);
				return;
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Fills an item's index slots from 388 records, starting just past the repeated prefix. It
	/// stops at the 298 or 389 code.
	/// </summary>
	private void ReadItemIndices(int[] item, int repeated)
	{
		int position = 4;
		int read = 0;
		int start = item[0];
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 298)
			{
				stream.lvq(1L);
				return;
			}
			if (type == 388)
			{
				data = source.agmq(stream);
				int count = data.Length / 4;
				int offset = 0;
				for (int i = 0; i < count; i++)
				{
					// The write position is 4 plus the repeat count plus the number of indices
					// already read. With repeat count 1, the first value goes to slot 5.
					// Out-of-range positions are read and discarded.
					int target = position + start;
					if (target >= 0 && target < item.Length)
					{
						item[target] = BitConverter.ToInt32(data, offset);
					}
					offset += 4;
					position++;
					read++;
				}
			}
			else if (type == 389)
			{
				// Only the 389 end code records the total, which is the indices read plus the
				// repeated ones. A 298 end code returns without setting slot 2.
				item[2] = read + start;
				stream.lvq(1L);
				return;
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Same item decoding as ReadRowItems for the column axis, sized by the column field count and
	/// ending at the 302 code.
	/// </summary>
	private void ReadColumnItems()
	{
		data = source.agmq(stream);
		int count = BitConverter.ToInt32(data, 0);
		ArrayList items = new ArrayList(count);
		chunk.znq = items;
		int length = 4 + chunk.zqi().akdl();
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 297)
			{
				int[] item = new int[length];
				for (int i = 4; i < length; i++)
				{
					item[i] = 32767;
				}
				items.Add(item);
				if (chunk.zqm() != null && chunk.zqm().akec == CellOptionFlags.Column)
				{
					item[3] |= 4096;
				}
				data = source.agmq(stream);
				short repeated = BitConverter.ToInt16(data, 0);
				short itemType = BitConverter.ToInt16(data, 2);
				// Column items also carry a 32-bit flag word at offset 8, shifted left one bit and
				// merged into slot 3. Type 14 then overwrites all of slot 3, these bits included.
				int flags = BitConverter.ToInt32(data, 8);
				item[3] = (flags << 1) | item[3];
				item[1] = itemType;
				if (itemType == 13)
				{
					item[3] |= 2560;
					if (chunk.zqn().akdn() > 1)
					{
						item[3] |= 1;
					}
				}
				else if (itemType == 14)
				{
					item[3] = 8192;
				}
				else if (itemType == 1)
				{
					item[3] |= 512;
				}
				if (itemType != 1)
				{
					for (int i = 4; i < length; i++)
					{
						item[i] = 0;
					}
				}
				item[0] = repeated;
				if (repeated > 0)
				{
					ArrayList all = chunk.znq;
					int total = all.Count;
					int[] previous = (total <= 1) ? ((int[])all[total - 1]) : ((int[])all[total - 2]);
					for (int i = 0; i < repeated && 4 + i < item.Length && 4 + i < previous.Length; i++)
					{
						item[4 + i] = previous[4 + i];
					}
				}
				ReadItemIndices(item, repeated);
			}
			else if (type == 302)
			{
				stream.lvq(1L);
				return;
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Maps bits 1 to 5 of byte 0 to chunk settings; bit 0 is not read. The string is read from
	/// offset 2.
	/// </summary>
	private void ReadOptions()
	{
		data = source.agmq(stream);
		byte flags = data[0];
		chunk.zqa((flags & 2) != 0);
		chunk.zrz((flags & 4) != 0);
		chunk.zpz((flags & 8) != 0);
		chunk.zsy((flags & 0x10) != 0);
		chunk.zrx((flags & 0x20) != 0);
		int offset = 2;
		chunk.zqd(BinaryCodec.ReadString(data, ref offset));
	}

	/// <summary>
	/// Adds an anchor to the chunk and decodes its fixed fields and up to three strings. It then
	/// reads element sources until the 602 end code.
	/// </summary>
	private void ReadAnchor()
	{
		data = source.agmq(stream);
		Anchor anchor = new Anchor(workbookContext);
		chunk.zpj.ahnj(anchor);
		anchor.ztj = BitConverter.ToInt32(data, 0);
		anchor.ztr = BitConverter.ToInt32(data, 4);
		int color = BitConverter.ToInt32(data, 8);
		// The raw 32-bit color is converted through ParseColor rather than stored as is.
		anchor.ztk = ValueConverter2.ParseColor(color);
		anchor.ztn = BitConverter.ToInt32(data, 12);
		anchor.ztl = BitConverter.ToInt32(data, 16);
		anchor.ztm = BitConverter.ToInt32(data, 20);
		byte flags = data[28];
		bool hasFirstText = (flags & 1) != 0;
		bool hasSecondText = (flags & 4) != 0;
		bool hasThirdText = (flags & 8) != 0;
		// Bits 0, 2 and 3 of byte 28 gate the strings that follow offset 30; bit 1 is not read.
		int offset = 30;
		if (hasFirstText)
		{
			anchor.zts = BinaryCodec.ReadString(data, ref offset);
		}
		if (hasSecondText)
		{
			anchor.ztp = BinaryCodec.ReadString(data, ref offset);
		}
		if (hasThirdText)
		{
			anchor.ztq = BinaryCodec.ReadString(data, ref offset);
		}
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 161)
			{
				ReadElementSource(anchor.zto);
			}
			else if (type == 602)
			{
				// Only after all element sources are read, each element of Error kind writes its
				// afri() value onto the entry whose index is in anchor.ztj. When several elements
				// are of that kind, the last one wins.
				for (int i = 0; i < anchor.zto.awmk().Count; i++)
				{
					CellElement element = anchor.zto.awmk().akuk(i);
					if (element.qru() == ValueKind5.Error)
					{
						SheetEntry field = chunk.zqn().akdm(anchor.ztj);
						field.akdw = ((ErrorValue2)element.qrt()).afri();
					}
				}
				stream.lvq(1L);
				return;
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Only bit 0 of byte 4 is used.
	/// </summary>
	private void ReadEntryFlag(SheetEntry entry)
	{
		data = source.agmq(stream);
		entry.akes((data[4] & 1) != 0);
	}

	/// <summary>
	/// Bit 0x10 of byte 4 is stored inverted and bit 0x4 as is. Two strings follow from offset 9.
	/// </summary>
	private void ReadProtection()
	{
		data = source.agmq(stream);
		chunk.zop = (data[4] & 0x10) == 0;
		chunk.zrd((data[4] & 4) != 0);
		int offset = 9;
		chunk.zro(BinaryCodec.ReadString(data, ref offset));
		chunk.zqi(BinaryCodec.ReadString(data, ref offset));
	}

	/// <summary>
	/// Applies a formula source to the node only when the lookup returns one. It then passes the
	/// values at offsets 0, 8 and 12 (offset 4 is skipped) and reads value blocks until the 162 end
	/// code.
	/// </summary>
	private void ReadElementSource(ElementNode node)
	{
		data = source.agmq(stream);
		CellFormulaSource formulaSource = evaluationContext.ahgx().fef().zui(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 13), workbookContext.argb());
		if (formulaSource != null)
		{
			node.awmd(formulaSource);
		}
		int first = BitConverter.ToInt32(data, 0);
		int second = BitConverter.ToInt32(data, 8);
		int third = BitConverter.ToInt32(data, 12);
		node.awmd(first, second, third);
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 162)
			{
				stream.lvq(1L);
				return;
			}
			if (type == 163)
			{
				ReadElementValues(node);
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// The header gives the element index and two flags, the second stored inverted. Each value
	/// record from 165 to 172 builds a new element that replaces the previous one, so only the last
	/// one built is added when the 164 end code arrives, and none is added if there were none.
	/// </summary>
	private void ReadElementValues(ElementNode node)
	{
		data = source.agmq(stream);
		int index = BitConverter.ToInt32(data, 0);
		bool firstFlag = (data[4] & 1) == 1;
		bool secondFlag = (data[4] & 2) == 0;
		CellElement element = null;
		while (true)
		{
			recordType = stream.lvq();
			switch (recordType)
			{
			case 164:
				stream.lvq(1L);
				if (element != null)
				{
					node.awmk().akui(element);
				}
				return;
			case 165:
			{
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Pieces);
				PieceCollection pieces = new PieceCollection();
				element.qrp((object)pieces);
				ReadPieces(pieces);
				break;
			}
			case 168:
			{
				data = source.agmq(stream);
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Boolean);
				BooleanValue2 booleanValue = new BooleanValue2(element);
				element.qrp((object)booleanValue);
				booleanValue.atzp(data[4] == 1);
				// atzp is called twice, first with the flag byte at offset 4 and then with the
				// 32-bit value at offset 0.
				booleanValue.atzp(BitConverter.ToInt32(data, 0));
				break;
			}
			case 169:
			{
				data = source.agmq(stream);
				int alignment = BitConverter.ToInt32(data, 0);
				int position = BitConverter.ToInt32(data, 4);
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Cursor);
				PieceCursor cursor = new PieceCursor(element);
				element.qrp((object)cursor);
				cursor.Target(ValueConverter2.ParseVerticalAlignment(alignment));
				cursor.Index(position);
				break;
			}
			case 170:
			{
				data = source.agmq(stream);
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Error);
				bool optionA = (data[0] & 1) != 0;
				bool optionB = (data[0] & 2) != 0;
				bool useAmount = (data[0] & 4) != 0;
				double amount = BitConverter.ToDouble(data, 1);
				double limit = BitConverter.ToDouble(data, 9);
				// The count defaults to 10. When bit 2 is set, the double at offset 1 is truncated
				// instead, so 5.9 gives 5.
				int count = 10;
				if (useAmount)
				{
					count = (int)amount;
				}
				ErrorValue2 errorValue = new ErrorValue2(optionA, optionB, count);
				element.qrp((object)errorValue);
				// Any exception from applying the limit is discarded, and the element is kept
				// without it.
				try
				{
					errorValue.afri((object)limit);
				}
				catch
				{
				}
				break;
			}
			case 171:
			{
				data = source.agmq(stream);
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Period);
				PeriodRange range = new PeriodRange();
				element.qrp((object)range);
				int format = BitConverter.ToInt32(data, 0);
				range.SetPeriod(ValueConverter2.ParseBuiltInFormat(format));
				// The start double at offset 5 is always applied; the end double at offset 13 is
				// applied only when byte 4 equals 1.
				bool hasEnd = data[4] == 1;
				double start = BitConverter.ToDouble(data, 5);
				double end = BitConverter.ToDouble(data, 13);
				if (hasEnd)
				{
					range.SetEnd((object)end);
				}
				range.SetStart((object)start);
				break;
			}
			case 172:
			{
				element = new CellElement(node.awmk(), index, firstFlag, secondFlag);
				element.qrs(ValueKind5.Attributes);
				AttributeList2 attributes = new AttributeList2();
				element.qrp((object)attributes);
				ReadAttributes(attributes);
				break;
			}
			default:
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
				break;
			}
		}
	}

	/// <summary>
	/// Byte 0 equal to 1 sets the list's flag. Each 174 record then adds a named value until the
	/// 173 end code.
	/// </summary>
	private void ReadAttributes(AttributeList2 attributes)
	{
		data = source.agmq(stream);
		attributes.lom(data[0] == 1);
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 173)
			{
				stream.lvq(1L);
				return;
			}
			if (type == 174)
			{
				data = source.agmq(stream);
				byte valueType = data[0];
				byte pattern = data[1];
				NamedValue2 value = new NamedValue2();
				attributes.lom(value);
				value.SetKind(ValueConverter2.ParseFillPattern(pattern));
				// Type 6 values are UTF-16 text starting at offset 10; every other type is a
				// double at offset 2.
				if (valueType != 6)
				{
					value.SetValue(BitConverter.ToDouble(data, 2));
				}
				else
				{
					string text = BinaryCodec.ReadUtf16String(data, 10);
					value.SetValue(text);
				}
			}
		}
	}

	/// <summary>
	/// Byte 0 equal to 1 marks the collection as filtered, and the reference at offset 4 is
	/// formatted through FormatCellRef. Text pieces (167) and style pieces (175) follow until the
	/// 166 end code.
	/// </summary>
	private void ReadPieces(PieceCollection pieces)
	{
		data = source.agmq(stream);
		if (data[0] == 1)
		{
			pieces.Filtered(true);
		}
		int reference = BitConverter.ToInt32(data, 4);
		pieces.asca = ValueConverter2.FormatCellRef(reference);
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			if (type == 166)
			{
				stream.lvq(1L);
				return;
			}
			if (type == 167)
			{
				data = source.agmq(stream);
				string text = BinaryCodec.ReadUtf16String(data, 0);
				pieces.AddText(text);
			}
			else if (type == 175)
			{
				data = source.agmq(stream);
				BorderStyle2 piece = new BorderStyle2();
				pieces.AddPiece(piece);
				// Six 16-bit values are read from offsets 0 to 10. The second ogi call then passes
				// the comparison parsed from the 32-bit value at offset 20.
				piece.ogm(BitConverter.ToInt16(data, 0));
				piece.ogn(BitConverter.ToInt16(data, 2));
				piece.ogo(BitConverter.ToInt16(data, 4));
				piece.ogi(BitConverter.ToInt16(data, 6));
				piece.ogk(BitConverter.ToInt16(data, 8));
				piece.ogp(BitConverter.ToInt16(data, 10));
				piece.ogi(ValueConverter2.ParseComparison(BitConverter.ToInt32(data, 20)));
			}
			else
			{
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
			}
		}
	}

	/// <summary>
	/// Adds a cursor to the chunk with its state from byte 0 and its index from offset 2, skipping
	/// byte 1. The rule block that follows is read into its items.
	/// </summary>
	private void ReadCursor()
	{
		data = source.agmq(stream);
		ItemCursor cursor = new ItemCursor(chunk.zph);
		chunk.zph.sxe(cursor);
		cursor.state = data[0];
		cursor.index = BitConverter.ToInt32(data, 2);
		ReadRules(cursor.items);
	}

	/// <summary>
	/// Reads a group header into the entry that groups.zth returns for the index from ztf, then
	/// reads one new rule block into that entry's list.
	/// </summary>
	private void ReadRules(CellGroupList groups)
	{
		data = source.agmq(stream);
		int index = groups.ztf();
		CellEntry3 entry = groups.zth(index);
		entry.syx = ValueConverter2.ParseShape(BitConverter.ToInt32(data, 0));
		entry.syw = BitConverter.ToInt32(data, 8);
		CellPropertySet rule = new CellPropertySet();
		entry.syv.Add(rule);
		ReadRules(rule);
	}

	/// <summary>
	/// Reads a rule header (247) and any number of ranges (251) until the 248 end code. Each 382
	/// record appends a 32-bit value to the most recent range, whose list is created on first use.
	/// </summary>
	private void ReadRules(CellPropertySet rule)
	{
		ColumnRange range = null;
		while (true)
		{
			recordType = stream.lvq();
			int type = recordType;
			switch (type)
			{
			case 247:
			{
				data = source.agmq(stream);
				rule.wjn = data[0];
				// The flag word starts at offset 4 and overlaps the byte already given to wjy.
				// Bits 0x100 to 0x4000 are mapped one by one.
				int flags = BitConverter.ToInt32(data, 4);
				rule.wjy(data[4]);
				rule.wjx((flags & 0x100) != 0);
				rule.wjz((flags & 0x200) != 0);
				rule.wjy((flags & 0x400) != 0);
				rule.wkc((flags & 0x800) != 0);
				rule.wkb((flags & 0x1000) != 0);
				rule.wjw((flags & 0x2000) != 0);
				rule.wka((flags & 0x4000) != 0);
				rule.wjw((byte)(data[6] & 0xF));
				rule.wjm = (byte)((data[6] & 0xF0) >> 4 + data[7] & 0xF);
				break;
			}
			case 248:
				stream.lvq(1L);
				return;
			case 251:
			{
				data = source.agmq(stream);
				range = new ColumnRange();
				rule.wjq.Add(range);
				range.ampt((ushort)BitConverter.ToInt32(data, 0));
				// The 16-bit flags at offset 8 map bits 0 to 12 one to one onto the range. Bit 0
				// of byte 10 goes to ampq.
				int flags = BitConverter.ToInt16(data, 8);
				range.ampp = (flags & 1) != 0;
				range.ampd = (flags & 2) != 0;
				range.ampe = (flags & 4) != 0;
				range.ampf = (flags & 8) != 0;
				range.ampg = (flags & 0x10) != 0;
				range.amph = (flags & 0x20) != 0;
				range.ampi = (flags & 0x40) != 0;
				range.ampj = (flags & 0x80) != 0;
				range.ampk = (flags & 0x100) != 0;
				range.ampl = (flags & 0x200) != 0;
				range.ampm = (flags & 0x400) != 0;
				range.ampn = (flags & 0x800) != 0;
				range.ampo = (flags & 0x1000) != 0;
				range.ampq((data[10] & 1) != 0);
				break;
			}
			case 382:
				data = source.agmq(stream);
				if (range.ampb == null)
				{
					range.ampb = new ArrayList();
				}
				range.ampb.Add(BitConverter.ToInt32(data, 0));
				break;
			default:
				recordLength = stream.lvr();
				stream.lvq((long)recordLength);
				break;
			}
		}
	}
}
