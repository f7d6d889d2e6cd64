/*
 * Walks a length-prefixed token stream in a byte array, stepping over each token by its fixed or
 * counted width, and rewrites cell and area references in place so that column references move
 * against a band of rows. Plain references are touched only when update is set, while
 * sheet-qualified ones are touched when their sheet index resolves to the context's current value.
 * References inside the band get their token byte raised to a code of the same width, those to the
 * right of it move left by shift, and ClipRegion decides how areas are trimmed. An unknown token
 * ends the scan.
 */
using System;

internal partial class BinaryRecordScanner
{
    /// <summary>
    /// Modifies data in place; the rows tested are range.StartRow through range.StartColumn and the
    /// columns tested are range.EndRow through range.EndColumn, and a position of -1 means the
    /// stream carries its own length prefix.
    /// </summary>
    internal static void DecodeRecord(CellRange7 range, int shift, SheetContext context, bool update, byte[] data, int position, int end)
    {
        int row;
        int column;
        int lastRow;
        int lastColumn;
        int sheetIndex;
        int count;
        byte option;
        bool changed;
        bool removed;
        CellRange7 clip;

        if (position == -1)
        {
            // The first four bytes hold the token length, so a prefix of 20 gives tokens at bytes
            // 4 through 23 and end 24.
            position = 4;
            end = BitConverter.ToInt32(data, 0) + position;
        }

        // Every case must advance by the token's full width, because any shortfall makes the next
        // payload byte be read as a token code.
        while (position < end)
        {
            byte token = data[position];
            switch (token)
            {
                // Tokens 1 and 2 are skipped as 7 bytes each.
                case 1:
                case 2:
                    position += 7;
                    break;

                // These token codes carry no payload and take a single byte.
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
                    // A 16-bit count follows the code, then count two-byte items, so count 2
                    // advances 3 + 4 = 7 bytes.
                    count = BitConverter.ToUInt16(data, position + 1);
                    position += count * 2 + 3;
                    break;

                case 24:
                    // The byte after the code selects the width: 25 gives 14 bytes, 29 gives 6,
                    // anything else only the code itself.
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
                    option = data[position + 1];
                    // Option 4 carries a 16-bit count and count + 1 two-byte offsets. For example,
                    // count 3 advances 12 bytes. Every other option is a fixed 4 bytes.
                    if (option == 4)
                    {
                        count = BitConverter.ToUInt16(data, position + 2);
                        position += count * 2 + 6;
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
                    position += 5;
                    break;

                // Cell reference: a 32-bit row at offset 1 and a column read at offset 5, 7 bytes
                // in all.
                case 36:
                case 68:
                case 100:
                    if (update)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = BitHelper.amcp(data, position + 5);
                        // A row outside the band leaves the reference untouched even when update
                        // is set.
                        if (row >= range.StartRow && row <= range.StartColumn)
                        {
                            // Columns past the band's right edge are pulled left by shift and
                            // written back at the same offset.
                            if (column > range.EndColumn)
                            {
                                column -= shift;
                                BitHelper.amcp(data, position + 5, column, 0, false, false);
                            }
                            else if (column >= range.EndRow)
                            {
                                // Adding 6 turns 36, 68 or 100 into 42, 74 or 106, which are
                                // skipped with the same 7-byte width, so the stream length stays
                                // unchanged.
                                data[position] = (byte)(data[position] + 6);
                            }
                        }
                    }
                    position += 7;
                    break;

                // Area reference: first row at offset 1, last row at 5, first column at 9, last
                // column at 11, 13 bytes in all.
                case 37:
                case 69:
                case 101:
                    if (update)
                    {
                        row = BitConverter.ToInt32(data, position + 1);
                        column = BitHelper.amcp(data, position + 9);
                        lastRow = BitConverter.ToInt32(data, position + 5);
                        lastColumn = BitHelper.amcp(data, position + 11);
                        // The clipped area reuses the range layout: StartRow and StartColumn hold
                        // its rows, EndRow and EndColumn its columns.
                        clip = ClipRegion(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
                        if (removed)
                        {
                            // Adding 6 gives 43, 75 or 107, which are skipped as 13 bytes just
                            // like the original area token.
                            data[position] = (byte)(data[position] + 6);
                        }
                        else if (changed)
                        {
                            // The row fields are rewritten only when they differ, while both
                            // column fields are always written once the area has changed.
                            if (row != clip.StartRow)
                            {
                                BitHelper.amcq(data, position + 1, clip.StartRow, 0, false, false);
                            }
                            if (lastRow != clip.StartColumn)
                            {
                                BitHelper.amcq(data, position + 5, clip.StartColumn, 0, false, false);
                            }
                            BitHelper.amcp(data, position + 9, clip.EndRow, 0, false, false);
                            BitHelper.amcp(data, position + 11, clip.EndColumn, 0, false, false);
                        }
                    }
                    position += 13;
                    break;

                case 38:
                case 39:
                case 40:
                case 70:
                case 71:
                case 72:
                case 102:
                case 103:
                case 104:
                    position += 7;
                    break;

                case 41:
                case 73:
                case 105:
                    position += 3;
                    break;

                // These codes include the raised forms of cell tokens 36, 68 and 100, so they must
                // keep the 7-byte width.
                case 42:
                case 44:
                case 74:
                case 76:
                case 106:
                case 108:
                    position += 7;
                    break;

                // These codes are the raised forms of area tokens 37, 69 and 101 and keep the
                // 13-byte width.
                case 43:
                case 75:
                case 107:
                    position += 13;
                    break;

                case 45:
                case 77:
                case 109:
                    position += 13;
                    break;

                case 57:
                case 89:
                case 121:
                    position += 7;
                    break;

                case 58:
                case 90:
                case 122:
                    // Sheet-qualified cell: a 16-bit sheet index at offset 1, then the row at 3
                    // and the column at 7, 9 bytes in all; this branch ignores update.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = BitHelper.amcp(data, position + 7);
                        // Unlike the plain cell case, the column lower bound is tested first, and
                        // then the upper bound picks between raising the token and shifting the
                        // column.
                        if (row >= range.StartRow && row <= range.StartColumn && column >= range.EndRow)
                        {
                            if (column <= range.EndColumn)
                            {
                                // Adding 2 turns 58, 90 or 122 into 60, 92 or 124, which are
                                // skipped as 9 bytes.
                                data[position] = (byte)(data[position] + 2);
                            }
                            else
                            {
                                column -= shift;
                                BitHelper.amcp(data, position + 7, column, 0, false, false);
                            }
                        }
                    }
                    position += 9;
                    break;

                case 59:
                case 91:
                case 123:
                    // Sheet-qualified area: sheet index at 1, first row at 3, last row at 7, first
                    // column at 11, last column at 13, 15 bytes in all.
                    sheetIndex = BitConverter.ToUInt16(data, position + 1);
                    if (context.jsn().rdz().kji(sheetIndex) == context.juy())
                    {
                        row = BitConverter.ToInt32(data, position + 3);
                        column = BitHelper.amcp(data, position + 11);
                        lastRow = BitConverter.ToInt32(data, position + 7);
                        lastColumn = BitHelper.amcp(data, position + 13);
                        clip = ClipRegion(range, shift, row, column, lastRow, lastColumn, out changed, out removed);
                        if (removed)
                        {
                            // Adding 2 gives 61, 93 or 125, which are skipped with the same
                            // 15-byte width.
                            data[position] = (byte)(data[position] + 2);
                        }
                        else if (changed)
                        {
                            if (row != clip.StartRow)
                            {
                                BitHelper.amcq(data, position + 3, clip.StartRow, 0, false, false);
                            }
                            if (lastRow != clip.StartColumn)
                            {
                                BitHelper.amcq(data, position + 7, clip.StartColumn, 0, false, false);
                            }
                            BitHelper.amcp(data, position + 11, clip.EndRow, 0, false, false);
                            BitHelper.amcp(data, position + 13, clip.EndColumn, 0, false, false);
                        }
                    }
                    position += 15;
                    break;

                case 60:
                case 92:
                case 124:
                    position += 9;
                    break;

                case 61:
                case 93:
                case 125:
                    position += 15;
                    break;

                default:
                    // An unrecognised code stops the scan, and bytes from here to end are left
                    // unchanged.
                    return;
            }
        }
    }
}
