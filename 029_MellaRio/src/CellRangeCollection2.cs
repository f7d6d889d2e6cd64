/// <summary>
/// Keeps an ordered list of RangeImage items for a ChartTheme, one per line of a parsed
/// cell-reference text, counted along the axis chosen by byRow. Populate parses the text into a
/// CellRecordTable on the owner's sheet, checks its shape, rebuilds the list with one new item per
/// line, then calls AssignAddresses to give each item a reference string and ApplyRange to give it
/// a row and column. Both of those steps require the list length to equal the computed count and
/// throw RecordException otherwise. PopulateFromText renames the existing items without rebuilding
/// or placing them. The RemoveMatching methods let each item react to a row or column insertion and
/// drop those that report true.
/// </summary>
internal class CellRangeCollection2 : System.Collections.CollectionBase {

    private ChartTheme owner;

    internal CellRangeCollection2(ChartTheme theme, string text, bool byRow, CellRange7 range) {
        owner = theme;
        Populate(text, byRow, range);
    }

    /// <summary>
    /// Leaves the list empty; items come later through AddCell or Populate.
    /// </summary>
    internal CellRangeCollection2(ChartTheme theme) {
        owner = theme;
    }

    /// <summary>
    /// The branch order must match GetRangeCount so the count checked here is the count used in the
    /// loop; when both equalities hold, the first branch wins.
    /// </summary>
    internal void ApplyRange(CellRange7 range) {
        int count, i;
        RangeImage image;
        count = GetRangeCount(range);
        if (count != InnerList.Count) {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        // Example: StartRow 3, StartColumn 5, EndRow 2, EndColumn 2 gives a count of 3, and the
        // items get rows 3, 4, 5, all in column 2.
        if (range.EndRow == range.EndColumn) {
            for (i = 0; i < count; i++) {
                image = (RangeImage)InnerList[i];
                image.SetRow(range.StartRow + i);
                image.SetColumn(range.EndRow);
            }
        } else if (range.StartRow == range.StartColumn) {
            for (i = 0; i < count; i++) {
                image = (RangeImage)InnerList[i];
                image.SetRow(range.StartRow);
                image.SetColumn(range.EndRow + i);
            }
        } else {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
    }

    /// <summary>
    /// Every check throws before InnerList.Clear, so bad text or a count mismatch leaves the
    /// current items untouched.
    /// </summary>
    internal void Populate(string text, bool byRow, CellRange7 range) {
        int count, i;
        CellRecordTable table;
        RangeImage image;

        // The text is parsed by oiv(text) and then oiv() on the table, in that order, before any
        // of its fields are read.
        table = new CellRecordTable(Sheet);
        table.oiv(text);
        table.oiv();
        // For byRow, oir and ois must be equal; otherwise oip and oiq must be equal.
        if (byRow) {
            if (table.oir != table.ois) {
                throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
        } else {
            if (table.oip != table.oiq) {
                throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
        }
        count = GetTableCount(table, byRow);
        if (count != GetRangeCount(range)) {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
        // Existing items are dropped and replaced by fresh ones; they must exist before
        // AssignAddresses, which rejects a list of a different length.
        InnerList.Clear();
        i = 0;
        while (i < count) {
            image = new RangeImage(this);
            InnerList.Add(image);
            i++;
        }
        AssignAddresses(table, byRow);
        ApplyRange(range);
    }

    internal ChartTheme Owner {
        get {
            return owner;
        }
    }

    /// <summary>
    /// Out-of-range indexes throw from the underlying ArrayList.
    /// </summary>
    public RangeImage this[int index] {
        get {
            return (RangeImage)InnerList[index];
        }
    }

    internal void AddCell(RangeImage image) {
        InnerList.Add(image);
    }

    /// <summary>
    /// Removes the first matching entry; an object not in the list is ignored.
    /// </summary>
    internal void RemoveCell(object image) {
        InnerList.Remove(image);
    }

    internal SheetContext Sheet {
        get {
            return owner.xjo().rgm();
        }
    }

    internal Workbook2 StyleInfo {
        get {
            return owner.xjo().rgm().jso().acym();
        }
    }

    /// <summary>
    /// Example: byRow with oim 2 and oio 4 gives 3 items.
    /// </summary>
    private int GetTableCount(CellRecordTable table, bool byRow) {
        if (byRow) {
            return (table.oio - table.oim) + 1;
        } else {
            return (table.oin - table.oil) + 1;
        }
    }

    /// <summary>
    /// Throws when neither pairing holds, so ApplyRange and Populate reject such a range here.
    /// </summary>
    private int GetRangeCount(CellRange7 range) {
        if (range.EndRow == range.EndColumn) {
            return (range.StartColumn - range.StartRow) + 1;
        } else if (range.StartRow == range.StartColumn) {
            return (range.EndColumn - range.EndRow) + 1;
        } else {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
    }

    /// <summary>
    /// Unlike Populate, the item count must already match the text, and no positions are set.
    /// </summary>
    internal void PopulateFromText(string text, bool byRow) {
        CellRecordTable table = new CellRecordTable(Sheet);
        table.oiv(text);
        table.oiv();
        AssignAddresses(table, byRow);
    }

    private void AssignAddresses(CellRecordTable table, bool byRow) {
        int count, column, row;
        string first, last;
        RangeImage image;
        count = GetTableCount(table, byRow);
        if (count != InnerList.Count) {
            throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // In the byRow branch every item keeps the same row span oil to oin and gets its own
        // column oim plus the index; the other branch swaps this, giving each item row oil plus
        // the index across columns oim to oio.
        if (byRow) {
            for (column = 0; column < count; column++) {
                first = FormatCellReference(table.oil, table.oip, column + table.oim, table.oir);
                last = FormatCellReference(table.oin, table.oiq, column + table.oim, table.oir);
                image = (RangeImage)InnerList[column];
                // The name is the quoted table name, the separator, the first reference, the same
                // separator again and the last reference.
                image.SetTableName(QuoteName(table.oik) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + first + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + last);
            }
        } else {
            for (row = 0; row < count; row++) {
                first = FormatCellReference(row + table.oil, table.oip, table.oim, table.oir);
                last = FormatCellReference(row + table.oil, table.oip, table.oio, table.ois);
                image = (RangeImage)InnerList[row];
                image.SetTableName(QuoteName(table.oik) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + first + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + last);
            }
        }
    }

    /// <summary>
    /// The same string is placed on both sides of the name whenever ayju accepts it.
    /// </summary>
    private string QuoteName(string name) {
        if (TextHelper.ayju(name)) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + name + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        } else {
            return name;
        }
    }

    private string FormatCellReference(int row, bool rowAbsolute, int column, bool columnAbsolute) {
        System.Text.StringBuilder builder;
        TextHelper.ayjx(row, column);
        // Rows come in zero-based and are written one-based, so row 4 appears as 5.
        row++;
        builder = new System.Text.StringBuilder();
        // The columnAbsolute marker goes before the column text and the rowAbsolute marker before
        // the row number.
        if (columnAbsolute) {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
        builder.Append(DateConverter.asib(column));
        if (rowAbsolute) {
            builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
        builder.Append(row.ToString());
        return builder.ToString();
    }

    internal int RemoveMatchingByRow(SheetDataWriter writer, int start, int length, bool flag) {
        int i;
        RangeImage image;
        i = 0;
        while (true) {
            if (i >= InnerList.Count) {
                break;
            }
            image = (RangeImage)InnerList[i];
            // A removed item shifts the next one into slot i, so the index only advances when the
            // item stays.
            if (image.InsertRows(writer, start, length, flag)) {
                RemoveCell(image);
            } else {
                i++;
            }
        }
        return Count;
    }

    internal int RemoveMatchingByColumn(SheetDataWriter writer, int start, int length, bool flag) {
        int i;
        RangeImage image;
        i = 0;
        while (true) {
            if (i >= InnerList.Count) {
                break;
            }
            image = (RangeImage)InnerList[i];
            if (image.InsertColumns(writer, start, length, flag)) {
                RemoveCell(image);
            } else {
                i++;
            }
        }
        return Count;
    }

}
