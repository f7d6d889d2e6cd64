/*
 * Reads binary records from a BinaryRecordReader into the current sheet's structures, filling
 * this.recordData through ReadRecordPayload or ReadContinuation and then picking fields at fixed
 * byte offsets. ReadCell and ReadStyle build StyleEntry2 records and add them to the state's
 * CellStore, ReadFormulaBlock updates the target of a drawing object, and the other readers store
 * names, a tab name, selections or raw records on CurrentSheet. Several readers peek at the next
 * record type and step back two bytes with SkipBytes(-2) so the caller reads that record again.
 * The readers share recordData, recordType and recordLength, so each value must be used before the
 * next read overwrites it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class RecordParser4
{
	private void ReadCell(BinaryRecordReader reader, CellRangeState state)
	{
		// Declared outside the try so the finally block can store it after any return.
		ObjectFormat format = null;
		try
		{
			this.ReadRecordPayload(reader);
			ushort id = BitConverter.ToUInt16(this.recordData, 0);
			format = new ObjectFormat(id);
			format.Flags = BitConverter.ToUInt16(this.recordData, 2);
			// The first operand block starts at byte 4 and the second at byte 14, while string
			// text follows both blocks from byte 24. The second string is read after the first, so
			// an ASCII first string of length 5 moves textOffset to 30.
			int offset = 4;
			int textOffset = 24;
			bool skipOperator = false;
			// The first byte of the block is its type. Type 0 means there is no first operand, so
			// its operator byte is not read either.
			switch (this.recordData[offset])
			{
			case 0:
				skipOperator = true;
				break;
			case 2:
				format.Text = NumericCodec.DecodeInt(BitConverter.ToInt32(this.recordData, offset + 2));
				break;
			case 4:
				format.Text = BitConverter.ToDouble(this.recordData, offset + 2);
				break;
			case 6:
			{
				// The length counts characters, and the flag byte at textOffset picks ASCII or
				// UTF-16, which takes two bytes per character.
				int length = this.recordData[offset + 6];
				if (this.recordData[textOffset] == 0)
				{
					format.Text = Encoding.ASCII.GetString(this.recordData, textOffset + 1, length);
					textOffset += 1 + length;
				}
				else
				{
					format.Text = Encoding.Unicode.GetString(this.recordData, textOffset + 1, length * 2);
					textOffset += 1 + length * 2;
				}
				break;
			}
			case 8:
				if (this.recordData[offset + 3] == 1)
				{
					switch (this.recordData[offset + 2])
					{
					case 0:
						format.Text = "";
						break;
					case 7:
						format.Text = "";
						break;
					case 15:
						format.Text = "";
						break;
					case 23:
						format.Text = "";
						break;
					case 29:
						format.Text = "";
						break;
					case 36:
						format.Text = "";
						break;
					case 42:
						format.Text = "";
						break;
					}
				}
				else
				{
					// Any byte other than 1 gives false.
					format.Text = this.recordData[offset + 2] == 1;
				}
				break;
			// Types 12 and 13 set only the primary type and return before the second block is
			// read; the finally block still stores the record.
			case 12:
				format.PrimaryType = AnchorType.Equal;
				return;
			case 13:
				format.PrimaryType = AnchorType.NotEqual;
				return;
			}
			if (!skipOperator)
			{
				// An operator byte outside 0–6 leaves PrimaryType as it was.
				switch (this.recordData[offset + 1])
				{
				case 0:
					format.PrimaryType = AnchorType.None;
					break;
				case 1:
					format.PrimaryType = AnchorType.Less;
					break;
				case 2:
					format.PrimaryType = AnchorType.Equal;
					break;
				case 3:
					format.PrimaryType = AnchorType.LessOrEqual;
					break;
				case 4:
					format.PrimaryType = AnchorType.Greater;
					break;
				case 5:
					format.PrimaryType = AnchorType.NotEqual;
					break;
				case 6:
					format.PrimaryType = AnchorType.GreaterOrEqual;
					break;
				}
			}
			offset += 10;
			switch (this.recordData[offset])
			{
			// Type 0 ends reading with SecondaryType never set.
			case 0:
				return;
			case 2:
				format.Value = NumericCodec.DecodeInt(BitConverter.ToInt32(this.recordData, offset + 2));
				break;
			case 4:
				format.Value = BitConverter.ToDouble(this.recordData, offset + 2);
				break;
			case 6:
			{
				int length = this.recordData[offset + 6];
				if (this.recordData[textOffset] == 0)
				{
					format.Value = Encoding.ASCII.GetString(this.recordData, textOffset + 1, length);
					textOffset += 1 + length;
				}
				else
				{
					format.Value = Encoding.Unicode.GetString(this.recordData, textOffset + 1, length * 2);
					textOffset += 1 + length * 2;
				}
				break;
			}
			case 8:
				if (this.recordData[offset + 3] == 1)
				{
					switch (this.recordData[offset + 2])
					{
					case 0:
						format.Value = "";
						break;
					case 7:
						format.Value = "";
						break;
					case 15:
						format.Value = "";
						break;
					case 23:
						format.Value = "";
						break;
					case 29:
						format.Value = "";
						break;
					case 36:
						format.Value = "";
						break;
					case 42:
						format.Value = "";
						break;
					}
				}
				else
				{
					format.Value = this.recordData[offset + 2] == 1;
				}
				break;
			case 12:
				format.SecondaryType = AnchorType.Equal;
				return;
			case 13:
				format.SecondaryType = AnchorType.NotEqual;
				return;
			}
			// Unlike the first block, the operator byte is read for every type that reaches here.
			switch (this.recordData[offset + 1])
			{
			case 0:
				format.SecondaryType = AnchorType.None;
				break;
			case 1:
				format.SecondaryType = AnchorType.Less;
				break;
			case 2:
				format.SecondaryType = AnchorType.Equal;
				break;
			case 3:
				format.SecondaryType = AnchorType.LessOrEqual;
				break;
			case 4:
				format.SecondaryType = AnchorType.Greater;
				break;
			case 5:
				format.SecondaryType = AnchorType.NotEqual;
				break;
			case 6:
				format.SecondaryType = AnchorType.GreaterOrEqual;
				break;
			}
		}
		finally
		{
			// Runs on every exit path, so a record is added, and isEdit cleared, even when reading
			// stops early.
			StyleEntry2 entry = format.CreateRecord(state.CellStore());
			state.CellStore().AddRecord(entry);
			state.isEdit = false;
		}
	}

	/// <summary>
	/// Reads a header record and then up to nameCount and dateCount records of type 2175 that must
	/// follow it directly, adding one StyleEntry2 with the collected conditions.
	/// </summary>
	private void ReadStyle(BinaryRecordReader reader, CellRangeState state)
	{
		this.ReadRecordPayload(reader);
		ushort key = BitConverter.ToUInt16(this.recordData, 12);
		StyleEntry2 entry = new StyleEntry2(state.Cells, key);
		entry.Hidden = BitConverter.ToInt32(this.recordData, 14) == 1;
		int first = BitConverter.ToInt32(this.recordData, 18);
		int second = BitConverter.ToInt32(this.recordData, 22);
		// If either field is non-zero, no entry is added.
		if (first != 0 || second != 0)
		{
			return;
		}
		int nameCount = BitConverter.ToInt32(this.recordData, 26);
		int dateCount = BitConverter.ToInt32(this.recordData, 30);
		ConditionCollection conditions = new ConditionCollection();
		for (int i = 0; i < nameCount; i++)
		{
			this.recordType = reader.ReadUInt16(this.headerBuffer);
			if (this.recordType != 2175)
			{
				// A record of another type is stepped back over for the caller, and the conditions
				// gathered so far are dropped without adding the entry.
				reader.SkipBytes(-2);
				return;
			}
			this.ReadRecordPayload(reader);
			byte kind = this.recordData[12];
			if (kind == 6)
			{
				// Only kind 6 with subtype 2 adds a name; byte 14 gives its length in characters
				// and byte 22 picks ASCII or UTF-16.
				if (this.recordData[13] == 2)
				{
					if (this.recordData[22] == 0)
					{
						conditions.AddName(Encoding.ASCII.GetString(this.recordData, 23, this.recordData[14]));
					}
					else
					{
						conditions.AddName(Encoding.Unicode.GetString(this.recordData, 23, this.recordData[14] * 2));
					}
				}
			}
			else if (kind == 12)
			{
				conditions.IsDirty = true;
			}
		}
		for (int j = 0; j < dateCount; j++)
		{
			this.recordType = reader.ReadUInt16(this.headerBuffer);
			if (this.recordType != 2175)
			{
				reader.SkipBytes(-2);
				return;
			}
			this.ReadRecordPayload(reader);
			DateSpec date = new DateSpec();
			date.Year(BitConverter.ToInt16(this.recordData, 12));
			date.Month(BitConverter.ToInt16(this.recordData, 14));
			date.Day(BitConverter.ToInt32(this.recordData, 16));
			date.Hour(BitConverter.ToInt16(this.recordData, 20));
			date.Minute(BitConverter.ToInt16(this.recordData, 22));
			date.Second(BitConverter.ToInt16(this.recordData, 24));
			// Values 1–5 pick a unit, and any other value, 0 included, becomes Second.
			switch (this.recordData[32])
			{
			case 1:
				date.Kind(TableStyleKind.Year);
				break;
			case 2:
				date.Kind(TableStyleKind.Month);
				break;
			case 3:
				date.Kind(TableStyleKind.Day);
				break;
			case 4:
				date.Kind(TableStyleKind.Hour);
				break;
			case 5:
				date.Kind(TableStyleKind.Minute);
				break;
			default:
				date.Kind(TableStyleKind.Second);
				break;
			}
			conditions.AddItem(date);
		}
		entry.SetValue(conditions);
		entry.SetKind(ChartType2.Values);
		state.CellStore().AddRecord(entry);
	}

	/// <summary>
	/// Finds the first drawing object in CurrentSheet.Sorting() whose ZOrder equals bytes 6–7. If
	/// it is a ShapeWrapper, its target gets span, width and label from the record; otherwise
	/// nothing changes.
	/// </summary>
	private void ReadFormulaBlock(BinaryRecordReader reader)
	{
		this.ReadRecordPayload(reader);
		int objectId = BitConverter.ToUInt16(this.recordData, 6);
		DrawingObject found = null;
		IEnumerator enumerator = this.CurrentSheet.Sorting().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DrawingObject drawingObject = (DrawingObject)enumerator.Current;
				if (drawingObject.ZOrder == objectId)
				{
					found = drawingObject;
					break;
				}
			}
		}
		finally
		{
			// Disposes the enumerator the way a foreach loop would.
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		if (found != null)
		{
			if (found is ShapeWrapper)
			{
				CellEntry2 target = ((ShapeWrapper)(object)found).GetTarget();
				target.Span = BitConverter.ToUInt16(this.recordData, 0);
				target.Width = this.recordData[2];
				target.IsSpanned = true;
				// Length in characters; byte 10 picks ASCII or UTF-16.
				int length = BitConverter.ToUInt16(this.recordData, 8);
				if (this.recordData[10] == 0)
				{
					string value = Encoding.ASCII.GetString(this.recordData, 11, length);
					target.Label = value;
					return;
				}
				string text = Encoding.Unicode.GetString(this.recordData, 11, length * 2);
				target.Label = text;
			}
		}
	}

	private void ReadContinuedRecords(BinaryRecordReader reader)
	{
		ArrayList arrayList = new ArrayList();
		// Steps back over the type already read so ReadContinuation reads the whole record, header
		// included.
		reader.SkipBytes(-2);
		this.ReadContinuation(reader);
		arrayList.Add(this.recordData);
		// Bytes 8–11 hold the total data length, and the first record counts its length minus 12.
		// With a total of 100 and a 62-byte first record, 50 remain, and a 34-byte continuation
		// takes off 30.
		int firstLength = this.recordData.Length - 12;
		int remaining = BitConverter.ToInt32(this.recordData, 8);
		remaining -= firstLength;
		while (remaining > 0)
		{
			this.ReadContinuation(reader);
			short type = BitConverter.ToInt16(this.recordData, 0);
			// Only types 233 and 60 may continue the data; anything else throws.
			if (type != 233 && type != 60)
			{
				throw new IOException("ContinueRecord");
			}
			arrayList.Add(this.recordData);
			remaining -= this.recordData.Length - 4;
		}
		this.CurrentSheet.SetNames(arrayList);
	}

	private void ReadStringRecord3(BinaryRecordReader reader)
	{
		this.ReadRecordPayload(reader);
		// A non-zero byte 2 decodes the rest as UTF-16; otherwise StringCodec.ReadUnicodeString
		// reads it.
		if (this.recordData[2] != 0)
		{
			this.CurrentSheet.SetTabName(Encoding.Unicode.GetString(this.recordData, 3, this.recordData.Length - 3));
			return;
		}
		this.CurrentSheet.SetTabName(StringCodec.ReadUnicodeString(this.recordData, 3, this.recordData.Length - 3));
	}

	private void ReadEmbeddedSheet(BinaryRecordReader reader)
	{
		WorkbookRecordParser parser = new WorkbookRecordParser();
		// Passes this parser, the shared context, the sheet and the reader to a new
		// WorkbookRecordParser.
		parser.Process(this.context, this.CurrentSheet, this, reader);
	}

	private void ReadRowRecords(BinaryRecordReader reader)
	{
		// The sheet's AutoFilter list is created the first time it is needed.
		if (this.CurrentSheet.AutoFilter() == null)
		{
			this.CurrentSheet.SetAutoFilter(new EntryList7(this.CurrentSheet));
		}
		this.ReadRecordPayload(reader);
		CellSelection selection = new CellSelection(this.recordData[0]);
		selection.Kind2 = this.recordData[0];
		selection.Row2 = BitConverter.ToUInt16(this.recordData, 1);
		selection.Column2 = BitConverter.ToInt16(this.recordData, 3);
		selection.Index2 = BitConverter.ToUInt16(this.recordData, 5);
		int offset = 9;
		// Ranges are 6 bytes each from byte 9, and fewer than 6 trailing bytes are ignored; a
		// 21-byte record gives ranges at 9 and 15.
		while (offset + 6 <= this.recordData.Length)
		{
			RangeBounds item = default(RangeBounds);
			item.FirstX = BitConverter.ToUInt16(this.recordData, offset);
			item.LastX = BitConverter.ToUInt16(this.recordData, offset + 2);
			item.FirstY = this.recordData[offset + 4];
			item.LastY = this.recordData[offset + 5];
			selection.Ranges2.Add(item);
			offset += 6;
		}
		this.CurrentSheet.AutoFilter().Add(selection);
	}

	/// <summary>
	/// Stores each following record as raw bytes in the sheet's Items list until one of four record
	/// types appears, which is left unread for the caller.
	/// </summary>
	private void ReadPreamble(BinaryRecordReader reader)
	{
		reader.SkipBytes(-2);
		if (this.CurrentSheet.Items() == null)
		{
			this.CurrentSheet.SetItems(new ArrayList());
		}
		while (true)
		{
			this.recordType = reader.ReadUInt16(this.headerBuffer);
			if (this.recordType == 442 || this.recordType == 10 || this.recordType == 239 || this.recordType == 432)
			{
				reader.SkipBytes(-2);
				return;
			}
			this.recordLength = reader.ReadUInt16(this.headerBuffer);
			// Steps back over the type and length so the stored array holds the 4-byte header too;
			// a length of 10 gives a 14-byte array.
			reader.SkipBytes(-4);
			this.recordData = new byte[this.recordLength + 4];
			reader.ReadBytes(this.recordData);
			this.CurrentSheet.Items().Add(this.recordData);
		}
	}
}
