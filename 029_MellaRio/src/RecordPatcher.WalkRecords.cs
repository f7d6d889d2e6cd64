/*
 * Walks a stream of one-byte tokens and their operands from offset up to end, stepping over each
 * token by its fixed or encoded size. Tokens that carry a row and column look up or create that
 * cell, either in the walked cell's own allocator or in another context entry, and call
 * DetachChild(cell) on it. Tokens that carry a record index walk that record's own bytes
 * recursively. The recursion shares one visited set, so each index is walked at most once per
 * top-level call. An unknown token stops the walk of the current buffer.
 */
using System;
using System.Collections.Generic;

internal partial class RecordPatcher
{
    /// <summary>
    /// Starts each top-level walk with a fresh visited set, so indexes seen in an earlier call can
    /// be followed again.
    /// </summary>
    internal static void WalkRecords(byte[] data, int offset, int end, Cell cell)
    {
        WalkRecords(data, offset, end, cell, new HashSet<int>());
    }

    /// <summary>
    /// visitedNames is shared down the recursion, so records whose data refer to each other cannot
    /// loop forever.
    /// </summary>
    private static void WalkRecords(byte[] data, int offset, int end, Cell cell, HashSet<int> visitedNames)
    {
        int pos = offset;
        // An offset of -1 marks a buffer with its own 16-bit length prefix, and the end argument
        // is then replaced; for a 10-byte buffer whose prefix reads 6, the walk covers bytes 2 to
        // 7.
        if (pos == -1)
        {
            if (data.Length < 2)
            {
                return;
            }
            pos = 2;
            end = pos + BitConverter.ToUInt16(data, 0);
        }
        // Clamps end to the buffer so that a prefix or caller-supplied end larger than the data
        // does not move the loop limit past the array.
        if (end > data.Length)
        {
            end = data.Length;
        }

        int index = 0;
        Cell target = null;
        // The allocator resolves same-buffer cell references, and its context resolves record
        // indexes and other entries.
        Allocator allocator = cell.Context();
        WorkbookContext context = allocator.Context();

        // Each pass reads one token byte and advances pos by that token's whole size, counting the
        // token byte itself.
        while (pos < end)
        {
            byte token = data[pos];
            int row;
            int column;
            switch (token)
            {
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 20: case 21: case 22:
                    pos++;
                    break;

                case 28: case 29:
                    pos += 2;
                    break;

                case 30: case 33: case 41: case 65: case 73: case 97: case 105:
                    pos += 3;
                    break;

                case 34: case 66: case 98:
                    pos += 4;
                    break;

                case 1: case 42: case 44: case 74: case 76: case 106: case 108:
                    pos += 5;
                    break;

                case 40: case 60: case 72: case 92: case 104: case 124:
                    pos += 7;
                    break;

                case 32: case 64: case 96:
                    pos += 8;
                    break;

                case 31: case 37: case 43: case 45: case 69: case 75: case 77: case 101: case 107: case 109:
                    pos += 9;
                    break;

                case 59: case 61: case 91: case 93: case 123: case 125:
                    pos += 11;
                    break;

                case 23:
                    {
                        if (pos + 3 > end)
                        {
                            return;
                        }
                        // The length byte counts characters, and a nonzero flag byte means two
                        // bytes each: length 5 with the flag set skips 5 * 2 + 3 = 13 bytes, and
                        // without it 8.
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                    }
                    break;

                case 25:
                    {
                        if (pos + 4 > end)
                        {
                            return;
                        }
                        byte attribute = data[pos + 1];
                        // Attribute 4 carries a 16-bit count followed by count + 1 two-byte jump
                        // entries, so a count of 3 skips 3 * 2 + 6 = 12 bytes.
                        if (attribute == 4)
                        {
                            ushort count = BitConverter.ToUInt16(data, pos + 2);
                            pos += count * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                    }
                    break;

                case 35: case 67: case 99:
                    if (pos + 3 > end)
                    {
                        return;
                    }
                    // The stored index is 1-based, so a stored 0 becomes -1 and fails the range
                    // check, which is tested before the index is added to the set.
                    index = BitConverter.ToUInt16(data, pos + 1) - 1;
                    if (index < context.rft().Count && index >= 0 && visitedNames.Add(index))
                    {
                        CellRecord record = context.rft().ouq(index);
                        if (record.Data() != null)
                        {
                            // Passes the same cell so detachments found inside the referenced
                            // record apply to the cell being walked.
                            WalkRecords(record.Data(), -1, -1, cell, visitedNames);
                        }
                    }
                    pos += 5;
                    break;

                case 36: case 68: case 100:
                    if (pos + 4 > end)
                    {
                        return;
                    }
                    // Reads a 16-bit row, then an 8-bit column; the cell is created if absent
                    // before the walked cell is detached from it.
                    row = BitConverter.ToUInt16(data, pos + 1);
                    column = data[pos + 3];
                    target = allocator.GetCellOrCreate(row, column);
                    if (target != null)
                    {
                        target.DetachChild(cell);
                    }
                    pos += 5;
                    break;

                case 57: case 89: case 121:
                    if (pos + 5 > end)
                    {
                        return;
                    }
                    index = BitConverter.ToUInt16(data, pos + 1);
                    // The record index at pos + 3 is only followed when the kmb mapping of the
                    // first operand equals rgu().
                    if (context.rgr().kmb(index) == context.rgu())
                    {
                        index = BitConverter.ToUInt16(data, pos + 3) - 1;
                        if (index < context.rft().Count && index >= 0 && visitedNames.Add(index))
                        {
                            CellRecord record = context.rft().ouq(index);
                            if (record.Data() != null)
                            {
                                WalkRecords(record.Data(), -1, -1, cell, visitedNames);
                            }
                        }
                    }
                    pos += 7;
                    break;

                case 58: case 90: case 122:
                    if (pos + 6 > end)
                    {
                        return;
                    }
                    index = BitConverter.ToUInt16(data, pos + 1);
                    // kma maps the stored operand to a context position, which must fall inside
                    // context.Count before that entry's allocator is used.
                    index = context.rgr().kma(index);
                    if (index >= 0 && index < context.Count)
                    {
                        row = BitConverter.ToUInt16(data, pos + 3);
                        column = data[pos + 5];
                        target = context.rgm(index).jvi().GetCellOrCreate(row, column);
                        if (target != null)
                        {
                            target.DetachChild(cell);
                        }
                    }
                    pos += 7;
                    break;

                default:
                    // Returning here ends only the current buffer; a recursive call returns to its
                    // caller, whose loop goes on after the referencing token.
                    return;
            }
        }
    }
}
