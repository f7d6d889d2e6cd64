using System;
using System.Collections;
using System.IO;
using System.Text;

internal partial class SheetRecordParser
{
#if AUTOFILTER_B
	// Out: B twin of RecordParser4.ReadCell ReadCell over CellRangeStyle; its column class is A's StyleEntry2; no caller.
	private void ParseCellRecord(BinaryStreamReader reader, CellRangeStyle range)
	{
		CellFormat8 filter = null;
		try
		{
			ReadPayload(reader);
			int column = BitConverter.ToUInt16(payload, 0);
			filter = new CellFormat8(column);
			filter.Flags = BitConverter.ToUInt16(payload, 2);
			int offset = 4;
			int textOffset = 24;
			bool undefined = false;
			byte type = payload[offset];
			switch (type)
			{
			case 0:
				undefined = true;
				break;
			case 2:
				filter.Value = NumberConverter.FromRk(BitConverter.ToInt32(payload, offset + 2));
				break;
			case 4:
				filter.Value = BitConverter.ToDouble(payload, offset + 2);
				break;
			case 6:
			{
				int length = payload[offset + 6];
				if (payload[textOffset] != 0)
				{
					filter.Value = Encoding.Unicode.GetString(payload, textOffset + 1, length * 2);
					textOffset += 1 + length * 2;
				}
				else
				{
					filter.Value = Encoding.ASCII.GetString(payload, textOffset + 1, length);
					textOffset += 1 + length;
				}
				break;
			}
			case 8:
				if (payload[offset + 3] != 1)
				{
					filter.Value = payload[offset + 2] == 1;
				}
				else
				{
					switch (payload[offset + 2])
					{
					case 0:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 7:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 15:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 23:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 29:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 36:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 42:
						filter.Value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					}
				}
				break;
			case 12:
				filter.ValueKind = ValueKind2.Equal;
				return;
			case 13:
				filter.ValueKind = ValueKind2.NotEqual;
				return;
			}
			if (!undefined)
			{
				switch (payload[offset + 1])
				{
				case 0:
					filter.ValueKind = ValueKind2.None;
					break;
				case 1:
					filter.ValueKind = ValueKind2.Less;
					break;
				case 2:
					filter.ValueKind = ValueKind2.Equal;
					break;
				case 3:
					filter.ValueKind = ValueKind2.LessOrEqual;
					break;
				case 4:
					filter.ValueKind = ValueKind2.Greater;
					break;
				case 5:
					filter.ValueKind = ValueKind2.NotEqual;
					break;
				case 6:
					filter.ValueKind = ValueKind2.GreaterOrEqual;
					break;
				}
			}
			offset += 10;
			type = payload[offset];
			switch (type)
			{
			case 0:
				return;
			case 2:
				filter.ResultValue = NumberConverter.FromRk(BitConverter.ToInt32(payload, offset + 2));
				break;
			case 4:
				filter.ResultValue = BitConverter.ToDouble(payload, offset + 2);
				break;
			case 6:
			{
				int length = payload[offset + 6];
				if (payload[textOffset] != 0)
				{
					filter.ResultValue = Encoding.Unicode.GetString(payload, textOffset + 1, length * 2);
					textOffset += 1 + length * 2;
				}
				else
				{
					filter.ResultValue = Encoding.ASCII.GetString(payload, textOffset + 1, length);
					textOffset += 1 + length;
				}
				break;
			}
			case 8:
				if (payload[offset + 3] != 1)
				{
					filter.ResultValue = payload[offset + 2] == 1;
				}
				else
				{
					switch (payload[offset + 2])
					{
					case 0:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 7:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 15:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 23:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 29:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 36:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					case 42:
						filter.ResultValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
						break;
					}
				}
				break;
			case 12:
				filter.ResultKind = ValueKind2.Equal;
				return;
			case 13:
				filter.ResultKind = ValueKind2.NotEqual;
				return;
			}
			switch (payload[offset + 1])
			{
			case 0:
				filter.ResultKind = ValueKind2.None;
				break;
			case 1:
				filter.ResultKind = ValueKind2.Less;
				break;
			case 2:
				filter.ResultKind = ValueKind2.Equal;
				break;
			case 3:
				filter.ResultKind = ValueKind2.LessOrEqual;
				break;
			case 4:
				filter.ResultKind = ValueKind2.Greater;
				break;
			case 5:
				filter.ResultKind = ValueKind2.NotEqual;
				break;
			case 6:
				filter.ResultKind = ValueKind2.GreaterOrEqual;
				break;
			}
		}
		finally
		{
			SheetCellState state = filter.ToRecord(range.FormatList);
			range.FormatList.Add(state);
			range.Modified = false;
		}
	}
#endif

#if AUTOFILTER_B
	// Out: B twin of RecordParser4.ReadCell ReadStyle over CellRangeStyle; its column class is A's StyleEntry2; no caller.
	private void ParseDataRecord(BinaryStreamReader reader, CellRangeStyle range)
	{
		ReadPayload(reader);
		int column = BitConverter.ToUInt16(payload, 12);
		SheetCellState state = new SheetCellState(range.Formats, column);
		state.Suppressed = BitConverter.ToInt32(payload, 14) == 1;
		int filterType = BitConverter.ToInt32(payload, 18);
		int customType = BitConverter.ToInt32(payload, 22);
		if (filterType != 0 || customType != 0)
		{
			return;
		}
		int criteriaCount = BitConverter.ToInt32(payload, 26);
		int groupingCount = BitConverter.ToInt32(payload, 30);
		ElementCollection3 items = new ElementCollection3();
		for (int i = 0; i < criteriaCount; i++)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 2175)
			{
				reader.SeekRelative(-2);
				return;
			}
			ReadPayload(reader);
			byte type = payload[12];
			if (type == 6)
			{
				if (payload[13] == 2)
				{
					if (payload[22] != 0)
					{
						items.AddName(Encoding.Unicode.GetString(payload, 23, payload[14] * 2));
					}
					else
					{
						items.AddName(Encoding.ASCII.GetString(payload, 23, payload[14]));
					}
				}
			}
			else if (type == 12)
			{
				items.IsActive(true);
			}
		}
		for (int j = 0; j < groupingCount; j++)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId != 2175)
			{
				reader.SeekRelative(-2);
				return;
			}
			ReadPayload(reader);
			Element2 element = new Element2();
			element.Year = BitConverter.ToInt16(payload, 12);
			element.Month = BitConverter.ToInt16(payload, 14);
			element.Day = BitConverter.ToInt32(payload, 16);
			element.Hour = BitConverter.ToInt16(payload, 20);
			element.Minute = BitConverter.ToInt16(payload, 22);
			element.Second = BitConverter.ToInt16(payload, 24);
			byte grouping = payload[32];
			switch (grouping)
			{
			case 1:
				element.Grouping = AttributeKind2.Month;
				break;
			case 2:
				element.Grouping = AttributeKind2.Day;
				break;
			case 3:
				element.Grouping = AttributeKind2.Hour;
				break;
			case 4:
				element.Grouping = AttributeKind2.Minute;
				break;
			case 5:
				element.Grouping = AttributeKind2.Second;
				break;
			default:
				element.Grouping = AttributeKind2.Year;
				break;
			}
			items.AddElement(element);
		}
		state.Content(items);
		state.Kind = CellChangeKind.ValueList;
		range.FormatList.Add(state);
	}
#endif

	private void ParseLabelRecords(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		int num = BitConverter.ToUInt16(payload, 6);
		CellStyle9 found = null;
		foreach (CellStyle9 item in Target.GetShapes())
		{
			if (item.GetStyle() == num)
			{
				found = item;
				break;
			}
		}
		if (found == null || !((object)found is ContentNode))
		{
			return;
		}
		CellFormat5 cellFormat = ((ContentNode)(object)found).Content;
		cellFormat.Row = BitConverter.ToUInt16(payload, 0);
		cellFormat.Column = payload[2];
		cellFormat.Initialized = true;
		int num2 = BitConverter.ToUInt16(payload, 8);
		if (payload[10] == 0)
		{
			cellFormat.Author = Encoding.ASCII.GetString(payload, 11, num2);
			return;
		}
		cellFormat.Author = Encoding.Unicode.GetString(payload, 11, num2 * 2);
	}

	private void ReadContinuedRecords3(BinaryStreamReader reader)
	{
		ArrayList arrayList = new ArrayList();
		reader.SeekRelative(-2);
		WriteRecordId(reader);
		arrayList.Add(payload);
		int num2 = payload.Length - 12;
		int num = BitConverter.ToInt32(payload, 8);
		num -= num2;
		while (num > 0)
		{
			WriteRecordId(reader);
			int num3 = BitConverter.ToInt16(payload, 0);
			if (num3 != 233 && num3 != 60)
			{
				throw new IOException("Invalid conditional formatting record");
			}
			arrayList.Add(payload);
			num -= payload.Length - 4;
		}
		Target.SetContinuedRecords(arrayList);
	}

	private void ParseStringRecord(BinaryStreamReader reader)
	{
		ReadPayload(reader);
		if (payload[2] == 0)
		{
			Target.SetCodeName(StringCodec.Decode(payload, 3, payload.Length - 3));
		}
		else
		{
			Target.SetCodeName(Encoding.Unicode.GetString(payload, 3, payload.Length - 3));
		}
	}

	private void ProcessSubRecord(BinaryStreamReader reader)
	{
		RecordParser recordParser = new RecordParser();
		recordParser.Parse(aeny, Target, this, reader);
	}

	private void ParseCellBlocks(BinaryStreamReader reader)
	{
		if (Target.GetSelections() == null)
		{
			Target.SetSelections(new CellRecordList2(Target));
		}
		ReadPayload(reader);
		SelectionRegions regions = new SelectionRegions(payload[0]);
		regions.DataFlags(payload[0]);
		regions.FirstRow(BitConverter.ToUInt16(payload, 1));
		regions.FirstColumn(BitConverter.ToInt16(payload, 3));
		regions.CurrentIndex(BitConverter.ToUInt16(payload, 5));
		int num2 = 9;
		while (num2 + 6 <= payload.Length)
		{
			CellRange7 item = default(CellRange7);
			item.StartRow = BitConverter.ToUInt16(payload, num2);
			item.StartColumn = BitConverter.ToUInt16(payload, num2 + 2);
			item.EndRow = payload[num2 + 4];
			item.EndColumn = payload[num2 + 5];
			regions.Ranges.Add(item);
			num2 += 6;
		}
		Target.GetSelections().Add(regions);
	}

	private void ReadRecordPayload(BinaryStreamReader reader)
	{
		reader.SeekRelative(-2);
		if (Target.GetUnparsedRecords() == null)
		{
			Target.SetUnparsedRecords(new ArrayList());
		}
		while (true)
		{
			recordId = reader.ReadUInt16(headerBuffer);
			if (recordId == 442 || recordId == 10 || recordId == 239 || recordId == 432)
			{
				break;
			}
			recordLength = reader.ReadUInt16(headerBuffer);
			reader.SeekRelative(-4);
			payload = new byte[recordLength + 4];
			reader.ReadBytes(payload);
			Target.GetUnparsedRecords().Add(payload);
		}
		reader.SeekRelative(-2);
	}
}
