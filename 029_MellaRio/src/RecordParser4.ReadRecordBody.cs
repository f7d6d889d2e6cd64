/*
 * Reads a sheet's binary records into the sheet state held by this partial class: view flags and
 * margins, groups of raw records kept whole, and rule tables whose cells carry formula bytes,
 * value bytes and type-specific options. The record-level methods first call ReadRecordPayload,
 * which fills the shared recordData buffer and recordLength; each method then reads that buffer at
 * fixed offsets or with a running offset. recordType and headerBuffer are shared too, so each read
 * of a type replaces the last one. ReadSheetRows reads a table header and its ranges, then passes
 * each following rule record to ReadCellRecord, which walks it through ReadRecordSequence and
 * ReadCellValue.
 */
using System;

internal partial class RecordParser4
{
	/// <summary>
	/// The flags are the low 10 bits of the first ushort. Bit 3 of byte 1, which is bit 11 of that
	/// word, also sets the text direction to Hidden. For example, a word of 0x0C05 gives flags
	/// 0x005, and byte 1 is 0x0C, which has bit 3 set.
	/// </summary>
	private void ReadRecordBody(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		CurrentSheet.SetFlags((ushort)(BitConverter.ToUInt16(recordData, 0) & 1023));
		if ((recordData[1] & 8) != 0)
		{
			CurrentSheet.SetTextDirection(SheetState.Hidden);
		}
		CurrentSheet.SetFirstRow(BitConverter.ToUInt16(recordData, 2));
		CurrentSheet.SetFirstColumn(recordData[4] & 255);
		CurrentSheet.SetTabColorIndex(recordData[6]);
		// A record of 10 bytes or fewer has no margin fields, so the method stops before reading
		// offsets 10 and 12.
		if (recordLength <= 10)
		{
			return;
		}
		int margin = BitConverter.ToUInt16(recordData, 10);
		// A zero margin leaves the stored value as it is. The ushort at offset 10 goes to index 1
		// and the one at offset 12 to index 0.
		if (margin != 0)
		{
			CurrentSheet.Margins2()[1] = margin;
		}
		margin = BitConverter.ToUInt16(recordData, 12);
		if (margin != 0)
		{
			CurrentSheet.Margins2()[0] = margin;
		}
	}

	/// <summary>
	/// The opening record's type is not read from the stream here; 426 is written as its header.
	/// The loop then stores every following record, including the closing 427 one, and it always
	/// reads at least one more record.
	/// </summary>
	private void ReadDataRecord(BinaryRecordReader reader)
	{
		PrependRecordHeader(reader, 426);
		CurrentSheet.Merges().Add(recordData);
		do
		{
			recordType = reader.ReadUInt16(headerBuffer);
			PrependRecordHeader(reader, recordType);
			CurrentSheet.Merges().Add(recordData);
		}
		while (recordType != 427);
	}

	/// <summary>
	/// Leaves recordData holding the record that follows, with its type and length header in front
	/// of the payload.
	/// </summary>
	internal void ReadContinuation(BinaryRecordReader reader)
	{
		recordType = reader.ReadUInt16(headerBuffer);
		PrependRecordHeader(reader, recordType);
	}

	/// <summary>
	/// Builds the layout type (2 bytes), length (2 bytes), payload, in BitConverter byte order. For
	/// example, type 427 with a 3-byte payload gives 7 bytes. A null or empty payload gives 4
	/// bytes: the type followed by a zero length.
	/// </summary>
	internal void PrependRecordHeader(BinaryRecordReader reader, int type)
	{
		ReadRecordPayload(reader);
		if (recordData != null && recordData.Length != 0)
		{
			byte[] buffer = new byte[recordData.Length + 4];
			Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, 0, 2);
			Array.Copy(BitConverter.GetBytes((ushort)recordData.Length), 0, buffer, 2, 2);
			Array.Copy(recordData, 0, buffer, 4, recordData.Length);
			recordData = buffer;
			return;
		}
		recordData = new byte[4];
		Array.Copy(BitConverter.GetBytes((ushort)type), 0, recordData, 0, 2);
	}

	/// <summary>
	/// The rule count is the ushort at byte 12, and the option flag is bit 0 of byte 14. The key is
	/// the ushort at byte 14 shifted right by one, so that flag bit is dropped. offsetMap maps the
	/// key to the index of the new row.
	/// </summary>
	private void ReadSheetRows(BinaryRecordReader reader)
	{
		ReadRecordPayload(reader);
		RowCollection rows = CurrentSheet.Subtotals2();
		int index = rows.AppendRow();
		RecordTable table = rows[index];
		int offset = 12;
		int ruleCount = BitConverter.ToUInt16(recordData, offset);
		table.OptionFlag = (recordData[14] & 1) != 0;
		int key = BitConverter.ToUInt16(recordData, offset + 2) >> 1;
		offsetMap[key] = index;
		offset += 12;
		// The declared range count is capped at what fits in the record. For example, with
		// recordLength 50 the cap is (50 - 24 - 2) / 8 = 3, so a declared 5 reads only 3 ranges.
		int rangeCount = Math.Min(BitConverter.ToUInt16(recordData, offset), (recordLength - offset - 2) / 8);
		offset += 2;
		for (int i = 0; i < rangeCount; i++)
		{
			RangeBounds range = default(RangeBounds);
			range.FirstX = BitConverter.ToUInt16(recordData, offset);
			range.LastX = BitConverter.ToUInt16(recordData, offset + 2);
			range.FirstY = BitConverter.ToUInt16(recordData, offset + 4);
			range.LastY = BitConverter.ToUInt16(recordData, offset + 6);
			table.Ranges.Add(range);
			offset += 8;
		}
		for (int i = 0; i < ruleCount; i++)
		{
			recordType = reader.ReadUInt16(headerBuffer);
			// A record that is not a rule ends the table early. Stepping back 2 bytes lets the
			// caller read that type again.
			if (recordType != 2170)
			{
				reader.SkipBytes(-2);
				return;
			}
			FormulaCell3 cell = new FormulaCell3(table);
			table.AddRecordItem(cell);
			ReadCellRecord(reader, cell);
		}
	}

	/// <summary>
	/// Returns at once if the decoded part used exactly expectedLength bytes. Otherwise it skips 6
	/// bytes, reads a ushort length, parses that many bytes as an entry tree and restores it into
	/// the format.
	/// </summary>
	private int ReadNestedRecord(int offset, CellFormat7 format, int expectedLength)
	{
		int start = offset;
		offset = DecodeRecord(recordData, offset, format);
		int consumed = offset - start;
		if (expectedLength == consumed)
		{
			return offset;
		}
		offset += 6;
		consumed = BitConverter.ToUInt16(recordData, offset);
		offset += 2;
		EntryCollection5 entries = ParseRecordTree(recordData, ref offset, consumed);
		entries.Restore(format);
		return offset;
	}

	/// <summary>
	/// The block starts with a 4-byte header whose first ushort is the length of the data after it.
	/// A zero-length block advances 6 bytes in all. A block not filled by the decoded part is
	/// finished with an entry tree.
	/// </summary>
	private int ReadRecordSequence(int offset, CellFormat7 format)
	{
		int remaining = BitConverter.ToUInt16(recordData, offset);
		int length = remaining;
		int start = offset;
		offset += 4;
		if (remaining == 0)
		{
			offset += 2;
			return offset;
		}
		int before = offset;
		offset = DecodeRecord(recordData, offset, format);
		remaining -= offset - before;
		if (remaining == 0)
		{
			return offset;
		}
		offset += 6;
		remaining = BitConverter.ToUInt16(recordData, offset);
		offset += 2;
		EntryCollection5 entries = ParseRecordTree(recordData, ref offset, remaining);
		entries.Restore(format);
		// If the tree does not end exactly at the block's end, the offset is forced to start + 6 +
		// length. For example, with start 18 and length 20 the expected end is 42; otherwise the
		// offset becomes 44.
		if (start + 4 + length == offset)
		{
			return offset;
		}
		offset = start + 6 + length;
		return offset;
	}

	/// <summary>
	/// Byte 12 holds the rule type, byte 13 the kind, and bytes 14 and 16 the formula and value
	/// lengths; the variable block starts at byte 18. After the formula and value it skips a
	/// length-prefixed field, then reads a flag byte, the position and the template.
	/// </summary>
	private void ReadCellRecord(BinaryRecordReader reader, FormulaCell3 cell)
	{
		ReadRecordPayload(reader);
		cell.Kind = CodeConverter.ByteToPalette(recordData[13]);
		int offset = 18;
		offset = ReadRecordSequence(offset, cell.Encoder);
		int length = BitConverter.ToUInt16(recordData, 14);
		if (length != 0)
		{
			// GetBytes on an int returns 4 bytes. Only the first two are copied, which on
			// little-endian hosts is the length, since it fits in a ushort.
			byte[] formula = new byte[length + 2];
			Array.Copy(BitConverter.GetBytes(length), 0, formula, 0, 2);
			Array.Copy(recordData, offset, formula, 2, length);
			cell.FormulaBytes = formula;
		}
		offset += length;
		length = BitConverter.ToUInt16(recordData, 16);
		if (length != 0)
		{
			byte[] value = new byte[length + 2];
			Array.Copy(BitConverter.GetBytes(length), 0, value, 0, 2);
			Array.Copy(recordData, offset, value, 2, length);
			cell.ValueBytes = value;
		}
		offset += length;
		length = BitConverter.ToUInt16(recordData, offset);
		offset += 2 + length;
		cell.IsShared = (recordData[offset] & 2) != 0;
		offset++;
		cell.Position = BitConverter.ToUInt16(recordData, offset);
		offset += 2;
		// Raises the host counter to one past the largest position seen.
		if (cell.Position > cell.Host.Counter.Zoom2())
		{
			cell.Host.Counter.SetZoom(cell.Position + 1);
		}
		// Other rule types leave ValueType for the template and extension code to set.
		switch (recordData[12])
		{
			case 1:
				cell.ValueType = RecordKind.CellValue;
				break;
			case 2:
				cell.ValueType = RecordKind.Formula;
				break;
		}
		int template = BitConverter.ToUInt16(recordData, offset);
		offset += 2;
		ReadCellValue(cell, template, offset, true, recordData[12]);
	}

	/// <summary>
	/// The first increment skips one byte before the template parameters. The template picks the
	/// value type, a fixed 16-byte parameter area follows, and then, if readExtension is true,
	/// ruleType picks an extension block.
	/// </summary>
	private void ReadCellValue(FormulaCell3 cell, int template, int offset, bool readExtension, int ruleType)
	{
		offset++;
		switch (template)
		{
			case 0:
				// Keeps Formula if rule type 2 already set it.
				if (cell.ValueType != RecordKind.Formula)
				{
					cell.ValueType = RecordKind.CellValue;
				}
				break;
			case 1:
				cell.ValueType = RecordKind.Formula;
				break;
			case 2:
			{
				cell.ValueType = RecordKind.ColorScale;
				CellStyle4 style = new CellStyle4(context.GetWorkbook(), cell);
				cell.Ranges = style;
				break;
			}
			case 3:
			{
				cell.ValueType = RecordKind.DataBar;
				DataBarFormat dataBar = new DataBarFormat(context.GetWorkbook(), cell);
				cell.Criteria = dataBar;
				break;
			}
			case 4:
			{
				cell.ValueType = RecordKind.IconSet;
				ColorScaleFormat rules = new ColorScaleFormat(cell);
				cell.Rules = rules;
				break;
			}
			case 5:
			{
				cell.ValueType = RecordKind.TopBottom;
				ToolOptions options = new ToolOptions();
				cell.Layout = options;
				// Bit 0 clear means Visible, bit 1 set means Enabled, and the ushort after the
				// flag byte is the limit.
				options.Visible = (recordData[offset] & 1) == 0;
				options.Enabled = (recordData[offset] & 2) != 0;
				options.Limit = BitConverter.ToUInt16(recordData, offset + 1);
				break;
			}
			case 7:
				cell.ValueType = RecordKind.UniqueValues;
				break;
			case 8:
			{
				// Operators 0 and 1 look in the upper-cased formula for the marker string from
				// GetString. The text runs from seven characters past the marker's position up to
				// the next comma, with the marker put in front. If there is no marker or no comma,
				// neither Text nor ValueType changes.
				byte textOperator = recordData[offset];
				if (textOperator == 0 || textOperator == 1)
				{
					string text = null;
					if (cell.FormulaBytes != null)
					{
						string formula = cell.FormulaText;
						if (formula != null)
						{
							string upper = formula.ToUpper();
							int start = upper.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
							if (start != -1)
							{
								int end = upper.IndexOf(',', start);
								if (end != -1)
								{
									text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19) + formula.Substring(start + 7, end - (start + 7));
								}
							}
						}
					}
					if (text != null)
					{
						cell.Text = text;
						byte kind = recordData[offset];
						if (kind == 0)
						{
							cell.ValueType = RecordKind.ContainsText;
						}
						else if (kind == 1)
						{
							cell.ValueType = RecordKind.NotContainsText;
						}
					}
				}
				else if (textOperator == 2 || textOperator == 3)
				{
					string text = null;
					if (cell.FormulaBytes != null)
					{
						string formula = cell.FormulaText;
						if (formula != null)
						{
							// Operators 2 and 3 use the marker's last occurrence, which must be at
							// an index greater than 1, and take the formula text from there to the
							// end.
							int start = formula.LastIndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
							if (start > 1)
							{
								text = formula.Substring(start);
							}
						}
					}
					if (text != null)
					{
						cell.Text = text;
						byte kind = recordData[offset];
						if (kind == 2)
						{
							cell.ValueType = RecordKind.BeginsWith;
						}
						else if (kind == 3)
						{
							cell.ValueType = RecordKind.EndsWith;
						}
					}
				}
				break;
			}
			case 9:
				cell.ValueType = RecordKind.ContainsBlanks;
				break;
			case 10:
				cell.ValueType = RecordKind.NotContainsBlanks;
				break;
			case 11:
				cell.ValueType = RecordKind.ContainsErrors;
				break;
			case 12:
				cell.ValueType = RecordKind.NotContainsErrors;
				break;
			case 15:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.Today;
				break;
			case 16:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.Tomorrow;
				break;
			case 17:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.Yesterday;
				break;
			case 18:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.Last7Days;
				break;
			case 19:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.LastMonth;
				break;
			case 20:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.NextMonth;
				break;
			case 21:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.ThisWeek;
				break;
			case 22:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.NextWeek;
				break;
			case 23:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.LastWeek;
				break;
			case 24:
				cell.ValueType = RecordKind.TimePeriod;
				cell.Comparison = ValueKind2.ThisMonth;
				break;
			// Templates 25, 26, 29 and 30 differ only in the above and equal flags. Each reads its
			// standard-deviation count as the ushort at the parameter offset.
			case 25:
				cell.ValueType = RecordKind.AboveAverage;
				cell.Options.SetAboveAverage(true);
				cell.Options.SetEqualAverage(false);
				cell.Options.SetStdDev(BitConverter.ToUInt16(recordData, offset));
				break;
			case 26:
				cell.ValueType = RecordKind.AboveAverage;
				cell.Options.SetAboveAverage(false);
				cell.Options.SetEqualAverage(false);
				cell.Options.SetStdDev(BitConverter.ToUInt16(recordData, offset));
				break;
			case 27:
				cell.ValueType = RecordKind.DuplicateValues;
				break;
			case 29:
				cell.ValueType = RecordKind.AboveAverage;
				cell.Options.SetAboveAverage(true);
				cell.Options.SetEqualAverage(true);
				cell.Options.SetStdDev(BitConverter.ToUInt16(recordData, offset));
				break;
			case 30:
				cell.ValueType = RecordKind.AboveAverage;
				cell.Options.SetAboveAverage(false);
				cell.Options.SetEqualAverage(true);
				cell.Options.SetStdDev(BitConverter.ToUInt16(recordData, offset));
				break;
		}
		offset += 16;
		if (!readExtension)
		{
			return;
		}
		// When the template already set a matching type, the extension reuses that object.
		// Otherwise it forces the type and creates a new object.
		switch (ruleType)
		{
			case 3:
			{
				CellStyle4 style;
				if (cell.ValueType == RecordKind.ColorScale)
				{
					style = cell.Ranges;
				}
				else
				{
					cell.ValueType = RecordKind.ColorScale;
					style = new CellStyle4(context.GetWorkbook(), cell);
					cell.Ranges = style;
				}
				// The count is the byte at offset + 3, and a 6-byte header follows. Index 0 goes
				// to the normal value and index 2 to the total value. Index 1 goes to the total
				// value when the count is 2 and to the header value otherwise, as does any index
				// above 2. Each value is followed by 8 skipped bytes.
				int count = recordData[offset + 3];
				offset += 6;
				for (int i = 0; i < count; i++)
				{
					CellValue3 value = new CellValue3(cell);
					offset = WriteTag(offset, value);
					if (i == 0)
					{
						style.NormalStyleValue = value;
					}
					else if (i == 2)
					{
						style.TotalStyleValue = value;
					}
					else if (count != 2)
					{
						style.HeaderStyleValue = value;
					}
					else
					{
						style.TotalStyleValue = value;
					}
					offset += 8;
				}
				// Each color is preceded by 8 skipped bytes and takes 16 bytes. Colors follow the
				// same index mapping as the values.
				for (int i = 0; i < count; i++)
				{
					offset += 8;
					ColorValue2 color = DecodeValue(recordData, offset);
					offset += 16;
					if (i == 0)
					{
						style.ForeColorStore = color;
					}
					else if (i == 2)
					{
						style.BorderColorStore = color;
					}
					else if (count != 2)
					{
						style.BackColorStore = color;
					}
					else
					{
						style.BorderColorStore = color;
					}
				}
				return;
			}
			case 4:
			{
				DataBarFormat dataBar;
				if (cell.ValueType == RecordKind.DataBar)
				{
					dataBar = cell.Criteria;
				}
				else
				{
					cell.ValueType = RecordKind.DataBar;
					dataBar = new DataBarFormat(context.GetWorkbook(), cell);
					cell.Criteria = dataBar;
				}
				// Flag bit 1 clear means the value is shown. The minimum and maximum length bytes
				// follow, then a 16-byte fill color. The minimum value is read before the maximum,
				// even though the maximum is assigned first.
				offset += 3;
				dataBar.ShowValue((recordData[offset] & 2) == 0);
				offset++;
				dataBar.MinimumLength(recordData[offset]);
				dataBar.MaximumLength(recordData[offset + 1]);
				offset += 2;
				dataBar.FillColorObject(DecodeValue(recordData, offset));
				offset += 16;
				CellValue3 minimum = new CellValue3(cell);
				offset = WriteTag(offset, minimum);
				CellValue3 maximum = new CellValue3(cell);
				offset = WriteTag(offset, maximum);
				dataBar.MaximumRule(maximum);
				dataBar.MinimumRule(minimum);
				return;
			}
			case 5:
			{
				if (cell.ValueType != RecordKind.TopBottom)
				{
					cell.ValueType = RecordKind.TopBottom;
					ToolOptions options = new ToolOptions();
					cell.Layout = options;
				}
				// Three bytes are skipped before the flag byte, which uses the same bits as
				// template 5, followed by the ushort limit.
				offset += 2;
				offset++;
				cell.Layout.Visible = (recordData[offset] & 1) == 0;
				cell.Layout.Enabled = (recordData[offset] & 2) != 0;
				offset++;
				cell.Layout.Limit = BitConverter.ToUInt16(recordData, offset);
				offset += 2;
				return;
			}
			case 6:
			{
				if (cell.ValueType != RecordKind.IconSet)
				{
					cell.ValueType = RecordKind.IconSet;
					ColorScaleFormat rules = new ColorScaleFormat(cell);
					cell.Rules = rules;
				}
				// After 3 skipped bytes come the count, a category byte and a flag byte: bit 0
				// clear shows the value and bit 2 marks it custom. Each entry ends with an enabled
				// byte, true only when it equals 1, and 5 bytes are skipped after each entry.
				offset += 3;
				int count = recordData[offset];
				offset++;
				cell.Rules.SetValueType(CodeConverter.IntToCategory(recordData[offset]));
				offset++;
				cell.Rules.ShowValue((recordData[offset] & 1) == 0);
				cell.Rules.IsCustom((recordData[offset] & 4) != 0);
				offset++;
				for (int i = 0; i < count; i++)
				{
					CellValue3 value = new CellValue3(cell);
					cell.Rules.CfValues().AddEntry(value);
					offset = WriteTag(offset, value);
					value.IsEnabled = recordData[offset] == 1;
					offset += 5;
				}
				return;
			}
			// Other rule types have no extension block.
			default:
				return;
		}
	}
}
