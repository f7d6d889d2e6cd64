/*
 * Both methods walk a byte stream of variable-length tokens, use each token byte to decide how
 * many bytes to skip, and rewrite operand fields in place inside data. PatchWithMaps replaces
 * 1-based 16-bit name indexes through nameMap and 16-bit sheet indexes through sheetMap.
 * PatchWithDelta adds row and column offsets to fields whose flag bits are set. Passing pos as -1
 * makes either method read the stream length from its first two bytes. A token byte with no
 * matching case stops the walk and leaves the later bytes untouched.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
	/// <summary>
	/// Changes data in place and returns nothing, so a caller cannot tell whether the walk stopped
	/// early on an unknown token.
	/// </summary>
	internal static void PatchWithMaps(byte[] data, int pos, int end, Hashtable sheetMap, Hashtable nameMap)
	{
		// A pos of -1 means the stream starts at offset 2, after a 16-bit length prefix, and the
		// passed end is ignored; for example, a prefix of 10 scans offsets 2 through 11.
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			// Tokens 3 to 22 carry no operands and take one byte.
			if (token >= 3 && token <= 22)
			{
				pos++;
				continue;
			}
			switch (token)
			{
				case 1:
				case 2:
					pos += 5;
					break;
				case 23:
				{
					// The length counts characters and the next byte selects their width: length 5
					// with a nonzero flag skips 5*2+3=13 bytes, and with a zero flag skips 5+3=8.
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
						pos += (ushort)(length * 2 + 3);
					else
						pos += (ushort)(length + 3);
					break;
				}
				case 25:
					// With a 4 in the option byte, a 16-bit count follows and then count+1 2-byte
					// jump entries, so skipping it takes count*2+6 bytes including the token.
					if (data[pos + 1] == 4)
						pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
					else
						pos += 4;
					break;
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32:
				case 64:
				case 96:
					pos += 8;
					break;
				case 34:
				case 66:
				case 98:
					pos += 4;
					break;
				case 35:
				case 67:
				case 99:
				{
					// The stored index is 1-based while nameMap is keyed 0-based. A stored 4 looks
					// up 3, and if 3 maps to 7 the field becomes 8. A missing, unchanged or
					// negative entry leaves the bytes as they are.
					int index = BitConverter.ToUInt16(data, pos + 1) - 1;
					if (nameMap[index] != null)
					{
						int mapped = (int)nameMap[index];
						if (mapped != index && mapped >= 0)
							Array.Copy(BitConverter.GetBytes((ushort)(mapped + 1)), 0, data, pos + 1, 2);
					}
					pos += 5;
					break;
				}
				case 36:
				case 68:
				case 100:
					pos += 5;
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
					pos += 9;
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
					pos += 7;
					break;
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 42:
				case 44:
				case 74:
				case 76:
				case 106:
				case 108:
					pos += 5;
					break;
				case 57:
				case 89:
				case 121:
				{
					// Same remapping as above, but here the name index sits at pos+3.
					int index = BitConverter.ToUInt16(data, pos + 3) - 1;
					if (nameMap[index] != null)
					{
						int mapped = (int)nameMap[index];
						if (mapped != index && mapped >= 0)
							Array.Copy(BitConverter.GetBytes((ushort)(mapped + 1)), 0, data, pos + 3, 2);
					}
					pos += 7;
					break;
				}
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
				{
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					// An index absent from sheetMap is written back as 0, so every token of this
					// group is rewritten even when no entry exists.
					sheet = sheetMap[sheet] != null ? (int)sheetMap[sheet] : 0;
					Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, pos + 1, 2);
					pos += 7;
					break;
				}
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
				{
					// Same sheet remapping for the 11-byte form of these tokens.
					int sheet = BitConverter.ToUInt16(data, pos + 1);
					sheet = sheetMap[sheet] != null ? (int)sheetMap[sheet] : 0;
					Array.Copy(BitConverter.GetBytes((ushort)sheet), 0, data, pos + 1, 2);
					pos += 11;
					break;
				}
				default:
					return;
			}
		}
	}

	/// <summary>
	/// Uses the same token sizes as PatchWithMaps but changes only the two groups below that carry
	/// row and column flag bits, writing into data in place.
	/// </summary>
	internal static void PatchWithDelta(byte[] data, int pos, int end, int rowDelta, int columnDelta)
	{
		if (pos == -1)
		{
			pos = 2;
			end = BitConverter.ToUInt16(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			if (token >= 3 && token <= 22)
			{
				pos++;
				continue;
			}
			switch (token)
			{
				case 23:
				{
					byte length = data[pos + 1];
					if (data[pos + 2] != 0)
						pos += (ushort)(length * 2 + 3);
					else
						pos += (ushort)(length + 3);
					break;
				}
				// The byte after the token picks the size: 25 skips 14 bytes, 29 skips 6, and any
				// other value skips only the token byte.
				case 24:
					if (data[pos + 1] == 25)
						pos += 14;
					else if (data[pos + 1] == 29)
						pos += 6;
					else
						pos++;
					break;
				case 25:
					if (data[pos + 1] == 4)
						pos += BitConverter.ToUInt16(data, pos + 2) * 2 + 6;
					else
						pos += 4;
					break;
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
					pos += 3;
					break;
				case 31:
					pos += 9;
					break;
				case 32:
				case 64:
				case 96:
					pos += 8;
					break;
				case 34:
				case 66:
				case 98:
					pos += 4;
					break;
				// Name tokens are only stepped over here, so their indexes are left unchanged.
				case 35:
				case 67:
				case 99:
				case 36:
				case 68:
				case 100:
					pos += 5;
					break;
				case 37:
				case 43:
				case 69:
				case 75:
				case 101:
				case 107:
					pos += 9;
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
					pos += 7;
					break;
				case 41:
				case 73:
				case 105:
					pos += 3;
					break;
				case 42:
				case 74:
				case 106:
					pos += 5;
					break;
				case 44:
				case 76:
				case 108:
				{
					// Clears the value-8 bit of the token byte itself, whether or not either flag
					// below is set.
					data[pos] &= 247;
					// Bit 128 of the byte at pos+4 gates the row shift and bit 64 gates the column
					// shift. Rows wrap at 65536, so 65530 plus 10 becomes 4.
					if ((data[pos + 4] & 128) != 0)
					{
						int row = BitConverter.ToUInt16(data, pos + 1) + rowDelta;
						if (row > 65535)
							row -= 65536;
						Array.Copy(BitConverter.GetBytes((ushort)row), 0, data, pos + 1, 2);
					}
					if ((data[pos + 4] & 64) != 0)
					{
						// The column is a single byte and wraps at 256, so 250 plus 10 becomes 4.
						int column = data[pos + 3] + columnDelta;
						if (column > 255)
							column -= 256;
						data[pos + 3] = (byte)column;
					}
					pos += 5;
					break;
				}
				case 45:
				case 77:
				case 109:
				{
					// This form holds two corners: rows at pos+1 and pos+3 and columns at pos+5
					// and pos+7. The first corner's flags are at pos+6 and the last corner's at
					// pos+8, and each field is shifted and wrapped like the single form above.
					data[pos] &= 247;
					if ((data[pos + 6] & 128) != 0)
					{
						int firstRow = BitConverter.ToUInt16(data, pos + 1) + rowDelta;
						if (firstRow > 65535)
							firstRow -= 65536;
						Array.Copy(BitConverter.GetBytes((ushort)firstRow), 0, data, pos + 1, 2);
					}
					if ((data[pos + 6] & 64) != 0)
					{
						int firstColumn = data[pos + 5] + columnDelta;
						if (firstColumn > 255)
							firstColumn -= 256;
						data[pos + 5] = (byte)firstColumn;
					}
					if ((data[pos + 8] & 128) != 0)
					{
						int lastRow = BitConverter.ToUInt16(data, pos + 3) + rowDelta;
						if (lastRow > 65535)
							lastRow -= 65536;
						Array.Copy(BitConverter.GetBytes((ushort)lastRow), 0, data, pos + 3, 2);
					}
					if ((data[pos + 8] & 64) != 0)
					{
						int lastColumn = data[pos + 7] + columnDelta;
						if (lastColumn > 255)
							lastColumn -= 256;
						data[pos + 7] = (byte)lastColumn;
					}
					pos += 9;
					break;
				}
				// Sheet and name tokens are only sized here, and their indexes stay as they are.
				case 57:
				case 89:
				case 121:
				case 58:
				case 60:
				case 90:
				case 92:
				case 122:
				case 124:
					pos += 7;
					break;
				case 59:
				case 61:
				case 91:
				case 93:
				case 123:
				case 125:
					pos += 11;
					break;
				default:
					return;
			}
		}
	}
}
