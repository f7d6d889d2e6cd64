/*
 * Decodes binary record payloads into spreadsheet formatting objects: typed entry lists holding
 * colors, gradient fills and small integers, tinted color values, differential formats added to
 * the context's format list, and a region model whose column entries are copied across a range.
 * ReadSheetRecords loads its own payload through ReadRecordPayload before parsing. ReadBiffRecord
 * expects recordData to already hold its record, then loads each following record itself. Both
 * lean on the shared recordData buffer, and ReadCellRecord and ParseCellValue serve as their
 * helpers for borders and colors.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using System.Text;
using System;

internal partial class RecordParser4
{
	#region Methods
	/// <summary>
	/// Reads up to count entries, moving the ref offset past each one by the 16-bit length stored
	/// two bytes in, so the caller resumes after the last entry. The first byte picks the value
	/// type. Example: kind 14 at offset 10 with length 8 gives Value = data[14], and offset becomes
	/// 18.
	/// </summary>
	private EntryCollection5 ParseRecordTree(byte[] data, ref int offset, int count)
	{
		EntryCollection5 entries = new EntryCollection5();
		for (int index = 0; index < count; index++)
		{
			// Stops early when count claims more entries than the buffer holds.
			if (offset >= data.Length)
			{
				break;
			}
			int kind = data[offset];
			Entry entry = new Entry();
			entry.Key = (ChartType3)kind;
			int length = BitConverter.ToUInt16(data, offset + 2);
			switch (kind)
			{
				case 0:
				case 1:
					// Kinds 0 and 1 read three bytes as red, green and blue, with alpha left at
					// 255 by Color.FromArgb.
					entry.Value = Color.FromArgb(data[offset + 4], data[offset + 5], data[offset + 6]);
					break;
				case 4:
				case 5:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 13:
					entry.Value = this.ReadFullColor(data, offset + 4);
					break;
				case 6:
				{
					// position walks the gradient payload on its own; offset still moves by length
					// afterwards, so these reads need not add up to length.
					int position = offset + 4;
					GradientFill gradient = new GradientFill(null, null);
					entry.Value = gradient;
					// A nonzero first byte selects the path brush; the other branch also reads a
					// double scaled by 6000 into Offset before the four bounds.
					if (data[position] != 0)
					{
						position += 4;
						gradient.brush = new CellFormatSnapshot();
						gradient.GetGradientBrush().Format = BorderStyle6.Path;
						position += 8;
						// Each bound double is scaled by 100000 and truncated, e.g. 0.25 becomes
						// 25000.
						gradient.GetGradientBrush().Row = (int)(BitConverter.ToDouble(data, position) * 100000d);
						gradient.GetGradientBrush().ColumnSpan = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
						gradient.GetGradientBrush().Column = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
						gradient.GetGradientBrush().RowSpan = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
						position += 32;
					}
					else
					{
						gradient.brush = new BorderStyle();
						position += 4;
						// Example: 45.0 * 6000 = 270000.
						gradient.GetSolidBrush().Offset = (int)(BitConverter.ToDouble(data, position) * 6000d);
						position += 8;
						gradient.Gradient().Row = (int)(BitConverter.ToDouble(data, position) * 100000d);
						gradient.Gradient().ColumnSpan = (int)(BitConverter.ToDouble(data, position + 8) * 100000d);
						gradient.Gradient().Column = (int)(BitConverter.ToDouble(data, position + 16) * 100000d);
						gradient.Gradient().RowSpan = (int)(BitConverter.ToDouble(data, position + 24) * 100000d);
						position += 32;
					}
					// Each stop takes 22 bytes: a kind byte, a skipped byte, a 4-byte value, then
					// the position and tint doubles.
					int stopCount = BitConverter.ToInt32(data, position);
					position += 4;
					for (int stop = 0; stop < stopCount; stop++)
					{
						// The tint is built with the owning stops list and added before its color
						// is set.
						ColorTint tint = new ColorTint(gradient.Stops());
						tint.Styles.IsThemeBased = false;
						gradient.Stops().Add(tint);
						// An unrecognized kind leaves the tint's color unset, but its 6 bytes are
						// still consumed.
						switch (data[position])
						{
							case 1:
								tint.Styles.SetColor(FormulaErrorKind.Indexed, BitConverter.ToInt32(data, position + 2));
								break;
							case 2:
								// Example: bytes 0x12, 0x34, 0x56 give 0x123456.
								int rgb = (data[position + 2] << 16) + (data[position + 3] << 8) + data[position + 4];
								tint.Styles.SetColor(FormulaErrorKind.Rgb, rgb);
								break;
							case 3:
								tint.Styles.SetColor(FormulaErrorKind.Theme, BitConverter.ToInt32(data, position + 2));
								break;
						}
						position += 6;
						// Stop position is the fraction times 100, e.g. 0.5 gives 50.
						tint.SetSeconds(BitConverter.ToDouble(data, position) * 100d);
						position += 8;
						tint.Styles.Tint(BitConverter.ToDouble(data, position));
						position += 8;
					}
					break;
				}
				case 14:
					entry.Value = (int)data[offset + 4];
					break;
				case 15:
					entry.Value = BitConverter.ToInt16(data, offset + 4);
					break;
				default:
					// An unknown kind produces no entry, yet offset still advances so the next
					// entry stays aligned.
					offset += length;
					continue;
			}
			offset += length;
			entries.Add(entry);
		}
		return entries;
	}

	/// <summary>
	/// Reads an 8-byte color into border.line, then the line style code from the shared recordData
	/// at offset+8; callers pass recordData, so both reads hit the same buffer. The isUnset result
	/// is discarded.
	/// </summary>
	internal void ReadCellRecord(BorderFormat border, byte[] data, int offset)
	{
	    bool isUnset = false;
	    border.line = this.ParseCellValue(data, offset, out isUnset);
	    offset += 8;
	    border.Style(ContentTypeCatalog.HorizontalAlignmentFromCode(recordData[offset]));
	}

	/// <summary>
	/// Decodes an 8-byte color: bits 1–7 of byte 0 give the type, byte 1 an index, bytes 2–3 a
	/// signed tint and bytes 4–6 RGB. The tint is divided by 32767, so 16383 gives about 0.5 and
	/// -32767 gives -1.0.
	/// </summary>
	internal ColorValue2 ParseCellValue(byte[] data, int offset, out bool isUnset)
	{
		isUnset = false;
		ColorValue2 color = new ColorValue2(false);
		color.Tint(BitConverter.ToInt16(data, offset + 2) / 32767d);
		// Bit 0 is dropped, e.g. byte 0x05 gives 0x04 >> 1 = 2, an RGB color.
		int colorType = (data[offset] & 0xFE) >> 1;
		switch (colorType)
		{
			case 0:
				color.IsSystem(true);
				break;
			case 1:
				// Index values of 64 or more fall back to a system color.
				if (data[offset + 1] < 64)
				{
					color.SetColor(FormulaErrorKind.Indexed, data[offset + 1]);
				}
				else
				{
					color.IsSystem(true);
				}
				break;
			case 2:
				// Moving the local offset here affects only this call.
				offset += 4;
				color.SetColor(FormulaErrorKind.Rgb, (data[offset] << 16) + (data[offset + 1] << 8) + data[offset + 2]);
				break;
			case 3:
				if (data[offset + 1] < 64)
				{
					color.SetColor(FormulaErrorKind.Theme, data[offset + 1]);
				}
				else
				{
					color.IsSystem(true);
				}
				break;
			case 4:
				// Type 4 is the only case that reports isUnset; the color then keeps only its
				// tint.
				isUnset = true;
				break;
			default:
				color.IsSystem(true);
				break;
		}
		return color;
	}

	/// <summary>
	/// After loading the payload, reads a 16-bit property count at byte 16. Each property is a
	/// 16-bit type, a 16-bit size and a value at +4. Position always moves by size, so unknown
	/// types are skipped.
	/// </summary>
	private void ReadSheetRecords(BinaryRecordReader reader)
	{
		this.ReadRecordPayload(reader);
		ContextWrapper wrapper = new ContextWrapper(context);
		wrapper.IsEnabled = (recordData[12] & 2) != 0;
		// Types 13 and 14 set these flags, and type 10 applies a diagonal only if one appeared
		// earlier in the list, with up taking precedence.
		bool diagonalUp = false;
		bool diagonalDown = false;
		int position = 16;
		int count = BitConverter.ToInt16(recordData, position);
		position += 2;
		BorderFormat diagonal = null;
		bool isUnset = false;
		for (int n = 0; n < count; n++)
		{
			int type = BitConverter.ToInt16(recordData, position);
			int size = BitConverter.ToInt16(recordData, position + 2);
			switch (type)
			{
				case 0:
					wrapper.Inner.PatternKind(ContentTypeCatalog.NumberFormatIdFromCode(recordData[position + 4]));
					break;
				case 1:
					wrapper.Inner.FillProps = ParseCellValue(recordData, position + 4, out isUnset);
					wrapper.Inner.MarkChanged(RecordKind4.ForegroundColor);
					break;
				case 2:
					wrapper.Inner.BackFillProps = ParseCellValue(recordData, position + 4, out isUnset);
					wrapper.Inner.MarkChanged(RecordKind4.BackgroundColor);
					break;
				case 5:
					wrapper.Content().formatData = ParseCellValue(recordData, position + 4, out isUnset);
					wrapper.Inner.MarkChanged(RecordKind4.FontColor);
					break;
				case 6:
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Top), recordData, position + 4);
					break;
				case 7:
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Bottom), recordData, position + 4);
					break;
				case 8:
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Left), recordData, position + 4);
					break;
				case 9:
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Right), recordData, position + 4);
					break;
				case 10:
					if (diagonalUp)
					{
						diagonal = wrapper.Inner.Annotation2().GetBorder(BorderEdge.DiagonalUp);
						ReadCellRecord(diagonal, recordData, position + 4);
					}
					else if (diagonalDown)
					{
						ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.DiagonalDown), recordData, position + 4);
					}
					break;
				case 11:
					// Types 11 and 12 write one border record to both edges of a pair.
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Top), recordData, position + 4);
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Bottom), recordData, position + 4);
					break;
				case 12:
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Left), recordData, position + 4);
					ReadCellRecord(wrapper.Inner.Annotation2().GetBorder(BorderEdge.Right), recordData, position + 4);
					break;
				case 13:
					diagonalUp = recordData[position + 4] == 1;
					break;
				case 14:
					diagonalDown = recordData[position + 4] == 1;
					break;
				case 15:
					wrapper.Inner.VerticalAlignment(ContentTypeCatalog.PatternTypeFromAlternateCode(recordData[position + 4]));
					break;
				case 16:
					wrapper.Inner.Alignment(ContentTypeCatalog.PatternTypeFromCode(recordData[position + 4]));
					break;
				case 17:
					wrapper.Inner.Rotation(recordData[position + 4]);
					break;
				case 18:
					wrapper.Inner.Indent(BitConverter.ToInt16(recordData, position + 4));
					break;
				case 19:
					// Values 1 and 2 set an explicit direction; anything else falls back to
					// context order.
					switch (recordData[position + 4])
					{
						case 1:
							wrapper.Inner.SetReadingOrder(LockMode.LeftToRight);
							break;
						case 2:
							wrapper.Inner.SetReadingOrder(LockMode.RightToLeft);
							break;
						default:
							wrapper.Inner.SetReadingOrder(LockMode.Context);
							break;
					}
					break;
				case 20:
					wrapper.Inner.IsShrunk(recordData[position + 4] != 0);
					break;
				case 22:
					wrapper.Inner.IsUnderlined(recordData[position + 4] != 0);
					break;
				case 24:
					wrapper.Content().SetName(BinaryCodec.ReadShortString(recordData, position + 4), ConnectorKind2.Default);
					break;
				case 25:
					wrapper.Content().SetWeight(BitConverter.ToInt16(recordData, position + 4));
					break;
				case 26:
					wrapper.Content().SetUnderline(ContentTypeCatalog.ReferenceTypeFromCode(BitConverter.ToInt16(recordData, position + 4)));
					break;
				case 27:
					// Only sets a flag and never clears one; values other than 1 and 2 change
					// nothing.
					switch (recordData[position + 4])
					{
						case 1:
							wrapper.Content().SetSuperscript(true);
							break;
						case 2:
							wrapper.Content().SetSubscript(true);
							break;
					}
					break;
				case 28:
					wrapper.Content().SetItalic(recordData[position + 4] != 0);
					break;
				case 29:
					wrapper.Content().SetIsStrikeout(recordData[position + 4] != 0);
					break;
				case 34:
					wrapper.Content().CharSet = recordData[position + 4];
					break;
				case 35:
					wrapper.Content().SetFamily(recordData[position + 4]);
					break;
				case 36:
					wrapper.Content().SetSize(BitConverter.ToInt16(recordData, position + 4));
					break;
				case 37:
					wrapper.Content().LineMode = ContentTypeCatalog.CompressionMethodFromByte(recordData[position + 4]);
					break;
				case 38:
					int formatOffset = position + 4;
					wrapper.Inner.Name2(BinaryCodec.ReadShortString(recordData, formatOffset));
					break;
				case 41:
					wrapper.Inner.TagId(BitConverter.ToInt16(recordData, position + 4));
					break;
				case 43:
					wrapper.Inner.IsLocked(recordData[position + 4] != 0);
					break;
				case 44:
					wrapper.Inner.IsItalic(recordData[position + 4] != 0);
					break;
				default:
					break;
			}
			position += size;
		}

		// The format is added even when count is zero and no property was read.
		this.context.Formats().Add(wrapper.Inner);
	}

	/// <summary>
	/// Reads lock and enable flags and bounds from recordData, then a count at byte 30 of following
	/// records. When a different record type appears, it rewinds 2 bytes and returns.
	/// </summary>
	private void ReadBiffRecord(ScreenModel model, BinaryRecordReader reader)
	{
		int size = 14;

		// Bit 0 also decides which coordinate pair positions each column below.
		model.IsLocked = (recordData[12] & 1) != 0;
		model.IsEnabled = (recordData[12] & 2) != 0;

		// Bit 2 sets the label.
		if ((recordData[12] & 4) != 0)
		{
			model.label = RecordTableEnumerator.Decode("", size);
		}

		RangeBounds bounds = new RangeBounds();
		bounds.FirstX = BitConverter.ToInt32(recordData, 14);
		bounds.LastX = BitConverter.ToUInt16(recordData, 18);
		bounds.FirstY = BitConverter.ToUInt16(recordData, 22);
		bounds.LastY = BitConverter.ToUInt16(recordData, 26);
		model.CurrentRegion = bounds;
		int remaining = BitConverter.ToInt32(recordData, 30);

		while (remaining > 0)
		{
			remaining--;
			// The record type goes into the shared recordType field.
			recordType = reader.ReadUInt16(headerBuffer);
			if (recordType != 2175)
			{
				// Rewinds over the two type bytes so the caller's next read sees this record.
				reader.SkipBytes(-2);
				return;
			}
			this.ReadRecordPayload(reader);
			ushort columnFlags = BitConverter.ToUInt16(recordData, 12);
			FormulaCell2 column = new FormulaCell2(model);
			// Bits 1–4 pick the entry kind, e.g. flags 0x0005 gives (5 >> 1) & 15 = 2, and bit 0
			// marks it calculated.
			switch ((columnFlags >> 1) & 15)
			{
				case 0:
				{
					string text = null;
					// length counts characters; a nonzero byte 42 means UTF-16 at two bytes each.
					// A length of zero leaves text null.
					int length = BitConverter.ToInt32(recordData, 38);
					if (length > 0)
					{
						if (recordData[42] != 0)
						{
							text = Encoding.Unicode.GetString(recordData, 43, length * 2);
						}
						else
						{
							text = Encoding.ASCII.GetString(recordData, 43, length);
						}
					}
					column.Text = text;
					break;
				}
				case 1:
				{
					int formatIndex = BitConverter.ToInt32(recordData, 30);
					// The index is checked against the context's format list but copied from the
					// workbook's format list.
					if (formatIndex > -1 && formatIndex < this.context.Formats().Count)
					{
						CellFormat7 format = new CellFormat7(model.currentScreen.GetWorkbook());
						format.CopyFrom(model.currentScreen.GetWorkbook().Formats().GetFormat(formatIndex));
						column.AssignFormula(format);
					}
					break;
				}
				case 2:
				{
					int formatIndex = BitConverter.ToInt32(recordData, 30);
					if (formatIndex > -1 && formatIndex < this.context.Formats().Count)
					{
						CellFormat7 format = new CellFormat7(model.currentScreen.GetWorkbook());
						format.CopyFrom(model.currentScreen.GetWorkbook().Formats().GetFormat(formatIndex));
						column.AssignFormulaRef(format);
					}
					break;
				}
				case 3:
					column.SetRowColumn(CodeConverter.IntToCategory(BitConverter.ToInt32(recordData, 30)), BitConverter.ToInt32(recordData, 34));
					break;
				default:
					// Other kinds are neither added nor expanded, yet they still count against
					// remaining.
					continue;
			}

			if ((columnFlags & 1) != 0)
			{
				column.Area = CellArea.Calculated;
			}
			model.AddEntry(column);

			int position;
			int last;
			// Locked models use the 14/18 pair clamped to bounds.LastX; others use 22/26 clamped
			// to LastY.
			if (model.IsLocked)
			{
				position = BitConverter.ToInt32(recordData, 14);
				last = BitConverter.ToInt32(recordData, 18);
			}
			else
			{
				position = BitConverter.ToInt32(recordData, 22);
				last = BitConverter.ToInt32(recordData, 26);
			}
			column.Position = position;
			int rangeLast = model.IsLocked ? (int)bounds.LastX : (int)bounds.LastY;
			if (last > rangeLast)
			{
				last = rangeLast;
			}

			// Example: position 3 and last 6 add copies at 4, 5 and 6 after the original.
			while (position < last)
			{
				position++;
				FormulaCell2 copy = new FormulaCell2(model);
				copy.CopyFrom(column);
				copy.Position = position;
				model.AddEntry(copy);
			}
		}
	}
	#endregion

	#region Properties

	/// <summary>
	/// Returns the field's current array itself; no copy is made.
	/// </summary>
	internal byte[] RecordData()
	{
	    return recordData;
	}

	/// <summary>
	/// Returns the recordLength field.
	/// </summary>
	internal ushort Flags
	{
		get { return recordLength; }
	}
	#endregion
}
