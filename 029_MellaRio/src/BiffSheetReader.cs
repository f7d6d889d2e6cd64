/*
 * Reads the records of a chart sheet from a binary stream and applies them to a Worksheet2 and its
 * parse context. ParseRecords loops on 16-bit record ids, sends each to a handler and skips
 * unknown ids by their length word, until id 10 finishes pending work and returns. The read
 * helpers route payloads through the shared SheetRecordParser and leave the current record in
 * recordData and recordLength, which each later read overwrites. Nested readers such as
 * ReadQualifiedName and ReadGroupedRecords peek at the next id and step back two bytes when it
 * belongs to the main loop.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class BiffSheetReader
{
	#region Fields

	private SegmentCollection2		sheetInfo;
	private Worksheet2				workbookContext;
	private SheetRecordParser		recordStore;
	/// <summary>
	/// Two-byte scratch buffer shared by every ReadUInt16 call, so record ids and length words are
	/// all read through it.
	/// </summary>
	private byte[]					wordBuffer;
	private BinaryStreamReader		recordStream;
	/// <summary>
	/// recordId, recordData and recordLength hold the current record, and each read helper
	/// overwrites them, so a handler must use them before it reads again.
	/// </summary>
	private ushort					recordId;
	private byte[]					recordData;
	private ushort					recordLength;
	private ColorPalette2			Palette;
	private Workbook2				formatContext;
	private SheetContext			parseOptions;
	private bool					isStreamEnded;
	private int						columnCount;
	private ArrayList				pendingRecords;
	private bool					blockStarted;
	private ArrayList				auxRecords;
	/// <summary>
	/// cellEntries.Count sets the size of the per-column group arrays in ReadGroupedRecords.
	/// </summary>
	private ArrayList				cellEntries;
	private Hashtable				lookupTable;
	private byte					recordVersion;
	private int						groupIndex;
	private CellBuilder				activeObject;
	private bool					hasTrailer;
	private int						depth;
	private int						nestingLevel;

	#endregion

	#region Constructor

	/// <summary>
	/// The palette and segment collection are fetched once here, so formatContext and parseOptions
	/// must be ready before construction.
	/// </summary>
	internal BiffSheetReader(SheetRecordParser recordStore, BinaryStreamReader recordStream, Workbook2 formatContext, SheetContext parseOptions)
	{
		this.recordStore	= recordStore;
		this.recordStream	= recordStream;
		this.formatContext	= formatContext;
		this.parseOptions	= parseOptions;
		Palette				= formatContext.GetPalette();
		sheetInfo			= parseOptions.GetSegments();
		wordBuffer			= new byte[2];
		pendingRecords		= new ArrayList();
		cellEntries			= new ArrayList();
	}

	#endregion

	#region Methods

	/// <summary>
	/// Marks the sheet as a chart, hides it and resets the reader flags and child rows before
	/// reading, so nothing from an earlier sheet carries over.
	/// </summary>
	internal void ParseRecords(Worksheet2 sheet)
	{
		sheet.SetSheetType(AlignmentMode2.Chart);
		hasTrailer = false;
		groupIndex = 0;
		workbookContext = sheet;
		workbookContext.Visible(false);
		blockStarted = false;
		isStreamEnded = false;
		sheet.ChildRows().Clear();

		while (true)
		{
			// Every branch must consume its whole record so that the next read lands on an id.
			recordId = recordStream.ReadUInt16(wordBuffer);

			switch (recordId)
			{
				// Id 10 is the only normal exit: pending sections are closed and the collected
				// records are processed before returning.
				case 10:
					EndSectionA();
					ProcessRecords();
					return;
				case 20:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetHeader(recordData);
					break;
				case 21:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetFooter(recordData);
					break;
				case 38:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetLeftMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 39:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetRightMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 40:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetTopMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 41:
					ReadNextRecord();
					if (recordData != null && recordData.Length != 0)
						sheet.PrintSetup.SetBottomMargin(BitConverter.ToDouble(recordData, 0));
					break;
				case 51:
					ReadNextRecord();
					// Only values 1 to 3 change the print size, and any other first byte leaves it
					// as it was.
					switch (recordData[0])
					{
						case 1:
							sheet.SetPrintSize(PrintSizeMode.FullPage);
							break;
						case 2:
							sheet.SetPrintSize(PrintSizeMode.Proportional);
							break;
						case 3:
							sheet.SetPrintSize(PrintSizeMode.Custom);
							break;
					}
					break;
				case 160:
					// Outside a chart sheet a fixed six bytes are skipped without reading the
					// length word. For a chart sheet the zoom is numerator*100/denominator rounded
					// half up: 2 and 3 give 66.67 + 0.5, which truncates to 67.
					if (parseOptions.GetChartFlag() != ChartFlag.ChartSheet)
					{
						recordStream.SeekRelative(6);
					}
					else
					{
						ReadNextRecord();
						parseOptions.SetZoom((int)(BitConverter.ToUInt16(recordData, 0) * 100f / BitConverter.ToUInt16(recordData, 2) + 0.5));
					}
					break;
				case 161:
					ReadNextRecord();
					// Only the first setup record that has data is kept, and later ones are
					// ignored once setup data exists.
					if (recordData != null && recordData.Length != 0 && !sheet.PrintSetup.HasSetupData())
					{
						sheet.PrintSetup.SetSetupData(recordData);
						sheet.PrintSetup.SetSetupLoaded(true);
					}
					break;
				case 233:
					ParseContinuations(recordStream);
					break;
				case 236:
				{
					DrawingRecordReader drawingReader = new DrawingRecordReader(recordStore, recordStream, formatContext, parseOptions, workbookContext);
					drawingReader.Read();
					break;
				}
				case 442:
					if (parseOptions.GetChartFlag() != ChartFlag.ChartSheet)
					{
						recordLength = recordStream.ReadUInt16(wordBuffer);
						recordStream.SeekRelative(recordLength);
					}
					else
					{
						ReadUnicodeString();
					}
					break;
				case 574:
					if (parseOptions.GetChartFlag() != ChartFlag.ChartSheet)
					{
						recordLength = recordStream.ReadUInt16(wordBuffer);
						recordStream.SeekRelative(recordLength);
					}
					else
					{
						ReadNextRecord();
						// Either bit of mask 6 in byte 2 makes this sheet the workbook's active
						// sheet.
						if ((recordData[2] & 6) != 0)
							formatContext.SetActiveSheet(parseOptions.GetSheetIndex());
					}
					break;
				case 2057:
					EndSectionB();
					break;
				case 2129:
					ReadRecordHeaders();
					break;
				case 2136:
					ReadQualifiedName();
					break;
				case 2138:
					StartRecordBlock();
					break;
				case 2146:
					ReadSheetOffset();
					break;
				case 2150:
					recordStore.ParseSheetRecords(recordStream, sheet.PrintSetup);
					break;
				case 2154:
				{
					// The parsed node is attached only when it carries a link record, and is
					// otherwise dropped.
					CellBuilder node = ParseNode(null, false);
					if (node.GetLinkRecord() != null)
						node.AttachTo(sheet, cellEntries, null);
					break;
				}
				case 2204:
				case 2206:
				{
					ReadNextRecord();
					// Rebuilds the full record with a four-byte header: the id in bytes 0-1, the
					// length in bytes 2-3 and the payload after them, so a length of 8 gives a
					// 12-byte array. BitConverter writes in machine byte order.
					byte[] rawRecord = new byte[recordLength + 4];
					Array.Copy(BitConverter.GetBytes(recordId), 0, rawRecord, 0, 2);
					Array.Copy(BitConverter.GetBytes(recordLength), 0, rawRecord, 2, 2);
					Array.Copy(recordData, 0, rawRecord, 4, recordLength);
					workbookContext.Rows().Add(rawRecord);
					break;
				}
				case 2215:
					ReadBinaryBlob(recordStream);
					break;
				case 4098:
					ReadChartBounds();
					break;
				case 4099:
				{
					// The new series is indexed at the current cell count, which places it after
					// the existing cells.
					SheetCell series = new SheetCell(formatContext, sheet.Cells(), sheet.Cells().Count);
					ReadRecordStream(series);
					break;
				}
				case 4132:
					ReadSharedBlocks();
					break;
				case 4133:
				{
					CellBuilder textBuilder = new CellBuilder(formatContext, workbookContext);
					ReadBlock(textBuilder, true);
					if (textBuilder.GetLinkRecord() != null)
					{
						// Link object type 1 goes to the outline and type 4 goes to the sheet with
						// the cell and auxiliary lists, while any other type is discarded.
						byte linkType = textBuilder.GetLink().ObjectType;
						if (linkType == 1)
							textBuilder.AttachTo(workbookContext.Outline());
						else if (linkType == 4)
							textBuilder.AttachTo(sheet, cellEntries, auxRecords);
					}
					break;
				}
				case 4147:
					EndSectionC();
					break;
				case 4148:
					EndSectionD();
					break;
				case 4161:
					ParseRecord();
					break;
				case 4164:
					// Entries are resolved before the workbook mode is read.
					ResolveEntries();
					ReadWorkbookMode();
					break;
				case 4166:
					ReadHeaderFlag();
					break;
				case 4192:
					AppendFormatRecord(workbookContext.ChildRows());
					break;
				case 4195:
					ReadSheetRecords();
					break;
				case 4196:
					ReadDimensions();
					break;
				case 4197:
					ReadGroupedRecords();
					break;
				default:
					recordLength = recordStream.ReadUInt16(wordBuffer);
					recordStream.SeekRelative(recordLength);
					break;
			}
		}
	}

	/// <summary>
	/// recordLength takes the value of GetVersion, and later code uses it as the payload byte
	/// count.
	/// </summary>
	private void ReadNextRecord()
	{
		recordStore.ReadPayload(recordStream);
		recordData		= recordStore.GetData();
		recordLength	= recordStore.GetVersion();
	}

	/// <summary>
	/// Works like ReadNextRecord, but the payload is read through WriteRecordHeader at the given
	/// offset.
	/// </summary>
	private void ReadRecordAt(int offset)
	{
		recordStore.WriteRecordHeader(recordStream, offset);
		recordData		= recordStore.GetData();
		recordLength	= recordStore.GetVersion();
	}

	/// <summary>
	/// Called after stepping back over the id. In ParseContinuations the returned buffer starts
	/// with the record id, since its first 16 bits are compared with ids.
	/// </summary>
	private void ReadRecordPayload()
	{
		recordStore.WriteRecordId(recordStream);
		recordData		= recordStore.GetData();
		recordLength	= recordStore.GetVersion();
	}

	private void ReadSheetOffset()
	{
		ReadNextRecord();
		// A four-byte index at offset 16, where values above 65 are ignored and leave the tab
		// color unchanged.
		int colorIndex = BitConverter.ToInt32(recordData, 16);
		if (colorIndex <= 65)
			parseOptions.SetTabColorIndex(colorIndex);
	}

	private void ReadBinaryBlob(BinaryStreamReader stream)
	{
		ReadNextRecord();
		PointValue point = workbookContext.PictureData();
		// Copies exactly recordLength bytes, so recordData must be at least that long.
		point.RawData = new byte[recordLength];
		Array.Copy(recordData, 0, point.RawData, 0, recordLength);
	}

	private void ParseContinuations(BinaryStreamReader stream)
	{
		ArrayList parts = new ArrayList();
		// Steps back over the id just read so that ReadRecordPayload takes the whole record.
		stream.SeekRelative(-2);
		ReadRecordPayload();
		parts.Add(recordData);
		// The Int32 at offset 8 is the total size. The first part counts its length less 12 and
		// each later part its length less 4. With a total of 1000 and a 512-byte first part, 500
		// remains, and one 504-byte part brings it to 0.
		int firstPayload = recordData.Length - 12;
		int remaining = BitConverter.ToInt32(recordData, 8);
		remaining -= firstPayload;

		while (remaining > 0)
		{
			ReadRecordPayload();
			int partId = BitConverter.ToInt16(recordData, 0);
			// Any part whose id is neither 233 nor 60 aborts with an IOException.
			if (partId != 233 && partId != 60)
				throw new IOException();

			parts.Add(recordData);
			remaining -= recordData.Length - 4;
		}

		parseOptions.SetBitmapRecords(parts);
	}

	private void ReadUnicodeString()
	{
		ReadNextRecord();
		// Byte 2 selects the encoding: zero means compressed 8-bit text and anything else means
		// UTF-16, with the text running from byte 3 to the record end.
		if (recordData[2] == 0)
		{
			parseOptions.SetCodeName(StringCodec.DecodeCompressed(recordData, 3, recordData.Length - 3));
			return;
		}
		parseOptions.SetCodeName(Encoding.Unicode.GetString(recordData, 3, recordData.Length - 3));
	}

	private void ReadQualifiedName()
	{
		ReadNextRecord();
		// Decodes UTF-16 text from byte 8 and drops a leading bracketed prefix, so "[Book]Data!A1"
		// becomes "Data!A1". A prefix with nothing after it yields no name, and a '[' without a
		// ']' keeps the whole string.
		string name = Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);

		if (name != null && name.Length > 0)
		{
			name = name.Trim();
			if (name.Length > 0 && name[0] == '[')
			{
				int closing = name.IndexOf(']');
				if (closing != -1)
				{
					if (name.Length > closing + 1)
						name = name.Substring(closing + 1);
					else
						name = null;
				}
			}
		}

		if (name != null && name.Length > 0)
			workbookContext.SetPivotSource(name);

		// Peeks at the next id, and any id other than 2137 is pushed back for the main loop to
		// read.
		recordId = recordStream.ReadUInt16(wordBuffer);
		if (recordId != 2137)
		{
			recordStream.SeekRelative(-2);
			return;
		}

		ReadNextRecord();
		// A nonzero byte 4 in the following record hides the field buttons.
		workbookContext.SetHideFieldButtons(recordData[4] != 0);
	}

	/// <summary>
	/// Collects cell values by column into one array of lists per group. The kind, taken from the
	/// first byte of the opening record, is passed with each group to EmitSheetRecords.
	/// </summary>
	private void ReadGroupedRecords()
	{
		ReadNextRecord();
		byte kind = recordData[0];
		ushort row = 0;
		ushort column = 0;
		double number = 0d;
		string text;
		ArrayList[] groups = new ArrayList[cellEntries.Count];

		while (true)
		{
			recordId = recordStream.ReadUInt16(wordBuffer);

			switch (recordId)
			{
				// These ids end the groups: the current group is emitted and the id is pushed back
				// for the main loop, so id 10 still ends ParseRecords.
				case 10:
				case 442:
				case 2128:
					EmitSheetRecords(groups, kind);
					recordStream.SeekRelative(-2);
					return;
				case 513:
					ReadNextRecord();
					row = BitConverter.ToUInt16(recordData, 0);
					column = BitConverter.ToUInt16(recordData, 2);
					// Columns at or beyond cellEntries.Count are dropped, and each column's list
					// is created with its first value.
					if (column >= groups.Length)
						break;
					if (groups[column] == null)
						groups[column] = new ArrayList();
					groups[column].Add(new ListItem2(row, false, false, ""));
					break;
				case 515:
					number = ReadNumberRecord(out row, out column);
					if (column >= groups.Length)
						break;
					if (groups[column] == null)
						groups[column] = new ArrayList();
					groups[column].Add(new ListItem2(row, true, false, number));
					break;
				case 516:
					text = ReadStringRecord(out row, out column);
					if (column >= groups.Length)
						break;
					if (groups[column] == null)
						groups[column] = new ArrayList();
					groups[column].Add(new ListItem2(row, false, false, text));
					break;
				case 517:
					text = ReadTextValue(out row, out column);
					if (column >= groups.Length)
						break;
					if (groups[column] == null)
						groups[column] = new ArrayList();
					groups[column].Add(new ListItem2(row, false, true, text));
					break;
				// Another group record flushes the current groups, reads the new kind and starts a
				// fresh array.
				case 4197:
					EmitSheetRecords(groups, kind);
					ReadNextRecord();
					kind = recordData[0];
					groups = new ArrayList[cellEntries.Count];
					break;
				default:
					// Any other record is skipped by its length word.
					recordLength = recordStream.ReadUInt16(wordBuffer);
					recordStream.SeekRelative(recordLength);
					break;
			}
		}
	}

	#endregion
}
