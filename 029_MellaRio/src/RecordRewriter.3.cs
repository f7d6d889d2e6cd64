/*
 * Walks a buffer of one-byte tokens and rewrites in place the two-byte index that a subset of
 * tokens carries, using the lookup table. Each case advances the offset by that token's full size,
 * which keeps the walk aligned on token boundaries. A token with no case stops the walk early.
 */
using System;
using System.Collections;

internal partial class RecordRewriter
{
	internal static void RemapIdsInBuffer(Hashtable map, bool keepUnmapped, int defaultIndex, int offset, int end, byte[] data)
	{
		// An offset of -1 means the buffer starts with a two-byte length, so tokens begin at 2. A
		// stored length of 20 gives end 22.
		if (offset == -1)
		{
			offset = 2;
			end = offset + BitConverter.ToUInt16(data, 0);
		}
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
			case 1:
				offset += 5;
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
				byte length = data[offset + 1];
				// A nonzero flag byte means two bytes per length unit, so a length of 5 skips 13
				// bytes; a zero flag skips 8.
				if (data[offset + 2] != 0)
				{
					offset += (ushort)(length * 2 + 3);
				}
				else
				{
					offset += (ushort)(length + 3);
				}
				break;
			}
			case 25:
			{
				byte attribute = data[offset + 1];
				if (attribute == 4)
				{
					ushort count = BitConverter.ToUInt16(data, offset + 2);
					// Attribute 4 carries a two-byte count and count + 1 two-byte offsets; a count
					// of 6 skips 6 * 2 + 6 = 18 bytes.
					offset += count * 2 + 6;
				}
				else
				{
					// Every attribute other than 4 has a fixed four-byte size.
					offset += 4;
				}
				break;
			}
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
				offset += 8;
				break;
			case 34:
			case 66:
			case 98:
				offset += 4;
				break;
			case 35:
			case 36:
			case 67:
			case 68:
			case 99:
			case 100:
				offset += 5;
				break;
			case 37:
			case 69:
			case 101:
				offset += 9;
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
				offset += 5;
				break;
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
				offset += 9;
				break;
			case 57:
			case 89:
			case 121:
				offset += 7;
				break;
			case 58:
			case 59:
			case 60:
			case 61:
			case 90:
			case 91:
			case 92:
			case 93:
			case 122:
			case 123:
			case 124:
			case 125:
			{
				int index = BitConverter.ToUInt16(data, offset + 1);
				// A missing key yields null. Stored values must be boxed ints, or the cast below
				// throws.
				object mapped = map[index];
				if (mapped != null)
				{
					index = (int)mapped;
					Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
				}
				else if (!keepUnmapped)
				{
					// An unmapped index is replaced by defaultIndex only when keepUnmapped is
					// false; otherwise its bytes stay as they are.
					index = defaultIndex;
					Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, offset + 1, 2);
				}
				// Even tokens span 7 bytes and odd tokens 11, so token 58 skips 7 and token 59
				// skips 11.
				offset += (token & 1) == 0 ? 7 : 11;
				break;
			}
			default:
				// An unknown token ends the walk without error and leaves the rest of the buffer
				// untouched.
				return;
			}
		}
	}
}
