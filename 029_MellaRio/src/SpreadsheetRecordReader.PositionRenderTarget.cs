using System;
using System.Drawing;
using System.IO;

internal partial class SpreadsheetRecordReader
{
	private void PositionRenderTarget(BinaryPart part)
	{
		ReadPayload();
		part.SetIsFixedCore(recordData[2] == 2);
		if (part.GetIsFixedCore())
			return;
		// chart read into SheetContext (.xls charts drawn to PDF/image): the settings' raw-units flag is held in no file; the scaled branch runs
#if MELLARIO_UNSETTLED_RAW_UNITS
		if (!Workbook.GetSettings().IsRawUnits())
#endif
		{
			part.StartIndex = (int)(part.GetBottom() / 4000f * blockIndex * 72f / Styles.GetHorizontalDpi() - BitConverter.ToInt32(recordData, 12));
			part.EndIndex = (int)(part.GetRight() / 4000f * endOffset * 72f / Styles.GetVerticalDpi() - BitConverter.ToInt32(recordData, 16));
			return;
		}
		part.StartIndex = (int)(part.GetBottomRaw() * blockIndex * 72f / (Styles.GetHorizontalDpi() * 4000) - BitConverter.ToInt32(recordData, 12));
		part.EndIndex = (int)(part.GetRightRaw() * endOffset * 72f / (Styles.GetHorizontalDpi() * 4000) - BitConverter.ToInt32(recordData, 16));
	}

	private void ApplyFrameGeometry(ViewNode node, bool readBounds)
	{
		if (readBounds)
		{
			ReadPayload();
			node.SetLeftRaw(BitConverter.ToInt16(recordData, 4));
			node.SetTopRaw(BitConverter.ToInt16(recordData, 8));
			node.SetBottomRaw(BitConverter.ToInt16(recordData, 12));
			node.SetRightRaw(BitConverter.ToInt16(recordData, 16));
			return;
		}
		reader.SkipBytes(22);
	}

	private void ReadCellStyle(StyledCell2 cell)
	{
		ReadPayload();
		IntQuad border = cell.Border;
		border.FirstValue = BitConverter.ToInt32(recordData, 8);
		border.SecondValue = BitConverter.ToInt32(recordData, 12);
		border.ThirdValue = BitConverter.ToInt32(recordData, 16);
		border.FourthValue = BitConverter.ToInt32(recordData, 20);
		cell.flags = BitConverter.ToUInt16(recordData, 24);

		if ((recordData[24] & 128) != 0)
		{
			cell.SetHandler(CellStyle3.Automatic);
		}
		else
		{
			switch (recordData[2])
			{
				case 1:
					cell.SetHandler(CellStyle3.Transparent);
					break;
				case 2:
					cell.SetHandler(CellStyle3.Opaque);
					break;
			}
		}

		ushort rotation = BitConverter.ToUInt16(recordData, 30);
		if (rotation == 255)
			cell.SetRotation(255);
		else if (rotation == 254)
			cell.linked = true;
		else if (rotation <= 90)
			cell.SetRotation(rotation);
		else
			cell.SetRotation(90 - rotation);

		switch (recordData[0])
		{
			case 1:
				cell.SetLeadingStyle(ItemKind.Left);
				break;
			case 2:
				cell.SetLeadingStyle(ItemKind.Center);
				break;
			case 3:
				cell.SetLeadingStyle(ItemKind.Right);
				break;
			case 4:
				cell.SetLeadingStyle(ItemKind.Justify);
				break;
			case 7:
				cell.SetLeadingStyle(ItemKind.Distributed);
				break;
		}

		switch (recordData[1])
		{
			case 1:
				cell.SetTrailingStyle(ItemKind.Top);
				break;
			case 2:
				cell.SetTrailingStyle(ItemKind.Center);
				break;
			case 3:
				cell.SetTrailingStyle(ItemKind.Bottom);
				break;
			case 4:
				cell.SetTrailingStyle(ItemKind.Justify);
				break;
			case 7:
				cell.SetTrailingStyle(ItemKind.Distributed);
				break;
		}

		if ((recordData[29] & 64) != 0)
			cell.SetAppearance(LockMode.LeftToRight);
		else if ((recordData[29] & 128) != 0)
			cell.SetAppearance(LockMode.RightToLeft);

		switch (recordData[28] & 15)
		{
			case 1:
				cell.Alignment = RecordKind3.OutsideEnd;
				break;
			case 2:
				cell.Alignment = RecordKind3.InsideEnd;
				break;
			case 3:
				cell.Alignment = RecordKind3.Center;
				break;
			case 4:
				cell.Alignment = RecordKind3.InsideBase;
				break;
			case 5:
				cell.Alignment = RecordKind3.Above;
				break;
			case 6:
				cell.Alignment = RecordKind3.Below;
				break;
			case 7:
				cell.Alignment = RecordKind3.Left;
				break;
			case 8:
				cell.Alignment = RecordKind3.Right;
				break;
			case 9:
				cell.Alignment = RecordKind3.BestFit;
				break;
			case 10:
				cell.pending = true;
				cell.Alignment = RecordKind3.Manual;
				break;
		}

		if ((recordData[24] & 1) != 0)
			cell.BackColor = Color.Empty;
		else
			cell.BackColor = ReadPaletteColor(recordData, 26);

		cell.flagged = (recordData[24] & 2) != 0;
	}

	private void DispatchRecord(CellEntry entry)
	{
		ReadIndexOffset(entry);
		int depth = 0;
		while (true)
		{
			recordId = reader.ReadUInt16(buffer);
			switch (recordId)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 4102:
					ReadRecord(entry);
					break;
				case 4109:
				{
					string text = ReadString();
					if (entry.CellValue() != null)
						entry.cellText = text;
					else
						entry.CellValue(text);
					break;
				}
				case 4147:
					depth++;
					WriteEndOfBlock();
					break;
				case 4148:
					WriteTerminator();
					depth--;
					if (depth == 0)
						return;
					break;
				case 4163:
					AssignStyleToEntry(entries.Count - 1);
					break;
				case 4165:
					ReadRowOffset(entry);
					Workbook.Records.Include(entry);
					entries.Add(new BufferState(entry, 0));
					break;
				case 4170:
					ReadRowEntries(entry);
					break;
				case 4177:
					ReadCellData(entry);
					break;
				default:
					recordLength = reader.ReadUInt16(buffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}

	private void AssignStyleToEntry(int index)
	{
		ReadPayload();
		int itemIndex = BitConverter.ToUInt16(recordData, 0);
		if (itemIndex == 65535)
			itemIndex = index;

		CellRef cellRef = Workbook.BinaryPart.Items.GetOrAdd(itemIndex);
		BufferState state = (BufferState)entries[index];
		state.OwnerToken = cellRef;
		if ((recordData[2] & 1) != 0)
		{
			cellRef.Finished = true;
			return;
		}

		StyledCell2 style = new StyledCell2(Styles, Workbook);
		int depth = 0;
		while (true)
		{
			recordId = reader.ReadUInt16(buffer);
			switch (recordId)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 4133:
					ReadRecordValue(style, false);
					break;
				case 4147:
					depth++;
					WriteEndOfBlock();
					break;
				case 4148:
					WriteTerminator();
					depth--;
					if (depth == 0)
					{
						style.WriteTo(cellRef);
						return;
					}
					break;
				default:
					recordLength = reader.ReadUInt16(buffer);
					reader.SkipBytes(recordLength);
					break;
			}
		}
	}

	private void ReadRowEntries(CellEntry entry)
	{
		ReadPayload();
		int index = BitConverter.ToUInt16(recordData, 0) - 1;
		if (index < 0)
			throw new CriteriaException(StatusCode.InvalidData, "");
		BufferState state;
		if (index < entries.Count)
		{
			state = (BufferState)entries[index];
			if (state.Flags != 0)
				throw new CriteriaException(StatusCode.InvalidData, "");

			CellEntry owner = (CellEntry)state.Payload;
			recordId = reader.ReadUInt16(buffer);
			if (recordId == 4171)
			{
				ReadCellFormat(owner, entry, null);
				mergeCount++;
				return;
			}
			if (recordId == 4187)
			{
				ReadCellValue(owner, entry, null);
				return;
			}
			reader.SkipBytes(-2);
			return;
		}

		recordId = reader.ReadUInt16(buffer);
		if (recordId == 4171)
		{
			state = new BufferState(entry, 1);
			ReadPayload();
			state.Data = recordData;
			state.Offset = index;
			entries.Add(state);
			return;
		}
		if (recordId == 4187)
		{
			state = new BufferState(entry, 2);
			ReadPayload();
			state.Data = recordData;
			state.Offset = index;
			entries.Add(state);
			return;
		}
		reader.SkipBytes(-2);
	}

	private void ReadCellValue(CellEntry owner, CellEntry source, BufferState state)
	{
		ReadPayload();
		bool vertical = true;
		ValueKind9 direction;
		switch (recordData[0])
		{
			case 1:
				vertical = false;
				direction = ValueKind9.Plus;
				break;
			case 2:
				vertical = false;
				direction = ValueKind9.Minus;
				break;
			case 3:
				direction = ValueKind9.Plus;
				break;
			case 4:
				direction = ValueKind9.Minus;
				break;
			default:
				return;
		}

		CellFormulaSettings settings = vertical ? owner.SecondaryFormulaSettings : owner.PrimaryFormulaSettings;
		if (state != null)
		{
			state.Payload = settings;
		}
		else
		{
			state = new BufferState(settings, 2);
			entries.Add(state);
		}
		state.IsComplete = direction == ValueKind9.Plus;

		if (settings.Alignment != ValueKind9.None && settings.Alignment != direction && settings.Enabled == vertical)
		{
			settings.SetAlignment(ValueKind9.Both);
			if (settings.Kind != EdgeCode.Custom)
				return;
			switch (direction)
			{
				case ValueKind9.Minus:
					settings.ArrayFormula = source.Formula();
					return;
				case ValueKind9.Plus:
					settings.Formula = source.Formula();
					return;
			}
			return;
		}

		settings.SetAlignment(direction);
		switch (recordData[1])
		{
			case 1:
				settings.Kind = EdgeCode.Percentage;
				break;
			case 2:
				settings.Kind = EdgeCode.FixedValue;
				break;
			case 3:
				settings.Kind = EdgeCode.StandardDeviation;
				break;
			case 4:
				settings.Kind = EdgeCode.Custom;
				break;
			case 5:
				settings.Kind = EdgeCode.StandardError;
				break;
		}
		settings.Locked = recordData[2] == 1;
		settings.SetWidth(BitConverter.ToDouble(recordData, 4));
		settings.CopyFrom(source.MinBound);
		if (settings.Kind != EdgeCode.Custom)
			return;

		switch (direction)
		{
			case ValueKind9.Minus:
				settings.ArrayFormula = source.Formula();
				break;
			case ValueKind9.Plus:
				settings.Formula = source.Formula();
				break;
		}
	}

	private void ProcessAllEntries()
	{
		for (int i = 0; i < entries.Count; i++)
		{
			BufferState entry = (BufferState)entries[i];
			if (entry.Flags == 0 || entry.Data == null)
				continue;
			if (entry.Offset < 0 || entry.Offset >= entries.Count)
				continue;

			BufferState owner = (BufferState)entries[entry.Offset];
			if (owner.Flags != 0)
				continue;

			switch (entry.Flags)
			{
				case 1:
					ReadCellFormat((CellEntry)owner.Payload, (CellEntry)entry.Payload, entry);
					break;
				case 2:
					ReadCellValue((CellEntry)owner.Payload, (CellEntry)entry.Payload, entry);
					break;
			}
		}
	}
}
