/*
 * Reads a binary sheet record stream one record at a time. It switches on each 16-bit record type
 * and then stores the payload in the sheet model, hands it to the workbook context, or skips it by
 * its length prefix. ParseRecords is the driving loop and returns only on type 10, after flushing.
 * ReadNextRecord, ReadRecordOfLength and ReadNextChunk refill the shared recordData and
 * payloadLength fields, so every handler must read its record before using them, and each later
 * read overwrites the last. ReadCellBlocks runs its own nested loop and hands its end marker back
 * to the caller by seeking two bytes back.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
	private CharTests sheetFormat;

	private SheetModel book;

	private ByteReader chunkSource;

	/// <summary>
	/// Two-byte scratch buffer reused by every ReadUInt16 call on the record stream.
	/// </summary>
	private byte[] buffer;

	private ByteStreamReader recordStream;

	private ushort recordType;

	/// <summary>
	/// Holds only the most recently read payload; any nested read replaces it.
	/// </summary>
	private byte[] recordData;

	private ushort payloadLength;

	private Palette palette;

	private Workbook2 context;

	private WorkbookContext cellWriter;

	private int pendingCount;

	private bool isDone;

	private bool hasPendingRecord;

	private ArrayList pendingItems;

	private ArrayList columnFormats;

	/// <summary>
	/// Its Count sizes the per-column arrays in ReadCellBlocks, so cells in columns at or past that
	/// count are dropped there.
	/// </summary>
	private ArrayList blocks;

	private Hashtable entryMap;

	private byte flags;

	private int pendingCount2;

	private CellRecord activeSection;

	private bool isDirty;

	private int leftOffset;

	private int pendingOffset;

	/// <summary>
	/// Caches the palette and sheet format once; columnFormats and entryMap are not created here
	/// and start null.
	/// </summary>
	internal SheetRecordReader(ByteReader reader, ByteStreamReader stream, Workbook2 workbook, WorkbookContext writer)
	{
		this.chunkSource = reader;
		this.recordStream = stream;
		this.context = workbook;
		this.cellWriter = writer;
		this.palette = workbook.feu();
		this.sheetFormat = writer.arfa();
		this.buffer = new byte[2];
		this.pendingItems = new ArrayList();
		this.blocks = new ArrayList();
	}

	/// <summary>
	/// Resets the per-sheet flags and counters before the loop, so one reader can parse several
	/// sheets in turn.
	/// </summary>
	internal void ParseRecords(SheetModel sheet)
	{
		CellRecord section = null;
		sheet.apiu(StreamMode.Normal);
		this.isDirty = false;
		this.pendingCount2 = 0;
		this.book = sheet;
		this.book.apkq(false);
		this.hasPendingRecord = false;
		this.isDone = false;
		sheet.apls().Clear();
		while (true)
		{
			// Each handler below consumes the rest of its record (length plus payload), leaving
			// the stream at the next type.
			this.recordType = this.recordStream.ReadUInt16(this.buffer);
			ushort num = this.recordType;
			switch (num)
			{
			// Type 10 ends the sheet and is the only exit from the loop.
			case 10:
				this.WriteBlankRecord();
				this.WriteRecords();
				return;
			case 20:
				this.ReadNextRecord();
				// Empty or missing payloads are ignored so the model keeps its previous value.
				if (this.recordData != null && this.recordData.Length != 0)
				{
					sheet.apjk().nff(this.recordData);
				}
				break;
			case 21:
				this.ReadNextRecord();
				if (this.recordData != null && this.recordData.Length != 0)
				{
					sheet.apjk().nfj(this.recordData);
				}
				break;
			case 38:
				this.ReadNextRecord();
				if (this.recordData != null && this.recordData.Length != 0)
				{
					// The first eight bytes of the payload are taken as a double.
					sheet.apjk().nfr(BitConverter.ToDouble(this.recordData, 0));
				}
				break;
			case 39:
				this.ReadNextRecord();
				if (this.recordData != null && this.recordData.Length != 0)
				{
					sheet.apjk().nfd(BitConverter.ToDouble(this.recordData, 0));
				}
				break;
			case 40:
				this.ReadNextRecord();
				if (this.recordData != null && this.recordData.Length != 0)
				{
					sheet.apjk().nff(BitConverter.ToDouble(this.recordData, 0));
				}
				break;
			case 41:
				this.ReadNextRecord();
				if (this.recordData != null && this.recordData.Length != 0)
				{
					sheet.apjk().nfh(BitConverter.ToDouble(this.recordData, 0));
				}
				break;
			case 51:
				this.ReadNextRecord();
				// Values other than 1, 2 and 3 leave the mode unchanged.
				switch (this.recordData[0])
				{
				case 1:
					sheet.apiu(ReadMode2.Default);
					break;
				case 2:
					sheet.apiu(ReadMode2.Fit);
					break;
				case 3:
					sheet.apiu(ReadMode2.Custom);
					break;
				}
				break;
			case 160:
				// Outside Full mode the record is skipped as a fixed six bytes: the length word
				// plus a four-byte payload.
				if (this.cellWriter.areb() != ChannelMode.Full)
				{
					this.recordStream.SeekRelative(6);
				}
				else
				{
					this.ReadNextRecord();
					// Two ushorts form a percentage rounded half up, e.g. 3 and 4 give 75 + 0.5,
					// truncated to 75, and 1 and 3 give 33.
					this.cellWriter.aref((int)(BitConverter.ToUInt16(this.recordData, 0) * 100f / BitConverter.ToUInt16(this.recordData, 2) + 0.5));
				}
				break;
			case 161:
				this.ReadNextRecord();
				// The payload is taken only while nfd() still returns false.
				if (this.recordData != null && this.recordData.Length != 0 && !sheet.apjk().nfd())
				{
					sheet.apjk().nfc(this.recordData);
					sheet.apjk().nfe(true);
				}
				break;
			case 233:
				this.ReadContinuedData(this.recordStream);
				break;
			case 236:
				// The nested parser shares this stream and consumes its own records before control
				// returns here.
				new RecordParser3(this.chunkSource, this.recordStream, this.context, this.cellWriter, this.book).ReadRecords();
				break;
			case 442:
				if (this.cellWriter.areb() != ChannelMode.Full)
				{
					this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
					this.recordStream.SeekRelative(this.payloadLength);
				}
				else
				{
					this.ReadStringRecord();
				}
				break;
			case 574:
				if (this.cellWriter.areb() != ChannelMode.Full)
				{
					this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
					this.recordStream.SeekRelative(this.payloadLength);
				}
				else
				{
					this.ReadNextRecord();
					// Tests bits 1 and 2 (mask 6) of the third payload byte.
					if ((this.recordData[2] & 6) != 0)
					{
						this.context.fel(this.cellWriter.arez());
					}
				}
				break;
			case 2057:
				this.WriteSpecialRecord();
				break;
			case 2129:
				this.ReadCellRecords();
				break;
			case 2136:
				this.ReadBoundSheet();
				break;
			case 2138:
				this.ReadSharedData();
				break;
			case 2146:
				this.ReadRowLimit();
				break;
			case 2150:
				this.chunkSource.uln(this.recordStream, sheet.apjk());
				break;
			case 2154:
				section = this.ReadCell(null, false);
				if (section.atxd() != null)
				{
					section.atwz(sheet, this.blocks, null);
				}
				break;
			case 2204:
			case 2206:
			{
				this.ReadNextRecord();
				// Rebuilds the raw record as type, length and payload, e.g. a 10-byte payload
				// becomes a 14-byte array.
				byte[] array = new byte[this.payloadLength + 4];
				Array.Copy(BitConverter.GetBytes(this.recordType), 0, array, 0, 2);
				Array.Copy(BitConverter.GetBytes(this.payloadLength), 0, array, 2, 2);
				Array.Copy(this.recordData, 0, array, 4, this.payloadLength);
				this.book.apix().Add(array);
				break;
			}
			case 2215:
				this.ReadPictureData(this.recordStream);
				break;
			case 4098:
				this.ReadPageSetup();
				break;
			case 4099:
			{
				// The new cell takes the current count of apjx() as its index.
				Cell2 item = new Cell2(this.context, sheet.apjx(), sheet.apjx().Count);
				this.ReadSheetCell(item);
				break;
			}
			case 4132:
				this.ReadFormats();
				break;
			case 4133:
				section = new CellRecord(this.context, this.book);
				this.ReadRecordBody(section, true);
				if (section.atxd() != null)
				{
					// Only kinds 1 and 4 are applied; other kinds are parsed but not attached.
					byte kind = section.atxc().nvt;
					if (kind == 1)
					{
						section.atwz(this.book.apjy());
					}
					else if (kind == 4)
					{
						section.atwz(sheet, this.blocks, this.columnFormats);
					}
				}
				break;
			case 4147:
				this.WriteEmptyRecord();
				break;
			case 4148:
				this.WriteRowMarker();
				break;
			case 4161:
				this.ProcessRecord();
				break;
			case 4164:
				this.ReadAllEntries();
				// Entries are read before styles, matching the order they follow in the stream.
				this.ReadStyles();
				break;
			case 4166:
				this.ReadVersion();
				break;
			case 4192:
				this.ReadRangeEntry(this.book.apls());
				break;
			case 4195:
				this.ProcessRecords();
				break;
			case 4196:
				this.ReadDimensions();
				break;
			case 4197:
				this.ReadCellBlocks();
				break;
			default:
				// Unknown types are skipped by their length prefix, so the next type read stays
				// aligned.
				this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
				this.recordStream.SeekRelative(this.payloadLength);
				break;
			}
		}
	}

	/// <summary>
	/// The chunk source reads the length and payload from the stream; the two fields are then
	/// copied from it.
	/// </summary>
	private void ReadNextRecord()
	{
		this.chunkSource.ulr(this.recordStream);
		this.recordData = this.chunkSource.unu();
		this.payloadLength = this.chunkSource.unv();
	}

	private void ReadRecordOfLength(int length)
	{
		this.chunkSource.uln(this.recordStream, length);
		this.recordData = this.chunkSource.unu();
		this.payloadLength = this.chunkSource.unv();
	}

	private void ReadNextChunk()
	{
		this.chunkSource.uns(this.recordStream);
		this.recordData = this.chunkSource.unu();
		this.payloadLength = this.chunkSource.unv();
	}

	private void ReadRowLimit()
	{
		this.ReadNextRecord();
		// Needs at least 20 payload bytes; the value at offset 16 is passed on only when it is 65
		// or less.
		int num = BitConverter.ToInt32(this.recordData, 16);
		if (num <= 65)
		{
			this.cellWriter.ared(BitConverter.ToInt32(this.recordData, 16));
		}
	}

	private void ReadPictureData(ByteStreamReader stream)
	{
		this.ReadNextRecord();
		PictureData obj = this.book.apkb();
		// Replaces any earlier picture bytes with a fresh copy of exactly payloadLength bytes.
		obj.qmv = new byte[this.payloadLength];
		Array.Copy(this.recordData, 0, obj.qmv, 0, this.payloadLength);
	}

	private void ReadContinuedData(ByteStreamReader stream)
	{
		ArrayList arrayList = new ArrayList();
		// Steps back over the type word so the chunk includes the record ID, which continuation
		// chunks are checked against.
		stream.SeekRelative(-2);
		this.ReadNextChunk();
		arrayList.Add(this.recordData);
		// The offset-8 field is a total length; the first chunk covers everything after its
		// 12-byte header, e.g. a 112-byte chunk with total 300 leaves 200 to read.
		int num = this.recordData.Length - 12;
		int num2 = BitConverter.ToInt32(this.recordData, 8);
		num2 -= num;
		while (num2 > 0)
		{
			this.ReadNextChunk();
			int recordId = BitConverter.ToInt16(this.recordData, 0);
			// Continuation chunks must carry type 233 or 60; any other type aborts with an
			// IOException.
			if (recordId != 233 && recordId != 60)
			{
				throw new IOException(CellsColor.b("ノꝻ藑\udefa悳걵뗷놹", 16));
			}
			arrayList.Add(this.recordData);
			// Each continuation adds its bytes after a 4-byte header, e.g. two 104-byte chunks
			// take 200 down to 0 and end the loop.
			num2 -= this.recordData.Length - 4;
		}
		this.cellWriter.ardp(arrayList);
	}

	private void ReadStringRecord()
	{
		this.ReadNextRecord();
		// A zero third byte selects ArrayWriter.xwb decoding; any other value selects UTF-16.
		// Either way the text starts at byte 3.
		if (this.recordData[2] == 0)
		{
			this.cellWriter.ares(ArrayWriter.xwb(this.recordData, 3, this.recordData.Length - 3));
		}
		else
		{
			this.cellWriter.ares(Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3));
		}
	}

	private void ReadBoundSheet()
	{
		this.ReadNextRecord();
		// The name is UTF-16 text starting at payload offset 8.
		string text = Encoding.Unicode.GetString(this.recordData, 8, this.recordData.Length - 8);
		if (text != null && text.Length > 0)
		{
			text = text.Trim();
			// A leading bracketed prefix is stripped, e.g. "[Book1]Sheet1" becomes "Sheet1"; "[x]"
			// becomes null and the name is left unset, and text with no ']' is kept whole.
			if (text[0] == '[')
			{
				int num = text.IndexOf(']');
				if (num != -1)
				{
					if (text.Length > num + 1)
					{
						text = text.Substring(num + 1);
					}
					else
					{
						text = null;
					}
				}
			}
		}
		if (text != null && text.Length > 0)
		{
			this.book.apiu(text);
		}
		// Peeks at the next type: only 2137 is consumed here, otherwise the two bytes are pushed
		// back for ParseRecords.
		this.recordType = this.recordStream.ReadUInt16(this.buffer);
		if (this.recordType == 2137)
		{
			this.ReadNextRecord();
			this.book.apja(this.recordData[4] != 0);
			return;
		}
		this.recordStream.SeekRelative(-2);
	}

	/// <summary>
	/// Gathers cell values into per-column lists and hands each group to WriteBlocks with the
	/// format byte from the group's opening record.
	/// </summary>
	private void ReadCellBlocks()
	{
		string text = null;
		this.ReadNextRecord();
		byte format = this.recordData[0];
		ushort row = 0;
		ushort column = 0;
		double number = 0.0;
		ArrayList[] columns = new ArrayList[this.blocks.Count];
		while (true)
		{
			this.recordType = this.recordStream.ReadUInt16(this.buffer);
			ushort num = this.recordType;
			switch (num)
			{
			// These types end the group: the pending columns are flushed and the type is pushed
			// back for the caller to handle.
			case 10:
			case 442:
			case 2128:
				this.WriteBlocks(columns, format);
				this.recordStream.SeekRelative(-2);
				return;
			case 513:
				this.ReadNextRecord();
				row = BitConverter.ToUInt16(this.recordData, 0);
				column = BitConverter.ToUInt16(this.recordData, 2);
				// Cells in columns beyond the block count are skipped, not stored.
				if (column >= columns.Length)
				{
					break;
				}
				if (columns[column] == null)
				{
					columns[column] = new ArrayList();
				}
				// Blank cells are stored with an empty string and both flags false.
				columns[column].Add(new CellEntry6(row, false, false, ""));
				break;
			case 515:
				number = this.ReadDouble(out row, out column);
				if (column >= columns.Length)
				{
					break;
				}
				if (columns[column] == null)
				{
					columns[column] = new ArrayList();
				}
				columns[column].Add(new CellEntry6(row, true, false, number));
				break;
			case 516:
				text = this.ReadString(out row, out column);
				if (column >= columns.Length)
				{
					break;
				}
				if (columns[column] == null)
				{
					columns[column] = new ArrayList();
				}
				columns[column].Add(new CellEntry6(row, false, false, text));
				break;
			case 517:
				text = this.ReadStyleName(out row, out column);
				if (column >= columns.Length)
				{
					break;
				}
				if (columns[column] == null)
				{
					columns[column] = new ArrayList();
				}
				// Style-name cells are the only entries stored with the third argument true.
				columns[column].Add(new CellEntry6(row, false, true, text));
				break;
			case 4197:
				// A new 4197 flushes the current group, then starts a fresh one with its own
				// format byte and empty column lists.
				this.WriteBlocks(columns, format);
				this.ReadNextRecord();
				format = this.recordData[0];
				columns = new ArrayList[this.blocks.Count];
				break;
			default:
				this.payloadLength = this.recordStream.ReadUInt16(this.buffer);
				this.recordStream.SeekRelative(this.payloadLength);
				break;
			}
		}
	}
}
