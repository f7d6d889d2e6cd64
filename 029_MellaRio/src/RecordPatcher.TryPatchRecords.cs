/*
 * Rewrites 16-bit indices inside a byte-coded token stream in place, so the stream can refer to
 * entries of another sheet or workbook. Both methods walk the buffer from position to end and use
 * each token's first byte to pick a fixed or length-prefixed size to skip. A byte value that no
 * case lists ends the walk. TryPatchRecords remaps name and cell references through the caller's
 * Hashtables, adds missing names to the target workbook when the two sheets belong to different
 * workbooks, and reports false when a reference cannot be carried over. PatchRecords remaps only
 * two cell-reference groups, using one map and an optional replacement value. Both methods change
 * the caller's array, and TryPatchRecords also changes the maps it is given; these changes stay
 * even when a walk stops early.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// Returns true only when the walk reaches end. A false result leaves in place every byte
    /// already rewritten and every entry already added to nameMap or the target workbook, so
    /// callers must treat data as partly patched.
    /// </summary>
    internal static bool TryPatchRecords(Hashtable indexMap, Hashtable nameMap, Worksheet2 sourceSheet, Worksheet2 targetSheet, Hashtable cellMap, int defaultIndex, int position, int end, byte[] data)
    {
        WorkbookContext source = sourceSheet.Records();
        WorkbookContext target = targetSheet.Records();
        // The two sheets count as one workbook only when their Records() calls return the same
        // object, compared by reference.
        bool crossBook = !object.ReferenceEquals(source, target);

        // A position of -1 means the whole buffer. Its first two bytes hold the stream length, so
        // the walk runs from 2 up to 2 plus that length; a stored length of 10 makes end 12 and
        // covers bytes 2 through 11.
        if (position == -1)
        {
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        int index;
        // Every case must advance position by the token's full size, or the next read would treat
        // an operand byte as a token.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                case 2:
                    position += 7;
                    break;

                case 23:
                    {
                        // The size comes from the 16-bit count after the token: two bytes per item
                        // plus three, so a count of 4 skips 11 bytes.
                        int count = BitConverter.ToUInt16(data, position + 1);
                        position += count * 2 + 3;
                    }
                    break;

                case 25:
                    // When the byte after the token is 4, a 16-bit length at offset 2 sets the
                    // size to length*2+6, so a length of 3 skips 12 bytes; any other value there
                    // gives a fixed 4 bytes.
                    if (data[position + 1] == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, position + 2);
                        position += length * 2 + 6;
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

                // Values grouped in one case differ by 32 and 64 and share one operand size.
                case 30:
                case 33:
                case 65:
                case 97:
                    position += 3;
                    break;

                case 31:
                    position += 9;
                    break;

                case 32:
                case 64:
                case 96:
                    position += 15;
                    break;

                case 34:
                case 66:
                case 98:
                    position += 4;
                    break;

                case 35:
                case 67:
                case 99:
                    {
                        // The stored index is one-based. It is shifted to zero-based for the map
                        // lookup and shifted back when written, so a stored 3 looks up key 2 and,
                        // if the map holds 5 there, is rewritten as 6.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        // If the name is unmapped and both sheets share one workbook, the stored
                        // index is written back unchanged.
                        int newIndex = nameIndex + 1;
                        // A null from the Hashtable means no mapping exists for this key.
                        if (nameMap[nameIndex] != null)
                        {
                            newIndex = (int)nameMap[nameIndex] + 1;
                        }
                        else if (crossBook)
                        {
                            CellRecord record = source.rft().ouq(nameIndex);
                            // A source record whose Index() is not -1 makes the whole patch fail,
                            // after any earlier tokens have already been rewritten.
                            if (record.Index() != -1)
                            {
                                return false;
                            }
                            // The target sheet's RowCount() is passed to AddUnique only when ouo
                            // finds record.Text() in the target; otherwise the row passed is -1.
                            int row = targetSheet.RowCount();
                            if (target.rft().ouo(record.Text(), -1, false) == -1)
                            {
                                row = -1;
                            }
                            int added = target.rft().AddUnique(row, record.Caption());
                            CellRecord copy = target.rft().ouq(added);
                            copy.CopyFormulaFrom(record);
                            // Storing the new entry in nameMap makes later tokens with the same
                            // index reuse it instead of adding another copy.
                            nameMap.Add(nameIndex, added);
                            newIndex = added + 1;
                        }
                        // The (ushort) cast keeps only the low 16 bits of the new index, and those
                        // two bytes overwrite the operand read above.
                        Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, data, position + 1, 2);
                        position += 5;
                    }
                    break;

                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    position += 9;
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
                    position += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;

                case 57:
                case 89:
                case 121:
                    // In a single workbook, an unmapped index keeps its bytes. Across workbooks
                    // this group fails outright, either when kmb gives the source's rgu() value or
                    // when ResolveCellIndex returns -1.
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        int sheetIndex = source.rgr().kmb(index);
                        if (source.rgu() == sheetIndex)
                        {
                            return false;
                        }
                        // ResolveCellIndex receives both maps, so the index it returns is written
                        // into the stream in place of the original.
                        index = RangeEvaluator.ResolveCellIndex(index, source, target, indexMap, cellMap);
                        if (index == -1)
                        {
                            return false;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 7;
                    break;

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        index = RangeEvaluator.ResolveCellIndex(index, source, target, indexMap, cellMap);
                        if (index == -1)
                        {
                            // In this group, a reference that ResolveCellIndex cannot place falls
                            // back to defaultIndex instead of failing.
                            index = defaultIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 7;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (crossBook)
                    {
                        // The remapping matches the group above, but these tokens take 11 bytes
                        // instead of 7.
                        index = RangeEvaluator.ResolveCellIndex(index, source, target, indexMap, cellMap);
                        if (index == -1)
                        {
                            index = defaultIndex;
                        }
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 11;
                    break;

                default:
                    // Values 3 through 22 are one-byte tokens; any other unlisted value returns
                    // false and keeps the rewrites already made.
                    if (token >= 3 && token <= 22)
                    {
                        position++;
                        break;
                    }
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Remaps only the two cell-reference groups through indexMap. A mapped index is replaced, and
    /// an unmapped one becomes replacementIndex unless keepUnmapped is true. There is no failure
    /// result: an unlisted token byte just stops the walk and leaves the rest of data unchanged.
    /// </summary>
    internal static void PatchRecords(Hashtable indexMap, bool keepUnmapped, int replacementIndex, int position, int end, byte[] data)
    {
        if (position == -1)
        {
            // As above, -1 means the stream length is read from the first two bytes and the walk
            // starts at 2.
            position = 2;
            end = position + BitConverter.ToUInt16(data, 0);
        }

        int index;
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Token sizes here differ from TryPatchRecords for token 1, token 23 and the 32
                // group, and token 2 falls to the default and ends the walk, so each method
                // expects its own layout.
                case 1:
                    position += 5;
                    break;

                case 23:
                    {
                        // Here the count is one byte, and the byte after it picks the width: a
                        // nonzero value means two bytes per item, so a count of 4 skips 11; zero
                        // means one byte per item, so a count of 4 skips 7.
                        byte count = data[position + 1];
                        if (data[position + 2] != 0)
                        {
                            position += (ushort)(count * 2 + 3);
                        }
                        else
                        {
                            position += (ushort)(count + 3);
                        }
                    }
                    break;

                case 25:
                    if (data[position + 1] == 4)
                    {
                        ushort length = BitConverter.ToUInt16(data, position + 2);
                        position += length * 2 + 6;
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
                case 65:
                case 97:
                    position += 3;
                    break;

                case 31:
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
                case 67:
                case 99:
                    // Name tokens are skipped whole; this method leaves their index unchanged.
                    position += 5;
                    break;

                case 36:
                case 68:
                case 100:
                    position += 5;
                    break;

                case 37:
                case 69:
                case 101:
                    position += 9;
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
                    position += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                case 42:
                case 74:
                case 106:
                    position += 5;
                    break;

                case 43:
                case 75:
                case 107:
                    position += 9;
                    break;

                case 44:
                case 76:
                case 108:
                    position += 5;
                    break;

                case 45:
                case 77:
                case 109:
                    position += 9;
                    break;

                case 57:
                case 89:
                case 121:
                    // These tokens are skipped whole as well; their index is not remapped here.
                    position += 7;
                    break;

                case 58:
                case 60:
                case 90:
                case 92:
                case 122:
                case 124:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        index = replacementIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    position += 7;
                    break;

                case 59:
                case 61:
                case 91:
                case 93:
                case 123:
                case 125:
                    index = BitConverter.ToUInt16(data, position + 1);
                    if (indexMap[index] != null)
                    {
                        index = (int)indexMap[index];
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    else if (!keepUnmapped)
                    {
                        index = replacementIndex;
                        Array.Copy(BitConverter.GetBytes((ushort)index), 0, data, position + 1, 2);
                    }
                    // These tokens take 11 bytes, the same size TryPatchRecords uses for them.
                    position += 11;
                    break;

                default:
                    // One-byte tokens 3 to 22 advance by one; any other byte ends the walk
                    // silently, and whatever follows it stays unpatched.
                    if (token >= 3 && token <= 22)
                    {
                        position++;
                        break;
                    }
                    return;
            }
        }
    }
}
