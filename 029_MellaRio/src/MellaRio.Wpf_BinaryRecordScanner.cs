/*
 * Walks a byte buffer of one-byte tokens, each followed by a fixed or counted number of operand
 * bytes, and rewrites some operands in place as it goes. RelocateCodeSection replaces 16-bit
 * references through a Hashtable. RelocateCodeBlock shifts 32-bit indices at or above a start
 * index by a delta, capped at 1048575, and changes the token byte when a range helper rejects the
 * shift. Both stop at the end offset or at the first token they do not recognise.
 */
using System;
using System.Collections;

internal partial class BinaryRecordScanner
{
	/// <summary>
	/// Passing offset -1 makes both methods scan the whole buffer: the Int32 at position 0 is the
	/// body length, and the body starts at 4. For example, a length of 10 gives end 14; a token 1
	/// at offset 4 moves to 11, and a token 5 there moves to 12.
	/// </summary>
	internal static void RelocateCodeSection(Hashtable indexMap, bool keepUnmapped, int fallbackIndex, int offset, int end, byte[] data)
	{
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
					offset += 7;
					break;
				case 23:
				{
					// The 16-bit count at offset + 1 is followed by count two-byte entries, so a
					// count of 3 steps 3*2 + 3 = 9 bytes.
					int count = BitConverter.ToUInt16(data, offset + 1);
					offset += count * 2 + 3;
					break;
				}
				case 25:
				{
					// Only kind 4 carries a 16-bit count here; the step is twice that count plus 6
					// bytes, and every other kind is 4 bytes.
					byte kind = data[offset + 1];
					if (kind == 4)
					{
						ushort length = BitConverter.ToUInt16(data, offset + 2);
						offset += length * 2 + 6;
					}
					else
					{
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
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 31:
				case 60:
				case 92:
				case 124:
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
				case 37:
				case 69:
				case 101:
				case 43:
				case 75:
				case 107:
				case 45:
				case 77:
				case 109:
					offset += 13;
					break;
				case 57:
				case 89:
				case 121:
				case 58:
				case 90:
				case 122:
				case 59:
				case 91:
				case 123:
				case 61:
				case 93:
				case 125:
				{
					// Hashtable values are unboxed with an int cast, so the map must hold int
					// values. The write keeps only the low 16 bits of the result.
					int reference = BitConverter.ToUInt16(data, offset + 1);
					if (indexMap[reference] != null)
					{
						reference = (int)indexMap[reference];
						Array.Copy(BitConverter.GetBytes((ushort)reference), 0, data, offset + 1, 2);
					}
					else if (!keepUnmapped)
					{
						// When unmapped references are not kept, every reference missing from
						// indexMap is overwritten with fallbackIndex.
						reference = fallbackIndex;
						Array.Copy(BitConverter.GetBytes((ushort)reference), 0, data, offset + 1, 2);
					}
					// The low five bits choose the size: 57, 89 and 121 give 25, so they step 7
					// bytes. The 58 group gives 26 and steps 9. The 59 and 61 groups give 27 and
					// 29 and step 15.
					int tokenClass = token & 0x1F;
					offset += tokenClass == 25 ? 7 : (tokenClass == 26 ? 9 : 15);
					break;
				}
				default:
					// Tokens 3 to 22 have no operands. Any other unlisted token returns at once,
					// so the bytes after it are not visited.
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
	/// Of these tokens, only 1, 2 and the 36, 37, 44 and 45 groups are gated by adjust. The 58 and
	/// 59 groups are rewritten only when the context lookup matches, whatever adjust is.
	/// </summary>
	internal static void RelocateCodeBlock(SheetContext context, bool adjust, int startIndex, int delta, int sourceIndex, int targetIndex, int offset, int end, byte[] data)
	{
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
					if (adjust)
					{
						int value = BitConverter.ToInt32(data, offset + 1);
						// Indices below startIndex stay as they are. With startIndex 10 and delta
						// 5, the value 12 becomes 17, and 1048574 is clamped to 1048575. No lower
						// bound is applied for a negative delta.
						if (value >= startIndex)
						{
							value += delta;
							if (value > 1048575)
							{
								value = 1048575;
							}
							BitHelper.amcq(data, offset + 1, value, 0, false, false);
						}
					}
					offset += 7;
					break;
				case 23:
				{
					int count = BitConverter.ToUInt16(data, offset + 1);
					offset += count * 2 + 3;
					break;
				}
				case 24:
					// The byte after token 24 selects its size: 25 steps 14 bytes, 29 steps 6, and
					// anything else steps 1.
					if (data[offset + 1] == 25)
					{
						offset += 14;
					}
					else if (data[offset + 1] == 29)
					{
						offset += 6;
					}
					else
					{
						offset++;
					}
					break;
				case 25:
				{
					byte kind = data[offset + 1];
					if (kind == 4)
					{
						// In this walk the first jump offset, the jump table's size, is read at
						// offset + 4 and the step is that value + 4, the same total as RelocateCodeSection.
						ushort length = BitConverter.ToUInt16(data, offset + 4);
						offset += length + 4;
					}
					else
					{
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
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				case 31:
				case 60:
				case 92:
				case 124:
					offset += 9;
					break;
				case 32:
				case 64:
				case 96:
				// Here the 61 group is only skipped at its 15-byte size; it is not remapped.
				case 61:
				case 93:
				case 125:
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
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
				case 42:
				case 74:
				case 106:
				case 57:
				case 89:
				case 121:
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					offset += 13;
					break;
				case 36:
				case 68:
				case 100:
					if (adjust)
					{
						int index = BitConverter.ToInt32(data, offset + 1);
						// IsInRangeStep gets the index by ref. When it returns false, the updated
						// value is written back. When it returns true, only the token byte
						// changes.
						if (!IsInRangeStep(startIndex, delta, ref index, 1048575))
						{
							BitHelper.amcq(data, offset + 1, index, 0, false, false);
						}
						else
						{
							// Adding 6 turns 36 into 42, which is also a 7-byte token. This keeps
							// later walks over the same buffer aligned. The -2 and +2 changes
							// below keep sizes the same in the same way: 37 becomes 43, 44 becomes
							// 42, 45 becomes 43, 58 becomes 60, and 59 becomes 61.
							data[offset] += 6;
						}
					}
					offset += 7;
					break;
				case 37:
				case 69:
				case 101:
					if (adjust)
					{
						int first = BitConverter.ToInt32(data, offset + 1);
						int last = BitConverter.ToInt32(data, offset + 5);
						// A span of exactly 0 to 1048575 is left untouched even when adjust is
						// set.
						if (first != 0 || last != 1048575)
						{
							if (!IsSpanBelowLimit(startIndex, delta, ref first, ref last, 1048575))
							{
								BitHelper.amcq(data, offset + 1, first, 0, false, false);
								BitHelper.amcq(data, offset + 5, last, 0, false, false);
							}
							else
							{
								data[offset] += 6;
							}
						}
					}
					offset += 13;
					break;
				case 44:
				case 76:
				case 108:
					if (adjust)
					{
						// The high bit of the flag byte at offset + 6 is read before amcp so that
						// its negation can be passed to amcq when the index is rewritten with
						// targetIndex.
						bool relative = IsHighBitSet(data[offset + 6]);
						int index = BitHelper.amcp(data, offset + 1, sourceIndex, data[offset + 6]);
						if (!IsInRangeStep(startIndex, delta, ref index, 1048575))
						{
							BitHelper.amcq(data, offset + 1, index, targetIndex, !relative, true);
						}
						else
						{
							data[offset] -= 2;
						}
					}
					offset += 7;
					break;
				case 45:
				case 77:
				case 109:
					if (adjust)
					{
						// Each end of the span has its own flag byte, at offset + 10 and offset +
						// 12, so the two ends are read and rewritten separately.
						bool firstRelative = IsHighBitSet(data[offset + 10]);
						bool lastRelative = IsHighBitSet(data[offset + 12]);
						int first = BitHelper.amcp(data, offset + 1, sourceIndex, data[offset + 10]);
						int last = BitHelper.amcp(data, offset + 5, sourceIndex, data[offset + 12]);
						if (!IsSpanBelowLimit(startIndex, delta, ref first, ref last, 1048575))
						{
							BitHelper.amcq(data, offset + 1, first, targetIndex, !firstRelative, true);
							BitHelper.amcq(data, offset + 5, last, targetIndex, !lastRelative, true);
						}
						else
						{
							data[offset] -= 2;
						}
					}
					offset += 13;
					break;
				case 58:
				case 90:
				case 122:
				{
					int sheetReference = BitConverter.ToUInt16(data, offset + 1);
					// In this token the 16-bit reference at offset + 1 is only compared through
					// the context. The index being shifted starts at offset + 3.
					if (context.jsn().rdz().kji(sheetReference) == context.juy())
					{
						int index = BitConverter.ToInt32(data, offset + 3);
						if (!IsInRangeStep(startIndex, delta, ref index, 1048575))
						{
							BitHelper.amcq(data, offset + 3, index, 0, false, false);
						}
						else
						{
							data[offset] += 2;
						}
					}
					offset += 9;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					int sheetReference = BitConverter.ToUInt16(data, offset + 1);
					if (context.jsn().rdz().kji(sheetReference) == context.juy())
					{
						int first = BitConverter.ToInt32(data, offset + 3);
						int last = BitConverter.ToInt32(data, offset + 7);
						// As with the 37 group, a span of 0 to 1048575 is skipped, and a rejected
						// shift adds 2 to the token byte instead of writing either bound.
						if (first != 0 || last != 1048575)
						{
							if (!IsSpanBelowLimit(startIndex, delta, ref first, ref last, 1048575))
							{
								BitHelper.amcq(data, offset + 3, first, 0, false, false);
								BitHelper.amcq(data, offset + 7, last, 0, false, false);
							}
							else
							{
								data[offset] += 2;
							}
						}
					}
					offset += 15;
					break;
				}
				default:
					if (token >= 3 && token <= 22)
					{
						offset++;
						break;
					}
					return;
			}
		}
	}
}
