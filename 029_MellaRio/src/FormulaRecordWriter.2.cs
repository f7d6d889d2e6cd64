/*
 * Serializes one rule object into a fixed-layout little-endian byte record held in the inherited
 * data array. WriteRecord first picks a condition type and totals the record size from per-kind
 * helpers, then allocates the array once. It then writes header fields, the reader's payload and
 * item list, the parsed formulas, a kind code, a 17-byte header and finally the kind-specific
 * body. Each Get...Size helper must count exactly the bytes its Write... counterpart advances,
 * every writer returns the next free offset, and skipped bytes rely on the new array being
 * zero-filled.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaRecordWriter : PacketBase
{
	/// <summary>
	/// Set at the start of WriteRecord and read by AppendLocation, so error messages built there
	/// only describe a record once WriteRecord has begun.
	/// </summary>
	private FormulaRecord2 formula;

	internal FormulaRecordWriter()
	{
		Tag((short)2170);
	}

	/// <summary>
	/// Computes the whole length first because the array is allocated once: 18, plus the kind's
	/// body, the formula bytes, the reader's serialized size and 24 more. Token kinds without a
	/// case here, such as the text or time-period kinds, fall to the default and are written as an
	/// expression formula.
	/// </summary>
	internal void WriteRecord(SegmentReader reader)
	{
		formula = reader.Source;
		int size = 18;
		byte[] formula1 = null;
		byte[] formula2 = null;
		byte conditionType;
		switch (formula.TokenKind())
		{
			// Only this condition type carries a comparison operator and up to two formulas, and
			// RecomputeParsed is called before either formula is read.
			case TokenKind.CellValue:
				conditionType = 1;
				formula.RecomputeParsed();
				formula1 = formula.ParsedFormula();
				formula2 = formula.AltParsedFormula();
				break;
			case TokenKind.ColorScale:
				conditionType = 3;
				size += GetColorScaleSize(formula.FunctionNode());
				break;
			case TokenKind.DataBar:
				conditionType = 4;
				size += GetDataBarSize(formula.ReferenceNode());
				break;
			case TokenKind.IconSet:
				conditionType = 6;
				size += GetIconSetSize(formula.Nodes());
				break;
			case TokenKind.TopBottom:
				conditionType = 5;
				size += 6;
				break;
			case TokenKind.Expression:
			default:
				conditionType = 2;
				// Uses formula bytes already supplied by the reader and recomputes only when there
				// are none.
				if (reader.Data == null)
				{
					formula.RecomputeParsed();
					formula1 = formula.ParsedFormula();
				}
				else
				{
					formula1 = reader.Data;
				}
				break;
		}
		// The first two bytes of each formula array are not stored, so each adds Length - 2; a
		// 10-byte array adds 8. The second formula counts only when the first exists.
		if (formula1 != null)
		{
			size += formula1.Length - 2;
			if (formula2 != null)
			{
				size += formula2.Length - 2;
			}
		}
		size += reader.GetSerializedSize();
		size += 24;
		Size((short)size);
		data = new byte[size];
		// These two bytes equal the tag 2170 in little-endian order (122 + 8 * 256); bytes 2 to 11
		// stay zero.
		data[0] = 122;
		data[1] = 8;
		int offset = 12;
		data[offset] = conditionType;
		data[offset + 1] = CellRecordWriter3.ToTypeCode(conditionType == 1 ? formula.Kind() : MellaRio.ComparisonOperatorType.None);
		offset += 2;
		if (formula1 != null)
		{
			// The two lengths take four bytes either way; a missing second formula leaves its
			// length zero.
			Array.Copy(BitConverter.GetBytes((short)(formula1.Length - 2)), 0, data, offset, 2);
			if (formula2 != null)
			{
				Array.Copy(BitConverter.GetBytes((short)(formula2.Length - 2)), 0, data, offset + 2, 2);
			}
		}
		offset += 4;
		// Writes a length-prefixed block of the reader's payload and item list; when both are
		// absent it still advances 6 bytes.
		offset = WriteArrayConstant(reader.binaryData, reader.records, data, offset);
		if (formula1 != null)
		{
			Array.Copy(formula1, 2, data, offset, formula1.Length - 2);
			offset += formula1.Length - 2;
			if (formula2 != null)
			{
				Array.Copy(formula2, 2, data, offset, formula2.Length - 2);
				offset += formula2.Length - 2;
			}
		}
		// Two bytes are skipped, then one flag byte holds 2 when the record is marked, otherwise
		// 0.
		offset += 2;
		if (formula.IsMarked())
		{
			data[offset] = 2;
		}
		offset++;
		Array.Copy(BitConverter.GetBytes((ushort)formula.Depth()), 0, data, offset, 2);
		offset += 2;
		Array.Copy(BitConverter.GetBytes((ushort)GetPtgCode(formula)), 0, data, offset, 2);
		offset += 2;
		// Always advances 17 bytes; the body written after it must match the size added in the
		// first switch, and CellValue and Expression write no body.
		offset = WriteFormulaHeader(formula, data, offset);
		switch (formula.TokenKind())
		{
			case TokenKind.ColorScale:
				offset = WriteColorScale(formula.FunctionNode(), data, offset);
				break;
			case TokenKind.DataBar:
				offset = WriteDataBar(formula.ReferenceNode(), data, offset);
				break;
			case TokenKind.IconSet:
				offset = WriteIconSet(formula.Nodes(), data, offset);
				break;
			case TokenKind.TopBottom:
				offset = WriteTopFilter(formula.Options(), data, offset);
				break;
		}
	}

	/// <summary>
	/// Reserves a 4-byte length, then copies the payload and the optional item list after it. For
	/// items it leaves two zero bytes, writes 0xFF 0xFF and two more zero bytes, then a ushort
	/// count and the items. The length counts bytes after the prefix, so a 10-byte payload with no
	/// items stores 10 and returns start + 10.
	/// </summary>
	internal static int WriteArrayConstant(FlagRecordWriter data, MellaRio.Core.Spreadsheet.Collections.RecordCollection3 items, byte[] buffer, int offset)
	{
		offset += 4;
		int start = offset;
		if (data != null)
		{
			Array.Copy(data.Payload(), 0, buffer, offset, (int)data.Size());
			offset += data.Size();
		}
		if (items != null)
		{
			buffer[offset + 2] = 255;
			buffer[offset + 3] = 255;
			offset += 6;
			Array.Copy(BitConverter.GetBytes((ushort)items.Count), 0, buffer, offset, 2);
			offset += 2;
			offset = SizeEncoder.WriteItems(items, buffer, offset);
		}
		// Nothing was written, so two more bytes are skipped and the length prefix is left as
		// whatever the buffer held, zero for a new array.
		if (offset <= start)
		{
			offset += 2;
			return offset;
		}
		Array.Copy(BitConverter.GetBytes(offset - start), 0, buffer, start - 4, 4);
		return offset;
	}

	/// <summary>
	/// Maps the token kind, and for two kinds a sub-value, to a numeric code; any unlisted kind or
	/// time-period value yields 1, the same code as Expression, and the four text-matching kinds
	/// share 8.
	/// </summary>
	internal static int GetPtgCode(FormulaRecord2 record)
	{
		switch (record.TokenKind())
		{
			case TokenKind.CellValue:
				return 0;
			case TokenKind.Expression:
				return 1;
			case TokenKind.ColorScale:
				return 2;
			case TokenKind.DataBar:
				return 3;
			case TokenKind.IconSet:
				return 4;
			case TokenKind.TopBottom:
				return 5;
			case TokenKind.UniqueValues:
				return 7;
			case TokenKind.DuplicateValues:
				return 27;
			case TokenKind.ContainsText:
			case TokenKind.NotContainsText:
			case TokenKind.BeginsWith:
			case TokenKind.EndsWith:
				return 8;
			case TokenKind.ContainsBlanks:
				return 9;
			case TokenKind.NotContainsBlanks:
				return 10;
			case TokenKind.ContainsErrors:
				return 11;
			case TokenKind.NotContainsErrors:
				return 12;
			case TokenKind.TimePeriod:
				switch (record.ValueType())
				{
					case ValueKind2.Today:
						return 15;
					case ValueKind2.Yesterday:
						return 17;
					case ValueKind2.Tomorrow:
						return 16;
					case ValueKind2.Last7Days:
						return 18;
					case ValueKind2.ThisMonth:
						return 24;
					case ValueKind2.LastMonth:
						return 19;
					case ValueKind2.NextMonth:
						return 20;
					case ValueKind2.ThisWeek:
						return 21;
					case ValueKind2.LastWeek:
						return 23;
					case ValueKind2.NextWeek:
						return 22;
				}
				return 1;
			case TokenKind.AboveAverage:
			{
				// The two flags choose among four codes: expanded and hidden 29, expanded only 25,
				// hidden only 30, neither 26.
				OutlineState state = record.Attributes();
				if (state.Expanded)
				{
					return state.Hidden ? 29 : 25;
				}
				return state.Hidden ? 30 : 26;
			}
		}
		return 1;
	}

	/// <summary>
	/// Writes the byte 16 and then a 16-byte block, always returning offset + 17, so kinds that
	/// fill nothing leave the block zero. The time-period codes here differ from those in
	/// GetPtgCode, and an unlisted value writes 0.
	/// </summary>
	internal static int WriteFormulaHeader(FormulaRecord2 record, byte[] buffer, int offset)
	{
		buffer[offset] = 16;
		offset++;
		switch (record.TokenKind())
		{
			case TokenKind.TopBottom:
			{
				ViewSettings settings = record.Options();
				// Bit 0 is set when not visible and bit 1 when enabled; the limit follows as a
				// 16-bit value, so values outside short range are truncated.
				byte flags = 0;
				if (!settings.IsVisible)
				{
					flags |= 1;
				}
				if (settings.IsEnabled)
				{
					flags |= 2;
				}
				buffer[offset] = flags;
				Array.Copy(BitConverter.GetBytes((short)settings.Limit), 0, buffer, offset + 1, 2);
				break;
			}
			case TokenKind.ContainsText:
				buffer[offset] = 0;
				break;
			case TokenKind.NotContainsText:
				buffer[offset] = 1;
				break;
			case TokenKind.BeginsWith:
				buffer[offset] = 2;
				break;
			case TokenKind.EndsWith:
				buffer[offset] = 3;
				break;
			case TokenKind.TimePeriod:
			{
				short period = 0;
				switch (record.ValueType())
				{
					case ValueKind2.Today:
						period = 0;
						break;
					case ValueKind2.Yesterday:
						period = 1;
						break;
					case ValueKind2.Tomorrow:
						period = 6;
						break;
					case ValueKind2.Last7Days:
						period = 2;
						break;
					case ValueKind2.ThisMonth:
						period = 9;
						break;
					case ValueKind2.LastMonth:
						period = 5;
						break;
					case ValueKind2.NextMonth:
						period = 8;
						break;
					case ValueKind2.ThisWeek:
						period = 3;
						break;
					case ValueKind2.LastWeek:
						period = 4;
						break;
					case ValueKind2.NextWeek:
						period = 7;
						break;
				}
				Array.Copy(BitConverter.GetBytes(period), 0, buffer, offset, 2);
				break;
			}
			case TokenKind.AboveAverage:
			{
				OutlineState state = record.Attributes();
				Array.Copy(BitConverter.GetBytes((short)state.Level), 0, buffer, offset, 2);
				break;
			}
		}
		return offset + 16;
	}

	/// <summary>
	/// The 22 bytes match WriteDataBar's fixed part: 3 skipped bytes, a flag byte, two constant
	/// bytes and a 16-byte color; each value object adds its own size.
	/// </summary>
	private int GetDataBarSize(ArrayToken bar)
	{
		int size = 22;
		size += GetValueObjectSize(bar.phq);
		size += GetValueObjectSize(bar.phr);
		return size;
	}

	private int WriteDataBar(ArrayToken bar, byte[] buffer, int offset)
	{
		offset += 3;
		// Bit 1 is set only when pir() returns false.
		if (!bar.pir())
		{
			buffer[offset] |= 2;
		}
		offset++;
		buffer[offset] = 10;
		buffer[offset + 1] = 90;
		offset += 2;
		offset = WriteColorValue(bar.pio(), buffer, offset);
		offset = WriteValueObject(bar.pif(), buffer, offset);
		offset = WriteValueObject(bar.pim(), buffer, offset);
		return offset;
	}

	/// <summary>
	/// Six fixed bytes plus, for each point, its value object and 32 bytes: an 8-byte position in
	/// the value list, and an 8-byte position and a 16-byte color in the color list. A three-point
	/// scale adds the middle point.
	/// </summary>
	private int GetColorScaleSize(ChartElement scale)
	{
		int size = 6;
		size += GetValueObjectSize(scale.avba) + 32;
		bool threePoint = scale.avbi();
		if (threePoint)
		{
			size += GetValueObjectSize(scale.avbb) + 32;
		}
		size += GetValueObjectSize(scale.avbc) + 32;
		return size;
	}

	private int WriteColorScale(ChartElement scale, byte[] buffer, int offset)
	{
		offset += 3;
		bool threePoint = scale.avbi();
		buffer[offset] = (byte)(threePoint ? 3 : 2);
		buffer[offset + 1] = buffer[offset];
		offset += 2;
		buffer[offset] = 3;
		offset++;
		offset = WriteValueObject(scale.avbj(), buffer, offset);
		// The first point's position is skipped, and eight zero bytes read as the double 0.0; the
		// middle point uses 0.5 and the last 1.0.
		offset += 8;
		if (threePoint)
		{
			offset = WriteValueObject(scale.avbk(), buffer, offset);
			Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
		}
		offset = WriteValueObject(scale.avbl(), buffer, offset);
		Array.Copy(BitConverter.GetBytes(1d), 0, buffer, offset, 8);
		offset += 8;
		// Starts the color list, again leaving 0.0 as zero bytes for the first color.
		offset += 8;
		offset = WriteColorValue(scale.avbd, buffer, offset);
		if (threePoint)
		{
			Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
			offset = WriteColorValue(scale.avbe, buffer, offset);
		}
		Array.Copy(BitConverter.GetBytes(1d), 0, buffer, offset, 8);
		offset += 8;
		offset = WriteColorValue(scale.avbf, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Counts every entry in Items: 6 fixed bytes and, after each value object, a flag byte and
	/// four zero bytes.
	/// </summary>
	private int GetIconSetSize(ColorLegend legend)
	{
		int size = 6;
		if (legend.Items.Count > 0)
		{
			foreach (CellData3 item in legend.Items)
			{
				size += GetValueObjectSize(item) + 5;
			}
		}
		return size;
	}

	private int WriteIconSet(ColorLegend legend, byte[] buffer, int offset)
	{
		offset += 3;
		// The count is cast to byte, so more than 255 items would wrap.
		buffer[offset] = (byte)legend.Items.Count;
		offset++;
		buffer[offset] = (byte)ValueConverter2.ToCode(legend.Kind);
		offset++;
		if (!legend.IsReversed)
		{
			buffer[offset] |= 1;
		}
		if (legend.IsDirty)
		{
			buffer[offset] |= 4;
		}
		offset++;
		// The number of entries written comes from the kind, not from Items.Count; fewer items
		// than that throws RecordException before any entry is written.
		int iconCount = CellTokenMapper.GetDataTypeGroup(legend.Kind);
		if (legend.Items.Count < iconCount)
		{
			throw new RecordException(ErrorCode.InvalidData, AppendLocation(null).Append(RecordTableEnumerator.b("", 9)).ToString());
		}
		for (int i = 0; i < iconCount; i++)
		{
			CellData3 item = legend.Items[i];
			offset = WriteValueObject(item, buffer, offset);
			if (item.IsEnabled)
			{
				buffer[offset] = 1;
			}
			offset += 5;
		}
		return offset;
	}

	/// <summary>
	/// Writes 4, two zero bytes, a flag byte with the same bits as WriteFormulaHeader and a 16-bit
	/// limit, six bytes in all, matching the 6 added in WriteRecord.
	/// </summary>
	private static int WriteTopFilter(ViewSettings settings, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		offset += 3;
		if (!settings.IsVisible)
		{
			buffer[offset] |= 1;
		}
		if (settings.IsEnabled)
		{
			buffer[offset] |= 2;
		}
		offset++;
		Array.Copy(BitConverter.GetBytes((short)settings.Limit), 0, buffer, offset, 2);
		offset += 2;
		return offset;
	}

	/// <summary>
	/// Must agree with WriteValueObject: Max and Min take a type byte and two zero bytes. Numeric
	/// kinds take a type byte plus either two zero bytes and an 8-byte double (11), or the raw data
	/// when special with more than two bytes. Special values with null data throw here, during
	/// sizing, before the array is allocated.
	/// </summary>
	private int GetValueObjectSize(CellData3 value)
	{
		switch (value.Kind())
		{
			case ValueKind3.Max:
			case ValueKind3.Min:
				return 3;
			case ValueKind3.Formula:
			case ValueKind3.Number:
			case ValueKind3.Percent:
			case ValueKind3.Percentile:
				if (!value.IsSpecial)
				{
					return 11;
				}
				if (value.Data() == null)
				{
					throw new RecordException(ErrorCode.InvalidData, AppendLocation(null).Append(RecordTableEnumerator.b("", 10)).ToString());
				}
				if (value.Data().Length <= 2)
				{
					return 11;
				}
				return 1 + value.Data().Length;
		}
		return 0;
	}

	private static int WriteValueObject(CellData3 value, byte[] buffer, int offset)
	{
		switch (value.Kind())
		{
			case ValueKind3.Formula:
				buffer[offset] = 7;
				offset++;
				offset = WriteValueData(value, buffer, offset);
				break;
			case ValueKind3.Max:
				buffer[offset] = 3;
				offset += 3;
				break;
			case ValueKind3.Min:
				buffer[offset] = 2;
				offset += 3;
				break;
			case ValueKind3.Number:
				buffer[offset] = 1;
				offset++;
				offset = WriteValueData(value, buffer, offset);
				break;
			case ValueKind3.Percent:
				buffer[offset] = 4;
				offset++;
				offset = WriteValueData(value, buffer, offset);
				break;
			case ValueKind3.Percentile:
				buffer[offset] = 5;
				offset++;
				offset = WriteValueData(value, buffer, offset);
				break;
		}
		return offset;
	}

	private static int WriteValueData(CellData3 value, byte[] buffer, int offset)
	{
		// Raw data is copied only when special with more than two bytes; a two-byte Data still
		// falls back to writing Number.
		if (value.IsSpecial && value.Data() != null && value.Data().Length > 2)
		{
			Array.Copy(value.Data(), 0, buffer, offset, value.Data().Length);
			return offset + value.Data().Length;
		}
		offset += 2;
		Array.Copy(BitConverter.GetBytes(value.Number), 0, buffer, offset, 8);
		offset += 8;
		return offset;
	}

	/// <summary>
	/// Always advances 16 bytes: a mode byte and three zero bytes, a 4-byte value and an 8-byte
	/// tint. None and Automatic write nothing and leave all 16 bytes zero.
	/// </summary>
	internal static int WriteColorValue(ColorValue2 color, byte[] buffer, int offset)
	{
		switch (color.Mode())
		{
			case ColorMode.None:
			case ColorMode.Automatic:
				return offset + 16;
			case ColorMode.Indexed:
				buffer[offset] = 1;
				offset += 4;
				Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
				break;
			case ColorMode.Theme:
				buffer[offset] = 3;
				offset += 4;
				Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
				break;
			case ColorMode.Rgb:
			default:
			{
				buffer[offset] = 2;
				offset += 4;
				int rgb = color.Rgb();
				// Splits 0xRRGGBB into red, green and blue bytes, so 0x123456 gives 0x12, 0x34,
				// 0x56, and the fourth byte stays zero.
				buffer[offset] = (byte)((rgb & 16711680) >> 16);
				buffer[offset + 1] = (byte)((rgb & 65280) >> 8);
				buffer[offset + 2] = (byte)(rgb & 255);
				break;
			}
		}
		offset += 4;
		Array.Copy(BitConverter.GetBytes(color.Tint()), 0, buffer, offset, 8);
		offset += 8;
		return offset;
	}

	/// <summary>
	/// Appends the owner text and the first and last cell positions of the sheet's first range
	/// between fixed separator strings, creating a builder when given null. It needs formula to be
	/// set and Ranges to hold at least one entry.
	/// </summary>
	private StringBuilder AppendLocation(StringBuilder builder)
	{
		RangeBounds range = (RangeBounds)formula.Sheet.Ranges[0];
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		builder.Append(RecordTableEnumerator.b("", 6)).Append(formula.Sheet.Book.Owner.jsx()).Append(RecordTableEnumerator.b("", 6));
		builder.Append(DateConverter.asia(range.FirstX, range.FirstY));
		builder.Append(RecordTableEnumerator.b("", 6));
		builder.Append(DateConverter.asia(range.LastX, range.LastY));
		builder.Append(RecordTableEnumerator.b("", 6));
		return builder;
	}
}
