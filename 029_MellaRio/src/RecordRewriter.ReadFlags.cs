/*
 * Walks a length-coded token stream, stepping over each token by a size fixed by its opcode byte,
 * and records which one-based indices the opcodes 35, 67, 99 and 57, 89, 121 refer to. ReadFlags
 * marks those indices in a bool array, while ReadFlagMap marks existing keys of a SortedList. Both
 * methods share the same size table, so any change to a token's layout must be made in both.
 */
using System;
using System.Collections;

internal partial class RecordRewriter {
	internal static void ReadFlags(byte[] data, int pos, int end, bool[] flags) {
		// A pos of -1 means scan the whole buffer: its first two bytes give the body length, so a
		// prefix of 10 scans bytes 2 through 11.
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				// These opcodes are a single byte with no operands.
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					// A nonzero flag byte means the length counts two-byte units, so a length of 5
					// spans 13 bytes instead of 8.
					if (data[pos + 2] != 0)
					{
						pos += (ushort)(length * 2 + 3);
					}
					else
					{
						pos += (ushort)(length + 3);
					}
					break;
				}
				// Only subtype 4 carries a 2-byte count, with count + 1 two-byte entries after 4
				// header bytes; every other subtype is a fixed 4 bytes.
				case 25:
					if (data[pos + 1] == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						// For example, a count of 2 advances 2 * 2 + 6 = 10 bytes.
						pos += size * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				case 28: case 29:
					pos += 2;
					break;
				case 30: case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
				case 37: case 43: case 45: case 69: case 75: case 77:
				case 101: case 107: case 109:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 8;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
				{
					// The operand is one-based, so a stored 1 sets flags[0]; a stored 0 or a value
					// past the array is skipped.
					int index = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (index >= 0 && index < flags.Length)
					{
						flags[index] = true;
					}
					pos += 5;
					break;
				}
				case 36: case 68: case 100:
				case 42: case 44: case 74: case 76: case 106: case 108:
					pos += 5;
					break;
				case 40: case 72: case 104:
				case 58: case 60: case 90: case 92: case 122: case 124:
					pos += 7;
					break;
				case 57: case 89: case 121:
				{
					// Here the one-based index sits two bytes further in, at offset 3.
					int index = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (index >= 0 && index < flags.Length)
					{
						flags[index] = true;
					}
					pos += 7;
					break;
				}
				case 59: case 61: case 91: case 93: case 123: case 125:
					pos += 11;
					break;
				default:
					// An unrecognised opcode ends the scan early, keeping whatever flags were
					// already set.
					return;
			}
		}
	}

	/// <summary>
	/// Keys are zero-based ints; only keys already present with a non-null value are switched to
	/// true, and absent keys are never added.
	/// </summary>
	internal static void ReadFlagMap(byte[] data, int pos, int end, SortedList flags) {
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
				case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
				case 11: case 12: case 13: case 14: case 15: case 16: case 17:
				case 18: case 19: case 20: case 21: case 22:
					pos++;
					break;
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
					{
						pos += (ushort)(length * 2 + 3);
					}
					else
					{
						pos += (ushort)(length + 3);
					}
					break;
				}
				case 25:
					if (data[pos + 1] == 4)
					{
						ushort size = BitConverter.ToUInt16(data, pos + 2);
						pos += size * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				case 28: case 29:
					pos += 2;
					break;
				case 30: case 33: case 65: case 97:
				case 41: case 73: case 105:
					pos += 3;
					break;
				case 31:
				case 37: case 43: case 45: case 69: case 75: case 77:
				case 101: case 107: case 109:
					pos += 9;
					break;
				case 32: case 64: case 96:
					pos += 8;
					break;
				case 34: case 66: case 98:
					pos += 4;
					break;
				case 35: case 67: case 99:
				{
					int index = BitConverter.ToUInt16(data, pos + 1) - 1;
					// A stored 0 looks up key -1, which is normally absent and so is skipped.
					if (flags[index] != null)
					{
						flags[index] = true;
					}
					pos += 5;
					break;
				}
				case 36: case 68: case 100:
				case 42: case 44: case 74: case 76: case 106: case 108:
					pos += 5;
					break;
				case 40: case 72: case 104:
				case 58: case 60: case 90: case 92: case 122: case 124:
					pos += 7;
					break;
				case 57: case 89: case 121:
				{
					int index = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (flags[index] != null)
					{
						flags[index] = true;
					}
					pos += 7;
					break;
				}
				case 59: case 61: case 91: case 93: case 123: case 125:
					pos += 11;
					break;
				default:
					return;
			}
		}
	}
}
