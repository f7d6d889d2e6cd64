/*
 * Two scanners walk a stream of one-byte tokens packed into a byte array, moving the offset past
 * each token by a fixed size or by a size read from the bytes after it. ScanRecords renumbers
 * one-based name indexes in place, using a Hashtable from old to new zero-based index.
 * RewriteRecordOffsets changes the flagged position fields of two token families by a row and a
 * column shift. Both edit the array directly and stop at the first token they do not recognise,
 * leaving the rest unchanged.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
	/// <summary>
	/// The span is data[offset..end); passing offset -1 makes the method read the span from a
	/// length header instead.
	/// </summary>
	internal static  void ScanRecords(byte[] data, int offset, int end, Hashtable nameIndexMap, Workbook2 workbook)
	{
		// With no mappings nothing can be renumbered, so the walk is skipped entirely.
		if (nameIndexMap == null || nameIndexMap.Count == 0)
		{
			return;
		}
		if (offset == -1)
		{
			offset = 4;
			// The header is a four-byte length counted after itself, so a header of 20 gives end
			// 24.
			end = BitConverter.ToInt32(data, 0) + offset;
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
				offset++;
				break;
			case 23:
				{
					// Token, two-byte count, then count two-byte units: a count of 5 skips 1 + 2 +
					// 10 = 13 bytes.
					int length = BitConverter.ToUInt16(data, offset + 1);
					offset += length * 2 + 3;
					break;
				}
			case 25:
				// When the second byte is 4, the following ushort count gives count + 1 two-byte
				// offsets to skip on top of the 4-byte header.
				if (data[offset + 1] == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, offset + 2);
					// A count of 3 skips 3 * 2 + 6 = 12 bytes.
					offset += skip * 2 + 6;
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
				{
					// Indexes are stored one-based and looked up zero-based: a stored 3 looks up
					// key 2, and a mapping to 5 is written back as 6.
					int nameIndex = BitConverter.ToUInt16(data, offset + 1) - 1;
					if (nameIndexMap[nameIndex] != null)
					{
						int mappedIndex = (int)nameIndexMap[nameIndex];
						// Identity and negative mappings leave the bytes as they are.
						if (mappedIndex != nameIndex && mappedIndex >= 0)
						{
							// The two bytes are overwritten in place in the same machine byte
							// order that BitConverter used to read them.
							Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 1, 2);
						}
					}
					offset += 5;
					break;
				}
			case 36:
			case 68:
			case 100:
				offset += 7;
				break;
			case 37:
			case 43:
			case 45:
			case 69:
			case 75:
			case 77:
			case 101:
			case 107:
			case 109:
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
			case 44:
			case 74:
			case 76:
			case 106:
			case 108:
				offset += 7;
				break;
			case 57:
			case 89:
			case 121:
				{
					int nameIndex = BitConverter.ToUInt16(data, offset + 3) - 1;
					// This token family carries a two-byte reference before the name index, so the
					// index sits at offset + 3.
					int sheetReference = BitConverter.ToUInt16(data, offset + 1);
					// The name is renumbered only when workbook.rdz().kjj on the reference gives
					// the same value as workbook.red().
					if (nameIndexMap[nameIndex] != null && workbook.rdz().kjj(sheetReference) == workbook.red())
					{
						int mappedIndex = (int)nameIndexMap[nameIndex];
						if (mappedIndex != nameIndex && mappedIndex >= 0)
						{
							Array.Copy(BitConverter.GetBytes((ushort)(mappedIndex + 1)), 0, data, offset + 3, 2);
						}
					}
					offset += 7;
					break;
				}
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				offset += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 15;
				break;
			// An unlisted token, including 24, ends the walk, so the bytes after it are not
			// scanned.
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Walks the same token layout as ScanRecords and changes only the position fields of tokens
	/// 44, 76, 108 and 45, 77, 109.
	/// </summary>
	internal static  void RewriteRecordOffsets(byte[] data, int offset, int end, int rowShift, int columnShift)
	{
		if (offset == -1)
		{
			offset = 4;
			// This header is read as a two-byte length, although the walk still starts four bytes
			// in.
			end = BitConverter.ToUInt16(data, 0) + offset;
		}
		while (offset < end)
		{
			byte token = data[offset];
			byte flags;
			int adjusted;
			switch (token)
			{
			case 1:
			case 2:
				offset += 7;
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
				offset++;
				break;
			case 23:
				{
					int length = BitConverter.ToUInt16(data, offset + 1);
					offset += length * 2 + 3;
					break;
				}
			case 24:
				// The size of token 24 depends on the byte after it: 14 bytes, 6 bytes, or the
				// token alone.
				if (data[offset + 1] == 25)
					offset += 14;
				else if (data[offset + 1] == 29)
					offset += 6;
				else
					offset++;
				break;
			case 25:
				if (data[offset + 1] == 4)
				{
					ushort skip = BitConverter.ToUInt16(data, offset + 2);
					offset += skip * 2 + 6;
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
				offset += 7;
				break;
			case 37:
			case 43:
			case 69:
			case 75:
			case 101:
			case 107:
				offset += 13;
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
			case 44:
			case 76:
			case 108:
				// Clears the bit with value 8 in the token byte before its fields are adjusted.
				data[offset] &= 247;
				// Flag byte at offset + 6: its high bit selects the row field at offset + 1 and
				// bit 6 selects the column field at offset + 5.
				flags = data[offset + 6];
				if (IsHighBitSet(flags))
				{
					adjusted = BitHelper.amcp(data, offset + 1, rowShift, flags);
					BitHelper.amcq(data, offset + 1, adjusted, rowShift, false, false);
				}
				if (IsBit6Set(flags))
				{
					adjusted = BitHelper.amco(data, offset + 5, columnShift, flags);
					BitHelper.amcp(data, offset + 5, adjusted, columnShift, false, false);
				}
				offset += 7;
				break;
			case 45:
			case 77:
			case 109:
				data[offset] &= 247;
				// This token holds two positions, so it has two flag bytes: the one at offset + 10
				// governs fields at + 1 and + 9.
				flags = data[offset + 10];
				if (IsHighBitSet(flags))
				{
					adjusted = BitHelper.amcp(data, offset + 1, rowShift, flags);
					BitHelper.amcq(data, offset + 1, adjusted, rowShift, false, false);
				}
				if (IsBit6Set(flags))
				{
					adjusted = BitHelper.amco(data, offset + 9, columnShift, flags);
					BitHelper.amcp(data, offset + 9, adjusted, columnShift, false, false);
				}
				// The second flag byte, at offset + 12, governs the fields at + 5 and + 11.
				flags = data[offset + 12];
				if (IsHighBitSet(flags))
				{
					adjusted = BitHelper.amcp(data, offset + 5, rowShift, flags);
					BitHelper.amcq(data, offset + 5, adjusted, rowShift, false, false);
				}
				if (IsBit6Set(flags))
				{
					adjusted = BitHelper.amco(data, offset + 11, columnShift, flags);
					BitHelper.amcp(data, offset + 11, adjusted, columnShift, false, false);
				}
				offset += 13;
				break;
			case 57:
			case 89:
			case 121:
				offset += 7;
				break;
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				offset += 9;
				break;
			case 59:
			case 61:
			case 91:
			case 93:
			case 123:
			case 125:
				offset += 15;
				break;
			// As in ScanRecords, an unknown token ends the rewrite early.
			default:
				return;
			}
		}
	}
}
