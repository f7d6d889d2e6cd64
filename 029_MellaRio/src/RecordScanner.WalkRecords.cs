/*
 * Walks a stream of token bytes between offset and end, moving pos forward by a width chosen from
 * each token byte. For each cell-reference token it gets or creates that cell and calls
 * DetachChild on it with the dependent cell. Tokens 36, 68 and 100 reach a cell through the
 * dependent's own allocator, while tokens 58, 90 and 122 reach one through an entry found via the
 * workbook context. Tokens 35, 67 and 99, and 57, 89 and 121 when a check passes, name a record
 * from context.rft() whose data is walked recursively. The public overload starts the walk with an
 * empty activeNames set, which every nested call shares.
 */
using System;
using System.Collections.Generic;

internal partial class RecordScanner
{
    /// <summary>
    /// Entry point. An offset of -1 means that data carries its own length prefix, as handled in
    /// the private overload.
    /// </summary>
    internal static void WalkRecords(byte[] data, int offset, int end, Cell dependent)
    {
        WalkRecords(data, offset, end, dependent, new HashSet<int>());
    }

    /// <summary>
    /// True when count bytes starting at pos lie inside the array, checked against data.Length
    /// rather than end. For a 10-byte array, pos 8 with count 3 gives 11 &gt; 10, so the result is
    /// false.
    /// </summary>
    private static bool HasBytes(byte[] data, int pos, int count)
    {
        return pos >= 0 && pos + count <= data.Length;
    }

    private static void WalkRecords(byte[] data, int offset, int end, Cell dependent, HashSet<int> activeNames)
    {
        int pos = offset;
        // An offset of -1 marks a length-prefixed buffer: the first four bytes hold the token byte
        // count, tokens start at byte 4, and end is derived from the prefix, so the end argument
        // is ignored. A prefix of 12 gives end 16.
        if (pos == -1)
        {
            // A buffer this short cannot hold the prefix, so there is nothing to walk.
            if (data.Length < 4)
            {
                return;
            }
            pos = 4;
            end = pos + BitConverter.ToInt32(data, 0);
        }
        // Clamping end keeps data[pos] inside the array on every loop pass, even when the prefix
        // or the caller gives a larger length.
        if (end > data.Length)
        {
            end = data.Length;
        }
        if (pos < 0)
        {
            return;
        }

        // index and cell are shared by several cases, and each case that uses them sets them
        // before reading them.
        int index = 0;
        Cell cell = null;
        // The allocator comes from the dependent cell and serves the plain cell-reference tokens.
        // The workbook context behind it supplies the record table and the other entries.
        Allocator allocator = dependent.Context();
        WorkbookContext context = allocator.Context();

        while (pos < end)
        {
            // Only the token byte decides the width. Most groups of three token values that share
            // handling are 32 apart, such as 36, 68 and 100.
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
                        // A UInt16 character count at pos + 1 follows the token, and the token
                        // spans 3 + 2 * count bytes, so a count of 5 skips 13 bytes.
                        if (!HasBytes(data, pos, 3))
                        {
                            return;
                        }
                        int length = BitConverter.ToUInt16(data, pos + 1);
                        pos += length * 2 + 3;
                        break;
                    }
                case 25:
                    {
                        if (!HasBytes(data, pos, 2))
                        {
                            return;
                        }
                        byte attribute = data[pos + 1];
                        if (attribute == 4)
                        {
                            if (!HasBytes(data, pos, 4))
                            {
                                return;
                            }
                            ushort count = BitConverter.ToUInt16(data, pos + 2);
                            // The skip grows with the count stored at pos + 2. For example, a
                            // count of 6 takes 6 * 2 + 6 = 18 bytes. Any other attribute takes a fixed
                            // 4 bytes.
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
                    {
                        if (!HasBytes(data, pos, 3))
                        {
                            return;
                        }
                        // The stored number is one-based. A stored 1 selects record 0, and a
                        // stored 0 becomes -1, which the range check rejects.
                        index = BitConverter.ToUInt16(data, pos + 1) - 1;
                        if (index < context.rft().Count && index >= 0)
                        {
                            CellRecord record = context.rft().ouq(index);
                            // Records without data are skipped. Add fails when this index is
                            // already on the current recursion path, which stops a record that
                            // refers to itself, directly or through others, from recursing
                            // forever. Removing it afterwards lets a later token name the same
                            // record again.
                            if (record.Data() != null && activeNames.Add(index))
                            {
                                // Passing -1 tells the recursive call to read the length prefix of
                                // the record's own data.
                                WalkRecords(record.Data(), -1, -1, dependent, activeNames);
                                activeNames.Remove(index);
                            }
                        }
                        // The token is five bytes wide, and only the first three are read here.
                        pos += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    {
                        if (!HasBytes(data, pos, 7))
                        {
                            return;
                        }
                        // The row is a 32-bit value at pos + 1 and the column comes from the bytes
                        // at pos + 5, seven bytes in all.
                        int row = BitConverter.ToInt32(data, pos + 1);
                        int column = ReferenceCodec.ReadUInt14(data, pos + 5);
                        // The referenced cell is created if it is absent, and DetachChild then
                        // runs on it with the dependent.
                        cell = allocator.GetCellOrCreate(row, column);
                        if (cell != null)
                        {
                            cell.DetachChild(dependent);
                        }
                        pos += 7;
                        break;
                    }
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
                        if (!HasBytes(data, pos, 5))
                        {
                            return;
                        }
                        index = BitConverter.ToUInt16(data, pos + 1);
                        // The second UInt16 is looked up only when kmb's result for the first
                        // UInt16 equals context.rgu(). It is one-based, as in the 35 case.
                        // Otherwise the token is just skipped.
                        if (context.rgr().kmb(index) == context.rgu())
                        {
                            index = BitConverter.ToUInt16(data, pos + 3) - 1;
                            if (index < context.rft().Count && index >= 0)
                            {
                                CellRecord record = context.rft().ouq(index);
                                if (record.Data() != null && activeNames.Add(index))
                                {
                                    WalkRecords(record.Data(), -1, -1, dependent, activeNames);
                                    activeNames.Remove(index);
                                }
                            }
                        }
                        pos += 7;
                        break;
                    }
                case 58:
                case 90:
                case 122:
                    {
                        if (!HasBytes(data, pos, 9))
                        {
                            return;
                        }
                        index = BitConverter.ToUInt16(data, pos + 1);
                        // The first UInt16 is mapped through kma and must fall below context.Count
                        // before rgm selects the entry whose jvi result provides the cell. Values
                        // out of range skip the token without touching any cell.
                        index = context.rgr().kma(index);
                        if (index >= 0 && index < context.Count)
                        {
                            // Uses the same row and column layout as the 36 case, shifted two
                            // bytes later.
                            int row = BitConverter.ToInt32(data, pos + 3);
                            int column = ReferenceCodec.ReadUInt14(data, pos + 7);
                            cell = context.rgm(index).jvi().GetCellOrCreate(row, column);
                            if (cell != null)
                            {
                                cell.DetachChild(dependent);
                            }
                        }
                        pos += 9;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    pos += 15;
                    break;
                case 60:
                case 92:
                case 124:
                    pos += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 15;
                    break;
                // An unlisted token has no known width, so the walk stops here instead of reading
                // the bytes that follow as tokens.
                default:
                    return;
            }
        }
    }
}
