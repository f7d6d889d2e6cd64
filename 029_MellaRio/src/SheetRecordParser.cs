/*
 * Reads a binary workbook record stream in which each record is a two-byte id, a two-byte length
 * and a payload, and loads what it finds into the workbook data. Every read goes through the
 * shared headerBuffer, recordId, recordLength and payload fields, so each call overwrites what the
 * previous one left. The methods that gather a run of same-id records read ids until a different
 * one appears, then step back two bytes so the next reader starts at that id. Most methods expect
 * the caller to have already consumed the current record's id, leaving the reader at its length
 * field.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
internal partial class SheetRecordParser
{
	private Workbook3 workbook;
	private Workbook2 workbookData;
	private SheetDataWriter auxiliaryRecords;
	private SheetContext Target;
	private Track currentEntry;
	private RowCollection2 entryFactory;
	private Hashtable entryIndex;
	private ushort recordId;
	private ushort recordLength;
	/// <summary>
	/// Two-byte scratch passed to every ReadUInt16 call; allocated in the constructor.
	/// </summary>
	private byte[] headerBuffer;
	private byte[] payload;
	private ArrayList blockList;
	private ArrayList chunkList;
	private ArrayList auxPayloads;
	internal CompoundFile3 compoundFile;
	private CompoundFile3 currentWorkbook;
	private RecordContext sharedState = RecordContext.Biff8;
	private Hashtable cellCache = new Hashtable();
	private Hashtable objectTable = new Hashtable();
	internal RecordContext GetState()
	{
		return sharedState;
	}
	/// <summary>
	/// Reuses currentEntry when its channel already equals index, otherwise fetches a new one from
	/// entryFactory.ttd.
	/// </summary>
	private void SelectEntry(int index)
	{
		if (currentEntry == null)
		{
			currentEntry = entryFactory.ttd(index, false, false);
		}
		else if (currentEntry.channel != index)
		{
			currentEntry = entryFactory.ttd(index, false, false);
		}
	}
	/// <summary>
	/// Requires id 2057, then checks the second payload byte: 5 raises RecordException with
	/// UnsupportedFormat, and any value other than 6 raises a plain exception.
	/// </summary>
	private void ReadBofRecord(BinaryStreamReader reader)
	{
		recordId = reader.ReadUInt16(headerBuffer);
		if (recordId != 2057)
		{
			throw new Exception("");
		}
		recordLength = reader.ReadUInt16(headerBuffer);
		payload = new byte[recordLength];
		reader.ReadBytes(payload);
		if (payload[1] == 5)
		{
			throw new RecordException(ErrorCode.UnsupportedFormat, "");
		}
		if (payload[1] != 6)
		{
			throw new Exception("");
		}
		sharedState = RecordContext.Biff8;
	}
	/// <summary>
	/// On return the matching id has been consumed but its length has not, so the caller can go
	/// straight to ReadPayload.
	/// </summary>
	private void SkipToRecord(ushort id, BinaryStreamReader reader)
	{
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId == id)
			{
				break;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SeekRelative(recordLength);
		}
	}
	/// <summary>
	/// When stopId comes first, the two id bytes are rewound so that record can be read again from
	/// its header.
	/// </summary>
	private bool TrySkipToRecord(ushort id, ushort stopId, BinaryStreamReader reader)
	{
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId == id)
			{
				return true;
			}
			if (recordId == stopId)
			{
				reader.SeekRelative(-2);
				return false;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SeekRelative(recordLength);
		}
	}
	/// <summary>
	/// Selects the entry the same way as SelectEntry, then asks it for the cell at column.
	/// </summary>
	private Cell3 LookupCell(int index, int column)
	{
		if (currentEntry == null)
		{
			currentEntry = entryFactory.ttd(index, false, false);
		}
		else if (currentEntry.channel != index)
		{
			currentEntry = entryFactory.ttd(index, false, false);
		}
		return currentEntry.InsertNote(entryFactory, column, false, false, false, 0);
	}
	/// <summary>
	/// Adds each record of the id-1054 run to rfd() and raises rev() to the largest leading UInt16
	/// seen. Example: leading values 164, 170, 166 give calls to rcx with 164 and then 170, if each
	/// exceeds the current value, and no call for 166.
	/// </summary>
	private void ReadFormats(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		StringRecord6 format = new StringRecord6();
		format.SetPayload(payload);
		workbookData.rfd().Add(format);
		ushort formatIndex = BitConverter.ToUInt16(payload, 0);
		if (formatIndex > workbookData.rev())
		{
			workbookData.rcx(formatIndex);
		}
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 1054)
			{
				break;
			}
			ReadPayload(reader);
			format = new StringRecord6();
			format.SetPayload(payload);
			workbookData.rfd().Add(format);
			formatIndex = BitConverter.ToUInt16(payload, 0);
			if (formatIndex > workbookData.rev())
			{
				workbookData.rcx(formatIndex);
			}
		}
		reader.SeekRelative(-2);
	}
	/// <summary>
	/// A zero length leaves payload null rather than empty, so callers that index into payload see
	/// null for such records.
	/// </summary>
	internal int ReadPayload(BinaryStreamReader reader)
	{
		recordLength = reader.ReadUInt16(headerBuffer);
		if (recordLength == 0)
		{
			payload = null;
		}
		else
		{
			payload = new byte[recordLength];
			reader.ReadBytes(payload);
		}
		return recordLength;
	}
	/// <summary>
	/// blockList is replaced on every call and may hold null entries for zero-length records.
	/// </summary>
	private void ReadExtendedFormats(BinaryStreamReader reader)
	{
		blockList = new ArrayList();
		ReadPayload(reader);
		blockList.Add(payload);
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 224)
			{
				break;
			}
			ReadPayload(reader);
			blockList.Add(payload);
		}
		reader.SeekRelative(-2);
	}
	/// <summary>
	/// The record and any id-60 records that follow it are handed to SharedStringReader together as
	/// one list.
	/// </summary>
	private void ReadContinuedRecords(BinaryStreamReader reader)
	{
		ArrayList arrayList = new ArrayList();
		ReadPayload(reader);
		arrayList.Add(payload);
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 60)
			{
				break;
			}
			ReadPayload(reader);
			arrayList.Add(payload);
		}
		reader.SeekRelative(-2);
		SharedStringReader.ReadSharedStrings(arrayList, workbookData);
	}
	/// <summary>
	/// After finding id 10, it skips only that record's two-byte length field and none of its
	/// payload.
	/// </summary>
	private void SkipToEof(BinaryStreamReader reader)
	{
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId == 10)
			{
				break;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SeekRelative(recordLength);
		}
		reader.SeekRelative(2);
	}
	/// <summary>
	/// The first record contributes its bytes from offset 16, and each following id-2175 record
	/// from offset 12. Example: a first record of length 100 adds 84 bytes.
	/// </summary>
	private void ReadEmbeddedXmlParts(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Write(payload, 16, recordLength - 16);
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 2175)
			{
				break;
			}
			ReadPayload(reader);
			memoryStream.Write(payload, 12, recordLength - 12);
		}
		reader.SeekRelative(-2);
		if (memoryStream.Length == 0L)
		{
			return;
		}
		// The catch swallows every exception, so a failing archive or XML load does not stop the
		// record stream, whose position was already set before the try.
		try
		{
			memoryStream.Position = 0L;
			PackageArchive archive = PackageArchive.faw(memoryStream);
			string text = "";
			if (archive.fbb(text, true) != -1)
			{
				ZipEntry entry = archive.fcw(text);
				Stream stream = archive.fcd(entry);
				XmlDocument document = XmlHelper2.LoadDocumentFromStream(stream);
				stream.Close();
				SheetXmlLoader loader = new SheetXmlLoader(workbookData.rdq(), text);
				loader.Load(document);
			}
			archive.fcv();
		}
		catch
		{
		}
	}
	/// <summary>
	/// Uses the recordId already held on entry and stops at 352 or 133. Id 213 starts a new
	/// ArrayTable whose SourceId comes from payload bytes 4–5 and raises aavi to the largest one
	/// seen. Id 227 sets SourceKind on the current table. Every payload, as left in the field by
	/// WriteRecordHeader, is appended to the current table's ExtraRecords.
	/// </summary>
	private void ReadLinkRecords(BinaryStreamReader reader)
	{
		ArrayTable table = null;
		while (recordId != 352 && recordId != 133)
		{
			WriteRecordHeader(reader, recordId);
			ushort kind = recordId;
			if (kind == 213)
			{
				table = new ArrayTable(workbookData.rgf());
				workbookData.rgf().aavk(table);
				workbookData.rgf().aavj++;
				table.ExtraRecords = new ArrayList();
				table.SourceId = BitConverter.ToUInt16(payload, 4);
				if (table.SourceId > workbookData.rgf().aavi)
				{
					workbookData.rgf().aavi = table.SourceId;
				}
			}
			else if (kind == 227)
			{
				int value = BitConverter.ToUInt16(payload, 4);
				table.SourceKind = ErrorConverter.vyg(value);
			}
			table.ExtraRecords.Add(payload);
			recordId = reader.ReadUInt16(headerBuffer);
		}
		reader.SeekRelative(-2);
	}
	private void ReadRangeRecords(BinaryStreamReader reader)
	{
		RangeList references = workbookData.rds();
		bool found = false;
		int index = 0;
		// When no local reference exists, one is appended, and rec receives its index, which is
		// the count before the append.
		while (index < references.Count)
		{
			ExternalReference2 reference = references[index];
			if (!reference.IsLocal)
			{
				index++;
				continue;
			}
			found = true;
			break;
		}
		if (!found)
		{
			ExternalReference2 localReference = new ExternalReference2(CellValueKind3.Local);
			workbookData.rec(references.Count);
			references.ahgc(localReference);
		}
		ReadPayload(reader);
		// A null payload or one shorter than two bytes gives a count of zero.
		ushort count = (payload != null && payload.Length >= 2) ? BitConverter.ToUInt16(payload, 0) : (ushort)0;
		workbookData.rdz().Clear();
		// Entries are six bytes holding three UInt16 values after a two-byte count. Example: count
		// 3 with a 20-byte payload gives 3 available entries, read at offsets 2, 8 and 14.
		if (count * 6 + 2 <= 8224)
		{
			int available = (payload == null) ? 0 : (payload.Length - 2) / 6;
			int limit = Math.Min((int)count, available);
			for (int k = 0; k < limit; k++)
			{
				ushort first = BitConverter.ToUInt16(payload, 6 * k + 2);
				ushort second = BitConverter.ToUInt16(payload, 6 * k + 4);
				ushort third = BitConverter.ToUInt16(payload, 6 * k + 6);
				workbookData.rdz().kjg(first, second, third);
			}
			return;
		}
		// When the count exceeds the limit, every whole entry in this payload is read and the
		// count is ignored. Following id-60 records carry entries starting at offset 0.
		int entryCount = (payload.Length - 2) / 6;
		for (int i = 0; i < entryCount; i++)
		{
			ushort first = BitConverter.ToUInt16(payload, 6 * i + 2);
			ushort second = BitConverter.ToUInt16(payload, 6 * i + 4);
			ushort third = BitConverter.ToUInt16(payload, 6 * i + 6);
			workbookData.rdz().kjg(first, second, third);
		}
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 60)
			{
				break;
			}
			ReadPayload(reader);
			int continuedCount = (payload == null) ? 0 : payload.Length / 6;
			for (int j = 0; j < continuedCount; j++)
			{
				ushort first = BitConverter.ToUInt16(payload, 6 * j);
				ushort second = BitConverter.ToUInt16(payload, 6 * j + 2);
				ushort third = BitConverter.ToUInt16(payload, 6 * j + 4);
				workbookData.rdz().kjg(first, second, third);
			}
		}
		reader.SeekRelative(-2);
	}
	/// <summary>
	/// Only the workbook links and the header buffer are set here; rez is called on the workbook
	/// data before any record is read.
	/// </summary>
	internal SheetRecordParser(Workbook3 owner)
	{
		workbook = owner;
		workbookData = workbook.acym();
		workbookData.rez();
		headerBuffer = new byte[2];
	}
}
