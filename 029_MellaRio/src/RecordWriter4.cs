/*
 * Serializes the rule held in a FormulaCell3 into one binary record buffer, `data`. WriteRecord
 * works in two passes: it first totals the record length from fixed parts, the formula and value
 * bytes, the kind-specific GetSize overload and state.ComputeLength, then allocates the buffer and
 * fills it forward with a running offset. Every writer helper takes the current offset and returns
 * the advanced one, so the kinds and order written in the second pass must match what the first
 * pass counted. WriteRecord sets the `cell` field first, and AppendLocation later reads it to
 * build error text when a helper throws.
 */
using System;
using System.Text;

internal class RecordWriter4 : PacketBase
{
	/// <summary>
	/// Set at the start of WriteRecord. AppendLocation reads it, so the throwing helpers depend on
	/// WriteRecord having run first.
	/// </summary>
	private FormulaCell3 cell;

	internal RecordWriter4()
	{
		Tag(2170);
	}

	/// <summary>
	/// Picks a type byte and gathers the byte arrays from the rule kind, then sizes, allocates and
	/// writes the whole record, ending with the kind-specific block whose size was counted in the
	/// first switch.
	/// </summary>
	internal void WriteRecord(ContainerState state)
	{
		byte type = 0;
		cell = state.Item;
		// Together with the 24 added later, this gives 42 fixed bytes before the variable parts
		// are added.
		int length = 18;
		byte[] formula = null;
		byte[] value = null;
		switch (cell.ValueType)
		{
			case RecordKind.CellValue:
				type = 1;
				// Refreshes the encoded forms so that FormulaBytes and ValueBytes match the cell's
				// current state before they are copied.
				cell.RefreshEncodedForms();
				formula = cell.FormulaBytes;
				value = cell.ValueBytes;
				break;
			case RecordKind.ColorScale:
				type = 3;
				length += GetSize(cell.Ranges);
				break;
			case RecordKind.DataBar:
				type = 4;
				length += GetSize(cell.Criteria);
				break;
			case RecordKind.IconSet:
				type = 6;
				length += GetSize(cell.Rules);
				break;
			case RecordKind.TopBottom:
				type = 5;
				// Six bytes is exactly what Write(ToolOptions) advances: 3, then 1 flag byte, then
				// a 2-byte limit.
				length += 6;
				break;
			case RecordKind.Expression:
			default:
				type = 2;
				// A payload supplied in the state takes precedence over the cell's own encoded
				// formula.
				if (state.Payload != null)
				{
					formula = state.Payload;
				}
				else
				{
					cell.RefreshEncodedForms();
					formula = cell.FormulaBytes;
				}
				break;
		}
		if (formula != null)
		{
			// Each array starts with a 2-byte prefix that is skipped when copied, so only Length -
			// 2 is counted. For example, a 10-byte formula adds 8.
			length += formula.Length - 2;
			if (value != null)
			{
				length += value.Length - 2;
			}
		}
		length += state.ComputeLength();
		length += 24;
		Size((short)length);
		data = new byte[length];
		// Only the first two bytes are set here. The offset then jumps to 12, so bytes 2 to 11
		// stay at their zero-initialized values in this method.
		data[0] = 122;
		data[1] = 8;
		int offset = 12;
		data[offset] = type;
		// The cell's kind is encoded only for type 1. All other types encode PhaseKind.None.
		PhaseKind kind = type == 1 ? cell.Kind : PhaseKind.None;
		data[offset + 1] = SegmentWriter.EncodeKind(kind);
		offset += 2;
		if (formula != null)
		{
			// The two lengths are written ahead of their bytes. The 4-byte slot is skipped even
			// when there is no formula, and it then stays zero.
			System.Array.Copy(BitConverter.GetBytes((short)(formula.Length - 2)), 0, data, offset, 2);
			if (value != null)
			{
				System.Array.Copy(BitConverter.GetBytes((short)(value.Length - 2)), 0, data, offset + 2, 2);
			}
		}
		offset += 4;
		// Writes the optional writer and entries block with its own length prefix. The formula and
		// value bodies follow it.
		offset = WriteValue(state.Writer, state.Entries, data, offset);
		if (formula != null)
		{
			System.Array.Copy(formula, 2, data, offset, formula.Length - 2);
			offset += formula.Length - 2;
			if (value != null)
			{
				System.Array.Copy(value, 2, data, offset, value.Length - 2);
				offset += value.Length - 2;
			}
		}
		// Skips two bytes, then writes a flag byte that is set to 2 only for shared cells.
		offset += 2;
		if (cell.IsShared)
		{
			data[offset] = 2;
		}
		offset++;
		// The position is truncated to 16 bits.
		System.Array.Copy(BitConverter.GetBytes((ushort)cell.Position), 0, data, offset, 2);
		offset += 2;
		// Writes the numeric code that GetTokenSize chooses for the rule kind.
		System.Array.Copy(BitConverter.GetBytes((ushort)GetTokenSize(cell)), 0, data, offset, 2);
		offset += 2;
		// WriteTokens always takes 17 bytes.
		offset = WriteTokens(cell, data, offset);
		// Only these four kinds have a trailing block, and they are the same four whose sizes the
		// first switch added.
		switch (cell.ValueType)
		{
			case RecordKind.ColorScale:
				offset = Write(cell.Ranges, data, offset);
				break;
			case RecordKind.DataBar:
				offset = Write(cell.Criteria, data, offset);
				break;
			case RecordKind.IconSet:
				offset = Write(cell.Rules, data, offset);
				break;
			case RecordKind.TopBottom:
				offset = Write(cell.Layout, data, offset);
				break;
		}
	}

	/// <summary>
	/// Reserves a 4-byte length prefix, then writes the writer's payload and then the entries
	/// block. If anything was written, the prefix is back-filled with the byte count. If nothing
	/// was written, the prefix stays zero and 2 more bytes are skipped. For example, a writer of
	/// size 10 with no entries gives a prefix of 10 and returns start + 10.
	/// </summary>
	internal static int WriteValue(FlagRecordWriter writer, EntryCollection5 entries, byte[] buffer, int offset)
	{
		offset += 4;
		int start = offset;
		if (writer != null)
		{
			System.Array.Copy(writer.Payload(), 0, buffer, offset, writer.Size());
			offset += writer.Size();
		}
		if (entries != null)
		{
			// The entries header is 6 bytes, of which only bytes 2 and 3 are set. A 2-byte count
			// and the items follow it, and all of it is included in the back-filled length.
			buffer[offset + 2] = byte.MaxValue;
			buffer[offset + 3] = byte.MaxValue;
			offset += 6;
			System.Array.Copy(BitConverter.GetBytes((ushort)entries.Count), 0, buffer, offset, 2);
			offset += 2;
			offset = FilterRecord.WriteItems(entries, buffer, offset);
		}
		if (offset <= start)
		{
			offset += 2;
		}
		else
		{
			System.Array.Copy(BitConverter.GetBytes(offset - start), 0, buffer, start - 4, 4);
		}
		return offset;
	}

	/// <summary>
	/// Maps the rule kind to the code written after the position. The four text kinds share 8, and
	/// the byte WriteTokens writes tells them apart. A TimePeriod with an unlisted comparison, and
	/// any unlisted kind, yields 1.
	/// </summary>
	internal static int GetTokenSize(FormulaCell3 cell)
	{
		switch (cell.ValueType)
		{
			case RecordKind.CellValue:
				return 0;
			case RecordKind.Expression:
				return 1;
			case RecordKind.ColorScale:
				return 2;
			case RecordKind.DataBar:
				return 3;
			case RecordKind.IconSet:
				return 4;
			case RecordKind.TopBottom:
				return 5;
			case RecordKind.UniqueValues:
				return 7;
			case RecordKind.DuplicateValues:
				return 27;
			case RecordKind.ContainsText:
			case RecordKind.NotContainsText:
			case RecordKind.BeginsWith:
			case RecordKind.EndsWith:
				return 8;
			case RecordKind.ContainsBlanks:
				return 9;
			case RecordKind.ContainsNoBlanks:
				return 10;
			case RecordKind.ContainsErrors:
				return 11;
			case RecordKind.ContainsNoErrors:
				return 12;
			case RecordKind.TimePeriod:
				switch (cell.Comparison)
				{
					case ValueKind2.Today:
						return 15;
					case ValueKind2.Tomorrow:
						return 17;
					case ValueKind2.Yesterday:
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
			case RecordKind.AboveAverage:
			{
				// Chooses among four codes by the two flags. For example, Visible true with Locked
				// false gives 25, and Visible false with Locked true gives 30.
				AboveAverageOptions options = cell.Options;
				if (options.Visible)
				{
					return options.Locked ? 29 : 25;
				}
				return options.Locked ? 30 : 26;
			}
		}
		return 1;
	}

	/// <summary>
	/// Writes a leading 16 and then a 16-byte parameter area. The method always returns offset +
	/// 16, so any unused bytes stay zero.
	/// </summary>
	internal static int WriteTokens(FormulaCell3 cell, byte[] buffer, int offset)
	{
		buffer[offset] = 16;
		offset++;
		switch (cell.ValueType)
		{
			case RecordKind.TopBottom:
			{
				ToolOptions options = cell.Layout;
				byte flags = 0;
				// Bit 0 marks a hidden value and bit 1 marks Enabled. The same flags and limit are
				// written again by Write(ToolOptions) in the trailing block.
				if (!options.Visible)
				{
					flags |= 1;
				}
				if (options.Enabled)
				{
					flags |= 2;
				}
				buffer[offset] = flags;
				System.Array.Copy(BitConverter.GetBytes((short)options.Limit), 0, buffer, offset + 1, 2);
				break;
			}
			case RecordKind.ContainsText:
				buffer[offset] = 0;
				break;
			case RecordKind.NotContainsText:
				buffer[offset] = 1;
				break;
			case RecordKind.BeginsWith:
				buffer[offset] = 2;
				break;
			case RecordKind.EndsWith:
				buffer[offset] = 3;
				break;
			case RecordKind.TimePeriod:
			{
				// This numbering differs from the GetTokenSize codes for the same periods. An
				// unlisted comparison keeps 0.
				short period = 0;
				switch (cell.Comparison)
				{
					case ValueKind2.Today:
						period = 0;
						break;
					case ValueKind2.Tomorrow:
						period = 1;
						break;
					case ValueKind2.Yesterday:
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
				System.Array.Copy(BitConverter.GetBytes(period), 0, buffer, offset, 2);
				break;
			}
			case RecordKind.AboveAverage:
			{
				AboveAverageOptions options = cell.Options;
				System.Array.Copy(BitConverter.GetBytes((short)options.Level), 0, buffer, offset, 2);
				break;
			}
		}
		return offset + 16;
	}

	/// <summary>
	/// The 22 fixed bytes are 3 skipped, 1 flag, 2 constant and 16 color. The two rule values are
	/// added to these.
	/// </summary>
	private int GetSize(DataBarFormat format)
	{
		int size = 22;
		size += GetSize(format.MinimumRuleValue);
		size += GetSize(format.MaximumRuleValue);
		return size;
	}

	private int Write(DataBarFormat format, byte[] buffer, int offset)
	{
		offset += 3;
		if (!format.ShowValue())
		{
			// Bit 1 of the flag byte marks a hidden value.
			buffer[offset] |= 2;
		}
		offset++;
		buffer[offset] = 10;
		buffer[offset + 1] = 90;
		offset += 2;
		offset = WriteColor(format.FillColorObject(), buffer, offset);
		offset = WriteCellValue(format.MinimumRule(), buffer, offset);
		offset = WriteCellValue(format.MaximumRule(), buffer, offset);
		return offset;
	}

	/// <summary>
	/// Counts 6 header bytes. Each stop adds its value's size plus 32, which is an 8-byte position,
	/// an 8-byte color position and a 16-byte color. The middle stop is counted only when custom
	/// styles exist.
	/// </summary>
	private int GetSize(CellStyle4 style)
	{
		int size = 6;
		size += GetSize(style.NormalStyleValue) + 32;
		bool hasMiddle = style.HasCustomStyles();
		if (hasMiddle)
		{
			size += GetSize(style.HeaderStyleValue) + 32;
		}
		size += GetSize(style.TotalStyleValue) + 32;
		return size;
	}

	private int Write(CellStyle4 style, byte[] buffer, int offset)
	{
		offset += 3;
		bool hasMiddle = style.HasCustomStyles();
		// The stop count, 2 or 3, is written twice.
		buffer[offset] = (byte)(hasMiddle ? 3 : 2);
		buffer[offset + 1] = buffer[offset];
		offset += 2;
		buffer[offset] = 3;
		offset++;
		offset = WriteCellValue(style.NormalStyle, buffer, offset);
		// This leaves eight zero bytes, which read as a double are 0.0, as the first stop's
		// position. The later 0.5 and 1.0 are the positions of the middle and last stops.
		offset += 8;
		if (hasMiddle)
		{
			offset = WriteCellValue(style.HeaderStyle, buffer, offset);
			System.Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
		}
		offset = WriteCellValue(style.TotalStyle, buffer, offset);
		System.Array.Copy(BitConverter.GetBytes(1.0), 0, buffer, offset, 8);
		offset += 8;
		// The first color's position is likewise left as eight zero bytes.
		offset += 8;
		offset = WriteColor(style.ForeColorStore, buffer, offset);
		if (hasMiddle)
		{
			System.Array.Copy(BitConverter.GetBytes(0.5), 0, buffer, offset, 8);
			offset += 8;
			offset = WriteColor(style.BackColorStore, buffer, offset);
		}
		System.Array.Copy(BitConverter.GetBytes(1.0), 0, buffer, offset, 8);
		offset += 8;
		offset = WriteColor(style.BorderColorStore, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Counts 6 header bytes plus, for each value in CfValues, its size and a 5-byte trailer.
	/// </summary>
	private int GetSize(ColorScaleFormat format)
	{
		int size = 6;
		if (format.CfValues().Count > 0)
		{
			foreach (CellValue3 value in format.CfValues())
			{
				size += GetSize(value) + 5;
			}
		}
		return size;
	}

	private int Write(ColorScaleFormat format, byte[] buffer, int offset)
	{
		offset += 3;
		buffer[offset] = (byte)format.CfValues().Count;
		offset++;
		buffer[offset] = (byte)CodeConverter.CategoryToInt(format.ValueType());
		offset++;
		// Bit 0 marks a hidden value and bit 2 marks a custom scale.
		if (!format.ShowValue())
		{
			buffer[offset] |= 1;
		}
		if (format.IsCustom())
		{
			buffer[offset] |= 4;
		}
		offset++;
		// The number of values to write comes from the value type. The method throws if CfValues
		// holds fewer, and it writes only the first `expected` values.
		int expected = EnumTextConverter2.GetFillPatternIndex(format.ValueType());
		if (format.CfValues().Count < expected)
		{
			throw new CriteriaException(StatusCode.InvalidData, AppendLocation(null).Append("").ToString());
		}
		for (int i = 0; i < expected; i++)
		{
			CellValue3 value = format.CfValues()[i];
			offset = WriteCellValue(value, buffer, offset);
			if (value.IsEnabled)
			{
				// The first byte of each value's 5-byte trailer is 1 when the value is enabled.
				buffer[offset] = 1;
			}
			offset += 5;
		}
		return offset;
	}

	/// <summary>
	/// Writes a leading 4, skips two zero bytes, then writes the flag byte and a 16-bit limit, for
	/// 6 bytes in all.
	/// </summary>
	private static int Write(ToolOptions options, byte[] buffer, int offset)
	{
		buffer[offset] = 4;
		offset += 3;
		if (!options.Visible)
		{
			buffer[offset] |= 1;
		}
		if (options.Enabled)
		{
			buffer[offset] |= 2;
		}
		offset++;
		System.Array.Copy(BitConverter.GetBytes((short)options.Limit), 0, buffer, offset, 2);
		offset += 2;
		return offset;
	}

	/// <summary>
	/// Must agree with WriteCellValue. Maximum and Minimum are a type byte plus 2. Numeric kinds
	/// are a type byte plus 2 plus an 8-byte double, giving 11, unless special data longer than 2
	/// bytes is copied in place, giving 1 + length. Other kinds write nothing and count 0.
	/// </summary>
	private int GetSize(CellValue3 value)
	{
		switch (value.Kind())
		{
			case ValueKind3.Maximum:
			case ValueKind3.Minimum:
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
					throw new CriteriaException(StatusCode.InvalidData, AppendLocation(null).Append("").ToString());
				}
				if (value.Data().Length <= 2)
				{
					return 11;
				}
				return 1 + value.Data().Length;
		}
		return 0;
	}

	private static int WriteCellValue(CellValue3 value, byte[] buffer, int offset)
	{
		switch (value.Kind())
		{
			case ValueKind3.Formula:
				buffer[offset] = 7;
				offset++;
				offset = WriteValueData(value, buffer, offset);
				break;
			case ValueKind3.Maximum:
				buffer[offset] = 3;
				offset += 3;
				break;
			case ValueKind3.Minimum:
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

	private static int WriteValueData(CellValue3 value, byte[] buffer, int offset)
	{
		// Special data is copied whole, prefix included, only when it is longer than 2 bytes.
		// Otherwise 2 bytes are skipped and the number is written as a double.
		if (value.IsSpecial && value.Data() != null && value.Data().Length > 2)
		{
			System.Array.Copy(value.Data(), 0, buffer, offset, value.Data().Length);
			return offset + value.Data().Length;
		}
		offset += 2;
		System.Array.Copy(BitConverter.GetBytes(value.Number), 0, buffer, offset, 8);
		offset += 8;
		return offset;
	}

	/// <summary>
	/// Always advances 16 bytes: a type byte with 3 padding bytes, a 4-byte value, then an 8-byte
	/// tint. For None and Automatic all 16 bytes are left zero.
	/// </summary>
	internal static int WriteColor(ColorValue2 color, byte[] buffer, int offset)
	{
		switch (color.Kind())
		{
			case FormulaErrorKind.None:
			case FormulaErrorKind.Automatic:
				return offset + 16;
			case FormulaErrorKind.Indexed:
				buffer[offset] = 1;
				offset += 4;
				System.Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
				break;
			case FormulaErrorKind.Theme:
				buffer[offset] = 3;
				offset += 4;
				System.Array.Copy(BitConverter.GetBytes(color.Rgb()), 0, buffer, offset, 4);
				break;
			case FormulaErrorKind.Rgb:
			default:
			{
				buffer[offset] = 2;
				offset += 4;
				// Splits 0xRRGGBB into bytes in R, G, B order. For example, 0x336699 is written as
				// 0x33, 0x66, 0x99, and the fourth byte is left zero.
				int rgb = color.Rgb();
				buffer[offset] = (byte)((rgb & 0xFF0000) >> 16);
				buffer[offset + 1] = (byte)((rgb & 0xFF00) >> 8);
				buffer[offset + 2] = (byte)(rgb & 0xFF);
				break;
			}
		}
		offset += 4;
		System.Array.Copy(BitConverter.GetBytes(color.Tint()), 0, buffer, offset, 8);
		offset += 8;
		return offset;
	}

	/// <summary>
	/// Builds error text from the host counter's name and the cell addresses of the first range's
	/// first and last corners. It creates a builder when none is passed.
	/// </summary>
	private StringBuilder AppendLocation(StringBuilder builder)
	{
		RangeBounds bounds = (RangeBounds)cell.Host.Ranges[0];
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		builder.Append("").Append(cell.Host.Counter.GetName()).Append("");
		builder.Append(FormatDetector.FormatCellAddress(bounds.FirstX, bounds.FirstY));
		builder.Append("");
		builder.Append(FormatDetector.FormatCellAddress(bounds.LastX, bounds.LastY));
		builder.Append("");
		return builder;
	}
}
