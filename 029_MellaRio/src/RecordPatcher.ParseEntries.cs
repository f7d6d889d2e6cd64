/*
 * Walks a byte-encoded token stream, stepping over each token by its fixed or encoded size and
 * collecting the cell and range references it meets into the shared references list. Plain and
 * area references are recorded under the given book and sheet names. Relative ones are shifted by
 * the row and column offsets. Sheet-qualified ones are resolved through the context to a local
 * sheet name or to a linked book's sub-address. Name and cell tokens make it recurse into other
 * length-prefixed streams, and one visiting set holds the keys on the current path so cycles stop.
 * The scan ends at the end offset or at the first unknown token.
 */
using System;
using System.Collections.Generic;

internal partial class RecordPatcher
{
    /// <summary>
    /// Entry point that starts each top-level scan with an empty visiting set, so no cycle history
    /// carries over between calls.
    /// </summary>
    internal static bool ParseEntries(byte[] data, int start, int end, int rowOffset, int columnOffset, WorkbookContext context, Allocator allocator, RecordList6 references, bool external, string bookName, string sheetName)
    {
        return ParseEntries(data, start, end, rowOffset, columnOffset, context, allocator, references, external, bookName, sheetName, new HashSet<long>());
    }

    private static bool ParseEntries(byte[] data, int start, int end, int rowOffset, int columnOffset, WorkbookContext context, Allocator allocator, RecordList6 references, bool external, string bookName, string sheetName, HashSet<long> visiting)
    {
        // A start of -1 means data is length-prefixed: a 16-bit token length at offset 0, with
        // tokens from offset 2. For a prefix of 10, tokens occupy offsets 2 to 11 and end becomes
        // 12; every recursive call uses this form.
        int position = start;
        if (position == -1)
        {
            position = 2;
            end = BitConverter.ToUInt16(data, 0) + 2;
        }

        // Each case must advance position by its token's full size; a wrong size would misread
        // every later token.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                case 1:
                {
                    int row = BitConverter.ToUInt16(data, position + 1);
                    int column = data[position + 3];
                    Cell cell = allocator.GetCellOrCreate(row, column);
                    // Bit 32 keeps cell keys at or above 2^32, apart from the name indices below
                    // that limit. The 8-bit column fits the low byte and the 16-bit row sits above
                    // it, so row 3, column 2 gives 0x1_0000_0302.
                    long cellKey = (1L << 32) | ((long)row << 8) | (long)column;
                    // A null cell, or one already on the current path, is stepped over as a 5-byte
                    // token instead of followed.
                    if (cell != null && visiting.Add(cellKey))
                    {
                        ShapeRecord shape = cell.Handle();
                        // The cell's shape data replaces the stream, and the recursive result
                        // becomes this call's result, so no tokens after this one in the current
                        // stream are read.
                        data = shape.Data;
                        bool result = ParseEntries(data, -1, -1, rowOffset, columnOffset, context, allocator, references, external, bookName, sheetName, visiting);
                        // The key is dropped after the call so the same cell can be reached again
                        // from a separate branch; only repeats on one path are blocked.
                        visiting.Remove(cellKey);
                        return result;
                    }
                    position += 5;
                    break;
                }
                // Single-byte tokens with no operand.
                case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                case 11: case 12: case 13: case 14: case 15: case 16: case 17:
                case 18: case 19: case 20: case 21: case 22:
                    position++;
                    break;
                case 23:
                {
                    // Byte +1 is a character count and a nonzero byte +2 means two bytes per
                    // character, after a 3-byte header. A count of 5 with the flag set skips 13
                    // bytes; without it, 8.
                    byte length = data[position + 1];
                    if (data[position + 2] != 0)
                    {
                        position += (ushort)(length * 2 + 3);
                    }
                    else
                    {
                        position += (ushort)(length + 3);
                    }
                    break;
                }
                case 24:
                    // The byte after the token picks the size: 25 skips 14 bytes, 29 skips 6, and
                    // anything else only the token byte.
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
                    byte kind = data[position + 1];
                    // Kind 4 carries a 16-bit count at +2 followed by that many 2-byte entries
                    // after a 6-byte header, so a count of 3 skips 12 bytes; other kinds are 4
                    // bytes.
                    if (kind == 4)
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
                case 28: case 29:
                    position += 2;
                    break;
                case 30: case 33: case 65: case 97:
                    position += 3;
                    break;
                case 31:
                    position += 9;
                    break;
                case 32: case 64: case 96:
                    position += 8;
                    break;
                case 34: case 66: case 98:
                    position += 4;
                    break;
                case 35: case 67: case 99:
                {
                    // Names are only resolved inside the local book; in an external stream the
                    // token is just skipped.
                    if (!external)
                    {
                        // The stored index is 1-based, so 1 maps to entry 0 of the name table.
                        int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
                        // The index serves as its own key, so a name that refers back to itself is
                        // parsed only once per path. The name's result is ignored, and scanning
                        // goes on after this token.
                        if (visiting.Add(nameIndex))
                        {
                            CellRecord name = context.rft().ouq(nameIndex);
                            byte[] nameData = name.Data();
                            if (nameData != null)
                            {
                                ParseEntries(nameData, -1, -1, rowOffset, columnOffset, context, allocator, references, external, bookName, sheetName, visiting);
                            }
                            visiting.Remove(nameIndex);
                        }
                    }
                    position += 5;
                    break;
                }
                case 36: case 68: case 100:
                {
                    // Row is 16 bits at +1 and column one byte at +3; the byte at +4 is not read
                    // here, and the whole token takes 5 bytes.
                    int row = BitConverter.ToUInt16(data, position + 1);
                    int column = data[position + 3];
                    references.AddUnique(new ReferenceKey(external, bookName, sheetName, row, column));
                    position += 5;
                    break;
                }
                case 37: case 69: case 101:
                {
                    // Rows are 16-bit values at +1 and +3, and columns are the low bytes at +5 and
                    // +7, within a 9-byte token.
                    int firstRow = BitConverter.ToUInt16(data, position + 1);
                    int lastRow = BitConverter.ToUInt16(data, position + 3);
                    int firstColumn = data[position + 5];
                    int lastColumn = data[position + 7];
                    references.AddUnique(new ReferenceKey(external, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
                    position += 9;
                    break;
                }
                case 40: case 72: case 104:
                    position += 7;
                    break;
                case 41: case 73: case 105:
                    position += 3;
                    break;
                case 42: case 74: case 106:
                    position += 5;
                    break;
                case 43: case 75: case 107:
                    position += 9;
                    break;
                case 44: case 76: case 108:
                {
                    ushort rawRow = BitConverter.ToUInt16(data, position + 1);
                    byte rawColumn = data[position + 3];
                    int row;
                    int column;
                    // Bit 128 of byte +4 marks the row as relative and bit 64 the column. Shifted
                    // values wrap to 16 and 8 bits: row offset 10 on raw row 65530 gives 4, and
                    // column offset 3 on raw column 254 gives 1.
                    if ((data[position + 4] & 128) != 0)
                    {
                        row = (ushort)(rowOffset + rawRow);
                    }
                    else
                    {
                        row = rawRow;
                    }
                    if ((data[position + 4] & 64) != 0)
                    {
                        column = (byte)(columnOffset + rawColumn);
                    }
                    else
                    {
                        column = rawColumn;
                    }
                    references.AddUnique(new ReferenceKey(external, bookName, sheetName, row, column));
                    position += 5;
                    break;
                }
                case 45: case 77: case 109:
                {
                    ushort rawFirstRow = BitConverter.ToUInt16(data, position + 1);
                    ushort rawLastRow = BitConverter.ToUInt16(data, position + 3);
                    byte rawFirstColumn = data[position + 5];
                    byte rawLastColumn = data[position + 7];
                    int firstRow;
                    int firstColumn;
                    int lastRow;
                    int lastColumn;
                    // Each endpoint keeps its relative flags in the byte after its column: byte +6
                    // for the first corner and byte +8 for the last. Bit 128 is for the row and
                    // bit 64 for the column, with the same wrapping as the single-cell case.
                    if ((data[position + 6] & 128) != 0)
                    {
                        firstRow = (ushort)(rowOffset + rawFirstRow);
                    }
                    else
                    {
                        firstRow = rawFirstRow;
                    }
                    if ((data[position + 6] & 64) != 0)
                    {
                        firstColumn = (byte)(columnOffset + rawFirstColumn);
                    }
                    else
                    {
                        firstColumn = rawFirstColumn;
                    }
                    if ((data[position + 8] & 128) != 0)
                    {
                        lastRow = (ushort)(rowOffset + rawLastRow);
                    }
                    else
                    {
                        lastRow = rawLastRow;
                    }
                    if ((data[position + 8] & 64) != 0)
                    {
                        lastColumn = (byte)(columnOffset + rawLastColumn);
                    }
                    else
                    {
                        lastColumn = rawLastColumn;
                    }
                    references.AddUnique(new ReferenceKey(external, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
                    position += 9;
                    break;
                }
                case 57: case 89: case 121:
                {
                    // The sheet reference maps to a book index through kmb, and the 1-based entry
                    // index picks that book link's entry. Its data is parsed with external set to
                    // true under the link's display address, so names and external names inside it
                    // are not followed further.
                    if (!external)
                    {
                        int sheetReference = BitConverter.ToUInt16(data, position + 1);
                        int bookIndex = context.rgr().kmb(sheetReference);
                        int entryIndex = BitConverter.ToUInt16(data, position + 3) - 1;
                        Hyperlink3 link = context.rgg().ahio(bookIndex);
                        CellRecord3 entry = (CellRecord3)link.Entries()[entryIndex];
                        ParseEntries(entry.Data(), -1, -1, rowOffset, columnOffset, context, allocator, references, true, link.GetDisplayAddress(), sheetName, visiting);
                    }
                    position += 7;
                    break;
                }
                case 58: case 90: case 122:
                {
                    int sheetReference = BitConverter.ToUInt16(data, position + 1);
                    int bookIndex = context.rgr().kmb(sheetReference);
                    int sheetIndex = context.rgr().kma(sheetReference);
                    int row = BitConverter.ToUInt16(data, position + 3);
                    int column = data[position + 5];
                    // Only a non-external stream whose book index equals rgu() names a local
                    // sheet; every other case reads the sheet name from the linked book's
                    // sub-addresses.
                    if (!external && bookIndex == context.rgu())
                    {
                        // A sheet index outside the local sheet count adds nothing, and the 7-byte
                        // token is still skipped.
                        if (sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            string name = context.rgm(sheetIndex).jvp();
                            references.AddUnique(new ReferenceKey(false, bookName, name, row, column));
                        }
                    }
                    else
                    {
                        Hyperlink3 link = context.rgg().ahio(bookIndex);
                        string[] sheets = link.SubAddresses();
                        // A missing sub-address array or an out-of-range sheet index also adds
                        // nothing.
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            references.AddUnique(new ReferenceKey(true, link.GetDisplayAddress(), sheets[sheetIndex], row, column));
                        }
                    }
                    position += 7;
                    break;
                }
                case 59: case 91: case 123:
                {
                    int sheetReference = BitConverter.ToUInt16(data, position + 1);
                    int bookIndex = context.rgr().kmb(sheetReference);
                    int sheetIndex = context.rgr().kma(sheetReference);
                    int firstRow = BitConverter.ToUInt16(data, position + 3);
                    int lastRow = BitConverter.ToUInt16(data, position + 5);
                    int firstColumn = data[position + 7];
                    int lastColumn = data[position + 9];
                    // Resolves the same way as the single-cell form, but with rows at +3 and +5
                    // and columns at +7 and +9, in an 11-byte token.
                    if (!external && bookIndex == context.rgu())
                    {
                        if (sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            string name = context.rgm(sheetIndex).jvp();
                            references.AddUnique(new ReferenceKey(false, bookName, name, firstRow, firstColumn, lastRow, lastColumn));
                        }
                    }
                    else
                    {
                        Hyperlink3 link = context.rgg().ahio(bookIndex);
                        string[] sheets = context.rgg().ahio(bookIndex).SubAddresses();
                        if (sheets != null && sheetIndex >= 0 && sheetIndex < sheets.Length)
                        {
                            references.AddUnique(new ReferenceKey(true, link.GetDisplayAddress(), sheets[sheetIndex], firstRow, firstColumn, lastRow, lastColumn));
                        }
                    }
                    position += 11;
                    break;
                }
                // These tokens carry operands that are not read, and are only skipped by size.
                case 60: case 92: case 124:
                    position += 7;
                    break;
                case 61: case 93: case 125:
                    position += 11;
                    break;
                default:
                    // An unrecognized token ends the scan, because its size is unknown and no
                    // later offset can be trusted.
                    return false;
            }
        }
        return false;
    }
}
