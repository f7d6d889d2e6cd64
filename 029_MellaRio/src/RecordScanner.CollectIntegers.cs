/*
 * Walks a byte stream of type-tagged tokens. Each step skips a token by a size that is either
 * fixed by its first byte or read from a count inside it, and the walk stops at the end bound or
 * at the first byte not listed. CollectIntegers uses this walk to gather the four-byte integers
 * carried by one token form. RewriteRecords uses a similar size table to find area tokens and
 * sheet-qualified reference tokens, and it edits a matching coordinate in place inside data. The
 * remaining helpers test flag bits and shift a single value or a first/last pair that lies at or
 * past a threshold, clamping it to a limit and reporting when it falls below the threshold.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
	internal static ArrayList CollectIntegers(byte[] data, int position, int end)
	{
		ArrayList list = new ArrayList();
		// A position of -1 means the whole stream is walked: its first four bytes hold the stream
		// length, so tokens begin at 4. For example, a prefix of 20 gives an end of 24.
		if (position == -1)
		{
			position = 4;
			end = BitConverter.ToInt32(data, 0) + position;
		}
		while (position < end)
		{
			byte token = data[position];
			switch (token)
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
				// The count is in two-byte units and follows a three-byte header, so a count of 5
				// advances the position by 13 bytes.
				int length = BitConverter.ToUInt16(data, position + 1);
				position += length * 2 + 3;
				break;
			}
			case 24:
				// Only a token 24 whose next byte is 29 yields a value, the four bytes after that
				// byte; that token is six bytes long, one with 25 is fourteen, any other is one.
				if (data[position + 1] == 25)
				{
					position += 14;
				}
				else if (data[position + 1] == 29)
				{
					list.Add(BitConverter.ToInt32(data, position + 2));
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
				// Attribute 4 is followed by a two-byte count, giving 6 + 2 * count bytes; every
				// other attribute is a fixed four bytes.
				if (attribute == 4)
				{
					ushort length = BitConverter.ToUInt16(data, position + 2);
					position += length * 2 + 6;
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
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
			case 40:
			case 42:
			case 44:
			case 57:
			case 68:
			case 72:
			case 74:
			case 76:
			case 89:
			case 100:
			case 104:
			case 106:
			case 108:
			case 121:
				position += 7;
				break;
			case 31:
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				position += 9;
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
				position += 13;
				break;
			case 32:
			case 59:
			case 61:
			case 64:
			case 91:
			case 93:
			case 96:
			case 123:
			case 125:
				position += 15;
				break;
			// An unlisted byte has no known size, so the walk cannot continue; it returns the
			// integers collected so far.
			default:
				return list;
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the same stepping as CollectIntegers with a slightly different size table. Only tokens
	/// 37/69/101 (when includeAreas is set) and tokens 59/91/123 can be changed. For these, useWide
	/// chooses between a four-byte value compared with matchWide and a 14-bit value compared with
	/// matchShort, and delta is added only on an exact match.
	/// </summary>
	internal static void RewriteRecords(Worksheet2 sheet, bool includeAreas, int matchWide, int matchShort, bool useWide, int delta, int position, int end, byte[] data)
	{
		if (position == -1)
		{
			position = 4;
			end = position + BitConverter.ToInt32(data, 0);
		}
		while (position < end)
		{
			// Writes go back at the same offsets, so no token changes size and the position
			// arithmetic below stays valid after an edit.
			byte token = data[position];
			switch (token)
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
					ushort length = BitConverter.ToUInt16(data, position + 2);
					position += length * 2 + 6;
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
			case 41:
			case 65:
			case 73:
			case 97:
			case 105:
				position += 3;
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
			case 38:
			case 39:
			case 40:
			case 42:
			case 44:
			case 57:
			case 68:
			case 70:
			case 71:
			case 72:
			case 74:
			case 76:
			case 89:
			case 100:
			case 102:
			case 103:
			case 104:
			case 106:
			case 108:
			case 121:
				position += 7;
				break;
			case 31:
			case 58:
			case 60:
			case 90:
			case 92:
			case 122:
			case 124:
				position += 9;
				break;
			case 37:
			case 69:
			case 101:
				if (includeAreas)
				{
					if (useWide)
					{
						// For area tokens the wide value sits 5 bytes into the token and the short
						// value sits 11 bytes in. The token is 13 bytes whether or not it is
						// edited.
						int value = BitConverter.ToInt32(data, position + 5);
						if (value == matchWide)
						{
							value += delta;
							ReferenceCodec.WriteInt32Offset(data, position + 5, value, 0, false, false);
						}
					}
					else
					{
						int value = ReferenceCodec.ReadUInt14(data, position + 11);
						if (value == matchShort)
						{
							value += delta;
							ReferenceCodec.WriteShortOffset(data, position + 11, value, 0, false, false);
						}
					}
				}
				position += 13;
				break;
			case 43:
			case 45:
			case 75:
			case 77:
			case 107:
			case 109:
				position += 13;
				break;
			case 59:
			case 91:
			case 123:
			{
				int sheetIndex = BitConverter.ToUInt16(data, position + 1);
				// The two-byte index after the token byte is passed through the sheet's record
				// lookup. The coordinate is rewritten only when that lookup returns the value of
				// sheet.RowCount().
				if (sheet.Records().rgr().kma(sheetIndex) == sheet.RowCount())
				{
					if (useWide)
					{
						// Sheet-qualified tokens hold their coordinate 2 bytes later than area
						// tokens: at offset 7 in wide form or 13 in short form, within a 15-byte
						// token.
						int value = BitConverter.ToInt32(data, position + 7);
						if (value == matchWide)
						{
							value += delta;
							ReferenceCodec.WriteInt32Offset(data, position + 7, value, 0, false, false);
						}
					}
					else
					{
						int value = ReferenceCodec.ReadUInt14(data, position + 13);
						if (value == matchShort)
						{
							value += delta;
							ReferenceCodec.WriteShortOffset(data, position + 13, value, 0, false, false);
						}
					}
				}
				position += 15;
				break;
			}
			case 32:
			case 61:
			case 64:
			case 93:
			case 96:
			case 125:
				position += 15;
				break;
			// As in CollectIntegers, an unlisted byte stops the walk; tokens already edited stay
			// edited.
			default:
				return;
			}
		}
	}

	internal static bool IsHighBitSet(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}

	/// <summary>
	/// A value below threshold is left as it is and the method returns false. Otherwise delta is
	/// added. With threshold 10 and delta -5, a value of 12 becomes 7 and the method returns true.
	/// With limit 100 and delta 5, a value of 98 becomes 103 and is clamped to 100, returning
	/// false.
	/// </summary>
	internal static bool AdvanceWithinLimit(int threshold, int delta, ref int value, int limit)
	{
		if (value < threshold)
		{
			return false;
		}
		value += delta;
		if (value < threshold)
		{
			return true;
		}
		if (value > limit)
		{
			value = limit;
		}
		return false;
	}

	/// <summary>
	/// Each end moves only if it is at or past threshold. An end pushed below threshold is clamped
	/// to threshold for first and to threshold - 1 for last, so a fully removed range ends
	/// inverted. For example, threshold 5, delta -4, first 6 and last 7 give first 5 and last 4,
	/// and the method returns true.
	/// </summary>
	internal static bool TrySpanRange(int threshold, int delta, ref int first, ref int last, int limit)
	{
		if (first >= threshold)
		{
			first += delta;
			if (first < threshold)
			{
				first = threshold;
			}
			else if (first > limit)
			{
				first = limit;
			}
		}
		if (last >= threshold)
		{
			last += delta;
			if (last < threshold)
			{
				last = threshold - 1;
			}
			else if (last > limit)
			{
				last = limit;
			}
		}
		return last < first;
	}

	/// <summary>
	/// Works like TrySpanRange, except that each end moves only when the high bit of its own flags
	/// byte is set. An end whose flag bit is clear keeps its value even past threshold.
	/// </summary>
	internal static bool TryAdvanceBounded(int threshold, int delta, ref int first, byte firstFlags, ref int last, byte lastFlags, int limit)
	{
		if (IsHighBitSet(firstFlags) && first >= threshold)
		{
			first += delta;
			if (first < threshold)
			{
				first = threshold;
			}
			else if (first > limit)
			{
				first = limit;
			}
		}
		if (IsHighBitSet(lastFlags) && last >= threshold)
		{
			last += delta;
			if (last < threshold)
			{
				last = threshold - 1;
			}
			else if (last > limit)
			{
				last = limit;
			}
		}
		return last < first;
	}
}
