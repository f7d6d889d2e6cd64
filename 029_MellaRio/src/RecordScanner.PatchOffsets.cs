/*
 * Walks a byte buffer of one-byte tokens and rewrites, in place, the 2-byte index operand that
 * follows certain tokens. Each token is followed by a fixed number of operand bytes or by a count
 * that sets its size. PatchOffsets remaps those indexes through a table and can force unmapped
 * ones to a default. MatchEntries remaps entries moving from one worksheet to another. When the
 * two worksheets' contexts differ, it resolves or copies the referenced entries into the target
 * and records new name mappings. Both methods use the same token sizes and start rule, and both
 * stop at the first token they do not size.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Rewrites index operands between position and end using indexMap. If keepUnmapped is false,
    /// indexes missing from the map are replaced by defaultIndex. It returns nothing, so a caller
    /// cannot tell whether the walk reached end or stopped early on a token it does not size.
    /// </summary>
    internal static void PatchOffsets(Hashtable indexMap, bool keepUnmapped, int defaultIndex, int position, int end, byte[] data)
    {
        // A position of -1 means the buffer begins with a 4-byte length of the token area, and the
        // end passed in is ignored. For example, a prefix of 20 gives position 4 and end 24.
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        // Each case must advance position past its whole token. A wrong size would make the next
        // pass read operand bytes as a token. The sizes here must stay identical to those in
        // MatchEntries.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    // These token values carry no operand bytes, so the token itself is the whole
                    // step.
                    position++;
                    break;
                case 23:
                {
                    // The size is 3 bytes plus 2 bytes per counted entry, so a count of 3 advances
                    // 9 bytes.
                    int count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    break;
                }
                case 25:
                {
                    byte attribute = data[position + 1];
                    // Only attribute 4 carries its own 2-byte count, so its size is twice that
                    // count plus 6; every other attribute is skipped as 4 bytes.
                    if (attribute == 4)
                    {
                        // For example, a stored length of 2 advances 2 * 2 + 6 = 10 bytes.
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
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                    position += 5;
                    break;
                case 36: case 68: case 100:
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    position += 13;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 57: case 89: case 121:
                {
                    // The index operand sits in the 2 bytes right after the token. The Hashtable
                    // lookup boxes it as an int, so the map's keys must be boxed ints and its
                    // values must unbox to int, or the cast throws.
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        // The cast to ushort keeps only the low 16 bits. A mapped value of 65536
                        // is written as 0, and -1 is written as 65535.
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        // Reached only when the index is unmapped and keepUnmapped is false. With
                        // keepUnmapped true, the operand bytes stay as they were.
                        index = defaultIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    // Tokens in this group span 7 bytes: the token byte, the 2-byte index and 4
                    // more bytes.
                    position += 7;
                    break;
                }
                case 58: case 60: case 90: case 92: case 122: case 124:
                {
                    // Same remapping as the 7-byte group, but these tokens are 9 bytes long.
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        index = defaultIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 9;
                    break;
                }
                case 59: case 61: case 91: case 93: case 123: case 125:
                {
                    // Same remapping again; these tokens span 15 bytes.
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        index = defaultIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 15;
                    break;
                }
                case 24: case 26: case 27:
                case 46: case 47: case 48: case 49: case 50: case 51: case 52: case 53:
                case 54: case 55: case 56: case 62: case 63:
                case 78: case 79: case 80: case 81: case 82: case 83: case 84: case 85:
                case 86: case 87: case 88: case 94: case 95:
                case 110: case 111: case 112: case 113: case 114: case 115: case 116:
                case 117: case 118: case 119: case 120:
                    // These values, like any unlisted one, end the walk early and leave the
                    // remaining tokens untouched.
                    return;
                default:
                    return;
            }
        }
    }

    /// <summary>
    /// Returns true only when the walk reaches end. It returns false on a token it cannot size or
    /// on a reference it cannot carry into the target. Bytes rewritten and nameMap entries added
    /// before a false return stay changed.
    /// </summary>
    internal static bool MatchEntries(Hashtable indexMap, Hashtable nameMap, Worksheet2 source, Worksheet2 target, Hashtable cellMap, int fallbackIndex, int position, int end, byte[] data)
    {
        WorkbookContext sourceContext = source.Records();
        WorkbookContext targetContext = target.Records();
        // When both worksheets return the same context object, unmapped references are left as
        // they are. Only a different context triggers the lookups and copies below.
        bool crossContext = !ReferenceEquals(sourceContext, targetContext);
        if (position == -1)
        {
            position = 4;
            end = position + BitConverter.ToInt32(data, 0);
        }
        // The token sizes mirror PatchOffsets; only the name group and the three index groups
        // differ in behaviour.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
                case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    int count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    break;
                }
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
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 15;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // The stored operand is one-based, while nameMap is keyed by zero-based index.
                    // A stored 5 looks up key 4, and a mapped value of 7 is written back as 8.
                    int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                    // If the name is unmapped and both sheets share one context, the stored index is
                    // written back unchanged.
                    int newIndex = nameIndex + 1;
                    if (nameMap[nameIndex] != null)
                    {
                        newIndex = (int)nameMap[nameIndex] + 1;
                    }
                    else if (crossContext)
                    {
                        CellRecord record = sourceContext.rft().ouq(nameIndex);
                        // A source record whose Index() is not -1 is not copied, and the whole
                        // match fails.
                        if (record.Index() != -1)
                        {
                            return false;
                        }
                        // The new record is placed at target.RowCount(). If the target's ouo
                        // lookup of the record's text returns -1, AddUnique is given -1 instead.
                        int insertAt = target.RowCount();
                        if (targetContext.rft().ouo(record.Text(), -1, false) == -1)
                        {
                            insertAt = -1;
                        }
                        int added = targetContext.rft().AddUnique(insertAt, record.Caption());
                        CellRecord copy = targetContext.rft().ouq(added);
                        copy.CopyFormulaFrom(record);
                        // Storing the mapping lets later tokens naming the same source entry reuse
                        // the added record instead of adding another.
                        nameMap.Add(nameIndex, added);
                        newIndex = added + 1;
                    }
                    // Like the index groups, newIndex is cast to ushort, so only its low 16 bits
                    // are written.
                    Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, position + 1, 2);
                    position += 5;
                    break;
                }
                case 36: case 68: case 100:
                    position += 7;
                    break;
                case 37: case 69: case 101:
                    position += 13;
                    break;
                case 38: case 39: case 70: case 71: case 102: case 103:
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 7;
                    break;
                case 43: case 75: case 107:
                    position += 13;
                    break;
                case 44: case 76: case 108:
                    position += 7;
                    break;
                case 45: case 77: case 109:
                    position += 13;
                    break;
                case 57: case 89: case 121:
                {
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossContext)
                    {
                        // In a different context, a reference whose kmb result equals the source's
                        // rgu() value fails the match instead of being resolved.
                        int sheet = sourceContext.rgr().kmb(index);
                        if (sourceContext.rgu() == sheet)
                        {
                            return false;
                        }
                        index = RangeEvaluator.ResolveCellIndex(index, sourceContext, targetContext, indexMap, cellMap);
                        if (index == -1)
                        {
                            // For this 7-byte group, a reference that ResolveCellIndex cannot
                            // place fails the whole match.
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 7;
                    break;
                }
                case 58: case 60: case 90: case 92: case 122: case 124:
                {
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossContext)
                    {
                        index = RangeEvaluator.ResolveCellIndex(index, sourceContext, targetContext, indexMap, cellMap);
                        if (index == -1)
                        {
                            // Unlike the 7-byte group, an unresolved reference here does not fail
                            // the match. It is written as fallbackIndex, truncated to 16 bits like
                            // any other value.
                            index = fallbackIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 9;
                    break;
                }
                case 59: case 61: case 91: case 93: case 123: case 125:
                {
                    int index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossContext)
                    {
                        index = RangeEvaluator.ResolveCellIndex(index, sourceContext, targetContext, indexMap, cellMap);
                        if (index == -1)
                        {
                            // Same fallback as the 9-byte group; only the token size differs.
                            index = fallbackIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 15;
                    break;
                }
                case 24: case 26: case 27:
                case 46: case 47: case 48: case 49: case 50: case 51: case 52: case 53:
                case 54: case 55: case 56: case 62: case 63:
                case 78: case 79: case 80: case 81: case 82: case 83: case 84: case 85:
                case 86: case 87: case 88: case 94: case 95:
                case 110: case 111: case 112: case 113: case 114: case 115: case 116:
                case 117: case 118: case 119: case 120:
                    // Stopping on one of these values reports failure, even though earlier tokens
                    // may already have been rewritten.
                    return false;
                default:
                    return false;
            }
        }
        // Reached only once position meets or passes end.
        return true;
    }
}
