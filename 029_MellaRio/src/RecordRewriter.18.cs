/*
 * Walks a buffer of variable-length tokens and edits matching values in place, then offers helpers
 * that shift numbers by a step within a clamped range. WalkRecords reads each token's id byte,
 * skips a size fixed by that id, and stops at the end or at an unknown id. For a few ids it
 * rewrites a two-byte or one-byte field by adding delta when the field equals the target. The
 * Advance methods apply the same shift-and-clamp idea to single values and first/last pairs. The
 * bit tests feed AdvancePair.
 */
using System;
using System.Text;

// ReSharper disable once CheckNamespace
internal partial class RecordRewriter
{
    /// <summary>
    /// The buffer is changed in place. matchWord chooses which field is compared: the 16-bit one
    /// against targetWord or the single byte against targetByte. No reads are bounds-checked
    /// against end, so the walk depends on well-formed token sizes.
    /// </summary>
    internal static void WalkRecords(SheetContext context, bool adjustLocal, int targetWord, int targetByte, bool matchWord, int delta, int position, int end, byte[] buffer)
    {
        int sheetRef, wordValue, byteValue;
        byte stringLength, tokenId, attrType;
        ushort attrLength;

        // A position of -1 means the buffer begins with a two-byte length read by BitConverter.
        // For example, a length of 10 gives position 2 and end 12.
        if (position == -1)
        {
            position = 2;
            end = position + System.BitConverter.ToUInt16(buffer, 0);
        }

        // A token that runs past end still moves position beyond it, which ends the loop.
        while (position < end)
        {
            tokenId = buffer[position];
            switch (tokenId)
            {
                case 1:
                    position += 5;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                    stringLength = buffer[position + 1];
                    // A nonzero byte after the length counts two bytes per character. With a
                    // length of 5, the step is 13 bytes if that byte is nonzero and 8 bytes if it
                    // is zero.
                    if (buffer[position + 2] != 0)
                        position += (ushort)(stringLength * 2 + 3);
                    else
                        position += (ushort)(stringLength + 3);
                    break;
                case 24:
                    // The byte after the id sets the step: 14 bytes when it is 25, 6 when it is
                    // 29, and 1 otherwise.
                    if (buffer[position + 1] == 25)
                        position += 14;
                    else if (buffer[position + 1] == 29)
                        position += 6;
                    else
                        position++;
                    break;
                case 25:
                    attrType = buffer[position + 1];
                    // Attribute type 4 carries a two-byte count that sets the token's length, so
                    // with a count of 3 the walk moves 12 bytes; other types take a fixed 4.
                    if (attrType == 4)
                    {
                        attrLength = System.BitConverter.ToUInt16(buffer, position + 2);
                        position += attrLength * 2 + 6;
                    }
                    else
                    {
                        position += 4;
                    }
                    break;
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
                case 31:
                case 43:
                case 45:
                case 75:
                case 77:
                case 107:
                case 109:
                    position += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    position += 8;
                    break;
                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;
                case 35:
                case 36:
                case 42:
                case 44:
                case 67:
                case 68:
                case 74:
                case 76:
                case 99:
                case 100:
                case 106:
                case 108:
                    position += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    // Without adjustLocal these tokens are only skipped. With a targetWord of 4
                    // and a delta of 2, a word of 4 at offset 3 becomes 6. The ushort cast wraps,
                    // so 65535 plus 1 is written as 0. The byte at offset 7 likewise keeps only
                    // its low 8 bits.
                    if (adjustLocal)
                    {
                        if (matchWord)
                        {
                            wordValue = System.BitConverter.ToUInt16(buffer, position + 3);
                            if (wordValue == targetWord)
                            {
                                wordValue += delta;
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)wordValue), 0, buffer, position + 3, 2);
                            }
                        }
                        else
                        {
                            byteValue = buffer[position + 7];
                            if (byteValue == targetByte)
                            {
                                byteValue += delta;
                                buffer[position + 7] = (byte)byteValue;
                            }
                        }
                    }
                    position += 9;
                    break;
                case 38:
                case 39:
                case 40:
                case 57:
                case 58:
                case 60:
                case 70:
                case 71:
                case 72:
                case 89:
                case 90:
                case 92:
                case 102:
                case 103:
                case 104:
                case 121:
                case 122:
                case 124:
                    position += 7;
                    break;
                case 59:
                case 91:
                case 123:
                    // An edit happens only when the lookup of sheetRef through context equals
                    // context.juy(). The edited fields sit two bytes further in than in the group
                    // above, at offsets 5 and 9, and the token is 11 bytes either way.
                    sheetRef = System.BitConverter.ToUInt16(buffer, position + 1);
                    if (context.jsn().rdz().kji(sheetRef) == context.juy())
                    {
                        if (matchWord)
                        {
                            wordValue = System.BitConverter.ToUInt16(buffer, position + 5);
                            if (wordValue == targetWord)
                            {
                                wordValue += delta;
                                System.Array.Copy(System.BitConverter.GetBytes((ushort)wordValue), 0, buffer, position + 5, 2);
                            }
                        }
                        else
                        {
                            byteValue = buffer[position + 9];
                            if (byteValue == targetByte)
                            {
                                byteValue += delta;
                                buffer[position + 9] = (byte)byteValue;
                            }
                        }
                    }
                    position += 11;
                    break;
                case 61:
                case 93:
                case 125:
                    position += 11;
                    break;
                // An unknown id ends the walk at once and leaves the rest of the buffer untouched.
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Tests the top bit of a flags byte; AdvancePair uses this to decide whether a bound may move.
    /// </summary>
    internal static bool HasTopBit(byte value)
    {
        return (value & 0x80) != 0;
    }

    internal static bool HasBit6(byte value)
    {
        return (value & 0x40) != 0;
    }

    /// <summary>
    /// Values below min are left alone and give false. A shift that drops the value below min
    /// returns true and leaves it unclamped there; otherwise the value is capped at max. For
    /// example, min 0, step -3, value 2 gives -1 and true, while value 10, step 5, max 12 gives 12
    /// and false.
    /// </summary>
    internal static bool AdvanceInRange(int min, int step, ref int value, int max)
    {
        if (value < min)
            return false;
        value = value + step;
        if (value < min)
            return true;
        if (value > max)
            value = max;
        return false;
    }

    /// <summary>
    /// Each bound moves only if it starts at or above min. first clamps to min, but last clamps to
    /// min - 1, so an underflowing last falls below first. For example, min 0, step -5, first 2 and
    /// last 4 become 0 and -1, returning true to show the range is now empty.
    /// </summary>
    internal static bool AdvanceBounds(int min, int step, ref int first, ref int last, int max)
    {
        if (first >= min)
        {
            first = first + step;
            if (first < min)
                first = min;
            else if (first > max)
                first = max;
        }
        if (last >= min)
        {
            last = last + step;
            if (last < min)
                last = min - 1;
            else if (last > max)
                last = max;
        }
        return last < first;
    }

    /// <summary>
    /// Works like AdvanceBounds, except a bound moves only when its flags byte has the top bit set.
    /// An unflagged bound keeps its value but still takes part in the final last &lt; first test.
    /// </summary>
    internal static bool AdvancePair(int min, int step, ref int first, byte firstFlags, ref int last, byte lastFlags, int max)
    {
        if (HasTopBit(firstFlags) && first >= min)
        {
            first = first + step;
            if (first < min)
                first = min;
            else if (first > max)
                first = max;
        }
        if (HasTopBit(lastFlags) && last >= min)
        {
            last = last + step;
            if (last < min)
                last = min - 1;
            else if (last > max)
                last = max;
        }
        return last < first;
    }
}
