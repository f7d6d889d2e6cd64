/*
 * Evaluates references into linked external workbooks and remaps cell indexes between two workbook
 * contexts. ResolveCellIndex translates a source index into the target and caches each entry
 * translation in entryMap. EvaluateCell decodes a stored record into a sheet and a rectangle, then
 * reads a single cell through ExtractCellValue or passes a larger range to EvaluateReference.
 * EvaluateReference either returns a computed value chosen by the parent node's name or returns a
 * padded row grid, optionally cached by function name. BuildNumericGrid and BuildObjectGrid
 * produce rectangular grids in which rows with no record become zero-filled or null-filled arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class RangeEvaluator
{
    /// <summary>
    /// Translates cellIndex from source into target in two steps. It first maps the entry that owns
    /// the cell, then returns an index already held in cellMap or asks the target for one built
    /// from the mapped entry and the source cell's row and sheet. entryMap memoizes entry
    /// translations, so later cells of the same entry skip the lookup.
    /// </summary>
    internal static int ResolveCellIndex(int cellIndex, WorkbookContext source, WorkbookContext target, Hashtable cellMap, Hashtable entryMap)
    {
        int entryIndex = source.rgr().kmb(cellIndex);
        int targetEntry = -1;
        // Hashtable returns null for a missing key, so a null here means this entry has not been
        // translated yet.
        if (entryMap[entryIndex] != null)
        {
            targetEntry = (int)entryMap[entryIndex];
        }
        else
        {
            Hyperlink3 link = source.rgg().ahio(entryIndex);
            string address = null;
            // Links that are not file links are matched by the link itself; file links are matched
            // by a name built from the source path.
            if (!link.IsFileLink())
            {
                targetEntry = target.rgg().IndexOfEntry(link);
            }
            else
            {
                address = source.rgl().GetFullPath();
                // With no path, the name is a fixed prefix plus one of two suffixes, picked by the
                // source's adcb flag.
                if (address == null || address == "")
                {
                    string prefix = RecordTableEnumerator.b("", 12);
                    string suffix;
                    if (source.rgl().adcb())
                    {
                        suffix = RecordTableEnumerator.b("", 12);
                    }
                    else
                    {
                        suffix = RecordTableEnumerator.b("", 12);
                    }
                    address = prefix + suffix;
                }
                targetEntry = target.rgg().IndexOfName(address);
            }
            // -1 means the target had no matching entry, so a new one is built there and cellMap
            // is passed along with it.
            if (targetEntry == -1)
            {
                targetEntry = target.rgg().BuildNameTable(target, source, entryIndex, cellMap);
            }
            // Reached only when the key was absent, so Add cannot meet a duplicate.
            entryMap.Add(entryIndex, targetEntry);
        }

        // A cell already present in cellMap returns its mapped index, but only after the entry
        // mapping above has been recorded.
        if (cellMap[cellIndex] != null)
        {
            return (int)cellMap[cellIndex];
        }
        CellAddress cellAddress = source.rgr().klz(cellIndex);
        // The target entry is passed as ushort, so its index must fit in 16 bits.
        return target.rgr().klz((ushort)targetEntry, cellAddress.RowIndex, cellAddress.SheetIndex);
    }

    /// <summary>
    /// Evaluates one stored reference of an external-workbook link. recordIndex selects the record,
    /// and its data is decoded into a sheet and a row and column rectangle. Every failed check
    /// returns an error value instead of throwing, and the decoded sheet replaces the sheetIndex
    /// argument.
    /// </summary>
    internal static object EvaluateCell(DocumentNode node, WorkbookContext context, int entryIndex, int sheetIndex, int recordIndex, bool decodeFlag, Hashtable cache)
    {
        Hyperlink3 link = context.rgg().ahio(entryIndex);
        // Only external-workbook links are evaluated; any other kind gives NA.
        if (link.Kind() != RecordKind2.ExternalWorkbook)
        {
            return ErrorValue2.NA;
        }
        if (link.Entries() == null || recordIndex < 0 || recordIndex >= link.Entries().Count)
        {
            return ErrorValue2.NA;
        }

        CellRecord3 record = (CellRecord3)link.Entries()[recordIndex];
        int firstRow = 0;
        int lastRow = 0;
        int firstColumn = 0;
        int lastColumn = 0;
        int decodedSheet = 0;
        int reserved = 0;

        // Data of four bytes or fewer gives a Ref error, which is separate from the NA returned
        // when decoding fails.
        if (record.Data() == null || record.Data().Length <= 4)
        {
            return ErrorValue2.Ref;
        }
        if (!record.TryDecodeRange(decodeFlag, ref decodedSheet, ref reserved, ref firstRow, ref lastRow, ref firstColumn, ref lastColumn))
        {
            return ErrorValue2.NA;
        }

        sheetIndex = decodedSheet;
        if (link.SubAddresses() == null || sheetIndex < 0 || sheetIndex >= link.SubAddresses().Length)
        {
            return ErrorValue2.NA;
        }

        // A rectangle larger than one cell, such as rows 2 to 5 in one column, is evaluated as a
        // range, with the upper-cased record text as its cache name. A single cell, such as row 3
        // and column 1 at both ends, is read directly.
        if (firstRow != lastRow || firstColumn != lastColumn)
        {
            return EvaluateReference(node, entryIndex, context, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, cache, record.Text().ToUpper());
        }
        return ExtractCellValue(context, entryIndex, sheetIndex, firstRow, firstColumn);
    }

    /// <summary>
    /// Evaluates a rectangle on one sheet of the linked workbook. When the parent node's name is
    /// found in the lookup table, a computed value is returned. Otherwise the result is a grid of
    /// raw values, clipped to the stored rows and cached when functionName is given.
    /// </summary>
    internal static object EvaluateReference(DocumentNode node, int entryIndex, WorkbookContext context, int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, Hashtable cache, string functionName)
    {
        Hyperlink3 link = context.rgg().ahio(entryIndex);
        if (sheetIndex < 0 || link.SubAddresses() == null || sheetIndex >= link.SubAddresses().Length)
        {
            return ErrorValue2.NA;
        }

        SortedRecordList2 records = link.GetDetail(sheetIndex);
        bool hasRecords = records != null && records.HasRecords;

        string name;
        int functionId;
        if (node.Parent() != null && (name = node.Parent().Name()) != null)
        {
            // The name table is built on first use and shared through a static field, so later
            // calls reuse it.
            if (LookupTables.LookupTable018 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
                dictionary.Add(RecordTableEnumerator.b("", 14), 0);
                dictionary.Add(RecordTableEnumerator.b("", 14), 1);
                dictionary.Add(RecordTableEnumerator.b("", 14), 2);
                dictionary.Add(RecordTableEnumerator.b("", 14), 3);
                dictionary.Add(RecordTableEnumerator.b("", 14), 4);
                dictionary.Add(RecordTableEnumerator.b("", 14), 5);
                dictionary.Add(RecordTableEnumerator.b("", 14), 6);
                dictionary.Add(RecordTableEnumerator.b("", 14), 7);
                dictionary.Add(RecordTableEnumerator.b("", 14), 8);
                dictionary.Add(RecordTableEnumerator.b("", 14), 9);
                dictionary.Add(RecordTableEnumerator.b("", 14), 10);
                dictionary.Add(RecordTableEnumerator.b("", 14), 11);
                dictionary.Add(RecordTableEnumerator.b("", 14), 12);
                dictionary.Add(RecordTableEnumerator.b("", 14), 13);
                dictionary.Add(RecordTableEnumerator.b("", 14), 14);
                dictionary.Add(RecordTableEnumerator.b("", 14), 15);
                dictionary.Add(RecordTableEnumerator.b("", 14), 16);
                dictionary.Add(RecordTableEnumerator.b("", 14), 17);
                LookupTables.LookupTable018 = dictionary;
            }

            if (LookupTables.LookupTable018.TryGetValue(name, out functionId))
            {
                switch (functionId)
                {
                    case 0:
                    {
                        // Case 0 adds every double or int in the rectangle and skips empty cells
                        // and missing rows. Rows beyond the last stored key are clipped off, and
                        // with no records the sum is 0.
                        double sum = 0d;
                        if (!hasRecords)
                        {
                            return sum;
                        }
                        if (lastRow > records.LastKey)
                        {
                            lastRow = records.LastKey;
                        }
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Packet record = records.FindRecord(row);
                            if (record == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                object value = record.ReadObjectAt(column);
                                if (value == null)
                                {
                                    continue;
                                }
                                if (value is double)
                                {
                                    sum += (double)value;
                                }
                                else if (value is int)
                                {
                                    sum += (int)value;
                                }
                            }
                        }
                        return sum;
                    }
                    case 1:
                        // Column positions are zero-based, so firstColumn 4 returns 5.
                        return (double)(firstColumn + 1);
                    case 2:
                        // Width of the range: columns 2 to 6 give 6 - 2 + 1 = 5.
                        return (double)(lastColumn - firstColumn + 1);
                    case 3:
                    case 4:
                    {
                        // Cases 3 and 4 share this loop. When the parent name equals the compared
                        // name every non-null value counts; otherwise only doubles and ints count.
                        double count = 0d;
                        bool countAll = node.Parent().Name() == RecordTableEnumerator.b("", 14);
                        for (int row = firstRow; row <= lastRow; row++)
                        {
                            Packet record = records.FindRecord(row);
                            if (record == null)
                            {
                                continue;
                            }
                            for (int column = firstColumn; column <= lastColumn; column++)
                            {
                                object value = record.ReadObjectAt(column);
                                if (value == null)
                                {
                                    continue;
                                }
                                if (countAll || value is double || value is int)
                                {
                                    count++;
                                }
                            }
                        }
                        return count;
                    }
                    case 5:
                    {
                        // Case 5 reads no values and instead returns the rectangle, with its sheet
                        // and entry, as a CellAnchor.
                        CellAnchor anchor = default(CellAnchor);
                        anchor.Range.abqk = firstRow;
                        anchor.Range.abql = lastRow;
                        anchor.Range.abqm = firstColumn;
                        anchor.Range.abqn = lastColumn;
                        anchor.SheetIndex = sheetIndex;
                        anchor.BookIndex = entryIndex;
                        return anchor;
                    }
                    case 6:
                        // Rows are zero-based as well, so firstRow 9 gives 10, and for rows 9 to
                        // 11 case 7 gives 3.
                        return (double)(firstRow + 1);
                    case 7:
                        return (double)(lastRow - firstRow + 1);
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
                        // The remaining ten cases all return a numeric grid of the rectangle.
                        return BuildNumericGrid(records, firstRow, firstColumn, lastRow, lastColumn);
                }
            }
        }

        // A name missing from the table, or a missing parent name, falls through to here. With no
        // stored rows the result is null rather than an empty grid.
        if (records == null || !records.HasRecords)
        {
            return null;
        }

        string key = null;
        if (functionName != null)
        {
            // The key combines functionName and entryIndex, so any later call with the same pair
            // returns the cached grid.
            key = functionName + RecordTableEnumerator.b("", 14) + entryIndex;
            if (cache[key] != null)
            {
                return cache[key];
            }
        }

        // The rectangle is clipped to the stored key range so the grid is no larger than the data:
        // rows 0 to 100 with keys 5 to 20 give 16 grid rows.
        if (firstRow < records.FirstKey)
        {
            firstRow = records.FirstKey;
        }
        if (lastRow > records.LastKey)
        {
            lastRow = records.LastKey;
        }

        object[][] rows = new object[lastRow - firstRow + 1][];
        // Records are in key order, so the walk starts at the first index inside the range and
        // stops at the first record past lastRow. Each record lands at its offset from firstRow.
        int index = records.IndexOfKeyRange(firstRow, lastRow);
        if (index != -1)
        {
            for (; index < records.Records.Count; index++)
            {
                Packet record = (Packet)records.Records[index];
                if (record.GetPayloadLength() > lastRow)
                {
                    break;
                }
                rows[record.GetPayloadLength() - firstRow] = record.ReadObjects(firstColumn, lastColumn);
            }
        }

        // Rows with no record are filled with null-valued arrays of the range width, so every grid
        // row has the same length.
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i] == null)
            {
                rows[i] = new object[lastColumn - firstColumn + 1];
            }
        }

        if (functionName != null)
        {
            // Add is reached only after a cache miss for this key.
            cache.Add(key, rows);
        }
        return rows;
    }

    /// <summary>
    /// Reads one cell from the selected sheet's stored records. A sheet index out of range gives
    /// NA, while a sheet with no records gives null.
    /// </summary>
    internal static object ExtractCellValue(WorkbookContext context, int entryIndex, int sheetIndex, int row, int column)
    {
        Hyperlink3 link = context.rgg().ahio(entryIndex);
        if (sheetIndex < 0 || link.SubAddresses() == null || sheetIndex >= link.SubAddresses().Length)
        {
            return ErrorValue2.NA;
        }

        SortedRecordList2 records = link.GetDetail(sheetIndex);
        if (records != null)
        {
            return records.GetValue(row, column);
        }
        return null;
    }

    /// <summary>
    /// Builds a grid of doubles sized from the inclusive bounds, so rows 3 to 5 and columns 0 to 1
    /// give 3 arrays of 2. Rows with no record stay zeros, as does every row when there are no
    /// records.
    /// </summary>
    internal static object BuildNumericGrid(SortedRecordList2 records, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        double[][] grid = new double[lastRow - firstRow + 1][];
        if (records != null && records.HasRecords)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                Packet record = records.FindRecord(row);
                if (record != null)
                {
                    grid[row - firstRow] = record.ReadDoubles(firstColumn, lastColumn);
                }
            }
        }

        for (int i = 0; i <= lastRow - firstRow; i++)
        {
            if (grid[i] == null)
            {
                grid[i] = new double[lastColumn - firstColumn + 1];
            }
        }
        return grid;
    }

    /// <summary>
    /// Same shape as BuildNumericGrid but keeps the raw objects, leaving rows with no record as
    /// arrays of nulls.
    /// </summary>
    internal static object[][] BuildObjectGrid(SortedRecordList2 records, int firstRow, int firstColumn, int lastRow, int lastColumn)
    {
        object[][] grid = new object[lastRow - firstRow + 1][];
        if (records != null && records.HasRecords)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                Packet record = records.FindRecord(row);
                if (record != null)
                {
                    grid[row - firstRow] = record.ReadObjects(firstColumn, lastColumn);
                }
            }
        }

        for (int i = 0; i <= lastRow - firstRow; i++)
        {
            if (grid[i] == null)
            {
                grid[i] = new object[lastColumn - firstColumn + 1];
            }
        }
        return grid;
    }
}
