/*
 * Parses a group of binary spreadsheet records into the shared parse context, with each reader
 * following one leading record through the records that continue it. Every method reads payloads
 * through ReadRecordPayload into the shared recordData and recordLength fields and peeks the next
 * record type into recordType. When that type belongs to another reader, the method steps back two
 * bytes so the caller reads it again. ReadStringRecord2 builds one link from its record and the
 * type-35 entry records after it, adds the link to the name collection, then hands each following
 * type-89 record to ReadFormatRecord to fill that link's cached rows. The other readers join an
 * embedded archive, group pivot cache records and load a three-value table.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class RecordParser4
{
	/// <summary>
	/// The first record's payload after its 16-byte prefix, then each following type-2175 record's
	/// payload after its 12-byte prefix, is appended in order to one stream. A record shorter than
	/// its prefix, or whose length exceeds the buffer, adds nothing.
	/// </summary>
	private void ReadEmbeddedWorkbook(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		MemoryStream memoryStream = new MemoryStream();
		if (recordLength > 16 && recordLength <= recordData.Length)
		{
			memoryStream.Write(recordData, 16, recordLength - 16);
		}
		recordType = reader.ReadUInt16(headerBuffer);
		while (recordType == 2175)
		{
			ReadRecordPayload(reader);
			if (recordLength > 12 && recordLength <= recordData.Length)
			{
				memoryStream.Write(recordData, 12, recordLength - 12);
			}
			recordType = reader.ReadUInt16(headerBuffer);
		}
		// Steps back over the type that ended the chain, so the next reader starts at that record.
		reader.SkipBytes(-2);
		if (memoryStream.Length == 0L)
		{
			return;
		}
		// The joined bytes are opened as an archive table. Only if the table holds the named entry
		// is that entry parsed as XML and given to a PageReader. Any exception here is swallowed,
		// which skips the ffj call but leaves the rest of the parse running.
		try
		{
			memoryStream.Position = 0L;
			RecordTable6 table = RecordTable6.fdk(memoryStream);
			string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
			if (table.fdp(text, true) != -1)
			{
				ArchiveEntry entry = table.ffk(text);
				Stream entryStream = table.fer(entry);
				XmlDocument xmlDocument = XmlHelper2.LoadXmlStream(entryStream);
				entryStream.Close();
				PageReader pageReader = new PageReader(context.rgl(), text);
				pageReader.Load(xmlDocument);
			}
			table.ffj();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Precondition: recordType already holds the current record's type, because the loop tests it
	/// before reading anything. A 213 record opens a new pivot cache registered in the context, and
	/// a 227 record sets the open cache's source kind. Every record's data, the 213 record's
	/// included, goes into the open cache's ExtraRecords until a 352 or 133 type is reached.
	/// </summary>
	private void ReadSheetRecord(BinaryRecordReader reader)
	{
		PivotCache2 pivotCache = null;
		while (recordType != 352 && recordType != 133)
		{
			PrependRecordHeader(reader, recordType);
			ushort type = recordType;
			if (type == 213)
			{
				pivotCache = new PivotCache2(context.PivotCaches());
				context.PivotCaches().InsertEntry(pivotCache);
				context.PivotCaches().OrderCounter++;
				pivotCache.ExtraRecords = new ArrayList();
				// IdCounter keeps the largest source id seen; for example, ids 3 and then 1 leave
				// it at 3.
				pivotCache.SourceId = BitConverter.ToUInt16(recordData, 4);
				if (pivotCache.SourceId > context.PivotCaches().IdCounter)
				{
					context.PivotCaches().IdCounter = pivotCache.SourceId;
				}
			}
			else if (type == 227)
			{
				int kind = BitConverter.ToUInt16(recordData, 4);
				pivotCache.SourceKind = CodeConverter.MapIntToFlag(kind);
			}
			pivotCache.ExtraRecords.Add(recordData);
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
	}

	/// <summary>
	/// First ensures the name collection holds a file-link entry. When none does, an Internal link
	/// is appended and its index, the count before the append, is stored with rge.
	/// </summary>
	private void ReadCellRecords(BinaryRecordReader reader)
	{
		NameCollection names = context.rgg();
		bool found = false;
		for (int index = 0; index < names.Count; index++)
		{
			if (names.ahio(index).IsFileLink())
			{
				found = true;
				break;
			}
		}
		if (!found)
		{
			Hyperlink3 link = new Hyperlink3(RecordKind2.Internal);
			context.rge(names.Count);
			names.AddEntry(link);
		}
		ReadRecordPayload(reader);
		// The payload is a 16-bit entry count followed by 6-byte entries of three 16-bit values
		// each, all added to the cleared rgr list.
		ushort count = BitConverter.ToUInt16(recordData, 0);
		context.rgr().Clear();
		// When count*6+2 is within 8224 the table comes from this record alone, capped at the
		// whole entries the buffer holds. A count of 1000 needs 6002 bytes and is read here, while
		// 1400 needs 8402 and falls through to the continuation path.
		if (count * 6 + 2 <= 8224)
		{
			int available = Math.Min(count, (recordData.Length - 2) / 6);
			for (int i = 0; i < available; i++)
			{
				ushort first = BitConverter.ToUInt16(recordData, 6 * i + 2);
				ushort second = BitConverter.ToUInt16(recordData, 6 * i + 4);
				ushort third = BitConverter.ToUInt16(recordData, 6 * i + 6);
				context.rgr().kly(first, second, third);
			}
			return;
		}
		// This path ignores the count. It reads every whole entry in this record, then each
		// following type-60 record supplies more entries from offset 0 with no count prefix. Bytes
		// past the last whole 6-byte entry of a record are not read.
		int entryCount = (recordData.Length - 2) / 6;
		for (int i = 0; i < entryCount; i++)
		{
			ushort first = BitConverter.ToUInt16(recordData, 6 * i + 2);
			ushort second = BitConverter.ToUInt16(recordData, 6 * i + 4);
			ushort third = BitConverter.ToUInt16(recordData, 6 * i + 6);
			context.rgr().kly(first, second, third);
		}
		recordType = reader.ReadUInt16(headerBuffer);
		while (recordType == 60)
		{
			ReadRecordPayload(reader);
			entryCount = recordData.Length / 6;
			for (int i = 0; i < entryCount; i++)
			{
				ushort first = BitConverter.ToUInt16(recordData, 6 * i);
				ushort second = BitConverter.ToUInt16(recordData, 6 * i + 2);
				ushort third = BitConverter.ToUInt16(recordData, 6 * i + 4);
				context.rgr().kly(first, second, third);
			}
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
	}

	private void ReadStringRecord2(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		if (context.rgg() == null)
		{
			context.rfo(new NameCollection());
		}
		Hyperlink3 link = new Hyperlink3();
		// A 4-byte record is a marker. Bytes 2 and 3 equal to 1 and 4 make it Internal and store
		// the current count, which is the index the link gets when added below. Bytes 0, 2 and 3
		// equal to 1, 1 and 58 make it AddIn.
		if (recordData.Length == 4)
		{
			if (recordData[2] == 1 && recordData[3] == 4)
			{
				link.Kind(RecordKind2.Internal);
				context.rge(context.rgg().Count);
			}
			else if (recordData[0] == 1 && recordData[2] == 1 && recordData[3] == 58)
			{
				link.Kind(RecordKind2.AddIn);
			}
		}
		else
		{
			// Otherwise the record starts with a sheet count, where 0 means Dde and any other
			// value External, followed by the address and the sheet names as strings.
			int sheetCount = BitConverter.ToUInt16(recordData, 0);
			link.Kind((sheetCount == 0) ? RecordKind2.Dde : RecordKind2.External);
			int offset = 2;
			int length = BitConverter.ToUInt16(recordData, offset);
			// Each string is a 16-bit character count and a flag byte. Flag 1 means two bytes per
			// character; any other flag means one byte each, written as the low byte of a UTF-16
			// unit. A count of 5 at offset 2 moves offset to 10 with flag 0, or to 15 with flag 1.
			if (recordData[offset + 2] != 1)
			{
				byte[] buffer = new byte[2 * length];
				for (int i = 0; i < length; i++)
				{
					buffer[2 * i] = recordData[offset + 3 + i];
				}
				link.Address(Encoding.Unicode.GetString(buffer, 0, buffer.Length));
				offset += 3 + length;
			}
			else
			{
				link.Address(Encoding.Unicode.GetString(recordData, offset + 3, length * 2));
				offset += 3 + length * 2;
			}
			if (sheetCount != 0)
			{
				string[] sheetNames = new string[sheetCount];
				for (int index = 0; index < sheetCount; index++)
				{
					length = BitConverter.ToUInt16(recordData, offset);
					if (recordData[offset + 2] != 1)
					{
						byte[] buffer = new byte[2 * length];
						for (int i = 0; i < length; i++)
						{
							buffer[2 * i] = recordData[offset + 3 + i];
						}
						sheetNames[index] = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
						offset += 3 + length;
					}
					else
					{
						sheetNames[index] = Encoding.Unicode.GetString(recordData, offset + 3, length * 2);
						offset += 3 + length * 2;
					}
					// When the names run past the record and more remain, reading continues in a
					// type-60 record from offset 0. Any other type is stepped back over, and the
					// remaining names stay null.
					if (offset >= recordLength && index != sheetCount - 1)
					{
						recordType = reader.ReadUInt16(headerBuffer);
						if (recordType != 60)
						{
							reader.SkipBytes(-2);
							break;
						}
						ReadRecordPayload(reader);
						offset = 0;
					}
				}
				link.SubAddresses(sheetNames);
			}
		}
		recordType = reader.ReadUInt16(headerBuffer);
		// Each following type-35 record becomes one entry of the link, with 16-bit flags at offset
		// 0 and a 32-bit index at offset 2.
		while (recordType == 35)
		{
			ReadRecordPayload(reader);
			CellRecord3 entry = new CellRecord3(link);
			entry.SetFlags(BitConverter.ToUInt16(recordData, 0));
			entry.SetIndex(BitConverter.ToInt32(recordData, 2));
			int position = 8;
			// Without flag one, byte 6 is the character count, byte 7 selects two-byte (nonzero)
			// or one-byte characters, and the text starts at offset 8.
			if (!entry.IsFlagOne())
			{
				if (recordData[7] != 0)
				{
					entry.SetText(Encoding.Unicode.GetString(recordData, 8, recordData[6] * 2));
					position += recordData[6] * 2;
				}
				else
				{
					int charCount = recordData[6];
					byte[] chars = new byte[2 * charCount];
					for (int i = 0; i < charCount; i++)
					{
						chars[2 * i] = recordData[8 + i];
					}
					entry.SetText(Encoding.Unicode.GetString(chars, 0, chars.Length));
					position += recordData[6];
				}
			}
			else
			{
				// With flag one, byte 8 is a code kept in sortOrder. Codes 0 to 13 each set a
				// fixed text, any other code sets none, and one byte is consumed either way.
				byte code = recordData[position];
				entry.sortOrder = code;
				switch (code)
				{
				case 0:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 1:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 2:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 3:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 4:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 5:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 6:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 7:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 8:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 9:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 10:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 11:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 12:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				case 13:
					entry.SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					break;
				}
				position++;
			}
			if (recordData.Length - position > 0)
			{
				byte[] payload = new byte[recordData.Length - position];
				Array.Copy(recordData, position, payload, 0, payload.Length);
				entry.SetPayload(payload);
			}
			// A Dde link whose first entry record is exactly 9 bytes long becomes Ole instead.
			if (link.Kind() == RecordKind2.Dde && link.Entries().Count == 0 && recordData.Length == 9)
			{
				link.Kind(RecordKind2.Ole);
			}
			link.Entries().Add(entry);
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
		// The link is added only after all its entries are read, so an Internal link's stored
		// index matches its position.
		context.rgg().AddEntry(link);
		recordType = reader.ReadUInt16(headerBuffer);
		while (recordType == 89)
		{
			ReadFormatRecord(reader, link);
			recordType = reader.ReadUInt16(headerBuffer);
		}
		reader.SkipBytes(-2);
	}

	/// <summary>
	/// Reads a 16-bit row count and a 16-bit sheet index, then one type-90 or type-60 record per
	/// row. A zero count reads nothing more, and any other record type ends the block and is
	/// stepped back over.
	/// </summary>
	private void ReadFormatRecord(BinaryRecordReader reader, Hyperlink3 link)
	{
		ReadRecordPayload(reader);
		int rowCount = BitConverter.ToUInt16(recordData, 0);
		int sheetIndex = BitConverter.ToUInt16(recordData, 2);
		if (rowCount == 0)
		{
			return;
		}
		SortedRecordList2 rows = link.GetOrCreateDetail(sheetIndex);
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			recordType = reader.ReadUInt16(headerBuffer);
			if (recordType != 90 && recordType != 60)
			{
				reader.SkipBytes(-2);
				return;
			}
			ReadRecordPayload(reader);
			// Values cover the columns from byte 1 through byte 0 for the row at bytes 2 to 3,
			// starting at offset 4.
			int firstColumn = recordData[1];
			int lastColumn = recordData[0];
			int row = BitConverter.ToUInt16(recordData, 2);
			Packet packet = rows.GetOrAddRecord(row);
			int offset = 4;
			int previousColumn = -1;
			int column = firstColumn;
			while (column <= lastColumn)
			{
				if (offset >= recordData.Length)
				{
					recordType = reader.ReadUInt16(headerBuffer);
					if (recordType != 60)
					{
						reader.SkipBytes(-2);
						break;
					}
					ReadRecordPayload(reader);
					offset = 0;
				}
				// A 9-byte value, one type byte plus eight data bytes, split across records is
				// joined with the next record into a new buffer read from 0. For example, a
				// 20-byte buffer at offset 15 and a 30-byte next record give 35 bytes. Strings are
				// not joined this way.
				if (recordData[offset] != 2 && offset + 9 > recordData.Length)
				{
					byte[] previous = recordData;
					recordType = reader.ReadUInt16(headerBuffer);
					if (recordType != 60)
					{
						reader.SkipBytes(-2);
						break;
					}
					ReadRecordPayload(reader);
					byte[] next = recordData;
					recordData = new byte[recordData.Length + previous.Length - offset];
					Array.Copy(previous, offset, recordData, 0, previous.Length - offset);
					Array.Copy(next, 0, recordData, previous.Length - offset, next.Length);
					offset = 0;
				}
				// Type 0 only advances, and types 1, 4 and 16 write a number, boolean or error.
				// Type 2 writes a string taking 4 bytes plus its length, doubled when its byte 3
				// is nonzero. Any other type ends the whole block at once.
				switch (recordData[offset])
				{
				case 0:
					offset += 9;
					break;
				case 1:
					packet.WriteValue(previousColumn, column, ValueKind.Number, recordData, offset + 1);
					offset += 9;
					break;
				case 2:
				{
					packet.WriteValue(previousColumn, column, ValueKind.String, recordData, offset + 1);
					int length = BitConverter.ToUInt16(recordData, offset + 1);
					if (recordData[offset + 3] != 0)
					{
						offset += 4 + length * 2;
					}
					else
					{
						offset += 4 + length;
					}
					break;
				}
				case 4:
					packet.WriteValue(previousColumn, column, ValueKind.Boolean, recordData, offset + 1);
					offset += 9;
					break;
				case 16:
					packet.WriteValue(previousColumn, column, ValueKind.Error, recordData, offset + 1);
					offset += 9;
					break;
				default:
					return;
				}
				// WriteValue receives the previous value's column, or -1 for a row's first value.
				previousColumn = column;
				column++;
			}
		}
	}
}
