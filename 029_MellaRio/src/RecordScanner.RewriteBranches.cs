/*
 * Walks a run of one-byte tokens, each followed by operand bytes of a fixed or self-described
 * length, and moves a cursor past each token. RewriteBranches changes stored row numbers in place,
 * adding rowDelta to those at or after firstRow. For some tokens it changes the token byte instead
 * of writing the rows. ReadStringOperand walks with the same size table and returns the text of
 * the first token 23. Both methods stop quietly at a token outside their table.
 */
using System;
using System.Text;

internal partial class RecordScanner
{
	internal static void RewriteBranches(Worksheet2 sheet, bool shiftRows, int firstRow, int rowDelta, int reserved0, int reserved1, int offset, int end, ref byte[] data)
	{
		// Shifted rows are clamped to this ceiling, which is 2^20 - 1.
		const int maxRow = 1048575;
		// An offset of -1 means the whole buffer: the first four bytes hold a byte count, and the
		// walk starts right after them. For a count of 20, the walk covers bytes 4 to 23.
		if (offset == -1)
		{
			offset = 4;
			end = offset + BitConverter.ToInt32(data, 0);
		}
		// Each case must advance by exactly its token's size. One wrong size misreads every later
		// token as the wrong kind.
		while (offset < end)
		{
			byte token = data[offset];
			int row;
			int lastRow;
			int sheetIndex;
			bool rowRelative;
			bool lastRowRelative;
			switch (token)
			{
				case 1:
				case 2:
					if (shiftRows)
					{
						row = BitConverter.ToInt32(data, offset + 1);
						// Rows before firstRow stay as they are. With firstRow 10 and rowDelta 3,
						// a row of 12 becomes 15. A row of 1048574 becomes 1048577 and is clamped
						// to 1048575.
						if (row >= firstRow)
						{
							row += rowDelta;
							if (row > maxRow)
							{
								row = maxRow;
							}
							ReferenceCodec.WriteInt32Offset(data, offset + 1, row, 0, false, false);
						}
					}
					offset += 7;
					break;
				case 23:
					// A two-byte character count is followed by two bytes per character. Five
					// characters take 1 + 2 + 10 = 13 bytes.
					int charCount = BitConverter.ToUInt16(data, offset + 1);
					offset += charCount * 2 + 3;
					break;
				case 24:
					byte extended = data[offset + 1];
					if (extended == 25)
					{
						offset += 14;
					}
					else if (extended == 29)
					{
						offset += 6;
					}
					else
					{
						offset++;
					}
					break;
				case 25:
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort choiceCount = BitConverter.ToUInt16(data, offset + 2);
						// The count at offset 2 gives count + 1 two-byte offsets after 4 fixed bytes;
						// the other walk reads the first offset, the table's size, at offset 4 and
						// adds 4, so both walks move the same total.
						offset += choiceCount * 2 + 6;
					}
					else
					{
						// Sub-codes other than 4 are a fixed four bytes long.
						offset += 4;
					}
					break;
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
					offset += 15;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 35:
				case 67:
				case 99:
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					// This token is touched only when the byte at offset + 6 has its high bit set,
					// as IsHighBitSet reports it.
					if (shiftRows && IsHighBitSet(data[offset + 6]))
					{
						row = BitConverter.ToInt32(data, offset + 1);
						// When the helper returns true, the row is left unwritten and the token
						// byte gains 6, so 36 becomes 42. Token 42 is also sized 7 bytes, so the
						// walk stays aligned. 37 + 6 = 43 keeps the same 13-byte length in the
						// same way.
						if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
						{
							data[offset] = (byte)(data[offset] + 6);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 1, row, 0, false, false);
						}
					}
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
					if (shiftRows)
					{
						row = BitConverter.ToInt32(data, offset + 1);
						lastRow = BitConverter.ToInt32(data, offset + 5);
						// Both ends go to the helper, each with its own flag byte, at offset + 10
						// and offset + 12.
						if (TryAdvanceBounded(firstRow, rowDelta, ref row, data[offset + 10], ref lastRow, data[offset + 12], maxRow))
						{
							data[offset] = (byte)(data[offset] + 6);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 1, row, 0, false, false);
							ReferenceCodec.WriteInt32Offset(data, offset + 5, lastRow, 0, false, false);
						}
					}
					offset += 13;
					break;
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 42:
				case 74:
				case 106:
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					offset += 13;
					break;
				case 44:
				case 76:
				case 108:
					if (shiftRows)
					{
						rowRelative = IsHighBitSet(data[offset + 6]);
						// DecodeRow20 reads the row together with firstRow and the flag byte. The
						// write back passes the inverted relative flag so the value is stored
						// again in the same form.
						row = ReferenceCodec.DecodeRow20(data, offset + 1, firstRow, data[offset + 6]);
						if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
						{
							// Subtracting 2 turns 44 into 42. Both are 7-byte tokens, just as 45
							// and 43 are both 13 bytes.
							data[offset] = (byte)(data[offset] - 2);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 1, row, firstRow, !rowRelative, true);
						}
					}
					offset += 7;
					break;
				case 45:
				case 77:
				case 109:
					if (shiftRows)
					{
						rowRelative = IsHighBitSet(data[offset + 10]);
						lastRowRelative = IsHighBitSet(data[offset + 12]);
						row = ReferenceCodec.DecodeRow20(data, offset + 1, firstRow, data[offset + 10]);
						lastRow = ReferenceCodec.DecodeRow20(data, offset + 5, firstRow, data[offset + 12]);
						if (TrySpanRange(firstRow, rowDelta, ref row, ref lastRow, maxRow))
						{
							data[offset] = (byte)(data[offset] - 2);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 1, row, firstRow, !rowRelative, true);
							ReferenceCodec.WriteInt32Offset(data, offset + 5, lastRow, firstRow, !lastRowRelative, true);
						}
					}
					offset += 13;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
					sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					// The two-byte index is passed to kma. The row is shifted only when that
					// result equals sheet.RowCount() and the byte at offset + 8 has its high bit
					// set. The row itself sits after the index, at offset + 3.
					if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount() && IsHighBitSet(data[offset + 8]))
					{
						row = BitConverter.ToInt32(data, offset + 3);
						if (AdvanceWithinLimit(firstRow, rowDelta, ref row, maxRow))
						{
							// Adding 2 maps 58 to 60 and 59 to 61. Each pair shares a size (9 and
							// 15 bytes), which keeps the cursor in step.
							data[offset] = (byte)(data[offset] + 2);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 3, row, 0, false, false);
						}
					}
					offset += 9;
					break;
				case 59:
				case 91:
				case 123:
					sheetIndex = BitConverter.ToUInt16(data, offset + 1);
					if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
					{
						row = BitConverter.ToInt32(data, offset + 3);
						lastRow = BitConverter.ToInt32(data, offset + 7);
						if (TryAdvanceBounded(firstRow, rowDelta, ref row, data[offset + 12], ref lastRow, data[offset + 14], maxRow))
						{
							data[offset] = (byte)(data[offset] + 2);
						}
						else
						{
							ReferenceCodec.WriteInt32Offset(data, offset + 3, row, 0, false, false);
							ReferenceCodec.WriteInt32Offset(data, offset + 7, lastRow, 0, false, false);
						}
					}
					offset += 15;
					break;
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				default:
					// Tokens 3 through 22 carry no operand. Any other unknown token ends the
					// rewrite and leaves the remaining bytes unchanged.
					if (token >= 3 && token <= 22)
					{
						offset++;
						break;
					}
					return;
			}
		}
	}

	/// <summary>
	/// Returns null when no token 23 appears before the end, or when an unknown token stops the
	/// walk first.
	/// </summary>
	internal static string ReadStringOperand(byte[] data, int offset)
	{
		// Without the -1 form, the walk runs to the end of the array.
		int end = data.Length;
		if (offset == -1)
		{
			offset = 4;
			end = offset + BitConverter.ToInt32(data, 0);
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				case 1:
				case 2:
					offset += 7;
					break;
				case 23:
					int charCount = BitConverter.ToUInt16(data, offset + 1);
					// The text is read as UTF-16 little-endian. A count of 4 reads 8 bytes
					// starting three bytes past the token.
					return Encoding.Unicode.GetString(data, offset + 3, 2 * charCount);
				case 24:
					byte extended = data[offset + 1];
					// Token 24 takes a sub-code that sets its length: 14 bytes for 25, 6 for 29, 1
					// for anything else.
					if (extended == 25)
					{
						offset += 14;
					}
					else if (extended == 29)
					{
						offset += 6;
					}
					else
					{
						offset++;
					}
					break;
				case 25:
					byte attribute = data[offset + 1];
					if (attribute == 4)
					{
						ushort choiceCount = BitConverter.ToUInt16(data, offset + 4);
						offset += choiceCount + 4;
					}
					else
					{
						offset += 4;
					}
					break;
				case 28:
				case 29:
					offset += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
					offset += 3;
					break;
				case 31:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
					offset += 15;
					break;
				case 34:
				case 66:
				case 98:
					offset += 4;
					break;
				case 35:
				case 67:
				case 99:
					offset += 5;
					break;
				case 36:
				case 68:
				case 100:
					// Here the row-bearing tokens are only skipped, with the same sizes the
					// rewrite uses.
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
					offset += 13;
					break;
				case 40:
				case 72:
				case 104:
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 42:
				case 74:
				case 106:
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					offset += 13;
					break;
				case 44:
				case 76:
				case 108:
					offset += 7;
					break;
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 58:
				case 90:
				case 122:
					offset += 9;
					break;
				case 59:
				case 91:
				case 123:
					offset += 15;
					break;
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 61:
				case 93:
				case 125:
					offset += 15;
					break;
				default:
					// As in the rewrite, tokens 3 to 22 take one byte.
					if (token >= 3 && token <= 22)
					{
						offset++;
						break;
					}
					return null;
			}
		}
		return null;
	}
}
