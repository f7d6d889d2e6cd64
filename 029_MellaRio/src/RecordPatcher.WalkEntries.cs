/*
 * Walks a byte-coded token stream and marks every cell it references, so those cells can be
 * revisited later. Each token's first byte decides how many bytes it takes and whether it names
 * one cell, a rectangular range, a range on another sheet, or a nested stream to walk recursively.
 * Referenced cells that pass IsRecord() and are not in mode 2 get SetMode(0) and are added to
 * visitedCells. visitedRecords holds nested record indexes already walked, so shared or cyclic
 * nesting is expanded once. Unknown or terminating tokens end the walk for the current buffer.
 */
using System;
using System.Collections;

internal partial class RecordPatcher
{
    /// <summary>
    /// visitedCells and visitedRecords are shared, caller-owned lists that persist across the whole
    /// recursive walk; pass the same instances to every nested call so deduplication spans all
    /// buffers.
    /// </summary>
    internal static void WalkEntries(byte[] data, bool hasLength, int start, int end, int rowOffset, int columnOffset, WorkbookContext context, Allocator sheet, ArrayList visitedCells, ArrayList visitedRecords)
    {
        int pos = start;
        // With a length prefix the first two bytes give the payload size, so end becomes that size
        // plus the two prefix bytes; for example bytes 0A 00 give end 12 and scanning starts at 2.
        // Nested calls pass end -1 and depend on this branch to set a real end, because a loop
        // bounded by -1 never runs.
        if (hasLength)
        {
            end = BitConverter.ToUInt16(data, pos) + 2;
            pos += 2;
        }

        // These are shared by all cases and simply overwritten by whichever token is being
        // decoded; no value is expected to survive from one token to the next.
        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        Cell cell = null;

        // Every case must advance pos by exactly the token's encoded size; one wrong size
        // misaligns every later token.
        while (pos < end)
        {
            byte token = data[pos];
            switch (token)
            {
                // This token names one cell by a two-byte row and a one-byte column. If that cell
                // exists, the walk switches to the cell's shape data and returns, so the rest of
                // this buffer is not scanned.
                case 1:
                    {
                        firstRow = BitConverter.ToUInt16(data, pos + 1);
                        firstColumn = data[pos + 3];
                        cell = sheet.GetCellOrCreate(firstRow, firstColumn);
                        if (cell != null)
                        {
                            ShapeRecord shape = cell.Handle();
                            data = shape.Data;
                            WalkEntries(data, hasLength, 0, -1, rowOffset, columnOffset, context, sheet, visitedCells, visitedRecords);
                            return;
                        }
                        // Reached only when GetCellOrCreate gives null; the token and its four
                        // bytes of row, column and padding are skipped.
                        pos += 5;
                        break;
                    }
                // This token ends the walk of the current buffer at once.
                case 2:
                    return;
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
                    // These tokens are a single byte with no operands.
                    pos++;
                    break;
                case 23:
                    {
                        // Variable-length token: byte 1 is a character count and byte 2 a width
                        // flag. A nonzero flag doubles the count, so a count of 5 skips 5*2+3 = 13
                        // bytes, while a zero flag skips 5+3 = 8.
                        byte length = data[pos + 1];
                        if (data[pos + 2] != 0)
                        {
                            pos += (ushort)(length * 2 + 3);
                        }
                        else
                        {
                            pos += (ushort)(length + 3);
                        }
                        break;
                    }
                case 24:
                    // The size depends on the following byte: 25 gives a 14-byte token, 29 a
                    // 6-byte one, and anything else advances past the first byte only.
                    if (data[pos + 1] == 25)
                    {
                        pos += 14;
                    }
                    else if (data[pos + 1] == 29)
                    {
                        pos += 6;
                    }
                    else
                    {
                        pos++;
                    }
                    break;
                case 25:
                    {
                        byte kind = data[pos + 1];
                        // Kind 4 carries a two-byte count of two-byte entries after a six-byte
                        // header, so a count of 3 skips 3*2+6 = 12 bytes; every other kind is four
                        // bytes long.
                        if (kind == 4)
                        {
                            ushort skip = BitConverter.ToUInt16(data, pos + 2);
                            pos += skip * 2 + 6;
                        }
                        else
                        {
                            pos += 4;
                        }
                        break;
                    }
                // Like 2, these end the walk of the current buffer.
                case 26:
                case 27:
                    return;
                case 28:
                case 29:
                    pos += 2;
                    break;
                // Several codes share one size because each group of operand layouts appears under
                // three related token values.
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
                    pos += 8;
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
                        // The stored index is one-based, so a stored 1 selects record 0. Marking
                        // it before the recursion stops a record that refers back to itself from
                        // looping forever.
                        int recordIndex = BitConverter.ToUInt16(data, pos + 1) - 1;
                        if (!visitedRecords.Contains(recordIndex))
                        {
                            visitedRecords.Add(recordIndex);
                            CellRecord record = context.rft().ouq(recordIndex);
                            byte[] nested = record.Data();
                            // A record with no data adds nothing, but it stays in visitedRecords
                            // so it is not looked up again.
                            if (nested != null)
                            {
                                WalkEntries(nested, hasLength, 0, -1, rowOffset, columnOffset, context, sheet, visitedCells, visitedRecords);
                            }
                        }
                        pos += 5;
                        break;
                    }
                case 36:
                case 68:
                case 100:
                    // Single absolute cell: the row and column are taken as they are, with no
                    // offset applied.
                    firstRow = BitConverter.ToUInt16(data, pos + 1);
                    firstColumn = data[pos + 3];
                    cell = sheet.GetCellOrCreate(firstRow, firstColumn);
                    // Cells in mode 2 and cells that fail IsRecord() are left unchanged; the
                    // Contains check keeps each cell in visitedCells only once.
                    if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                    {
                        cell.SetMode(0);
                        visitedCells.Add(cell);
                    }
                    pos += 5;
                    break;
                case 37:
                case 69:
                case 101:
                    firstRow = BitConverter.ToUInt16(data, pos + 1);
                    lastRow = BitConverter.ToUInt16(data, pos + 3);
                    firstColumn = data[pos + 5];
                    lastColumn = data[pos + 7];
                    // Both bounds are inclusive, and a firstRow above lastRow gives no iterations.
                    // Rows without a handle are skipped, so empty rows cost only a lookup.
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        Track track = sheet.GetRowHandle(row);
                        if (track == null)
                        {
                            continue;
                        }
                        for (int column = firstColumn; column <= lastColumn; column++)
                        {
                            // FindEventAtOrAfter can return a cell at a later column, so several
                            // columns can resolve to the same cell; the visitedCells check keeps
                            // that from adding it twice.
                            cell = track.FindEventAtOrAfter(column);
                            if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                            {
                                cell.SetMode(0);
                                visitedCells.Add(cell);
                            }
                        }
                    }
                    pos += 9;
                    break;
                // These codes also end the walk of the current buffer.
                case 38:
                case 39:
                case 70:
                case 71:
                case 102:
                case 103:
                    return;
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
                    pos += 5;
                    break;
                case 43:
                case 75:
                case 107:
                    pos += 9;
                    break;
                case 44:
                case 76:
                case 108:
                    {
                        ushort row = BitConverter.ToUInt16(data, pos + 1);
                        byte column = data[pos + 3];
                        // Bit 128 of byte 4 makes the row relative to rowOffset and bit 64 makes
                        // the column relative to columnOffset. The sums are cast down, so they
                        // wrap: row 2 plus offset 10 gives 12, and column 250 plus offset 10 wraps
                        // as a byte to 4.
                        if ((data[pos + 4] & 128) != 0)
                        {
                            firstRow = (ushort)(rowOffset + row);
                        }
                        else
                        {
                            firstRow = row;
                        }
                        if ((data[pos + 4] & 64) != 0)
                        {
                            firstColumn = (byte)(columnOffset + column);
                        }
                        else
                        {
                            firstColumn = column;
                        }
                        cell = sheet.GetCellOrCreate(firstRow, firstColumn);
                        if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                        {
                            cell.SetMode(0);
                            visitedCells.Add(cell);
                        }
                        pos += 5;
                        break;
                    }
                case 45:
                case 77:
                case 109:
                    {
                        ushort rowFirst = BitConverter.ToUInt16(data, pos + 1);
                        ushort rowLast = BitConverter.ToUInt16(data, pos + 3);
                        byte columnFirst = data[pos + 5];
                        byte columnLast = data[pos + 7];
                        // The range keeps its flag bits in the high bytes of the two column
                        // fields: byte 6 holds them for the first corner and byte 8 for the last.
                        // Each corner is made relative on its own, with the same wrapping casts as
                        // the single-cell case.
                        if ((data[pos + 6] & 128) != 0)
                        {
                            firstRow = (ushort)(rowOffset + rowFirst);
                        }
                        else
                        {
                            firstRow = rowFirst;
                        }
                        if ((data[pos + 6] & 64) != 0)
                        {
                            firstColumn = (byte)(columnOffset + columnFirst);
                        }
                        else
                        {
                            firstColumn = columnFirst;
                        }
                        if ((data[pos + 8] & 128) != 0)
                        {
                            lastRow = (ushort)(rowOffset + rowLast);
                        }
                        else
                        {
                            lastRow = rowLast;
                        }
                        if ((data[pos + 8] & 64) != 0)
                        {
                            lastColumn = (byte)(columnOffset + columnLast);
                        }
                        else
                        {
                            lastColumn = columnLast;
                        }
                        // Offsets are resolved before this loop, so it scans the final rectangle
                        // exactly as the absolute-range case does.
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Track track = sheet.GetRowHandle(row);
                            if (track == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                cell = track.FindEventAtOrAfter(column);
                                if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                                {
                                    cell.SetMode(0);
                                    visitedCells.Add(cell);
                                }
                            }
                        }
                        pos += 9;
                        break;
                    }
                case 57:
                case 89:
                case 121:
                    pos += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    {
                        // The two-byte index is resolved through context.rgr() into a book index
                        // (kmb) and a sheet index (kma); row and column follow it and are never
                        // offset.
                        int refIndex = BitConverter.ToUInt16(data, pos + 1);
                        int bookIndex = context.rgr().kmb(refIndex);
                        int sheetIndex = context.rgr().kma(refIndex);
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        firstColumn = data[pos + 5];
                        // Only references whose book index equals context.rgu() are followed, and
                        // the sheet index is range-checked before context.rgm() is called.
                        // Otherwise the token is skipped without marking anything.
                        if (bookIndex == context.rgu() && sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            cell = context.rgm(sheetIndex).jvi().GetCellOrCreate(firstRow, firstColumn);
                            if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                            {
                                cell.SetMode(0);
                                visitedCells.Add(cell);
                            }
                        }
                        pos += 7;
                        break;
                    }
                case 59:
                case 91:
                case 123:
                    {
                        int refIndex = BitConverter.ToUInt16(data, pos + 1);
                        int bookIndex = context.rgr().kmb(refIndex);
                        int sheetIndex = context.rgr().kma(refIndex);
                        firstRow = BitConverter.ToUInt16(data, pos + 3);
                        lastRow = BitConverter.ToUInt16(data, pos + 5);
                        firstColumn = data[pos + 7];
                        lastColumn = data[pos + 9];
                        // Same gate as the single-cell case, but the range is scanned on the other
                        // sheet's jvi() allocator instead of the current sheet.
                        if (bookIndex == context.rgu() && sheetIndex >= 0 && sheetIndex < context.Count)
                        {
                            Allocator otherSheet = context.rgm(sheetIndex).jvi();
                            for (int row = firstRow; row <= lastRow; row++)
                            {
                                Track track = otherSheet.GetRowHandle(row);
                                if (track == null)
                                {
                                    continue;
                                }
                                for (int column = firstColumn; column <= lastColumn; column++)
                                {
                                    cell = track.FindEventAtOrAfter(column);
                                    if (cell != null && cell.IsRecord() && cell.Mode() != 2 && !visitedCells.Contains(cell))
                                    {
                                        cell.SetMode(0);
                                        visitedCells.Add(cell);
                                    }
                                }
                            }
                        }
                        // Header of three bytes plus four two-byte bounds makes eleven bytes,
                        // skipped whether or not the reference was followed.
                        pos += 11;
                        break;
                    }
                // These tokens carry no cell to mark here, so they are only skipped by their fixed
                // size.
                case 60:
                case 92:
                case 124:
                    pos += 7;
                    break;
                case 61:
                case 93:
                case 125:
                    pos += 11;
                    break;
                // An unrecognised token has no known size, so scanning stops here rather than
                // reading misaligned data.
                default:
                    return;
            }
        }
    }
}
