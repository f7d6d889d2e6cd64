internal partial class RecordParser4
{
	private Workbook2 DataInfo;

	private WorkbookContext context;

	private Allocator Drawings;

	private Worksheet2 CurrentSheet;

	private Track currentRecord;

	private CellRunList entityFactory;

	/// <summary>
	/// The default matches the value that ReadRecordHeader sets when the second payload byte is 6.
	/// </summary>
	private Session mode = (Session)5;

	/// <summary>
	/// Maps the Int32 in the first four bytes of each record handled by ReadStringRecord to the
	/// sheet index built from it; Hashtable.Add throws on a repeated key, and ReadStringRecord
	/// rethrows that as a CriteriaException.
	/// </summary>
	private System.Collections.Hashtable sheetOffsets = new System.Collections.Hashtable();

	private System.Collections.Hashtable offsetMap;

	private System.Collections.Hashtable ObjectMap = new System.Collections.Hashtable();

	private ushort recordType;

	private ushort recordLength;

	/// <summary>
	/// Two-byte scratch buffer handed to every ReadUInt16 call; the reads return the value, so its
	/// contents are not read back here.
	/// </summary>
	private byte[] headerBuffer;

	private byte[] recordData;

	private System.Collections.ArrayList PendingBlobs;

	private System.Collections.ArrayList BlobList;

	private System.Collections.ArrayList recordBlocks;

	internal CompoundDocument2 compoundDocument;

	private CompoundDocument2 secondaryDocument;

	internal Session Mode
	{
		get
		{
			return mode;
		}
	}

	/// <summary>
	/// Caches the block for the last row, so repeated calls for the same row skip
	/// FindOrInsertBlock; a different row replaces the cache.
	/// </summary>
	private void EnsureRecord(int row)
	{
		if (currentRecord == null || currentRecord.channel != row)
		{
			currentRecord = entityFactory.FindOrInsertBlock(row, false, false);
		}
	}

	/// <summary>
	/// Uses the same row cache as EnsureRecord, then fetches the column's cell from that block.
	/// </summary>
	private Cell ResolveCellValue(int row, int column)
	{
		if (currentRecord == null || currentRecord.channel != row)
		{
			currentRecord = entityFactory.FindOrInsertBlock(row, false, false);
		}
		return currentRecord.GetOrCreateEvent(entityFactory, column, false, false, false, 0);
	}

	internal RecordParser4(Workbook2 A_0)
	{
		DataInfo = A_0;
		context = DataInfo.Sheets();
		context.rhq();
		headerBuffer = new byte[2];
	}

	/// <summary>
	/// Expects the stream to start with a type-2057 record, then checks the payload's second byte:
	/// 6 sets the mode, 5 raises a CriteriaException with status 19, and any other value raises a
	/// plain exception. A payload shorter than two bytes fails on the index.
	/// </summary>
	private void ReadRecordHeader(BinaryRecordReader reader)
	{
		recordType = reader.ReadUInt16(headerBuffer);
		if (recordType != 2057)
		{
			throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		recordLength = reader.ReadUInt16(headerBuffer);
		recordData = new byte[recordLength];
		reader.ReadBytes(recordData);
		if (recordData[1] == 6)
		{
			mode = (Session)5;
			return;
		}
		if (recordData[1] == 5)
		{
			throw new CriteriaException((StatusCode)19, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
	}

	/// <summary>
	/// Returns with only the type field consumed, so the caller's next read is the matching
	/// record's length; every other record is skipped whole.
	/// </summary>
	private void SkipToRecordType(ushort type, BinaryRecordReader reader)
	{
		while (true)
		{
			recordType = reader.ReadUInt16(headerBuffer);
			if (recordType == type)
			{
				return;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SkipBytes(recordLength);
		}
	}

	/// <summary>
	/// Like SkipToRecordType, but it stops at the stop type and rewinds two bytes so that type can
	/// be read again; true means the wanted type was found first.
	/// </summary>
	private bool MatchRecordTypeRange(ushort found, ushort stop, BinaryRecordReader reader)
	{
		while (true)
		{
			recordType = reader.ReadUInt16(headerBuffer);
			if (recordType == found)
			{
				return true;
			}
			if (recordType == stop)
			{
				reader.SkipBytes(-2);
				return false;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SkipBytes(recordLength);
		}
	}

	/// <summary>
	/// Called after the first type-1054 header; each payload's first two bytes raise the context's
	/// stored maximum when larger, e.g. 164 against 163 calls rfo(164). The final rewind lets the
	/// caller reread the type that ended the run.
	/// </summary>
	private void ReadFormatRecords(BinaryRecordReader reader)
	{
		do
		{
			ReadRecordPayload(reader);
			DefinedNameRecord3 record = new DefinedNameRecord3();
			record.SetPayload(recordData);
			context.rhu().Add(record);
			ushort formatIndex = System.BitConverter.ToUInt16(recordData, 0);
			if (formatIndex > context.rhm())
			{
				context.rfo(formatIndex);
			}
			recordType = reader.ReadUInt16(headerBuffer);
		}
		while (recordType == 1054);
		reader.SkipBytes(-2);
	}

	/// <summary>
	/// A zero length leaves recordData null, not empty, and callers that collect payloads store
	/// that null.
	/// </summary>
	internal int ReadRecordPayload(BinaryRecordReader reader)
	{
		recordLength = reader.ReadUInt16(headerBuffer);
		if (recordLength == 0)
		{
			recordData = null;
		}
		else
		{
			recordData = new byte[recordLength];
			reader.ReadBytes(recordData);
		}
		return recordLength;
	}

	/// <summary>
	/// Gathers the current payload plus any directly following type-224 payloads; the last type
	/// read is unread so the caller sees it.
	/// </summary>
	private void ReadStringList(BinaryRecordReader reader)
	{
		PendingBlobs = new System.Collections.ArrayList();
		ReadRecordPayload(reader);
		PendingBlobs.Add(recordData);
		recordType = reader.ReadUInt16(headerBuffer);
		while (recordType == 224)
		{
			ReadRecordPayload(reader);
			PendingBlobs.Add(recordData);
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
	}

	/// <summary>
	/// Reads the payload left by the last ReadRecordPayload call; the name starts at offset 8. A
	/// nonzero byte 7 means UTF-16 text; otherwise each byte gets a zero high byte, so a 12-byte
	/// payload gives a 4-character name.
	/// </summary>
	private void ReadStringRecord(BinaryRecordReader reader)
	{
		try
		{
			string name;
			if (recordData[7] != 0)
			{
				name = System.Text.Encoding.Unicode.GetString(recordData, 8, recordData.Length - 8);
			}
			else
			{
				byte[] wide = new byte[2 * recordData.Length - 16];
				for (int i = 0; i < recordData.Length - 8; i++)
				{
					wide[2 * i] = recordData[8 + i];
				}
				name = System.Text.Encoding.Unicode.GetString(wide);
			}
			int sheetIndex = context.rgm(name);
			sheetOffsets.Add(System.BitConverter.ToInt32(recordData, 0), sheetIndex);
			context.rgm(sheetIndex).SetAlignment(recordData[4]);
			// Payload byte 5 selects the mode: 0→1, 1→3, 2→2, 6→0, and anything else →4.
			switch (recordData[5])
			{
			case 0:
				context.rgm(sheetIndex).SetPrintMode((BoundSheetType)1);
				break;
			case 1:
				context.rgm(sheetIndex).SetPrintMode((BoundSheetType)3);
				break;
			case 2:
				context.rgm(sheetIndex).SetPrintMode((BoundSheetType)2);
				break;
			case 6:
				context.rgm(sheetIndex).SetPrintMode(0);
				break;
			default:
				context.rgm(sheetIndex).SetPrintMode((BoundSheetType)4);
				break;
			}
		}
		catch
		{
			throw new CriteriaException((StatusCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
		}
	}

	/// <summary>
	/// Joins the payload with all following type-60 payloads before passing them, in order, to
	/// ReadStringRecords.
	/// </summary>
	private void ReadArrayBlocks(BinaryRecordReader reader)
	{
		System.Collections.ArrayList blocks = new System.Collections.ArrayList();
		ReadRecordPayload(reader);
		blocks.Add(recordData);
		recordType = reader.ReadUInt16(headerBuffer);
		while (recordType == 60)
		{
			ReadRecordPayload(reader);
			blocks.Add(recordData);
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
		ContinueRecordReader.ReadStringRecords(blocks, context);
	}

	/// <summary>
	/// Skips whole records up to type 10, then steps over that record's two-byte length field
	/// without reading its payload.
	/// </summary>
	private void ReadBlockUntilEnd(BinaryRecordReader reader)
	{
		while (true)
		{
			recordType = reader.ReadUInt16(headerBuffer);
			if (recordType == 10)
			{
				break;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SkipBytes(recordLength);
		}
		reader.SkipBytes(2);
	}
}
