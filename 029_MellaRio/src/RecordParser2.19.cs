/*
 * Walks a packed byte stream of tokens, each led by a code byte that fixes its length or names a
 * length field, reading or patching values in place. ReadInt32Values collects embedded 32-bit
 * integers, and WriteRecords shifts matching row or column references by a delta. Either walk
 * stops at the first unknown code. The static helpers shift range endpoints and report when a
 * range collapses.
 */
using System;
using System.Collections;

internal partial class RecordParser2
{
	internal static ArrayList ReadInt32Values(byte[] data, int start, int end)
	{
		ArrayList values = new ArrayList();
		int pos = start;
		// A start of -1 means the first four bytes hold the token area's length, so the walk
		// begins at byte 4 and ends that many bytes later.
		if (pos == -1)
		{
			pos = 4;
			end = BitConverter.ToInt32(data, 0) + pos;
		}
		while (pos < end)
		{
			int count;
			switch (data[pos])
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
					// The 16-bit count gives two bytes per item plus three header bytes, so a
					// count of 5 skips 13 bytes.
					count = BitConverter.ToUInt16(data, pos + 1);
					pos += count * 2 + 3;
					break;
				case 24:
					if (data[pos + 1] == 25)
					{
						pos += 14;
					}
					else if (data[pos + 1] == 29)
					{
						// Only the 24 followed by 29 pair yields a value, the four bytes after
						// those two codes.
						values.Add(BitConverter.ToInt32(data, pos + 2));
						pos += 6;
					}
					else
					{
						pos++;
					}
					break;
				case 25:
					if (data[pos + 1] == 4)
					{
						// With 4 as the second byte the 16-bit count sits at pos+2, so a count of
						// 3 skips 12 bytes.
						count = BitConverter.ToUInt16(data, pos + 2);
						pos += count * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					pos += 3;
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
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				case 57:
				case 89:
				case 121:
					pos += 7;
					break;
				case 31:
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 37:
				case 69:
				case 101:
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					pos += 13;
					break;
				case 32:
				case 64:
				case 96:
				case 59:
				case 91:
				case 123:
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				default:
					// An unknown code ends the walk early and returns only the values found so
					// far.
					return values;
			}
		}
		return values;
	}

	/// <summary>
	/// Edits data in place, using the same token lengths as ReadInt32Values, except that codes 38,
	/// 39, 70, 71, 102 and 103 are skipped as 7-byte tokens instead of stopping the walk.
	/// </summary>
	internal static void WriteRecords(WorkbookContext context, bool includeAreas, int row, int column, bool shiftRows, int delta, int pos, int end, byte[] data)
	{
		if (pos == -1)
		{
			pos = 4;
			end = pos + BitConverter.ToInt32(data, 0);
		}
		while (pos < end)
		{
			int count;
			int value;
			switch (data[pos])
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
					count = BitConverter.ToUInt16(data, pos + 1);
					pos += count * 2 + 3;
					break;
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
					if (data[pos + 1] == 4)
					{
						count = BitConverter.ToUInt16(data, pos + 2);
						pos += count * 2 + 6;
					}
					else
					{
						pos += 4;
					}
					break;
				case 28:
				case 29:
					pos += 2;
					break;
				case 30:
				case 33:
				case 65:
				case 97:
				case 41:
				case 73:
				case 105:
					pos += 3;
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
				case 38:
				case 70:
				case 102:
				case 39:
				case 71:
				case 103:
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 44:
				case 76:
				case 108:
				case 57:
				case 89:
				case 121:
					pos += 7;
					break;
				case 31:
				case 58:
				case 90:
				case 122:
				case 60:
				case 92:
				case 124:
					pos += 9;
					break;
				case 37:
				case 69:
				case 101:
					// Codes 37, 69 and 101 are changed only when includeAreas is set, and only
					// where the stored row at pos+5 (or column at pos+11) equals the target
					// exactly.
					if (includeAreas)
					{
						if (shiftRows)
						{
							value = BitConverter.ToInt32(data, pos + 5);
							if (value == row)
							{
								value += delta;
								CellRefCodec.WriteRowReference(data, pos + 5, value, 0, false, false);
							}
						}
						else
						{
							value = CellRefCodec.ReadColumnIndex(data, pos + 11);
							if (value == column)
							{
								value += delta;
								CellRefCodec.WriteColumnReference(data, pos + 11, value, 0, false, false);
							}
						}
					}
					pos += 13;
					break;
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					pos += 13;
					break;
				case 59:
				case 91:
				case 123:
					value = BitConverter.ToUInt16(data, pos + 1);
					// The 16-bit index at pos+1 is mapped through the context and compared to
					// context.argb(); only a match lets the row at pos+7 or column at pos+13 be
					// shifted.
					if (context.ardr().ffa().wuv(value) == context.argb())
					{
						if (shiftRows)
						{
							value = BitConverter.ToInt32(data, pos + 7);
							if (value == row)
							{
								value += delta;
								CellRefCodec.WriteRowReference(data, pos + 7, value, 0, false, false);
							}
						}
						else
						{
							value = CellRefCodec.ReadColumnIndex(data, pos + 13);
							if (value == column)
							{
								value += delta;
								CellRefCodec.WriteColumnReference(data, pos + 13, value, 0, false, false);
							}
						}
					}
					pos += 15;
					break;
				case 32:
				case 64:
				case 96:
				case 61:
				case 93:
				case 125:
					pos += 15;
					break;
				default:
					return;
			}
		}
	}

	internal static bool IsBit7Set(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}

	/// <summary>
	/// Returns true only when a cursor at or after start is pushed below start; a cursor already
	/// before start is left as it is. Example: start 5, delta -3, index 6 gives 3, so the result is
	/// true.
	/// </summary>
	internal static bool TryAdvanceCursor(int start, int delta, ref int index, int max)
	{
		if (index < start)
		{
			return false;
		}
		index += delta;
		if (index < start)
		{
			return true;
		}
		if (index > max)
		{
			index = max;
		}
		return false;
	}

	/// <summary>
	/// Shifts each endpoint at or after start, clamping first into start..max and last into
	/// start-1..max, then returns true when the range is empty. Example: start 10, delta -5, first
	/// 11, last 12 gives first 10, last 9, so the result is true.
	/// </summary>
	internal static bool HasNoOverlap(int start, int delta, ref int first, ref int last, int max)
	{
		if (first >= start)
		{
			first += delta;
			if (first < start)
			{
				first = start;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (last >= start)
		{
			last += delta;
			if (last < start)
			{
				last = start - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}

	/// <summary>
	/// Same shift as HasNoOverlap, but an endpoint moves only when bit 7 of its flag byte is set.
	/// </summary>
	internal static bool IsCursorBeyond(int start, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
	{
		if (IsBit7Set(firstFlags) && first >= start)
		{
			first += delta;
			if (first < start)
			{
				first = start;
			}
			else if (first > max)
			{
				first = max;
			}
		}
		if (IsBit7Set(lastFlags) && last >= start)
		{
			last += delta;
			if (last < start)
			{
				last = start - 1;
			}
			else if (last > max)
			{
				last = max;
			}
		}
		return last < first;
	}
}
