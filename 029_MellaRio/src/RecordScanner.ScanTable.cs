/*
 * Walks a length-bounded stream of one-byte-tagged tokens, stepping over each by a fixed or
 * self-described width, to answer yes/no questions about what the stream refers to. ScanTable
 * reports whether any reference token covers a given row and column, or whether a referenced name
 * has an entry in a supplied table. It also follows a shared-formula token into another cell's
 * record data by recursing. ScanRecords makes the same walk but inspects only sheet-qualified
 * tokens, returning true as soon as one resolves through the context to something other than
 * context.rgu(). Both use one width table, so changing a token's width means changing both
 * methods.
 */
using System;
using System.Collections;

internal partial class RecordScanner
{
    /// <summary>
    /// Returns true on the first token that hits (row, column) or names a present entry, and false
    /// when the walk reaches end or meets an unlisted tag. baseRow and baseColumn anchor the
    /// relative tokens, sheetIndex filters the sheet-qualified ones, and checkLocal gates only the
    /// plain reference tags.
    /// </summary>
    internal static bool ScanTable(int baseRow, int baseColumn, byte[] data, int start, int end, int row, int column, int sheetIndex, Allocator allocator, bool checkLocal, Hashtable names)
    {
        // This runs once per invocation, so it runs again on each shared-formula recursion, before
        // any token byte is read.
        allocator.Context();
        int i = start;
        // A start of -1 means data carries its own Int32 length at offset 0, and tokens run from 4
        // to length+4: a prefix of 20 scans bytes 4 through 23. Any other start keeps the caller's
        // end unchanged.
        if (i == -1)
        {
            i = 4;
            end = BitConverter.ToInt32(data, 0) + i;
        }
        // Each case must advance i by exactly its token's width, because a wrong width misreads
        // every later byte as a tag.
        while (i < end)
        {
            switch (data[i])
            {
                case 1: // shared formula
                    {
                        // The token is 7 bytes: the tag, an Int32 row at i+1, and a column field
                        // at i+5 read by ReadUInt14.
                        int cellRow = BitConverter.ToInt32(data, i + 1);
                        int cellColumn = ReferenceCodec.ReadUInt14(data, i + 5);
                        Cell cell = allocator.GetCellOrCreate(cellRow, cellColumn);
                        // When no cell comes back, the token is skipped like any other 7-byte
                        // token and the walk goes on.
                        if (cell == null)
                        {
                            i += 7;
                            break;
                        }
                        ShapeRecord record = cell.Handle();
                        // The scan restarts on the cell's record data with the same start, end and
                        // target, and its answer is returned directly. Tokens after this one in
                        // the current stream are therefore never inspected. With a start of -1,
                        // end is recomputed from the new record's own prefix.
                        data = record.Data;
                        return ScanTable(baseRow, baseColumn, data, start, end, row, column, sheetIndex, allocator, checkLocal, names);
                    }
                case 2:
                    i += 7;
                    break;
                // Tags 3 through 22 are single-byte tokens with no operand.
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
                    i++;
                    break;
                case 23: // string
                    {
                        // A 2-byte character count follows the tag, then two bytes per character:
                        // a count of 5 advances 1+2+10 = 13.
                        int length = BitConverter.ToUInt16(data, i + 1);
                        i += length * 2 + 3;
                        break;
                    }
                case 24:
                    // Tag 24 takes its width from the byte after it: 25 gives 14 bytes, 29 gives
                    // 6, and any other value advances one byte only.
                    if (data[i + 1] == 25)
                        i += 14;
                    else if (data[i + 1] == 29)
                        i += 6;
                    else
                        i++;
                    break;
                case 25: // attribute
                    if (data[i + 1] == 4)
                    {
                        // Subtype 4 carries a 2-byte count of trailing two-byte entries, less one,
                        // so the token is count*2+6 bytes. A count of 6 gives 18. Every other
                        // subtype is a fixed 4 bytes.
                        int count = BitConverter.ToUInt16(data, i + 2);
                        i += count * 2 + 6;
                    }
                    else
                        i += 4;
                    break;
                case 28:
                case 29:
                    i += 2;
                    break;
                // From here on, each group lists codes 32 apart, such as 36, 68 and 100, that
                // share one layout and width.
                case 30:
                case 33:
                case 65:
                case 97:
                    i += 3;
                    break;
                case 31:
                    i += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    i += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    i += 4;
                    break;
                case 35: // name
                case 67:
                case 99:
                    {
                        // The stored index is one-based and is shifted down before lookup, so a
                        // stored 3 looks up key 2. Hashtable yields null for a missing key, so
                        // only a key with a non-null value counts as a hit.
                        int nameIndex = BitConverter.ToUInt16(data, i + 1) - 1;
                        if (names[nameIndex] != null)
                            return true;
                        i += 5;
                        break;
                    }
                case 36: // cell reference
                case 68:
                case 100:
                    // Plain references are compared against the target only when checkLocal is
                    // set; otherwise they are just stepped over.
                    if (checkLocal)
                    {
                        int refRow = BitConverter.ToInt32(data, i + 1);
                        int refColumn = ReferenceCodec.ReadUInt14(data, i + 5);
                        if (refRow == row && refColumn == column)
                            return true;
                    }
                    i += 7;
                    break;
                case 37: // area reference
                case 69:
                case 101:
                    if (checkLocal)
                    {
                        // The layout is an Int32 first row at i+1, an Int32 last row at i+5, then
                        // column fields at i+9 and i+11, for 13 bytes in all.
                        int firstRow = BitConverter.ToInt32(data, i + 1);
                        int lastRow = BitConverter.ToInt32(data, i + 5);
                        int firstColumn = ReferenceCodec.ReadUInt14(data, i + 9);
                        int lastColumn = ReferenceCodec.ReadUInt14(data, i + 11);
                        // Bounds are inclusive on both axes: rows 2 to 4 and columns 1 to 3
                        // contain the target (4, 1).
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            return true;
                    }
                    i += 13;
                    break;
                case 40:
                case 72:
                case 104:
                    i += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    i += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    i += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    i += 13;
                    break;
                case 44: // relative cell reference
                case 76:
                case 108:
                    {
                        // Relative tokens are checked whatever checkLocal is. Each coordinate is
                        // decoded against baseRow or baseColumn, and the byte at i+6, the upper
                        // byte of the column field, is passed to both decoders.
                        int refRow = ReferenceCodec.DecodeRow20(data, i + 1, baseRow, data[i + 6]);
                        int refColumn = ReferenceCodec.amey(data, i + 5, baseColumn, data[i + 6]);
                        if (refRow == row && refColumn == column)
                            return true;
                        i += 7;
                        break;
                    }
                case 45: // relative area reference
                case 77:
                case 109:
                    {
                        // The first-corner decoders get the byte at i+10 and the last-corner
                        // decoders the byte at i+12, the upper byte of each column field.
                        int firstRow = ReferenceCodec.DecodeRow20(data, i + 1, baseRow, data[i + 10]);
                        int lastRow = ReferenceCodec.DecodeRow20(data, i + 5, baseRow, data[i + 12]);
                        int firstColumn = ReferenceCodec.amey(data, i + 9, baseColumn, data[i + 10]);
                        int lastColumn = ReferenceCodec.amey(data, i + 11, baseColumn, data[i + 12]);
                        if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                            return true;
                        i += 13;
                        break;
                    }
                case 57:
                case 89:
                case 121:
                    i += 7;
                    break;
                case 58: // sheet cell reference
                case 90:
                case 122:
                    {
                        // Sheet-qualified tokens carry a 2-byte sheet number before the
                        // coordinates, which puts each coordinate two bytes later than in the
                        // plain forms. A token for another sheet is skipped without any
                        // comparison.
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (sheet == sheetIndex)
                        {
                            int refRow = BitConverter.ToInt32(data, i + 3);
                            int refColumn = ReferenceCodec.ReadUInt14(data, i + 7);
                            if (refRow == row && refColumn == column)
                                return true;
                        }
                        i += 9;
                        break;
                    }
                case 59: // sheet area reference
                case 91:
                case 123:
                    {
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (sheet == sheetIndex)
                        {
                            int firstRow = BitConverter.ToInt32(data, i + 3);
                            int lastRow = BitConverter.ToInt32(data, i + 7);
                            int firstColumn = ReferenceCodec.ReadUInt14(data, i + 11);
                            int lastColumn = ReferenceCodec.ReadUInt14(data, i + 13);
                            if (row >= firstRow && row <= lastRow && column >= firstColumn && column <= lastColumn)
                                return true;
                        }
                        i += 15;
                        break;
                    }
                case 60:
                case 92:
                case 124:
                    i += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    i += 15;
                    break;
                // An unlisted tag stops the walk with false, the same answer as finding no hit.
                default:
                    return false;
            }
        }
        // The walk reached end without a hit.
        return false;
    }

    /// <summary>
    /// This is the same walk as ScanTable with no target cell. True means a sheet-qualified token
    /// resolved elsewhere, and false means the walk reached end or met an unlisted tag.
    /// </summary>
    internal static bool ScanRecords(byte[] data, int start, int end, WorkbookContext context)
    {
        int i = start;
        if (i == -1)
        {
            i = 4;
            end = BitConverter.ToInt32(data, 0) + i;
        }
        while (i < end)
        {
            switch (data[i])
            {
                // Unlike ScanTable, tag 1 is never followed here; it is stepped over as 7 bytes.
                case 1:
                case 2:
                    i += 7;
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
                    i++;
                    break;
                case 23: // string
                    {
                        int length = BitConverter.ToUInt16(data, i + 1);
                        i += length * 2 + 3;
                        break;
                    }
                case 24:
                    if (data[i + 1] == 25)
                        i += 14;
                    else if (data[i + 1] == 29)
                        i += 6;
                    else
                        i++;
                    break;
                case 25: // attribute
                    if (data[i + 1] == 4)
                    {
                        // The same attribute width rule as in ScanTable applies: a count of 6
                        // advances 18 bytes.
                        int count = BitConverter.ToUInt16(data, i + 2);
                        i += count * 2 + 6;
                    }
                    else
                        i += 4;
                    break;
                case 28:
                case 29:
                    i += 2;
                    break;
                case 30:
                case 33:
                case 65:
                case 97:
                    i += 3;
                    break;
                case 31:
                    i += 9;
                    break;
                case 32:
                case 64:
                case 96:
                    i += 15;
                    break;
                case 34:
                case 66:
                case 98:
                    i += 4;
                    break;
                // Names, plain references and relative references carry no sheet number here, so
                // they are only stepped over, using the widths ScanTable uses.
                case 35:
                case 67:
                case 99:
                    i += 5;
                    break;
                case 36:
                case 68:
                case 100:
                    i += 7;
                    break;
                case 37:
                case 69:
                case 101:
                    i += 13;
                    break;
                case 40:
                case 72:
                case 104:
                    i += 7;
                    break;
                case 41:
                case 73:
                case 105:
                    i += 3;
                    break;
                case 42:
                case 74:
                case 106:
                    i += 7;
                    break;
                case 43:
                case 75:
                case 107:
                    i += 13;
                    break;
                case 44:
                case 76:
                case 108:
                    i += 7;
                    break;
                case 45:
                case 77:
                case 109:
                    i += 13;
                    break;
                case 57: // external name
                case 89:
                case 121:
                    {
                        // The 2-byte sheet number at i+1 is passed through context.rgr().kmb and
                        // compared with context.rgu(). Equality skips the token; any other result
                        // returns true at once, without reading the rest of the stream.
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (context.rgr().kmb(sheet) == context.rgu())
                        {
                            i += 7;
                            break;
                        }
                        return true;
                    }
                case 58: // sheet cell reference
                case 90:
                case 122:
                    {
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (context.rgr().kmb(sheet) == context.rgu())
                        {
                            i += 9;
                            break;
                        }
                        return true;
                    }
                case 59: // sheet area reference
                case 91:
                case 123:
                    {
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (context.rgr().kmb(sheet) == context.rgu())
                        {
                            i += 15;
                            break;
                        }
                        return true;
                    }
                // Tags 60 and 61 are only stepped over in ScanTable, but here they are checked by
                // the same sheet rule, with widths of 9 and 15 bytes.
                case 60:
                case 92:
                case 124:
                    {
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (context.rgr().kmb(sheet) == context.rgu())
                        {
                            i += 9;
                            break;
                        }
                        return true;
                    }
                case 61:
                case 93:
                case 125:
                    {
                        int sheet = BitConverter.ToUInt16(data, i + 1);
                        if (context.rgr().kmb(sheet) == context.rgu())
                        {
                            i += 15;
                            break;
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        // No sheet-qualified token resolved elsewhere before end.
        return false;
    }
}
