/*
 * Walks a byte stream of tag-prefixed entries in place and rewrites the row and column fields of
 * selected tags. Each step moves past a tag by a size that is either fixed for that tag byte or
 * read from the stream. RelocateBlock re-encodes relative row and column fields through
 * ReferenceCodec, using rowOffset and columnOffset. RelocateEntries adds rowShift to rows at or
 * after bounds.FirstX whose columns fall within FirstY..LastY. Both treat position -1 as a stream
 * that starts after a 4-byte header, and both stop silently at the first tag they do not list.
 */
using System;

internal partial class RecordScanner
{
	internal static void RelocateBlock(byte[] data, int position, int end, int rowOffset, int columnOffset)
	{
		// Position -1 selects the whole stream: bytes 0-1 hold its length and the tags start at
		// offset 4, so a length of 20 gives an exclusive end of 24.
		if (position == -1)
		{
			position = 4;
			end = BitConverter.ToUInt16(data, 0) + position;
		}
		// Each pass reads one tag byte and moves past that tag and its payload. A wrong skip count
		// would misread every later tag, so each size must match the encoding exactly.
		while (position < end)
		{
			byte flags;
			int row;
			int column;
			switch (data[position])
			{
			case 1:
			case 2:
				position += 7;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			case 23:
			{
				// Tag 23 carries a 16-bit count of two-byte units, so a count of 5 makes the tag
				// span 1 + 2 + 10 = 13 bytes.
				int length = BitConverter.ToUInt16(data, position + 1);
				position += length * 2 + 3;
				break;
			}
			case 24:
				// The byte after tag 24 decides its size: 14 bytes when it is 25, 6 bytes when it
				// is 29, and otherwise only the tag byte.
				if (data[position + 1] == 25)
				{
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					position += 6;
				}
				else
				{
					position++;
				}
				break;
			case 25:
			{
				byte attribute = data[position + 1];
				if (attribute == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, position + 2);
					// Attribute 4 is followed by a 2-byte count, and count + 1 two-byte entries
					// follow the 4-byte header; other attributes take 4 bytes in all.
					position += skip * 2 + 6;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				position += 3;
				break;
			case 31:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 15;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				position += 7;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
				position += 13;
				break;
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			case 42:
			case 74:
			case 106:
				position += 7;
				break;
			case 44:
			case 76:
			case 108:
				// Clears bit 3 (mask 247) of the tag byte itself before the fields that follow are
				// rewritten.
				data[position] &= 247;
				// The flags byte is the upper byte of the 2-byte column field at +5, so it is read
				// before the column write can overwrite it.
				flags = data[position + 6];
				if (IsHighBitSet(flags))
				{
					// Row and column are decoded and re-encoded independently, each only when its
					// own flag bit is set; a field whose bit is clear keeps its bytes.
					row = ReferenceCodec.DecodeRow20(data, position + 1, rowOffset, flags);
					ReferenceCodec.WriteInt32Offset(data, position + 1, row, rowOffset, false, false);
				}
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.amey(data, position + 5, columnOffset, flags);
					ReferenceCodec.WriteShortOffset(data, position + 5, column, columnOffset, false, false);
				}
				position += 7;
				break;
			case 45:
			case 77:
			case 109:
				data[position] &= 247;
				// Same steps as the single case, applied to two row/column pairs: rows at +1 and
				// +5, columns at +9 and +11, and each flags byte in the upper byte of its column
				// field.
				flags = data[position + 10];
				if (IsHighBitSet(flags))
				{
					row = ReferenceCodec.DecodeRow20(data, position + 1, rowOffset, flags);
					ReferenceCodec.WriteInt32Offset(data, position + 1, row, rowOffset, false, false);
				}
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.amey(data, position + 9, columnOffset, flags);
					ReferenceCodec.WriteShortOffset(data, position + 9, column, columnOffset, false, false);
				}
				// The second pair uses its own flags byte at +12, the upper byte of the column at
				// +11.
				flags = data[position + 12];
				if (IsHighBitSet(flags))
				{
					row = ReferenceCodec.DecodeRow20(data, position + 5, rowOffset, flags);
					ReferenceCodec.WriteInt32Offset(data, position + 5, row, rowOffset, false, false);
				}
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.amey(data, position + 11, columnOffset, flags);
					ReferenceCodec.WriteShortOffset(data, position + 11, column, columnOffset, false, false);
				}
				position += 13;
				break;
			case 57:
			case 89:
			case 121:
				position += 7;
				break;
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				position += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				position += 15;
				break;
			// Any unlisted tag ends the walk at once without an error, leaving the remaining bytes
			// unchanged.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Rows are written back with offset 0, so the shifted row is stored as a plain value, not
	/// re-encoded against an offset.
	/// </summary>
	internal static void RelocateEntries(RangeBounds bounds, int rowShift, Worksheet2 sheet, bool updateReferences, byte[] data, int position, int end)
	{
		// A zero shift would change nothing, so the walk is skipped entirely.
		if (rowShift == 0)
		{
			return;
		}
		if (position == -1)
		{
			position = 4;
			// Unlike RelocateBlock, the length prefix here is read as a 32-bit value.
			end = BitConverter.ToInt32(data, 0) + position;
		}
		while (position < end)
		{
			int row;
			int column;
			int firstColumn;
			int lastColumn;
			int sheetIndex;
			switch (data[position])
			{
			case 1:
				// Tag 1 is shifted whatever updateReferences says. With FirstX 10 and rowShift 3,
				// a row of 12 in a column inside the range becomes 15, while a row of 9 is left
				// alone.
				row = BitConverter.ToInt32(data, position + 1);
				column = ReferenceCodec.ReadUInt14(data, position + 5);
				if (row >= bounds.FirstX && column >= bounds.FirstY && column <= bounds.LastY)
				{
					row += rowShift;
					ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, false, false);
				}
				position += 7;
				break;
			case 2:
				position += 7;
				break;
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				position++;
				break;
			case 23:
			{
				int length = BitConverter.ToUInt16(data, position + 1);
				position += length * 2 + 3;
				break;
			}
			case 24:
				if (data[position + 1] == 25)
				{
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					position += 6;
				}
				else
				{
					position++;
				}
				break;
			case 25:
			{
				byte attribute = data[position + 1];
				if (attribute == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, position + 2);
					position += skip * 2 + 6;
				}
				else
				{
					position += 4;
				}
				break;
			}
			case 28:
			case 29:
				position += 2;
				break;
			case 30:
			case 33:
			case 65:
			case 97:
				position += 3;
				break;
			case 31:
				position += 9;
				break;
			case 32:
			case 64:
			case 96:
				position += 15;
				break;
			case 34:
			case 66:
			case 98:
				position += 4;
				break;
			case 35:
			case 67:
			case 99:
				position += 5;
				break;
			case 36:
			case 68:
			case 100:
				// These tags get the same test as tag 1, but only when updateReferences is true.
				if (updateReferences)
				{
					row = BitConverter.ToInt32(data, position + 1);
					column = ReferenceCodec.ReadUInt14(data, position + 5);
					if (row >= bounds.FirstX && column >= bounds.FirstY && column <= bounds.LastY)
					{
						row += rowShift;
						ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, false, false);
					}
				}
				position += 7;
				break;
			case 37:
			case 69:
			case 101:
				if (updateReferences)
				{
					// An area moves only when its whole column span lies inside the bounds. Its
					// two rows are then tested against FirstX separately, so an area that starts
					// above FirstX keeps its first row and only stretches.
					firstColumn = ReferenceCodec.ReadUInt14(data, position + 9);
					lastColumn = ReferenceCodec.ReadUInt14(data, position + 11);
					if (firstColumn >= bounds.FirstY && lastColumn <= bounds.LastY)
					{
						row = BitConverter.ToInt32(data, position + 1);
						if (row >= bounds.FirstX)
						{
							row += rowShift;
							ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, false, false);
						}
						row = BitConverter.ToInt32(data, position + 5);
						if (row >= bounds.FirstX)
						{
							row += rowShift;
							// Only the second row is capped at 1048575: a row of 1048573 shifted
							// by 5 gives 1048578, which is stored as 1048575.
							if (row > 1048575)
							{
								row = 1048575;
							}
							ReferenceCodec.WriteInt32Offset(data, position + 5, row, 0, false, false);
						}
					}
				}
				position += 13;
				break;
			case 38:
			case 39:
			case 40:
			case 70:
			case 71:
			case 72:
			case 102:
			case 103:
			case 104:
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			// These tags are stepped over unchanged here, including 44/76/108 and, below,
			// 45/77/109, which RelocateBlock rewrites.
			case 42:
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				position += 7;
				break;
			case 43:
			case 75:
			case 107:
				position += 13;
				break;
			case 45:
			case 77:
			case 109:
				position += 13;
				break;
			case 57:
			case 89:
			case 121:
				position += 7;
				break;
			case 58:
			case 90:
			case 122:
				// These tags carry a 16-bit sheet index at +1, which puts the row and column
				// fields 2 bytes later. They are shifted only when kma for that index equals
				// sheet.RowCount().
				sheetIndex = BitConverter.ToUInt16(data, position + 1);
				if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
				{
					row = BitConverter.ToInt32(data, position + 3);
					column = ReferenceCodec.ReadUInt14(data, position + 7);
					if (row >= bounds.FirstX && column >= bounds.FirstY && column <= bounds.LastY)
					{
						row += rowShift;
						ReferenceCodec.WriteInt32Offset(data, position + 3, row, 0, false, false);
					}
				}
				position += 9;
				break;
			case 59:
			case 91:
			case 123:
				sheetIndex = BitConverter.ToUInt16(data, position + 1);
				if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
				{
					// Same area logic as tags 37/69/101, with every field 2 bytes further on and
					// the same cap on the second row.
					firstColumn = ReferenceCodec.ReadUInt14(data, position + 11);
					lastColumn = ReferenceCodec.ReadUInt14(data, position + 13);
					if (firstColumn >= bounds.FirstY && lastColumn <= bounds.LastY)
					{
						row = BitConverter.ToInt32(data, position + 3);
						if (row >= bounds.FirstX)
						{
							row += rowShift;
							ReferenceCodec.WriteInt32Offset(data, position + 3, row, 0, false, false);
						}
						row = BitConverter.ToInt32(data, position + 7);
						if (row >= bounds.FirstX)
						{
							row += rowShift;
							if (row > 1048575)
							{
								row = 1048575;
							}
							ReferenceCodec.WriteInt32Offset(data, position + 7, row, 0, false, false);
						}
					}
				}
				position += 15;
				break;
			case 60:
			case 92:
			case 124:
				position += 9;
				break;
			case 61:
			case 93:
			case 125:
				position += 15;
				break;
			default:
				return;
			}
		}
	}
}
