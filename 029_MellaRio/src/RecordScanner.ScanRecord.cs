/*
 * Walks a bounded run of one-byte tokens, stepping past each token and its operands by a size that
 * is fixed per token value or read from the data. It reports whether any token refers to an index
 * the caller cares about. The first ScanRecord checks a two-byte index against sheetIndexes, or,
 * for tokens 35, 67 and 99, an index less one against nameFlags. The second ScanRecord returns
 * true at the first token of the indexed kinds, with no lookup. Both return false at the end of
 * the range or on a token value with no case.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	/// <summary>
	/// Returns true at the first token whose index has a non-null entry in sheetIndexes, or whose
	/// name index maps to true in nameFlags.
	/// </summary>
	internal static bool ScanRecord(byte[] data, int offset, int end, WorkbookContext context, Hashtable sheetIndexes, Hashtable nameFlags)
	{
		int pos = offset;
		// An offset of -1 means the range describes itself: a 32-bit length at byte 0, then tokens
		// from byte 4. A stored length of 20 scans bytes 4 through 23.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		// A multi-byte step can carry pos past end; the loop then simply stops.
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
			case 1:
			case 2:
				pos += 7;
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
				pos++;
				break;
			case 23:
			{
				// The ushort counts two-byte units after a three-byte header, so a length of 5
				// advances 5 * 2 + 3 = 13 bytes.
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				// The second byte picks the layout. With 25, an index sits at pos + 2 and the item
				// spans 14 bytes; with 29 it spans 6 bytes; any other value steps over the token
				// byte alone.
				if (data[pos + 1] == 25)
				{
					int index = BitConverter.ToUInt16(data, pos + 2);
					if (sheetIndexes[index] != null)
					{
						return true;
					}
					pos += 14;
				}
				else if (data[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
			{
				byte attribute = data[pos + 1];
				if (attribute == 4)
				{
					// The ushort at pos + 2 counts the two-byte entries that follow, less one, so a
					// count of 6 advances 6 * 2 + 6 = 18 bytes.
					int count = BitConverter.ToUInt16(data, pos + 2);
					pos += count * 2 + 6;
				}
				else
				{
					// Any other attribute byte gives a fixed four-byte item.
					pos += 4;
				}
				break;
			}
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
				pos += 15;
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
				// The stored index is one-based, so a stored 3 checks nameFlags[2]. A missing
				// entry or false lets the scan go on.
				int nameIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
				object flag = nameFlags[nameIndex];
				if (flag != null && (bool)flag)
				{
					return true;
				}
				pos += 5;
				break;
			}
			case 36:
			case 68:
			case 100:
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
				pos += 13;
				break;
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
			case 74:
			case 106:
				pos += 7;
				break;
			case 43:
			case 75:
			case 107:
				pos += 13;
				break;
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				pos += 13;
				break;
			case 57:
			case 89:
			case 121:
			{
				// Each of the five groups from here on reads a two-byte index at pos + 1. The
				// groups differ only in step size. The lookup key is a boxed int, so sheetIndexes
				// matches only int keys.
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (sheetIndexes[index] != null)
				{
					return true;
				}
				pos += 7;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (sheetIndexes[index] != null)
				{
					return true;
				}
				pos += 9;
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (sheetIndexes[index] != null)
				{
					return true;
				}
				pos += 15;
				break;
			}
			case 60:
			case 92:
			case 124:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (sheetIndexes[index] != null)
				{
					return true;
				}
				pos += 9;
				break;
			}
			case 61:
			case 93:
			case 125:
			{
				int index = BitConverter.ToUInt16(data, pos + 1);
				if (sheetIndexes[index] != null)
				{
					return true;
				}
				pos += 15;
				break;
			}
			default:
				// Without a known size for this token, the bytes after it cannot be aligned, so
				// the scan gives up with false.
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the same token walk and step sizes as the overload above, but takes no lookup tables.
	/// Name indexes and the index after 24/25 are skipped unchecked.
	/// </summary>
	internal static bool ScanRecord(byte[] data, int offset, int end, WorkbookContext context)
	{
		int pos = offset;
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			byte token = data[pos];
			switch (token)
			{
			case 1:
			case 2:
				pos += 7;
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
				pos++;
				break;
			case 23:
			{
				int length = BitConverter.ToUInt16(data, pos + 1);
				pos += length * 2 + 3;
				break;
			}
			case 24:
				if (data[pos + 1] == 25)
				{
					pos += 14;
				}
				else if (data[pos + 1] == 29)
				{
					pos += 6;
				}
				else
				{
					pos++;
				}
				break;
			case 25:
			{
				byte attribute = data[pos + 1];
				if (attribute == 4)
				{
					int count = BitConverter.ToUInt16(data, pos + 2);
					pos += count * 2 + 6;
				}
				else
				{
					pos += 4;
				}
				break;
			}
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
				pos += 15;
				break;
			case 34:
			case 66:
			case 98:
				pos += 4;
				break;
			case 35:
			case 67:
			case 99:
				pos += 5;
				break;
			case 36:
			case 68:
			case 100:
				pos += 7;
				break;
			case 37:
			case 69:
			case 101:
				pos += 13;
				break;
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
			case 74:
			case 106:
				pos += 7;
				break;
			case 43:
			case 75:
			case 107:
				pos += 13;
				break;
			case 44:
			case 76:
			case 108:
				pos += 7;
				break;
			case 45:
			case 77:
			case 109:
				pos += 13;
				break;
			case 57:
			case 58:
			case 59:
			case 60:
			case 61:
			case 89:
			case 90:
			case 91:
			case 92:
			case 93:
			case 121:
			case 122:
			case 123:
			case 124:
			case 125:
				// Any indexed token counts as a hit here, whatever its index.
				return true;
			default:
				return false;
			}
		}
		return false;
	}
}
