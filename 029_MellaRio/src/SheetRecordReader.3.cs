/*
 * Reads a stream of 16-bit typed, length-prefixed records into cell, fill, text and shape-format
 * objects. Each reader loops over record types and hands known ones to a helper. Records it does
 * not handle are skipped by reading their length and seeking past them. Nested blocks are tracked
 * with a depth counter that type 4147 raises and 4164 or 4148 lowers, and a block returns when the
 * counter falls back to zero. The readers share the recordType, payloadLength, recordData and
 * buffer fields, so each loop assumes the previous step left the stream at the next record type.
 * Types 10 and 574 inside these loops raise IOException.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
namespace MellaRio.Core.Converter.Spreadsheet.Excel2007;

internal partial class SheetRecordReader
{
	/// <summary>
	/// When the current type is 2135 its record is read as alignment into A_0; otherwise the
	/// pending record is skipped. Then 2129 wrappers and the 2130–2133 and 2155 records are
	/// consumed until a block closes at depth zero or an unrelated type appears.
	/// </summary>
	private CellRecord ReadCell(CellFormat15 A_0, bool A_1)
	{
		if (recordType == 2135)
		{
			ApplyAlignment(A_0);
		}
		else
		{
			payloadLength = recordStream.ReadUInt16(buffer);
			recordStream.SeekRelative(payloadLength);
		}
		int length = 0;
		CellRecord cell = new CellRecord(context, book);
		cell.SetDefault(A_1);
		int depth = 0;
		while (true)
		{
			recordType = recordStream.ReadUInt16(buffer);
			ushort outerType = recordType;
			switch (outerType)
			{
				case 2129:
					// The wrapper's length counts the 4 skipped bytes and the 2-byte inner type,
					// so length - 6 bytes remain afterwards; a length of 10 leaves 4 bytes to
					// skip.
					length = recordStream.ReadUInt16(buffer);
					recordStream.SeekRelative(4);
					recordType = recordStream.ReadUInt16(buffer);
					ushort innerType = recordType;
					switch (innerType)
					{
						case 10:
						case 574:
							throw new IOException("");
						case 4103:
							ReadBorderStyle(cell.GetLine());
							break;
						case 4106:
							ReadStyleRecord(cell.GetArea());
							break;
						case 4109:
							cell.SetText(ReadString());
							break;
						case 4133:
							ReadCell(cell);
							break;
						case 4134:
							cell.SetFontIndex(ReadIndex());
							cell.Font = FindItem(cell.GetFontIndex());
							// Skips whatever the index read left unread, e.g. length 20 with
							// payloadLength 8 seeks 20 - 8 - 8 = 4 bytes.
							if (payloadLength + 8 < length)
							{
								recordStream.SeekRelative(length - 8 - payloadLength);
							}
							break;
						case 4135:
							ReadColumnIndex(cell.GetLink());
							// Only links of type 4 on non-default cells are collected, and the
							// list is created on first use.
							if (cell.GetLink().LinkType == 4 && !cell.IsDefault())
							{
								if (columnFormats == null)
								{
									columnFormats = new ArrayList();
								}
								columnFormats.Add(cell.GetLink());
							}
							break;
						case 4146:
							ReadSheetFlags((Book2)cell);
							break;
						case 4147:
							recordStream.SeekRelative(length - 6);
							depth++;
							break;
						case 4164:
							recordStream.SeekRelative(length - 6);
							depth--;
							// Depth starts at 0, so a 4164 that comes before any 4147 takes it to
							// -1 and the loop keeps going.
							if (depth == 0)
							{
								return cell;
							}
							break;
						case 4175:
							ReadShape((Book2)cell, true);
							break;
						case 4177:
							ReadTextRecord(cell);
							break;
						case 4198:
							WriteSharedStrings(cell.GetArea());
							break;
						default:
							recordStream.SeekRelative(length - 6);
							break;
					}
					break;
				case 2130:
				case 2131:
				case 2132:
				case 2133:
					payloadLength = recordStream.ReadUInt16(buffer);
					recordStream.SeekRelative(payloadLength);
					break;
				case 2155:
					ReadFlags(cell.GetLabelExtension());
					break;
				default:
					// Steps back over the type just read so the caller sees this record again.
					recordStream.SeekRelative(-2);
					return cell;
			}
		}
	}

	private void WriteSharedStrings(FillFormat2 A_0)
	{
		ArrayList blocks = new ArrayList();
		ReadNextRecord();
		blocks.Add(recordData);
		recordType = recordStream.ReadUInt16(buffer);
		// Peeks at the wrapped inner type (2 type bytes, 6 skipped, 2 inner bytes) and rewinds
		// those 10 bytes, so the stream stays at the wrapper while recordType holds the inner
		// type.
		if (recordType == 2129)
		{
			recordStream.SeekRelative(6);
			recordType = recordStream.ReadUInt16(buffer);
			recordStream.SeekRelative(-10);
		}
		A_0.Details().LoadData(A_0.Details().CombineBlocks(blocks), false);
	}

	/// <summary>
	/// The kind comes from byte 0: 2 is Fixed, 3 is Numeric and any other value is Automatic. The
	/// id and count are read at offsets 2 and 4, and a double at offset 6 only for Numeric. With no
	/// fill the record is still consumed.
	/// </summary>
	private void ReadValue(FillFormat2 A_0)
	{
		ReadNextRecord();
		ShapeFill fill = A_0.Details().GetFill();
		if (fill == null)
		{
			return;
		}
		FormatData data = new FormatData();
		switch (recordData[0])
		{
			case 2:
				data.SetKind(PacketKind.Fixed);
				break;
			case 3:
				data.SetKind(PacketKind.Numeric);
				break;
			default:
				data.SetKind(PacketKind.Automatic);
				break;
		}
		data.Id = BitConverter.ToUInt16(recordData, 2);
		data.SetCount(BitConverter.ToUInt16(recordData, 4));
		if (data.GetKind() == PacketKind.Numeric)
		{
			data.SetValue(BitConverter.ToDouble(recordData, 6));
		}
		fill.SetPlainState(data);
	}

	private void FlushRecords(FillFormat2 A_0)
	{
		ArrayList blocks = new ArrayList();
		// The first record is read unconditionally because the caller has already taken its 4198
		// type. Further 4198 or 60 records are appended as continuations, and the first other type
		// is rewound.
		do
		{
			ReadNextRecord();
			blocks.Add(recordData);
			recordType = recordStream.ReadUInt16(buffer);
		}
		while (recordType == 4198 || recordType == 60);
		recordStream.SeekRelative(-2);
		A_0.Details().LoadData(A_0.Details().CombineBlocks(blocks), false);
	}

	private void ApplyAlignment(CellFormat15 A_0)
	{
		ReadNextRecord();
		// Bit 1 of byte 14 sets auto layout. Byte 4 picks the placement, and values other than 1,
		// 2, 5, 8 and 9 leave it unchanged.
		A_0.SetAutoLayout((recordData[14] & 2) != 0);
		switch (recordData[4])
		{
			case 1:
				A_0.SetPlacement(AlignKind.Bottom);
				break;
			case 2:
				A_0.SetPlacement(AlignKind.Corner);
				break;
			case 5:
				A_0.SetPlacement(AlignKind.Top);
				break;
			case 8:
				A_0.SetPlacement(AlignKind.Right);
				break;
			case 9:
				A_0.SetPlacement(AlignKind.Left);
				break;
		}
	}

	private void ApplyFont(CellFormat15 A_0)
	{
		ReadNextRecord();
		// The font index at offset 4 applies only when the link kind is 0. The flag in bit 0 of
		// byte 8 applies only when the link index is also 1.
		if (A_0.GetLinkKind() == 0)
		{
			A_0.GetTextFormat().SetFontIndex(BitConverter.ToUInt16(recordData, 4));
			if (A_0.GetLinkIndex() == 1)
			{
				A_0.SetFontFlag((recordData[8] & 1) != 0);
			}
		}
	}

	private Color ReadColor(CellFormat15 A_0, out bool A_1)
	{
		ReadNextRecord();
		// Bytes 0, 1 and 2 map values 0–3 to horizontal alignment, vertical alignment and
		// background. Larger values leave the setting as it was.
		switch (recordData[0])
		{
			case 0:
				A_0.SetHorizontalAlignment(AlignKind2.General);
				break;
			case 1:
				A_0.SetHorizontalAlignment(AlignKind2.Near);
				break;
			case 2:
				A_0.SetHorizontalAlignment(AlignKind2.Center);
				break;
			case 3:
				A_0.SetHorizontalAlignment(AlignKind2.Far);
				break;
		}
		switch (recordData[1])
		{
			case 0:
				A_0.SetVerticalAlignment(AlignKind2.General);
				break;
			case 1:
				A_0.SetVerticalAlignment(AlignKind2.Near);
				break;
			case 2:
				A_0.SetVerticalAlignment(AlignKind2.Center);
				break;
			case 3:
				A_0.SetVerticalAlignment(AlignKind2.Far);
				break;
		}
		switch (recordData[2])
		{
			case 0:
				A_0.SetBackground(BorderKind2.Automatic);
				break;
			case 1:
				A_0.SetBackground(BorderKind2.None);
				break;
			case 2:
				A_0.SetBackground(BorderKind2.Solid);
				break;
			case 3:
				A_0.SetBackground(BorderKind2.Dashed);
				break;
		}
		// Bit 1 of byte 24 forces an automatic background mode; otherwise byte 3 chooses
		// transparent or opaque.
		if ((recordData[24] & 2) == 0)
		{
			switch (recordData[3])
			{
				case 1:
					A_0.GetTextFormat().SetBackgroundMode(AlignmentKind.Transparent);
					break;
				case 2:
					A_0.GetTextFormat().SetBackgroundMode(AlignmentKind.Opaque);
					break;
			}
		}
		else
		{
			A_0.GetTextFormat().SetBackgroundMode(AlignmentKind.Automatic);
		}
		if ((recordData[24] & 32) == 0)
		{
			// Values up to 90, and 255, are stored as they are; other values become 90 minus the
			// value, so 135 gives -45.
			if (recordData[28] <= 90 || recordData[28] == 255)
			{
				A_0.GetTextFormat().SetRotation(recordData[28]);
			}
			else
			{
				A_0.GetTextFormat().SetRotation(90 - recordData[28]);
			}
		}
		if ((recordData[25] & 64) != 0)
		{
			A_0.GetTextFormat().SetOrientation(AlignmentKind5.Stacked);
		}
		else if ((recordData[25] & 128) != 0)
		{
			A_0.GetTextFormat().SetOrientation(AlignmentKind5.Rotated);
		}
		// Bit 0 of byte 24 means an automatic colour, reported through A_1 with Color.Empty;
		// otherwise RGB is read from offset 4.
		A_1 = (recordData[24] & 1) != 0;
		if (A_1)
		{
			return Color.Empty;
		}
		return ReadRgbColor(recordData, 4);
	}

	private void ReadText(CellFormat15 A_0)
	{
		ReadNextRecord();
		SampleReading textFormat = A_0.GetTextFormat();
		// Source linking is always cleared. An empty or unknown style name falls back to storing
		// the raw index.
		textFormat.SetSourceLinked(false);
		int formatIndex = BitConverter.ToUInt16(recordData, 0);
		string formatCode = FindStyleName(formatIndex);
		if (formatCode == null || formatCode == "")
		{
			textFormat.SetFormatIndex(formatIndex);
			return;
		}
		textFormat.SetFormatCode(formatCode);
	}

	private void ReadFormat(bool A_0)
	{
		ReadNextRecord();
		// The format slot is chosen by the index at offset 18 and created if absent. Bit 0 of byte
		// 16 marks custom geometry.
		int index = BitConverter.ToUInt16(recordData, 18);
		ShapeFormat format = book.GetFormats().GetOrCreate(index);
		format.IsVisible(A_0);
		format.IsCustomGeometry((recordData[16] & 1) != 0);
		int depth = 0;
		while (true)
		{
			recordType = recordStream.ReadUInt16(buffer);
			ushort type = recordType;
			switch (type)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 2154:
					// The cell read here becomes the shared activeSection, with default handling
					// requested.
					activeSection = ReadCell(null, true);
					continue;
				case 4102:
					DispatchRecord(format);
					continue;
				case 4117:
					ReadSheetRecord();
					continue;
				case 4119:
					WriteAlignment(format);
					continue;
				case 4120:
					WriteCellStyle(format);
					continue;
				case 4121:
					WriteRowInfo(format);
					continue;
				case 4122:
					WriteBorderStyle(format);
					continue;
				case 4123:
					WriteCellAttributes(format);
					continue;
				case 4124:
					ReadCellValue(format);
					continue;
				case 4130:
					SkipPadding(format);
					continue;
				case 4132:
					ReadFormats();
					continue;
				case 4147:
					depth++;
					WriteEmptyRecord();
					continue;
				case 4148:
					WriteRowMarker();
					depth--;
					if (depth == 0)
					{
						// Closing the outermost block hands the finished format to Dispatch before
						// returning.
						Dispatch(format);
						return;
					}
					continue;
				case 4154:
					WriteRecord(format);
					continue;
				case 4157:
					ReadPattern(format);
					continue;
				case 4158:
					WriteVisibilityAndLock(format);
					continue;
				case 4159:
					WriteFlagRecord(format);
					continue;
				case 4160:
					WriteVisibility(format);
					continue;
				case 4193:
					WriteNumericValue(format);
					continue;
				case 4199:
					ReadNextRecord();
					format.RawData = recordData;
					format.IsAutoWeight(false);
					continue;
			}
			// Only types with no case reach this generic skip, because every matched case ends
			// with continue.
			payloadLength = recordStream.ReadUInt16(buffer);
			recordStream.SeekRelative(payloadLength);
		}
	}

	private void ReadPattern(ShapeFormat A_0)
	{
		ReadNextRecord();
		A_0.SetOutlinedFlag(true);
		SessionContext section = A_0.StartArrow();
		int depth = 0;
		while (true)
		{
			recordType = recordStream.ReadUInt16(buffer);
			ushort type = recordType;
			switch (type)
			{
				case 10:
				case 574:
					throw new IOException("");
				case 4103:
					ReadBorderStyle(section.Headers());
					continue;
				case 4106:
					ReadStyleRecord(section.Content());
					continue;
				case 4147:
					depth++;
					WriteEmptyRecord();
					continue;
				case 4148:
					WriteRowMarker();
					depth--;
					if (depth != 0)
					{
						continue;
					}
					// After the outer block closes, a directly following 4157 is read and parsed
					// into the same section. Any other type is rewound and left for the caller.
					recordType = recordStream.ReadUInt16(buffer);
					if (recordType != 4157)
					{
						recordStream.SeekRelative(-2);
						return;
					}
					ReadNextRecord();
					continue;
				case 4198:
					FlushRecords(section.Content());
					continue;
			}
			payloadLength = recordStream.ReadUInt16(buffer);
			recordStream.SeekRelative(payloadLength);
		}
	}
}
