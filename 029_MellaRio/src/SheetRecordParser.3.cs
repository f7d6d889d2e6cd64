/*
 * Decodes individual binary records into the workbook model that is reached through aeny, and into
 * cells returned by LookupCell. Each reader first calls ReadPayload, which fills the shared
 * payload buffer, and then takes little-endian fields from fixed offsets in it. Some readers look
 * ahead by reading the next record id into recordId. If that id continues the current record, they
 * consume it too. Otherwise they call SeekRelative(-2), so the caller reads that id again and
 * dispatches it normally.
 */
using System;
using System.Collections;
using System.Text;

internal partial class SheetRecordParser
{
	#region Methods

	/// <summary>
	/// Names an entry in the style table. The top bit of the first word marks a built-in entry, and
	/// the low 12 bits give the index. For example, 0x8003 gives index 3 and built-in; if style[2]
	/// is 1 and style[3] is 2, the name is " Row 2".
	/// </summary>
	private void ReadStringRecord(byte[] style)
	{
		int xf = BitConverter.ToUInt16(style, 0);
		int isBuiltIn = xf & 0x8000;
		xf &= 0x0FFF;
		string def = "";
		if (isBuiltIn != 0)
		{
			switch (style[2])
			{
				case 1:
					def = " Row " + style[3].ToString();
					break;

				case 2:
					def = " Column " + style[3].ToString();
					break;

				default:
					break;
			}
		}
		else
		{
			// A user-defined entry whose byte 2 is zero gets no name.
			if (style[2] == 0)
				return;
			// A nonzero byte 4 means the name is UTF-16 from offset 5. Otherwise each byte is
			// widened to a UTF-16 unit with a zero high byte, so an 8-byte record yields 3
			// characters in a 6-byte buffer.
			if (style[4] != 0)
			{
				def = Encoding.Unicode.GetString(style, 5, style.Length - 5);
			}
			else
			{
				byte[] pData = new byte[2 * style.Length - 10];
				for (int i = 0; i < style.Length - 5; i++)
					pData[2 * i] = style[i + 5];
				def = Encoding.Unicode.GetString(pData);
			}
		}

		// An empty result leaves the entry unregistered and unnamed.
		if (def == null || def == "")
			return;

		SheetShape entry = aeny.GetStyleEntries()[xf];
		aeny.GetStyleRegistry().Register(entry);
		entry.RawName(def);
	}

	/// <summary>
	/// chunkList is created only once and then grows across calls. The first payload and every
	/// directly following record with id 659 are appended to it in order.
	/// </summary>
	private void ReadContinuedRecords2(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		if (chunkList == null)
			chunkList = new ArrayList();
		chunkList.Add(payload);
		recordId = reader.ReadUInt16(headerBuffer);
		while (recordId == 659)
		{
			ReadPayload(reader);
			chunkList.Add(payload);
			recordId = reader.ReadUInt16(headerBuffer);
		}
		reader.SeekRelative(-2);
	}

	/// <summary>
	/// The name and description lengths, at offsets 16 and 18, count UTF-16 characters. The text
	/// itself starts at offset 20 and runs name first, then description.
	/// </summary>
	private void ReadNameRecord(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		Container container = aeny.GetContainer();
		int nameLength = BitConverter.ToUInt16(payload, 16);
		int descriptionLength = BitConverter.ToUInt16(payload, 18);
		int pos = 20;
		container.Name = Encoding.Unicode.GetString(payload, pos, nameLength * 2);
		if (container.Name != null)
			pos += nameLength * 2;
		container.Description = Encoding.Unicode.GetString(payload, pos, descriptionLength * 2);
		recordId = reader.ReadUInt16(headerBuffer);
		ushort nextId = recordId;
		// A following record with id 2191 belongs to this name and is consumed by
		// ReadNameExtension. Any other id is pushed back.
		if (nextId == 2191)
		{
			ReadNameExtension(reader);
			return;
		}
		reader.SeekRelative(-2);
	}

	/// <summary>
	/// Builds a condition cursor from three 32-bit fields at offsets 12, 16 and 20. Any exception
	/// from decoding the code or building the cursor is swallowed, and then nothing is added.
	/// </summary>
	private void ReadSeriesRecord(ConditionalFormat format, BinaryStreamReader reader)
	{
		ReadPayload(reader);
		int code = BitConverter.ToInt32(payload, 12);
		int index = BitConverter.ToInt32(payload, 16);
		int position = BitConverter.ToInt32(payload, 20);
		try
		{
			ItemCursor cursor = new ItemCursor(format.Conditions, ByteCodec.Decode(code));
			cursor.Index(index);
			cursor.Position = position;
			format.Conditions.Add(cursor);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Unlike chunkList, auxPayloads is replaced on every call. It ends up holding this payload
	/// plus every directly following record with id 49.
	/// </summary>
	private void ReadSharedFormula(BinaryStreamReader reader)
	{
		auxPayloads = new ArrayList();
		ReadPayload(reader);
		auxPayloads.Add(payload);
		recordId = reader.ReadUInt16(headerBuffer);
		while (recordId == 49)
		{
			ReadPayload(reader);
			auxPayloads.Add(payload);
			recordId = reader.ReadUInt16(headerBuffer);
		}
		reader.SeekRelative(-2);
	}

	/// <summary>
	/// The font index is the current count, but it jumps by one once four fonts exist. Counts 0 to
	/// 3 give indices 0 to 3, and a count of 4 gives index 5.
	/// </summary>
	private void ReadTableRecord(byte[] data)
	{
		FontFormat font = new FontFormat(aeny, null, false);
		font.LoadFromBytes(data);
		if (aeny.GetFonts().Count <= 3)
			font.FontIndex(aeny.GetFonts().Count);
		else
			font.FontIndex(aeny.GetFonts().Count + 1);
		aeny.GetFonts().Add(font);
	}

	/// <summary>
	/// Loads window geometry from four words at offsets 0 to 6. Flag bits 0, 1, 3, 4 and 5 at byte
	/// 8 set the window's state, and the active sheet, first visible tab and tab ratio come from
	/// offsets 10, 12 and 16.
	/// </summary>
	private void ReadCellFormat(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		aeny.GetSettings().GetWindow().SetLeft((int)BitConverter.ToUInt16(payload, 0));
		aeny.GetSettings().GetWindow().SetTop((int)BitConverter.ToUInt16(payload, 2));
		aeny.GetSettings().GetWindow().SetWidth((int)BitConverter.ToUInt16(payload, 4));
		aeny.GetSettings().GetWindow().SetHeight((int)BitConverter.ToUInt16(payload, 6));
		byte flags = payload[8];
		aeny.GetSettings().GetWindow().SetHidden((flags & 1) != 0);
		aeny.GetSettings().GetWindow().SetMinimized((flags & 2) != 0);
		aeny.GetSettings().GetWindow().SetHorizontalScrollVisible((flags & 8) != 0);
		aeny.GetSettings().GetWindow().SetVerticalScrollVisible((flags & 16) != 0);
		aeny.GetSettings().GetWindow().SetTabsVisible((flags & 32) != 0);
		aeny.SetActiveSheetIndex((int)BitConverter.ToUInt16(payload, 10));
		aeny.SetFirstVisibleTab((int)BitConverter.ToUInt16(payload, 12));
		aeny.GetSettings().GetWindow().SetTabRatio((int)BitConverter.ToUInt16(payload, 16));
	}

	/// <summary>
	/// Applies every record in a run of id-24 records to the model, starting with the current one.
	/// </summary>
	private void ReadStyleRecord(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ApplyFormatPayload();
		recordId = reader.ReadUInt16(headerBuffer);
		while (recordId == 24)
		{
			ReadPayload(reader);
			ApplyFormatPayload();
			recordId = reader.ReadUInt16(headerBuffer);
		}
		reader.SeekRelative(-2);
	}

	/// <summary>
	/// Entries are 6 bytes each after a 2-byte count, laid out as index, first, last. Reversed
	/// bounds are swapped so that first is never greater than last before the range is stored.
	/// </summary>
	private void ReadPaletteEntries(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ushort count = BitConverter.ToUInt16(payload, 0);
		for (int i = 0; i < count; i++)
		{
			int index = BitConverter.ToUInt16(payload, 6 * i + 2);
			int first = BitConverter.ToUInt16(payload, 6 * i + 4);
			int last = BitConverter.ToUInt16(payload, 6 * i + 6);
			if (last < first)
			{
				int swap = first;
				first = last;
				last = swap;
			}
			RangeCollection table = auxiliaryRecords.GetFontTable();
			table.AddItem(index, first, last);
		}
	}

	/// <summary>
	/// Same layout and swap as ReadPaletteEntries, but the range goes to the style table with the
	/// index passed last.
	/// </summary>
	private void ReadPaletteEntriesAlt(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ushort count = BitConverter.ToUInt16(payload, 0);
		for (int i = 0; i < count; i++)
		{
			int index = BitConverter.ToUInt16(payload, 6 * i + 2);
			int first = BitConverter.ToUInt16(payload, 6 * i + 4);
			int last = BitConverter.ToUInt16(payload, 6 * i + 6);
			if (last < first)
			{
				int swap = first;
				first = last;
				last = swap;
			}
			FilterCollection table = auxiliaryRecords.GetStyleTable();
			table.AddRange(first, last, index);
		}
	}

	/// <summary>
	/// Sets up the cell and then peeks at the next id to pick up its trailing records. Id 519
	/// carries the text. Id 545 and id 566 may each be followed by 519. Id 1212 may be followed by
	/// 519 or 545. Any other id is pushed back for the caller.
	/// </summary>
	private void ReadCellRecord2(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ushort row = BitConverter.ToUInt16(payload, 0);
		ushort column = BitConverter.ToUInt16(payload, 2);
		ushort xf = BitConverter.ToUInt16(payload, 4);
		Cell3 cell = LookupCell((int)row, (int)column);
		cell.SetXfIndex((int)xf);
		cell.ParseRecord(payload, sharedState);
		recordId = reader.ReadUInt16(headerBuffer);
		ushort nextId = recordId;
		string text;

		if (nextId == 519)
		{
			text = ReadTextRun(reader);
			cell.AssignValue(text);
			return;
		}

		if (nextId == 545)
		{
			ReadPictureRecord(cell, reader);
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 519)
			{
				reader.SeekRelative(-2);
				return;
			}
			text = ReadTextRun(reader);
			cell.AssignValue(text);
			return;
		}

		if (nextId == 566)
		{
			ReadFormatBlock(cell, reader);
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 519)
			{
				reader.SeekRelative(-2);
				return;
			}
			// This text record is read in place rather than through ReadTextRun. Byte 2 chooses
			// UTF-16 or the single-byte code page 28591, and the characters start at offset 3.
			ReadPayload(reader);
			if (payload[2] != 0)
				text = Encoding.Unicode.GetString(payload, 3, payload.Length - 3);
			else
				text = Encoding.GetEncoding(28591).GetString(payload, 3, payload.Length - 3);
			cell.AssignValue(text);
			return;
		}

		if (nextId == 1212)
		{
			ReadBlipRecord(cell, reader);
			recordId = reader.ReadUInt16(headerBuffer);
			ushort followingId = recordId;
			if (followingId == 519)
			{
				text = ReadTextRun(reader);
				cell.AssignValue(text);
				return;
			}
			if (followingId == 545)
			{
				ReadPictureRecord(cell, reader);
				return;
			}
			reader.SeekRelative(-2);
			return;
		}

		reader.SeekRelative(-2);
	}

	/// <summary>
	/// The first word is the total character count, and byte 2 holds flags. Bit 0 clear means one
	/// byte per character, and bits 3 and 2 add 2 and 4 header bytes respectively. For example, a
	/// length of 13 with flags 0x08 gives offset 5 and count 8.
	/// </summary>
	internal string ReadTextRun(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		int remaining = BitConverter.ToUInt16(payload, 0);
		bool isCompressed = (payload[2] & 1) == 0;
		bool hasExtension = (payload[2] & 4) != 0;
		bool hasRuns = (payload[2] & 8) != 0;
		int offset = 3 + (hasRuns ? 2 : 0) + (hasExtension ? 4 : 0);
		int count = (recordLength - offset) / (isCompressed ? 1 : 2);
		// A header longer than the record makes count negative, and the method then returns null
		// without reading further.
		if (count < 0)
			return null;
		string text = StringCodec.Decode(payload, offset, isCompressed, count);
		remaining -= count;
		// The remaining characters come from following records with id 60 or 519, each having a
		// 1-byte flag header. A different id stops the loop, returns the partial text and is
		// pushed back.
		while (remaining > 0)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 60 && recordId != 519)
			{
				reader.SeekRelative(-2);
				return text;
			}
			ReadPayload(reader);
			isCompressed = (payload[0] & 1) == 0;
			offset = 1;
			count = (recordLength - offset) / (isCompressed ? 1 : 2);
			text += StringCodec.Decode(payload, offset, isCompressed, count);
			remaining -= count;
		}
		return text;
	}

	/// <summary>
	/// The start row and column are 16-bit values, while the end row and column are single bytes.
	/// Bytes from offset 12 to the end become the cell's picture data, and the cell's formula is
	/// flagged as an array.
	/// </summary>
	private void ReadPictureRecord(Cell3 cell, BinaryStreamReader reader)
	{
		ReadPayload(reader);
		CellRange7 range = default(CellRange7);
		range.StartRow = BitConverter.ToUInt16(payload, 0);
		range.StartColumn = BitConverter.ToUInt16(payload, 2);
		range.EndRow = payload[4];
		range.EndColumn = payload[5];
		byte[] data = new byte[recordLength - 12];
		Array.Copy(payload, 12, data, 0, data.Length);
		cell.Data(new PictureData(range, true, data));
		cell.Formula.SetIsArray(true);
	}

	private void ReadFormatBlock(Cell3 cell, BinaryStreamReader reader)
	{
		ReadPayload(reader);
		CellFormatRecord2 format = new CellFormatRecord2();
		CellRange7 range = default(CellRange7);
		range.StartRow = BitConverter.ToUInt16(payload, 0);
		range.StartColumn = BitConverter.ToUInt16(payload, 2);
		range.EndRow = payload[4];
		range.EndColumn = payload[5];
		format.Owner = range;
		format.Flags = payload[6];
		// Byte 6 chooses between three layouts: both corners at offsets 8 to 14, only the last
		// corner at 8 and 10, or only the first corner at 8 and 10.
		if (format.IsBold)
		{
			format.FirstRow = BitConverter.ToUInt16(payload, 8);
			format.FirstColumn = BitConverter.ToUInt16(payload, 10);
			format.LastRow = BitConverter.ToUInt16(payload, 12);
			format.LastColumn = BitConverter.ToUInt16(payload, 14);
		}
		else if (format.IsPlain())
		{
			format.LastRow = BitConverter.ToUInt16(payload, 8);
			format.LastColumn = BitConverter.ToUInt16(payload, 10);
		}
		else
		{
			format.FirstRow = BitConverter.ToUInt16(payload, 8);
			format.FirstColumn = BitConverter.ToUInt16(payload, 10);
		}
		cell.Info(format);
	}

	/// <summary>
	/// Shares the range layout of ReadPictureRecord. The data starts at offset 8 and is stored with
	/// the flag false, and the formula is left unchanged.
	/// </summary>
	private void ReadBlipRecord(Cell3 cell, BinaryStreamReader reader)
	{
		ReadPayload(reader);
		CellRange7 range = default(CellRange7);
		range.StartRow = BitConverter.ToUInt16(payload, 0);
		range.StartColumn = BitConverter.ToUInt16(payload, 2);
		range.EndRow = payload[4];
		range.EndColumn = payload[5];
		byte[] data = new byte[recordLength - 8];
		Array.Copy(payload, 8, data, 0, data.Length);
		cell.Data(new PictureData(range, false, data));
	}

	private void ReadFlagRecord(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ushort row = BitConverter.ToUInt16(payload, 0);
		byte column = payload[2];
		ushort xf = BitConverter.ToUInt16(payload, 4);
		byte value = payload[6];
		byte isError = payload[7];
		Cell3 cell = LookupCell((int)row, (int)column);
		cell.SetXfIndex((int)xf);
		// Byte 7 decides how byte 6 is read: as an error code when nonzero, or as a boolean
		// otherwise.
		if (isError != 0)
		{
			cell.AssignValue(ErrorConverter.FromCode(value));
			return;
		}
		bool flag = value != 0;
		cell.AssignValue(flag);
	}

	/// <summary>
	/// Only creates or looks up the cell and applies its XF index. No value is assigned.
	/// </summary>
	private void ReadIndexedRecord(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		ushort row = BitConverter.ToUInt16(payload, 0);
		byte column = payload[2];
		ushort xf = BitConverter.ToUInt16(payload, 4);
		Cell3 cell = LookupCell((int)row, (int)column);
		cell.SetXfIndex((int)xf);
	}

	/// <summary>
	/// Both words pass through ToOpcode before being stored as the window's horizontal offset and
	/// height.
	/// </summary>
	private void ReadCellReference(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		aeny.GetSettings().GetWindow().SetHorizontalOffset(ToOpcode((int)BitConverter.ToUInt16(payload, 0)));
		aeny.GetSettings().GetWindow().SetHeight(ToOpcode((int)BitConverter.ToUInt16(payload, 2)));
	}

	#endregion
}
