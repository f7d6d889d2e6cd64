/*
 * Walks a stream of byte tokens in a buffer and edits row and column fields in place, shifting
 * them by the given deltas and clamping them to the ranges 0–1048575 and 0–16383. Each case reads
 * the token byte at pos, may adjust that token's fields, and advances pos by the token's size,
 * which is either fixed or taken from a length field in the token. Some tokens are checked with
 * HasBytes before they are read, and the scan returns early when one of those is cut off by end.
 * An unknown token byte also stops the scan.
 */
using System;

internal partial class BinaryRecordScanner {
	internal static void ProcessRecords(int context, int rowDelta, int minRow, int expColumn, int columnDelta, int minColumn, byte[] data, int start, int end)
	{
		int row, column;
		byte flags = 0;
		byte token, attrType;
		int pos = start;
		// A start of -1 means the buffer begins with a 32-bit length read by BitConverter, and the
		// tokens follow it; for example, a length of 20 gives tokens at bytes 4 to 23, so end is
		// 24.
		if (pos == -1) {
			if (data.Length < 4)
				return;
			pos = 4;
			end = pos + System.BitConverter.ToInt32(data, 0);
		}
		// Clamping end stops a bad length or end argument from sending reads past the buffer.
		if (end > data.Length)
			end = data.Length;
		while (pos < end) {
			token = data[pos];
			switch (token) {
				case 1:
					// Token 1 is 7 bytes, with a row at +1 and a column at +5. The row is shifted
					// and clamped, so row 10 with delta -15 becomes 0. The column is not shifted:
					// it is set to expColumn whenever columnDelta is nonzero.
					if (!HasBytes(pos, 7, end))
						return;
					if (rowDelta != 0) {
						row = System.BitConverter.ToInt32(data, pos + 1);
						row += rowDelta;
						if (row < 0)
							row = 0;
						else if (row > 1048575)
							row = 1048575;
						BitHelper.amcq(data, pos + 1, row, 0, true, false);
					}
					if (columnDelta != 0)
						BitHelper.amcp(data, pos + 5, expColumn, 0, true, false);
					pos += 7;
					break;
				case 2:
					pos += 7;
					break;
				// These token codes are one byte each and carry no fields.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23: {
					if (!HasBytes(pos, 3, end))
						return;
					// The 16-bit length counts 2-byte units after a 3-byte header, so a length of
					// 5 moves pos forward by 13.
					int length = System.BitConverter.ToUInt16(data, pos + 1);
					pos += length * 2 + 3;
					break;
				}
				case 24:
					if (!HasBytes(pos, 2, end))
						return;
					// The second byte selects the size of token 24: 14 bytes for 25, 6 bytes for
					// 29, and 1 byte otherwise.
					if (data[pos + 1] == 25) {
						pos += 14;
					} else if (data[pos + 1] == 29) {
						pos += 6;
					} else {
						pos++;
					}
					break;
				case 25:
					if (!HasBytes(pos, 4, end))
						return;
					attrType = data[pos + 1];
					// Attribute type 4 carries a 16-bit count, and the token takes count * 2 + 6
					// bytes; every other attribute type takes 4.
					if (attrType == 4) {
						ushort count = System.BitConverter.ToUInt16(data, pos + 2);
						pos += count * 2 + 6;
					} else {
						pos += 4;
					}
					break;
				case 28: case 29:
					pos += 2;
					break;
				// Tokens without a HasBytes check can move pos past end, and the while condition
				// then ends the scan.
				case 30: case 33: case 65: case 97:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 15;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
					pos += 5;
					break;
				case 36: case 68: case 100:
					if (!HasBytes(pos, 7, end))
						return;
					// Only the top two bits of byte +6 are kept. The row is shifted only when
					// IsHighBitSet accepts them, and the column only when IsBit6Set does.
					flags = (byte) (data[pos + 6] & 192);
					if (rowDelta != 0 && IsHighBitSet(flags)) {
						row = System.BitConverter.ToInt32(data, pos + 1);
						row += rowDelta;
						if (row > 1048575) {
							row = 1048575;
						} else if (row < 0) {
							// When a shifted row or column would be negative, the token code is
							// raised by 6 and the fields are left as they are. For example, 36, 68
							// and 100 become 42, 74 and 106, which later scans skip as 7-byte
							// tokens.
							data[pos] = (byte) (data[pos] + 6);
							pos += 7;
							break;
						}
						BitHelper.amcq(data, pos + 1, row, 0, false, false);
					}
					if (columnDelta != 0 && IsBit6Set(flags)) {
						column = BitHelper.amcp(data, pos + 5) + columnDelta;
						if (column < 0) {
							data[pos] = (byte) (data[pos] + 6);
							pos += 7;
							break;
						}
						if (column > 16383)
							column = 16383;
						BitHelper.amco(data, pos + 5, column, 0, false, false);
					}
					// Puts the two flag bits captured earlier back into byte +6 after the writes
					// above.
					data[pos + 6] |= flags;
					pos += 7;
					break;
				case 37: case 69: case 101:
					// This 13-byte token holds two rows at +1 and +5 and two columns at +9 and
					// +11, with flags at +10 and +12. A negative result here is clamped to 0
					// instead of changing the token code.
					if (!HasBytes(pos, 13, end))
						return;
					if (rowDelta != 0) {
						flags = data[pos + 10];
						if (IsHighBitSet(flags)) {
							row = System.BitConverter.ToInt32(data, pos + 1);
							row += rowDelta;
							if (row > 1048575)
								row = 1048575;
							else if (row < 0)
								row = 0;
							BitHelper.amcq(data, pos + 1, row, 0, false, false);
						}
						flags = data[pos + 12];
						if (IsHighBitSet(flags)) {
							row = System.BitConverter.ToInt32(data, pos + 5);
							row += rowDelta;
							if (row > 1048575)
								row = 1048575;
							else if (row < 0)
								row = 0;
							BitHelper.amcq(data, pos + 5, row, 0, false, false);
						}
					}
					if (columnDelta != 0) {
						flags = (byte) (data[pos + 10] & 192);
						if (IsBit6Set(flags)) {
							column = BitHelper.amcp(data, pos + 9) + columnDelta;
							if (column < 0)
								column = 0;
							else if (column > 16383)
								column = 16383;
							BitHelper.amco(data, pos + 9, column, 0, false, false);
							data[pos + 10] |= flags;
						}
						flags = (byte) (data[pos + 12] & 192);
						if (IsBit6Set(flags)) {
							column = BitHelper.amcp(data, pos + 11) + columnDelta;
							if (column < 0)
								column = 0;
							else if (column > 16383)
								column = 16383;
							BitHelper.amco(data, pos + 11, column, 0, false, false);
							data[pos + 12] |= flags;
						}
					}
					pos += 13;
					break;
				case 38: case 70: case 102:
				case 39: case 71: case 103:
				case 40: case 72: case 104:
					pos += 7;
					break;
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 42: case 44: case 74: case 76: case 106: case 108:
					pos += 7;
					break;
				case 43: case 75: case 107:
					pos += 13;
					break;
				case 45: case 77: case 109:
					pos += 13;
					break;
				case 57: case 89: case 121:
					pos += 7;
					break;
				case 58: case 90: case 122:
					// This 9-byte token has its row at +3, its column at +7 and its flags at +8.
					// Bytes +1 and +2 are not changed.
					if (!HasBytes(pos, 9, end))
						return;
					if (rowDelta != 0) {
						flags = (byte) (data[pos + 8] & 192);
						if (IsHighBitSet(flags)) {
							row = System.BitConverter.ToInt32(data, pos + 3);
							row += rowDelta;
							if (row > 1048575)
								row = 1048575;
							else if (row < 0)
								row = 0;
							BitHelper.amcq(data, pos + 3, row, 0, false, false);
						}
					}
					if (columnDelta != 0) {
						flags = (byte) (data[pos + 8] & 192);
						if (IsBit6Set(flags)) {
							column = BitHelper.amcp(data, pos + 7);
							column += columnDelta;
							if (column > 16383)
								column = 16383;
							else if (column < 0)
								column = 0;
							BitHelper.amco(data, pos + 7, column, 0, false, false);
							data[pos + 8] |= flags;
						}
					}
					pos += 9;
					break;
				case 59: case 91: case 123:
					if (!HasBytes(pos, 15, end))
						return;
					if (rowDelta != 0) {
						flags = (byte) (data[pos + 12] & 192);
						if (IsHighBitSet(flags)) {
							row = System.BitConverter.ToInt32(data, pos + 3);
							row += rowDelta;
							if (row > 1048575)
								row = 1048575;
							else if (row < 0)
								row = 0;
							else if (row < minRow && rowDelta < 0)
								row = minRow;
							BitHelper.amcq(data, pos + 3, row, 0, false, false);
						}
						flags = (byte) (data[pos + 14] & 192);
						if (IsHighBitSet(flags)) {
							row = System.BitConverter.ToInt32(data, pos + 7);
							row += rowDelta;
							if (row > 1048575)
								row = 1048575;
							else if (row < 0)
								row = 0;
							else if (row < minRow && rowDelta < 0)
								row = minRow;
							BitHelper.amcq(data, pos + 7, row, 0, false, false);
						}
					}
					if (columnDelta != 0) {
						flags = (byte) (data[pos + 12] & 192);
						if (IsBit6Set(flags)) {
							column = BitHelper.amcp(data, pos + 11);
							column += columnDelta;
							if (column > 16383)
								column = 16383;
							else if (column < 0)
								column = 0;
							// The minColumn floor is applied after clamping. For example, column 3
							// with delta -2 and minColumn 4 gives 1, which is raised to 4.
							if (column < minColumn && columnDelta < 0)
								column = minColumn;
							BitHelper.amco(data, pos + 11, column, 0, false, false);
							data[pos + 12] |= flags;
						}
						flags = (byte) (data[pos + 14] & 192);
						if (IsBit6Set(flags)) {
							column = BitHelper.amcp(data, pos + 13);
							column += columnDelta;
							if (column > 16383)
								column = 16383;
							else if (column < 0)
								column = 0;
							if (column < minColumn && columnDelta < 0)
								column = minColumn;
							BitHelper.amco(data, pos + 13, column, 0, false, false);
							data[pos + 14] |= flags;
						}
					}
					pos += 15;
					break;
				case 60: case 92: case 124:
					pos += 9;
					break;
				case 61: case 93: case 125:
					pos += 15;
					break;
				// An unknown token code ends the scan and leaves the rest of the buffer unchanged.
				default:
					return;
			}
		}
	}

	private static bool HasBytes(int pos, int size, int end)
	{
		// Returns true only when pos is non-negative and at least size bytes remain before end.
		// Subtracting instead of adding avoids overflow in pos + size. For example, pos 10 with
		// size 7 and end 16 fails, because only 6 bytes remain.
		return pos >= 0 && size <= end - pos;
	}
}
