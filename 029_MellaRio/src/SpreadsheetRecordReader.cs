/*
 * Reads a sheet's binary record stream one record at a time, switching on each 16-bit record id.
 * Page setup values go to sheet.pvw(), some raw records are kept in Workbook.ptg(), and cell
 * values are collected per column in ReadCellRecords. ReadRecords resets per-sheet state and loops
 * until it reads id 0x0A, which hands control to ReadSheetRecords. The payload helpers all write
 * the shared recordData and recordLength fields, and several readers peek at the next id, then
 * step back two bytes so the caller reads it again.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

internal partial class SpreadsheetRecordReader {
	private ShapeCollection2 worksheetInfo;
	private SheetContext Workbook;
	private RecordParser4 recordBuffer;
	/// <summary>
	/// Two-byte scratch buffer passed to every ReadUInt16 call.
	/// </summary>
	private byte[] buffer;
	private BinaryRecordReader reader;
	/// <summary>
	/// recordId, recordData and recordLength describe the record read most recently; each payload
	/// read overwrites them, so a caller must copy bytes it needs before the next read.
	/// </summary>
	private ushort recordId;
	private byte[] recordData;
	private ushort recordLength;
	private ColorPalette2 formats;
	private WorkbookContext Styles;
	private Worksheet2 context;
	private bool hasWindowData;
	private int sheetIndex;
	private ArrayList pendingCells;
	private bool hasPending;
	private ArrayList sections;
	private ArrayList entries;
	private Hashtable elementsByKey;
	private byte flagByte;
	private int mergeCount;
	private StyledCell2 currentStyle;
	private bool isCompleted;
	private int blockIndex;
	private int endOffset;

	internal SpreadsheetRecordReader(RecordParser4 parser, BinaryRecordReader recordReader, WorkbookContext workbookContext, Worksheet2 worksheet) {
		recordBuffer = parser;
		reader = recordReader;
		Styles = workbookContext;
		context = worksheet;
		formats = workbookContext.rgk();
		worksheetInfo = worksheet.Children();
		buffer = new byte[2];
		pendingCells = new ArrayList();
		entries = new ArrayList();
	}

	/// <summary>
	/// Clears the merge count, the pending and window flags and the sheet.pwd() collection before
	/// any record is read, so state from an earlier sheet is not carried over.
	/// </summary>
	internal void ReadRecords(SheetContext sheet)
	{
		sheet.ptd(ContentMode.Chart);
		isCompleted = false;
		mergeCount = 0;
		Workbook = sheet;
		Workbook.pva(false);
		hasPending = false;
		hasWindowData = false;
		sheet.pwd().Clear();
		while (true)
		{
			recordId = reader.ReadUInt16(buffer);
			ushort id = recordId;
			switch (id)
			{
				// Id 0x0A is the only case that leaves the loop normally; every other case returns
				// to read the next id.
				case 0x0A:
					WriteSeparator();
					ReadSheetRecords();
					return;
				case 0x14:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						sheet.pvw().ParseHeaderRecord(recordData);
					}
					break;
				case 0x15:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						sheet.pvw().ParseFooterRecord(recordData);
					}
					break;
				case 0x26:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						// The margin is the first eight payload bytes read as a double in the
						// machine's byte order, as BitConverter does.
						sheet.pvw().LeftMargin(BitConverter.ToDouble(recordData, 0));
					}
					break;
				case 0x27:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						sheet.pvw().RightMargin(BitConverter.ToDouble(recordData, 0));
					}
					break;
				case 0x28:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						sheet.pvw().TopMargin(BitConverter.ToDouble(recordData, 0));
					}
					break;
				case 0x29:
					ReadPayload();
					if (recordData != null && recordData.Length != 0)
					{
						sheet.pvw().BottomMargin(BitConverter.ToDouble(recordData, 0));
					}
					break;
				case 0x33:
				{
					ReadPayload();
					// Only values 1, 2 and 3 change the block mode; any other byte leaves it as it
					// was.
					byte printSize = recordData[0];
					switch (printSize)
					{
						case 1:
							sheet.ptd(BlockMode.FullPage);
							break;
						case 2:
							sheet.ptd(BlockMode.ScreenSize);
							break;
						case 3:
							sheet.ptd(BlockMode.FitToPage);
							break;
					}
					break;
				}
				case 0xA0:
					if (context.PrintMode() != BoundSheetType.Chart)
					{
						// Outside chart mode exactly six bytes are skipped, with no length field
						// read.
						reader.SkipBytes(6);
					}
					else
					{
						ReadPayload();
						// The two UInt16 values become a rounded percentage: 3 and 4 give 75 + 0.5
						// = 75.5, which truncates to 75, and 2 and 3 give 66.67 + 0.5, which
						// becomes 67.
						context.SetDirection((int)(BitConverter.ToUInt16(recordData, 0) * 100f / BitConverter.ToUInt16(recordData, 2) + 0.5));
					}
					break;
				case 0xA1:
					ReadPayload();
					// The IsModified guard means only the first non-empty 0xA1 record is parsed;
					// later ones are read and dropped.
					if (recordData != null && recordData.Length != 0 && !sheet.pvw().IsModified)
					{
						sheet.pvw().ParseSetupRecord(recordData);
						sheet.pvw().IsModified = true;
					}
					break;
				case 0xE9:
					ReadRowBlocks(reader);
					break;
				case 0xEC:
				{
					// The drawing records are read by a separate RecordReader that shares this
					// stream, so it resumes where that reader stops.
					RecordReader drawingReader = new RecordReader(recordBuffer, reader, Styles, context, Workbook);
					drawingReader.ReadRecords();
					break;
				}
				case 0x1BA:
					if (context.PrintMode() != BoundSheetType.Chart)
					{
						recordLength = reader.ReadUInt16(buffer);
						reader.SkipBytes(recordLength);
					}
					else
					{
						ReadStringRecord();
					}
					break;
				case 0x23E:
					if (context.PrintMode() != BoundSheetType.Chart)
					{
						recordLength = reader.ReadUInt16(buffer);
						reader.SkipBytes(recordLength);
					}
					else
					{
						ReadPayload();
						// If either bit under mask 6 in byte 2 is set, the current sheet count
						// becomes the active sheet index.
						if ((recordData[2] & 6) != 0)
						{
							Styles.SetActiveSheetIndex(context.Count());
						}
					}
					break;
				case 0x809:
					WriteDimensions();
					break;
				case 0x851:
					ReadRecordSequence();
					break;
				case 0x858:
					ReadHeaderString();
					break;
				case 0x85A:
					ReadRecordList();
					break;
				case 0x862:
					ReadRowCount();
					break;
				case 0x866:
					recordBuffer.ReadHeaderFooterShapes(reader, sheet.pvw());
					break;
				case 0x86A:
				{
					StyledCell2 style = ReadRecord(null, false);
					if (style.GetCursor() != null)
					{
						style.WriteSection(sheet, entries, null);
					}
					break;
				}
				case 0x89C:
				case 0x89E:
				{
					ReadPayload();
					// Rebuilds the whole record: a 2-byte id, a 2-byte length, then the payload,
					// so a 10-byte payload gives 14 bytes.
					byte[] rawRecord = new byte[recordLength + 4];
					Array.Copy(BitConverter.GetBytes(recordId), 0, rawRecord, 0, 2);
					Array.Copy(BitConverter.GetBytes(recordLength), 0, rawRecord, 2, 2);
					Array.Copy(recordData, 0, rawRecord, 4, recordLength);
					Workbook.ptg().Add(rawRecord);
					break;
				}
				case 0x8A7:
					ReadBinaryPart(reader);
					break;
				case 0x1002:
					ReadPaneState();
					break;
				case 0x1003:
				{
					// The entry gets the current count of sheet.puh() as its index, which is the
					// position a new element would take.
					CellEntry cellEntry = new CellEntry(Styles, sheet.puh(), sheet.puh().Count);
					DispatchRecord(cellEntry);
					break;
				}
				case 0x1024:
					ReadCellTable();
					break;
				case 0x1025:
				{
					StyledCell2 cell = new StyledCell2(Styles, Workbook);
					ReadRecordValue(cell, true);
					if (cell.GetCursor() != null)
					{
						// Only kinds 1 and 4 are used; a cell with any other kind is dropped.
						byte kind = cell.Cursor.Kind;
						if (kind == 1)
						{
							cell.CopyTo(Workbook.pui());
						}
						else if (kind == 4)
						{
							cell.WriteSection(sheet, entries, sections);
						}
					}
					break;
				}
				case 0x1033:
					WriteEndOfBlock();
					break;
				case 0x1034:
					WriteTerminator();
					break;
				case 0x1041:
					ProcessRecord();
					break;
				case 0x1044:
					ProcessAllEntries();
					// ProcessAllEntries runs before ReadWindowOptions for this record.
					ReadWindowOptions();
					break;
				case 0x1046:
					ReadSheetType();
					break;
				case 0x1060:
					ReadRangeRecord(Workbook.pwd());
					break;
				case 0x1063:
					ParseSheetRecords();
					break;
				case 0x1064:
					ReadSheetPosition();
					break;
				case 0x1065:
					ReadCellRecords();
					break;
				default:
					recordLength = reader.ReadUInt16(buffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}

	private void ReadPayload()
	{
		recordBuffer.ReadRecordPayload(reader);
		recordData = recordBuffer.RecordData();
		recordLength = recordBuffer.Flags;
	}

	private void ReadPayloadAt(int length)
	{
		recordBuffer.PrependRecordHeader(reader, length);
		recordData = recordBuffer.RecordData();
		recordLength = recordBuffer.Flags;
	}

	private void ReadLargePayload()
	{
		recordBuffer.ReadContinuation(reader);
		recordData = recordBuffer.RecordData();
		recordLength = recordBuffer.Flags;
	}

	private void ReadRowCount()
	{
		ReadPayload();
		// The Int32 at offset 16 is applied only when it is 65 or less; larger values are ignored.
		int value = BitConverter.ToInt32(recordData, 16);
		if (value <= 65)
		{
			context.SetColumnCount(value);
		}
	}

	private void ReadBinaryPart(BinaryRecordReader source)
	{
		ReadPayload();
		CellMargins margins = Workbook.pul();
		// Exactly recordLength bytes are copied, replacing any earlier RawData.
		margins.RawData = new byte[recordLength];
		Array.Copy(recordData, 0, margins.RawData, 0, recordLength);
	}

	private void ReadRowBlocks(BinaryRecordReader source)
	{
		ArrayList blocks = new ArrayList();
		// Steps back over the id just read, so the continuation read takes the header as well and
		// recordData starts with the 4-byte header.
		source.SkipBytes(-2);
		ReadLargePayload();
		blocks.Add(recordData);
		// The total byte count sits at offset 8, and the first block carries Length - 12 of those
		// bytes; with 100 bytes and a total of 200, 112 remain. A following 80-byte block then
		// counts 76, leaving 36.
		int headerLength = recordData.Length - 12;
		int remaining = BitConverter.ToInt32(recordData, 8);
		remaining -= headerLength;
		while (remaining > 0)
		{
			ReadLargePayload();
			int nextId = BitConverter.ToInt16(recordData, 0);
			// Any following block whose id is not 0xE9 or 0x3C ends the read with an IOException.
			if (nextId != 0xE9 && nextId != 0x3C)
			{
				throw new IOException();
			}
			blocks.Add(recordData);
			remaining -= recordData.Length - 4;
		}
		context.SetNames(blocks);
	}

	private void ReadStringRecord()
	{
		ReadPayload();
		// Text starts at offset 3; a zero flag in byte 2 uses StringCodec, and any other value
		// decodes UTF-16 with Encoding.Unicode.
		if (recordData[2] == 0)
		{
			context.SetTabName(StringCodec.ReadUnicodeString(recordData, 3, recordData.Length - 3));
		}
		else
		{
			context.SetTabName(Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3));
		}
	}

	private void ReadHeaderString()
	{
		ReadPayload();
		// Reads UTF-16 text from offset 8 and drops a leading bracketed prefix, so "[Book1]Sheet"
		// becomes "Sheet". A name with nothing after ']' becomes null and is not applied, and one
		// with no ']' is kept whole.
		string name = Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);
		if (name != null && name.Length > 0)
		{
			name = name.Trim();
			if (name.Length > 0 && name[0] == '[')
			{
				int end = name.IndexOf(']');
				if (end != -1)
				{
					if (name.Length > end + 1)
					{
						name = name.Substring(end + 1);
					}
					else
					{
						name = null;
					}
				}
			}
		}
		if (name != null && name.Length > 0)
		{
			Workbook.ptd(name);
		}
		// Peeks at the next id: 0x859 is used here, and any other id is stepped back for
		// ReadRecords to handle.
		recordId = reader.ReadUInt16(buffer);
		if (recordId == 0x859)
		{
			ReadPayload();
			Workbook.ptj(recordData[4] != 0);
			return;
		}
		reader.SkipBytes(-2);
	}

	private void ReadCellRecords()
	{
		ReadPayload();
		byte groupKind = recordData[0];
		ushort row = 0;
		ushort column = 0;
		double number = 0d;
		string text = null;
		// Groups are indexed by column and sized to entries.Count, so each column read must be
		// below that count.
		ArrayList[] groups = new ArrayList[entries.Count];
		while (true)
		{
			recordId = reader.ReadUInt16(buffer);
			ushort id = recordId;
			switch (id)
			{
				// These ids end the cell run: the groups are flushed, then the stream steps back
				// two bytes so ReadRecords handles the id.
				case 0x0A:
				case 0x1BA:
				case 0x850:
					ReadGroupedRecords(groups, groupKind);
					reader.SkipBytes(-2);
					return;
				// A further 0x1065 flushes the current groups and starts a new set with the new
				// kind byte.
				case 0x1065:
					ReadGroupedRecords(groups, groupKind);
					ReadPayload();
					groupKind = recordData[0];
					groups = new ArrayList[entries.Count];
					break;
				case 0x201:
					ReadPayload();
					row = BitConverter.ToUInt16(recordData, 0);
					column = BitConverter.ToUInt16(recordData, 2);
					if (groups[column] == null)
					{
						groups[column] = new ArrayList();
					}
					// Each case adds a FrameInfo for its row to the list for its column; 0x201
					// stores an empty string, 0x203 sets the first flag with a number, and 0x205
					// sets the second flag with text.
					groups[column].Add(new FrameInfo(row, false, false, ""));
					break;
				case 0x203:
					number = ReadNumberRecord(out row, out column);
					if (groups[column] == null)
					{
						groups[column] = new ArrayList();
					}
					groups[column].Add(new FrameInfo(row, true, false, number));
					break;
				case 0x204:
					text = ReadStringRecord(out row, out column);
					if (groups[column] == null)
					{
						groups[column] = new ArrayList();
					}
					groups[column].Add(new FrameInfo(row, false, false, text));
					break;
				case 0x205:
					text = ReadFormulaResultText(out row, out column);
					if (groups[column] == null)
					{
						groups[column] = new ArrayList();
					}
					groups[column].Add(new FrameInfo(row, false, true, text));
					break;
				default:
					recordLength = reader.ReadUInt16(buffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}
}
