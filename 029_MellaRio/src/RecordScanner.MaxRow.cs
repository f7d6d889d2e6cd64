/*
 * Walks a byte buffer of variable-length tokens in place, shifting the row and column numbers
 * stored in reference tokens by rowOffset and columnOffset and clamping results to 0..1048575 for
 * rows and 0..16383 for columns. Each token's first byte sets its length, so every case must step
 * exactly past its token to keep the loop aligned. A code with no case ends the scan. For codes
 * 36, 68 and 100, a value shifted below zero makes the scan retype the token instead of clamping
 * it. ReferenceCodec reads and writes the fields, and IsHighBitSet and IsBit6Set test the flag
 * bits.
 */
using System;

internal partial class RecordScanner
{

/// <summary>
/// A position of -1 means the buffer opens with a 4-byte length and tokens start at offset 4.
/// Otherwise tokens are scanned from position up to end. An offset of zero leaves its fields
/// untouched.
/// </summary>
internal static void ScanRecords(int unused, int rowOffset, int firstRow, int columnValue, int columnOffset, int firstColumn, byte[] data, int position, int end)
{
	const int MaxRow = 1048575;
	const int MaxColumn = 16383;
	int row;
	int column;
	byte flags;
	if (position == -1)
	{
		position = 4;
		// For example, a prefix of 20 gives end 24, so bytes 4 through 23 are scanned.
		end = position + BitConverter.ToInt32(data, 0);
	}
	while (position < end)
	{
		byte token = data[position];
		switch (token)
		{
		case 1:
			// Token 1 holds a row at +1 and a column at +5. The row is shifted and clamped, but
			// the column is overwritten with columnValue rather than shifted.
			if (rowOffset != 0)
			{
				row = BitConverter.ToInt32(data, position + 1) + rowOffset;
				if (row > MaxRow)
				{
					row = MaxRow;
				}
				else if (row < 0)
				{
					row = 0;
				}
				ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, true, false);
			}
			if (columnOffset != 0)
			{
				ReferenceCodec.WriteShortOffset(data, position + 5, columnValue, 0, true, false);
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
			// Codes 3 through 22 are a single byte with no payload.
			position++;
			break;
		case 23:
			// A 2-byte count at +1 is followed by that many 2-byte items, so a count of 5 steps 13
			// bytes.
			position += BitConverter.ToUInt16(data, position + 1) * 2 + 3;
			break;
		case 24:
			// The byte after code 24 picks the length: 25 gives 14 bytes, 29 gives 6, and anything
			// else gives only the code byte.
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
			// Only subtype 4 carries a 2-byte count at offset 2, followed by count + 1 two-byte
			// entries. Any other subtype is 4 bytes long.
			if (data[position + 1] == 4)
			{
				// With a count of 3 the step is 12 bytes: 4 header bytes plus four 2-byte entries.
				position += BitConverter.ToUInt16(data, position + 2) * 2 + 6;
			}
			else
			{
				position += 4;
			}
			break;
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
			// The mask 192 keeps the top two bits of byte +6, beside the 14-bit column read at +5.
			// These bits gate the row and column shifts and are ORed back once the column is
			// rewritten.
			flags = (byte)(data[position + 6] & 192);
			if (rowOffset != 0 && IsHighBitSet(flags))
			{
				row = BitConverter.ToInt32(data, position + 1) + rowOffset;
				if (row > MaxRow)
				{
					row = MaxRow;
				}
				if (row <= MaxRow)
				{
					if (row < 0)
					{
						// A row shifted below zero is not clamped. Adding 6 retypes the token as
						// one the scanner only skips, so 36 becomes 42, 68 becomes 74 and 100
						// becomes 106, each a 7-byte token.
						data[position] = (byte)(data[position] + 6);
						position += 7;
						continue;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, false, false);
				}
			}
			if (columnOffset != 0 && IsBit6Set(flags))
			{
				column = ReferenceCodec.ReadUInt14(data, position + 5) + columnOffset;
				if (column < 0)
				{
					// The same retyping applies to a negative column, even after the row was
					// already rewritten.
					data[position] = (byte)(data[position] + 6);
					position += 7;
					continue;
				}
				if (column > MaxColumn)
				{
					column = MaxColumn;
				}
				ReferenceCodec.WriteShortOffsetAlt(data, position + 5, column, 0, false, false);
			}
			// Restores the flag bits that share byte +6 with the column field.
			data[position + 6] |= flags;
			position += 7;
			break;
		case 37:
		case 69:
		case 101:
			if (rowOffset != 0)
			{
				// Token 37 holds rows at +1 and +5 and columns at +9 and +11, with flag bits in
				// bytes +10 and +12. Each value shifts only when its flag allows it, and
				// out-of-range results are clamped rather than retyped.
				if (IsHighBitSet(data[position + 10]))
				{
					row = BitConverter.ToInt32(data, position + 1) + rowOffset;
					if (row > MaxRow)
					{
						row = MaxRow;
					}
					else if (row < 0)
					{
						row = 0;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 1, row, 0, false, false);
				}
				if (IsHighBitSet(data[position + 12]))
				{
					row = BitConverter.ToInt32(data, position + 5) + rowOffset;
					if (row > MaxRow)
					{
						row = MaxRow;
					}
					else if (row < 0)
					{
						row = 0;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 5, row, 0, false, false);
				}
			}
			if (columnOffset != 0)
			{
				flags = (byte)(data[position + 10] & 192);
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.ReadUInt14(data, position + 9) + columnOffset;
					if (column > MaxColumn)
					{
						column = MaxColumn;
					}
					else if (column < 0)
					{
						column = 0;
					}
					ReferenceCodec.WriteShortOffsetAlt(data, position + 9, column, 0, false, false);
					// Puts back the flag bits that share byte +10 with the column just written.
					data[position + 10] |= flags;
				}
				flags = (byte)(data[position + 12] & 192);
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.ReadUInt14(data, position + 11) + columnOffset;
					if (column > MaxColumn)
					{
						column = MaxColumn;
					}
					else if (column < 0)
					{
						column = 0;
					}
					ReferenceCodec.WriteShortOffsetAlt(data, position + 11, column, 0, false, false);
					data[position + 12] |= flags;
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
			if (rowOffset != 0)
			{
				// Token 58 holds one row at +3 and one column at +7, with flags in byte +8, for 9
				// bytes in all.
				flags = (byte)(data[position + 8] & 192);
				if (IsHighBitSet(flags))
				{
					row = BitConverter.ToInt32(data, position + 3) + rowOffset;
					if (row > MaxRow)
					{
						row = MaxRow;
					}
					else if (row < 0)
					{
						row = 0;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 3, row, 0, false, false);
				}
			}
			if (columnOffset != 0)
			{
				flags = (byte)(data[position + 8] & 192);
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.ReadUInt14(data, position + 7) + columnOffset;
					if (column > MaxColumn)
					{
						column = MaxColumn;
					}
					else if (column < 0)
					{
						column = 0;
					}
					ReferenceCodec.WriteShortOffsetAlt(data, position + 7, column, 0, false, false);
					data[position + 8] |= flags;
				}
			}
			position += 9;
			break;
		case 59:
		case 91:
		case 123:
			if (rowOffset != 0)
			{
				flags = (byte)(data[position + 12] & 192);
				if (IsHighBitSet(flags))
				{
					row = BitConverter.ToInt32(data, position + 3) + rowOffset;
					if (row > MaxRow)
					{
						row = MaxRow;
					}
					else if (row < 0)
					{
						row = 0;
					}
					else if (row < firstRow && rowOffset < 0)
					{
						row = firstRow;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 3, row, 0, false, false);
				}
				flags = (byte)(data[position + 14] & 192);
				if (IsHighBitSet(flags))
				{
					row = BitConverter.ToInt32(data, position + 7) + rowOffset;
					if (row > MaxRow)
					{
						row = MaxRow;
					}
					else if (row < 0)
					{
						row = 0;
					}
					else if (row < firstRow && rowOffset < 0)
					{
						row = firstRow;
					}
					ReferenceCodec.WriteInt32Offset(data, position + 7, row, 0, false, false);
				}
			}
			if (columnOffset != 0)
			{
				flags = (byte)(data[position + 12] & 192);
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.ReadUInt14(data, position + 11) + columnOffset;
					if (column > MaxColumn)
					{
						column = MaxColumn;
					}
					else if (column < 0)
					{
						column = 0;
					}
					// This check runs after the zero clamp, so with a negative columnOffset
					// firstColumn is the floor. With firstColumn 4, column 6 and columnOffset -3,
					// the result is 4, not 3.
					if (column < firstColumn && columnOffset < 0)
					{
						column = firstColumn;
					}
					ReferenceCodec.WriteShortOffsetAlt(data, position + 11, column, 0, false, false);
					data[position + 12] |= flags;
				}
				flags = (byte)(data[position + 14] & 192);
				if (IsBit6Set(flags))
				{
					column = ReferenceCodec.ReadUInt14(data, position + 13) + columnOffset;
					if (column > MaxColumn)
					{
						column = MaxColumn;
					}
					else if (column < 0)
					{
						column = 0;
					}
					if (column < firstColumn && columnOffset < 0)
					{
						column = firstColumn;
					}
					ReferenceCodec.WriteShortOffsetAlt(data, position + 13, column, 0, false, false);
					data[position + 14] |= flags;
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
			// Any code without a case, such as 26 or 27, stops the scan, because its length is
			// unknown and the later bytes could not be aligned.
			return;
		}
	}
}

}
